using System.Collections;
using System.Linq;
using System.Windows.Input;
using Xamarin.Forms;

namespace Quavero.Mobile.Views
{
    /// <summary>
    /// ListView that runs LoadMoreCommand when its last item appears, so the view model can fetch
    /// the next page. With grouping on, the last item is the last item of the last group.
    /// </summary>
    public class QuaveroListView : ListView
    {
        public static readonly BindableProperty LoadMoreCommandProperty =
            BindableProperty.Create(nameof(LoadMoreCommand), typeof(ICommand), typeof(QuaveroListView), null);

        public QuaveroListView()
        {
            ItemAppearing += OnItemAppearing;
        }

        public ICommand LoadMoreCommand
        {
            get { return (ICommand)GetValue(LoadMoreCommandProperty); }
            set { SetValue(LoadMoreCommandProperty, value); }
        }

        private void OnItemAppearing(object sender, ItemVisibilityEventArgs e)
        {
            var command = LoadMoreCommand;
            if (command == null || e.Item == null || !Equals(e.Item, GetLastItem()))
            {
                return;
            }

            if (command.CanExecute(null))
            {
                command.Execute(null);
            }
        }

        private object GetLastItem()
        {
            var items = ItemsSource?.Cast<object>();
            if (IsGroupingEnabled)
            {
                items = (items?.LastOrDefault() as IEnumerable)?.Cast<object>();
            }
            return items?.LastOrDefault();
        }
    }
}
