using Quavero.DTO.Responses;
using Quavero.Enum;
using System;
using System.Net;
using Xamarin.Forms;

namespace Quavero.Mobile.Services.Implementations
{
    public class AppLinkService : IAppLinkService
    {
        private IAppLinks _appLinkImplementation;
        private IInsightsService _insightsService;

        public AppLinkService(IAppLinks appLinkImplementation, IInsightsService insightsService)
        {
            _appLinkImplementation = appLinkImplementation;
            _insightsService = insightsService;
        }


        public void RegisterAppLink(Club club, City city)
        {
            // GetAppLink trims club.Name, so a null name would throw there. A link is registered
            // only when both the name and the description are non-empty.
            if (string.IsNullOrEmpty(club.Name) || string.IsNullOrEmpty(club.Description))
            {
                return;
            }


            try
            {
                var newlink = GetAppLink(club, city);
                if (newlink != null)
                    _appLinkImplementation.RegisterLink(newlink);
            }
            catch (Exception ex)
            {
                // Failures are reported rather than rethrown, so the caller carries on without a
                // link.
                _insightsService.ReportException(ex, Severity.Error);
            }
        }

        public AppLinkEntry GetAppLink(Club club, City city)
        {
            // The club name is trimmed and URL-encoded, and every "https" in the string becomes
            // "http". For example, city "Paris" and club " Le Club " end in /Paris/Le+Club.
            var newlink = AppLinkEntry.FromUri(new Uri(("https://www.venuely.example/" + city.Name + "/" + WebUtility.UrlEncode(club.Name.Trim())).Replace("https", "http")));
            newlink.Title = club.Name;
            newlink.Description = club.Description;
            newlink.IsLinkActive = true;
            // Clubs without a thumbnail URL fall back to the bundled icon.png.
            newlink.Thumbnail = !string.IsNullOrEmpty(club.MainPictureThumbnail) ? ImageSource.FromUri(new Uri(club.MainPictureThumbnail)) : ImageSource.FromFile("icon.png");
            newlink.KeyValues.Add("contentType", "Club");
            newlink.KeyValues.Add("appName", "Venuely");
            newlink.KeyValues.Add("companyName", "Venuely");
            return newlink;
        }
    }
}
