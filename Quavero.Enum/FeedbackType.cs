namespace Quavero.Enum
{
    public enum FeedbackType
    {
        /// <summary>
        /// Values are implicit from zero; Feedback is the default value.
        /// </summary>
        Feedback,
        ReportUser,
        VoteForCity,
        ApplyForPromoterLicense
    }
}
