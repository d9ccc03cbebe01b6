/*
 * Holds the display state of one event row as properties that raise a change notification only
 * when the new value differs from the stored one. Two commands act on that state.
 * ChatWithGroupAdmin opens the offer chat for the current Offer. OpenGallery turns each invitation
 * into one list of medias taken from that invitation's user profile, then opens a two-dimensional
 * gallery at the tapped invitation's position. Offer must be set before OpenGallery runs on a
 * non-empty InvitationsMedias, because the ordering and the gallery options both read Offer.Group.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using Quavero.DTO.Helpers;
using Quavero.Mobile.Converters;
using Quavero.DTO.Responses;
using Quavero.Mobile.Models;
using Quavero.Mobile.Services;
using Quavero.Res;

namespace Quavero.Mobile.ViewModels
{
    /// <summary>
    /// One event row: party date, club, admin, boy and girl counts, the offer, and the last three
    /// chat lines.
    /// </summary>
    public class EventItemViewModel : ViewModel
    {
        private ObservableCollection<Media> _invitationsMedias;
        private DateTimeOffset _partyDate;
        private string _clubName;
        private string _adminFirstName;
        private int _boysCount;
        private int _girlsCount;
        private Offer _offer;
        private string _offerTypeText;
        private string _lastChatLine1;
        private string _lastChatLine2;
        private string _lastChatLine3;
        private bool _isConfirmed;
        private DateTimeOffset? _lastUpdatedAt;

        /// <summary>
        /// Reading the property builds a new command each time. The chat opens for whatever Offer
        /// holds at execution time, not at binding time.
        /// </summary>
        public ICommand ChatWithGroupAdmin => new RelayCommandAsync(async () =>
        {
            await Navigation.NavigateToAsync<OfferChatViewModel>(Offer);
        });

        /// <summary>
        /// The argument is the tapped invitation media. It is used only to find the starting
        /// position, not to choose which sets are built.
        /// </summary>
        public ICommand OpenGallery => new RelayCommandWithArgsAsync<Media>(async media =>
        {
            // Nothing opens when there are no invitation medias.
            if (InvitationsMedias == null || !InvitationsMedias.Any()) return;
 
            // The gallery gets one inner list per invitation, in InvitationsMedias order, so
            // SelectedPosition below indexes the outer list.
            var mediaSets = new List<IList<Media>>();
            // Each inner list comes from the invitation's UserProfile, not from origMedia's own
            // Url, so one invitation can expand into several pictures.
            foreach (var origMedia in InvitationsMedias)
            {
                // The returned list is added to directly when it is empty, so the placeholder ends
                // up in the same list that is sorted below.
                var groupMedias = ProfileMediaHelper.GetProfileMedias(origMedia.UserProfile);
                // A profile with no media gets one placeholder whose thumbnail and full URL both
                // come from the profile image converter.
                if (!groupMedias.Any())
                {
                    groupMedias.Add(new Media
                    {
                        ThumbnailUrl = new ProfileImageConverter().Convert(origMedia.UserProfile, null, null, null)?.ToString(),
                        Url = new ProfileImageConverter().Convert(origMedia.UserProfile, null, null, null)?.ToString(),
                        UserProfileId = origMedia.UserProfileId,
                        UserProfile = origMedia.UserProfile
                    });
                }

                // Medias are sorted by Url descending. The admin-first rule only orders medias
                // with equal Urls. Offer.Group must be set here.
                mediaSets.Add(groupMedias.OrderByDescending(x => x.Url)
                    .ThenByDescending(mediaItem => mediaItem.UserProfileId == Offer.Group.AdminId)
                    .ToList());
            }

            // IndexOf returns -1 when the tapped media is not in InvitationsMedias, for example
            // when the command gets null. With three invitations, tapping the third gives
            // SelectedPosition 2.
            await Navigation.NavigateToAsync<MediaGallery2DViewModel>(new MediaGallery2DOptions
            {
                Group = Offer.Group,
                Medias = mediaSets,
                SelectedPosition = InvitationsMedias.IndexOf(media)
            });
        });

        /// <summary>
        /// Equals on an ObservableCollection compares references. Only assigning a different
        /// instance notifies; adding to or removing from the current collection raises no change
        /// for this property.
        /// </summary>
        public ObservableCollection<Media> InvitationsMedias
        {
            get => _invitationsMedias;
            set
            {
                if (Equals(_invitationsMedias, value)) return;
                _invitationsMedias = value;
                OnPropertyChanged();
            }
        }

        public DateTimeOffset PartyDate
        {
            get => _partyDate;
            set
            {
                // DateTimeOffset equality compares the instant, so 22:00+02:00 equals 20:00+00:00
                // and raises no change.
                if (Equals(_partyDate, value)) return;
                _partyDate = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// The ordinal comparison is case-sensitive, so changing only the letter case, such as
        /// "club" to "Club", still raises a change.
        /// </summary>
        public string ClubName
        {
            get => _clubName;
            set
            {
                if (string.Equals(_clubName, value, StringComparison.Ordinal)) return;
                _clubName = value;
                OnPropertyChanged();
            }
        }

        public string AdminFirstName
        {
            get => _adminFirstName;
            set
            {
                if (string.Equals(_adminFirstName, value, StringComparison.Ordinal)) return;
                _adminFirstName = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// No range check is made, so any int, including a negative one, is stored and shown.
        /// GirlsCount below behaves the same.
        /// </summary>
        public int BoysCount
        {
            get => _boysCount;
            set
            {
                if (_boysCount == value) return;
                _boysCount = value;
                OnPropertyChanged();
            }
        }

        public int GirlsCount
        {
            get => _girlsCount;
            set
            {
                if (_girlsCount == value) return;
                _girlsCount = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Besides the chat command, Offer supplies the Group for the gallery options and the
        /// AdminId used to order medias, so replacing it changes what OpenGallery builds next.
        /// </summary>
        public Offer Offer
        {
            get => _offer;
            set
            {
                if (Equals(_offer, value)) return;
                _offer = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Holds whatever text it is given; nothing here derives it from Offer.
        /// </summary>
        public string OfferTypeText
        {
            get => _offerTypeText;
            set
            {
                if (string.Equals(_offerTypeText, value, StringComparison.Ordinal)) return;
                _offerTypeText = value;
                OnPropertyChanged();
            }
        }

        public string LastChatLine1
        {
            get => _lastChatLine1;
            set
            {
                if (string.Equals(_lastChatLine1, value, StringComparison.Ordinal)) return;
                _lastChatLine1 = value;
                OnPropertyChanged();
            }
        }

        public string LastChatLine2
        {
            get => _lastChatLine2;
            set
            {
                if (string.Equals(_lastChatLine2, value, StringComparison.Ordinal)) return;
                _lastChatLine2 = value;
                OnPropertyChanged();
            }
        }

        public string LastChatLine3
        {
            get => _lastChatLine3;
            set
            {
                if (string.Equals(_lastChatLine3, value, StringComparison.Ordinal)) return;
                _lastChatLine3 = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Only a real true/false flip raises a change.
        /// </summary>
        public bool IsConfirmed
        {
            get => _isConfirmed;
            set
            {
                if (_isConfirmed == value) return;
                _isConfirmed = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Equals on two nulls is true, so setting null over null raises nothing. Setting a value
        /// over null, or null over a value, notifies.
        /// </summary>
        public DateTimeOffset? LastUpdatedAt
        {
            get => _lastUpdatedAt;
            set
            {
                if (Equals(_lastUpdatedAt, value)) return;
                _lastUpdatedAt = value;
                OnPropertyChanged();
            }
        }

        public EventItemViewModel(IApp app, IDialogsService dialogsService, INavigationService navigationService, IInsightsService insightsService) : base(app, dialogsService, navigationService, insightsService)
        {
            // Starts empty so that OpenGallery's Any check and the bindings never meet null.
            InvitationsMedias = new ObservableCollection<Media>();
        }
    }
}
