using System;
using System.Net.Http;
using System.Threading.Tasks;
using Newtonsoft.Json;
using System.Linq;
using System.Collections.Generic;
using Xamarin.Forms.Maps;

namespace Quavero.Mobile.Helpers
{
    public class GoogleMapsHelper
    {
        /// <summary>
        /// Looks up the address with the Google Geocoding service and returns the location of the
        /// first result. A null address is sent as an empty query. With no result or no geometry,
        /// the default Position (0, 0) is returned. HTTP and network errors from GetStringAsync
        /// reach the caller.
        /// </summary>
        public static async Task<Position> GetPosition(string address)
    {
        // Escaping keeps spaces, commas and ampersands inside the address parameter, so "1 Main
        // St" is sent as "1%20Main%20St".
        var src = "https://maps.googleapis.com/maps/api/geocode/json?key=YOUR_GOOGLE_MAPS_API_KEY&address=" + Uri.EscapeDataString(address ?? string.Empty) + "&sensor=false";

		using (var client = new HttpClient())
        {
            string text = await client.GetStringAsync(src);
            var jsonResult = JsonConvert.DeserializeObject<RootObject>(text);
            // Status is never checked. Only the presence of a location decides whether a real
            // position is returned.
            var position = jsonResult.Results.FirstOrDefault()?.Geometry?.Location;
			if (position != null)
                return new Position(position.Lat, position.Lng);
        }
        return new Position();
    }
    }
    public class Location
    {
        [JsonProperty(PropertyName = "lat")]
        public double Lat { get; set; }

        [JsonProperty(PropertyName = "lng")]
        public double Lng { get; set; }
    }

	public class AddressComponent
	{
	    [JsonProperty(PropertyName = "long_name")]
	    public string LongName { get; set; }

	    [JsonProperty(PropertyName = "short_name")]
	    public string ShortName { get; set; }

	    [JsonProperty(PropertyName = "types")]
	    public List<string> Types { get; set; }
	}

	public class Northeast
	{
	    [JsonProperty(PropertyName = "lat")]
	    public double Lat { get; set; }

	    [JsonProperty(PropertyName = "lng")]
	    public double Lng { get; set; }
	}

	public class Southwest
	{
	    [JsonProperty(PropertyName = "lat")]
	    public double Lat { get; set; }

	    [JsonProperty(PropertyName = "lng")]
	    public double Lng { get; set; }
	}

	public class Viewport
	{
	    [JsonProperty(PropertyName = "northeast")]
	    public Northeast Northeast { get; set; }

	    [JsonProperty(PropertyName = "southwest")]
	    public Southwest Southwest { get; set; }
	}

	public class Geometry
	{
	    [JsonProperty(PropertyName = "location")]
	    public Location Location { get; set; }

	    [JsonProperty(PropertyName = "location_type")]
	    public string LocationType { get; set; }

	    [JsonProperty(PropertyName = "viewport")]
	    public Viewport Viewport { get; set; }
	}

	public class Result
	{
	    [JsonProperty(PropertyName = "address_components")]
	    public List<AddressComponent> AddressComponents { get; set; }

	    [JsonProperty(PropertyName = "formatted_address")]
	    public string FormattedAddress { get; set; }

	    [JsonProperty(PropertyName = "geometry")]
	    public Geometry Geometry { get; set; }

	    [JsonProperty(PropertyName = "partial_match")]
	    public bool PartialMatch { get; set; }

	    [JsonProperty(PropertyName = "place_id")]
	    public string PlaceId { get; set; }

	    [JsonProperty(PropertyName = "types")]
	    public List<string> Types { get; set; }
	}

	/// <summary>
	/// Top-level shape of the geocode JSON response. Only Results is read here.
	/// </summary>
	public class RootObject
	{
	    [JsonProperty(PropertyName = "results")]
	    public List<Result> Results { get; set; }

	    [JsonProperty(PropertyName = "status")]
	    public string Status { get; set; }
	}
}
