// Stand-in for the asset server: the connection handshake, the system object, the databases and libraries, check-in,
// undo check-out and the check-out lists.
using System;
using System.Collections.Generic;
using System.Linq;
using OSIsoft.AF;
using OSIsoft.AF.Service;

namespace AFServerStandIn
{
    internal sealed partial class AssetServer
    {
        /// <summary>The server and schema version the stand-in reports (the client's own level, so the client
        /// uses its newest forms of each call); "2.10.0.90" is its product version.</summary>
        internal const int ServerVersion = 210000090;
        private const string ServerVersionString = "2.10.0.90";

        /// <summary>What the stand-in answers for: analyses, (legacy) notifications, models, sandboxes (check-out),
        /// event frames with captured values, element searches by attribute, table connections and parameters,
        /// security identities, hidden/excluded attributes, query searches, attribute traits, element versions, and
        /// event frame acknowledgements with annotations.</summary>
        private const dcServerFeatures Features = dcServerFeatures.Analysis | dcServerFeatures.Notification | dcServerFeatures.NotificationTemplate
            | dcServerFeatures.Model | dcServerFeatures.EventFrame | dcServerFeatures.EFAttributeValueCapture | dcServerFeatures.FindElementsByAttribute
            | dcServerFeatures.EndTimeSearch | dcServerFeatures.TableTimeColumn | dcServerFeatures.TableConnection
            | dcServerFeatures.TableParameters | dcServerFeatures.InProgressSearch | dcServerFeatures.SecurityIdentity
            | dcServerFeatures.HiddenAndExcludedAttributes | dcServerFeatures.QuerySearch | dcServerFeatures.AttributeTrait
            | dcServerFeatures.Versioning | dcServerFeatures.EventFrameAcknowledgement;

        private const dcServerFeatures2 Features2 = dcServerFeatures2.ModifyAttributeDescription | dcServerFeatures2.QuerySearchAttribute;

        private StoreData Seed()
        {
            DateTime now = DateTime.UtcNow;
            var data = new StoreData();
            data.System = new dcSystem
            {
                Header = new dcSystemHeader
                {
                    ID = Guid.NewGuid(),
                    Name = Host,
                    Description = "Asset server stand-in on this machine",
                    FQDN = Host,
                    TimeZoneId = TimeZoneInfo.Local.Id,
                    SupportsDaylightSavingTime = TimeZoneInfo.Local.SupportsDaylightSavingTime,
                    FileMaxLength = 16 * 1024 * 1024,
                    IdleTimeout = 0,
                    StreamedPort = 5459,
                    LastModifyDate = now,
                },
            };
            SeedUOMDatabase(data, now);
            SeedSecurity(data, now);
            Guid configuration = dcServerCommon.ConfigurationDatabaseID;
            data.Add(new StoredObject
            {
                Kind = dcTopObjects.Database,
                ID = configuration,
                DatabaseID = configuration,
                Committed = new dcDatabase { Header = new dcDatabaseHeader { ID = configuration, Name = "Configuration", Description = "Settings of the server's services", SecurityDescriptorID = AdministratorsSDID } },
                Revision = 1,
                CreationDate = now,
                ModifyDate = now,
            });
            SeedReferenceTypes(data, configuration, now);
            return data;
        }

        #region Handshake

        public bool GetSystemVersions(out int[] compatibilityNumbers, out string[] VersionStrings, out int errNumber, int clientVersion)
        {
            // The versions, feature flags and signature level are fixed constants, and
            // clientVersion is ignored. A real asset server reports the release and features it
            // actually runs.
            compatibilityNumbers = new[] { ServerVersion, ServerVersion, (int)Features, (int)OSIsoft.AF.AFVerifySignatureLevel.AllowUnsigned, (int)Features2 };
            VersionStrings = new[] { ServerVersionString, ServerVersionString, Host, UserName };
            errNumber = 0;
            return true;
        }

        /// <summary>The stand-in is no collective: no status (null).</summary>
        public dcCollective ReportServerStatus(out dcServerError err, int clientVersion, string machineName, dcCollectiveMember secondaryStatus)
        {
            // The result is null whatever machineName and secondaryStatus are passed. A real
            // server that belongs to a collective reports the collective's status here.
            return Run<dcCollective>(out err, false, (data, reply) => null);
        }

        public dcCollective GetCollective(out dcServerError err, int clientVersion, string machineName)
        {
            return Run<dcCollective>(out err, false, (data, reply) => null);
        }

        #endregion

        #region System

        public dcSystem GetSystem(out dcServerError err, int clientVersion, dcObjectIdentity system)
        {
            return Run(out err, false, (data, reply) =>
            {
                dcSystem result = DataCopy.Clone(data.System);
                result.Header.ServerTime = DateTime.UtcNow;
                // Every caller gets the same rights value here, whoever they are. A real server
                // works out the rights from the caller's identity and the security settings.
                result.Header.Security = AllRights;
                result.CollectionSecurity = CollectionRights();
                result.CurrentSecurityIdentities = CurrentIdentities(data);
                result.Assemblies = data.Assemblies.Select(a => AssemblyHeader(a, false)).ToArray();
                result.DataReferences = PlugIns(data, OSIsoft.AF.AFPlugIn.PlugInType.DataReference);
                result.AnalysisRules = PlugIns(data, OSIsoft.AF.AFPlugIn.PlugInType.AnalysisRule);
                result.TimeRules = PlugIns(data, OSIsoft.AF.AFPlugIn.PlugInType.TimeRule);
                result.DeliveryChannels = PlugIns(data, OSIsoft.AF.AFPlugIn.PlugInType.DeliveryChannel);
                return result;
            });
        }

        /// <summary>The system's own settings (description, default database, directory settings, extended
        /// properties, delivery formats); its name and its lists of plug-ins stay the server's.</summary>
        public dcServerError ApplyChangesSystem(int clientVersion, dcSystem system, string machineName)
        {
            return Run(true, (data, reply) =>
            {
                dcSystemHeader stored = data.System.Header;
                dcSystemHeader changed = system.Header;
                if (changed != null)
                {
                    stored.Description = changed.Description;
                    stored.DefaultDatabaseID = changed.DefaultDatabaseID;
                    stored.DomainController = changed.DomainController;
                    stored.UserFolder = changed.UserFolder;
                    stored.ImpersonateUser = changed.ImpersonateUser;
                    stored.ReturnPersons = changed.ReturnPersons;
                    stored.UseGlobalCatalog = changed.UseGlobalCatalog;
                }
                if (system.ExtendedProperties != null)
                    data.System.ExtendedProperties = system.ExtendedProperties;
                if (system.DeliveryFormats != null)
                    data.System.DeliveryFormats = system.DeliveryFormats;
                stored.LastModifyDate = reply.ModifyDate;
                stored.LastModifyID = ++data.LastChangeID;
            });
        }

        /// <summary>
        /// Checks in the system's own objects (contacts, identities...) the caller has checked out on that machine:
        /// what the system's check-out list reports as checked out to the caller. The system's settings take effect
        /// when applied.
        /// </summary>
        public dcServerError CheckInSystem(int clientVersion, dcObjectIdentity checkInSystem, string machineName)
        {
            return Run(true, (data, reply) =>
            {
                foreach (StoredObject o in data.Objects.Where(x => x.DatabaseID == Guid.Empty && OwnedBy(x, machineName)).ToList())
                    Commit(data, o);
                reply.ModifyDate = DateTime.UtcNow;
            });
        }

        private static dcSecurityRightsListItem[] CollectionRights()
        {
            return Enum.GetValues(typeof(OSIsoft.AF.AFSecurityItem)).Cast<OSIsoft.AF.AFSecurityItem>().Distinct()
                .Where(i => i != OSIsoft.AF.AFSecurityItem.Default)
                .Select(i => new dcSecurityRightsListItem { SecurityItem = (byte)i, SecurityRights = AllRights, SecurityDescriptorID = AdministratorsSDID })
                .ToArray();
        }

        #endregion

        #region Databases

        public dcDatabaseHeader[] GetDatabaseList(out bool bFullUpdate, out DateTime returnTime, out dcServerError err, int clientVersion, DateTime sinceTime, dcQueryOptions query)
        {
            // bFullUpdate is always true and sinceTime is ignored, so every call sends back the
            // whole database list instead of only what changed since that time.
            bFullUpdate = true;
            returnTime = DateTime.UtcNow;
            return Run(out err, false, (data, reply) =>
                Page<dcDatabaseHeader>(VisibleObjects(data, dcTopObjects.Database, Guid.Empty, null), query, reply, null));
        }

        /// <summary>The system's libraries: the store's objects of that kind (no caller here saves one).</summary>
        public dcLibrary[] GetLibraryList(out bool bFullUpdate, out DateTime returnTime, out dcServerError err, int clientVersion, dcObjectIdentity parent, DateTime sinceTime, dcQueryOptions query)
        {
            // As with the database list, sinceTime is ignored and the full list is always
            // returned.
            bFullUpdate = true;
            returnTime = DateTime.UtcNow;
            return Run(out err, false, (data, reply) =>
                VisibleObjects(data, dcTopObjects.Library, Guid.Empty, null).Select(l => Present<dcLibrary>(l.Key, l.Value, null)).ToArray());
        }

        public dcDatabaseHeader[] FindDatabase(out dcServerError err, int clientVersion, string queryString, int fields, dcQueryOptions query)
        {
            return Run(out err, false, (data, reply) =>
                Page<dcDatabaseHeader>(VisibleObjects(data, dcTopObjects.Database, Guid.Empty, null)
                    .Where(d => Matches(d.Value, queryString, fields)), query, reply, null));
        }

        public dcDatabase GetDatabase(out dcServerError err, int clientVersion, dcObjectIdentity database, string machineName)
        {
            return Run(out err, false, (data, reply) =>
            {
                StoredObject o = Find(data, dcTopObjects.Database, database.ID, database.Name, Guid.Empty, machineName);
                object view = Visible(o, machineName);
                if (view == null)
                    return null;
                dcDatabase result = Present<dcDatabase>(o, view, machineName);
                result.CollectionSecurity = CollectionRights();
                result.Header.LastModifyDate = o.ModifyDate;
                result.Header.LastModifyID = data.LastChangeID;
                return result;
            });
        }

        /// <summary>
        /// Creates, renames or changes a database, or deletes one with all its objects. A database is no
        /// checked-out object: the change takes effect at once.
        /// </summary>
        public int ApplyChangesDatabase(out dcServerError err, int clientVersion, dcDatabase database, dcObjectIdentity deleteDatabase, string machineName)
        {
            return Run(out err, true, (data, reply) =>
            {
                if (deleteDatabase != null)
                {
                    StoredObject o = Find(data, dcTopObjects.Database, deleteDatabase.ID, deleteDatabase.Name, Guid.Empty, machineName);
                    if (o == null)
                        throw Fail(dcErrorNumber.DatabaseDoesNotExist, dcTopObjects.Database, deleteDatabase.ID, deleteDatabase.Name);
                    foreach (StoredObject inside in data.Objects.Where(x => x.DatabaseID == o.ID && x != o).ToList())
                        data.Remove(inside);
                    RemoveObject(data, o);
                    if (data.System.Header.DefaultDatabaseID == o.ID)
                        data.System.Header.DefaultDatabaseID = Guid.Empty;
                }
                if (database != null)
                {
                    dcDatabaseHeader header = database.Header;
                    StoredObject o = FindByID(data, dcTopObjects.Database, header.ID, Guid.Empty);
                    foreach (var other in VisibleObjects(data, dcTopObjects.Database, Guid.Empty, null))
                    {
                        if (other.Key != o && string.Equals(NameOf(other.Value), header.Name, StringComparison.OrdinalIgnoreCase))
                            throw Fail(dcErrorNumber.DuplicateUniqueName, dcTopObjects.Database, header.ID, header.Name);
                    }
                    bool isNew = o == null;
                    if (isNew)
                    {
                        o = new StoredObject { Kind = dcTopObjects.Database, ID = header.ID, CreationDate = reply.ModifyDate };
                        data.Add(o);
                        SeedReferenceTypes(data, o.ID, reply.ModifyDate);
                    }
                    o.Committed = Merge(o.Committed, database);
                    o.DatabaseID = o.ID;
                    o.Revision++;
                    o.ModifyDate = reply.ModifyDate;
                    Changed(data, o, isNew ? AFChangeInfoAction.Added : AFChangeInfoAction.Updated);
                }
                return AllRights;
            });
        }

        /// <summary>Checks in everything the caller has checked out on that machine in the database.</summary>
        public dcServerError CheckInDatabase(int clientVersion, dcObjectIdentity checkInDatabase, string machineName)
        {
            return Run(true, (data, reply) =>
            {
                StoredObject db = Find(data, dcTopObjects.Database, checkInDatabase.ID, checkInDatabase.Name, Guid.Empty, machineName);
                if (db == null)
                    throw Fail(dcErrorNumber.DatabaseDoesNotExist, dcTopObjects.Database, checkInDatabase.ID, checkInDatabase.Name);
                foreach (StoredObject o in data.Objects.Where(x => x.DatabaseID == db.ID && OwnedBy(x, machineName)).ToList())
                    Commit(data, o);
                reply.ModifyDate = DateTime.UtcNow;
            });
        }

        #endregion

        #region Check-in, undo check-out, check-out lists

        /// <summary>Checks in the caller's changes of the named objects (the UOM database among them is reported
        /// by the result).</summary>
        public bool CheckIn(out dcServerError err, int clientVersion, dcObjectIdentity[] checkInObjects, string machineName)
        {
            return Run(out err, true, (data, reply) =>
            {
                bool uom = false;
                foreach (dcObjectIdentity identity in checkInObjects ?? new dcObjectIdentity[0])
                {
                    if (identity == null)
                        continue;
                    StoredObject o = Find(data, (dcTopObjects)identity.Type, identity.ID, identity.Name, identity.DatabaseID, machineName);
                    if (o == null)
                        continue;
                    if (!OwnedBy(o, machineName))
                    {
                        if (o.IsCheckedOut)
                            throw Locked(o);
                        continue;
                    }
                    uom |= o.Kind == dcTopObjects.UOMDatabase;
                    Commit(data, o);
                }
                reply.ModifyDate = DateTime.UtcNow;
                return uom;
            });
        }

        /// <summary>Drops the pending changes of an object checked out to the caller (with force, also of another
        /// user's check-out), or of all such objects of a database; an object never checked in is removed.</summary>
        public dcServerError UndoCheckOut(int clientVersion, dcObjectIdentity undoCheckOutObject, bool forceUndoCheckOut)
        {
            return Run(true, (data, reply) =>
            {
                var kind = (dcTopObjects)undoCheckOutObject.Type;
                StoredObject o = Find(data, kind, undoCheckOutObject.ID, undoCheckOutObject.Name, undoCheckOutObject.DatabaseID, null);
                if (o == null)
                    throw Fail(dcErrorNumber.ObjectDoesNotExistOnUndoCheckout, kind, undoCheckOutObject.ID, undoCheckOutObject.Name);
                // A database stands for itself and its objects checked out to the caller (with force, to anyone).
                List<StoredObject> undone = o.Kind != dcTopObjects.Database ? new List<StoredObject> { o }
                    : data.Objects.Where(x => (x == o || x.DatabaseID == o.ID) && x.IsCheckedOut
                        && (forceUndoCheckOut || string.Equals(x.CheckOutUser, UserName, StringComparison.OrdinalIgnoreCase))).ToList();
                foreach (StoredObject x in undone)
                {
                    if (!x.IsCheckedOut)
                        continue;
                    if (!forceUndoCheckOut && !string.Equals(x.CheckOutUser, UserName, StringComparison.OrdinalIgnoreCase))
                        throw Locked(x);
                    if (x.Committed == null)
                        data.Remove(x);
                    else
                        ReleaseCheckOut(x);
                }
            });
        }

        public dcCheckOutInfo[] GetCheckOutInfo(out dcServerError err, int clientVersion, bool allUsers, dcObjectIdentity database, DateTime queryDate)
        {
            return GetCheckOutInfo2(out err, clientVersion, allUsers, false, database);
        }

        /// <summary>The objects checked out (to the caller, or to anyone with allUsers) in a database (for the system's
        /// identity: the system's own objects), or in every database when asked.</summary>
        public dcCheckOutInfo[] GetCheckOutInfo2(out dcServerError err, int clientVersion, bool allUsers, bool allDatabases, dcObjectIdentity objectID)
        {
            return Run(out err, false, (data, reply) =>
            {
                Guid databaseID = objectID != null && (dcTopObjects)objectID.Type == dcTopObjects.Database ? objectID.ID : Guid.Empty;
                var result = new List<dcCheckOutInfo>();
                foreach (StoredObject o in data.Objects)
                {
                    if (!o.IsCheckedOut || (!allUsers && !string.Equals(o.CheckOutUser, UserName, StringComparison.OrdinalIgnoreCase)))
                        continue;
                    if (!allDatabases && o.DatabaseID != databaseID)
                        continue;
                    result.Add(new dcCheckOutInfo
                    {
                        ID = o.ID,
                        Name = NameOf(o.Pending ?? o.Committed),
                        DatabaseID = o.DatabaseID,
                        Identity = (byte)o.Kind,
                        CheckOutUserName = o.CheckOutUser,
                        CheckOutMachineName = o.CheckOutMachine,
                        CheckOutDate = o.CheckOutTime,
                        IsCheckedOutToMe = string.Equals(o.CheckOutUser, UserName, StringComparison.OrdinalIgnoreCase)
                            && string.Equals(o.CheckOutMachine, Environment.MachineName, StringComparison.OrdinalIgnoreCase),
                        RevisionNumber = o.Revision,
                    });
                }
                reply.TotalCount = result.Count;
                return result.ToArray();
            });
        }

        /// <summary>A name not yet used under the parent: the base name, else the base name with the first free
        /// number.</summary>
        public string ReserveName(out dcServerError err, int clientVersion, Guid parentKey, byte type, string baseName)
        {
            return Run(out err, false, (data, reply) =>
            {
                var used = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
                foreach (StoredObject o in data.Objects)
                {
                    // A name still pending (created, not yet checked in) is taken too; system-level objects
                    // (no database, e.g. notification contact templates) are reserved under the system's ID.
                    object view = Visible(o, null) ?? (o.PendingDelete ? null : o.Pending);
                    if (view != null && (o.DatabaseID == parentKey || Get<Guid>(HeaderOf(view), "OwnerID") == parentKey
                        || (o.DatabaseID == Guid.Empty && parentKey == data.System.Header.ID)))
                        used.Add(NameOf(view) ?? string.Empty);
                }
                if (!used.Contains(baseName.TrimEnd())) // the client trims the name it gets ("New Group *" → "New Group ")
                    return baseName;
                for (int i = 1; ; i++)
                {
                    string name = baseName + i.ToString(System.Globalization.CultureInfo.InvariantCulture);
                    if (!used.Contains(name))
                        return name;
                }
            });
        }

        /// <summary>The first of a block of keys no other call gets.</summary>
        public long GetReservedKeys(out dcServerError err, int clientVersion, int blocksize, byte identity)
        {
            return Run(out err, true, (data, reply) =>
            {
                long first = data.NextKey + 1;
                data.NextKey += Math.Max(1, blocksize);
                return first;
            });
        }

        /// <summary>How many objects of each kind the database (or the system) holds.</summary>
        public dcObjectCount[] GetObjectCounts(out dcServerError err, int clientVersion, dcObjectIdentity objectID)
        {
            return Run(out err, false, (data, reply) =>
            {
                Guid databaseID = objectID != null && (dcTopObjects)objectID.Type == dcTopObjects.Database ? objectID.ID : Guid.Empty;
                return data.Objects.Where(o => o.Kind != dcTopObjects.Database && (databaseID == Guid.Empty || o.DatabaseID == databaseID) && Visible(o, null) != null)
                    .GroupBy(o => o.Kind)
                    .Select(g => new dcObjectCount { Type = (byte)g.Key, Count = g.Count() })
                    .ToArray();
            });
        }

        #endregion

        /// <summary>Whether a name or description matches a search pattern with * and ? (fields: 1 name,
        /// 2 description; 0 means the name).</summary>
        internal static bool Matches(object data, string pattern, int fields)
        {
            if (string.IsNullOrEmpty(pattern) || pattern == "*")
                return true;
            object header = HeaderOf(data);
            if ((fields & 1) != 0 || fields == 0)
            {
                if (Like(NameOf(data), pattern))
                    return true;
            }
            if ((fields & 2) != 0 && Like(Get<string>(header, "Description"), pattern))
                return true;
            return false;
        }

        internal static bool Like(string value, string pattern)
        {
            if (value == null)
                return false;
            string regex = "^" + System.Text.RegularExpressions.Regex.Escape(pattern).Replace("\\*", ".*").Replace("\\?", ".") + "$";
            return System.Text.RegularExpressions.Regex.IsMatch(value, regex, System.Text.RegularExpressions.RegexOptions.IgnoreCase | System.Text.RegularExpressions.RegexOptions.Singleline);
        }
    }
}
