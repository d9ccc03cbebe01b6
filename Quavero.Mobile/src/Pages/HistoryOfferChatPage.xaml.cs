namespace Quavero.Mobile.Pages
{
	/// <summary>
	/// Adds nothing to OfferChatPage, so its layout and behaviour are inherited unchanged.
	/// </summary>
	public class HistoryOfferChatPage : OfferChatPage
	{
		public HistoryOfferChatPage(){}
	}
}
