/*
 * Carries recalculation search settings (mode, boundary type, time-search mode, proposed start and
 * end times) as a WCF data contract, with ExtensionData keeping unknown members for round trips.
 */
using System;
using System.Runtime.Serialization;
using OSIsoft.AN.Analysis.Calculation;

namespace OSIsoft.AN.WCF
{
    [DataContract]
    internal class ANRecalculationSearchCriteria : IExtensibleDataObject
    {
        /// <summary>
        /// The private fields are serialized, not the converting properties, so times travel as
        /// they were set.
        /// </summary>
        [DataMember]
        private DateTime _proposedStartTime;

        [DataMember]
        private DateTime _proposedEndTime;

        [DataMember]
        public ANRecalculationMode Mode { get; set; }

        [DataMember]
        public ANRecalculationBoundaryType BoundaryType { get; set; }

        [DataMember]
        public ANRecalculationTimeSearchMode TimeSearchMode { get; set; }

        public DateTime ProposedStartTime
        {
            // Converts on every read: Local and Unspecified values are shifted to UTC, and Utc
            // values come back unchanged.
            get { return _proposedStartTime.ToUniversalTime(); }

            set { _proposedStartTime = value; }
        }

        public DateTime ProposedEndTime
        {
            get { return _proposedEndTime.ToUniversalTime(); }

            set { _proposedEndTime = value; }
        }

        public ExtensionDataObject ExtensionData
        {
            get;
            set;
        }
    }
}
