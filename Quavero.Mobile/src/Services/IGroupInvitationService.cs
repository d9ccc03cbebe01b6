using System.Collections.Generic;
using System.Threading.Tasks;
using Quavero.DTO.Responses;
using Quavero.Mobile.Models;

namespace Quavero.Mobile.Services
{
    /// <summary>
    /// InviteGuests and the Add methods each return a MultipleSelectionResult of invitations. Call
    /// SetOriginalInvitations first so each screen starts from the guests already added. Check
    /// IsInviteFriendsMenuDisplayed before opening the menu from a push.
    /// </summary>
    public interface IGroupInvitationService
    {
        /// <summary>
        /// Carefull, multiple 'inviting selection switcher' should'nt be active since they're using static fields
        /// </summary>
        /// <param name="group"></param>
        /// <param name="uploadAnonymousPictures">default: true; ex: false, when from bump event invites</param>
        /// <returns></returns>
        Task<MultipleSelectionResult<GroupInvitation>> InviteGuests(Group group, bool uploadAnonymousPictures = true);

        /// <summary>
        /// Used to ensure 'invite friends' menu isn't displayed twice when at the same time you're receiving the push
        /// for invited friend and you're on InviteMoreGuestView - Android bug when receiving push while on a view!
        /// </summary>
        bool IsInviteFriendsMenuDisplayed { get; set; }

        /// <summary>
        /// Assumes parent group menu wizard has been performed already
        /// </summary>
        /// <param name="group"></param>
        /// <returns></returns>
        Task<MultipleSelectionResult<GroupInvitation>> AddAppContacts(Group group);

        /// <summary>
        /// Assumes parent group menu wizard has been performed already
        /// </summary>
        /// <param name="group"></param>
        /// <returns></returns>
        Task<MultipleSelectionResult<GroupInvitation>> AddPhoneContacts(Group group, bool uploadPhoneContactsPictures);

        /// <summary>
        /// Assumes parent group menu wizard has been performed already
        /// </summary>
        /// <param name="group"></param>
        /// <returns></returns>
        Task<MultipleSelectionResult<GroupInvitation>> AddAnonymousContacts(Group group);

        /// <summary>
        /// Populate a temp list for when keeping the list of already added friends through each partiept selection screen
        /// </summary>
        /// <param name="invitations"></param>
        void SetOriginalInvitations(IList<GroupInvitation> invitations);
    }
}
