using Quavero.DTO.Responses;

namespace Quavero.Mobile.Views
{
    /// <summary>
    /// Repeater whose items are Offer responses.
    /// </summary>
    public class OfferRepeater : RepeaterView<Offer>
    {
        public OfferRepeater()
        {
        }
    }
}
