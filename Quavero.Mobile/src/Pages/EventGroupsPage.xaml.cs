using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Quavero.Mobile.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EventGroupsPage : QuaveroPage
    {
        public EventGroupsPage()
        {
            // The groups tab of the tabbed event details: the event's groups, read from the view
            // model's Event.
            InitializeComponent();
        }
    }
}
