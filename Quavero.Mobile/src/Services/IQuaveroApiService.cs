using System.Net.Http;
using System.Threading.Tasks;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace Quavero.Mobile.Services
{
    public interface IQuaveroApiService
    {
        /// <summary>
        /// Typed overloads fix the request and response types; the JToken overload below works on
        /// raw JSON.
        /// </summary>
        Task<TResponse> InvokeApiAsync<TRequest, TResponse>(string apiName, TRequest body, HttpMethod method, IDictionary<string, string> parameters = null);

        Task<TResponse> InvokeApiAsync<TResponse>(string apiName, HttpMethod method, IDictionary<string, string> parameters);

        Task<JToken> InvokeApiAsync(string apiName, JToken content, HttpMethod method, IDictionary<string, string> parameters);
    }
}
