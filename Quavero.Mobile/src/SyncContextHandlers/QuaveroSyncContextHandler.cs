using Autofac;
using Quavero.DTO.Responses;
using Quavero.Mobile.Services;
using Quavero.Res;
using Microsoft.WindowsAzure.MobileServices.Sync;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Quavero.Mobile.SyncContextHandlers
{
	/// <summary>
	/// Sync handler that removes excluded tables from push, strips nested objects from outgoing
	/// items, and turns per-item push errors into alerts, logout and conflict resolution.
	/// </summary>
	public class QuaveroSyncContextHandler : IMobileServiceSyncHandler
	{
		const string SyncErrorMsg = "Sync operation has failed.";
		private readonly HashSet<string> _excludedTables = new HashSet<string>();
		private static IInsightsService _insights;
		private static IDialogsService _dialogs;
		private static ILoginService _loginService;

		/// <summary>
		/// Resolved lazily from the App's container on first use. If the current application is not
		/// App, this yields null, and since null isn't cached the lookup repeats on the next
		/// access.
		/// </summary>
		static IInsightsService Insights => _insights
			?? (_insights = (Application.Current as App)?.Container.Resolve<IInsightsService>());

		static IDialogsService Dialogs => _dialogs
		?? (_dialogs = (Application.Current as App)?.Container.Resolve<IDialogsService>());

		static ILoginService LoginService => _loginService
?? (_loginService = (Application.Current as App)?.Container.Resolve<ILoginService>());

		/// <summary>
		/// Tables are matched by type name, so this only works where the sync table name equals the
		/// class name.
		/// </summary>
		public void Exclude<T>()
		{
			_excludedTables.Add(typeof(T).Name);
		}

		public async Task OnPushCompleteAsync(MobileServicePushCompletionResult result)
		{
			// Per-item errors are handled only when the push reports Complete; other statuses pass
			// through untouched.
			if (result.Status == MobileServicePushStatus.Complete)
			{
				foreach (var error in result.Errors)
				{
					await HandleError(error);
				}
			}
		}

		public Task<JObject> ExecuteTableOperationAsync(IMobileServiceTableOperation operation)
		{
			// Excluded tables are never sent; returning null completes the operation with no
			// server result.
			if (_excludedTables.Contains(operation.Table.TableName))
			{
				return Task.FromResult<JObject>(null);
			}

			// Nested navigation objects are nulled so only the flat record with its ids is
			// uploaded. On Insert the child collections below are kept so they go up with the new
			// group; on any other kind they are cleared.
			if (operation.Table.TableName == typeof(Group).Name)
			{
				if (operation.Item["Event"] != null)
				{
					operation.Item["Event"] = null;
				}
				if (operation.Item["Admin"] != null)
				{
					operation.Item["Admin"] = null;
				}
				if (operation.Item["City"] != null)
				{
					operation.Item["City"] = null;
				}
				if (operation.Kind != MobileServiceTableOperationKind.Insert && operation.Item["Invitations"] != null)
				{
					operation.Item["Invitations"] = null;
				}
				if (operation.Kind != MobileServiceTableOperationKind.Insert && operation.Item["RequestedListings"] != null)
				{
					operation.Item["RequestedListings"] = null;
				}
				if (operation.Kind != MobileServiceTableOperationKind.Insert && operation.Item["Offers"] != null)
				{
					operation.Item["Offers"] = null;
				}
				if (operation.Kind != MobileServiceTableOperationKind.Insert && operation.Item["Transactions"] != null)
				{
					operation.Item["Transactions"] = null;
				}
				if (operation.Item["Messages"] != null)
				{
					operation.Item["Messages"] = null;
				}
				if (operation.Item["UsersIds"] != null)
				{
					operation.Item["UsersIds"] = null;
				}
			}
			if (operation.Table.TableName == typeof(UserProfile).Name)
			{
				if (operation.Item["City"] != null)
				{
					operation.Item["City"] = null;
				}
				if (operation.Item["Medias"] != null)
				{
					operation.Item["Medias"] = null;
				}
			}
			if (operation.Table.TableName == typeof(Event).Name)
			{
				if (operation.Item["Location"] != null)
				{
					operation.Item["Location"] = null;
				}
				if (operation.Item["City"] != null)
				{
					operation.Item["City"] = null;
				}
				if (operation.Item["Admin"] != null)
				{
					operation.Item["Admin"] = null;
				}
				if (operation.Item["Offers"] != null)
				{
					operation.Item["Offers"] = null;
				}
			}
			if (operation.Table.TableName == typeof(Friendship).Name)
			{
				if (operation.Item["User"] != null)
				{
					operation.Item["User"] = null;
				}
				if (operation.Item["Friend"] != null)
				{
					operation.Item["Friend"] = null;
				}
			}
			if (operation.Table.TableName == typeof(Club).Name)
			{
				if (operation.Item["City"] != null)
				{
					operation.Item["City"] = null;
				}
				if (operation.Item["Medias"] != null)
				{
					operation.Item["Medias"] = null;
				}
				if (operation.Item["Prices"] != null)
				{
					operation.Item["Prices"] = null;
				}
			}
			if (operation.Table.TableName == typeof(ChatMessage).Name)
			{
				if (operation.Item["From"] != null)
				{
					operation.Item["From"] = null;
				}
				if (operation.Item["To"] != null)
				{
					operation.Item["To"] = null;
				}
				if (operation.Item["Group"] != null)
				{
					operation.Item["Group"] = null;
				}
				if (operation.Item["Event"] != null)
				{
					operation.Item["Event"] = null;
				}
				if (operation.Item["Offer"] != null)
				{
					operation.Item["Offer"] = null;
				}
			}
			if (operation.Table.TableName == typeof(GroupInvitation).Name)
			{
				if (operation.Item["From"] != null)
				{
					operation.Item["From"] = null;
				}
				if (operation.Item["To"] != null)
				{
					operation.Item["To"] = null;
				}
				if (operation.Item["Group"] != null)
				{
					operation.Item["Group"] = null;
				}
				// ToProfile is cleared only on Update; Insert and Delete keep it.
				if (operation.Kind == MobileServiceTableOperationKind.Update && operation.Item["ToProfile"] != null)
				{
					operation.Item["ToProfile"] = null;
				}
			}
			if (operation.Table.TableName == typeof(ClubRequest).Name)
			{
				if (operation.Item["Group"] != null)
				{
					operation.Item["Group"] = null;
				}
				if (operation.Item["ClubListing"] != null)
				{
					operation.Item["ClubListing"] = null;
				}
			}
			if (operation.Table.TableName == typeof(Offer).Name)
			{
				if (operation.Item["Group"] != null)
				{
					operation.Item["Group"] = null;
				}
				if (operation.Item["Event"] != null)
				{
					operation.Item["Event"] = null;
				}
				if (operation.Item["Club"] != null)
				{
					operation.Item["Club"] = null;
				}
			}
			return operation.ExecuteAsync();
		}

		async Task HandleError(MobileServiceTableOperationError error)
		{
			try
			{
				// This is async void, so it runs only until its first await and is not awaited: the
				// logout's purge waits for this push to end. Any dialog or logout can still be running
				// while the error is marked handled and resolved below.
				ProcessErrorMessage(error);
				Insights?.ReportException(new SyncException(GetSyncErrorMsg(error)));
				// Set before resolving, so the push does not surface this error again.
				error.Handled = true;
				await ResolveConflicts(error);
			}
			catch (MobileServicePushFailedException ex)
			{
				StringBuilder sb = new StringBuilder();
				sb.AppendLine($"Status: {ex.PushResult.Status}");
				foreach (var err in ex.PushResult.Errors)
				{
					sb.AppendLine($"{err.Status} - {err.TableName} - {err.OperationKind} - {err.RawResult} - {err.Item}");
				}
				// Records the status and every error in the failed push result, not just the
				// current one.
				Insights.ReportException(ex, new Dictionary<string, string>() { { "errorMessage", sb.ToString() } });
			}
		}

		async void ProcessErrorMessage(MobileServiceTableOperationError error)
		{
			try
			{
				var e = GetErrorMessage(error);
				if (e != null && e.ErrorType == ErrorMessageType.Logout)
				{
					await LoginService.Logout();
				}
				else if (e != null && e.ErrorType == ErrorMessageType.Warning && !string.IsNullOrWhiteSpace(e.ClientMessage)
					|| (e != null && e.ErrorType == ErrorMessageType.Suspended))
				{
					await Dialogs.AlertAsync(e.ClientMessage, QuaveroRes.YourAccountSuspended);
					await LoginService.Logout();
				}
			}
			catch (Exception ex)
			{
				// Nothing awaits this method, so a failing dialog or logout is reported here.
				Insights?.ReportException(ex);
			}
		}

		ErrorMessage GetErrorMessage(MobileServiceTableOperationError error)
		{
			try
			{
				// RawResult is expected to be JSON whose Message field is itself a JSON-encoded
				// ErrorMessage, so it is parsed twice.
				var errorMessage = JsonConvert.DeserializeObject<ErrorMessageResponse>(error.RawResult);
				if (!string.IsNullOrWhiteSpace(errorMessage?.Message))
				{
					return JsonConvert.DeserializeObject<ErrorMessage>(errorMessage.Message);
				}
			}
			catch (Exception)
			{
				// Unparseable responses fall back to a generic Error carrying the raw text, which
				// ProcessErrorMessage ignores.
				return new ErrorMessage()
				{
					ErrorType = ErrorMessageType.Error,
					ClientMessage = error.RawResult
				};
			}
			return new ErrorMessage()
			{
				ErrorType = ErrorMessageType.Error,
				ClientMessage = error.RawResult
			};
		}

		private async Task ResolveConflicts(MobileServiceTableOperationError error)
		{
			// A failed update that came back with a server copy replaces the local record with it.
			// Every other case drops the pending local change.
			if (error.OperationKind == MobileServiceTableOperationKind.Update && error.Result != null)
			{
				await error.CancelAndUpdateItemAsync(error.Result);
			}
			else
			{
				await error.CancelAndDiscardItemAsync();
			}
		}

		string GetSyncErrorMsg(MobileServiceTableOperationError error)
		{
			if (error == null)
			{
				return SyncErrorMsg;
			}
			var entity = $"HttpStatus: {error.Status}, OperationKind: {error.OperationKind}, TableName: {error.TableName}, Item: {error.Item}, Result: {error.Result}, RawResult: {error.RawResult}";
			return SyncErrorMsg + entity;
		}
	}
}
