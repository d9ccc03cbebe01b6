using System.Threading.Tasks;

namespace Quavero.Mobile.Caching
{
	/// <summary>
	/// Entry points that warm local caches, either all together or one data kind at a time.
	/// </summary>
	public interface ICacheService
	{
		Task CacheData(bool isAutoLogin = false);

		Task CacheMessages();

		Task CacheMessages(string chatRoomId);

		Task CacheTransactions();

		Task CacheInitialClubListings();

		Task CacheClubs();

		Task CacheCities();

	}
}
