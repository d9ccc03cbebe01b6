using Xamarin.Forms;

using UXDivers.Artina.Shared;

namespace Quavero.Mobile.Views
{
	public partial class TablePriceItemView
	{
		/// <summary>
		/// Exposes the book area so the hosting page can handle taps.
		/// </summary>
		public Grid GridBookButton { get { return this.gridBookButton; } }

		public TablePriceItemView()
		{
			InitializeComponent();
		}
	}
}
