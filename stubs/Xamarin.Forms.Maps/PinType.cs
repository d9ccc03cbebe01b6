// Stand-in for Xamarin.Forms.Maps.PinType (Xamarin.Forms.Maps).
namespace Xamarin.Forms.Maps
{
	public enum PinType
	{
		Generic,
		Place
	}
}
