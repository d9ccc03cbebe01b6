using Quavero.Mobile.Repositories;
using Quavero.Mobile.Services;

namespace Quavero.Mobile.ViewModels
{
    /// <summary>
    /// The guest did not go out for another reason: the reason in words (Finish stays disabled
    /// while it is empty). Finish saves it and ends the survey.
    /// </summary>
    public class WhySurveyFeedbackViewModel : FeedbackQuestionViewModel
    {
        public WhySurveyFeedbackViewModel(IApp app, IDialogsService dialogsService, INavigationService navigationService,
            IInsightsService insightsService, ISurveyAnswerRepository surveyAnswerRepository, ISurveyRepository surveyRepository, IGroupRepository groupRepository)
            : base(app, dialogsService, navigationService, insightsService, surveyAnswerRepository, surveyRepository, groupRepository)
        {
        }

        public override string QuestionText => "WhySurveyFeedback";
    }
}
