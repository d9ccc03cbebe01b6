namespace Quavero.Mobile.Caching.Cachers
{
	/// <summary>
	/// These values feed IDataCacher.Order. Changing one moves that cacher relative to the others.
	/// </summary>
	public enum CachePriority
	{
		ChatMessage = 1,
		GlobalSetting = 2,
		ClubListing = 10,
		Club = 20,
		Survey = 22,
		Transaction = 23,
		City = 24,
		Membership = 25,
		Friendship = 50,
		Country = 55,
		PromoterGroup = 60,
		PhoneContact = 100
	}
}
