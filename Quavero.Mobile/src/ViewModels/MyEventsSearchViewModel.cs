using Quavero.Mobile.Models;
using Quavero.DTO.Responses;
using Quavero.Enum;
using Quavero.Mobile.Repositories;
using Quavero.Mobile.Services;
using Quavero.Mobile.ViewModels.Base;
using Quavero.Mobile.Converters;
using Quavero.DTO.Helpers;
using Quavero.Res;
using Xamarin.Forms;

namespace Quavero.Mobile.ViewModels
{
    /// <summary>
    /// Event picker that keeps the Group it was opened for.
    /// </summary>
    public class MyEventsSearchViewModel : EventSearchViewModel
    {
        private Group _group;

        public MyEventsSearchViewModel(IEventRepository eventRepository, IApp app, IDialogsService dialogsService,
            INavigationService navigationService, IInsightsService insightsService) : base(eventRepository, app, dialogsService, navigationService, insightsService)
        {
        }

        public override void Init(object args)
        {
            // _group is read from AdditionalParam before base initialisation. Any other args type,
            // or a non-Group parameter, leaves it null.
            var options = args as SingleSelectionOptions<Event>;
            _group = options?.AdditionalParam as Group;
            base.Init(args);
        }
    }
}
