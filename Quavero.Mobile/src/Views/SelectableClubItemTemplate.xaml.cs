using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using FFImageLoading.Forms;

using Quavero.Res;

namespace Quavero.Mobile.Views
{
    public partial class SelectableClubItemTemplate : ContentView
	{
		public SelectableClubItemTemplate ()
		{
            // Loading fails unless app resources define ThemeColor and invBoolConverter.
            this.InitializeComponent();
		}
	}
}
