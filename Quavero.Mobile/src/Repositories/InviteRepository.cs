using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Quavero.DTO.Responses;
using Quavero.Mobile.Services;
using System.Linq.Expressions;

namespace Quavero.Mobile.Repositories
{
    public class InviteRepository : BaseRepository<Invite>, IInviteRepository
    {
        public InviteRepository(IQuaveroMobileServiceClient mobileClient, IInsightsService insightsService, IDialogsService dialogsService) : base(mobileClient, insightsService, dialogsService)
        {
        }

        public async Task<IEnumerable<Invite>> GetInvites(string phoneNumber,string email,string invitedById,bool pullBefore=false)
        {
            // The inviter must always match; then either a phone or an email match is enough. The
            // null checks stop a null argument from matching invites that lack that field.
            Expression<Func<Invite, bool>> predicate = x => x.InvitedById == invitedById &&( x.PhoneNumber != null && x.PhoneNumber == phoneNumber || x.Email!=null && x.Email==email);
            return await GetAll(predicate,pullBefore);
        }
    }
}
