using Quavero.DTO.Responses;
using Quavero.Mobile.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Linq.Expressions;

namespace Quavero.Mobile.Repositories
{
    public class SurveyAnswerRepository : BaseRepository<SurveyAnswer>, ISurveyAnswerRepository
    {
        public SurveyAnswerRepository(IQuaveroMobileServiceClient mobileClient,IInsightsService insightsService,IDialogsService dialogsService) : base(mobileClient, insightsService, dialogsService)
        {
        }

        /// <summary>
        /// Insert-only: an answer whose Id already exists is left untouched, not updated.
        /// </summary>
        public async Task SaveAnswer(SurveyAnswer answer, bool pushToRemote = true)
        {
            var existingAnswer = await Get(answer.Id);
            if (existingAnswer == null)
            {
                await InsertAsync(answer, pushToRemote);
            }
        }

        public async Task DeleteAnswerTree(Survey survey, string questionKey)
        {
            if (survey != null && survey.Answers != null)
            {
                // Removes only the first answer whose QuestionText equals the key, and only from
                // the in-memory survey. Nothing is written to the store.
                var existingAnswer = survey.Answers.FirstOrDefault(x => x.QuestionText == questionKey);
                if (existingAnswer != null)
                {
                    survey.Answers.Remove(existingAnswer);
                }
            }
        }
    }
}
