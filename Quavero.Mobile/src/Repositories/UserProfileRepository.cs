using Quavero.DTO.Responses;
using Quavero.Mobile.Services;
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Linq.Expressions;

namespace Quavero.Mobile.Repositories
{
    public class UserProfileRepository : BaseRepository<UserProfile>, IUserProfileRepository
    {
        public UserProfileRepository(IQuaveroMobileServiceClient mobileClient, IInsightsService insightsService, IDialogsService dialogsService) 
            : base(mobileClient, insightsService, dialogsService){}

        public async Task<UserProfile> GetUserProfileByPhoneNumber(string phoneNumber, bool pullRemoteData)
        {

            // Deleted profiles are ignored. If several share the number, the first is returned;
            // returns null when none match.
            Expression<Func<UserProfile, bool>> predicate = x => x.PhoneNumber == phoneNumber && !x.Deleted;
            return (await GetAll(predicate, pullRemoteData, true)).FirstOrDefault();
        }
    }
}
