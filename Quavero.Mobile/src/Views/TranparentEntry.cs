using Xamarin.Forms;

namespace Quavero.Mobile.Views
{
    /// <summary>
    /// Plain CLR property rather than a bindable one; change events fire only when the value
    /// differs.
    /// </summary>
    public class TranparentEntry: Entry
    {
        public TranparentEntry() { }

        private bool isTranparentEntry = true;

        public bool IsTranparentEntry
        {
            get => isTranparentEntry;
            set
            {
                if (isTranparentEntry == value)
                {
                    return;
                }
                OnPropertyChanging(nameof(IsTranparentEntry));
                isTranparentEntry = value;
                OnPropertyChanged(nameof(IsTranparentEntry));
            }
        }

    }
}
