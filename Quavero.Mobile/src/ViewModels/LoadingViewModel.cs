using Quavero.Mobile.Services;
using Quavero.Mobile.ViewModels.Base;

namespace Quavero.Mobile.ViewModels
{
    /// <summary>
    /// Carries no state or commands; it only passes shared services to the base.
    /// </summary>
    public class LoadingViewModel : ViewModel
    {
        public LoadingViewModel(
                        IApp app,
                        IDialogsService dialogsService,
                        INavigationService navigationService,
                        IInsightsService insightsService) : base(app, dialogsService, navigationService, insightsService)
        {
        }
    }
}
