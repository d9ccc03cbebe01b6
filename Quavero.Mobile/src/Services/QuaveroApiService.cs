using Quavero.Mobile.Models;
using Microsoft.WindowsAzure.MobileServices;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace Quavero.Mobile.Services
{
	/// <summary>
	/// Thin pass-through to the mobile client's custom API calls, so the client's authentication
	/// header goes with every call.
	/// </summary>
	public class QuaveroApiService : IQuaveroApiService
	{
		private readonly IMobileServiceClient _mobileClient;

		public QuaveroApiService(IMobileServiceClient mobileClient)
		{
			_mobileClient = mobileClient;
		}

		/// <summary>
		/// The parameters dictionary is sent by the mobile client as query-string values; body is
		/// serialized as JSON.
		/// </summary>
		public async Task<TResponse> InvokeApiAsync<TRequest, TResponse>(string apiName, TRequest body, HttpMethod method, IDictionary<string, string> parameters)
		{
			return await _mobileClient.InvokeApiAsync<TRequest, TResponse>(apiName, body: body, method: method, parameters: parameters);
		}

		public async Task<TResponse> InvokeApiAsync<TResponse>(string apiName, HttpMethod method, IDictionary<string, string> parameters)
		{
			return await _mobileClient.InvokeApiAsync<TResponse>(apiName, method, parameters: parameters);
		}

		public async Task<JToken> InvokeApiAsync(string apiName, JToken content, HttpMethod method, IDictionary<string, string> parameters)
		{
			return await _mobileClient.InvokeApiAsync(apiName, content, method, parameters: parameters);
		}
	}
}
