// Stand-in for Xamarin.Forms' Android app indexing (AndroidAppIndexProvider, given to the app by LoadApplication, and
// AndroidAppLinks from Xamarin.Forms.Platform.Android.AppLinks, set up by AndroidAppLinks.Init in MainActivity), which
// hands the links to Firebase App Indexing: here the registered links are kept by address. As on Android, a link
// cannot be deregistered.
using System;
using System.Collections.Generic;
using Xamarin.Forms;

namespace Quavero.Host.Platform
{
	public class HostAppLinks : IAppIndexingProvider, IAppLinks
	{
		public static readonly Dictionary<Uri, IAppLinkEntry> Links = new Dictionary<Uri, IAppLinkEntry>();

		public IAppLinks AppLinks => this;

		public void RegisterLink(IAppLinkEntry appLink)
		{
			lock (Links)
				Links[appLink.AppLinkUri] = appLink;
		}

		public void DeregisterLink(IAppLinkEntry appLink)
		{
		}

		public void DeregisterLink(Uri appLinkUri)
		{
		}
	}
}
