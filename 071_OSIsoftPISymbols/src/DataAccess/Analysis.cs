/*
 * Abstract base for analyses that append results from event data to a collection; subclasses set
 * AnalysisType, which starts as None, and StyleIndex starts at 0.
 */
using System.Collections.Generic;

namespace OSIsoft.PISymbols.DataAccess
{
	public abstract class Analysis
	{
		public AnalysisType AnalysisType
		{
			get;
			protected set;
		}

		public int StyleIndex
		{
			get;
			set;
		}

		public string Datasource { get; set; }

		public string Id { get; set; }

		public abstract bool Calculate(bool isXY, ICollection<AnalysisResult> analysisResults, SymbolEventDataSet currentEventData, CustomEventDataSetCollection allEventData);

		protected Analysis()
		{
			AnalysisType = AnalysisType.None;
			StyleIndex = 0;
		}
	}
}
