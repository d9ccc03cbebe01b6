using System;
using System.Windows.Input;
using Xamarin.Forms;
using System.Collections.ObjectModel;
using System.Linq;
using Quavero.Mobile.Repositories;
using Quavero.Mobile.Services;
using Quavero.DTO.Responses;
using System.Threading.Tasks;
using Quavero.Res;
using Quavero.Enum;
using Microsoft.WindowsAzure.MobileServices;

namespace Quavero.Mobile.ViewModels
{
	/// <summary>
	/// Post-night survey rating the club, the promoter and the app, each with optional feedback
	/// text.
	/// </summary>
	public class RateGuestPartyViewModel : SurveyQuestionViewModel
	{
		IAppStoreService _appStoreService;
		public RateGuestPartyViewModel (IApp app, IDialogsService dialogsService, INavigationService navigationService, IInsightsService insightsService, ISurveyAnswerRepository surveyAnswerRepository, ISurveyRepository surveyRepository, IGroupRepository groupRepository, IAppStoreService appStoreService) : 
				base (app, dialogsService, navigationService, insightsService, surveyAnswerRepository, surveyRepository, groupRepository)
		{
			_appStoreService = appStoreService;
		}

        int rateClubStar;
        public int RateClubStar
        {
            get { return rateClubStar; }
            set
            {
                if (rateClubStar == value)
                    return;
                rateClubStar = value;
                OnPropertyChanged("RateClubStar");
                // IsDoneEnable depends on all three star ratings, so every star setter raises it.
                OnPropertyChanged("IsDoneEnable");
            }
        }

        /// <summary>
        /// Feedback starts as an empty string, so an untouched field is submitted as "" rather than
        /// null.
        /// </summary>
        string _rateClubFeedback = "";
        public string RateClubFeedback
        {
            get { return _rateClubFeedback; }
            set
            {
                if (String.Equals(_rateClubFeedback, value, StringComparison.Ordinal))
                    return;
                _rateClubFeedback = value;
                OnPropertyChanged("RateClubFeedback");
            }
        }

        int _ratePromoterStar;
        int ratePromoterStar
        {
            get { return _ratePromoterStar; }
            set
            {
                if (_ratePromoterStar == value)
                    return;
                _ratePromoterStar = value;
                OnPropertyChanged("RatePromoterStar");
                OnPropertyChanged("IsDoneEnable");
                OnPropertyChanged("ratePromoterStar");
            }
        }
        public int RatePromoterStar
        {
			get { return ratePromoterStar; }
			set
			{
                // Compares against the current value, then writes through the private property,
                // which holds the storage and raises its own notifications.
                if (RatePromoterStar == value)
					return;
				ratePromoterStar = value;
                OnPropertyChanged("RatePromoterStar");
				OnPropertyChanged("IsDoneEnable");
			}
        }

        string _ratePromoterFeedback = "";
        public string RatePromoterFeedback
        {
            get { return _ratePromoterFeedback; }
            set
            {
                if (String.Equals(_ratePromoterFeedback, value, StringComparison.Ordinal))
                    return;
                _ratePromoterFeedback = value;
                OnPropertyChanged("RatePromoterFeedback");
            }
        }

        int _rateAppStar;
        int rateAppStar
        {
            get { return _rateAppStar; }
            set
            {
                if (_rateAppStar == value)
                    return;
                _rateAppStar = value;
                OnPropertyChanged("RateAppStar");
                OnPropertyChanged("IsDoneEnable");
                OnPropertyChanged("rateAppStar");
            }
        }
        public int RateAppStar
        {
            get { return rateAppStar; }
            set
            {
                if (RateAppStar == value)
                    return;
                rateAppStar = value;
                OnPropertyChanged("RateAppStar");
                OnPropertyChanged("IsDoneEnable");
            }
        }

        string _rateAppFeedback = "";
        public string RateAppFeedback
        {
            get { return _rateAppFeedback; }
            set
            {
                if (String.Equals(_rateAppFeedback, value, StringComparison.Ordinal))
                    return;
                _rateAppFeedback = value;
                OnPropertyChanged("RateAppFeedback");
            }
        }

        public bool IsDoneEnable
        {
            // Zero means not yet rated; Done stays disabled until all three ratings are at least
            // one star.
            get { return RateClubStar > 0 && RatePromoterStar > 0 && RateAppStar > 0; }
        }

		public ICommand DoneCommand
		{
			get
			{
                return new RelayCommandAsync(async() => {
					// Each rating and feedback is stored under a fixed question key before
					// FinishSurvey submits the survey.
					SelectSurveyAnswer(RateClubStar.ToString(), "RateTheClub");
					SelectSurveyAnswer(RateClubFeedback, "FeedbackTheClub");
					SelectSurveyAnswer(RatePromoterStar.ToString(), "RateThePromoter");
					SelectSurveyAnswer(RatePromoterFeedback, "FeedbackThePromoter");
					SelectSurveyAnswer(RateAppStar.ToString(), "RateTheApp");
					SelectSurveyAnswer(RateAppFeedback, "FeedbackTheApp");
                    await FinishSurvey();
                    if(Survey != null && Survey.Answers != null)
                    {
                        // Looks up the earlier "DidYouGoOut" answer from this same survey.
                        var answer = Survey.Answers.FirstOrDefault(x => x.QuestionText == "DidYouGoOut");
                        // Checks run left to right and stop at the first false one, so the store
                        // dialog appears only for a five-star app rating from someone who answered
                        // Yes, and the store opens only if they accept.
                        if(rateAppStar == 5 && answer != null && answer.ResultText == QuaveroRes.Yes && await Dialogs.QuestionAsync(QuaveroRes.RateClubbableInStore, acceptButton: QuaveroRes.Sure, cancelButton: QuaveroRes.Cancel))
                        {
                            this._appStoreService.RateApp();
                        }
                    }

					return;
				}, this);
			}
		}

		public override string QuestionText
		{
			get
			{
                // Returned as a key string, not a localized resource.
                return "PleaseRateYourExperience";
			}
		}

		public override ObservableCollection<string> PossibleAnswers
		{get
			{
				// No fixed choices; answers come from the star and feedback fields.
				return new ObservableCollection<string>();				
			}
		}

        /// <summary>
        /// Nothing happens per answer; all answers are submitted together by DoneCommand.
        /// </summary>
        protected override Task WhenAnswered(string answer)
		{
			return Task.FromResult (1);
		}
	}
}
