namespace Quavero.Mobile.ViewModels
{
    using System.Windows.Input;
    using Quavero.DTO.Responses;
    using Quavero.Mobile.DataProcessors;
    using Quavero.Mobile.Services;

    public class NoTableBookingViewModel : ViewModel
    {
        private Group _group;
        private readonly IGroupCreator _groupCreator;

        public NoTableBookingViewModel(IApp app,
                                       IDialogsService dialogsService,
                                       IGroupCreator groupCreator,
                                       INavigationService navigationService,
                                       IInsightsService insightsService) : base(app, dialogsService, navigationService, insightsService)
        {
            _groupCreator = groupCreator;
        }

        /// <summary>
        /// The property builds a new command on every read. _group must already be set by Init,
        /// because the command reads its PartyDate without a null check.
        /// </summary>
        public ICommand RequestTableQuoteCommand => new RelayCommandAsync(async () =>
                                                                          {
                                                                              await _groupCreator.CreateNewGroupForInviteFlow(App.CurrentUser.Id, _group.PartyDate);
                                                                          }, this, null);

        public override void Init(object args)
        {
            base.Init(args);
            // This is null when args is not a Group, and the quote command would then throw.
            _group = args as Group;
        }
    }
}
