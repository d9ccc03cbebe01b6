using System;
using Quavero.Res;
using Rg.Plugins.Popup.Pages;
using Telerik.XamarinForms.Common;
using Telerik.XamarinForms.Input;
using Xamarin.Forms;

namespace Quavero.Mobile.Pages.Common
{
    public partial class PickDatePopupPage : PopupPage
    {
        public PickDatePopupPage(Action<DateTimeOffset> onSelectionChanged, Action onContinue, Action onCancel)
        {
            InitializeComponent();

            // Days before today cannot be picked. Today is read once, so a popup left open past
            // midnight still allows the old day.
            whenCalendar.MinDate = DateTime.Today;

            whenCalendar.SetStyleForCell = EvaluateCellStyle;
            whenCalendar.SelectionChanged += (sender, args) =>
            {
                var dateTime = (DateTime) args.NewValue;
                // SpecifyKind(Unspecified) lets the date pair with a zero offset; a Local value
                // whose zone is not UTC would make this constructor throw. The picked day keeps
                // its calendar date rather than shifting by the local offset.
                onSelectionChanged(new DateTimeOffset(DateTime.SpecifyKind(dateTime, DateTimeKind.Unspecified), TimeSpan.Zero));
            };
            continueButton.Clicked += (sender, args) => onContinue();
            cancelButton.Clicked += (sender, args) => onCancel();
        }

        private static CalendarCellStyle EvaluateCellStyle(CalendarCell cell)
        {
            if (cell is CalendarDayCell dateCell)
            {
                if (dateCell.IsSelected || dateCell.IsToday)
                {
                    var style = new CalendarCellStyle
                    {
                        FontSize = Device.OnPlatform(20, 50, 17),
                        FontWeight = FontWeight.Regular,
                        ForegroundColor = ExportedColors.DesignTextColor
                    };

                    // in Android, Telerik doesn't draw boxes around the day
                    if (Device.RuntimePlatform == Device.Android && dateCell.IsToday)
                    {
                        // filled white
                        style.BackgroundColor = Color.White;
                    }
                    else if (Device.RuntimePlatform == Device.Android)
                    {
                        // filled cornflower blue
                        style.BackgroundColor = Color.CornflowerBlue;
                    }
                    return style;
                }
            }
            // Null keeps the calendar's default look.
            return null;
        }
    }
}
