using System;
using System.Threading.Tasks;
using Quavero.Mobile.Repositories;

namespace Quavero.Mobile.Caching.Cachers
{
	/// <summary>
	/// Caches every global setting at priority 2, second only to chat messages (1).
	/// </summary>
	public class GlobalSettingCacher : IDataCacher
	{
		#region Fields

		private readonly IGlobalSettingRepository _settingRepository;

		#endregion

		#region Properties

		public int Order => (int)CachePriority.GlobalSetting;

		#endregion

		#region Constructors

		public GlobalSettingCacher(IGlobalSettingRepository settingRepository)
		{
			_settingRepository = settingRepository;
		}

		#endregion

		#region Public Methods

		public async Task Cache()
		{
			// The predicate accepts every row, so no setting is filtered out.
			await this._settingRepository.GetAll(x => true, pullRemote: true);
		}

		#endregion

	}
}
