namespace Quavero.Mobile.Enums
{
	public enum DrawerMenuItemType
	{
		MenuItem,
		Notification
	}
}
