namespace Quavero.Mobile.Enums
{
	public enum BlogCategory
	{
		Blog,
		Jobs,
		Fun,
		PromoterNews
	}
}
