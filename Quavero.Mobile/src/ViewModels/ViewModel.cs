using System;
using System.Net;
using System.Runtime.CompilerServices;
using System.Collections.Generic;
using System.Diagnostics;
using System.Collections.ObjectModel;
using Quavero.DTO.Responses;
using Quavero.Mobile.Enums;
using Quavero.Mobile.Services;
using Quavero.Mobile.ViewModels.Base;
using Quavero.Res;
using Microsoft.WindowsAzure.MobileServices;
using Plugin.Connectivity;
using Xamarin.Forms;

namespace Quavero.Mobile.ViewModels
{
	/// <summary>
	/// Base for all view models: page lifecycle, connectivity hook, navigation tracking and error
	/// reporting. Settings and services are reached through App and the injected services.
	/// </summary>
	public abstract class ViewModel : AbstractNpcObject, IViewModel
	{
		#region Private fields

		bool isVisible;
		ITabbedViewModel parentViewModel;
		bool isBusy;
		string title;
		string icon;
		private string badge;
		private object _initArgs;
		ObservableCollection<ToolbarItem> toolbarItems;

		#endregion

		protected readonly IApp App;
		protected readonly IDialogsService Dialogs;
		protected readonly INavigationService Navigation;
		protected readonly IInsightsService Insights;

		/// <summary>
		/// Set on the first OnAppearing, so OnStart runs at most once per instance unless a
		/// subclass resets it.
		/// </summary>
		protected bool started = false;

		protected ViewModel(IApp app, IDialogsService dialogsService, INavigationService navigationService, IInsightsService insightsService)
		{
			App = app;
			Dialogs = dialogsService;
			Navigation = navigationService;
			Insights = insightsService;
			ToolbarItems = new ObservableCollection<ToolbarItem>();

			Title = string.Empty;
		}

		#region Properties

		public bool IsVisible
		{
			get
			{
				return isVisible;
			}
			private set
			{
				if (Equals(isVisible, value))
					return;

				isVisible = value;
				OnPropertyChanged();
			}
		}

		/// <summary>
		/// Read live on every access; nothing caches it, so each binding refresh asks the plugin
		/// again.
		/// </summary>
		public bool IsOffline => !CrossConnectivity.Current.IsConnected;

		public ITabbedViewModel ParentViewModel
		{
			get
			{
				return parentViewModel;
			}
			set
			{
				if (Equals(parentViewModel, value))
					return;

				parentViewModel = value;
				OnPropertyChanged();
			}
		}

		public bool IsBusy
		{
			get
			{
				return isBusy;
			}
			set
			{
				if (Equals(isBusy, value))
					return;

				isBusy = value;
				OnPropertyChanged();
			}
		}

		public string Title
		{
			get
			{
				return title;
			}
			set
			{
				if (Equals(title, value))
					return;

				title = value;
				OnPropertyChanged();
			}
		}


		public string Icon
		{
			get
			{
				return icon;
			}
			set
			{
				if (Equals(icon, value))
					return;

				icon = value;
				OnPropertyChanged();
			}
		}

		public string Badge
		{
			get
			{
				return badge;
			}
			set
			{
				if (Equals(badge, value))
					return;

				badge = value;
				OnPropertyChanged();
			}
		}

		public bool IsUserLogged
		{
			get { return App.IsUserLogged; }
		}

		/// <summary>
		/// Lazily restored from settings the first time App.CurrentUser is null. It stays null when
		/// nothing was saved.
		/// </summary>
		public User CurrentUser
		{
			get
			{
				if (App.CurrentUser == null)
				{
					App.CurrentUser = App.GetSetting(AppSettings.AppUser, (User)null);
				}
				return App.CurrentUser;
			}
			set
			{
				if (Equals(CurrentUser, value))
					return;

				App.CurrentUser = value;
				OnPropertyChanged();
			}
		}

		public City CurrentCity
		{
			get
			{
				if (App.CurrentCity == null)
				{
					App.CurrentCity = App.GetSetting(AppSettings.CurrentCity, (City)null);
					if (App.CurrentCity == null)
					{
						ReportError(new ArgumentNullException(), "CurrentCity is not set");
					}
				}

				return App.CurrentCity;


			}

			set
			{
				if (Equals(CurrentCity, value))
					return;

				App.CurrentCity = value;
				OnPropertyChanged();
			}
		}

		public virtual Type DrawerMenuViewModelType => null;

		public virtual Type PageType { get; }

		public ObservableCollection<ToolbarItem> ToolbarItems
		{
			get
			{
				return toolbarItems;
			}
			set
			{
				if (Equals(toolbarItems, value))
					return;

				toolbarItems = value;
				OnPropertyChanged();
			}
		}

		#endregion

		public virtual void Init(object args)
		{
			_initArgs = args;
		}

		/// <summary>
		/// A null name raises nothing. A change to Badge also fires BadgeChange so a host can
		/// update its tab badge.
		/// </summary>
		protected override void OnPropertyChanged([CallerMemberName]string propertyName = null)
		{
			if (propertyName == null)
				return;

			base.OnPropertyChanged(propertyName);
			if (propertyName == "Badge")
				OnBadgeChange();
		}

		public event Action<ViewModel> BadgeChange;

		public void OnBadgeChange()
		{
			BadgeChange?.Invoke(this);
		}

		public virtual void OnStart()
		{
			started = true;
		}

		protected virtual void TrackAppearingEvent()
		{
			var data = new Dictionary<string, string>();
			if (_initArgs != null)
			{
				data["Init argument type"] = _initArgs.GetType().Name;
				data["Init argument value"] = _initArgs.ToString();
				var initDto = _initArgs as IDTO;
				if (initDto != null)
				{
					data["Init argument Id"] = initDto.Id;
				}
			}
			// Replace removes every "ViewModel" in the name, e.g. BlogDetailsViewModel gives the
			// event "Nav to BlogDetails".
			var temp = GetType().Name.Replace("ViewModel", "");
			Insights.TrackEvent("Nav to " + temp, data);
		}

		public virtual void OnAppearing()
		{
			IsVisible = true;
			// Paired with the unsubscribe in OnDisappearing; an override must call base in both,
			// or the handler is added twice or left attached.
			CrossConnectivity.Current.ConnectivityChanged += OnConnectivityChanged;
			TrackAppearingEvent();

			if (!started)
			{
				started = true;
				OnStart();
			}
		}

		public virtual void OnDisappearing()
		{
			IsVisible = false;
			CrossConnectivity.Current.ConnectivityChanged -= OnConnectivityChanged;
		}

		protected virtual void OnConnectivityChanged(object sender,
			Plugin.Connectivity.Abstractions.ConnectivityChangedEventArgs connectivityChangedEventArgs)
		{
		}
		
		public virtual void OnClosing()
		{
		}

		public virtual void OnNavigationServiceNotification(object sender, ViewModelNotificationType notificationType, object args)
		{
			var data = new Dictionary<string, string>()
			{
				{ "Sender", sender.GetType().Name},
				{ "Receiver", GetType().Name},
			};
			Insights.TrackEvent($"NavNotif {notificationType}", data);
		}

		public async void ReportError(Exception ex, string message = null, bool show = true, [CallerMemberName] string caller = null)
		{
			// Web failures while offline are dropped without a report, since the cause is already
			// known.
			if (ex is WebException && IsOffline)
				return;

			if (string.IsNullOrEmpty(message))
				message = QuaveroRes.GeneralError;

			// Title may be null here; a null StackTrace is kept as is.
			var dict = new Dictionary<string, string>
			{
				{ "Message", message },
				{ "ViewModel", GetType().Name},
				{ "ParentViewModel", ParentViewModel?.GetType().Name ?? "(none)"},
				{ "IsVisible", IsVisible.ToString() },
				{ "IsBusy", IsBusy.ToString() },
				{ "Title", Title },
				{ "Started", started.ToString() },
				{ "StackTrace", ex.StackTrace},
			};

			if (ex is Microsoft.WindowsAzure.MobileServices.MobileServiceInvalidOperationException)
			{
				var mobileEx = ex as MobileServiceInvalidOperationException;
				dict["Url"] = mobileEx?.Request?.RequestUri?.ToString();
				dict["RequestData"] = mobileEx?.Request?.Content?.ToString();
				// The server body is read before the report is sent, so the report goes out only
				// after that read completes.
				if (mobileEx != null && (mobileEx.Response != null) && (mobileEx.Response.Content != null))
				{
					var serverMessage = await mobileEx.Response.Content.ReadAsStringAsync();
					dict["ErrorServerResponse"] = serverMessage;
				}
				else
				{
					dict["ErrorServerResponse"] = mobileEx.Message;
				}
			}


			Insights.ReportException(ex, dict);
		}
	}
}
