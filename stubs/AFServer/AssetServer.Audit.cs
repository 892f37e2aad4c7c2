// Stand-in for the asset server: the audit trail. Its entries are the store's change records (every check-in,
// deletion and database change, with the user who made it); the details of an update are the header
// properties it changed.
using System;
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
        /// <summary>The audit trail is kept: the change records are it.</summary>
        private const int AuditEnabled = 1;

        /// <summary>The operations of the audit trail (OSIsoft.AF.Diagnostics.AFAuditTrail.AFOperation).</summary>
        private const int AuditDelete = 1, AuditInsert = 2, AuditUpdateBefore = 3, AuditUpdate = 4;

        public int IsAuditEnabled(out dcServerError err, int clientVersion)
        {
            return Run(out err, false, (data, reply) => AuditEnabled);
        }

        public dcAuditTrail GetAuditTrail(out int isEnabled, out dcServerError err, int clientVersion, DateTime startTime, DateTime endTime, int maxCount, bool getNext)
        {
            return GetAuditTrail2(out isEnabled, out err, clientVersion, startTime, endTime, null, maxCount, getNext);
        }

        /// <summary>The entries of the whole server from the start time (after the entry the sequence value names,
        /// when getNext is set) to the end time, oldest first, at most maxCount (0: all).</summary>
        public dcAuditTrail GetAuditTrail2(out int isEnabled, out dcServerError err, int clientVersion, DateTime startTime, DateTime endTime, byte[] lastSeqVal, int maxCount, bool getNext)
        {
            isEnabled = AuditEnabled;
            return Run(out err, false, (data, reply) => AuditTrail(data, data.Changes, startTime, endTime, lastSeqVal, maxCount, getNext));
        }

        /// <summary>The entries of one object, or of it and everything below it (a database's objects, an
        /// element's descendants), paged as GetAuditTrail2.</summary>
        public dcAuditTrail GetAuditTrailHierarchy(out int isEnabled, out dcServerError err, int clientVersion, Guid objectId, byte objectType, bool includeHierarchy, DateTime startTime, DateTime endTime, byte[] lastSeqVal, int maxCount, bool getNext)
        {
            isEnabled = AuditEnabled;
            return Run(out err, false, (data, reply) =>
            {
                var kind = (dcTopObjects)objectType;
                var ids = new HashSet<Guid> { objectId };
                if (includeHierarchy && kind == dcTopObjects.Element)
                {
                    foreach (var child in Descendants(data, new dcObjectIdentity(Guid.Empty, kind, objectId, null), null))
                        ids.Add(child.Key.ID);
                }
                var changes = data.Changes.Where(c => ids.Contains(c.ObjectID)
                    || (includeHierarchy && (ids.Contains(c.ParentID) || (kind == dcTopObjects.Database && c.DatabaseID == objectId))));
                return AuditTrail(data, changes, startTime, endTime, lastSeqVal, maxCount, getNext);
            });
        }

        /// <summary>The details of the entries of an object at an event time: the name of an added or deleted
        /// object, the old and new values of the properties an update changed.</summary>
        public dcAuditTrailDetail[] GetAuditTrailDetail(out int isEnabled, out dcServerError err, int clientVersion, string childType, DateTime eventTime, string objectId)
        {
            isEnabled = AuditEnabled;
            return Run(out err, false, (data, reply) =>
            {
                var details = new List<dcAuditTrailDetail>();
                foreach (ChangeRecord c in data.Changes.Where(c => string.Equals(c.ObjectID.ToString(), objectId, StringComparison.OrdinalIgnoreCase)
                    && (c.Time == eventTime || c.Time == Utc(eventTime))))
                {
                    int operation = Operation(c.Action);
                    if (operation == AuditUpdate && c.Properties != null && c.Properties.Count > 0)
                    {
                        details.Add(Detail(c, AuditUpdateBefore, c.Properties.Select(p => Property(p.Name, p.Before))));
                        details.Add(Detail(c, AuditUpdate, c.Properties.Select(p => Property(p.Name, p.After))));
                    }
                    else
                        details.Add(Detail(c, operation, operation == AuditUpdate ? Enumerable.Empty<dcAuditTrailDetailTable>() : new[] { Property("Name", c.Name) }));
                }
                return details.ToArray();
            });
        }

        private static dcAuditTrailDetail Detail(ChangeRecord c, int operation, IEnumerable<dcAuditTrailDetailTable> properties)
        {
            return new dcAuditTrailDetail
            {
                EventTime = c.Time,
                ObjectId = c.ObjectID.ToString(),
                ObjectName = c.Name,
                ObjectType = KindName(c.Kind),
                OperationType = operation,
                atTable = properties.ToArray(),
            };
        }

        private static dcAuditTrailDetailTable Property(string name, string value)
        {
            return new dcAuditTrailDetailTable { PropertyName = name, PropertyValue = value };
        }

        private dcAuditTrail AuditTrail(StoreData data, IEnumerable<ChangeRecord> changes, DateTime startTime, DateTime endTime, byte[] lastSeqVal, int maxCount, bool getNext)
        {
            DateTime start = Utc(startTime), end = Utc(endTime);
            long after = getNext ? Sequence(lastSeqVal) : -1;
            var found = changes.Where(c => c.Time <= end && (c.Time > start || (c.Time == start && c.ID > after)))
                .OrderBy(c => c.Time).ThenBy(c => c.ID);
            return new dcAuditTrail
            {
                atTable = (maxCount > 0 ? found.Take(maxCount) : found).Select(c => new dcAuditTrailTable
                {
                    EventTime = c.Time,
                    SeqVal = SequenceValue(c.ID),
                    OperationType = Operation(c.Action),
                    ChildType = KindName(c.Kind),
                    MyAFDatabase = DatabaseName(data, c),
                    ParentPath = ParentPath(data, c),
                    ChildName = c.Name,
                    ChildId = c.ObjectID.ToString(),
                    ChangedByName = c.User,
                }).ToArray(),
            };
        }

        /// <summary>The name of a kind as first declared (later names of the same value are aliases).</summary>
        private static string KindName(dcTopObjects kind)
        {
            return typeof(dcTopObjects).GetFields(BindingFlags.Public | BindingFlags.Static)
                .FirstOrDefault(f => (dcTopObjects)f.GetValue(null) == kind)?.Name ?? kind.ToString();
        }

        /// <summary>A time the client sends in its local time (or as UTC) as UTC.</summary>
        private static DateTime Utc(DateTime time)
        {
            return time.Kind == DateTimeKind.Utc || time == DateTime.MinValue || time == DateTime.MaxValue ? time : time.ToUniversalTime();
        }

        private static int Operation(AFChangeInfoAction action)
        {
            return action == AFChangeInfoAction.Added ? AuditInsert : action == AFChangeInfoAction.Removed ? AuditDelete : AuditUpdate;
        }

        /// <summary>The 10-byte sequence value of an entry: its change number, big-endian in the last 8 bytes.</summary>
        private static byte[] SequenceValue(long id)
        {
            var value = new byte[10];
            for (int i = 9; i >= 2; i--, id >>= 8)
                value[i] = (byte)id;
            return value;
        }

        private static long Sequence(byte[] value)
        {
            long id = 0;
            for (int i = 2; value != null && i < value.Length && i < 10; i++)
                id = (id << 8) | value[i];
            return id;
        }

        private static string DatabaseName(StoreData data, ChangeRecord c)
        {
            return c.DatabaseID == Guid.Empty ? null : NameOf(FindByID(data, dcTopObjects.Database, c.DatabaseID, Guid.Empty)?.Committed);
        }

        /// <summary>The path of the object's parent: the server, its database, and an element's parent elements.</summary>
        private string ParentPath(StoreData data, ChangeRecord c)
        {
            string path = "\\\\" + Host;
            if (c.Kind == dcTopObjects.Database || c.Kind == dcTopObjects.System || c.DatabaseID == Guid.Empty)
                return path;
            path += "\\" + DatabaseName(data, c);
            StoredObject o = c.Kind == dcTopObjects.Element ? FindByID(data, dcTopObjects.Element, c.ObjectID, c.DatabaseID) : null;
            string elementPath = Visible(o, null) == null ? null : PathsOf(data, o, new HashSet<Guid>()).FirstOrDefault();
            int last = elementPath?.LastIndexOf('\\') ?? -1;
            return last > 0 ? path + "\\" + elementPath.Substring(0, last) : path;
        }

        /// <summary>The header members the server stamps (see Stamp): the server's own, not the change's.</summary>
        private static readonly HashSet<string> Stamped = new HashSet<string>(typeof(IdcCheckOutInfoHeader).GetProperties().Select(p => p.Name)
            .Concat(new[] { "Security", "IsAnnotated", "HasMultipleVersions" }));

        /// <summary>The header properties (of plain values) that differ between two copies of an object's header.</summary>
        private static List<ChangedProperty> ChangedProperties(object before, object after)
        {
            var changed = new List<ChangedProperty>();
            if (before == null || after == null || before.GetType() != after.GetType())
                return changed;
            foreach (PropertyInfo p in after.GetType().GetProperties(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                .Where(p => p.IsDefined(typeof(DataMemberAttribute), true) && p.GetIndexParameters().Length == 0 && !Stamped.Contains(p.Name))
                .OrderBy(p => p.Name))
            {
                Type type = Nullable.GetUnderlyingType(p.PropertyType) ?? p.PropertyType;
                if (!(type.IsPrimitive || type.IsEnum || type == typeof(string) || type == typeof(Guid) || type == typeof(DateTime) || type == typeof(decimal)))
                    continue;
                object old = p.GetValue(before, null), now = p.GetValue(after, null);
                if (!Equals(old, now))
                    changed.Add(new ChangedProperty { Name = p.Name, Before = Convert.ToString(old, System.Globalization.CultureInfo.InvariantCulture), After = Convert.ToString(now, System.Globalization.CultureInfo.InvariantCulture) });
            }
            return changed;
        }
    }
}
