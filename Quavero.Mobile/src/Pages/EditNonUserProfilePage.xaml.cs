using Xamarin.Forms;

namespace Quavero.Mobile.Pages
{
    public partial class EditNonUserProfilePage : QuaveroPage
    {
        /// <summary>
        /// Bindings stay empty until a BindingContext is assigned.
        /// </summary>
        public EditNonUserProfilePage()
        {
            // Named XAML elements stay null until this runs.
            InitializeComponent();
        }
    }
}
