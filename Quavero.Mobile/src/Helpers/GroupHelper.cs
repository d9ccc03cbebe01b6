using Quavero.DTO.Responses;
using System;
using System.Collections.Generic;
using Quavero.Enum;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Quavero.Mobile.Repositories;

namespace Quavero.Mobile.Helpers
{
    public static class GroupHelper
    {
        /// <summary>
        /// Drops invitations that have no profile. Returns guests, then hosts, then reps, each
        /// block ordered by full name. Profiles of any other type are left out. Null or empty input
        /// gives an empty collection.
        /// </summary>
        public static ObservableCollection<GroupInvitation> SortInvitations(IEnumerable<GroupInvitation> invitations)
        {
			if (invitations == null || !invitations.Any())
				return new ObservableCollection<GroupInvitation>();

			invitations = invitations.Where(i => i.ToProfile != null);

			invitations = invitations.OrderBy(i => i.ToProfile.FullName);

			var guests = invitations.Where(i => i.ToProfile.ProfileType == UserProfileType.Guest);
			var hosts = invitations.Where(i => i.ToProfile.ProfileType == UserProfileType.Host);
			var reps = invitations.Where(i => i.ToProfile.ProfileType == UserProfileType.Rep);

            var sortedInvitations = new ObservableCollection<GroupInvitation>(guests.Concat(hosts).Concat(reps));

            return sortedInvitations;
        }


        public async static Task<bool> CheckGroupsForAcceptedCutoff(Group group, ICityRepository cityRepository)
        {
            // Loads the city when it is missing so that it is set before IsAvailable is read.
            if (group.City == null)
                group.City = await cityRepository.Get(group.CityId);

            return group.IsAvailable;
        }
    }
}
