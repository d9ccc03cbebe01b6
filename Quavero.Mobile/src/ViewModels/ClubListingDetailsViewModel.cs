using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Autofac;
using Quavero.DTO.Responses;
using Quavero.Enum;
using Quavero.Mobile.Models;
using Quavero.Mobile.Repositories;
using Quavero.Mobile.Services;
using Quavero.Res;
using Microsoft.WindowsAzure.MobileServices;
using Polly.Wrap;
using Rg.Plugins.Popup.Extensions;
using Telerik.XamarinForms.Input;
using Xamarin.Auth;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace Quavero.Mobile.ViewModels
{
    public partial class ClubListingDetailsViewModel : DetailsViewModel<ClubListing>
    {
        private string _mainPicture;

        public string MainPicture
        {
            get => _mainPicture;
            set
            {
                // Compared case-insensitively, so a URL that differs only in letter case raises no
                // change notification.
                if (String.Equals(_mainPicture, value, StringComparison.OrdinalIgnoreCase))
                {
                    return;
                }

                _mainPicture = value;
                OnPropertyChanged();
            }
        }

        private readonly IClubRequestRepository clubRequestRepository;
        private readonly IGroupRepository groupRepository;
        private readonly IFriendshipRepository friendshipRepository;
        private readonly IClubRepository clubRepository;
        private readonly ICityRepository _cityRepository;
        private readonly ICountryRepository _countryRepository;
        private readonly ITablePriceService _tablePriceService;

        private bool _hasGPS;
        private bool hasMedia;
        private List<TablePrice> tablePrices;

        public bool HasGPS
        {
            get => _hasGPS;
            set
            {
                if (_hasGPS == value)
                {
                    return;
                }

                _hasGPS = value;
                OnPropertyChanged(nameof(HasGPS));
            }
        }
        public bool HasMedia
        {
            get => hasMedia;
            set
            {
                if (hasMedia == value)
                {
                    return;
                }

                hasMedia = value;
                OnPropertyChanged(nameof(HasMedia));
            }
        }

        public List<TablePrice> TablePrices
        {
            get { return tablePrices; }
            set
            {
                // Equals on a List compares references, so assigning a newly built list always
                // notifies, even when it holds the same prices.
                if (Equals(tablePrices, value))
                {
                    return;
                }

                tablePrices = value;
                OnPropertyChanged(nameof(TablePrices));
            }
        }

        public ClubListingDetailsViewModel(IClubListingRepository clubListingRepository, IApp app, IDialogsService dialogsService,
            INavigationService navigationService, IInsightsService insightsService, IClubRequestRepository clubRequestRepository, IGroupRepository groupRepository,
            IFriendshipRepository friendshipRepository, IClubRepository clubRepository, ICityRepository cityRepository, ICountryRepository countryRepository,
            ITablePriceService tablePriceService) : base(clubListingRepository, app, dialogsService, navigationService, insightsService)
        {
            this.clubRequestRepository = clubRequestRepository;
            this.groupRepository = groupRepository;
            this.friendshipRepository = friendshipRepository;
            this.clubRepository = clubRepository;
            _cityRepository = cityRepository;
            _countryRepository = countryRepository;
            _tablePriceService = tablePriceService;
            // Starts true so the media area is shown until SetHasMedia has checked the club's
            // media.
            HasMedia = true;
        }

        public override async Task GetLocalDataAsync()
        {
            await base.GetLocalDataAsync();

            await SetHasMedia();
        }

        public override async Task<ClubListing> GetRemoteDataAsync()
        {
            return await base.GetRemoteDataAsync();
        }

        public override async void Init(object args)
        {
            try
            {
                base.Init(args);

                if (Model == null)
                {
                    return;
                }
                
                MainPicture = Model.ClubPicture;

                // The club is loaded before HasGPS is computed below, which needs its address or GPS.
                if (Model.Location == null)
                {
                    Model.Location = await clubRepository.Get(Model.LocationId);
                }

                // Only the date part is passed, so prices are looked up per party day, not per start
                // time.
                var prices = await _tablePriceService.GetTablePrices(Model.LocationId, Model.CityId, Model.Date.Date);
                // Cheapest first; OrderBy is stable, so tables with equal prices keep the order the
                // service returned.
                TablePrices = prices.OrderBy(x => x.Price).ToList();

                foreach (var tablePrice in TablePrices)
                {
                    // Each price needs its city and that city's country for display; a city the
                    // repository cannot find stays null and no country is looked up for it.
                    var city = tablePrice.City ?? await _cityRepository.Get(tablePrice.CityId);
                    if (city != null && city.Country == null)
                    {
                        city.Country = await _countryRepository.Get(city.CountryId);
                    }

                    tablePrice.City = city;

                    // Untitled tables fall back to the generic VIP table label.
                    if (tablePrice.Title.IsNullOrEmpty())
                    {
                        tablePrice.Title = QuaveroRes.VIPTable;
                    }
                }

                // The map link needs a loaded club with an address or a GPS position; either one alone
                // is enough.
                HasGPS = Model.Location != null
                && (Model.Location.Address != null || Model.Location.GPS != null);

                Insights.TrackClubListingView(Model);
            }
            catch (Exception ex)
            {
                ReportError(ex);
            }
        }

        public ICommand OpenClubImage => new RelayCommandAsync(async () =>
        {
            // A single picture opens as a one-item gallery with that item preselected.
            var media = new Media
            {
                Url = MainPicture
            };

            await Navigation.NavigateToAsync<MediaGalleryViewModel>(new MediaGalleryOptions
            {
                Medias = new ObservableCollection<Media>
                {
                    media
                },
                SelectedMedia = media
            });
        });

        public ICommand OpenGallery => new RelayCommandWithArgsAsync<object>(async args =>
        {
            // Nothing opens when the club has no media; an argument that is not a Media opens the
            // gallery with no preselected item.
            if (Model?.Location == null
                || Model.Location.Medias == null
                || !Model.Location.Medias.Any())
            {
                return;
            }

            await Navigation.NavigateToAsync<MediaGalleryViewModel>(new MediaGalleryOptions
            {
                Medias = Model.Location.Medias,
                SelectedMedia = args as Media
            });
        });

        public ICommand ShowClub => new RelayCommandAsync(async () =>
        {
            if (Model.Location == null)
            {
                return;
            }

            await Navigation.NavigateToAsync<ClubDetailsViewModel>(Model.Location);

        });

        public ICommand ShowAddressOnMap => new RelayCommandAsync(async () =>
        {
            if (Model == null
                || Model.Location == null)
            {
                return;
            }

            await Navigation.NavigateToAsync<MapFullscreenViewModel>(new Coordinates
            {
                Address = Model.Location.Address,
                GPS = Model.Location.GPS,
                Name = Model.Location.Name
            });
        });

        public ICommand OpenGetTicketsUrl => new RelayCommand(() =>
        {
            var url = Model.TicketUrl;

            if (!Model.TicketUrl.StartsWith("http"))
            {
                url = $"http://{url}";
            }

            Device.OpenUri(new Uri(url));
        });

        public ICommand GuestListOrTableHelpCommand => new RelayCommandAsync(async () =>
        {
            await Navigation.NavigateToAsync<TextViewModel>(new Tuple<string, string>(QuaveroRes.GuestListorTable, QuaveroRes.GuestListorTableContent));
        });

        public ICommand SelectTableCommand => new RelayCommandWithArgsAsync<TablePrice>(async (TablePrice tablePrice) =>
        {
            await CreateGroup("TableBooking", tablePrice);
        });

        public ICommand SetBookingType => new RelayCommandWithArgs<object>(async args =>
        {
            await CreateGroup(args as string);
        });

        private async Task LoadMissingClubListing(Group group)
        {
            foreach (var clubRequest in group.CurrentRequestedListing)
            {
                if (clubRequest.ClubListing == null)
                {
                    clubRequest.ClubListing = await Repository.Get(clubRequest.ClubListingId);
                }
            }
        }

        private async Task SaveSelectedClubs(Group group)
        {
            try
            {
                // A null collection becomes empty so the save below always receives a collection.
                group.RequestedListings = group.RequestedListings ?? new ObservableCollection<ClubRequest>();

                // A table booking keeps no requested listings: the list is cleared before saving,
                // so an empty set is stored for the group.
                if (group.BookingType == BookingType.TableBooking && group.RequestedListings != null)
                {
                    group.RequestedListings.Clear();
                }

                // Save them
                await clubRequestRepository.SaveLocalGroupClubRequests(group, group.RequestedListings);

                // Changes stay local while offline and are pushed only when a connection is
                // available.
                if (!IsOffline)
                {
                    await clubRequestRepository.PushAsync();
                }
            }
            catch (Exception ex)
            {
                // Save and push failures are reported here and not rethrown to the caller.
                ReportError(ex);
            }
        }

        public ICommand Edit => new RelayCommand(() =>
        {
            Dialogs.AlertAsync("TODO: create and navigate to EditClubListingViewModel");
        });

        public ICommand ShowMore => new RelayCommandAsync(async () =>
        {
            if (Model.Location == null)
            {
                return;
            }

            await Navigation.NavigateToAsync<TextViewModel>(new Tuple<string, string>(Model.Location.Name, Model.Description));
        });

        private async Task SetHasMedia()
        {
            // The club is reloaded only when its media list is present but empty; a null list is
            // not reloaded, and a failed lookup keeps the current club.
            try
            {
                if (Model.Location != null && Model.Location.Medias != null && Model.Location.Medias.Count == 0)
                {
                    var club = await clubRepository.Get(Model.LocationId);
                    if (club != null)
                    {
                        Model.Location = club;
                    }
                }

                HasMedia = Model.Location != null
                    && Model.Location.Medias != null
                    && Model.Location.Medias.Any();
            }
            catch (Exception ex)
            {
                ReportError(ex);
            }
        }
    }
}
