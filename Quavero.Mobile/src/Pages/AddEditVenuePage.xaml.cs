using Xamarin.Forms.Xaml;

namespace Quavero.Mobile.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AddEditVenuePage
    {
        public AddEditVenuePage()
        {
            // The binding context must supply IsNew and Model; the name entry is editable only
            // when IsNew is true.
            InitializeComponent();
        }
    }
}
