// Stand-in for the asset server behind the IAFServer contract (the operations 051's jobs call). One
// AssetServer answers for one host name over that host's store on this machine. The rules it keeps:
// every call returns a dcServerError (error number 0 with the server time on success, else the error
// numbers the client maps in PISystem.FormatException); an object that a user changes is checked out to
// that user on that machine, its changes stay visible to that user and machine only until it is checked
// in (the revision then goes up by one) or the check-out is undone; an object checked out to another user
// or machine cannot be changed.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using OSIsoft.AF;
using OSIsoft.AF.Service;

namespace AFServerStandIn
{
    internal sealed partial class AssetServer
    {
        private static readonly ConcurrentDictionary<string, AssetServer> Servers = new ConcurrentDictionary<string, AssetServer>(StringComparer.OrdinalIgnoreCase);

        /// <summary>The rights the stand-in grants on every object: it keeps no security of its own.</summary>
        internal const int AllRights = (int)(dcSecurityRights.Read | dcSecurityRights.Write | dcSecurityRights.Delete
            | dcSecurityRights.Execute | dcSecurityRights.Admin | dcSecurityRights.ReadData | dcSecurityRights.WriteData
            | dcSecurityRights.Subscribe | dcSecurityRights.SubscribeOthers | dcSecurityRights.Annotate);

        /// <summary>The user every call comes from (the stand-in runs in the caller's process).</summary>
        internal static readonly string UserName = Environment.UserDomainName + "\\" + Environment.UserName;

        private readonly Store _store;

        private AssetServer(string host)
        {
            Host = host;
            _store = new Store(System.IO.Path.Combine(Store.DataFolder, host.ToLowerInvariant()), Seed);
        }

        internal string Host { get; private set; }

        internal static AssetServer ForHost(string host)
        {
            return Servers.GetOrAdd(host ?? string.Empty, h => new AssetServer(h));
        }

        #region Calls and errors

        /// <summary>An error the operation answers with; the store keeps nothing of the failed change.</summary>
        private sealed class ServerErrorException : Exception
        {
            public ServerErrorException(dcServerError error) : base(error.Message) { Error = error; }
            public dcServerError Error { get; private set; }
        }

        private static Exception Fail(dcErrorNumber number, dcTopObjects kind, Guid id, string name, string message = null)
        {
            return new ServerErrorException(new dcServerError
            {
                ErrorNumber = (int)number,
                ObjectType = ObjectTypeOf(kind),
                ID = id,
                ObjectName = name,
                Message = message ?? number + ": " + kind + " '" + name + "' (" + id + ")",
            });
        }

        private static dcObjectType ObjectTypeOf(dcTopObjects kind)
        {
            return Enum.IsDefined(typeof(dcObjectType), (byte)kind) ? (dcObjectType)(byte)kind : dcObjectType.None;
        }

        /// <summary>
        /// Runs an operation over the store (a change when write is set) and gives its error object:
        /// the server time and the op's total count on success, the error on failure (then with the
        /// default result).
        /// </summary>
        private T Run<T>(out dcServerError err, bool write, Func<StoreData, dcServerError, T> op)
        {
            var reply = new dcServerError { ModifyDate = DateTime.UtcNow };
            try
            {
                T result = write ? _store.Write(d => op(d, reply)) : _store.Read(d => op(d, reply));
                err = reply;
                return result;
            }
            catch (ServerErrorException e)
            {
                err = e.Error;
                return default(T);
            }
        }

        private dcServerError Run(bool write, Action<StoreData, dcServerError> op)
        {
            dcServerError err;
            Run(out err, write, (d, r) => { op(d, r); return true; });
            return err;
        }

        #endregion

        #region Reading the dc objects

        internal static object HeaderOf(object data)
        {
            var objectData = data as IdcObjectData;
            return objectData != null ? objectData.Header : data;
        }

        internal static string NameOf(object data)
        {
            var header = HeaderOf(data) as IdcObjectHeader;
            return header != null ? header.Name : null;
        }

        private static readonly ConcurrentDictionary<Tuple<Type, string>, PropertyInfo> Members = new ConcurrentDictionary<Tuple<Type, string>, PropertyInfo>();

        private static PropertyInfo MemberOf(Type type, string name)
        {
            return Members.GetOrAdd(Tuple.Create(type, name),
                k => k.Item1.GetProperty(k.Item2, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic));
        }

        /// <summary>A member of a dc object by name (a header's DatabaseID, OwnerID...), or the default.</summary>
        internal static T Get<T>(object obj, string name)
        {
            if (obj == null)
                return default(T);
            PropertyInfo p = MemberOf(obj.GetType(), name);
            return p != null && typeof(T).IsAssignableFrom(p.PropertyType) ? (T)p.GetValue(obj, null) : default(T);
        }

        private static readonly ConcurrentDictionary<Type, PropertyInfo[]> ArrayMembers = new ConcurrentDictionary<Type, PropertyInfo[]>();

        /// <summary>The array data members of a dc object (its sub-tables: attributes, values, categories...).</summary>
        private static PropertyInfo[] ArrayMembersOf(Type type)
        {
            return ArrayMembers.GetOrAdd(type, t => t.GetProperties(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                .Where(p => p.PropertyType.IsArray && p.PropertyType != typeof(byte[]) && p.IsDefined(typeof(DataMemberAttribute), true))
                .ToArray());
        }

        #endregion

        #region Objects and check-outs

        /// <summary>The kind the store keeps an object under: every category kind is a category.</summary>
        internal static dcTopObjects StoreKind(dcTopObjects kind)
        {
            switch (kind)
            {
                case dcTopObjects.CategoryAnalysis:
                case dcTopObjects.CategoryAttribute:
                case dcTopObjects.CategoryElement:
                case dcTopObjects.CategoryReferenceType:
                case dcTopObjects.CategoryTable:
                case dcTopObjects.CategoryNotificationRule:
                    return dcTopObjects.Category;
                default:
                    return kind;
            }
        }

        private static bool OwnedBy(StoredObject o, string machine)
        {
            return o.CheckOutUser != null && string.Equals(o.CheckOutUser, UserName, StringComparison.OrdinalIgnoreCase)
                && string.Equals(o.CheckOutMachine, machine ?? Environment.MachineName, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>The object as the caller on that machine sees it: with its own pending changes; null when it
        /// does not exist for the caller.</summary>
        internal static object Visible(StoredObject o, string machine)
        {
            if (o == null)
                return null;
            if (OwnedBy(o, machine))
                return o.PendingDelete ? null : (o.Pending ?? o.Committed);
            return o.Committed;
        }

        private static StoredObject FindByID(StoreData data, dcTopObjects kind, Guid id, Guid databaseID)
        {
            kind = StoreKind(kind);
            return data.WithID(id).FirstOrDefault(o => o.Kind == kind && (databaseID == Guid.Empty || o.DatabaseID == Guid.Empty || o.DatabaseID == databaseID));
        }

        /// <summary>The object an identity names: by ID, else by name within its database.</summary>
        internal static StoredObject Find(StoreData data, dcTopObjects kind, Guid id, string name, Guid databaseID, string machine)
        {
            if (id != Guid.Empty)
                return FindByID(data, kind, id, databaseID);
            if (string.IsNullOrEmpty(name))
                return null;
            kind = StoreKind(kind);
            return data.Objects.FirstOrDefault(o => o.Kind == kind && (databaseID == Guid.Empty || o.DatabaseID == databaseID)
                && string.Equals(NameOf(Visible(o, machine)), name, StringComparison.OrdinalIgnoreCase));
        }

        internal static StoredObject Find(StoreData data, dcObjectIdentity identity, string machine)
        {
            return identity == null ? null : Find(data, (dcTopObjects)identity.Type, identity.ID, identity.Name, identity.DatabaseID, machine);
        }

        /// <summary>The objects of a kind that the caller sees, in a database (or all with Guid.Empty).</summary>
        internal static IEnumerable<KeyValuePair<StoredObject, object>> VisibleObjects(StoreData data, dcTopObjects kind, Guid databaseID, string machine)
        {
            kind = StoreKind(kind);
            foreach (StoredObject o in data.Objects)
            {
                if (o.Kind != kind || (databaseID != Guid.Empty && o.DatabaseID != databaseID))
                    continue;
                object view = Visible(o, machine);
                if (view != null)
                    yield return new KeyValuePair<StoredObject, object>(o, view);
            }
        }

        /// <summary>A copy of the object for the caller, its header stamped with the server's fields:
        /// check-out, revision, dates, rights, annotations and versions; an event frame's header says whether it references elements.</summary>
        internal static T Present<T>(StoredObject o, object view, string machine) where T : class
        {
            object copy = DataCopy.Clone(view);
            Stamp(o, HeaderOf(copy), machine);
            var eventFrame = copy as dcEventFrame;
            if (eventFrame != null)
                eventFrame.Header.HasChildElements = eventFrame.ReferencedElements != null && eventFrame.ReferencedElements.Length > 0;
            return copy as T;
        }

        internal static void Stamp(StoredObject o, object header, string machine)
        {
            var checkOut = header as IdcCheckOutInfoHeader;
            if (checkOut != null)
            {
                checkOut.IsCheckedOutToMe = OwnedBy(o, machine);
                checkOut.CheckOutUserName = o.CheckOutUser;
                checkOut.CheckOutMachineName = o.CheckOutMachine;
                checkOut.CheckOutTime = o.IsCheckedOut ? o.CheckOutTime : DateTime.MinValue;
                checkOut.ModifyDate = o.ModifyDate;
                checkOut.RevisionNumber = o.Revision;
            }
            var transactable = header as IdcTransactableHeader;
            if (transactable != null)
                transactable.CreationDate = o.CreationDate;
            var security = header as IdcSecurityHeader;
            if (security != null)
            {
                security.Security = (dcSecurityRights)AllRights;
            }
            var annotated = header as IdcAnnotatedHeader;
            if (annotated != null)
                annotated.IsAnnotated = o.Annotations != null && o.Annotations.Count > 0;
            var version = header as IdcVersionHeader;
            if (version != null)
                version.HasMultipleVersions = o.Versions != null && o.Versions.Count > 0;
        }

        /// <summary>Checks the object out to the caller, or fails when another user or machine has it.</summary>
        private static void CheckOut(StoredObject o, string machine)
        {
            if (OwnedBy(o, machine))
                return;
            if (o.IsCheckedOut)
                throw Locked(o);
            o.CheckOutUser = UserName;
            o.CheckOutMachine = machine ?? Environment.MachineName;
            o.CheckOutTime = DateTime.UtcNow;
            o.Pending = o.Committed == null ? null : DataCopy.Clone(o.Committed);
            o.PendingDelete = false;
        }

        /// <summary>The error for an object checked out to another user, or to the caller on another machine.</summary>
        private static Exception Locked(StoredObject o)
        {
            var e = (ServerErrorException)Fail(dcErrorNumber.CheckedOutToAnotherUser, o.Kind, o.ID, NameOf(o.Pending ?? o.Committed));
            e.Error.LockedByUser = o.CheckOutUser + " (" + o.CheckOutMachine + ")";
            return e;
        }

        private static void ReleaseCheckOut(StoredObject o)
        {
            o.CheckOutUser = null;
            o.CheckOutMachine = null;
            o.CheckOutTime = DateTime.MinValue;
            o.Pending = null;
            o.PendingDelete = false;
        }

        /// <summary>Makes the caller's pending changes of the object the checked-in state.</summary>
        private void Commit(StoreData data, StoredObject o)
        {
            DateTime now = DateTime.UtcNow;
            if (o.PendingDelete)
            {
                RemoveObject(data, o);
                return;
            }
            bool isNew = o.Committed == null;
            object before = o.Committed;
            if (o.Pending != null)
                o.Committed = o.Pending;
            ReleaseCheckOut(o);
            if (o.Committed == null)
            {
                data.Remove(o);
                return;
            }
            o.Revision++;
            o.ModifyDate = now;
            ChangeRecord change = Changed(data, o, isNew ? AFChangeInfoAction.Added : AFChangeInfoAction.Updated);
            if (!isNew)
                change.Properties = ChangedProperties(HeaderOf(before), HeaderOf(o.Committed));
        }

        private void RemoveObject(StoreData data, StoredObject o)
        {
            data.Remove(o);
            if (o.Committed == null)
                return;
            Changed(data, o, AFChangeInfoAction.Removed);
            if (o.Kind == dcTopObjects.Element)
                ForgetElement(data, o.ID);
        }

        private static ChangeRecord Changed(StoreData data, StoredObject o, AFChangeInfoAction action)
        {
            o.ModifyID = ++data.LastChangeID;
            var change = new ChangeRecord
            {
                ID = o.ModifyID,
                Time = DateTime.UtcNow,
                Kind = o.Kind,
                ObjectID = o.ID,
                DatabaseID = o.DatabaseID,
                ParentID = Get<Guid>(HeaderOf(o.Committed), "OwnerID"),
                Action = action,
                User = UserName,
                Name = NameOf(o.Committed),
            };
            data.Changes.Add(change);
            if (data.Changes.Count > KeptChanges)
                data.Changes.RemoveRange(0, data.Changes.Count - KeptChanges);
            return change;
        }

        /// <summary>
        /// Takes the changed objects of a kind into the caller's check-out (ApplyChanges) or straight into the
        /// checked-in state (CheckIn), and deletes the named ones. Each object's header replaces the stored one;
        /// each sub-table the change carries replaces the stored one (element references are merged by their row
        /// state). Returns the caller's rights on each changed object.
        /// </summary>
        private int[] Save<T>(out dcServerError err, dcTopObjects kind, T[] changed, dcObjectIdentity[] deleted, string machine, bool checkIn,
            Action<StoreData, T, string> check = null) where T : class
        {
            return Run(out err, true, (data, reply) => SaveAll(data, reply, kind, changed, deleted, machine, checkIn, check));
        }

        private int[] SaveAll<T>(StoreData data, dcServerError reply, dcTopObjects kind, T[] changed, dcObjectIdentity[] deleted, string machine, bool checkIn,
            Action<StoreData, T, string> check) where T : class
        {
            var touched = new List<StoredObject>();
            var rights = new List<int>();
            var securityIds = new List<long>();
            foreach (T change in changed ?? new T[0])
            {
                if (change == null)
                    continue;
                check?.Invoke(data, change, machine);
                StoredObject o = SaveOne(data, kind, change, machine);
                touched.Add(o);
                rights.Add(AllRights);
                securityIds.Add(DescriptorOf(data, new dcObjectIdentity(o.Kind, o.ID), 0));
            }
            foreach (dcObjectIdentity identity in deleted ?? new dcObjectIdentity[0])
            {
                if (identity == null)
                    continue;
                StoredObject o = Find(data, StoreKind(kind) == dcTopObjects.Category ? (dcTopObjects)identity.Type : kind, identity.ID, identity.Name, identity.DatabaseID, machine);
                if (o == null || Visible(o, machine) == null)
                    throw Fail(dcErrorNumber.ObjectDoesNotExistOnDelete, kind, identity.ID, identity.Name);
                CheckOut(o, machine);
                o.PendingDelete = true;
                touched.Add(o);
            }
            if (checkIn)
            {
                foreach (StoredObject o in touched)
                    Commit(data, o);
            }
            reply.ModifyDate = DateTime.UtcNow;
            reply.SecurityId = securityIds.ToArray();
            return rights.ToArray();
        }

        private StoredObject SaveOne(StoreData data, dcTopObjects kind, object change, string machine)
        {
            var header = (IdcObjectHeader)HeaderOf(change);
            Guid databaseID = Get<Guid>(header, "DatabaseID");
            StoredObject o = FindByID(data, kind, header.UniqueID, databaseID);
            if (o == null)
            {
                o = new StoredObject
                {
                    Kind = StoreKind(kind),
                    ID = header.UniqueID,
                    DatabaseID = databaseID,
                    CreationDate = DateTime.UtcNow,
                    ModifyDate = DateTime.UtcNow,
                };
                CheckUniqueName(data, o, header.Name, change, machine);
                data.Add(o);
            }
            else
            {
                object current = Visible(o, machine);
                if (current == null && o.Committed != null && !OwnedBy(o, machine))
                    throw Fail(dcErrorNumber.ObjectDoesNotExistOnCheckOut, kind, o.ID, header.Name);
                if (!string.Equals(NameOf(current), header.Name, StringComparison.OrdinalIgnoreCase))
                    CheckUniqueName(data, o, header.Name, change, machine);
            }
            CheckOut(o, machine);
            o.Pending = Merge(o.Pending, change);
            o.PendingDelete = false;
            return o;
        }

        /// <summary>Two objects of one kind in one collection cannot share a name.</summary>
        private void CheckUniqueName(StoreData data, StoredObject o, string name, object change, string machine)
        {
            if (string.IsNullOrEmpty(name) || !HasUniqueNames(o.Kind))
                return;
            object scope = UniqueNameScope(o.Kind, change);
            foreach (var other in VisibleObjects(data, o.Kind, o.DatabaseID, machine))
            {
                if (other.Key != o && string.Equals(NameOf(other.Value), name, StringComparison.OrdinalIgnoreCase)
                    && Equals(UniqueNameScope(o.Kind, other.Value), scope))
                    throw Fail(dcErrorNumber.DuplicateUniqueName, o.Kind, o.ID, name);
            }
        }

        private static bool HasUniqueNames(dcTopObjects kind)
        {
            switch (kind)
            {
                case dcTopObjects.Category:
                case dcTopObjects.ElementTemplate:
                case dcTopObjects.EnumerationSet:
                case dcTopObjects.ReferenceType:
                case dcTopObjects.Table:
                case dcTopObjects.TableConnection:
                case dcTopObjects.SecurityIdentity:
                case dcTopObjects.SecurityMapping:
                case dcTopObjects.NotificationContactTemplate:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>Categories are unique per category type only.</summary>
        private static object UniqueNameScope(dcTopObjects kind, object data)
        {
            return kind == dcTopObjects.Category ? (object)Get<byte>(data, "TypeOfCategory") : null;
        }

        /// <summary>The change over the stored object: the change's header and the sub-tables it carries; the
        /// stored sub-tables it leaves out stay.</summary>
        internal static object Merge(object stored, object change)
        {
            if (stored == null || stored.GetType() != change.GetType())
                return change;
            foreach (PropertyInfo p in ArrayMembersOf(change.GetType()))
            {
                var incoming = (Array)p.GetValue(change, null);
                var old = (Array)p.GetValue(stored, null);
                if (incoming == null)
                    p.SetValue(change, old, null);
                else if (p.PropertyType == typeof(dcTypedElementReference[]))
                    p.SetValue(change, MergeReferences((dcTypedElementReference[])old, (dcTypedElementReference[])incoming), null);
            }
            return change;
        }

        /// <summary>Element references carry their own row state: added and updated rows replace the stored row
        /// of the same element and reference type, deleted and removed rows drop it.</summary>
        private static dcTypedElementReference[] MergeReferences(dcTypedElementReference[] old, dcTypedElementReference[] incoming)
        {
            var rows = new List<dcTypedElementReference>(old ?? new dcTypedElementReference[0]);
            foreach (dcTypedElementReference row in incoming)
            {
                rows.RemoveAll(r => r.ID == row.ID && r.ReferenceTypeID == row.ReferenceTypeID);
                if (row.ChangeRowState == dcChangeType.Deleted || row.ChangeRowState == dcChangeType.Removed)
                    continue;
                row.ChangeRowState = dcChangeType.Unchanged;
                if (row.RowID == Guid.Empty)
                    row.RowID = Guid.NewGuid();
                rows.Add(row);
            }
            return rows.ToArray();
        }

        #endregion

        #region Common answers

        /// <summary>One object for the caller, checked out to it when asked; null when it does not exist.</summary>
        private T GetOne<T>(out dcServerError err, dcTopObjects kind, dcObjectIdentity identity, bool checkOut, string machine) where T : class
        {
            return Run(out err, checkOut, (data, reply) =>
            {
                StoredObject o = Find(data, kind, identity?.ID ?? Guid.Empty, identity?.Name, identity?.DatabaseID ?? Guid.Empty, machine);
                object view = Visible(o, machine);
                if (view == null)
                    return null;
                if (checkOut)
                {
                    if (OwnedBy(o, machine))
                        reply.ErrorNumber = (int)dcErrorNumber.ObjectCheckedOutToMe;
                    else
                        CheckOut(o, machine);
                }
                return Present<T>(o, view, machine);
            });
        }

        private T[] GetMany<T>(out dcServerError err, dcTopObjects kind, dcObjectIdentity[] identities, bool checkOut, string machine) where T : class
        {
            return Run(out err, checkOut, (data, reply) =>
            {
                var result = new List<T>();
                foreach (dcObjectIdentity identity in identities ?? new dcObjectIdentity[0])
                {
                    StoredObject o = identity == null ? null : Find(data, kind, identity.ID, identity.Name, identity.DatabaseID, machine);
                    object view = Visible(o, machine);
                    if (view == null)
                        continue;
                    if (checkOut)
                        CheckOut(o, machine);
                    result.Add(Present<T>(o, view, machine));
                }
                return result.ToArray();
            });
        }

        private H[] GetHeaders<H>(out dcServerError err, dcTopObjects kind, dcObjectIdentity[] identities, string machine) where H : class
        {
            return Run(out err, false, (data, reply) =>
            {
                var result = new List<H>();
                foreach (dcObjectIdentity identity in identities ?? new dcObjectIdentity[0])
                {
                    StoredObject o = identity == null ? null : Find(data, kind, identity.ID, identity.Name, identity.DatabaseID, machine);
                    object view = Visible(o, machine);
                    if (view != null)
                        result.Add((H)HeaderOf(Present<object>(o, view, machine)));
                }
                return result.ToArray();
            });
        }

        /// <summary>The headers of the objects a list or a search finds, sorted and paged by the query options;
        /// the total count goes into the reply.</summary>
        private static H[] Page<H>(IEnumerable<KeyValuePair<StoredObject, object>> found, dcQueryOptions query, dcServerError reply, string machine) where H : class
        {
            var headers = found.Select(f => HeaderOf(Present<object>(f.Key, f.Value, machine))).ToList();
            headers = Sort(headers, query);
            reply.TotalCount = headers.Count;
            IEnumerable<object> page = headers;
            if (query != null)
            {
                page = page.Skip(Math.Max(0, query.StartIndex));
                if (query.NumRequested > 0)
                    page = page.Take(query.NumRequested);
            }
            return page.Cast<H>().ToArray();
        }

        /// <summary>Sorts headers by the query's field (OSIsoft.AF.AFSortField: 0 ID, 1 name, 2 type, 3 start
        /// time, 4 end time, ...; names for the rest) and order (0 ascending).</summary>
        private static List<object> Sort(List<object> headers, dcQueryOptions query)
        {
            byte field = query == null ? (byte)1 : query.SortField;
            Func<object, object> key;
            switch (field)
            {
                case 0: key = h => ((IdcObjectHeader)h).UniqueID; break;
                case 3: key = h => Get<DateTime>(h, "StartTime"); break;
                case 4: key = h => Get<DateTime>(h, "EndTime"); break;
                default: key = h => ((IdcObjectHeader)h).Name ?? string.Empty; break;
            }
            IComparer<object> comparer = Comparer<object>.Create((a, b) =>
                a is string ? StringComparer.OrdinalIgnoreCase.Compare(a, b) : Comparer<object>.Default.Compare(a, b));
            return (query != null && query.SortOrder == 1
                ? headers.OrderByDescending(key, comparer)
                : headers.OrderBy(key, comparer)).ToList();
        }

        #endregion
    }
}
