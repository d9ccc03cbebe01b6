using Quavero.DTO.Requests;
using Quavero.Enum;
using Quavero.Mobile.Enums;
using Quavero.Mobile.Services;
using Xamarin.Forms;
using System;

namespace Quavero.Mobile.ViewModels
{
    public class NonLoggedGuestMainViewModel : TabbedViewModel<WhatsOnViewModel, CityClubsViewModel>
    {
		private readonly ILoginService _loginService;

		public NonLoggedGuestMainViewModel(IApp app, IDialogsService dialogsService, INavigationService navigationService, IInsightsService insightsService, ILoginService loginService)
            : base(app, dialogsService, navigationService, insightsService)
        {
			_loginService = loginService;
		}

        public override void Init(object args)
        {
            base.Init(args);

            // Passing a Type selects the tab of that view model. Null or any other argument keeps
            // the default tab.
            var typeArg = args as Type;

            if (typeArg != null)
                SelectTab(typeArg);
        }

		public override async void OnAppearing()
		{
			try
			{
				base.OnAppearing();

				// during the login process the member wont be set straight away, this will wait until the currentmember is properly set and then proceed.
				await _loginService.LoadAdditionalData().RetryOnException(10, 1);
			}
			catch (Exception ex)
			{
				ReportError(ex, show:true);
			}
		}
		
        public override Type DrawerMenuViewModelType { get { return typeof(DrawerMenuViewModel); } }
    }
}
