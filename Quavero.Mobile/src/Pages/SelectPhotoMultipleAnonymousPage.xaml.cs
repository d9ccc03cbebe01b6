using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Quavero.Mobile.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SelectPhotoMultipleAnonymousPage : QuaveroPage
    {
        public SelectPhotoMultipleAnonymousPage()
        {
            // Builds the XAML layout, whose bindings read from BindingContext.
            InitializeComponent();
        }
    }
}
