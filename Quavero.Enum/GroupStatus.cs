namespace Quavero.Enum
{
    public enum GroupStatus
    {
        /// <summary>
        /// Values are implicit from zero; Open is the default value.
        /// </summary>
        Open,
        Pending,
        WaitingForMoreMembers,
        BookingIsAlive,
        OfferAccepted,
        Accepted,
        AcceptedGuestList,
        AcceptedTableBooking
    }
}
