using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Quavero.DTO.Responses;
using Quavero.Mobile.Models;
using Quavero.Mobile.Repositories;
using Quavero.Mobile.Services;

namespace Quavero.Mobile.ViewModels
{
    /// <summary>
    /// Add/edit screen for a club: name, city, working days as a set of flags, and its price rows.
    /// </summary>
    public class AddEditClubViewModel : AddEditViewModel<Club>
    {
        private readonly IClubPriceRepository _clubPriceRepo;
        private ObservableCollection<Selection<Enum.ClubDays>> _workingDays;
        private ObservableCollection<ClubPrice> _prices;

        public ObservableCollection<Selection<Enum.ClubDays>> WorkingDays
        {
            get { return _workingDays; }
            set
            {
                if (Equals(_workingDays, value)) return;
                _workingDays = value;
                OnPropertyChanged();
            }
        }

        public ObservableCollection<ClubPrice> Prices
        {
            get { return _prices; }
            set
            {
                if (Equals(_prices, value)) return;
                _prices = value;
                // Bindings re-read both command properties, and each read builds a new command
                // over the new collection.
                OnPropertyChanged(nameof(DeletePrice));
                OnPropertyChanged(nameof(AddPrice));
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// The getter always returns null, so every tap toggles the tapped day and no row stays
        /// highlighted. A null value returns early.
        /// </summary>
        public Selection<Enum.ClubDays> SelectedWorkingDate
        {
            get { return null; }
            set
            {
                if (Equals(SelectedWorkingDate, value)) return;
                if (value != null) value.Selected = !value.Selected;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Removed prices are kept until save so they can be deleted from the store.
        /// </summary>
        private readonly List<ClubPrice> _deletedPrices;

        public AddEditClubViewModel(IClubRepository clubRepository, IApp app, INavigationService navigationService, IDialogsService dialogsService, IInsightsService insightsService,
            IClubPriceRepository clubPriceRepo)
			: base(clubRepository, app, dialogsService, navigationService, insightsService)
        {
            // One unselected row per ClubDays value, so the list can bind before a model exists.
            // SetWorkingDays replaces it once the model is loaded.
            WorkingDays = System.Enum.GetValues(typeof (Enum.ClubDays)).Cast<Enum.ClubDays>().Select(
                x =>
                {
                    return new Selection<Enum.ClubDays>()
                    {
                        Item = x
                    };
                }).ToObservableCollection();
            Prices = new ObservableCollection<ClubPrice>();
            _deletedPrices = new List<ClubPrice>();
            _clubPriceRepo = clubPriceRepo;
        }

        public ICommand DeletePrice
        {
            get
            {
                return new RelayCommandWithArgs<ClubPrice>(price =>
                {
                    if (price == null) return;
                    _deletedPrices.Add(price);
                    Prices.Remove(price);
                },
                    this);
            }
        }

        public ICommand AddPrice
        {
            get
            {
                return new RelayCommand(() =>
                {
                    // Currency falls back to "£" when the club has none. LocationId is null for an
                    // unsaved club and is filled in at save.
                    Prices.Add(new ClubPrice()
                    {
                        Currency = Model.Currency ?? "£",
                        LocationId = Model.Id
                    });
                }, this, commandName: nameof(AddPrice));
            }
        }

        public ICommand GoToCitySelect
        {
            get
            {
                return new RelayCommandAsync(async () =>
                {
                    var city = await Navigation.NavigateToSingleSelection<CitySearchViewModel, City>();
                    // A null result means the selection was cancelled, so the current city is
                    // kept.
                    if (city != null)
                    {
                        Model.City = city;
                        Model.CityId = city.Id;
                    }
                }, this);
            }
        }

        public override async Task GetLocalDataAsync()
        {
            await base.GetLocalDataAsync();
            SetWorkingDays();
            // A club with no Id has no stored prices yet, so Prices keeps what Init set.
            if (Model != null && !string.IsNullOrEmpty(Model.Id))
            {
                Prices = (await _clubPriceRepo.GetPricesForClub(Model.Id, false)).ToObservableCollection();
            }    
        }

        public override async Task<Club> GetRemoteDataAsync()
        {
            var remoteModel = await base.GetRemoteDataAsync();
            try
            {
                if (Model != null && !string.IsNullOrEmpty(Model.Id))
                {
                    Prices = (await _clubPriceRepo.GetPricesForClub(Model.Id, true)).ToObservableCollection();
                }
            }
            catch (Exception ex)
            {
                // A failed price fetch is reported, but the club model is still returned.
                ReportError(new SyncException(ex));
            }
            return remoteModel;
        }

        private void SetWorkingDays()
        {
            if (Model != null)
            {
                WorkingDays =
                    System.Enum.GetValues(typeof (Enum.ClubDays))
                        .Cast<Enum.ClubDays>()
                        .Select(
                            x =>
                            {
                                return new Selection<Enum.ClubDays>()
                                {
                                    Item = x,
                                    Selected = Model.WorkingDays.HasFlag(x)
                                };
                            })
                        .ToObservableCollection();
            }
        }

        public override async Task<bool> Validate()
        {
            if (string.IsNullOrWhiteSpace(Model.Name))
            {
                Dialogs.Alert(Res.QuaveroRes.VenueNameRequired);

                return false;
            }

            if (Model.City == null)
            {
                Dialogs.Alert(Res.QuaveroRes.NoCitySelectedYet);

                return false;
            }

            // Names must be unique within the city, using an exact, case-sensitive match. The
            // club's own Id is excluded so it can be re-saved unchanged.
            if ((await ((IClubRepository)Repository).GetClubsForCity(Model.City.Id, true)).Any(c => c.Name == Model.Name && c.Id != Model.Id))
            {
                Dialogs.Alert(Res.QuaveroRes.ClubAlreadyExists);

                return false;
            }

            return true;
        }

        public override async Task SaveLocalChangesAsync()
        {
            // Aggregate throws on an empty sequence. With no day selected, the model keeps its
            // earlier WorkingDays. The selected days are OR-ed together, so A, B and C give A|B|C.
            if (WorkingDays.Any(x => x.Selected))
            {
                Model.WorkingDays = WorkingDays.Where(x => x.Selected).Select(x => x.Item).Aggregate((a, b) => a | b);
            }
            // The club is saved before the price loop, which copies Model.Id into prices that have
            // no LocationId.
            await base.SaveLocalChangesAsync();
            foreach (var price in Prices)
            {
                if (price.LocationId == null)
                {
                    price.LocationId = Model.Id;
                }
                // A price without an Id has never been stored, so it is inserted rather than
                // updated.
                if (string.IsNullOrEmpty(price.Id))
                {
                    await _clubPriceRepo.InsertAsync(price, false);
                }
                else
                {
                    await _clubPriceRepo.UpdateAsync(price, false);
                }
            }
            foreach (var price in _deletedPrices)
            {
                // A price added and then removed before any save has no Id and is skipped.
                if (!string.IsNullOrEmpty(price.Id))
                {
                    await _clubPriceRepo.DeleteAsync(price, false);
                }
            }
        }

        public override void Init(object args)
        {
            base.Init(args);
            // Prices carried on the passed model seed the list before any repository read.
            if (Model != null && Model.Prices != null)
            {
                Prices = Model.Prices.ToObservableCollection();
            }
        }
    }
}
