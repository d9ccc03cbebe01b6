/*
 * JSON converter for bool properties: writing passes the value through unchanged, and reading
 * turns a JSON null into false.
 */
using System;
using Newtonsoft.Json;

namespace Quavero.DTO.Converters
{
    public class BoolConverter : JsonConverter
    {
        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            writer.WriteValue(value);
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            // A null token gives false rather than null. Any other token value is returned as the
            // reader holds it.
            return reader.Value ?? false;
        }

        public override bool CanConvert(Type objectType)
        {
            return objectType == typeof(bool);
        }
    }
}
