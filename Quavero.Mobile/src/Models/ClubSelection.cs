using Quavero.DTO.Responses;

namespace Quavero.Mobile.Models
{
    public class ClubSelection : Selection<Club>
    {
        public bool IsInHouse { get; set; }

        public bool IsRequested { get; set; }

        public bool IsOffered { get; set; }
    }
}
