using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Quavero.DTO.Responses;
using Quavero.Enum;
using Quavero.Mobile.Repositories;
using Quavero.Mobile.Services;
using Quavero.Mobile.ViewModels.Base;

namespace Quavero.Mobile.ViewModels
{
    /// <summary>
    /// Base of every survey question. Init takes the Survey, which is handed on from question to
    /// question. An answer is added to the survey's Answers under its question key, and the
    /// question's own answer is taken back out each time its page appears again. FinishSurvey
    /// saves the answers, marks the survey done and shows the thank-you page.
    /// </summary>
    public abstract class SurveyQuestionViewModel : ViewModel, ICanCancelClosing
    {
        protected readonly ISurveyAnswerRepository SurveyAnswerRepository;
        protected readonly ISurveyRepository SurveyRepository;
        protected readonly IGroupRepository GroupRepository;

        protected SurveyQuestionViewModel(IApp app, IDialogsService dialogsService, INavigationService navigationService,
            IInsightsService insightsService, ISurveyAnswerRepository surveyAnswerRepository, ISurveyRepository surveyRepository,
            IGroupRepository groupRepository)
            : base(app, dialogsService, navigationService, insightsService)
        {
            SurveyAnswerRepository = surveyAnswerRepository;
            SurveyRepository = surveyRepository;
            GroupRepository = groupRepository;
        }

        public Survey Survey { get; private set; }

        /// <summary>
        /// The question's key in the resources; it is also the key its answer is saved under.
        /// </summary>
        public abstract string QuestionText { get; }

        /// <summary>
        /// Answer keys, shown as buttons by the question form.
        /// </summary>
        public abstract ObservableCollection<string> PossibleAnswers { get; }

        public virtual string CancelTitle => null;

        public ICommand SelectCommand => new RelayCommandWithArgsAsync<string>(async answer =>
        {
            SelectSurveyAnswer(answer, QuestionText);
            await WhenAnswered(answer);
        }, this);

        public override void Init(object args)
        {
            base.Init(args);
            Survey = args as Survey;
        }

        public override async void OnAppearing()
        {
            base.OnAppearing();
            await SurveyAnswerRepository.DeleteAnswerTree(Survey, QuestionText);
        }

        public virtual Task<bool> CanClose()
        {
            return Task.FromResult(true);
        }

        protected abstract Task WhenAnswered(string answer);

        /// <summary>
        /// The survey's group, read from the cache when the survey came without it.
        /// </summary>
        protected async Task<Group> LoadGroup()
        {
            if (Survey.Group == null)
            {
                Survey.Group = await GroupRepository.Get(Survey.GroupId);
            }
            return Survey.Group;
        }

        protected virtual SurveyAnswer CreateSurveyAnswerObject(string answerText, string questionText)
        {
            return new SurveyAnswer
            {
                Id = Guid.NewGuid().ToString(),
                SurveyId = Survey.Id,
                QuestionText = questionText,
                ResultText = answerText
            };
        }

        protected void SelectSurveyAnswer(string answerText, string questionText)
        {
            if (Survey.Answers == null)
            {
                Survey.Answers = new ObservableCollection<SurveyAnswer>();
            }
            Survey.Answers.Add(CreateSurveyAnswerObject(answerText, questionText));
        }

        /// <summary>
        /// The answers are saved (and pushed) once, at the end, so that an answer taken back on the
        /// way never reaches the backend.
        /// </summary>
        protected async Task FinishSurvey()
        {
            if (Survey.Answers != null)
            {
                foreach (var answer in Survey.Answers.ToList())
                {
                    await SurveyAnswerRepository.SaveAnswer(answer);
                }
            }
            Survey.SurveyStatus = SurveyStatus.Done;
            await SurveyRepository.UpdateAsync(Survey);
            await Navigation.NavigateToAsync<ThankYouViewModel>(Survey);
        }
    }
}
