using Xamarin.Forms;

namespace Quavero.Mobile.Views
{
	public class CustomDatePicker : DatePicker
	{
		/// <summary>
		/// Adds nothing to DatePicker; the constructor only runs the base one.
		/// </summary>
		public CustomDatePicker()
		{


		}
	}
}
