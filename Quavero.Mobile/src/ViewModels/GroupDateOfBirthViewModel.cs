using Quavero.DTO.Responses;
using Quavero.Enum;
using Quavero.Mobile.Repositories;
using Quavero.Mobile.Services;
using Quavero.Mobile.ViewModels;
using Quavero.Res;
using System;
using System.Windows.Input;
using Xamarin.Forms;
namespace Quavero.Mobile.ViewModels
{
    /// <summary>
    /// Wizard step that collects the group admin's date of birth and accepts only ages from 18
    /// through 90.
    /// </summary>
    public class GroupDateOfBirthViewModel : GroupWizardViewModel
    {
        private readonly IUserProfileRepository _userProfileRepository;
        private DateTime? _selectedDate;
        /// <summary>
        /// These minimum ages only choose the picker's starting year. NextCommand checks 18 and 90
        /// itself.
        /// </summary>
        private readonly int mimimumAgeForFemale = 18;
        private readonly int mimimumAgeForMale = 25;
        /// <summary>
        /// Holds the current time until Init replaces it with the value from
        /// GetInitiallySelectedDate.
        /// </summary>
        public DateTime _initiallySelectedDate = DateTime.Now;

        public GroupDateOfBirthViewModel(IRepository<Group> repository, IApp app, IDialogsService dialogsService,
            INavigationService navigationService, IInsightsService insightsService, IClubRequestRepository clubRequestRepository,
            IGroupInvitationRepository groupInvitationsRepository, IDeviceInfoService deviceInfoService,
            IUserProfileRepository userProfileRepository, IOfferRepository offerRepository)
            : base(repository, app, dialogsService, navigationService, insightsService, 
                  clubRequestRepository, groupInvitationsRepository, deviceInfoService, offerRepository)
        {
            _userProfileRepository = userProfileRepository;
        }

        public DateTime? SelectedDate
        {
            get => _selectedDate;
            set
            {
                if (_selectedDate == value) return;
                _selectedDate = value;
                OnPropertyChanged();
            }
        }

        public override void Init(object args)
        {
            base.Init(args);
            ToolbarItems.Clear();
            ToolbarItems.Add(new ToolbarItem { Text = QuaveroRes.Next, Command = NextCommand });
            InitiallySelectedDate = GetInitiallySelectedDate();
        }

        public DateTime InitiallySelectedDate
        {
            get => _initiallySelectedDate;
            set
            {
                if (_initiallySelectedDate == value) return;
                _initiallySelectedDate = value;
                OnPropertyChanged();
            }
        }

        public ICommand NextCommand => new RelayCommandAsync(async () =>
        {
            if (!SelectedDate.HasValue)
            {
                await Dialogs.AlertAsync(QuaveroRes.SelectBirthDate);
                return;
            }

            // assign value to profile as user wants to forward
            App.CurrentUser.Profile.DateOfBirth = SelectedDate;

            // age above 90 years is not allowed
            if (App.CurrentUser.Profile.Age > 90)
            {
                // Clear the rejected date so it does not stay on the profile.
                App.CurrentUser.Profile.DateOfBirth = null;
                await Dialogs.AlertAsync(QuaveroRes.AgeBitTooOld);
                return;
            }

            // Age is read after DateOfBirth is assigned, so it reflects the picked date. 18 and 90
            // both pass.
            if (App.CurrentUser.Profile.Age >= 18) // Let user forward if age validation is success
            {
                await _userProfileRepository.UpdateAsync(CurrentUser.Profile);
                await NavigateFromConfirmationPage();
                // PushAsync runs only after the local update and the navigation have finished.
                await _userProfileRepository.PushAsync();
            }
            else // else error, and reset date
            {
                App.CurrentUser.Profile.DateOfBirth = null;
                await Dialogs.AlertAsync(QuaveroRes.AgeMustBe18YearsOld);
            }
        });

        /// <summary>
        /// Returns 1 January of the current year minus the admin's minimum age. If the current year
        /// is Y, a male admin starts at Y-25. Any gender other than Male or Female keeps an offset
        /// of 0, which gives 1 January of Y.
        /// </summary>
        public DateTime GetInitiallySelectedDate()
        {
            var yearOffset = 0;
            var currentdate = DateTime.Now;
            // Uses the group admin's gender, not the current user's.
            if (Model.Admin.Profile.Gender == Gender.Male)
                yearOffset = mimimumAgeForMale;
            if (Model.Admin.Profile.Gender == Gender.Female)
                yearOffset = mimimumAgeForFemale;

            return new DateTime(currentdate.Year - yearOffset, 1, 1);
        }
    }
}
