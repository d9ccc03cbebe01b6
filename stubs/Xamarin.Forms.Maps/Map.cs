// Stand-in for Xamarin.Forms.Maps.Map (Xamarin.Forms.Maps): a Forms view holding its region, its pins and
// whether the user's location is shown. No platform renderer draws it here.
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Xamarin.Forms.Maps
{
	public class Map : View
	{
		public static readonly BindableProperty IsShowingUserProperty =
			BindableProperty.Create(nameof(IsShowingUser), typeof(bool), typeof(Map), default(bool));

		readonly ObservableCollection<Pin> pins = new ObservableCollection<Pin>();

		public Map()
		{
		}

		public Map(MapSpan region)
		{
			Region = region;
		}

		internal MapSpan Region { get; }

		public bool IsShowingUser
		{
			get => (bool)GetValue(IsShowingUserProperty);
			set => SetValue(IsShowingUserProperty, value);
		}

		public IList<Pin> Pins => pins;
	}
}
