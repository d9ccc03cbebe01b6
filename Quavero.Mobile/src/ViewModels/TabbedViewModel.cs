using Autofac;
using Quavero.Mobile.Services;
using System;
using System.Collections.Generic;

namespace Quavero.Mobile.ViewModels
{
    /// <summary>
    /// Tabbed view model
    /// </summary>
    public abstract class TabbedViewModel : ViewModel, ITabbedViewModel
    {
        private IDictionary<string, ViewModel> _childViewModels;
        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="ViewModel"/> class.
        /// </summary>
        /// <param name="app"></param>
        /// <param name="dialogsService">Dialogs service</param>
        /// <param name="navigationService">Navigation service</param>
        /// <param name="insightsService">Insights service</param>
        public TabbedViewModel(IApp app, IDialogsService dialogsService, INavigationService navigationService, IInsightsService insightsService)
            : base(app, dialogsService, navigationService, insightsService)
        {
            // Starts empty; the keys are strings and each value is a child view model.
            ChildViewModels = new Dictionary<string, ViewModel>();
        }

        #endregion

        #region Public properties

        /// <summary>
        /// Child view models
        /// </summary>
        public IDictionary<string, ViewModel> ChildViewModels
        {
            get { return _childViewModels; }
            set
            {
                if (Equals(_childViewModels, value))
                {
                    return;
                }

                _childViewModels = value;
                OnPropertyChanged(nameof(ChildViewModels));
            }
        }

        #endregion


        /// <summary>
        /// Select tab
        /// </summary>
        /// <param name="viewModelType"></param>
        public virtual void SelectTab(Type viewModelType)
        {
            // Only raises the event; the page is switched by whoever handles SelectedPageChange,
            // and with no handler nothing happens.
            if (SelectedPageChange != null)
            {
                SelectedPageChange(this, new ViewModelSelectionArgs()
                {
                    SelectedViewModelType = viewModelType
                });
            }
        }

        /// <summary>
        /// Selected page changed event
        /// </summary>
        public event EventHandler<ViewModelSelectionArgs> SelectedPageChange;

        /// <summary>
        /// Selected tab changed
        /// </summary>
        /// <param name="selectedViewModel"></param>
        public virtual void OnSelectedTabChanged(ViewModel selectedViewModel)
        {

        }

        /// <summary>
        /// On start
        /// </summary>
        public override void OnStart()
        {
            // The parent starts before its children; a null dictionary starts no children.
            base.OnStart();
            if (ChildViewModels == null)
            {
                return;
            }

            // Children start in the dictionary's enumeration order, which Dictionary does not
            // guarantee to be insertion order.
            foreach (var viewModel in ChildViewModels.Values)
            {
                viewModel.OnStart();
            }
        }
    }


    /// <summary>
    /// Tabbed view model
    /// </summary>
    public abstract class TabbedViewModel<TViewModel1, TViewModel2> : TabbedViewModel
        where TViewModel1 : IViewModel
        where TViewModel2 : IViewModel
    {
        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="TabbedViewModel{TViewModel1, TViewModel2}"/> class.
        /// </summary>
        /// <param name="app"></param>
        /// <param name="dialogsService">Dialogs service</param>
        /// <param name="navigationService">Navigation service</param>
        /// <param name="insightsService">Insights service</param>
        public TabbedViewModel(IApp app, IDialogsService dialogsService, INavigationService navigationService, IInsightsService insightsService)
            : base(app, dialogsService, navigationService, insightsService)
        {
        }

        #endregion
    }

    /// <summary>
    /// Tabbed view model
    /// </summary>
    public abstract class TabbedViewModel<TViewModel1, TViewModel2, TViewModel3> : TabbedViewModel
        where TViewModel1 : IViewModel
        where TViewModel2 : IViewModel
        where TViewModel3 : IViewModel
    {
        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="TabbedViewModel{TViewModel1, TViewModel2, TViewModel3}"/> class.
        /// </summary>
        /// <param name="app"></param>
        /// <param name="dialogsService">Dialogs service</param>
        /// <param name="navigationService">Navigation service</param>
        /// <param name="insightsService">Insights service</param>
        public TabbedViewModel(IApp app, IDialogsService dialogsService, INavigationService navigationService, IInsightsService insightsService)
            : base(app, dialogsService, navigationService, insightsService)
        {
        }

        #endregion
    }

    /// <summary>
    /// Tabbed view model
    /// </summary>
    public abstract class TabbedViewModel<TViewModel1, TViewModel2, TViewModel3, TViewModel4> : TabbedViewModel
        where TViewModel1 : IViewModel
        where TViewModel2 : IViewModel
        where TViewModel3 : IViewModel
        where TViewModel4 : IViewModel
    {
        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="TabbedViewModel{TViewModel1, TViewModel2, TViewModel3, TViewModel4}"/> class.
        /// </summary>
        /// <param name="app"></param>
        /// <param name="dialogsService">Dialogs service</param>
        /// <param name="navigationService">Navigation service</param>
        /// <param name="insightsService">Insights service</param>
        public TabbedViewModel(IApp app, IDialogsService dialogsService, INavigationService navigationService, IInsightsService insightsService)
            : base(app, dialogsService, navigationService, insightsService)
        {
        }

        #endregion
    }

    /// <summary>
    /// Tabbed view model
    /// </summary>
    public abstract class TabbedViewModel<TViewModel1, TViewModel2, TViewModel3, TViewModel4, TViewModel5> : TabbedViewModel
        where TViewModel1 : IViewModel
        where TViewModel2 : IViewModel
        where TViewModel3 : IViewModel
        where TViewModel4 : IViewModel
        where TViewModel5 : IViewModel
    {
        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="TabbedViewModel{TViewModel1, TViewModel2, TViewModel3, TViewModel4, TViewModel5}"/> class.
        /// </summary>
        /// <param name="app"></param>
        /// <param name="dialogsService">Dialogs service</param>
        /// <param name="navigationService">Navigation service</param>
        /// <param name="insightsService">Insights service</param>
        public TabbedViewModel(IApp app, IDialogsService dialogsService, INavigationService navigationService, IInsightsService insightsService)
            : base(app, dialogsService, navigationService, insightsService)
        {
        }

        #endregion
    }

    /// <summary>
    /// Tabbed view model
    /// </summary>
    public abstract class TabbedViewModel<TViewModel1, TViewModel2, TViewModel3, TViewModel4, TViewModel5, TViewModel6> : TabbedViewModel
        where TViewModel1 : IViewModel
        where TViewModel2 : IViewModel
        where TViewModel3 : IViewModel
        where TViewModel4 : IViewModel
        where TViewModel5 : IViewModel
        where TViewModel6 : IViewModel
    {
        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="TabbedViewModel{TViewModel1, TViewModel2, TViewModel3, TViewModel4, TViewModel5, TViewModel6}"/> class.
        /// </summary>
        /// <param name="app"></param>
        /// <param name="dialogsService">Dialogs service</param>
        /// <param name="navigationService">Navigation service</param>
        /// <param name="insightsService">Insights service</param>
        public TabbedViewModel(IApp app, IDialogsService dialogsService, INavigationService navigationService, IInsightsService insightsService)
            : base(app, dialogsService, navigationService, insightsService)
        {
        }

        #endregion
    }
}
