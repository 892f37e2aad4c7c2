// Stand-in for the asset server: element versions. A version is a copy of the element that takes effect at
// its effective date and is obsolete from the next version's; the stored object holds the latest one, its
// Versions the others. An element read at a query date is the version in effect then.
using System;
using System.Collections.Generic;
using System.Linq;
using OSIsoft.AF.Service;

namespace AFServerStandIn
{
    internal sealed partial class AssetServer
    {
        /// <summary>The obsolete date of a version no later version follows.</summary>
        private static readonly DateTime NoObsoleteDate = new DateTime(9999, 12, 31, 23, 59, 59, DateTimeKind.Utc);

        /// <summary>
        /// Checks in the element's changes, then makes a copy of the version it starts from that takes effect at
        /// the effective date: the version in effect before then becomes obsolete at that date. Gives the new version.
        /// </summary>
        public dcElement CreateVersionElement(out dcServerError err, int clientVersion, dcElement changed, Guid startVersion, DateTime effectiveDate, string comment)
        {
            return Run(out err, true, (data, reply) =>
            {
                SaveAll(data, reply, dcTopObjects.Element, new[] { changed }, null, null, true, (Action<StoreData, dcElement, string>)CheckElement);
                StoredObject o = FindByID(data, dcTopObjects.Element, changed.Header.ID, changed.Header.DatabaseID);
                List<dcElement> versions = VersionsOf(o);
                DateTime effective = Utc(effectiveDate);
                if (versions.Any(v => v.Header.EffectiveDate == effective))
                    throw Fail(dcErrorNumber.IdenticalEffectiveDate, dcTopObjects.Element, o.ID, changed.Header.Name);

                dcElement start = versions.FirstOrDefault(v => v.Header.VersionID == startVersion) ?? (dcElement)o.Committed;
                dcElement version = DataCopy.Clone(start);
                dcElementHeader header = version.Header;
                header.VersionID = Guid.NewGuid();
                header.EffectiveDate = effective;
                header.ObsoleteDate = versions.Where(v => v.Header.EffectiveDate > effective).Select(v => v.Header.EffectiveDate).DefaultIfEmpty(NoObsoleteDate).Min();
                header.Comment = comment;
                header.Creator = UserName;
                header.Modifier = UserName;
                header.CreationDate = reply.ModifyDate;
                dcElement before = versions.Where(v => v.Header.EffectiveDate < effective).OrderBy(v => v.Header.EffectiveDate).LastOrDefault();
                if (before != null)
                    before.Header.ObsoleteDate = effective;
                versions.Add(version);
                KeepVersions(data, o, versions);
                return Present<dcElement>(o, version, null);
            });
        }

        /// <summary>The versions of an object, each with its effective and obsolete dates.</summary>
        public dcVersion[] GetVersions(out dcServerError err, int clientVersion, dcObjectIdentity objectID)
        {
            return Run(out err, false, (data, reply) =>
            {
                StoredObject o = Find(data, objectID, null);
                if (Visible(o, null) == null)
                    return new dcVersion[0];
                List<object> versions = new List<object> { o.Committed }.Concat(o.Versions ?? new List<object>()).ToList();
                return versions.Select(v => HeaderOf(v) as IdcVersionHeader).Where(h => h != null).Select(h => new dcVersion
                {
                    ParentID = o.ID,
                    VersionID = h.VersionID,
                    EffectiveDate = h.EffectiveDate,
                    ObsoleteDate = h.ObsoleteDate,
                    Comment = h.Comment,
                    Creator = h.Creator,
                    Modifier = h.Modifier,
                    CreationDate = h.CreationDate == DateTime.MinValue ? o.CreationDate : h.CreationDate,
                    ModifyDate = o.ModifyDate,
                    RevisionNumber = o.Revision,
                    HasMultipleVersions = versions.Count > 1,
                }).ToArray();
            });
        }

        /// <summary>Deletes a version: the version before it stays in effect until the one after it. Deleting
        /// the only version deletes the element.</summary>
        public bool DeleteVersion(out dcServerError err, int clientVersion, dcObjectIdentity myObject, Guid VersionID)
        {
            return Run(out err, true, (data, reply) =>
            {
                StoredObject o = Find(data, myObject, null);
                var versions = Visible(o, null) == null ? new List<dcElement>() : VersionsOf(o);
                dcElement version = versions.FirstOrDefault(v => v.Header.VersionID == VersionID);
                if (version == null)
                    throw Fail(dcErrorNumber.ObjectDoesNotExistOnDelete, (dcTopObjects)myObject.Type, myObject.ID, myObject.Name);
                if (o.IsCheckedOut && !OwnedBy(o, null))
                    throw Locked(o);
                if (versions.Count == 1)
                {
                    RemoveObject(data, o);
                    return true;
                }
                dcElement before = versions.Where(v => v.Header.EffectiveDate < version.Header.EffectiveDate).OrderBy(v => v.Header.EffectiveDate).LastOrDefault();
                if (before != null)
                    before.Header.ObsoleteDate = version.Header.ObsoleteDate;
                if (version == o.Committed)
                    ReleaseCheckOut(o);
                versions.Remove(version);
                KeepVersions(data, o, versions);
                return true;
            });
        }

        private static List<dcElement> VersionsOf(StoredObject o)
        {
            return new[] { o.Committed }.Concat(o.Versions ?? new List<object>()).OfType<dcElement>().ToList();
        }

        /// <summary>Stores the versions: the latest as the checked-in element, the others beside it.</summary>
        private static void KeepVersions(StoreData data, StoredObject o, List<dcElement> versions)
        {
            object latest = o.Committed;
            versions = versions.OrderByDescending(v => v.Header.EffectiveDate).ToList();
            o.Committed = versions[0];
            o.Versions = versions.Skip(1).Cast<object>().ToList();
            o.Revision++;
            o.ModifyDate = DateTime.UtcNow;
            Changed(data, o, OSIsoft.AF.AFChangeInfoAction.Updated).Properties = ChangedProperties(HeaderOf(latest), HeaderOf(o.Committed));
        }

        /// <summary>The version of the element in effect at the query date, when that is not the latest.</summary>
        private dcElement VersionAt(out dcServerError err, dcElement element, DateTime queryDate)
        {
            return Run(out err, false, (data, reply) =>
            {
                StoredObject o = FindByID(data, dcTopObjects.Element, element.Header.ID, element.Header.DatabaseID);
                dcElement version = VersionsOf(o).Where(v => v.Header.EffectiveDate <= queryDate).OrderBy(v => v.Header.EffectiveDate).LastOrDefault();
                return version == null ? null : Present<dcElement>(o, version, null);
            });
        }
    }
}
