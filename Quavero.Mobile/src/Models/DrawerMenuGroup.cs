using System.Collections.ObjectModel;

namespace Quavero.Mobile.Models
{
    /// <summary>
    /// A titled section of the settings menu.
    /// </summary>
    public class DrawerMenuGroup : ObservableCollection<DrawerMenuItem>
    {
        public DrawerMenuGroup(string title)
        {
            Title = title;
        }

        public string Title { get; }
    }
}
