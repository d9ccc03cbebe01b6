using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Quavero.Mobile.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class EventItemTemplate : ContentView
	{
		public EventItemTemplate ()
		{
			// Builds the compiled XAML; its bindings resolve against the inherited BindingContext.
			InitializeComponent ();
		}
	}
}
