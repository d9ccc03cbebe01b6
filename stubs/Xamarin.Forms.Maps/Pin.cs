// Stand-in for Xamarin.Forms.Maps.Pin (Xamarin.Forms.Maps): a labelled marker at a position.
namespace Xamarin.Forms.Maps
{
	public class Pin
	{
		public PinType Type { get; set; }

		public Position Position { get; set; }

		public string Label { get; set; }
	}
}
