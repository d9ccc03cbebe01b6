using System.Collections.ObjectModel;
using Xamarin.Forms;

namespace Quavero.Mobile.Views
{
    public class AnswerStackList : StackLayout
    {
        public AnswerStackList()
        {
            HorizontalOptions = LayoutOptions.FillAndExpand;
            VerticalOptions = LayoutOptions.CenterAndExpand;
            Padding = 10;
            Spacing = 10;
        }

        /// <summary>
        /// The default collection is created once and shared by every list that never sets Answers.
        /// </summary>
        public static readonly BindableProperty AnswersProperty = BindableProperty.Create("Answers", typeof(ObservableCollection<string>), typeof(AnswerStackList), new ObservableCollection<string>(), BindingMode.OneWay, null, OnStateChanged);

		public ObservableCollection<string> Answers 
		{
			get { return GetValue(AnswersProperty) as ObservableCollection<string>; }
			set
			{
				if (Equals(Answers, value))
				{
					return;
				}
				SetValue(AnswersProperty, value);
				OnPropertyChanged("Answers");
			}
		}

		/// <summary>
		/// This runs only when Answers is replaced, not when items are added or removed. A null
		/// Answers throws in the loop.
		/// </summary>
		public void SetContent()
		{
			Children.Clear();
			foreach (var str in Answers)
			{
				var button = new BorderedButton()
				{
					Text = Quavero.Res.QuaveroRes.ResourceManager.GetResource(str),
					CommandParameter = str
				};
				// SelectCommand is looked up on the inherited binding context, and the parameter
				// is the untranslated answer.
				button.SetBinding(BorderedButton.CommandProperty, "SelectCommand");
				Children.Add(button);
			}
		}
		private static void OnStateChanged(BindableObject bindable, object oldValue, object newValue)
		{
			var instance = (AnswerStackList)bindable;
			instance.Answers = newValue as ObservableCollection<string>;

			instance.SetContent();
		}
	}
}
