using System;   
using System.Linq;
using System.Threading.Tasks;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using Xamarin.Forms;
using Quavero.DTO.Responses;

namespace Quavero.Mobile.Views
{    
    public partial class ChatRepeater
    {       
        /// <summary>
        /// Defaults to true and is read only when ItemsSource is assigned, so changing it later
        /// neither starts nor stops scrolling for the current list.
        /// </summary>
        public static readonly BindableProperty AutoScrollEnabledProperty = BindableProperty.Create("AutoScrollEnabled", typeof(bool), typeof(ChatRepeater), true, BindingMode.TwoWay);

        public bool ScrollToEnd
        {
            get { return (bool)GetValue(ScrollToEndProperty); }
            set 
            { 
                if(ScrollToEnd == value) return;
                SetValue(ScrollToEndProperty, value);
                OnPropertyChanged();
            }
        }

        public static readonly BindableProperty ScrollToEndProperty = BindableProperty.Create("ScrollToEnd", typeof(bool), typeof(ChatRepeater), false, BindingMode.TwoWay);

        public bool AutoScrollEnabled
        {
            get { return (bool)GetValue(AutoScrollEnabledProperty); }
            set 
            { 
                if(AutoScrollEnabled == value) return;
                SetValue(AutoScrollEnabledProperty, value);
                OnPropertyChanged();
            }
        }

        public System.Windows.Input.ICommand TappedCommand
        {
            get { return GetValue(TappedCommandProperty) as System.Windows.Input.ICommand; }
            set 
            { 
                if(object.Equals(TappedCommand, value)) return;
                SetValue(TappedCommandProperty, value);
                OnPropertyChanged();
            }
        }

        public static readonly BindableProperty TappedCommandProperty = BindableProperty.Create("TappedCommand", typeof(System.Windows.Input.ICommand), typeof(ChatRepeater));

        public string LastMessageDescription
        {
            get { return (string)GetValue(LastMessageDescriptionProperty); }
            set
            {
                if (string.Equals(LastMessageDescription, value, StringComparison.Ordinal)) return;
                SetValue(LastMessageDescriptionProperty, value);
                OnPropertyChanged();
            }
        }

        public static readonly BindableProperty LastMessageDescriptionProperty = BindableProperty.Create(nameof(LastMessageDescription), typeof(string), typeof(ChatRepeater), null, BindingMode.TwoWay);        

        private ObservableCollection<ChatMessage> subscribedItems;

        public ChatRepeater()
        {
            InitializeComponent();

            // The row's selection is cleared only when a command is bound; without one, the tapped
            // row stays selected.
            ItemTapped += (s, e) =>
            {
                if (TappedCommand != null)
                {
                    TappedCommand.Execute(e.Item);
                    SelectedItem = null;
                }
            };
        }

        protected override async void OnPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string propertyName = null)
        {
            base.OnPropertyChanged(propertyName);

            // Only an ObservableCollection<ChatMessage> source gets auto-scroll and the
            // description; any other source is shown without either.
            if (propertyName == ItemsSourceProperty.PropertyName)
            {
                DetachItems();
                var observableItems = ItemsSource as ObservableCollection<ChatMessage>;
                if(observableItems != null && AutoScrollEnabled)
                {
                    await ScrollListToEnd();

                    var lastMessage = observableItems.LastOrDefault();
                    if (lastMessage != null)
                    {
                        // Only the message that is last at assignment time gets the description;
                        // messages added later do not.
                        lastMessage.LastMessageDescription = LastMessageDescription;
                    }
                    // A newer source assigned during the scroll keeps its own handler.
                    if (!ReferenceEquals(ItemsSource, observableItems)) return;
                    DetachItems();
                    subscribedItems = observableItems;
                    observableItems.CollectionChanged += OnItemsChanged;
                }
            }
        }

        private async void OnItemsChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Only additions scroll; removals, replacements and resets leave the
            // position as it is.
            if(e.Action == NotifyCollectionChangedAction.Add)
            {                            
                await ScrollListToEnd();
            }
        }

        private void DetachItems()
        {
            if (subscribedItems != null)
            {
                subscribedItems.CollectionChanged -= OnItemsChanged;
            }
            subscribedItems = null;
        }

        private async Task ScrollListToEnd()
        {
            var observableItems = ItemsSource as ObservableCollection<ChatMessage>;
            // An empty list has no item to scroll to, so nothing is posted.
            if (observableItems == null || !observableItems.Any()) return;
            
            // ScrollTo acts on the native list, so it is posted to the main thread whichever
            // thread raised the change.
            Device.BeginInvokeOnMainThread(() =>
            {
                try
                {
                    ScrollTo(observableItems.LastOrDefault(), ScrollToPosition.End, true);
                }
                catch { }
            });            
            // The second pass re-reads the last item after 250 ms, so an item added in between
            // becomes the target.
            await Task.Delay(250);
            Device.BeginInvokeOnMainThread(() =>
            {
                try
                {
                    ScrollTo(observableItems.LastOrDefault(), ScrollToPosition.End, true);
                }
                catch { }
            }); 
        }
    }
}
