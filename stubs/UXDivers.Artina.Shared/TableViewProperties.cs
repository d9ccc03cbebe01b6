// Stands in for the Grial UI kit's UXDivers.Artina.Shared.TableViewProperties: the attached HeaderFooterTextColor property that the
// kit's renderers read to colour the TableView section header and footer text. Styles set it; without a renderer the value is only kept.
using Xamarin.Forms;

namespace UXDivers.Artina.Shared
{
    public static class TableViewProperties
    {
        public static readonly BindableProperty HeaderFooterTextColorProperty = BindableProperty.CreateAttached("HeaderFooterTextColor", typeof(Color), typeof(TableViewProperties), Color.Default);
    }
}
