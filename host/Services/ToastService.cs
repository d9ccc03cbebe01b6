// Stand-in for 003's ToastService (an Android Snackbar on the activity's content view, with a "Check it" action when
// the toast can be tapped): the toast is written to the output, and the last one is kept with its tap action, as a
// user would see it and could tap it.
using System;
using Quavero.Mobile.Services;

namespace Quavero.Host.Services
{
	public class ToastService : IToastService
	{
		public string LastMessage { get; private set; }

		public Action LastTapAction { get; private set; }

		public void ShowToast(string message, string title = null, string icon = null, int duration = 5, Action tapAction = null, Action onDismiss = null)
		{
			LastMessage = message;
			LastTapAction = tapAction;
			Console.WriteLine("Toast: " + message);
		}
	}
}
