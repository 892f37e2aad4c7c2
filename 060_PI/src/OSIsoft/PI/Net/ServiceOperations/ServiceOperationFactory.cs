using System;

namespace OSIsoft.PI.Net.ServiceOperations
{
    /// <summary>
    /// Factory for generating instances of IServiceOperation
    /// </summary>
    internal class ServiceOperationFactory
    {
        /// <summary>
        /// Returns singleton instance of IServiceOperation interface
        /// </summary>
        public static IServiceOperation Operations
        {
            // Created on first read rather than at type load, so the native-backed operations
            // object is only built when a caller needs it.
            get
            {
                // The default Lazy mode is thread-safe, so concurrent first reads all get the one
                // instance and the factory delegate runs once unless it throws.
                return _instance.Value;
            }
        }

        /// <summary>
        /// This is the single place that picks the implementation; Lazy caches the result, so
        /// swapping the concrete type here changes what every caller shares.
        /// </summary>
        private static IServiceOperation GetServiceOperation()
        {
            return new ServiceOperation();
        }

        /// <summary>
        /// A Lazy built from a delegate with no mode argument uses ExecutionAndPublication. If the
        /// constructor throws, that exception is cached and thrown again on every later read.
        /// </summary>
        private static readonly Lazy<IServiceOperation> _instance = new Lazy<IServiceOperation>(GetServiceOperation);

    }
}
