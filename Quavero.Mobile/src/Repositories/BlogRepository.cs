using Quavero.DTO.Responses;
using Quavero.Mobile.Services;

namespace Quavero.Mobile.Repositories
{
    /// <summary>
    /// Inherits all caching and sync behaviour. Direct cache upserts go to the table named after
    /// the Blog type.
    /// </summary>
    public class BlogRepository : BaseRepository<Blog>, IBlogRepository
    {
        public BlogRepository(IQuaveroMobileServiceClient mobileClient,
            IInsightsService insightsService,
            IDialogsService dialogsService):
            base(mobileClient, insightsService, dialogsService)
        {
        }
    }
}
