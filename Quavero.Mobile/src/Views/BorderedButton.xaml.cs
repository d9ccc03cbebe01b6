using System;
using System.Runtime.CompilerServices;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Quavero.Mobile.Views
{
    public partial class BorderedButton : ContentButton
    {
        public BorderedButton()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The changed callback runs only when the value differs, so with the null default the
        /// label is untouched until Text is first set to a non-null value.
        /// </summary>
        public static readonly BindableProperty TextProperty = BindableProperty.Create("Text", typeof(string), typeof(BorderedButton), null, BindingMode.OneWay, null, OnTextChanged);
		
        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set
            {
                if (string.Equals(Text, value, StringComparison.Ordinal))
                {
                    return;
                }
                SetValue(TextProperty, value);
                this.OnPropertyChanged("Text");
            }
        }

        public static readonly BindableProperty Text2Property = BindableProperty.Create("Text2", typeof(string), typeof(BorderedButton), null, BindingMode.OneWay, null, OnText2Changed);

	    public string Text2
	    {
		    get { return (string)GetValue(Text2Property); }
		    set
		    {
			    if (string.Equals(Text2, value, StringComparison.Ordinal))
			    {
				    return;
			    }
			    SetValue(Text2Property, value);
			    this.OnPropertyChanged("Text2");
		    }
	    }

	    /// <summary>
	    /// The default is zero on every side and the callback fires only on a change, so the Border
	    /// keeps its XAML thickness of 2 until a non-zero value is set.
	    /// </summary>
	    public static readonly BindableProperty StrokeThicknessProperty = BindableProperty.Create("StrokeThickness", typeof(Thickness), typeof(BorderedButton), default(Thickness), BindingMode.OneWay, null, OnStrokeThicknessChanged);

	    public Thickness StrokeThickness
	    {
		    get { return (Thickness)GetValue(StrokeThicknessProperty); }
		    set
		    {
			    if (StrokeThickness == value)
			    {
				    return;
			    }
			    SetValue(StrokeThicknessProperty, value);
			    this.OnPropertyChanged("StrokeThickness");
		    }
	    }

	    public static readonly BindableProperty LineBreakProperty = BindableProperty.Create("LineBreak", typeof(LineBreakMode), typeof(BorderedButton), LineBreakMode.WordWrap, BindingMode.OneWay, null, OnLineBreakChanged);

	    public LineBreakMode LineBreak
	    {
		    get { return (LineBreakMode)GetValue(LineBreakProperty); }
		    set
		    {
			    if (LineBreak == value)
			    {
				    return;
			    }
			    SetValue(LineBreakProperty, value);
			    this.OnPropertyChanged("LineBreak");
		    }
	    }

	    public void SetLabelText(string text)
        {
            Label.Text = text;
        }

        public void SetLabel2Text(string text)
        {
            // Whitespace-only text counts as empty and hides the second line, and Label2.Text is
            // left as it was.
            if (!string.IsNullOrWhiteSpace(text))
            {
                Label2.IsVisible = true;
                Label2.Text = text;
            }
            else
            {
                Label2.IsVisible = false;
            }
        }

	    public void SetStrokeThickness(Thickness strokeThickness)
	    {
		    Border.StrokeThickness = strokeThickness;
	    }

	    private static void OnTextChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var instance = (BorderedButton)bindable;
            var value = (string)newValue;
            instance.SetLabelText(value);
        }

        private static void OnText2Changed(BindableObject bindable, object oldValue, object newValue)
	    {
		    var instance = (BorderedButton)bindable;
		    var value = (string)newValue;
		    instance.SetLabel2Text(value);
	    }

	    private static void OnStrokeThicknessChanged(BindableObject bindable, object oldValue, object newValue)
	    {
		    var instance = (BorderedButton)bindable;
		    var value = (Thickness)newValue;
		    instance.SetStrokeThickness(value);
	    }

	    /// <summary>
	    /// IsEnabled changes arrive here by name, so a disabled button is drawn at half opacity and
	    /// an enabled one fully opaque.
	    /// </summary>
	    protected override void OnPropertyChanged(string propertyName = null)
        {
            base.OnPropertyChanged(propertyName);

            if (propertyName == VisualElement.IsEnabledProperty.PropertyName)
            {
                Opacity = IsEnabled ? 1.0 : 0.5;
            }
        }

	    private static void OnLineBreakChanged(BindableObject bindable, object oldValue, object newValue)
	    {
		    var instance = (BorderedButton)bindable;
		    var value = (LineBreakMode)newValue;

		    instance.Label.LineBreakMode = value;
		    // Only NoWrap changes MaxLines, cutting both labels to one line. Other modes leave
		    // MaxLines as it was, which is 2 from the XAML unless NoWrap was set before.
		    if (value == LineBreakMode.NoWrap)
		    {
			    instance.Label.MaxLines = 1;
				instance.Label2.MaxLines = 1;
		    }
		    instance.Label2.LineBreakMode = value;
	    }
	}
}
