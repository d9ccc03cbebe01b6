// Stand-in for Microsoft.WindowsAzure.MobileServices.MobileServiceIsoDateTimeConverter (Azure Mobile Apps client):
// writes dates as UTC ISO 8601 text with milliseconds, reads them back (DateTime as local time).
using System;
using System.Globalization;
using Newtonsoft.Json;

namespace Microsoft.WindowsAzure.MobileServices
{
    public class MobileServiceIsoDateTimeConverter : JsonConverter
    {
        private const string Format = "yyyy-MM-dd'T'HH:mm:ss.fff'Z'";

        public override bool CanConvert(Type objectType)
        {
            Type type = Nullable.GetUnderlyingType(objectType) ?? objectType;
            return type == typeof(DateTime) || type == typeof(DateTimeOffset);
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            DateTime utc = value is DateTimeOffset offset ? offset.UtcDateTime : ((DateTime)value).ToUniversalTime();
            writer.WriteValue(utc.ToString(Format, CultureInfo.InvariantCulture));
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            if (reader.TokenType == JsonToken.Null)
            {
                return null;
            }

            DateTimeOffset value;
            if (reader.Value is DateTimeOffset offset)
            {
                value = offset;
            }
            else if (reader.Value is DateTime dateTime)
            {
                value = new DateTimeOffset(dateTime);
            }
            else
            {
                value = DateTimeOffset.Parse(Convert.ToString(reader.Value, CultureInfo.InvariantCulture), CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal);
            }

            Type type = Nullable.GetUnderlyingType(objectType) ?? objectType;
            return type == typeof(DateTimeOffset) ? (object)value : value.LocalDateTime;
        }
    }
}
