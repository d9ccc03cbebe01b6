using Quavero.Mobile.Models;
using Quavero.Mobile.Repositories;
using Quavero.Mobile.Services;
using Quavero.Mobile.ViewModels.Base;
using Quavero.Res;
using System.Collections.ObjectModel;
using System.Threading.Tasks;

namespace Quavero.Mobile.ViewModels
{
    /// <summary>
    /// First survey question after the night. The answer decides which follow-up page opens, and
    /// the same Survey is passed along.
    /// </summary>
    public class DidYouGetInViewModel : SurveyQuestionViewModel
    {
        public DidYouGetInViewModel(IApp app, IDialogsService dialogsService, INavigationService navigationService,
                                    IInsightsService insightsService, ISurveyAnswerRepository surveyAnswerRepository, ISurveyRepository surveyRepository, IGroupRepository groupRepository)
            : base(app, dialogsService, navigationService, insightsService, surveyAnswerRepository, surveyRepository, groupRepository)
        {
        }

        public override string QuestionText => "DidYouGetIn";

        /// <summary>
        /// A new collection is built on every read.
        /// </summary>
        public override ObservableCollection<string> PossibleAnswers =>
            new ObservableCollection<string>
            {
                "Yes",
                "No"
            };

        protected override async Task WhenAnswered(string answer)
        {
            // The answer is compared with QuaveroRes.Yes and QuaveroRes.No. An answer that
            // matches neither opens no follow-up page.
            if (answer == QuaveroRes.Yes)
            {
                await Navigation.NavigateToAsync<HowManyOfYouDidGoInViewModel>(Survey);
            }
            else if (answer == QuaveroRes.No)
            {
                await Navigation.NavigateToAsync<WhyDidYouNotGetInViewModel>(Survey);
            }
        }
    }
}
