using Quavero.Mobile.Enums;
using Quavero.Mobile.Helpers;
using Quavero.Mobile.Models;
using Quavero.Mobile.Services;
using Quavero.Res;
using Xamarin.Forms;
using Xamarin.Forms.Maps;
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;

namespace Quavero.Mobile.ViewModels
{
	/// <summary>
	/// Shows one venue as a single pin. Init expects a Coordinates argument. Any other argument
	/// leaves _coordinates null, and loading then reports an error.
	/// </summary>
	public class MapFullscreenViewModel : ViewModel
	{
		private Coordinates _coordinates;
		private Position _position;
		private bool _showUserLocation;
		Pin _pin;


		public bool ShowUserLocation
		{
			get { return _showUserLocation; }
			set
			{
				if (_showUserLocation == value)
					return;

				SetProperty(ref _showUserLocation, value);
			}
		}


		public MapFullscreenViewModel(
       		IApp app,
       		IDialogsService dialogsService,
			INavigationService navigationService,
			IInsightsService insightsService)
			: base(app, dialogsService, navigationService, insightsService)
		{
		}

		public Pin Pin
		{
			get { return _pin; }
			set
			{
				if (_pin == value)
				{
					return;
				}
				_pin = value;
				OnPropertyChanged(nameof(Pin));
			}
		}
		public ICommand OpenInMaps
		{
			get
			{
				return new RelayCommandAsync(async () =>
				{
					// A missing address becomes an empty query value, so the coordinates still go
					// into both URLs. The address is escaped so it stays one query value; commas
					// are kept as they are.
					var addressString = Uri.EscapeDataString(_coordinates?.Address ?? string.Empty).Replace("%2C", ",");
					var appleMapScheme = $"http://maps.apple.com/?q={addressString}&ll={_position.Latitude},{_position.Longitude}";
					var googleMapScheme = $"http://maps.google.com/maps?q={addressString}&center={_position.Latitude},{_position.Longitude}&z=17";
					string actionSelected;
					// Android opens the Google Maps URL directly. iOS asks which app to use. Other
					// platforms do nothing.
					switch (Device.RuntimePlatform)
					{
						case Device.Android:
							Device.OpenUri(new Uri(googleMapScheme));
							break;

						case Device.iOS:


							actionSelected = await Dialogs.ActionMenu(QuaveroRes.OpenWith, QuaveroRes.Cancel, null, QuaveroRes.AppleMaps, QuaveroRes.GoogleMaps);
							// Cancel returns neither label, so no URL is opened.
							if (actionSelected == QuaveroRes.AppleMaps)
							{
                                 Device.OpenUri(new Uri(appleMapScheme));
							}
							else if (actionSelected == QuaveroRes.GoogleMaps)
							{
                                 Device.OpenUri(new Uri(googleMapScheme));
							}
							break;
					}
				});
			}
		}

		public override void Init(object args)
		{
			_coordinates = args as Coordinates;
			base.Init(args);
			InitToolbar();

			try
			{
				// iOS shows the user location with no check here. Android checks the permission
				// first and asks for it if needed. If the request result has no Location entry,
				// ShowUserLocation keeps its value.
				Device.OnPlatform(iOS: () =>
				{
					ShowUserLocation = true;

				}, Android: async () =>
				{
					try
					{
					var check = await CrossPermissions.Current.CheckLocationStatusAsync();

					if (check != PermissionStatus.Granted)
					{
						var temp = await CrossPermissions.Current.RequestLocationPermissionAsync();

						if (temp.ContainsKey(Permission.Location))
						{
							var request = temp[Permission.Location];

							if (request == PermissionStatus.Granted)
							{
								ShowUserLocation = true;
							}
							else
							{
								ShowUserLocation = false;
							}
						}
					}
					else
					{
						ShowUserLocation = true;
					}
					}
					catch (Exception ex)
					{
						ReportError(ex);
					}
				});
			}
			catch (Exception e)
			{
				ReportError(e);
			}
		}

		private void InitToolbar()
		{
			ToolbarItems.Add(new ToolbarItem
			{
				Text = QuaveroRes.OpenInMaps,
				Command = OpenInMaps
			});
		}

		public override void OnAppearing()
		{
			base.OnAppearing();

			// GetAwaiter does not block. Loading runs without being awaited and reports its own
			// errors.
			GetCoordinatesPin().GetAwaiter();
		}

		private async Task GetCoordinatesPin()
		{
			IsBusy = true;

			try
			{
				if (_coordinates == null)
				{
					ReportError(new Exception("Coordinates null"));
					return;
				}
				// Line breaks are removed only for the fallback lookup. The platform geocoder gets
				// the raw address.
				var addressString = _coordinates.Address == null ? null : _coordinates.Address.Replace("\r\n", string.Empty);

				var addressResult = 0;

				try
				{
					// Stored latitude and longitude win. Geocoding runs only when either one is
					// missing.
					if (_coordinates.Latitude.HasValue && _coordinates.Longitude.HasValue)
					{
						_position = new Position(_coordinates.Latitude.Value, _coordinates.Longitude.Value);
					}
					else
					{
						if (_coordinates.Address != null)
						{
							var geocoder = new Geocoder();

							_position = (await geocoder.GetPositionsForAddressAsync(_coordinates.Address)).FirstOrDefault();

							// A default Position of 0,0 means the platform geocoder found nothing.
							// The online helper is then tried, but only when not offline.
							if (_position.Latitude == 0 && _position.Longitude == 0 && !IsOffline)
							{
								_position = await GoogleMapsHelper.GetPosition(addressString);
							}
						}
						else
						{
							throw new Exception("Coordinates GPS and Address properties both null");
						}
					}
				}
				catch (Exception e) when (e.Message == "Timed out waiting for response from server")
				{
					// Only a geocoder timeout, matched by its message text, is caught here. It
					// sends the lookup to the online helper below. Any other exception goes to the
					// outer catch.
					addressResult = 1;
				}

				if (addressResult == 1 && !IsOffline)
				{
					_position = await GoogleMapsHelper.GetPosition(addressString);
				}

				Pin = new Pin()
				{
					Type = PinType.Place,
					Position = _position,
					Label = _coordinates.Name
				};
			}
			catch (Exception e)
			{
				ReportError(e, QuaveroRes.LocationOnMapException);
			}

			IsBusy = false;
		}
	}
}
