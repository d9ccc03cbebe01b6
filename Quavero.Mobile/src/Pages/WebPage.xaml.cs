using Xamarin.Forms.Xaml;

namespace Quavero.Mobile.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class WebPage
    {
        public WebPage()
        {
            // The binding context must expose Url, which the web view loads as its source.
            InitializeComponent();
        }
    }
}
