using Quavero.Enum;
using Quavero.Mobile.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Quavero.Mobile.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class GroupHowPage : QuaveroPage
    {
        public GroupHowPage()
        {
            // Loads the XAML; its button commands bind through BindingContext, which is not set
            // here.
            InitializeComponent();
        }
    }
}
