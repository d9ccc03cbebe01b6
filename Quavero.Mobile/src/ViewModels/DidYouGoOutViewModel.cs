using System.Collections.ObjectModel;
using System.Threading.Tasks;
using Quavero.Mobile.Repositories;
using Quavero.Mobile.Services;
using Quavero.Res;

namespace Quavero.Mobile.ViewModels
{
    /// <summary>
    /// First question after the night. Yes goes on to the booked club, No asks why not.
    /// </summary>
    public class DidYouGoOutViewModel : SurveyQuestionViewModel
    {
        public DidYouGoOutViewModel(IApp app, IDialogsService dialogsService, INavigationService navigationService,
            IInsightsService insightsService, ISurveyAnswerRepository surveyAnswerRepository, ISurveyRepository surveyRepository, IGroupRepository groupRepository)
            : base(app, dialogsService, navigationService, insightsService, surveyAnswerRepository, surveyRepository, groupRepository)
        {
        }

        public override string QuestionText => "DidYouGoOut";

        public override ObservableCollection<string> PossibleAnswers =>
            new ObservableCollection<string>
            {
                "Yes",
                "No"
            };

        protected override async Task WhenAnswered(string answer)
        {
            // Answers are compared with the resource strings, and an answer matching neither
            // navigates nowhere.
            if (answer == QuaveroRes.Yes)
            {
                // The same survey is passed on, so the next question answers into it.
                await Navigation.NavigateToAsync<DidYouGoToClubViewModel>(Survey);
            }
            else if (answer == QuaveroRes.No)
            {
                await Navigation.NavigateToAsync<WhyNotViewModel>(Survey);
            }
        }
    }
}
