using System;
using System.Net.Mail;
using System.Windows.Input;
using Quavero.DTO.Responses;
using Quavero.Mobile.Repositories;
using Quavero.Mobile.Services;
using Quavero.Res;

namespace Quavero.Mobile.ViewModels
{
    /// <summary>
    /// The email the club confirms a table booking to, kept on the organiser's profile.
    /// </summary>
    public class GroupEmailViewModel : GroupWizardViewModel
    {
        private readonly IUserProfileRepository _userProfileRepository;
        private string _email;

        public GroupEmailViewModel(IRepository<Group> repository, IApp app, IDialogsService dialogsService, INavigationService navigationService,
            IInsightsService insightsService, IClubRequestRepository clubRequestRepository, IGroupInvitationRepository groupInvitationsRepository,
            IDeviceInfoService deviceInfoService, IOfferRepository offerRepository, IUserProfileRepository userProfileRepository)
            : base(repository, app, dialogsService, navigationService, insightsService, clubRequestRepository, groupInvitationsRepository, deviceInfoService, offerRepository)
        {
            _userProfileRepository = userProfileRepository;
        }

        public string Email
        {
            get { return _email; }
            set
            {
                if (string.Equals(_email, value, StringComparison.Ordinal))
                    return;

                _email = value;
                OnPropertyChanged();
                // The Next button follows the email, so its state is raised with every change.
                OnPropertyChanged(nameof(IsNextButtonEnabled));
            }
        }

        /// <summary>
        /// A blank or whitespace-only email keeps Next disabled.
        /// </summary>
        public bool IsNextButtonEnabled => !string.IsNullOrWhiteSpace(Email);

        public override void Init(object args)
        {
            base.Init(args);
            // Prefilled from the organiser's profile so a saved email needs no retyping.
            Email = Model.Admin.Profile.Email;
        }

        public ICommand NextCommand => new RelayCommandAsync(async () =>
        {
            // Trimmed first, so surrounding spaces are not taken as an invalid address.
            var email = Email?.Trim();
            if (!IsEmail(email))
            {
                await Dialogs.AlertAsync(QuaveroRes.EmailIsNotValid);
                return;
            }

            Model.Admin.Profile.Email = email;
            // The profile is saved before the phone-number step, so the email is kept even if the
            // wizard stops there.
            await _userProfileRepository.UpdateAsync(Model.Admin.Profile);
            await Navigation.NavigateToAsync<GroupPhoneNumberViewModel>(Model);
        }, this);

        private static bool IsEmail(string email)
        {
            try
            {
                // MailAddress also accepts forms like a display name with the address. Comparing
                // Address to the input allows only a bare address. A null, empty or malformed
                // value throws and reads as false.
                return new MailAddress(email).Address == email;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
