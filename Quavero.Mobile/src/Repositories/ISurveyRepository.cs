using System.Linq.Expressions;
using System.Threading.Tasks;
using Quavero.DTO.Responses;
using Microsoft.WindowsAzure.MobileServices;

namespace Quavero.Mobile.Repositories
{
    /// <summary>
    /// GetNextTodoSurvey takes an optional current survey id, so a caller on one survey can ask for
    /// the one after it.
    /// </summary>
    public interface ISurveyRepository : IRepository<Survey>
    {
        /// <summary>
        /// This method makes sure all the surveys are loaded for the given user into the local cache
        /// </summary>
        /// <returns></returns>
        Task CacheSurveys(string userId);

        /// <summary>
        /// Method to load the next survey in ToDo state that the current user needs to answer
        /// </summary>
        /// <param name="currentSurveyId"></param>
        /// <returns></returns>
        Task<Survey> GetNextTodoSurvey(string currentSurveyId = null);
    }
}
