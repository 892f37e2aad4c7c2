/*
 * Wraps validated recalculation sets in a read-only list with a requesting user, an optional error
 * flag with reason, and a flag asking for a job tracker. Constructors take no sets, one set, or a
 * list.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Runtime.Serialization;

namespace OSIsoft.AN.WCF
{
    [DataContract]
    internal class ANValidatedRecalculationSetList : IExtensibleDataObject
    {
        [DataMember]
        ReadOnlyCollection<ANValidatedRecalculationSet> _readOnlyItems;
        public ANValidatedRecalculationSetList()
            : this(new List<ANValidatedRecalculationSet>())
        {
        }

        /// <summary>
        /// A null argument produces a list holding one null item rather than an empty list.
        /// </summary>
        public ANValidatedRecalculationSetList(ANValidatedRecalculationSet recalculationSet)
            : this(new List<ANValidatedRecalculationSet>() { recalculationSet })
        {
        }

        public ANValidatedRecalculationSetList(IList<ANValidatedRecalculationSet> recalculationSets)
        {
            // The list is wrapped, not copied; a null list makes ReadOnlyCollection throw
            // ArgumentNullException.
            this._readOnlyItems = new ReadOnlyCollection<ANValidatedRecalculationSet>(recalculationSets);
            // Job tracker creation stays off unless a caller sets it after construction.
            this.CreateJobTracker = false;
        }

        [DataMember]
        public Tuple<bool, string> ErrorWithReason { get; set; }

        [DataMember]
        public bool CreateJobTracker { get; set; }

        [DataMember]
        public string RequestingUser { get; set; }

        public IList<ANValidatedRecalculationSet> Items
        {
            get
            {
                return this._readOnlyItems;
            }
        }
        public int Count
        {
            get
            {
                return this._readOnlyItems.Count;
            }
        }

        public ExtensionDataObject ExtensionData { get; set; }

    }
}
