using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows.Input;
using Quavero.Enum;
using Quavero.Mobile.Enums;
using Quavero.Mobile.Helpers;
using Quavero.Mobile.Models;
using Quavero.Mobile.Repositories;
using Quavero.Mobile.Services;
using Quavero.Res;
using Quavero.DTO.Responses;
using System.Linq;
using Xamarin.Forms;

namespace Quavero.Mobile.ViewModels
{
    /// <summary>
    /// Settings built as grouped drawer items. A tap reaches each item's command through
    /// SelectedMenuItem.
    /// </summary>
    public class SettingsViewModel : ViewModel
    {
        private readonly ILoginService _loginService;
		private readonly Microsoft.WindowsAzure.MobileServices.IMobileServiceClient _mobileClient;
		private readonly IQuaveroMobileServiceClient _quaveroMobileClient;
		private readonly IPushService _pushService;
		private readonly IDeviceInfoService _deviceInfoService;
		private ObservableCollection<DrawerMenuGroup> _items;
		private SwitchDrawerMenuItem _switchDrawerMenuItem;
		private SwitchDrawerMenuItem _pushNotificationsMenuItem;
		private SwitchDrawerMenuItem _newGroupPushNotificationsMenuItem;
		private SwitchDrawerMenuItem _emailNotificationsMenuItem;
		private SwitchDrawerMenuItem _isTesterMenuItem;
		private SwitchDrawerMenuItem _clearDatabaseMenuItem;
		private readonly IUserProfileRepository _userProfileRepository;
		private readonly IToastService _toastService;
		private readonly IOfferRepository _offerRepository;
		private readonly IClubListingRepository _clubListingRepository;

		public SettingsViewModel(Microsoft.WindowsAzure.MobileServices.IMobileServiceClient mobileClient, IApp app, IDialogsService dialogsService, 
		                         INavigationService navigationService, IInsightsService insightsService, ILoginService loginService, 
		                         IUserProfileRepository userProfileRepository, IQuaveroMobileServiceClient quaveroMobileClient, IToastService toastService, 
		                         IOfferRepository offerRepository, IPushService pushService, IDeviceInfoService deviceInfoService, IClubListingRepository clubListingRepository)
			: base(app, dialogsService, navigationService, insightsService)
		{
			_loginService = loginService;
			_userProfileRepository = userProfileRepository;
			_quaveroMobileClient = quaveroMobileClient;
			_mobileClient = mobileClient;
			_toastService = toastService;
			_offerRepository = offerRepository;
			_pushService = pushService;
			_deviceInfoService = deviceInfoService;
			_clubListingRepository = clubListingRepository;

			IsBusy = false;
        }

		public override void Init(object args)
		{
			base.Init(args);
			PopulateSettings();
		}

		/// <summary>
		/// MenuItems is always replaced with a new collection. With no profile it stays empty, so
		/// even logout is not offered. For non-admins the admin switch fields stay null, and their
		/// handlers return on null.
		/// </summary>
		private void PopulateSettings()
		{
			var clearCacheMenuItem = new DrawerMenuItem
			{
				Command = ClearCache,
				DisplayName = QuaveroRes.ClearCache,
				Icon = "Settings.png",
			};

			var logoutMenuItem = new DrawerMenuItem
			{
				Command = Logout,
				DisplayName = QuaveroRes.Logout,
				Icon = "Logout.png",
			};

			MenuItems = new ObservableCollection<DrawerMenuGroup>();

			if(CurrentUser?.Profile == null)
				return;

			// General
			MenuItems.Add(new DrawerMenuGroup("General")
			{
				clearCacheMenuItem,
				logoutMenuItem
			});

			// Push notifications
			_pushNotificationsMenuItem = new SwitchDrawerMenuItem
			{
				IsChecked = CurrentUser.Profile.IsPushNotificationsEnabled,
				DisplayName = QuaveroRes.PushNotifications,
				Command = PushNotificationsChanged
			};

			// New-group notifications can only be toggled while push is on.
			// PushNotificationsChanged keeps this in step.
			_newGroupPushNotificationsMenuItem = new SwitchDrawerMenuItem
			{
				IsChecked = CurrentUser.Profile.IsNewGroupNotificationsEnabled,
				DisplayName = QuaveroRes.NewGroupPushNotifications,
				Command = NewGroupPushNotificationsChanged,
				IsEnabled = CurrentUser.Profile.IsPushNotificationsEnabled
			};

			MenuItems.Add(new DrawerMenuGroup("Notifications")
			{
				_pushNotificationsMenuItem,
				_newGroupPushNotificationsMenuItem
			});

			// Email notifications
			_emailNotificationsMenuItem = new SwitchDrawerMenuItem
			{
				IsChecked = CurrentUser.Profile.IsEmailNotificationsEnabled,
				DisplayName = QuaveroRes.EmailNotifications,
				Command = EmailNotificationsChanged,
			};

			MenuItems.Add(new DrawerMenuGroup("Email")
			{
				_emailNotificationsMenuItem,
			});

			// Admin settings are only shown for app admins
			if (CurrentUser.Profile.IsAppAdmin)
			{
				_isTesterMenuItem = new SwitchDrawerMenuItem
				{
					IsChecked = CurrentUser.Profile.IsTester,
					DisplayName = QuaveroRes.IsTester,
					Command = IsTesterChanged,
				};


				_switchDrawerMenuItem = new SwitchDrawerMenuItem
				{
					IsChecked = App.AdminMode,
					DisplayName = QuaveroRes.AdminMode,
					Command = AdminModeChanged,
				};



				// Shown as checked when the stored db version is 0. A missing setting also reads
				// as 0.
				_clearDatabaseMenuItem = new SwitchDrawerMenuItem
				{
					IsChecked = App.GetSetting(AppSettings.CurrentDeviceDbVersion, 0) == 0,
					DisplayName = QuaveroRes.WipeDbNextLaunch,
					Command = ClearDatabaseChanged,
				};

				MenuItems.Add(new DrawerMenuGroup("Admin")
				{
					_switchDrawerMenuItem,
					_isTesterMenuItem,
					_clearDatabaseMenuItem
				});

				var testPnItem = new DrawerMenuItem
				{
					DisplayName = QuaveroRes.TestPushNotification,
					Command = TestPushNotification,
					Icon = string.Empty
				};

				var testClPullItem = new DrawerMenuItem
				{
					DisplayName = QuaveroRes.TestClubListingPull,
					Command = TestClubListingPull,
					Icon = string.Empty
				};

				var testCrashItem = new DrawerMenuItem
				{
					DisplayName = QuaveroRes.TestCrash,
					Command = TestCrash,
					Icon = string.Empty
				};
				
				MenuItems.Add(new DrawerMenuGroup("Test")
				{ 
					testPnItem,
					testClPullItem,
					testCrashItem
				});
			}
		}

		public ICommand TestCrash
		{
			get
			{
				return new Command(() =>
				{
					throw new Exception("Testing Crash");
				});
			}
		}

		public ICommand TestClubListingPull
		{
			get
			{
				return new Command(async () =>
				{
					await _clubListingRepository.PullAsync("TestCLPull", _clubListingRepository.GetLocalTableQuery().Where(x => x.CityId == CurrentCity.Id && x.Date > DateTimeOffset.Now));
				});
			}
		}

		public ICommand TestPushNotification
		{
			get
			{
				return new RelayCommandAsync(async () =>
				{
					await PushHelper.SendTestPushNotification(new DTO.Responses.PushNotification
					{
						ToId = CurrentUser.Id,
						AdditionalData = "PushTestPlease!",
						Message = "Group created!",
						Type = PushNotificationType.Group
					}, CurrentUser);
				}, this);
			}
		}

		private ICommand AdminModeChanged
		{
			get
			{
				return new RelayCommandWithArgs<bool>(async (bool isChecked) =>
				{
					// Set only for app admins.
					if (_switchDrawerMenuItem == null)
						return;

					try
					{
						_switchDrawerMenuItem.IsEnabled = false;

					    IsBusy = true;

						await Task.Run(async () =>
						{
							App.AdminMode = isChecked;
							App.SetSetting(AppSettings.AdminMode, App.AdminMode);
							
							await _quaveroMobileClient.PurgeGroupQueryIds();

							Navigation.NotifyViewModel<MyGroupsViewModel>(this);
						});

						_switchDrawerMenuItem.IsEnabled = true;

					    IsBusy = false;
					}
					catch (Exception ex)
					{
					    // On failure, the admin flag and the persisted setting go back to their
					    // previous value.
					    App.AdminMode = !isChecked;
					    App.SetSetting(AppSettings.AdminMode, App.AdminMode);
					    _switchDrawerMenuItem.IsChecked = App.AdminMode;
					    _switchDrawerMenuItem.IsEnabled = true;
					    IsBusy = false;
					    await Dialogs.AlertAsync(QuaveroRes.GeneralError, QuaveroRes.Clubbable);
						Insights.ReportException(ex);
					}
				}, this);
			}
		}

		private ICommand PushNotificationsChanged
		{
			get
			{
				return new RelayCommandWithArgs<bool>(async (bool isChecked) =>
				{
					try
					{
						// A disabled switch ignores the change.
						if((_pushNotificationsMenuItem == null) || (_pushNotificationsMenuItem.IsEnabled == false))
							return;

						var registerDevicePn = isChecked;

						// Device registration is only attempted when turning push on and
						// CheckPushNotificationSettingAsync returns false.
						if (registerDevicePn)
							registerDevicePn = !await PushHelper.CheckPushNotificationSettingAsync();
						
						if (registerDevicePn)
						{
							// Once the confirmation has been shown, the user is sent to the device
							// settings page instead of registering again.
							if (PushHelper.IsPushConfirmationShown())
							{
								if (await Dialogs.QuestionAsync(QuaveroRes.AppPnOnButDeviceSettingsOff))
								{
									_deviceInfoService.OpenSettingsPage();
								}
							}
							else
							{
								await PushHelper.RegisterDeviceForPush();
							}
						}

						// The profile is re-read and changed, then saved off the UI thread.
						// App.CurrentUser is replaced only after UpdateAsync succeeds.
						var currentUserProfile = await _userProfileRepository.Get(App.CurrentUser?.Profile.Id);
						currentUserProfile.IsPushNotificationsEnabled = isChecked;

						// Turning push off also clears and locks new-group notifications, so
						// new-group is never saved as on while push is off.
						if (isChecked == false)
						{
							currentUserProfile.IsNewGroupNotificationsEnabled = false;
							_newGroupPushNotificationsMenuItem.IsChecked = false;
							_newGroupPushNotificationsMenuItem.IsEnabled = false;
						}
						else
						{
							_newGroupPushNotificationsMenuItem.IsEnabled = true;
						}

						await Task.Run(async () =>
						{
							try
							{
								await _userProfileRepository.UpdateAsync(currentUserProfile);
								App.CurrentUser.Profile = currentUserProfile;
								App.SetSetting(AppSettings.AppUser, App.CurrentUser);
							}
							catch (Exception ex)
							{
								ReportError(ex, show:true);
							}
						});
					}
					catch (Exception ex)
					{
						ReportError(ex, show: true);
					}

				}, this);
			}
		}

		private ICommand NewGroupPushNotificationsChanged
		{
			get
			{
				return new RelayCommandWithArgs<bool>(async (bool isChecked) =>
				{
					try
					{
						var currentUserProfile = await _userProfileRepository.Get(App.CurrentUser?.Profile.Id);
						// The push flag is copied from its switch so the saved profile matches
						// what the screen shows.
						currentUserProfile.IsPushNotificationsEnabled = _pushNotificationsMenuItem.IsChecked;
						currentUserProfile.IsNewGroupNotificationsEnabled = isChecked;

						await Task.Run(async () =>
						{
							try
							{
								await _userProfileRepository.UpdateAsync(currentUserProfile);
								App.CurrentUser.Profile = currentUserProfile;
								App.SetSetting(AppSettings.AppUser, App.CurrentUser);
							}
							catch (Exception ex)
							{
								ReportError(ex, show:true);
							}
						});
					}
					catch (Exception ex)
					{
						ReportError(ex, show: true);
					}

				}, this);
			}
		}

		private ICommand EmailNotificationsChanged
		{
			get
			{
				return new RelayCommandWithArgs<bool>((bool isChecked) =>
				{
					try
					{
						if((_emailNotificationsMenuItem == null) || (_emailNotificationsMenuItem.IsEnabled == false))
							return;

						_emailNotificationsMenuItem.IsEnabled = false;

						Task.Run(async () =>
						{
							try
							{
								var currentUserProfile = await _userProfileRepository.Get(App.CurrentUser.Profile.Id);
								currentUserProfile.IsEmailNotificationsEnabled = isChecked;
								await _userProfileRepository.UpdateAsync(currentUserProfile);
								App.CurrentUser.Profile = currentUserProfile;
								App.SetSetting(AppSettings.AppUser, App.CurrentUser);
							}
							catch (Exception ex)
							{
								ReportError(ex, show:true);
							}
						});

						_emailNotificationsMenuItem.IsEnabled = true;
					}
					catch (Exception ex)
					{
						ReportError(ex, show:true);
					}
				}, this);
			}
		}

		private ICommand IsTesterChanged
		{
			get
			{
				return new RelayCommandWithArgs<bool>(async (bool isChecked) =>
				{
					try
					{
						// Disable the toggle while the db is updated
						if((_isTesterMenuItem == null) || (_isTesterMenuItem.IsEnabled == false))
							return;

						_isTesterMenuItem.IsEnabled = false;

						var userProfile = await _userProfileRepository.Get(App.CurrentUser.Profile.Id);

						var currentUserProfile = userProfile;
						currentUserProfile.IsTester = isChecked;

						await Task.Run(async () =>
									   {
						                   // Order: save the profile, purge the group query ids so
						                   // testers pull all groups, then cache the updated user.
						                   await _userProfileRepository.UpdateAsync(currentUserProfile);

						                   // Clear the query cache so it pull down all the groups for testers
						                   await _quaveroMobileClient.PurgeGroupQueryIds();

						                   App.CurrentUser.Profile = currentUserProfile;
						                   App.SetSetting(AppSettings.AppUser, App.CurrentUser);
						               });

						// Refresh controls
						_isTesterMenuItem.IsEnabled = true;
					}
					catch (Exception ex)
					{
						ReportError(ex, show:true);
					}
				}, this);
			}
		}
		
        /// <summary>
        /// Requires CurrentUser.Profile to be set.
        /// </summary>
        public bool AdminSwitchVisible
        {
            get { return CurrentUser.Profile.IsAppAdmin; }
        }

        public ObservableCollection<DrawerMenuGroup> MenuItems
        {
            get { return _items; }
            set
            {
                if (Equals(_items, value))
                    return;

                _items = value;
                OnPropertyChanged("MenuItems");
            }
        }

        /// <summary>
        /// The getter always returns null, so every tap counts as a change and no selection sticks.
        /// Null and disabled items are ignored.
        /// </summary>
        public DrawerMenuItem SelectedMenuItem
        {
            get { return null; }
            set
            {
                if (Equals(SelectedMenuItem, value))
                    return;

                if ((value != null) && (value.IsEnabled))
					{
						var switchDrawerMenuItem = value as SwitchDrawerMenuItem;

						if (switchDrawerMenuItem != null)
						{
							// The switch flips before the command runs, so the command receives
							// the new state. Items that are not switches get null.
							switchDrawerMenuItem.IsChecked = !switchDrawerMenuItem.IsChecked;
							value.Command?.Execute(switchDrawerMenuItem.IsChecked);
						}
						else
						{
							value.Command?.Execute(null);
						}
					}

                OnPropertyChanged("SelectedMenuItem");
            }
        }

		public ICommand ClearCache
		{
			get
			{
				return new RelayCommandAsync(async () =>
				{
					// IsBusy is cleared whether or not the user confirms.
					IsBusy = true;

					try
					{
					if (await Dialogs.QuestionAsync(QuaveroRes.AreYouSurePurgeLocalDb))
					{
						Dialogs.ShowLoading("");

						try
						{
						// _mobileClient must also implement IQuaveroMobileServiceClient,
						// otherwise this cast throws.
						await ((IQuaveroMobileServiceClient)_mobileClient).PurgeDatabaseAsync();

						App.RemoveSetting(AppSettings.Group);

						// Group lists are notified so they reload from the emptied store.
						Navigation.NotifyViewModel<UnseenGroupsViewModel>(this);
						Navigation.NotifyViewModel<SeenGroupsViewModel>(this);
						}
						finally
						{
						Dialogs.HideLoading();
						}
					}
					}
					finally
					{
					IsBusy = false;
					}
				}, this);
			}
		}

		public ICommand Logout
		{
			get
			{
				return new RelayCommandAsync(async () =>
				{
					if (await Dialogs.QuestionAsync(QuaveroRes.LogoutMessage, QuaveroRes.Logout))
					{
						Dialogs.ShowLoading("");
						await _loginService.Logout();
						Dialogs.HideLoading();
					}
				}, this);
			}
		}

		public ICommand ClearDatabaseChanged
		{
			get
			{
				return new RelayCommandWithArgs<bool>((bool isChecked) =>
				{
					// A version 0 db causes all local data to be wiped
					if (isChecked)
						App.SetSetting(AppSettings.CurrentDeviceDbVersion, 0);
					else
						App.SetSetting(AppSettings.CurrentDeviceDbVersion, 3);
				}, this);
			}
		}
	}
}
