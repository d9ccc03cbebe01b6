using System.Windows.Input;
using UXDivers.Artina.Shared;
using Xamarin.Forms;

namespace Quavero.Mobile.Views
{
    /// <summary>
    /// A question-mark icon followed by DisplayText; a tap runs Command.
    /// </summary>
    public class HelpButton : ContentView
    {
        private readonly ContentButton _button;
        private readonly Label _text;

        public static readonly BindableProperty CommandProperty =
            BindableProperty.Create(nameof(Command), typeof(ICommand), typeof(HelpButton), null,
                propertyChanged: (bindable, oldValue, newValue) => ((HelpButton)bindable)._button.Command = (ICommand)newValue);

        public static readonly BindableProperty DisplayTextProperty =
            BindableProperty.Create(nameof(DisplayText), typeof(string), typeof(HelpButton), null,
                propertyChanged: (bindable, oldValue, newValue) => ((HelpButton)bindable)._text.Text = (string)newValue);

        public HelpButton()
        {
            var icon = new Label
            {
                FontFamily = FontAwesome.FontName,
                Text = "\uF059",
                VerticalOptions = LayoutOptions.Center
            };
            // Icon and text both follow DesignTextColor at run time through dynamic resources.
            icon.SetDynamicResource(Label.TextColorProperty, "DesignTextColor");
            _text = new Label
            {
                TextDecorations = TextDecorations.Underline,
                VerticalOptions = LayoutOptions.Center
            };
            _text.SetDynamicResource(Label.TextColorProperty, "DesignTextColor");
            // The button wraps both icon and text, so a tap on either runs the command.
            _button = new ContentButton
            {
                Content = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    Children = { icon, _text }
                }
            };
            Content = _button;
        }

        public ICommand Command
        {
            get { return (ICommand)GetValue(CommandProperty); }
            set { SetValue(CommandProperty, value); }
        }

        public string DisplayText
        {
            get { return (string)GetValue(DisplayTextProperty); }
            set { SetValue(DisplayTextProperty, value); }
        }
    }
}
