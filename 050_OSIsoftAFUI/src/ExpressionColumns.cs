/*
 * Keeps a list of column-name entries and matches names against all of them with one regular
 * expression. The expression is built on first use and cached. Adding entries throws the cache
 * away, so the next match call rebuilds it with the new entries.
 */
using System;
using System.Collections.ObjectModel;
using System.Text;
using System.Text.RegularExpressions;

namespace OSIsoft.AF.UI;

internal class ExpressionColumns : KeyedCollection<int, string>
{
	private Regex Expression;

	/// <summary>
	/// Any one of these characters marks an entry as a pattern rather than a literal name.
	/// </summary>
	private const string ksAnyRegularExpression = "\\+?*[]|{}^$.#";

	/// <summary>
	/// Skips null or empty items and items already present, then drops the cached expression.
	/// </summary>
	public void Add(StringList list)
	{
		if (list == null || list.Count <= 0)
		{
			return;
		}
		foreach (string item in list)
		{
			if (!string.IsNullOrEmpty(item) && !Contains(item))
			{
				base.Add(item);
			}
		}
		Expression = null;
	}

	protected override int GetKeyForItem(string item)
	{
		if (item == null)
		{
			return -1;
		}
		return item.GetHashCode();
	}

	/// <summary>
	/// Joins every entry with | and wraps each in \b word boundaries, matching case-insensitively.
	/// A pattern entry has its bare * turned into .* while existing .* and \* are kept through
	/// placeholder swaps; other entries are escaped. For example, "Temp*" becomes \bTemp.*\b and
	/// matches "Temperature", while "Flow" matches "Flow Rate" but not "Flows". With no entries the
	/// pattern is empty and matches every name.
	/// </summary>
	public bool MatchesEntry(string name)
	{
		if (Expression == null)
		{
			StringBuilder pattern = new StringBuilder();
			foreach (string entry in Items)
			{
				if (string.IsNullOrEmpty(entry))
				{
					continue;
				}
				if (pattern.Length > 0)
				{
					pattern.Append('|');
				}
				string body = entry;
				if (ContainsRegularExpressionCharacter(entry))
				{
					body = body.Replace(".*", "&ampDOT");
					body = body.Replace("\\*", "&ampSLASH");
					body = body.Replace("*", ".*");
					body = body.Replace("&ampSLASH", "\\*");
					body = body.Replace("&ampDOT", ".*");
				}
				else
				{
					body = Regex.Escape(entry);
				}
				pattern.Append(string.Format("\\b{0}\\b", body));
			}
			Expression = new Regex(pattern.ToString(), RegexOptions.IgnoreCase | RegexOptions.Compiled | RegexOptions.Singleline);
		}
		return Expression != null && Expression.IsMatch(name);
	}

	public static bool ContainsRegularExpressionCharacter(string str)
	{
		return str.IndexOfAny(ksAnyRegularExpression.ToCharArray()) >= 0;
	}
}
