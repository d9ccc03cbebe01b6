using System;
using System.Windows.Input;
using Quavero.Mobile.Enums;
using Quavero.Mobile.Services;
using Quavero.Res;

namespace Quavero.Mobile.ViewModels
{
    /// <summary>
    /// The promoter terms with the costs in the chosen city, shown modally. Accepting stores the
    /// acceptance in settings, which the switch to promoter mode asks for; declining removes it.
    /// The caller's action for either answer runs after the page has closed.
    /// </summary>
    public class PromoterTermsViewModel : HowToPromoteViewModel
    {
        private PromoterTermsArgs _args;

        public PromoterTermsViewModel(IApp app, IDialogsService dialogsService, INavigationService navigationService, IInsightsService insightsService, ICurrencyService currencyService)
            : base(app, dialogsService, navigationService, insightsService, currencyService)
        {
            Title = QuaveroRes.PromoterTerms;
        }

        public override void Init(object args)
        {
            _args = args as PromoterTermsArgs;
            base.Init(args);
        }

        public ICommand AcceptCommand => new RelayCommandAsync(async () =>
        {
            App.SetSetting(AppSettings.AcceptedPromoterTerms, true);
            await Navigation.PopModalAsync();
            _args?.AcceptAction?.Invoke();
        }, this);

        public ICommand CancelCommand => new RelayCommandAsync(async () =>
        {
            App.SetSetting(AppSettings.AcceptedPromoterTerms, false);
            await Navigation.PopModalAsync();
            _args?.CancelAction?.Invoke();
        }, this);

        public class PromoterTermsArgs
        {
            public Action AcceptAction { get; set; }

            public Action CancelAction { get; set; }
        }
    }
}
