// Stand-in for the asset server: the library objects of a database (categories, element templates with their
// attribute templates, enumeration sets, reference types, tables, table connections).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using OSIsoft.AF.Service;

namespace AFServerStandIn
{
    internal sealed partial class AssetServer
    {
        /// <summary>The headers of a database's objects of a kind (or of the whole system with no database).</summary>
        private H[] ListOf<H>(out bool bFullUpdate, out DateTime returnTime, out dcServerError err, dcTopObjects kind, dcObjectIdentity parent, dcQueryOptions query,
            Func<object, bool> filter = null) where H : class
        {
            // The stub always reports a full update stamped with the current time and ignores
            // sinceTime, so every call returns the whole list; the bFullUpdate flag exists so that
            // an AF server can instead answer a since time with only the changes.
            bFullUpdate = true;
            returnTime = DateTime.UtcNow;
            return FindOf<H>(out err, kind, parent, query, filter);
        }

        private H[] FindOf<H>(out dcServerError err, dcTopObjects kind, dcObjectIdentity root, dcQueryOptions query, Func<object, bool> filter) where H : class
        {
            return Run(out err, false, (data, reply) =>
                Page<H>(VisibleObjects(data, kind, DatabaseOf(root), null).Where(o => filter == null || filter(o.Value)), query, reply, null));
        }

        /// <summary>The database an identity names or belongs to.</summary>
        private static Guid DatabaseOf(dcObjectIdentity identity)
        {
            if (identity == null)
                return Guid.Empty;
            return (dcTopObjects)identity.Type == dcTopObjects.Database ? identity.ID : identity.DatabaseID;
        }

        #region Categories

        public dcCategory GetCategory(out dcServerError err, int clientVersion, dcObjectIdentity objectID, bool checkOut, string machineName)
        {
            return GetOne<dcCategory>(out err, dcTopObjects.Category, objectID, checkOut, machineName);
        }

        public dcCategory[] GetCategories(out dcServerError err, int clientVersion, dcObjectIdentity[] objectIDs, bool checkOut, string machineName)
        {
            return GetMany<dcCategory>(out err, dcTopObjects.Category, objectIDs, checkOut, machineName);
        }

        public int[] ApplyChangesCategory(out dcServerError err, int clientVersion, dcCategory[] changed, dcObjectIdentity[] deleteCategories, string machineName)
        {
            return Save(out err, dcTopObjects.Category, changed, deleteCategories, machineName, false);
        }

        public int[] CheckInCategory(out dcServerError err, int clientVersion, dcCategory[] changed, dcObjectIdentity[] deleteCategories, string machineName)
        {
            return Save(out err, dcTopObjects.Category, changed, deleteCategories, machineName, true);
        }

        /// <summary>The categories of one type (dcCategoryType) in a database, or those an object (the parent) refers to.</summary>
        public dcCategory[] GetCategoryList(out bool bFullUpdate, out DateTime returnTime, out dcServerError err, int clientVersion, DateTime sinceTime, byte type, dcObjectIdentity parent, dcQueryOptions query)
        {
            if (parent == null || (dcTopObjects)parent.Type == dcTopObjects.Database)
                return ListOf<dcCategory>(out bFullUpdate, out returnTime, out err, dcTopObjects.Category, parent, query, c => ((dcCategory)c).TypeOfCategory == type);
            bFullUpdate = true;
            returnTime = DateTime.UtcNow;
            return Run(out err, false, (data, reply) =>
            {
                StoredObject owner = Find(data, parent, null);
                object view = owner == null ? null : Visible(owner, null);
                var ids = new HashSet<Guid>(view == null ? new Guid[0] : view.GetType()
                    .GetProperties(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                    .Where(p => p.PropertyType == typeof(dcCategoryReference[]) && p.GetIndexParameters().Length == 0)
                    .SelectMany(p => (dcCategoryReference[])p.GetValue(view) ?? new dcCategoryReference[0]).Select(r => r.ID));
                return Page<dcCategory>(VisibleObjects(data, dcTopObjects.Category, DatabaseOf(parent), null)
                    .Where(o => ids.Contains(o.Key.ID) && ((dcCategory)o.Value).TypeOfCategory == type), query, reply, null);
            });
        }

        #endregion

        #region Element templates

        public dcElementTemplate GetElementTemplate(out dcServerError err, int clientVersion, dcObjectIdentity objectID, bool checkOut, string machineName)
        {
            return GetOne<dcElementTemplate>(out err, dcTopObjects.ElementTemplate, objectID, checkOut, machineName);
        }

        public dcElementTemplate[] GetElementTemplates(out dcServerError err, int clientVersion, dcObjectIdentity[] objectIDs, bool checkOut, string machineName)
        {
            return GetMany<dcElementTemplate>(out err, dcTopObjects.ElementTemplate, objectIDs, checkOut, machineName);
        }

        public dcElementTemplateHeader[] GetElementTemplateHeaders(out dcServerError err, int clientVersion, dcObjectIdentity[] objectIDs)
        {
            return GetHeaders<dcElementTemplateHeader>(out err, dcTopObjects.ElementTemplate, objectIDs, null);
        }

        public int[] ApplyChangesElementTemplate(out dcServerError err, int clientVersion, dcElementTemplate[] changed, dcObjectIdentity[] deleted, string machineName)
        {
            return Save(out err, dcTopObjects.ElementTemplate, changed, deleted, machineName, false);
        }

        public int[] CheckInElementTemplate(out bool bCheckedInUOMDatabase, out dcServerError err, int clientVersion, dcElementTemplate[] changed, dcObjectIdentity[] deleted, string machineName)
        {
            bCheckedInUOMDatabase = false;
            return Save(out err, dcTopObjects.ElementTemplate, changed, deleted, machineName, true);
        }

        public int[] CheckInElementTemplate2(out bool bCheckedInUOMDatabase, out dcServerError err, int clientVersion, dcElementTemplate[] changed, dcObjectIdentity[] deleted, Guid[] elementsWithAutoCreatedAnalyses, string machineName)
        {
            return CheckInElementTemplate(out bCheckedInUOMDatabase, out err, clientVersion, changed, deleted, machineName);
        }

        /// <summary>The element templates of a database; collection type 2 (indirect) lists the templates derived
        /// from the parent template, directly or not.</summary>
        public dcElementTemplateHeader[] GetElementTemplateList(out bool bFullUpdate, out DateTime returnTime, out dcServerError err, int clientVersion, byte collectionType, dcObjectIdentity parent, DateTime sinceTime, dcQueryOptions query)
        {
            // As in ListOf, sinceTime is ignored and the whole filtered list is returned as a full
            // update, where an AF server can send only what changed since that time.
            bFullUpdate = true;
            returnTime = DateTime.UtcNow;
            return Run(out err, false, (data, reply) =>
            {
                var templates = VisibleObjects(data, dcTopObjects.ElementTemplate, DatabaseOf(parent), null).ToList();
                if (parent != null && (dcTopObjects)parent.Type == dcTopObjects.ElementTemplate)
                {
                    var derived = new HashSet<Guid> { parent.ID };
                    bool indirect = collectionType == (byte)dcElementTemplateCollections.IndirectElementTemplates;
                    for (bool grew = true; grew;)
                    {
                        grew = false;
                        foreach (var t in templates)
                        {
                            if (!derived.Contains(t.Key.ID) && derived.Contains(((dcElementTemplate)t.Value).Header.BaseTemplateID)
                                && (indirect || ((dcElementTemplate)t.Value).Header.BaseTemplateID == parent.ID))
                                grew |= derived.Add(t.Key.ID);
                        }
                    }
                    templates = templates.Where(t => t.Key.ID != parent.ID && derived.Contains(t.Key.ID)).ToList();
                }
                return Page<dcElementTemplateHeader>(templates, query, reply, null);
            });
        }

        public dcElementTemplateHeader[] FindElementTemplates(out dcServerError err, int clientVersion, dcObjectIdentity rootObject, string queryString, int fields, dcQueryOptions query)
        {
            return FindOf<dcElementTemplateHeader>(out err, dcTopObjects.ElementTemplate, rootObject, query, t => Matches(t, queryString, fields));
        }

        #endregion

        #region Enumeration sets

        public dcEnumerationSet GetEnumerationSet(out dcServerError err, int clientVersion, dcObjectIdentity objectID, bool checkOut, string machineName)
        {
            return GetOne<dcEnumerationSet>(out err, dcTopObjects.EnumerationSet, objectID, checkOut, machineName);
        }

        public dcEnumerationSet[] GetEnumerationSets(out dcServerError err, int clientVersion, dcObjectIdentity[] objectIDs, bool checkOut, string machineName)
        {
            return GetMany<dcEnumerationSet>(out err, dcTopObjects.EnumerationSet, objectIDs, checkOut, machineName);
        }

        public dcEnumerationSetHeader[] GetEnumerationSetHeaders(out dcServerError err, int clientVersion, dcObjectIdentity[] objectIDs)
        {
            return GetHeaders<dcEnumerationSetHeader>(out err, dcTopObjects.EnumerationSet, objectIDs, null);
        }

        public int[] ApplyChangesEnumerationSet(out dcServerError err, int clientVersion, dcEnumerationSet[] changed, dcObjectIdentity[] deleted, string machineName)
        {
            return Save(out err, dcTopObjects.EnumerationSet, changed, deleted, machineName, false, CheckEnumerationSet);
        }

        public int[] CheckInEnumerationSet(out dcServerError err, int clientVersion, dcEnumerationSet[] changed, dcObjectIdentity[] deleted, string machineName)
        {
            return Save(out err, dcTopObjects.EnumerationSet, changed, deleted, machineName, true, CheckEnumerationSet);
        }

        /// <summary>No two values of a set share a number or a name.</summary>
        private static void CheckEnumerationSet(StoreData data, dcEnumerationSet set, string machineName)
        {
            var values = set.EnumerationValues ?? new dcEnumerationValue[0];
            if (values.GroupBy(v => v.Value).Any(g => g.Count() > 1) || values.GroupBy(v => v.Name, StringComparer.OrdinalIgnoreCase).Any(g => g.Count() > 1))
                throw Fail(dcErrorNumber.VerifyEnumerationDuplicateValue, dcTopObjects.EnumerationSet, set.Header.ID, set.Header.Name);
        }

        public dcEnumerationSetHeader[] GetEnumerationSetList(out bool bFullUpdate, out DateTime returnTime, out dcServerError err, int clientVersion, dcObjectIdentity parent, DateTime sinceTime, dcQueryOptions query)
        {
            return ListOf<dcEnumerationSetHeader>(out bFullUpdate, out returnTime, out err, dcTopObjects.EnumerationSet, parent, query);
        }

        public dcEnumerationSetHeader[] FindEnumerationSets(out dcServerError err, int clientVersion, dcObjectIdentity rootObject, string queryString, int fields, dcQueryOptions query)
        {
            return FindOf<dcEnumerationSetHeader>(out err, dcTopObjects.EnumerationSet, rootObject, query, s => Matches(s, queryString, fields));
        }

        #endregion

        #region Reference types

        /// <summary>The reference types every database starts with, under the well-known IDs.</summary>
        private static void SeedReferenceTypes(StoreData data, Guid databaseID, DateTime now)
        {
            SeedReferenceType(data, databaseID, now, dcServerCommon.ReferenceTypeParentChildID, "Parent-Child", OSIsoft.AF.Asset.AFReferenceStrength.Strong);
            SeedReferenceType(data, databaseID, now, dcServerCommon.ReferenceTypeCompositionID, "Composition", OSIsoft.AF.Asset.AFReferenceStrength.Composition);
            SeedReferenceType(data, databaseID, now, dcServerCommon.ReferenceTypeWeakID, "Weak Reference", OSIsoft.AF.Asset.AFReferenceStrength.Weak);
        }

        private static void SeedReferenceType(StoreData data, Guid databaseID, DateTime now, Guid id, string name, OSIsoft.AF.Asset.AFReferenceStrength strength)
        {
            data.Add(new StoredObject
            {
                Kind = dcTopObjects.ReferenceType,
                ID = id,
                DatabaseID = databaseID,
                Committed = new dcReferenceType
                {
                    Header = new dcReferenceTypeHeader
                    {
                        ID = id,
                        Name = name,
                        DatabaseID = databaseID,
                        ParentName = "Parent",
                        ChildName = "Child",
                        Strength = (byte)strength,
                        IsSystemDefined = true,
                        SecurityDescriptorID = AdministratorsSDID,
                    },
                },
                Revision = 1,
                CreationDate = now,
                ModifyDate = now,
            });
        }

        public dcReferenceType GetReferenceType(out dcServerError err, int clientVersion, dcObjectIdentity objectID, bool checkOut, string machineName)
        {
            return GetOne<dcReferenceType>(out err, dcTopObjects.ReferenceType, objectID, checkOut, machineName);
        }

        public dcReferenceType[] GetReferenceTypes(out dcServerError err, int clientVersion, dcObjectIdentity[] objectIDs, bool checkOut, string machineName)
        {
            return GetMany<dcReferenceType>(out err, dcTopObjects.ReferenceType, objectIDs, checkOut, machineName);
        }

        public dcReferenceTypeHeader[] GetReferenceTypeHeaders(out dcServerError err, int clientVersion, dcObjectIdentity[] objectIDs)
        {
            return GetHeaders<dcReferenceTypeHeader>(out err, dcTopObjects.ReferenceType, objectIDs, null);
        }

        public int[] ApplyChangesReferenceType(out dcServerError err, int clientVersion, dcReferenceType[] changed, dcObjectIdentity[] deleted, string machineName)
        {
            return Save(out err, dcTopObjects.ReferenceType, changed, deleted, machineName, false);
        }

        public int[] CheckInReferenceType(out dcServerError err, int clientVersion, dcReferenceType[] changed, dcObjectIdentity[] deleted, string machineName)
        {
            return Save(out err, dcTopObjects.ReferenceType, changed, deleted, machineName, true);
        }

        public dcReferenceTypeHeader[] GetReferenceTypeList(out bool bFullUpdate, out DateTime returnTime, out dcServerError err, int clientVersion, dcObjectIdentity parent, DateTime sinceTime, dcQueryOptions query)
        {
            return ListOf<dcReferenceTypeHeader>(out bFullUpdate, out returnTime, out err, dcTopObjects.ReferenceType, parent, query);
        }

        public dcReferenceTypeHeader[] FindReferenceTypes(out dcServerError err, int clientVersion, dcObjectIdentity rootObject, string queryString, int fields, dcQueryOptions query)
        {
            return FindOf<dcReferenceTypeHeader>(out err, dcTopObjects.ReferenceType, rootObject, query, t => Matches(t, queryString, fields));
        }

        #endregion

        #region Tables and table connections

        public dcTable GetTable(out dcServerError err, int clientVersion, dcObjectIdentity objectID, DateTime queryDate, bool checkOut, string machineName)
        {
            return GetOne<dcTable>(out err, dcTopObjects.Table, objectID, checkOut, machineName);
        }

        public dcTable[] GetTables(out dcServerError err, int clientVersion, dcObjectIdentity[] objectIDs, DateTime queryDate, bool checkOut, string machineName)
        {
            return GetMany<dcTable>(out err, dcTopObjects.Table, objectIDs, checkOut, machineName);
        }

        public dcTableHeader[] GetTableHeaders(out dcServerError err, int clientVersion, dcObjectIdentity[] objectIDs, DateTime queryDate)
        {
            return GetHeaders<dcTableHeader>(out err, dcTopObjects.Table, objectIDs, null);
        }

        public int[] ApplyChangesTable(out dcServerError err, int clientVersion, dcTable[] changed, dcObjectIdentity[] deleteTables, string machineName)
        {
            return Save(out err, dcTopObjects.Table, changed, deleteTables, machineName, false);
        }

        public int[] CheckInTable(out bool bCheckedInUOMDatabase, out dcServerError err, int clientVersion, dcTable[] changed, dcObjectIdentity[] deleteTables, string machineName)
        {
            bCheckedInUOMDatabase = false;
            return Save(out err, dcTopObjects.Table, changed, deleteTables, machineName, true);
        }

        public dcTableHeader[] GetTableList(out bool bFullUpdate, out DateTime returnTime, out dcServerError err, int clientVersion, dcObjectIdentity parent, DateTime queryDate, DateTime sinceTime, dcQueryOptions query)
        {
            return ListOf<dcTableHeader>(out bFullUpdate, out returnTime, out err, dcTopObjects.Table, parent, query);
        }

        public dcTableHeader[] FindTables(out dcServerError err, int clientVersion, dcObjectIdentity parentObject, DateTime queryDate, string queryString, int fields, dcQueryOptions query)
        {
            return FindOf<dcTableHeader>(out err, dcTopObjects.Table, parentObject, query, t => Matches(t, queryString, fields));
        }

        public dcTableConnection GetTableConnection(out dcServerError err, int clientVersion, dcObjectIdentity objectID, bool checkOut, string machineName)
        {
            return GetOne<dcTableConnection>(out err, dcTopObjects.TableConnection, objectID, checkOut, machineName);
        }

        public dcTableConnection[] GetTableConnections(out dcServerError err, int clientVersion, dcObjectIdentity[] objectIDs, bool checkOut, string machineName)
        {
            return GetMany<dcTableConnection>(out err, dcTopObjects.TableConnection, objectIDs, checkOut, machineName);
        }

        public dcTableConnectionHeader[] GetTableConnectionHeaders(out dcServerError err, int clientVersion, dcObjectIdentity[] objectIDs)
        {
            return GetHeaders<dcTableConnectionHeader>(out err, dcTopObjects.TableConnection, objectIDs, null);
        }

        public int[] ApplyChangesTableConnection(out dcServerError err, int clientVersion, dcTableConnection[] changed, dcObjectIdentity[] deleteTableConnections, string machineName)
        {
            return Save(out err, dcTopObjects.TableConnection, changed, deleteTableConnections, machineName, false);
        }

        public int[] CheckInTableConnection(out bool bCheckedInUOMDatabase, out dcServerError err, int clientVersion, dcTableConnection[] changed, dcObjectIdentity[] deleteTableConnections, string machineName)
        {
            bCheckedInUOMDatabase = false;
            return Save(out err, dcTopObjects.TableConnection, changed, deleteTableConnections, machineName, true);
        }

        public dcTableConnectionHeader[] GetTableConnectionList(out bool bFullUpdate, out DateTime returnTime, out dcServerError err, int clientVersion, dcObjectIdentity parent, DateTime sinceTime, dcQueryOptions query)
        {
            return ListOf<dcTableConnectionHeader>(out bFullUpdate, out returnTime, out err, dcTopObjects.TableConnection, parent, query);
        }

        public dcTableConnectionHeader[] FindTableConnections(out dcServerError err, int clientVersion, dcObjectIdentity parentObject, string queryString, int fields, dcQueryOptions query)
        {
            return FindOf<dcTableConnectionHeader>(out err, dcTopObjects.TableConnection, parentObject, query, t => Matches(t, queryString, fields));
        }

        #endregion
    }
}
