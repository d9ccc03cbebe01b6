using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Quavero.Mobile.ViewModels;

namespace Quavero.Mobile.Pages
{
    /// <summary>
    /// Xamarin forms page class
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SelectAgeAnonymousPage : QuaveroPage
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public SelectAgeAnonymousPage()
        {
            // Builds the XAML tree and wires ItemSelected to DeselectItem, so a tapped row's
            // selection is cleared right away.
            InitializeComponent();
        }

        /// <summary>
        /// Deselects Item in ListView
        /// </summary>
        public void DeselectItem(object sender, System.EventArgs e)
        {
            ((ListView)sender).SelectedItem = null;
        }
    }
}
