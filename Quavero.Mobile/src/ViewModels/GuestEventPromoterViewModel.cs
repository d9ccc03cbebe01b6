using Quavero.Mobile.Services;

namespace Quavero.Mobile.ViewModels
{
    /// <summary>
    /// Has no state or commands of its own; it only hands the services to the base.
    /// </summary>
    public class GuestEventPromoterViewModel : ViewModel
    {
        public GuestEventPromoterViewModel(IApp app, IDialogsService dialogsService, INavigationService navigationService, IInsightsService insightsService)
            : base(app, dialogsService, navigationService, insightsService)
        {
        }
    }
}
