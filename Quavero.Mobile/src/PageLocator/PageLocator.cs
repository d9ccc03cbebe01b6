using System;
using System.Linq;
using Autofac;
using Quavero.Mobile.Pages;
using Quavero.Mobile.ViewModels;
using Xamarin.Forms;

namespace Quavero.Mobile.PageLocator
{
    /// <summary>
    /// Pairs pages and view models by name: Quavero.Mobile.ViewModels.XxxViewModel is shown by
    /// Quavero.Mobile.Pages.XxxPage of the same assembly. View models come from the container; a
    /// TabbedViewModel is shown by a TabbedPage of its children's pages.
    /// </summary>
    public class PageLocator : IPageLocator
    {
        private readonly ILifetimeScope _scope;

        public PageLocator(ILifetimeScope scope)
        {
            _scope = scope;
        }

        /// <summary>
        /// The children of a tabbed view model get the same args as their parent, before it.
        /// </summary>
        public Page ResolvePageAndViewModel(Type viewModelType, object args = null)
        {
            var viewModel = (ViewModel)_scope.Resolve(viewModelType);
            var page = ResolvePage(viewModel);
            if (viewModel is TabbedViewModel tabbedViewModel)
            {
                foreach (var child in tabbedViewModel.ChildViewModels.Values)
                {
                    child.Init(args);
                }
            }
            viewModel.Init(args);
            return page;
        }

        public Page ResolvePage(IViewModel viewModel)
        {
            if (viewModel is TabbedViewModel tabbedViewModel)
                return ResolveTabbedPage(tabbedViewModel);

            var pageType = (viewModel as ViewModel)?.PageType ?? ResolvePageType(viewModel.GetType())
                ?? throw new InvalidOperationException("No page for " + viewModel.GetType().FullName);
            var page = (Page)Activator.CreateInstance(pageType);
            ((IQuaveroPage)page).BindViewModel(viewModel);
            return page;
        }

        public Type ResolvePageType(Type viewmodel)
        {
            return viewmodel.Assembly.GetType(viewmodel.FullName.Replace("ViewModel", "Page"));
        }

        /// <summary>
        /// One tab per type argument of TabbedViewModel&lt;...&gt;, in that order; SelectTab switches
        /// the tab and a switched tab is reported through OnSelectedTabChanged.
        /// </summary>
        private Page ResolveTabbedPage(TabbedViewModel tabbedViewModel)
        {
            var tabbedPage = new TabbedPage { BindingContext = tabbedViewModel };
            tabbedPage.SetBinding(Page.TitleProperty, nameof(IViewModel.Title));
            tabbedPage.SetBinding(Page.IsBusyProperty, nameof(IViewModel.IsBusy));
            tabbedPage.Appearing += (sender, args) => tabbedViewModel.OnAppearing();
            tabbedPage.Disappearing += (sender, args) => tabbedViewModel.OnDisappearing();

            var type = tabbedViewModel.GetType();
            while (type.BaseType != typeof(TabbedViewModel))
            {
                type = type.BaseType;
            }
            foreach (var childType in type.GetGenericArguments())
            {
                var child = (ViewModel)_scope.Resolve(childType);
                child.ParentViewModel = tabbedViewModel;
                tabbedViewModel.ChildViewModels[childType.Name] = child;
                tabbedPage.Children.Add(ResolvePage(child));
            }

            tabbedViewModel.SelectedPageChange += (sender, args) =>
                tabbedPage.CurrentPage = tabbedPage.Children.First(page => page.BindingContext.GetType() == args.SelectedViewModelType);
            tabbedPage.CurrentPageChanged += (sender, args) =>
                tabbedViewModel.OnSelectedTabChanged(tabbedPage.CurrentPage?.BindingContext as ViewModel);
            return tabbedPage;
        }
    }
}
