using System.Threading.Tasks;
using Quavero.Mobile.Repositories;

namespace Quavero.Mobile.Caching.Cachers
{
    /// <summary>
    /// Caches surveys for the current user at priority 22.
    /// </summary>
    public class SurveyCacher : IDataCacher
    {
        #region Fields

        private readonly ISurveyRepository _surveyRepository;
        private readonly IApp _app;

        #endregion

        #region Properties

        public int Order => (int)CachePriority.Survey;

        #endregion

        #region Constructors

        public SurveyCacher(ISurveyRepository surveyRepository, IApp app)
        {
            _surveyRepository  = surveyRepository;
            _app = app;
        }

        #endregion

        #region Public Methods

        public async Task Cache()
        {
            // With no signed-in user there is no id to cache for, so the call is skipped.
            if(_app != null && _app.CurrentUser != null)
            {
                await _surveyRepository.CacheSurveys(_app.CurrentUser.Id);
            }
        }

        #endregion
    }
}
