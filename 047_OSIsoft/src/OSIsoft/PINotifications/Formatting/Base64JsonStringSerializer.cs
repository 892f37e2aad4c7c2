/*
 * Converts values to and from Base64-encoded UTF-8 JSON using Json.NET, trace-logging the
 * intermediate JSON.
 */
using System;
using System.Text;

using NLog;

using Newtonsoft.Json;

namespace OSIsoft.PINotifications.Formatting
{
    internal static class Base64JsonStringSerializer
    {
        private static readonly Logger _Logger = LogManager.GetCurrentClassLogger();

        public static T Deserialize<T>(string value)
        {
            // Null or empty input gives default(T), mirroring Serialize, which turns null into "".
            if (string.IsNullOrEmpty(value))
                return default(T);

            // Input that is not valid Base64 throws FormatException here.
            byte[] buf = Convert.FromBase64String(value);
            string json = Encoding.UTF8.GetString(buf);
            _Logger.Trace("Deserialized intermediary json object: {0}", json);
            return JsonConvert.DeserializeObject<T>(json);
        }

        public static string Serialize<T>(T value)
        {
            if (value == null)
                return string.Empty;

            string json = JsonConvert.SerializeObject(value);
            _Logger.Trace("Serialized intermediary json object: {0}", json);
            return Convert.ToBase64String(Encoding.UTF8.GetBytes(json));
        }
    }
}
