using System;
using System.Windows.Input;
using Xamarin.Forms;
using System.Collections.ObjectModel;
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
	/// Survey screen rating only the app, with optional feedback.
	/// </summary>
	public class RateTheAppViewModel : SurveyQuestionViewModel
	{
		public RateTheAppViewModel (IApp app, IDialogsService dialogsService, INavigationService navigationService, IInsightsService insightsService, ISurveyAnswerRepository surveyAnswerRepository, ISurveyRepository surveyRepository, IGroupRepository groupRepository) : 
				base (app, dialogsService, navigationService, insightsService, surveyAnswerRepository, surveyRepository, groupRepository)
		{
		}

        int _rateAppStar;
        /// <summary>
        /// Private accessor over the _rateAppStar field; the public RateAppStar reads and writes
        /// through it.
        /// </summary>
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
            // Zero means unrated; one star or more enables Done.
            get { return RateAppStar > 0; }
        }

		public ICommand DoneCommand
		{
			get
			{
				return new RelayCommandAsync(async() => {
					// Uses the same question keys as the guest party survey. Unlike that screen,
					// finishing never offers a store review.
					SelectSurveyAnswer(RateAppStar.ToString(), "RateTheApp");
					SelectSurveyAnswer(RateAppFeedback, "FeedbackTheApp");
					await FinishSurvey();
					return;
				}, this);
			}
		}

		public override string QuestionText
		{
			get
			{
				return  "PleaseRateYourExperience";
			}
		}

		public override ObservableCollection<string> PossibleAnswers
		{get
			{
				// No fixed choices; the answer comes from the star and feedback fields.
				return new ObservableCollection<string>();				
			}
		}

        /// <summary>
        /// Per-answer handling does nothing; DoneCommand submits everything at once.
        /// </summary>
        protected override Task WhenAnswered(string answer)
		{
			return Task.FromResult (1);
		}
	}
}
