using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Quavero.Mobile.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class GroupWarningPage : QuaveroPage
    {
        public GroupWarningPage()
        {
            // Builds the compiled XAML; the title and both button commands bind to BindingContext.
            InitializeComponent();
        }
    }
}
