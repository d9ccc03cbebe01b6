using System;
using System.Threading.Tasks;
using Quavero.DTO.Responses;
using Quavero.Enum;
using Quavero.Mobile.Services;
using Quavero.Mobile.ViewModels;
using Quavero.Res;

namespace Quavero.Mobile.DataProcessors
{
    /// <summary>
    /// Starts the group wizard on a new group of the signed-in user in the current city. The
    /// "new group" buttons start from the party date; a gallery's invite or join action already
    /// knows the date and the booking (a table to invite to, a guest list to join with), so the
    /// wizard starts by confirming the date.
    /// </summary>
    public class GroupCreator : IGroupCreator
    {
        private readonly IApp _app;
        private readonly INavigationService _navigationService;

        public GroupCreator(IApp app, INavigationService navigationService)
        {
            _app = app;
            _navigationService = navigationService;
        }

        public async Task CreateNewGroup()
        {
            if (!_app.IsUserLogged)
            {
                await _navigationService.NavigateToAsync<MainLoginViewModel>(new MainLoginViewModel.InitParam { LoginMessage = QuaveroRes.LoginToCreateGroup });
                return;
            }

            await _navigationService.NavigateToAsync<GroupWhenViewModel>(NewGroup(_app.CurrentUser.Id));
        }

        public async Task CreateNewGroupForInviteFlow(string adminId, DateTimeOffset partyDate)
        {
            await CreateNewGroup(adminId, partyDate, BookingType.TableBooking);
        }

        /// <summary>
        /// NoTableBooking is the guest list the gallery's join looks for.
        /// </summary>
        public async Task CreateNewGroupForJoinFlow(string adminId, DateTimeOffset partyDate)
        {
            await CreateNewGroup(adminId, partyDate, BookingType.NoTableBooking);
        }

        private async Task CreateNewGroup(string adminId, DateTimeOffset partyDate, BookingType bookingType)
        {
            var group = NewGroup(adminId);
            group.PartyDate = partyDate;
            group.BookingType = bookingType;
            await _navigationService.NavigateToAsync<GroupConfirmationDateViewModel>(group);
        }

        private Group NewGroup(string adminId)
        {
            return new Group
            {
                Id = Guid.NewGuid().ToString("N"),
                AdminId = adminId,
                Admin = _app.CurrentUser,
                City = _app.CurrentCity,
                CityId = _app.CurrentCity.Id
            };
        }
    }
}
