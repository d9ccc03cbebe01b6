using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Quavero.DTO.Responses;
using Quavero.Enum;
using Quavero.Mobile.Extensions;
using Quavero.Mobile.Repositories;
using Quavero.Mobile.Services;
using Quavero.Res;

namespace Quavero.Mobile.ViewModels
{
    /// <summary>
    /// The head count: girls and boys, the organiser and the invited friends included. A count
    /// never goes below the people of that gender already in the group. Friends of unknown gender
    /// (phone contacts) must be counted in; the counts above that become boys and girls without
    /// the app.
    /// </summary>
    public class GroupConfirmationViewModel : GroupWizardViewModel
    {
        private readonly List<GroupInvitation> _anonymousInvitations = new List<GroupInvitation>();
        /// <summary>
        /// Rebuilt on every Init from the current friends, so it is not readonly like the anonymous
        /// list.
        /// </summary>
        private List<GroupInvitation> _unknownGenderInvitations = new List<GroupInvitation>();
        private int _knownGirls;
        private int _knownBoys;
        private int _girlsCount;
        private int _boysCount;

        public GroupConfirmationViewModel(IRepository<Group> repository, IApp app, IDialogsService dialogsService, INavigationService navigationService,
            IInsightsService insightsService, IClubRequestRepository clubRequestRepository, IGroupInvitationRepository groupInvitationsRepository,
            IDeviceInfoService deviceInfoService, IOfferRepository offerRepository, IClubListingRepository clubListingRepository)
            : base(repository, app, dialogsService, navigationService, insightsService, clubRequestRepository, groupInvitationsRepository, deviceInfoService, offerRepository)
        {
        }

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

        public bool IsFemaleAdmin => Model?.Admin.Profile.Gender == Gender.Female;

        public override void Init(object args)
        {
            base.Init(args);

            // The organiser is counted too, so the head count is never below 1.
            var people = Friends.Select(x => x.ToProfile).Concat(new[] { Model.Admin.Profile }).ToList();
            _unknownGenderInvitations = Friends.Where(x => x.ToProfile.Gender == Gender.Unknown).ToList();
            _knownGirls = people.Count(x => x.Gender == Gender.Female);
            // Anyone neither female nor of unknown gender counts as a boy.
            _knownBoys = people.Count(x => x.Gender != Gender.Female && x.Gender != Gender.Unknown);
            // The counts start at the known people. The remove commands never go below these
            // numbers.
            GirlsCount = _knownGirls;
            BoysCount = _knownBoys;
            OnPropertyChanged(nameof(IsFemaleAdmin));
        }

        public ICommand AddGirlCommand => new RelayCommand(() => GirlsCount++, this);

        /// <summary>
        /// Never below the girls already in the group. For example, with 2 known girls, Remove at 2
        /// stays at 2.
        /// </summary>
        public ICommand RemoveGirlCommand => new RelayCommand(() => GirlsCount = System.Math.Max(_knownGirls, GirlsCount - 1), this);

        public ICommand AddBoyCommand => new RelayCommand(() => BoysCount++, this);

        public ICommand RemoveBoyCommand => new RelayCommand(() => BoysCount = System.Math.Max(_knownBoys, BoysCount - 1), this);

        public ICommand NextCommand => new RelayCommandAsync(async () =>
        {
            // The total must cover every known person and every friend of unknown gender. For
            // example, 2 known girls, 1 known boy and 2 unknown friends need at least 5.
            if (GirlsCount + BoysCount < _knownGirls + _knownBoys + _unknownGenderInvitations.Count)
            {
                await Dialogs.AlertAsync(QuaveroRes.GroupWizardConfirmNumberOfGuests);
                return;
            }

            // Back on this page the previous answer is replaced, not added to.
            foreach (var invitation in _anonymousInvitations)
                Model.Invitations.Remove(invitation);
            // Cleared here so the loops below start from no anonymous guests.
            _anonymousInvitations.Clear();

            // These are the places above the known people. Unknown-gender friends fill the girl
            // places first, then the boy places. For example, girls 4 of 2 known and boys 2 of 1
            // known with 2 unknown friends gives 2 girl places and 1 boy place. Both friends
            // become girls and 1 anonymous boy is added. The check above keeps boys from ending
            // negative.
            var girls = GirlsCount - _knownGirls;
            var boys = BoysCount - _knownBoys;
            foreach (var invitation in _unknownGenderInvitations)
            {
                if (girls > 0)
                {
                    invitation.ToProfile.Gender = Gender.Female;
                    girls--;
                }
                else
                {
                    invitation.ToProfile.Gender = Gender.Male;
                    boys--;
                }
            }
            for (var i = 0; i < girls; i++)
                AddAnonymousInvitation(Gender.Female);
            for (var i = 0; i < boys; i++)
                AddAnonymousInvitation(Gender.Male);

            // A total of 1 is the organiser alone.
            if (GirlsCount + BoysCount == 1)
                await Navigation.NavigateToAsync<GroupWithoutInvitationViewModel>(Model);
            else
                await NavigateFromConfirmationPage();
        }, this);

        /// <summary>
        /// A girl or boy without the app, named after the gender, as the anonymous picker makes
        /// them.
        /// </summary>
        private void AddAnonymousInvitation(Gender gender)
        {
            var invitation = new GroupInvitation
            {
                GroupId = Model.Id,
                FromId = CurrentUser.Id,
                From = CurrentUser,
                ToProfile = new UserProfile
                {
                    Gender = gender,
                    FirstName = gender.GetStringRepresentation(),
                    ProfileType = UserProfileType.Invited,
                    CityId = CurrentUser.Profile.CityId
                },
                Status = GroupInvitationStatus.Going
            };
            // Tracked apart from Model.Invitations so a return to this page can take exactly these
            // back out.
            _anonymousInvitations.Add(invitation);
            Model.Invitations.Add(invitation);
        }
    }
}
