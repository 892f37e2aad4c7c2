/*
 * Evaluates one group of performance-equation operators on a PENode: rounding to a number of
 * decimals, random draws, reciprocal trigonometric and hyperbolic functions, and external-function
 * calls. Each method first evaluates its child nodes through Calculate with the same state,
 * constant data and transient data. It then casts the results to double or string as needed and
 * wraps the outcome in a new PEValue. The random operators share one static generator, which is
 * locked around each draw. External functions are never computed here: that path always raises an
 * error naming the function's namespace.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using OSIsoft.AF.Analysis;
using OSIsoft.AF.Data;
using OSIsoft.AF.Time;

namespace OSIsoft.AN.PerformanceEquation.Evaluation
{
    internal partial class PENode
    {
        #region Roundfrac
        /// <summary>
        /// The first child is the value, the second the decimal count, and an optional third the
        /// rounding mode; the result keeps the input's unit and dirty flag. Example: 2.5 with 0
        /// decimals gives 2 by default or with "ToEven", and 3 with "AwayFromZero".
        /// </summary>
        private PEValue CalculateRoundfrac(IAFAnalysisRuleState state, PEConstantData peConstantData, PETransientData peData)
        {
            PEValue outputValue = _childNodes[0].Calculate(state, peConstantData, peData);
            int decimals = (int)_childNodes[1].Calculate(state, peConstantData, peData);
            String method = null;
            // If the Mode value is specified
            if (_childNodes.Length > 2)
            {
                method = (String)_childNodes[2].Calculate(state, peConstantData, peData);
            }

            // A null or empty mode, or "ToEven" in any letter case, selects Math.Round's default
            // to-even rounding.
            if (String.IsNullOrEmpty(method) || (method.Equals("ToEven", StringComparison.OrdinalIgnoreCase)))
            {
                // Use the default PE Roundfrac algorithm RoundToEven unless user specified the mode.
                return new PEValue(Math.Round((double)outputValue, decimals), outputValue.Uom, outputValue.IsUomDirty);
            }
            else if (method.Equals("AwayFromZero", StringComparison.OrdinalIgnoreCase))
            {
                return new PEValue(Math.Round((double)outputValue, decimals, MidpointRounding.AwayFromZero), outputValue.Uom, outputValue.IsUomDirty);
            }
            else
            {
                // Any other mode text is reported as an invalid rounding mode, and the text is
                // included in the error.
                throw PEErrorSupport.CreateError(PEError.InvalidRoundingMode,
                     AFAnalysisErrorSeverity.Error, method);
            }
        }
        #endregion

        #region Rand

        /// <summary>
        /// With no children a sample is drawn without limits; otherwise the first two children give
        /// the left and right limits passed to the generator.
        /// </summary>
        private PEValue CalculateRand(IAFAnalysisRuleState state, PEConstantData peConstantData, PETransientData peData)
        {
            if (_childNodes.Length == 0)
            {
                // The generator is static and shared by every node, so the lock keeps concurrent
                // evaluations from using it at the same time.
                lock (_random)
                {
                    return new PEValue(_random.PESample());
                }
            }
            double leftLimit = (double)_childNodes[0].Calculate(state, peConstantData, peData);
            double rightLimit = (double)_childNodes[1].Calculate(state, peConstantData, peData);
            lock (_random)
            {
                return new PEValue(_random.PESample(leftLimit, rightLimit));
            }
        }
        #endregion

        #region NormalRnd

        private PEValue CalculateNormalrnd(IAFAnalysisRuleState state, PEConstantData peConstantData, PETransientData peData)
        {
            double mean = (double)_childNodes[0].Calculate(state, peConstantData, peData);
            double standardDeviation = (double)_childNodes[1].Calculate(state, peConstantData, peData);
            lock (_random)
            {
                return new PEValue(_random.NormalDistributionRandom(mean, standardDeviation));
            }
        }


        #endregion

        #region Poisson

        private PEValue CalculatePoisson(IAFAnalysisRuleState state, PEConstantData peConstantData, PETransientData peData)
        {
            double mean = (double)_childNodes[0].Calculate(state, peConstantData, peData);
            lock (_random)
            {
                // The Poisson draw is converted to double before wrapping.
                return new PEValue((double)_random.PoissonDistributionRandom(mean));
            }
        }

        #endregion

        #region Cot

        /// <summary>
        /// Double division does not throw, so an input whose tangent is exactly zero, such as 0,
        /// yields infinity rather than an error; no unit is carried to the result.
        /// </summary>
        private PEValue CalculateCot(IAFAnalysisRuleState state, PEConstantData peConstantData, PETransientData peData)
        {
            double value = (double)_childNodes[0].Calculate(state, peConstantData, peData);
            return new PEValue(1.0 / Math.Tan(value));
        }

        #endregion

        #region Coth

        /// <summary>
        /// Coth(0) divides by Tanh(0) = 0 and so returns infinity.
        /// </summary>
        private PEValue CalculateCoth(IAFAnalysisRuleState state, PEConstantData peConstantData, PETransientData peData)
        {
            PEValue value = _childNodes[0].Calculate(state, peConstantData, peData);
            return new PEValue(1.0 / Math.Tanh((double)value));
        }

        #endregion

        #region Sec

        private PEValue CalculateSec(IAFAnalysisRuleState state, PEConstantData peConstantData, PETransientData peData)
        {
            double value = (double)_childNodes[0].Calculate(state, peConstantData, peData);
            return new PEValue(1.0 / Math.Cos(value));
        }
        #endregion

        #region Sech

        /// <summary>
        /// Cosh is at least 1, so the result lies in (0, 1]; for large inputs Cosh overflows to
        /// infinity and the result becomes 0.
        /// </summary>
        private PEValue CalculateSech(IAFAnalysisRuleState state, PEConstantData peConstantData, PETransientData peData)
        {
            double value = (double)_childNodes[0].Calculate(state, peConstantData, peData);
            return new PEValue(1.0 / Math.Cosh(value));
        }
        #endregion

        #region Csc

        private PEValue CalculateCsc(IAFAnalysisRuleState state, PEConstantData peConstantData, PETransientData peData)
        {
            PEValue value = _childNodes[0].Calculate(state, peConstantData, peData);
            return new PEValue(1.0 / Math.Sin((double)value));
        }
        #endregion

        #region Csch

        private PEValue CalculateCsch(IAFAnalysisRuleState state, PEConstantData peConstantData, PETransientData peData)
        {
            double value = (double)_childNodes[0].Calculate(state, peConstantData, peData);
            return new PEValue(1.0 / Math.Sinh(value));
        }
        #endregion

        #region ExternalFunction

        /// <summary>
        /// A single empty array that can stand for a node with no operands.
        /// </summary>
        internal static readonly PENode[] NoChildren = new PENode[0];

        /// <summary>
        /// Allowed substitution parameters for external functions 
        /// </summary>
        private static readonly string[] AllowedEFSubstitutionParameters = { "STARTTIME", "ENDTIME", "DURATION" };

        /// <summary>
        /// Allowed substitution parameters for RecordedValues substitutions 
        /// </summary>
        private static readonly string[] AllowedRecValsSubstitutionParameters = { "INSIDE", "OUTSIDE", "INTERPOLATED" };

        /// <summary>
        /// Maximum number of values allowed in a RecordedValues function substitution
        /// </summary>
        private static readonly int MaxValuesCount = 500000;


        /// <summary>
        /// Always throws. The message names the namespace, which is the text of _operationString
        /// before the first colon, or the whole string if it has no colon. Source is set to the
        /// output being computed: the entry of ExplicitSymbolList at CurrentOutputIndex, or
        /// "Variable1" when that list is null or empty. The severity is Warning rather than Error.
        /// </summary>
        private PEValue CalculateExternalFunction(IAFAnalysisRuleState state, PEConstantData peConstantData, PETransientData peData)
        {
            string outputName = (peConstantData.ExplicitSymbolList == null || peConstantData.ExplicitSymbolList.Count == 0)
                ? "Variable1"
                : peConstantData.ExplicitSymbolList[peData.CurrentOutputIndex];

            AFAnalysisException afe = PEErrorSupport.CreateError(PEError.ExternalSystemError, AFAnalysisErrorSeverity.Warning,
                    String.Format(Resources.E_InvalidNameSpaceForSystem, _operationString.Split(':')[0]));

            afe.Source = outputName;

            throw afe;
        }
        #endregion

        #region static fields

        /// <summary>
        /// One generator for the whole process; each random operator above locks on it before
        /// drawing.
        /// </summary>
        private static PERandom _random = new PERandom();
        #endregion static fields

    }
}
