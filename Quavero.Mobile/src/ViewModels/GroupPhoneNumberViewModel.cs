using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Group = Quavero.DTO.Responses.Group;
using System.Windows.Input;
using Quavero.API.Azure.Helpers;
using Quavero.DTO.Responses;
using Quavero.Mobile.Repositories;
using Quavero.Mobile.Pages.Common;
using Quavero.Mobile.Services;
using Quavero.Res;

namespace Quavero.Mobile.ViewModels
{
    /// <summary>
    /// The mobile number the club calls about a table booking: a calling code from the picker and
    /// the number, kept on the organiser's profile. Then the table is paid for.
    /// </summary>
    public class GroupPhoneNumberViewModel : GroupWizardViewModel
    {
        private readonly IUserProfileRepository _userProfileRepository;
        private List<string> _supportedCallingCodes;
        /// <summary>
        /// -1 means no calling code is chosen, and Next stays disabled until one is.
        /// </summary>
        private int _supportedCallingCodeSelectedIndex = -1;
        private string _phoneNumberWithoutCode;

        public GroupPhoneNumberViewModel(IRepository<Group> repository, IApp app, IDialogsService dialogsService, INavigationService navigationService,
            IInsightsService insightsService, IClubRequestRepository clubRequestRepository, IGroupInvitationRepository groupInvitationsRepository,
            IDeviceInfoService deviceInfoService, IOfferRepository offerRepository, IUserProfileRepository userProfileRepository)
            : base(repository, app, dialogsService, navigationService, insightsService, clubRequestRepository, groupInvitationsRepository, deviceInfoService, offerRepository)
        {
            _userProfileRepository = userProfileRepository;
        }

        /// <summary>
        /// The calling codes ("+44", ...) in the order of the picker, handed over by the picker.
        /// </summary>
        public List<string> SupportedCallingCodes
        {
            get { return _supportedCallingCodes; }
            set
            {
                if (Equals(_supportedCallingCodes, value))
                    return;

                _supportedCallingCodes = value;
                OnPropertyChanged();
                // The stored number is split again once the codes arrive, because Init may run
                // before the picker hands them over.
                SplitPhoneNumber();
            }
        }

        public int SupportedCallingCodeSelectedIndex
        {
            get { return _supportedCallingCodeSelectedIndex; }
            set
            {
                if (_supportedCallingCodeSelectedIndex == value)
                    return;

                _supportedCallingCodeSelectedIndex = value;
                OnPropertyChanged();
                OnPropertyChanged(nameof(IsNextButtonEnabled));
            }
        }

        public string PhoneNumberWithoutCode
        {
            get { return _phoneNumberWithoutCode; }
            set
            {
                if (string.Equals(_phoneNumberWithoutCode, value, StringComparison.Ordinal))
                    return;

                _phoneNumberWithoutCode = value;
                OnPropertyChanged();
                OnPropertyChanged(nameof(IsNextButtonEnabled));
            }
        }

        public bool IsNextButtonEnabled => SelectedCallingCode != null && !string.IsNullOrWhiteSpace(PhoneNumberWithoutCode);

        /// <summary>
        /// An index that is -1 or past the end of the list counts as no selection, so this gives
        /// null instead of throwing.
        /// </summary>
        private string SelectedCallingCode => SupportedCallingCodes != null && SupportedCallingCodeSelectedIndex >= 0 && SupportedCallingCodeSelectedIndex < SupportedCallingCodes.Count
            ? SupportedCallingCodes[SupportedCallingCodeSelectedIndex]
            : null;

        public override void Init(object args)
        {
            base.Init(args);
            SplitPhoneNumber();
        }

        /// <summary>
        /// The stored number split into the longest calling code it starts with and the rest.
        /// </summary>
        private void SplitPhoneNumber()
        {
            // Spaces are dropped before matching, so a number stored as "+44 20 ..." still starts
            // with "+44".
            var phoneNumber = Model?.Admin.Profile.PhoneNumber?.Replace(" ", string.Empty);
            if (string.IsNullOrEmpty(phoneNumber) || SupportedCallingCodes == null)
            {
                // With no stored number or no codes yet, the whole number goes into the field and
                // the picker keeps its selection.
                PhoneNumberWithoutCode = phoneNumber;
                return;
            }

            (SupportedCallingCodeSelectedIndex, PhoneNumberWithoutCode) = PhoneNumberUtil.SplitCallingCode(phoneNumber, SupportedCallingCodes);
        }

        public ICommand NextCommand => new RelayCommandAsync(async () =>
        {
            // Non-digits and leading zeros are stripped after the code. With code "+44" and typed
            // "(020) 123", the digits are "020123", the trim gives "20123" and the number is
            // "+4420123".
            var number = SelectedCallingCode + Regex.Replace(PhoneNumberWithoutCode ?? string.Empty, "[^0-9]", string.Empty).TrimStart('0');
            // A null code concatenates as empty, so the number is built anyway and only rejected
            // here.
            if (SelectedCallingCode == null || !new PhoneNumber(number, null, Regex.Matches(number, "\\d").Count).IsValidNumber)
            {
                await Dialogs.AlertAsync(QuaveroRes.PhoneNumberIsNotValid);
                return;
            }

            // The number is kept with its code and without spaces, the form SplitPhoneNumber
            // splits again next time.
            Model.Admin.Profile.PhoneNumber = number;
            await _userProfileRepository.UpdateAsync(Model.Admin.Profile);
            await Navigation.NavigateToAsync<GroupPayForTableViewModel>(Model);
        }, this);
    }
}
