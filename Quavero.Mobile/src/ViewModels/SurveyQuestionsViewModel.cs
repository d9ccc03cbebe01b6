using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using Quavero.DTO.Requests;
using Quavero.DTO.Responses;
using Quavero.Mobile.Repositories;
using Quavero.Mobile.Services;
using Quavero.Mobile.ViewModels.Base;
using Quavero.Res;
using Microsoft.AppCenter.Analytics;
using Microsoft.WindowsAzure.MobileServices;
using Xamarin.Forms.Internals;

namespace Quavero.Mobile.ViewModels
{
    /// <summary>
    /// First survey question: is the guest going tonight to the club of the group's accepted offer?
    /// No leads to WhyNotGoingViewModel; any other answer ends the survey.
    /// </summary>
    public class AreYouGoingViewModel : SurveyQuestionViewModel
    {
        private readonly IGroupRepository _groupRepository;
        private readonly IClubRepository _clubRepository;
        private string _questionText;

        public AreYouGoingViewModel(IApp app, IDialogsService dialogsService,
            INavigationService navigationService, IInsightsService insightsService,
            ISurveyAnswerRepository surveyAnswerRepository,ISurveyRepository surveyRepository,
            IGroupRepository groupRepository,IClubRepository clubRepository) 
            : base(app, dialogsService, navigationService, insightsService, surveyAnswerRepository, surveyRepository,groupRepository)
        {
            _groupRepository = groupRepository;
            _clubRepository = clubRepository;
        }

        public override async void Init(object args)
        {
            try
            {
                base.Init(args);
                // The group, then the accepted offer's club, are loaded before the question text
                // is built.
                if (Survey?.Group == null)
                {
                    Survey.Group = await _groupRepository.Get(Survey.GroupId);
                }

                if (Survey?.Group?.AcceptedOffer != null)
                {
                    if (Survey.Group.AcceptedOffer.Club == null)
                    {
                        Survey.Group.AcceptedOffer.Club = await _clubRepository.Get(Survey.Group.AcceptedOffer.ClubId);
                    }

                    // The text takes the club name, then the promoter's first name, and either may
                    // be null. With no accepted offer, QuestionText stays null.
                    _questionText = string.Format(QuaveroRes.AreYouGoingToClubTonight,
                        Survey.Group.AcceptedOffer.Club?.Name, Survey.Group.AcceptedOffer.Promoter?.Profile?.FirstName);
                }

                // This is raised after the awaits, because any binding read QuestionText before it
                // was built.
                OnPropertyChanged(nameof(QuestionText));
            }
            catch (Exception e)
            {
                // An exception leaving an async void method cannot be awaited by the caller, so it
                // is reported here instead.
                ReportError(e);
            }
        }


        public override string QuestionText 
            => _questionText;

        public override ObservableCollection<string> PossibleAnswers
            => new ObservableCollection<string>
            {
                "Yes",
                "Maybe",
                "No"
            };

        protected override SurveyAnswer CreateSurveyAnswerObject(string answerText, string questionText)
            => base.CreateSurveyAnswerObject(answerText, "AreYouGoingToClubTonight");

        protected override async Task WhenAnswered(string answer)
        {
            // The event name is the fixed prefix plus the answer, for example
            // "AreYouGoingToClubTonight-No".
            Insights.TrackEvent("AreYouGoingToClubTonight-" + answer);
            if (answer == QuaveroRes.Yes)
            {
                await FinishSurvey();
            }
            else if (answer == QuaveroRes.No)
            {
                await Navigation.NavigateToAsync<WhyNotGoingViewModel>(Survey);
            }
            else
            {
                await FinishSurvey();
            }
        }

        /// <summary>
        /// With no cancel title and CanClose returning false, the page cannot be dismissed without
        /// answering.
        /// </summary>
        public override string CancelTitle => string.Empty;

        public override Task<bool> CanClose()
        {
            return Task.FromResult(false);
        }

        public override async void OnAppearing()
        {
            // This runs on every appearance, including coming back from the follow-up question,
            // before the question is answered again.
            await SurveyAnswerRepository.DeleteAnswerTree(Survey, "AreYouGoingToClubTonight");
        }
    }

    /// <summary>
    /// Follow-up after No. Any answer is tracked as "WhyNot-" plus the answer and finishes the
    /// survey.
    /// </summary>
    public class WhyNotGoingViewModel : SurveyQuestionViewModel
    {
        public WhyNotGoingViewModel(IApp app, IDialogsService dialogsService,
            INavigationService navigationService, IInsightsService insightsService,
            ISurveyAnswerRepository surveyAnswerRepository, ISurveyRepository surveyRepository,
            IGroupRepository groupRepository) : base(app, dialogsService, navigationService, insightsService, surveyAnswerRepository, surveyRepository,groupRepository)
        {
        }

        public override string QuestionText => "WhyNot";

        public override ObservableCollection<string> PossibleAnswers
            => new ObservableCollection<string>
            {
                "NotGoingOut",
                "PromoterNotResponding",
                "WantBetterOffer",
                "GoingElsewhere",
                "Other"
            };

        protected override async Task WhenAnswered(string answer)
        {
            Insights.TrackEvent("WhyNot-" + answer);
            await FinishSurvey();
        }
    }
}
