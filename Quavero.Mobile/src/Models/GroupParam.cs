using Quavero.DTO.Responses;

namespace Quavero.Mobile.Models
{
    /// <summary>
    /// Init argument that opens a group's details page.
    /// </summary>
    public class GroupParam
    {
        public GroupParam(Group group)
        {
            Group = group;
        }

        public Group Group { get; }
    }
}
