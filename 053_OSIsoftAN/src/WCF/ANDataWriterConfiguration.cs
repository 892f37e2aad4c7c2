using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Runtime.Serialization;

namespace OSIsoft.AN.WCF
{
    /// <summary>
    /// Writer settings exchanged in serialized form. The field keeps the wire name
    /// NumberDataWriterThreads.
    /// </summary>
    [DataContract]
    internal class ANDataWriterConfiguration : IExtensibleDataObject, IEquatable<ANDataWriterConfiguration>
    {
        /// <summary>
        /// By default it is number of detailed logical processors divided by two, but a maximum of 4 clients
        /// and a minimum of 1
        /// </summary>
        private static readonly int DefaultNumberDataWriterThreads = Math.Min(4, Math.Max(1, Environment.ProcessorCount / 2));

        [DataMember(Name = "NumberDataWriterThreads")]
        private int _numberDataWriterThreads = 0;

        public ANDataWriterConfiguration()
        {
            _numberDataWriterThreads = DefaultNumberDataWriterThreads;
        }

        /// <summary>
        /// Gets the Default configuration 
        /// </summary>
        public static ANDataWriterConfiguration Default
        {
            get
            {
                return new ANDataWriterConfiguration();
            }
        }

         /// <summary>
        /// Gets the NumberDataWriterThreads
        /// </summary>
        public int NumberDataWriterThreads
        {
            get
            {
                // A stored value of zero or less reads back as the processor-based default.
                if (_numberDataWriterThreads <= 0)
                {
                    return ANDataWriterConfiguration.DefaultNumberDataWriterThreads;
                }
                else
                {
                    return _numberDataWriterThreads;
                }
            }
            set
            {
                // Zero and negative values are ignored silently, and the previous count stays.
                if (value > 0)
                {
                    _numberDataWriterThreads = value;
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

            var second = obj as ANDataWriterConfiguration;
            if (second == null)
            {
                return false;
            }

            return this.Equals(second);
        }

        /// <summary>
        /// Gets the hashcode based on the number of data writer threads.
        /// </summary>
        /// <returns>hash code of the object</returns>
        public override int GetHashCode()
        {
            // The hash uses the only compared value, so it stays consistent with Equals.
            return this.NumberDataWriterThreads.GetHashCode();
        }

        /// <summary>
        /// Converts the ANDataWriterConfiguration into a string.
        /// </summary>
        /// <returns>string conversion of ANDataWriterConfiguration object</returns>
        public override string ToString()
        {
            return string.Format("NumberDataWriterThreads:{0}", this.NumberDataWriterThreads);
        }

        /// <summary>
        /// Returns whether this object is equal to the other object passed in.
        /// </summary>
        /// <param name="other">the other object to check against.</param>
        /// <returns>bool indicating whether the other object is equal to this object.</returns>
        public bool Equals(ANDataWriterConfiguration other)
        {
            if (other == null ||
                this.NumberDataWriterThreads != other.NumberDataWriterThreads)
            {
                return false;
            }

            return true;
        }
        #endregion
    }
}
