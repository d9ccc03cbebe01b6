namespace Quavero.Mobile.ViewModels
{
    using System;
    using System.Linq;
    using System.Linq.Expressions;
    using System.Threading.Tasks;
    using System.Windows.Input;

    using Quavero.DTO.Responses;
    using Quavero.Mobile.Extensions;
    using Quavero.Mobile.Models;
    using Quavero.Mobile.Repositories;
    using Quavero.Mobile.Services;

    using Microsoft.WindowsAzure.MobileServices;

    /// <summary>
    /// Lists the offers made for one group. The group is passed in through Init.
    /// </summary>
    public class PromoterListOfferViewModel : ListViewModel<Offer>
    {
        private Group _group;

        public PromoterListOfferViewModel(IOfferRepository offerRepository,
                                          IApp app,
                                          IDialogsService dialogsService,
                                          INavigationService navigationService,
                                          IInsightsService insightsService)
            : base(offerRepository, app, dialogsService, navigationService, insightsService)
        {
        }

        public override void Init(object args)
        {
            base.Init(args);
            // This is null when args is not a Group. Query then returns null, and EditGroup would
            // throw on _group.Id.
            _group = args as Group;
        }

        public override IMobileServiceTableQuery<Offer> Query
        {
            get
            {
                if (_group == null)
                {
                    return null;
                }

                // Only offers belonging to this group are listed.
                return base.Query.Where(x => x.GroupId == _group.Id);
            }
        }

        protected override async Task ItemTappedAsync(Offer item)
        {
            await Navigation.NavigateToAddEditModel<PromoterMakeOfferViewModel, Offer>(item);
        }

        /// <summary>
        /// Builds a new offer for the current promoter, prefilled from the group's table-booking
        /// flag and its calculated minimum spend, then opens the offer editor.
        /// </summary>
        public ICommand EditGroup
            => new RelayCommandAsync(async () =>
                                     {
                                         var offer =
                                             new Offer
                                             {
                                                 GroupId = _group.Id,
                                                 IsTableBooking = _group.IsTableBooking,
                                                 PromoterId = CurrentUser.Id,
                                                 MinSpend = _group.CalculateMinimumSpend()
                                             };

                                         var result = await Navigation.NavigateToAddEditModel<PromoterMakeOfferViewModel, Offer>(offer);

                                         // Only a saved offer is added, and it goes straight into
                                         // the local list without a reload. A cancelled edit
                                         // leaves the list unchanged.
                                         if (result.Status == Enums.AddEditResultStatus.Saved)
                                         {
                                             Items.Add(result.Model);
                                         }
                                     }, this, null);
    }
}
