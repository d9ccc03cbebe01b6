/*
 * Asks after a night out whether the guests went to the club they booked. The answer opens the
 * matching follow-up question, which gets the same survey.
 */
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using Quavero.Mobile.Repositories;
using Quavero.Mobile.Services;
using Quavero.Res;

namespace Quavero.Mobile.ViewModels
{
    /// <summary>
    /// After going out: did the guests go to the club they booked? Yes asks whether they got in, No asks which club they went to.
    /// </summary>
    public class DidYouGoToClubViewModel : SurveyQuestionViewModel
    {
        public DidYouGoToClubViewModel(IApp app, IDialogsService dialogsService, INavigationService navigationService,
            IInsightsService insightsService, ISurveyAnswerRepository surveyAnswerRepository, ISurveyRepository surveyRepository, IGroupRepository groupRepository)
            : base(app, dialogsService, navigationService, insightsService, surveyAnswerRepository, surveyRepository, groupRepository)
        {
        }

        public override string QuestionText => "DidYouGoToClub";

        /// <summary>
        /// A new collection is built on each read.
        /// </summary>
        public override ObservableCollection<string> PossibleAnswers =>
            new ObservableCollection<string>
            {
                "Yes",
                "No"
            };

        protected override async Task WhenAnswered(string answer)
        {
            // The answer is compared with QuaveroRes.Yes and QuaveroRes.No. An answer equal to
            // neither leaves the page where it is.
            if (answer == QuaveroRes.Yes)
            {
                // Survey is passed on so the follow-up question belongs to the same survey.
                await Navigation.NavigateToAsync<DidYouGetInViewModel>(Survey);
            }
            else if (answer == QuaveroRes.No)
            {
                await Navigation.NavigateToAsync<WhichClubDidYouGoToViewModel>(Survey);
            }
        }
    }
}
