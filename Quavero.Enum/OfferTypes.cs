namespace Quavero.Enum
{
    public enum OfferTypes
    {
        /// <summary>
        /// Values are implicit from zero, so inserting a member renumbers later ones.
        /// </summary>
        GroupOffer,
        QuickOffer,
        TableBooking,
        FreeEntry,
        Discount,
        PeopleOnTheDoor
    }
}
