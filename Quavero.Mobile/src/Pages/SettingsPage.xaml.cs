using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Quavero.Mobile.Pages
{
	/// <summary>
	/// The settings of SettingsViewModel: its groups of entries, a switch on the switch entries; a
	/// tap on an entry selects it, which runs it.
	/// </summary>
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class SettingsPage : QuaveroPage
	{
		public SettingsPage()
		{
			InitializeComponent();
		}
	}
}
