using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Quavero.Mobile.Views
{
	public class CustomStreamSource : StreamImageSource
	{
		public CustomStreamSource(Stream stream)
		{
			// Every load gets this same Stream instance; the cancellation token is not observed.
			this.Stream = (CancellationToken token) => Task.FromResult(stream);
		}
	}
}
