/*
 * Loads a PISystem's state from its server, keeps its ID and cached child collections in step, and
 * prepares exports of AF objects. Load guards itself with _loadStatus (0 not loaded, 255 in
 * progress, 1 loaded) and a lock on ProxyManager. It then calls UpdateData, which may call the
 * server, stamps LastSystemUpdate and refreshes check-out info. When the ID read back differs,
 * ChangeItemUniqueID re-keys the object in its parent collection, the settings and the saved
 * configuration. PrepForExport checks the export flags, works out the identity, database and keys
 * of what is exported, and fills an AFExportInfo by calling ExportBuildList on each object.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading;
using OSIsoft.AF.Properties;
using OSIsoft.AF.Search;
using OSIsoft.AF.Support;
using OSIsoft.AF.Time;

namespace OSIsoft.AF
{
    /// <summary>
    /// The PI System contains the databases and other related objects; all which are organized as an object model.
    /// </summary>
    /// <exclude />
    public sealed partial class PISystem : AFObject, IAFSecurable, IAFNamedObject, IAFObjectDescription, IAFTimeSource, IAFChangedEvent, IComparable<PISystem>, IEquatable<PISystem>, IDisposable, IAFObjectContext
    {
        /// <summary>
        /// True only once Load has finished without error (_loadStatus 1). The in-progress value
        /// 255 and the reset value 0 both read as not loaded, so code running during a load still
        /// sees false.
        /// </summary>
        private bool IsLoaded
        {
            [System.Diagnostics.DebuggerStepThrough]
            get { return _loadStatus == 1; }
        }

        /// <summary>
        /// Explicit IAFObjectContext members: the system reports itself as its own PISystem and
        /// reports no database or parent collection. The class's own ParentCollection property,
        /// used by Load and ChangeItemUniqueID, is a separate member; only calls made through this
        /// interface see null.
        /// </summary>
        PISystem IAFObjectContext.PISystem
        {
            get { return this; }
        }

        AFDatabase IAFObjectContext.Database
        {
            get { return null; }
        }

        AFCollection IAFObjectContext.ParentCollection
        {
            get { return null; }
        }

        /// <summary>
        /// Returns at once when already loaded. Otherwise it waits up to 60000 ms for the
        /// ProxyManager lock. If the lock is not obtained in that time, it returns without loading
        /// and without an error, so IsLoaded stays false. CheckDeleted runs before any locking.
        /// </summary>
        internal void Load()
        {
            CheckDeleted();
            if (IsLoaded == false)
            {
                if (Monitor.TryEnter(ProxyManager, 60000))
                {
                    try
                    {
                        // Re-checked under the lock. Another thread may have completed the load
                        // (status 1) while this one waited, and a re-entrant call made during the
                        // load sees 255. Both return here and leave the status as it is. Marking
                        // 255 before UpdateData is what stops the re-entrant call from loading a
                        // second time.
                        if (_loadStatus == 0)
                        {
                            // calling the base class's Load() results in a re-entrant call.
                            _loadStatus = 255;
                        }
                        else
                        {
                            return;
                        }

                        // Dropping the cached time zone before UpdateData means no value held from
                        // before this load survives it.
                        _serverTimeZone = null;

                        // Check if the AFObject is Named - if so, we need to check whether the collective has changed
                        Guid origCollectiveId = ID;
                        // Both IDs are captured before and after UpdateData. This lets the code
                        // tell whether UpdateData left a different ID on this system while its
                        // Collective kept the same ID, or had none, which gives Guid.Empty on both
                        // sides.
                        Guid origNamedCollectiveId = Collective?.ID ?? Guid.Empty;
                        // Code will throw an exception if object no longer valid
                        this.UpdateData(true, false, true);

                        // ID now holds whatever UpdateData left. For example, if it moved from A
                        // to B while Collective?.ID stayed C, the re-keying branch below runs. If
                        // the Collective's ID changed as well, nothing is re-keyed.
                        Guid newCollectiveId = ID;
                        Guid newNamedCollectiveId = Collective?.ID ?? Guid.Empty;

                        // We need to rename the object in the collections
                        // Make sure that the collective we found in the preceding step is still valid
                        if ((origCollectiveId != newCollectiveId) && (origNamedCollectiveId == newNamedCollectiveId))
                        {
                            // Get the local ID so that we can remove it from the parent collection and replace the collective ID
                            Guid localId = ID;

                            // This will fix the ID in the settings immediately
                            // which is important because the collective ID might have changed
                            // as part of the UpdateData
                            ID = origCollectiveId;

                            // The order matters. ID is first put back to the old value, then the
                            // entry keyed by the new ID is removed from the parent collection.
                            // ChangeItemUniqueID then moves the object from the old ID to the new
                            // one and saves. With A as the old ID and B as the new one: ID=A,
                            // Remove(B), then ChangeItemUniqueID(A, B, true).
                            ParentCollection?.Remove(localId);

                            ChangeItemUniqueID(origCollectiveId, localId, true);
                        }

                        // Marked loaded only after every step above has succeeded.
                        _loadStatus = 1;
                    }
                    catch
                    {
                        // Any failure, whether from UpdateData or from the re-keying, puts the
                        // status back to 0 so a later Load retries instead of being stopped by
                        // 255. The original exception is then rethrown.
                        _loadStatus = 0;
                        throw;
                    }
                    finally
                    {
                        // Runs on every way out of the try block, including the early return and
                        // the rethrow, so the lock is always released.
                        Monitor.Exit(ProxyManager);
                    }
                }
            }
        }

        /// <summary>
        /// Updates the data from the AF Server
        /// </summary>
        private void UpdateData(bool regetSystem, bool undoCheckOut, bool updateCheckOutInfo = true)
        {
            // Servers whose ServerCompatibilityNumber is below 2600000 always take the re-fetch
            // path, whatever the caller asked for.
            if (ServerCompatibilityNumber < 2600000)
            {
                regetSystem = true;
            }

            // Otherwise the server is called only when a re-fetch was requested or
            // LastSystemUpdate has been reset. The third argument passes whether the system is not
            // yet loaded, which is true during Load because _loadStatus is 255 then. The
            // serverVersionChanged result is not used here.
            if (regetSystem || LastSystemUpdate.IsReset)
            {
                bool serverVersionChanged;
                RemoteUpdateData(false, true, IsLoaded == false, out serverVersionChanged);
            }

            if (OSIsoft.AF.Diagnostics.AFETWTrace.IsCacheDetailEnabled)
            {
                LastSystemUpdate.WriteSet(this, "LastSystemUpdate");
            }
            // LastSystemUpdate is stamped on every call, even when no server call was made. A
            // later call without regetSystem therefore skips the server until the stamp is reset,
            // unless the compatibility check above forces a re-fetch.
            LastSystemUpdate.Set();

            // Load passes true here with undoCheckOut false, so the refresh runs with
            // UpdateAction.None. Passing undoCheckOut true asks the refresh to undo the system
            // check-out instead.
            if (updateCheckOutInfo)
            {
                UpdateCheckOutInfo(undoCheckOut ? AFDatabase.UpdateAction.UndoSystemCheckOut : AFDatabase.UpdateAction.None);
            }
        }

        /// <summary>
        /// Moves this system from orgId to newId. The parent collection is re-keyed first, and its
        /// return value says whether that collection is the collective. ID then changes, and
        /// PISystems.Manager replaces the settings entry for orgId with one for newId built from
        /// ConnectionInfo. The result is kept in _settings.
        /// </summary>
        internal void ChangeItemUniqueID(Guid orgId, Guid newId, bool saveChanges = true, bool raiseEvents = true)
        {
            // Remove the old id from both the collective and the parent collection
            // we need to do the parent collection, first since it is re-keyed off the name.
            bool parentCollectionIsCollective = this.ParentCollection.ChangeItemUniqueID(this, orgId, newId);

            // Change the new id
            this.ID = newId;

            // Make sure the new settings are in the config
            _settings = PISystems.Manager.ReplaceSettings(orgId, newId, this.ConnectionInfo);

            // When saving, AFConfigSettings.Save gets the Rename action, whether this system
            // equals the parent collection's DefaultPISystem, and orgId.
            if (saveChanges)
            {
                // Then remove from the settings and save
                OSIsoft.AF.Support.AFConfigSettings.Save(this, AFChangeInfoAction.Rename, Equals(ParentCollection.DefaultPISystem), false, orgId, null);
            }

            // Now update the collective - only if the parent collection is not the parent collective
            // e.g. IsCollective is true if we are in Named objects and we are resetting the collective
            if (parentCollectionIsCollective == false)
            {
                // Runs after ID has been changed, so UpdateItemUniqueID sees the new ID.
                this.ParentCollection.UpdateItemUniqueID(this);
            }

            // Call raise changed event for any item bound objects
            if (raiseEvents)
            {
                // Raised last, after the ID, settings and collections have all been updated, so
                // handlers see the finished state. Passing raiseEvents false suppresses it.
                AddChangedEvent(AFChangeAction.Change);
            }
        }

        /// <summary>
        /// Unloads the child collections this system currently holds. Notification contact
        /// templates, databases, libraries, security identities and security mappings are reached
        /// through AFWeakReference or AFWeakReferenceWrapper, and each is unloaded only if
        /// GetTarget returns an instance. The plug-in collections and delivery formats are plain
        /// fields that are skipped when null.
        /// </summary>
        [System.Diagnostics.DebuggerStepThrough]
        private void UnloadSubCollections()
        {
            OSIsoft.AF.Notification.AFNotificationContactTemplates notificationContactTemplates = AFWeakReference<OSIsoft.AF.Notification.AFNotificationContactTemplates>.GetTarget(_notificationContactTemplates, false);
            if (notificationContactTemplates != null) notificationContactTemplates.Unload();

            AFDatabases databases = AFWeakReferenceWrapper<AFDatabases>.GetTarget(_databases, false);
            if (databases != null) databases.Unload();

            AFLibraries libraries = AFWeakReference<AFLibraries>.GetTarget(_libraries, false);
            if (libraries != null) libraries.Unload();

            AFSecurityIdentities securityIdentities = AFWeakReference<AFSecurityIdentities>.GetTarget(_securityIdentities, false);
            if (securityIdentities != null) securityIdentities.Unload();

            AFSecurityMappings securityMappings = AFWeakReference<AFSecurityMappings>.GetTarget(_securityMappings, false);
            if (securityMappings != null) securityMappings.Unload();

            if (_analysisRulePlugIns != null) _analysisRulePlugIns.Unload();

            if (_dataReferencePlugIns != null) _dataReferencePlugIns.Unload();

            if (_timeRulePlugIns != null) _timeRulePlugIns.Unload();

            if (_deliveryChannelPlugIns != null) _deliveryChannelPlugIns.Unload();

            if (_deliveryFormats != null)
            {
                _deliveryFormats.Unload();
                // Cleared together with the delivery formats unload, so the flag no longer records
                // the default formats as loaded.
                _defaultDeliveryFormatsLoaded = false;
            }
        }

        /// <summary>
        /// Resets the last-collection-update marker on the same five weakly reached collections
        /// that UnloadSubCollections handles, skipping any with no live target. Plug-in and
        /// delivery-format collections are not touched here.
        /// </summary>
        private void ResetServerCollectionsLastUpate()
        {
            OSIsoft.AF.Notification.AFNotificationContactTemplates notificationContactTemplates = AFWeakReference<OSIsoft.AF.Notification.AFNotificationContactTemplates>.GetTarget(_notificationContactTemplates, false);
            if (notificationContactTemplates != null) notificationContactTemplates.ResetLastCollUpdate();

            AFDatabases databases = AFWeakReferenceWrapper<AFDatabases>.GetTarget(_databases, false);
            if (databases != null) databases.ResetLastCollUpdate();

            AFLibraries libraries = AFWeakReference<AFLibraries>.GetTarget(_libraries, false);
            if (libraries != null) libraries.ResetLastCollUpdate();

            AFSecurityIdentities securityIdentities = AFWeakReference<AFSecurityIdentities>.GetTarget(_securityIdentities, false);
            if (securityIdentities != null) securityIdentities.ResetLastCollUpdate();

            AFSecurityMappings securityMappings = AFWeakReference<AFSecurityMappings>.GetTarget(_securityMappings, false);
            if (securityMappings != null) securityMappings.ResetLastCollUpdate();
        }

        /// <summary>
        /// Processes a batch of transactable objects in the given mode. A null objList throws
        /// ArgumentNullException. Entries that are not AFObject, or whose AFTransactable is null,
        /// are skipped without error.
        /// </summary>
        private void ProcessChanges(IList<IAFTransactable> objList, Support.AFProcessChangesList.ProcessMode mode)
        {
            if (objList == null)
            {
                throw new ArgumentNullException("objList");
            }

            // Event items are started before any work, and RaiseEventItems runs in finally with
            // the flag InitEventItems returned. Queued events are therefore raised even when
            // processing throws.
            bool raiseEvents = EventQueue.InitEventItems();
            try
            {
                // Apply and check-in switch to the primary server before the list is built.
                if ((mode == Support.AFProcessChangesList.ProcessMode.ApplyChanges) || (mode == Support.AFProcessChangesList.ProcessMode.CheckIn))
                {
                    this.SwitchToPrimary();
                }

                Support.AFProcessChangesList list = new Support.AFProcessChangesList(this, mode);
                foreach (IAFTransactable transactableObj in objList)
                {
                    if (transactableObj is AFObject && ((AFObject)transactableObj).AFTransactable != null)
                    {
                        AFObject afObj = (AFObject)transactableObj;
                        // For apply and check-in, only objects whose check-out info says they are
                        // checked out to the current user are added. Objects with no check-out
                        // info, or checked out to someone else, are left out. In every other mode,
                        // each object is added as a reference instead.
                        if ((mode == Support.AFProcessChangesList.ProcessMode.ApplyChanges) || (mode == Support.AFProcessChangesList.ProcessMode.CheckIn))
                        {
                            AFCheckOutInfo coInfo = afObj.AFTransactable.GetCheckOutInfo(true);
                            if (coInfo != null && coInfo.IsCheckedOutToMe)
                            {
                                list.Add(afObj);
                            }
                        }
                        else
                        {
                            list.AddReference(afObj, false, true);
                        }
                    }
                }
                // The mode was already given to the list's constructor; ProcessList itself is
                // called with None.
                list.ProcessList(Support.AFProcessChangesList.ProcessMode.None);
            }
            finally
            {
                EventQueue.RaiseEventItems(raiseEvents);
            }
        }

        /// <summary>
        /// Only the Databases identity is handled, and any other identity is ignored. True makes
        /// the databases collection strongly held; false turns it back into a weak reference.
        /// </summary>
        internal override void SetStrongReferenceCollection(AFIdentity identity, bool value)
        {
            if (identity.Equals(AFIdentity.Databases))
            {
                if (value)
                {
                    _databases.ConvertToStrongReference();
                }
                else
                {
                    _databases.ConvertToWeakReference(false);
                }
            }
        }

        /// <summary>
        /// DateTime.MinValue and MaxValue are ignored, so neither extreme ever overwrites the
        /// stored modify date.
        /// </summary>
        internal void SetLastModifyDate(DateTime modifyDate)
        {
            if (modifyDate != DateTime.MinValue && modifyDate != DateTime.MaxValue)
            {
                _lastModifyDate = modifyDate;
            }
        }

        /// <summary>
        /// Checks the requested export mode, builds exportInfo, and returns the identity, type
        /// name, database, ID and parent key of what is exported. The kind of exportObject picks
        /// the path: a single AFObject, an AFCollection, an Array of objects or collections, an
        /// AFCsvReader (CSV only), or an element or event-frame search. Any other object throws
        /// ArgumentException. exportMode is passed by ref because a paste of attribute-like content
        /// adds DefaultValues to it.
        /// </summary>
        private void PrepForExport(object exportObject, ref PIExportMode exportMode, bool useXML, object writer, object startTime, object endTime, EventHandler<AFProgressEventArgs> eventHandler, IList<Type> objectTypesToExport, System.Globalization.CultureInfo culture, out AFExportInfo exportInfo, out AFIdentity itemIdentity, out string itemIdentityString, out string exportedTypeString, out AFDatabase database, out Guid itemUniqueID, out Guid itemParentKey)
        {
            // With no object given, the system itself is exported.
            if (exportObject == null)
            {
                exportObject = this;
            }

            // Every out value gets a default first. For example, a search export only sets
            // itemIdentity, leaving database null and both IDs as Guid.Empty.
            itemIdentity = AFIdentity.Unknown;
            itemIdentityString = null;
            exportedTypeString = null;
            database = null;
            itemUniqueID = Guid.Empty;
            itemParentKey = Guid.Empty;

            // Determine if the input object is a single AFObject
            AFObject afExportObject = exportObject as AFObject;

            // Both time bounds default to AFTime.MaxValue. A bound is parsed with the given
            // culture only when it is non-null and its ToString() is non-empty, so null and ""
            // both leave MaxValue.
            AFTime startTimeObject = AFTime.MaxValue;
            if (startTime != null && !string.IsNullOrEmpty(startTime.ToString()))
            {
                startTimeObject = new AFTime(startTime, culture);
            }

            AFTime endTimeObject = AFTime.MaxValue;
            if (endTime != null && !string.IsNullOrEmpty(endTime.ToString()))
            {
                endTimeObject = new AFTime(endTime, culture);
            }

            exportInfo = new AFExportInfo(exportMode, useXML, writer, eventHandler, startTimeObject, endTimeObject);

            if (exportInfo != null)
            {
                // A null culture leaves whatever culture AFExportInfo set up.
                if (culture != null)
                {
                    exportInfo.Culture = culture;
                }

                // These checks reject contradictory flags before any object is walked.
                // IncludeCSVSelected needs UseCSV, AllReferences and NoReferences exclude each
                // other, ChangesOnly is refused, and XML cannot be combined with referenced
                // attribute or transposed values.
                if (exportInfo.IncludeCSVSelected && !exportInfo.UseCSV)
                {
                    throw new ArgumentException(Resources.ERR_MUST_SET_USECSV_WITH_INCLUDECSVSELECTED, "exportMode");
                }

                if (exportInfo.AllReferences && exportInfo.NoReferences)
                {
                    throw new ArgumentException(Resources.ERR_CANNOT_SET_ALLREFERENCES_AND_NOREFERENCES, "exportMode");
                }

                if (exportInfo.ChangesOnly)
                {
                    throw new NotImplementedException(Resources.ERR_EXPORT_CHANGE_NOT_IMPLEMENTED);
                }

                if (exportInfo.UseXML)
                {
                    if (exportInfo.ReferencedAttributeValues || exportInfo.ReferencedTransposedValues)
                    {
                        throw new ArgumentException(Resources.ERR_CANNOT_SET_USEXML_AND_ATTRIBUTEVALUE_FLAG);
                    }
                }

                // Provide types to export limitation (XML only currently)
                exportInfo.ObjectTypesToExport = objectTypesToExport;

                // This is the CLR type name. For an object[] argument it is "Object[]" until the
                // identity-based name further down replaces it.
                exportedTypeString = exportObject.GetType().Name;

                // Set true only for CSV exports whose identity is UOMClasses or UOMClass. Once
                // set, it stays true for the rest of the call and goes to every later
                // ExportBuildList.
                bool processExtInProps = false;
                // For a single AFObject, the identity, ID, parent's ID and database all come from
                // the object itself. ExportBuildList is then called with false as its second
                // argument, while items walked from a collection get true.
                if (afExportObject != null)
                {
                    exportInfo.ExportObject = afExportObject;
                    itemIdentity = afExportObject.Identity;
                    itemIdentityString = itemIdentity.ToString();
                    itemUniqueID = afExportObject.ID;
                    // Get parent object for use depending on our identity in the ExportBuildList method
                    AFObject parentObject = afExportObject.FindParentObject();
                    if (parentObject != null)
                    {
                        itemParentKey = parentObject.ID;
                    }
                    database = afExportObject.MyDatabase;
                    if (exportInfo.UseCSV)
                    {
                        if ((itemIdentity == AFIdentity.UOMClasses) || (itemIdentity == AFIdentity.UOMClass))
                        {
                            processExtInProps = true;
                        }
                    }

                    // Recursively build the list of export objects
                    afExportObject.ExportBuildList(exportInfo, false, processExtInProps);

                    // For XML exports of a UOM, unit mappings are resolved only after the build
                    // list is complete.
                    if ((itemIdentity == AFIdentity.UOM) && exportInfo.UseXML)
                    {
                        UnitsOfMeasure.UOM.ExportResolveMappingList(exportInfo);
                    }
                }
                else
                {
                    AFCollection afCollection = exportObject as AFCollection;
                    if (afCollection != null)
                    {
                        // The identity of a collection is not the type of the collection, but rather some qualifer
                        // for a collection of collections, or named collections.  And in the case of a named or
                        // "sub" collection, we need to explicitly get the identity.
                        if (afCollection.Identity.Equals(AFIdentity.NamedCollectionList) ||
                            afCollection.Identity.Equals(AFIdentity.CollectionList))
                        {
                            // For a collection list or named collection list, the items' identity
                            // is used when known. Otherwise the collection's own identity is kept;
                            // for example, CollectionList with ItemIdentity Unknown stays
                            // CollectionList.
                            if (afCollection.ItemIdentity != AFIdentity.Unknown)
                            {
                                itemIdentity = afCollection.ItemIdentity;
                            }
                            else
                            {
                                itemIdentity = afCollection.Identity;
                            }
                        }
                        else
                        {
                            itemIdentity = afCollection.Identity;
                        }
                        itemIdentityString = itemIdentity.ToString();
                        database = afCollection.MyDatabase;
                        // The export is anchored on the collection's owning object, or on the
                        // database when it has none. itemParentKey stays Guid.Empty on this path.
                        afExportObject = afCollection.ParentObject;
                        if (afExportObject != null)
                        {
                            itemUniqueID = afCollection.ParentObject.ID;
                            exportInfo.ExportObject = afExportObject;
                        }
                        else
                        {
                            exportInfo.ExportObject = database;
                        }

                        // For AFView.AFElements and AFView.AFEventFrames exports and CSVSelected, don't process all
                        // elements just those selected elsewhere
                        if (database != null && exportObject == database.Elements)
                        {
                            exportInfo.IsDatabaseElementsExport = true;
                        }

                        // A CSV export of database.Elements itself skips the walk below. Without
                        // CSV, or for any other collection, every item is walked.
                        if (!exportInfo.IsDatabaseElementsExport || !exportInfo.UseCSV)
                        {
                            // A collection that is not an IList is not walked. Each item is cast
                            // to AFObject by the foreach, so a non-AFObject item throws
                            // InvalidCastException.
                            IList collectionList = afCollection as IList;
                            if (collectionList != null)
                            {
                                // Recursively build the list of export objects on each collection item
                                foreach (AFObject o in collectionList)
                                {
                                    if (exportInfo.UseCSV)
                                    {
                                        if ((itemIdentity == AFIdentity.UOMClasses) || (itemIdentity == AFIdentity.UOMClass))
                                        {
                                            processExtInProps = true;
                                        }
                                    }
                                    o.ExportBuildList(exportInfo, true, processExtInProps);
                                }

                                // Resolve export UOM list
                                if ((itemIdentity == AFIdentity.UOM) && exportInfo.UseXML)
                                {
                                    UnitsOfMeasure.UOM.ExportResolveMappingList(exportInfo);
                                }
                            }
                        }
                    }
                    else
                    {
                        // Check for array of potential objects in csv or xml format
                        Array exportObjectArray = exportObject as Array;
                        if (exportObjectArray != null)
                        {
                            // The first element alone sets the identity, ID, parent key and
                            // database for the whole export. Later elements only add to the build
                            // list and may clear the parent key.
                            bool isFirst = true;

                            foreach (object element in exportObjectArray)
                            {
                                if (isFirst)
                                {
                                    isFirst = false;
                                    afExportObject = element as AFObject;
                                    if (afExportObject != null)
                                    {
                                        itemIdentity = afExportObject.Identity;
                                        itemIdentityString = itemIdentity.ToString();
                                        itemUniqueID = afExportObject.ID;
                                        // Get parent object for use depending on our identity in the ExportBuildList method
                                        AFObject parentObject = afExportObject.FindParentObject();
                                        if (parentObject != null)
                                        {
                                            itemParentKey = parentObject.ID;
                                        }
                                        database = afExportObject.MyDatabase;
                                        if (exportInfo.UseCSV)
                                        {
                                            if ((itemIdentity == AFIdentity.UOMClasses) || (itemIdentity == AFIdentity.UOMClass))
                                            {
                                                processExtInProps = true;
                                            }
                                        }
                                        afExportObject.ExportBuildList(exportInfo, false, processExtInProps);
                                        // For a first element that is an AFObject, ExportObject
                                        // becomes its database after the walk.
                                        exportInfo.ExportObject = database;
                                    }
                                    else
                                    {
                                        // A first element that is a collection takes its identity
                                        // as in the collection branch above, and takes its ID and
                                        // parent key from its ParentObject. Every item is then
                                        // walked with true. A first element that is neither an
                                        // AFObject nor an AFCollection leaves every value at its
                                        // default without error.
                                        AFCollection wrkCollection = element as AFCollection;
                                        if (wrkCollection != null)
                                        {
                                            // The identity of a collection is not the type of the collection, but rather some qualifer
                                            // for a collection of collections, or named collections.  And in the case of a named or
                                            // "sub" collection, we need to explicitly get the identity.
                                            if (wrkCollection.Identity.Equals(AFIdentity.NamedCollectionList) ||
                                                wrkCollection.Identity.Equals(AFIdentity.CollectionList))
                                            {
                                                if (wrkCollection.ItemIdentity != AFIdentity.Unknown)
                                                {
                                                    itemIdentity = wrkCollection.ItemIdentity;
                                                }
                                                else
                                                {
                                                    itemIdentity = wrkCollection.Identity;
                                                }
                                            }
                                            else
                                            {
                                                itemIdentity = wrkCollection.Identity;
                                            }
                                            itemIdentityString = itemIdentity.ToString();
                                            database = wrkCollection.MyDatabase;
                                            exportInfo.ExportObject = database;
                                            afExportObject = wrkCollection.ParentObject;
                                            if (afExportObject != null)
                                            {
                                                itemUniqueID = wrkCollection.ParentObject.ID;
                                                // Get parent object for use depending on our identity in the ExportBuildList method
                                                AFObject parentObject = afExportObject.FindParentObject();
                                                if (parentObject != null)
                                                {
                                                    itemParentKey = parentObject.ID;
                                                }
                                            }
                                            IList workList = wrkCollection as IList;
                                            if (workList != null)
                                            {
                                                // Recursively build the list of export objects on each collection item
                                                foreach (AFObject o in workList)
                                                {
                                                    if (exportInfo.UseCSV)
                                                    {
                                                        if ((itemIdentity == AFIdentity.UOMClasses) || (itemIdentity == AFIdentity.UOMClass))
                                                        {
                                                            processExtInProps = true;
                                                        }
                                                    }
                                                    o.ExportBuildList(exportInfo, true, processExtInProps);
                                                }
                                            }
                                        }
                                    }
                                }
                                else
                                {
                                    // While itemParentKey is set, each later AFObject makes its
                                    // parent the ExportObject. The key is cleared once an element
                                    // has a different parent or none, so it survives only if every
                                    // element shares the first element's parent. For example, with
                                    // parents P, P, Q the key is still P after two elements and
                                    // Guid.Empty after the third, and later elements no longer
                                    // change ExportObject.
                                    afExportObject = element as AFObject;
                                    if (afExportObject != null)
                                    {
                                        if (exportInfo.UseCSV)
                                        {
                                            if ((itemIdentity == AFIdentity.UOMClasses) || (itemIdentity == AFIdentity.UOMClass))
                                            {
                                                processExtInProps = true;
                                            }
                                        }
                                        afExportObject.ExportBuildList(exportInfo, false, processExtInProps);

                                        if (itemParentKey != Guid.Empty)
                                        {
                                            AFObject parentObject = afExportObject.FindParentObject();
                                            exportInfo.ExportObject = parentObject;
                                            if (parentObject == null || itemParentKey != parentObject.ID)
                                            {
                                                itemParentKey = Guid.Empty;
                                            }
                                        }
                                    }
                                    else if (element is AFCollection)
                                    {
                                        IList wrkList = element as AFCollection as IList;
                                        if (wrkList != null)
                                        {
                                            // Recursively build the list of export objects on each collection item
                                            foreach (AFObject o in wrkList)
                                            {
                                                if (exportInfo.UseCSV)
                                                {
                                                    if ((itemIdentity == AFIdentity.UOMClasses) || (itemIdentity == AFIdentity.UOMClass))
                                                    {
                                                        processExtInProps = true;
                                                    }
                                                }
                                                o.ExportBuildList(exportInfo, true, processExtInProps);
                                            }
                                        }
                                    }
                                    else
                                    {
                                        throw new ArgumentException(Resources.ERR_EXPORTARRAY_NOT_RECOGNIZED, "exportObject");
                                    }
                                }
                            }

                            // Resolved once for the whole array, after every element has been
                            // walked.
                            if ((itemIdentity == AFIdentity.UOM) && exportInfo.UseXML)
                            {
                                UnitsOfMeasure.UOM.ExportResolveMappingList(exportInfo);
                            }

                            // If we have a valid identity turn exportedTypeString into an array of type
                            if (itemIdentityString != null)
                            {
                                // For example, an itemIdentityString of "X" gives "X[]". When the
                                // first element set no identity, the CLR array name from above
                                // stays.
                                exportedTypeString = itemIdentityString + "[]";
                            }
                        }
                        else if (exportInfo.UseCSV && exportObject is AFCsvReader)
                        {
                            // Only the header line is read, and only to find the target database.
                            // itemIdentity stays Unknown on this path.
                            AFCsvReader csvReadObject = exportObject as AFCsvReader;

                            // Read header
                            if (csvReadObject.Read())
                            {
                                // Check if first column is IdentityType
                                if (string.Equals(csvReadObject.GetAttribute(CSV_IDENTITY_COL), AFIdentity.Database.ToString(), StringComparison.OrdinalIgnoreCase))
                                {
                                    // Check if the second column is the Name
                                    string dbName = csvReadObject.GetAttribute("Name");
                                    // A database is looked up only when the identity column equals
                                    // the Database identity string (ignoring case) and the Name
                                    // column is non-empty.
                                    if (!string.IsNullOrEmpty(dbName))
                                    {
                                        // Get a reference to the database
                                        database = this.Databases[dbName];
                                    }
                                }

                                // The rest of the header line is skipped whether or not a database
                                // was found.
                                csvReadObject.SkipToEndOfLine();
                            }

                            // Make sure we found a database
                            if (database == null)
                            {
                                // An empty reader, a first row that is not a database, an empty
                                // name, or a lookup that yields null all end here.
                                throw new ArgumentException(Resources.ERR_EXPORT_DB_NOT_FOUND);
                            }
                        }
                        else
                        {
                            // A search sets only the identity. No build list is made here,
                            // database stays null and both IDs stay Guid.Empty.
                            AFElementSearch afElementSearch = exportObject as AFElementSearch;
                            if (afElementSearch != null)
                            {
                                itemIdentity = AFIdentity.Element;
                            }
                            else
                            {
                                AFEventFrameSearch afEventFrameSearch = exportObject as AFEventFrameSearch;
                                if (afEventFrameSearch != null)
                                {
                                    itemIdentity = AFIdentity.EventFrame;
                                }
                                else
                                {
                                    throw new ArgumentException(Resources.ERR_EXPORTOBJECT_NOT_RECOGNIZED, "exportObject");
                                }
                            }
                        }
                    }
                }

                // This tests the useXML argument, not exportInfo.UseXML.
                if (useXML)
                {
                    // For paste operations we implicitly export values for attribute and notification content
                    if (exportInfo.PasteOperation &&
                        (itemIdentity == AFIdentity.Attribute ||
                         itemIdentity == AFIdentity.Attributes ||
                         itemIdentity == AFIdentity.Port ||
                         itemIdentity == AFIdentity.Ports ||
                         itemIdentity == AFIdentity.NotificationContent ||
                         itemIdentity == AFIdentity.NotificationContents))
                    {
                        // DefaultValues is ORed into both the caller's exportMode and
                        // exportInfo.Mode, so the caller sees the same widened mode that the
                        // export uses.
                        exportMode |= PIExportMode.DefaultValues;
                        exportInfo.Mode |= PIExportMode.DefaultValues;
                    }
                }
            }
        }
    }
}
