using Quavero.DTO.Responses;
using Quavero.Enum;
using Quavero.Mobile.Repositories;
using Quavero.Mobile.Services;
using Quavero.Mobile.ViewModels;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System;

namespace Quavero.Mobile.PushHandlers
{
    /// <summary>
    /// Caches incoming surveys, including booking confirmations, and opens the survey when the
    /// notification is tapped.
    /// </summary>
    public class SurveyNotificationHandler : BasePushNotificationHandler
    {
        private readonly ISurveyRepository _surveyRepository;
        private readonly IGroupRepository _groupRepository;
        private readonly IInsightsService _insightsService;

        public SurveyNotificationHandler(
            ISurveyRepository surveyRepository,
            INavigationService navigationService,
            IInsightsService insightsService,
            IPushNotificationRepository pushNotificationRepository,
            IGroupRepository groupRepository,
            IUserRepository userRepository) : base(insightsService, pushNotificationRepository, navigationService, userRepository)
        {
            this._surveyRepository = surveyRepository;
            this._groupRepository = groupRepository;
            _insightsService = insightsService;
        }

        public override IList<PushNotificationType> NotificationTypes => new List<PushNotificationType>
        {
           PushNotificationType.NewSurveyAvailable,
           PushNotificationType.BookingConfirmationAvailable,
        };

        public override async void Handle(PushNotification notification)
        {
            try
            {
                base.Handle(notification);
                var incomingSurvey = JsonConvert.DeserializeObject<Survey>(notification.AdditionalData);
                // A booking confirmation is cached only if the group has none yet, so this handler
                // never adds a second one for a group. Other survey types are always upserted.
                if (incomingSurvey != null && (incomingSurvey.SurveyType != SurveyType.BookingConfirmation || await IsBookingConfirmationNotExists(incomingSurvey.GroupId)))
                {
                    var survey = incomingSurvey;
                    // Attaches the cached group before storing the survey; this is null if the
                    // group is not cached.
                    survey.Group = await _groupRepository.Get(incomingSurvey.GroupId);
                   await _surveyRepository.UpsertToCache(incomingSurvey);
                }
            }
            catch (System.Exception e)
            {
                _insightsService.ReportException(e, Severity.Information);
            }
        }

        public override async Task NavigateToDetails(PushNotification notification)
        {
            var survey = JsonConvert.DeserializeObject<Survey>(notification.AdditionalData);
            if (survey != null)
            {
                if (survey.SurveyType == SurveyType.BookingConfirmation)
                {
                    // Looked up by group rather than by Id, because the cached confirmation may be
                    // an earlier one than the incoming survey. SingleOrDefault throws when several
                    // match.
                    var surveys = await _surveyRepository.GetAll(x => x.GroupId == survey.GroupId && x.SurveyType == SurveyType.BookingConfirmation);
                    var confirmation = surveys.SingleOrDefault();
                    if (confirmation != null)
                    {
                        await NavigationService.NavigateToSurvey(confirmation);
                    }
                }
                else
                {
                    var groupSurvey = await _surveyRepository.Get(survey.Id);
                    if (groupSurvey != null)
                    {
                        await NavigationService.NavigateToSurvey(groupSurvey);
                    }
                }
            }
        }
        /// <summary>
        /// Returns true when the cache holds no booking confirmation for the group.
        /// </summary>
        private async Task<bool> IsBookingConfirmationNotExists(string groupId)
        {
            var count = await _surveyRepository.Count(x => x.GroupId == groupId && x.SurveyType == SurveyType.BookingConfirmation);
            return count <= 0;
        }
    }
}
