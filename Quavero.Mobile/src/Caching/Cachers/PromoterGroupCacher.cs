using System;
using System.Threading.Tasks;
using Quavero.Mobile.Repositories;

namespace Quavero.Mobile.Caching.Cachers
{
	/// <summary>
	/// Warms the cache of new groups for the current user's profile city. Its Order comes from
	/// CachePriority.PromoterGroup (60).
	/// </summary>
	public class PromoterGroupCacher
	{
		#region Fields

		private readonly IGroupRepository groupRepository;
		private readonly ICachedImageService cachedImageService;
		private readonly IMediaRepository mediaRepository;
		private readonly IApp app;

		#endregion

		#region Properties

		public int Order => (int) CachePriority.PromoterGroup;

		#endregion

		#region Constructors

		public PromoterGroupCacher (
			IMediaRepository mediaRepository,
			IGroupRepository groupRepository,
			ICachedImageService cachedImageService,
			IApp app)
		{
			this.groupRepository = groupRepository;
			this.cachedImageService = cachedImageService;
			this.mediaRepository = mediaRepository;
			this.app = app;
		}

		#endregion

		#region Public Methods

		public async Task Cache()
		{
			// Needs CurrentUser and its Profile to be set. The time is read on each call, so every
			// run queries relative to the moment it runs.
			await groupRepository.GetAllNewGroups (this.app.CurrentUser.Profile.CityId, DateTimeOffset.Now, pullBefore: true);
		}

		#endregion
	}
}
