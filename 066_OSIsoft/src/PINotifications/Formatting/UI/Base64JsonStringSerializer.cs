/*
 * Converts objects to and from Base64-encoded UTF-8 JSON text using Json.NET, logging the
 * intermediate JSON at trace level. The two methods are inverses: Serialize turns null into an
 * empty string, and Deserialize turns a null or empty string back into the type's default value.
 */
using System;
using System.Text;
using Newtonsoft.Json;
using NLog;

namespace OSIsoft.PINotifications.Formatting.UI
{
    internal class Base64JsonStringSerializer
    {
        private static readonly Logger _logger = LogManager.GetCurrentClassLogger();

        public static T Deserialize<T>(string value)
        {
            if (string.IsNullOrEmpty(value)) { return default(T); }
            // Input that is not valid Base64 makes Convert.FromBase64String throw FormatException.
            var decoded = Convert.FromBase64String(value);
            var json = Encoding.UTF8.GetString(decoded);
            _logger.Trace($"Deserialized intermediary json object: {json}");
            return JsonConvert.DeserializeObject<T>(json);
        }

        public static string Serialize<T>(T value)
        {
            if (value == null) { return string.Empty; }
            var json = JsonConvert.SerializeObject(value);
            _logger.Trace($"Serialized intermediary json object: {json}");
            return Convert.ToBase64String(Encoding.UTF8.GetBytes(json));
        }
    }
}
