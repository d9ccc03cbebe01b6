// Stands in for Telerik UI for Xamarin's Telerik.XamarinForms.Input.RadCalendar: a month calendar with one
// selectable day. A day before MinDate cannot be selected; a new selection brings its month into view
// (DisplayDate) and raises SelectionChanged with the old and new date. Nothing is drawn: there is no platform
// renderer here, so the cells SetStyleForCell would style are never produced.
using System;
using Telerik.XamarinForms.Common;
using Xamarin.Forms;

namespace Telerik.XamarinForms.Input
{
    public class RadCalendar : View
    {
        public static readonly BindableProperty MinDateProperty = BindableProperty.Create(nameof(MinDate), typeof(DateTime), typeof(RadCalendar), DateTime.MinValue);
        public static readonly BindableProperty DisplayDateProperty = BindableProperty.Create(nameof(DisplayDate), typeof(DateTime), typeof(RadCalendar),
            defaultValueCreator: bindable => DateTime.Today);
        public static readonly BindableProperty SelectedDateProperty = BindableProperty.Create(nameof(SelectedDate), typeof(DateTime?), typeof(RadCalendar), null,
            BindingMode.TwoWay,
            coerceValue: (bindable, value) => value is DateTime date && date.Date < ((RadCalendar)bindable).MinDate.Date ? ((RadCalendar)bindable).SelectedDate : value,
            propertyChanged: (bindable, oldValue, newValue) => ((RadCalendar)bindable).OnSelectedDateChanged(oldValue, newValue));

        public DateTime MinDate { get => (DateTime)GetValue(MinDateProperty); set => SetValue(MinDateProperty, value); }

        public DateTime DisplayDate { get => (DateTime)GetValue(DisplayDateProperty); set => SetValue(DisplayDateProperty, value); }

        public DateTime? SelectedDate { get => (DateTime?)GetValue(SelectedDateProperty); set => SetValue(SelectedDateProperty, value); }

        public Func<CalendarCell, CalendarCellStyle> SetStyleForCell { get; set; }

        public event EventHandler<ValueChangedEventArgs<object>> SelectionChanged;

        void OnSelectedDateChanged(object oldValue, object newValue)
        {
            if (newValue is DateTime date)
                DisplayDate = date;
            SelectionChanged?.Invoke(this, new ValueChangedEventArgs<object>(oldValue, newValue));
        }
    }
}
