using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows.Input;
using Quavero.Mobile.Repositories;
using Quavero.Mobile.Services;

namespace Quavero.Mobile.ViewModels
{
    /// <summary>
    /// Last question: feedback in words, which may be left empty. Finish saves it and ends the
    /// survey.
    /// </summary>
    public class FeedbackQuestionViewModel : SurveyQuestionViewModel
    {
        private string _feedbackText;

        public FeedbackQuestionViewModel(IApp app, IDialogsService dialogsService, INavigationService navigationService,
            IInsightsService insightsService, ISurveyAnswerRepository surveyAnswerRepository, ISurveyRepository surveyRepository, IGroupRepository groupRepository)
            : base(app, dialogsService, navigationService, insightsService, surveyAnswerRepository, surveyRepository, groupRepository)
        {
        }

        public override string QuestionText => "Feedback";

        /// <summary>
        /// There are no choices; the answer is the typed text.
        /// </summary>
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
            // Empty text is recorded as an empty string rather than null, so finishing without
            // typing still answers the question.
            SelectSurveyAnswer(FeedbackText ?? string.Empty, QuestionText);
            // WhenAnswered ignores its argument, so a null here does no harm.
            await WhenAnswered(FeedbackText);
        }, this);

        protected override async Task WhenAnswered(string answer)
        {
            // Every answer, empty ones included, ends the survey.
            await FinishSurvey();
        }
    }
}
