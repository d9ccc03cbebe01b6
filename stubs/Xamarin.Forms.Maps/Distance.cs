// Stand-in for Xamarin.Forms.Maps.Distance (Xamarin.Forms.Maps): a length kept in meters.
namespace Xamarin.Forms.Maps
{
	public struct Distance
	{
		Distance(double meters)
		{
			Meters = meters;
		}

		internal double Meters { get; }

		public static Distance FromKilometers(double kilometers) => new Distance(kilometers * 1000);
	}
}
