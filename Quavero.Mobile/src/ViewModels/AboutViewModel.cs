using System.Windows.Input;
using Quavero.Mobile.Services;
using Xamarin.Forms;
using Xamarin.Essentials;
using QuaveroRes = Quavero.Res.QuaveroRes;

namespace Quavero.Mobile.ViewModels
{
    public class AboutViewModel : ViewModel
    {
        private readonly IDeviceInfoService _deviceInfo;

        public AboutViewModel(IApp app, 
            IDialogsService dialogsService, 
            INavigationService navigationService, 
            IInsightsService insightsService,
            IDeviceInfoService deviceInfoService
            ) : base(app, dialogsService, navigationService,insightsService)
        {
            _deviceInfo = deviceInfoService;
        }


        public string VersionInfo
        {
            get
            {
                // The resource string gets four values by position: version name, version code,
                // package name, then the literal "PROD". Its placeholders must follow this order.
                return string.Format(QuaveroRes.VersionInfo,_deviceInfo.VersionName,_deviceInfo.VersionCode,_deviceInfo.PackageName,"PROD");
            }
        }

        public string LandingPageUrl
        {
            get
            {
                return "https://www.venueapp.example/";
            }
        }

        public bool IsAppAdmin
        {
            get
            {
                // The && stops here when no user is logged in, so CurrentUser is read only when
                // IsUserLogged is true.
                return IsUserLogged && CurrentUser.Profile.IsAppAdmin;
            }
        }

        public ICommand GoToTerms
        {
            get
            {
                return new Command(async () =>
                {
                    // The base already ends in a slash, so appending "TermsAndConditions" needs no
                    // separator.
                    string path = string.Format("{0}{1}", "https://www.venueapp.example/", "TermsAndConditions");
                    await Navigation.NavigateToAsync<WebViewModel>(path);
                });
            }
        }

        public ICommand CopyVersion
        {
            get
            {
                return new Command(async () =>
                {
                    // The alert waits for the copy to finish, so it never shows if SetTextAsync
                    // throws.
                    await Clipboard.SetTextAsync(VersionInfo);
                    await Dialogs.AlertAsync(QuaveroRes.VersionCopied);
                });
            }
        }

        public ICommand OpenUrl
        {
            get
            {
                return new Command<object>(async(platform) =>
                {
                    string platformName = platform as string;
                    if (platform != null)
                    {
                        // A non-string parameter gives a null name, which matches no case. Names
                        // outside these five also open nothing.
                        switch (platformName)
                        {
                            case "Instagram":
                                Device.OpenUri(new System.Uri("https://www.instagram.com/ExampleVenueApp"));
                                break;
                            case "Facebook":
                                Device.OpenUri(new System.Uri("https://www.facebook.com/ExampleVenueApp"));
                                break;
                            case "Twitter":
                                Device.OpenUri(new System.Uri("https://www.twitter.com/ExampleVenueApp"));
                                break;
                            case "YouTube":
                                Device.OpenUri(new System.Uri("https://www.youtube.com/channel/EXAMPLE_CHANNEL_ID"));
                                break;
                            case "Website":
                                // Reuses LandingPageUrl so the Website link always matches that
                                // property.
                                Device.OpenUri(new System.Uri(LandingPageUrl));
                                break;
                        }
                    }

                    

                });
            }
        }

    }
}
