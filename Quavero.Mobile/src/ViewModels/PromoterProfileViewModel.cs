using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Quavero.DTO.Responses;
using Quavero.Mobile.Extensions;
using Quavero.Mobile.Helpers;
using Quavero.Mobile.Repositories;
using Quavero.Mobile.Services;
using Xamarin.Forms;
using Quavero.Res;

namespace Quavero.Mobile.ViewModels
{
	/// <summary>
	/// ViewModel for public view of promoter in Quavero
	/// </summary>
	public class PromoterProfileViewModel : GroupedListViewModel<Event, DateTime>
	{
		private readonly IChatMessageRepository _chatMessageRepository;
		private readonly IFriendshipRepository _friendshipRepository;
		private User _promoter;
		private Friendship _friendship;
		private ObservableCollection<ChatMessage> _messages;
		private int _countNewMessages;

		/// <summary>
		/// Initializes a new instance of the <see cref="PromoterProfileViewModel"/> class.
		/// </summary>
		/// <param name="eventRepository">Event repository.</param>
		/// <param name="app">Quavero application.</param>
		/// <param name="dialogsService">Dialogs service.</param>
		/// <param name="navigationService">Navigation service.</param>
		/// <param name="insightsService">Insights service.</param>
		/// <param name="chatMessageRepository">Chat message repository.</param>
		/// <param name="friendshipRepository">Friendship repository.</param>
		public PromoterProfileViewModel(IEventRepository eventRepository, IApp app, IDialogsService dialogsService, INavigationService navigationService, IInsightsService insightsService, IChatMessageRepository chatMessageRepository, IFriendshipRepository friendshipRepository)
		: base(eventRepository, app, dialogsService, navigationService, insightsService)
		{
			_chatMessageRepository = chatMessageRepository;
			_friendshipRepository = friendshipRepository;
		}

		/// <summary>
		/// Gets the promoter public data.
		/// </summary>
		/// <value>The promoter.</value>
		public User Promoter
		{
			get
			{
				return _promoter;
			}
			set
			{
				if (Equals(_promoter, value))
				{
					return;
				}

				_promoter = value;
				OnPropertyChanged();
			} 
		}

		/// <summary>
		/// Gets or sets the messages.
		/// </summary>
		/// <value>The messages.</value>
		public ObservableCollection<ChatMessage> Messages
		{
			get
			{
				return _messages;
			}
			set
			{
				if (Equals(_messages, value))
				{
					return;
				}

				_messages = value;
				// IsChatMessage is derived from Messages, so it must be raised whenever Messages
				// changes.
				OnPropertyChanged("IsChatMessage");
				OnPropertyChanged();
			}
		}

		/// <summary>
		/// Determines if the promoter has any messages
		/// </summary>
		/// <value><c>true</c> if is chat message; otherwise, <c>false</c>.</value>
		public bool IsChatMessage => Messages != null && Messages.Any();

		/// <summary>
		/// Gets or sets the count new messages.
		/// </summary>
		/// <value>The count new messages.</value>
		public int CountNewMessages
		{
			get
			{
				return _countNewMessages;
			}
			set
			{
				if (_countNewMessages == value)
				{
					return;
				}

				_countNewMessages = value;
				OnPropertyChanged();
			}
		}

		/// <summary>
		/// Gets the user profile command.
		/// </summary>
		/// <value>The user profile command.</value>
		public ICommand UserProfileCommand
		{
			get
			{
				return new RelayCommandAsync(async () => 
				{
					await Navigation.NavigateToAsync<UserProfileDetailsViewModel>(Promoter);
				});
			}
		}

		/// <summary>
		/// Override for what action should be taken when an event has been tapped
		/// </summary>
		/// <param name="item">Item.</param>
		protected override Task ItemTappedAsync(Event item)
		{
			// If I am the admin of the selected event, then I can access PromoterEventDetailsViewModel,
			// otherwise, the event is just an event for me, so I can go to EventDetailsViewModel.
			var currentPromoter = item?.AdminId == CurrentUser.Id;
			// Events the current user administers open the promoter event details. All other
			// events open the regular event details.
			return currentPromoter
				? Navigation.NavigateToAsync<PromoterEventDetailsViewModel>(item)
				: Navigation.NavigateToAsync<EventDetailsViewModel>(item);
		}

		/// <summary>
		/// Returns the function that will group the events
		/// </summary>
		/// <returns>The expression to group events on</returns>
		public override Func<Event, DateTime> GroupingExpression
		{
			get
			{			
				return DateHandlingHelper.EventDateTimeGrouping;
			}
		}

		/// <summary>
		/// Gets the size of the page to download.  Diplays all Events for the promoter.
		/// </summary>
		/// <value>The size of the page.</value>
		public override int PageSize
		{
			get
			{
				// Fifty events per page.
				return 50;
			}
		}

		/// <summary>
		/// Gets the open chat.
		/// </summary>
		/// <value>The open chat.</value>
		public ICommand OpenChat
		{
			get
			{
				return new RelayCommandAsync(async () =>
				{
					if (Promoter == null)
					{
						return;
					}

					await Navigation.NavigateToAsync<ContactChatViewModel>(Promoter);
					// The unread count is cleared both here and on the Friendship passed to Init.
					// That object is the caller's instance, so the caller also sees zero.
					CountNewMessages = 0;

					if (_friendship != null)
					{
						_friendship.CountNewMessages = 0;
					}
				});
			}
		}

		/// <summary>
		/// Gets the command to open chat with request message which send default message to Promoter.
		/// </summary>
		/// <value>The command to open chat with request message.</value>
		public ICommand OpenChatWithRequestMessage
		{
			get
			{
				return new RelayCommandAsync(async () =>
				{
					if (Promoter == null)
					{
						return;
					}

					// Opens the chat with a prefilled message containing the current user's full
					// name. It is passed as a (promoter, message) pair.
					var message = string.Format(QuaveroRes.RequestScheduleMessage, CurrentUser.Profile.FullName);
					await Navigation.NavigateToAsync<ContactChatViewModel>(Tuple.Create(Promoter, message));
				});
			}
		}

		/// <summary>
		/// Performs the initialization when getting the parameters passed in from the view
		/// </summary>
		/// <param name="args">The args</param>
		public override void Init(object args)
		{
			// Accepts either a User or a Friendship. A Friendship supplies both the promoter (its
			// Friend) and the unread count. Any other argument reports an error and skips the
			// toolbar and base initialisation.
			Promoter =  args as User;
			_friendship = args as Friendship;
			if (_friendship != null)
			{
				CountNewMessages = _friendship.CountNewMessages;
				Promoter = _friendship.Friend;
			}

			if (Promoter == null)
			{
				ReportError(new ArgumentNullException(nameof(args)), QuaveroRes.GeneralError, true, nameof(Init));
				return;
			}

			// A Chat item is added on every call to Init.
			ToolbarItems.Add(new ToolbarItem
			{
				Text = QuaveroRes.Chat,
				Command = OpenChat
			});

			// Initialization must come after setting the variables
			base.Init(args);
		}

		/// <summary>
		/// Force to refresh the data
		/// </summary>
		/// <returns>A task to await</returns>
		/// <param name="fetchRemoteData">Fetch remote data.</param>
		/// <param name="showLoadingIndicator">Show loading indicator.</param>
		public override async Task RefreshAsync(bool fetchRemoteData = true, bool showLoadingIndicator = false)
		{
			await base.RefreshAsync(fetchRemoteData, showLoadingIndicator);
			// The unread count is refreshed only when both user ids are present and a friendship
			// exists. It counts the messages since the friendship's LastChatCheck, in UTC.
			// Otherwise the previous count is kept.
			if (!string.IsNullOrWhiteSpace(CurrentUser?.Id))
			{
				if (!string.IsNullOrWhiteSpace(Promoter?.Id))
				{
					var friendship = await _friendshipRepository.GetFriendshipBetweenUsers(CurrentUser.Id, Promoter.Id, fetchRemoteData);
					if (friendship != null)
					{
						var messages = await _chatMessageRepository.LoadAllMessagesForUser(Promoter.Id, CurrentUser.Id, friendship.LastChatCheck.UtcDateTime, fetchRemoteData);
						CountNewMessages = messages.Count();
					}
				}
			}

			// The message list is reloaded even when the unread count was not refreshed.
			Messages = await LoadChatMessages(fetchRemoteData);
		}

		private async Task<ObservableCollection<ChatMessage>> LoadChatMessages(bool pullRemoteData)
		{
			var messages = await _chatMessageRepository.LoadUsersChatMessages(App.CurrentUser.Id, Promoter.Id, true, pullRemoteData, false);
			return messages.ToObservableCollection();
		}
	}
}
