/*
 * Holds the recalculation states of one analysis as a read-only data contract keyed by the
 * analysis ID. It also compares two such holders item by item. The single-argument constructor
 * starts with an empty state list.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.Serialization;

namespace OSIsoft.AN.WCF
{
    [DataContract]
    internal class ANRecalculationStateForAnalysis : IExtensibleDataObject, IEquatable<ANRecalculationStateForAnalysis>
    {
        [DataMember]
        private ReadOnlyCollection<ANRecalculationState> _readOnlyStateList;

        public ANRecalculationStateForAnalysis(Guid analysisID)
            : this(analysisID, Array.Empty<ANRecalculationState>())
        {
        }

        public ANRecalculationStateForAnalysis(Guid analysisID, IList<ANRecalculationState> states)
        {
            if (states == null)
            {
                throw new ArgumentNullException("states");
            }

            ID = analysisID;
            // ReadOnlyCollection wraps the caller's list without copying it, so later changes to
            // that list show through Items.
            this._readOnlyStateList = new ReadOnlyCollection<ANRecalculationState>(states);
        }

        [DataMember]
        public Guid ID { get; private set; }

        public IList<ANRecalculationState> Items
        {
            get
            {
                return this._readOnlyStateList;
            }
        }

        public bool IsEmpty
        {
            get
            {
                // The null check covers deserialization, which skips constructors and leaves the
                // field null when the member is absent.
                return this.Items == null || this.Items.Count == 0;
            }
        }

        public ExtensionDataObject ExtensionData { get; set; }

        public bool Equals(ANRecalculationStateForAnalysis other)
        {
            // ID is not compared, so holders for different analyses with matching states count as
            // equal. Order matters: states [a, b] differ from [b, a].
            if (other == null || Items.Count != other.Items.Count)
            {
                return false;
            }
            else
            {
                for (int i = 0; i < Items.Count; i++)
                {
                    if (!Items[i].Equals(other.Items[i]))
                    {
                        return false;
                    }
                }
                return true;
            }
        }
    }
}
