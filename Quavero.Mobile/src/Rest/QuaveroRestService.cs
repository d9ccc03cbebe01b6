using System;
using System.Net.Http;
using System.Threading.Tasks;

namespace Quavero.Mobile.Rest
{
    /// <summary>
    /// Plain HTTP to the backend, outside the Mobile Apps client: a request that wakes the
    /// service up at start.
    /// </summary>
    public class QuaveroRestService
    {
        private readonly HttpClient _httpClient;

        public QuaveroRestService(string baseUrl)
        {
            _httpClient = new HttpClient { BaseAddress = new Uri(baseUrl) };
        }

        /// <summary>
        /// The server's clock minus this device's, from the Date header of the service's answer
        /// (any status). Throws when the service cannot be reached or sends no date.
        /// </summary>
        public async Task<TimeSpan> GetDateOffset()
        {
            using (var response = await _httpClient.GetAsync("/"))
            {
                var serverDate = response.Headers.Date;
                if (serverDate == null)
                {
                    throw new InvalidOperationException("The service sent no Date header.");
                }

                return serverDate.Value - DateTimeOffset.UtcNow;
            }
        }
    }
}
