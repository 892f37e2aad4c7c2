// Stand-in for the asset server: event frames (root event frames of a database have no parent; the others
// are children of their parent event frame), their time searches, acknowledgement and locking.
using System;
using System.Collections.Generic;
using System.Linq;
using OSIsoft.AF.Asset;
using OSIsoft.AF;
using OSIsoft.AF.Service;

namespace AFServerStandIn
{
    internal sealed partial class AssetServer
    {
        public dcEventFrame GetEventFrame(out dcObjectIdentity[] checkedOutObjects, out dcServerError err, int clientVersion, dcObjectIdentity objectID, bool checkOut, string machineName)
        {
            dcEventFrame eventFrame = GetOne<dcEventFrame>(out err, dcTopObjects.EventFrame, objectID, checkOut, machineName);
            checkedOutObjects = checkOut && eventFrame != null
                ? new[] { new dcObjectIdentity(eventFrame.Header.DatabaseID, dcTopObjects.EventFrame, eventFrame.Header.ID, eventFrame.Header.Name) }
                : new dcObjectIdentity[0];
            return eventFrame;
        }

        public dcEventFrame[] GetEventFrames(out dcServerError err, int clientVersion, dcObjectIdentity[] objectIDs, bool checkOut, string machineName)
        {
            return GetMany<dcEventFrame>(out err, dcTopObjects.EventFrame, objectIDs, checkOut, machineName);
        }

        public dcEventFrameHeader[] GetEventFrameHeaders(out dcServerError err, int clientVersion, dcObjectIdentity[] objectIDs)
        {
            return Run(out err, false, (data, reply) => (objectIDs ?? new dcObjectIdentity[0])
                .Select(i => i == null ? null : Find(data, dcTopObjects.EventFrame, i.ID, i.Name, i.DatabaseID, null))
                .Where(o => Visible(o, null) != null)
                .Select(o => EventFrameHeader(data, o, null)).ToArray());
        }

        /// <summary>Changes go into the caller's check-out like those of other objects: none is checked in here.</summary>
        public int[] ApplyChangesEventFrame(out dcObjectIdentity[] checkedInObjects, out dcServerError err, int clientVersion, dcEventFrame[] changed, dcObjectIdentity[] deleted, string machineName)
        {
            checkedInObjects = new dcObjectIdentity[0];
            return Save(out err, dcTopObjects.EventFrame, changed, deleted, machineName, false, CheckEventFrame);
        }

        public int[] CheckInEventFrame(out bool bCheckedInUOMDatabase, out dcServerError err, int clientVersion, dcEventFrame[] changed, dcObjectIdentity[] deleted, string machineName)
        {
            bCheckedInUOMDatabase = false;
            return Save(out err, dcTopObjects.EventFrame, changed, deleted, machineName, true, CheckEventFrame);
        }

        /// <summary>An event frame cannot end before it starts, and a locked one cannot change.</summary>
        private static void CheckEventFrame(StoreData data, dcEventFrame eventFrame, string machineName)
        {
            dcEventFrameHeader header = eventFrame.Header;
            if (header.EndTime < header.StartTime)
                throw Fail(dcErrorNumber.StartTimeLaterThanEndTime, dcTopObjects.EventFrame, header.ID, header.Name);
            var stored = Visible(FindByID(data, dcTopObjects.EventFrame, header.ID, header.DatabaseID), machineName) as dcEventFrame;
            if (stored != null && stored.Header.IsLocked && header.IsLocked)
                throw Fail(dcErrorNumber.ObjectIsLocked, dcTopObjects.EventFrame, header.ID, header.Name);
        }

        private static dcEventFrameHeader EventFrameHeader(StoreData data, StoredObject o, string machine)
        {
            var eventFrame = (dcEventFrame)Visible(o, machine);
            dcEventFrameHeader header = DataCopy.Clone(eventFrame.Header);
            Stamp(o, header, machine);
            header.IsRoot = header.ParentID == Guid.Empty;
            header.HasChildElements = eventFrame.ReferencedElements != null && eventFrame.ReferencedElements.Length > 0;
            header.HasChildEventFrames = VisibleObjects(data, dcTopObjects.EventFrame, o.DatabaseID, machine)
                .Any(f => ((dcEventFrame)f.Value).Header.ParentID == o.ID);
            return header;
        }

        private static dcEventFrameHeader[] PageEventFrames(StoreData data, IEnumerable<KeyValuePair<StoredObject, object>> found, dcQueryOptions query, dcServerError reply)
        {
            var list = found.ToList();
            var headers = Sort(list.Select(f => (object)EventFrameHeader(data, f.Key, null)).ToList(), query);
            reply.TotalCount = headers.Count;
            return headers.Skip(query?.StartIndex ?? 0).Take(query != null && query.NumRequested > 0 ? query.NumRequested : int.MaxValue)
                .Cast<dcEventFrameHeader>().ToArray();
        }

        /// <summary>The event frames below a database (its roots) or an event frame (its children); of a template
        /// (collection types 2 and 3, with the derived templates' for 3).</summary>
        public dcEventFrameHeader[] GetEventFrameList(out bool bFullUpdate, out DateTime returnTime, out dcServerError err, int clientVersion, byte collectionType, dcObjectIdentity parent, DateTime sinceTime, dcQueryOptions query)
        {
            bFullUpdate = true;
            returnTime = DateTime.UtcNow;
            return Run(out err, false, (data, reply) =>
            {
                var all = VisibleObjects(data, dcTopObjects.EventFrame, DatabaseOf(parent), null);
                IEnumerable<KeyValuePair<StoredObject, object>> found;
                if (collectionType == (byte)dcEventFrameCollections.DerivedEventFrames || collectionType == (byte)dcEventFrameCollections.DerivedEventFramesIndirect)
                {
                    var templates = collectionType == (byte)dcEventFrameCollections.DerivedEventFramesIndirect ? DerivedTemplates(data, parent.ID) : new HashSet<Guid> { parent.ID };
                    found = all.Where(f => templates.Contains(((dcEventFrame)f.Value).Header.PrimaryTemplateID));
                }
                else
                {
                    Guid parentID = (dcTopObjects)parent.Type == dcTopObjects.EventFrame ? parent.ID : Guid.Empty;
                    found = all.Where(f => ((dcEventFrame)f.Value).Header.ParentID == parentID);
                }
                return PageEventFrames(data, found, query, reply);
            });
        }

        /// <summary>The event frames below the root (its children, or all below it) matching the name or
        /// description pattern.</summary>
        public dcEventFrameHeader[] FindEventFrames(out dcServerError err, int clientVersion, dcObjectIdentity rootObject, bool recurseHierarchy, string queryString, int fields, dcQueryOptions query)
        {
            return Run(out err, false, (data, reply) =>
                PageEventFrames(data, EventFramesBelow(data, rootObject, recurseHierarchy).Where(f => Matches(f.Value, queryString, fields)), query, reply));
        }

        public dcEventFrameHeader[] FindEventFramesByTime(out dcServerError err, int clientVersion, dcObjectIdentity parent, bool recurseHierarchy, byte searchMode, dcQueryOptions queryOptions, DateTime startTime, DateTime endTime, string nameFilter, string referencedElementNameFilter, Guid CategoryID, Guid TemplateID, dcDurationQuery[] durationQuery)
        {
            return FindEventFramesByTime2(out err, clientVersion, parent, recurseHierarchy, searchMode, queryOptions, startTime, endTime, nameFilter, referencedElementNameFilter, CategoryID, TemplateID, Guid.Empty, durationQuery);
        }

        /// <summary>
        /// The event frames by time (OSIsoft.AF.Asset.AFSearchMode): start (StartInclusive), end (EndInclusive) or
        /// both (Inclusive) within start..end, overlapping it (Overlapped, None), started in it and not ended
        /// (InProgress), or starting before / starting after / ending after the start time, nearest first; with name,
        /// category, template and duration filters.
        /// </summary>
        public dcEventFrameHeader[] FindEventFramesByTime2(out dcServerError err, int clientVersion, dcObjectIdentity parent, bool recurseHierarchy, byte searchMode, dcQueryOptions queryOptions, DateTime startTime, DateTime endTime, string nameFilter, string referencedElementNameFilter, Guid CategoryID, Guid TemplateID, Guid referencedElementTemplateID, dcDurationQuery[] durationQuery)
        {
            return Run(out err, false, (data, reply) =>
            {
                var mode = (AFSearchMode)searchMode;
                // This stub ignores referencedElementNameFilter and referencedElementTemplateID,
                // so it never narrows the result by the elements an event frame references; the AF
                // server keeps only the event frames whose referenced elements match them.
                var found = EventFramesBelow(data, parent, recurseHierarchy).Where(f =>
                {
                    dcEventFrameHeader h = ((dcEventFrame)f.Value).Header;
                    bool inTime;
                    switch (mode)
                    {
                        case AFSearchMode.StartInclusive: inTime = h.StartTime >= startTime && h.StartTime <= endTime; break;
                        case AFSearchMode.EndInclusive: inTime = h.EndTime >= startTime && h.EndTime <= endTime; break;
                        case AFSearchMode.Inclusive: inTime = h.StartTime >= startTime && h.EndTime <= endTime; break;
                        case AFSearchMode.InProgress: inTime = h.EndTime == DateTime.MaxValue && h.StartTime >= startTime && h.StartTime <= endTime; break;
                        case AFSearchMode.BackwardFromStartTime: inTime = h.StartTime <= startTime; break;
                        case AFSearchMode.ForwardFromStartTime: inTime = h.StartTime >= startTime; break;
                        case AFSearchMode.ForwardFromEndTime: inTime = h.EndTime >= startTime && h.EndTime != DateTime.MaxValue; break;
                        default: inTime = h.StartTime <= endTime && h.EndTime >= startTime; break;
                    }
                    return inTime
                        && (string.IsNullOrEmpty(nameFilter) || Like(h.Name, nameFilter))
                        && (CategoryID == Guid.Empty || HasCategory(f.Value, CategoryID))
                        && (TemplateID == Guid.Empty || h.PrimaryTemplateID == TemplateID)
                        && (durationQuery ?? new dcDurationQuery[0]).All(d => CompareDuration(h, d));
                }).ToList();
                // The order asked for (start or end time, descending) wins over the one the mode implies.
                var sortField = (AFSortField)(queryOptions?.SortField ?? 0);
                bool byEnd = sortField == AFSortField.EndTime
                    || (sortField != AFSortField.StartTime && (mode == AFSearchMode.ForwardFromEndTime || mode == AFSearchMode.EndInclusive));
                bool descending = mode == AFSearchMode.BackwardFromStartTime
                    || ((sortField == AFSortField.StartTime || sortField == AFSortField.EndTime) && (AFSortOrder)queryOptions.SortOrder == AFSortOrder.Descending);
                Func<KeyValuePair<StoredObject, object>, DateTime> time = f => byEnd ? ((dcEventFrame)f.Value).Header.EndTime : ((dcEventFrame)f.Value).Header.StartTime;
                var ordered = (descending ? found.OrderByDescending(time) : found.OrderBy(time)).ToList();
                reply.TotalCount = ordered.Count;
                return ordered.Skip(queryOptions?.StartIndex ?? 0).Take(queryOptions != null && queryOptions.NumRequested > 0 ? queryOptions.NumRequested : int.MaxValue)
                    .Select(f => EventFrameHeader(data, f.Key, null)).ToArray();
            });
        }

        private static bool CompareDuration(dcEventFrameHeader h, dcDurationQuery query)
        {
            if (h.EndTime == DateTime.MaxValue)
                return false;
            int c = (h.EndTime - h.StartTime).CompareTo(query.Duration);
            switch ((dcSearchOperator)query.Operator)
            {
                case dcSearchOperator.NotEqual: return c != 0;
                case dcSearchOperator.LessThan: return c < 0;
                case dcSearchOperator.LessThanOrEqual: return c <= 0;
                case dcSearchOperator.GreaterThan: return c > 0;
                case dcSearchOperator.GreaterThanOrEqual: return c >= 0;
                default: return c == 0;
            }
        }

        /// <summary>The event frames of a database (all, or its roots) or below an event frame (its children, or all
        /// its descendants).</summary>
        private static List<KeyValuePair<StoredObject, object>> EventFramesBelow(StoreData data, dcObjectIdentity root, bool recurse)
        {
            var all = VisibleObjects(data, dcTopObjects.EventFrame, DatabaseOf(root), null).ToList();
            Guid rootID = root != null && (dcTopObjects)root.Type == dcTopObjects.EventFrame ? root.ID : Guid.Empty;
            if (rootID == Guid.Empty && recurse)
                return all;
            var result = new List<KeyValuePair<StoredObject, object>>();
            var parents = new HashSet<Guid> { rootID };
            for (bool grew = true; grew;)
            {
                grew = false;
                foreach (var f in all)
                {
                    if (parents.Contains(((dcEventFrame)f.Value).Header.ParentID) && !result.Contains(f))
                    {
                        result.Add(f);
                        if (recurse)
                            grew |= parents.Add(f.Key.ID);
                    }
                }
            }
            return result;
        }

        /// <summary>The event frames at database-relative paths of event frame names.</summary>
        public dcEventFramePathHeader[] GetEventFrameHeadersByPath(out dcServerError err, int clientVersion, Guid databaseID, int maxLevel, string[] paths)
        {
            return Run(out err, false, (data, reply) =>
            {
                var result = new List<dcEventFramePathHeader>();
                var all = VisibleObjects(data, dcTopObjects.EventFrame, databaseID, null).ToList();
                foreach (string path in paths ?? new string[0])
                {
                    Guid parentID = Guid.Empty;
                    StoredObject current = null;
                    foreach (string name in (path ?? string.Empty).Split(new[] { '\\' }, StringSplitOptions.RemoveEmptyEntries))
                    {
                        Guid p = parentID;
                        current = all.FirstOrDefault(f => ((dcEventFrame)f.Value).Header.ParentID == p && string.Equals(NameOf(f.Value), name, StringComparison.OrdinalIgnoreCase)).Key;
                        if (current == null)
                            break;
                        parentID = current.ID;
                    }
                    if (current == null)
                        continue;
                    var header = new dcEventFramePathHeader();
                    dcEventFrameHeader source = EventFrameHeader(data, current, null);
                    foreach (var p in typeof(dcEventFrameHeader).GetProperties(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic))
                    {
                        if (p.CanRead && p.CanWrite && p.GetIndexParameters().Length == 0 && p.IsDefined(typeof(System.Runtime.Serialization.DataMemberAttribute), true))
                            p.SetValue(header, p.GetValue(source, null), null);
                    }
                    header.Path = path;
                    result.Add(header);
                }
                return result.ToArray();
            });
        }

        /// <summary>Records the caller as having acknowledged the event frames, now.</summary>
        public dcServerError SetAcknowledgements(out string acknowledgedBy, out DateTime acknowledgedDate, int clientVersion, dcObjectIdentity[] objectIDs)
        {
            DateTime now = DateTime.UtcNow;
            acknowledgedBy = UserName;
            acknowledgedDate = now;
            return Run(true, (data, reply) =>
            {
                foreach (dcObjectIdentity identity in objectIDs ?? new dcObjectIdentity[0])
                {
                    StoredObject o = Find(data, dcTopObjects.EventFrame, identity.ID, identity.Name, identity.DatabaseID, null);
                    var eventFrame = o?.Committed as dcEventFrame;
                    if (eventFrame == null)
                        throw Fail(dcErrorNumber.ObjectDoesNotExistOnCheckOut, dcTopObjects.EventFrame, identity.ID, identity.Name);
                    eventFrame.Header.AcknowledgedBy = UserName;
                    eventFrame.Header.AcknowledgedDate = now;
                    Changed(data, o, AFChangeInfoAction.Updated);
                }
            });
        }

        /// <summary>Unlocks a locked event frame.</summary>
        public dcServerError Unlock(int clientVersion, dcObjectIdentity objectID)
        {
            return Run(true, (data, reply) =>
            {
                StoredObject o = Find(data, dcTopObjects.EventFrame, objectID.ID, objectID.Name, objectID.DatabaseID, null);
                if (o?.Committed == null)
                    throw Fail(dcErrorNumber.ObjectDoesNotExistOnCheckOut, dcTopObjects.EventFrame, objectID.ID, objectID.Name);
                ((dcEventFrame)o.Committed).Header.IsLocked = false;
                if (o.Pending is dcEventFrame)
                    ((dcEventFrame)o.Pending).Header.IsLocked = false;
                Changed(data, o, AFChangeInfoAction.Updated);
            });
        }
    }
}
