namespace Quavero.Enum
{
    public enum TransactionStatus
    {
        /// <summary>
        /// TransactionStatusOpacityConverter dims the three Pending states; list any new pending
        /// state there too.
        /// </summary>
        New,
        Pending,
        Unpaid,
        Confirmed,
        ConfirmedPending,
        Challenged,
        ChallengedPending,
        ChallengedDispute
    }
}
