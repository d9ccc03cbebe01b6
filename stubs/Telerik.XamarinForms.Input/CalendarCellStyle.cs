// Stands in for Telerik UI for Xamarin's Telerik.XamarinForms.Input.CalendarCellStyle: how a RadCalendar draws
// one cell, as its SetStyleForCell callback returns it.
using Telerik.XamarinForms.Common;
using Xamarin.Forms;

namespace Telerik.XamarinForms.Input
{
    public class CalendarCellStyle
    {
        public double FontSize { get; set; }

        public FontWeight FontWeight { get; set; }

        public Color ForegroundColor { get; set; }

        public Color BackgroundColor { get; set; }
    }
}
