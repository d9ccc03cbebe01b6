using Quavero.Mobile.Models;
using Quavero.Mobile.Repositories;
using Quavero.Mobile.Services;
using Quavero.DTO.Helpers;
using Quavero.DTO.Responses;
using Quavero.Mobile.ViewModels.Base;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using System;
using Quavero.Res;
using Quavero.Mobile.Extensions;

namespace Quavero.Mobile.ViewModels
{
    /// <summary>
    /// Details page for one club. Every local or remote load also reloads the club's listings and
    /// schedules and recomputes HasMedia, so these always match the model that was just loaded.
    /// </summary>
    public class ClubDetailsViewModel : DetailsViewModel<Club>
    {
        #region Private members

        private readonly IClubListingRepository _clubListingRepository;
        private readonly IAppLinkService _appLinkService;
        private bool hasMedia;
        public bool HasMedia
        {
            get { return hasMedia; }
            set
            {
                if (hasMedia == value)
                    return;

                hasMedia = value;
                OnPropertyChanged();
            }
        }

        private bool canEditClub;
        private ObservableCollection<ClubListing> _clubListings;
        private ObservableCollection<ClubSchedule> _clubSchedules;

        public bool CanEditClub
        {
            get { return canEditClub; }
            set
            {
                if (canEditClub == value)
                    return;

                canEditClub = value;
                OnPropertyChanged();
            }
        }

        public ObservableCollection<ClubListing> ClubListings
        {
            get { return _clubListings; }
            set
            {
                if (Equals(_clubListings, value))
                    return;

                _clubListings = value;
                OnPropertyChanged();
            }
        }

        public ObservableCollection<ClubSchedule> ClubSchedules
        {
            get { return _clubSchedules; }
            set
            {
                if (Equals(_clubSchedules, value))
                    return;

                _clubSchedules = value;
                OnPropertyChanged();
            }
        }
        #endregion

        #region Constructor
        public ClubDetailsViewModel(
            IClubRepository clubRepository,
            IApp app,
            IDialogsService dialogsService,
            INavigationService navigationService,
            IInsightsService insightsService,
            IClubListingRepository clubListingRepository,
            IAppLinkService appLinkService)
            : base(clubRepository, app, dialogsService, navigationService, insightsService)
        {
            _clubListingRepository = clubListingRepository;
            _appLinkService = appLinkService;
            // Starts as true before any data is loaded. SetHasMedia replaces it after each local
            // or remote load.
            HasMedia = true;
        }
        #endregion

        #region Properties
        /// <summary>
        /// Either an address or GPS is enough to open the map. This is false while Model is null.
        /// </summary>
        public bool HasGPS => Model?.Address != null || Model?.GPS != null;

        /// <summary>
        /// The getter always returns null, so the Equals check only skips null. Every non-null
        /// assignment runs EventTapped, even when the same event is picked again.
        /// </summary>
        public ClubListing SelectedEvent
        {
            get
            {
                return null;
            }
            set
            {
                if (Equals(SelectedEvent, value))
                    return;

                if (value != null)
                {
                    EventTapped.Execute(value);
                    OnPropertyChanged();
                }
            }
        }

        public ICommand ShowAddressOnMap => new RelayCommandAsync(async () =>
        {
            if (HasGPS)
            {
                await Navigation.NavigateToAsync<MapFullscreenViewModel>(
              new Coordinates { Address = Model.Address, GPS = Model.GPS, Name = Model.Name });
            }
            else
            {
                // Without any location the map is not opened. The user gets the localized
                // ClubWithoutLocation message instead.
                ReportError(new NullReferenceException("The club " + Model.Name + " not has a valid address or gps information"), QuaveroRes.ClubWithoutLocation);
            }
            
        }, this);

        public ICommand ShowMore => new RelayCommandAsync(async () =>
        {
            // Description and menu are shown as one text, separated by a newline. A null part
            // concatenates as an empty string.
            string details = Model.Description + Environment.NewLine + Model.Menu;
            await Navigation.NavigateToAsync<TextViewModel>(Tuple.Create<string, string>(Model.Name, details));
        }, this);

		public ICommand EditClub
		{
			get
			{
				return new RelayCommandAsync(async () =>
					{
                        // Does nothing unless the current user may edit this club.
                        if (!CanEditClub)
                            return;
						
						await Navigation.NavigateToAddEditModel<AddEditClubViewModel, Club>(this.Model);

                        // Update details
                        await RefreshAsync();
					}, this);
			}
		}

		public ICommand OpenGallery
		{
			get
			{
				return new RelayCommandWithArgsAsync<object>(async (object args) =>
                    {
	                    // The gallery opens only when the club has media. SelectedMedia is null
	                    // when the tapped argument is not a Media.
	                    if (Model.Medias != null && Model.Medias.Any()) { 
		                    var options = new MediaGalleryOptions
		                    {
			                    Medias = Model.Medias,
			                    SelectedMedia = args as Media
		                    };
		                    await Navigation.NavigateToAsync<MediaGalleryViewModel>(options);
	                    }
                    }, this);
			}
		}

		public ICommand OpenClubImage
		{
			get
			{
				return new RelayCommandAsync(async () =>
                    {
	                    // The main picture is wrapped as a one-item gallery that starts on that
	                    // item.
	                    Media media = new Media {Url = Model.MainPicture};
	                    await Navigation.NavigateToAsync<MediaGalleryViewModel>(
		                    new MediaGalleryOptions
		                    {
			                    Medias = new ObservableCollection<Media> {media},
			                    SelectedMedia = media
		                    });
                    }, this);
			}
		}

		public ICommand EventTapped
		{
			get
			{
				return new RelayCommandWithArgsAsync<object>(async (object args) =>
                    {
						// Only ClubListing arguments navigate. Navigation errors are reported here
						// and not rethrown to the command.
						if (args is ClubListing)
						{
                            try
                            {
                                await Navigation.NavigateToAsync<ClubListingDetailsViewModel>(args);
                            }
                            catch (Exception ex)
                            {
                                ReportError(ex);
                            }
						}

                    }, this);
			}
		}
		#endregion

		#region Methodss
		public override void Init(object args)
		{
			base.Init(args);
			var user = CurrentUser;
		}

		public override async Task GetLocalDataAsync()
		{
			await base.GetLocalDataAsync();

			// Listings are looked up by club id, so they are skipped until a model with an id is
			// loaded.
			if (Model != null && Model.Id != null)
			{
				ClubListings = await LoadClubListings(false);
			}

            SetHasMedia();
            LoadClubSchedules();
		}

        public override async Task<Club> GetRemoteDataAsync()
        {
            var remoteModel = await base.GetRemoteDataAsync();

            if (Model != null && Model.Id != null)
            {
                // Same as the local load, but passes true so the listings repository pulls remote
                // data.
                ClubListings = await LoadClubListings(true);
            }

            SetHasMedia();
            LoadClubSchedules();

            // Returns the base remote result, not Model.
            return remoteModel;
        }


        private void SetHasMedia()
        {
            HasMedia = Model?.Medias != null && Model.Medias.Any();
        }

        private void LoadClubSchedules()
        {
            if (Model != null && Model.Id != null)
            {
                // Deleted schedule entries are dropped. Days are ordered by DayOfWeekComparer, not
                // by the enum's numeric order.
                ClubSchedules = Model.ClubSchedules.Where(cs=>!cs.Deleted).OrderBy(x => x.DayOfWeek, new DayOfWeekComparer()).ToObservableCollection();
            }
        }

		private async Task<ObservableCollection<ClubListing>> LoadClubListings(bool pullRemoteData)
        {
            ObservableCollection<ClubListing> list;
            try
            {
                // Listings are shown in ascending date order.
                list = (await _clubListingRepository.GetClubListingForClub(Model.Id, pullRemoteData)).OrderBy(t => t.Date).ToObservableCollection();
            }
            catch (Exception ex)
            {
                // A failed load is wrapped in SyncException and reported. An empty list is
                // returned, so the page still renders without listings.
                ReportError(new SyncException(ex), "Can't load club listings");
                list = new ObservableCollection<ClubListing>();
            }
            return list;
        }
		#endregion
	}
}
