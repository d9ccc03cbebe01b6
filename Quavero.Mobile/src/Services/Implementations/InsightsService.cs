using System;
using Microsoft.AppCenter.Crashes;
using Microsoft.AppCenter.Analytics;
using System.Collections.Generic;
using Quavero.DTO.Responses;
using System.Linq;
using Plugin.Connectivity;
using Quavero.Mobile.Extensions;
using Quavero.Res;
using Quavero.Mobile.Repositories;

namespace Quavero.Mobile.Services.Implementations
{
    /// <summary>
    /// Sends exceptions to the logging service and events to App Center Analytics. Events also go
    /// to Facebook analytics, except for testers and Dj users. Every public method except Identify
    /// swallows its own exceptions, so reporting never throws into the caller.
    /// </summary>
    public class InsightsService : IInsightsService
    {
        protected readonly IApp App;
        protected readonly IDialogsService Dialogs;
        private readonly IFacebookAnalyticsService _facebookAnalyticsService;
        private readonly ILoggingService _loggingService;
        private readonly bool _displayDebugDialogs;
        public InsightsService(IApp app, IDialogsService dialogsService, IFacebookAnalyticsService facebookAnalyticsService, ILoggingService loggingService)
        {
            App = app;
            Dialogs = dialogsService;
            _loggingService = loggingService;
            _facebookAnalyticsService = facebookAnalyticsService;
        }

        public void ReportException(Exception exception, Quavero.Enum.Severity severity = Quavero.Enum.Severity.Error)
        {
            try
            {
                // The debug alert shows only when _displayDebugDialogs is set and the message is
                // not empty.
                ShowDialogIfNeeded(exception.Message);
                var data = FillExtraReportInfoDictionary();
                data["Severity"] = severity.ToString();
                _loggingService.TrackException(exception, data);
            }
            catch (Exception)
            {
                // ignored
            }
        }

        public void ReportException(Exception exception, IDictionary<string, string> data, Quavero.Enum.Severity severity = Quavero.Enum.Severity.Error)
        {
            try
            {
                ShowDialogIfNeeded(exception.Message);
                // The caller's dictionary is filled in place and returned, so it gains the
                // ViewModel, IsOnline and Severity entries. A null dictionary is replaced by a new
                // one.
                data = FillExtraReportInfoDictionary(data);
                data["Severity"] = severity.ToString();
                _loggingService.TrackException(exception, data);
            }
            catch (Exception)
            {
                // ignored
            }
        }

        public void TrackEvent(string eventName)
        {
            try
            {
                var data = FillExtraEventInfoDictionary();
                Analytics.TrackEvent(eventName, data);
                if (AllowFacebookAnalytics())
                    _facebookAnalyticsService.LogEvent(eventName, data);
            }
            catch (Exception)
            {
                // ignored
            }
        }

        public void TrackEvent(string eventName, IDictionary<string, string> data)
        {
            try
            {
                data = FillExtraEventInfoDictionary(data);
                Analytics.TrackEvent(eventName, data);
                if (AllowFacebookAnalytics())
                    _facebookAnalyticsService.LogEvent(eventName, data);
            }
            catch (Exception)
            {
                // ignored
            }
        }

        public void TrackGroupCreation(Group group)
        {
            try
            {
                if (AllowFacebookAnalytics())
                    _facebookAnalyticsService.LogGroupCreation(group);
            }
            catch (Exception)
            {
                // ignored
            }
        }

        public void TrackClubListingView(ClubListing clubListing)
        {
            try
            {
                if (AllowFacebookAnalytics())
                    _facebookAnalyticsService.LogClubListingView(clubListing);
            }
            catch (Exception)
            {
                // ignored
            }
        }

        public void ActivateApp()
        {
            try
            {
                if (AllowFacebookAnalytics())
                    _facebookAnalyticsService.ActivateApp();
            }
            catch (Exception)
            {
                // ignored
            }
        }

        /// <summary>
        /// Does nothing without a user and profile. Not wrapped in try/catch, so any exception here
        /// reaches the caller.
        /// </summary>
        public void Identify(User user)
        {
            if (user == null || user.Profile == null)
                return;
            //empty event to also set email and name in app center
            var eventName = "Identify";
            Analytics.TrackEvent(eventName, new Dictionary<string, string> { { "Email", user.Profile.Email }, { "Name", user.Profile.FullName } });
            _loggingService.Identify(user);
        }

        private IDictionary<string, string> FillExtraReportInfoDictionary(IDictionary<string, string> inputDictionary = null)
        {
            if (inputDictionary == null)
                inputDictionary = new Dictionary<string, string>();
            AddDefaultExtraInfoToDictionary(inputDictionary);
            return inputDictionary;
        }

        private IDictionary<string, string> FillExtraEventInfoDictionary(IDictionary<string, string> inputDictionary = null)
        {
            if (inputDictionary == null)
                inputDictionary = new Dictionary<string, string>();
            AddDefaultExtraInfoToDictionary(inputDictionary);
            return inputDictionary;
        }

        private void ShowDialogIfNeeded(string message)
        {
            if (!_displayDebugDialogs)
                return;
            if (string.IsNullOrEmpty(message))
                return;
            Dialogs.Alert(message, QuaveroRes.Clubbable);
        }

        private void AddDefaultExtraInfoToDictionary(IDictionary<string, string> inputDictionary)
        {
            // Every link may be null. ViewModel is added only when a page exists, and is "?" when
            // the top page has no binding context.
            var currentPageList = App?.MainPage?.Navigation?.NavigationStack;
            if (currentPageList != null && currentPageList.Any())
                inputDictionary["ViewModel"] = currentPageList.LastOrDefault()?.BindingContext?.GetType().Name ?? "?";
            // Keys with these names already in the dictionary are overwritten.
            inputDictionary["IsOnline"] = CrossConnectivity.Current.IsConnected.ToString();
        }

        /// <summary>
        /// Testers and Dj accounts are kept out of Facebook analytics.
        /// </summary>
        private bool AllowFacebookAnalytics()
        {
            return !App.CurrentUser.Profile.IsTester && App.CurrentUser.Profile.UserType != Quavero.Enum.UserType.Dj;
        }
    }
}
