/*
 * Seven bases are numbered 0 to 6, and TimeWeighted is 0 and so the default value.
 */
namespace OSIsoft.PI.Net
{
	public enum CalculationBasis
	{
		TimeWeighted,
		EventWeighted,
		TimeWeightedContinuous,
		TimeWeightedDiscrete,
		EventWeightedExcludeMostRecentEvent,
		EventWeightedExcludeEarliestEvent,
		EventWeightedIncludeBothEnds
	}
}
