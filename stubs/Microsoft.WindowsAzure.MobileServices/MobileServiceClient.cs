// Stand-in for Microsoft.WindowsAzure.MobileServices.MobileServiceClient (Azure Mobile Apps client):
// tables and custom APIs over HTTP to the backend at the client's address (Mobile Apps protocol 2.0.0,
// token as X-ZUMO-AUTH), and the offline sync context.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.WindowsAzure.MobileServices.Sync;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Microsoft.WindowsAzure.MobileServices
{
    public class MobileServiceClient : IMobileServiceClient
    {
        private readonly Uri appUri;
        private readonly HttpClient httpClient;

        public MobileServiceClient(string mobileAppUri, params HttpMessageHandler[] handlers)
        {
            // A null address fails here with NullReferenceException from TrimEnd, unlike the
            // library, which rejects it with ArgumentNullException.
            appUri = new Uri(mobileAppUri.TrimEnd('/') + "/");
            httpClient = new HttpClient(CreatePipeline(handlers));
            SerializerSettings = new MobileServiceJsonSerializerSettings();
            SyncContext = new MobileServiceSyncContext(this);
        }

        /// <summary>
        /// Only stored; no request in this stub goes to this host, while the library sends its
        /// login requests there.
        /// </summary>
        public Uri AlternateLoginHost { get; set; }

        public MobileServiceUser CurrentUser { get; set; }

        public IMobileServiceSyncContext SyncContext { get; }

        public MobileServiceJsonSerializerSettings SerializerSettings { get; set; }

        public IMobileServiceTable<T> GetTable<T>()
        {
            return new MobileServiceTable<T>(SerializerSettings.ContractResolver.ResolveTableName(typeof(T)), this);
        }

        public IMobileServiceSyncTable<T> GetSyncTable<T>()
        {
            return new MobileServiceSyncTable<T>(SerializerSettings.ContractResolver.ResolveTableName(typeof(T)), this);
        }

        public IMobileServiceSyncTable GetSyncTable(string tableName)
        {
            return new MobileServiceSyncTable(tableName, this);
        }

        public Task<JToken> InvokeApiAsync(string apiName, JToken body, HttpMethod method, IDictionary<string, string> parameters, CancellationToken cancellationToken = default(CancellationToken))
        {
            return SendAsync(method ?? (body == null ? HttpMethod.Get : HttpMethod.Post), ApiPath(apiName), parameters, body, null, cancellationToken);
        }

        public async Task<T> InvokeApiAsync<T>(string apiName, HttpMethod method, IDictionary<string, string> parameters, CancellationToken cancellationToken = default(CancellationToken))
        {
            JToken result = await SendAsync(method ?? HttpMethod.Get, ApiPath(apiName), parameters, null, null, cancellationToken);
            return ToObject<T>(result);
        }

        public async Task<U> InvokeApiAsync<T, U>(string apiName, T body, HttpMethod method, IDictionary<string, string> parameters, CancellationToken cancellationToken = default(CancellationToken))
        {
            JToken content = body == null ? null : JToken.FromObject(body, CreateSerializer());
            JToken result = await SendAsync(method ?? HttpMethod.Post, ApiPath(apiName), parameters, content, null, cancellationToken);
            return ToObject<U>(result);
        }

        internal JsonSerializer CreateSerializer()
        {
            return JsonSerializer.Create(SerializerSettings);
        }

        internal MobileServiceTable GetTable(string tableName)
        {
            return new MobileServiceTable(tableName, this);
        }

        internal T ToObject<T>(JToken token)
        {
            return token == null || token.Type == JTokenType.Null ? default(T) : token.ToObject<T>(CreateSerializer());
        }

        // Sends one request; the answer is parsed as JSON (dates kept as text) or null when empty.
        // A non-success status raises MobileServiceInvalidOperationException with request and response.
        internal async Task<JToken> SendAsync(HttpMethod method, string path, IDictionary<string, string> parameters, JToken body,
            IDictionary<string, string> headers, CancellationToken cancellationToken = default(CancellationToken))
        {
            string query = parameters == null || parameters.Count == 0 ? string.Empty
                : "?" + string.Join("&", parameters.Select(p => Uri.EscapeDataString(p.Key) + "=" + Uri.EscapeDataString(p.Value ?? string.Empty)));
            var request = new HttpRequestMessage(method, new Uri(appUri, path + query));
            // Only the protocol version and token headers are set here; the library also sends its
            // installation id header (X-ZUMO-INSTALLATION-ID).
            request.Headers.Add("ZUMO-API-VERSION", "2.0.0");
            request.Headers.Accept.ParseAdd("application/json");
            if (!string.IsNullOrEmpty(CurrentUser?.MobileServiceAuthenticationToken))
            {
                request.Headers.Add("X-ZUMO-AUTH", CurrentUser.MobileServiceAuthenticationToken);
            }
            if (headers != null)
            {
                foreach (var header in headers)
                {
                    request.Headers.TryAddWithoutValidation(header.Key, header.Value);
                }
            }
            if (body != null)
            {
                request.Content = new StringContent(body.ToString(Formatting.None), Encoding.UTF8, "application/json");
            }

            HttpResponseMessage response = await httpClient.SendAsync(request, cancellationToken);
            string text = response.Content == null ? null : await response.Content.ReadAsStringAsync();
            if (!response.IsSuccessStatusCode)
            {
                throw new MobileServiceInvalidOperationException(ErrorMessage(response, text), request, response);
            }
            return ParseJson(text);
        }

        internal static JToken ParseJson(string text)
        {
            if (string.IsNullOrWhiteSpace(text))
            {
                return null;
            }
            using (var reader = new JsonTextReader(new StringReader(text)) { DateParseHandling = DateParseHandling.None })
            {
                return JToken.ReadFrom(reader);
            }
        }

        private static string ErrorMessage(HttpResponseMessage response, string text)
        {
            try
            {
                if (ParseJson(text) is JObject error)
                {
                    string message = (string)(error["message"] ?? error["error"]);
                    if (!string.IsNullOrEmpty(message))
                    {
                        return message;
                    }
                }
            }
            catch (JsonException)
            {
            }
            return $"The request could not be completed.  ({response.ReasonPhrase})";
        }

        // A name with a leading '/' is a path from the app's root ("/api/feedback"), any other goes under api/.
        private static string ApiPath(string apiName)
        {
            return apiName.StartsWith("/") ? apiName.TrimStart('/') : "api/" + apiName;
        }

        private static HttpMessageHandler CreatePipeline(HttpMessageHandler[] handlers)
        {
            HttpMessageHandler inner = null;
            foreach (HttpMessageHandler handler in Enumerable.Reverse(handlers ?? new HttpMessageHandler[0]))
            {
                if (handler is DelegatingHandler delegating)
                {
                    delegating.InnerHandler = inner ?? new HttpClientHandler();
                }
                inner = handler;
            }
            return inner ?? new HttpClientHandler();
        }
    }
}
