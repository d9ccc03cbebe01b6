/*
 * Counts a group's invitations whose profile has the given gender. Deleted and declined
 * invitations, and those without a profile, are skipped.
 */
using System.Linq;
using Quavero.DTO.Responses;
using Enums = Quavero.Enum;

namespace Quavero.DTO.Extensions
{
    public static class GroupExtensions
    {
        public static int CountBoysOrGirls(this Group group, Enums.Gender gender)
        {
            // A null or empty invitation list gives 0.
            return group.Invitations == null || !group.Invitations.Any()
                ? 0
                : group.Invitations.Count(
                    x => !x.Deleted && x.ToProfile != null && x.ToProfile.Gender == gender && x.Status != Enums.GroupInvitationStatus.Declined);
        }
    }
}
