using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Windows.Input;
using Quavero.API.Azure.Helpers;
using Quavero.DTO.Helpers;
using Quavero.DTO.Responses;
using Quavero.Enum;
using Quavero.Mobile.Converters;
using Quavero.Mobile.Enums;
using Quavero.Mobile.Models;
using Quavero.Mobile.Repositories;
using Quavero.Mobile.Pages.Common;
using Quavero.Mobile.Services;
using Quavero.Mobile.ViewModels.Base;
using Quavero.Mobile.Views;
using Quavero.Res;

namespace Quavero.Mobile.ViewModels
{
    /// <summary>
    /// The user edits their own profile: names, Instagram, phone with its country code, email,
    /// gender, clubbing city, home city and picture (an admin also the promoter flag). Each field
    /// is checked on save, the first wrong one is reported.
    /// </summary>
    public class EditProfileViewModel : AddEditViewModel<UserProfile>
    {
        /// <summary>
        /// This matches the whole trimmed string: dot-separated atoms, then "@", then letter, digit
        /// or inner-hyphen labels, with at least one dot in the domain. It is used with IgnoreCase,
        /// so upper-case letters pass.
        /// </summary>
        private const string EmailPattern =
            "\\A(?:[a-z0-9!#$%&'*+/=?^_`{|}~-]+(?:\\.[a-z0-9!#$%&'*+/=?^_`{|}~-]+)*@(?:[a-z0-9](?:[a-z0-9-]*[a-z0-9])?\\.)+[a-z0-9](?:[a-z0-9-]*[a-z0-9])?)\\Z";

        private const string InstagramPattern = "\\A@?[a-z0-9._]{1,30}\\Z";

        private readonly IMediaUploaderService _mediaUploaderService;
        private object _imageSource;
        private bool _isUploadingPicture;
        private List<string> _supportedCallingCodes;
        /// <summary>
        /// A value of -1 means no code is selected. SelectedCallingCode is then null, and any
        /// number that was typed fails validation.
        /// </summary>
        private int _supportedCallingCodeSelectedIndex = -1;
        private string _phoneNumberWithoutCode;

        public EditProfileViewModel(IUserProfileRepository userProfileRepository, IApp app, IDialogsService dialogsService, INavigationService navigationService, IInsightsService insightsService,
            IMediaUploaderService mediaUploaderService)
            : base(userProfileRepository, app, dialogsService, navigationService, insightsService)
        {
            _mediaUploaderService = mediaUploaderService;
            Title = QuaveroRes.EditProfile;
        }

        #region Properties

        public object ImageSource
        {
            get { return _imageSource; }
            set
            {
                if (Equals(_imageSource, value))
                    return;

                _imageSource = value;
                OnPropertyChanged();
            }
        }

        public bool IsUploadingPicture
        {
            get { return _isUploadingPicture; }
            set
            {
                if (_isUploadingPicture == value)
                    return;

                _isUploadingPicture = value;
                OnPropertyChanged();
            }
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
                // The picker can hand over its codes after Init has run, so the stored number is
                // split again once the codes are known.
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
            }
        }

        public IList<Gender> Genders { get; } = new List<Gender> { Gender.Male, Gender.Female };

        public bool IsCurrentUserAdmin => CurrentUser?.Profile != null
            && (CurrentUser.Profile.IsAppAdmin || CurrentUser.Profile.UserType == UserType.Admin || CurrentUser.Profile.UserType == UserType.SuperAdmin);

        public bool IsPromoter
        {
            // Reading with no model gives false, and setting with no model is ignored.
            get { return Model?.IsPromoter ?? false; }
            set
            {
                if (Model == null || IsPromoter == value)
                    return;

                // Turning the flag off sets GeneralUser, replacing whatever non-promoter type the
                // profile had before it was turned on.
                Model.UserType = value ? UserType.Promoter : UserType.GeneralUser;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// A missing list or an out-of-range index gives null instead of throwing.
        /// </summary>
        private string SelectedCallingCode => SupportedCallingCodes != null && SupportedCallingCodeSelectedIndex >= 0 && SupportedCallingCodeSelectedIndex < SupportedCallingCodes.Count
            ? SupportedCallingCodes[SupportedCallingCodeSelectedIndex]
            : null;

        #endregion

        #region Commands

        public ICommand ChangeProfilePicture => new RelayCommandAsync(async () =>
        {
            IsUploadingPicture = true;
            try
            {
                var media = await _mediaUploaderService.TakeAndUploadImageToProfile(Model, true, false, picture => ImageSource = new CustomStreamSource(picture.CopySource()));
                // The stored copy of the user is refreshed only when the uploader returned a
                // media.
                if (media != null)
                    SaveCurrentUser();
            }
            finally
            {
                // The upload indicator is cleared even when the upload throws.
                IsUploadingPicture = false;
            }
        }, this);

        public ICommand OpenProfileImage => new RelayCommandAsync(async () =>
        {
            // With no picture yet, a tap takes a new one instead of opening an empty gallery.
            if (Model.CountProfilePictures == 0)
            {
                ChangeProfilePicture.Execute(null);
                return;
            }

            var picture = ProfileMediaHelper.GetProfilePicture(Model.Id);
            await Navigation.NavigateToAsync<MediaGalleryViewModel>(new MediaGalleryOptions
            {
                Medias = new ObservableCollection<Media> { picture },
                SelectedMedia = picture
            });
        }, this);

        public ICommand PickCity => new RelayCommandAsync(async () =>
        {
            var city = await Navigation.NavigateToSingleSelection<CitySearchViewModel, City>(new SingleSelectionOptions<City> { InitialSelection = Model.City });
            if (city == null)
                return;

            Model.City = city;
            Model.CityId = city.Id;
            // The city changes inside Model, so Model itself is announced again for bindings to
            // pick up the new city.
            OnPropertyChanged(nameof(Model));
        }, this);

        #endregion

        public override void Init(object args)
        {
            base.Init(args);
            ImageSource = new ProfileImageConverter().Convert(Model, null, null, null);
            SplitPhoneNumber();
        }

        /// <summary>
        /// The stored number split into the longest calling code it starts with and the rest.
        /// </summary>
        private void SplitPhoneNumber()
        {
            // Spaces are removed first so a number saved with spaces still starts with a code from
            // the list.
            var phoneNumber = Model?.PhoneNumber?.Replace(" ", string.Empty);
            // Without codes the whole number is shown as the local part, and the selected index is
            // left as it was.
            if (string.IsNullOrEmpty(phoneNumber) || SupportedCallingCodes == null)
            {
                PhoneNumberWithoutCode = phoneNumber;
                return;
            }

            (SupportedCallingCodeSelectedIndex, PhoneNumberWithoutCode) = PhoneNumberUtil.SplitCallingCode(phoneNumber, SupportedCallingCodes);
        }

        public override async Task<bool> Validate()
        {
            var message = ValidationMessage();
            if (message == null)
                return true;

            await Dialogs.AlertAsync(message);
            return false;
        }

        /// <summary>
        /// Checks run in this order and the first failure is returned. Null means every check
        /// passed.
        /// </summary>
        private string ValidationMessage()
        {
            if (string.IsNullOrWhiteSpace(Model.FirstName))
                return QuaveroRes.FirstNameRequired;
            if (string.IsNullOrWhiteSpace(Model.LastName))
                return QuaveroRes.LastNameRequired;
            // Bio holds the Instagram handle. It may be empty; otherwise the trimmed text must
            // match.
            if (!string.IsNullOrWhiteSpace(Model.Bio) && !Regex.IsMatch(Model.Bio.Trim(), InstagramPattern, RegexOptions.IgnoreCase))
                return QuaveroRes.InstagramIsNotValid;
            if (!string.IsNullOrWhiteSpace(PhoneNumberWithoutCode))
            {
                // Example: code "+44" with entry "0 12-34" becomes "01234", then "1234" once
                // leading zeros are dropped, then "+441234". The digit count passed below is 6.
                var number = SelectedCallingCode + Regex.Replace(PhoneNumberWithoutCode, "[^0-9]", string.Empty).TrimStart('0');
                // When no code is selected the number fails, however well formed it is.
                if (SelectedCallingCode == null || !new PhoneNumber(number, null, Regex.Matches(number, "\\d").Count).IsValidNumber)
                    return QuaveroRes.PhoneNumberIsNotValid;
            }
            // Email is required, unlike the phone number and the handle.
            if (string.IsNullOrWhiteSpace(Model.Email) || !Regex.IsMatch(Model.Email.Trim(), EmailPattern, RegexOptions.IgnoreCase))
                return QuaveroRes.EmailIsNotValid;
            if (Model.Gender == Gender.Unknown)
                return QuaveroRes.WhatIsYourGender;
            // Either a loaded city or just its id is enough.
            if (Model.City == null && string.IsNullOrEmpty(Model.CityId))
                return QuaveroRes.NoCitySelectedYet;
            return null;
        }

        public override async Task SaveChangesAsync()
        {
            // These three are trimmed without null checks; Validate rejects them when blank. Bio
            // is optional, hence the null-conditional.
            Model.FirstName = Model.FirstName.Trim();
            Model.LastName = Model.LastName.Trim();
            Model.Email = Model.Email.Trim();
            Model.Bio = Model.Bio?.Trim();
            // The number is built the same way it was validated. A blank entry clears the stored
            // number.
            Model.PhoneNumber = string.IsNullOrWhiteSpace(PhoneNumberWithoutCode)
                ? null
                : SelectedCallingCode + Regex.Replace(PhoneNumberWithoutCode, "[^0-9]", string.Empty).TrimStart('0');
            SaveCurrentUser();
            await base.SaveChangesAsync();
            // The details page reloads from the cache after the save has been awaited.
            Navigation.NotifyViewModel<UserProfileDetailsViewModel>(this, ViewModelNotificationType.LocalRefresh);
        }

        /// <summary>
        /// The signed-in user's copy in the settings follows the edited profile.
        /// </summary>
        private void SaveCurrentUser()
        {
            // Only an edit of the signed-in user's own profile touches the stored user. Editing
            // any other profile leaves it as it is.
            if (CurrentUser?.Profile == null || CurrentUser.Profile.Id != Model.Id)
                return;

            CurrentUser.Profile = Model;
            App.SetSetting(AppSettings.AppUser, CurrentUser);
        }
    }
}
