using System.Windows.Input;
using Polly;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Quavero.Mobile.Views
{
    /// <summary>
    /// Both commands stay null until bound, and reading one that holds a value other than an
    /// ICommand gives null.
    /// </summary>
    public class GoogleLoginButton : View
    {
        public static readonly BindableProperty AfterLoginCommandProperty = BindableProperty.Create("AfterLoginCommand", typeof(ICommand), typeof(GoogleLoginButton), null, BindingMode.OneWay);

		public ICommand AfterLoginCommand 
		{
			get { return GetValue(AfterLoginCommandProperty) as ICommand; }
			set
			{
				// Assigning the same command instance again returns here without a change
				// notification.
				if (Equals(AfterLoginCommand, value))
				{
					return;
				}
				SetValue(AfterLoginCommandProperty, value);
				this.OnPropertyChanged("AfterLoginCommand");
			}
		}

        public static readonly BindableProperty HandleLoginErrorCommandProperty = BindableProperty.Create("HandleLoginErrorCommand", typeof(ICommand), typeof(GoogleLoginButton), null, BindingMode.OneWay);

		public ICommand HandleLoginErrorCommand 
		{
			get { return GetValue(HandleLoginErrorCommandProperty) as ICommand; }
			set
			{
				if (Equals(HandleLoginErrorCommand, value))
				{
					return;
				}
				SetValue(HandleLoginErrorCommandProperty, value);
				this.OnPropertyChanged("HandleLoginErrorCommand");
			}
		}
    }
}
