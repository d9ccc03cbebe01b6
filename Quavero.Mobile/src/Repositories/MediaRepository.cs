using System;
using System.Linq;
using System.Threading.Tasks;
using Quavero.DTO.Responses;
using Quavero.Mobile.Services;
using MediaType = Quavero.Enum.MediaType;
using System.Linq.Expressions;

namespace Quavero.Mobile.Repositories
{
    public class MediaRepository : BaseRepository<Media>, IMediaRepository
    {
        public MediaRepository(IQuaveroMobileServiceClient mobileClient, IInsightsService insightsService, IDialogsService dialogsService) : base(mobileClient, insightsService, dialogsService)
        {
        }

        public async Task<Media> GetProfileMediaByUrl(string mediaUrl, string userProfileId, bool pullRemoteData)
        {
            // Soft-deleted media is skipped. If several live rows share this URL and profile, only
            // the first is returned; returns null when none match.
            Expression<Func<Media, bool>> predicate = x => x.UserProfileId == userProfileId && x.Url == mediaUrl && !x.Deleted;
            return (await GetAll(predicate, pullRemoteData,true)).FirstOrDefault();
        }
    }
}
