/*
 * Describes which objects to recalculate and how. The constructors fix the target IDs and
 * identity; mode, search mode, boundary type and time range are set afterwards through their
 * setters.
 */
using OSIsoft.AF;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace OSIsoft.AN.WCF
{
    [DataContract]
    internal class ANRecalculationTriggerDataContract
    {
        public ANRecalculationTriggerDataContract(AFObject recalculationTarget)
        {
            if (recalculationTarget == null)
            {
                throw new ArgumentNullException("recalculationTarget");
            }

            // A single AFObject becomes a one-element ID list plus that object's Identity.
            this.IDs = new List<Guid>() { recalculationTarget.ID };
            this.Identity = recalculationTarget.Identity;
        }

        public ANRecalculationTriggerDataContract(Guid id, AFIdentity identity)
        {
            this.IDs = new List<Guid>() { id };
            this.Identity = identity;
        }

        /// <summary>
        /// The sequence is stored as given, without a copy or null check, so a lazy sequence is
        /// enumerated again on each read of IDs.
        /// </summary>
        public ANRecalculationTriggerDataContract(IEnumerable<Guid> ids, AFIdentity identity)
        {
            this.IDs = ids;
            this.Identity = identity;
        }

        [DataMember]
        public IEnumerable<Guid> IDs { get; private set; }
        [DataMember]
        public AFIdentity Identity { get; private set; }
        [DataMember]
        public ANRecalculationMode Mode { get; set; }
        [DataMember]
        public ANRecalculationTimeSearchMode TimeSearchMode { get; set; }
        [DataMember]
        public ANRecalculationBoundaryType BoundaryType { get; set; }
        [DataMember]
        public DateTime StartTime { get; set; }
        [DataMember]
        public DateTime EndTime { get; set; }
    }
}
