using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Quavero.DTO.Responses;
using FFImageLoading.Forms;
using Autofac;
using Quavero.Mobile.Services;
using System.Net.Http;

namespace Quavero.Mobile.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class ClubItemCircleTemplate : ContentView
	{
		public ClubItemCircleTemplate()
		{
			// Builds the XAML row: a 50-unit MainPictureThumbnail image beside the club Name.
			InitializeComponent();
		}

	}
}
