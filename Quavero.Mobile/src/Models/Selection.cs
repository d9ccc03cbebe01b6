using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows.Input;

namespace Quavero.Mobile.Models
{
    /// <summary>
    /// An item of a selection list with its tick; raises PropertyChanged so the tick follows.
    /// </summary>
    public class Selection<T> : ISelection, INotifyPropertyChanged
    {
        private T _item;
        private bool _selected;

        public event PropertyChangedEventHandler PropertyChanged;

        public T Item
        {
            get { return _item; }
            set { _item = value; OnPropertyChanged(); }
        }

        public bool Selected
        {
            get { return _selected; }
            set
            {
                if (_selected == value)
                    return;
                _selected = value;
                OnPropertyChanged();
            }
        }

        public ICommand DeleteCommand { get; set; }

        public ICommand SelectionChangedCommand { get; set; }

        protected void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
