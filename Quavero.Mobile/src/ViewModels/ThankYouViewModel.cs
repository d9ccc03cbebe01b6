using System;
using System.Linq;
using System.Windows.Input;
using Quavero.DTO.Responses;
using Quavero.Mobile.Repositories;
using Quavero.Mobile.Services;
using Quavero.Res;
using Xamarin.Forms;

namespace Quavero.Mobile.ViewModels
{
    /// <summary>
    /// End of a survey. Who rated the app four or five stars is asked to rate it on Facebook or in
    /// the store. Ok closes the survey's pages and, when another survey is waiting, opens it (the
    /// button then reads Next).
    /// </summary>
    public class ThankYouViewModel : ViewModel
    {
        private readonly ISurveyRepository _surveyRepository;
        private readonly IAppStoreService _appStoreService;
        private Survey _survey;
        private Survey _nextSurvey;

        public ThankYouViewModel(IApp app, IDialogsService dialogsService, INavigationService navigationService, IInsightsService insightsService,
            ISurveyRepository surveyRepository, IAppStoreService appStoreService)
            : base(app, dialogsService, navigationService, insightsService)
        {
            _surveyRepository = surveyRepository;
            _appStoreService = appStoreService;
        }

        /// <summary>
        /// Only a RateTheApp answer that parses as a whole number of 4 or more. Text like
        /// "DontKnow" or "4.5" counts as no.
        /// </summary>
        public bool ShowAppRating => _survey?.Answers?.Any(x => x.QuestionText == "RateTheApp" && int.TryParse(x.ResultText, out var stars) && stars >= 4) == true;

        public string OkTitle => _nextSurvey == null ? QuaveroRes.OK : QuaveroRes.Next;

        public ICommand RateOnFacebookCommand => new RelayCommand(() => Device.OpenUri(new Uri("https://www.facebook.com/ExampleVenueApp")), this);

        public ICommand RateOnStoreCommand => new RelayCommand(() => _appStoreService.RateApp(), this);

        public ICommand OkayButtonCommand => new RelayCommandAsync(async () =>
        {
            // The survey's question pages are removed before the pop, so the pop lands on the page
            // before the survey.
            Navigation.RemoveFromNavigationStack<SurveyQuestionViewModel>();
            await Navigation.PopAsync();
            // The next survey opens only after this one's pages are gone.
            if (_nextSurvey != null)
            {
                await Navigation.NavigateToSurvey(_nextSurvey);
            }
        }, this);

        public override void Init(object args)
        {
            base.Init(args);
            // Without a Survey, no rating is offered and the next survey is looked up with a null
            // id.
            _survey = args as Survey;
        }

        public override async void OnStart()
        {
            base.OnStart();
            try
            {
                // Until this returns, the button reads OK and closes without opening another
                // survey.
                _nextSurvey = await _surveyRepository.GetNextTodoSurvey(_survey?.Id);
                OnPropertyChanged(nameof(OkTitle));
            }
            catch (Exception e)
            {
                ReportError(e);
            }
        }
    }
}
