using System;
using System.ComponentModel;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using System.Windows.Input;
using Quavero.DTO.Requests;
using Quavero.DTO.Responses;
using Quavero.Enum;
using Quavero.Mobile.Enums;
using Quavero.Mobile.Extensions;
using Quavero.Mobile.Models;
using Quavero.Mobile.Repositories;
using Quavero.Mobile.Services;
using Quavero.Mobile.ViewModels.Base;
using Xamarin.Forms;
using Quavero.Res;

namespace Quavero.Mobile.ViewModels
{
	/// <summary>
	/// View model which allows user to input feedback which will be sent to Quavero.
	/// </summary>
	public class SendFeedbackViewModel : ViewModel, ICanCancelClosing
	{
		private readonly IQuaveroApiService _quaveroApiService;
		private readonly ICityRepository _cityRepository;
		private FeedbackType _feedbackType;
		/// <summary>
		/// Minimum gap between two successful sends.
		/// </summary>
		private static readonly TimeSpan DisableSendButtonTimeout =  TimeSpan.FromSeconds(10);
		/// <summary>
		/// This field is static, so the throttle applies across every instance of this page. It
		/// starts in the past, so the first send after launch is never refused.
		/// </summary>
		private static DateTime _lastFeedbackDate = DateTime.MinValue;
		private string _pageDescription;
		private string _promoterAccessPreText;
		private string _feedbackText;
		private bool _canSendFeedback;
		private string _placeHolder;

		/// <summary>
		/// Initializes a new instance of the <see cref="Quavero.Mobile.ViewModels.SendFeedbackViewModel"/> class. Called from view model locator, no need to call yourself.
		/// </summary>
		/// <param name="app">Quavero application.</param>
		/// <param name="dialogsService">Dialogs service.</param>
		/// <param name="navigationService">Navigation service.</param>
		/// <param name="insightsService">Insights service.</param>
		/// <param name="quaveroApiService">Quavero API service.</param>
		/// <param name="cityRepository">City repository.</param>
		public SendFeedbackViewModel(IApp app, IDialogsService dialogsService, INavigationService navigationService, IInsightsService insightsService, IQuaveroApiService quaveroApiService, ICityRepository cityRepository)
			: base(app, dialogsService, navigationService, insightsService)
		{
			_quaveroApiService = quaveroApiService;
			_cityRepository = cityRepository;
			IsBusy = false;
			PageDescription = QuaveroRes.FeedbackDisclaimer;
		}

		/// <summary>
		/// Handles the connectivity changed event raised by the application.
		/// </summary>
		/// <param name="sender">Sender.</param>
		/// <param name="connectivityChangedEventArgs">Connectivity changed event arguments.</param>
		protected override async void OnConnectivityChanged(object sender,
			Plugin.Connectivity.Abstractions.ConnectivityChangedEventArgs connectivityChangedEventArgs)
		{
			base.OnConnectivityChanged(sender, connectivityChangedEventArgs);

			if (connectivityChangedEventArgs.IsConnected)
			{
				// A feedback request saved while offline is retried when the connection comes
				// back. SendFeedbackFromSavedSettings catches its own exceptions, so this async
				// void handler does not throw.
				await SendFeedbackFromSavedSettings();
			}
		}

		/// <summary>
		/// Called when the page appears for the first time.
		/// </summary>
		public override async void OnAppearing()
		{
			base.OnAppearing();
			// In the promoter licence flow the button stays disabled until the FeedbackText setter
			// counts enough letters.
			if (_feedbackType != FeedbackType.ApplyForPromoterLicense)
			{
				CanSendFeedback = true;
			}

			await SendFeedbackFromSavedSettings();
		}

		/// <summary>
		/// Gets or sets the page description.
		/// </summary>
		/// <value>The page description.</value>
		public string PageDescription
		{
			get
			{
				return _pageDescription;
			}
			set
			{
				if (string.Equals(_pageDescription, value, StringComparison.Ordinal))
				{
					return;
				}

				SetProperty(ref _pageDescription, value);
			}
		}

		/// <summary>
		/// Init the specified args.
		/// </summary>
		/// <param name="args">Arguments.</param>
		public override async void Init(object args)
		{
			base.Init(args);

			// Any argument other than a non-empty club selection means plain feedback.
			var clubsSelectionResult = args as MultipleSelectionResult<Club>;
			if (clubsSelectionResult == null
				|| !clubsSelectionResult.SelectedItems.Any())
			{
				_feedbackType = FeedbackType.Feedback;
				var feedbackText = args as string;
				// A string containing the vote-for-city resource text (ignoring case and outer
				// spaces) switches to the vote flow. The string is kept as a placeholder, so
				// SendCommand refuses it if it is sent unchanged.
				if (!string.IsNullOrWhiteSpace(feedbackText) &&
					feedbackText.ToLower().Trim().Contains(QuaveroRes.VoteForOtherCity.ToLower().Trim()))
				{
					_feedbackType = FeedbackType.VoteForCity;
					_placeHolder = feedbackText;
					FeedbackText = feedbackText;
				}

				return;
			}

			// Flow for Promoter License
			_feedbackType = FeedbackType.ApplyForPromoterLicense;
			PageDescription = QuaveroRes.ApplyForPromoterLicense;
			FeedbackText = string.Empty;
			// Builds the header shown above the user's text and prepended to it when sending. For
			// clubs A and B it reads: IHostAt, A, B, a blank line, then the reason prompt, each on
			// its own line.
			var promoterAccessStringBuilder = new StringBuilder();
			promoterAccessStringBuilder.Append(QuaveroRes.IHostAt);
			promoterAccessStringBuilder.Append("\n");
			foreach (var selectedClub in clubsSelectionResult.SelectedItems)
			{
				 promoterAccessStringBuilder.Append(selectedClub.Name);
				 promoterAccessStringBuilder.Append("\n");
			}

			promoterAccessStringBuilder.Append("\n");
			promoterAccessStringBuilder.Append(QuaveroRes.IWouldBeAnAssetToClubbableBecause);
			promoterAccessStringBuilder.Append("\n");
			PromoterAccessPreText = promoterAccessStringBuilder.ToString();
			// Sending stays disabled until the user types more than 10 letters.
			CanSendFeedback = false;
		}

		/// <summary>
		/// Gets or sets the promoter access pre text.
		/// </summary>
		/// <value>The promoter access pre text.</value>
		public string PromoterAccessPreText
		{
			get
			{
				return _promoterAccessPreText;
			}
			set
			{
				if (string.Equals(_promoterAccessPreText, value, StringComparison.Ordinal))
				{
					return;
				}

				_promoterAccessPreText = value;
				OnPropertyChanged();
			}
		}

		/// <summary>
		/// Gets or sets the feedback text.
		/// </summary>
		/// <value>The feedback text.</value>
		public string FeedbackText
		{
			get
			{
				return _feedbackText;
			}
			set
			{
				if (string.Equals(_feedbackText, value, StringComparison.Ordinal))
				{
					return;
				}

				_feedbackText = value;
				OnPropertyChanged();
				if (!string.IsNullOrWhiteSpace(value)
					&& _feedbackType == FeedbackType.ApplyForPromoterLicense)
				{
					// Only letters count. For example, "12345 abc" gives 3, so sending stays
					// disabled. Empty or whitespace text leaves CanSendFeedback as it was.
					CanSendFeedback = _feedbackText.ToCharArray().Count(char.IsLetter) > 10;
				}
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether this user can send feedback.
		/// </summary>
		/// <value><c>true</c> if can send feedback; otherwise, <c>false</c>.</value>
		public bool CanSendFeedback
		{
			get
			{
				return _canSendFeedback;
			}
			set
			{
				if (_canSendFeedback == value)
				{
					return;
				}

				_canSendFeedback = value;
				OnPropertyChanged();
			}
		}

		/// <summary>
		/// Gets the send command.
		/// </summary>
		/// <value>The send command.</value>
		public ICommand SendCommand
		{
			get
			{
				return new RelayCommandAsync(
					async () =>
					{
						// These early returns happen before the try block, so the page stays open
						// and the user can correct the text.
						if (string.IsNullOrWhiteSpace(FeedbackText)
							|| (!string.IsNullOrEmpty(_placeHolder) && FeedbackText.Trim() == _placeHolder))
						{
							Dialogs.Alert(QuaveroRes.SendFeedbackNonEmpty);
							return;
						}

						// Refuses a send within 10 seconds of the last successful one.
						// _lastFeedbackDate is set only in SendFeedback.
						if (DateTime.Now - _lastFeedbackDate <= DisableSendButtonTimeout)
						{
							Dialogs.Alert(QuaveroRes.FeedbackTooOften);
							return;
						}

						IsBusy = true;
						try
						{
							var feedbackString = FeedbackText;
							if (_feedbackType == FeedbackType.VoteForCity)
							{
								// Offers the first active city whose name appears in the text,
								// ignoring case. If the user accepts, the app switches city, asks
								// the three group and event lists and the clubs to resync, and sends nothing.
								// The finally block still pops to root.
								var cities = await _cityRepository.GetAll(x => x.IsActive && FeedbackText.Trim().ToLower().Contains(x.Name.ToLower()));
								if (cities.Any())
								{
									var switchCity = cities.FirstOrDefault();
									var isSwitch =
										await Dialogs.QuestionAsync(string.Format(QuaveroRes.SuggestExistingCity, switchCity.Name), null, QuaveroRes.Yes, QuaveroRes.No);
									if (isSwitch)
									{
										App.CurrentCity = switchCity;
										Navigation.NotifyViewModel<WhatsOnViewModel>(this, ViewModelNotificationType.ReSync);
										Navigation.NotifyViewModel<UnseenGroupsViewModel>(this, ViewModelNotificationType.ReSync);
										Navigation.NotifyViewModel<SeenGroupsViewModel>(this, ViewModelNotificationType.ReSync);
										Navigation.NotifyViewModel<CityClubsViewModel>(this, ViewModelNotificationType.ReSync);
										return;
									}
								}
							}

							if (_feedbackType == FeedbackType.ApplyForPromoterLicense)
							{
								feedbackString = PromoterAccessPreText + FeedbackText;
							}

							var feedback = new SendFeedbackRequest()
							{
								ClientType = Device.OS.ToClientType(),
								Feedback = feedbackString,
								FeedbackType = _feedbackType,
								UserEmail = App.CurrentUser?.Profile?.Email
							};

							// When offline, only one pending request is kept, under
							// FeedbackToSend. Every path after validation, including errors, ends
							// by popping to root.
							if (!IsOffline)
							{
								await SendFeedback(feedback);

								return;
							}

							// Save the feedback and send it later if connectivity allows it.
							App.SetSetting(AppSettings.FeedbackToSend, feedback);
						}
						catch (Exception ex)
						{
							ReportError(ex, "Can't send the feedback", true, "SendCommand");
						}
						finally
						{
							IsBusy = false;
							await Navigation.PopToRootAsync();
						}
					});
			}
		}

		/// <summary>
		/// Sends the feedback from saved settings.
		/// </summary>
		/// <returns>The feedback from saved settings.</returns>
		private async Task SendFeedbackFromSavedSettings()
		{
			try
			{
				// Runs on appearing and on reconnect. The setting is removed only if SendFeedback
				// completes without throwing. A non-empty server result counts as completing, so a
				// rejected request is removed too. An exception keeps the request for the next
				// attempt.
				var feedback = App.GetSetting<SendFeedbackRequest>(AppSettings.FeedbackToSend, null);
				if (feedback == null)
				{
					return;
				}

				await SendFeedback(feedback);
				App.RemoveSetting(AppSettings.FeedbackToSend);
			}
			catch (Exception ex)
			{
				Insights.ReportException(ex, Severity.Warning);
			}
		}

		/// <summary>
		/// Sends the feedback.
		/// </summary>
		/// <param name="feedback">Feedback.</param>
		private async Task SendFeedback(SendFeedbackRequest feedback)
		{
			var result = await _quaveroApiService.InvokeApiAsync<SendFeedbackRequest, string>(
			"/api/feedback", feedback, HttpMethod.Post);
			// An empty result means success. Any returned text is treated as failure.
			if (string.IsNullOrEmpty(result))
			{
				FeedbackText = string.Empty;
				CanSendFeedback = false;
				Dialogs.Alert(_feedbackType == FeedbackType.Feedback || _feedbackType == FeedbackType.VoteForCity ? QuaveroRes.SendFeedbackSuccess : QuaveroRes.ApplyPromoterSuccess);
				_lastFeedbackDate = DateTime.Now;

				// Re-enable the send button after a delay.
				await Task.Delay(DisableSendButtonTimeout)
					.ContinueWith(_ => CanSendFeedback = true);
				return;
			}

			Dialogs.Alert(QuaveroRes.SendFeedbackFail);
		}

		#region ICanCancelClosing implementation
		public string CancelTitle => QuaveroRes.Cancel;

		public async Task<bool> CanClose()
		{
			// Only null or empty text closes without asking. Whitespace-only text still asks for
			// confirmation.
			if (string.IsNullOrEmpty(FeedbackText))
			{
				return true;
			}

			var response = await Dialogs.QuestionAsync(QuaveroRes.AreYouSureYouWishToCancel, null, QuaveroRes.Yes, QuaveroRes.No);

			return response;
		}
		#endregion ICanCancelClosing implementation
	}
}
