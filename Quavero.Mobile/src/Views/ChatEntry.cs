using System.Windows.Input;
using Xamarin.Forms;
using Quavero.Mobile.ViewModels;

namespace Quavero.Mobile.Views
{
	/// <summary>
	/// Entry with a one-way bindable SendCommand and the chat keyboard.
	/// </summary>
	public class ChatEntry : Entry
	{
        #region Bindable Properties
        public static readonly BindableProperty SendCommandProperty = BindableProperty.Create(nameof(SendCommand), typeof(ICommand), typeof(ChatEntry),
			default(object), BindingMode.OneWay);
        #endregion

        #region Properties
        public ICommand SendCommand
        {
            get { return GetValue(SendCommandProperty) as ICommand; }
            set
            {
                if (Equals(SendCommand, value)) return;
                SetValue(SendCommandProperty, value);
                OnPropertyChanged();
            }
        }
        #endregion

        #region Constructor
        public ChatEntry()
        {
            // Set once at construction; a Keyboard assigned later replaces it.
            Keyboard = Keyboard.Chat;
        }
        #endregion
    }
}
