using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Runtime.Serialization;

namespace OSIsoft.AN.WCF
{
    /// <summary>
    /// Cache settings exchanged in serialized form. The DataMember names fix the wire names, so
    /// renaming the fields does not break serialized data.
    /// </summary>
    [DataContract]
    internal class ANDataCacheConfiguration : IExtensibleDataObject, IEquatable<ANDataCacheConfiguration>
    {
        /// <summary>
        /// By default it is number of detailed logical processors divided by two, but a maximum of 4 clients
        /// and a minimum of 1
        /// </summary>
        private static readonly int DefaultNumberParallelDataPipes = Math.Min(4, Math.Max(1, Environment.ProcessorCount / 2));

        /// <summary>
        /// By default it is 1024, or 1k for trend, as that is 1 event per second for the default of
        /// 1024sec of time span.
        /// </summary>
        private static readonly int DefaultMaxCachedEventsPerAttribute = 1024;

        /// <summary>
        /// By default it is 1.
        /// </summary>
        private static readonly int DefaultMinCachedEventsPerAttribute = 1;

        /// <summary>
        /// By default it is 5 minutes.
        /// </summary>
        private static readonly int DefaultCacheTimeSpanInMinutes = 5;

        [DataMember(Name = "CacheTimeSpanInMinutes")]
        private int _cacheTimeSpanInMinutes = 0;

        [DataMember(Name = "MaxCacheEventsPerAttribute")]
        private int _maxEventsPerAttribute = 0;
        
        [DataMember(Name = "MinCacheEventsPerAttribute")]
        private int _minEventsPerAttribute = 0;

        [DataMember(Name = "NumberParallelDataPipes")]
        private int _numberParallelDataPipes = 0;

        public ANDataCacheConfiguration()
        {
            _maxEventsPerAttribute = DefaultMaxCachedEventsPerAttribute;
            _minEventsPerAttribute = DefaultMinCachedEventsPerAttribute;
            _cacheTimeSpanInMinutes = DefaultCacheTimeSpanInMinutes;
            // All fields start at their defaults, which makes the minimum 1 and the maximum 1024
            // before any setter runs.
            _numberParallelDataPipes = DefaultNumberParallelDataPipes;
        }

        /// <summary>
        /// Gets the Default configuration 
        /// </summary>
        public static ANDataCacheConfiguration Default
        {
            get
            {
                // A fresh instance is returned on each access, so callers may change it without
                // affecting other callers.
                return new ANDataCacheConfiguration();
            }
        }


        /// <summary>
        /// Gets the MaxCacheEventsPerAttribute
        /// </summary>
        public int MaxCacheEventsPerAttribute
        {
            get
            {
                // A zero or negative stored value, such as one from a sparse payload, reads back
                // as 1024.
                if (_maxEventsPerAttribute <= 0)
                {
                    return ANDataCacheConfiguration.DefaultMaxCachedEventsPerAttribute;
                }
                else
                {
                    return _maxEventsPerAttribute;
                }
            }
            set
            {
                // A value is accepted only if it exceeds the current minimum. Any other value is
                // ignored silently with no exception.
                if (value > _minEventsPerAttribute)
                {
                    _maxEventsPerAttribute = value;
                }
            }
        }

        /// <summary>
        /// Gets the MinCacheEventsPerAttribute
        /// </summary>
        public int MinCacheEventsPerAttribute
        {
            get
            {
                if (_minEventsPerAttribute <= 0)
                {
                    return ANDataCacheConfiguration.DefaultMinCachedEventsPerAttribute;
                }
                else
                {
                    return _minEventsPerAttribute;
                }
            }
            set
            {
                // The new value must be positive and no greater than the stored maximum. With the
                // default maximum of 1024, setting 2000 is ignored, so raise the maximum first.
                if (value > 0 && value <= _maxEventsPerAttribute)
                {
                    _minEventsPerAttribute = value;
                }
            }
        }

        /// <summary>
        /// Gets the CacheTimeSpanInMinutes
        /// </summary>
        public int CacheTimeSpanInMinutes
        {
            get
            {
                // Unlike the other settings, 0 is kept here as a valid time span; only negative
                // values fall back to 5.
                if (_cacheTimeSpanInMinutes < 0)
                {
                    return ANDataCacheConfiguration.DefaultCacheTimeSpanInMinutes;
                }
                else
                {
                    return _cacheTimeSpanInMinutes;
                }
            }
            set
            {
                // Negative values are ignored and the previous value stays.
                if (value >= 0)
                {
                    _cacheTimeSpanInMinutes = value;
                }
            }
        }

        /// <summary>
        /// Gets the NumberParallelDataPipes
        /// </summary>
        public int NumberParallelDataPipes
        {
            get
            {
                if (_numberParallelDataPipes <= 0)
                {
                    return ANDataCacheConfiguration.DefaultNumberParallelDataPipes;
                }
                else
                {
                    return _numberParallelDataPipes;
                }
            }
            set
            {
                if (value > 0)
                {
                    _numberParallelDataPipes = value;
                }
            }
        }

        #region "Overrides and Operators"

        /// <summary>
        /// Implementation of IExtensibleDataObject interface.
        /// </summary>
        public ExtensionDataObject ExtensionData
        {
            get;
            set;
        }

        /// <summary>
        /// Returns whether this object has the same values as the other object passed in.
        /// </summary>
        /// <param name="obj">the object to check against</param>
        /// <returns>bool indicating whether the other object is equal to this object.</returns>
        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }
            // This is reference equality, because the class does not overload the == operator.
            if (this == obj)
            {
                return true;
            }

            var second = obj as ANDataCacheConfiguration;
            if (second == null)
            {
                return false;
            }

            return this.Equals(second);
        }

        /// <summary>
        /// Gets the hashcode based on the maximum cached events per attribute.
        /// </summary>
        /// <returns>hash code of the object</returns>
        public override int GetHashCode()
        {
            // Only the maximum feeds the hash. It is also compared in Equals, so equal objects
            // always hash alike.
            return this.MaxCacheEventsPerAttribute.GetHashCode();
        }

        /// <summary>
        /// Converts the ANDataCacheConfiguration into a string.
        /// </summary>
        /// <returns>string conversion of ANDataCacheConfiguration object</returns>
        public override string ToString()
        {
            return string.Format("MaxCachedEventPerAttribute:{0} MinCachedEventsPerAttribute:{1} CacheTimeSpanInMinutes:{2}min NumberParallelDataPipes:{3}", this.MaxCacheEventsPerAttribute, this.MinCacheEventsPerAttribute, this.CacheTimeSpanInMinutes, this.NumberParallelDataPipes);
        }

        /// <summary>
        /// Returns whether this object is equal to the other object passed in.
        /// </summary>
        /// <param name="other">the other object to check against.</param>
        /// <returns>bool indicating whether the other object is equal to this object.</returns>
        public bool Equals(ANDataCacheConfiguration other)
        {
            // The comparison uses the getters rather than the fields, so a stored 0 and an
            // explicit default compare as equal.
            if (other == null ||
                this.NumberParallelDataPipes != other.NumberParallelDataPipes ||
                this.MaxCacheEventsPerAttribute != other.MaxCacheEventsPerAttribute ||
                this.MinCacheEventsPerAttribute != other.MinCacheEventsPerAttribute ||
                this.CacheTimeSpanInMinutes != other.CacheTimeSpanInMinutes)
            {
                return false;
            }

            return true;
        }

        #endregion
    }
}
