// Stand-in for the app store's rating flow behind IAppStoreService (no implementation exists, in 003 either; the store
// is an outside service and is not rebuilt): each rating request is recorded with the store's answer. The store
// answers as it does for an app the user has not paid for: no review is taken. Only a test's own call may set
// IsPurchased.
using System.Collections.Generic;
using Quavero.Mobile.Services;
using Xamarin.Forms;

namespace Quavero.Host.Services
{
	public class AppStoreService : IAppStoreService
	{
		public bool IsPurchased { get; set; }

		/// <summary>The rating requests, oldest first: the store page asked for and the store's answer.</summary>
		public List<(string StorePage, string Answer)> Requests { get; } = new List<(string, string)>();

		public void RateApp()
		{
			var storePage = $"market://details?id={DependencyService.Get<IDeviceInfoService>().PackageName}";
			Requests.Add((storePage, IsPurchased ? "ReviewOpened" : "NotPurchased"));
		}
	}
}
