using System.Globalization;

namespace Quavero.Mobile.Models
{
    /// <summary>
    /// A venue to show on the map: its GPS text "latitude,longitude", or else its address.
    /// </summary>
    public class Coordinates
    {
        public string Name { get; set; }

        public string Address { get; set; }

        public string GPS { get; set; }

        public double? Latitude => Part(0);

        public double? Longitude => Part(1);

        private double? Part(int index)
        {
            var parts = GPS?.Split(',');
            if (parts == null || parts.Length != 2)
                return null;

            double value;
            return double.TryParse(parts[index].Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out value) ? value : (double?)null;
        }
    }
}
