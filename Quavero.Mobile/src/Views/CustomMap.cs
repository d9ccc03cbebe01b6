using Xamarin.Forms.Maps;

namespace Quavero.Mobile.Views
{
	public class CustomMap : Map
	{
		/// <summary>
		/// Opens the map on the given region.
		/// </summary>
		public CustomMap(Xamarin.Forms.Maps.MapSpan region)
			: base(region)
		{
		}

		/// <summary>
		/// Parameterless constructor so the map can be created from XAML.
		/// </summary>
		public CustomMap()
		{
		}
	}
}
