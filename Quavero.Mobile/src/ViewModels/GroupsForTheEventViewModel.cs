using Quavero.DTO.Responses;
using Quavero.Mobile.Services;

namespace Quavero.Mobile.ViewModels
{
    /// <summary>
    /// The groups of an event, opened from its details with the event; the page shows its title.
    /// </summary>
    public class GroupsForTheEventViewModel : ViewModel
    {
        public GroupsForTheEventViewModel(IApp app, IDialogsService dialogsService, INavigationService navigationService, IInsightsService insightsService)
            : base(app, dialogsService, navigationService, insightsService)
        {
        }

        public override void Init(object args)
        {
            base.Init(args);
            Title = (args as Event)?.Name;
        }
    }
}
