/*
 * Keeps one SignalR connection to the backend's ChatHub, authenticated with the mobile service
 * user's token, and raises MessageReceived for each "addMessage" the server pushes. Connect builds
 * the connection and proxy that SendMessage, JoinChatRoom and LeaveChatRoom share. Those methods
 * call Connect(true) when they find the connection disconnected, and the StateChanged handler does
 * the same when a live connection drops. Exceptions are caught inside each method rather than
 * thrown, and a message that cannot be sent is handed to the chat repository instead.
 */
using Quavero.DTO.Responses;
using Quavero.Mobile.Helpers;
using Quavero.Mobile.Repositories;
using Microsoft.AspNet.SignalR.Client;
using Microsoft.WindowsAzure.MobileServices;
using System;
using System.Threading.Tasks;
using Plugin.Connectivity;
using Quavero.Enum;

namespace Quavero.Mobile.Services
{
	public class ChatService : IChatService
	{
		/// <summary>
		/// Both are null until Connect first gets past its checks, and Connect replaces them
		/// together.
		/// </summary>
		HubConnection _hubConnection;
		IHubProxy _hubProxy;
		readonly IMobileServiceClient _mobileClient;
		readonly IInsightsService _insightsService;
		readonly IChatMessageRepository _chatRepository;

		public ChatService(IMobileServiceClient mobileClient, IInsightsService insightsService, IChatMessageRepository chatRepository)
		{
			_insightsService = insightsService;
			_mobileClient = mobileClient;
			_chatRepository = chatRepository;
		}

		public event EventHandler<ChatMessage> MessageReceived;

		/// <summary>
		/// Does nothing when offline, or when a connection exists and dismissCurrentConnection is
		/// false. With true, the old connection's handlers are detached first, so its later state
		/// changes cannot start another reconnect.
		/// </summary>
		public async Task Connect(bool dismissCurrentConnection = false)
		{
			try
			{
				if (!CrossConnectivity.Current.IsConnected)
				{
					return;
				}

				if (_hubConnection != null)
				{
					if (!dismissCurrentConnection)
						return;

					_hubConnection.StateChanged -= OnConnectionStateChangedHandler;
					_hubConnection.Reconnected -= OnReconnectedHandler;
					_hubConnection = null;
					_hubProxy = null;
				}

				_hubConnection = new HubConnection(App.BackendUrl);
				_hubConnection.TraceWriter = new DebugTextWriter("SignalR");
				_hubConnection.TraceLevel = TraceLevels.StateChanges | TraceLevels.Events | TraceLevels.Messages;

				_hubConnection.StateChanged += OnConnectionStateChangedHandler;
				_hubConnection.Reconnected += OnReconnectedHandler;

				if (_mobileClient.CurrentUser == null)
				{
					throw new Exception("MobileClient.CurrentUser null. You have to login to Azure Mobile Service first.");
				}

				// Without a logged-in user, the exception above is caught below and only reported.
				_hubConnection.Headers["X-ZUMO-AUTH"] = _mobileClient.CurrentUser.MobileServiceAuthenticationToken;

				_hubProxy = _hubConnection.CreateHubProxy("ChatHub");

				_hubProxy.On<ChatMessage>("addMessage", message =>
				{
					MessageReceived?.Invoke(this, message);
				});

				if (_hubConnection.State == ConnectionState.Disconnected)
				{
					await _hubConnection.Start().RetryOnException(3);
				}
			}
			catch (Exception ex)
			{
				_insightsService.ReportException(ex);
			}
		}

		async void OnConnectionStateChangedHandler(StateChange change)
		{
			// Reconnects with a fresh connection only while logged in and online, and only when a
			// connection is lost: a start that fails is not tried again from here.
			if (_mobileClient?.CurrentUser != null && change.OldState != ConnectionState.Connecting && change.NewState == ConnectionState.Disconnected && CrossConnectivity.Current.IsConnected)
			{
				await Connect(true);
			}
		}

		void OnReconnectedHandler()
		{
		}

		public async Task SendMessage(ChatMessage message)
		{
			try
			{
				//If connection is not connected yet, wait until it is (60s)
				int timeout = 60;
				// Each pass counts down once, whether it waited or called Connect(true). The 60 s
				// limit therefore holds only while the state stays Connecting or Reconnecting,
				// because a pass that reconnects has no delay.
				while (_hubConnection?.State != ConnectionState.Connected && timeout != 0)
				{
					if (_hubConnection == null || _hubConnection.State == ConnectionState.Disconnected)
					{
						await Connect(true);
					}
					else
					{
						await Task.Delay(1000);
					}
					--timeout;
				}

				if (_hubConnection.State == ConnectionState.Connected)
				{
					await _hubProxy.Invoke("Send", message);
				}
				else
				{
					throw new Exception($"Message Send Failure. Hub Connection state: {_hubConnection.State}");
				}
			}
			catch (Exception ex)
			{
				// This skips reporting for the exception thrown above while the state is
				// Disconnected. In every case the message still goes to the repository.
				if (!ex.Message.Contains("Hub Connection state: Disconnected"))
				{
					_insightsService.ReportException(ex);
				}
				try
				{
					await _chatRepository.InsertAsync(message);
				}
				catch (Exception ex2)
				{
					_insightsService.ReportException(ex2);
				}
			}
		}

		public async Task JoinChatRoom(string chatRoomId)
		{
			try
			{
				// Expects Connect to have created the connection already. A connection that is
				// still connecting is used as is, without waiting.
				if (_hubConnection.State == ConnectionState.Disconnected)
				{
					await Connect(true);
				}
				await _hubProxy.Invoke("JoinChatRoom", chatRoomId);
			}
			catch (Exception ex)
			{
				if (ex is HttpClientException) await ((HttpClientException)ex).Response.Content.ReadAsStringAsync();
				_insightsService.ReportException(ex);
			}
		}

		public async Task LeaveChatRoom(string chatRoomId)
		{
			try
			{
				if (_hubConnection.State == ConnectionState.Disconnected)
				{
					await Connect(true);
				}
				await _hubProxy.Invoke("LeaveChatRoom", chatRoomId);
			}
			catch (Exception ex)
			{
				_insightsService.ReportException(ex);
			}
		}

		public void Disconnect()
		{
			try
			{
				// The handlers stay attached, so the Disconnected change caused by Stop reaches
				// OnConnectionStateChangedHandler. That handler reconnects if a user is logged in
				// and the device is online.
				if (_hubConnection != null && _hubConnection.State != ConnectionState.Disconnected)
				{
					_hubConnection.Stop();
				}
			}
			catch (Exception ex)
			{
				_insightsService.ReportException(ex);
			}
		}
	}
}
