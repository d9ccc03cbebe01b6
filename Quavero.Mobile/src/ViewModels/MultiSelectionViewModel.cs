using Quavero.DTO.Responses;
using Quavero.Enum;
using Quavero.Mobile.Enums;
using Quavero.Mobile.Models;
using Quavero.Mobile.Repositories;
using Quavero.Mobile.Services;
using Quavero.Res;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace Quavero.Mobile.ViewModels
{
    /// <summary>
    /// View model for multi-selection options
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public abstract class MultiSelectionViewModel<T> : BaseSelectionViewModel<T>, IMultiSelectionViewModel<T>
        where T : class, IDTO
    {
        /// <summary>
        /// Built once in the constructor and replaced only by Finish, so awaiting callers get the
        /// one set here if Done never runs.
        /// </summary>
        private MultipleSelectionResult<T> _multiSelectionResult;
        private TaskCompletionSource<MultipleSelectionResult<T>> _multiSelectionTask;
        private IEnumerable<T> _initialSelection;
        private ObservableCollection<Selection<T>> _selectableItems;
        private List<T> _selectedItems;
        private int _maxSelectionCount;

        /// <summary>
        /// Initializes a new instance of the <see cref="ViewModel"/> class.
        /// </summary>
        /// <param name="app"></param>
        /// <param name="dialogsService">Dialogs service</param>
        /// <param name="navigationService">Navigation service</param>
        /// <param name="insightsService">Insights service</param>
        protected MultiSelectionViewModel(IRepository<T> repository, IApp app, IDialogsService dialogsService,
            INavigationService navigationService, IInsightsService insightsService)
            : base(repository, app, dialogsService, navigationService, insightsService)
        {
            // Completed by Done or by OnClosing, whichever comes first; later TrySetResult calls
            // have no effect.
            MultiSelectionTask = new TaskCompletionSource<MultipleSelectionResult<T>>();
            SelectableItems = new ObservableCollection<Selection<T>>();
            InitialSelection = new List<T>();
            SelectedItems = new List<T>();
            SelectionEnabled = true;
            MultiSelectionResult = new MultipleSelectionResult<T>();
            // Reading the virtual Done here runs any override before the derived constructor body,
            // so an override must not rely on fields set there.
            ToolbarItems.Add(new ToolbarItem() { Text = QuaveroRes.Done, Command = Done });
        }

        /// <summary>
        /// Multi selection result
        /// </summary>
        public MultipleSelectionResult<T> MultiSelectionResult
        {
            get { return _multiSelectionResult; }
            protected set
            {
                if (Equals(_multiSelectionResult, value))
                {
                    return;
                }

                _multiSelectionResult = value;
                OnPropertyChanged(nameof(MultiSelectionResult));
            }
        }

        /// <summary>
        /// Multi selection task
        /// </summary>
        public TaskCompletionSource<MultipleSelectionResult<T>> MultiSelectionTask
        {
            get
            {
                return _multiSelectionTask;
            }
            protected set
            {
                if (Equals(_multiSelectionTask, value))
                {
                    return;
                }

                _multiSelectionTask = value;
                OnPropertyChanged(nameof(MultiSelectionTask));
            }
        }

        /// <summary>
        /// Initial selection
        /// </summary>
        public IEnumerable<T> InitialSelection
        {
            get
            {
                return _initialSelection;
            }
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
        /// Selectable items
        /// </summary>
        public ObservableCollection<Selection<T>> SelectableItems
        {
            get
            {
                return _selectableItems;
            }
            set
            {
                if (Equals(_selectableItems, value))
                {
                    return;
                }

                _selectableItems = value;
                OnPropertyChanged(nameof(SelectableItems));
            }
        }

        /// <summary>
        /// Selected items
        /// </summary>
        public List<T> SelectedItems
        {
            get
            {
                return _selectedItems;
            }
            set
            {
                if (Equals(_selectedItems, value))
                {
                    return;
                }

                _selectedItems = value;
                OnPropertyChanged(nameof(SelectedItems));
            }
        }

        /// <summary>
        /// Selection for selectable item
        /// </summary>
        public ISelection SelectableSelectedItem
        {
            // The getter always returns null, so the equality check below only stops a null
            // assignment and every non-null value is passed on as a tap.
            get { return null; }
            set
            {
                if (Equals(SelectableSelectedItem, value))
                {
                    return;
                }

                if (value != null)
                {
                    // Hands the tapped row to the tap command, which toggles it and updates
                    // SelectedItems.
                    SelectableItemTapped.Execute(value);
                }

                OnPropertyChanged();
                OnPropertyChanged(nameof(SelectableSelectedItem));
            }
        }

        /// <summary>
        /// Selectable item tapped
        /// </summary>
        public ICommand SelectableItemTapped
        {
            get
            {
                return new RelayCommandWithArgsAsync<object>(async (args) =>
                {
                    // Arguments that are not an ISelection are ignored.
                    if (args is ISelection)
                    {
                        await SelectableItemTappedAsync(args as ISelection);
                    }
                }, this);
            }
        }


        /// <summary>
        /// Item tapped async
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        protected override async Task ItemTappedAsync(T item)
        {

        }

        /// <summary>
        /// Item tapped async
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        protected virtual async Task SelectableItemTappedAsync(ISelection item)
        {
            // The toggle happens before the sync, so SelectedItems follows the new state; a row
            // with a null Item changes only its tick and is never recorded.
            item.Selected = !item.Selected;
            var s = item as Selection<T>;
            if (s?.Item != null)
            {
                UpdateSelectedItems(s);
            }
        }

        /// <summary>
        /// Maximum selection count
        /// </summary>
        public virtual int MaxSelectionCount
        {
            get
            {
                return _maxSelectionCount;
            }
            set
            {
                if (_maxSelectionCount == value)
                {
                    return;
                }

                _maxSelectionCount = value;
                OnPropertyChanged(nameof(MaxSelectionCount));
            }
        }

        /// <summary>
        /// Done
        /// </summary>
        public virtual ICommand Done
        {
            get
            {
                // A new command is built on every read, so the toolbar item keeps the one created
                // in the constructor.
                return new RelayCommandAsync(async () =>
                {
                    // Finish builds the result before any navigation; when PopAfterSelection is
                    // set, the task is not completed here.
                    Finish();
                    if (PopAfterSelection)
                    {
                        await Navigation.PopAsync();
                    }
                    else
                    {
                        MultiSelectionTask.TrySetResult(MultiSelectionResult);
                    }
                }, this);
            }
        }

        /// <summary>
        /// Process data
        /// </summary>
        /// <param name="cancellationToken"></param>
        /// <returns></returns>
        public override Task ProcessDataAsync(CancellationToken cancellationToken)
        {
            // With no items the previous SelectableItems stay as they are and false is returned.
            if (Items == null)
            {
                return Task.FromResult(false);
            }

            // Ticks come from SelectedItems compared with AreEqual, so the initial selection shows
            // as ticked even when the cache returns other instances; excluded items never become
            // rows.
            SelectableItems = Items.Where(x => !IsItemNeedToBeExcluded(x)).Select(x => new Selection<T>()
            {
                Item = x,
                Selected = SelectedItems.Any(selectedItem => AreEqual(selectedItem, x))
            }).ToObservableCollection();

            return Task.FromResult(true);
        }

        /// <summary>
        /// Init
        /// </summary>
        /// <param name="args"></param>
        public override void Init(object args)
        {
            base.Init(args);

            var options = args as MultipleSelectionOptions<T>;
            if (options != null)
            {
                InitialSelection = options.InitialSelection;
                // options.InitialSelection must not be null, as List.AddRange throws on null;
                // items are appended to what SelectedItems already holds.
                SelectedItems.AddRange(InitialSelection);

                ItemsToExclude = options.ItemsToExclude;
            }
        }

        /// <summary>
        /// Get locakl data async
        /// </summary>
        /// <param name="orderByExpression"></param>
        /// <param name="cancellationToken"></param>
        /// <returns></returns>
        public override Task GetLocalDataAsync(CancellationToken cancellationToken = default(CancellationToken), System.Linq.Expressions.Expression<Func<T, DateTimeOffset>> orderByExpression = null)
        {
            // Copies the current ticks into SelectedItems before the base reload, so they survive
            // the rows being rebuilt; the guard checks Items, while the sync walks
            // SelectableItems.
            if (Items != null && Items.Any())
            {
                UpdateSelectedItems();
            }
            return base.GetLocalDataAsync(cancellationToken, orderByExpression);
        }

        /// <summary>
        /// Cache remote items
        /// </summary>
        /// <returns></returns>
        protected override Task CacheRemoteItems()
        {
            // Same sync as the local load, run before the base caches the remote items.
            if (Items != null && Items.Any())
            {
                UpdateSelectedItems();
            }
            return base.CacheRemoteItems();
        }

        /// <summary>
        /// On closing
        /// </summary>
        public override void OnClosing()
        {
            // If Done already completed the task this does nothing; otherwise the caller gets the
            // constructor's result, which lacks the Done status.
            MultiSelectionTask.TrySetResult(MultiSelectionResult);
            base.OnClosing();
        }

        /// <summary>
        /// Finish
        /// </summary>
        protected override void Finish()
        {
            // Sync first, so ticks not yet mirrored into SelectedItems are counted.
            UpdateSelectedItems();
            // Example: initial {1,2,3} and selected {2,4} by Id give Selected [2,4] and Deselected
            // [1,3]. Both lists are copies, so later taps do not change the result.
            MultiSelectionResult = new MultipleSelectionResult<T>()
            {
                SelectedItems = SelectedItems.ToList(),
                DeselectedItems = InitialSelection != null && SelectedItems != null
                    ? InitialSelection.Where(x => SelectedItems.All(y => !AreEqual(x, y))).ToList()
                    : new List<T>(),
                Status = MultipleSelectionResultStatus.Done
            };
        }

        /// <summary>
        /// Are equal
        /// </summary>
        /// <param name="item1"></param>
        /// <param name="item2"></param>
        /// <returns></returns>
        protected virtual bool AreEqual(T item1, T item2)
        {
            // This match decides seeding, syncing and deselection; override it for types whose
            // identity is not Id.
            return item1.Id == item2.Id;
        }

        /// <summary>
        /// Helper to update selection
        /// </summary>
        public void UpdateSelectedItems()
        {
            foreach (var selection in SelectableItems)
            {
                UpdateSelectedItems(selection);
            }
        }

        /// <summary>
        /// Helper to update selection
        /// </summary>
        protected void UpdateSelectedItems(Selection<T> selection)
        {
            // SelectedItems holds at most one item per AreEqual match. The stored instance is
            // removed rather than selection.Item, because the two may be different objects with
            // the same Id.
            var equatableItem = SelectedItems.FirstOrDefault(x => AreEqual(x, selection.Item));
            if (selection.Selected && equatableItem == null)
            {
                SelectedItems.Add(selection.Item);
            }
            else if (!selection.Selected && equatableItem != null)
            {
                SelectedItems.Remove(equatableItem);
            }
        }
    }
}
