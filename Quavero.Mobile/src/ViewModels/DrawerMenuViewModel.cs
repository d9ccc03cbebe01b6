using Plugin.Connectivity;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Windows.Input;
using Newtonsoft.Json;
using Xamarin.Essentials;
using Xamarin.Forms;
using Quavero.API.Azure.Helpers;
using Quavero.DTO.Responses;
using Quavero.Enum;
using Quavero.Mobile.Converters;
using Quavero.Mobile.Enums;
using Quavero.Mobile.Helpers;
using Quavero.Mobile.Models;
using Quavero.Mobile.Repositories;
using Quavero.Mobile.Services;
using Quavero.Mobile.ViewModels.Base;
using Quavero.Mobile.Views;
using Quavero.Res;
using Plugin.Connectivity.Abstractions;

namespace Quavero.Mobile.ViewModels
{
    public partial class DrawerMenuViewModel : ViewModel
    {
        private DrawerMenuItem _switchModeMenuItem;

        private readonly IFacebookService _facebookService;
        private readonly IUserProfileRepository _userProfileRepository;
        private readonly IGroupRepository _groupRepository;
        private readonly IBlogRepository _blogRepository;
        private readonly INavigationService _navigationService;
        private readonly ILoginService _loginService;

        private object _userAvatarUrl;
        private string _userName;
        private bool _isRefresing;
        private ObservableCollection<DrawerMenuItem> _menuItems;

        public DrawerMenuViewModel(IApp app,
                                    IDialogsService dialogsService,
                                    INavigationService navigationService,
                                    IInsightsService insightsService,
                                    IFacebookService facebookService,
                                    IUserProfileRepository userProfileRepository,
                                    IBlogRepository blogRepository,
                                    IGroupRepository groupRepository,
                                    ILoginService loginService)
                : base(app, dialogsService, navigationService, insightsService)
        {
            _facebookService = facebookService;
            _userProfileRepository = userProfileRepository;
            _groupRepository = groupRepository;
            _blogRepository = blogRepository;
            _navigationService = navigationService;
            _loginService = loginService;

            // SetUserInfo runs before PopulateMenu. PopulateMenu must run here because
            // ChangeAppModeInfo uses the switch item it creates.
            SetUserInfo();
            PopulateMenu();

            // A menu glyph is shown as the page title.
            Title = "☰";
        }

        public object UserAvatarUrl
        {
            get { return _userAvatarUrl; }
            set
            {
                // Assigning the same value raises nothing. SetUserInfo assigns null first so an
                // unchanged avatar still notifies the view.
                if (Equals(_userAvatarUrl, value)) return;
                _userAvatarUrl = value;
                OnPropertyChanged();
            }
        }

        public string UserName
        {
            get { return _userName; }
            set
            {
                if (string.Equals(_userName, value, StringComparison.Ordinal)) return;
                SetProperty(ref _userName, value);
            }
        }

        public bool IsRefreshing
        {
            get { return _isRefresing; }
            set
            {
                if (_isRefresing == value) return;
                _isRefresing = value;
                OnPropertyChanged();
            }
        }

        public override async void OnAppearing()
        {
            base.OnAppearing();

            // User info is re-read on every appearance. The subscription below is made only when
            // both user and profile exist; otherwise an event is logged.
            SetUserInfo();

            if (CurrentUser == null)
            {
                Insights.TrackEvent($"CurrentUser was null on {nameof(DrawerMenuViewModel)}");
                return;
            }
            if (CurrentUser.Profile == null)
            {
                Insights.TrackEvent($"Profile was null on {nameof(DrawerMenuViewModel)}");
                return;
            }
            CurrentUser.Profile.PropertyChanged += Profile_PropertyChanged;
        }

        public override async void OnStart()
        {
            base.OnStart();
        }

        /// <summary>
        /// Each read of these command properties builds a new command instance.
        /// </summary>
        public ICommand Refresh => new RelayCommand(async () =>
        {
            IsRefreshing = true;
            // Refresh failures are handled inside RefreshUserInfo, so the menu is still rebuilt
            // from cached data and the flag is cleared.
            await RefreshUserInfo();
            SetUserInfo();
            PopulateMenu();
            IsRefreshing = false;
        });

        public ICommand LoginCommand => new RelayCommand(async () =>
        {
            Navigation.CloseDrawerMenu();
            await _navigationService.NavigateToAsync<MainLoginViewModel>();
        });

        /// <summary>
        /// Fetches the profile, writes it back through the repository, then stores it on the
        /// current user and in settings. It does nothing when no user is set. Any exception is
        /// reported and swallowed.
        /// </summary>
        private async Task RefreshUserInfo()
        {
            try
            {
                if (App.CurrentUser != null)
                {
                    var profile = await _userProfileRepository.Get(App.CurrentUser.ProfileId, true);
                    await _userProfileRepository.UpdateAsync(profile);
                    App.CurrentUser.Profile = profile;
                    // Persisting keeps the stored user in step with the refreshed profile.
                    App.SetSetting(AppSettings.AppUser, App.CurrentUser);
                }
            }
            catch (Exception ex)
            {
                ReportError(ex);
            }
        }

        private void Profile_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Only FullName is tracked; a changed avatar is picked up on the next SetUserInfo
            // call.
            if (e.PropertyName == "FullName")
            {
                UserName = CurrentUser.Profile.FullName;
            }
        }

        public ObservableCollection<DrawerMenuItem> MenuItems
        {
            get { return _menuItems; }
            set
            {
                if (Equals(_menuItems, value)) return;
                _menuItems = value;
                OnPropertyChanged();
            }
        }

        public DrawerMenuItem SelectedMenuItem
        {
            // The getter always returns null, so the bound list never keeps a selection and the
            // same entry can be tapped again.
            get { return null; }
            set
            {
                // This returns early only when value is null, because the getter is always null.
                if (Equals(SelectedMenuItem, value)) return;
                // Disabled items and items without a command are ignored, but the view is still
                // told the selection is null again.
                if (value != null && value.IsEnabled)
                {
                    if (value.Command != null)
                    {
                        Navigation.CloseDrawerMenu();
                        value.Command.Execute(null);
                    }
                }
                // Pushes null back to the view so the tapped row is deselected.
                OnPropertyChanged();
            }
        }

        public ICommand GoToHome =>
            new RelayCommand(() =>
            {
                switch (App.AppMode)
                {
                    case AppMode.GuestMode:
                        Navigation.SetMainViewModel<GuestMainViewModel>();
                        break;
                    case AppMode.PromoterMode:
                        Navigation.SetMainViewModel<PromoterMainViewModel>();
                        break;
                }
            });

        public ICommand GotoProfile => new RelayCommandAsync(async () =>
        {
            Navigation.CloseDrawerMenu();
            await Navigation.NavigateToAsync<UserProfileDetailsViewModel>(CurrentUser);
        });

        public ICommand InviteFriends => new RelayCommandAsync(async () =>
        {
            var items = new string[] {
                QuaveroRes.GroupWizardInviteFromPhoneContacts,
                string.Format(QuaveroRes.CopyReferralCode, CurrentUser.Id)
            };
            var menu = await Dialogs.ActionMenu(QuaveroRes.ChooseAction, QuaveroRes.Cancel, null, items);
            // The returned text is compared with both entries; cancel matches neither, so nothing
            // happens.
            if (menu == items[0])
            {
                Navigation.CloseDrawerMenu();
                await Navigation.NavigateToAsync<InviteFriendsMultiSelectionViewModel>();
            }
            if (menu == items[1])
            {
                // The referral code copied is the user id. This entry is listed only for logged-in
                // users.
                await Clipboard.SetTextAsync(CurrentUser.Id);
                await Dialogs.AlertAsync(QuaveroRes.ReferralCodeCopied);
            }
        });

        public ICommand NewUserList => new RelayCommandAsync(async () =>
        {
            Navigation.CloseDrawerMenu();
            await Navigation.NavigateToAsync<UserListViewModel>();
        });

        public ICommand GoToModelPage => new RelayCommand(async () =>
        {
            await Navigation.NavigateToAsync<ModelViewModel>();
        });

        public ICommand SwitchMode => new RelayCommand(async () =>
        {
            try
            {
                // if promoter logged-in can't switch to promoter mode
                if (App.AppMode == AppMode.GuestMode
                    && App.GetSetting(AppSettings.LoginProvider, LoginProvider.None) != LoginProvider.None)
                {
                    if (await Dialogs.QuestionAsync(QuaveroRes.PromoterSuggestLogoutMessage, null, QuaveroRes.Yes, QuaveroRes.No))
                    {
                        Dialogs.ShowLoading("");
                        await _loginService.Logout();
                        Dialogs.HideLoading();
                    }
                    return;
                }

                if (App.CurrentUser == null)
                {
                    await _navigationService.NavigateToAsync<MainLoginViewModel>(new MainLoginViewModel.InitParam
                    {
                        LoginMessage = QuaveroRes.LoginToApplyForPromoterAccess
                    });

                    var data = new Dictionary<string, string>
                    {
                        { "User", null },
                    };
                    Insights.ReportException(
                        new Exception("Current User was null"),
                        data);
                    return;
                }

                // Leaving guest mode requires push notifications; switching back to guest mode
                // skips every check.
                if (App.AppMode == AppMode.GuestMode)
                {
                    if (!await PushHelper.EnforcePnEnabledAsync(QuaveroRes.RecommendedEnablePushMsg)) return;
                }

                if (App.AppMode == AppMode.GuestMode) //before changing app mode to promoter
                {
                    if (string.IsNullOrWhiteSpace(App.CurrentUser.Profile.Email)
                        || string.IsNullOrWhiteSpace(App.CurrentUser.Profile.PhoneNumber)
                        || !new PhoneNumber(App.CurrentUser.Profile.PhoneNumber, null, Regex.Matches(App.CurrentUser.Profile.PhoneNumber, "\\d").Count).IsValidNumber)
                    {
                        await Dialogs.AlertAsync(QuaveroRes.NeedPromoterContact);
                        await Navigation.NavigateToAsync<EditProfileViewModel>(App.CurrentUser.Profile);
                        return;
                    }
                    else
                    {
                        // The terms page is shown only until acceptance is stored in settings.
                        // After that the switch happens directly.
                        if (!App.GetSetting(AppSettings.AcceptedPromoterTerms, false))
                        {
                            // This runs without being awaited, so the terms page opens at once.
                            // The notice appears only when a city is set and all three costs are
                            // zero.
                            Task.Run(() =>
                            {
                                if (App.CurrentCity != null
                                    && App.CurrentCity.CostBoy == 0
                                    && App.CurrentCity.CostGirl == 0
                                    && App.CurrentCity.TableFee == 0)
                                {
                                    Dialogs.Alert(string.Format(QuaveroRes.FreeToUseInCityName, App.CurrentCity.Name), null, QuaveroRes.OK);
                                }
                            });

                            // The mode changes only through AcceptAction. Leaving the terms page
                            // without accepting keeps guest mode.
                            await Navigation.NavigateToModalAsync<PromoterTermsViewModel>(new PromoterTermsViewModel.PromoterTermsArgs
                            {
                                AcceptAction = () =>
                                                    {
                                                        // switch mode must happen on UI thread
                                                        Device.BeginInvokeOnMainThread(async () =>
                                                        {
                                                            // switch to promoter mode
                                                            ChangeAppMode();

                                                            // await user to navigate to promoter modes than go to help
                                                            await Task.Delay(1000);
                                                            await GoToPromoterHelp();
                                                        });
                                                    }
                            });
                        }
                        else
                        {
                            // switch to promoter mode
                            ChangeAppMode();
                        }
                    }
                }
                else
                {
                    // Promoter to guest has no preconditions.
                    ChangeAppMode();
                }
            }
            catch (Exception exp)
            {
                // CurrentUser is serialized only when present; otherwise the entry value is null.
                var data = new Dictionary<string, string>
                {
                    { "User", App.CurrentUser != null ? JsonConvert.SerializeObject(App.CurrentUser) : null },
                };
                Insights.ReportException(exp, data);
            }
        });

        public ICommand GotoAbout => new RelayCommandAsync(async () =>
        {
            await Navigation.NavigateToAsync<AboutViewModel>(CurrentUser);
        });

        public ICommand GotoBlog => new RelayCommandAsync(async () =>
        {
            await Navigation.NavigateToAsync<BlogViewModel>(CurrentUser);
        });

        public ICommand GotoTransactions => new RelayCommandAsync(async () =>
        {
            await Navigation.NavigateToAsync<TransactionListViewModel>();
        });

        public ICommand GotoSettings => new RelayCommandAsync(async () =>
        {
            await Navigation.NavigateToAsync<SettingsViewModel>(CurrentUser);
        });

        public ICommand MakeMoney => new RelayCommandAsync(async () =>
        {
            var count = await _blogRepository.Count(blog => blog.Title == QuaveroRes.MakeMoney && !blog.Deleted);
            // The second argument is true only when the count found no matching, non-deleted post.
            var result = await _blogRepository.GetAll(blog => blog.Title == QuaveroRes.MakeMoney && !blog.Deleted, count == 0);
            // Opens the first matching post. Nothing happens when none is found.
            if (result != null && result.Any())
            {
                await Navigation.NavigateToAsync<BlogDetailsViewModel>(result.FirstOrDefault());
            }
        });

        public ICommand Feedback => new RelayCommandAsync(async () =>
        {
            // Guests who are not logged in are sent to login instead of the feedback form.
            if (!App.IsUserLogged)
            {
                Navigation.CloseDrawerMenu();
                await Navigation.NavigateToAsync<MainLoginViewModel>();
            }
            else
            {
                await Navigation.NavigateToAsync<SendFeedbackViewModel>();
            }
        });

        public ICommand Help => new RelayCommandAsync(async () =>
        {
            // Modes other than guest and promoter open nothing.
            switch (App.AppMode)
            {
                case AppMode.GuestMode:
                    await Navigation.NavigateToAsync<TextViewModel>(Tuple.Create<string, string>(
                        QuaveroRes.HowToGoOut,
                        QuaveroRes.HelpPageDescriptionForGuest));
                    break;
                case AppMode.PromoterMode:
                    await GoToPromoterHelp();
                    break;
                default:
                    break;
            }
        });

        private async Task GoToPromoterHelp()
        {
            await Navigation.NavigateToPromoterHelp();
        }

        public ICommand BecomePromoter => new RelayCommandAsync(async () =>
        {
            try
            {
                //if promoter haven't logged in yet
                //notice that isuserlogged and currentuser check are similar. there is no need to check both
                if (App.CurrentUser == null)
                {
                    await _navigationService.NavigateToAsync<MainLoginViewModel>(new MainLoginViewModel.InitParam
                    {
                        LoginMessage = QuaveroRes.LoginToApplyForPromoterAccess,
                        ShouldHideGoogleLogin = true
                    });
                    return;
                }

                // if promoter logged-in can't switch to PROMOTER mode
                if (App.GetSetting(AppSettings.LoginProvider, LoginProvider.None) != LoginProvider.None)
                {
                    if (await Dialogs.QuestionAsync(QuaveroRes.PromoterSuggestLogoutMessage, null, QuaveroRes.Yes, QuaveroRes.No))
                    {
                        Dialogs.ShowLoading("");
                        await _loginService.Logout();
                        Dialogs.HideLoading();
                    }
                    return;
                }

                // The profile is refreshed only after the user confirms. A declined question makes
                // no network call.
                if (!await Dialogs.QuestionAsync(QuaveroRes.AreYouSureApplyPromoterLicense, null, QuaveroRes.Yes, QuaveroRes.No))
                {
                    return;
                }

                //if promoter logged-in before, first get latest user info
                await RefreshUserInfo();

                //if promoter logged-in before, let the person go to promoter mode without any condition :)
                if (App.CurrentUser.Profile.UserType == UserType.Retailer || App.CurrentUser.Profile.UserType == UserType.Admin)
                {
                    SwitchMode.Execute(null);
                    PopulateMenu();
                    return;
                }

                if (!await PushHelper.EnforcePnEnabledAsync(QuaveroRes.RecommendedEnablePushMsg)) return;

                if (string.IsNullOrWhiteSpace(App.CurrentUser.Profile.Email)
                    || string.IsNullOrWhiteSpace(App.CurrentUser.Profile.PhoneNumber))
                {
                    await Dialogs.AlertAsync(QuaveroRes.NeedPromoterContact);
                    await Navigation.NavigateToAsync<EditProfileViewModel>(App.CurrentUser.Profile);
                }
                else
                {
                    await Dialogs.AlertAsync(QuaveroRes.SelectClubsYouHostAt, null, QuaveroRes.OK);
                    var result = await Navigation.NavigateToMultiSelection<ClubMultiSelectionViewModel, Club>();
                    // Backing out of the club picker or selecting nothing ends the flow without
                    // sending anything.
                    if ((result?.SelectedItems != null) && result.SelectedItems.Any())
                    {
                        // The club selection is handed to the feedback page as the application.
                        await Navigation.NavigateToAsync<SendFeedbackViewModel>(result);
                    }
                }
            }
            catch (Exception exp)
            {
                var data = new Dictionary<string, string>
                {
                    { "User", App.CurrentUser != null ? JsonConvert.SerializeObject(App.CurrentUser) : null },
                };
                Insights.ReportException(exp, data);
            }
        });

        public ICommand PromoterTerms => new RelayCommandAsync(async () =>
        {
            await Navigation.NavigateToModalAsync<PromoterTermsViewModel>(new PromoterTermsViewModel.PromoterTermsArgs
            {
                CancelAction = () => ChangeAppMode()
            });
        });

        private void PopulateMenu()
        {
            DrawerMenuItem goOutMenuItem = new DrawerMenuItem
            {
                Command = GoOut,
                DisplayName = QuaveroRes.GoOut,
                Icon = "DancingParty.png"
            };

            DrawerMenuItem profileMenuItem = new DrawerMenuItem
            {
                Command = GotoProfile,
                DisplayName = nameof(QuaveroRes.MyProfile),
                Icon = "Profile.png"
            };

            DrawerMenuItem inviteFriendMenuItem = new DrawerMenuItem
            {
                Command = InviteFriends,
                DisplayName = nameof(QuaveroRes.Menu_InviteFriends),
                Icon = "Invite.png"
            };

            DrawerMenuItem usersListMenuItem = new DrawerMenuItem
            {
                Command = NewUserList,
                DisplayName = nameof(QuaveroRes.Menu_NewUserList),
                Icon = "Group.png"
            };

            DrawerMenuItem moneyMenuItem = new DrawerMenuItem
            {
                Command = MakeMoney,
                DisplayName = QuaveroRes.MakeMoney,
                Icon = "usd.png"
            };

            DrawerMenuItem modelMenuItem = new DrawerMenuItem
            {
                Command = GoToModelPage,
                DisplayName = CurrentUser?.Profile?.UserType == UserType.Model ? nameof(QuaveroRes.ModelMenuItem) : nameof(QuaveroRes.NotModelMenuItem),
                Icon = "Instagram.png"
            };

            // The label is "SwitchFrom" plus the current mode, for example "SwitchFromGuestMode".
            // The icon shows the mode to switch to.
            _switchModeMenuItem = new DrawerMenuItem
            {
                Command = SwitchMode,
                DisplayName = "SwitchFrom" + App.AppMode,
                Icon = App.AppMode == AppMode.PromoterMode ? "Dance.png" : "Promote.png"
            };

            DrawerMenuItem settingsMenuItem = new DrawerMenuItem
            {
                Command = GotoSettings,
                DisplayName = nameof(QuaveroRes.Settings),
                Icon = "Settings.png"
            };

            DrawerMenuItem helpMenuItem = new DrawerMenuItem
            {
                Command = Help,
                DisplayName = App.AppMode == AppMode.GuestMode ? QuaveroRes.HowToGoOut : QuaveroRes.HowToPromote,
                Icon = "Help.png"
            };

            DrawerMenuItem blogMenuItem = new DrawerMenuItem
            {
                Command = GotoBlog,
                DisplayName = QuaveroRes.Blog,
                Icon = "Blog.png"
            };

            DrawerMenuItem feedbackMenuItem = new DrawerMenuItem
            {
                Command = Feedback,
                DisplayName = QuaveroRes.Feedback,
                Icon = "Feedback.png"
            };

            DrawerMenuItem aboutMenuItem = new DrawerMenuItem
            {
                Command = GotoAbout,
                DisplayName = "About",
                Icon = "About.png"
            };

            DrawerMenuItem transactionsMenuItem = new DrawerMenuItem
            {
                Command = GotoTransactions,
                DisplayName = "Transactions",
                Icon = "usd.png"
            };
            //----------------------------------
            var menuItems = new List<DrawerMenuItem>();

            // how to go out link
            menuItems.Add(helpMenuItem);

            // become a promoter
            if ((CurrentUser?.Profile?.UserType == UserType.Guest)
                || (CurrentUser?.Profile?.UserType == UserType.Model)
                || (App.CurrentUser == null))
            {
                DrawerMenuItem applyForPromoterMenuItem = new DrawerMenuItem
                {
                    Command = BecomePromoter,
                    DisplayName = nameof(QuaveroRes.ApplyForPromoterAccess),
                    Icon = "Promote.png"
                };
                menuItems.Add(applyForPromoterMenuItem);
            }

            if (App.AppMode == AppMode.GuestMode)
            {
                menuItems.Add(goOutMenuItem);
                menuItems.Add(moneyMenuItem);
            }

            if (IsUserLogged)
            {
                // on line mode
                menuItems.Add(profileMenuItem);
                menuItems.Add(inviteFriendMenuItem);
                menuItems.Add(transactionsMenuItem);
            }

            if (CurrentUser?.Profile?.UserType == UserType.Admin)
            {
                menuItems.Add(usersListMenuItem);
            }

            menuItems.Add(modelMenuItem);

            // switchMode
            if (App.AppMode == AppMode.PromoterMode ||
                CurrentUser?.Profile?.UserType == UserType.Retailer ||
                CurrentUser?.Profile?.UserType == UserType.Admin)
            {
                // Inserted at index 0 after all other entries are added, so switch mode sits above
                // the help entry.
                menuItems.Insert(0, _switchModeMenuItem);
            }

            // Settings is listed only for logged-in users.
            if (IsUserLogged)
            {
                // there is a problem , when user is not log in and switchmode
                // guest mode is not saved in app settings so switch mode is redisplayed .
                // App guest users don’t access settings.
                menuItems.Add(settingsMenuItem);
            }

            menuItems.Add(blogMenuItem);
            menuItems.Add(feedbackMenuItem);

            if (App.AppMode == AppMode.PromoterMode)
            {
                DrawerMenuItem termsMenuItem = new DrawerMenuItem
                {
                    Command = PromoterTerms,
                    DisplayName = nameof(QuaveroRes.PromoterTerms),
                    Icon = "Promote.png"
                };
                menuItems.Add(termsMenuItem);
            }

            menuItems.Add(aboutMenuItem);

            // Replacing the whole collection raises one change for MenuItems instead of one change
            // per item.
            MenuItems = new ObservableCollection<DrawerMenuItem>(menuItems);
        }

        /// <summary>
        /// Does nothing without a profile, so a previous name and avatar stay on screen.
        /// </summary>
        private void SetUserInfo()
        {
            if (CurrentUser?.Profile != null)
            {
                // force clear to refresh image cache
                UserAvatarUrl = null;
                UserAvatarUrl = new ProfileImageConverter().Convert(CurrentUser.Profile, null, null, null);
                UserName = CurrentUser.Profile.FullName;
            }
        }

        /// <summary>
        /// Toggles the mode first, then sets the main page for the new mode, then persists it.
        /// Because persisting comes last, a failure while setting the page leaves the stored mode
        /// unchanged. The catch calls the toggle again, which restores the previous mode.
        /// </summary>
        private void ChangeAppMode()
        {
            try
            {
                ChangeAppModeInfo();

                switch (App.AppMode)
                {
                    case AppMode.GuestMode:
                        Navigation.SetMainViewModel<GuestMainViewModel>();
                        break;
                    case AppMode.PromoterMode:
                        Navigation.SetMainViewModel<PromoterMainViewModel>();
                        break;
                }

                App.SetSetting(AppSettings.AppMode, App.AppMode);
            }
            catch (Exception)
            {
                // switch back change app mode info
                ChangeAppModeInfo();

                // show error
                Dialogs.AlertAsync(QuaveroRes.GeneralError);
            }
        }

        /// <summary>
        /// Flips between the two modes, so any mode other than GuestMode becomes GuestMode.
        /// _switchModeMenuItem must already exist, so PopulateMenu has to run before this.
        /// </summary>
        private void ChangeAppModeInfo()
        {
            // Calling this twice returns to the starting mode; the rollback in ChangeAppMode
            // depends on that.
            App.AppMode = App.AppMode == AppMode.GuestMode ? AppMode.PromoterMode : AppMode.GuestMode;
            // The label is the key text plus the new mode, for example "SwitchFromPromoterMode"
            // after switching to promoter.
            _switchModeMenuItem.DisplayName = "SwitchFrom" + App.AppMode;
            _switchModeMenuItem.Icon = App.AppMode == AppMode.PromoterMode ? "Dance.png" : "Promote.png";
        }

        public override void OnNavigationServiceNotification(object sender, ViewModelNotificationType notificationType, object args)
        {
            try
            {
                base.OnNavigationServiceNotification(sender, notificationType, args);

                // Only ReSync rebuilds user info and the menu; other notifications go to the base
                // only.
                if (notificationType == ViewModelNotificationType.ReSync)
                {
                    IsRefreshing = true;
                    SetUserInfo();
                    PopulateMenu();
                    IsRefreshing = false;
                }
            }
            catch (Exception ex)
            {
                ReportError(ex);
            }
        }


    }
}
