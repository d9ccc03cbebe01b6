using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Quavero.Mobile.ViewModels
{
    /// <summary>
    /// INotifyPropertyChanged abstract covers all boilerplate property change logic
    /// </summary>
    public abstract class AbstractNpcObject : INotifyPropertyChanged
    {
        #region INotifyPropertyChanged

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Assigns and raises PropertyChanged only when Equals reports a difference, and returns
        /// whether it did. The name defaults to the calling property.
        /// </summary>
        protected virtual bool SetProperty<T>(ref T property, T value, [CallerMemberName] string propertyName = null)
        {
            if (!Equals(property, value))
            {
                property = value;
                OnPropertyChanged(propertyName);
                return true;
            }

            return false;
        }
        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            // With no subscribers nothing is raised.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion
    }
}
