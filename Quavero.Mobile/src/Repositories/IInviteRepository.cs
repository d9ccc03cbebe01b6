using System.Collections.Generic;
using System.Threading.Tasks;
using Quavero.DTO.Responses;

namespace Quavero.Mobile.Repositories
{
    public interface IInviteRepository : IRepository<Invite>
    {
        /// <summary>
        /// Takes both a phone number and an email; invitedById narrows to who sent the invite.
        /// </summary>
        Task<IEnumerable<Invite>> GetInvites(
            string phoneNumber, string email, string invitedById, bool pullBefore = false);
    }
}
