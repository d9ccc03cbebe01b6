using System;
using Quavero.DTO.Responses;

namespace Quavero.Mobile.Models
{
    /// <summary>
    /// Init argument of the event search: the city and the night to search.
    /// </summary>
    public class EventSelectionOptions
    {
        public City City { get; set; }

        public DateTimeOffset Date { get; set; }
    }
}
