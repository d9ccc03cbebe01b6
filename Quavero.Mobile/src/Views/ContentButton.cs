using System;
using System.Windows.Input;
using Xamarin.Forms;

namespace Quavero.Mobile.Views
{
    /// <summary>
    /// ContentView that runs Command with CommandParameter when tapped. While IsLockingCommand is
    /// on (the default), a second tap within a second of the last one is ignored, so a double tap
    /// does not run the command twice.
    /// </summary>
    public class ContentButton : ContentView
    {
        private static readonly TimeSpan LockTime = TimeSpan.FromSeconds(1);
        /// <summary>
        /// MinValue makes the first tap always pass, since UtcNow minus MinValue is far longer than
        /// LockTime.
        /// </summary>
        private DateTime _lastTap = DateTime.MinValue;

        public static readonly BindableProperty CommandProperty =
            BindableProperty.Create(nameof(Command), typeof(ICommand), typeof(ContentButton), null);

        public static readonly BindableProperty CommandParameterProperty =
            BindableProperty.Create(nameof(CommandParameter), typeof(object), typeof(ContentButton), null);

        public static readonly BindableProperty IsLockingCommandProperty =
            BindableProperty.Create(nameof(IsLockingCommand), typeof(bool), typeof(ContentButton), true);

        public ContentButton()
        {
            GestureRecognizers.Add(new TapGestureRecognizer { Command = new Command(OnTapped) });
        }

        public ICommand Command
        {
            get { return (ICommand)GetValue(CommandProperty); }
            set { SetValue(CommandProperty, value); }
        }

        public object CommandParameter
        {
            get { return GetValue(CommandParameterProperty); }
            set { SetValue(CommandParameterProperty, value); }
        }

        public bool IsLockingCommand
        {
            get { return (bool)GetValue(IsLockingCommandProperty); }
            set { SetValue(IsLockingCommandProperty, value); }
        }

        private void OnTapped()
        {
            // A disabled button neither runs the command nor starts the lock window.
            if (!IsEnabled)
            {
                return;
            }

            if (IsLockingCommand)
            {
                // UtcNow, so a daylight-saving shift of the local clock neither stretches nor cuts
                // the window.
                var now = DateTime.UtcNow;
                if (now - _lastTap < LockTime)
                {
                    return;
                }
                // Only accepted taps move the window. Taps at 0, 0.6 and 1.1 seconds run the
                // command at 0 and 1.1, because the ignored tap at 0.6 does not restart it.
                _lastTap = now;
            }

            var command = Command;
            if (command != null && command.CanExecute(CommandParameter))
            {
                command.Execute(CommandParameter);
            }
        }
    }
}
