/*
 * Evaluates steam-table functions for a node of the performance-equation tree. Each two-input
 * method computes its first two child nodes, converts the first to a pressure and the second to an
 * enthalpy or entropy through the transient data's unit resolver, and passes both to the matching
 * PESteamFunctions call. It then turns the result back into a PEValue tagged with a fixed AF unit.
 * The pressure-temperature forms hand off to shared implementation methods and differ from their
 * paired variants only by a boolean argument. Children are evaluated in order, index 0 then index
 * 1, before any conversion happens.
 */
using OSIsoft.AF.Analysis;
using OSIsoft.AN.PerformanceEquation.SteamFunctions;

namespace OSIsoft.AN.PerformanceEquation.Evaluation
{
    internal partial class PENode
    {
        /// <summary>
        /// Specific volume from pressure and temperature; shares CalculateSteamVPTImpl with
        /// CalculateSteamVPTL and passes false where that one passes true.
        /// </summary>
        private PEValue CalculateSteamVPT(IAFAnalysisRuleState state,
            PEConstantData peConstantData, PETransientData peData)
            => CalculateSteamVPTImpl(state, peConstantData, peData, false);

        /// <summary>
        /// Same computation as CalculateSteamVPT except that the final argument is true.
        /// </summary>
        private PEValue CalculateSteamVPTL(IAFAnalysisRuleState state,
            PEConstantData peConstantData, PETransientData peData)
            => CalculateSteamVPTImpl(state, peConstantData, peData, true);

        /// <summary>
        /// Specific volume from pressure and enthalpy; reads only children 0 and 1, so the node
        /// needs at least two children.
        /// </summary>
        private PEValue CalculateSteamVPH(IAFAnalysisRuleState state,
            PEConstantData peConstantData, PETransientData peData)
        {
            var pValue = _childNodes[0].Calculate(state, peConstantData, peData);
            var enthalpy = _childNodes[1].Calculate(state, peConstantData, peData);
            // The first SelectMany pairs the converted pressure with the converted enthalpy in an
            // anonymous object, and the second feeds that pair to VPH. ContinueWith then takes the
            // volume in cm3/g, which matches the Cm3gAFUnit given to GetSteamPEValue.
            return PESteamUnits
                .GetSteamPEValue(PESteamUnits.ToPressure(pValue, peData.UomResolver)
                        .SelectMany(p => PESteamUnits.ToEnthalpy(enthalpy, peData.UomResolver),
                            (p, h) => new {p, h})
                        .SelectMany(a => PESteamFunctions.VPH(a.p, a.h), (a, v) => v)
                        .ContinueWith(v => PESteamMonadExtensions.AsSteamData(v.Incm3g)),
                    PESteamUnits.Cm3gAFUnit, peData.UomResolver);
        }

        /// <summary>
        /// Specific volume from pressure and entropy; the same chain as CalculateSteamVPH, with
        /// ToEntropy and VPS in place of ToEnthalpy and VPH.
        /// </summary>
        private PEValue CalculateSteamVPS(IAFAnalysisRuleState state,
            PEConstantData peConstantData, PETransientData peData)
        {
            var pValue = _childNodes[0].Calculate(state, peConstantData, peData);
            var entropy = _childNodes[1].Calculate(state, peConstantData, peData);
            return PESteamUnits
                .GetSteamPEValue(PESteamUnits.ToPressure(pValue, peData.UomResolver)
                        .SelectMany(p => PESteamUnits.ToEntropy(entropy, peData.UomResolver),
                            (p, s) => new {p, s})
                        .SelectMany(a => PESteamFunctions.VPS(a.p, a.s), (a, v) => v)
                        .ContinueWith(v => PESteamMonadExtensions.AsSteamData(v.Incm3g)),
                    PESteamUnits.Cm3gAFUnit, peData.UomResolver);
        }

        /// <summary>
        /// Enthalpy from pressure and temperature; passes false to the implementation shared with
        /// CalculateSteamHPTL.
        /// </summary>
        private PEValue CalculateSteamHPT(IAFAnalysisRuleState state,
            PEConstantData peConstantData, PETransientData peData)
            => CalculateSteamHPTImpl(state, peConstantData, peData, false);

        /// <summary>
        /// Same computation as CalculateSteamHPT except that the final argument is true.
        /// </summary>
        private PEValue CalculateSteamHPTL(IAFAnalysisRuleState state,
            PEConstantData peConstantData, PETransientData peData)
            => CalculateSteamHPTImpl(state, peConstantData, peData, true);

        /// <summary>
        /// Enthalpy from pressure and entropy. The result is read in kJ/kg but tagged JgAFUnit;
        /// these are numerically equal, since 1 kJ/kg = 1000 J / 1000 g = 1 J/g, so 2800 kJ/kg is
        /// reported as 2800 J/g without scaling.
        /// </summary>
        private PEValue CalculateSteamHPS(IAFAnalysisRuleState state,
            PEConstantData peConstantData, PETransientData peData)
        {
            var pValue = _childNodes[0].Calculate(state, peConstantData, peData);
            var entropy = _childNodes[1].Calculate(state, peConstantData, peData);
            return PESteamUnits
                .GetSteamPEValue(PESteamUnits.ToPressure(pValue, peData.UomResolver)
                        .SelectMany(p => PESteamUnits.ToEntropy(entropy, peData.UomResolver),
                            (p, s) => new {p, s})
                        .SelectMany(a => PESteamFunctions.HPS(a.p, a.s), (a, h) => h)
                        .ContinueWith(h => PESteamMonadExtensions.AsSteamData(h.InkJkg)),
                    PESteamUnits.JgAFUnit, peData.UomResolver);
        }

        /// <summary>
        /// Entropy from pressure and temperature; passes false to the implementation shared with
        /// CalculateSteamSPTL.
        /// </summary>
        private PEValue CalculateSteamSPT(IAFAnalysisRuleState state,
            PEConstantData peConstantData, PETransientData peData)
            => CalculateSteamSPTImpl(state, peConstantData, peData, false);

        /// <summary>
        /// Same computation as CalculateSteamSPT except that the final argument is true.
        /// </summary>
        private PEValue CalculateSteamSPTL(IAFAnalysisRuleState state,
            PEConstantData peConstantData, PETransientData peData)
            => CalculateSteamSPTImpl(state, peConstantData, peData, true);

        /// <summary>
        /// Entropy from pressure and enthalpy; the value is read in kJ/(kg·K) and tagged JgKAFUnit,
        /// which is the same number by the same 1000/1000 cancellation.
        /// </summary>
        private PEValue CalculateSteamSPH(IAFAnalysisRuleState state,
            PEConstantData peConstantData, PETransientData peData)
        {
            var pValue = _childNodes[0].Calculate(state, peConstantData, peData);
            var enthalpy = _childNodes[1].Calculate(state, peConstantData, peData);
            return PESteamUnits
                .GetSteamPEValue(PESteamUnits.ToPressure(pValue, peData.UomResolver)
                        .SelectMany(p => PESteamUnits.ToEnthalpy(enthalpy, peData.UomResolver),
                            (p, h) => new {p, h})
                        .SelectMany(a => PESteamFunctions.SPH(a.p, a.h), (a, s) => s)
                        .ContinueWith(s => PESteamMonadExtensions.AsSteamData(s.InkJkgK)),
                    PESteamUnits.JgKAFUnit, peData.UomResolver);
        }

        /// <summary>
        /// Temperature from pressure and enthalpy, read in degrees Celsius to match CelsiusAFUnit;
        /// changing InC or CelsiusAFUnit without the other would mislabel the value.
        /// </summary>
        private PEValue CalculateSteamTPH(IAFAnalysisRuleState state,
            PEConstantData peConstantData, PETransientData peData)
        {
            var pValue = _childNodes[0].Calculate(state, peConstantData, peData);
            var enthalpy = _childNodes[1].Calculate(state, peConstantData, peData);
            return PESteamUnits
                .GetSteamPEValue(PESteamUnits.ToPressure(pValue, peData.UomResolver)
                        .SelectMany(p =>
                            PESteamUnits.ToEnthalpy(enthalpy, peData.UomResolver),
                            (p, h) => new {p, h})
                        .SelectMany(a => PESteamFunctions.TPH(a.p, a.h), (a, t) => t)
                        .ContinueWith(t => PESteamMonadExtensions.AsSteamData(t.InC)),
                    PESteamUnits.CelsiusAFUnit, peData.UomResolver);
        }

        /// <summary>
        /// Temperature from pressure and entropy; mirrors CalculateSteamTPH, with ToEntropy and TPS
        /// in place of ToEnthalpy and TPH.
        /// </summary>
        private PEValue CalculateSteamTPS(IAFAnalysisRuleState state,
            PEConstantData peConstantData, PETransientData peData)
        {
            var pValue = _childNodes[0].Calculate(state, peConstantData, peData);
            var entropy = _childNodes[1].Calculate(state, peConstantData, peData);
            return PESteamUnits
                .GetSteamPEValue(PESteamUnits.ToPressure(pValue, peData.UomResolver)
                        .SelectMany(p => PESteamUnits.ToEntropy(entropy, peData.UomResolver),
                            (p, s) => new {p, s})
                        .SelectMany(a => PESteamFunctions.TPS(a.p, a.s), (a, t) => t)
                        .ContinueWith(t => PESteamMonadExtensions.AsSteamData(t.InC)),
                    PESteamUnits.CelsiusAFUnit, peData.UomResolver);
        }
    }
}
