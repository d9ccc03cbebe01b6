using System.Threading.Tasks;
using Quavero.Enum;

namespace Quavero.Mobile
{
	public interface IDialogService
	{
		Task<Gender> Confirm(string title, string message, string cancel, string ok);
	}
}
