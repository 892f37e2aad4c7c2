/*
 * Text match modes for search, numbered from one, so zero names no option.
 */
namespace OSIsoft.AF.UI;

public enum AFUITextSearchOption
{
	Contains = 1,
	ExactMatch = 2,
	StartsWith = 3,
	EndsWith = 4
}
