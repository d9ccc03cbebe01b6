// Stand-in for Microsoft.WindowsAzure.MobileServices.MobileServiceJsonSerializerSettings (Azure Mobile Apps client):
// the client's Json.NET settings, with its contract resolver, ISO date converter and string enums.
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Microsoft.WindowsAzure.MobileServices
{
    public class MobileServiceJsonSerializerSettings : JsonSerializerSettings
    {
        public MobileServiceJsonSerializerSettings()
        {
            NullValueHandling = NullValueHandling.Include;
            ObjectCreationHandling = ObjectCreationHandling.Replace;
            ContractResolver = new MobileServiceContractResolver();
            Converters.Add(new MobileServiceIsoDateTimeConverter());
            Converters.Add(new StringEnumConverter());
        }

        public new MobileServiceContractResolver ContractResolver
        {
            get { return (MobileServiceContractResolver)base.ContractResolver; }
            set { base.ContractResolver = value; }
        }
    }
}
