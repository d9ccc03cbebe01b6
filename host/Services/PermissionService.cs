// Stand-in for the Android head's PermissionService (runtime permission prompts; MainActivity names it, 003 lacks the
// file): a process on this machine has no runtime prompts, so location and storage count as granted.
using System.Collections.Generic;
using System.Threading.Tasks;
using Quavero.Mobile.Enums;
using Quavero.Mobile.Services;

namespace Quavero.Host.Services
{
	public class PermissionService : IPermissionService
	{
		public Task<PermissionStatus> CheckLocationStatusAsync()
		{
			return Task.FromResult(PermissionStatus.Granted);
		}

		public Task<Dictionary<Permission, PermissionStatus>> RequestLocationPermissionAsync()
		{
			return Task.FromResult(new Dictionary<Permission, PermissionStatus> { { Permission.Location, PermissionStatus.Granted } });
		}

		public Task RequireStoragePermission()
		{
			return Task.CompletedTask;
		}
	}
}
