using Xamarin.Forms;
using Quavero.Mobile.Pages;
using Quavero.Mobile.ViewModels;
using Quavero.Res;

namespace Quavero.Mobile
{
    public static class PageExtensions
    {
        /// <summary>
        /// Binds busy, title and icon to the view model's properties by name.
        /// </summary>
        public static void BindViewModel(this IQuaveroPage page, IViewModel viewModel)
        {
            page.BindingContext = viewModel;
            page.SetBinding(ContentPage.IsBusyProperty, nameof(viewModel.IsBusy));
            page.SetBinding(ContentPage.TitleProperty, nameof(viewModel.Title));
            page.SetBinding(ContentPage.IconProperty, nameof(viewModel.Icon));
            // Handlers capture viewModel and are never detached. Binding the same page twice fires
            // each hook twice.
            page.Appearing += (sender, args) =>
            {
                viewModel.OnAppearing();
            };

            page.Disappearing += (sender, args) =>
            {
                viewModel.OnDisappearing();
            };

            page.PageClosing += (sender, args) =>
            {
                viewModel.OnClosing();
            };
        }
    }
}
