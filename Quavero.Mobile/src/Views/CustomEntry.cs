using System.Windows.Input;
using Autofac;
using Quavero.Mobile.Services;
using Xamarin.Forms;

namespace Quavero.Mobile.Views
{
    /// <summary>
    /// Entry carrying border, return-key and focus-chaining settings. Each setter returns early on
    /// an equal value, so PropertyChanged is never raised twice for the same value.
    /// </summary>
    public class CustomEntry : Entry
    {

        /// <summary>
        /// Defaults are radius 0, width 0 and Color.Default. This property is registered under the
        /// EntryCornerRadius name.
        /// </summary>
        public static readonly BindableProperty EntryBorderRadiusProperty =
            BindableProperty.Create(nameof(EntryCornerRadius), typeof(double), typeof(CustomEntry), 0.0, BindingMode.OneWay);

        public static readonly BindableProperty EntryBorderColorProperty =
            BindableProperty.Create(nameof(EntryBorderColor), typeof(Color), typeof(CustomEntry), Color.Default, BindingMode.OneWay);

        public static readonly BindableProperty EntryBorderWidthProperty =
            BindableProperty.Create(nameof(EntryBorderWidth), typeof(double), typeof(CustomEntry), 0.0, BindingMode.OneWay);
        public static readonly BindableProperty ReturnKeyTypeProperty =
            BindableProperty.Create(nameof(ReturnKeyType), typeof(KeyboardReturnType), typeof(CustomEntry), KeyboardReturnType.Default, BindingMode.OneWay);

        /// <summary>
        /// View that OnNext moves to. Null means the return key leads nowhere.
        /// </summary>
        public static readonly BindableProperty NextViewProperty =
            BindableProperty.Create(nameof(NextView), typeof(View), typeof(CustomEntry), null, BindingMode.OneWay);

        public static readonly BindableProperty ReturnKeyClickCommandProperty =
            BindableProperty.Create(nameof(ReturnKeyClickCommand), typeof(ICommand), typeof(CustomEntry), null, BindingMode.OneWay);

        public static readonly BindableProperty IsCustomFocusedProperty =
            BindableProperty.Create(nameof(IsCustomFocused), typeof(bool), typeof(CustomEntry), false, BindingMode.OneWay);
        public static readonly BindableProperty SelectOnFocusProperty =
            BindableProperty.Create(nameof(CustomEntry), typeof(bool), typeof(CustomEntry), false, BindingMode.OneWay);

        /// <summary>
        /// ReturnKeyType raises its change notification with this string, so it must stay equal to
        /// nameof(ReturnKeyType) for listeners comparing names.
        /// </summary>
        public const string ReturnKeyPropertyName = "ReturnKeyType";

        public double EntryCornerRadius
        {
            get => (double)GetValue(EntryBorderRadiusProperty);
            set
            {
                if (EntryCornerRadius == value)
                {
                    return;
                }
                SetValue(EntryBorderRadiusProperty, value);
                OnPropertyChanged(nameof(EntryCornerRadius));
            }
        }

        public Color EntryBorderColor
        {
            get => (Color)GetValue(EntryBorderColorProperty);
            set
            {
                if (EntryBorderColor == value)
                {
                    return;
                }

                SetValue(EntryBorderColorProperty, value);
                OnPropertyChanged(nameof(EntryBorderColor));
            }
        }

        public double EntryBorderWidth
        {
            get => (double)GetValue(EntryBorderWidthProperty);
            set
            {
                if (EntryBorderWidth == value)
                {
                    return;
                }

                SetValue(EntryBorderWidthProperty, value);
                OnPropertyChanged(nameof(EntryBorderWidth));
            }
        }


        public KeyboardReturnType ReturnKeyType
        {
            get => (KeyboardReturnType)GetValue(ReturnKeyTypeProperty);
            set
            {
                if (ReturnKeyType == value)
                {
                    return;
                }

                SetValue(ReturnKeyTypeProperty, value);
                OnPropertyChanged(ReturnKeyPropertyName);
            }
        }

        public View NextView
        {
            get => (View)GetValue(NextViewProperty);
            set
            {
                if (Equals(NextView, value))
                {
                    return;
                }

                SetValue(NextViewProperty, value);
                OnPropertyChanged(nameof(NextView));
            }
        }

        /// <summary>
        /// Only a view whose runtime type is exactly Button gets its command run. Button subclasses
        /// and all other views receive focus instead. A null NextView does nothing.
        /// </summary>
        public void OnNext()
        {

            if (NextView?.GetType() == typeof(Button))
            {
                // The keyboard is hidden on both sides of the command, which receives null as its
                // parameter.
                UtilityImplementation.Current.HideKeyboard();
                ((Button)NextView)?.Command?.Execute(null);
                UtilityImplementation.Current.HideKeyboard();
            }
            else
            {
                NextView?.Focus();
            }
        }

        /// <summary>
        /// Stored for consumers of this control. Nothing in this class invokes it.
        /// </summary>
        public ICommand ReturnKeyClickCommand
        {
            get => (ICommand)GetValue(ReturnKeyClickCommandProperty);
            set
            {
                if (Equals(ReturnKeyClickCommand, value))
                {
                    return;
                }

                SetValue(ReturnKeyClickCommandProperty, value);
                OnPropertyChanged(nameof(ReturnKeyClickCommand));
            }
        }

        public bool IsCustomFocused
        {
            get => (bool)GetValue(IsCustomFocusedProperty);
            set
            {
                if (IsCustomFocused == value)
                {
                    return;
                }

                SetValue(IsCustomFocusedProperty, value);
                OnPropertyChanged(nameof(IsCustomFocused));
            }
        }
        public bool SelectOnFocus
        {
            get => (bool)GetValue(SelectOnFocusProperty);
            set
            {
                if (SelectOnFocus == value)
                {
                    return;
                }

                SetValue(SelectOnFocusProperty, value);
                OnPropertyChanged(nameof(SelectOnFocus));
            }
        }

    }
}
