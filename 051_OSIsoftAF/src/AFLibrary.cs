using System;
using System.Diagnostics;
using System.Xml;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Diagnostics;
using OSIsoft.AF.Properties;
using OSIsoft.AF.Support;
using OSIsoft.AF.Time;
using SR=OSIsoft.AF.Properties.Resources;
using OSIsoft.AF.Service;

namespace OSIsoft.AF
{
    /// <summary>
    /// Represents a library in the AF server.
    /// <para>Libraries are the storage containers for large binary data objects.</para>
    /// <remarks>
    /// <para>Libraries are containers for items, such as Coresight displays, Visio profiles, ActiveX controls, JPEG
    /// graphics, XML files, etc.</para>
    /// <para>AF APIs do not reference library items directly. Instead, AF APIs may refer to library items using a
    /// reference string that names the library item.</para>
    /// <para>Therfore, AF requires that all libraries have unique names. This prevents naming ambiguity when
    /// referencing files.</para>
    /// <para>For example, the FormatConfig references various items in a library such as symbols and symbol
    /// collections. This is how the Coresight displays can use the symbols as the building blocks for the visual
    /// representation of an AF element.</para>
    /// </remarks>
    /// </summary>
    [Serializable]
    public sealed class AFLibrary : AFObject, IAFNamedObject, IAFObjectDescription, IComparable<AFLibrary>
    {
        private string _description;
        private AFTime _createdTime;

        internal AFLibrary(AFCollection parentCollection, Guid id, String name, bool inLoad) :
            base(parentCollection, id)
        {
            // The name is created through AFName so that validation of it can depend on whether
            // the object is being loaded.
            StorageForName = AFName.Create(this, name, inLoad);
        }

        internal override AFIdentity StorageForIdentity
        {
            get
            {
                return AFIdentity.Library;
            }
        }

        internal override AFName StorageForName { get; set; }
        internal override bool StorageForIsDeleted { get; set; }
        internal override AFBasicSecurityRights StorageForBasicSecurityRights { get; set; }

        internal void Initialize(string description, AFTime created)
        {
            _description = description;
            _createdTime = created;
        }

        int IComparable<AFLibrary>.CompareTo(AFLibrary other)
        {
            if (other == null) return 1;
            // Names are ordered case-insensitively under the current culture, so sort order can
            // differ between machines with different cultures; a null other sorts first.
            return String.Compare(Name, other.Name, StringComparison.CurrentCultureIgnoreCase);
        }

        /// <summary>
        /// Gets or sets the name of the library.
        /// <para>The library name must be unique within its parent database.</para>
        /// <exception cref="ArgumentNullException"></exception>
        /// <exception cref="ArgumentException"></exception>
        /// <exception cref="NotSupportedException"></exception>
        /// <exception cref="InvalidOperationException"></exception>
        /// <exception cref="AFInvalidParentException"></exception>
        /// <exception cref="AFDuplicateException">An item with same name
        /// already exists.</exception>
        /// <exception cref="AFInvalidOperationException">Element is not Checked Out.</exception>
        /// <exception cref="AFInvalidObjectException">Element is not Checked Out.</exception>
        /// </summary>
        /// <value>
        /// The name of the library.
        /// </value>
        public String Name
        {
            [DebuggerStepThrough]
            get { return MyName; }

            set { MyName = value; }
        }

        /// <summary>
        /// Gets or sets the description of the library.
        /// <para>The description can be any text the user wants to associate with the library.</para>
        /// <exception cref="ArgumentNullException"></exception>
        /// </summary>
        public string Description
        {
            [DebuggerStepThrough]
            get
            {
                // The getter never returns null, even before Initialize has set a description.
                return AFObject.NonNullString(_description);
            }
            set
            {
                // Setting the same description again does nothing: no server call, no validation
                // and no change event.
                if (Description != value)
                {
                    ValidateDescription(value);

                    // The remote update runs between InitEventItems and RaiseEventItems; the
                    // finally block raises the collected events even when the server call throws.
                    bool tracked = InitEventItems();
                    try
                    {
                        // The server is updated first, and the local field changes only after that
                        // call succeeds, so a failed call leaves the old description in place.
                        RemoteSetLibraryDescription(value);

                        _description = value;

                        PISystem.AddSubObjectChangedEvent(AFChangeAction.SubObjectChange, AFIdentity.Library, ID, PISystem.ID, false);
                    }
                    finally
                    {
                        RaiseEventItems(tracked);
                    }
                }
            }
        }

        /// <summary>
        /// Gets the creation time of the library.
        /// </summary>
        public AFTime Created
        {
            [DebuggerStepThrough]
            get
            {
                return _createdTime;
            }
        }

        /// <summary>
        /// Imports an AF library item into the given database.
        /// <para>This method imports the library item from an AFLibrary.</para>
        /// <remarks>
        /// <para>The method is equivalment to the AFDatabase.ImportLibrary method.</para>
        /// <para>A call to Import will NOT clear existing objects from the database, although if those objects
        /// have the same UID as those in the LibraryData blob, the existing objects will be overwritten.</para>
        /// </remarks>
        /// <exception cref="ArgumentNullException"></exception>
        /// <exception cref="InvalidOperationException"></exception>
        /// <exception cref="PIException"></exception>
        /// </summary>
        /// <param name="database">The database.</param>
        /// <SeeAlso cref="AFDatabase.ImportLibrary" />
        public void Import(AFDatabase database)
        {
            AFObject.CheckNullOrDeleted("database", database);
            // Import refuses to run on a dirty database, because the rollback on failure would
            // discard the caller's unsaved edits along with the partial import.
            if (database.IsDirty)
                throw new InvalidOperationException(SR.ERR_DATABASE_DIRTY_IMPORTLIBRARY);

            dcLibrary library;
            using (AFSerialProxy proxy = PISystem.GetProxy(false))
            {
                library = proxy.GetLibrary(ID, this.Name);
            }

            // A missing library or an empty blob makes Import a silent no-op; the database is not
            // touched and nothing is checked out.
            if (library == null || String.IsNullOrEmpty(library.LibraryData))
                return;

            string data = library.LibraryData;

            // The blob is parsed as a whole document, and setting XmlResolver to null stops the
            // reader from fetching external entities or DTDs named in the stored XML.
            try
            {
                XmlTextReader textReader = new XmlTextReader(data, XmlNodeType.Document, null);
                textReader.XmlResolver = null;
                using (XmlReader reader = textReader)
                {
                    // Import may both create and update objects and checks them in automatically,
                    // so existing objects with matching IDs are overwritten while others are left
                    // in place.
                    AFImportInfo info = new AFImportInfo(PIImportMode.AllowCreate | PIImportMode.AllowUpdate | PIImportMode.AutoCheckIn, true, database, reader, null);

                    // Loading OSIsoft library
                    info.LoadingLibrary = true;

                    PISystem.ImportXmlInternal(database, info);
                }
            }
            catch
            {
                // Any failure during import rolls back the database checkout so a half-applied
                // import is not left checked out; the original exception is then rethrown
                // unchanged.
                try
                {
                    // A failure in the rollback is only traced, so it never hides the import error
                    // that caused it.
                    database.UndoCheckOut(false);
                }
                catch (Exception ex2)
                {
                    if (AFETWTrace.IsErrorEnabled) AFETWTrace.WriteError(ex2);
                }
                throw;
            }
        }

        /// <summary>
        /// Confirms the validatity of name within parent collection.
        /// </summary>
        protected override void ValidateNameInParentCollection(string newName)
        {
            ValidateName<AFLibrary>(ParentCollection<AFLibraries>() as AFCollection, newName, "name");
        }

        /// <summary>
        /// Sets internal state for the name change.
        /// </summary>
        protected override void ChangeItemName(string oldName, string newName, bool force, bool inLoad)
        {
            // The server rename happens before the parent collection is re-keyed; if the server
            // call throws, the local collection still holds the old name.
            RemoteSetLibraryName(oldName, newName);
            AFLibraries parent = ParentCollection<AFLibraries>();
            if (parent != null)
                parent.ChangeItemName(this, newName);

            PISystem.AddSubObjectChangedEvent(AFChangeAction.SubObjectChange, AFIdentity.Library, ID, PISystem.ID, false);
        }

        /// <summary>
        /// Deletes this item.
        /// </summary>
        internal override void DeleteItem(AFObject parent, bool raiseParentEvent, bool inLoad, bool fullDelete, bool setDirty)
        {
            // Only the parent collection is updated here; the server-side removal is done through
            // RemoteRemoveLibrary.
            AFLibraries parentLibraries = ParentCollection<AFLibraries>();
            if (parentLibraries != null)
                parentLibraries.RemoveItemInternal(this, AFCollectionMode.RaiseEvents | AFCollectionMode.InLoad | AFCollectionMode.Delete);
        }

        /// <summary>
        /// This is intentionally empty, so base-class changes to a library raise no change event of
        /// their own; name and description changes raise theirs explicitly through PISystem.
        /// </summary>
        internal override void AddChangedEvent(AFChangeAction action)
        {
        }

        internal void ExportXml(XmlWriter writer)
        {
            dcLibrary library;
            using (AFSerialProxy proxy = PISystem.GetProxy(false))
            {
                library = proxy.GetLibrary(ID, this.Name);
            }

            // Nothing is written when the library is missing or its blob is empty.
            if (library == null || String.IsNullOrEmpty(library.LibraryData))
                return;

            string libData = library.LibraryData;
            // The stored blob is written raw, unescaped, so it must already be well-formed XML
            // that fits at the writer's current position.
            writer.WriteRaw(libData);

        }

        internal static Guid RemoteAddLibrary(PISystem system, String name, String description, String xml)
        {
            // The ID is generated on the client and returned to the caller, so it is known before
            // the server has stored the library.
            Guid id = NewGuid(system, AFIdentity.Library);

            if (AFETWTrace.IsServerEnabled)
            {
                AFETWTraceBuffer sb = new AFETWTraceBuffer();
                sb.AppendLine(NonTranslatable.ETW_ADDLIBRARY, name, description, id);
                sb.Indent();
                sb.AppendLine(xml);
                sb.Flush();
            }

            dcLibrary addItem = new dcLibrary();
            addItem.ID = id;
            addItem.Name = name;
            addItem.Description = description;
            addItem.LibraryData = xml;
            // The creation time is taken from the client clock in UTC, not from the server.
            addItem.Created = DateTime.UtcNow;
            dcLibrary[] addItems = new dcLibrary[] { addItem };

            using (AFSerialProxy proxy = system.GetPrimaryProxyForEditOperation("RemoteAddLibrary"))
            {
                proxy.ApplyChangesLibrary(addItems, null, true);
            }

            return addItem.ID;
        }

        internal static void RemoteRemoveLibrary(PISystem system, Guid id, String name)
        {
            if (AFETWTrace.IsServerEnabled)
                AFETWTrace.Write(NonTranslatable.ETW_REMOVELIBRARY, id, name);

            dcObjectIdentity removeItem = new dcObjectIdentity(dcTopObjects.Library, id, name);
            dcObjectIdentity[] removeItems = new dcObjectIdentity[] { removeItem };

            using (AFSerialProxy proxy = system.GetPrimaryProxyForEditOperation("RemoteRemoveLibrary"))
            {
                proxy.ApplyChangesLibrary(null, removeItems, true);
            }
        }

        private void RemoteSetLibraryName(String oldName, String newName)
        {
            if (AFETWTrace.IsServerEnabled)
                AFETWTrace.Write(NonTranslatable.ETW_SETLIBRARYNAME, ID, oldName, newName);

            using (AFSerialProxy proxy = GetPrimaryProxyForEditOperation("RemoteSetLibraryName"))
            {
                // The library is fetched by its old name because the server still knows it by that
                // name until the update is applied.
                dcLibrary library = proxy.GetLibrary(ID, oldName);
                library.Name = newName;
                dcLibrary[] updateItems = new dcLibrary[] { library };
                proxy.ApplyChangesLibrary(updateItems, null, false);
            }
        }

        private void RemoteSetLibraryDescription(String newDescription)
        {
            if (AFETWTrace.IsServerEnabled)
                AFETWTrace.Write(NonTranslatable.ETW_SETLIBRARYDESCRIPTION, ID, Name, newDescription);

            using (AFSerialProxy proxy = GetPrimaryProxyForEditOperation("RemoteSetLibraryDescription"))
            {
                dcLibrary library = proxy.GetLibrary(ID, this.Name);
                library.Description = newDescription;
                dcLibrary[] updateItems = new dcLibrary[] { library };
                proxy.ApplyChangesLibrary(updateItems, null, false);
            }
        }

        /// <summary>
        /// Saves local state changes into data contract.
        /// </summary>
        internal override void GetChanges(IdcObjectData changes, IdcObjectHeader header, AFCollection parentCollection = null, int idx = 0)
        {
            dcLibrary lib = new dcLibrary();

            base.GetChanges(changes, lib, parentCollection, idx);

            lib.Description = _description;
            lib.Created = _createdTime.UtcTime;
        }

        internal override bool UpdateHeaderImplementation(IdcObjectData data, IdcObjectHeader header)
        {
            bool changed = base.UpdateHeaderImplementation(data, header);

            dcLibrary lib = header as dcLibrary;
            if (lib != null)
            {
                // Descriptions are compared through AFSupport.StringCompare with its flag set, so
                // only a real difference replaces the local value and marks the header changed.
                if (!AFSupport.StringCompare(_description, lib.Description, true))
                {
                    SetBool(ref changed);
                    _description = lib.Description;
                }

                AFTime time = (AFTime)lib.Created;
                // Creation times count as equal when within one unit of tolerance, so small
                // precision loss in the round trip to the server does not flag the library as
                // changed.
                if (!_createdTime.Equals(time, 1d))  // within seconds
                {
                    SetBool(ref changed);
                    _createdTime = time;
                }
            }

            return changed;
        }
    }
}
