using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Quavero.Mobile.ViewModels;
using Autofac;
using Quavero.Mobile.Views;

namespace Quavero.Mobile.Pages
{
	public partial class WhoPaidPage : QuaveroPage
	{
		public WhoPaidPage ()
		{
			// Throws unless application resources define the XAML's converters and styles.
			InitializeComponent ();
		}
	}
}
