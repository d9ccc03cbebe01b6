namespace Quavero.Enum
{
    /// <summary>
    /// RSVPToColorConverter colours only NotGoing, Waiting and Going; others get its no-answer
    /// colour.
    /// </summary>
    public enum GroupInvitationStatus
    {
        Unknown,
        NotGoing,
        Waiting,
        Going,
        Invited,
        Declined,
        DeclinedByInvitedProfile,
        Cancelled
    }
}
