// Stand-in for Xamarin.Forms.Maps.Geocoder (Xamarin.Forms.Maps). Geocoding is an outside service (the platform's
// geocoder) and is not rebuilt: this plain stand-in only reads an address written as "latitude,longitude"
// (invariant culture) and finds no position for any other text.
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;

namespace Xamarin.Forms.Maps
{
	public class Geocoder
	{
		public Task<IEnumerable<Position>> GetPositionsForAddressAsync(string address)
		{
			var parts = (address ?? string.Empty).Split(',');
			if (parts.Length == 2
				&& double.TryParse(parts[0].Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out var latitude)
				&& double.TryParse(parts[1].Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out var longitude))
			{
				return Task.FromResult<IEnumerable<Position>>(new[] { new Position(latitude, longitude) });
			}

			return Task.FromResult(Enumerable.Empty<Position>());
		}
	}
}
