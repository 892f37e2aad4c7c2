using System;
using System.Runtime.Serialization;

namespace OSIsoft.AN.WCF
{
    /// <summary>
    /// ANRecalculationEngineConfiguration class that is a derived class from ANCalculationEngineConfigurationBase, ANRecalculationEngineConfiguration
    /// has the added parameters of a recalculation engine
    /// </summary>
    [DataContract]
    [KnownType(typeof(ANRecalculationEngineParameters))]
    class ANRecalculationEngineConfiguration : ANCalculationEngineConfigurationBase, IEquatable<ANRecalculationEngineConfiguration>
    {
        [DataMember]
        ANRecalculationEngineParameters _parameters;

        /// <summary>
        /// Constructor for the ANRecalculationEngineConfiguration class,
        /// 
        /// </summary>
        /// <param name="piSystemID"> piSystemID as a Guid type</param>
        /// <param name="commonParameters"> commonParameters type ANConfigurationCommonParameters</param>
        /// <param name="parameters"> recalculation engine parameters type ANRecalculationEngineParameters</param>
        /// <exception cref="ArgumentNullException">parameters is null</exception>
        public ANRecalculationEngineConfiguration(Guid piSystemID, ANConfigurationCommonParameters commonParameters, ANRecalculationEngineParameters parameters) : base(piSystemID, commonParameters)
        {
            if (parameters == null)
            {
                throw new ArgumentNullException(nameof(parameters));
            }

            _parameters = parameters;
        }

        //Internal constructor to generate a default class using default recalculation engine parameters.
        internal ANRecalculationEngineConfiguration(Guid piSystemID, ANConfigurationCommonParameters commonParameters ) : this(piSystemID, commonParameters, ANRecalculationEngineParameters.Default)
        {
        }

        //Internal constructor that generates a default class given only the PI System id
        internal ANRecalculationEngineConfiguration(Guid piSystemID) : this(piSystemID, ANConfigurationCommonParameters.Default, ANRecalculationEngineParameters.Default)
        {
        }

        /// <summary>
        /// Deserialization does not run a constructor, so the field can arrive null. It is then
        /// replaced with the default engine parameters on first read. Always read through this
        /// property rather than the field.
        /// </summary>
        public ANRecalculationEngineParameters RecalculationEngineParameters
        {
            get
            {
                if (_parameters == null)
                {
                    _parameters = ANRecalculationEngineParameters.Default;
                }
                return _parameters;
            }
        }

       #region Comparison Operators

        public static bool operator ==(ANRecalculationEngineConfiguration config1, ANRecalculationEngineConfiguration config2)
        {
            // ReferenceEquals avoids re-entering this operator. Two nulls count as equal.
            if (ReferenceEquals(config1, null))
                return ReferenceEquals(config2, null);

            if (ReferenceEquals(config2, null))
                return false;

            if (config1.PISystemID != config2.PISystemID)
                return false;

            // Common parameters are compared by reference. Two records with equal-valued but
            // distinct common-parameter objects are not equal.
            if (!ReferenceEquals(config1.ConfigurationCommonParameters, config2.ConfigurationCommonParameters))
                return false;

            // Goes through the property, so a null field compares as the default parameters.
            if (!config1.RecalculationEngineParameters.Equals(config2.RecalculationEngineParameters))
                return false;

            return true;
        }

        public static bool operator !=(ANRecalculationEngineConfiguration config1, ANRecalculationEngineConfiguration config2)
        {
            return !(config1 == config2);
        }

        #endregion

        public override int GetHashCode()
        {
            // Only the engine parameters are hashed. Records equal under == have engine parameters
            // that are Equals, so they hash alike.
            return RecalculationEngineParameters.GetHashCode();
        }

        public override bool Equals(object obj)
        {
            // An object of another type casts to null, which never equals this instance.
            return this == (obj as ANRecalculationEngineConfiguration);
        }

        /// <summary>
        /// Updates the parameters of the current configuration with the provided parameters
        /// </summary>
        public void UpdateParameters(ANRecalculationEngineParameters parameters)
        {
            // Null is rejected here as in the constructor. This keeps the getter's fallback for
            // deserialized records only.
            if (parameters == null)
            {
                throw new ArgumentNullException(nameof(parameters));
            }

            //Assign the new parameters
            _parameters = parameters;
        }

        bool IEquatable<ANRecalculationEngineConfiguration>.Equals(ANRecalculationEngineConfiguration other)
        {
            return this == other;
        }
    }
}
