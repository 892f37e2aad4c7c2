namespace OSIsoft.AN.WCF
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using OSIsoft.AF;
    using OSIsoft.AN;

    /// <summary>
    /// Recalculation cancel request list
    /// </summary>
    [Serializable]
    [System.Runtime.Serialization.DataContract]
    internal class ANRecalculationCancelRequestList : System.Runtime.Serialization.IExtensibleDataObject
    {
        /// <summary>
        /// Default constructor to create an empty recalculation cancel request list
        /// </summary>
        public ANRecalculationCancelRequestList()
            : this(new List<ANRecalculationCancelRequest>())
        {
        }

        /// <summary>
        /// Constructor to create recalculation cancel request list with a given list of analyses
        /// </summary>
        /// <param name="recalculationCancelRequestList">The cancel request list to be wrapped in the this data contract</param>
        public ANRecalculationCancelRequestList(IList<ANRecalculationCancelRequest> recalculationCancelRequestList)
        {
            // Wraps the given list without copying it. Later changes to that list show through
            // Items, and a null list throws ArgumentNullException.
            _readOnlyItems = new ReadOnlyCollection<ANRecalculationCancelRequest>(recalculationCancelRequestList);
        }

        /// <summary>
        /// Gets the recalculation id's
        /// </summary>
        public IList<ANRecalculationCancelRequest> Items
        {
            get
            {
                // The wrapper is read-only, so Add or Remove through Items throws
                // NotSupportedException.
                return _readOnlyItems;
            }
        }

        /// <summary>
        /// Gets the count of the recalculation id's
        /// </summary>
        public int Count
        {
            get
            {
                return _readOnlyItems.Count;
            }
        }

        /// <summary>
        /// Gets or sets the extension data which has been serialized
        /// </summary>
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData { get; set; }

        #region Serialized fields

        [System.Runtime.Serialization.DataMember]
        private ReadOnlyCollection<ANRecalculationCancelRequest> _readOnlyItems;

        #endregion Serialized fields
    }
}
