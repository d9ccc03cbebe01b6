// Stand-in for the page lifecycle that Xamarin.Forms' Android renderers drive (FlyoutPageRenderer,
// NavigationPageRenderer): a main page is rendered (so its alerts and action sheets show) and its detail appears with
// it, and the page a navigation page shows appears while the page it hides or pops disappears.
using System.Linq;
using Xamarin.Forms;

namespace Quavero.Host.Platform
{
	public static class HostPageLifecycle
	{
		/// <summary>The main page now shown appears, and its navigation page is followed.</summary>
		public static void Shown(Page mainPage)
		{
			if (mainPage == null)
				return;
			mainPage.IsPlatformEnabled = true;
			mainPage.SendAppearing();
			var detail = (mainPage as FlyoutPage)?.Detail;
			detail?.SendAppearing();
			if ((detail ?? mainPage) is NavigationPage navigation)
				Follow(navigation);
		}

		static void Follow(NavigationPage navigation)
		{
			navigation.Pushed += (sender, e) =>
			{
				var stack = navigation.Navigation.NavigationStack;
				if (stack.Count > 1)
					stack[stack.Count - 2].SendDisappearing();
				e.Page.SendAppearing();
			};
			navigation.Popped += (sender, e) =>
			{
				e.Page.SendDisappearing();
				navigation.CurrentPage?.SendAppearing();
			};
			navigation.PoppedToRoot += (sender, e) =>
			{
				((PoppedToRootEventArgs)e).PoppedPages.LastOrDefault()?.SendDisappearing();
				navigation.CurrentPage?.SendAppearing();
			};
		}
	}
}
