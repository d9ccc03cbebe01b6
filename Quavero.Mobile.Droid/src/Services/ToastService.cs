/*
 * Shows a message as a Snackbar anchored to the first child of the main activity's content view,
 * with an optional tap action.
 */
using System;

using Android.Support.Design.Widget;
using Android.Views;
using Android.Widget;

using Quavero.Mobile.Services;
using Quavero.Res;

using Xamarin.Essentials;
using Xamarin.Forms;

using static Java.Util.Jar.Attributes;

namespace Quavero.Mobile.Droid.Services
{
    public class ToastService : IToastService
    {
        public void ShowToast(string message, string title = null, string icon = null, int duration = 5, Action onTap = null, Action onDismiss = null)
        {
            // workaround for Delay crash
            if (duration < 1)
            {
                duration = 1;
            }

            // find rootView
            var view = MainActivity.Instance.Window.DecorView.FindViewById(Android.Resource.Id.Content) as ViewGroup;
            // Without a content view, or with one that has no children, there is nothing to anchor
            // to, so the message is dropped without notice.
            if (view == null || view.ChildCount == 0)
            {
                return;
            }
            // The duration is given in seconds and passed on in milliseconds; for example, 5
            // becomes 5000.
            var snackBar = Snackbar.Make(view.GetChildAt(0), message, duration * 1000);
            // Allows the Snackbar text to wrap over up to 5 lines.
            snackBar.View.FindViewById<TextView>(Resource.Id.snackbar_text).SetMaxLines(5);
            if (onTap != null)
            {
                snackBar.SetAction(QuaveroRes.CheckIt, (Android.Views.View actionView) =>
                {
                    // Dismissal is posted to the view's queue, so onTap runs before the Snackbar
                    // closes.
                    actionView.Post(() =>
                    {
                        snackBar.Dismiss();
                    });
                    onTap();
                });
            }
            snackBar.Show();
        }
    }
}
