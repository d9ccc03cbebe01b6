using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Quavero.DTO.Responses;
using Quavero.Enum;
using Quavero.Mobile.Models;
using Quavero.Mobile.PageLocator;
using Quavero.Mobile.Pages;
using Quavero.Mobile.ViewModels;
using Quavero.Mobile.ViewModels.Base;
using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;

namespace Quavero.Mobile.Services.Implementations
{
    /// <summary>
    /// Works on Forms' own navigation: the main page is a MasterDetailPage (drawer and main view)
    /// or, for a main view without a drawer, the main view's NavigationPage. Modals are shown in
    /// a NavigationPage of their own. A page leaving a stack gets its PageClosing raised, which
    /// calls its view model's OnClosing.
    /// </summary>
    public class NavigationService : INavigationService
    {
        private readonly IPageLocator _pageLocator;

        public NavigationService(IPageLocator pageLocator)
        {
            _pageLocator = pageLocator;
            Application.Current.ModalPopped += (sender, args) => ClosePage(args.Modal);
        }

        #region Stacks

        private static MasterDetailPage MasterDetail => Application.Current.MainPage as MasterDetailPage;

        private static NavigationPage MainNavigationPage => (MasterDetail?.Detail ?? Application.Current.MainPage) as NavigationPage;

        private static IReadOnlyList<Page> ModalStack => Application.Current.MainPage?.Navigation.ModalStack ?? new List<Page>();

        private static NavigationPage ModalNavigationPage => ModalStack.LastOrDefault() as NavigationPage;

        /// <summary>
        /// Where pushes and pops go: the open modal's navigation, else the main view's.
        /// </summary>
        private static INavigation CurrentNavigation =>
            ModalNavigationPage?.Navigation ?? MainNavigationPage?.Navigation ?? Application.Current.MainPage.Navigation;

        private static IViewModel ViewModelOf(Page page)
        {
            return (page as NavigationPage)?.CurrentPage?.BindingContext as IViewModel ?? page?.BindingContext as IViewModel;
        }

        private NavigationPage CreateNavigationPage(Page root)
        {
            var navigationPage = new NavigationPage(root);
            navigationPage.Popped += (sender, args) => ClosePage(args.Page);
            navigationPage.PoppedToRoot += (sender, args) =>
            {
                foreach (var page in ((PoppedToRootEventArgs)args).PoppedPages)
                {
                    ClosePage(page);
                }
            };
            return navigationPage;
        }

        /// <summary>
        /// The page and every page it holds (stack, tabs, drawer).
        /// </summary>
        private static IEnumerable<Page> AllPages(Page page)
        {
            if (page == null)
                yield break;
            yield return page;
            IEnumerable<Page> children;
            if (page is NavigationPage navigationPage)
                children = navigationPage.Navigation.NavigationStack;
            else if (page is MasterDetailPage masterDetailPage)
                children = new[] { masterDetailPage.Master, masterDetailPage.Detail };
            else if (page is TabbedPage tabbedPage)
                children = tabbedPage.Children;
            else
                children = Enumerable.Empty<Page>();
            foreach (var child in children.SelectMany(AllPages))
            {
                yield return child;
            }
        }

        /// <summary>
        /// Raises PageClosing on the page and the pages it holds; a tabbed page closes its own view
        /// model itself, as it is no QuaveroPage.
        /// </summary>
        private static void ClosePage(Page page)
        {
            foreach (var closingPage in AllPages(page))
            {
                if (closingPage is QuaveroPage quaveroPage)
                    quaveroPage.OnPageClosing();
                else if (closingPage is TabbedPage)
                    (closingPage.BindingContext as IViewModel)?.OnClosing();
            }
        }

        #endregion

        #region Properties

        public IViewModel CurrentViewModel => ViewModelOf(MainNavigationPage?.CurrentPage ?? Application.Current.MainPage);

        public IViewModel CurrentModalViewModel => ViewModelOf(ModalStack.LastOrDefault());

        public bool IsRootPage => CurrentNavigation.NavigationStack.Count <= 1;

        #endregion

        public void SetMainViewModel<TViewModel>(object args = null) where TViewModel : IViewModel
        {
            var page = _pageLocator.ResolvePageAndViewModel(typeof(TViewModel), args);
            var navigationPage = CreateNavigationPage(page);
            var drawerMenuViewModelType = (page.BindingContext as ViewModel)?.DrawerMenuViewModelType;
            var previousMainPage = Application.Current.MainPage;

            Application.Current.MainPage = drawerMenuViewModelType == null
                ? (Page)navigationPage
                : new MasterDetailPage
                {
                    Master = _pageLocator.ResolvePageAndViewModel(drawerMenuViewModelType),
                    Detail = navigationPage
                };

            ClosePage(previousMainPage);
        }

        public async Task NavigateToAsync<TViewModel>(object args = null) where TViewModel : IViewModel
        {
            await CurrentNavigation.PushAsync(_pageLocator.ResolvePageAndViewModel(typeof(TViewModel), args));
        }

        public async Task NavigateToAsync<TViewModel, TParentViewModel>(object args, object parentArgs = null)
            where TViewModel : IViewModel
            where TParentViewModel : IViewModel
        {
            await NavigateToAsync<TParentViewModel>(parentArgs);
            await NavigateToAsync<TViewModel>(args);
        }

        public async Task NavigateToAsync<TViewModel, TParentViewModel, TGrandParentViewModel>(object args, object parentArgs, object grandParentArgs)
            where TViewModel : IViewModel
            where TParentViewModel : IViewModel
            where TGrandParentViewModel : IViewModel
        {
            await NavigateToAsync<TGrandParentViewModel>(grandParentArgs);
            await NavigateToAsync<TParentViewModel>(parentArgs);
            await NavigateToAsync<TViewModel>(args);
        }

        public async Task NavigateToModalAsync<TViewModel>(object args = null) where TViewModel : IViewModel
        {
            await PushModalAsync(_pageLocator.ResolvePageAndViewModel(typeof(TViewModel), args));
        }

        private async Task PushModalAsync(Page page)
        {
            await Application.Current.MainPage.Navigation.PushModalAsync(CreateNavigationPage(page));
        }

        /// <summary>
        /// The task of the view model's TaskCompletionSource of TResult, through which result pages
        /// (single selection, add/edit, payment) hand back their result.
        /// </summary>
        private static Task<TResult> ResultOf<TResult>(object viewModel)
        {
            var resultProperty = viewModel.GetType().GetProperties()
                .First(property => property.PropertyType == typeof(TaskCompletionSource<TResult>));
            return ((TaskCompletionSource<TResult>)resultProperty.GetValue(viewModel)).Task;
        }

        public async Task<T> NavigateToSingleSelection<TViewModel, T>(SingleSelectionOptions<T> options = null) where TViewModel : IViewModel
        {
            var page = _pageLocator.ResolvePageAndViewModel(typeof(TViewModel), options);
            var result = ResultOf<T>(page.BindingContext);
            if (options != null && options.IsPageModal)
                await PushModalAsync(page);
            else
                await CurrentNavigation.PushAsync(page);
            return await result;
        }

        public async Task<MultipleSelectionResult<T>> NavigateToMultiSelection<TViewModel, T>(MultipleSelectionOptions<T> options = null)
            where TViewModel : IViewModel, IMultiSelectionViewModel<T>
        {
            var page = _pageLocator.ResolvePageAndViewModel(typeof(TViewModel), options);
            var result = ((IMultiSelectionViewModel<T>)page.BindingContext).MultiSelectionTask.Task;
            await CurrentNavigation.PushAsync(page);
            return await result;
        }

        public async Task<AddEditResult<T>> NavigateToAddEditModel<TViewModel, T>(T model) where TViewModel : IViewModel
        {
            var page = _pageLocator.ResolvePageAndViewModel(typeof(TViewModel), model);
            var result = ResultOf<AddEditResult<T>>(page.BindingContext);
            await CurrentNavigation.PushAsync(page);
            return await result;
        }

        /// <summary>
        /// A booking confirmation starts with "are you going", any other survey with "did you go
        /// out".
        /// </summary>
        public async Task NavigateToSurvey(Survey survey)
        {
            var viewModelType = survey.SurveyType == SurveyType.BookingConfirmation ? typeof(AreYouGoingViewModel) : typeof(DidYouGoOutViewModel);
            await CurrentNavigation.PushAsync(_pageLocator.ResolvePageAndViewModel(viewModelType, survey));
        }

        public async Task<StripePaymentResponse> NavigateToPayment(PaymentPageRequest request)
        {
            var page = _pageLocator.ResolvePageAndViewModel(typeof(PaymentViewModel), request);
            var result = ResultOf<StripePaymentResponse>(page.BindingContext);
            await CurrentNavigation.PushAsync(page);
            return await result;
        }

        public async Task NavigateToPromoterHelp()
        {
            await CurrentNavigation.PushAsync(_pageLocator.ResolvePageAndViewModel(typeof(HowToPromoteViewModel)));
        }

        public void NotifyViewModel<TViewModel>(object sender, ViewModelNotificationType notificationType = ViewModelNotificationType.ReSync, object args = null)
            where TViewModel : ViewModel
        {
            var pages = AllPages(Application.Current.MainPage)
                .Concat(ModalStack.SelectMany(AllPages));
            foreach (var viewModel in pages.Select(page => page.BindingContext).OfType<TViewModel>().Distinct().ToList())
            {
                viewModel.OnNavigationServiceNotification(sender, notificationType, args);
            }
        }

        /// <summary>
        /// Pops the top page of the open modal, or the modal itself when that page is its root.
        /// </summary>
        public async Task PopAsync()
        {
            var modalNavigationPage = ModalNavigationPage;
            if (modalNavigationPage != null && modalNavigationPage.Navigation.NavigationStack.Count <= 1)
                await PopModalAsync();
            else
                await CurrentNavigation.PopAsync();
        }

        public async Task PopToRootAsync(bool animated = true)
        {
            await CurrentNavigation.PopToRootAsync(animated);
        }

        public async Task PopModalAsync()
        {
            await Application.Current.MainPage.Navigation.PopModalAsync();
        }

        public async Task GoBackTo<TViewModel>() where TViewModel : IViewModel
        {
            var navigation = CurrentNavigation;
            var stack = navigation.NavigationStack.ToList();
            var index = stack.FindLastIndex(page => page.BindingContext is TViewModel);
            if (index < 0 || index == stack.Count - 1)
                return;

            foreach (var page in stack.Skip(index + 1).Take(stack.Count - index - 2))
            {
                navigation.RemovePage(page);
                ClosePage(page);
            }
            await navigation.PopAsync();
        }

        public void RemoveFromNavigationStack<TViewModel>(bool removeAll = true) where TViewModel : IViewModel
        {
            var navigation = CurrentNavigation;
            var pages = navigation.NavigationStack.Skip(1).Where(page => page.BindingContext is TViewModel).Reverse().ToList();
            foreach (var page in removeAll ? pages : pages.Take(1))
            {
                // Forms pops a removed top page, which closes it through Popped.
                var isTopPage = page == navigation.NavigationStack.Last();
                navigation.RemovePage(page);
                if (!isTopPage)
                    ClosePage(page);
            }
        }

        public IList<IViewModel> GetNavigationStack()
        {
            return MainNavigationPage?.Navigation.NavigationStack.Select(ViewModelOf).ToList() ?? new List<IViewModel>();
        }

        public void CloseDrawerMenu()
        {
            if (MasterDetail != null)
                MasterDetail.IsPresented = false;
        }

        public void ToggleDrawerMenu()
        {
            if (MasterDetail != null)
                MasterDetail.IsPresented = !MasterDetail.IsPresented;
        }

        public async Task PushPopupAsync(PopupPage page)
        {
            await Application.Current.MainPage.Navigation.PushPopupAsync(page);
        }

        public async Task PopPopupAsync()
        {
            await Application.Current.MainPage.Navigation.PopPopupAsync();
        }
    }
}
