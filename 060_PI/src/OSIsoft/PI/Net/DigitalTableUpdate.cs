using OSIsoft.PI.Net.ServiceOperations;

namespace OSIsoft.PI.Net
{
    /// <summary>
    /// Describes one change to a digital set. OldTableName holds the earlier name, which matters
    /// when the update is a rename.
    /// </summary>
    public class DigitalTableUpdate
    {
        internal DigitalTableUpdate(int id, string name, string oldName, TableUpdateType updateType)
        {
            RecordID = id;
            RecordName = name;
            OldTableName = oldName;
            UpdateType = updateType;
        }

        /// <summary>
        /// Gets the update type of the digital set.
        /// </summary>
        public TableUpdateType UpdateType { get; }

        /// <summary>
        /// Gets the record ID for the digital set.
        /// </summary>
        public int RecordID { get; }

        /// <summary>
        /// Gets the updated name of the digital set. 
        /// </summary>
        public string RecordName { get; }

        /// <summary>
        /// Gets the old name of the digital set.
        /// </summary>
        public string OldTableName { get; }
    }
}
