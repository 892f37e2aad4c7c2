using System;
using System.Collections.Generic;
using System.Reflection;
using NLog;

namespace OSIsoft.PINotifications.Formatting
{
	/// <summary>
	/// Helpers for reading and writing string properties of a delivery format.
	/// </summary>
	internal static class DeliveryFormatExtensions
	{
		private const BindingFlags PublicStatic = BindingFlags.Public | BindingFlags.Static;

		/// <summary>
		/// Gets the value of a key with a null default.
		/// </summary>
		/// <param name="format">delivery format to read</param>
		/// <param name="key">key to read</param>
		/// <returns>String value (may be null)</returns>
		public static string GetValueOrDefault(this IDeliveryFormat format, string key)
		{
			string value;
			if (format.Properties.TryGetValue(key, out value))
				return value;
			return null;
		}

		/// <summary>
		/// Sets the key to a new value, and does not throw if value is null.
		/// </summary>
		/// <param name="format">delivery format to write</param>
		/// <param name="key">key to update</param>
		/// <param name="value">value to set</param>
		public static void SetValue(this IDeliveryFormat format, string key, string value)
		{
			if (value != null)
				format.Properties[key] = value;
		}

		/// <summary>
		/// Sets the key to a new value, but only if the "new" value differs
		/// </summary>
		/// <param name="format">delivery format to write</param>
		/// <param name="key">key to update</param>
		/// <param name="value">value to set</param>
		/// <remarks>
		/// This method is mostly used to avoid unnecessary database writes.
		/// </remarks>
		public static void SetIfChanged(this IDeliveryFormat format, string key, string value)
		{
			string oldValue;
			// A missing key is always written, even when the value is null.
			if (!format.Properties.TryGetValue(key, out oldValue))
				format.Properties[key] = value;
			else if (oldValue != value)
				format.Properties[key] = value;
		}

		/// <summary>
		/// Bulk set properties, and remove any properties that are not in this list
		/// </summary>
		/// <param name="format">delivery format object to write</param>
		/// <param name="newProperties">new properties to bulk set</param>
		/// <remarks>
		/// This also removes any properties that don't exist in the new list.
		/// </remarks>
		public static void SetProperties(this IDeliveryFormat format, IDictionary<string, string> newProperties)
		{
			// Keys are gathered first and removed afterwards because removing during enumeration
			// would invalidate the enumerator.
			var removeKeys = new List<string>();

			foreach (var p in format.Properties)
			{
				if (!newProperties.ContainsKey(p.Key))
					removeKeys.Add(p.Key);
			}

			foreach (var k in removeKeys)
			{
				format.Properties.Remove(k);
			}

			foreach (var p in newProperties)
			{
				SetIfChanged(format, p.Key, p.Value);
			}
		}

		/// <summary>
		/// Gets a value with a default.
		/// </summary>
		/// <typeparam name="T">Data type of the returned value</typeparam>
		/// <param name="format">delivery format to read</param>
		/// <param name="property">key/setting to read</param>
		/// <param name="defaultValue">value to use (if key not found)</param>
		/// <returns>converted value (or defaultValue on conversion failure)</returns>
		public static T GetValueOrDefault<T>(this IDeliveryFormat format, string property, T defaultValue)
		{
			string value = format.GetValueOrDefault(property);
			// An empty string counts as missing and returns the default without parsing.
			if (String.IsNullOrEmpty(value))
				return defaultValue;

			Func<string, T> converter = null;

			// The converter cache is a plain Dictionary shared by all threads, so every read and
			// write goes through this lock.
			lock (_Converters)
			{
				Delegate g;

				if (_Converters.TryGetValue(typeof(T), out g))
				{
					converter = g as Func<string, T>;
				}
				else
				{
					MethodInfo m;

					try
					{
						m = typeof(T).GetMethod("Parse", PublicStatic, null, new[] { typeof(string) }, null);

						// Only a public static Parse(string) that returns T itself is accepted;
						// for example int.Parse turns "42" into 42.
						if ((m != null) && (m.ReturnType == typeof(T)))
						{
							converter = Delegate.CreateDelegate(typeof(Func<string, T>), m) as Func<string, T>;
							_Converters[typeof(T)] = converter;
						}
					}
					catch (Exception x)
					{
						// A type that has no usable Parse is not cached, so the lookup runs again
						// on every call for that type.
						_Logger.Trace(x, "Could not get/create Parse delegate for {0}.", typeof(T));
					}
				}
			}

			if (converter == null)
				return defaultValue;

			try
			{
				// Parse uses the current culture, so "1.5" may fail for double and fall back to
				// the default.
				return converter(value);
			}
			catch (Exception x)
			{
				_Logger.Trace(x, "Exception converting '{0}' to type {1}", value, typeof(T));
				return defaultValue;
			}
		}

		private static readonly Dictionary<Type, Delegate> _Converters = new Dictionary<Type, Delegate>();
		private static readonly Logger _Logger = LogManager.GetCurrentClassLogger();
	}
}
