using System;
using Quavero.Mobile.ViewModels;
using Xamarin.Forms;

namespace Quavero.Mobile.PageLocator
{
    public interface IPageLocator
    {
        /// <summary>
        /// Takes the view model type, not the page type; args defaults to null.
        /// </summary>
        Page ResolvePageAndViewModel(Type viewModelType, object args = null);

        Page ResolvePage(IViewModel viewModel);

        Type ResolvePageType(Type viewmodel);
    }
}
