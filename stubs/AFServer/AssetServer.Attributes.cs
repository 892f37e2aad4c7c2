// Stand-in for the asset server: the attributes of elements and event frames as the finds see them (their own
// attributes and those their template chain defines), and the searches by attribute value.
using System;
using System.Collections.Generic;
using System.Linq;
using OSIsoft.AF.Service;
using OSIsoft.AF.Support;

namespace AFServerStandIn
{
    internal sealed partial class AssetServer
    {
        /// <summary>The attribute templates of a template and of its base templates.</summary>
        private static List<dcAttributeTemplate> TemplateAttributes(StoreData data, Guid templateID, Guid databaseID)
        {
            var result = new List<dcAttributeTemplate>();
            var seen = new HashSet<Guid>();
            while (templateID != Guid.Empty && seen.Add(templateID))
            {
                var template = Visible(FindByID(data, dcTopObjects.ElementTemplate, templateID, databaseID), null) as dcElementTemplate;
                if (template == null)
                    break;
                result.AddRange(template.AttributeTemplates ?? new dcAttributeTemplate[0]);
                templateID = template.Header.BaseTemplateID;
            }
            return result;
        }

        /// <summary>The attributes of an element (or event frame): (ID, name, category IDs, from template), excluded ones left out.</summary>
        private static IEnumerable<Tuple<Guid, string, Guid[], bool>> ElementAttributes(StoreData data, IdcBaseElement element)
        {
            IdcBaseElementHeader header = element.BaseElementHeader;
            var excluded = new HashSet<Guid>((element.AttributeOverrides ?? new dcAttributeOverride[0]).Where(o => o.IsExcluded).Select(o => o.AttributeTemplateID));
            foreach (dcAttributeTemplate t in TemplateAttributes(data, header.PrimaryTemplateID, header.DatabaseID))
            {
                if (!t.IsExcluded && !excluded.Contains(t.ID))
                    yield return Tuple.Create(AFGuid.GenerateAttributeID(header.UniqueID, t.ID), t.Name,
                        (t.AttributeCategories ?? new dcAttributeTemplateCategory[0]).Select(c => c.ID).ToArray(), true);
            }
            foreach (dcAttribute a in element.Attributes ?? new dcAttribute[0])
                yield return Tuple.Create(a.ID, a.Name, (a.AttributeCategories ?? new dcAttributeCategory[0]).Select(c => c.ID).ToArray(), false);
        }

        public dcAttributeID[] FindElementAttributes(out dcServerError err, int clientVersion, dcObjectIdentity rootObject, bool recurseHierarchy, byte elementClass, int elementType, DateTime queryDate, string queryString, Guid CategoryID, Guid TemplateID, dcQueryOptions query, string queryStringAttribute, Guid attributeCategoryID, TypeCode attributeType)
        {
            return FindElementAttributes2(out err, clientVersion, rootObject, recurseHierarchy, elementClass, elementType, queryDate, queryString, CategoryID, TemplateID, query, queryStringAttribute, attributeCategoryID, attributeType, null, null);
        }

        /// <summary>The attributes, by name pattern and category, of the elements that match the element filters
        /// (name, description, category, template) below the root.</summary>
        public dcAttributeID[] FindElementAttributes2(out dcServerError err, int clientVersion, dcObjectIdentity rootObject, bool recurseHierarchy, byte elementClass, int elementType, DateTime queryDate, string queryString, Guid CategoryID, Guid TemplateID, dcQueryOptions query, string queryStringAttribute, Guid attributeCategoryID, TypeCode attributeType, string queryStringElementDescription, string queryStringAttributeDescription)
        {
            dcElementHeader[] elements = AdvancedFind(out err, rootObject, recurseHierarchy, queryString, queryStringElementDescription, 1, CategoryID, TemplateID, null);
            if (err.ErrorNumber != 0)
                return null;
            // The attributeType argument and the attribute description pattern are ignored in this
            // stub, so every attribute whose name and category match is returned. AF's attribute
            // search also filters by value type and by description.
            return Run(out err, false, (data, reply) => AttributeIDs(data, reply, dcTopObjects.Element, elements.Select(h => h.ID), queryStringAttribute, attributeCategoryID, query));
        }

        public dcAttributeID[] FindEventFrameAttributes(out dcServerError err, int clientVersion, dcObjectIdentity parent, bool recurseHierarchy, byte searchMode, dcQueryOptions queryOptions, DateTime startTime, DateTime endTime, string nameFilter, string referencedElementNameFilter, Guid CategoryID, Guid TemplateID, dcDurationQuery[] durationQuery, string queryStringAttribute, Guid attributeCategoryID, TypeCode attributeType)
        {
            return FindEventFrameAttributes2(out err, clientVersion, parent, recurseHierarchy, searchMode, queryOptions, startTime, endTime, nameFilter, referencedElementNameFilter, CategoryID, TemplateID, durationQuery, queryStringAttribute, attributeCategoryID, attributeType, null, null);
        }

        /// <summary>The attributes, by name pattern and category, of the event frames that the time search (with its
        /// name, category, template and duration filters) and the description pattern find.</summary>
        public dcAttributeID[] FindEventFrameAttributes2(out dcServerError err, int clientVersion, dcObjectIdentity parent, bool recurseHierarchy, byte searchMode, dcQueryOptions queryOptions, DateTime startTime, DateTime endTime, string nameFilter, string referencedElementNameFilter, Guid CategoryID, Guid TemplateID, dcDurationQuery[] durationQuery, string queryStringAttribute, Guid attributeCategoryID, TypeCode attributeType, string queryStringElementDescription, string queryStringAttributeDescription)
        {
            dcEventFrameHeader[] eventFrames = FindEventFramesByTime2(out err, clientVersion, parent, recurseHierarchy, searchMode, null, startTime, endTime, nameFilter, referencedElementNameFilter, CategoryID, TemplateID, Guid.Empty, durationQuery);
            if (err.ErrorNumber != 0)
                return null;
            // As for elements, attributeType and the attribute description pattern are ignored
            // here, unlike in AF. Only the element description pattern narrows the event frames
            // before their attributes are matched by name and category.
            return Run(out err, false, (data, reply) => AttributeIDs(data, reply, dcTopObjects.EventFrame,
                eventFrames.Where(h => string.IsNullOrEmpty(queryStringElementDescription) || Like(h.Description, queryStringElementDescription)).Select(h => h.ID),
                queryStringAttribute, attributeCategoryID, queryOptions));
        }

        /// <summary>The attributes of the elements (or event frames) whose name and category match, paged by the query.</summary>
        private static dcAttributeID[] AttributeIDs(StoreData data, dcServerError reply, dcTopObjects kind, IEnumerable<Guid> owners, string queryStringAttribute, Guid attributeCategoryID, dcQueryOptions query)
        {
            var found = new List<dcAttributeID>();
            foreach (Guid id in owners)
            {
                var owner = (IdcBaseElement)Visible(FindByID(data, kind, id, Guid.Empty), null);
                foreach (var a in ElementAttributes(data, owner))
                {
                    if ((string.IsNullOrEmpty(queryStringAttribute) || Like(a.Item2, queryStringAttribute))
                        && (attributeCategoryID == Guid.Empty || a.Item3.Contains(attributeCategoryID)))
                        found.Add(new dcAttributeID { ElementID = id, ID = a.Item1, IsFromTemplate = a.Item4, Type = (byte)kind });
                }
            }
            reply.TotalCount = found.Count;
            return found.Skip(query?.StartIndex ?? 0).Take(query != null && query.NumRequested > 0 ? query.NumRequested : int.MaxValue).ToArray();
        }

        public dcElementHeader[] FindElementsByAttributeValue(out dcServerError err, int clientVersion, dcObjectIdentity rootObject, bool recurseHierarchy, DateTime queryDate, string nameQuery, dcAttributeValueQuery[] queries, dcQueryOptions queryOptions, bool searchDefaultValues)
        {
            return FindElementsByAttributeValue2(out err, clientVersion, rootObject, recurseHierarchy, queryDate, nameQuery, queries, queryOptions, searchDefaultValues, null, Guid.Empty);
        }

        /// <summary>The elements below the root whose values of the given attribute templates pass every query (with
        /// searchDefaultValues, an element without its own value is compared by the template's default).</summary>
        public dcElementHeader[] FindElementsByAttributeValue2(out dcServerError err, int clientVersion, dcObjectIdentity rootObject, bool recurseHierarchy, DateTime queryDate, string nameQuery, dcAttributeValueQuery[] queries, dcQueryOptions queryOptions, bool searchDefaultValues, string queryStringElementDescription, Guid CategoryID)
        {
            dcElementHeader[] candidates = AdvancedFind(out err, rootObject, recurseHierarchy, nameQuery, queryStringElementDescription, 1, CategoryID, Guid.Empty, null);
            if (err.ErrorNumber != 0)
                return null;
            return Run(out err, false, (data, reply) =>
            {
                var found = candidates.Where(h =>
                {
                    var element = (dcElement)Visible(FindByID(data, dcTopObjects.Element, h.ID, h.DatabaseID), null);
                    return (queries ?? new dcAttributeValueQuery[0]).All(q =>
                        MatchValue(data, element, q.AttributeTemplateID, (dcActualType)q.DataType, (dcSearchOperator)q.Operator, q.Values, searchDefaultValues));
                }).ToList();
                var sorted = Sort(found.Cast<object>().ToList(), queryOptions);
                reply.TotalCount = sorted.Count;
                return sorted.Skip(queryOptions?.StartIndex ?? 0).Take(queryOptions != null && queryOptions.NumRequested > 0 ? queryOptions.NumRequested : int.MaxValue)
                    .Cast<dcElementHeader>().ToArray();
            });
        }

        /// <summary>Whether the element's value of the attribute template compares as the query asks.</summary>
        private static bool MatchValue(StoreData data, dcElement element, Guid templateID, dcActualType type, dcSearchOperator op, dcQueryValue[] values, bool useDefault)
        {
            Guid attributeID = AFGuid.GenerateAttributeID(element.Header.ID, templateID);
            IdcAFValueValue value = (element.AttributeValues ?? new dcAttributeValue[0]).FirstOrDefault(v => v.UniqueID == attributeID);
            if (value == null && useDefault)
                value = TemplateAttributes(data, element.Header.PrimaryTemplateID, element.Header.DatabaseID).FirstOrDefault(t => t.ID == templateID);
            if (value == null || values == null || values.Length == 0)
                return false;
            switch (type)
            {
                case dcActualType.String:
                case dcActualType.Guid:
                    return CompareText(value.ValueString ?? string.Empty, op, values, type == dcActualType.Guid);
                case dcActualType.Single:
                case dcActualType.Double:
                    return CompareDouble(value.ValueDouble, op, values.Select(v => v.ValueDouble).ToList());
                default:
                    return CompareNumber(value.ValueInt, op, values);
            }
        }

        private static bool CompareDouble(double value, dcSearchOperator op, List<double> numbers)
        {
            switch (op)
            {
                case dcSearchOperator.NotEqual: return !numbers.Contains(value);
                case dcSearchOperator.LessThan: return numbers.Any(n => value < n);
                case dcSearchOperator.LessThanOrEqual: return numbers.Any(n => value <= n);
                case dcSearchOperator.GreaterThan: return numbers.Any(n => value > n);
                case dcSearchOperator.GreaterThanOrEqual: return numbers.Any(n => value >= n);
                default: return numbers.Contains(value);
            }
        }
    }
}
