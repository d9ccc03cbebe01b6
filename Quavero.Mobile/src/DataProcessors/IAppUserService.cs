using System.Threading.Tasks;

namespace Quavero.Mobile.DataProcessors
{
	public interface IAppUserService
	{
		Task RefreshProfile();
	}
}
