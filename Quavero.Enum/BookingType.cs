namespace Quavero.Enum
{
    public enum BookingType
    {
        /// <summary>
        /// Values are implicit from zero, so inserting a member renumbers later ones.
        /// </summary>
        NotSet,
        GuestList,
        TableBooking,
        BuyTickets,
        CoverCharge,
        GirlsOnly,
        NoTableBooking,
        OpenToAll,
        Package,
        Standard,
        Table,
        Ticket,
        PrivateParty,
        JoinVIPTable
    }
}
