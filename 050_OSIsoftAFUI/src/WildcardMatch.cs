using System;
using System.Text.RegularExpressions;
using System.Text;

namespace OSIsoft.AF.UI
{
	// This class is a very bare-bones implementation of Visual Basic's Like operator, with support
	// for the asterisk (*) wildcard
	//
	// Supported Visual Basic Like syntax:
	//
	//	Pattern option Description
	//
	//		?	Any single character.
	//		*	Zero or more characters.
	//		#	Any single digit (0-9).
	//		[charlist]	Any single character in charlist.
	//		[!charlist]	Any single character not in charlist.
	class WildcardMatch
	{
		// Given a wildcard match expression, creates an instance of Regex
		// that can be used for string comparisons against a wildcard pattern
		public WildcardMatch( string match, bool bIgnoreCase )
		{
			// Anchors the pattern at both ends by default, so the whole test string must match.
			Initialize( match, bIgnoreCase, true );
		}
		public WildcardMatch( string match, bool bIgnoreCase, bool bAddStringBoundaries )
		{
			Initialize( match, bIgnoreCase, bAddStringBoundaries );
		}

		
		/// <summary>
		/// A null, empty or "*" pattern leaves no regex, and IsMatch then accepts every string.
		/// Brackets are not escaped, so "[a-c]" and "[!a-c]" reach the regex as character classes.
		/// </summary>
		private void Initialize( string match, bool bIgnoreCase, bool bAddStringBoundaries )
		{
			if ( match == null || match.Length == 0 || match == "*" )
			{
				this.regex = null;
				return;
			}


			// Backslashes are escaped before the other characters. If they were escaped later, the
			// backslashes added for those characters would be doubled.
			StringBuilder matchRegularExpression = new StringBuilder(match);

			//Escape all existing regex match characters with backslashes
			matchRegularExpression.Replace(@"\", @"\\");
			matchRegularExpression.Replace(".", @"\.");
			matchRegularExpression.Replace("$", @"\$");
			matchRegularExpression.Replace("^", @"\^");
			matchRegularExpression.Replace("{", @"\{");
			matchRegularExpression.Replace("(", @"\(");
			matchRegularExpression.Replace("|", @"\|");
			matchRegularExpression.Replace(")", @"\)");
			matchRegularExpression.Replace("+", @"\+");

			// With boundaries, "Pump?" becomes "^Pump.$" and "Pump*" becomes "^Pump.*" with no end
			// anchor.
			if (bAddStringBoundaries)
			{
				//Add start of string regex match character
				matchRegularExpression.Insert(0, "^");
			}
			else
			{
				// Without boundaries the regex matches anywhere in the text. Only a leading "[!?]"
				// is replaced by a start anchor, so "[!?]ab" becomes "^ab".
				string exclamationWildcardType = @"[!?]";
				string checkWildCardType = matchRegularExpression.ToString();
				if (checkWildCardType.StartsWith(exclamationWildcardType))
				{
					string extractedMatch = checkWildCardType.Substring(exclamationWildcardType.Length, checkWildCardType.Length - exclamationWildcardType.Length);
					matchRegularExpression = new StringBuilder();
					matchRegularExpression.AppendFormat("^{0}", extractedMatch);
				}
			}


			//Support for wildcard characters in general
			matchRegularExpression.Replace("[!", @"[^");
			if (bAddStringBoundaries)
			{
				if (!match.EndsWith("*"))
					matchRegularExpression.Append("$");
			}
			// "?*" collapses to "*" before '?' turns into '.', so "a?*" becomes "a.*" rather than
			// "a..*".
			matchRegularExpression.Replace("?*", "*");
			matchRegularExpression.Replace('?', '.');
			matchRegularExpression.Replace("*", ".*");

			if (bIgnoreCase)
			{
				regex = new Regex(matchRegularExpression.ToString(), RegexOptions.IgnoreCase);
			}
			else
			{
				regex = new Regex(matchRegularExpression.ToString());
			}
			
		}

		// Returns true if the specified match string contains any wildcard operators
		public static bool ContainsWildcardCharacter(string str)
		{
			// Looks only for '*', '?', '[' and ']'. str must not be null.
			return (str.IndexOfAny(ksAnyRegularExpression.ToCharArray()) >= 0);
		}

		// Returns true if the specified test string matches the match expression
		public bool IsMatch( string test )
		{
			return (regex == null || regex.IsMatch(test));
		}
		
		// The compiled regular expression; null matches every string
		private Regex regex;

		private const string ksAnyRegularExpression = "*[]?";
	}
}
