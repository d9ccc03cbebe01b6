using System;
using System.Threading.Tasks;
using Autofac;
using Quavero.DTO.Responses;
using Quavero.Mobile.Enums;
using Quavero.Mobile.EventArguments;
using Xamarin.Forms;

namespace Quavero.Mobile
{
	/// <summary>
	/// App-wide state read by the cachers: the signed-in user, the selected city, the mode and the
	/// screen size.
	/// </summary>
	public interface IApp
	{
		#region Properties

		/// <summary>
		/// Cachers test this for null before caching per-user data.
		/// </summary>
		User CurrentUser { get; set; }

        bool IsUserLogged { get; }

        /// <summary>
        /// May be null. The club and city cachers skip their city work when it is.
        /// </summary>
        City CurrentCity { get; set; }

		AppMode AppMode { get; set; }

		string PushInstallationId { get; set; }

		Page MainPage { get; set; }

		IContainer Container { get; }

        PushNotification LaunchingNotification { get; }

        bool AdminMode { get; set; }

		bool IsVisible { get; set; }

		bool IsOffline { get; }

		string OpenUrl { get; set; }

        #endregion

        #region Events

        event EventHandler<EventArgs> LoggedOut;

        #endregion

        #region Public Methods

        void OnLoggedOut();

		event EventHandler<PaymentAuthorizationArgs> PaymentAuthorization;

		void OnPaymentAuthorization(Uri uri);

		Task SetStartPage();

        Task SendWelcomeNotification();

		bool IsCameraVisible { get; set; }

		bool IsGalleryVisible { get; set; }

		double ScreenWidth { get; set; }

		double ScreenHeight { get; set; }

		string DeviceId { get; }

		#endregion
	}
}
