using System;
using System.Text;

namespace OSIsoft.PI.Net
{
	internal static class PIVersionParser
	{
		public static bool TryParsePIVersion(string input, out Version result)
		{
			// Drops a leading "PI " in any letter case, so "pi 3.4.380" parses as 3.4.380.
			if (input.StartsWith("PI ", StringComparison.OrdinalIgnoreCase))
			{
				input = input.Substring(3);
			}

			if (Version.TryParse(input, out result))
			{
				return true;
			}

			// Fallback: keeps the first run of digits and dots, so "v3.4.380 SP2" yields 3.4.380;
			// text with no digits fails.
			var sb = new StringBuilder();
			var foundDigits = false;

			// ReSharper disable once LoopCanBeConvertedToQuery
			foreach (var c in input)
			{
				// ReSharper disable once UnusedVariable
				if (int.TryParse(c.ToString(), out var digit))
				{
					foundDigits = true;
					sb.Append(c);
					continue;
				}

				// Once we find a digit, we keep going until we find something that's not a digit or a '.'
				// After digits are found, if the character is a . then we can keep going.
				if (!foundDigits)
					continue;

				if (c != '.')
					break;

				sb.Append(c);
			}

			return Version.TryParse(sb.ToString(), out result);
		}
	}
}
