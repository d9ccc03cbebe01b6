// Runs the host as a program: starts the app against $BACKEND_URL (else the app's own default address), waits for
// its start page and prints the navigation stack (pages, titles and view models), then exits. With a city name as
// argument, a start on the city selection picks that city as a user would, and the stack is printed again.
using System;
using System.Linq;
using System.Threading.Tasks;
using Quavero.DTO.Responses;
using Quavero.Mobile;
using Quavero.Mobile.ViewModels;
using Xamarin.Forms;

namespace Quavero.Host
{
	public static class Program
	{
		public static async Task<int> Main(string[] args)
		{
			var backendUrl = Environment.GetEnvironmentVariable("BACKEND_URL");
			var app = await HostApp.StartAsync(string.IsNullOrEmpty(backendUrl) ? App.BackendUrl : backendUrl);
			Console.Write(await Device.InvokeOnMainThreadAsync(() => HostApp.DescribeNavigationStack(app)));

			// The city selection is the list of cities the start page shows.
			var citySelection = await Device.InvokeOnMainThreadAsync(() => ((app.MainPage as NavigationPage)?.CurrentPage ?? app.MainPage).BindingContext as ListViewModel<City>);
			if (args.Length == 0 || citySelection == null)
				return 0;

			var city = await WaitFor(() => citySelection.Items?.FirstOrDefault(c => string.Equals(c.Name, args[0], StringComparison.OrdinalIgnoreCase)));
			if (city == null)
			{
				Console.Error.WriteLine($"No city \"{args[0]}\" on the list.");
				return 1;
			}
			var startPage = app.MainPage;
			await Device.InvokeOnMainThreadAsync(() => citySelection.ItemTapped.Execute(city));
			await WaitFor(() => app.MainPage != startPage ? app.MainPage : null);
			Console.Write(await Device.InvokeOnMainThreadAsync(() => HostApp.DescribeNavigationStack(app)));
			return 0;
		}

		// Polls for up to 30 seconds, on the main thread, until get gives a value.
		static async Task<T> WaitFor<T>(Func<T> get) where T : class
		{
			for (var i = 0; i < 300; i++)
			{
				var value = await Device.InvokeOnMainThreadAsync(get);
				if (value != null)
					return value;
				await Task.Delay(100);
			}
			return null;
		}
	}
}
