namespace Quavero.Mobile.Enums
{
	public enum MultipleSelectionResultStatus
	{
		Done,
		Cancelled
	}
}
