using System;
using System.Windows.Input;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Quavero.Mobile.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ChatButton : ContentView
    {
        /// <summary>
        /// Defaults of null and 0 leave the inner button without a command and the badge at the 0
        /// set in the XAML.
        /// </summary>
        public static readonly BindableProperty TapCommandProperty =
            BindableProperty.Create(propertyName: "TapCommand", returnType: typeof(ICommand), declaringType: typeof(ContentButton), defaultValue: null, defaultBindingMode: BindingMode.TwoWay);

        public static readonly BindableProperty MessageCountProperty =
           BindableProperty.Create(propertyName: "MessageCount", returnType: typeof(int), declaringType: typeof(HelpButton), defaultValue: 0, defaultBindingMode: BindingMode.TwoWay);

        public static readonly BindableProperty TapCommandParameterProperty =
            BindableProperty.Create(propertyName: "TapCommandParameter", returnType: typeof(object), declaringType: typeof(ContentButton), defaultValue: null, defaultBindingMode: BindingMode.TwoWay);

        public static readonly BindableProperty ChatButtonTitleProperty =
            BindableProperty.Create(propertyName: "ChatButtonTitle", returnType: typeof(string), declaringType: typeof(ContentButton), defaultValue: null, defaultBindingMode: BindingMode.TwoWay);

        public ICommand TapCommand
        {
            get { return (ICommand)GetValue(TapCommandProperty); }
            set
            {
                // Reference comparison: assigning the same command instance again does nothing.
                if (TapCommand == value)
                {
                    return;
                }
                SetValue(TapCommandProperty, value);
                OnPropertyChanged("TapCommand");
            }
        }

        public int MessageCount
        {
            get { return (int)GetValue(MessageCountProperty); }
            set {

                if (MessageCount == value)
                {
                    return;
                }
                SetValue(MessageCountProperty, value);
                OnPropertyChanged("MessageCount");

            }
        }

        public object TapCommandParameter
        {
            get { return GetValue(TapCommandParameterProperty); }
            set
            {
                // The static Equals handles null on either side.
                if (Equals(TapCommandParameter, value))
                {
                    return;
                }
                SetValue(TapCommandParameterProperty, value);
                OnPropertyChanged("TapCommandParameter");
            }
        }

        public string ChatButtonTitle
        {
            get { return (string)GetValue(ChatButtonTitleProperty); }
            set
            {
                // Titles that differ only in letter case under the current culture count as equal,
                // so such a change keeps the old text.
                if (string.Equals(ChatButtonTitle, value, StringComparison.CurrentCultureIgnoreCase))
                {
                    return;
                }
                SetValue(ChatButtonTitleProperty, value);
                OnPropertyChanged("ChatButtonTitle");
            }
        }


        public ChatButton ()
		{
			InitializeComponent ();
		}

        /// <summary>
        /// Each of the four properties is copied onto its inner control here and does not reach the
        /// base handler; other names go to base. SetValue also calls this, so values set by a
        /// binding, which skips the setters, still reach the inner controls.
        /// </summary>
        protected override void OnPropertyChanged(string propertyName)
        {
            if(propertyName == MessageCountProperty.PropertyName)
            {
                chatNewMessageIndicator.NewMessages = MessageCount;
            }
            else if (propertyName == TapCommandProperty.PropertyName)
            {
                contentButton.Command = TapCommand;
            }
            else if (propertyName == TapCommandParameterProperty.PropertyName)
            {
                contentButton.CommandParameter = TapCommandParameter;
            }
            else if(propertyName == ChatButtonTitleProperty.PropertyName)
            {
                chatTitle.Text = ChatButtonTitle;

            }
            else 
            {
                base.OnPropertyChanged(propertyName);
            }
        }
    }
}
