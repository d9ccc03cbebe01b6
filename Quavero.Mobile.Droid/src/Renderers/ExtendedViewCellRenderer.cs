using Android.Content;
using Android.Views;
using Android.Widget;
using Quavero.Mobile.Droid.Renderers;
using Quavero.Mobile.Views;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using ListView = Android.Widget.ListView;
using View = Android.Views.View;

[assembly: ExportRenderer (typeof (ExtendedViewCell), typeof (ExtendedViewCellRenderer))]

namespace Quavero.Mobile.Droid.Renderers
{
    public class ExtendedViewCellRenderer : ViewCellRenderer
    {
        protected override View GetCellCore (Cell item, View convertView, ViewGroup parent, Context context)
        {
            var cell = base.GetCellCore(item, convertView, parent, context);
            if (parent is ListView listView)
            {
                if (item is ExtendedViewCell extendedViewCell)
                {
                    // The selector belongs to the whole ListView. One cell with HighlightSelection
                    // off therefore makes selection transparent for every row, and this code never
                    // restores it.
                    if (!extendedViewCell.HighlightSelection)
                    {
                        listView.SetSelector(Android.Resource.Color.Transparent);
                    }
                }
            }
            return cell;
        }
    }
}
