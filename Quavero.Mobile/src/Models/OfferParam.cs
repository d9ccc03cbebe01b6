using Quavero.DTO.Responses;

namespace Quavero.Mobile.Models
{
    /// <summary>
    /// Init argument of an offer chat; IsReadOnly opens it as history.
    /// </summary>
    public class OfferParam
    {
        public Offer Offer { get; set; }

        public bool IsReadOnly { get; set; }
    }
}
