namespace Quavero.Enum
{
    public enum SurveyType
    {
        /// <summary>
        /// Values are implicit from zero; BookingConfirmation is the default value.
        /// </summary>
        BookingConfirmation,
        HostRating,
        UserRating
    }
}
