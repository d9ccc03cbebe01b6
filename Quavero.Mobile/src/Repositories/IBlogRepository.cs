using Quavero.DTO.Responses;

namespace Quavero.Mobile.Repositories
{
    public interface IBlogRepository : IRepository<Blog>
    {
    }
}
