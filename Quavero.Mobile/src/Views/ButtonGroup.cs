using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Xamarin.Forms;

namespace Quavero.Mobile.Views
{
    /// <summary>
    /// Horizontal, scrollable row of buttons, one per value of EnumType. Selection is matched by
    /// ToString(), so a SelectedItem string equal to a value's name highlights that value's button.
    /// </summary>
    public class ButtonGroup : ContentView
    {
        #region Fields
        private readonly StackLayout _buttonLayout;
        private readonly Dictionary<object, Button> _buttonsObjectsDictionary;
        private readonly List<object> _items;
        private readonly System.Windows.Input.ICommand _clickedCommand;

        #endregion

        #region Bindable Properties
        /// <summary>
        /// Two-way, so the item of a tapped button flows back to the bound source.
        /// </summary>
        public static readonly BindableProperty SelectedItemProperty = BindableProperty.Create(nameof(SelectedItem), typeof(object), typeof(ButtonGroup),
            default(object), BindingMode.TwoWay);

        public static readonly BindableProperty EnumTypeProperty = BindableProperty.Create(nameof(EnumType), typeof(Type), typeof(ButtonGroup),
            default(object), BindingMode.OneWay);

        public static readonly BindableProperty ExcludeValuesProperty = BindableProperty.Create(nameof(ExcludeValues), typeof(string), typeof(ButtonGroup),
            default(object), BindingMode.OneWay);

        public static readonly BindableProperty SelectionChangedCommandProperty = BindableProperty.Create(nameof(SelectionChangedCommand), typeof(System.Windows.Input.ICommand), typeof(ButtonGroup),
           default(object), BindingMode.OneWay);

        public static readonly BindableProperty SpacingProperty = BindableProperty.Create(nameof(Spacing), typeof(double), typeof(ButtonGroup),
           15d, BindingMode.OneWay);

        public static readonly BindableProperty AnimatedProperty = BindableProperty.Create(nameof(Animated), typeof(bool), typeof(ButtonGroup),
           true, BindingMode.OneWay);

        public static readonly BindableProperty IsSelectEnabledProperty = BindableProperty.Create(nameof(IsSelectEnabled), typeof(bool), typeof(ButtonGroup), true, BindingMode.TwoWay, propertyChanged: OnIsSelectEnabledPropertyChanged);

        /// <summary>
        /// Runs only when the value changes. It walks _items, so buttons added through AddButton
        /// alone are not touched.
        /// </summary>
        private static void OnIsSelectEnabledPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var buttonGroup = bindable as ButtonGroup;
            if (buttonGroup != null)
            {
                foreach (var item in buttonGroup._items)
                {
                    var button = buttonGroup._buttonsObjectsDictionary[item];

                    button.IsEnabled = buttonGroup.IsSelectEnabled;

                    if (!buttonGroup.IsSelectEnabled)
                    {
                        // The selected button's opacity is left as it is; every other button drops
                        // to 0.2 while selection is off.
                        if (!(buttonGroup.SelectedItem != null && buttonGroup.SelectedItem?.ToString() == item.ToString()))
                            button.Opacity = 0.2;
                    }
                    else
                        button.Opacity = 1;
                }

                if (buttonGroup.IsSelectEnabled && buttonGroup.SelectedItem != null)
                    buttonGroup.SetSelectedState();
            }
        }

        #endregion

        #region Properties
        public Type EnumType
        {
            get { return GetValue(EnumTypeProperty) as Type; }
            set
            {
                if (Equals(EnumType, value)) return;
                SetValue(EnumTypeProperty, value);
                OnPropertyChanged();
            }
        }

        public object SelectedItem
        {
            get { return GetValue(SelectedItemProperty); }
            set
            {
                // Tapping the button that is already selected returns here, so
                // SelectionChangedCommand does not run again for that tap.
                if (Equals(SelectedItem, value)) return;
                SetValue(SelectedItemProperty, value);
            }
        }

        public string ExcludeValues
        {
            get { return GetValue(ExcludeValuesProperty) as string; }
            set
            {
                if (string.Equals(ExcludeValues, value, StringComparison.Ordinal)) return;
                SetValue(ExcludeValuesProperty, value);
                OnPropertyChanged();
            }
        }

        public System.Windows.Input.ICommand SelectionChangedCommand
        {
            get { return GetValue(SelectionChangedCommandProperty) as System.Windows.Input.ICommand; }
            set
            {
                if (Equals(SelectionChangedCommand, value)) return;
                SetValue(SelectionChangedCommandProperty, value);
                OnPropertyChanged();
            }
        }


        public double Spacing
        {
            get { return (double)GetValue(SpacingProperty); }
            set
            {
                if ((double)GetValue(SpacingProperty) == value) return;
                SetValue(SpacingProperty, value);
                OnPropertyChanged();
            }
        }

        public bool Animated
        {
            get { return (bool)GetValue(AnimatedProperty); }
            set
            {
                if ((bool)GetValue(AnimatedProperty) == value) return;
                SetValue(AnimatedProperty, value);
                OnPropertyChanged();
            }
        }

        public bool IsSelectEnabled
        {
            get { return (bool)GetValue(IsSelectEnabledProperty); }
            set
            {
                if ((bool)GetValue(IsSelectEnabledProperty) == value) return;
                SetValue(IsSelectEnabledProperty, value);
                OnPropertyChanged();
            }
        }
        #endregion

        #region Constructor
        public ButtonGroup()
        {            
            _buttonsObjectsDictionary = new Dictionary<object, Button>();
            _items = new List<object>();

            BackgroundColor = ExportedColors.ThemeColor;

            // Layout spacing starts at the Spacing default of 15; later changes are copied over in
            // OnPropertyChanged.
            _buttonLayout = new StackLayout()
            {
                Orientation = StackOrientation.Horizontal,
                Spacing = Spacing,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.Center,
                Padding = 5
            };

            HorizontalOptions = LayoutOptions.FillAndExpand;
            VerticalOptions = LayoutOptions.Center;

            var scrolView= new CustomScrollView
            {                
                Content = _buttonLayout,
                Orientation = ScrollOrientation.Horizontal
            };

            Content = scrolView;
                         
            // Each button passes its own item as the parameter, so a tap only assigns SelectedItem
            // and OnPropertyChanged does the rest.
            _clickedCommand = new ViewModels.RelayCommandWithArgs<object>(o =>
            {
                SelectedItem = o;
            });
        }
        #endregion

        #region Methods + Events
        /// <summary>
        /// Throws on null. Builds and lays out a button but does not add the item to _items, which
        /// selection highlighting and IsSelectEnabled rely on.
        /// </summary>
        public void AddButton(object item)
        {
            if (item == null)
                throw new ArgumentNullException(nameof(item));

            // The label is the resource keyed by item.ToString(), and StyleId carries the same
            // key.
            var text = Res.QuaveroRes.ResourceManager.GetResource(item.ToString());

            Button button = new Button
            {
                TextColor = ExportedColors.InverseTextColor,
                Command = _clickedCommand,
                CommandParameter = item,
                BackgroundColor = ExportedColors.ThemeColor,
                StyleId = item.ToString(),
                Text = text,
                BorderWidth = 1d,
                CornerRadius = 10,                
                Padding = 5,
                VerticalOptions = LayoutOptions.CenterAndExpand
            };           

            // Only iOS and Android get an explicit height and font size; other platforms keep the
            // Button defaults.
            switch (Device.RuntimePlatform)
            {
                case Device.iOS:
                    button.HeightRequest = 20;
                    button.FontSize = 12;
                    break;
                case Device.Android:
                    button.HeightRequest = 35;
                    button.FontSize = 14;
                    break;
            }

            _buttonLayout.Children.Add(button);
            _buttonsObjectsDictionary[item] = button;

        }


        /// <summary>
        /// On Android, selection shows as opacity: 1 for the selected button, 0.5 for the rest, or
        /// 0.2 for the rest while selection is off. Other platforms change the border colour
        /// instead. Each animation lasts 200 ms.
        /// </summary>
        private void SetSelectedState()
        {
            if (_items == null)
                return;

            foreach (var item in _items)
            {
                var button = _buttonsObjectsDictionary[item];
                if (button == null)
                    return;

                var isSelected = SelectedItem?.ToString() == item.ToString();

                if (Device.RuntimePlatform == Device.Android)
                { 
                    button.FadeTo(isSelected ? 1 : (IsSelectEnabled ? 0.5: 0.2), 200, Easing.CubicInOut).RunAsynchronously();
                }
                else
                {
                    button.BorderColor = isSelected ? ExportedColors.InverseTextColor : ExportedColors.ThemeColor;
                }

                // The selected button grows to 1.15 and every other button returns to scale 1.
                if (Animated)
                    button.ScaleTo(isSelected ? 1.15 : 1, 200, Easing.CubicInOut).RunAsynchronously();
            }
        }

        protected override void OnPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string propertyName = null)
        {
            base.OnPropertyChanged(propertyName);

            // A new EnumType drops all old buttons and rebuilds them from Enum.GetValues.
            // ExcludeValues is applied again to each rebuilt button.
            if (propertyName == EnumTypeProperty.PropertyName && EnumType != null)
            {
                _items.Clear();
                _buttonsObjectsDictionary.Clear();
                _buttonLayout.Children.Clear();
                foreach (var enumValue in System.Enum.GetValues(EnumType).OfType<object>().ToList())
                {
                    _items.Add(enumValue);
                    AddButton(enumValue);
                }
                ApplyExcludeValues();

                if (SelectedItem != null)
                {
                    SetSelectedState();
                }
            }
            else if (propertyName == IsEnabledProperty.PropertyName)
            {
                // Only Button children are ever added to the layout, so the cast in this loop
                // holds.
                foreach (Button button in _buttonLayout.Children)
                {
                    if (button != null)
                        button.IsEnabled = this.IsEnabled;
                }
            }
            else if (propertyName == SelectedItemProperty.PropertyName && SelectedItem != null)
            {
                // A null SelectedItem skips this branch, so old highlights stay and the command
                // does not run.
                SetSelectedState();

                if (SelectionChangedCommand != null)
                {
                    // The command receives the new item and runs only when CanExecute allows it.
                    if (SelectionChangedCommand.CanExecute(SelectedItem))
                        SelectionChangedCommand.Execute(SelectedItem);
                }

            }
            else if (propertyName == ExcludeValuesProperty.PropertyName)
            {
                ApplyExcludeValues();
            }
            else if (propertyName==SpacingProperty.PropertyName && _buttonLayout.Spacing!=Spacing)
            {
                _buttonLayout.Spacing = Spacing;
            }
        }

        private void ApplyExcludeValues()
        {
            // ExcludeValues is a comma-separated list, trimmed and compared to item.ToString()
            // ignoring case. "a, B" hides the buttons for A and B; null or empty shows every
            // button.
            foreach (var button in _buttonsObjectsDictionary)
            {
                if (string.IsNullOrEmpty(ExcludeValues))
                    button.Value.IsVisible = true;
                else
                {
                    var excludedValues = ExcludeValues.Split(',');
                    button.Value.IsVisible = !excludedValues.Any(x => string.Equals(x.Trim(), button.Key.ToString(), StringComparison.CurrentCultureIgnoreCase));
                }                    
            }
        }     
        #endregion
    }
}
