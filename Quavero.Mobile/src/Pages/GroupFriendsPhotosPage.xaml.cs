namespace Quavero.Mobile.Pages
{
    public partial class GroupFriendsPhotosPage : QuaveroPage
    {
        public GroupFriendsPhotosPage()
        {
            // Loads the XAML; its bindings resolve only once BindingContext is assigned.
            InitializeComponent();
        }
    }
}
