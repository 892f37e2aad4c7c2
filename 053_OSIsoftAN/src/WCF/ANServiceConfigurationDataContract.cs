using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.ComponentModel;

namespace OSIsoft.AN.WCF
{
    /// <summary>
    /// Internal class for Configuration that will pass to clients.(Datacontract implementation)
    /// </summary>
    [DataContract]
    internal class ANServiceConfigurationDataContract : IExtensibleDataObject
    {
        /// <summary>
        /// Schema version of this contract. It is not assigned to Version here.
        /// </summary>
        internal static readonly int ConfigurationDataContractVersion = 1;

       /// <summary>
       /// Starts with no registered hosts and default parameter sets, so a new configuration is
       /// complete without being deserialized.
       /// </summary>
       public ANServiceConfigurationDataContract()
        {
            RegisteredHosts = new List<ANRegisteredHostDataContract>();
            this.CalculationEngineParameters = ANCalculationEngineParameters.Default;
            this.RecalculationEngineParameters = ANRecalculationEngineParameters.Default;
            this.CommonParameters = ANConfigurationCommonParameters.Default;
        }

        /// <summary>
        /// Gets the list of full names of the Hosts that are in the Configuration Section
        /// </summary>
        [DataMember]
        [Browsable(false)]
        public List<ANRegisteredHostDataContract> RegisteredHosts { get; private set; }

        /// <summary>
        /// The serialized name is the same as the public property's name, so the name on the wire
        /// does not depend on the private field name.
        /// </summary>
        [DataMember(Name = "CalculationEngineParameters")]
        private ANCalculationEngineParameters _calculationEngineParameters;
        /// <summary>
        /// The sub configuration element containing the Calculation settings that
        /// can be modified through XANET.
        /// </summary>
        public ANCalculationEngineParameters CalculationEngineParameters
        {
            get
            {
                // Deserialization skips the constructor and can leave this field null, so the
                // getter fills in the defaults when it is first read.
                if (_calculationEngineParameters == null)
                    _calculationEngineParameters = ANCalculationEngineParameters.Default;
                return _calculationEngineParameters;
            }
            set
            {
                // A null assignment is ignored, so the previous value is kept rather than cleared.
                if (value != null)
                    _calculationEngineParameters = value;
            }
        }

        [DataMember(Name = "RecalculationEngineParameters")]
        private ANRecalculationEngineParameters _recalculationEngineParameters;
        /// <summary>
        /// The sub configuration element containing the recalculation settings that
        /// can be modified through XANET.
        /// </summary>
        public ANRecalculationEngineParameters RecalculationEngineParameters
        {
            get
            {
                if (_recalculationEngineParameters == null)
                    _recalculationEngineParameters = ANRecalculationEngineParameters.Default;
                return _recalculationEngineParameters;
            }
            set
            {
                if (value != null)
                    _recalculationEngineParameters = value;
            }
        }

        [DataMember(Name = "CommonParameters")]
        private ANConfigurationCommonParameters _commonParameters;
        /// <summary>
        /// The sub configuration element containing the settings that are shared between
        /// calculation and recalculation hosts that can be modified through XANET.
        /// </summary>
        public ANConfigurationCommonParameters CommonParameters
        {
            get
            {
                if (_commonParameters == null)
                    _commonParameters = ANConfigurationCommonParameters.Default;
                return _commonParameters;
            }
            set
            {
                if (value != null)
                    _commonParameters = value;
            }
        }

        /// <summary>
        /// Not set by the constructor, so it stays 0 unless it is assigned or deserialized.
        /// </summary>
        [DataMember]
        [Browsable(false)]
        public int Version { get; set; }

        [DataMember]
        public bool IsTelemetryAllowed { get; set; }

        /// <summary>
        /// Compatibility with interface
        /// </summary>
        public ExtensionDataObject ExtensionData { get; set; }
    }
}
