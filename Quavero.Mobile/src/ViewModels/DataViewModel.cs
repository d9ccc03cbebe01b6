/*
 * Base for view models that read and write one kind of DTO through a single repository. The
 * repository is kept for subclasses beside the shared ViewModel services.
 */
using Quavero.DTO.Responses;
using Quavero.Mobile.Repositories;
using Quavero.Mobile.Services;

namespace Quavero.Mobile.ViewModels
{
	/// <summary>
	/// A view model whose data comes from one repository.
	/// </summary>
	public abstract class DataViewModel<T> : ViewModel where T : class, IDTO
	{
		protected readonly IRepository<T> Repository;

		protected DataViewModel(IRepository<T> repository, IApp app, IDialogsService dialogsService, INavigationService navigationService, IInsightsService insightsService)
			: base(app, dialogsService, navigationService, insightsService)
		{
			Repository = repository;
		}
	}
}
