using Quavero.DTO.Responses;

namespace Quavero.Mobile
{
    public static class GroupExtensions
    {
        /// <summary>
        /// The minimum spend a new offer to the group starts from: the group's own MinSpend.
        /// </summary>
        public static decimal CalculateMinimumSpend(this Group group)
        {
            return group.MinSpend;
        }
    }
}
