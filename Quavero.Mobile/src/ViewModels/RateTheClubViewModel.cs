using System.Collections.ObjectModel;
using System.Threading.Tasks;
using Quavero.Mobile.Repositories;
using Quavero.Mobile.Services;

namespace Quavero.Mobile.ViewModels
{
    /// <summary>
    /// Rates the club the guests went to instead of the booked one, one to five; then the feedback.
    /// </summary>
    public class RateTheClubViewModel : SurveyQuestionViewModel
    {
        public RateTheClubViewModel(IApp app, IDialogsService dialogsService, INavigationService navigationService,
            IInsightsService insightsService, ISurveyAnswerRepository surveyAnswerRepository, ISurveyRepository surveyRepository, IGroupRepository groupRepository)
            : base(app, dialogsService, navigationService, insightsService, surveyAnswerRepository, surveyRepository, groupRepository)
        {
        }

        /// <summary>
        /// Passed as the question key when the answer is saved.
        /// </summary>
        public override string QuestionText => "RateTheClub";

        /// <summary>
        /// A new list on every read. The ratings are stored as text.
        /// </summary>
        public override ObservableCollection<string> PossibleAnswers =>
            new ObservableCollection<string>
            {
                "1",
                "2",
                "3",
                "4",
                "5"
            };

        /// <summary>
        /// Every rating, low or high, leads on to the feedback question.
        /// </summary>
        protected override async Task WhenAnswered(string answer)
        {
            await Navigation.NavigateToAsync<FeedbackQuestionViewModel>(Survey);
        }
    }
}
