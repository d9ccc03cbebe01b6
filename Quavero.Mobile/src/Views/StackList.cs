using System;
using System.Collections;
using System.Collections.Specialized;
using System.Windows.Input;
using Xamarin.Forms;

namespace Quavero.Mobile.Views
{
    /// <summary>
    /// StackLayout that shows one view per item of ItemsSource, made from ItemTemplate (a View, or
    /// a ViewCell whose View is used) with the item as its binding context. A tap on an item view
    /// runs ItemTappedCommand with the item. The views are rebuilt when ItemsSource or ItemTemplate
    /// is replaced and when an observable ItemsSource changes.
    /// </summary>
    public class StackList : StackLayout
    {
        public static readonly BindableProperty ItemsSourceProperty =
            BindableProperty.Create(nameof(ItemsSource), typeof(IEnumerable), typeof(StackList), null,
                propertyChanged: OnItemsSourceChanged);

        public static readonly BindableProperty ItemTemplateProperty =
            BindableProperty.Create(nameof(ItemTemplate), typeof(DataTemplate), typeof(StackList), null,
                propertyChanged: (bindable, oldValue, newValue) => ((StackList)bindable).CreateItemViews());

        public static readonly BindableProperty ItemTappedCommandProperty =
            BindableProperty.Create(nameof(ItemTappedCommand), typeof(ICommand), typeof(StackList), null);

        public IEnumerable ItemsSource
        {
            get { return (IEnumerable)GetValue(ItemsSourceProperty); }
            set { SetValue(ItemsSourceProperty, value); }
        }

        public DataTemplate ItemTemplate
        {
            get { return (DataTemplate)GetValue(ItemTemplateProperty); }
            set { SetValue(ItemTemplateProperty, value); }
        }

        public ICommand ItemTappedCommand
        {
            get { return (ICommand)GetValue(ItemTappedCommandProperty); }
            set { SetValue(ItemTappedCommandProperty, value); }
        }

        /// <summary>
        /// Called with each item view as it is made, before it is added.
        /// </summary>
        public Action<View> OnGetItemView { get; set; }

        private static void OnItemsSourceChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var stackList = (StackList)bindable;
            if (oldValue is INotifyCollectionChanged oldItems)
            {
                oldItems.CollectionChanged -= stackList.OnItemsChanged;
            }
            if (newValue is INotifyCollectionChanged newItems)
            {
                newItems.CollectionChanged += stackList.OnItemsChanged;
            }
            stackList.CreateItemViews();
        }

        private void OnItemsChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            CreateItemViews();
        }

        private void CreateItemViews()
        {
            Children.Clear();
            if (ItemsSource == null || ItemTemplate == null)
            {
                return;
            }

            foreach (var item in ItemsSource)
            {
                Children.Add(CreateItemView(item));
            }
        }

        private View CreateItemView(object item)
        {
            var template = (ItemTemplate as DataTemplateSelector)?.SelectTemplate(item, this) ?? ItemTemplate;
            var content = template.CreateContent();
            var view = content as View ?? ((ViewCell)content).View;
            view.BindingContext = item;
            view.GestureRecognizers.Add(new TapGestureRecognizer
            {
                Command = new Command(() =>
                {
                    var command = ItemTappedCommand;
                    if (command != null && command.CanExecute(item))
                    {
                        command.Execute(item);
                    }
                })
            });
            OnGetItemView?.Invoke(view);
            return view;
        }
    }
}
