/*
 * Holds the load-shedding settings that travel over WCF: an on/off flag and a positive count of
 * evaluations to queue before skipping. The count property keeps a positive value in effect
 * whatever is stored, so readers, equality, hashing and ToString all see the effective value
 * rather than the raw field.
 */
namespace OSIsoft.AN.WCF
{
    using System;

    /// <summary>
    /// Load shedding parameters
    /// </summary>
    [Serializable]
    [System.Runtime.Serialization.DataContract]
    internal class ANLoadSheddingParameters : System.Runtime.Serialization.IExtensibleDataObject, IEquatable<ANLoadSheddingParameters>
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public ANLoadSheddingParameters()
        {
            // Both fields are set here because a new instance starts enabled with a count of 50.
            _isLoadSheddingEnabled = true;
            _evaluationsToQueueBeforeSkipping = DefaultEvaluationsToQueueBeforeSkipping;
        }

        /// <summary>
        /// Gets new default parameters
        /// </summary>
        public static ANLoadSheddingParameters Default
        {
            // Each read builds a new instance, so a caller that changes the result does not change
            // the defaults seen by other callers.
            get
            {
                return new ANLoadSheddingParameters();
            }
        }

        /// <summary>
        /// Gets or sets whether load shedding is enabled
        /// </summary>
        public bool IsLoadSheddingEnabled
        {
            get
            {
                return _isLoadSheddingEnabled;
            }
            set
            {
                _isLoadSheddingEnabled = value;
            }
        }

        /// <summary>
        /// Gets or sets the number of evaluations to queue before skipping; only positive values are accepted
        /// </summary>
        public int EvaluationsToQueueBeforeSkipping
        {
            get
            {
                // A stored value of zero or less reads as 50. Data-contract deserialization does
                // not run the constructor, so a missing member leaves the field at 0 and it still
                // reads as 50.
                if (_evaluationsToQueueBeforeSkipping <= 0)
                {
                    return DefaultEvaluationsToQueueBeforeSkipping;
                }
                return _evaluationsToQueueBeforeSkipping;
            }
            set
            {
                // Values of zero or less are dropped silently, so setting -5 keeps the previous
                // count and throws nothing.
                if (value > 0)
                {
                    _evaluationsToQueueBeforeSkipping = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets the extension data which has been serialized
        /// </summary>
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData { get; set; }

        public override string ToString()
        {
            return String.Format("LoadSheddingEnabled:{0} EvaluationsToQueueBeforeSkipping:{1}", IsLoadSheddingEnabled, EvaluationsToQueueBeforeSkipping);
        }

        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }
            if ((object)this == obj)
            {
                return true;
            }
            var otherParams = obj as ANLoadSheddingParameters;
            if (otherParams == null)
            {
                return false;
            }
            // Reaches the typed overload below only for a non-null instance of this type.
            return Equals(otherParams);
        }

        public override int GetHashCode()
        {
            // Hashes only the effective count, so two instances that Equals treats as equal always
            // hash the same.
            return EvaluationsToQueueBeforeSkipping.GetHashCode();
        }

        public bool Equals(ANLoadSheddingParameters other)
        {
            // Compares the properties, not the fields, so a stored 0 and a stored 50 count as
            // equal.
            if ((other == null) || (IsLoadSheddingEnabled != other.IsLoadSheddingEnabled || EvaluationsToQueueBeforeSkipping != other.EvaluationsToQueueBeforeSkipping))
            {
                return false;
            }
            return true;
        }

        [System.Runtime.Serialization.DataMember(Name = "LoadSheddingEnabled")]
        private bool _isLoadSheddingEnabled;

        [System.Runtime.Serialization.DataMember(Name = "EvaluationsToQueueBeforeSkipping")]
        private int _evaluationsToQueueBeforeSkipping;

        private const int DefaultEvaluationsToQueueBeforeSkipping = 50;
        private const bool DefaultIsLoadSheddingEnabled = true;
    }
}
