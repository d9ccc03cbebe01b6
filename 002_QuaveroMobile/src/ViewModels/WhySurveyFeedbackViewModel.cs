using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows.Input;
using Quavero.Mobile.Repositories;
using Quavero.Mobile.Services;

namespace Quavero.Mobile.ViewModels
{
    /// <summary>
    /// The guest did not go out for another reason: the reason in words (Finish stays disabled
    /// while it is empty). Finish saves it and ends the survey.
    /// </summary>
    public class WhySurveyFeedbackViewModel : SurveyQuestionViewModel
    {
        private string _feedbackText;

        public WhySurveyFeedbackViewModel(IApp app, IDialogsService dialogsService, INavigationService navigationService,
            IInsightsService insightsService, ISurveyAnswerRepository surveyAnswerRepository, ISurveyRepository surveyRepository, IGroupRepository groupRepository)
            : base(app, dialogsService, navigationService, insightsService, surveyAnswerRepository, surveyRepository, groupRepository)
        {
        }

        public override string QuestionText => "WhySurveyFeedback";

        public override ObservableCollection<string> PossibleAnswers => new ObservableCollection<string>();

        public string FeedbackText
        {
            get { return _feedbackText; }
            set
            {
                if (Equals(_feedbackText, value))
                    return;
                _feedbackText = value;
                OnPropertyChanged();
            }
        }

        public ICommand FinishCommand => new RelayCommandAsync(async () =>
        {
            SelectSurveyAnswer(FeedbackText, QuestionText);
            await WhenAnswered(FeedbackText);
        }, this);

        protected override async Task WhenAnswered(string answer)
        {
            await FinishSurvey();
        }
    }
}
