/*
 * Holds one question and its result text within a survey, linked by both a Survey reference and a
 * SurveyId string. Each setter stores a value and calls NPC only when it differs from the current
 * one.
 */
namespace Quavero.DTO.Responses
{
    public class SurveyAnswer : BaseDTO
    {
        private Survey survey;
        private string surveyId;
        private string questionText;
        private string resultText;

        /// <summary>
        /// Setting Survey neither fills SurveyId nor adds this answer to that survey's Answers.
        /// </summary>
        public virtual Survey Survey { get => survey; set { if (object.Equals(survey, value)) return; survey = value; NPC(nameof(Survey)); } }
        public string SurveyId { get => surveyId; set { if (System.String.Equals(surveyId, value, System.StringComparison.Ordinal)) return; surveyId = value; NPC(nameof(SurveyId)); } }
        public string QuestionText { get => questionText; set { if (System.String.Equals(questionText, value, System.StringComparison.Ordinal)) return; questionText = value; NPC(nameof(QuestionText)); } }
        public string ResultText { get => resultText; set { if (System.String.Equals(resultText, value, System.StringComparison.Ordinal)) return; resultText = value; NPC(nameof(ResultText)); } }
    }
}
