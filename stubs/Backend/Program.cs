// Stand-in for the app's backend (Azure Mobile Apps service + SignalR hub): run as a program, it listens on
// 127.0.0.1 with the port from its first argument (default 0: any free port), prints its URL and runs until
// stopped (Ctrl+C or SIGTERM). Its rows go to $BACKEND_DB, or backend.db in the working directory.
namespace Backend
{
	public static class Program
	{
		public static async Task Main(string[] args)
		{
			var port = args.Length > 0 ? int.Parse(args[0]) : 0;
			await using var server = await BackendServer.StartAsync(port);
			Console.WriteLine("Now listening on: " + server.Url);
			Console.WriteLine("BACKEND_URL=" + server.Url);
			await server.WaitForShutdownAsync();
		}
	}
}
