using Xamarin.Forms;

namespace Quavero.Mobile.Views
{

    public class HtmlLabel : Label
    {
        private int _maxLines;
        public int MaxLines
        {
            get { return _maxLines; }
            set
            {
                // Change notification is raised only when the value differs; MaxLines starts at 0.
                if (_maxLines == value)
                {
                    return;
                }
                _maxLines = value;
                OnPropertyChanged("MaxLines");
            }
        }

    }
}
