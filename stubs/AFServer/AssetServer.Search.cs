// Stand-in for the asset server: the query searches (AFSearch). A query is a list of filter tokens, joined
// by AND where they stand side by side, by OR where an Or token separates them, grouped by parentheses.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using OSIsoft.AF;
using OSIsoft.AF.Search;
using OSIsoft.AF.Service;

namespace AFServerStandIn
{
    internal sealed partial class AssetServer
    {
        /// <summary>The objects of a kind (a dcIdentity code) in the database that the tokens match.</summary>
        private static List<KeyValuePair<StoredObject, object>> SearchObjects(StoreData data, dcObjectIdentity database, byte type, dcSearchToken[] tokens)
        {
            dcTopObjects kind = AFSerialize.AFIdentityToDCTopObjects((AFIdentity)type);
            List<KeyValuePair<StoredObject, object>> scope = VisibleObjects(data, kind, DatabaseOf(database), null).ToList();
            tokens = tokens ?? new dcSearchToken[0];
            Func<dcSearchToken, KeyValuePair<StoredObject, object>, bool> match = (t, o) => MatchFilter(data, scope, tokens, t, o);
            return scope.Where(o => Evaluate(tokens, 0, tokens.Length, o, match)).ToList();
        }

        /// <summary>Evaluates tokens[start..end): OR over the groups that Or tokens separate, AND within a group.</summary>
        private static bool Evaluate(dcSearchToken[] tokens, int start, int end, KeyValuePair<StoredObject, object> o,
            Func<dcSearchToken, KeyValuePair<StoredObject, object>, bool> match)
        {
            bool any = false, group = true;
            for (int i = start; i < end; i++)
            {
                switch (tokens[i].SearchTokenType)
                {
                    case dcSearchTokenType.Or:
                        any |= group;
                        group = true;
                        break;
                    case dcSearchTokenType.OpenParen:
                        int close = i, depth = 0;
                        for (; close < end; close++)
                        {
                            if (tokens[close].SearchTokenType == dcSearchTokenType.OpenParen) depth++;
                            else if (tokens[close].SearchTokenType == dcSearchTokenType.CloseParen && --depth == 0) break;
                        }
                        group &= Evaluate(tokens, i + 1, close, o, match);
                        i = close;
                        break;
                    case dcSearchTokenType.Filter:
                        group &= match(tokens[i], o);
                        break;
                }
            }
            return any | group;
        }

        /// <summary>Whether the object passes one filter token (the filters the stand-in knows; the others, such
        /// as sorting and options, pass every object).</summary>
        private static bool MatchFilter(StoreData data, List<KeyValuePair<StoredObject, object>> scope, dcSearchToken[] tokens, dcSearchToken token, KeyValuePair<StoredObject, object> o)
        {
            object header = HeaderOf(o.Value);
            var op = (dcSearchOperator)token.Operator;
            switch ((AFSearchFilter)token.Filter)
            {
                case AFSearchFilter.Name:
                    return CompareText(NameOf(o.Value), op, token.Values);
                case AFSearchFilter.Description:
                    return CompareText(Get<string>(header, "Description"), op, token.Values);
                case AFSearchFilter.ID:
                    return CompareText(o.Key.ID.ToString("B"), op, token.Values, guid: true);
                case AFSearchFilter.Template:
                case AFSearchFilter.ElementTemplate:
                    return CompareText(Get<Guid>(header, "PrimaryTemplateID").ToString("B"), op, token.Values, guid: true);
                case AFSearchFilter.TemplateName:
                    object template = Visible(FindByID(data, dcTopObjects.ElementTemplate, Get<Guid>(header, "PrimaryTemplateID"), o.Key.DatabaseID), null);
                    return CompareText(NameOf(template) ?? string.Empty, op, token.Values);
                case AFSearchFilter.Category:
                    var categories = (o.Value as IdcBaseElement)?.CategoriesElement ?? new dcCategoryReference[0];
                    return AnyText(categories.Select(c => c.ID.ToString("B")), op, token.Values, true);
                case AFSearchFilter.CategoryName:
                    return AnyText((Get<string>(header, "CategoriesString") ?? string.Empty).Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries), op, token.Values, false);
                case AFSearchFilter.Target:
                    return CompareText(Get<Guid>(header, "TargetID").ToString("B"), op, token.Values, guid: true);
                case AFSearchFilter.Element when o.Value is dcEventFrame frame && token.Tokens == null:
                    // An event frame's elements (by ID): its primary referenced element and the elements it references.
                    var referenced = (frame.ReferencedElements ?? new dcElementReference[0]).Select(r => r.ID)
                        .Concat(new[] { frame.Header.PrimaryReferencedElement }).Where(id => id != Guid.Empty);
                    return AnyText(referenced.Select(id => id.ToString("B")), op, token.Values, true);
                case AFSearchFilter.Type:
                    return CompareNumber(Get<byte>(header, "TypeOfElement"), op, token.Values);
                case AFSearchFilter.Start:
                    return CompareNumber(Get<DateTime>(header, "StartTime").Ticks, op, token.Values);
                case AFSearchFilter.End:
                    return CompareNumber(Get<DateTime>(header, "EndTime").Ticks, op, token.Values);
                case AFSearchFilter.CreationDate:
                    return CompareNumber(o.Key.CreationDate.Ticks, op, token.Values);
                case AFSearchFilter.ModifyDate:
                    return CompareNumber(o.Key.ModifyDate.Ticks, op, token.Values);
                case AFSearchFilter.InProgress:
                    return (Get<DateTime>(header, "EndTime") == DateTime.MaxValue) == (FirstNumber(token.Values) != 0);
                case AFSearchFilter.Value:
                    var element = o.Value as dcElement;
                    if (element == null)
                        return false;
                    Guid attributeTemplate = token.ObjectID;
                    if (attributeTemplate == Guid.Empty && !string.IsNullOrEmpty(token.Path))
                        attributeTemplate = TemplateAttributes(data, element.Header.PrimaryTemplateID, element.Header.DatabaseID)
                            .FirstOrDefault(a => string.Equals(a.Name, token.Path.TrimStart('|'), StringComparison.OrdinalIgnoreCase))?.ID ?? Guid.Empty;
                    return attributeTemplate != Guid.Empty
                        && MatchValue(data, element, attributeTemplate, (dcActualType)token.DataType, op, token.Values, token.SearchDefaultValue);
                case AFSearchFilter.Root:
                case AFSearchFilter.Parent:
                    Guid root;
                    if (!Guid.TryParse(token.Values?.FirstOrDefault()?.ValueString, out root))
                        return false;
                    bool all = (AFSearchFilter)token.Filter == AFSearchFilter.Root
                        && tokens.Where(t => (AFSearchFilter)t.Filter == AFSearchFilter.AllDescendants).All(t => FirstNumber(t.Values) != 0);
                    return IsBelow(data, o, root, all);
                default:
                    return true;
            }
        }

        /// <summary>Whether the element or event frame is a child (or, with all, a descendant) of the root.</summary>
        private static bool IsBelow(StoreData data, KeyValuePair<StoredObject, object> o, Guid root, bool all)
        {
            if (o.Key.Kind == dcTopObjects.EventFrame)
            {
                var seen = new HashSet<Guid>();
                Guid parent = ((dcEventFrame)o.Value).Header.ParentID;
                while (parent != Guid.Empty && seen.Add(parent))
                {
                    if (parent == root)
                        return true;
                    if (!all)
                        return false;
                    parent = (Visible(FindByID(data, dcTopObjects.EventFrame, parent, o.Key.DatabaseID), null) as dcEventFrame)?.Header.ParentID ?? Guid.Empty;
                }
                return false;
            }
            var identity = new dcObjectIdentity(o.Key.DatabaseID, dcTopObjects.Element, root, null);
            return (all ? Descendants(data, identity, null) : Children(data, identity, Guid.Empty, null)).Any(c => c.Key == o.Key);
        }

        private static bool CompareText(string value, dcSearchOperator op, dcQueryValue[] values, bool guid = false)
        {
            var texts = (values ?? new dcQueryValue[0]).Select(v => v.ValueString ?? string.Empty).ToList();
            Func<string, bool> equal = t => guid
                ? Guid.TryParse(t, out Guid g) && string.Equals(g.ToString("B"), value, StringComparison.OrdinalIgnoreCase)
                : Like(value, t);
            switch (op)
            {
                case dcSearchOperator.NotEqual:
                case dcSearchOperator.NotLike:
                    return !texts.Any(equal);
                case dcSearchOperator.LessThan: return texts.Any(t => string.Compare(value, t, StringComparison.OrdinalIgnoreCase) < 0);
                case dcSearchOperator.LessThanOrEqual: return texts.Any(t => string.Compare(value, t, StringComparison.OrdinalIgnoreCase) <= 0);
                case dcSearchOperator.GreaterThan: return texts.Any(t => string.Compare(value, t, StringComparison.OrdinalIgnoreCase) > 0);
                case dcSearchOperator.GreaterThanOrEqual: return texts.Any(t => string.Compare(value, t, StringComparison.OrdinalIgnoreCase) >= 0);
                default: return texts.Any(equal);
            }
        }

        private static bool AnyText(IEnumerable<string> items, dcSearchOperator op, dcQueryValue[] values, bool guid)
        {
            bool negate = op == dcSearchOperator.NotEqual || op == dcSearchOperator.NotLike;
            bool any = items.Any(i => CompareText(i, negate ? dcSearchOperator.Equal : op, values, guid));
            return negate ? !any : any;
        }

        private static long FirstNumber(dcQueryValue[] values)
        {
            return values == null || values.Length == 0 ? 0 : values[0].ValueInt;
        }

        private static bool CompareNumber(long value, dcSearchOperator op, dcQueryValue[] values)
        {
            var numbers = (values ?? new dcQueryValue[0]).Select(v => v.ValueInt).ToList();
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

        /// <summary>A page of the found objects by the search options, sorted by name; lastPage tells whether it
        /// reaches the end.</summary>
        private static List<KeyValuePair<StoredObject, object>> SearchPage(List<KeyValuePair<StoredObject, object>> found, dcSearchOptions options, dcServerError reply, out bool lastPage)
        {
            // The page is always in ascending name order, ignoring case: sort field and sort order
            // tokens are never read here, whereas an AFSearch in the AF SDK can sort on other
            // fields and in descending order.
            var sorted = found.OrderBy(f => NameOf(f.Value), StringComparer.OrdinalIgnoreCase).ToList();
            int start = Math.Max(0, options?.StartIndex ?? 0);
            int count = options != null && options.NumRequested > 0 ? options.NumRequested : int.MaxValue;
            reply.TotalCount = sorted.Count;
            lastPage = (long)start + count >= sorted.Count;
            return sorted.Skip(start).Take(count).ToList();
        }

        public dcServerError SearchRefresh(int clientVersion, dcSearchOptions options)
        {
            return Run(false, (data, reply) => { });
        }

        public int SearchTotalCount(out dcServerError err, int clientVersion, dcObjectIdentity database, dcSearchOptions options, byte type, dcSearchToken[] tokens)
        {
            return Run(out err, false, (data, reply) => SearchObjects(data, database, type, tokens).Count);
        }

        public Guid[] SearchObjectIds(out dcServerError err, out Guid[] nonCapturedValueIds, out bool lastPage, int clientVersion, dcObjectIdentity database, dcSearchOptions options, byte type, dcSearchToken[] tokens)
        {
            nonCapturedValueIds = null;
            return SearchObjectIds2(out err, out nonCapturedValueIds, out lastPage, clientVersion, database, options, type, tokens, false);
        }

        public Guid[] SearchObjectIds2(out dcServerError err, out Guid[] nonCapturedValueIds, out bool lastPage, int clientVersion, dcObjectIdentity database, dcSearchOptions options, byte type, dcSearchToken[] tokens, bool fullLoad)
        {
            Guid[][] none;
            nonCapturedValueIds = null;
            return SearchObjectIds3(out err, out none, out lastPage, clientVersion, database, options, type, tokens, fullLoad);
        }

        public Guid[] SearchObjectIds3(out dcServerError err, out Guid[][] nonCapturedValueIds, out bool lastPage, int clientVersion, dcObjectIdentity database, dcSearchOptions options, byte type, dcSearchToken[] tokens, bool fullLoad)
        {
            bool last = true;
            Guid[] ids = Run(out err, false, (data, reply) =>
                SearchPage(SearchObjects(data, database, type, tokens), options, reply, out last).Select(f => f.Key.ID).ToArray());
            nonCapturedValueIds = null;
            lastPage = last;
            return ids;
        }

        public dcElementHeader[] SearchElements(out dcServerError err, out bool lastPage, int clientVersion, dcObjectIdentity database, dcSearchOptions options, dcSearchToken[] tokens)
        {
            bool last = true;
            dcElementHeader[] headers = Run(out err, false, (data, reply) =>
                SearchPage(SearchObjects(data, database, (byte)AFIdentity.Element, tokens), options, reply, out last).Select(f => ElementHeader(f.Key, null)).ToArray());
            lastPage = last;
            return headers;
        }

        public dcAnalysisHeader[] SearchAnalyses(out dcServerError err, out bool lastPage, int clientVersion, dcObjectIdentity database, dcSearchOptions options, dcSearchToken[] tokens)
        {
            bool last = true;
            dcAnalysisHeader[] headers = Run(out err, false, (data, reply) =>
                SearchPage(SearchObjects(data, database, (byte)AFIdentity.Analysis, tokens), options, reply, out last)
                    .Select(f => Present<dcAnalysis>(f.Key, f.Value, null).Header).ToArray());
            lastPage = last;
            return headers;
        }

        public dcEventFrameHeader[] SearchEventFrames(out dcServerError err, out bool lastPage, int clientVersion, dcObjectIdentity database, dcSearchOptions options, dcSearchToken[] tokens)
        {
            bool last = true;
            dcEventFrameHeader[] headers = Run(out err, false, (data, reply) =>
                SearchPage(SearchObjects(data, database, (byte)AFIdentity.EventFrame, tokens), options, reply, out last).Select(f => EventFrameHeader(data, f.Key, null)).ToArray());
            lastPage = last;
            return headers;
        }
    }
}
