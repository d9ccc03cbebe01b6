using Quavero.Enum;
using Quavero.Mobile.ViewModels;
using DLToolkit.Forms.Controls;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Quavero.Mobile.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AddEditEventPage : QuaveroPage
    {

        public AddEditEventPage()
        {
            // Builds the XAML-declared controls; CommandLabel stays null until this runs.
            InitializeComponent();
        }
    }
}
