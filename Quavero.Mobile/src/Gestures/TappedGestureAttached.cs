using System.Windows.Input;
using Xamarin.Forms;

namespace Quavero.Mobile.Gestures
{
    /// <summary>
    /// Attached Command that makes any view tappable: setting it on a view gives the view one tap
    /// recognizer that runs the command (its latest value) with a null parameter.
    /// </summary>
    public static class TappedGestureAttached
    {
        public static readonly BindableProperty CommandProperty =
            BindableProperty.CreateAttached("Command", typeof(ICommand), typeof(TappedGestureAttached), null,
                propertyChanged: OnCommandChanged);

        private static readonly BindableProperty RecognizerProperty =
            BindableProperty.CreateAttached("Recognizer", typeof(TapGestureRecognizer), typeof(TappedGestureAttached), null);

        public static ICommand GetCommand(BindableObject view)
        {
            return (ICommand)view.GetValue(CommandProperty);
        }

        public static void SetCommand(BindableObject view, ICommand value)
        {
            view.SetValue(CommandProperty, value);
        }

        private static void OnCommandChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (!(bindable is View view) || view.GetValue(RecognizerProperty) != null)
            {
                return;
            }

            var recognizer = new TapGestureRecognizer
            {
                Command = new Command(() =>
                {
                    var command = GetCommand(view);
                    if (command != null && command.CanExecute(null))
                    {
                        command.Execute(null);
                    }
                })
            };
            view.SetValue(RecognizerProperty, recognizer);
            view.GestureRecognizers.Add(recognizer);
        }
    }
}
