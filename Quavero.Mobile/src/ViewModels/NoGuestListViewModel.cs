using System.Windows.Input;
using Quavero.DTO.Responses;
using Quavero.DTO.Extensions;
using Quavero.Mobile.DataProcessors;
using Quavero.Mobile.Helpers;
using Quavero.Mobile.Models;
using Quavero.Mobile.Services;

namespace Quavero.Mobile.ViewModels
{
    /// <summary>
    /// Init expects a Group. Its party date is used for the new group.
    /// </summary>
    public class NoGuestListViewModel : ViewModel
    {
        private Group _group;
        private IGroupCreator _groupCreator;

        public NoGuestListViewModel(
          IApp app,
          IGroupCreator groupCreator,
          IDialogsService dialogsService,
          INavigationService navigationService,
          IInsightsService insightsService) : base(app, dialogsService, navigationService, insightsService)
        {
            _groupCreator = groupCreator;
        }

        public ICommand RequestGuestListCommand
        {
            get
            {
                return new RelayCommandAsync(async () =>
                {
                    // Creates a new group for the current user on the same party date. A non-Group
                    // argument leaves _group null.
                    await _groupCreator.CreateNewGroupForJoinFlow(this.App.CurrentUser.Id, _group.PartyDate);
                });
            }
        }

        public override void Init(object args)
        {
            base.Init(args);
            _group = args as Group;
        }
    }
}
