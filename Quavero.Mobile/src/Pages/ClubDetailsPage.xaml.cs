using Quavero.Mobile.Helpers;
using Quavero.Mobile.Models;
using Quavero.Mobile.Views;
using FFImageLoading.Forms;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Maps;
using Xamarin.Forms.Xaml;

namespace Quavero.Mobile.Pages
{
    [XamlCompilation(XamlCompilationOptions.Skip)]
    public partial class ClubDetailsPage : QuaveroPage
    {
        public ClubDetailsPage()
        {
            // XAML compilation is skipped for this page, so markup is parsed here at runtime.
            InitializeComponent();
        }
    }
}
