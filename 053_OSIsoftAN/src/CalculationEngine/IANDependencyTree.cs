using System.Collections.Generic;
using OSIsoft.AN.Analysis.Calculation;

namespace OSIsoft.AN.CalculationEngine
{
    /// <summary>
    /// Looks up dependent calculations by input ID. Internal inputs are outputs of other
    /// calculations, while external inputs come from outside the tree.
    /// </summary>
    internal interface IANDependencyTree
    {
        /// <summary>
        /// Get the calculations whose internal inputs include the specified internal output.
        /// </summary>
        /// <param name="input">The internal input to check</param>
        /// <returns>The calculations whose internal inputs include the specified internal output.</returns>
        IEnumerable<IANStateCalculation> CalculationsByInternalInput(System.Guid input);

        /// <summary>
        /// Get the calculations whose external inputs include the specified external input.
        /// </summary>
        /// <param name="input">The external input to check</param>
        /// <returns>The calculations whose external inputs include the specified external input.</returns>
        IEnumerable<IANStateCalculation> CalculationsByExternalInput(System.Guid input);
    }
}
