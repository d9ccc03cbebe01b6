using System.Collections.Generic;
using System.Threading.Tasks;
using Quavero.Mobile.Enums;

namespace Quavero.Mobile.Services
{
    public interface IPermissionService
    {
        Task<PermissionStatus> CheckLocationStatusAsync();

        Task<Dictionary<Permission, PermissionStatus>> RequestLocationPermissionAsync();

        Task RequireStoragePermission();
    }
}
