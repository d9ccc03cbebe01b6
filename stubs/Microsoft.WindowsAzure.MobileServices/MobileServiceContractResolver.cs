// Stand-in for Microsoft.WindowsAzure.MobileServices.MobileServiceContractResolver (Azure Mobile Apps client):
// table name = type name, the id member is serialized as "id", other names are kept as declared.
using System;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace Microsoft.WindowsAzure.MobileServices
{
    public class MobileServiceContractResolver : DefaultContractResolver
    {
        /// <summary>
        /// Always the plain type name here; the library also honors a name given by the DataTable
        /// attribute.
        /// </summary>
        public virtual string ResolveTableName(Type type)
        {
            return type.Name;
        }

        public virtual JsonProperty ResolveIdProperty(Type type)
        {
            var property = (ResolveContract(type) as JsonObjectContract)?.Properties
                .FirstOrDefault(p => p.PropertyName == MobileServiceSystemColumns.Id);
            if (property == null)
            {
                throw new InvalidOperationException($"No '{MobileServiceSystemColumns.Id}' member found on type '{type.FullName}'.");
            }
            return property;
        }

        protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
        {
            JsonProperty property = base.CreateProperty(member, memberSerialization);
            if (string.Equals(property.PropertyName, MobileServiceSystemColumns.Id, StringComparison.OrdinalIgnoreCase))
            {
                property.PropertyName = MobileServiceSystemColumns.Id;
            }
            return property;
        }
    }
}
