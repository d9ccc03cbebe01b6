using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using Quavero.DTO.Responses;
using Quavero.Mobile.Repositories;
using Quavero.Mobile.Services;

namespace Quavero.Mobile.ViewModels
{
    /// <summary>
    /// The guests went to another club than the booked one: they pick it from the clubs of the
    /// group's city, its id is the answer, and that club is rated next.
    /// </summary>
    public class WhichClubDidYouGoToViewModel : SurveyQuestionViewModel
    {
        private readonly IClubRepository _clubRepository;
        private IEnumerable<Club> _clubs;
        private Club _selectedClub;

        public WhichClubDidYouGoToViewModel(IApp app, IDialogsService dialogsService, INavigationService navigationService,
            IInsightsService insightsService, ISurveyAnswerRepository surveyAnswerRepository, ISurveyRepository surveyRepository, IGroupRepository groupRepository,
            IClubRepository clubRepository)
            : base(app, dialogsService, navigationService, insightsService, surveyAnswerRepository, surveyRepository, groupRepository)
        {
            _clubRepository = clubRepository;
        }

        public override string QuestionText => "WhichClubDidYouGoTo";

        public override ObservableCollection<string> PossibleAnswers => new ObservableCollection<string>();

        public IEnumerable<Club> Clubs
        {
            get { return _clubs; }
            set
            {
                if (Equals(_clubs, value))
                    return;
                _clubs = value;
                OnPropertyChanged();
            }
        }

        public Club SelectedClub
        {
            get { return _selectedClub; }
            set
            {
                if (Equals(_selectedClub, value))
                    return;
                _selectedClub = value;
                OnPropertyChanged();
                if (value != null)
                {
                    SelectCommand.Execute(value.Id);
                }
            }
        }

        public override async void OnStart()
        {
            base.OnStart();
            try
            {
                var group = await LoadGroup();
                Clubs = await _clubRepository.GetClubsForCity(group?.CityId ?? CurrentCity?.Id, true);
            }
            catch (System.Exception e)
            {
                ReportError(e);
            }
        }

        protected override async Task WhenAnswered(string answer)
        {
            await Navigation.NavigateToAsync<RateTheClubViewModel>(Survey);
        }
    }
}
