/*
 * Result types produced by analyses; each carries the StyleIndex, AnalysisType and Id of its
 * analysis, plus either regression calculation results or a referenced event data set.
 */
namespace OSIsoft.PISymbols.DataAccess
{
	public abstract class AnalysisResult
	{
		public int StyleIndex { get; set; }

		public AnalysisType AnalysisType { get; set; }

		public string Id { get; set; }
	}

	public class RegressionResults : AnalysisResult
	{
		public RegressionResults()
		{
			AnalysisType = AnalysisType.Regression;
		}

		public PairCalculationResults CalculationResult { get; internal set; }
	}

	public class EventDataAnalysisResult : AnalysisResult
	{
		public SymbolEventDataSet EventDataSet { get; internal set; }
	}
}
