using System.Collections.ObjectModel;
using System.Threading.Tasks;
using Quavero.Mobile.Repositories;
using Quavero.Mobile.Services;

namespace Quavero.Mobile.ViewModels
{
    /// <summary>
    /// Why the guests did not get into the booked club; then the promoter is rated.
    /// </summary>
    public class WhyDidYouNotGetInViewModel : SurveyQuestionViewModel
    {
        public WhyDidYouNotGetInViewModel(IApp app, IDialogsService dialogsService, INavigationService navigationService,
            IInsightsService insightsService, ISurveyAnswerRepository surveyAnswerRepository, ISurveyRepository surveyRepository, IGroupRepository groupRepository)
            : base(app, dialogsService, navigationService, insightsService, surveyAnswerRepository, surveyRepository, groupRepository)
        {
        }

        public override string QuestionText => "WhyDidYouNotGetIn";

        public override ObservableCollection<string> PossibleAnswers =>
            new ObservableCollection<string>
            {
                "DressCode",
                "GuestListClosed",
                "TooLate",
                "PromoterNotThere",
                "Other"
            };

        protected override async Task WhenAnswered(string answer)
        {
            await Navigation.NavigateToAsync<RateThePromoterViewModel>(Survey);
        }
    }
}
