/*
 * Reads integer and enum settings from an IConfigurationProvider and returns the supplied default
 * whenever the key is absent, empty or cannot be parsed.
 */
using System;

namespace OSIsoft.PINotifications.Formatting {
    internal static class ConfigurationProviderExtensions {
        /// <summary>
        /// Example: a stored "15" gives 15, while "abc" or a missing key gives defaultValue, which
        /// is null if none was passed.
        /// </summary>
        public static int? GetValueOrDefault(this IConfigurationProvider provider, string key, int? defaultValue = default(int?)) {
            string str;
            int result;
            return provider.TryGetValue(key, out str)
                && !String.IsNullOrEmpty(str)
                && int.TryParse(str, out result) ? result : defaultValue;
        }

        /// <summary>
        /// Enum names match case-insensitively; Enum.TryParse also accepts numeric strings,
        /// including ones outside the defined members.
        /// </summary>
        public static TEnum? GetValueOrDefault<TEnum>(this IConfigurationProvider provider, string key, TEnum? defaultValue = default(TEnum?))
           where TEnum : struct {
            string str;
            TEnum result;

            return provider.TryGetValue(key, out str) 
                && !String.IsNullOrEmpty(str) 
                && Enum.TryParse(str, true, out result) ? result : defaultValue;
        }
    }
}
