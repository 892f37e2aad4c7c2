/*
 * Holds two recalculation engine settings, the auto-backfilling span limit in hours and the
 * concurrent request limit, as a WCF data contract. The backing fields are the serialized members,
 * so deserialization writes them directly and bypasses the setters; the getters therefore fall
 * back to the defaults whenever a stored value is not positive. SetDefaults seeds both fields from
 * the constructor and before deserialization, and Equals, GetHashCode and ToString all read
 * through the getters, so they see the effective values.
 */
namespace OSIsoft.AN.WCF
{
    using System;
    using System.Runtime.Serialization;

    [DataContract]
    internal class ANRecalculationEngineParameters : IExtensibleDataObject, IEquatable<ANRecalculationEngineParameters>
    {
        /// <summary>
        /// Half the logical processors, at least one: 8 processors give 4, while 1 processor gives
        /// 0, which is raised to 1.
        /// </summary>
        private static readonly int DefaultMaxConcurrentRecalculationRequests = Math.Max(1, Environment.ProcessorCount / 2);

        private static readonly double DefaultMaximumAllowedAutoBackfillingSpanInHours = 72d;

        [DataMember(Name = "MaximumAllowedAutoBackfillingSpanInHours")]
        private double _maximumAllowedAutoBackfillingSpanInHours;

        [DataMember(Name = "MaxConcurrentRecalculationRequests")]
        private int _maxConcurrentRecalculationRequests;

        public ANRecalculationEngineParameters()
        {
            SetDefaults();
        }

        /// <summary>
        /// Default value for recalculation engine parameters this is with default values and does not represent
        /// the service's current configuration settings.
        /// </summary>
        public static ANRecalculationEngineParameters Default => new ANRecalculationEngineParameters();

        public double MaximumAllowedAutoBackfillingSpanInHours
        {
            get
            {
                // Covers a zero or negative value written by deserialization, which the setter
                // itself would have rejected.
                return _maximumAllowedAutoBackfillingSpanInHours > 0
                    ? _maximumAllowedAutoBackfillingSpanInHours
                    : DefaultMaximumAllowedAutoBackfillingSpanInHours;
            }

            set
            {
                // Non-positive values, and NaN since the comparison fails for it, are ignored
                // without error, leaving the previous value in place.
                if (value > 0)
                {
                    _maximumAllowedAutoBackfillingSpanInHours = value;
                }
            }
        }

        public int MaxConcurrentRecalculationRequests
        {
            get
            {
                return _maxConcurrentRecalculationRequests <= 0
                    ? DefaultMaxConcurrentRecalculationRequests
                    : _maxConcurrentRecalculationRequests;
            }

            set
            {
                if (value > 0)
                {
                    _maxConcurrentRecalculationRequests = value;
                }
            }
        }

        #region Interface implementation

        public ExtensionDataObject ExtensionData { get; set; }

        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }

            if (this == obj)
            {
                return true;
            }

            var other = obj as ANRecalculationEngineParameters;
            if (other == null)
            {
                return false;
            }

            return Equals(other);
        }

        public override int GetHashCode()
        {
            return GetHash(17, MaximumAllowedAutoBackfillingSpanInHours.GetHashCode(), MaxConcurrentRecalculationRequests.GetHashCode());
        }

        public override string ToString()
        {
            var sb = new System.Text.StringBuilder();
            sb.AppendLine($@"MaximumAllowedAutoBackfillingSpanInHours: {MaximumAllowedAutoBackfillingSpanInHours}");
            sb.AppendLine($@"MaxConcurrentRecalculationRequests: {MaxConcurrentRecalculationRequests}");
            return sb.ToString();
        }

        public bool Equals(ANRecalculationEngineParameters other)
        {
            // Compares effective values, so an object deserialized with a zero field equals one
            // holding the default.
            if (other == null
                || MaximumAllowedAutoBackfillingSpanInHours != other.MaximumAllowedAutoBackfillingSpanInHours
                || MaxConcurrentRecalculationRequests != other.MaxConcurrentRecalculationRequests)
            {
                return false;
            }

            return true;
        }

        #endregion Interface implementation

        /// <summary>
        /// Combines the hashes by multiplying the running value by 23 and adding the next one; with
        /// two values a and b the result is (17 * 23 + a) * 23 + b, that is 8993 + 23a + b.
        /// </summary>
        private static int GetHash(int hash, params int[] hashes)
        {
            foreach (int x in hashes)
            {
                hash = (hash * 23) + x;
            }

            return hash;
        }

        /// <summary>
        /// Runs before members are read, so a payload that omits either field keeps the default
        /// rather than zero.
        /// </summary>
        [OnDeserializing]
        private void OnDeserializing(StreamingContext context)
        {
            SetDefaults();
        }

        private void SetDefaults()
        {
            _maximumAllowedAutoBackfillingSpanInHours = DefaultMaximumAllowedAutoBackfillingSpanInHours;
            _maxConcurrentRecalculationRequests = DefaultMaxConcurrentRecalculationRequests;
        }
    }

}
