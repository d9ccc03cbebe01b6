using Xamarin.Forms;
namespace Quavero.Mobile.Pages
{
    public partial class GroupsForTheEventPage : QuaveroPage
    {
        public GroupsForTheEventPage()
        {
            // Applies the XAML, which binds the page Title to the BindingContext's Title.
            InitializeComponent();
        }
    }
}
