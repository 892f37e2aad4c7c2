using System;
using System.Collections.Concurrent;

namespace OSIsoft.PI.Net
{
    /// <summary>
    /// Wraps getting the system buffer name for the current update producer.
    /// </summary>
    internal sealed class UpdateProducerInfo
    {
        private readonly PIString _name; // the underlying system buffer name

        /// <summary>
        /// Singleton access per producer type.
        /// </summary>
        private static readonly ConcurrentDictionary<UpdateProducer, UpdateProducerInfo> _producers = new ConcurrentDictionary<UpdateProducer, UpdateProducerInfo>();
        private readonly string _displayName; // convience wrapper of name

        /// <summary>
        /// ctor
        /// </summary>
        private UpdateProducerInfo(UpdateProducer producerType)
        {
            // Instances exist only through GetProducerInfo, one per producer type, and live for
            // the rest of the process.
            ProducerType = producerType;

            _name = new PIString();
            // The returned status is not checked, so a failed lookup still yields a cached
            // instance.
            var status = UnsafeNativeMethods.Update.GetProducerName(
                (uint)producerType, _name.Pointer);
            // The name is read once here so GetDisplayName never goes back to the native buffer.
            _displayName = _name.ToString(); // 'cache' the string: cheap in-mem vs over-the-wire lookup
        }

        /// <summary>
        /// Get the underlying pointer to the system buffer name.
        /// </summary>
        public nint Pointer => _name.Pointer;

        // convience wrapper of name
        public string GetDisplayName()
        {
            return _displayName;
        }

        public UpdateProducer ProducerType { get; }


        /// <summary>
        /// Get an already initialized object to wrap the system buffer
        /// name for the specified producer type.
        /// </summary>
        public static UpdateProducerInfo GetProducerInfo(UpdateProducer producerType)
        {
            // GetOrAdd can run the factory more than once under a race; only one result is kept
            // and the others are dropped without release.
            return _producers.GetOrAdd(producerType, (UpdateProducer producer) => new UpdateProducerInfo(producer));
        }
    }
}
