using System;

namespace Quavero.Mobile.Services
{
    public interface IToastService
    {
        void ShowToast(string message, string title = null, string icon = null, int duration = 5, Action tapAction = null, Action onDismiss = null);
    }
}
