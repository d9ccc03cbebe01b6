using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows.Input;
using Quavero.Mobile.Repositories;
using Quavero.Mobile.Services;

namespace Quavero.Mobile.ViewModels
{
    /// <summary>
    /// The guests got in: how many girls and boys. Next saves both counts as one answer and asks
    /// who paid.
    /// </summary>
    public class HowManyOfYouDidGoInViewModel : SurveyQuestionViewModel
    {
        private int _girlsCount;
        private int _boysCount;

        public HowManyOfYouDidGoInViewModel(IApp app, IDialogsService dialogsService, INavigationService navigationService,
            IInsightsService insightsService, ISurveyAnswerRepository surveyAnswerRepository, ISurveyRepository surveyRepository, IGroupRepository groupRepository)
            : base(app, dialogsService, navigationService, insightsService, surveyAnswerRepository, surveyRepository, groupRepository)
        {
        }

        /// <summary>
        /// Passed to SelectSurveyAnswer as the question key, so it must match what the answers are
        /// stored under.
        /// </summary>
        public override string QuestionText => "HowManyOfYouDidGoIn";

        /// <summary>
        /// Empty, because the answer comes from the two counters rather than from a list.
        /// </summary>
        public override ObservableCollection<string> PossibleAnswers => new ObservableCollection<string>();

        public int GirlsCount
        {
            get { return _girlsCount; }
            set
            {
                if (_girlsCount == value)
                    return;
                _girlsCount = value;
                OnPropertyChanged();
            }
        }

        public int BoysCount
        {
            get { return _boysCount; }
            set
            {
                if (_boysCount == value)
                    return;
                _boysCount = value;
                OnPropertyChanged();
            }
        }

        public ICommand AddGirlCommand => new RelayCommand(() => GirlsCount++, this);

        /// <summary>
        /// The count never goes below zero. Adding has no upper limit.
        /// </summary>
        public ICommand RemoveGirlCommand => new RelayCommand(() => GirlsCount = System.Math.Max(0, GirlsCount - 1), this);

        public ICommand AddBoyCommand => new RelayCommand(() => BoysCount++, this);

        public ICommand RemoveBoyCommand => new RelayCommand(() => BoysCount = System.Math.Max(0, BoysCount - 1), this);

        public ICommand NextCommand => new RelayCommandAsync(async () =>
        {
            // Both counts are saved as one text answer, for example "Girls: 2, Boys: 3".
            var answer = $"Girls: {GirlsCount}, Boys: {BoysCount}";
            SelectSurveyAnswer(answer, QuestionText);
            await WhenAnswered(answer);
        }, this);

        /// <summary>
        /// The next question is always who paid, whatever the counts.
        /// </summary>
        protected override async Task WhenAnswered(string answer)
        {
            await Navigation.NavigateToAsync<WhoPaidViewModel>(Survey);
        }
    }
}
