using Xamarin.Forms;
namespace Quavero.Mobile.Pages
{
    public partial class GroupSearchPage : QuaveroPage
    {
        public GroupSearchPage()
        {
            // Needs a BindingContext exposing SearchTerm, Groups and SelectedGroup, since the XAML
            // binds to these.
            InitializeComponent();
        }
    }
}
