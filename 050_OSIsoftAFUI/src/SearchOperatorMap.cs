/*
 * Converts search operators to short display text and back, using two static dictionaries shared
 * by every instance and built once on first use. An instance just holds one operator and exposes
 * its text. Reverse lookup ignores case, and empty or unmatched text falls back to
 * AFDurationControl.DefaultSearchOperator.
 */
using System;
using System.Collections.Generic;
using OSIsoft.AF.Search;
namespace OSIsoft.AF.UI
{
	internal class SearchOperatorMap
	{
		/// <summary>
		/// Both maps are filled together by InitializeDictionary, and neither is used before that
		/// call.
		/// </summary>
		private static Dictionary<AFSearchOperator, string> mOperatorToString;

		private static Dictionary<string, AFSearchOperator> mStringToOperator;

		private AFSearchOperator mSearchOperator = AFDurationControl.DefaultSearchOperator;

		public AFSearchOperator SearchOperator
		{
			get
			{
				return mSearchOperator;
			}
			set
			{
				mSearchOperator = value;
			}
		}

		public string OperatorString => GetOperatorString(SearchOperator);

		public SearchOperatorMap(AFSearchOperator searchOperator)
		{
			SearchOperator = searchOperator;
		}

		/// <summary>
		/// Indexes directly, so a value outside the enum's defined members throws
		/// KeyNotFoundException; every defined member has an entry.
		/// </summary>
		public static string GetOperatorString(AFSearchOperator searchOperator)
		{
			InitializeDictionary();
			return mOperatorToString[searchOperator];
		}

		/// <summary>
		/// Empty text returns false before the maps are built.
		/// </summary>
		public static bool ContainsSearchOperator(string text)
		{
			if (string.IsNullOrEmpty(text))
			{
				return false;
			}
			InitializeDictionary();
			return mStringToOperator.ContainsKey(text);
		}

		/// <summary>
		/// Null, empty and unknown text all return the default, so callers that must tell them
		/// apart check ContainsSearchOperator first.
		/// </summary>
		public static AFSearchOperator GetSearchOperator(string text)
		{
			if (string.IsNullOrEmpty(text))
			{
				return AFDurationControl.DefaultSearchOperator;
			}
			InitializeDictionary();
			if (!mStringToOperator.ContainsKey(text))
			{
				return AFDurationControl.DefaultSearchOperator;
			}
			return mStringToOperator[text];
		}

		private static void InitializeDictionary()
		{
			// The operator map being non-null means both maps were built in one earlier call.
			if (mOperatorToString != null)
			{
				return;
			}
			mOperatorToString = new Dictionary<AFSearchOperator, string>();
			// Ignores case, so "in" and "IN" both find In.
			mStringToOperator = new Dictionary<string, AFSearchOperator>(StringComparer.OrdinalIgnoreCase);
			foreach (Enum value in Enum.GetValues(typeof(AFSearchOperator)))
			{
				AFSearchOperator searchOperator = (AFSearchOperator)value;
				switch (searchOperator)
				{
				case AFSearchOperator.Equal:
					mOperatorToString[searchOperator] = "=";
					break;
				case AFSearchOperator.Greater:
					mOperatorToString[searchOperator] = ">";
					break;
				case AFSearchOperator.GreaterOrEqual:
					mOperatorToString[searchOperator] = ">=";
					break;
				case AFSearchOperator.In:
					mOperatorToString[searchOperator] = "In";
					break;
				case AFSearchOperator.Less:
					mOperatorToString[searchOperator] = "<";
					break;
				case AFSearchOperator.LessOrEqual:
					mOperatorToString[searchOperator] = "<=";
					break;
				case AFSearchOperator.NotEqual:
					mOperatorToString[searchOperator] = "<>";
					break;
				// Members without a symbol get "UNKNOWN" plus the member name, which keeps every
				// entry distinct.
				default:
					mOperatorToString[searchOperator] = "UNKNOWN" + searchOperator;
					break;
				}
				// Fills the reverse map from the text just stored, so each entry can be looked up
				// both ways.
				mStringToOperator[mOperatorToString[searchOperator]] = searchOperator;
			}
		}
	}
}
