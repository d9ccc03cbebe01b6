/*
 * Declares an awaitable confirmation dialog that takes a title, a message and two button labels,
 * and returns a bool.
 */
using System.Threading.Tasks;

namespace Quavero.Mobile
{
	public interface IDialogService
	{
		Task<bool> Confirm(string title, string message, string cancel, string ok);
	}
}
