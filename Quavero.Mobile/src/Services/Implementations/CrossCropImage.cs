using System;
using Xamarin.Forms;

using System.Threading;


namespace Quavero.Mobile.Services.Implementations
{
	/// <summary>
	/// Usage: CrossCropImage.Current.<method here>
	/// </summary>
	public class CrossCropImage
	{
		/// <summary>
		/// With PublicationOnly, concurrent first reads may each call CreateInstance, but all
		/// callers get the one value that is published.
		/// </summary>
		private static readonly Lazy<ICropImage> Implementation = new Lazy<ICropImage>(() => CreateInstance(), LazyThreadSafetyMode.PublicationOnly);

		/// <summary>
		/// Cross platform CropImage implemenations
		/// </summary>
		public static ICropImage Current
		{
			get
			{
				return Implementation.Value;
			}
		}

		static ICropImage CreateInstance()
		{
		    // Returns whichever platform implementation is registered with DependencyService.
		    return DependencyService.Get<ICropImage>();
		}

		internal static Exception NotImplementedInReferenceAssembly()
		{
			return new NotImplementedException("This functionality is not implemented in the portable version of this assembly.  You should reference the NuGet package from your main application project in order to reference the platform-specific implementation.");
		}
	}
}
