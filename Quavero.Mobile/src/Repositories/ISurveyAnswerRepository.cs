using System.Threading.Tasks;
using Quavero.DTO.Responses;
using Microsoft.WindowsAzure.MobileServices;

namespace Quavero.Mobile.Repositories
{
    public interface ISurveyAnswerRepository : IRepository<SurveyAnswer>
    {
        Task SaveAnswer(SurveyAnswer answer, bool pushToRemote = true);

        /// <summary>
        /// Works from a survey and a question key, not from an answer id.
        /// </summary>
        Task DeleteAnswerTree(Survey survey, string questionKey);
    }
}
