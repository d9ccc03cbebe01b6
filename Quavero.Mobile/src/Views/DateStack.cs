using System;
using Xamarin.Forms;

namespace Quavero.Mobile.Views
{
    /// <summary>
    /// Date picker for the calendar day of Date. Picking a day keeps Date's time of day and
    /// offset, and flows back to the binding source.
    /// </summary>
    public class DateStack : StackLayout
    {
        private readonly DatePicker _picker;

        public static readonly BindableProperty DateProperty =
            BindableProperty.Create(nameof(Date), typeof(DateTimeOffset), typeof(DateStack), default(DateTimeOffset), BindingMode.TwoWay,
                propertyChanged: (bindable, oldValue, newValue) => ((DateStack)bindable)._picker.Date = ((DateTimeOffset)newValue).Date);

        public DateStack()
        {
            _picker = new DatePicker
            {
                Format = "dddd d MMMM",
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            _picker.DateSelected += (sender, e) =>
                Date = new DateTimeOffset(DateTime.SpecifyKind(e.NewDate.Date, DateTimeKind.Unspecified) + Date.TimeOfDay, Date.Offset);
            Children.Add(_picker);
        }

        public DateTimeOffset Date
        {
            get { return (DateTimeOffset)GetValue(DateProperty); }
            set { SetValue(DateProperty, value); }
        }
    }
}
