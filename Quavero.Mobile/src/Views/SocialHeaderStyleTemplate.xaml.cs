using System.Windows.Input;

using UXDivers.Artina.Shared;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Quavero.Mobile.Views
{
    public partial class SocialHeaderStyleTemplate : ContentView
    {
        /// <summary>
        /// Defaults of string.Empty raise no change, so each span keeps its XAML placeholder " "
        /// until a different value is set.
        /// </summary>
        public static BindableProperty TextProperty = BindableProperty.Create("Text", typeof(string), typeof(SocialHeaderStyleTemplate), string.Empty, BindingMode.OneWay);
        public static BindableProperty IconTextProperty = BindableProperty.Create("IconText", typeof(string), typeof(SocialHeaderStyleTemplate), string.Empty, BindingMode.OneWay);

        public static BindableProperty CommandIconProperty = BindableProperty.Create("CommandIcon", typeof(string), typeof(SocialHeaderStyleTemplate), string.Empty, BindingMode.OneWay);
        public static BindableProperty CommandTextProperty = BindableProperty.Create("CommandText", typeof(string), typeof(SocialHeaderStyleTemplate), string.Empty, BindingMode.OneWay);

        public static BindableProperty CommandProperty = BindableProperty.Create("Command", typeof(ICommand), typeof(SocialHeaderStyleTemplate), null, BindingMode.OneWay);
        /// <summary>
        /// A default of true matches the label's initial visibility, so no change event is needed
        /// to show it.
        /// </summary>
        public static BindableProperty CommandVisibleProperty = BindableProperty.Create("CommandVisible", typeof(bool), typeof(SocialHeaderStyleTemplate), true, BindingMode.OneWay);

        public SocialHeaderStyleTemplate
        ()
        {
            // CommandLabel and the spans are created here, so the tap recognizer can only be
            // attached after this call.
            InitializeComponent();

            // The recognizer covers the whole label, so a tap on either the icon or the text runs
            // it. Hiding the label also removes the tap target.
            CommandLabel.GestureRecognizers.Add(new TapGestureRecognizer()
            {
                Command = new Mobile.ViewModels.RelayCommandWithArgs<object>((args) =>
                {
                    // With no Command bound, a tap does nothing. args is the recognizer's
                    // CommandParameter, which is never set here.
                    if (this.Command != null) { this.Command.Execute(args); }
                })
            });
        }

        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set
            {
                if (string.Equals(this.Text, value)) { return; }
                SetValue(TextProperty, value);
                OnPropertyChanged("Text");
            }
        }
        public string IconText
        {
            get { return (string)GetValue(IconTextProperty); }
            set
            {
                if (string.Equals(this.IconText, value)) { return; }
                SetValue(IconTextProperty, value);
                OnPropertyChanged("IconText");
            }
        }

        public string CommandIcon
        {
            get { return (string)GetValue(CommandIconProperty); }
            set
            {
                if (string.Equals(this.CommandIcon, value)) { return; }
                SetValue(CommandIconProperty, value);
                OnPropertyChanged("CommandIcon");
            }
        }
        public string CommandText
        {
            get { return (string)GetValue(CommandTextProperty); }
            set
            {
                if (string.Equals(this.CommandText, value)) { return; }
                SetValue(CommandTextProperty, value);
                OnPropertyChanged("CommandText");
            }
        }
        public ICommand Command
        {
            get { return (ICommand)GetValue(CommandProperty); }
            set
            {
                if (object.Equals(this.Command, value)) { return; }
                SetValue(CommandProperty, value);
                OnPropertyChanged("Command");
            }
        }
        public bool CommandVisible
        {
            get { return (bool)GetValue(CommandVisibleProperty); }
            set
            {
                if (this.CommandVisible == value) { return; }
                SetValue(CommandVisibleProperty, value);
                OnPropertyChanged("CommandVisible");
            }
        }
        /// <summary>
        /// Bindings write through SetValue and skip the CLR setters, but SetValue still raises this
        /// method. Copying values into the spans here keeps them in step with bindings, because the
        /// spans have no bindings of their own.
        /// </summary>
        protected override void OnPropertyChanged(string propertyName)
        {
            base.OnPropertyChanged(propertyName);

            if (propertyName == TextProperty.PropertyName)
            {
                TextSpan.Text = this.Text;
            }

            if (propertyName == IconTextProperty.PropertyName)
            {
                IconSpan.Text = this.IconText;
            }

            if (propertyName == CommandTextProperty.PropertyName)
            {
                CommandTextSpan.Text = this.CommandText;
            }

            if (propertyName == CommandIconProperty.PropertyName)
            {
                CommandIconSpan.Text = this.CommandIcon;
            }

            if (propertyName == CommandVisibleProperty.PropertyName)
            {
                CommandLabel.IsVisible = this.CommandVisible;
            }

        }
    }
}
