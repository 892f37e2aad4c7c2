/*
 * Four radio-button choices, numbered from zero in the order listed.
 */
namespace OSIsoft.AF.UI;

internal enum ChoiceRadioButtons
{
	Results,
	Adjustments,
	Outputs,
	OutputAdjustments
}
