using System.Collections.ObjectModel;
using System.Threading.Tasks;
using Quavero.Mobile.Repositories;
using Quavero.Mobile.Services;

namespace Quavero.Mobile.ViewModels
{
    /// <summary>
    /// Why the guest did not go out. Other asks for the reason in words; any other answer goes on to the app rating.
    /// </summary>
    public class WhyNotViewModel : SurveyQuestionViewModel
    {
        public WhyNotViewModel(IApp app, IDialogsService dialogsService, INavigationService navigationService,
            IInsightsService insightsService, ISurveyAnswerRepository surveyAnswerRepository, ISurveyRepository surveyRepository, IGroupRepository groupRepository)
            : base(app, dialogsService, navigationService, insightsService, surveyAnswerRepository, surveyRepository, groupRepository)
        {
        }

        public override string QuestionText => "WhyNot";

        public override ObservableCollection<string> PossibleAnswers =>
            new ObservableCollection<string>
            {
                "ChangedMyMind",
                "GroupCancelled",
                "PromoterNotResponding",
                "Other"
            };

        protected override async Task WhenAnswered(string answer)
        {
            if (answer == "Other")
            {
                await Navigation.NavigateToAsync<WhySurveyFeedbackViewModel>(Survey);
            }
            else
            {
                await Navigation.NavigateToAsync<RateTheAppViewModel>(Survey);
            }
        }
    }
}
