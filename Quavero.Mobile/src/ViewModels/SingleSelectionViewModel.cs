using Quavero.DTO.Responses;
using Quavero.Mobile.Models;
using Quavero.Mobile.Services;
using System;
using System.Threading.Tasks;
using Quavero.Enum;
using System.Linq;
using System.Linq.Expressions;
using Quavero.Mobile.Repositories;

namespace Quavero.Mobile.ViewModels
{
    /// <summary>
    /// Single selection view model
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public abstract class SingleSelectionViewModel<T> : BaseSelectionViewModel<T>
        where T : class, IDTO
    {
        /// <summary>
        /// Stays at its default until a tap passes validation.
        /// </summary>
        private T _singleSelectionResult;
        private TaskCompletionSource<T> _singleSelectionTask;
        private T _initialSelection;
        private SingleSelectionOptions<T> _options;

        /// <summary>
        /// Initializes a new instance of the <see cref="ViewModel"/> class.
        /// </summary>
        /// <param name="app"></param>
        /// <param name="dialogsService">Dialogs service</param>
        /// <param name="navigationService">Navigation service</param>
        /// <param name="insightsService">Insights service</param>
        protected SingleSelectionViewModel(IRepository<T> repository, IApp app, IDialogsService dialogsService, INavigationService navigationService, IInsightsService insightsService)
            : base(repository, app, dialogsService, navigationService, insightsService)
        {
            // Completed with the tapped item by Finish, or with null by OnClosing; the first
            // completion wins.
            SingleSelectionTask = new TaskCompletionSource<T>();
        }

        /// <summary>
        /// Single selection result
        /// </summary>
        public T SingleSelectionResult
        {
            get { return _singleSelectionResult; }
            protected set
            {
                if (Equals(_singleSelectionResult, value))
                {
                    return;
                }

                _singleSelectionResult = value;
                OnPropertyChanged(nameof(SingleSelectionResult));
            }
        }

        /// <summary>
        /// Single selection task
        /// </summary>
        public TaskCompletionSource<T> SingleSelectionTask
        {
            get { return _singleSelectionTask; }
            protected set
            {
                if (Equals(_singleSelectionTask, value))
                {
                    return;
                }

                _singleSelectionTask = value;
                OnPropertyChanged(nameof(SingleSelectionTask));
            }
        }

        /// <summary>
        /// Initial selection
        /// </summary>
        public T InitialSelection
        {
            get { return _initialSelection; }
            protected set
            {
                if (Equals(_initialSelection, value))
                {
                    return;
                }

                _initialSelection = value;
                OnPropertyChanged(nameof(InitialSelection));
            }
        }

        /// <summary>
        /// Options
        /// </summary>
        public SingleSelectionOptions<T> Options
        {
            get { return _options; }
            protected set
            {
                if (Equals(_options, value))
                {
                    return;
                }

                _options = value;
                OnPropertyChanged(nameof(Options));
            }
        }

        /// <summary>
        /// Item tapped async
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        protected override async Task ItemTappedAsync(T item)
        {
            try
            {
                var isValid = true;
                // Without Validate every tap is accepted; a false result leaves the screen open
                // and the result unchanged.
                if (Validate != null)
                {
                    isValid = await Validate(item);
                }

                if (isValid)
                {
                    // Must be set before Finish, which completes the task with this value.
                    SingleSelectionResult = item;
                    Finish();
                    if (PopAfterSelection)
                    {
                        await Navigation.PopAsync();
                    }
                }
            }
            catch (Exception ex)
            {
                // Failures from Validate or from navigation are reported rather than leaving the
                // task pending.
                ReportError(ex, null, true, nameof(ItemTappedAsync));
            }
        }

        /// <summary>
        /// Init
        /// </summary>
        /// <param name="args"></param>
        public override void Init(object args)
        {
            base.Init(args);

            Options = args as SingleSelectionOptions<T>;
            if (Options != null)
            {
                // PopAfterSelection is overridden only when the option is given; otherwise the
                // base default stays.
                if (Options.PopAfterSelection != null)
                {
                    PopAfterSelection = (bool)Options.PopAfterSelection;
                }
                Validate = Options.Validate;
                InitialSelection = Options.InitialSelection;
                if (Options.ItemsToExclude != null)
                {
                    // ToList copies the sequence, so later changes to the caller's collection do
                    // not affect exclusion.
                    ItemsToExclude = Options.ItemsToExclude.ToList();
                }
            }
        }

        /// <summary>
        /// On closing
        /// </summary>
        public override void OnClosing()
        {
            // Null tells the awaiting caller that nothing was chosen; if Finish already ran, this
            // does nothing.
            SingleSelectionTask.TrySetResult(null);
            base.OnClosing();
        }

        /// <summary>
        /// Finish
        /// </summary>
        protected override void Finish()
        {
            SingleSelectionTask.TrySetResult(SingleSelectionResult);
        }
    }
}
