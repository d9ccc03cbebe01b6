using System.Windows.Input;
using Quavero.Res;
using Xamarin.Forms;

namespace Quavero.Mobile.Views
{
    /// <summary>
    /// Shows Text, followed by an EditCommandText link while IsEditMode allows editing. Tapping the
    /// link turns IsSetTitle on and runs EditCommand; while IsSetTitle is on, an entry bound to
    /// TextEdit and a save button replace the text. Saving (the button or the entry's return key)
    /// runs SaveCommand and turns IsSetTitle off. IsSetTitle and TextEdit flow back to their
    /// bindings.
    /// </summary>
    public class EditableText : ContentView
    {
        private readonly Label _text;
        private readonly Label _editLink;
        private readonly Entry _entry;
        private readonly Button _saveButton;

        public static readonly BindableProperty TextProperty =
            BindableProperty.Create(nameof(Text), typeof(string), typeof(EditableText), null,
                propertyChanged: (bindable, oldValue, newValue) => ((EditableText)bindable)._text.Text = (string)newValue);

        public static readonly BindableProperty TextEditProperty =
            BindableProperty.Create(nameof(TextEdit), typeof(string), typeof(EditableText), null, BindingMode.TwoWay);

        public static readonly BindableProperty EditCommandProperty =
            BindableProperty.Create(nameof(EditCommand), typeof(ICommand), typeof(EditableText), null);

        public static readonly BindableProperty EditCommandTextProperty =
            BindableProperty.Create(nameof(EditCommandText), typeof(string), typeof(EditableText), null,
                propertyChanged: (bindable, oldValue, newValue) => ((EditableText)bindable)._editLink.Text = (string)newValue);

        public static readonly BindableProperty SaveCommandProperty =
            BindableProperty.Create(nameof(SaveCommand), typeof(ICommand), typeof(EditableText), null);

        public static readonly BindableProperty IsEditModeProperty =
            BindableProperty.Create(nameof(IsEditMode), typeof(bool), typeof(EditableText), false,
                propertyChanged: (bindable, oldValue, newValue) => ((EditableText)bindable).RefreshVisibility());

        public static readonly BindableProperty IsSetTitleProperty =
            BindableProperty.Create(nameof(IsSetTitle), typeof(bool), typeof(EditableText), false, BindingMode.TwoWay,
                propertyChanged: (bindable, oldValue, newValue) => ((EditableText)bindable).RefreshVisibility());

        public EditableText()
        {
            _text = new Label { VerticalOptions = LayoutOptions.Center };
            _editLink = new Label
            {
                TextDecorations = TextDecorations.Underline,
                VerticalOptions = LayoutOptions.Center
            };
            _editLink.SetDynamicResource(Label.TextColorProperty, "LinkColor");
            _editLink.GestureRecognizers.Add(new TapGestureRecognizer { Command = new Command(Edit) });
            _entry = new Entry { HorizontalOptions = LayoutOptions.FillAndExpand };
            // Bound with this view as source, not the inherited BindingContext, so the entry
            // always edits TextEdit.
            _entry.SetBinding(Entry.TextProperty, new Binding(nameof(TextEdit), BindingMode.TwoWay, source: this));
            _entry.Completed += (sender, e) => Save();
            _saveButton = new Button { Text = QuaveroRes.Save, Command = new Command(Save) };

            Content = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Children = { _text, _editLink, _entry, _saveButton }
            };
            // Defaults raise no propertyChanged, so the starting state (text only, no link) is set
            // here.
            RefreshVisibility();
        }

        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }

        public string TextEdit
        {
            get { return (string)GetValue(TextEditProperty); }
            set { SetValue(TextEditProperty, value); }
        }

        public ICommand EditCommand
        {
            get { return (ICommand)GetValue(EditCommandProperty); }
            set { SetValue(EditCommandProperty, value); }
        }

        public string EditCommandText
        {
            get { return (string)GetValue(EditCommandTextProperty); }
            set { SetValue(EditCommandTextProperty, value); }
        }

        public ICommand SaveCommand
        {
            get { return (ICommand)GetValue(SaveCommandProperty); }
            set { SetValue(SaveCommandProperty, value); }
        }

        public bool IsEditMode
        {
            get { return (bool)GetValue(IsEditModeProperty); }
            set { SetValue(IsEditModeProperty, value); }
        }

        public bool IsSetTitle
        {
            get { return (bool)GetValue(IsSetTitleProperty); }
            set { SetValue(IsSetTitleProperty, value); }
        }

        private void Edit()
        {
            // Switched on before EditCommand runs, so the entry is shown even when the command is
            // null or cannot execute.
            IsSetTitle = true;
            Execute(EditCommand);
        }

        private void Save()
        {
            // The command runs first, while TextEdit still holds what was typed. Editing then ends
            // whether or not the command could execute.
            Execute(SaveCommand);
            IsSetTitle = false;
        }

        private static void Execute(ICommand command)
        {
            // Both commands get a null parameter.
            if (command != null && command.CanExecute(null))
            {
                command.Execute(null);
            }
        }

        private void RefreshVisibility()
        {
            _text.IsVisible = !IsSetTitle;
            _editLink.IsVisible = IsEditMode && !IsSetTitle;
            // The entry and save button follow IsSetTitle alone, so they stay shown even if
            // IsEditMode goes off mid-edit.
            _entry.IsVisible = IsSetTitle;
            _saveButton.IsVisible = IsSetTitle;
        }
    }
}
