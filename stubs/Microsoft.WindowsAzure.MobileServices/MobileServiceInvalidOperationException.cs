// Stand-in for Microsoft.WindowsAzure.MobileServices.MobileServiceInvalidOperationException (Azure Mobile Apps client):
// raised when a call to the backend fails; carries the request and the response, as the callers read them.
using System;
using System.Net.Http;

namespace Microsoft.WindowsAzure.MobileServices
{
    public class MobileServiceInvalidOperationException : InvalidOperationException
    {
        public MobileServiceInvalidOperationException(string message, HttpRequestMessage request, HttpResponseMessage response)
            : base(message)
        {
            Request = request;
            Response = response;
        }

        public HttpRequestMessage Request { get; }

        public HttpResponseMessage Response { get; }
    }
}
