// Stands in for Telerik UI for Xamarin's Telerik.XamarinForms.Input.CalendarCell: the base of the cells a
// RadCalendar hands to its SetStyleForCell callback.
namespace Telerik.XamarinForms.Input
{
    public abstract class CalendarCell
    {
    }
}
