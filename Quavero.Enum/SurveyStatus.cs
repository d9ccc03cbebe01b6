namespace Quavero.Enum
{
    public enum SurveyStatus
    {
        Todo,
        Done
    }
}
