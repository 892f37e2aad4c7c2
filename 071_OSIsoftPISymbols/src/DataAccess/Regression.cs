/*
 * Regression analysis that adds one RegressionResults entry per Calculate call, filling its
 * calculation result from the current event set's good points only when the chart is not XY.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace OSIsoft.PISymbols.DataAccess
{
    public class Regression : Analysis
    {
        public Regression()
        {
            AnalysisType = AnalysisType.Regression;
        }

        public override Boolean Calculate(Boolean isXY, ICollection<AnalysisResult> analysisResults, SymbolEventDataSet currentEventData, CustomEventDataSetCollection allEventData)
        {
            if (analysisResults != null)
            {
                RegressionResults result = new RegressionResults();
                result.StyleIndex = StyleIndex;
                result.AnalysisType = AnalysisType;
                result.Id = Id;

                // For XY charts the result is still added, but its CalculationResult stays null.
                if (!isXY)
                {
                    result.CalculationResult = GenerateCalculationResult(currentEventData);
                }                

                analysisResults.Add(result);
            }
            // Returns true even when analysisResults is null and nothing was added.
            return true;
        }

        /// <summary>
        /// Turns each good event into a (Time, Value) pair, skipping bad ones, and passes the array
        /// and its count to the shared finite calculation; e.g. 5 events with 2 bad give 3 pairs.
        /// </summary>
        private static PairCalculationResults GenerateCalculationResult(SymbolEventDataSet EventDataSet)
        {
            List<DoublePair> plottedPoints = new List<DoublePair>();
            for (Int32 i = 0; i < EventDataSet.Count; ++i)
            {
                if (EventDataSet[i].IsGood)
                {
                    DoublePair current = new DoublePair();
                    current.First = EventDataSet[i].Time;
                    current.Second = EventDataSet[i].Value;
                    plottedPoints.Add(current);
                }
            }                       
            DoublePair[] newPlottedPoints = plottedPoints.ToArray();      
            return PairDataSetCollection<EventDataVisual, SymbolEventDataSet>.FiniteCalculationResult(ref newPlottedPoints, plottedPoints.Count);
        }
    }
}
