using System.Collections.Generic;
using System.Threading.Tasks;
using Quavero.DTO.Responses;
using Quavero.Mobile.Models;
using Quavero.Mobile.ViewModels;
using Quavero.Mobile.ViewModels.Base;
using Rg.Plugins.Popup.Pages;

namespace Quavero.Mobile.Services
{
    /// <summary>
    /// Navigation by view model type: the page is found by name, bound to a view model from the
    /// container and handed the init args. Pushes go to the navigation page on top (an open modal's,
    /// else the main view's).
    /// </summary>
    public interface INavigationService
    {
        /// <summary>
        /// The view model of the top page of the main view's stack.
        /// </summary>
        IViewModel CurrentViewModel { get; }

        /// <summary>
        /// The view model of the page shown by the top modal, or null when no modal is open.
        /// </summary>
        IViewModel CurrentModalViewModel { get; }

        /// <summary>
        /// True when the current navigation stack holds only its root page.
        /// </summary>
        bool IsRootPage { get; }

        /// <summary>
        /// Makes this view model the main view, with the drawer of its DrawerMenuViewModelType.
        /// </summary>
        void SetMainViewModel<TViewModel>(object args = null) where TViewModel : IViewModel;

        Task NavigateToAsync<TViewModel>(object args = null) where TViewModel : IViewModel;

        /// <summary>
        /// Pushes TParentViewModel with parentArgs, then TViewModel with args on top of it.
        /// </summary>
        Task NavigateToAsync<TViewModel, TParentViewModel>(object args, object parentArgs = null)
            where TViewModel : IViewModel
            where TParentViewModel : IViewModel;

        /// <summary>
        /// Pushes TGrandParentViewModel, then TParentViewModel, then TViewModel, each with its args.
        /// </summary>
        Task NavigateToAsync<TViewModel, TParentViewModel, TGrandParentViewModel>(object args, object parentArgs, object grandParentArgs)
            where TViewModel : IViewModel
            where TParentViewModel : IViewModel
            where TGrandParentViewModel : IViewModel;

        /// <summary>
        /// Shows the page in its own navigation page over everything; close it with PopModalAsync.
        /// </summary>
        Task NavigateToModalAsync<TViewModel>(object args = null) where TViewModel : IViewModel;

        /// <summary>
        /// Completes with the picked item, or null when the page closes without a pick.
        /// </summary>
        Task<T> NavigateToSingleSelection<TViewModel, T>(SingleSelectionOptions<T> options = null) where TViewModel : IViewModel;

        /// <summary>
        /// Completes with the view model's result when it is done or its page closes.
        /// </summary>
        Task<MultipleSelectionResult<T>> NavigateToMultiSelection<TViewModel, T>(MultipleSelectionOptions<T> options = null)
            where TViewModel : IViewModel, IMultiSelectionViewModel<T>;

        /// <summary>
        /// Opens the add/edit page on the model (a new one when null) and completes with the result
        /// when it is saved or its page closes.
        /// </summary>
        Task<AddEditResult<T>> NavigateToAddEditModel<TViewModel, T>(T model) where TViewModel : IViewModel;

        /// <summary>
        /// Opens the first question of the survey.
        /// </summary>
        Task NavigateToSurvey(Survey survey);

        /// <summary>
        /// Opens the payment page and completes with its last payment response when it closes.
        /// </summary>
        Task<StripePaymentResponse> NavigateToPayment(PaymentPageRequest request);

        Task NavigateToPromoterHelp();

        /// <summary>
        /// Calls OnNavigationServiceNotification on every live view model of this type: the pages of
        /// the main view and the modals, their tabs, and the drawer.
        /// </summary>
        void NotifyViewModel<TViewModel>(object sender, ViewModelNotificationType notificationType = ViewModelNotificationType.ReSync, object args = null)
            where TViewModel : ViewModel;

        Task PopAsync();

        Task PopToRootAsync(bool animated = true);

        Task PopModalAsync();

        /// <summary>
        /// Pops the pages above the last page of this view model type.
        /// </summary>
        Task GoBackTo<TViewModel>() where TViewModel : IViewModel;

        /// <summary>
        /// Takes the pages of this view model type out of the current stack (never its root), every
        /// one of them or only the top one.
        /// </summary>
        void RemoveFromNavigationStack<TViewModel>(bool removeAll = true) where TViewModel : IViewModel;

        /// <summary>
        /// The view models of the main view's stack, root first.
        /// </summary>
        IList<IViewModel> GetNavigationStack();

        void CloseDrawerMenu();

        void ToggleDrawerMenu();

        Task PushPopupAsync(PopupPage page);

        Task PopPopupAsync();
    }
}
