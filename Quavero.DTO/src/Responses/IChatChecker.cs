namespace Quavero.DTO.Responses
{
    /// <summary>
    /// Declares no members; implementing it only marks a type.
    /// </summary>
    public interface IChatChecker
    {
    }
}
