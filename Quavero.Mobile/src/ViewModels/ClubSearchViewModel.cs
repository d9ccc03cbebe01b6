using System;
using Quavero.DTO.Responses;
using Quavero.Mobile.Repositories;
using Quavero.Mobile.Services;
using Quavero.Mobile.ViewModels.Base;
using System.Windows.Input;
using Quavero.Mobile.Models;
using Quavero.Mobile.Enums;
using Xamarin.Forms;
using Microsoft.WindowsAzure.MobileServices;
using Quavero.Res;
using System.Linq.Expressions;

namespace Quavero.Mobile.ViewModels
{
    /// <summary>
    /// Club picker limited to active clubs in the app's current city, with a toolbar button to
    /// switch city.
    /// </summary>
    public class ClubSearchViewModel : SingleSelectionViewModel<Club>
    {
        ToolbarItem _cityChooserItem;

		#region Private members

		private bool isPromoter;

		public bool IsPromoter {
			get { return isPromoter; }
			set
			{
				if (isPromoter == value)
					return;

				isPromoter = value;
				OnPropertyChanged();
			}
		}
		#endregion

		#region Constructor
		public ClubSearchViewModel (
            IClubRepository clubRepository,
            IApp app,
            IDialogsService dialogsService, 
            INavigationService navigationService,
            IInsightsService insightsService)
            : base(clubRepository, app, dialogsService, navigationService, insightsService)
        {
            // The toolbar shows the current city's name, or the localized prompt when no city is
            // set.
            _cityChooserItem = new ToolbarItem
            {
                Command = SelectCity,
                Text = CurrentCity?.Name ?? QuaveroRes.SelectCity
            };

            ToolbarItems.Add(_cityChooserItem);
            RemoteResultsWithoutSyncing = false;
        }
        #endregion

        #region Properties

        public override IMobileServiceTableQuery<Club> Query
        {
            get
            {
                // Reads CurrentCity.Id, so a current city must be set whenever the query is built.
                // Results are sorted by name.
                return base.Query.Where(x => x.CityId == CurrentCity.Id && x.IsActive).OrderBy(x => x.Name);
            }
        }

        public ICommand SelectCity
        {
            get
            {
                return new RelayCommandAsync(async () =>
                {
                    var city = await 
                        Navigation.NavigateToSingleSelection<CitySearchViewModel, City>(null);
                    
                    // Cancelling the city picker returns null and leaves both the city and the
                    // list unchanged.
                    if (city != null)
                    {
                        App.CurrentCity = city;
                        // The toolbar item is built once in the constructor, so its text must be
                        // updated by hand here.
                        _cityChooserItem.Text = App.CurrentCity?.Name ?? QuaveroRes.SelectCity;
                        
                        // Reloads the clubs for the new city with remote data and no loading
                        // indicator.
                        await RefreshAsync(true, false);
                    }
                }, this);
            }
        }

        public ICommand NewClub
        {
            get
            {
                return new RelayCommandAsync(async () =>
                {
                    var result = await Navigation
                        .NavigateToAddEditModel<AddEditVenueViewModel, Club>(null);
                    
                    // Only a saved new club becomes the selection. Finish runs before the page is
                    // popped.
                    if (result.Status == AddEditResultStatus.Saved)
                    {
                        SingleSelectionResult = result.Model;
                        Finish();
                        await Navigation.PopAsync();
                    }
                }, this);
            }
        }

		#endregion

		#region Methods

        public override void Init(object args)
		{
            base.Init(args);

            // True only for Promoter or PromoterAgent profiles. False when there is no user or
            // profile.
            IsPromoter = CurrentUser?.Profile != null && (CurrentUser.Profile.UserType == Enum.UserType.Promoter || CurrentUser.Profile.UserType == Enum.UserType.PromoterAgent);
		}

		#endregion
    }
}
