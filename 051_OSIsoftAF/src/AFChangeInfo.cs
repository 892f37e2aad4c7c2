namespace OSIsoft.AF
{
    /// <summary>
    /// Represents an AF change with minimal information.
    /// </summary>
    public struct AFChangeInfo: System.IEquatable<AFChangeInfo>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="AFChangeInfo"/> class.
        /// </summary>
        /// <param name="database"></param>
        /// <param name="dcChange"></param>
        internal AFChangeInfo(AF.AFDatabase database, Service.dcObjectChange dcChange)
        {
            // Copies one service change record. The numeric Type is mapped to an AFIdentity, and
            // ChangeDate is converted to AFTime.
            this.Database = database;
            this.Identity = AFSerialize.DCTopObjectToAFIdentity((int)dcChange.Type);
            this.ID = dcChange.ID;
            this.ParentID = dcChange.ParentID;
            this.VersionID = dcChange.VersionID;
            this.Action = dcChange.ChangeAction;
            this.IsValueUpdate = dcChange.IsValueUpdate;
            this.IsVersionAdded = dcChange.IsVersionAdded;
            this.ChangeTime = (AF.Time.AFTime)dcChange.ChangeDate;
        }

        /// <summary>
        /// A null system gives a null Database, not an exception.
        /// </summary>
        internal AFChangeInfo(PISystem system, Service.dcObjectChange dcChange)
            : this(system?.Databases[dcChange.DatabaseID], dcChange)
        {
        }

        /// <summary>
        /// Null when the change was built without a system.
        /// </summary>
        public AFDatabase Database { get; private set; }

        /// <summary>
        /// 标识符
        /// </summary>
        public AFIdentity Identity { get; private set; }

        /// <summary>
        /// 唯一ID
        /// </summary>
        public System.Guid ID { get; private set; }

        /// <summary>
        /// 父对象唯一ID
        /// </summary>
        public System.Guid ParentID { get; private set; }

        /// <summary>
        /// 版本唯一ID
        /// </summary>
        public System.Guid VersionID { get; private set; }

        /// <summary>
        /// 变化动作
        /// </summary>
        public AF.AFChangeInfoAction Action { get; private set; }

        /// <summary>
        /// 是否为值更新
        /// </summary>
        public bool IsValueUpdate { get; private set; }

        /// <summary>
        /// 是否已添加到版本
        /// </summary>
        public bool IsVersionAdded { get; private set; }

        public AF.Time.AFTime ChangeTime { get; private set; }

        /// <summary>
        /// Finds the object referenced by this structure, loading it from the server if it is not cached.
        /// </summary>
        /// <param name="system">The PI system.</param>
        /// <returns>The object specified by this change object.</returns>
        public AF.AFObject FindObject(AF.PISystem system)
        {
            return this.FindObject(system, true);
        }

        /// <summary>
        /// Finds the object referenced by this structure.  If the cached object is older than this change, it is refreshed first.
        /// </summary>
        /// <param name="system">The PI system.</param>
        /// <param name="autoLoad">If the object is not cached locally, load the object from the server if this parameter is true.</param>
        /// <returns>The object referenced by this change object, or <see langword="null"/> if it is deleted or not found.</returns>
        public AF.AFObject FindObject(AF.PISystem system, bool autoLoad)
        {
            AFObject.CheckNullOrDeleted("system", system);

            // Searches only the local cache, keyed by identity, ID and version.
            AFObject obj = system.Manager.FindObject(this.Identity, this.ID, this.VersionID);
            if (obj != null)
            {
                // Refreshes only when the cached copy was last modified before this change.
                // Deleted objects and objects without transactable data are never refreshed.
                if (!obj.IsDeleted && obj.AFTransactable != null && obj.AFTransactable.ModifyDate < this.ChangeTime)
                {
                    // Wraps this single change in the array form that RefreshObjects takes.
                    Service.dcObjectChange[] changeToApply = new Service.dcObjectChange[] {
                    new Service.dcObjectChange(this)
                };
                    system.Manager.RefreshObjects(obj.MyDatabase, changeToApply, true, null);
                }
                // Checked again because the refresh above can mark the object deleted.
                if (obj.IsDeleted)
                {
                    return null;
                }

                return obj;
            }
            // When the object is not cached and autoLoad is false, returns null without contacting
            // the server.
            if (!autoLoad)
            {
                return null;
            }
            // Loads from the server only after the cache lookup found nothing.
            return AFObject.FindObjectByID(system, this.Identity, this.ID, this.VersionID, AF.Time.AFTime.MaxValue, true);
        }

        /// <summary>
        /// Apply the specified list of changes to cached objects.
        /// </summary>
        /// <param name="system">The PI system.</param>
        /// <param name="changeInfo">The list of changes to refresh in the <c>system</c>'s cache.</param>
        public static void Refresh(AF.PISystem system, System.Collections.Generic.IEnumerable<AFChangeInfo> changeInfo)
        {
            AFObject.CheckNullOrDeleted("system", system);

            // Applies every change in changeInfo against this system's cache in one call.
            system.Manager.RefreshObjects(changeInfo);
        }

        /// <summary>
        /// Returns a Unicode string describing the change event.
        /// </summary>
        [System.Diagnostics.DebuggerStepThrough()]
        public override string ToString()
        {
            // The value-update and version-added labels replace Action. Value update is checked
            // first, so it wins when both flags are set.
            if (this.IsValueUpdate)
            {
                return AFSupport.FormatString("{0} {1} {2} {3} {4} {5}", Properties.NonTranslatable.FMT_CHANGEINFOACTION_VALUEUPDATE, this.Identity, AF.Diagnostics.AFETWTrace.Format(this.ID), AF.Diagnostics.AFETWTrace.Format(this.ParentID), AF.Diagnostics.AFETWTrace.Format(this.VersionID), this.ChangeTime);
            }
            if (this.IsVersionAdded)
            {
                return AFSupport.FormatString("{0} {1} {2} {3} {4} {5}", Properties.NonTranslatable.FMT_CHANGEINFOACTION_VERSIONADDEDUPDATE, this.Identity, AF.Diagnostics.AFETWTrace.Format(this.ID), AF.Diagnostics.AFETWTrace.Format(this.ParentID), AF.Diagnostics.AFETWTrace.Format(this.VersionID), this.ChangeTime);
            }
            return AFSupport.FormatString("{0} {1} {2} {3} {4} {5}", this.Action, this.Identity, AF.Diagnostics.AFETWTrace.Format(this.ID), AF.Diagnostics.AFETWTrace.Format(this.ParentID), AF.Diagnostics.AFETWTrace.Format(this.VersionID), this.ChangeTime);
        }

        /// <summary>
        /// Determines whether the specified object is equal to the current object.
        /// </summary>
        /// <param name="obj">The object to compare with the current object.</param>
        [System.Diagnostics.DebuggerStepThrough()]
        public override bool Equals(object obj)
        {
            return (obj is AFChangeInfo && this.Equals((AFChangeInfo)obj));
        }

        /// <summary>
        /// Determines whether the specified object is equal to the current object.
        /// </summary>
        /// <param name="obj">The object to compare with the current object.</param>
        public bool Equals(AFChangeInfo obj)
        {
            // Database is not compared, so matching changes from different database objects are
            // equal. GetHashCode also ignores Database, which keeps the two consistent.
            return this.Identity.Equals(obj.Identity) && this.ID.Equals(obj.ID) && this.ParentID.Equals(obj.ParentID) && this.VersionID.Equals(obj.VersionID) && this.Action.Equals(obj.Action) && this.IsValueUpdate.Equals(obj.IsValueUpdate) && this.IsVersionAdded.Equals(obj.IsVersionAdded) && this.ChangeTime.Equals(obj.ChangeTime);
        }

        /// <summary>
        /// Returns the hash code of this object.
        /// </summary>
        [System.Diagnostics.DebuggerStepThrough()]
        public override int GetHashCode()
        {
            // Empty ParentID or VersionID values are left out of the hash. Equal changes have the
            // same empty fields, so they take the same branch and hash alike.
            if (!this.ParentID.Equals(System.Guid.Empty))
            {
                if (!this.VersionID.Equals(System.Guid.Empty))
                {
                    return AFSupport.CombineHashCodes(this.Identity, this.ID, this.ParentID, this.VersionID, this.Action, this.IsValueUpdate, this.IsVersionAdded, this.ChangeTime);
                }
                else
                {
                    return AFSupport.CombineHashCodes(this.Identity, this.ID, this.ParentID, this.Action, this.IsValueUpdate, this.IsVersionAdded, this.ChangeTime);
                }
            }
            else if (!this.VersionID.Equals(System.Guid.Empty))
            {
                return AFSupport.CombineHashCodes(this.Identity, this.ID, this.VersionID, this.Action, this.IsValueUpdate, this.IsVersionAdded, this.ChangeTime);
            }
            else
            {
                return AFSupport.CombineHashCodes(this.Identity, this.ID, this.Action, this.IsValueUpdate, this.IsVersionAdded, this.ChangeTime);
            }
        }

        /// <summary>
        /// Returns true if lhs is equal to rhs in value, false otherwise.
        /// </summary>
        [System.Diagnostics.DebuggerStepThrough()]
        public static bool operator ==(AF.AFChangeInfo lhs, AF.AFChangeInfo rhs)
        {
            return lhs.Equals(rhs);
        }

        /// <summary>
        /// Returns true if lhs is not equal to rhs in value, false otherwise.
        /// </summary>
        [System.Diagnostics.DebuggerStepThrough()]
        public static bool operator !=(AF.AFChangeInfo lhs, AF.AFChangeInfo rhs)
        {
            return !lhs.Equals(rhs);
        }
    }
}
