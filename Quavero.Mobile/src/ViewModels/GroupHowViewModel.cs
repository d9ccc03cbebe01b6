using System;
using System.Windows.Input;
using Quavero.DTO.Responses;
using Quavero.Enum;
using Quavero.Mobile.Repositories;
using Quavero.Mobile.Services;
using Quavero.Res;

namespace Quavero.Mobile.ViewModels
{
    /// <summary>
    /// Guest list or table: a guest list is asked about promoters' offers, a table about
    /// requests to join it.
    /// </summary>
    public class GroupHowViewModel : GroupWizardViewModel
    {
        public GroupHowViewModel(IRepository<Group> repository, IApp app, IDialogsService dialogsService, INavigationService navigationService,
            IInsightsService insightsService, IClubRequestRepository clubRequestRepository, IGroupInvitationRepository groupInvitationsRepository,
            IDeviceInfoService deviceInfoService, IOfferRepository offerRepository)
            : base(repository, app, dialogsService, navigationService, insightsService, clubRequestRepository, groupInvitationsRepository, deviceInfoService, offerRepository)
        {
        }

        /// <summary>
        /// Each choice sets BookingType on the shared Model before navigating, because the later
        /// steps read it from there.
        /// </summary>
        public ICommand SetGuestListBookingType => new RelayCommandAsync(async () =>
        {
            Model.BookingType = BookingType.GuestList;
            // A guest list goes on to the question about promoters' offers.
            await Navigation.NavigateToAsync<WantToReceiveOffersViewModel>(Model);
        }, this);

        public ICommand SetTableBookingType => new RelayCommandAsync(async () =>
        {
            Model.BookingType = BookingType.TableBooking;
            // A table goes on to the question about requests to join it.
            await Navigation.NavigateToAsync<WantToReceiveRequestsViewModel>(Model);
        }, this);

        public ICommand GuestListOrTableHelpCommand => new RelayCommandAsync(async () =>
        {
            // The help page gets its title and body as a pair of resource strings.
            await Navigation.NavigateToAsync<TextViewModel>(new Tuple<string, string>(QuaveroRes.GuestListorTable, QuaveroRes.GuestListorTableContent));
        }, this);
    }
}
