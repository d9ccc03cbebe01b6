using Xamarin.Forms;

namespace Quavero.Mobile.Views
{
    /// <summary>
    /// WebView that publishes the address it is going to as CurrentUrl, so a view model can watch
    /// the pages a login or payment flow passes through.
    /// </summary>
    public class CustomWebView : WebView
    {
        public static readonly BindableProperty CurrentUrlProperty =
            BindableProperty.Create(nameof(CurrentUrl), typeof(string), typeof(CustomWebView), null, BindingMode.OneWayToSource);

        public CustomWebView()
        {
            Navigating += (sender, e) => CurrentUrl = e.Url;
            Navigated += (sender, e) => CurrentUrl = e.Url;
        }

        public string CurrentUrl
        {
            get { return (string)GetValue(CurrentUrlProperty); }
            set { SetValue(CurrentUrlProperty, value); }
        }
    }
}
