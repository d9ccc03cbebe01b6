using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Quavero.Mobile.Views
{
    public partial class SelectableContactItemTemplate : ContentView
    {
        public SelectableContactItemTemplate()
        {
            // Builds the XAML row, whose bindings expect a context exposing Selected and Item.
            InitializeComponent();
        }
    }
}
