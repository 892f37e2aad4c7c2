/*
 * Evaluates the steam-table functions of a performance equation for a PENode. Each method
 * evaluates its two child nodes and converts their values to steam units through PESteamUnits. It
 * chains those conversions with a PESteamFunctions routine in a LINQ query over ISteamData, then
 * maps the result to a plain number with ContinueWith. GetSteamPEValue then turns that number into
 * a PEValue in the matching AF unit. The only state the methods use is _childNodes and
 * peData.UomResolver, and they do not change either one.
 */
using System;
using System.Linq;
using OSIsoft.AF;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Analysis;
using OSIsoft.AF.Data;
using OSIsoft.AF.Time;
using OSIsoft.AF.UnitsOfMeasure;
using OSIsoft.AN.PerformanceEquation.Evaluation;
using OSIsoft.AN.PerformanceEquation.SteamFunctions;


namespace OSIsoft.AN.PerformanceEquation.Evaluation
{
    /// <summary>
    /// A node in the Performance equation syntax tree.
    /// PENode objects are _not_ thread safe.  They are intended to be called from replicated, non-overlapping calcution context call, but there is 
    /// intermediate state stored during a context call.
    /// </summary>
    internal partial class PENode
    {


        #region "Steam Function data methods"
        // XPH
        private PEValue CalculateSteamXPH (IAFAnalysisRuleState state, PEConstantData peConstantData, PETransientData peData)
        {
            // Child 0 holds the pressure argument and child 1 holds the enthalpy argument, so
            // argument order in the equation matters. Both children are evaluated before any unit
            // conversion starts.
            var PressureNode = _childNodes[0].Calculate(state, peConstantData, peData);
            var EnthalpyNode = _childNodes[1].Calculate(state, peConstantData, peData);

            // The query runs the pressure conversion, then the enthalpy conversion, then XPH on
            // the converted values. ContinueWith reads the resulting quality as a fraction through
            // InFrac.
            var result = (from p in PESteamUnits.ToPressure(PressureNode, peData.UomResolver)
                          from h in PESteamUnits.ToEnthalpy(EnthalpyNode, peData.UomResolver)
                          from x in PESteamFunctions.XPH(p, h)
                          select x)
                            .ContinueWith(q =>
                                q.InFrac.AsSteamData());

            // The quality is a dimensionless fraction, so an empty unit string is passed instead
            // of an AF unit.
            return PESteamUnits.GetSteamPEValue(result, string.Empty, peData.UomResolver);           
        }

        // XPS
        private PEValue CalculateSteamXPS(IAFAnalysisRuleState state, PEConstantData peConstantData, PETransientData peData)
        {
            // Same shape as XPH, except that the second child is entropy and is converted with
            // ToEntropy.
            var PressureNode = _childNodes[0].Calculate(state, peConstantData, peData);
            var EntropyNode = _childNodes[1].Calculate(state, peConstantData, peData);

            var result = (from p in PESteamUnits.ToPressure(PressureNode, peData.UomResolver)
                          from s in PESteamUnits.ToEntropy(EntropyNode, peData.UomResolver)
                          from x in PESteamFunctions.XPS(p, s)
                          select x)
                            .ContinueWith(q =>
                                q.InFrac.AsSteamData());

            return PESteamUnits.GetSteamPEValue(result, string.Empty, peData.UomResolver);
        }

        // HPX
        private PEValue CalculateSteamHPX(IAFAnalysisRuleState state, PEConstantData peConstantData, PETransientData peData)
        {
            var PressureNode = _childNodes[0].Calculate(state, peConstantData, peData);
            var QualityNode = _childNodes[1].Calculate(state, peConstantData, peData);

            // The quality argument goes through ToVaporFraction, which takes no UOM resolver,
            // while pressure is converted using the resolver.
            var result = (from p in PESteamUnits.ToPressure(PressureNode, peData.UomResolver)
                          from x in PESteamUnits.ToVaporFraction(QualityNode)
                          from h in PESteamFunctions.HPX(p, x)
                          select h)
                            .ContinueWith(q =>
                                q.InkJkg.AsSteamData());

            return PESteamUnits.GetSteamPEValue(result, PESteamUnits.JgAFUnit, peData.UomResolver);
        }

        // SPX
        private PEValue CalculateSteamSPX(IAFAnalysisRuleState state, PEConstantData peConstantData, PETransientData peData)
        {
            var PressureNode = _childNodes[0].Calculate(state, peConstantData, peData);
            var QualityNode = _childNodes[1].Calculate(state, peConstantData, peData);

            var result = (from p in PESteamUnits.ToPressure(PressureNode, peData.UomResolver)
                          from x in PESteamUnits.ToVaporFraction(QualityNode)
                          from s in PESteamFunctions.SPX(p, x)
                          select s)
                            .ContinueWith(q =>
                                q.InkJkgK.AsSteamData());

            return PESteamUnits.GetSteamPEValue(result, PESteamUnits.JgKAFUnit, peData.UomResolver);
        }

        // VPX
        private PEValue CalculateSteamVPX(IAFAnalysisRuleState state, PEConstantData peConstantData, PETransientData peData)
        {
            var PressureNode = _childNodes[0].Calculate(state, peConstantData, peData);
            var QualityNode = _childNodes[1].Calculate(state, peConstantData, peData);

            var result = (from p in PESteamUnits.ToPressure(PressureNode, peData.UomResolver)
                          from x in PESteamUnits.ToVaporFraction(QualityNode)
                          from v in PESteamFunctions.VPX(p, x)
                          select v)
                            .ContinueWith(q =>
                                q.Incm3g.AsSteamData());

            return PESteamUnits.GetSteamPEValue(result, PESteamUnits.Cm3gAFUnit, peData.UomResolver);
        }

        // VPT | VPTL
        private PEValue CalculateSteamVPTImpl(IAFAnalysisRuleState state, PEConstantData peConstantData, PETransientData peData, bool compressedWater)
        {
            var PressureNode = _childNodes[0].Calculate(state, peConstantData, peData);
            var TemperatureNode = _childNodes[1].Calculate(state, peConstantData, peData);

            // compressedWater chooses VPTL when true and VPT when false. Wrapping the choice in a
            // delegate lets one query serve both variants.
            Func<SteamP, SteamT, ISteamData<SteamV>> vptFunc = (p, t) => 
                compressedWater ? PESteamFunctions.VPTL(p, t) : PESteamFunctions.VPT(p, t);

            // Temperature is converted before pressure here, unlike in the other methods. The
            // child order is unchanged, with pressure still at index 0 and temperature at index 1.
            var result = (from t in PESteamUnits.ToTemperature(TemperatureNode, peData.UomResolver)
                          from p in PESteamUnits.ToPressure(PressureNode, peData.UomResolver)
                          from v in vptFunc(p, t)
                          select v)
                            .ContinueWith(q =>
                                q.Incm3g.AsSteamData());

            return PESteamUnits.GetSteamPEValue(result, PESteamUnits.Cm3gAFUnit, peData.UomResolver);
        }
        #endregion
    }
}
