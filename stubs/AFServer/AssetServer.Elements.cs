// Stand-in for the asset server: elements, their hierarchy (root elements of a database are those with a
// database reference type; an element's children are its element references), paths, and element finds.
using System;
using System.Collections.Generic;
using System.Linq;
using OSIsoft.AF.Service;

namespace AFServerStandIn
{
    internal sealed partial class AssetServer
    {
        #region Elements

        public dcElement GetElement(out dcObjectIdentity[] checkedOutObjects, out dcServerError err, int clientVersion, dcObjectIdentity objectID, DateTime queryDate, bool checkOut, string machineName)
        {
            dcElement element = GetOne<dcElement>(out err, dcTopObjects.Element, objectID, checkOut, machineName);
            if (element != null && element.Header.HasMultipleVersions && Utc(queryDate) < element.Header.EffectiveDate)
                element = VersionAt(out err, element, Utc(queryDate));
            if (element != null)
                element.Header.HasChildElements = element.Elements != null && element.Elements.Length > 0;
            checkedOutObjects = checkOut && element != null
                ? new[] { new dcObjectIdentity(element.Header.DatabaseID, dcTopObjects.Element, element.Header.ID, element.Header.Name) }
                : new dcObjectIdentity[0];
            return element;
        }

        public dcElement[] GetElements(out dcServerError err, int clientVersion, dcObjectIdentity[] objectIDs, DateTime queryDate, string machineName)
        {
            // queryDate is ignored here, unlike in GetElement, so each element always comes back
            // as its current version; with AF element versioning, a query date otherwise selects
            // the version in effect at that time.
            dcElement[] elements = GetMany<dcElement>(out err, dcTopObjects.Element, objectIDs, false, machineName);
            foreach (dcElement element in elements ?? new dcElement[0])
                element.Header.HasChildElements = element.Elements != null && element.Elements.Length > 0;
            return elements;
        }

        public dcElementHeader[] GetElementHeaders(out dcServerError err, int clientVersion, dcObjectIdentity[] objectIDs, DateTime queryDate)
        {
            return Run(out err, false, (data, reply) => (objectIDs ?? new dcObjectIdentity[0])
                .Select(i => i == null ? null : Find(data, dcTopObjects.Element, i.ID, i.Name, i.DatabaseID, null))
                .Where(o => Visible(o, null) != null)
                .Select(o => ElementHeader(o, null)).ToArray());
        }

        public int[] ApplyChangesElement(out dcServerError err, int clientVersion, dcElement[] changed, dcObjectIdentity[] deleteElements, string machineName)
        {
            return Save(out err, dcTopObjects.Element, changed, deleteElements, machineName, false, CheckElement);
        }

        public int[] CheckInElement(out bool bCheckedInUOMDatabase, out dcServerError err, int clientVersion, dcElement[] changed, dcObjectIdentity[] deleteElements, string machineName)
        {
            bCheckedInUOMDatabase = false;
            return Save(out err, dcTopObjects.Element, changed, deleteElements, machineName, true, CheckElement);
        }

        /// <summary>An element belongs to an existing database, and its template is one of that database.</summary>
        private static void CheckElement(StoreData data, dcElement element, string machineName)
        {
            dcElementHeader header = element.Header;
            if (Visible(FindByID(data, dcTopObjects.Database, header.DatabaseID, Guid.Empty), machineName) == null)
                throw Fail(dcErrorNumber.DatabaseDoesNotExist, dcTopObjects.Element, header.ID, header.Name);
            if (header.PrimaryTemplateID != Guid.Empty
                && Visible(FindByID(data, dcTopObjects.ElementTemplate, header.PrimaryTemplateID, header.DatabaseID), machineName) == null)
            {
                var e = (ServerErrorException)Fail(dcErrorNumber.FkRawInternalObject, dcTopObjects.Element, header.ID, header.Name,
                    "The INSERT statement conflicted with the template of the element.");
                e.Error.Operation = dcOperation.CHECKIN;
                e.Error.OtherObjectType = dcObjectType.ElementTemplate;
                e.Error.OtherObjectID = header.PrimaryTemplateID;
                throw e;
            }
        }

        /// <summary>Drops the references to a deleted element from the other elements.</summary>
        private static void ForgetElement(StoreData data, Guid id)
        {
            foreach (StoredObject o in data.Objects.Where(x => x.Kind == dcTopObjects.Element))
            {
                foreach (object copy in new[] { o.Committed, o.Pending })
                {
                    var element = copy as dcElement;
                    if (element?.Elements != null && element.Elements.Any(r => r.ID == id))
                        element.Elements = element.Elements.Where(r => r.ID != id).ToArray();
                }
            }
        }

        /// <summary>An element's header for the caller, with whether it has children.</summary>
        private static dcElementHeader ElementHeader(StoredObject o, string machine)
        {
            var element = (dcElement)Visible(o, machine);
            dcElementHeader header = DataCopy.Clone(element.Header);
            Stamp(o, header, machine);
            header.HasChildElements = element.Elements != null && element.Elements.Length > 0;
            return header;
        }

        private static IEnumerable<KeyValuePair<StoredObject, object>> Elements(StoreData data, Guid databaseID, string machine)
        {
            return VisibleObjects(data, dcTopObjects.Element, databaseID, machine);
        }

        /// <summary>The children of an element (optionally of one reference type only), or the root elements of a
        /// database.</summary>
        private static List<KeyValuePair<StoredObject, object>> Children(StoreData data, dcObjectIdentity parent, Guid referenceType, string machine)
        {
            if ((dcTopObjects)parent.Type == dcTopObjects.Database)
            {
                return Elements(data, parent.ID, machine)
                    .Where(e => ((dcElement)e.Value).Header.DatabaseReferenceTypeID != Guid.Empty
                        && (referenceType == Guid.Empty || ((dcElement)e.Value).Header.DatabaseReferenceTypeID == referenceType))
                    .ToList();
            }
            if ((dcTopObjects)parent.Type == dcTopObjects.EventFrame)
            {
                // The elements an event frame references.
                var eventFrame = Visible(Find(data, dcTopObjects.EventFrame, parent.ID, parent.Name, parent.DatabaseID, machine), machine) as dcEventFrame;
                return (eventFrame?.ReferencedElements ?? new dcElementReference[0])
                    .Select(r => FindByID(data, dcTopObjects.Element, r.ID, Guid.Empty)).Where(o => Visible(o, machine) != null).Distinct()
                    .Select(o => new KeyValuePair<StoredObject, object>(o, Visible(o, machine))).ToList();
            }
            var element = Visible(Find(data, dcTopObjects.Element, parent.ID, parent.Name, parent.DatabaseID, machine), machine) as dcElement;
            var result = new List<KeyValuePair<StoredObject, object>>();
            foreach (dcTypedElementReference r in element?.Elements ?? new dcTypedElementReference[0])
            {
                if (referenceType != Guid.Empty && r.ReferenceTypeID != referenceType)
                    continue;
                StoredObject child = FindByID(data, dcTopObjects.Element, r.ID, Guid.Empty);
                object view = Visible(child, machine);
                if (view != null && !result.Any(x => x.Key == child))
                    result.Add(new KeyValuePair<StoredObject, object>(child, view));
            }
            return result;
        }

        /// <summary>The elements that hold a reference to the element.</summary>
        private static List<KeyValuePair<StoredObject, object>> Parents(StoreData data, Guid id, Guid referenceType, string machine)
        {
            return Elements(data, Guid.Empty, machine)
                .Where(e => (((dcElement)e.Value).Elements ?? new dcTypedElementReference[0])
                    .Any(r => r.ID == id && (referenceType == Guid.Empty || r.ReferenceTypeID == referenceType)))
                .ToList();
        }

        /// <summary>The descendants of an element or a database, each once.</summary>
        private static List<KeyValuePair<StoredObject, object>> Descendants(StoreData data, dcObjectIdentity root, string machine)
        {
            var result = new List<KeyValuePair<StoredObject, object>>();
            var seen = new HashSet<Guid>();
            var pending = new Queue<dcObjectIdentity>();
            pending.Enqueue(root);
            while (pending.Count > 0)
            {
                foreach (var child in Children(data, pending.Dequeue(), Guid.Empty, machine))
                {
                    if (!seen.Add(child.Key.ID))
                        continue;
                    result.Add(child);
                    pending.Enqueue(new dcObjectIdentity(child.Key.DatabaseID, dcTopObjects.Element, child.Key.ID, null));
                }
            }
            return result;
        }

        /// <summary>
        /// The element lists by collection type (dcElementCollections): the root elements of a database or the
        /// children of an element (Elements, ChildList, FullChildrenByElement), their parents (ParentList,
        /// ParentsByElement, CategoryParentList), all descendants (ContainedElements), the elements of a template
        /// (DerivedElements, with the derived templates' too for DerivedElementsIndirect), and the children by a
        /// reference type (ElementsByReferenceType).
        /// </summary>
        public dcElementHeader[] GetElementList(out bool bFullUpdate, out DateTime returnTime, out dcServerError err, int clientVersion, byte collectionType, dcObjectIdentity filterObject, dcObjectIdentity parent, byte elementClass, DateTime queryDate, DateTime sinceTime, dcQueryOptions query)
        {
            bFullUpdate = true;
            returnTime = DateTime.UtcNow;
            return Run(out err, false, (data, reply) =>
            {
                var type = (dcElementCollections)(collectionType & 0x3F);
                Guid filterID = filterObject?.ID ?? Guid.Empty;
                var filterKind = filterObject == null ? dcTopObjects.Unknown : (dcTopObjects)filterObject.Type;
                List<KeyValuePair<StoredObject, object>> found;
                switch (type)
                {
                    case dcElementCollections.ParentList:
                    case dcElementCollections.ParentsByElement:
                    case dcElementCollections.CategoryParentList:
                        found = Parents(data, parent.ID, filterKind == dcTopObjects.ReferenceType ? filterID : Guid.Empty, null);
                        if (type == dcElementCollections.CategoryParentList && filterObject != null)
                            found = found.Where(e => HasCategory(e.Value, filterID)).ToList();
                        break;
                    case dcElementCollections.ContainedElements:
                        found = Descendants(data, parent, null);
                        break;
                    case dcElementCollections.DerivedElements:
                    case dcElementCollections.DerivedElementsIndirect:
                        var templates = new HashSet<Guid> { parent.ID };
                        if (type == dcElementCollections.DerivedElementsIndirect)
                            templates = DerivedTemplates(data, parent.ID);
                        IEnumerable<KeyValuePair<StoredObject, object>> scope = filterObject != null && filterID != Guid.Empty
                            ? Descendants(data, filterObject, null)
                            : Elements(data, DatabaseOf(parent), null);
                        found = scope.Where(e => templates.Contains(((dcElement)e.Value).Header.PrimaryTemplateID)).ToList();
                        break;
                    default:
                        found = Children(data, parent, filterKind == dcTopObjects.ReferenceType ? filterID : Guid.Empty, null);
                        break;
                }
                return PageElements(found, query, reply);
            });
        }

        private static dcElementHeader[] PageElements(IEnumerable<KeyValuePair<StoredObject, object>> found, dcQueryOptions query, dcServerError reply)
        {
            dcElementHeader[] headers = Page<dcElementHeader>(found, query, reply, null);
            var byID = found.ToDictionary(f => f.Key.ID, f => (dcElement)f.Value);
            foreach (dcElementHeader header in headers)
                header.HasChildElements = byID[header.ID].Elements != null && byID[header.ID].Elements.Length > 0;
            return headers;
        }

        /// <summary>The template and every template derived from it, directly or not.</summary>
        private static HashSet<Guid> DerivedTemplates(StoreData data, Guid template)
        {
            var templates = new HashSet<Guid> { template };
            var all = VisibleObjects(data, dcTopObjects.ElementTemplate, Guid.Empty, null).Select(t => ((dcElementTemplate)t.Value).Header).ToList();
            for (bool grew = true; grew;)
            {
                grew = false;
                foreach (dcElementTemplateHeader t in all)
                {
                    if (templates.Contains(t.BaseTemplateID))
                        grew |= templates.Add(t.ID);
                }
            }
            return templates;
        }

        /// <summary>Whether the element's template (fields 8) or one of its categories (fields 4) has a name that
        /// matches the search pattern.</summary>
        private static bool MatchesTemplateOrCategory(StoreData data, object element, string pattern, int fields)
        {
            var header = ((dcElement)element).Header;
            if ((fields & 8) != 0 && header.PrimaryTemplateID != Guid.Empty
                && Like(NameOf(Visible(FindByID(data, dcTopObjects.ElementTemplate, header.PrimaryTemplateID, header.DatabaseID), null)), pattern))
                return true;
            return (fields & 4) != 0 && (((IdcBaseElement)element).CategoriesElement ?? new dcCategoryReference[0])
                .Select(c => Visible(FindByID(data, dcTopObjects.Category, c.ID, header.DatabaseID), null))
                .Any(c => c != null && Like(NameOf(c), pattern));
        }

        private static bool HasCategory(object element, Guid category)
        {
            return (((IdcBaseElement)element).CategoriesElement ?? new dcCategoryReference[0]).Any(c => c.ID == category);
        }

        /// <summary>The page of an element's (or database's) children that holds the element with the ID (or name).</summary>
        public dcElementHeader[] GetElementPage(out int page, out dcServerError err, int clientVersion, int pageSize, dcObjectIdentity rootObject, DateTime queryDate, Guid id, string name, bool returnTotalCount)
        {
            int found = 0;
            dcElementHeader[] headers = Run(out err, false, (data, reply) =>
            {
                var children = Page<dcElementHeader>(Children(data, rootObject, Guid.Empty, null), null, reply, null);
                int index = Array.FindIndex(children, h => id != Guid.Empty ? h.ID == id : string.Equals(h.Name, name, StringComparison.OrdinalIgnoreCase));
                found = pageSize > 0 && index >= 0 ? index / pageSize : 0;
                return children.Skip(found * pageSize).Take(pageSize > 0 ? pageSize : int.MaxValue).ToArray();
            });
            page = found;
            return headers;
        }

        /// <summary>The children of several elements at once: their headers, and each element's references.</summary>
        public dcElementHeader[] LoadElementReferences(out dcReferenceInformation[] elementReferences, out dcServerError err, int clientVersion, Guid[] elementVersions, DateTime queryTime)
        {
            var references = new List<dcReferenceInformation>();
            dcElementHeader[] headers = Run(out err, false, (data, reply) =>
            {
                var children = new Dictionary<Guid, dcElementHeader>();
                foreach (Guid id in elementVersions ?? new Guid[0])
                {
                    var element = Visible(FindByID(data, dcTopObjects.Element, id, Guid.Empty), null) as dcElement;
                    if (element == null)
                        continue;
                    references.Add(new dcReferenceInformation { VersionID = id, ElementReferences = DataCopy.Clone(element.Elements) ?? new dcTypedElementReference[0] });
                    foreach (var child in Children(data, new dcObjectIdentity(element.Header.DatabaseID, dcTopObjects.Element, id, null), Guid.Empty, null))
                        children[child.Key.ID] = ElementHeader(child.Key, null);
                }
                return children.Values.ToArray();
            });
            elementReferences = references.ToArray();
            return headers;
        }

        /// <summary>The values, data references and overrides that elements hold for the given attribute templates
        /// (all of the elements' own when none are given).</summary>
        public dcAttributeInformation[] LoadElementAttributes(out dcServerError err, int clientVersion, Guid[] elementVersions, Guid[] attributeTemplates)
        {
            return Run(out err, false, (data, reply) =>
            {
                var result = new List<dcAttributeInformation>();
                foreach (Guid id in elementVersions ?? new Guid[0])
                {
                    var element = Visible(FindByID(data, dcTopObjects.Element, id, Guid.Empty), null) as dcElement;
                    if (element == null)
                        continue;
                    var wanted = new HashSet<Guid>((attributeTemplates ?? new Guid[0]).Select(t => OSIsoft.AF.Support.AFGuid.GenerateAttributeID(id, t)));
                    Func<Guid, bool> keep = a => wanted.Count == 0 || wanted.Contains(a);
                    result.Add(new dcAttributeInformation
                    {
                        VersionID = id,
                        AttributeValues = DataCopy.Clone((element.AttributeValues ?? new dcAttributeValue[0]).Where(v => keep(v.UniqueID)).ToArray()),
                        DataReferences = DataCopy.Clone((element.DataReferences ?? new dcDataReference[0]).Where(r => keep(r.UniqueID)).ToArray()),
                        AttributeOverrides = DataCopy.Clone((element.AttributeOverrides ?? new dcAttributeOverride[0])
                            .Where(o => wanted.Count == 0 || (attributeTemplates ?? new Guid[0]).Contains(o.AttributeTemplateID)).ToArray()),
                    });
                }
                return result.ToArray();
            });
        }

        #endregion

        #region References and paths

        public dcTypedElementReference[] GetElementReferences(out dcServerError err, int clientVersion, dcObjectIdentity rootObject, int startIndex, int maxCount, bool returnTotalCount)
        {
            return Run(out err, false, (data, reply) =>
            {
                var element = Visible(Find(data, rootObject, null), null) as dcElement;
                var references = element?.Elements ?? new dcTypedElementReference[0];
                reply.TotalCount = references.Length;
                return references.Skip(startIndex).Take(maxCount > 0 ? maxCount : int.MaxValue).Select(DataCopy.Clone).ToArray();
            });
        }

        /// <summary>The reference types by which the element refers to the related element.</summary>
        public Guid[] GetElementReferenceTypeIDs(out dcServerError err, int clientVersion, dcObjectIdentity rootObject, Guid relatedElementID)
        {
            return Run(out err, false, (data, reply) =>
            {
                var element = Visible(Find(data, rootObject, null), null) as dcElement;
                return (element?.Elements ?? new dcTypedElementReference[0]).Where(r => r.ID == relatedElementID).Select(r => r.ReferenceTypeID).Distinct().ToArray();
            });
        }

        /// <summary>The elements at database-relative paths ("Plant\Area\Unit"), each with the path asked for.</summary>
        public dcElementPathHeader[] GetElementHeadersByPath(out dcServerError err, int clientVersion, Guid databaseID, int maxLevel, string[] paths, DateTime queryDate)
        {
            return Run(out err, false, (data, reply) =>
            {
                var result = new List<dcElementPathHeader>();
                foreach (string path in paths ?? new string[0])
                {
                    StoredObject o = ElementAtPath(data, databaseID, path);
                    if (o == null)
                        continue;
                    dcElementPathHeader header = PathHeader(ElementHeader(o, null));
                    header.Path = path;
                    result.Add(header);
                }
                return result.ToArray();
            });
        }

        private static StoredObject ElementAtPath(StoreData data, Guid databaseID, string path)
        {
            string[] names = (path ?? string.Empty).Split(new[] { '\\' }, StringSplitOptions.RemoveEmptyEntries);
            if (names.Length == 0)
                return null;
            var parent = new dcObjectIdentity(databaseID, dcTopObjects.Database, databaseID, null);
            StoredObject current = null;
            foreach (string name in names)
            {
                current = Children(data, parent, Guid.Empty, null)
                    .FirstOrDefault(c => string.Equals(NameOf(c.Value), name, StringComparison.OrdinalIgnoreCase)).Key;
                if (current == null)
                    return null;
                parent = new dcObjectIdentity(databaseID, dcTopObjects.Element, current.ID, name);
            }
            return current;
        }

        /// <summary>Every path of each element below its database (or below the relative path, when given).</summary>
        public dcElementPathHeader[] GetElementPaths(out dcServerError err, int clientVersion, DateTime queryDate, string relativePath, Guid[] elements)
        {
            return Run(out err, false, (data, reply) =>
            {
                var result = new List<dcElementPathHeader>();
                foreach (Guid id in elements ?? new Guid[0])
                {
                    StoredObject o = FindByID(data, dcTopObjects.Element, id, Guid.Empty);
                    if (Visible(o, null) == null)
                        continue;
                    foreach (string path in PathsOf(data, o, new HashSet<Guid>()))
                    {
                        string prefix = string.IsNullOrEmpty(relativePath) ? string.Empty : relativePath.TrimEnd('\\') + "\\";
                        if (prefix.Length > 0 && !path.StartsWith(prefix, StringComparison.OrdinalIgnoreCase))
                            continue;
                        dcElementPathHeader header = PathHeader(ElementHeader(o, null));
                        header.Path = path.Substring(prefix.Length);
                        result.Add(header);
                    }
                }
                return result.ToArray();
            });
        }

        private static IEnumerable<string> PathsOf(StoreData data, StoredObject o, HashSet<Guid> seen)
        {
            if (!seen.Add(o.ID))
                yield break;
            var element = (dcElement)Visible(o, null);
            if (element.Header.DatabaseReferenceTypeID != Guid.Empty)
                yield return element.Header.Name;
            foreach (var parent in Parents(data, o.ID, Guid.Empty, null))
            {
                foreach (string path in PathsOf(data, parent.Key, seen))
                    yield return path + "\\" + element.Header.Name;
            }
        }

        private static dcElementPathHeader PathHeader(dcElementHeader header)
        {
            var pathHeader = new dcElementPathHeader();
            foreach (var p in typeof(dcElementHeader).GetProperties(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic))
            {
                if (p.CanRead && p.CanWrite && p.GetIndexParameters().Length == 0 && p.IsDefined(typeof(System.Runtime.Serialization.DataMemberAttribute), true))
                    p.SetValue(pathHeader, p.GetValue(header, null), null);
            }
            return pathHeader;
        }

        #endregion

        #region Finds

        /// <summary>The elements below the root (one level, or the whole hierarchy) whose name or description
        /// (fields: AFSearchField) matches the query, of the element class asked for.</summary>
        public dcElementHeader[] FindElements(out dcServerError err, int clientVersion, dcObjectIdentity rootObject, bool recurseHierarchy, byte elementClass, DateTime queryDate, string queryString, int fields, dcQueryOptions query)
        {
            return AdvancedFind(out err, rootObject, recurseHierarchy, queryString, null, fields, Guid.Empty, Guid.Empty, query);
        }

        public dcElementHeader[] AdvancedFindElements(out dcServerError err, int clientVersion, dcObjectIdentity rootObject, bool recurseHierarchy, int elementType, byte elementClass, DateTime queryDate, string queryString, Guid CategoryID, Guid TemplateID, dcQueryOptions query)
        {
            return AdvancedFind(out err, rootObject, recurseHierarchy, queryString, null, 1, CategoryID, TemplateID, query);
        }

        public dcElementHeader[] AdvancedFindElements2(out dcServerError err, int clientVersion, dcObjectIdentity rootObject, bool recurseHierarchy, int elementType, byte elementClass, DateTime queryDate, string queryString, Guid CategoryID, Guid TemplateID, dcQueryOptions query, string queryStringElementDescription)
        {
            return AdvancedFind(out err, rootObject, recurseHierarchy, queryString, queryStringElementDescription, 1, CategoryID, TemplateID, query);
        }

        private dcElementHeader[] AdvancedFind(out dcServerError err, dcObjectIdentity root, bool recurse, string nameQuery, string descriptionQuery, int fields,
            Guid category, Guid template, dcQueryOptions query)
        {
            return Run(out err, false, (data, reply) =>
            {
                IEnumerable<KeyValuePair<StoredObject, object>> scope = root == null || (recurse && (dcTopObjects)root.Type == dcTopObjects.Database)
                    ? Elements(data, DatabaseOf(root), null)
                    : recurse ? Descendants(data, root, null) : Children(data, root, Guid.Empty, null);
                var found = scope.Where(e =>
                    (Matches(e.Value, nameQuery, fields) || MatchesTemplateOrCategory(data, e.Value, nameQuery, fields))
                    && (string.IsNullOrEmpty(descriptionQuery) || Like(((dcElement)e.Value).Header.Description, descriptionQuery))
                    && (category == Guid.Empty || HasCategory(e.Value, category))
                    && (template == Guid.Empty || ((dcElement)e.Value).Header.PrimaryTemplateID == template)).ToList();
                return PageElements(found, query, reply);
            });
        }

        #endregion
    }
}
