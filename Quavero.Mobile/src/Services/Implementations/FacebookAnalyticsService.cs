using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Quavero.DTO.Responses;

namespace Quavero.Mobile.Services.Implementations
{
    /// <summary>
    /// Facebook app events. The Facebook SDK's event logger lives on the device (Android) and is not
    /// part of this build: here it is a plain stand-in that writes each event, with its parameters,
    /// to the trace output.
    /// </summary>
    public class FacebookAnalyticsService : IFacebookAnalyticsService
    {
        public void LogEvent(string eventName)
        {
            LogEvent(eventName, null);
        }

        public void LogEvent(string eventName, IDictionary<string, string> parameters)
        {
            Trace.WriteLine($"Facebook event: {eventName} {string.Join(", ", (parameters ?? new Dictionary<string, string>()).Select(p => p.Key + "=" + p.Value))}");
        }

        public void LogGroupCreation(Group group)
        {
            LogEvent("GroupCreated", new Dictionary<string, string> { { "GroupId", group.Id }, { "CityId", group.CityId } });
        }

        public void LogClubListingView(ClubListing clubListing)
        {
            LogEvent("ClubListingViewed", new Dictionary<string, string> { { "ClubListingId", clubListing.Id } });
        }

        public void ActivateApp()
        {
            LogEvent("ActivateApp");
        }
    }
}
