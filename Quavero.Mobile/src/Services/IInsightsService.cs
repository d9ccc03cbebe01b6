using System;
using System.Collections.Generic;
using Quavero.DTO.Responses;
using Quavero.Enum;

namespace Quavero.Mobile.Services
{
    /// <summary>
    /// Send reports to Insights server
    /// </summary>
    public interface IInsightsService
    {
        void Identify(User user);

        /// <summary>
        /// Severity defaults to Error on both ReportException overloads.
        /// </summary>
        void ReportException(Exception exception, Severity severity = Severity.Error);

        void ReportException(Exception exception, IDictionary<string, string> data, Severity severity = Severity.Error);

        void TrackEvent(string eventName);

        void TrackEvent(string eventName, IDictionary<string, string> data);

        void TrackGroupCreation(Group group);

        void TrackClubListingView(ClubListing clubListing);

        /// <summary>
        /// Shares its name with IFacebookAnalyticsService.ActivateApp.
        /// </summary>
        void ActivateApp();
    }
}
