// Stand-in for Xamarin.Forms.Maps.MapSpan (Xamarin.Forms.Maps): the region a map shows, a centre and its
// extent in degrees.
using System;

namespace Xamarin.Forms.Maps
{
	public sealed class MapSpan
	{
		const double EarthCircumferenceMeters = 40075000;

		MapSpan(Position center, double latitudeDegrees, double longitudeDegrees)
		{
			Center = center;
			LatitudeDegrees = latitudeDegrees;
			LongitudeDegrees = longitudeDegrees;
		}

		internal Position Center { get; }

		internal double LatitudeDegrees { get; }

		internal double LongitudeDegrees { get; }

		// The span is the circle's diameter: one degree of latitude is a 360th of the circumference, one of
		// longitude shrinks with the cosine of the latitude.
		public static MapSpan FromCenterAndRadius(Position center, Distance radius)
		{
			var latitudeDegrees = 2 * radius.Meters / EarthCircumferenceMeters * 360;
			var longitudeDegrees = latitudeDegrees / Math.Cos(center.Latitude * Math.PI / 180);
			return new MapSpan(center, Math.Min(latitudeDegrees, 180), Math.Min(longitudeDegrees, 360));
		}
	}
}
