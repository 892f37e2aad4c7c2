/*
 * Summary analysis linking a destination column to a source column: when the current set is the
 * destination, it adds a result referencing the first set in allEventData named SourceColumn.
 */
using System;
using System.Collections.Generic;

namespace OSIsoft.PISymbols.DataAccess
{
	public class SummaryColumnAnalysis : Analysis
	{
		public SummaryColumnAnalysis()
		{
			AnalysisType = AnalysisType.Summary;
		}

		public string SourceColumn
		{
			get;
			set;
		}

		public string DestinationColumn
		{
			get;
			set;
		}

		public override Boolean Calculate(Boolean isXY, ICollection<AnalysisResult> analysisResults, SymbolEventDataSet currentEventData, CustomEventDataSetCollection allEventData)
		{
			if (currentEventData == null || allEventData == null || analysisResults == null)
				return true; // no failures, just nothing to do

			// The source column is the only false outcome; a destination with no matching source
			// adds nothing but still returns true.
			if (currentEventData.ColumnName == SourceColumn)
				return false; // just ignore it
			else if (currentEventData.ColumnName == DestinationColumn)
			{
				foreach (SymbolEventDataSet eds in allEventData)
				{
					if (eds.ColumnName == SourceColumn)
					{
						EventDataAnalysisResult edar = new EventDataAnalysisResult();
						edar.AnalysisType = AnalysisType;
						edar.EventDataSet = eds;
						edar.StyleIndex = StyleIndex;
						edar.Id = Id;

						analysisResults.Add(edar);

						return true;
					}
				}
			}
			return true;
		}
	}
}
