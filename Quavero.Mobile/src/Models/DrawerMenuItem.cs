using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows.Input;

namespace Quavero.Mobile.Models
{
    /// <summary>
    /// An entry of the drawer or settings menu; tapping an enabled entry runs its Command.
    /// </summary>
    public class DrawerMenuItem : INotifyPropertyChanged
    {
        private string _displayName;
        private string _icon;
        private bool _isEnabled = true;

        public event PropertyChangedEventHandler PropertyChanged;

        public ICommand Command { get; set; }

        public string DisplayName
        {
            get { return _displayName; }
            set { _displayName = value; OnPropertyChanged(); }
        }

        public string Icon
        {
            get { return _icon; }
            set { _icon = value; OnPropertyChanged(); }
        }

        public bool IsEnabled
        {
            get { return _isEnabled; }
            set { _isEnabled = value; OnPropertyChanged(); }
        }

        protected void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
