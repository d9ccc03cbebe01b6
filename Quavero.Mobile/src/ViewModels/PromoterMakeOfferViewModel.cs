/*
 * Lets a promoter fill in one offer template (the Model, an Offer) for a group and send a copy of
 * it to each club they tick. Init fills in the group's city and admin, counts the accepted women
 * and men, picks guest list or table booking, then loads the group's offers and the club list.
 * LoadClubs and FillClubsInfo rebuild Clubs from club listings for the group's city and party
 * date, keeping earlier offers in view. Validate runs the blocking checks and the fee
 * confirmations. SaveChangesAsync turns each selected club into a new Offer, caches the group,
 * stores the guest-list settings and pushes the changes.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net.Http;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows.Input;
using Quavero.DTO.Responses;
using Quavero.Enum;
using Quavero.Mobile.Enums;
using Quavero.Mobile.Models;
using Quavero.Mobile.Repositories;
using Quavero.Mobile.Services;
using Quavero.Mobile.Utils;
using Quavero.Mobile.ViewModels.Base;
using Quavero.Res;
using Microsoft.AppCenter.Analytics;
using Microsoft.WindowsAzure.MobileServices;
using Microsoft.WindowsAzure.MobileServices.Sync;
using Xamarin.Essentials;
using Xamarin.Forms;
using Group = Quavero.DTO.Responses.Group;
using Membership = Quavero.DTO.Responses.Membership;
using Expression = System.Linq.Expressions.Expression;

namespace Quavero.Mobile.ViewModels
{
    public class PromoterMakeOfferViewModel : AddEditViewModel<Offer>
    {
        private readonly IEventRepository _eventRepository;
        private readonly IGroupRepository _groupRepository;
        private readonly IClubListingRepository _clubListingRepository;
        private readonly IMembershipRepository _membershipRepository;
        private readonly IDateTimeResolver _dateTimeResolver;
        private readonly IOfferRepository _offerRepository;
        private readonly IClubRepository _clubRepository;
        private readonly ICityRepository _cityRepository;
        private readonly ICountryRepository _countryRepository;
        private readonly ICurrencyService _currencyService;
        private readonly IUserRepository _userRepository;
        private readonly IApp _app;
        private readonly IToastService _toastService;
        /// <summary>
        /// True only while RefreshClubListings is pulling listings, so the view can show a busy
        /// indicator.
        /// </summary>
        private bool _isRefreshingClubListings;

        /// <summary>
        /// Sync query id used for both the purge and the pull of club listings. Init sets it to
        /// "WhatsOn-" plus the city id, and only for a new offer; otherwise it stays null.
        /// </summary>
        private string QueryId;
        /// <summary>
        /// Number of group members who have a profile and whose invitation status is past Invited,
        /// counted once in Init. ToggleEntryPrice and the booking-type choice read these counts.
        /// </summary>
        private int _maleCount;
        private int _femaleCount;
        private string _currencySymbol;
        private bool _isCurrentUserAdmin;
        private ObservableCollection<ClubSelection> _clubs;
        private BookingType _bookingType;

        private decimal _minSpend;
        private decimal _entryPrice;
        private bool _showEntryPrice = true;
        /// <summary>
        /// Comma-separated BookingType names that the view leaves out. Init appends ",GuestList"
        /// when the group asked for a table booking.
        /// </summary>
        private string _bookingTypeExcludeValues = "PrivateParty,NotSet,JoinVIPTable";
        /// <summary>
        /// Starts true and is replaced by FillClubsInfo once the admin memberships are known.
        /// </summary>
        private bool _hasInHouseClubs = true;

        public bool IsRefreshingClubListings
        {
            get => _isRefreshingClubListings;
            set
            {
                if (_isRefreshingClubListings == value) return;
                _isRefreshingClubListings = value;
                OnPropertyChanged();
            }
        }

        public bool ShowEntryPrice
        {
            get => _showEntryPrice;
            set
            {
                if (_showEntryPrice == value) return;
                _showEntryPrice = value;
                OnPropertyChanged();
            }
        }

        public string BookingTypeExcludeValues
        {
            get => _bookingTypeExcludeValues;
            set
            {
                if (string.Equals(_bookingTypeExcludeValues, value, StringComparison.Ordinal)) return;
                _bookingTypeExcludeValues = value;
                OnPropertyChanged();
            }
        }

        public string CurrencySymbol
        {
            get => _currencySymbol;
            set
            {
                if (string.Equals(_currencySymbol, value, StringComparison.Ordinal)) return;
                _currencySymbol = value;
                OnPropertyChanged();
            }
        }

        public PromoterMakeOfferViewModel(IOfferRepository offerRepository,
            IApp app,
            IDialogsService dialogsService,
            INavigationService navigationService,
            IInsightsService insightsService,
            IEventRepository eventRepository,
            IGroupRepository groupRepository,
            IToastService toastService,
            IClubListingRepository clubListingRepository,
            IMembershipRepository membershipRepository,
            IDateTimeResolver dateTimeResolver,
            IClubRepository clubRepository,
            ICityRepository cityRepository,
            ICountryRepository countryRepository,
            ICurrencyService currencyService,
            IUserRepository userRepository)
            : base(offerRepository, app, dialogsService, navigationService, insightsService)
        {
            _eventRepository = eventRepository;
            _groupRepository = groupRepository;
            _clubListingRepository = clubListingRepository;
            _membershipRepository = membershipRepository;
            _toastService = toastService;
            _dateTimeResolver = dateTimeResolver;
            _offerRepository = offerRepository;
            _clubRepository = clubRepository;
            _cityRepository = cityRepository;
            _countryRepository = countryRepository;
            _currencyService = currencyService;
            _userRepository = userRepository;
            _app = app;

            // Replaces any inherited toolbar items with a single Send button bound to the base
            // Save command.
            ToolbarItems.Clear();
            ToolbarItems.Add(new ToolbarItem()
            {
                Text = QuaveroRes.Send,
                Command = Save,
            });
            // Gives bindings an empty collection before LoadClubs replaces it with the real list.
            Clubs = new ObservableCollection<ClubSelection>();
        }

        public bool IsCurrentUserAdmin
        {
            get => _isCurrentUserAdmin;
            set
            {
                if (_isCurrentUserAdmin == value) return;
                _isCurrentUserAdmin = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Null-safe at every step, so it stays false until Init has loaded Group.Admin. That is
        /// why Init and OnAppearing raise a change for it by hand.
        /// </summary>
        public bool IsModelAdmin => Model?.Group?.Admin?.Profile?.UserType == UserType.Model;

        public ObservableCollection<ClubSelection> Clubs
        {
            get => _clubs;
            set
            {
                if (Equals(_clubs, value)) return;
                _clubs = value;
                OnPropertyChanged();
            }
        }

        public BookingType BookingType
        {
            get => _bookingType;
            set
            {
                if (_bookingType == value) return;
                _bookingType = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// The getter always returns null, so the list's selection never sticks and every tap
        /// reaches the setter again. A tap flips the club's Selected flag. If this promoter already
        /// has an offer at that club, the tap also opens it.
        /// </summary>
        public ISelection SelectedClub
        {
            get => null;
            set
            {
                if (Equals(SelectedClub, value)) return;
                if (value != null)
                {
                    value.Selected = !value.Selected;
                    if (value is ClubSelection club && club.IsOffered)
                    {
                        // Can be null, for example when this promoter's only offer for the club is
                        // deleted. NavigateToPromoterOffer then does nothing.
                        var offer = Model.Group.Offers.FirstOrDefault(x => x.ClubId == club.Item.Id && x.PromoterId == CurrentUser.Id && !x.Deleted);
                        NavigateToPromoterOffer.Execute(offer);
                    }
                }

                OnPropertyChanged(nameof(SelectedClub));
            }
        }

        public ICommand NavigateToPromoterOffer => new RelayCommandWithArgsAsync<Offer>(async offer =>
        {
            if (offer != null)
            {
                await Navigation.NavigateToAsync<PromoterOfferViewModel>(offer);
            }
        });

        /// <summary>
        /// Opens a multi-select of clubs that leaves out every club already shown and every club
        /// the group already has an offer for, from any promoter. The offered clubs are matched by
        /// Id only. Each picked club is then checked and either reselected or appended to Clubs.
        /// </summary>
        public ICommand AddMissingClubNightCommand => new RelayCommandAsync(async () =>
        {
            var addedClubs = Model.Group.Offers.Select(x => new Club { Id = x.ClubId }).ToList();
            addedClubs.AddRange(Clubs.Select(x => x.Item));
            var clubsToAdd = await Navigation.NavigateToMultiSelection<ClubMultiSelectionViewModel, Club>(new MultipleSelectionOptions<Club>()
            {
                ItemsToExclude = addedClubs,
                AdditionalParam = Model.Group
            });

            foreach (var club in clubsToAdd.SelectedItems)
            {
                if (club == null) continue;
                var existingClub = Clubs.FirstOrDefault(x => x.Item.Id == club.Id);

                // A club is refused with an alert when it has a private listing owned by another
                // promoter. Private listings with no promoter, or owned by the current user, do
                // not block it.
                var privateClubListings = (await _clubListingRepository.GetAll(x =>
                    x.LocationId == club.Id &&
                    x.IsPrivate &&
                    x.PromoterId != null &&
                    x.PromoterId != App.CurrentUser.Id));

                if (privateClubListings.Any())
                {
                    await Dialogs.AlertAsync(string.Format(QuaveroRes.NotAuthorizedForThisEvent, club.Name,
                        Model.Group.PartyDate.ToString("dddd d MMMM")));
                    continue;
                }

                // A club already in the list is only reselected, so Clubs never holds two entries
                // for the same id.
                if (existingClub != null)
                {
                    existingClub.Selected = true;
                }
                else
                {
                    Clubs.Add(new ClubSelection { Item = club, Selected = true });
                }
            }
        });

        /// <summary>
        /// Any change clears Model.IsFreeEntry. The comparison is made before rounding, so setting
        /// 1000.4 when the value is 1000 still clears the flag. The stored value is rounded to a
        /// whole number with Math.Round's default to-even rule: 1250.5 becomes 1250 and 1251.5
        /// becomes 1252.
        /// </summary>
        public decimal MinSpend
        {
            get => _minSpend;
            set
            {
                // Model must already be set, or this line throws.
                if (_minSpend != value) Model.IsFreeEntry = false;
                var intValue = (int)Math.Round(value);
                SetProperty(ref _minSpend, intValue);
                RefreshViewProperties();
                OnPropertyChanged(nameof(RaiseMinSpend));
                OnPropertyChanged(nameof(DeRaiseMinSpend));
            }
        }

        /// <summary>
        /// An unchanged value returns early and raises nothing. Setting 0 marks the offer free
        /// entry, and any other new value clears it. The value is rounded to a whole number the
        /// same way as MinSpend.
        /// </summary>
        public decimal EntryPrice
        {
            get => _entryPrice;
            set
            {
                if (decimal.Equals(_entryPrice, value)) return;
                if (value == 0) Model.IsFreeEntry = true;
                if (_entryPrice != value && value != 0) Model.IsFreeEntry = false;
                var intValue = (int)Math.Round(value);
                SetProperty(ref _entryPrice, intValue);
                RefreshViewProperties();
                OnPropertyChanged(nameof(RaiseEntryPrice));
                OnPropertyChanged(nameof(DeRaiseEntryPrice));
            }
        }

        /// <summary>
        /// Paid takes priority over free entry: a paid offer shows the total-reward label even when
        /// it is also free entry.
        /// </summary>
        public string GuestListPriceDescription
        {
            get
            {
                if (Model == null) return null;
                if (Model.IsPaid) return QuaveroRes.TotalReward;
                if (Model.IsFreeEntry) return QuaveroRes.EntryPriceForBoys;

                return QuaveroRes.EntryPrice;
            }
        }

        public bool IsFreeEntry
        {
            get
            {
                if (Model == null) return false;
                return Model.IsFreeEntry;
            }
            // Turning free entry off on a guest list whose price is 0 seeds a price of 20 first.
            // That EntryPrice assignment itself clears Model.IsFreeEntry, and the next line then
            // stores the requested value anyway.
            set
            {
                if (IsFreeEntry == value) return;
                if (!value && EntryPrice == 0 && BookingType == BookingType.GuestList)
                    EntryPrice = 20;

                Model.IsFreeEntry = value;
                ToggleEntryPrice();
                RefreshViewProperties();
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Acts only for an all-female guest list (no men, at least one woman). There it hides the
        /// price while entry is free and shows it otherwise. In every other case ShowEntryPrice
        /// keeps its current value.
        /// </summary>
        private void ToggleEntryPrice()
        {
            if (_maleCount == 0 && _femaleCount > 0 && BookingType == BookingType.GuestList)
            {
                if (Model.IsFreeEntry)
                {
                    ShowEntryPrice = false;
                }
                else
                {
                    ShowEntryPrice = true;
                }
            }
        }

        public bool IsPaid
        {
            get
            {
                if (Model == null) return false;
                return Model.IsPaid;
            }
            set
            {
                if (IsPaid == value) return;
                Model.IsPaid = value;
                RefreshViewProperties();
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Throws away the cached listings for QueryId, pulls them again, then rebuilds Clubs from
        /// the fresh data.
        /// </summary>
        public ICommand RefreshClubListingsCommand => new RelayCommandAsync(async () =>
        {
            await SyncClubListings();
            await LoadClubs();
        }, this);

        private async Task SyncClubListings()
        {
            await _clubListingRepository.PurgeAsync(QueryId);

            await RefreshClubListings();
        }

        /// <summary>
        /// Pulls the listings for the group's city dated strictly after the resolver's day and
        /// strictly before one month later. Pages hold at most 300 rows, under the shared QueryId.
        /// </summary>
        private async Task RefreshClubListings()
        {
            IsRefreshingClubListings = true;

            var queryable = _clubListingRepository.GetLocalTableQuery();
            var now = _dateTimeResolver.GetToday(-4);
            queryable = queryable.Where(x =>
                x.CityId == Model.Group.CityId &&
                x.Date > now &&
                x.Date < now.AddMonths(1)
            );

            await _clubListingRepository.PullAsync(QueryId, queryable,
                pullOptions: new PullOptions {MaxPageSize = 300});

            IsRefreshingClubListings = false;
        }

        /// <summary>
        /// Changes only Model flags; the BookingType property itself is left as it was. Guest list
        /// restores the saved guest-list perks. Table booking clears every perk flag, including
        /// IsAccepted.
        /// </summary>
        public ICommand ChangeTableBooking => new RelayCommandWithArgs<BookingType>(args =>
        {
            switch (args)
            {
                case BookingType.GuestList:
                    Model.IsTableBooking = false;
                    SetGuestListOfferSettings();
                    break;
                case BookingType.TableBooking:
                    Model.IsTableBooking = true;
                    Model.IsAccepted = Model.IsOther = Model.IsFreeTaxi = Model.IsFreeEntry = Model.IsGoodyBag = Model.IsFreeDrinks = Model.IsFreeDinner = false;
                    break;
            }
        });

        public ICommand RaiseEntryPrice => new RelayCommand(() => { EntryPrice += 10; });
        /// <summary>
        /// Clamps at zero instead of going negative: a price of 5 becomes 0, not -5.
        /// </summary>
        public ICommand DeRaiseEntryPrice => new RelayCommand(() =>
        {
            if (EntryPrice - 10 < 0)
            {
                EntryPrice = 0;
                return;
            }

            EntryPrice -= 10;
        });

        public ICommand RaiseMinSpend => new RelayCommand(() => { MinSpend += 500; });
        /// <summary>
        /// Same clamp for the 500 step: a minimum spend of 300 becomes 0.
        /// </summary>
        public ICommand DeRaiseMinSpend => new RelayCommand(() =>
        {
            if (MinSpend - 500 < 0)
            {
                MinSpend = 0;
                return;
            }

            MinSpend -= 500;
        });

        public ICommand OfferOfPaymentHelpCommand => new RelayCommandAsync(async () =>
            { await Dialogs.AlertAsync(QuaveroRes.OfferOfPaymentDescription); });

        public bool HasInHouseClubs
        {
            get => _hasInHouseClubs;
            set
            {
                if (_hasInHouseClubs == value) return;
                SetProperty(ref _hasInHouseClubs, value);
            }
        }
        
        /// <summary>
        /// Does its work only for a new offer (Model.Id null) that has a group. City and admin are
        /// filled before IsModelAdmin is raised because that property reads Group.Admin. Offers are
        /// loaded before LoadClubs because FillClubsInfo reads Model.Group.Offers.
        /// </summary>
        public override async void Init(object args)
        {
            base.Init(args);

            if (CurrentUser != null && CurrentUser.Profile != null)
            {
                IsCurrentUserAdmin = CurrentUser.Profile.IsAppAdmin;
            }

            if (Model != null && Model.Id == null && Model.Group != null)
            {
                QueryId = $"WhatsOn-{Model.Group.CityId}";

                Model.Group.City = Model.Group.City ?? await _cityRepository.Get(Model.Group.CityId);
                Model.Group.Admin = Model.Group.Admin ?? await _userRepository.Get(Model.Group.AdminId);
                OnPropertyChanged(nameof(IsModelAdmin));
                
                _femaleCount = Model.Group.Invitations.Count(x => x.ToProfile != null && 
                    x.ToProfile.Gender == Gender.Female &&
                    x.Status != GroupInvitationStatus.Invited);
                
                _maleCount = Model.Group.Invitations.Count(x => x.ToProfile != null && 
                    x.ToProfile.Gender == Gender.Male &&
                    x.Status != GroupInvitationStatus.Invited);

                // Choice order: a model-admin group always gets guest list. A group that asked for
                // a table gets table booking, with guest list hidden. A group with more accepted
                // women than men gets guest list. For example, 3 women and 2 men give guest list,
                // and 2 and 2 give table booking.
                if (IsModelAdmin)
                {
                    SetBookingType(BookingType.GuestList);
                }
                else
                {
                    if (Model.Group.BookingType == BookingType.TableBooking)
                    {
                        BookingTypeExcludeValues += ",GuestList";
                        SetBookingType(BookingType.TableBooking);
                    }
                    else if(_femaleCount > 0 && _femaleCount > _maleCount)
                    {
                        SetBookingType(BookingType.GuestList);
                        // Runs after SetBookingType so that the saved perks and price overwrite
                        // the defaults that SetBookingType just applied.
                        SetGuestListOfferSettings();
                        ToggleEntryPrice();
                    }
                    else
                    {
                        SetBookingType(BookingType.TableBooking);
                    }
                }

                Model.Group.Offers = (await _offerRepository.GetGroupOffers(Model.Group.Id, false)).ToObservableCollection();
                await LoadClubs();

                // Fetches the city again so its Country can be attached before the currency symbol
                // is resolved. It then replaces the City set earlier in Init.
                var city = await _cityRepository.Get(Model.Group.CityId);
                if (city != null && !string.IsNullOrEmpty(city.CountryId))
                    city.Country = await _countryRepository.Get(city.CountryId);

                CurrencySymbol = await _currencyService.GetCurrencySymbol(Model.Group);
                Model.Group.City = city;
            }
        }

        /// <summary>
        /// For a model-admin group, asks on every appearance whether the offer is paid. Yes forces
        /// guest list, which also resets the price to 20 and the minimum spend to 1000, and marks
        /// the offer paid. No only clears IsPaid.
        /// </summary>
        public override async void OnAppearing()
        {
            base.OnAppearing();
            OnPropertyChanged(nameof(IsModelAdmin));
            if (IsModelAdmin)
            {
                var isPaid = await Dialogs.QuestionAsync(QuaveroRes.ModelGroupPayQuestion,null, QuaveroRes.Yes, QuaveroRes.No);
                if (isPaid)
                {
                    SetBookingType(BookingType.GuestList);
                    Model.IsPaid = true;
                }
                else
                {
                    Model.IsPaid = false;
                }
                
                RefreshViewProperties();
               
            }
        }

        public override void OnNavigationServiceNotification(object sender, ViewModelNotificationType notificationType,
            object args)
        {
            if (notificationType == ViewModelNotificationType.LocalRefresh)
            {
                // Not awaited: the reload runs in the background and this method returns at once.
                LoadClubs().ConfigureAwait(true);
            }
        }

        /// <summary>
        /// Always ends by setting EntryPrice to 20 and MinSpend to 1000. Both setters clear
        /// Model.IsFreeEntry when they change a value, so the free-entry flag set for guest list
        /// survives only if both fields already held 20 and 1000.
        /// </summary>
        private void SetBookingType(BookingType bookingType)
        {
            if (bookingType == BookingType.GuestList)
            {
                BookingType = BookingType.GuestList;
                Model.IsTableBooking = false;
                Model.IsFreeEntry = Model.IsFreeDrinks = true;
            }
            else if (bookingType == BookingType.TableBooking)
            {
                BookingType = BookingType.TableBooking;
                Model.IsTableBooking = true;
            }
            EntryPrice = 20;
            MinSpend = 1000;
        }

        public override async Task SaveChangesAsync()
        {
            // A table booking for a group whose admin is female needs a yes. A no switches the
            // model back off table booking and stops without saving anything.
            if (Model.IsTableBooking && Model.Group.Admin.Profile.Gender == Gender.Female)
            {
                if (!await Dialogs.QuestionAsync(QuaveroRes.AreYouSureYouWantToOfferTableBookingAndNotGuestList,null, QuaveroRes.Yes, QuaveroRes.No))
                {
                    Model.IsTableBooking = false;
                    return;
                }
            }
            
            if (Model.IsTableBooking && MinSpend == 0)
            {
                if (!await Dialogs.QuestionAsync(QuaveroRes.AreYouSureYouWantToOfferTableWithZero, null, QuaveroRes.Yes, QuaveroRes.No))
                {
                    return;
                }
            }
            
            // Takes the group from the repository when it can, otherwise the in-memory one. New
            // offers are added to this copy, and this copy is the one written to the cache.
            var relatedGroup = await _groupRepository.Get(Model.GroupId) ?? Model.Group;
            
            var selectedClubs = Clubs.Where(x => x.Selected).ToList();
            
            var atLeastOneOfferWasSaved = false;
            foreach (var selectedClub in selectedClubs)
            {
                var offer = await CreateNewOfferFromModel(selectedClub.Item);
                // offer.Group is Model.Group, so this matches any earlier offer at the club from
                // any promoter, deleted ones included. Declining skips only this club.
                if (offer.Group.Offers.Any(r => r.ClubId == offer.ClubId))
                {
                    if(!await Dialogs.QuestionAsync(string.Format(QuaveroRes.AreYouSureYouWantToOfferForSameClub, offer.Club.Name), null, QuaveroRes.Yes, QuaveroRes.No))
                        continue;
                }
                
                atLeastOneOfferWasSaved = true;
                await Repository.InsertAsync(offer);
                relatedGroup.Offers.Add(offer);
            }
            
            // Runs even when no offer was saved.
            await _groupRepository.UpsertToCache(relatedGroup);
            
            if (BookingType == BookingType.GuestList)
            {
                // Remembers the chosen perks and clubs so the next guest-list offer starts from
                // them.
                SaveGuestListOfferSettings(selectedClubs.Select(x => x.Item.Id).ToList());
            }

            // Navigation and the push happen only when at least one club produced an offer.
            if (atLeastOneOfferWasSaved)
            {
                Navigation.NotifyViewModel<UnseenGroupsViewModel>(this, ViewModelNotificationType.UpdateGroupOffers, relatedGroup.Id);
                await PushChanges();
            }
            
            var clubListings = await _clubListingRepository.GetClubListings(Model.Group.CityId, Model.Group.PartyDate, false);

            var clubs = clubListings
                .Where(x => x.PromoterId == null || x.PromoterId == App.CurrentUser.Id)
                .OrderBy(x => x.IsAutoGenerated)
                .ThenBy(x => x.Location.Name);
            
            // If any shown club has no listing for the party date visible to this promoter, the
            // listings are synced again. The call is not awaited.
            if(Clubs.Any(a => clubs.All(b=>b.Id != a.Item.Id)))
                SyncClubListings();
        }

        private void SaveGuestListOfferSettings(List<string> selectedClubs)
        {
            // EntryPrice comes from the view model's rounded field; the perk flags come from
            // Model.
            var guestListOffer = new OfferSettings()
            {
                EntryPrice = EntryPrice,
                IsFreeEntry = Model.IsFreeEntry,
                IsFreeDrinks = Model.IsFreeDrinks,
                IsFreeDinner = Model.IsFreeDinner,
                IsFreeTaxi = Model.IsFreeTaxi,
                IsGoodyBag = Model.IsGoodyBag,
                IsOther = Model.IsOther,
                SelectedClubs = selectedClubs,
            };
            
            App.SetSetting(AppSettings.GuestListOffer, guestListOffer);
        }

        /// <summary>
        /// Reads back what SaveGuestListOfferSettings stored. When nothing is stored, or the device
        /// platform is unknown, it falls back to free drinks and free entry.
        /// </summary>
        private void SetGuestListOfferSettings()
        {
            if (DeviceInfo.Platform != DevicePlatform.Unknown)
            {
                var guestListOfferSettings =
                    App.GetSetting<OfferSettings>(AppSettings.GuestListOffer, null);
                if (guestListOfferSettings != null)
                {
                    // Set before the flags, because the EntryPrice setter changes
                    // Model.IsFreeEntry; the saved flag assigned next then wins.
                    EntryPrice = guestListOfferSettings.EntryPrice;
                    Model.IsFreeEntry = guestListOfferSettings.IsFreeEntry;
                    Model.IsFreeDrinks = guestListOfferSettings.IsFreeDrinks;
                    Model.IsFreeDinner = guestListOfferSettings.IsFreeDinner;
                    Model.IsFreeTaxi = guestListOfferSettings.IsFreeTaxi;
                    Model.IsGoodyBag = guestListOfferSettings.IsGoodyBag;
                    Model.IsOther = guestListOfferSettings.IsOther;
                }
                else
                {
                    Model.IsFreeDrinks = Model.IsFreeEntry = true;
                }
            }
            else
            {
                Model.IsFreeDrinks = Model.IsFreeEntry = true;
            }

            RefreshViewProperties();
        }

        /// <summary>
        /// Marks the result as saved, tells the seen-groups list to refresh, returns to the root
        /// page and shows a toast. The repository push runs last, after the page has already been
        /// left.
        /// </summary>
        private async Task PushChanges()
        {
            Result.Status = AddEditResultStatus.Saved;

            Navigation.NotifyViewModel<SeenGroupsViewModel>(this, ViewModelNotificationType.LocalRefresh);
            await Navigation.PopToRootAsync(true);

            _toastService.ShowToast(QuaveroRes.OfferSentToGroup);

            await Repository.PushAsync();
        }

        /// <summary>
        /// Returns true only when every check passes, and most failures tell the user why. Any
        /// exception is reported and treated as a failure.
        /// </summary>
        public override async Task<bool> Validate()
        {
            try
            {
                if (CurrentUser == null)
                {
                    Insights.TrackEvent("Current User is null in PromoterMakeOfferViewModel:Validate");
                    return false;
                }
                if (Model != null && Model.Group == null)
                {
                    // Loads the group by id when the model arrived without one, before the null
                    // check below.
                    Model.Group = await _groupRepository.Get(Model.GroupId);
                }
                
                if (Model == null || Model.Group == null)
                {
                    await Dialogs.AlertAsync(QuaveroRes.NoGroupAvailableInOffer, null, QuaveroRes.OK);
                    return false;
                }

                var tableBlockMemberships = await _membershipRepository.GetTableBlockMemberships();

                // Quick offers need the table-block membership value as credit. A value that does
                // not parse blocks the offer, and the message then shows 0. With a value of "50"
                // and a balance of 30, the offer is blocked. When the profile is missing, the
                // comparison with null is false, so the balance check does not block.
                if (Model != null && Model.OfferType == OfferTypes.QuickOffer && tableBlockMemberships != null)
                {
                    if (!decimal.TryParse(tableBlockMemberships.Value, out decimal tableBlockValue) ||
                        CurrentUser.Profile?.AccountBalance < tableBlockValue)
                    {
                        await Dialogs.AlertAsync(string.Format(QuaveroRes.NeedAmountToSendOfferToTableGroups, tableBlockValue));
                        return false;
                    }
                }

                if (Clubs == null || !Clubs.Any(x => x.Selected))
                {
                    await Dialogs.AlertAsync(QuaveroRes.NoClubSelected, null, QuaveroRes.OK);
                    return false;
                }

                // A group that has already accepted an offer is refused, and the seen-groups list
                // is told to resync.
                if (Model.Group.GroupStatus == GroupStatus.AcceptedGuestList || Model.Group.GroupStatus == GroupStatus.AcceptedTableBooking)
                {
                    await Dialogs.AlertAsync(QuaveroRes.GroupHasAlreadyAcceptedOffer, null, QuaveroRes.OK);
                    Navigation.NotifyViewModel<SeenGroupsViewModel>(this, ViewModelNotificationType.ReSync);
                    return false;
                }

                // Blocks when this promoter already has a live offer at any selected club. The
                // club named in the message is the first selected club with an offer from any
                // promoter.
                if (Model.Group.Offers.Any(a => a.PromoterId == CurrentUser.Id && !a.Deleted && Clubs != null && Clubs.Where(x => x.Selected).ToList().Any(b => b.Item.Id == a.ClubId)))
                {
                    await Dialogs.AlertAsync(string.Format(QuaveroRes.OfferAlreadyMade, Model.Group.Offers.FirstOrDefault(a => Clubs.Where(x => x.Selected).ToList().Any(b => b.Item.Id == a.ClubId))?.Club.Name), null, QuaveroRes.OK);
                    return false;
                }

                if (BookingType == BookingType.GuestList)
                {
                    //Do not allow to send offer with GuestList if no members available on the table block event
                    if (Model.Group.Invitations == null)
                        return false;

                    if (Model.Group.City != null)
                    {
                        // The guest-list fee counts every non-deleted invitation with a profile
                        // whatever its status, unlike the counts taken in Init. For example, 3 women at
                        // CostGirl 10 and 2 men at CostBoy 15 give 3*10 + 2*15 = 60. There is no
                        // confirmation when the fee is 0 or the city is not loaded.
                        var guestListPrice = Model.Group.Invitations.Count(x => x.ToProfile?.Gender == Gender.Female && !x.Deleted) *
                                             Model.Group.City.CostGirl +
                                             Model.Group.Invitations.Count(x => x.ToProfile?.Gender == Gender.Male && !x.Deleted) *
                                             Model.Group.City.CostBoy;

                        if (guestListPrice > 0)
                        {
                            var msg = QuaveroRes.MakeOffer_GuestListInvoiceConfirmation;
                            var confirm = await Dialogs.QuestionAsync(
                                string.Format(msg, guestListPrice, Model.Group.City.CostGirl,
                                    Model.Group.City.CostBoy, CurrencySymbol), null, QuaveroRes.Confirm,
                                QuaveroRes.Cancel);
                            if (!confirm)
                            {
                                Insights.TrackEvent("Answered No On Offer Invoice Confirmation");
                                return false;
                            }
                        }
                    }
                }
                else if(BookingType == BookingType.TableBooking)
                {
                    // Table bookings are confirmed only when the city is loaded and its table fee
                    // is above zero.
                    if (Model.Group.City != null && Model.Group.City.TableFee > 0)
                    {
                        var confirm = await Dialogs.QuestionAsync(
                            string.Format(QuaveroRes.MakeOffer_TableBookingInvoiceConfirmation, Model.Group.City.TableFee), null, QuaveroRes.Confirm,
                            QuaveroRes.Cancel);
                        if (!confirm)
                        {
                            Insights.TrackEvent("Answered No On Offer Invoice Confirmation");
                            return false;
                        }
                    }

                }
                
                
                // Builds the 31st of December of the party's own year, so any free-entry offer for
                // New Year's Eve needs a yes.
                var newYearsEve = new DateTime(Model.Group.PartyDate.Year, 12, 31);
                if (Model.IsFreeEntry && Model.Group.PartyDate.Date == newYearsEve.Date)
                {
                    var confirm2 = await Dialogs.QuestionAsync(
                        QuaveroRes.NewYearsEveConfirmation, null, QuaveroRes.Yes,
                        QuaveroRes.No);
                    if (!confirm2) return false;
                }

                return true;
            }
            catch (Exception e)
            {
                Insights.ReportException(e);
            }

            return false;
        }

        private async Task LoadClubs()
        {
            var clubs = (await _clubListingRepository.GetClubListings(Model.Group.CityId, Model.Group.PartyDate, false))
                .Where(x => (x.PromoterId == null ||
                             x.PromoterId == App.CurrentUser.Id) && x.IsListed)
                .OrderBy(x => x.IsAutoGenerated)
                .ThenBy(x => x.Location.Name)
                .Select(x => x.Location)
                .ToList();

            await FillClubsInfo(clubs);

            if (!App.IsOffline)
            {
                var refreshClubs = (await _clubListingRepository.GetClubListings(Model.Group.CityId, Model.Group.PartyDate, true))
                    .Where(x => (x.PromoterId == null ||
                                 x.PromoterId == App.CurrentUser.Id) && x.IsListed)
                    .OrderBy(x => x.IsAutoGenerated)
                    .ThenBy(x => x.Location.Name)
                    .Select(x => x.Location)
                    .ToList();

                await FillClubsInfo(refreshClubs);
            }
        }

        /// <summary>
        /// Adds the clubs the group already has offers for but that have no listing, taking them
        /// from the city's clubs; this changes the list passed in. It then replaces Clubs entirely,
        /// so any ticks the user made are lost on reload. The new order puts in-house clubs first,
        /// then requested ones, then sorts by name.
        /// </summary>
        private async Task FillClubsInfo(List<Club> clubs)
        {
            var quaveroAdminMemberships = await _membershipRepository.GetQuaveroAdminMemberships();
            HasInHouseClubs = quaveroAdminMemberships.Any();

            var alreadyOfferedClubsThatDoesntHadClubListings = Model.Group.Offers.Where(x => clubs.All(y => y.Id != x.ClubId)).Select(x => x.ClubId).ToList();
            var cityClubs = await _clubRepository.GetClubsForCity(Model.Group.CityId, false);
            foreach (var clubId in alreadyOfferedClubsThatDoesntHadClubListings)
            {
                var club = cityClubs.FirstOrDefault(x => x.Id == clubId);
                if (club != null)
                {
                    clubs.Add(club);
                }
            }

            // Requested means the group asked for a listing at the club and this promoter has no
            // live offer there. Offered means this promoter has a live offer there. A club starts
            // ticked only when it is in-house and this promoter has no offer there at all, deleted
            // ones included.
            Clubs = clubs.Select(x => new ClubSelection()
                {
                    Item = x,
                    IsInHouse = quaveroAdminMemberships.Any(y => y.ClubId == x.Id),
                    IsRequested = Model.Group.RequestedListings.Any(y =>
                                      y.ClubListing?.LocationId == x.Id) &&
                                  !Model.Group.Offers.Any(y =>
                                      y.ClubId == x.Id && y.PromoterId == CurrentUser.Id && !y.Deleted),
                    IsOffered = Model.Group.Offers.Any(y =>
                        y.ClubId == x.Id && y.PromoterId == CurrentUser.Id && !y.Deleted),
                    Selected = quaveroAdminMemberships.Any(y => y.ClubId == x.Id) &&
                               !Model.Group.Offers.Any(y =>
                                   y.ClubId == x.Id && y.PromoterId == CurrentUser.Id)
                }).OrderByDescending(x => x.IsInHouse)
                .ThenByDescending(x => x.IsRequested)
                .ThenBy(x => x.Item.Name).ToObservableCollection();
        }

        /// <summary>
        /// Copies the template's flags onto a new offer with a fresh id. It links the promoter's
        /// event at this club on the party date when one exists; otherwise Event and EventId stay
        /// null.
        /// </summary>
        private async Task<Offer> CreateNewOfferFromModel(Club club)
        {
            var clubEvent = await _eventRepository.GetEventByDateAndClub(CurrentUser.Id, Model.Group.PartyDate, club.Id);
            var offer = new Offer
            {
                Club = club,
                ClubId = club.Id,
                Event = clubEvent,
                EventId = clubEvent?.Id,
                Group = Model.Group,
                GroupId = Model.GroupId,
                IsAccepted = Model.IsAccepted,
                IsFreeDinner = Model.IsFreeDinner,
                IsFreeDrinks = Model.IsFreeDrinks,
                IsFreeEntry = Model.IsFreeEntry,
                IsFreeTaxi = Model.IsFreeTaxi,
                IsGoodyBag = Model.IsGoodyBag,
                IsOther = Model.IsOther,
                IsTableBooking = Model.IsTableBooking,
                Id = Guid.NewGuid().ToString("N"),
                Promoter = App.CurrentUser,
                PromoterId = App.CurrentUser.Id,
                IsPaid = Model.IsPaid,
                IsThere = Model.IsThere,
                MinSpend = Model.IsTableBooking? MinSpend: EntryPrice
            };

            return offer;
        }

        /// <summary>
        /// Raises changes for the values computed from Model and for ShowEntryPrice, which do not
        /// notify on their own when Model flags change.
        /// </summary>
        private void RefreshViewProperties()
        {
            OnPropertyChanged(nameof(GuestListPriceDescription));
            OnPropertyChanged(nameof(IsPaid));
            OnPropertyChanged(nameof(IsFreeEntry));
            OnPropertyChanged(nameof(ShowEntryPrice));
        }
    }
}
