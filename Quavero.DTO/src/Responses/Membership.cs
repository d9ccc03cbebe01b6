using Quavero.Enum;
using System;

namespace Quavero.DTO.Responses
{
    /// <summary>
    /// Record of one user's membership in one club. Type holds one of the string constants below,
    /// and Value is read according to that Type.
    /// </summary>
    public class Membership: BaseDTO
    {
        #region Properties
        /// <summary>
        /// UserId and ClubId together identify which member and which club this record links.
        /// </summary>
        public string UserId { get; set; }
        public string ClubId { get; set; }

        /// <summary>
        /// Type of the membership, eg. Premium,TableBlock.. 
        /// </summary>
        public string Type { get; set; }
        /// <summary>
        /// Value of <see cref="Type"/>
        /// </summary>
        public string Value { get; set; }
        /// <summary>
        /// Access level is kept separately from Type, so a member's kind and access level can
        /// change independently.
        /// </summary>
        public AccessType AccessType { get; set; } 
        #endregion

        #region Membership Permission Types

        /// <summary>
        /// Statuses the Member can have
        /// </summary>
        public static readonly string TableBlock = "TableBlock";

        #region Members with Roles (Can administer a club)

        /// <summary>
        /// Membership type for a Club Administrator
        /// </summary>
        public static readonly string ClubAdmin = "ClubAdmin";

        #endregion

        #region Members over (under) a limit

        /// <summary>
        /// Type strings are compared by exact, case-sensitive text. Renaming a constant's value
        /// breaks matching against memberships already stored with the old text.
        /// </summary>
        public static readonly string Premium = "Premium";
        public static readonly string RatingPenalty = "RatingPenalty";

        #endregion

        #region Friends with special Roles (modeling agencies, promoters, invites)

        /// <summary>
        /// Membership type for a Model Agency
        /// </summary>
        public static readonly string ModelAgency = "ModelAgency";
        /// <summary>
        /// Flags recruiter
        /// </summary>
        public static readonly string PromoterRecruiter = "PromoterRecruiter";
        /// <summary>
        /// Flags Brand Ambassador
        /// </summary>
        public static readonly string BA = "BA";

        #endregion

        #endregion
    }
}
