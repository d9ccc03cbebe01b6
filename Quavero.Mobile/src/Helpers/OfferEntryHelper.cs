using Quavero.DTO.Responses;

namespace Quavero.Mobile.Helpers
{
    /// <summary>
    /// The entry texts of a guest-list offer as its page shows them. An offer with free entry and a
    /// price is free for girls and priced for boys; with free entry and no price the entry is free
    /// for all and no price is shown. A paid offer shows its total reward.
    /// </summary>
    public class OfferEntryHelper
    {
        public OfferEntryHelper(Offer offer, string entryPriceText, string entryPriceForBoysText, string totalRewardText,
            string freeEntryForGirlsText, string freeEntryText)
        {
            var priceForBoysOnly = offer.IsFreeEntry && offer.MinSpend > 0;

            IsEntryPriceLabelVisible = offer.IsTableBooking || offer.IsPaid || offer.MinSpend > 0;

            if (offer.IsPaid)
                EntryPriceLabel = totalRewardText;
            else
                EntryPriceLabel = priceForBoysOnly ? entryPriceForBoysText : entryPriceText;

            FreeEntryLabel = priceForBoysOnly ? freeEntryForGirlsText : freeEntryText;
        }

        public bool IsEntryPriceLabelVisible { get; }

        public string EntryPriceLabel { get; }

        public string FreeEntryLabel { get; }
    }
}
