using System.Windows.Input;
using Xamarin.Forms;

namespace Quavero.Mobile.Views
{
    /// <summary>
    /// Button for the Facebook sign-in. With UseWebLogin it is a plain button running Command;
    /// otherwise the Android renderer swaps in the native login button, puts a command that clicks
    /// it into InvokeLoginCommand (which flows to the view model), and reports the result through
    /// AfterLoginCommand or HandleLoginErrorCommand.
    /// </summary>
    public class FacebookLoginButton : Button
    {
        public static readonly BindableProperty AfterLoginCommandProperty =
            BindableProperty.Create(nameof(AfterLoginCommand), typeof(ICommand), typeof(FacebookLoginButton), null);

        public static readonly BindableProperty HandleLoginErrorCommandProperty =
            BindableProperty.Create(nameof(HandleLoginErrorCommand), typeof(ICommand), typeof(FacebookLoginButton), null);

        public static readonly BindableProperty InvokeLoginCommandProperty =
            BindableProperty.Create(nameof(InvokeLoginCommand), typeof(ICommand), typeof(FacebookLoginButton), null, BindingMode.OneWayToSource);

        public static readonly BindableProperty UseWebLoginProperty =
            BindableProperty.Create(nameof(UseWebLogin), typeof(bool), typeof(FacebookLoginButton), false);

        public ICommand AfterLoginCommand
        {
            get { return (ICommand)GetValue(AfterLoginCommandProperty); }
            set { SetValue(AfterLoginCommandProperty, value); }
        }

        public ICommand HandleLoginErrorCommand
        {
            get { return (ICommand)GetValue(HandleLoginErrorCommandProperty); }
            set { SetValue(HandleLoginErrorCommandProperty, value); }
        }

        public ICommand InvokeLoginCommand
        {
            get { return (ICommand)GetValue(InvokeLoginCommandProperty); }
            set { SetValue(InvokeLoginCommandProperty, value); }
        }

        public bool UseWebLogin
        {
            get { return (bool)GetValue(UseWebLoginProperty); }
            set { SetValue(UseWebLoginProperty, value); }
        }
    }
}
