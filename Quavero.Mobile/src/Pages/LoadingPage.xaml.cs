using System;
using Xamarin.Forms;

namespace Quavero.Mobile.Pages
{
    public partial class LoadingPage : QuaveroPage
    {
        public LoadingPage()
        {
            InitializeComponent();

            loadingtext.Text = "LOADING...";

            NavigationPage.SetHasNavigationBar(this, false);
            NavigationPage.SetHasBackButton(this, false);
        }
        
        protected override async void OnAppearing()
        {
            base.OnAppearing();

            // Runs on every appearance, so the splash and caption are already on screen while the
            // app picks and sets its real start page.
            await ((App)Application.Current).SetStartPage();
        }
    }
}
