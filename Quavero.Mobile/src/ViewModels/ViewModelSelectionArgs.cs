using System;

namespace Quavero.Mobile.ViewModels
{
    public class ViewModelSelectionArgs : EventArgs
    {
        public Type SelectedViewModelType { get; set; }
    }
}
