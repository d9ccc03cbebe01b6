using System.Windows.Input;
using Quavero.Mobile.Services;

namespace Quavero.Mobile.ViewModels
{
    /// <summary>
    /// Shown when it is too late to book tonight; its one button goes back home.
    /// </summary>
    public class LateBookingViewModel : ViewModel
    {
        public LateBookingViewModel(IApp app, IDialogsService dialogsService, INavigationService navigationService, IInsightsService insightsService)
            : base(app, dialogsService, navigationService, insightsService)
        {
        }

        public ICommand GoToBed => new RelayCommandAsync(async () =>
        {
            await Navigation.PopToRootAsync();
        }, this);
    }
}
