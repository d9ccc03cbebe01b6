namespace Quavero.Mobile.Pages
{
	public partial class TransactionDetailPage : QuaveroPage
	{
	}
}
