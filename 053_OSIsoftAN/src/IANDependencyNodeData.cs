using System.Collections.Generic;

namespace OSIsoft.AN
{
    /// <summary>
    /// Represents resolved outputs and inputs for an analysis
    /// </summary>
    internal interface IANDependencyNodeData<T, V>
    {
        /// <summary>
        /// Gets the unique id
        /// </summary>
        T RequestId {get;}

        /// <summary>
        /// Gets the collection of inputs
        /// </summary>
        IReadOnlyCollection<V> Inputs { get; }

        /// <summary>
        /// Gets the collection of Outputs
        /// </summary>
        IReadOnlyCollection<V> Outputs { get; }
    }
}
