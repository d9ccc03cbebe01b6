namespace Quavero.Mobile.Enums
{
	public enum ImageOrientation
	{
		ImageToLeft,
		ImageOnTop,
		ImageToRight,
		ImageOnBottom
	}
}
