using System;

namespace Quavero.DTO.Responses
{
    /// <summary>
    /// The system columns every synced row shares; BaseDTO implements them with change
    /// notification.
    /// </summary>
    public interface IDTO
    {
        string Id { get; set; }
        DateTimeOffset? CreatedAt { get; set; }
        DateTimeOffset? UpdatedAt { get; set; }
        string Version { get; set; }
        bool Deleted { get; set; }
    }
}
