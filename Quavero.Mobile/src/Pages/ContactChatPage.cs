using Autofac;
using Quavero.DTO;
using Quavero.Mobile.ViewModels;
using Quavero.Res;
using UXDivers.Artina.Shared;
using Xamarin.Forms;

namespace Quavero.Mobile.Pages
{
	/// <summary>
	/// Adds no members, so all behaviour is inherited from ChatPage.
	/// </summary>
	public class ContactChatPage : ChatPage
	{
		public ContactChatPage()
		{
		}
	}
}
