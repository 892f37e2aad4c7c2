/*
 * Lets Json.NET write AFTime values as their UTC DateTime. On reading, it wraps the reader's
 * DateTime value in a new AFTime.
 */
using Newtonsoft.Json;
using OSIsoft.AF.Time;
using System;

namespace OSIsoft.PINotifications.WebService
{
    internal class AFTimeConverter : JsonConverter
    {
        public override bool CanConvert(Type objectType)
        {
            return objectType == typeof(AFTime);
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            AFTime afTime = (AFTime)value;
            writer.WriteValue(afTime.UtcTime);
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            // The cast needs the reader to have produced a DateTime token already. A string or
            // null token value makes the cast throw.
            return new AFTime((DateTime)reader.Value);
        }
    }
}
