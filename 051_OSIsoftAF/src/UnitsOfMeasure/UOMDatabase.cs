using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using OSIsoft.AF.Support;
using OSIsoft.AF.Data;
using OSIsoft.AF.Time;
using OSIsoft.AF.Diagnostics;
using System.Collections.Specialized;
using System.Diagnostics;
using PiSys = OSIsoft.AF.Service.dcServerCommon;
using OSIsoft.AF.Asset;
using System.Globalization;
using OSIsoft.AF.Service;
using System.Security.Principal;
using OSIsoft.AF.EventFrame;

namespace OSIsoft.AF.UnitsOfMeasure
{
    /// <summary>
    /// Provides a name space for managing UOMs.
    /// </summary>
    /// <remarks>
    /// The UOM Database has UOM Groups, UOM Classes, and UOMs. UOM Groups associate UOM Classes in groups such as English or
    /// Metric to facilitate converting from one system to another. UOM Classes have a canonical UOM from which other UOMs are converted.
    /// UOMs have names and abbreviations which are used to move a quantity from one UOM Class to another UOM by converting it to the canonical
    /// UOM value for the new UOM Class.
    /// </remarks>
    [Serializable]
    public sealed class UOMDatabase : AFObject, IAFTransactable, IAFChangedEvent, IAFSecurable, IComparable<UOMDatabase>, IPISubSystem
    {
        private const string TimeUOMClassName = "Time";

        private Guid _displayUOMGroupId;
        private UOMGroup _displayUOMGroup;

        private readonly AFTransactable _transactable;

        private UOMGroups _uomGroups;
        private UOMClasses _uomClasses;
        private UOMs _uoms;

        internal override AFIdentity StorageForIdentity
        {
            get { return AFIdentity.UOMDatabase; }
        }

        internal sealed override AFName StorageForName { get; set; }

        internal override bool StorageForIsDeleted { get; set; }

        internal override AFBasicSecurityRights StorageForBasicSecurityRights { get; set; }

        internal UOMDatabase(PISystem system, Guid id, bool fullLoad)
            : base(id)
        {
            PISystem = system;
            _transactable = new AFTransactable(this, true, fullLoad);
            _securable = new AFSecurable(this);
        }

        /// <summary>
        /// Occurs when the data for the UOM database is changed either from this object or externally.
        /// </summary>
        public event EventHandler<AFChangedEventArgs> Changed
        {
            [DebuggerStepThrough]
            add
            {
                _transactable.Changed += value;
                if (AFETWTrace.IsEventsEnabled)
                    _transactable.WriteAddChangedEventHandler(value);
            }
            [DebuggerStepThrough]
            remove
            {
                _transactable.Changed -= value;
                if (AFETWTrace.IsEventsEnabled)
                    _transactable.WriteRemoveChangedEventHandler(value);
            }
        }

        internal override AFTransactable AFTransactable
        {
            get { return _transactable; }
        }

        bool IAFTransactable.IsSystemDefined
        {
            get { return _transactable.IsSystemDefined; }
        }

        /// <summary>
        /// Gets whether or not the object is newly created and never checked in.
        /// </summary>
        public bool IsNew
        {
            get { return _transactable.IsNew; }
        }

        /// <summary>
        /// Gets whether or not the object has different changes that the database no longer 
        /// represent the object accurately.
        /// </summary>
        public bool IsDirty
        {
            get { return _transactable.IsDirty; }
        }

        AFTime IAFTransactable.CreationDate
        {
            get
            {
                Load();
                return _transactable.CreationDate;
            }
        }

        AFTime IAFTransactable.ModifyDate
        {
            get
            {
                Load();
                return _transactable.ModifyDate;
            }
        }

        int IAFTransactable.RevisionNumber
        {
            [DebuggerStepThrough]
            get
            {
                Load();
                return _transactable.RevisionNumber;
            }
        }

        /// <summary>
        /// Gets information on the current checkout state for the UOM database. If not checked out, will return null.
        /// </summary>
        public AFCheckOutInfo CheckOutInfo
        {
            [DebuggerStepThrough]
            get
            {
                Load();
                return _transactable.CheckOutInfo;
            }
        }

        /// <summary>
        /// Check in the UOM database. If not checked out, this will be a no-op.
        /// </summary>
        [DebuggerStepThrough]
        public void CheckIn()
        {
            // CheckIn, CheckOut and UndoCheckOut load the database first when it is not yet
            // loaded. ApplyChanges does nothing when the database is not loaded.
            if (!AFTransactable.IsLoaded)
                Load();
            _transactable.CheckIn();
        }

        /// <summary>
        ///  Check out the UOM database. If checked out already, this will return LastCheckOutFromDB.
        /// </summary>
        /// <returns>True if transaction was required.</returns>
        [DebuggerStepThrough]
        public bool CheckOut()
        {
            if (!AFTransactable.IsLoaded)
                Load();
            return _transactable.CheckOut();
        }

        /// <summary>
        /// Undo the checkout on the UOM database. This will revert all changes.
        /// </summary>
        /// <param name="force">True if you have proper rights to force undo of another's checkout.</param>
        /// <remarks>WARNING: This action cannot be undone.</remarks>
        [DebuggerStepThrough]
        public void UndoCheckOut(bool force)
        {
            if (!AFTransactable.IsLoaded)
                Load();
            _transactable.UndoCheckOut(force, null);
        }

        /// <summary>
        /// Apply any changes being tracked, but stay checked out.
        /// </summary>
        [DebuggerStepThrough]
        public void ApplyChanges()
        {
            if (AFTransactable.IsLoaded)
                _transactable.ApplyChanges();
        }
        /// <summary>
        /// This function was implemented specifically to support remoting.
        /// It forces the UOM database object to reloaded from the PI AF Server.
        /// Changes made locally will be lost.
        /// </summary>
        [DebuggerStepThrough]
        public void Refresh()
        {
            _transactable.Refresh(false, false);
        }

        internal override void AfterUndoCheckOut(bool databaseLevel, bool updateCheckedOutItems, bool force, object context)
        {
            base.AfterUndoCheckOut(databaseLevel, updateCheckedOutItems, force, context);

            // Re-read all the data from the surviving copy
            bool dataChanged;
            // Once the checkout is undone, local edits are discarded by reading the full data
            // again from the server. The server call passes checkOut false and inLoad true.
            this.RemoteUpdateData(false, false, true, out dataChanged);
        }

        #region Private methods

        private void CreateSubCollections()
        {
            if (_uomGroups == null)
                _uomGroups = new UOMGroups(AFCollectionType.SubCollection, this);
            if (_uomClasses == null)
                _uomClasses = new UOMClasses(AFCollectionType.SubCollection, this);
            if (_uoms == null)
                _uoms = new UOMs(AFCollectionType.SubCollection, this);
        }

        [DebuggerStepThrough]
        private void Load()
        {
            CreateSubCollections();
            _transactable.Load();
        }

        #endregion Private methods

        #region AFObject Overrides

        internal override void ReloadParents(bool removeReference, object context)
        {
            // UOM Databases have no parent
        }

        #endregion AFObject Overrides

        #region IAFSecurable implementation (Explicit)

        private readonly AFSecurable _securable;

        internal override AFSecurity AFSecurity
        {
            get
            {
                return _securable.Security;
            }
        }

        internal override void LoadSecurity()
        {
            Load();
        }

        /// <summary>
        /// Access the security for the UOM database if it is security bearing.
        /// </summary>
        public AFSecurity Security
        {
            [DebuggerStepThrough]
            get { return _securable.GetSecurity(AFSecurityItem.Default); }
        }

        /// <summary>
        /// Access the security for the UOM database if it is security bearing.
        /// </summary>
        /// <param name="securityItem">The item for which to get security.</param>
        [DebuggerStepThrough]
        public AFSecurity GetSecurity(AFSecurityItem securityItem)
        {
            return _securable.GetSecurity(securityItem);
        }

        #endregion IAFSecurable implementation (Explicit)

        int IComparable<UOMDatabase>.CompareTo(UOMDatabase other)
        {
            if (other == null) { return 1; }
            // The comparison uses the fixed UOM database id from dcServerCommon rather than this
            // instance's ID.
            return PiSys.UOMDabaseID.CompareTo(other.ID);
        }

        string IPISubSystem.Name
        {
            [DebuggerStepThrough]
            get { return "UnitsOfMeasure"; }
        }

        string IPISubSystem.UniqueID
        {
            [DebuggerStepThrough]
            get { return "815E33BE-AA6B-4D3E-8AF6-EF9D4FA8F8E3"; }
        }

        /// <summary>
        /// Gets or sets the UOM Group to use for all UOMs displayed.  This will accept null
        /// which is the default but means the UOM shown will be the UOM in which that value
        /// was originally stored, or if the data was not originally stored in a UOM, the 
        /// defaultUOM, which is usually the UOM used for entry. For a new UOM, this is the
        /// canonical UOM of the initial UOM Class.
        /// </summary>
        /// <remarks>This is only available on the server. The client uses the displayUOMGroup defined for the server they are connected to.</remarks>
        public UOMGroup DisplayUOMGroup
        {
            get
            {
                Load();
                // A group deleted since it was cached is dropped, so that it can be looked up
                // again by id.
                if (_displayUOMGroup?.IsDeleted ?? false)
                    _displayUOMGroup = null;

                // find the default uom group for this user
                if (_displayUOMGroup == null && _displayUOMGroupId != Guid.Empty)
                {
                    _displayUOMGroup = UOMGroups[_displayUOMGroupId];
                    if (_displayUOMGroup == null)
                    {
                        // If the stored id no longer matches any group, it is reset to empty. This
                        // stops the lookup from being repeated on every read, and the property
                        // then returns null.
                        _displayUOMGroupId = Guid.Empty;
                    }
                }
                return _displayUOMGroup;
            }
            set
            {
                // Reading DisplayUOMGroup here also loads the database and clears a stale cached
                // group before the comparison. Setting the same group again therefore makes no
                // server call.
                if (DisplayUOMGroup != value)
                {
                    PISystem.CheckFeatureSupported(PISystemFeatures.UomGroup, true);

                    // The local fields are updated before the server call, so if
                    // SetDisplayUOMGroup throws, the local value already reflects the new group.
                    _displayUOMGroupId = value?.ID ?? Guid.Empty;
                    _displayUOMGroup = value;

                    using (var proxy = GetProxy(false))
                    {
                        proxy.SetDisplayUOMGroup(_displayUOMGroupId);
                    }

                    // update this user's display uom group
                    PISystem.UpdateUserDisplayUOMGroups();
                }
            }
        }

        /// <summary>
        /// Gets the Display UOM Group using the current User Identity to check the database. If the UOM Database was opened
        /// with an explicit credentials and using GetDisplayUOMGroup(), use GetDisplayUOMGroup(System.Security.Principal.WindowsIdentity)
        /// passing the System.Security.Principal.WindowsIdentity from the credential used to open the Database instead.
        /// </summary>
        /// <param name="userIdentity">WindowsIdentity of user to get corresponding UOMGroup</param>
        /// <returns>a UOMGroup if one has been defined in the database, Nothing otherwise</returns>
        public UOMGroup GetDisplayUOMGroup(WindowsIdentity userIdentity)
        {
            // A null identity falls back to the DisplayUOMGroup property.
            if (userIdentity == null)
                return DisplayUOMGroup;

            // The id comes from the PISystem's per-user lookup, keyed by the identity's name,
            // rather than from this database's own field.
            Guid uomGroupId = PISystem.GetUserDisplayUOMGroupId(userIdentity.Name);
            return UOMGroups[uomGroupId];
        }

        #region UOM Groups, Classes, and UOMs

        /// <summary>
        /// Gets the Groups for the UOM Database
        /// </summary>
        public UOMGroups UOMGroups
        {
            [DebuggerStepThrough]
            get { Load(); return _uomGroups; }
        }

        /// <summary>
        /// Gets the Classes for the UOM Database
        /// </summary>
        public UOMClasses UOMClasses
        {
            [DebuggerStepThrough]
            get { Load(); return _uomClasses; }
        }

        /// <summary>
        /// Gets the Units of Measure for the UOM Database
        /// </summary>
        public UOMs UOMs
        {
            [DebuggerStepThrough]
            get { Load(); return _uoms; }
        }

        #endregion

        /// <summary>
        /// Returns a string that represents the current object.
        /// </summary>
        /// <returns>A string that represents the current object.</returns>
        [DebuggerStepThrough]
        public override string ToString()
        {
            return Identity.ToString();
        }

        /// <summary>
        /// Retrieve the collection of warnings (AFObject, warning) for the UOM database if any.
        /// Warnings apply when a PI Point attribute has a default UOM that does not have a
        /// corresponding entry (UOM Class) in the UOM database.
        /// </summary>
        /// <param name="cultureInfo">culture information</param>
        /// <returns>a collection of warnings (AFObject, warning)</returns>
        public IEnumerable<KeyValuePair<AFObject, string>> GetWarnings(CultureInfo cultureInfo = null)
        {
            return GetRelationships().GetWarnings(cultureInfo);
        }

        #region Internal and Private Members

        /// <summary>
        /// No longer supported.
        /// </summary>
        /// <returns>Nothing</returns>
        /// <exclude />
        [Obsolete("UOMDatabase is not named.")]
        [Browsable(false)]
        public string Name
        {
            [DebuggerStepThrough]
            get
            {
                Debug.Fail("UOMDatabase is not named");
                return "UnitsOfMeasure";
            }
        }

        /// <summary>
        /// Obsolete.
        /// Returns true if the UOM Database can be written to.  Some types
        /// of devices can only be read and this method tells if the security
        /// on the connection allows writes.
        /// </summary>
        /// <exclude />
        /// <remarks>This uses the connection's security and does not necessarily represent what the server might permit.</remarks>
        [Obsolete("Replace with UOMDatabase.Security.CanWrite.")]
        [Browsable(false)]
        public bool IsWriteable()
        {
            return Security.CanWrite;
        }

        /// <summary>
        /// Import an XML document produced by a corresponding export into this UOM database.
        /// </summary>
        /// <param name="importMode">How to handle pre-existing items of the same name.</param>
        /// <param name="xml">XML document to be imported.</param>
        /// <exclude />
        [Obsolete("Replace with PISystem.ImportXml.")]
        [Browsable(false)]
        public int ImportXml(PIImportMode importMode, string xml)
        {
            return PISystem.ImportXml(this, importMode, xml);
        }

        /// <summary>
        /// Export an XML document for this UOM database or one of its children (if exportObject set).
        /// </summary>
        /// <param name="exportObject">Which object (this or a child of this) to export.</param>
        /// <param name="exportMode">How to do the export (find out if children are included, etc.).</param>
        /// <exclude />
        [Obsolete("Replace with PISystem.ExportXml.")]
        [Browsable(false)]
        public string ExportXml(object exportObject, PIExportMode exportMode)
        {
            if (exportObject == null)
                exportObject = this;
            return PISystem.ExportXml(exportObject, exportMode);
        }

        /// <summary>
        /// This property returns the version number of this object.
        /// </summary>
        /// <value>
        /// No longer relevant.
        /// </value>
        /// <returns>No longer relevant.</returns>
        /// <exclude />
        [Obsolete("No longer relevant.")]
        [Browsable(false)]
        public string Version
        {
            [DebuggerStepThrough]
            get
            {
                return AFSupport.GetVersionString();
            }
        }
        /// <summary>
        /// This property returns the version number of the server that this object is connected to.
        /// </summary>
        /// <value>
        /// No longer relevant.
        /// </value>
        /// <returns>No longer relevant.</returns>
        /// <exclude />
        [Obsolete("No longer relevant.")]
        [Browsable(false)]
        public string ServerVersion
        {
            [DebuggerStepThrough]
            get
            {
                return PISystem.ServerVersion;
            }
        }

        internal override string GetEncodedName(AFEncodeType encodeType, bool inLoad)
        {
            return Identity.ToString();
        }

        internal override string FullPathName(AFEncodeType encodeType, AFObject relativeTo, bool inLoad, bool checkInverseRelativity, Stack<AFObject> recurseList)
        {
            if (relativeTo != null && relativeTo != this && relativeTo.MyUOMDatabase == this)
            {
                return encodeType == AFEncodeType.FriendlyName ? CurrentCultureFormat(Properties.Resources.FMT_PATH_This, EncodeName(encodeType, inLoad)) : string.Empty;
            }
            return base.FullPathName(encodeType, relativeTo, inLoad, checkInverseRelativity, recurseList);
        }

        /// <exclude />
        protected override void ValidateNameInParentCollection(string newName)
        {
            // UOM Databases don't have a parent, so nothing to do here.
        }

        /// <exclude />
        protected override void ChangeItemName(string oldName, string newName, bool force, bool inLoad)
        {
            // UOM Databases are not named.
        }

        private UOMRelationships _cachedRelationships;
        internal UOMRelationships GetRelationships()
        {
            // We should never cache the relationship if the UOMDatabase is dirty.
            if (IsDirty)
                return new UOMRelationships(this);

            // We can operate on an outdated cached relationship since we are just taking a snapshot in time.
            UOMRelationships relationships = _cachedRelationships;
            // A cached object is reused only while it reports itself valid. It is read into a
            // local first, so the check and the return both act on the same instance even if the
            // field is replaced at the same time.
            if (relationships != null && relationships.IsValid)
                return relationships;

            relationships = new UOMRelationships(this);
            _cachedRelationships = relationships;
            return relationships;
        }

        #endregion

        #region Export/Import

        internal override void ExportCore(AFExportInfo exportInfo)
        {
            base.ExportCore(exportInfo);

            if (exportInfo.UseCSV)
            {
                exportInfo.ExportStringValue(CSV_IDENTITY_COL, this.Identity.ToString());

                AFTime tempTime = this.AFTransactable.ModifyDate;
                if (tempTime != null && !tempTime.IsEmpty)
                    exportInfo.WriteElementDateTime(CSV_MODIFYDATE_COL, (DateTime)this.AFTransactable.ModifyDate, this.PISystem?.ServerTimeZone);

                tempTime = this.AFTransactable.CreationDate;
                if (tempTime != null && !tempTime.IsEmpty)
                    exportInfo.WriteElementDateTime(CSV_CREATIONDATE_COL, (DateTime)this.AFTransactable.CreationDate, this.PISystem?.ServerTimeZone);

                exportInfo.ExportFinishCurrentLine(this);
            }
        }

        internal override void ExportChildren(AFExportInfo exportInfo)
        {
            // Each type name starts out mapped to null. ExportBuildList fills the entries while
            // this dictionary is installed as ExportList, and entries still null afterwards are
            // skipped.
            var typeLookup = new ListDictionary
                                 {
                                     { typeof(UOMGroup).Name, null }, 
                                     { typeof(UOMClass).Name, null }, 
                                     { typeof(UOM).Name, null }
                                 };

            base.ExportChildren(exportInfo);

            // With NoReferences set, only the base export runs, and groups, classes and UOMs are
            // never listed or written.
            if (exportInfo.NoReferences)
                return;

            // put on the list all the group, class, and uom so that nothing excluded is exported.

            // put the list dictionary on the export info for the groups, classes, and UOMs
            ListDictionary old = exportInfo.ExportList;
            // The caller's ExportList is restored at the end. If anything before that point
            // throws, the restore does not happen.
            exportInfo.ExportList = typeLookup;

            // export all the groups, classes and uoms
            foreach (UOMGroup group in UOMGroups.CopyToSortedArray())
            {
                // Groups are listed before classes, and both come from sorted copies, so the
                // export order stays the same from run to run.
                group.ExportBuildList(exportInfo, true, false);
            }
            foreach (UOMClass uomClass in UOMClasses.CopyToSortedArray())
            {
                uomClass.ExportBuildList(exportInfo, true, false);
            }

            if (!exportInfo.UseCSV)
            {
                foreach (AFCollectionList<AFObject> list in typeLookup.Values)
                {
                    if (list != null)
                    {
                        foreach (AFObject afobject in list)
                        {
                            //we only need to export the child object if it IS NOT a deleted UOM.
                            //deleted UOMs are still stored in database for tracking purpose.
                            if (afobject != null && !(afobject.IsDeleted))
                                afobject.Export(exportInfo);
                        }
                    }
                }
            }
            else
            {
                // CSV output writes nothing for children unless ObjectTypesToExport is set.
                if (exportInfo.ObjectTypesToExport != null)
                {
                    // Export CSV heirarchy for: OnlyChildrenOfExportRoot.
                    var csvExportAllList = new AFCollectionList<AFObject>();

                    // When exporting csv, only export the group, class hierarchy.  
                    // Do not export the UOMs.
                    var isuomGroupTargeted = exportInfo.ObjectTypesToExport.Contains(typeof(UOMGroup));

                    if (isuomGroupTargeted
                        && typeLookup[typeof(UOMGroup).Name] is AFCollectionList<AFObject>)
                        csvExportAllList.AddRange(typeLookup[typeof(UOMGroup).Name] as AFCollectionList<AFObject>);

                    // When classes are targeted, UOMs are not added on their own. UOMs go into the
                    // CSV list only when classes are not requested.
                    if (exportInfo.ObjectTypesToExport.Contains(typeof(UOMClass)))
                    {
                        if (typeLookup[typeof(UOMClass).Name] is AFCollectionList<AFObject>)
                            csvExportAllList.AddRange(typeLookup[typeof(UOMClass).Name] as AFCollectionList<AFObject>);
                        //If what to export is only UOM
                    }
                    else if (exportInfo.ObjectTypesToExport.Contains(typeof(UOM)) &&
                             typeLookup[typeof(UOM).Name] is AFCollectionList<AFObject>)
                        csvExportAllList.AddRange(typeLookup[typeof(UOM).Name] as AFCollectionList<AFObject>);

                    foreach (AFObject afobject in csvExportAllList)
                    {
                        if (afobject != null && !afobject.IsDeleted)
                            afobject.Export(exportInfo);
                    }
                }
            }

            exportInfo.ExportList = old;
        }

        internal override AFObject ImportNodeAdd(AFImportInfo importInfo, AFIdentity identity, string strName, Guid childID, IDictionary nodeValues)
        {
            // An empty child id is replaced with a newly generated one before the object is
            // created.
            if (childID == Guid.Empty)
                childID = NewGuid(this, identity);

            switch (identity)
            {
                case AFIdentity.UOMClass:
                    // A pasted class with generated unique names, shown by a trailing '*', is
                    // rejected through a progress event, and no class is created.
                    if (importInfo.GenerateUniqueNames && importInfo.PasteOperation && strName.EndsWith("*", StringComparison.OrdinalIgnoreCase))
                    {
                        Exception ex = new InvalidOperationException(Properties.Resources.ERR_IMPORT_CANTCOPYUOMCLASS);
                        importInfo.RaiseProgressEvent(this, ex, true);
                        return null;
                    }

                    string canonical = nodeValues["CanonicalUOM"] as string;
                    string canonicalAbbr = nodeValues["CanonicalAbbr"] as string;
                    Guid canonicalID = AFImportInfo.ToGuid(nodeValues["CanonicalID"] as string);

                    UOMClass uomClass = this.UOMClasses.AddInternal(childID, strName, canonical, canonicalAbbr, canonicalID);
                    if (uomClass != null)
                    {
                        uomClass.ImportNodeUpdate(importInfo, uomClass.Name, nodeValues);
                    }
                    return uomClass;
                case AFIdentity.UOM:
                    // A pasted UOM is rejected in the same way, unless the thing being exported
                    // was a single UOM.
                    if (importInfo.GenerateUniqueNames && importInfo.PasteOperation && strName.EndsWith("*", StringComparison.OrdinalIgnoreCase) && importInfo.ExportedType != typeof(UOM).Name)
                    {
                        Exception ex = new InvalidOperationException(Properties.Resources.ERR_IMPORT_CANTCOPYUOM);
                        importInfo.RaiseProgressEvent(this, ex, true);
                        return null;
                    }

                    string abbr = nodeValues["Abbreviation"] as string;
                    string refUOM = nodeValues["RefUOM"] as string;
                    // When generated unique names are in use, a UOM name ending in '*' gives its
                    // abbreviation a trailing '*' as well, unless the abbreviation is null, empty
                    // or already ends in one. This keeps the abbreviation unique along with the
                    // name.
                    if (importInfo.GenerateUniqueNames && strName.EndsWith("*", StringComparison.OrdinalIgnoreCase))
                    {
                        if ((!string.IsNullOrEmpty(abbr)) && (!abbr.EndsWith("*", StringComparison.OrdinalIgnoreCase)))
                            abbr += "*";
                    }

                    // Exceptional case to import AF1 schema -- rename 'MM aft3/d'
                    if (importInfo.IsAF1Schema && String.Equals(abbr, "MM aft3/d", StringComparison.OrdinalIgnoreCase) && String.Equals(refUOM, "cubic foot per second", StringComparison.OrdinalIgnoreCase))
                    {
                        refUOM = "actual cubic foot per second";
                        // The rewritten reference is also written back into nodeValues, so that
                        // ImportNodeUpdate sees the same value.
                        nodeValues["RefUOM"] = refUOM;
                    }
                    // When no reference UOM is given, the UOM is referenced to its class's
                    // canonical UOM. The class name comes from the XML "Class" value or from the
                    // CSV parent column.
                    if (string.IsNullOrEmpty(refUOM))
                    {
                        string uomClassName = null;
                        if (importInfo.UseXML)
                            uomClassName = nodeValues["Class"] as string;
                        else
                            uomClassName = nodeValues[CSV_PARENT_COL] as string;
                        if (!string.IsNullOrEmpty(uomClassName))
                        {
                            UOMClass parentClass = UOMClasses[uomClassName];
                            if (parentClass != null)
                            {
                                refUOM = parentClass.CanonicalUOM.Name;
                                //This is the canonical UOM, so skip the import
                                if (refUOM == strName)
                                {
                                    // A node that is itself the canonical UOM ends up with an
                                    // empty reference, so it is skipped and null is returned. The
                                    // class already created it.
                                    refUOM = string.Empty;
                                }
                            }
                        }
                    }
                    if (!string.IsNullOrEmpty(refUOM))
                    {
                        UOM uom = UOMs[refUOM];
                        if (uom == null)
                        {
                            // AF1 imports silently skip a missing reference whose name contains
                            // "actual". Any other missing reference raises a progress error.
                            if (importInfo.IsAF1Schema && refUOM.Contains("actual"))
                            {
                                return null;
                            }
                            else
                            {
                                Exception exception = new InvalidOperationException(AFSupport.FormatString(Properties.Resources.ERR_IMPORT_REFUOM_NOT_FOUND, refUOM, strName));
                                importInfo.RaiseProgressEvent(this, exception, true);
                                return null;
                            }
                        }
                        // The new UOM starts with factor 1 and offset 0.0 against its reference.
                        // ImportNodeUpdate then applies the values from the node.
                        UOM newUom = this.UOMs.AddInternal(childID, strName, abbr, uom, 1, 0.0);
                        if (newUom != null)
                        {
                            // special logic to save off the changed abbrevation at the end of processing.
                            if (abbr != null && abbr.EndsWith("*", StringComparison.OrdinalIgnoreCase))
                            {
                                // AddInternal may change the abbreviation, so the final value is
                                // written back into nodeValues before the node update.
                                nodeValues["Abbreviation"] = newUom.Abbreviation;
                            }
                            newUom.ImportNodeUpdate(importInfo, newUom.Name, nodeValues);
                        }

                        return newUom;
                    }
                    else
                    {
                        return null;
                    }
                case AFIdentity.UOMGroup:
                    UOMGroup uomGroup = this.UOMGroups.AddInternal(childID, strName);
                    if (uomGroup != null)
                    {
                        uomGroup.ImportNodeUpdate(importInfo, uomGroup.Name, nodeValues);
                    }
                    return uomGroup;
                default:
                    break;
            }

            return null;
        }

        internal override void ImportRemove(AFImportInfo importInfo, AFObject afobject)
        {
            switch (afobject.Identity)
            {
                case AFIdentity.UOMClass:
                    this.UOMClasses.Remove(afobject as UOMClass);
                    break;
                case AFIdentity.UOM:
                    this.UOMs.Remove(afobject as UOM);
                    break;
                case AFIdentity.UOMGroup:
                    this.UOMGroups.Remove(afobject as UOMGroup);
                    break;
                default:
                    base.ImportRemove(importInfo, afobject);
                    break;
            }
        }

        internal override void ImportEnd(AFImportInfo importInfo, IDictionary nodeValues)
        {
            base.ImportEnd(importInfo, nodeValues);

            // Nothing is committed unless the import actually changed something. AutoCheckIn
            // decides between a check-in and only applying the changes while staying checked out.
            if (this.IsDirty)
            {
                try
                {
                    // check in if auto check-in is enabled
                    if (importInfo.AutoCheckIn)
                        CheckIn();
                    else
                        ApplyChanges();
                }
                catch (Exception ex)
                {
                    // Catchable errors are sent through the import progress event, and any other
                    // exception is rethrown.
                    if (AFImportInfo.IsCatchableException(ex))
                    {
                        if (importInfo.RaiseProgressEvent(this, ex, true))
                            return;
                    }
                    else
                        throw;
                }
            }
        }

        internal const string CSV_CREATIONDATE_COL = "CreationDate";

        internal const string CSV_MODIFYDATE_COL = "ModifyDate";

        internal const string CSV_OBJECT_TYPE = "UOMDatabase";

        internal static AFCsvColumns GetCsvColumns(UOMDatabase uomDB, IList<Type> childObjTypes)
        {
            AFCsvColumns fields = GetStandardCsvColumns(true);
            if (fields == null)
                fields = new AFCsvColumns();

            bool addUOMClass = false, addUOM = false, addGroups = false;

            // fields is always non-null at this point, because a null result was replaced just
            // above.
            if (fields != null)
            {
                // A null type list means every child type gets columns.
                if (childObjTypes == null)
                {
                    addUOMClass = true;
                    addUOM = true;
                    addGroups = true;
                }
                else
                {
                    addUOMClass = childObjTypes.Contains(typeof(UOMClass));
                    addUOM = childObjTypes.Contains(typeof(UOM));
                    addGroups = childObjTypes.Contains(typeof(UOMGroup));
                }


                if (addUOMClass || addUOM || addGroups)
                {
                    fields.Add(new AFCsvColumn(false, UOMDatabase.CSV_OBJECT_TYPE, "Description", Properties.Resources.CSVCOL_DESC_DESCRIPTION, typeof(UOMDatabase), typeof(string)));
                    fields.Add(new AFCsvColumn(false, string.Empty, CSV_CREATIONDATE_COL, Properties.Resources.CSVCOL_DESC_CREATIONDATE, typeof(UOMDatabase), typeof(AFTime)));
                    fields.Add(new AFCsvColumn(false, string.Empty, CSV_MODIFYDATE_COL, Properties.Resources.CSVCOL_DESC_MODIFYDATE, typeof(UOMDatabase), typeof(AFTime)));
                }

                AFCsvColumns list = AFSecurity.GetOptionalCsvColumns();
                if (list != null) { fields.AddRange(list); }

                fields.SetType(typeof(UOMDatabase));

                // Class columns take precedence. UOM columns are added directly only when classes
                // are not requested, which matches the CSV export rule.
                if (addUOMClass)
                {
                    list = UOMClass.GetCsvColumns(uomDB, childObjTypes);
                    if (list != null) { fields.AddRange(list); }
                }
                else if (addUOM)
                {
                    list = UOM.GetCsvColumns(uomDB);
                    if (list != null) { fields.AddRange(list); }
                }

                List<Type> list2 = new List<Type>();
                if (list2 != null)
                {
                    list2.Add(typeof(UOMGroup));
                    fields.AddExtraTypes(list2);
                }
            }

            return fields;
        }
        #endregion

        #region Remote calls
        internal override bool RemoteUpdateData(bool checkOut, bool raiseEvents, bool inLoad, out bool alreadyCheckedOut)
        {
            dcUOMDatabase info;
            using (var proxy = GetProxy(false))
            {
                info = proxy.GetUOMDatabase(PiSys.UOMDabaseID, checkOut, out alreadyCheckedOut);
            }
            return info != null && UpdateData(info, info.Header, raiseEvents, inLoad);
        }

        internal override void RemoteCheckIn()
        {
            if (!IsDeleted)
            {
                // A header object is created up front because GetChanges writes into both the data
                // and its header.
                var changes = new dcUOMDatabase {Header = new dcUOMDatabaseHeader()};

                GetChanges(changes, changes.Header);

                RemoteCheckInUOMDatabase(PISystem, changes);
            }
        }

        internal static void RemoteApplyChangesUOMDatabase(PISystem system, dcUOMDatabase changes)
        {
            if (changes == null) { return; }
            dcSecurityRights securityRights;
            DateTime modifyDate;
            using (var proxy = system.GetProxy(false))
            {
                securityRights = proxy.ApplyChangesUOMDatabase(changes, out modifyDate);
            }
            // The modify date and security rights are applied to the system's UOMDatabase,
            // whatever instance the changes were built from.
            system.UOMDatabase.AfterApplyChanges(modifyDate);
            if (system.UOMDatabase.AFSecurity != null)
                system.UOMDatabase.AFSecurity.UpdateSecurityInfo(securityRights);
        }

        internal static void RemoteCheckInUOMDatabase(PISystem system, dcUOMDatabase changes)
        {
            if (changes == null) { return; }
            dcSecurityRights securityRights;
            DateTime modifyDate;
            using (var proxy = system.GetProxy(false))
            {
                securityRights = proxy.CheckInUOMDatabase(changes, out modifyDate);
            }
            system.UOMDatabase.AfterCheckIn(true, modifyDate);
            if (system.UOMDatabase.AFSecurity != null) { system.UOMDatabase.AFSecurity.UpdateSecurityInfo(securityRights); }
        }
        #endregion

        #region Revert

        internal override void UpdateObjectAndChildren(UpdateObjectAction action, bool newValue = false)
        {
            base.UpdateObjectAndChildren(action, newValue);

            if (_uomClasses != null) { _uomClasses.UpdateObjectAndChildren(action, newValue); }

            if (_uomGroups != null) { _uomGroups.UpdateObjectAndChildren(action, newValue); }
        }

        internal override void GetChanges(IdcObjectData changes, IdcObjectHeader header, AFCollection parentCollection = null, int idx = 0)
        {
            base.GetChanges(changes, header, parentCollection, idx);

            // A deleted database sends only the base changes and no child collections.
            if (IsDeleted)  // database has been deleted
                return;

            var data = (dcUOMDatabase)changes;

            // The groups and classes add their entries to the list properties on the data, and
            // those lists are turned into the arrays below. Groups and classes must therefore run
            // first.
            _uomGroups.GetChanges(changes, header);

            _uomClasses.GetChanges(changes, header);

            data.UOMbaseClasses = data.UOMBaseClassList.ToArray();
            data.UOMClasses = data.UOMClassList.ToArray();
            data.UOMs = data.UOMList.ToArray();
            data.UOMGroups = data.UOMGroupList.ToArray();
        }
        #endregion

        #region Updating

        internal override bool UpdateHeaderImplementation(IdcObjectData data, IdcObjectHeader header)
        {
            var checkdirty = base.UpdateHeaderImplementation(data, header);

            var head = (dcUOMDatabaseHeader)header;

            // The cached group is cleared only when the server's id differs from the local one.
            // The next DisplayUOMGroup read then resolves the new id again.
            if (_displayUOMGroupId != head.DisplayUOMGroupID)
            {
                _displayUOMGroupId = head.DisplayUOMGroupID;
                _displayUOMGroup = null;
            }

            _securable.Security.UpdateSecurityInfo(header as IdcSecurityHeader);

            _transactable.UpdateCheckOutInfo(header as IdcCheckOutInfoHeader);

            return checkdirty;
        }

        internal override bool UpdateData(IdcObjectData data, IdcObjectHeader header, bool raiseEvents, bool inLoad)
        {
            var checkdirty = false;
            // Only one update may run at a time; if one is already in progress this call does
            // nothing and reports no change. FinishUpdateInProgress sits in the finally so that an
            // exception during the collection loads cannot leave the flag set and block every
            // later update.
            if (AFTransactable.StartUpdateInProgress())
            {
                try
                {
                    checkdirty = base.UpdateData(data, header, raiseEvents, inLoad);

                    // The subcollections may still be null when this update arrives before any
                    // Load call, so they are created here first.
                    CreateSubCollections();

                    var info = (dcUOMDatabase)data;
                    if (info.UOMs != null)
                    {
                        // UOM headers are bucketed by ParentID before any collection loads. Each
                        // parent's list is created the first time that ParentID is seen, and later
                        // headers with the same ParentID are appended to it. The loads that follow
                        // read the headers through these buckets.
                        IDictionary<Guid, List<IdcParentIDHeader>> dict = info.UOMDict;
                        foreach (IdcParentIDHeader head in info.UOMs)
                        {
                            List<IdcParentIDHeader> list;
                            if (!dict.TryGetValue(head.ParentID, out list))
                            {
                                list = new List<IdcParentIDHeader>();
                                dict.Add(head.ParentID, list);
                            }
                            list.Add(head);
                        }
                    }

                    if (info.UOMbaseClasses != null)
                    {
                        // Base-class headers are bucketed by ParentID in the same way as the UOM
                        // headers above.
                        IDictionary<Guid, List<IdcParentIDHeader>> dict = info.UOMBaseClassDict;
                        foreach (IdcParentIDHeader head in info.UOMbaseClasses)
                        {
                            List<IdcParentIDHeader> list;
                            if (!dict.TryGetValue(head.ParentID, out list))
                            {
                                list = new List<IdcParentIDHeader>();
                                dict.Add(head.ParentID, list);
                            }
                            list.Add(head);
                        }
                    }

                    // Every collection load below uses one mode, Full, combined with the caller's
                    // raiseEvents and inLoad flags. The three loads must stay in their current
                    // order: classes, then UOMs, then groups.
                    var mode = AFCollection.AddRaiseEventsAndInLoad(AFCollectionMode.Full, raiseEvents, inLoad);
                    // load classes before UOM so we can make back references
                    if (_uomClasses.Load(info, info.UOMClasses, mode))
                        AFObject.SetBool(ref checkdirty);
                    // A true result from any of the three loads marks the whole update as changed.
                    if (_uoms.Load(info, info.UOMs, mode))
                        AFObject.SetBool(ref checkdirty);
                    if (_uomGroups.Load(info, info.UOMGroups, mode))
                        AFObject.SetBool(ref checkdirty);

                    // tie reference UOM to UOMs.
                    if (info.HasReferenceUOMUpdateItems)
                    {
                        // UOMs that refer to other UOMs are tied together only after all three
                        // collections have loaded, because the UOM they refer to may not exist
                        // until then.
                        foreach (UOM uom in info.ReferenceUOMUpdateList)
                        {
                            uom.UpdateReferencedUOMs();
                        }
                    }
                }
                finally
                {
                    AFTransactable.FinishUpdateInProgress();
                }
            }

            return checkdirty;
        }
        #endregion
    }
}
