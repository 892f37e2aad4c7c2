namespace OSIsoft.AN.WCF
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Runtime.Serialization;
    using OSIsoft.AF.Data;
    using OSIsoft.AN.Library;

    /// <summary>
    /// Structure to contain AFDataPipeStatistics for a single analytic
    /// </summary>
    [DataContract]
    internal class ANDataPipeStatistics : IEquatable<ANDataPipeStatistics>, IExtensibleDataObject
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ANDataPipeStatistics"/> class.
        /// </summary>
        /// <param name="statistics">Data pipe statistics</param>
        /// <param name="identifier">Unique identifier</param>
        public ANDataPipeStatistics(AFDataPipeStatistics statistics, string identifier)
            : this(statistics, identifier, true)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ANDataPipeStatistics"/> class.
        /// </summary>
        /// <param name="description">Description of the pipe</param>
        /// <param name="duration">Amount of time in pipe</param>
        /// <param name="eventCount">Number of events flowed from/to pipe</param>
        /// <param name="subSections">Any subsections for this pipe</param>
        /// <param name="identifier">Unique identifier</param>
        internal ANDataPipeStatistics(string description, TimeSpan duration, int eventCount, IEnumerable<ANDataPipeStatistics> subSections, string identifier)
        {
            this.Duration = duration;
            // The identifier is always prefixed, even when it is null or empty. A null identifier
            // with description "Read" gives ":Read". The AF-based constructor omits the prefix in
            // that case.
            this.Description = $"{identifier}:{description}";
            this.EventCount = eventCount;
            // Subsections are copied and sorted longest first. The sort is stable for ties, and a
            // null subSections throws ArgumentNullException.
            this.SubSections = new List<ANDataPipeStatistics>(subSections.OrderByDescending(sub => sub.Duration));
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ANDataPipeStatistics"/> class.
        /// </summary>
        /// <param name="statistics">Data pipe statistics</param>
        /// <param name="identifier">Unique identifier</param>
        /// <param name="sortByDuration">Should the report sorted by duration</param>
        private ANDataPipeStatistics(AFDataPipeStatistics statistics, string identifier, bool sortByDuration)
        {
            Validate.NotNull(statistics, nameof(statistics));

            this.Duration = statistics.Duration;
            // Nested subsections are built with a null identifier, so only the top-level
            // description carries the prefix.
            this.Description = string.IsNullOrEmpty(identifier) ? statistics.Description : $"{identifier}:{statistics.Description}";
            this.EventCount = statistics.EventCount;
            // With sortByDuration false every key is TimeSpan.Zero, and the stable sort keeps the
            // AF order. The public constructor passes true, so only the first level of subsections
            // is sorted by duration. Deeper levels stay in the order AF supplied.
            this.SubSections = new List<ANDataPipeStatistics>(statistics.Subsections
                .OrderByDescending(sub => sortByDuration ? sub.Duration : TimeSpan.Zero)
                .Select(sub => new ANDataPipeStatistics(sub, null, false))); // never sort subsections
        }

        /// <summary>
        /// Gets or sets extra data externally added to the class.
        /// </summary>
        public ExtensionDataObject ExtensionData { get; set; }

        /// <summary>
        /// Gets the text to use a display name in the UI
        /// </summary>
        public string DisplayName
        {
            get => Description;
        }

        /// <summary>
        /// Gets the total duration in this pipe
        /// </summary>
        [DataMember]
        public TimeSpan Duration { get; private set; }

        /// <summary>
        /// Gets the description
        /// </summary>
        [DataMember]
        public string Description { get; private set; }

        /// <summary>
        /// Gets the number of events that flowed from/to pipe
        /// </summary>
        [DataMember]
        public int EventCount { get; private set; }

        /// <summary>
        /// Gets the subsections of this pipe
        /// </summary>
        [DataMember]
        public List<ANDataPipeStatistics> SubSections { get; private set; }

        /// <summary>
        /// Equality operator
        /// </summary>
        /// <param name="other">Another ANDataPipeStatistics for equality comparison</param>
        /// <returns>defines equality</returns>
        public bool Equals(ANDataPipeStatistics other)
        {
            if (other == null)
            {
                return false;
            }

            if (object.ReferenceEquals(other, this))
            {
                return true;
            }

            // Equality is recursive and order-sensitive over subsections, and descriptions are
            // compared ordinally. Enumerable.All over an empty range is true, so pipes without
            // subsections compare on their own fields only.
            return this.Duration == other.Duration &&
                   this.Description == other.Description &&
                   this.EventCount == other.EventCount &&
                   this.SubSections.Count == other.SubSections.Count &&
                   Enumerable.Range(0, this.SubSections.Count).All((i) => this.SubSections[i].Equals(other.SubSections[i]));
        }

        /// <summary>
        /// Equality operator for base class
        /// </summary>
        /// <param name="obj">Another ANDataPipeStatistics for equality comparison</param>
        /// <returns>defines equality</returns>
        public override bool Equals(object obj)
        {
            return Equals(obj as ANDataPipeStatistics);
        }

        /// <summary>
        /// Returns the hash code for this object
        /// </summary>
        /// <returns>Hash code</returns>
        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
    }
}
