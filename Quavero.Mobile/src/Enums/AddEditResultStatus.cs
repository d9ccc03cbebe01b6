namespace Quavero.Mobile.Enums
{
	public enum AddEditResultStatus
	{
		Saved,
		Deleted,
		/// <summary>
		/// Pinned to 99, so it stays apart from Saved (0) and Deleted (1) if members are added.
		/// </summary>
		Cancelled = 99
	}
}
