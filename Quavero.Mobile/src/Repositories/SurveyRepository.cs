using Quavero.DTO.Responses;
using Quavero.Enum;
using Quavero.Mobile.Extensions;
using Quavero.Mobile.Models;
using Quavero.Mobile.Services;
using Quavero.Mobile.Utils;
using Microsoft.WindowsAzure.MobileServices;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using System.Linq.Expressions;

namespace Quavero.Mobile.Repositories
{
    public class SurveyRepository : BaseRepository<Survey>, ISurveyRepository
    {
        private readonly IDateTimeResolver _dateTimeResolver;
        public SurveyRepository(IQuaveroMobileServiceClient mobileClient, IInsightsService insightsService, IDialogsService dialogsService,IDateTimeResolver dateTimeResolver) 
            : base(mobileClient, insightsService, dialogsService)
        {
            _dateTimeResolver = dateTimeResolver;        
        }

        public async Task CacheSurveys(string userId)
        {
            if (!OfflineMode)
            {
                try
                {
                    // The per-user query name keeps a separate incremental-pull state for each
                    // user.
                    var queryName = $"Surveys {userId}";
                    var query = LocalTable.CreateQuery().Where(x => x.UserId == userId && x.SurveyStatus == SurveyStatus.Todo);
                    await LocalTable.PullAsync(queryName, query);

                    var surveys = (await LocalTable.ReadAsync(query)).ToList();
                    // Answers arrive nested in surveys and are written straight into the
                    // SurveyAnswer table so they can be read on their own. This store write is not
                    // queued for push.
                    var surveyAnswers = surveys.SelectMany(x => x.Answers).ToList();
                    await MobileClient.SyncContext.Store.UpsertAsync(typeof(SurveyAnswer).Name, surveyAnswers.Select(JObject.FromObject), true)
                        .RetryOnException();
                }
                catch (Exception ex)
                {
                    // Errors are reported and swallowed, leaving the existing cache unchanged.
                    InsightsService.ReportException(ex);
                }
            }
        }

        public async Task<Survey> GetNextTodoSurvey(string currentSurveyId = null)
        {
            var surveys = new List<Survey>();
            if (string.IsNullOrEmpty(currentSurveyId))
            {
                surveys = (await GetAll(x => !x.Deleted && x.SurveyStatus == SurveyStatus.Todo)).ToList();
            }
            else
            {
                surveys = (await GetAll(x => !x.Deleted && x.SurveyStatus == SurveyStatus.Todo && x.Id != currentSurveyId))
                   .ToList();
            }

            // ToList copies the matches so that removing from surveys inside the loop is allowed.
            foreach (var survey in surveys.Where(x => (x.SurveyType == SurveyType.UserRating || x.SurveyType == SurveyType.HostRating) && x.GroupId == null).ToList())
            {
                InsightsService.ReportException(new ArgumentNullException($"SurveyId: {survey.Id} has no group associated"));
                surveys.Remove(survey);
            }

            // verify the groups are not in the past
            surveys.RemoveAll(x => x.SurveyType == SurveyType.HostRating && x.Group?.PartyDate < _dateTimeResolver.GetToday());

            // HostRating surveys with a null Group survive the date filter, because a lifted
            // comparison with null is false. Returns null when nothing remains.
            return surveys.FirstOrDefault();
        }
    }
}
