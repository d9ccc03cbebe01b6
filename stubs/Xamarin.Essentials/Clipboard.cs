// Stand-in for Xamarin.Essentials.Clipboard (Xamarin.Essentials), whose netstandard build throws: the clipboard is
// kept in memory (this machine has no display to share one with); GetTextAsync reads it back.
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
	public static class Clipboard
	{
		static volatile string text;

		public static Task SetTextAsync(string text)
		{
			Clipboard.text = text;
			return Task.CompletedTask;
		}

		public static Task<string> GetTextAsync() => Task.FromResult(text);
	}
}
