using System.Collections.ObjectModel;
using System.Globalization;
using System.Threading.Tasks;
using System.Windows.Input;
using Quavero.Mobile.Models;
using Quavero.Mobile.Repositories;
using Quavero.Mobile.Services;

namespace Quavero.Mobile.ViewModels
{
    /// <summary>
    /// How much was spent (a number, or "DontKnow"), then the night is rated. For a table booking
    /// the guest can add a photo of the receipt for the deposit refund; it is shown on the page.
    /// </summary>
    public class SpendViewModel : SurveyQuestionViewModel
    {
        private readonly IMediaUploaderService _mediaUploaderService;
        private string _spend;
        private bool _showUploadReceipt;
        private MediaFile _profileMediaFile;

        public SpendViewModel(IApp app, IDialogsService dialogsService, INavigationService navigationService,
            IInsightsService insightsService, ISurveyAnswerRepository surveyAnswerRepository, ISurveyRepository surveyRepository, IGroupRepository groupRepository,
            IMediaUploaderService mediaUploaderService)
            : base(app, dialogsService, navigationService, insightsService, surveyAnswerRepository, surveyRepository, groupRepository)
        {
            _mediaUploaderService = mediaUploaderService;
        }

        public override string QuestionText => "HowMuchYouSpent";

        public override ObservableCollection<string> PossibleAnswers => new ObservableCollection<string>();

        public string Spend
        {
            get { return _spend; }
            set
            {
                if (Equals(_spend, value))
                    return;
                _spend = value;
                OnPropertyChanged();
                OnPropertyChanged(nameof(IsNextEnabled));
            }
        }

        /// <summary>
        /// Parsed in the current culture, so "12,50" is accepted where the comma is the decimal
        /// mark. Null, empty and negative values disable Next.
        /// </summary>
        public bool IsNextEnabled => decimal.TryParse(Spend, NumberStyles.Number, CultureInfo.CurrentCulture, out var spend) && spend >= 0;

        public bool ShowUploadReceipt
        {
            get { return _showUploadReceipt; }
            set
            {
                if (_showUploadReceipt == value)
                    return;
                _showUploadReceipt = value;
                OnPropertyChanged();
            }
        }

        public MediaFile ProfileMediaFile
        {
            get { return _profileMediaFile; }
            set
            {
                if (Equals(_profileMediaFile, value))
                    return;
                _profileMediaFile = value;
                OnPropertyChanged();
                OnPropertyChanged(nameof(ReceiptSelected));
            }
        }

        /// <summary>
        /// Raised together with ProfileMediaFile.
        /// </summary>
        public bool ReceiptSelected => ProfileMediaFile != null;

        public ICommand NextCommand => new RelayCommandAsync(async () =>
        {
            // The text is saved as typed, not as the parsed number.
            SelectSurveyAnswer(Spend, QuestionText);
            await WhenAnswered(Spend);
        }, this);

        public ICommand DontKnowCommand => new RelayCommandAsync(async () =>
        {
            // "DontKnow" is stored in place of a number, so readers of this answer must accept
            // both.
            SelectSurveyAnswer("DontKnow", QuestionText);
            await WhenAnswered("DontKnow");
        }, this);

        public ICommand UploadReceiptCommand => new RelayCommandAsync(async () =>
        {
            // Cancelling the camera keeps the receipt already chosen.
            ProfileMediaFile = await _mediaUploaderService.TakePicture() ?? ProfileMediaFile;
        }, this);

        public ICommand ViewReceiptCommand => new RelayCommandAsync(async () =>
        {
            await Navigation.NavigateToAsync<PhotoDetailViewModel>(ProfileMediaFile);
        }, this);

        public override async void OnStart()
        {
            base.OnStart();
            try
            {
                // Only a table booking gets the receipt upload. This is async void, so any error
                // must be caught here because no caller sees it, and the upload then stays hidden.
                ShowUploadReceipt = (await LoadGroup())?.IsTableBooking == true;
            }
            catch (System.Exception e)
            {
                ReportError(e);
            }
        }

        protected override async Task WhenAnswered(string answer)
        {
            // Both the amount and "DontKnow" lead on to rating the night.
            await Navigation.NavigateToAsync<RateGuestPartyViewModel>(Survey);
        }
    }
}
