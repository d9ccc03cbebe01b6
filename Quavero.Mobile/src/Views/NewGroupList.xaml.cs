using Xamarin.Forms;

namespace Quavero.Mobile.Views {
    public partial class NewGroupList : Grid {
        public NewGroupList() {
            // Loads the XAML layout; list, empty hint and city button work through bindings.
            InitializeComponent();
        }
    }
}
