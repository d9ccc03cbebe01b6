using Xamarin.Forms;

namespace Quavero.Mobile.Views
{
    /// <summary>
    /// ViewCell whose selection highlight and separator the Android renderer can turn off.
    /// </summary>
    public class ExtendedViewCell : ViewCell
    {
        /// <summary>
        /// Both default to true, so a cell that sets neither keeps the usual highlight and
        /// separator. This class only carries the values.
        /// </summary>
        public static readonly BindableProperty HighlightSelectionProperty =
            BindableProperty.Create(nameof(HighlightSelection), typeof(bool), typeof(ExtendedViewCell), true);

        public static readonly BindableProperty ShowSeparatorProperty =
            BindableProperty.Create(nameof(ShowSeparator), typeof(bool), typeof(ExtendedViewCell), true);

        public bool HighlightSelection
        {
            get { return (bool)GetValue(HighlightSelectionProperty); }
            set { SetValue(HighlightSelectionProperty, value); }
        }

        public bool ShowSeparator
        {
            get { return (bool)GetValue(ShowSeparatorProperty); }
            set { SetValue(ShowSeparatorProperty, value); }
        }
    }
}
