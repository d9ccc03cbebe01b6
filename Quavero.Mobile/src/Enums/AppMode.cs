namespace Quavero.Mobile.Enums
{
	public enum AppMode
	{
		/// <summary>
		/// GuestMode is 0, the value of an unset AppMode.
		/// </summary>
		GuestMode,
		PromoterMode
	}
}
