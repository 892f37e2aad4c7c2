/*
 * A three-way setting for a case runner choice: always, never or ask.
 */
namespace OSIsoft.AF.UI;

public enum CaseRunnerAskChoice
{
	Always,
	Never,
	Ask
}
