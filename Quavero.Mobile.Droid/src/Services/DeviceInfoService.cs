/*
 * Reads the installed package's name and version from the Android package manager, and opens store
 * pages, external links and this app's system settings screen. Each member reads
 * Xamarin.Forms.Forms.Context when it is called, so nothing is cached.
 */
using System;

using Android.Content;
using Android.Content.PM;
using Android.Net;
using Android.Provider;

using Quavero.Mobile.Services;

namespace Quavero.Mobile.Droid.Services
{
    public class DeviceInfoService : IDeviceInfoService
    {
        public string VersionCode
        {
            get
            {
                // Looks up the package info for this same package on every read, with flags 0, and
                // turns the integer version code into text.
                return Xamarin.Forms.Forms.Context.PackageManager.GetPackageInfo(PackageName, 0).VersionCode.ToString();
            }
        }

        public string VersionName
        {
            get
            {
                return Xamarin.Forms.Forms.Context.PackageManager.GetPackageInfo(PackageName, 0).VersionName;
            }
        }

        public string PackageName
        {
            get
            {
                return Xamarin.Forms.Forms.Context.PackageName;
            }
        }

        public string FullVersionDescription
        {
            get
            {
                // Joins the name and the code with a dot. For example, VersionName "2.3" and
                // VersionCode 45 give "2.3.45".
                return $"{VersionName}.{VersionCode}";
            }
        }

        public void OpenLink(string link)
        {
            if (string.IsNullOrEmpty(link))
            {
                return;
            }
            // "OpenStore" is a marker value, not an address. It is replaced by this app's package
            // name to build a store details link.
            if (link == "OpenStore")
            {
                link = PackageName;
                Intent intent = new Intent(Intent.ActionView, Android.Net.Uri.Parse($"market://details?id={link}"));
                intent.AddFlags(
                    ActivityFlags.NoHistory |
                        ActivityFlags.NewDocument |
                        ActivityFlags.MultipleTask
               );
                // If no installed app handles the market: scheme, StartActivity throws. The catch
                // then opens the same details page over https.
                try
                {
                    Xamarin.Forms.Forms.Context.StartActivity(intent);
                }
                catch
                {
                    Xamarin.Forms.Forms.Context.StartActivity(new Intent(Intent.ActionView, Android.Net.Uri.Parse($"https://play.google.com/store/apps/details?id={link}")));
                }
            }
            else
            {
                // Any other text must be an absolute URI. System.Uri throws on a relative or
                // malformed string, and that exception reaches the caller.
                Xamarin.Forms.Device.OpenUri(new System.Uri(link));
            }
        }

        public void OpenSettingsPage()
        {
            var intent = new Intent(Settings.ActionApplicationDetailsSettings);
            var uri = Android.Net.Uri.FromParts("package", PackageName, null);
            intent.SetData(uri);
            Xamarin.Forms.Forms.Context.StartActivity(intent);
        }
    }
}
