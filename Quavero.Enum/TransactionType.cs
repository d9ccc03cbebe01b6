namespace Quavero.Enum
{
    public enum TransactionType
    {
        /// <summary>
        /// Values are implicit from zero; Transaction is the default value.
        /// </summary>
        Transaction,
        TransactionByOtherUser,
        Transfer,
        Fee,
        Debit,
        Entrance,
        Tab,
        FutureRelease
    }
}
