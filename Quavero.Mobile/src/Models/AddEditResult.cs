using Quavero.Mobile.Enums;

namespace Quavero.Mobile.Models
{
    /// <summary>
    /// What an add/edit page hands back; Cancelled until saved.
    /// </summary>
    public class AddEditResult<T>
    {
        public AddEditResultStatus Status { get; set; } = AddEditResultStatus.Cancelled;

        public T Model { get; set; }
    }
}
