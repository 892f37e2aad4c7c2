namespace OSIsoft.AN.WCF
{
    using System;
    using OSIsoft.AF.EventFrame;
    using OSIsoft.AN.Service;

    /// <summary>
    /// Configuration of calculation engine
    /// </summary>
    [Serializable]
    [System.Runtime.Serialization.DataContract]
    [System.Runtime.Serialization.KnownType(typeof(ANCalculationEngineParameters))]
    internal class ANCalculationEngineConfiguration : ANCalculationEngineConfigurationBase, IEquatable<ANCalculationEngineConfiguration>
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="piSystemID">Unique identifier for the PI system</param>
        /// <param name="commonParameters">The configuration parameters shared by all engine types</param>
        /// <param name="parameters">The configuration parameters shared by all engine types</param>
        public ANCalculationEngineConfiguration(Guid piSystemID, ANConfigurationCommonParameters commonParameters, ANCalculationEngineParameters parameters)
            : base(piSystemID, commonParameters)
        {
            // Rejects null so the field always holds parameters after construction.
            if (parameters == null)
            {
                throw new ArgumentNullException("parameters");
            }
            _parameters = parameters;
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="piSystemID">Unique identifier for the PI system</param>
        /// <param name="commonParameters">The configuration parameters shared by all engine types</param>
        internal ANCalculationEngineConfiguration(Guid piSystemID, ANConfigurationCommonParameters commonParameters)
            : this(piSystemID, commonParameters, ANCalculationEngineParameters.Default)
        {
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="piSystemID">Unique identifier for the PI system</param>
        internal ANCalculationEngineConfiguration(Guid piSystemID)
            : this(piSystemID, ANConfigurationCommonParameters.Default, ANCalculationEngineParameters.Default)
        {
        }

        #region Access methods

        /// <summary>
        /// Gets the name of the calculation group that this instance should be configured to calculate analyses for.
        /// </summary>
        public string CalculationGroupName
        {
            // Always "default". Because GetHashCode uses only this, every instance has the same
            // hash code.
            get { return "default"; }
        }

        /// <summary>
        /// Gets parameters
        /// </summary>
        public ANCalculationEngineParameters CalculationEngineParameters
        {
            get
            {
                // A deserialized instance skips the constructors, so the field can be null here.
                // It is filled with the defaults on first read.
                if (_parameters == null)
                {
                    _parameters = ANCalculationEngineParameters.Default;
                }
                return _parameters;
            }
        }

        #endregion Access methods

        public static bool operator ==(ANCalculationEngineConfiguration config1, ANCalculationEngineConfiguration config2)
        {
            // Two nulls are equal; a single null is not.
            if ((object)config1 == null)
            {
                return (object)config2 == null;
            }
            if ((object)config2 == null)
            {
                return false;
            }

            // Instances for different PI systems are never equal, even with identical parameters.
            if (config1.PISystemID != config2.PISystemID)
            {
                return false;
            }

            // Check references for ConfigurationCommonParameters - they should always be the same reference
            if (!Object.ReferenceEquals(config1.ConfigurationCommonParameters, config2.ConfigurationCommonParameters))
            {
                return false;
            }

            // Goes through the property, so a null field on either side is compared as the
            // defaults.
            if (!config1.CalculationEngineParameters.Equals(config2.CalculationEngineParameters))
            {
                return false;
            }

            return true;
        }

        public static bool operator !=(ANCalculationEngineConfiguration config1, ANCalculationEngineConfiguration config2)
        {
            return !(config1 == config2);
        }

        public override int GetHashCode()
        {
            return CalculationGroupName.GetHashCode();
        }

        /// <summary>
        /// Override Equals
        /// </summary>
        /// <param name="obj">object</param>
        /// <returns>true is equals, false otherwise</returns>
        public override bool Equals(object obj)
        {
            // An object of another type becomes null here and so compares unequal.
            return (this == obj as ANCalculationEngineConfiguration);
        }

        /// <summary>
        /// Update the parameters
        /// </summary>
        /// <param name="parameters">new parameters</param>
        public void UpdateParameters(ANCalculationEngineParameters parameters)
        {
            // Keeps the same non-null rule as the constructor.
            if (parameters == null)
            {
                throw new ArgumentNullException("parameters");
            }
            _parameters = parameters;
        }

        #region IEquatable<ANCalculationEngineConfiguration>

        /// <summary>
        /// Checks whether the calculation engine equals the other one
        /// </summary>
        /// <param name="other">The other instance to compare with this</param>
        /// <returns>True if the calculation engine configurations are both not null and equal</returns>
        bool IEquatable<ANCalculationEngineConfiguration>.Equals(ANCalculationEngineConfiguration other)
        {
            return (this == other);
        }

        #endregion IEquatable<ANCalculationEngineConfiguration>

        #region Serialized fields

        /// <summary>
        /// Only the engine parameters are serialized at this level; the remaining values belong to
        /// the base class.
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        private ANCalculationEngineParameters _parameters;

        #endregion Serialized fields
    }
}
