using System;
using System.Threading.Tasks;
using Quavero.DTO.Responses;
using Quavero.Mobile.Repositories;
using Quavero.Mobile.Services;
using Quavero.Mobile.ViewModels.Base;

namespace Quavero.Mobile.ViewModels
{
	/// <summary>
	/// Shows one item. Init takes the item itself; the refresh then reloads it from the local
	/// cache and, when online, from the server.
	/// </summary>
	public abstract class DetailsViewModel<T> : DataViewModel<T> where T : class, IDTO
	{
		private T _model;

		protected DetailsViewModel(IRepository<T> repository, IApp app, IDialogsService dialogsService, INavigationService navigationService, IInsightsService insightsService)
			: base(repository, app, dialogsService, navigationService, insightsService)
		{
			// On by default, so a details page reloads its item as soon as it starts.
			RefreshOnStart = true;
		}

		public T Model
		{
			get { return _model; }
			set
			{
				if (Equals(_model, value))
					return;

				_model = value;
				OnPropertyChanged();
			}
		}

		protected bool RefreshOnStart { get; set; }

		protected bool LocalRefreshOnStart { get; set; }

		public override void Init(object args)
		{
			base.Init(args);
			Model = args as T;
		}

		public override async void OnStart()
		{
			base.OnStart();

			// LocalRefreshOnStart takes precedence, and then the server is not asked on start.
			if (LocalRefreshOnStart)
				await RefreshLocalData();
			else if (RefreshOnStart)
				await RefreshAsync();
		}

		public virtual async Task RefreshAsync()
		{
			try
			{
				IsBusy = true;

				// The cache is read first so the page shows something while offline or waiting.
				// The remote read below uses the Id of whatever model is current at that point.
				await RefreshLocalData();

				if (!IsOffline)
				{
					var remoteModel = await GetRemoteDataAsync();
					// A null remote result keeps the cached model instead of clearing the page.
					if (remoteModel != null)
						Model = remoteModel;

					await ProcessDataAsync();
				}

				await RefreshCompleted();
			}
			catch (Exception ex)
			{
				ReportError(ex);
			}

			// This sits outside the try because the catch swallows the error. Without that
			// placement the busy flag would stay on after a failure.
			IsBusy = false;
		}

		public virtual async Task RefreshLocalData()
		{
			await GetLocalDataAsync();
			await ProcessDataAsync();
		}

		public virtual async Task GetLocalDataAsync()
		{
			// With no model or no Id there is nothing to look up, and the model passed to Init
			// stays as it is.
			if (string.IsNullOrEmpty(Model?.Id))
				return;

			var localModel = await Repository.Get(Model.Id, false);
			if (localModel != null)
				Model = localModel;
		}

		public virtual async Task<T> GetRemoteDataAsync()
		{
			if (string.IsNullOrEmpty(Model?.Id))
				return null;

			return await Repository.Get(Model.Id, true);
		}

		public virtual Task ProcessDataAsync()
		{
			return Task.FromResult(true);
		}

		public virtual Task RefreshCompleted()
		{
			return Task.FromResult(true);
		}

		public override async void OnNavigationServiceNotification(object sender, ViewModelNotificationType notificationType, object args)
		{
			base.OnNavigationServiceNotification(sender, notificationType, args);

			// LocalRefresh reads only the cache, while ReSync also goes to the server.
			if (notificationType == ViewModelNotificationType.LocalRefresh)
				await RefreshLocalData();
			else if (notificationType == ViewModelNotificationType.ReSync)
				await RefreshAsync();
		}
	}
}
