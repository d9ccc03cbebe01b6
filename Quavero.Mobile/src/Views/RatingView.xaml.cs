using System;
using System.Collections.Generic;
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Quavero.Mobile.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class RatingView : ContentView
	{
		private List<Image> StarViews { get { return new List<Image>() { ImageStar1, ImageStar2, ImageStar3, ImageStar4, ImageStar5 }; } }

		public static readonly BindableProperty StarProperty = BindableProperty.Create("Star", typeof(int), typeof(RatingView), 1, BindingMode.TwoWay, propertyChanged: OnStarPropertyChanged);
		static void OnStarPropertyChanged(BindableObject bindable, object oldValue, object newValue)
		{
			(bindable as RatingView).RefreshView();
		}
		public int Star
		{
			get { return (int)GetValue(StarProperty); }
			set
			{
				if (Star == value)
					return;

				SetValue(StarProperty, value);
				OnPropertyChanged();
			}
		}

		public ICommand SelectStarCommand
		{
			get
			{
				return new Command((star) =>
				{
					// The XAML parameters arrive as strings "1" to "5".
					Star = Convert.ToInt32(star);
				});
			}
		}

		public RatingView()
		{
			InitializeComponent();

			// The default Star of 1 never raises the change callback.
			RefreshView();
		}

		private void RefreshView()
		{
			for (int i = 0; i < StarViews.Count; i++)
			{
				// Fills the first Star images, so Star 3 shows stars one to three filled; values
				// below one leave all empty and above five fill all.
				StarViews[i].Source = i < Star ? "star_selected.png" : "star_empty.png";
			}
		}
	}
}
