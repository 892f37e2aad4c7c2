using System;
using System.Collections.Generic;
using System.Linq;
using OSIsoft.AF;
using OSIsoft.AF.Analysis;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Data;
using OSIsoft.AN.PerformanceEquation.SteamFunctions;
using OSIsoft.AF.Time;
using OSIsoft.AF.UI;

namespace OSIsoft.AN.PerformanceEquation.Evaluation
{
	internal partial class PENode
	{
		/// <summary>
		/// Evaluates each child in order as a constant string, keeping only the last child's
		/// result. The earlier children are run for their side effects on peData. This assumes at
		/// least one child node.
		/// </summary>
		private PEValue CalculateMultipleExpressionsForConstants(IAFAnalysisRuleState state, PEConstantData peConstantData, PETransientData peData)
		{
			for (int i = 0; i < _childNodes.Length - 1; i++)
			{
				_childNodes[i].CalculateConstantString(state, peConstantData, peData);
			}
			return _childNodes[_childNodes.Length - 1].CalculateConstantString(state, peConstantData, peData);
		}
		private PEValue CalculateIf(IAFAnalysisRuleState state, PEConstantData peConstantData, PETransientData peData)
		{
			bool evaluatedValue = false;
			PEValue evaluatedExpression = _childNodes[0].Calculate(state, peConstantData, peData);
			// Reads the stateful flag of the output currently being evaluated.
			bool isStateful = peConstantData.Outputs[peData.CurrentOutputIndex].Features.HasFlag(RuntimeFeatures.Output.Stateful);
			evaluatedValue = evaluatedExpression.ToBool();
			// For stateful outputs, the branch that will not be returned is still evaluated first,
			// so any state it carries is kept up to date. Its result is discarded, and the chosen
			// branch is then evaluated once more by the return below.
			if (isStateful)
			{
				if (!evaluatedValue)
				{
					_childNodes[1].Calculate(state, peConstantData, peData);
				}
				else
				{
					_childNodes[2].Calculate(state, peConstantData, peData);
				}
			}
			return evaluatedValue ? _childNodes[1].Calculate(state, peConstantData, peData) : _childNodes[2].Calculate(state, peConstantData, peData);
		}

		private PEValue CalculateUom(PEConstantData peConstantData)
		{
			return peConstantData.ConstantValues[ConstantIndex];
		}

		private PEValue CalculateConstant(PEConstantData peConstantData)
		{
			return peConstantData.ConstantValues[ConstantIndex];
		}

		private PEValue CalculateRelTime(IAFAnalysisRuleState state, PEConstantData peConstantData)
		{
			// The stored relative-time string is resolved against the execution time, so the same
			// constant can give a different time on each run.
			return peConstantData.ConstantValues[ConstantIndex].ParseToDateTime(state.ExecutionTime);
		}

		/// <summary>
		/// Relative times are templatized and stored as string and then evaluated. This helper function allows us to return that string when needed
		/// reusing the existing code.
		/// </summary>
		private PEValue CalculateRelTimeString(PEConstantData peConstantData)
		{
			return peConstantData.ConstantValues[ConstantIndex];
		}

		private PEValue CalculateTag(IAFAnalysisRuleState state, PEConstantData peConstantData, PETransientData peData)
		{
			return GetInputValue(state, peConstantData, peData, null);
		}

		/// <summary>
		/// Computes all the aggregates named in SummaryTypes[SummaryIndex] in one pass and caches
		/// them in peData, so that several aggregate nodes sharing a SummaryIndex read the same
		/// PESummaryResults instead of reading the data again.
		/// </summary>
		private PESummaryResults CalculateOptimizedAggregation(IAFAnalysisRuleState state, PEConstantData peConstantData, PETransientData peData)
		{
			PESummaryResults summaryResult = null;
			// A slot at or past Count has not been filled yet. A null slot is a padding entry left
			// by another aggregate, so both cases fall through and compute the value.
			if (SummaryIndex < peData.SummaryResults.Count)            //if it is cached
			{
				summaryResult = peData.SummaryResults[SummaryIndex];
			}
			if (summaryResult == null)
			{
				PESummary summary = new PESummary(peConstantData.SummaryTypes[SummaryIndex]);
				IList<AFValue> values = _childNodes[0].GetExpressionListAFValues(state);
				summaryResult = summary.Aggregate(values);

				// Pads the cache with null entries up to and including SummaryIndex, so the slot
				// exists for the assignment below.
				if (peData.SummaryResults.Count <= SummaryIndex)
				{
					for (int j = peData.SummaryResults.Count; j <= SummaryIndex; j++)
					{
						peData.SummaryResults.Insert(j, null);
					}
				}
				// Stores the result at SummaryIndex so later calls in the same evaluation reuse
				// it. A null placeholder already sitting at SummaryIndex is replaced in place, so
				// other cached entries keep their slots.
				peData.SummaryResults[SummaryIndex] = summaryResult;      //we are caching pointer to result in SummaryResults[SummaryIndex]
			}
			return summaryResult;
		}

		private PEValue CalculateAvg(IAFAnalysisRuleState state, PEConstantData peConstantData, PETransientData peData)
		{
			// A non-negative _index selects the cached path. Otherwise the aggregate is computed
			// directly from the child expression every time.
			if (_index > -1)
			{
				return CalculateOptimizedAggregation(state, peConstantData, peData).Average;
			}
			PESummary summary = new PESummary(PESummaryTypes.Average);
			return summary.Aggregate(_childNodes[0], state, peConstantData, peData).Average;
		}

		private PEValue CalculateMax(IAFAnalysisRuleState state, PEConstantData peConstantData, PETransientData peData)
		{
			if (_index > -1)
			{
				return CalculateOptimizedAggregation(state, peConstantData, peData).Maximum;
			}
			PESummary summary = new PESummary(PESummaryTypes.Maximum);
			return summary.Aggregate(_childNodes[0], state, peConstantData, peData).Maximum;
		}

		private PEValue CalculateMedian(IAFAnalysisRuleState state, PEConstantData peConstantData, PETransientData peData)
		{
			if (_index > -1)
			{
				return CalculateOptimizedAggregation(state, peConstantData, peData).Median;
			}
			PESummary summary = new PESummary(PESummaryTypes.Median);
			return summary.Aggregate(_childNodes[0], state, peConstantData, peData).Median;
		}

		private PEValue CalculateMin(IAFAnalysisRuleState state, PEConstantData peConstantData, PETransientData peData)
		{
			if (_index > -1)
			{
				return CalculateOptimizedAggregation(state, peConstantData, peData).Minimum;
			}
			PESummary summary = new PESummary(PESummaryTypes.Minimum);
			return summary.Aggregate(_childNodes[0], state, peConstantData, peData).Minimum;
		}

		private PEValue CalculatePStDev(IAFAnalysisRuleState state, PEConstantData peConstantData, PETransientData peData)
		{
			if (_index > -1)
			{
				return CalculateOptimizedAggregation(state, peConstantData, peData).PstDev;
			}
			PESummary summary = new PESummary(PESummaryTypes.PstDev);
			return summary.Aggregate(_childNodes[0], state, peConstantData, peData).PstDev;
		}

		private PEValue CalculateSStDev(IAFAnalysisRuleState state, PEConstantData peConstantData, PETransientData peData)
		{
			if (_index > -1)
			{
				return CalculateOptimizedAggregation(state, peConstantData, peData).SstDev;
			}
			PESummary summary = new PESummary(PESummaryTypes.SstDev);
			return summary.Aggregate(_childNodes[0], state, peConstantData, peData).SstDev;
		}

		private PEValue CalculateTotal(IAFAnalysisRuleState state, PEConstantData peConstantData, PETransientData peData)
		{
			if (_index > -1)
			{
				return CalculateOptimizedAggregation(state, peConstantData, peData).Total;
			}
			PESummary summary = new PESummary(PESummaryTypes.Total);
			return summary.Aggregate(_childNodes[0], state, peConstantData, peData).Total;
		}
		/// <summary>
		/// Linear Regression 
		/// Returns slope, intercept and correlation coefficient.
		/// </summary>
		private PEValue CalculateLinRegression(IAFAnalysisRuleState state, PEConstantData peConstantData, PETransientData peData)
		{
			//get expression node data
			AFData inputAttDataX = _childNodes[0].GetInputData(state, peConstantData, peData, this);
			AFData inputAttDataY = null;

			PEValue timeParam1 = null;
			PEValue timeParam2 = null;
			AFValues rawData = new AFValues();
			AFValues tmpValues = new AFValues();
			double PercentGood = 0;
			// With 3 or 4 children there is a single input X. Its own recorded timestamps become
			// the Y series, so the regression is of X against time.
			if (_childNodes.Count() < 5) //3 or 4 nodes
			{
				timeParam1 = _childNodes[1].Calculate(state, peConstantData, peData);
				timeParam2 = _childNodes[2].Calculate(state, peConstantData, peData);
				if (_childNodes.Length > 3)
				{
					PercentGood = _childNodes[3].Calculate(state, peConstantData, peData).ToDouble();
				}
				AFTimeRange timeRange = timeParam1.CoerceToTimeRange(timeParam2);
				// Recorded values are read inside the time range, in the attribute's default unit,
				// with retries.
				tmpValues = ANRetryOperationHelper.RecordedValuesWithRetry(inputAttDataX, timeRange, AFBoundaryType.Inside, inputAttDataX.Attribute.DefaultUOM, null, true, 0, 2);
				// Timestamps are made relative to the range start, which keeps the X-against-time
				// fit in small numbers rather than absolute times.
				rawData = GetGranularisedTimes(tmpValues.Select(a => a.Timestamp), timeRange.StartTime);
			}
			else //5 or 6 nodes
			{
				inputAttDataY = _childNodes[1].GetInputData(state, peConstantData, peData, this);
				int coCorrelationMode = _childNodes[2].Calculate(state, peConstantData, peData).ToInt();
				timeParam1 = _childNodes[3].Calculate(state, peConstantData, peData);
				timeParam2 = _childNodes[4].Calculate(state, peConstantData, peData);
				if (_childNodes.Length > 5)
				{
					PercentGood = _childNodes[5].Calculate(state, peConstantData, peData).ToDouble();
					// Percent good is only range-checked in this branch. In the 3 or 4 child form,
					// a value outside 0 to 100 passes through to the ratio test below.
					if (PercentGood < 0 || PercentGood > 100)
					{
						throw new ArgumentOutOfRangeException(Resources.P_PercentGoodRange);
					}
				}
				AFTimeRange timeRange = timeParam1.CoerceToTimeRange(timeParam2);
				GetCorrelationModeBasedInputData(inputAttDataX, inputAttDataY, coCorrelationMode, timeRange, out rawData, out tmpValues);
			}

			if (rawData.Count == 0)
			{
				throw new ArgumentException(Resources.P_LinRegrInsufficientData);
			}

			// Keeps only the positions where both series hold good numeric values. Item1 and Item2
			// are therefore the same length.
			Tuple<double[], double[]> numericValues = GetGoodNumericalValues(rawData, tmpValues);
			double[] values1 = numericValues.Item1;
			double[] values2 = numericValues.Item2;

			// A percent good of 0 turns the check off. Example: 45 good pairs out of 60 raw values
			// is 75%, which fails when percent good is 80.
			if (PercentGood != 0 && ((double)values1.Length / rawData.Count) * 100 < PercentGood)
			{
				throw new ArgumentException(Resources.P_LessThanPercentGood);
			}

			// This runs after the percent good test, so with percent good at 0, an input with no
			// good values still fails here with the insufficient data message.
			if (values1.Length == 0)
			{
				throw new ArgumentException(Resources.P_LinRegrInsufficientData);
			}

			//All success checks are done. now calculate with PEStatisticalFunctions
			var basicStats = PEStatisticalFunctions.GetBasicStatistics(values1, values2);

			// A zero X variance, such as one point or all X equal, would make the slope divide by
			// zero.
			if (basicStats.VarX == 0)
			{
				throw new ArgumentException(Resources.P_LinRegrInsufficientData);
			}

			// Returns an array of three values in this order: slope, intercept, correlation
			// coefficient.
			return new PEValue(new List<PEValue>() { PEStatisticalFunctions.GetSlope(basicStats), PEStatisticalFunctions.GetIntercept(basicStats), PEStatisticalFunctions.GetCorrelationCoefficient(basicStats) });
		}

		private PEValue CalculateCovariance(IAFAnalysisRuleState state, PEConstantData peConstantData, PETransientData peData)
		{
			AFData inputAttDataX = _childNodes[0].GetInputData(state, peConstantData, peData, this); //expression node data
			AFData inputAttDataY = _childNodes[1].GetInputData(state, peConstantData, peData, this);
			int coCorrelationMode = _childNodes[2].Calculate(state, peConstantData, peData).ToInt();

			PEValue timeParam1 = _childNodes[3].Calculate(state, peConstantData, peData);
			PEValue timeParam2 = _childNodes[4].Calculate(state, peConstantData, peData);
			// This is checked only after the data has been read and the statistics computed. Any
			// value other than 0 or 1 ends in the exception at the bottom.
			int coType = _childNodes[5].Calculate(state, peConstantData, peData).ToInt(); //0 for Population, 1 for Sample

			double PercentGood = 0;
			if (_childNodes.Length > 6)
			{
				PercentGood = _childNodes[6].Calculate(state, peConstantData, peData).ToDouble(); //should be between 0,100
				// Unlike the regression, this check throws ArgumentException rather than
				// ArgumentOutOfRangeException.
				if (PercentGood < 0 || PercentGood > 100)
				{
					throw new ArgumentException(Resources.P_PercentGoodRange);
				}
			}

			AFValues rawData = new AFValues();
			AFValues tmpValues = new AFValues();

			AFTimeRange timeRange = timeParam1.CoerceToTimeRange(timeParam2);
			GetCorrelationModeBasedInputData(inputAttDataX, inputAttDataY, coCorrelationMode, timeRange, out rawData, out tmpValues);
			if (rawData.Count == 0)
			{
				throw new ArgumentException(Resources.P_CovInsufficientData);
			}

			Tuple<double[], double[]> numericValues = GetGoodNumericalValues(rawData, tmpValues);
			double[] values1 = numericValues.Item1;
			double[] values2 = numericValues.Item2;

			if (PercentGood != 0 && ((double)values1.Length / rawData.Count) * 100 < PercentGood)
			{
				throw new ArgumentException(Resources.P_LessThanPercentGood);
			}


			if (values1.Length == 0)
			{
				throw new ArgumentException(Resources.P_CovInsufficientData);
			}

			PEStatisticalFunctions.BasicStatistics basicStats = PEStatisticalFunctions.GetBasicStatistics(values1, values2);

			if (coType == 0)
			{
				return new PEValue(basicStats.PCovXY);
			}
			if (coType == 1)
			{
				return new PEValue(basicStats.SCovXY);
			}
			throw new ArgumentException(Resources.P_IncorrectCovarianceType);
		}

		/// <summary>
		/// Calculates the Boiling Point Temperature (Saturation temperature) for a given Pressure
		/// <para>Tsat(Psat)</para>
		/// </summary>
		/// <param name="state">The state, used for evaluating child nodes</param>
		/// <param name="peConstantData">The pe constant data, used for evaluating child nodes</param>
		/// <param name="peData">The pe data, used for evaluating child nodes</param>
		/// <returns>Returns a <see cref="PEValue"/> containing the result</returns>
		private PEValue CalculateSteamTsatP(IAFAnalysisRuleState state, PEConstantData peConstantData, PETransientData peData)
		{
			// The input is converted to a pressure through the unit resolver. The saturation
			// temperature is computed and taken in °C, then GetSteamPEValue expresses it against
			// the Celsius unit. The other steam functions follow the same pattern with their own
			// units.
			return PESteamUnits.GetSteamPEValue(
				_childNodes[0].Calculate(state, peConstantData, peData)
					  .ToPressure(peData.UomResolver)
					  .SelectMany(p => PESteamFunctions.TSatP(p), (p, t) => t)
					  .ContinueWith(t => t.InC.AsSteamData()),
				PESteamUnits.CelsiusAFUnit, peData.UomResolver);
		}

		/// <summary>
		/// Calculates the Enthalpy for a given Pressure of a saturated mixture of Steam and Water in kJ per kg
		/// <para>Hsat(P)</para>
		/// </summary>
		/// <param name="state">The state, used for evaluating child nodes</param>
		/// <param name="peConstantData">The pe constant data, used for evaluating child nodes</param>
		/// <param name="peData">The pe data, used for evaluating child nodes</param>
		/// <returns>Returns a <see cref="PEValue"/> containing the result</returns>
		private PEValue CalculateSteamHsatP(IAFAnalysisRuleState state, PEConstantData peConstantData, PETransientData peData)
		{
			return PESteamUnits.GetSteamPEValue(
				_childNodes[0].Calculate(state, peConstantData, peData)
					  .ToPressure(peData.UomResolver)
					  .SelectMany(p => PESteamFunctions.HsatP(p), (p, h) => h)
					  .ContinueWith(h => h.InkJkg.AsSteamData()),
				PESteamUnits.JgAFUnit, peData.UomResolver);
		}

		/// <summary>
		/// Calculates the Entropy for a given Pressure of a saturated mixture of Liquid and Vapor in kJ per kg K
		/// <para>Ssat(P)</para>
		/// </summary>
		/// <param name="state">The state, used for evaluating child nodes</param>
		/// <param name="peConstantData">The pe constant data, used for evaluating child nodes</param>
		/// <param name="peData">The pe data, used for evaluating child nodes</param>
		/// <returns>Returns a <see cref="PEValue"/> containing the result</returns>
		private PEValue CalculateSteamSsatP(IAFAnalysisRuleState state, PEConstantData peConstantData, PETransientData peData)
		{
			return PESteamUnits.GetSteamPEValue(
				_childNodes[0].Calculate(state, peConstantData, peData)
					  .ToPressure(peData.UomResolver)
					  .SelectMany(p => PESteamFunctions.SsatP(p), (p, s) => s)
					  .ContinueWith(s => s.InkJkgK.AsSteamData()),
				PESteamUnits.JgKAFUnit, peData.UomResolver);
		}

		/// <summary>
		/// Calculates the specific volume of a saturated mixture of Steam and Water in cm3 per g. For a given Saturation pressure.
		/// <para>Vsat(P)</para>
		/// </summary>
		/// <param name="state">The state, used for evaluating child nodes</param>
		/// <param name="peConstantData">The pe constant data, used for evaluating child nodes</param>
		/// <param name="peData">The pe data, used for evaluating child nodes</param>
		/// <returns>Returns a <see cref="PEValue"/> containing the result</returns>
		private PEValue CalculateSteamVsatP(IAFAnalysisRuleState state, PEConstantData peConstantData, PETransientData peData)
		{
			return PESteamUnits.GetSteamPEValue(
				_childNodes[0].Calculate(state, peConstantData, peData)
					  .ToPressure(peData.UomResolver)
					  .SelectMany(p => PESteamFunctions.VsatP(p), (p, v) => v)
					  .ContinueWith(v => v.Incm3g.AsSteamData()),
				PESteamUnits.Cm3gAFUnit, peData.UomResolver);
		}

		/// <summary>
		/// Calculates the Pressure for a given Temperature
		/// <para>Psat(T)</para>
		/// </summary>
		/// <param name="state">The state, used for evaluating child nodes</param>
		/// <param name="peConstantData">The pe constant data, used for evaluating child nodes</param>
		/// <param name="peData">The pe data, used for evaluating child nodes</param>
		/// <returns>Returns a <see cref="PEValue"/> containing the result</returns>
		private PEValue CalculateSteamPsatT(IAFAnalysisRuleState state, PEConstantData peConstantData, PETransientData peData)
		{
			// This is the inverse direction: a temperature input goes in and the result comes out
			// in kPa.
			return PESteamUnits.GetSteamPEValue(
				_childNodes[0].Calculate(state, peConstantData, peData)
					  .ToTemperature(peData.UomResolver)
					  .SelectMany(t => PESteamFunctions.PSatT(t), (t, p) => p)
					  .ContinueWith(p => p.In_kPa.AsSteamData()),
				PESteamUnits.KiloPascalAFUnit, peData.UomResolver);
		}

		/// <summary>
		/// Calculates the Enthalpy for a given Temperature of a saturated mixture of Steam and Water in kJ per kg
		/// <para>Hsat(T)</para>
		/// </summary>
		/// <param name="state">The state, used for evaluating child nodes</param>
		/// <param name="peConstantData">The pe constant data, used for evaluating child nodes</param>
		/// <param name="peData">The pe data, used for evaluating child nodes</param>
		/// <returns>Returns a <see cref="PEValue"/> containing the result</returns>
		private PEValue CalculateSteamHsatT(IAFAnalysisRuleState state, PEConstantData peConstantData, PETransientData peData)
		{
			return PESteamUnits.GetSteamPEValue(
				_childNodes[0].Calculate(state, peConstantData, peData)
					  .ToTemperature(peData.UomResolver)
					  .SelectMany(t => PESteamFunctions.HsatT(t), (t, h) => h)
					  .ContinueWith(h => h.InkJkg.AsSteamData()),
				PESteamUnits.JgAFUnit, peData.UomResolver);
		}

		/// <summary>
		/// Calculates the Entropy for a given Temperature of a saturated mixture of Liquid and Vapor in kJ per kg K
		/// <para>Ssat(T)</para>
		/// </summary>
		/// <param name="state">The state, used for evaluating child nodes</param>
		/// <param name="peConstantData">The pe constant data, used for evaluating child nodes</param>
		/// <param name="peData">The pe data, used for evaluating child nodes</param>
		/// <returns>Returns a <see cref="PEValue"/> containing the result</returns>
		private PEValue CalculateSteamSsatT(IAFAnalysisRuleState state, PEConstantData peConstantData, PETransientData peData)
		{
			return PESteamUnits.GetSteamPEValue(
				_childNodes[0].Calculate(state, peConstantData, peData)
					  .ToTemperature(peData.UomResolver)
					  .SelectMany(t => PESteamFunctions.SsatT(t), (t, s) => s)
					  .ContinueWith(s => s.InkJkgK.AsSteamData()),
				PESteamUnits.JgKAFUnit, peData.UomResolver);
		}

		/// <summary>
		/// Calculates the specific volume of a saturated mixture of Steam and Water in cm3 per g. For a given Saturation temperature.
		/// <para>Vsat(T)</para>
		/// </summary>
		/// <param name="state">The state, used for evaluating child nodes</param>
		/// <param name="peConstantData">The pe constant data, used for evaluating child nodes</param>
		/// <param name="peData">The pe data, used for evaluating child nodes</param>
		/// <returns>Returns a <see cref="PEValue"/> containing the result</returns>
		private PEValue CalculateSteamVsatT(IAFAnalysisRuleState state, PEConstantData peConstantData, PETransientData peData)
		{
			return PESteamUnits.GetSteamPEValue(
				_childNodes[0].Calculate(state, peConstantData, peData)
					  .ToTemperature(peData.UomResolver)
					  .SelectMany(t => PESteamFunctions.VsatT(t), (t, v) => v)
					  .ContinueWith(v => v.Incm3g.AsSteamData()),
				PESteamUnits.Cm3gAFUnit, peData.UomResolver);
		}
	}
}
