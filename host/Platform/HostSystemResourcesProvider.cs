// Stand-in for Xamarin.Forms' Android system resources (ResourcesProvider, registered by Forms.Init): the
// Device.Styles text styles the Application looks up, with Android's text sizes.
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Quavero.Host.Platform
{
	public class HostSystemResourcesProvider : ISystemResourcesProvider
	{
		public IResourceDictionary GetSystemResources()
		{
			return new ResourceDictionary
			{
				[Device.Styles.TitleStyleKey] = LabelStyle(24),
				[Device.Styles.SubtitleStyleKey] = LabelStyle(16),
				[Device.Styles.BodyStyleKey] = LabelStyle(16),
				[Device.Styles.CaptionStyleKey] = LabelStyle(12),
				[Device.Styles.ListItemTextStyleKey] = LabelStyle(16),
				[Device.Styles.ListItemDetailTextStyleKey] = LabelStyle(14)
			};
		}

		static Style LabelStyle(double fontSize)
		{
			var style = new Style(typeof(Label));
			style.Setters.Add(new Setter { Property = Label.FontSizeProperty, Value = fontSize });
			return style;
		}
	}
}
