using System;
using System.Linq;
using System.Runtime.Serialization;

namespace OSIsoft.AN.WCF
{
    /// <summary>
    /// ANCalculationEngineConfigurationBase holds the configuration parameters from different sources.
    /// ANRecalculationEngineConfiguration holds recalculation configuration parameters based on this class.
    /// ANCalculationEngineConfiguration holds all other parameters based on this class.
    /// 
    /// Note: we don't expect to serialize ANCalculationEngineConfigurationBase and get constructed directly by tests or by customers.
    /// </summary>
    [DataContract]
    // Flattened the type hierarchy ANRecalculationEngineConfiguration => ANCalculationEngineConfigurationBase => ANConfigurationCommonParameters.
    // b/c: ANRecalculationEngineConfiguration can't be serialized using HashtableKernelTransferObject.
    // Known types are important for serialization of a field of an Interface type. 
    // e.g. an ANCalculationEngineConfigurationBase with a field of ANConfigurationCommonParameters of the implemented type ANCalculationEngineConfiguration.
    [KnownType(typeof(ANCalculationEngineConfiguration))]
    [KnownType(typeof(ANRecalculationEngineConfiguration))]
    [KnownType(typeof(ANConfigurationCommonParameters))]
    internal class ANCalculationEngineConfigurationBase : IExtensibleDataObject
    {
        /// <summary>
        /// Declared as the base type. The KnownType attributes let the serializer send and rebuild
        /// the derived types held here.
        /// </summary>
        [DataMember]
        private ANConfigurationCommonParameters _parameters;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="pisystemID"></param>
        /// <param name="parameters"></param>
        public ANCalculationEngineConfigurationBase(Guid pisystemID, ANConfigurationCommonParameters parameters)
        {
            // A null is refused here. The getter's fallback covers only objects built by
            // deserialization, which skips this constructor.
            if (parameters == null)
                throw new ArgumentNullException("parameters");
            _parameters = parameters;
            PISystemID = pisystemID;
        }

        /// <summary>
        /// PISystemID
        /// </summary>
        [DataMember]
        public Guid PISystemID { get; private set; }

        /// <summary>
        /// Command line parameters
        /// </summary>
        public ANConfigurationCommonParameters ConfigurationCommonParameters
        {
            get
            {
                // The default is stored on first read, so later reads return the same instance.
                if (_parameters == null)
                {
                    _parameters = ANConfigurationCommonParameters.Default;
                }

                return _parameters;
            }
        }

        /// <summary>
        /// Extension Data
        /// </summary>
        public ExtensionDataObject ExtensionData { get; set; }
    }
}
