using Quavero.Mobile.Services;
using Xamarin.Forms;
using System;

namespace Quavero.Mobile.ViewModels
{
    /// <summary>
    /// Tabs for a logged-in guest: the two guest tabs plus groups and contacts.
    /// </summary>
    public class GuestMainViewModel : TabbedViewModel<WhatsOnViewModel, MyGroupsViewModel, CityClubsViewModel, ContactsListViewModel>
    {
		private readonly ILoginService _loginService;

		public GuestMainViewModel(IApp app, IDialogsService dialogsService, INavigationService navigationService, IInsightsService insightsService, ILoginService loginService)
            : base(app, dialogsService, navigationService, insightsService)
        {
			_loginService = loginService;
		}

        public override void Init(object args)
        {
            base.Init(args);

            // A Type argument selects that tab. Any other argument keeps the default tab.
            var typeArg = args as Type;

            if (typeArg != null)
                SelectTab(typeArg);
        }

        public override Type DrawerMenuViewModelType { get { return typeof(DrawerMenuViewModel); } }
    }
}
