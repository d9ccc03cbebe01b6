using System;
using System.Threading.Tasks;
using Quavero.DTO.Responses;
using Quavero.Enum;
using Quavero.Res;

namespace Quavero.Mobile.ViewModels
{
    public partial class ClubListingDetailsViewModel
    {
        /// <summary>
        /// Starts a group for this night, by its booking type name ("GuestList", or "TableBooking"
        /// with the picked table). The night's club request is saved with the new group, then the
        /// group wizard carries on from who is coming. A guest who is not signed in logs in first.
        /// </summary>
        private async Task CreateGroup(string bookingType, TablePrice tablePrice = null)
        {
            if (!IsUserLogged)
            {
                await Navigation.NavigateToAsync<MainLoginViewModel>(new MainLoginViewModel.InitParam { LoginMessage = QuaveroRes.LoginToCreateGroup });
                return;
            }

            var group = new Group
            {
                Id = Guid.NewGuid().ToString("N"),
                Admin = CurrentUser,
                AdminId = CurrentUser.Id,
                City = await _cityRepository.Get(Model.CityId),
                CityId = Model.CityId,
                PartyDate = Model.Date,
                BookingType = (BookingType)System.Enum.Parse(typeof(BookingType), bookingType),
                IsTableBooking = tablePrice != null
            };

            if (tablePrice != null)
            {
                group.TablePriceType = tablePrice.Type;
                group.MinSpend = tablePrice.Price;
            }

            group.RequestedListings.Add(new ClubRequest
            {
                GroupId = group.Id,
                ClubListingId = Model.Id,
                ClubListing = Model
            });

            await SaveSelectedClubs(group);

            await Navigation.NavigateToAsync<GroupWhoViewModel>(group);
        }
    }
}
