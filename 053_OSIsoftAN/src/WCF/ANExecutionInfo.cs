namespace OSIsoft.AN.WCF
{
    using System;
    using System.Linq;
    using System.Runtime.Serialization;

    /// <summary>
    ///   Represents certain execution data during a deployment or evaluation. The idea is to mutate across process
    ///   boundaries to ensure consistent execution data (mostly the ID and rank). It exists particularly to route
    ///   the execution element through insecure Deploy methods to secure deployment export methods.
    /// </summary>
    [DataContract]
    internal class ANExecutionInfo : IExtensibleDataObject
    {
        [DataMember]
        public Guid Id { get; set; }

        [DataMember]
        public int Rank { get; set; }

        [DataMember]
        public string TemplatePath { get; set; }

        [DataMember]
        public bool CanSkip { get; set; }

        [DataMember]
        public string Schedule { get; set; }

        [DataMember]
        public bool IsIndependent { get; set; }

        [DataMember]
        private int _extraFeatures;

        /// <summary>
        ///   Layers on additional execution features post deployment (must be deployed rather than
        ///   layered using calculaton overrides - such as schedule SOMs and enabling calculation queue).
        /// </summary>
        public ExecutionFeatures ExtraFeatures
        {
            get
            {
                // Combines every defined flag of ExecutionFeatures into one mask so that bits not
                // defined in the enum are dropped when read.
                int all = (int)Enum.GetValues(typeof(ExecutionFeatures))
                             .Cast<ExecutionFeatures>()
                             .Aggregate((e1, e2) => e1 | e2);

                // The raw serialized value is kept intact and only filtered on read, so unknown
                // bits received from another process survive a round trip.
                return (ExecutionFeatures)(all & _extraFeatures);
            }

            set
            {
                _extraFeatures = (int)value;
            }
        }

        /// <summary>
        ///   Supports <see cref="IExtensibleDataObject"/> functionality so that we can roundtrip unknown
        ///   serialized data.
        /// </summary>
        public ExtensionDataObject ExtensionData { get; set; }

        public override int GetHashCode()
        {
            // Uses the same four members as Equals; TemplatePath, Schedule and IsIndependent do
            // not take part in equality or hashing.
            return this.Id.GetHashCode() ^ this.Rank.GetHashCode() ^ this.CanSkip.GetHashCode() ^ this.ExtraFeatures.GetHashCode();
        }

        public override bool Equals(object obj)
        {
            return obj is ANExecutionInfo that
                   && this.Id == that.Id
                   && this.Rank == that.Rank
                   && this.CanSkip == that.CanSkip
                   && this.ExtraFeatures == that.ExtraFeatures;
        }

        public override string ToString()
        {
            // The feature list is left out of the text when it is None or includes FromTemplate.
            if (this.ExtraFeatures == ExecutionFeatures.None
                || this.ExtraFeatures.HasFlag(ExecutionFeatures.FromTemplate))
            {
                return $"Template={this.TemplatePath} [Schedule:{this.Schedule} Rank:{this.Rank}]";
            }
            else
            {
                return $"Template={this.TemplatePath} [Schedule:{this.Schedule} ExtraFeatures:{this.ExtraFeatures} Rank:{this.Rank}]";
            }
        }

        internal static ANExecutionInfo NewKey()
        {
            // A fresh key always gets a new ID, rank zero, and may be skipped.
            return new ANExecutionInfo()
            {
                Id = Guid.NewGuid(),
                CanSkip = true,
                IsIndependent = true,
                ExtraFeatures = ExecutionFeatures.None
            };
        }
    }

}
