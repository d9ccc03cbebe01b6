using Quavero.DTO.Responses;
using Quavero.Enum;
using FFImageLoading.Forms;
using Xamarin.Forms;

namespace Quavero.Mobile.Views
{
	/// <summary>
	/// Repeater whose items are ClubRequest responses.
	/// </summary>
	public class ClubRequestRepeater : RepeaterView<ClubRequest>
	{
		public ClubRequestRepeater()
		{
		}


		/// <summary>
		/// Only defers to the base handler, so binding behaves as in RepeaterView.
		/// </summary>
		protected override void OnBindingContextChanged()
		{
			base.OnBindingContextChanged();
		}
	}
}
