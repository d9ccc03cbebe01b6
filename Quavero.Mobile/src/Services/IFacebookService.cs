using System.Collections.Generic;

namespace Quavero.Mobile.Services
{
    /// <summary>
    /// Facebook SDK based functionality (only avail on device) - 
    /// must extend Facebook 'IFacebookManager'
    /// </summary>
    public interface IFacebookService
    {
        void LogOut();
        /// <summary>
        /// fbPeopleIds holds Facebook ids to tag in the share.
        /// </summary>
        void ShareGroup(string title, string contentUrl, List<string> fbPeopleIds);
    }
}
