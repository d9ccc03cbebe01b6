using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Quavero.DTO.Helpers;
using Quavero.DTO.Responses;
using Quavero.Enum;
using Quavero.Mobile.Converters;
using Quavero.Mobile.Models;
using Quavero.Mobile.Repositories;
using Quavero.Mobile.Repositories.Base;
using Quavero.Mobile.Services;
using Quavero.Mobile.ViewModels.Base;
using Quavero.Res;
using FFImageLoading.Forms;
using Xamarin.Forms;

namespace Quavero.Mobile.ViewModels
{
    public class TransactionDetailViewModel : DetailsViewModel<Transaction>
    {
        private IGroupRepository _groupRepository;
        private IUserRepository _userRepository;
        private IClubRepository _clubRepository;
        private IOfferRepository _offerRepository;
        private ITransactionService _transactionService;

        /// <summary>
        /// Only FutureRelease charges in one of the three pending states count.
        /// </summary>
        public bool IsPendingTransaction => Model != null && Model.TransactionType == TransactionType.FutureRelease &&
                                            (Model?.Status == TransactionStatus.Pending ||
                                            Model?.Status == TransactionStatus.ChallengedPending ||
                                            Model?.Status == TransactionStatus.ConfirmedPending);

        private bool _showViewChat;

        public bool ShowViewChat
        {
            get { return _showViewChat; }
            set { if (_showViewChat == value) return; _showViewChat = value; OnPropertyChanged(); }
        }

        private Offer _acceptedOffer;

        private Offer AcceptedOffer
        {
            get { return _acceptedOffer; }
            set
            {
                if (Equals(_acceptedOffer, value)) return;
                _acceptedOffer = value;
                OnPropertyChanged();
            }
        }

        private string _groupOrganiser;
        public string GroupOrganiser
        {
            get { return _groupOrganiser; }
            set
            {
                if (string.Equals(_groupOrganiser, value)) return;
                _groupOrganiser = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// PartyDate is MinValue when there is no group. ClubName is then empty, and null when the
        /// offer or its club is missing.
        /// </summary>
        public DateTimeOffset PartyDate => Model?.Group != null ? Model.Group.PartyDate : DateTimeOffset.MinValue;
        public string ClubName => Model?.Group != null ? Model.Group.AcceptedOffer?.Club?.Name : string.Empty;

        public bool WasChallenged {
            get
            {
                if (Model == null) return false;
                return Model.Status == TransactionStatus.Challenged ||
                       Model.Status == TransactionStatus.ChallengedDispute;
            }
        }

        public bool CanBeChallenged
        {
            get
            {
                // The action is allowed while there is no Model yet. Challenged,
                // ChallengedDispute, Confirmed and New statuses block a challenge.
                if (Model == null) return true;
                return Model.Status != TransactionStatus.Challenged &&
                       Model.Status != TransactionStatus.ChallengedDispute &&
                       Model.Status != TransactionStatus.Confirmed &&
                       Model.Status != TransactionStatus.New;
            }
        }

        public bool ShowChallenge
        {
            get
            {
                // Hidden for FutureRelease and Transfer charges, and shown while Model is still
                // null.
                return Model != null ? (Model.TransactionType != TransactionType.FutureRelease && Model.TransactionType != TransactionType.Transfer) : true;
            }
        }

        public bool CanBeConfirmed
        {
            get
            {
                // Also needs Model.IsConfirmable. Unlike CanBeChallenged, a plain Challenged
                // status does not block confirming.
                if (Model == null) return true;
                return Model.IsConfirmable &&
                       Model.Status != TransactionStatus.Confirmed &&
                       Model.Status != TransactionStatus.ChallengedDispute &&
                       Model.Status != TransactionStatus.New;
            }
        }

        public bool ShowConfirm
        {
            get
            {
                // Same rule as ShowChallenge.
                return Model != null ? (Model.TransactionType != TransactionType.FutureRelease && Model.TransactionType != TransactionType.Transfer) : true;
            }
        }

        public bool ShowGroupDetail
        {
            get { return Model != null && Model.Group != null; }
        }

        private Country _currencyCountry;

        public Country CurrencyCountry
        {
            get { return _currencyCountry; }
            set
            {
                if (Equals(_currencyCountry, value)) return;
                _currencyCountry = value;
                OnPropertyChanged();
            }
        }

        public string ChallengeClubbableAnswer
        {
            get
            {
                // A blank answer shows the not-answered text.
                if (Model != null && !string.IsNullOrWhiteSpace(Model.ChallengeClubbableAnswer))
                {
                    return Model.ChallengeClubbableAnswer;
                }
                return QuaveroRes.NotAnsweredYet;
            }
        }

        public ICommand OpenGallery
        {
            get
            {
                return new RelayCommandWithArgsAsync<object>(async media =>
                {
                    if (InvitationsMedias != null && InvitationsMedias.Any())
                    {

                        var medias = new List<IList<Media>>();
                        // Uses the same filter and order as InvitationsMedias in ProcessDataAsync.
                        // Each invitee's list therefore sits at the index of their thumbnail, so
                        // SelectedPosition lines up. IndexOf gives -1 for an argument that is not
                        // in that collection.
                        foreach (var mediaGroup in Model.Group.Invitations.Where(x => x.Deleted == false && x.ToProfile != null && x.Status != GroupInvitationStatus.Declined))
                        {
                            var mediasGroup = mediaGroup.ToProfile.GetProfileMedias();
                            // The admin test only breaks ties between equal Urls.
                            medias.Add(mediasGroup.OrderByDescending(x => x.Url).ThenByDescending(mediaItem => mediaItem.UserProfileId == Model.Group.AdminId).ToList());
                        }

                        await Navigation.NavigateToAsync<MediaGallery2DViewModel>(new MediaGallery2DOptions
                        {
                            Group = Model.Group,
                            Medias = medias,
                            SelectedPosition = InvitationsMedias.IndexOf(media as Media)
                        });


                    }
                }, this);
            }
        }

        private ObservableCollection<Media> _invitationsMedias;
        public ObservableCollection<Media> InvitationsMedias
        {
            get { return _invitationsMedias; }
            set
            {
                if (Equals(_invitationsMedias, value)) return;
                _invitationsMedias = value;
                OnPropertyChanged();
            }
        }

        public TransactionDetailViewModel(
            ITransactionRepository transactionRepository,
            IApp app,
            IDialogsService dialogsService,
            INavigationService navigationService,
            IInsightsService insightsService,
            IGroupRepository groupRepository,
            IUserRepository userRepository,
            IOfferRepository offerRepository,
            IClubRepository clubRepository,
            ITransactionService transactionService) : base(
                transactionRepository,
                app,
                dialogsService,
                navigationService,
                insightsService)
        {
            _groupRepository = groupRepository;
            _userRepository = userRepository;
            _clubRepository = clubRepository;
            _offerRepository = offerRepository;
            _transactionService = transactionService;
            InvitationsMedias = new ObservableCollection<Media>();
        }

        public override async void Init(object args)
        {
            try
            {
                base.Init(args);
                // A transaction may arrive without its group, admin, offers or club loaded. Each
                // is fetched only when absent.
                if (Model != null && Model.Group == null)
                {
                    Model.Group = await _groupRepository.Get(Model.GroupId);
                }
                if (Model?.Group != null)
                {
                    if (Model.Group.Admin == null)
                    {
                        Model.Group.Admin = await _userRepository.Get(Model.Group.AdminId);
                    }
                    // Null when the admin has no profile.
                    GroupOrganiser = Model.Group.Admin.Profile?.FirstName;

                    if (Model.Group.Offers == null || Model.Group.Offers.Count == 0)
                    {
                        Model.Group.Offers = (await _offerRepository.GetGroupOffers(Model.GroupId, false)).ToObservableCollection();
                    }
                    // A second fetch with the flag set runs only when the first one returned no
                    // offers.
                    if (Model.Group.Offers == null || Model.Group.Offers.Count == 0)
                    {
                        Model.Group.Offers = (await _offerRepository.GetGroupOffers(Model.GroupId, true)).ToObservableCollection();
                    }
                    // Takes the first accepted offer that is not deleted, skipping null entries.
                    AcceptedOffer = Model.Group.Offers?.FirstOrDefault(o => o != null && o.IsAccepted && !o.Deleted);
                    // The chat link is offered only for Entrance and Tab charges that have an
                    // accepted offer.
                    ShowViewChat = (Model.TransactionType == TransactionType.Entrance || Model.TransactionType == TransactionType.Tab) && AcceptedOffer != null;

                    if (AcceptedOffer != null && AcceptedOffer.Club == null)
                    {
                        AcceptedOffer.Club = await _clubRepository.Get(AcceptedOffer.ClubId);
                    }

                }
                // Runs whether or not a group was found. Failures anywhere here go to ReportError,
                // since an exception would otherwise escape the async void.
                CurrencyCountry = await _transactionService.GetTransactionCountry(Model.Id);
                // Group, admin, offers and club are filled in place on Model, so bindings on Model
                // paths need this explicit notification.
                OnPropertyChanged(nameof(Model));
            }
            catch (Exception e)
            {
                ReportError(e);
            }
        }

        public ICommand ChallengeCommand
        {
            get
            {
                return new RelayCommandAsync(async () =>
                {
                    await Navigation.NavigateToAsync<ChallengeTransactionViewModel>(Model);
                }, this);
            }
        }

        public ICommand PayNowCommand
        {
            get
            {
                return new RelayCommandAsync(
                    async () =>
                    {
                        await Navigation.NavigateToPayment(new PaymentPageRequest
                        {
                            PaymentItems = new List<PaymentItem> { new PaymentItem { Description = QuaveroRes.TransactionFee, Value = Model.Amount, Country = CurrencyCountry } },
                            Country = CurrencyCountry,
                            TransactionId = Model.Id
                        });
                    },
                    this);
            }
        }

        public ICommand ViewChatCommand
        {
            get
            {
                return new RelayCommandAsync(async () =>
                {
                    var offerParam = new OfferParam
                    {
                        Offer = AcceptedOffer,
                        IsReadOnly = ShowViewChat
                    };

                    await Navigation.NavigateToAsync<HistoryOfferChatViewModel>(offerParam);
                }, this);
            }
        }

        public ICommand ConfirmCommand
        {
            get
            {
                return new RelayCommandAsync(async () =>
                {
                    // The local record is Confirmed before anything is pushed. The page is popped
                    // first, and the cloud push runs last, after the page has closed.
                    Model.Status = TransactionStatus.Confirmed;
                    await Repository.UpdateAsync(Model, false);
                    // These flags read Model.Status, so they must be raised after it changes.
                    OnPropertyChanged(nameof(CanBeConfirmed));
                    OnPropertyChanged(nameof(CanBeChallenged));
                    OnPropertyChanged(nameof(WasChallenged));
                    Navigation.NotifyViewModel<TransactionDetailViewModel>(this, ViewModelNotificationType.LocalRefresh);
                    Navigation.NotifyViewModel<TransactionListViewModel>(this, ViewModelNotificationType.LocalRefresh);
                    await Navigation.PopAsync();
                    await Repository.PushAsync();
                }, this);
            }
        }

        public ICommand ShowClub
        {
            get
            {
                return new RelayCommandAsync(async () =>
                {
                    // Only Club is checked; Group and AcceptedOffer must already be non-null.
                    if (Model.Group.AcceptedOffer.Club != null)
                    {
                        await Navigation.NavigateToAsync<ClubDetailsViewModel>(Model.Group.AcceptedOffer.Club);
                    }
                }, this);
            }
        }

        public override async Task ProcessDataAsync()
        {
            try
            {
                await base.ProcessDataAsync();
                // These properties are computed from Model, so they are raised after the base
                // loads it.
                OnPropertyChanged(nameof(PartyDate));
                OnPropertyChanged(nameof(ClubName));
                OnPropertyChanged(nameof(ShowGroupDetail));
                OnPropertyChanged(nameof(ShowConfirm));
                OnPropertyChanged(nameof(ShowChallenge));
                OnPropertyChanged(nameof(CanBeConfirmed));
                OnPropertyChanged(nameof(CanBeChallenged));
                OnPropertyChanged(nameof(ChallengeClubbableAnswer));
                OnPropertyChanged(nameof(WasChallenged));
                OnPropertyChanged(nameof(IsPendingTransaction));
                // Fetched here too, since the invitations below come from the group.
                if (Model != null && Model?.Group == null)
                {
                    Model.Group = await _groupRepository.Get(Model.GroupId);
                }
                if (Model?.Group?.Invitations != null)
                {
                    // Declined, deleted and profile-less invitations are left out. Thumbnail and
                    // full image use the same profile image URL.
                    InvitationsMedias = Model.Group.Invitations.Where(x => x.Deleted == false && x.ToProfile != null && x.Status != GroupInvitationStatus.Declined)
                                                               .Select(x => new Media
                                                               {
                                                                   ThumbnailUrl = (string)new ProfileImageConverter().Convert(x.ToProfile, null, null, null),
                                                                   Url = (string)new ProfileImageConverter().Convert(x.ToProfile, null, null, null),
                                                                   UserProfileId = x.ToProfileId,
                                                                   UserProfile = x.ToProfile
                                                               })
                                                               .ToObservableCollection();

                }
            }
            catch (Exception e)
            {
                ReportError(e);
            }
        }
    }
}
