using System;
using System.Collections.Generic;
using System.Linq;
using OSIsoft.AF.Asset;
using OSIsoft.AN.CalculationEngine;
using OSIsoft.AN.Analysis.Calculation;

namespace OSIsoft.AN.CalculationEngine
{
    /// <summary>
    /// Internal class used to form a dependency tree for analysis calculations.
    /// </summary>
    class ANDependencyTree : IANDependencyTree
    {
        /// <summary>
        /// Keyed by output attribute ID; if two calculations write the same output, the one
        /// enumerated last wins.
        /// </summary>
        readonly Dictionary<Guid, IANStateCalculation> _outputToCalc = new Dictionary<Guid, IANStateCalculation>();
        /// <summary>
        /// Keyed by input attribute ID; one input may feed many calculations, kept in enumeration
        /// order.
        /// </summary>
        readonly Dictionary<Guid, IList<IANStateCalculation>> _inputToCalcs = new Dictionary<Guid, IList<IANStateCalculation>>();

        public ANDependencyTree(IEnumerable<IANStateCalculation> calculations)
        {
            // A null sequence leaves both maps empty, so every lookup returns an empty sequence.
            if (calculations == null)
                return;

            foreach (var calc in calculations)
            {
                // output --> calc dependency
                foreach (var output in calc?.GetOutputs( )
                                                ?? Enumerable.Empty<AFAttribute>( ))
                {
                    // A null calc yields no outputs here, but the input loop below still
                    // dereferences it.
                    _outputToCalc[output.ID] = calc;
                }

                // each input --> calc dependency
                foreach (var input in calc.GetInputs())
                {
                    IList<IANStateCalculation> val;
                    // The list is created on first sight of an input and then reused, so repeated
                    // inputs append to one list.
                    if (!_inputToCalcs.TryGetValue(input.ID, out val))
                    {
                        _inputToCalcs[input.ID] = val = new List<IANStateCalculation>();
                    }

                    val.Add(calc);
                }
            }
        }
        /// <summary>
        /// Find calculations that have a given guid as their input.
        /// This is used to map an input that came from the event queue
        /// or a trigger attribute to the calculations that use it as 
        /// input (as a trigger or otherwise),
        /// Note: one intentionally does NOT find the calculation of an
        /// input if it has a calculation.
        /// e.g. A calculation on "Outside Temperature" (from PI) produces 
        /// "Outside Temperature*2" from multiplying by 2. 
        /// For updates to PI values for Outside Temperature, one cannot do
        /// anything but on the result of "Outside Temperature*2" since 
        /// "Outside Temperature" point itself does not evaluate and PI is not
        /// a downstream connect.
        /// </summary>
        public IEnumerable<IANStateCalculation> CalculationsByExternalInput(Guid input)
        {
            // An attribute that some calculation produces is never treated as external input, even
            // if others read it.
            if (_outputToCalc.ContainsKey(input))
                return Enumerable.Empty<IANStateCalculation>();

            IList<IANStateCalculation> val;
            if (!_inputToCalcs.TryGetValue(input, out val))
                return Enumerable.Empty<IANStateCalculation>();

            // Returns the live internal list, so callers should not modify it.
            return val;
        }

        /// <summary>
        /// Find calculations that produce for a given guid its output and use in as input.
        /// This is used to map a trigger attribute to the calculations that use it as 
        /// output and input (auto recalculation enabled)
        /// </summary>
        public IEnumerable<IANStateCalculation> CalculationsByInternalInput(Guid input)
        {
            IANStateCalculation outputCalc;
            IList<IANStateCalculation> val;
            // Both conditions must hold: the attribute is produced by a calculation and also read
            // by at least one.
            if (_outputToCalc.TryGetValue(input, out outputCalc) &&
                _inputToCalcs.TryGetValue(input, out val))
            {
                return val;
            }

            return Enumerable.Empty<IANStateCalculation>();
        }

    }
}
