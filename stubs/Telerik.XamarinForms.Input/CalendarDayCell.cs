// Stands in for Telerik UI for Xamarin's Telerik.XamarinForms.Input.CalendarDayCell: a day of the month a
// RadCalendar shows, with whether it is the selected day and whether it is today.
namespace Telerik.XamarinForms.Input
{
    public class CalendarDayCell : CalendarCell
    {
        public bool IsSelected { get; }

        public bool IsToday { get; }
    }
}
