namespace Quavero.Mobile.Models
{
    /// <summary>
    /// A settings entry with an on/off switch; its Command receives the new state.
    /// </summary>
    public class SwitchDrawerMenuItem : DrawerMenuItem
    {
        private bool _isChecked;

        public bool IsChecked
        {
            get { return _isChecked; }
            set { _isChecked = value; OnPropertyChanged(); }
        }
    }
}
