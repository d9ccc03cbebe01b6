using System.Windows.Input;
using UXDivers.Artina.Shared;
using Xamarin.Forms;

namespace Quavero.Mobile.Views
{
    /// <summary>
    /// A check box drawn as a FontAwesome square, ticked while Checked. A tap toggles Checked, and
    /// every change of Checked, from a tap or from its binding, runs CheckedChangedCommand with
    /// CheckedChangedCommandParameter.
    /// </summary>
    public class CheckBox : ContentView
    {
        private const string CheckedIcon = "\uF046";
        private const string UncheckedIcon = "\uF096";

        private readonly Label _box;

        public static readonly BindableProperty CheckedProperty =
            BindableProperty.Create(nameof(Checked), typeof(bool), typeof(CheckBox), false, BindingMode.TwoWay,
                propertyChanged: OnCheckedChanged);

        public static readonly BindableProperty TextColorProperty =
            BindableProperty.Create(nameof(TextColor), typeof(Color), typeof(CheckBox), Color.Default,
                propertyChanged: (bindable, oldValue, newValue) => ((CheckBox)bindable)._box.TextColor = (Color)newValue);

        public static readonly BindableProperty CheckedChangedCommandProperty =
            BindableProperty.Create(nameof(CheckedChangedCommand), typeof(ICommand), typeof(CheckBox), null);

        public static readonly BindableProperty CheckedChangedCommandParameterProperty =
            BindableProperty.Create(nameof(CheckedChangedCommandParameter), typeof(object), typeof(CheckBox), null);

        public CheckBox()
        {
            _box = new Label
            {
                FontFamily = FontAwesome.FontName,
                FontSize = 20,
                Text = UncheckedIcon,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center
            };
            Content = _box;
            GestureRecognizers.Add(new TapGestureRecognizer { Command = new Command(() => Checked = !Checked) });
        }

        public bool Checked
        {
            get { return (bool)GetValue(CheckedProperty); }
            set { SetValue(CheckedProperty, value); }
        }

        public Color TextColor
        {
            get { return (Color)GetValue(TextColorProperty); }
            set { SetValue(TextColorProperty, value); }
        }

        public ICommand CheckedChangedCommand
        {
            get { return (ICommand)GetValue(CheckedChangedCommandProperty); }
            set { SetValue(CheckedChangedCommandProperty, value); }
        }

        public object CheckedChangedCommandParameter
        {
            get { return GetValue(CheckedChangedCommandParameterProperty); }
            set { SetValue(CheckedChangedCommandParameterProperty, value); }
        }

        private static void OnCheckedChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var checkBox = (CheckBox)bindable;
            checkBox._box.Text = (bool)newValue ? CheckedIcon : UncheckedIcon;

            var command = checkBox.CheckedChangedCommand;
            if (command != null && command.CanExecute(checkBox.CheckedChangedCommandParameter))
            {
                command.Execute(checkBox.CheckedChangedCommandParameter);
            }
        }
    }
}
