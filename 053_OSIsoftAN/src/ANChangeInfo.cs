using System;
using OSIsoft.AF;

namespace OSIsoft.AN
{
    /// <summary>
    /// A collection of properties representing the change that occurrant in the AFChangeInfo.
    /// </summary>
    internal struct ANChangeInfo
    {
        /// <summary>
        /// Constructor for ANChangeInfo. Parameters correspond to the key properties in the ANChangeInfo data structure.
        /// </summary>
        /// <param name="database"></param>
        /// <param name="identity"></param>
        /// <param name="id"></param>
        /// <param name="action"></param>
        public ANChangeInfo(AFDatabase database, AFIdentity identity, Guid id, AFChangeInfoAction action) : this(database, identity, id, Guid.Empty, action, false) { }

        /// <summary>
        /// Constructor for ANChangeInfo. Parameters correspond to the key properties in the ANChangeInfo data structure.
        /// </summary>
        /// <param name="database"></param>
        /// <param name="identity"></param>
        /// <param name="id"></param>
        /// <param name="parentID"></param>
        /// <param name="action"></param>
        /// <param name="isValueUpdate"></param>
        public ANChangeInfo(AFDatabase database, AFIdentity identity, Guid id, Guid parentID, AFChangeInfoAction action, bool isValueUpdate)
            : this()
        {
            // ParentID defaults to Guid.Empty and IsValueUpdate to false when the four-argument
            // constructor is used.
            Database = database;
            Identity = identity;
            ID = id;
            ParentID = parentID;
            Action = action;
            IsValueUpdate = isValueUpdate;
        }

        /// <summary>
        /// Gets the AF database.
        /// </summary>
        public AFDatabase Database { 
            get; 
            private set; 
        }

        /// <summary>
        /// Gets the AFIdentity of the changed object.
        /// </summary>
        public AFIdentity Identity { 
            get; 
            private set; 
        }

        /// <summary>
        /// Gets the change action.
        /// </summary>
        public AFChangeInfoAction Action { 
            get; 
            private set; 
        }
         
        /// <summary>
        /// Gets whether the change is a value update on a data reference.
        /// </summary>
        public bool IsValueUpdate { 
            get;
            private set; 
        }

        /// <summary>
        /// Gets the ID of the object that has changed.
        /// </summary>
        public Guid ID { get; private set; }

        /// <summary>
        /// Gets the ID of the parent of the object that has changed.
        /// </summary>
        public Guid ParentID { get; private set; }

        /// <summary>
        /// Gets the AFChangeInfo object that caused the construction of this ANChangeInfo.
        /// </summary>
        public AFChangeInfo? RawInfo { 
            get; 
            private set; 
        }

        /// <summary>
        /// Builds an ANChangeInfo from an AFChangeInfo.
        /// </summary>
        /// <param name="database">The database in which the change occurred.</param>
        /// <param name="changeInfo">The AFChangeInfo that was fired.</param>
        /// <returns>The change information in ANChangeInfo format.</returns>
        public static ANChangeInfo FromChangeInfo(AFDatabase database, AFChangeInfo changeInfo)
        {
            // Unlike the constructors, this path keeps the source AFChangeInfo in RawInfo; values
            // built by the constructors leave RawInfo null.
            return new ANChangeInfo()
            {
                RawInfo = changeInfo,
                Database = database,
                Identity = changeInfo.Identity,
                IsValueUpdate = changeInfo.IsValueUpdate,
                Action = changeInfo.Action,
                ID = changeInfo.ID,
                ParentID = changeInfo.ParentID
            };
        }

        /// <summary>
        /// Calculates the hash code based on the key properties.
        /// </summary>
        /// <returns></returns>
        public override int GetHashCode()
        {
            // Only ID and Action feed the hash, so values that differ in Database, Identity or
            // IsValueUpdate still share a bucket; Equals then tells them apart. Equal values
            // always agree on ID and Action, which keeps the hash consistent.
            return ID.GetHashCode() ^ (Action.GetHashCode() << 5);
        }

        /// <summary>
        /// See whether two objects are equal.
        /// </summary>
        /// <param name="obj">The object to compare the current object to.</param>
        /// <returns>True if the two objects are equal, false otherwise.</returns>
        public override bool Equals(object obj)
        {
            // Boxed values of any other type, and null, compare as not equal.
            return (obj is ANChangeInfo) && ANChangeInfo.Equals(this, (ANChangeInfo)obj);
        }

        private static bool Equals(ANChangeInfo lhs, ANChangeInfo rhs)
        {
            // Databases are compared by reference, so two objects loaded separately for the same
            // database are not equal. ParentID and RawInfo take no part in equality.
            return object.ReferenceEquals(lhs.Database, rhs.Database) && (lhs.Identity == rhs.Identity) && (lhs.ID == rhs.ID) && (lhs.IsValueUpdate == rhs.IsValueUpdate) && (lhs.Action == rhs.Action);
        }
    }
}
