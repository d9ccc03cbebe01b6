using System.Collections.Generic;
using Quavero.DTO.Responses;

namespace Quavero.Mobile.Services
{
    public interface IFacebookAnalyticsService
    {
        void LogEvent(string eventName);

        void LogEvent(string eventName, IDictionary<string, string> parameters);

        /// <summary>
        /// Takes the whole group, not just an id.
        /// </summary>
        void LogGroupCreation(Group group);

        void LogClubListingView(ClubListing clubListing);

        void ActivateApp();
    }
}
