/*
 * Provides shared helpers for the UI code: null-tolerant string and array equality, a
 * tolerance-based double comparison, token matching that moves a caller-held index forward or
 * backward through a string, hash-code combining, and message formatting. All members are static
 * and keep no state between calls. The matching helpers share one routine, so the public overloads
 * differ only in how many candidate tokens they try and in which direction the index moves.
 * FormatString relies on AFUIEnumConverter so that enum arguments appear as localized text.
 */
using System;
using OSIsoft.AF.UI.Properties;

namespace OSIsoft.AF.UI
{
	internal static class AFUISupport
	{
		#region Common functions
		[System.Diagnostics.DebuggerStepThrough]
		internal static string TrimString(string theString)
		{
			// A null input is passed back as null rather than turned into an empty string.
			if (theString == null)
				return null;
			return theString.Trim();
		}

		[System.Diagnostics.DebuggerStepThrough]
		internal static bool DoubleCompare(Double lhs, Double rhs)
		{
			// Relative tolerance of about 1e-15, scaled by the magnitude of rhs; equal values,
			// infinities included, always pass.
			return lhs == rhs || (rhs - Math.Abs(rhs) * 1e-15 <= lhs && lhs <= rhs + Math.Abs(rhs) * 1e-15);
		}

		[System.Diagnostics.DebuggerStepThrough]
		internal static bool StringCompare(string lhs, string rhs)
		{
			if (lhs != null)
				lhs = lhs.Trim();
			if (rhs != null)
				rhs = rhs.Trim();
			// Values are trimmed first, so null, empty and whitespace-only strings all count as
			// equal to each other.
			if (String.IsNullOrEmpty(lhs) && String.IsNullOrEmpty(rhs))
				return true;
			return StringComparer.OrdinalIgnoreCase.Equals(lhs, rhs);
		}

		[System.Diagnostics.DebuggerStepThrough]
		internal static bool ArrayCompare<T>(T[] lhs, T[] rhs)
			where T : IComparable<T>
		{
			if (lhs == null && rhs == null)
				return true;
			if (lhs == null || rhs == null)
				return false;
			if (lhs.Length != rhs.Length)
				return false;
			// Lengths are already known to match here, so indexing rhs with i stays in range.
			for (int i = 0; i < lhs.Length; i++)
			{
				// A null lhs element is equal only to a null rhs element.
				if (lhs[i] == null)
				{
					if (rhs[i] != null)
						return false;
					continue;
				}
				if (lhs[i].CompareTo(rhs[i]) != 0)
				{
					return false;
				}
			}
			return true;
		}

		#region Multiple Characters Matching functions

		/// <summary>
		/// Returns false, leaving idx untouched and matchedChar null, when no candidate token is
		/// given.
		/// </summary>
		internal static bool MultiCharsCompare(char c, string strValue, ref int idx, out string matchedChar, string matchChar)
		{
			matchedChar = null;
			if (matchChar == null)
			{
				return false;
			}

			if (MultiCharCompare(c, strValue, ref idx, matchChar))
			{
				matchedChar = matchChar;
				return true;
			}

			return false;
		}

		/// <summary>
		/// Candidates are tried in the given order and the first match wins, so a token that is a
		/// prefix of a later one shadows it.
		/// </summary>
		internal static bool MultiCharsCompare(char c, string strValue, ref int idx, out string matchedChar, params string[] matchChar)
		{
			foreach (string s in matchChar)
			{
				if (MultiCharCompare(c, strValue, ref idx, s))
				{
					matchedChar = s;
					return true;
				}
			}

			matchedChar = null;
			return false;
		}

		internal static bool MultiCharsReverseCompare(char c, string strValue, ref int idx, out string matchedChar, string matchChar)
		{
			if (MultiCharCompare(c, strValue, ref idx, matchChar, true))
			{
				matchedChar = matchChar;
				return true;
			}
			matchedChar = null;
			return false;
		}
		internal static bool MultiCharsReverseCompare(char c, string strValue, ref int idx, out string matchedChar, params string[] matchChar)
		{
			matchedChar = null;
			if (matchChar == null)
			{
				return false;
			}
			foreach (string s in matchChar)
			{
				if (MultiCharCompare(c, strValue, ref idx, s, true))
				{
					matchedChar = s;
					return true;
				}

			}
			return false;
		}

		/// <summary>
		/// On a match, idx is moved past the token: forward it ends just after the match, and in
		/// reverse it ends just before it. A one-character token is checked only against c, so
		/// strValue is not consulted in that case.
		/// </summary>
		private static bool MultiCharCompare(char c, string strValue, ref int idx, string matchChar, bool reverse = false)
		{
			bool bRet;
			if (matchChar.Length == 1)
			{
				bRet = c == matchChar[0];
				if (bRet)
				{
					if (!reverse)
					{
						idx++;
					}
					else
					{
						idx--;
					}
				}
			}
			else if (!reverse)
			{
				bRet = strValue.Substring(idx).StartsWith(matchChar, StringComparison.OrdinalIgnoreCase);
				if (bRet)
				{
					idx += matchChar.Length;
				}
			}
			else
			{
				// In reverse, idx is taken to point at the token's last character. For example,
				// with "a<=b", idx 2 and token "<=", start is 1, the text from 1 begins with "<=",
				// and idx becomes 0.
				int start = idx - matchChar.Length + 1;
				bRet = start >= 0 && strValue.Substring(start).StartsWith(matchChar, StringComparison.OrdinalIgnoreCase);
				if (bRet)
				{
					idx -= matchChar.Length;
				}

			}
			return bRet;
		}

		#endregion Multiple Characters Matching functions
		#endregion Common functions

		#region Hashing

		/// <summary>
		/// A nested object[] is hashed element by element, recursively. A null entry gets a fixed
		/// seed value instead of a call to GetHashCode.
		/// </summary>
		private static int GetEntryHash(object entry)
		{
			int hash = 1642088727;
			if (entry != null)
			{
				Object[] objArray = entry as object[];
				if (objArray != null)
				{
					hash = CombineHashCodes(objArray);
				}
				else
				{
					hash = entry.GetHashCode();
				}
			}
			return hash;
		}

		internal static int CombineHashCodes(params object[] objects)
		{
			int hash = 0;
			for (int i = 0; i < objects.Length; i++)
			{
				// Shifting left by 5 and adding the value multiplies it by 33. With the ints 2 and
				// 3, the result is 66 ^ 3 = 65.
				hash = (hash << 5) + hash;
				hash ^= GetEntryHash(objects[i]);
			}
			return hash;
		}

		internal static int CombineHashCodes(params Int32[] hashes)
		{
			// Starting from 0, the first step yields the first hash unchanged, so this gives the
			// same result as chaining the two-argument overload.
			int hash = 0;
			for (int i = 0; i < hashes.Length; i++)
			{
				hash = (hash << 5) + hash;
				hash ^= hashes[i];
			}
			return hash;
		}

		internal static int CombineHashCodes(Int32 hash1, Int32 hash2)
		{
			return (((hash1 << 5) + hash1) ^ hash2);
		}

		internal static int CombineHashCodes(Int32 hash1, Int32 hash2, Int32 hash3)
		{
			int hash = CombineHashCodes(hash1, hash2);

			return CombineHashCodes(hash, hash3);
		}

		internal static int CombineHashCodes(Int32 hash1, Int32 hash2, Int32 hash3, Int32 hash4)
		{
			int hash = CombineHashCodes(hash1, hash2, hash3);
			return CombineHashCodes(hash, hash4);
		}

		internal static int CombineHashCodes(Int32 hash1, Int32 hash2, Int32 hash3, Int32 hash4, Int32 hash5)
		{
			int hash = CombineHashCodes(hash1, hash2, hash3, hash4);
			return CombineHashCodes(hash, hash5);
		}

		internal static int CombineHashCodes(object object1, object object2)
		{
			// These object overloads call GetHashCode on every argument directly, so every
			// argument must be non-null.
			return CombineHashCodes(object1.GetHashCode(), object2.GetHashCode());
		}

		internal static int CombineHashCodes(object object1, object object2, object object3)
		{
			return CombineHashCodes(object1.GetHashCode(), object2.GetHashCode(), object3.GetHashCode());
		}

		internal static int CombineHashCodes(object object1, object object2, object object3, object object4)
		{
			return CombineHashCodes(object1.GetHashCode(), object2.GetHashCode(), object3.GetHashCode(), object4.GetHashCode());
		}

		internal static int CombineHashCodes(object object1, object object2, object object3, object object4, object object5)
		{
			return CombineHashCodes(object1.GetHashCode(), object2.GetHashCode(), object3.GetHashCode(), object4.GetHashCode(), object5.GetHashCode());
		}

		#endregion Hashing

		#region String Format
		internal static string FormatString(string format, params object[] args)
		{
			if (args != null)
			{
				for (int i = 0; i < args.Length; i++)
				{
					// Enum arguments are replaced in the caller's array with their localized text
					// before formatting.
					if (args[i] != null && args[i].GetType().IsEnum)
						args[i] = AFUIEnumConverter.ConvertToString(args[i] as Enum);
				}
			}

			string s = null;
			try
			{
				if (format != null && args != null)
					s = String.Format(Resources.Culture, format, args);
			}
			catch
			{
			}

			// Formatting is skipped when format or args is null, and any formatting exception is
			// swallowed. Either way the fallback is the format text followed by ": " and the
			// arguments joined with ", ". With null args, the result is just format.
			if (s == null)
			{
				s = format;
				if (args != null)
				{
					s += ": ";
					for (int i = 0; i < args.Length; i++)
					{
						if (i != 0)
							s += ", ";
						s += (args[i]).ToString();
					}
				}
			}
			return s;
		}
		#endregion

	}
}
