using System.Collections.Generic;
using System.Diagnostics;

namespace Quavero.Mobile.Services.Implementations
{
    /// <summary>
    /// The Facebook SDK's session and share dialog live on the device (Android) and are not part of
    /// this build: here they are plain stand-ins that write what the SDK is asked to do to the trace
    /// output. The app's own Facebook session (its token) is kept and cleared by the login service.
    /// </summary>
    public class FacebookService : IFacebookService
    {
        public void LogOut()
        {
            Trace.WriteLine("Facebook: log out");
        }

        public void ShareGroup(string title, string contentUrl, List<string> fbPeopleIds)
        {
            Trace.WriteLine($"Facebook: share \"{title}\" {contentUrl} with {string.Join(",", fbPeopleIds ?? new List<string>())}");
        }
    }
}
