using Quavero.DTO.Responses;
using Quavero.Mobile.Views;
using Quavero.Res;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Quavero.Mobile.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class InviteToTableGroupPage : QuaveroPage
    {
        public InviteToTableGroupPage()
        {
            // Builds the compiled XAML view tree; code touching child views must follow it.
            InitializeComponent();
        }
    }
}
