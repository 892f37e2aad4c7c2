/*
 * Case-insensitive, invariant-culture string equality comparer with a shared instance in
 * DefaultComparer.
 */
using System;
using System.Collections.Generic;

namespace OSIsoft.AF
{
	class CaseInsensitiveStringEqualityComparer : IEqualityComparer<string>
	{
		static internal CaseInsensitiveStringEqualityComparer DefaultComparer = new CaseInsensitiveStringEqualityComparer();

		#region IEqualityComparer<string> Members

		public bool Equals(string str1, string str2)
		{
			// Two nulls compare equal; null never equals a non-null string.
			bool result = (StringComparer.InvariantCultureIgnoreCase.Compare(str1, str2) == 0);

			return result;
		}

		public int GetHashCode(string obj)
		{
			if (obj == null)
				throw new ArgumentNullException("obj");

			// Upper-casing first gives "abc" and "ABC" the same hash.
			int hash = obj.ToUpperInvariant().GetHashCode();

			return hash;
		}

		#endregion
	}
}
