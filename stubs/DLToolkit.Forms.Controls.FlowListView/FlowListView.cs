// Stands in for DLToolkit.Forms.Controls.FlowListView's FlowListView: a ListView that lays FlowItemsSource out in
// rows of FlowColumnCount columns, each column a view made from FlowColumnTemplate and bound to its item; tapping
// a column runs FlowItemTappedCommand with that item. The rows follow changes to FlowItemsSource.
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Windows.Input;
using Xamarin.Forms;

namespace DLToolkit.Forms.Controls
{
    public class FlowListView : ListView
    {
        public static readonly BindableProperty FlowColumnCountProperty = BindableProperty.Create(nameof(FlowColumnCount), typeof(int), typeof(FlowListView), 1,
            propertyChanged: (bindable, oldValue, newValue) => ((FlowListView)bindable).BuildRows());
        public static readonly BindableProperty FlowItemsSourceProperty = BindableProperty.Create(nameof(FlowItemsSource), typeof(IList), typeof(FlowListView), null,
            propertyChanged: (bindable, oldValue, newValue) => ((FlowListView)bindable).OnFlowItemsSourceChanged(oldValue as INotifyCollectionChanged, newValue as INotifyCollectionChanged));
        public static readonly BindableProperty FlowColumnTemplateProperty = BindableProperty.Create(nameof(FlowColumnTemplate), typeof(DataTemplate), typeof(FlowListView), null);
        public static readonly BindableProperty FlowItemTappedCommandProperty = BindableProperty.Create(nameof(FlowItemTappedCommand), typeof(ICommand), typeof(FlowListView), null);

        public FlowListView()
        {
            ItemTemplate = new DataTemplate(CreateRowCell);
        }

        public int FlowColumnCount { get => (int)GetValue(FlowColumnCountProperty); set => SetValue(FlowColumnCountProperty, value); }

        public IList FlowItemsSource { get => (IList)GetValue(FlowItemsSourceProperty); set => SetValue(FlowItemsSourceProperty, value); }

        public DataTemplate FlowColumnTemplate { get => (DataTemplate)GetValue(FlowColumnTemplateProperty); set => SetValue(FlowColumnTemplateProperty, value); }

        public ICommand FlowItemTappedCommand { get => (ICommand)GetValue(FlowItemTappedCommandProperty); set => SetValue(FlowItemTappedCommandProperty, value); }

        void OnFlowItemsSourceChanged(INotifyCollectionChanged oldItems, INotifyCollectionChanged newItems)
        {
            if (oldItems != null)
                oldItems.CollectionChanged -= OnFlowItemsChanged;
            if (newItems != null)
                newItems.CollectionChanged += OnFlowItemsChanged;
            BuildRows();
        }

        void OnFlowItemsChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            BuildRows();
        }

        // Splits the items into rows of FlowColumnCount: 5 items in 2 columns give rows of 2, 2 and 1.
        void BuildRows()
        {
            var items = FlowItemsSource;
            if (items == null)
            {
                ItemsSource = null;
                return;
            }
            var rows = new List<IList>();
            for (var start = 0; start < items.Count; start += FlowColumnCount)
            {
                var row = new List<object>();
                for (var i = start; i < start + FlowColumnCount && i < items.Count; i++)
                    row.Add(items[i]);
                rows.Add(row);
            }
            ItemsSource = rows;
        }

        Cell CreateRowCell()
        {
            var grid = new Grid { ColumnSpacing = 0, RowSpacing = 0 };
            var cell = new ViewCell { View = grid };
            cell.BindingContextChanged += (sender, e) => FillRow(grid, cell.BindingContext as IList);
            return cell;
        }

        void FillRow(Grid grid, IList row)
        {
            grid.Children.Clear();
            grid.ColumnDefinitions.Clear();
            if (row == null)
                return;
            for (var column = 0; column < FlowColumnCount; column++)
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            for (var column = 0; column < row.Count; column++)
            {
                var item = row[column];
                var view = (View)FlowColumnTemplate.CreateContent();
                view.BindingContext = item;
                var tap = new TapGestureRecognizer();
                tap.Tapped += (sender, e) =>
                {
                    var command = FlowItemTappedCommand;
                    if (command != null && command.CanExecute(item))
                        command.Execute(item);
                };
                view.GestureRecognizers.Add(tap);
                grid.Children.Add(view, column, 0);
            }
        }
    }
}
