using System;
using Quavero.Mobile.Enums;
using Quavero.Mobile.Services;
using Quavero.Res;

namespace Quavero.Mobile.ViewModels
{
	/// <summary>
	/// Promoter main view that displays the options available to the Promoter on publish an event, see the promoter profile and the events that has been published.
	/// </summary>
	public class PromoterMainViewModel :
	TabbedViewModel<UnseenGroupsViewModel, SeenGroupsViewModel, MyEventsViewModel, ContactsListViewModel>
	{
		/// <summary>
		/// Tabs come from the type arguments: unseen groups, seen groups, the promoter's own
		/// events, and contacts. The drawer menu is supplied by DrawerMenuViewModel.
		/// </summary>
		private readonly ILoginService _loginService;
		/// <summary>
		/// Initializes a new instance of the <see cref="Quavero.Mobile.ViewModels.PromoterMainViewModel"/> class.
		/// </summary>
		/// <param name="app">The Quavero application.</param>
		/// <param name="dialogsService">An instance of the Dialog service.</param>
		/// <param name="navigationService">An instance of the Navigation service.</param>
		/// <param name="insightsService">An instance of the Insights service.</param>
		/// <param name="loginService">Login service.</param>
		public PromoterMainViewModel(IApp app, IDialogsService dialogsService, INavigationService navigationService, IInsightsService insightsService, ILoginService loginService)
			: base(app, dialogsService, navigationService, insightsService)
		{
			_loginService = loginService;
		}

		/// <summary>
		/// Gets the type for the drawer menu view model.
		/// </summary>
		/// <value>The type of the drawer menu view model.</value>
		public override Type DrawerMenuViewModelType => typeof(DrawerMenuViewModel);
	}
}
