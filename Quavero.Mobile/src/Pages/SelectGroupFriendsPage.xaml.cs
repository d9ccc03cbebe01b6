using System;
using Quavero.Mobile.Views;
using Xamarin.Forms;

namespace Quavero.Mobile.Pages
{
    public partial class GroupFriendsAgePage : QuaveroPage
    {
        public GroupFriendsAgePage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Wired to ItemSelected in XAML; clearing it keeps tapped rows from staying highlighted.
        /// </summary>
        public void DeselectItem(object sender, EventArgs e)
        {
            ((ListView) sender).SelectedItem = null;
        }
    }
}
