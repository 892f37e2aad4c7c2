/*
 * Extension methods that read a setting from an IConfigurationProvider and parse it, returning
 * defaultValue when the key is absent, its text is null or empty, or parsing fails.
 */
using System;

namespace OSIsoft.PINotifications.Formatting
{
    internal static class ConfigurationProviderExtensions
    {
        public static int? GetValueOrDefault(this IConfigurationProvider provider, string key, int? defaultValue = default)
        {
            // int.TryParse uses the current culture, so "42" yields 42 while "4.2" or "abc" yields
            // defaultValue.
            if (provider.TryGetValue(key, out var str) && !string.IsNullOrEmpty(str) && int.TryParse(str, out var result))
            {
                return result;
            }

            return defaultValue;
        }

        public static TEnum? GetValueOrDefault<TEnum>(this IConfigurationProvider provider, string key, TEnum? defaultValue = default) where TEnum : struct
        {
            // Enum names are matched case-insensitively, so "foo" and "Foo" parse to the same
            // member.
            if (provider.TryGetValue(key, out var str) && !string.IsNullOrEmpty(str) && Enum.TryParse(str, true, out TEnum result))
            {
                return result;
            }

            return defaultValue;
        }
    }
}
