using OSIsoft.AF.Analysis;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Properties;

using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Globalization;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Security;
using System.Security.Principal;
using System.Text;

namespace OSIsoft.AF
{
	/// <summary>
	/// Static helpers shared across the toolkit. The only mutable state is the DNS bad-name cache,
	/// which CheckIPAddress guards with a lock on _autoAddBadNameList.
	/// </summary>
	internal static class AFSupport
	{
		private static TimeSpan _autoAddBadNameTimeout;

		/// <summary>
		/// Record how many DNS lookup attempts were made to compute the average time,
		/// which will be used to derive the bad name timeout.
		/// </summary>
		private static int _dnsAttempts;

		/// <summary>
		/// Returns whether the type is a numeric type ignoring Boolean and char.
		/// </summary>
		internal static bool IsNumeric(Type type)
		{
			return type != null && type.IsPrimitive && type != typeof(bool) && type != typeof(char);
		}

		/// <summary>
		/// Runs the action on the object when it is not null.
		/// </summary>
		internal static void IfNotNull<T>(this T obj, Action<T> action) where T : class
		{
			if (obj != null)
				action(obj);
		}

		/// <summary>
		/// Trims a string if not null.
		/// </summary>
		/// <param name="theString">The string.</param>
		[DebuggerStepThrough]
		internal static string TrimString(this string theString)
		{
			if (theString == null)
				return null;

			return theString.Trim();
		}

		/// <summary>
		/// Converts the specified string value to an equivalent Boolean value.
		/// </summary>
		/// <param name="value">A string containing the value to convert.</param>
		/// <returns>true if value equals "1" or Boolean.TrueString, otherwise false.</returns>
		internal static bool BoolParse(string value)
		{
			if ("1".Equals(value, StringComparison.OrdinalIgnoreCase))
				return true;

			if ("0".Equals(value, StringComparison.OrdinalIgnoreCase))
				return false;

			// Anything other than "1", "0" or a Boolean literal throws from Boolean.Parse. Use
			// BoolTryParse when the input is untrusted.
			return Boolean.Parse(value);
		}

		/// <summary>
		/// Converts the specified string value to an equivalent Boolean value.
		/// </summary>
		/// <param name="value">A string containing the value to convert.</param>
		/// <param name="result">A bool containing the result of the conversion attempt.</param>
		/// <returns>true if value equals "1" or Boolean.TrueString, otherwise false.</returns>
		internal static bool BoolTryParse(string value, out bool result)
		{
			// Boolean.TryParse is tried first, so "True"/"false" in any case win. The "1" and "0"
			// checks only run after it fails.
			if (Boolean.TryParse(value, out result))
				return true;

			if ("1".Equals(value, StringComparison.OrdinalIgnoreCase))
			{
				result = true;
				return true;
			}

			if ("0".Equals(value, StringComparison.OrdinalIgnoreCase))
			{
				result = false;
				return true;
			}

			result = false;
			return false;
		}

		/// <summary>
		/// Converts a string to a Guid.
		/// </summary>
		/// <param name="value"></param>
		/// <param name="result"></param>
		/// <returns></returns>
		internal static bool GuidTryParse(string value, out Guid result)
		{
			return Guid.TryParse(value, out result);
		}

		/// <summary>
		/// Converts the specified string value to an equivalent Double value.
		/// </summary>
		/// <param name="value">A string containing the value to convert.</param>
		/// <param name="result">The Double value of the value parameter.</param>
        /// <returns>true if successful, otherwise false.</returns>
		internal static bool DoubleTryParse(string value, out double result)
		{
            try
            {
                result = Convert.ToDouble(value, CultureInfo.InvariantCulture);
                return true;
            }
            catch (OverflowException)
            {
                // Double.MaxValue round-tripped through its default string can overflow on parse.
                // This accepts exactly that text so the extreme values survive a save and reload.
                if (Double.MaxValue.ToString(CultureInfo.InvariantCulture).Equals(value,
                    StringComparison.OrdinalIgnoreCase))
                {
                    result = Double.MaxValue;
                    return true;
                }

                if (Double.MinValue.ToString(CultureInfo.InvariantCulture).Equals(value,
                    StringComparison.OrdinalIgnoreCase))
                {
                    result = Double.MinValue;
                    return true;
                }

            }
            catch { }

            result = 0.0;
            return false;
		}

		/// <summary>
		/// Tries to convert an input string to another type
		/// using the type converter of the destination type.
		/// </summary>
		/// <typeparam name="T">Destination type.</typeparam>
		/// <param name="value">Input string.</param>
		/// <param name="result">Output converted value.</param>
		/// <returns>false if input string is not convertible to destination type, otherwise true.</returns>
        internal static bool TryConvert<T>(string value, out T result)
        {
            try
            {
                result = (T)TypeDescriptor.GetConverter(typeof(T)).ConvertFrom(value);
                return true;
            }
            catch { }

            result = default(T);
            return false;
        }

		/// <summary>
		/// Converts the specified string value to an equivalent Enum value.
		/// </summary>
		/// <param name="value">A string containing the value to convert.</param>
		/// <param name="result">The Enum value of the value parameter.</param>
		/// <returns>true if the conversion succeeded, otherwise false.</returns>
		internal static bool EnumTryParse<T>(string value, out T result)
			where T : struct
		{
			return Enum.TryParse<T>(value, true, out result);
		}

		/// <summary>
		/// Returns the version of the executing assembly.
		/// </summary>
		internal static string GetVersionString()
		{
			return GetVersionString(Assembly.GetExecutingAssembly(), null);
		}

		/// <summary>
		/// Return a string used to indicate the version and bit depth for a given version.
		/// </summary>
		internal static string GetVersionString(Assembly theAssembly, string label = null)
		{
			StringBuilder version = new StringBuilder();

			var fileversionAttribute = Attribute.GetCustomAttribute(theAssembly,
																	typeof(AssemblyFileVersionAttribute)) as AssemblyFileVersionAttribute;
			if (fileversionAttribute != null)
			{
				// The file version is preferred over the assembly version, because the assembly
				// version is often held fixed across builds.
				version.AppendFormat(CultureInfo.CurrentCulture, "{0}", fileversionAttribute.Version);
			}
			else
			{
				var an = theAssembly.GetName();
				version.AppendFormat(CultureInfo.CurrentCulture, "{0}", an.Version.ToString());
			}

			if (!String.IsNullOrEmpty(label))
			{
				version.AppendFormat(CultureInfo.CurrentCulture, " {0}", label);
			}

			var buildLabelAttribute = Attribute.GetCustomAttribute(theAssembly,
				typeof(AssemblyBuildLabelAttribute)) as AssemblyBuildLabelAttribute;
			if (buildLabelAttribute != null && !String.IsNullOrEmpty(buildLabelAttribute.BuildLabel))
			{
				version.AppendFormat(CultureInfo.CurrentCulture, " {0}", buildLabelAttribute.BuildLabel);
			}

			var configAttribute = Attribute.GetCustomAttribute(theAssembly, typeof(AssemblyConfigurationAttribute)) as AssemblyConfigurationAttribute;
			// The build configuration is appended only when it is not a release build, for example
			// "2.10.0 (Debug)".
			if (configAttribute != null
				&& !String.IsNullOrEmpty(configAttribute.Configuration)
				&& configAttribute.Configuration.IndexOf("RELEASE", StringComparison.OrdinalIgnoreCase) < 0)
				version.AppendFormat(CultureInfo.CurrentCulture, " ({0})", configAttribute.Configuration);

			return version.ToString();
		}

		/// <summary>
		/// Fills the idArray with the next chunck of Guids in the enumeration.
		/// </summary>
		/// <param name="enumerator"></param>
		/// <param name="idArray"></param>
		/// <returns>boolean flag indicating whether there were enough items in the 
		/// enumerator to fill the id array completely</returns>
		internal static bool GetNextIDChunck(IEnumerator<Guid> enumerator, Guid[] idArray)
		{
			// Returns false at once on an exhausted enumerator, leaving idArray untouched. On a
			// short final chunk, the slots beyond j keep values from the previous call.
			if (!enumerator.MoveNext())
				return false;

			int j = 0;
			do
			{
				idArray[j] = enumerator.Current;
				j++;
			} while (j < idArray.Length && enumerator.MoveNext());

			// True only for a full chunk. A partial last chunk also returns false, so callers
			// cannot tell it from an empty enumerator by the result alone.
			return (j == idArray.Length);
		}

		/// <summary>
		/// This will combine the categories string with the inherited categories from an
		/// AFElementTemplate
		/// </summary> 
		internal static string BuildCategoryString(AFElementTemplate template, string categoriesString)
		{
			if (template == null)
				return AFObject.NonNullString(categoriesString);

			string categories = template.GetAllCategoriesString();

			if (string.IsNullOrEmpty(categories))
				return AFObject.NonNullString(categoriesString);

			// combine the new you got with the categories
			List<string> categoryList = new List<string>();

			// Both strings are semicolon-separated. The merged list is sorted and deduplicated, so
			// the order of the inputs does not matter.
			categoryList.AddRange(categories.Split(new[] { ';' }));
			if (!string.IsNullOrEmpty(categoriesString))
				categoryList.AddRange(categoriesString.Split(new[] { ';' }));

			return AFSupport.SortCagetoryString(categoryList);
		}

		/// <summary>
		/// Contains the logic how to sort the Category string appropriately within the PSE.
		/// </summary> 
		internal static string SortCagetoryString(List<string> categoryList)
		{
			// sort the category list
			categoryList.Sort();

			// Convert back to a string (but with the new, sorted, semicolon confguration'
			StringBuilder newCategoryString = new StringBuilder();

			// use a variable for the last item, so I avoid added duplicates
			string lastItem = null;
			foreach (string item in categoryList)
			{
				// Duplicates are removed only when adjacent after the sort, which the sort
				// guarantees. The comparison is case-sensitive, so "A" and "a" both remain. Every
				// kept item is followed by ';', so the result ends with a trailing separator, or
				// is empty.
				if (!string.IsNullOrEmpty(item) && (item != lastItem))
				{
					newCategoryString.Append(item);
					lastItem = item;
					newCategoryString.Append(';');
				}
			}

			return newCategoryString.ToString();
		}

		/// <summary>
		/// Gets the current user name.
		/// </summary>
		internal static string CurrentUserName
		{
			get
			{
				using (WindowsIdentity identity = WindowsIdentity.GetCurrent())
					return identity.Name;
			}
		}

		/// <summary>
		/// Gets the current user id.
		/// </summary>
		internal static string CurrentUserId
		{
			get
			{
				using (WindowsIdentity identity = WindowsIdentity.GetCurrent())
				{
					try
					{
						return identity.User.ToString();
					}
					catch (NotImplementedException)
					{
						// Mono gives no security identifier for the user; the account name
						// identifies the user there.
						return identity.Name;
					}
				}
			}
		}

		/// <summary>
		/// The PI System Explorer doesn't expose multi-tenant stuff.
		/// </summary>
		internal static string CurrentTenant
		{
			get { return String.Empty; }
		}

		/// <summary>
		/// Checks if a host name is a local host address string.
		/// </summary>
		/// <param name="value"></param>
		/// <returns>True if it is a local host address string; otherwise, false.</returns>
		internal static bool IsLocalHostAddress(string value)
		{
			if (AFSupport.StringCompare(value, NonTranslatable.LOCALHOST_NAME, true) ||
				AFSupport.StringCompare(value, NonTranslatable.LOCALHOST_IP, true))
				return true;

			IPAddress address;
			return (
					// Explicitly check for loopback IPv6 to bypass the workaround in Windows 7
					// for netsh lack of support for IPv6
					// http://technet.microsoft.com/en-us/library/dd379552(v=WS.10).aspx
					(IPAddress.TryParse(value, out address) && address.AddressFamily == AddressFamily.InterNetworkV6 &&
					 IPAddress.IsLoopback(address))
				   );
		}

		#region AFSecureString

		internal static String SecureStringToString(SecureString value)
		{
			IntPtr valuePtr = IntPtr.Zero;
			try
			{
				// The BSTR is zeroed before it is freed, so the plaintext does not linger in
				// unmanaged memory. The returned managed string still holds it.
				valuePtr = Marshal.SecureStringToBSTR(value);
				return Marshal.PtrToStringBSTR(valuePtr);
			}
			finally
			{
				if (IntPtr.Zero != valuePtr)
					Marshal.ZeroFreeBSTR(valuePtr);
			}
		}

		#endregion

		/// <summary>
		/// Returns null for TypeCode.Empty and for any undefined code.
		/// </summary>
		internal static Type TypeCodeToType(TypeCode typeCode)
		{
			switch (typeCode)
			{
				case TypeCode.Boolean:
					return typeof(bool);
				case TypeCode.Byte:
					return typeof(byte);
				case TypeCode.Char:
					return typeof(char);
				case TypeCode.DateTime:
					return typeof(DateTime);
				case TypeCode.DBNull:
					return typeof(DBNull);
				case TypeCode.Decimal:
					return typeof(decimal);
				case TypeCode.Double:
					return typeof(double);
				case TypeCode.Int16:
					return typeof(short);
				case TypeCode.Int32:
					return typeof(int);
				case TypeCode.Int64:
					return typeof(long);
				case TypeCode.Object:
					return typeof(object);
				case TypeCode.SByte:
					return typeof(sbyte);
				case TypeCode.Single:
					return typeof(float);
				case TypeCode.String:
					return typeof(string);
				case TypeCode.UInt16:
					return typeof(ushort);
				case TypeCode.UInt32:
					return typeof(uint);
				case TypeCode.UInt64:
					return typeof(ulong);

				default:
					return null;
			}
		}

		/// <summary>
		/// Returns {hostname} if the input is a valid hostname
		/// returns null if the input is an invalid hostname or null
		/// Locks name check hashtable internally.
		/// </summary>
		internal static string CheckIPAddress(string name)
		{
			// The lock covers the DNS call too, so concurrent checks are serialized. It also
			// protects _dnsAttempts, _dnsTimeout and the timeout field, which are updated without
			// any other synchronization.
			lock (_autoAddBadNameList)
			{
				DateTime badNameCheckTime = DateTime.MinValue;
				if (_autoAddBadNameList.TryGetValue(name, out badNameCheckTime))
				{
					DateTime now = DateTime.UtcNow;
					// A name that failed within the current timeout is refused without touching
					// DNS. This stops a dead host from stalling every caller for a full lookup
					// again.
					if ((now - badNameCheckTime) < _autoAddBadNameTimeout)
					{
						return null;
					}
					else
					{
						// Reset the caching of the badname.  This gets a new time stamp
						_autoAddBadNameList.Remove(name);

						// Remove any other bad names that are expired
						List<string> expired = new List<string>();
						// Expired entries are only pruned when some cached name is looked up again
						// after it expires, so the list can hold stale names until then.
						foreach (KeyValuePair<string, DateTime> value in _autoAddBadNameList)
						{
							if ((now - value.Value) >= _autoAddBadNameTimeout)
								expired.Add(value.Key);
						}

						// Since you can not remove while enumerating enumerate separately
						foreach (string hostname in expired)
							_autoAddBadNameList.Remove(hostname);
					}
				}

				DateTime dnsTestStart = DateTime.UtcNow;
				try
				{
					// Returns the resolved host name, which may differ from the input, for example
					// a short name resolving to its fully qualified form.
					return (Dns.GetHostEntry(name).HostName);
				}
				catch
				{
					TimeSpan dnsTestDuration = DateTime.UtcNow - dnsTestStart;
					_dnsAttempts++;
					// Running mean of failed lookup durations: new = old + (sample - old) / n. For
					// example, with an old mean of 2s, a new sample of 5s and n = 3, the mean
					// becomes 2 + (5 - 2) / 3 = 3s.
					_dnsTimeout = new TimeSpan(
						_dnsTimeout.Ticks +
						(dnsTestDuration.Ticks - _dnsTimeout.Ticks) / _dnsAttempts
						);

					_autoAddBadNameList.Add(name, DateTime.UtcNow);

					// Set the algorithm for recalculating the cache.  The model is assume each
					// problem server might timeout.  Specify that as the default away.  But also
					// guarantee that the reset at least the avg time took (the avg is a good
					// estimate for the entire timeout).
					_autoAddBadNameTimeout = new TimeSpan(
						_dnsTimeout.Ticks * (1 + _autoAddBadNameList.Count));

					// bound the timeout between the configured minimum and maximum
					if (_autoAddBadNameTimeout < AFGlobalSettings.MinCheckIPTimeout)
						_autoAddBadNameTimeout = AFGlobalSettings.MinCheckIPTimeout;
					else if (_autoAddBadNameTimeout > AFGlobalSettings.MaxCheckIPTimeout)
						_autoAddBadNameTimeout = AFGlobalSettings.MaxCheckIPTimeout;
				}
				return null;
			}
		}



		#region CompareValues

		/// <summary>
		/// Compares two doubles within a constant factor
		/// </summary>
		[DebuggerStepThrough]
		internal static bool DoubleCompare(double lhs, double rhs)
		{
			const double SIGNIFICANTDIGITS = 15;

			// Relative tolerance of 1e-15 of rhs. For rhs = 100, lhs must lie in [100 - 1e-13, 100
			// + 1e-13]. When rhs is 0 only an exact 0 matches, and NaN never matches.
			if (rhs >= 0)
				return (
					   ((rhs * (1 - Math.Pow(10, -SIGNIFICANTDIGITS))) <= lhs) &&
					   (lhs <= (rhs * (1 + Math.Pow(10, -SIGNIFICANTDIGITS)))));
			else
				return (
					   ((rhs * (1 - Math.Pow(10, -SIGNIFICANTDIGITS))) >= lhs) &&
					   (lhs >= (rhs * (1 + Math.Pow(10, -SIGNIFICANTDIGITS)))));
		}

		/// <summary>
		/// Compares two singles within a constant factor
		/// </summary>
		[DebuggerStepThrough]
		internal static bool SingleCompare(double lhs, double rhs)
		{
			// Same scheme as DoubleCompare with a 1e-7 tolerance, roughly the precision of a
			// float. For rhs = 10, the allowed range is 10 ± 1e-6.
			const float SIGNIFICANTDIGITS = 7;

			if (rhs >= 0)
				return (
					   (rhs * (1 - Math.Pow(10, -SIGNIFICANTDIGITS)) <= lhs) &&
					   (lhs <= rhs * (1 + Math.Pow(10, -SIGNIFICANTDIGITS))));
			else
				return (
					   (rhs * (1 - Math.Pow(10, -SIGNIFICANTDIGITS)) >= lhs) &&
					   (lhs >= rhs * (1 + Math.Pow(10, -SIGNIFICANTDIGITS))));
		}

		/// <summary>
		/// Compares two string
		/// </summary>
		/// <param name="lhs"></param>
		/// <param name="rhs"></param>
		/// <param name="ignoreCase"></param>
		[DebuggerStepThrough]
		internal static bool StringCompare(this string lhs, string rhs, bool ignoreCase = true)
		{
			// - Trim whitespace (should only happen to PIAnnotatedStates coming from API).
			// - Converting empty strings to null.
			// So an empty string would equal null.

			if (lhs != null)
				lhs = lhs.Trim();
			if (rhs != null)
				rhs = rhs.Trim();

			// After trimming, null, empty and whitespace-only strings are all treated as equal to
			// each other.
			if (string.IsNullOrEmpty(lhs) && string.IsNullOrEmpty(rhs))
				return true;

			if (ignoreCase)
				return StringComparer.OrdinalIgnoreCase.Equals(lhs, rhs);
			else
				return StringComparer.Ordinal.Equals(lhs, rhs);
		}

		/// <summary>
		/// Compares two string
		/// </summary>
		/// <param name="lhs"></param>
		/// <param name="rhs"></param>
		/// <param name="ignoreCase"></param>
		[DebuggerStepThrough]
		internal static bool StringCompareLessThan(string lhs, string rhs, bool ignoreCase = true)
		{
			if (lhs != null)
				lhs = lhs.Trim();
			if (rhs != null)
				rhs = rhs.Trim();

			// Unlike StringCompare, no empty-to-null folding happens here. Ordinal comparers sort
			// null before "", so null < "" is true.
			if (ignoreCase)
				return StringComparer.OrdinalIgnoreCase.Compare(lhs, rhs) < 0;
			else
				return StringComparer.Ordinal.Compare(lhs, rhs) < 0;
		}

		/// <summary>
		/// Compares two string
		/// </summary>
		/// <param name="lhs"></param>
		/// <param name="rhs"></param>
		/// <param name="ignoreCase"></param>
		[DebuggerStepThrough]
		internal static bool StringCompareLessOrEqualThan(string lhs, string rhs, bool ignoreCase = true)
		{
			if (lhs != null)
				lhs = lhs.Trim();
			if (rhs != null)
				rhs = rhs.Trim();

			if (ignoreCase)
				return StringComparer.OrdinalIgnoreCase.Compare(lhs, rhs) <= 0;
			else
				return StringComparer.Ordinal.Compare(lhs, rhs) <= 0;
		}

		/// <summary>
		/// Compares two string
		/// </summary>
		/// <param name="lhs"></param>
		/// <param name="rhs"></param>
		/// <param name="ignoreCase"></param>
		[DebuggerStepThrough]
		internal static bool StringCompareGreaterThan(string lhs, string rhs, bool ignoreCase = true)
		{
			if (lhs != null)
				lhs = lhs.Trim();
			if (rhs != null)
				rhs = rhs.Trim();

			if (ignoreCase)
				return StringComparer.OrdinalIgnoreCase.Compare(lhs, rhs) > 0;
			else
				return StringComparer.Ordinal.Compare(lhs, rhs) > 0;
		}

		/// <summary>
		/// Compares two string
		/// </summary>
		/// <param name="lhs"></param>
		/// <param name="rhs"></param>
		/// <param name="ignoreCase"></param>
		[DebuggerStepThrough]
		internal static bool StringCompareGreaterOrEqualThan(string lhs, string rhs, bool ignoreCase = true)
		{
			if (lhs != null)
				lhs = lhs.Trim();
			if (rhs != null)
				rhs = rhs.Trim();

			if (ignoreCase)
				return StringComparer.OrdinalIgnoreCase.Compare(lhs, rhs) >= 0;
			else
				return StringComparer.Ordinal.Compare(lhs, rhs) >= 0;
		}

		/// <summary>
		/// Compare two arrays
		/// </summary>
		/// <param name="lhs"></param>
		/// <param name="rhs"></param>
		/// <typeparam name="T"></typeparam>
		/// <returns></returns>
		[DebuggerStepThrough]
		internal static bool ArrayCompare<T>(T[] lhs, T[] rhs)
			where T : IComparable<T>
		{
			bool lhsIsNull = lhs == null;
			bool rhsIsNull = rhs == null;
			if (lhsIsNull && rhsIsNull)
				return true;
			if (lhsIsNull || rhsIsNull)
				return false;

			if (lhs.Length != rhs.Length)
				return false;

			for (int i = 0; i < lhs.Length; ++i)
			{
				// A null lhs element equals only a null rhs element. A null rhs element against a
				// non-null lhs element is left to T.CompareTo.
				if (lhs[i] == null)
				{
					if (rhs[i] != null)
						return false;
					continue;
				}

				if (lhs[i].CompareTo(rhs[i]) != 0)
					return false;
			}

			return true;
		}

		/// <summary>
		/// Compare two dictionaries.
		/// </summary>
		/// <param name="lhs"></param>
		/// <param name="rhs"></param>
		/// <typeparam name="T">Key class</typeparam>
		/// <typeparam name="V">Value class</typeparam>
		/// <returns></returns>
		internal static bool DictionaryCompare<T, V>(IDictionary<T, V> lhs, IDictionary<T, V> rhs)
		{
			bool rhsIsNull = rhs == null;
			// A null dictionary and an empty one count as equal, in either order.
			if ((lhs == null) && (!rhsIsNull) && (rhs.Count == 0))
				return true;
			if ((rhsIsNull) && (lhs != null) && (lhs.Count == 0))
				return true;
			if ((lhs == null) || (rhsIsNull))
				return lhs == rhs;
			if (lhs.Count != rhs.Count)
				return false;

			int numInRHSMatched = rhs.Count;

			foreach (KeyValuePair<T, V> lhsVal in lhs)
			{
				V rhsVal;
				if (rhs.TryGetValue(lhsVal.Key, out rhsVal))
				{
					// Values are compared with the default equality comparer, so null values
					// are compared without throwing.
					if (EqualityComparer<V>.Default.Equals(lhsVal.Value, rhsVal))
					{
						numInRHSMatched--;
						continue;
					}
				}

				return false;
			}

			// Counts are already equal and keys are unique, so this check can only fail if the
			// loop above did not match every entry.
			if (numInRHSMatched > 0)
				return false;

			return true;
		}

		#region MultiChar

		internal static bool MultiCharsCompare(char c, string strValue, ref int idx, out string matchedChar,
			string matchChar)
		{
			matchedChar = null;
			if (matchChar == null)
				return false;

			if (MultiCharCompare(c, strValue, ref idx, matchChar))
			{
				matchedChar = matchChar;
				return true;
			}

			return false;
		}

		internal static bool MultiCharsCompare(char c, string strValue, ref int idx, out string matchedChar,
			params string[] matchChar)
		{
			// The patterns are tried in order and the first match wins, so list longer patterns
			// before their prefixes.
			foreach (string mChar in matchChar)
			{
				if (MultiCharCompare(c, strValue, ref idx, mChar))
				{
					matchedChar = mChar;
					return true;
				}
			}

			matchedChar = null;
			return false;
		}

		internal static bool MultiCharsReverseCompare(char c, string strValue, ref int idx, out string matchedChar,
			string matchChar)
		{
			if (MultiCharCompare(c, strValue, ref idx, matchChar, true))
			{
				matchedChar = matchChar;
				return true;
			}

			matchedChar = null;
			return false;
		}

		internal static bool MultiCharsReverseCompare(char c, string strValue, ref int idx, out string matchedChar,
			params string[] matchChar)
		{
			matchedChar = null;
			if (matchChar == null)
				return false;

			foreach (string mChar in matchChar)
			{
				if (MultiCharCompare(c, strValue, ref idx, mChar, true))
				{
					matchedChar = mChar;
					return true;
				}
			}
			return false;
		}

		private static bool MultiCharCompare(char c, string strValue, ref int idx, string matchChar, bool reverse = false)
		{
			bool isMatched;

			// A single-character pattern is compared exactly, case-sensitively, against c. Longer
			// patterns are compared case-insensitively against strValue at idx.
			if (matchChar.Length == 1)
			{
				isMatched = c == matchChar[0];
				if (isMatched)
				{
					if (reverse == false)
						idx++;
					else
						idx--;
				}
			}
			else
			{
				if (!reverse)
				{
					// On a match, idx moves past the pattern, forward or, in reverse mode,
					// backward to just before its start.
					isMatched = strValue.Substring(idx).StartsWith(matchChar, StringComparison.OrdinalIgnoreCase);
					if (isMatched)
						idx += matchChar.Length;
				}
				else
				{
					// In reverse mode idx points at the last character of the candidate. The
					// pattern must end there, so the match starts at idx - (Length - 1). If that
					// start falls before 0 there is no match.
					int startIdx = idx - (matchChar.Length - 1);
					isMatched = startIdx >= 0 && strValue.Substring(startIdx).StartsWith(matchChar, StringComparison.OrdinalIgnoreCase);
					if (isMatched)
						idx -= matchChar.Length;
				}

			}

			return isMatched;
		}

		#endregion

		#endregion

		#region Hash Code Computation

		/// <summary>
		/// Compute a hash code for a given entry.
		/// </summary>
		/// <param name="entry">The entry to compute the hash code for.</param>
		/// <returns>The computed hash code.</returns>
		private static int GetEntryHash(object entry)
		{
			// Start with something that's neither 0 nor 1.
			int hash = 1642088727;

			if (entry != null)
			{
				object[] entryAsArray = entry as object[];
				if (entryAsArray != null)
				{
					// Nested object arrays are hashed by content rather than by reference.
					hash = CombineHashCodes(entryAsArray);
				}
				else
				{
					hash = entry.GetHashCode();
				}
			}

			return hash;
		}

		/// <summary>
		/// Combines an array of object hashcodes into a single hash code.
		/// </summary>
		/// <param name="objects">Array of objects to hash.</param>
		/// <returns>The combined hash code.</returns>
		internal static int CombineHashCodes(params object[] objects)
		{
			int hash = 0;

			for (int iPos = 0; iPos < objects.Length; iPos++)
			{
				// Add hash of this object to the hash.
				hash = (hash << 5) + hash;
				hash ^= GetEntryHash(objects[iPos]);
			}

			return hash;
		}

		/// <summary>
		/// Combines an array of hash codes into a single hash code.
		/// </summary>
		/// <param name="hashes">Array of hashes to combine.</param>
		/// <returns>The combined hash code.</returns>
		internal static int CombineHashCodes(params int[] hashes)
		{
			int hash = 0;

			for (int iPos = 0; iPos < hashes.Length; iPos++)
			{
				// Add hash of this object to the hash.
				hash = (hash << 5) + hash;
				hash ^= hashes[iPos];
			}

			return hash;
		}

		/// <summary>
		/// Combines two hash codes into a single hash code.
		/// </summary>
		/// <param name="hash1">The first hash to combine.</param>
		/// <param name="hash2">The second hash to combine.</param>
		/// <returns>The combined hash code.</returns>
		internal static int CombineHashCodes(int hash1, int hash2)
		{
			return ((((hash1 << 5) + hash1) ^ hash2));
		}

		/// <summary>
		/// Combines three hash codes into a single hash code.
		/// </summary>
		/// <param name="hash1">The first hash to combine.</param>
		/// <param name="hash2">The second hash to combine.</param>
		/// <param name="hash3">The third hash to combine.</param>
		/// <returns>The combined hash code.</returns>
		internal static int CombineHashCodes(int hash1, int hash2, int hash3)
		{
			int hash = ((((hash1 << 5) + hash1) ^ hash2));
			return ((((hash << 5) + hash) ^ hash3));
		}

		/// <summary>
		/// Combines four hash codes into a single hash code.
		/// </summary>
		/// <param name="hash1">The first hash to combine.</param>
		/// <param name="hash2">The second hash to combine.</param>
		/// <param name="hash3">The third hash to combine.</param>
		/// <param name="hash4">The fourth hash to combine.</param>
		/// <returns>The combined hash code.</returns>
		internal static int CombineHashCodes(int hash1, int hash2, int hash3, int hash4)
		{
			int hash = CombineHashCodes(hash1, hash2, hash3);
			return ((((hash << 5) + hash) ^ hash4));
		}

		/// <summary>
		/// Combines five hash codes into a single hash code.
		/// </summary>
		/// <param name="hash1">The first hash to combine.</param>
		/// <param name="hash2">The second hash to combine.</param>
		/// <param name="hash3">The third hash to combine.</param>
		/// <param name="hash4">The fourth hash to combine.</param>
		/// <param name="hash5">The fifth hash to combine.</param>
		/// <returns>The combined hash code.</returns>
		internal static int CombineHashCodes(int hash1, int hash2, int hash3, int hash4, int hash5)
		{
			int hash = CombineHashCodes(hash1, hash2, hash3, hash4);
			return ((((hash << 5) + hash) ^ hash5));
		}

		/// <summary>
		/// Combines two objects into a single hash code.
		/// </summary>
		/// <param name="object1">The first object to combine.</param>
		/// <param name="object2">The second object to combine.</param>
		/// <returns>The combined hash code.</returns>
		internal static int CombineHashCodes(object object1, object object2)
		{
			// These object overloads throw on a null argument. The params object[] overload
			// handles nulls through GetEntryHash.
			return CombineHashCodes(object1.GetHashCode(), object2.GetHashCode());
		}

		/// <summary>
		/// Combines three objects into a single hash code.
		/// </summary>
		/// <param name="object1">The first object to combine.</param>
		/// <param name="object2">The second object to combine.</param>
		/// <param name="object3">The third object to combine.</param>
		/// <returns>The combined hash code.</returns>
		internal static int CombineHashCodes(object object1, object object2, object object3)
		{
			return CombineHashCodes(object1.GetHashCode(), object2.GetHashCode(), object3.GetHashCode());
		}

		/// <summary>
		/// Combines four objects into a single hash code.
		/// </summary>
		/// <param name="object1">The first object to combine.</param>
		/// <param name="object2">The second object to combine.</param>
		/// <param name="object3">The third object to combine.</param>
		/// <param name="object4">The fourth object to combine.</param>
		/// <returns>The combined hash code.</returns>
		internal static int CombineHashCodes(object object1, object object2, object object3, object object4)
		{
			return CombineHashCodes(object1.GetHashCode(), object2.GetHashCode(), object3.GetHashCode(), object4.GetHashCode());
		}

		/// <summary>
		/// Combines five objects into a single hash code.
		/// </summary>
		/// <param name="object1">The first object to combine.</param>
		/// <param name="object2">The second object to combine.</param>
		/// <param name="object3">The third object to combine.</param>
		/// <param name="object4">The fourth object to combine.</param>
		/// <param name="object5">The fifth object to combine.</param>
		/// <returns>The combined hash code.</returns>
		internal static int CombineHashCodes(object object1, object object2, object object3, object object4, object object5)
		{
			return CombineHashCodes(object1.GetHashCode(), object2.GetHashCode(), object3.GetHashCode(), object4.GetHashCode(), object5.GetHashCode());
		}
		#endregion

		#region FormatString

		//-----------------------------------------------------------------------

		internal static string FormatString(this string format, params object[] args)
		{
			if (string.IsNullOrEmpty(format) || args == null || args.Length == 0)
				return format;

			for (int i = 0; i < args.Length; i++)
			{
				// Enum arguments are replaced in the caller's args array with their display text.
				// This mutates the array that was passed in.
				if (args[i] != null && args[i].GetType().IsEnum)
					args[i] = AFEnumConverter.ConvertToString((Enum)args[i]);
			}

			string ret = null;
			try
			{
				ret = String.Format(Resources.Culture, format, args);
			}
			catch
			{
			}

			// If formatting throws, for example on a placeholder index beyond args, the result
			// falls back to "format: arg0, arg1" so the message text is not lost.
			if (ret == null)
			{
				ret = format + ": ";
				if (args != null)
				{
					for (int i = 0; i < args.Length; i++)
					{
						if (i != 0)
							ret += ", ";
						ret += (args[i] == null ? String.Empty : args[i].ToString());
					}
				}
			}

			return ret;
		}
		#endregion

		private static TimeSpan _dnsTimeout = TimeSpan.Zero;

		private static Dictionary<string, DateTime> _autoAddBadNameList = new Dictionary<string, DateTime>(StringComparer.OrdinalIgnoreCase);
	}
}
