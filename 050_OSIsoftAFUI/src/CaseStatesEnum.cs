/*
 * Case run states; Unknown is zero, so it is the default value.
 */
namespace OSIsoft.AF.UI;

internal enum CaseStatesEnum
{
	Unknown = 0,
	NotRun = 1,
	Succeeded = 2,
	Failed = 3
}
