using System.Threading.Tasks;

namespace Quavero.Mobile.Caching.Cachers
{
    /// <summary>
    /// One cache-warming step. In the cachers shown, Order comes from CachePriority.
    /// </summary>
    public interface IDataCacher
    {
        Task Cache();

        int Order { get; }
    }
}
