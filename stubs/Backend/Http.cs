// Stand-in for the app's backend (Azure Mobile Apps service + SignalR hub): JSON in and out of the minimal API
// handlers (Newtonsoft, dates kept as the text they came in).
using Microsoft.AspNetCore.Http;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Backend
{
	static class Http
	{
		public static async Task<JToken> ReadBody(HttpContext context)
		{
			var text = await new StreamReader(context.Request.Body).ReadToEndAsync();
			try
			{
				return string.IsNullOrWhiteSpace(text) ? null : Store.Parse(text);
			}
			catch (JsonException)
			{
				return null;
			}
		}

		public static IResult Json(int status, JToken body) =>
			Results.Content(body?.ToString(Formatting.None) ?? "null", "application/json", null, status);

		public static IResult Error(int status, string message) => Json(status, new JObject { ["message"] = message });
	}
}
