/*
 * Holds one survey tied to a user and a group, with its type, status and answers. Each setter
 * returns early when the new value equals the stored one; otherwise it stores the value and calls
 * NPC with the property's name.
 */
using System.Collections.ObjectModel;
using Quavero.Enum;

namespace Quavero.DTO.Responses
{
    public class Survey : BaseDTO
    {
        private SurveyType surveyType;
        private User user;
        private string userId;
        private Group group;
        private string groupId;
        private SurveyStatus surveyStatus;
        private ObservableCollection<SurveyAnswer> answers;

        public SurveyType SurveyType { get => surveyType; set { if (surveyType == value) return; surveyType = value; NPC(nameof(SurveyType)); } }
        /// <summary>
        /// User and UserId are set separately, so assigning one leaves the other as it was.
        /// </summary>
        public virtual User User { get => user; set { if (object.Equals(user, value)) return; user = value; NPC(nameof(User)); } }
        /// <summary>
        /// The comparison is ordinal, so "abc" and "ABC" differ and a case-only change still calls
        /// NPC.
        /// </summary>
        public string UserId { get => userId; set { if (System.String.Equals(userId, value, System.StringComparison.Ordinal)) return; userId = value; NPC(nameof(UserId)); } }
        public virtual Group Group { get => group; set { if (object.Equals(group, value)) return; group = value; NPC(nameof(Group)); } }
        public string GroupId { get => groupId; set { if (System.String.Equals(groupId, value, System.StringComparison.Ordinal)) return; groupId = value; NPC(nameof(GroupId)); } }
        public SurveyStatus SurveyStatus { get => surveyStatus; set { if (surveyStatus == value) return; surveyStatus = value; NPC(nameof(SurveyStatus)); } }
        /// <summary>
        /// Only assigning a different collection reaches NPC here; adding or removing items in the
        /// same collection does not pass through this setter.
        /// </summary>
        public ObservableCollection<SurveyAnswer> Answers { get => answers; set { if (object.Equals(answers, value)) return; answers = value; NPC(nameof(Answers)); } }
    }
}
