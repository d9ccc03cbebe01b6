using System;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using System.Windows.Input;
using Quavero.DTO.Responses;
using Quavero.Mobile.Enums;
using Quavero.Mobile.Extensions;
using Quavero.Mobile.Models;
using Quavero.Mobile.Repositories;
using Quavero.Mobile.Services;
using Quavero.Mobile.ViewModels.Base;
using Quavero.Res;

namespace Quavero.Mobile.ViewModels
{
    public class AddEditEventViewModel : AddEditViewModel<Event>
    {
        private readonly IClubListingRepository _clubListingRepository;
        private readonly IOfferRepository _offerRepository;
        private bool _isNew;

        public bool IsNew
        {
            get { return _isNew; }
            set
            {
                if(_isNew == value) return;
                _isNew = value;
                OnPropertyChanged();
            }
        }

        public AddEditEventViewModel(IEventRepository eventRepository, 
                                     IApp app, 
                                     IDialogsService dialogsService, 
                                     INavigationService navigationService, 
                                     IInsightsService insightsService,
                                     IClubListingRepository clubListingRepository,
                                     IOfferRepository offerRepository)
            : base(eventRepository, app, dialogsService, navigationService, insightsService)
        {
            LocalRefreshOnStart = false;
            RefreshOnStart = false;

            _clubListingRepository = clubListingRepository;
            _offerRepository = offerRepository;
        }

        private TimeSpan _startTime;
        public TimeSpan StartTime
        {
            get { return _startTime; }
            set
            {
                if (_startTime == value) return;
                SetProperty (ref _startTime, value);
            }
        }

        private TimeSpan _endTime;
        public TimeSpan EndTime
        {
            get { return _endTime; }
            set
            {
                if (_endTime == value) return;
                SetProperty(ref _endTime, value);
            }
        }

        public ICommand SelectClub
        {
            get
            {
                return new RelayCommandAsync(async () =>
                {
                    // The club search is scoped through App.CurrentCity, so it is pointed at the
                    // event's city for the search and restored afterwards.
                    var previousCity = App.CurrentCity;
                    App.CurrentCity = Model.City;

                    var result = await Navigation.NavigateToSingleSelection<ClubSearchViewModel, Club>();

                    if(result != null)
                    {
                        Model.LocationId = result.Id;
                        Model.Location = result;
                        Model.MainPicture = Model.Location.MainPicture;
                        // The search may change App.CurrentCity, so the event takes whichever city
                        // the chosen club was found in.
                        Model.City = App.CurrentCity;
                        Model.CityId = Model.Location.CityId;
                    }

                    App.CurrentCity = previousCity;
                });
            }
        }

        public ICommand PickCity
        {
            get
            {
                return new RelayCommandAsync(async () =>
                {
                    var result = await Navigation.NavigateToSingleSelection<CitySearchViewModel, City>(new SingleSelectionOptions<City> { InitialSelection = Model.City });

                    if (result != null)
                    {
                        Model.City = result;
                        Model.CityId = result.Id;
                    }
                });   
            }
        } 

        public ICommand DeleteEvent
        {
            get
            {
                return new RelayCommandAsync(async () =>
                {
                    Model.Offers = await _offerRepository.GetAll(x => x.EventId == Model.Id);

                    if (Model.Offers != null)
                    {
                        // Offers flagged Deleted do not block deletion; any other accepted offer
                        // does.
                        if (Model.Offers.Any(x => x.IsAccepted && !x.Deleted))
                        {
                            await Dialogs.AlertAsync(QuaveroRes.EventHasAcceptedGroups);
                            return;
                        }
                    }

                    if (!await Dialogs.QuestionAsync(QuaveroRes.AreYouSureDeleteEvent, null, QuaveroRes.Yes, QuaveroRes.No))
                        return;

                    Dialogs.ShowLoading (string.Empty);

                    if (Model.ClubListing == null)
                        Model.ClubListing = await _clubListingRepository.Get(Model.ClubListingId);

                    // The listing is deleted only when the current user is its promoter. Otherwise
                    // the event is deleted and the listing is left in place.
                    if (Model.ClubListing?.PromoterId == CurrentUser?.Id)
                    {
                        await _clubListingRepository.DeleteAsync(Model.ClubListing, true);
                        // The link is cleared before the event is deleted, so the event never
                        // points at the removed listing.
                        Model.ClubListingId = null;
                        Model.ClubListing = null;
                    }

                    await Repository.DeleteAsync(Model, false);

                    Dialogs.HideLoading ();

                    await Navigation.PopToRootAsync (true);

                    Result.Status = AddEditResultStatus.Deleted;

                    Navigation.NotifyViewModel<MyEventsViewModel>(this, ViewModelNotificationType.LocalRefresh);
                    Insights.TrackEvent("Promoter Group Deleted");

                    // Changes are pushed only after navigation and notification, so the screen
                    // closes without waiting for the push.
                    await Repository.PushAsync();
                });
            }
        }

        public override async Task SaveLocalChangesAsync()
        {
            if (string.IsNullOrEmpty(Model.AdminId))
            {
                Model.Admin = CurrentUser;
                Model.AdminId = CurrentUser.Id;
            }

            if (string.IsNullOrEmpty(Model.CityId))
            {
                // When no city is set, Model.Location must not be null, because the city is taken
                // from the venue.
                Model.City = Model.Location.City;
                Model.CityId = Model.Location.CityId;
            }

            // The dates carry the day and the pickers carry the time. For example, EndDate
            // tomorrow with EndTime 04:00 gives 04:00 tomorrow, so a 20:00 start runs overnight.
            Model.StartDate = Model.StartDate.SetTime(StartTime);
            Model.EndDate = Model.EndDate.SetTime(EndTime);

            // The listing is saved first, so a new listing's Id is already on the model when
            // base.SaveLocalChangesAsync stores it.
            await SaveClubListing();

            await base.SaveLocalChangesAsync();

            Navigation.NotifyViewModel<MyEventsViewModel>(this, ViewModelNotificationType.LocalRefresh);
        }

        private async Task SaveClubListing()
        {
            if(IsNew)
            {
                var clubListing = new ClubListing
                {
                  CityId = Model.CityId,
                  Date = Model.StartDate,
                  EndTime = Model.EndDate,
                  IsListed = Model.IsListed,
                  LocationId = Model.LocationId,
                  Title = Model.Name,
                  IsPrivate = Model.IsPrivate,
                  PromoterId = CurrentUser.Id
                };

                // The listing's Id is read only after the insert, which assigns it.
                await _clubListingRepository.InsertAsync(clubListing, true);
                Model.ClubListingId = clubListing.Id;
                Model.ClubListing = clubListing;
            }
            else if(Model.ClubListingId != null)
            {
                if(Model.ClubListing == null)
                    Model.ClubListing = await _clubListingRepository.Get(Model.ClubListingId);

                // Only the listing's promoter may change it; for anyone else the event is saved
                // and the listing stays as it was.
                if(Model.ClubListing.PromoterId == App.CurrentUser.Id)
                {
                    Model.ClubListing.Date = Model.StartDate;
                    Model.ClubListing.EndTime = Model.EndDate;
                    Model.ClubListing.IsListed = Model.IsListed;
                    Model.ClubListing.Title = Model.Name;
                    Model.ClubListing.IsPrivate = Model.IsPrivate;
                    Model.ClubListing.PromoterId = CurrentUser.Id;
                    Model.ClubListing.Location = null;
                    Model.ClubListing.LocationId = Model.LocationId;

                    await _clubListingRepository.UpdateAsync(Model.ClubListing, true);
                }
            }
        }

        public override void Init(object args)
        {
            var newEvent = args as Event;

            if(newEvent != null)
            {
                if(newEvent.Id == null)
                {
                    // New events start today and end tomorrow, which matches the 20:00 to 04:00
                    // default times set below.
                    newEvent.StartDate = DateTime.Today;
                    newEvent.EndDate = DateTime.Today.AddDays(1);
                }
                else
                {
                    // An existing event with an unset end date gets an end one day after its start
                    // day.
                    if(newEvent.EndDate.Date == DateTimeOffset.MinValue.Date)
                        newEvent.EndDate = newEvent.StartDate.Date.AddDays(1);
                }
            }

            base.Init(args);

            // IsNew is worked out after base.Init, because Model is set there.
            IsNew = true;

            if(Model != null)
            {
                if(Model.Id != null)
                    IsNew = false;
                
                // The city is set from the current city, or else from the user's profile, for
                // new events; existing events keep their saved city.
                if(IsNew)
                {
                    Model.City = CurrentCity ?? CurrentUser.Profile?.City;
                    Model.CityId = Model.City?.Id;
                }

                if(IsNew)
                {
                    StartTime = TimeSpan.FromHours(20);
                    EndTime = TimeSpan.FromHours(4);
                }
                else
                {
                    StartTime = Model.StartDate.TimeOfDay;
                    EndTime = Model.EndDate.TimeOfDay;   
                }
            }
        }
    }
}
