using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Quavero.DTO.Responses;
using Quavero.Mobile.Services;
using Autofac;
using FFImageLoading.Forms;

namespace Quavero.Mobile.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class UserItemTemplate : ContentView
    {
        public UserItemTemplate()
        {
            // Builds the XAML row: an avatar converted from Profile, plus the FullName label.
            InitializeComponent();
        }

	}
}
