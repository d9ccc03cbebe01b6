using Quavero.Enum;
using Quavero.Mobile.Services;
using Quavero.Res;

namespace Quavero.Mobile.ViewModels
{
    /// <summary>
    /// The model programme: what it is for a model, and how to join it for anyone else.
    /// </summary>
    public class ModelViewModel : ViewModel
    {
        public ModelViewModel(IApp app, IDialogsService dialogsService, INavigationService navigationService, IInsightsService insightsService)
            : base(app, dialogsService, navigationService, insightsService)
        {
        }

        private bool IsModel => CurrentUser?.Profile?.UserType == UserType.Model;

        public string Description => IsModel ? QuaveroRes.ModelDescription : QuaveroRes.NotModelDescription;

        public override void Init(object args)
        {
            base.Init(args);
            Title = IsModel ? QuaveroRes.ModelMenuItem : QuaveroRes.NotModelMenuItem;
        }
    }
}
