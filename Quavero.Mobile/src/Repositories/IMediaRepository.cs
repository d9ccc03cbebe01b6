using System.Threading.Tasks;
using Quavero.DTO.Responses;

namespace Quavero.Mobile.Repositories
{
    /// <summary>
    /// Profile media is looked up by URL plus profile id rather than by media id.
    /// </summary>
    public interface IMediaRepository : IRepository<Media>
    {
        /// <summary>
        /// Get a profile media by an url
        /// </summary>
        /// <param name="mediaUrl"></param>
        /// <param name="userProfileId"></param>
        /// <param name="pullRemoteData"></param>
        /// <returns></returns>
        Task<Media> GetProfileMediaByUrl(string mediaUrl, string userProfileId, bool pullRemoteData);
    }
}
