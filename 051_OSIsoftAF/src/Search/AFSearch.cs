/*
 * Holds a token query against a PI System or database and resolves it for a run, either into
 * server query tokens or into client-side parameters, depending on the server's features.
 * ResolveQueryParameters is the entry point: it resets the nested-search registry, converts the
 * tokens, then adds the time context and the requested object fields. Nested query tokens become
 * child searches registered in one dictionary shared by the whole search tree, where evaluation
 * finds them again by token ID. The Evaluate helpers compare a token's text with an object's
 * property in memory, most of them throwing or failing quietly according to ThrowOnError. Summary,
 * histogram and grouping methods wrap one aggregate request and run it over rows fetched through a
 * binding factory built on FindObjectFields.
 */
namespace OSIsoft.AF.Search {
    /// <summary>
    /// The debugger shows the concrete search type followed by ToString, which renders the token
    /// collection back into query text.
    /// </summary>
    [System.Diagnostics.DebuggerDisplay("{ GetType().Name,nq } { ToString() }")]
    public abstract class AFSearch : IAFNamedObject, System.IDisposable {
        /// <summary>
        /// Registry of nested searches keyed by the TokenID of the query token that produced them.
        /// InitializeNestedSearches puts the outermost search under Guid.Empty, so GetSearch(null)
        /// returns it. Child searches receive this same instance through their constructor, so one
        /// dictionary serves the whole tree, and it is cleared at the start of each
        /// ResolveQueryParameters.
        /// </summary>
        private protected System.Collections.Generic.Dictionary<System.Guid, AFSearch> Searches;
        private protected const int MaxPageSizeAdjusted = 50000000;
        /// <summary>
        /// Lazily built view for the obsolete Tokens property; it is created on first read and then
        /// reused.
        /// </summary>
        private AFSearchTokenCollection.AFSearchTokenCollectionWrapper _tokenWrapper;
        /// <summary>
        /// Raw flag behind HasValueQuery. It is set by the value-query constructor or during token
        /// conversion, but HasValueQuery reports it only when SupportsAttributeValueQueries is
        /// true.
        /// </summary>
        private bool _hasValueQuery;
        /// <summary>
        /// Derived searches implement the actual querying; the aggregation helpers below reach the
        /// data only through GetTotalCount and FindObjectFields with a field string.
        /// </summary>
        public abstract int GetTotalCount();
        public abstract System.Collections.Generic.IEnumerable<System.Guid> FindObjectIds(int startIndex = 0, int pageSize = 0);
        public abstract System.Collections.Generic.IEnumerable<System.Collections.Generic.IList<object>> FindObjectFields(string fields, int startIndex = 0, int pageSize = 0);
        public abstract System.Collections.Generic.IEnumerable<TObject> FindObjectFields<TObject>(string fields, System.Func<System.Collections.Generic.IList<object>, TObject> factory, int startIndex = 0, int pageSize = 0);
        public abstract System.Collections.Generic.IEnumerable<TObject> FindObjectFields<TObject>(int startIndex = 0, int pageSize = 0) where TObject : class;
        /// <summary>
        /// Allowed fields and filters for this search type. IsValidToken passes null for the system
        /// when it is told to ignore the server version.
        /// </summary>
        private protected abstract System.Collections.Generic.ICollection<string> GetObjectFieldsInternal(PISystem system = null);
        private protected abstract System.Collections.Generic.ICollection<AFSearchFilter> GetFiltersInternal();
        private protected abstract System.Collections.Generic.ICollection<AFSearchFilter> GetFiltersInternal(PISystem system);
        internal abstract bool IsValidObjectField(AFObjectFieldToken fieldToken, bool ignoreServerVersion);
        /// <summary>
        /// Feature the PISystem must report for server-side query search; SupportsQuerySearch and
        /// every Supports helper built on it read this.
        /// </summary>
        protected abstract PISystemFeatures QueryFeature {
            get;
        }

        /// <summary>
        /// Summary over one field. Like every single-request helper here, it goes through
        /// AggregateOne, which runs the general Aggregate path and then extracts the result for
        /// this one request.
        /// </summary>
        public OSIsoft.AF.Data.Aggregate.AFSummaryResult Summary(string @field, OSIsoft.AF.Data.AFSummaryTypes summaryTypes) {
            return this.AggregateOne<OSIsoft.AF.Data.Aggregate.AFSummaryRequest, OSIsoft.AF.Data.Aggregate.AFSummaryResult>(new OSIsoft.AF.Data.Aggregate.AFSummaryRequest(@field, summaryTypes));
        }
        public System.Threading.Tasks.Task<OSIsoft.AF.Data.Aggregate.AFSummaryResult> SummaryAsync(string @field, OSIsoft.AF.Data.AFSummaryTypes summaryTypes, System.Threading.CancellationToken cancellationToken) {
            return this.AggregateOneAsync<OSIsoft.AF.Data.Aggregate.AFSummaryRequest, OSIsoft.AF.Data.Aggregate.AFSummaryResult>(new OSIsoft.AF.Data.Aggregate.AFSummaryRequest(@field, summaryTypes), cancellationToken);
        }
        /// <summary>
        /// Same as the summary above, but weightField is also carried into the summary request.
        /// </summary>
        public OSIsoft.AF.Data.Aggregate.AFSummaryResult Summary(string @field, OSIsoft.AF.Data.AFSummaryTypes summaryTypes, string weightField) {
            return this.AggregateOne<OSIsoft.AF.Data.Aggregate.AFSummaryRequest, OSIsoft.AF.Data.Aggregate.AFSummaryResult>(new OSIsoft.AF.Data.Aggregate.AFSummaryRequest(@field, summaryTypes, weightField));
        }
        public System.Threading.Tasks.Task<OSIsoft.AF.Data.Aggregate.AFSummaryResult> SummaryAsync(string @field, OSIsoft.AF.Data.AFSummaryTypes summaryTypes, string weightField, System.Threading.CancellationToken cancellationToken) {
            return this.AggregateOneAsync<OSIsoft.AF.Data.Aggregate.AFSummaryRequest, OSIsoft.AF.Data.Aggregate.AFSummaryResult>(new OSIsoft.AF.Data.Aggregate.AFSummaryRequest(@field, summaryTypes, weightField), cancellationToken);
        }
        /// <summary>
        /// Binning request with a null nested summary, so no per-bin summary is requested; binUOM
        /// is passed along with the bin boundaries.
        /// </summary>
        public OSIsoft.AF.Data.Aggregate.AFBinnedResult<TBin> Histogram<TBin>(string @field, System.Collections.Generic.IEnumerable<TBin> bins, OSIsoft.AF.UnitsOfMeasure.UOM binUOM) where TBin : System.IComparable<TBin> {
            return this.AggregateOne<OSIsoft.AF.Data.Aggregate.AFBinningRequest<TBin>, OSIsoft.AF.Data.Aggregate.AFBinnedResult<TBin>>(new OSIsoft.AF.Data.Aggregate.AFBinningRequest<TBin>(@field, bins, binUOM, (OSIsoft.AF.Data.Aggregate.AFSummaryRequest)null));
        }
        public System.Threading.Tasks.Task<OSIsoft.AF.Data.Aggregate.AFBinnedResult<TBin>> HistogramAsync<TBin>(string @field, System.Collections.Generic.IEnumerable<TBin> bins, OSIsoft.AF.UnitsOfMeasure.UOM binUOM, System.Threading.CancellationToken cancellationToken) where TBin : System.IComparable<TBin> {
            return this.AggregateOneAsync<OSIsoft.AF.Data.Aggregate.AFBinningRequest<TBin>, OSIsoft.AF.Data.Aggregate.AFBinnedResult<TBin>>(new OSIsoft.AF.Data.Aggregate.AFBinningRequest<TBin>(@field, bins, binUOM, (OSIsoft.AF.Data.Aggregate.AFSummaryRequest)null), cancellationToken);
        }
        /// <summary>
        /// Binning with a nested summary: a summary request over summaryField with summaryTypes is
        /// attached to the binning request on field.
        /// </summary>
        public OSIsoft.AF.Data.Aggregate.AFBinnedResult<TBin> BinnedSummary<TBin>(string @field, System.Collections.Generic.IEnumerable<TBin> bins, OSIsoft.AF.UnitsOfMeasure.UOM binUOM, string summaryField, OSIsoft.AF.Data.AFSummaryTypes summaryTypes) where TBin : System.IComparable<TBin> {
            OSIsoft.AF.Data.Aggregate.AFSummaryRequest summaryRequest = new OSIsoft.AF.Data.Aggregate.AFSummaryRequest(summaryField, summaryTypes);
            return this.AggregateOne<OSIsoft.AF.Data.Aggregate.AFBinningRequest<TBin>, OSIsoft.AF.Data.Aggregate.AFBinnedResult<TBin>>(new OSIsoft.AF.Data.Aggregate.AFBinningRequest<TBin>(@field, bins, binUOM, summaryRequest));
        }
        public System.Threading.Tasks.Task<OSIsoft.AF.Data.Aggregate.AFBinnedResult<TBin>> BinnedSummaryAsync<TBin>(string @field, System.Collections.Generic.IEnumerable<TBin> bins, OSIsoft.AF.UnitsOfMeasure.UOM binUOM, string summaryField, OSIsoft.AF.Data.AFSummaryTypes summaryTypes, System.Threading.CancellationToken cancellationToken) where TBin : System.IComparable<TBin> {
            OSIsoft.AF.Data.Aggregate.AFSummaryRequest summaryRequest = new OSIsoft.AF.Data.Aggregate.AFSummaryRequest(summaryField, summaryTypes);
            return this.AggregateOneAsync<OSIsoft.AF.Data.Aggregate.AFBinningRequest<TBin>, OSIsoft.AF.Data.Aggregate.AFBinnedResult<TBin>>(new OSIsoft.AF.Data.Aggregate.AFBinningRequest<TBin>(@field, bins, binUOM, summaryRequest), cancellationToken);
        }
        /// <summary>
        /// Grouping request over groupedField with a null nested summary, so only the grouping
        /// itself is requested.
        /// </summary>
        public OSIsoft.AF.Data.Aggregate.AFGroupedResult<object> FrequencyDistribution(string groupedField) {
            return this.AggregateOne<OSIsoft.AF.Data.Aggregate.AFGroupingRequest<object>, OSIsoft.AF.Data.Aggregate.AFGroupedResult<object>>(new OSIsoft.AF.Data.Aggregate.AFGroupingRequest<object>(groupedField, (OSIsoft.AF.Data.Aggregate.AFSummaryRequest)null));
        }
        public System.Threading.Tasks.Task<OSIsoft.AF.Data.Aggregate.AFGroupedResult<object>> FrequencyDistributionAsync(string groupedField, System.Threading.CancellationToken cancellationToken) {
            return this.AggregateOneAsync<OSIsoft.AF.Data.Aggregate.AFGroupingRequest<object>, OSIsoft.AF.Data.Aggregate.AFGroupedResult<object>>(new OSIsoft.AF.Data.Aggregate.AFGroupingRequest<object>(groupedField, (OSIsoft.AF.Data.Aggregate.AFSummaryRequest)null), cancellationToken);
        }
        /// <summary>
        /// Grouping with a summary request over summaryField attached to each group.
        /// </summary>
        public OSIsoft.AF.Data.Aggregate.AFGroupedResult<object> GroupedSummary(string groupedField, string summaryField, OSIsoft.AF.Data.AFSummaryTypes summaryTypes) {
            OSIsoft.AF.Data.Aggregate.AFSummaryRequest summaryRequest = new OSIsoft.AF.Data.Aggregate.AFSummaryRequest(summaryField, summaryTypes);
            return this.AggregateOne<OSIsoft.AF.Data.Aggregate.AFGroupingRequest<object>, OSIsoft.AF.Data.Aggregate.AFGroupedResult<object>>(new OSIsoft.AF.Data.Aggregate.AFGroupingRequest<object>(groupedField, summaryRequest));
        }
        public System.Threading.Tasks.Task<OSIsoft.AF.Data.Aggregate.AFGroupedResult<object>> GroupedSummaryAsync(string groupedField, string summaryField, OSIsoft.AF.Data.AFSummaryTypes summaryTypes, System.Threading.CancellationToken cancellationToken) {
            OSIsoft.AF.Data.Aggregate.AFSummaryRequest summaryRequest = new OSIsoft.AF.Data.Aggregate.AFSummaryRequest(summaryField, summaryTypes);
            return this.AggregateOneAsync<OSIsoft.AF.Data.Aggregate.AFGroupingRequest<object>, OSIsoft.AF.Data.Aggregate.AFGroupedResult<object>>(new OSIsoft.AF.Data.Aggregate.AFGroupingRequest<object>(groupedField, summaryRequest), cancellationToken);
        }
        /// <summary>
        /// All requests run in one AFAggregate pass over rows fetched by a FromSearchBindingFactory
        /// built for this search; which fields are fetched depends on the bindings the factory
        /// hands out to the requests.
        /// </summary>
        public OSIsoft.AF.Data.Aggregate.AFAggregateResultCollection Aggregate(System.Collections.Generic.IEnumerable<OSIsoft.AF.Data.Aggregate.AFAggregateRequest> aggregateRequests) {
            return OSIsoft.AF.Data.Aggregate.AFAggregate.Aggregate<System.Collections.Generic.IList<object>>(new AFSearch.FromSearchBindingFactory(this), aggregateRequests);
        }
        /// <summary>
        /// Asynchronous form of Aggregate; the cancellation token is passed on to
        /// AFAggregate.AggregateAsync.
        /// </summary>
        public System.Threading.Tasks.Task<OSIsoft.AF.Data.Aggregate.AFAggregateResultCollection> AggregateAsync(System.Collections.Generic.IEnumerable<OSIsoft.AF.Data.Aggregate.AFAggregateRequest> aggregateRequests, System.Threading.CancellationToken cancellationToken) {
            return OSIsoft.AF.Data.Aggregate.AFAggregate.AggregateAsync<System.Collections.Generic.IList<object>>(new AFSearch.FromSearchBindingFactory(this), aggregateRequests, cancellationToken);
        }
        /// <summary>
        /// Wraps the one request in an array, runs Aggregate, then looks up the result with the
        /// same request instance, so that instance identifies its own result.
        /// </summary>
        private TResult AggregateOne<TRequest, TResult>(TRequest request) where TRequest : OSIsoft.AF.Data.Aggregate.AFAggregateRequest, OSIsoft.AF.Data.Aggregate.IAFRequest<TResult> where TResult : OSIsoft.AF.Data.Aggregate.AFAggregateResult {
            OSIsoft.AF.Data.Aggregate.AFAggregateRequest[] requests = new OSIsoft.AF.Data.Aggregate.AFAggregateRequest[]{request};
            return Aggregate(requests).GetResultInternal<TResult>(request);
        }
        /// <summary>
        /// Asynchronous twin of AggregateOne; ConfigureAwait(false) means the result extraction
        /// does not resume on the caller's synchronization context.
        /// </summary>
        private async System.Threading.Tasks.Task<TResult> AggregateOneAsync<TRequest, TResult>(TRequest request, System.Threading.CancellationToken cancellationToken) where TRequest : OSIsoft.AF.Data.Aggregate.AFAggregateRequest, OSIsoft.AF.Data.Aggregate.IAFRequest<TResult> where TResult : OSIsoft.AF.Data.Aggregate.AFAggregateResult {
            OSIsoft.AF.Data.Aggregate.AFAggregateRequest[] requests = new OSIsoft.AF.Data.Aggregate.AFAggregateRequest[]{request};
            return (await AggregateAsync(requests, cancellationToken).ConfigureAwait(false)).GetResultInternal<TResult>(request);
        }
        /// <summary>
        /// True by default: bad token values, unresolved paths and unsupported filters throw. When
        /// false, most of these make the token fail to match or make the run return no results
        /// instead. Some checks throw regardless, such as EvaluateInProgress with unparsable text
        /// and a TimeContextEnd token without a TimeContext token.
        /// </summary>
        public bool ThrowOnError {
            get;
            set;
        } = true;
        /// <summary>
        /// Zero by default. A positive timeout makes Close ask the server to refresh the cached
        /// search. Both cache settings are hashed into GetSearchKey, so changing either gives the
        /// search a different key.
        /// </summary>
        public System.TimeSpan CacheTimeout {
            get;
            set;
        } = System.TimeSpan.Zero;
        public System.TimeSpan CacheInterval {
            get;
            set;
        } = System.TimeSpan.Zero;
        /// <summary>
        /// Stores the scope and wraps the given tokens in a root query token; TokenCollection
        /// always reads through that root token. Searches stays null here until
        /// InitializeNestedSearches or the sharing constructor sets it.
        /// </summary>
        private protected AFSearch(AFIdentity identity, in PISystem system, in AFDatabase database, string name, in System.Collections.Generic.IList<AFSearchTokenBase> tokens) {
            this.PISystem = system;
            Database = database;
            Identity = identity;
            SearchName = name;
            RootToken = new AFSearchQueryToken(tokens);
        }
        /// <summary>
        /// Builds the child search for a nested query token. An Element filter, or a Parent filter
        /// inside an element search, yields an element search. An EventFrame filter, or a Parent
        /// filter inside an event frame search, yields an event frame search. The child gets this
        /// search's system and database and the token's own collection, and it shares the Searches
        /// dictionary. Any other filter returns null and registers nothing.
        /// </summary>
        private AFSearch AddSearchFromToken(AFSearchQueryToken token) {
            AFSearch search = null;
            PISystem system;
            AFDatabase database;
            System.Collections.Generic.IList<AFSearchTokenBase> tokens;
            if (token.Filter == AFSearchFilter.Element || token.Filter == AFSearchFilter.Parent && Identity == AFIdentity.Element) {
                system = this.PISystem;
                database = Database;
                tokens = token.TokenCollection;
                search = new AFElementSearch(in system, in database, in tokens, ref Searches);
            }
            if (token.Filter == AFSearchFilter.EventFrame || token.Filter == AFSearchFilter.Parent && Identity == AFIdentity.EventFrame) {
                system = this.PISystem;
                database = Database;
                tokens = token.TokenCollection;
                search = new AFEventFrameSearch(in system, in database, in tokens, ref Searches);
            }
            // Registered under the token's ID so that EvaluateNested and the conversion code can
            // find it later with GetSearch(token). Dictionary.Add throws if the same token ID is
            // registered twice before the dictionary is next cleared.
            if (search != null) {
                Searches.Add(token.TokenID, search);
            }
            return search;
        }
        /// <summary>
        /// The ref parameter only hands in the shared dictionary. The field then refers to that
        /// same instance, so a search registered by any member is visible to all.
        /// </summary>
        /// <summary>
        /// Change notifications forwarded by SubscribedSearches to the searches subscribed to
        /// changes. A search keeps no matches of its own between calls, so it has nothing to
        /// update unless a derived search overrides these.
        /// </summary>
        internal virtual void Observe(System.Collections.Generic.IEnumerable<AFChangeInfo> changeInfos) {
        }
        internal virtual void Observe(OSIsoft.AF.Service.dcObjectChange[] changes) {
        }
        internal virtual void ProcessUnchangedItems() {
        }
        internal virtual void OnChangesCompleted() {
        }
        /// <summary>
        /// A search whose only tokens are one Value filter per query of
        /// <paramref name="valueQueries"/>; each token is evaluated with its query.
        /// </summary>
        private protected AFSearch(AFIdentity identity, in PISystem system, in AFDatabase database, in System.Collections.Generic.IList<OSIsoft.AF.Asset.AFAttributeValueQuery> valueQueries)
            : this(identity, in system, in database, string.Empty, CreateValueTokens(valueQueries, out System.Collections.Generic.Dictionary<System.Guid, OSIsoft.AF.Asset.AFAttributeValueQuery> queries)) {
            // Kept by token ID so that EvaluateAttrValue evaluates these tokens with the caller's
            // original query instead of rebuilding one from the token text.
            ValueQueries = queries;
            // A null or empty query list leaves the flag false.
            _hasValueQuery = queries.Count > 0;
        }
        /// <summary>
        /// Turns each value query into a Value token and records the query under the new token's
        /// ID. The path is the query's attribute path or, when it has none, a bar followed by the
        /// template name: template Temperature gives path |Temperature. The value is turned into
        /// text with the invariant culture, so 1.5 becomes "1.5" whatever the current locale. A
        /// null list yields no tokens and an empty dictionary.
        /// </summary>
        private static System.Collections.Generic.IList<AFSearchTokenBase> CreateValueTokens(System.Collections.Generic.IList<OSIsoft.AF.Asset.AFAttributeValueQuery> valueQueries, out System.Collections.Generic.Dictionary<System.Guid, OSIsoft.AF.Asset.AFAttributeValueQuery> queries) {
            queries = new System.Collections.Generic.Dictionary<System.Guid, OSIsoft.AF.Asset.AFAttributeValueQuery>();
            System.Collections.Generic.List<AFSearchTokenBase> tokens = new System.Collections.Generic.List<AFSearchTokenBase>();
            if (valueQueries != null) {
                foreach (OSIsoft.AF.Asset.AFAttributeValueQuery query in valueQueries) {
                    string path = query.AttributePath ?? ("|" + query.AttributeTemplate?.Name);
                    AFSearchValueToken token = new AFSearchValueToken(path, System.Convert.ToString(query.AttributeValue, System.Globalization.CultureInfo.InvariantCulture), query.Operator);
                    tokens.Add(token);
                    queries[token.TokenID] = query;
                }
            }
            return tokens;
        }
        /// <summary>
        /// Used for child searches: it sets an empty search name and adopts the caller's
        /// dictionary. It does not register itself; AddSearchFromToken does that after
        /// construction.
        /// </summary>
        private protected AFSearch(AFIdentity identity, in PISystem system, in AFDatabase database, in System.Collections.Generic.IList<AFSearchTokenBase> tokens, ref System.Collections.Generic.Dictionary<System.Guid, AFSearch> searches) : this(identity, in system, in database, string.Empty, in tokens) {
            Searches = searches;
        }
        /// <summary>
        /// A null token maps to Guid.Empty, the slot InitializeNestedSearches gives the outermost
        /// search. The dictionary indexer throws KeyNotFoundException for a token whose child
        /// search has not been registered in the current run.
        /// </summary>
        private protected AFSearch GetSearch(AFSearchTokenBase token) {
            return Searches[token?.TokenID ?? System.Guid.Empty];
        }
        /// <summary>
        /// Runs at the start of each ResolveQueryParameters, so child searches from an earlier run
        /// are dropped before the tokens are converted again. An existing dictionary is cleared
        /// rather than replaced, so any search already holding a reference keeps seeing the same
        /// instance.
        /// </summary>
        private void InitializeNestedSearches() {
            if (Searches != null) {
                Searches.Clear();
            } else {
                Searches = new System.Collections.Generic.Dictionary<System.Guid, AFSearch>();
            }
            Searches.Add(System.Guid.Empty, this);
        }
        /// <summary>
        /// Only the disposing path does work: it closes the server cache entry. An exception from
        /// Close is written to the ETW error trace when error tracing is enabled and then
        /// swallowed, so Dispose does not throw from it.
        /// </summary>
        protected virtual void Dispose(bool disposing) {
            if (disposing) {
                try {
                    Close();
                } catch (System.Exception ex) {
                    if (OSIsoft.AF.Diagnostics.AFETWTrace.IsErrorEnabled) {
                        OSIsoft.AF.Diagnostics.AFETWTrace.WriteError(ex, false, "Disposing AFSearch.", System.Array.Empty<object>());
                    }
                }
            }
        }
        public void Dispose() {
            Dispose(true);
            System.GC.SuppressFinalize(this);
        }
        /// <summary>
        /// Translates an AF wildcard pattern into a .NET regular expression. A ? becomes a
        /// one-character dot, a * becomes .*, the metacharacters + | { ( ) ^ $ . are escaped, and !
        /// right after [ becomes ^ for a negated set. ExactMatch anchors both ends, StartsWith only
        /// the start, EndsWith only the end, and other options neither. Example: "Pump*" with
        /// ExactMatch gives "^Pump.*$", and "[!0-9]x?" gives "^[^0-9]x.$".
        /// </summary>
        public static string ConvertAFPatternToRegexPattern(string afPattern, AFSearchTextOption textOption) {
            // A null or empty pattern yields an empty string, with no anchors even for ExactMatch.
            if (string.IsNullOrEmpty(afPattern)) {
                return string.Empty;
            }
            System.Text.StringBuilder builder = new System.Text.StringBuilder();
            if (textOption == AFSearchTextOption.ExactMatch || textOption == AFSearchTextOption.StartsWith) {
                builder.Append('^');
            }
            // afterOpenBracket is true only for the character right after an unescaped [. escaped
            // records that the previous character was a backslash not yet paired.
            bool afterOpenBracket = false;
            bool escaped = false;
            for (int index = 0; index < afPattern.Length; index++) {
                char ch = afPattern[index];
                // An escaped character skips the translation: a backslash followed by * is copied
                // as is, so the regex sees a literal star, and the bracket flag is not updated.
                if (!escaped) {
                    switch (ch) {
                    case '+':
                    case '|':
                    case '{':
                    case '(':
                    case ')':
                    case '^':
                    case '$':
                    case '.':
                        builder.Append('\\');
                        break;
                    // The ? is replaced, not prefixed, so it becomes a single any-character dot.
                    case '?':
                        ch = '.';
                        break;
                    // The * keeps its own character and gets a dot in front of it, giving .*.
                    case '*':
                        builder.Append('.');
                        break;
                    // The ! is special only directly after [; anywhere else it is copied as a
                    // literal.
                    case '!':
                        if (afterOpenBracket) {
                            ch = '^';
                        }
                        break;
                    }
                    // Set after the switch, so a [ just seen arms the ! rule for the next
                    // character only.
                    afterOpenBracket = ch == '[';
                }
                // A backslash that follows an escaping backslash closes the pair. So two
                // backslashes followed by * become two backslashes followed by .*, an escaped
                // backslash and then a live wildcard.
                if (escaped && ch == '\\') {
                    escaped = false;
                } else {
                    escaped = ch == '\\';
                }
                builder.Append(ch);
            }
            if (textOption == AFSearchTextOption.ExactMatch || textOption == AFSearchTextOption.EndsWith) {
                builder.Append('$');
            }
            return builder.ToString();
        }
        string IAFNamedObject.Name {
            [System.Diagnostics.DebuggerStepThrough]
            get {
                return SearchName;
            }
        }
        /// <summary>
        /// Parses query text into tokens, including Or tokens, which the obsolete ParseQuery cannot
        /// represent.
        /// </summary>
        public static System.Collections.Generic.IList<AFSearchTokenBase> ParseQueryString(string query) {
            return AFSearchQueryInfo.ParseInternal(query);
        }
        public string SearchName {
            get;
            set;
        }
        public AFIdentity Identity {
            get;
        }
        public PISystem PISystem {
            get;
        }
        public AFDatabase Database {
            get;
        }
        public AFSearchTokenCollection TokenCollection {
            get {
                return RootToken.TokenCollection;
            }
        }
        /// <summary>
        /// Has an effect only when the server supports query search and CacheTimeout is positive;
        /// it then asks the server to refresh the cached search identified by GetSearchKey. The key
        /// hashes the current settings and tokens, so changing them before Close targets a
        /// different cache entry.
        /// </summary>
        public void Close() {
            if (SupportsQuerySearch() && CacheTimeout > System.TimeSpan.Zero) {
                using (OSIsoft.AF.Support.AFSerialProxy proxy = GetProxy()) {
                    proxy.SearchRefresh(GetSearchKey());
                }
            }
        }
        /// <summary>
        /// Refresh performs exactly the same server call as Close.
        /// </summary>
        public void Refresh() {
            Close();
        }
        public override string ToString() {
            return AFSearchTokenBase.ToString(TokenCollection);
        }
        /// <summary>
        /// A string counts as a pattern when it contains ?, *, [ or a backslash; null or empty
        /// returns treatEmptyStringAsPattern. For example "Pump*" is a pattern and "Pump 1" is not.
        /// </summary>
        internal static bool IsAFPattern(string pattern, bool treatEmptyStringAsPattern) {
            if (string.IsNullOrEmpty(pattern)) {
                return treatEmptyStringAsPattern;
            }
            return pattern.IndexOfAny(new char[]{'?', '*', '[', '\\'}) >= 0;
        }
        /// <summary>
        /// True for null, empty, or a lone * compared case-insensitively; IsLike treats an empty
        /// pattern and * as matching every input.
        /// </summary>
        internal static bool IsEmptyStringPattern(string pattern) {
            return string.IsNullOrEmpty(pattern) || AFSupport.StringCompare(pattern, "*", true);
        }
        /// <summary>
        /// Compares lhs, the object's text, with rhs, the token's text, ignoring case. Equal and
        /// NotEqual switch to wildcard matching when rhs is an AF pattern; In is a plain
        /// single-value equality here. Ordering operators compare strings only when
        /// supportAllOperators is set; otherwise they trace a warning and fail. Example: Equal with
        /// rhs "Val*" and lhs "valve" matches through IsLike.
        /// </summary>
        internal static bool EvaluateString(bool treatEmptyStringAsPattern, AFSearchOperator searchOperator, string lhs, string rhs, bool supportAllOperators = true) {
            try {
                switch (searchOperator) {
                case AFSearchOperator.In:
                    return AFSupport.StringCompare(lhs, rhs, true);
                case AFSearchOperator.Equal:
                    if (IsAFPattern(rhs, treatEmptyStringAsPattern)) {
                        return IsLike(lhs, rhs);
                    }
                    return AFSupport.StringCompare(lhs, rhs, true);
                case AFSearchOperator.NotEqual:
                    if (IsAFPattern(rhs, treatEmptyStringAsPattern)) {
                        return !IsLike(lhs, rhs);
                    }
                    return !AFSupport.StringCompare(lhs, rhs, true);
                case AFSearchOperator.LessThan:
                    if (supportAllOperators) {
                        return AFSupport.StringCompareLessThan(lhs, rhs, true);
                    }
                    if (OSIsoft.AF.Diagnostics.AFETWTrace.IsWarningEnabled) {
                        OSIsoft.AF.Diagnostics.AFETWTrace.WriteWarning(AFSupport.FormatString(OSIsoft.AF.Properties.NonTranslatable.ETW_AFSearch_EvaluateString_OperatorsNotSupported, new object[]{searchOperator, lhs, rhs}), System.Array.Empty<object>());
                    }
                    return false;
                case AFSearchOperator.LessThanOrEqual:
                    if (supportAllOperators) {
                        return AFSupport.StringCompareLessOrEqualThan(lhs, rhs, true);
                    }
                    if (OSIsoft.AF.Diagnostics.AFETWTrace.IsWarningEnabled) {
                        OSIsoft.AF.Diagnostics.AFETWTrace.WriteWarning(AFSupport.FormatString(OSIsoft.AF.Properties.NonTranslatable.ETW_AFSearch_EvaluateString_OperatorsNotSupported, new object[]{searchOperator, lhs, rhs}), System.Array.Empty<object>());
                    }
                    return false;
                case AFSearchOperator.GreaterThan:
                    if (supportAllOperators) {
                        return AFSupport.StringCompareGreaterThan(lhs, rhs, true);
                    }
                    if (OSIsoft.AF.Diagnostics.AFETWTrace.IsWarningEnabled) {
                        OSIsoft.AF.Diagnostics.AFETWTrace.WriteWarning(AFSupport.FormatString(OSIsoft.AF.Properties.NonTranslatable.ETW_AFSearch_EvaluateString_OperatorsNotSupported, new object[]{searchOperator, lhs, rhs}), System.Array.Empty<object>());
                    }
                    return false;
                case AFSearchOperator.GreaterThanOrEqual:
                    if (supportAllOperators) {
                        return AFSupport.StringCompareGreaterOrEqualThan(lhs, rhs, true);
                    }
                    if (OSIsoft.AF.Diagnostics.AFETWTrace.IsWarningEnabled) {
                        OSIsoft.AF.Diagnostics.AFETWTrace.WriteWarning(AFSupport.FormatString(OSIsoft.AF.Properties.NonTranslatable.ETW_AFSearch_EvaluateString_OperatorsNotSupported, new object[]{searchOperator, lhs, rhs}), System.Array.Empty<object>());
                    }
                    return false;
                // Operator values 6 and 7 have no named case here; they always use wildcard
                // matching and its negation, even when rhs holds no wildcard.
                case (AFSearchOperator)6:
                    return IsLike(lhs, rhs);
                case (AFSearchOperator)7:
                    return !IsLike(lhs, rhs);
                // Any other operator value is treated as no constraint and matches.
                default:
                    return true;
                }
            } catch {
                return searchOperator == AFSearchOperator.NotEqual;
            }
        }
        /// <summary>
        /// An empty pattern matches anything, and an empty input matches only the pattern *.
        /// Otherwise the pattern is anchored at both ends, so "Pump*" matches "pump 7" but not "old
        /// pump". IgnoreCase makes case irrelevant, and Singleline lets . and * run across
        /// newlines. A pattern that Regex rejects yields false instead of an exception.
        /// </summary>
        private static bool IsLike(string input, string pattern) {
            if (string.IsNullOrEmpty(pattern)) {
                return true;
            }
            if (string.IsNullOrEmpty(input)) {
                return AFSupport.StringCompare(pattern, "*", true);
            }
            try {
                string regexPattern = ConvertAFPatternToRegexPattern(pattern, AFSearchTextOption.ExactMatch);
                return System.Text.RegularExpressions.Regex.Match(input, regexPattern, System.Text.RegularExpressions.RegexOptions.IgnoreCase | System.Text.RegularExpressions.RegexOptions.Singleline).Success;
            } catch {
            }
            return false;
        }
        /// <summary>
        /// Parses the token text as a boolean and compares it with match; token "True" with match
        /// true gives true. Unparsable text throws FormatException only when ThrowOnError is on and
        /// the text is not empty. Empty text, or a failure with ThrowOnError off, makes the token
        /// fail.
        /// </summary>
        internal bool EvaluateBool(AFSearchFilterToken token, bool match) {
            bool value;
            if (!AFSupport.BoolTryParse(token.Value, out value)) {
                if (ThrowOnError && !string.IsNullOrEmpty(token.Value)) {
                    throw new System.FormatException(AFSupport.FormatString(OSIsoft.AF.Properties.Resources.ERR_SEARCHQUERY_FORMAT_VALUE, new object[]{token.Value, token.Filter}));
                }
                return false;
            }
            return match == value;
        }
        /// <summary>
        /// Same rule for short values: token "12" with match 12 is true, and "abc" with
        /// ThrowOnError off is false.
        /// </summary>
        internal bool EvaluateShort(AFSearchFilterToken token, short match) {
            short value;
            if (!short.TryParse(token.Value, out value)) {
                if (ThrowOnError && !string.IsNullOrEmpty(token.Value)) {
                    throw new System.FormatException(AFSupport.FormatString(OSIsoft.AF.Properties.Resources.ERR_SEARCHQUERY_FORMAT_VALUE, new object[]{token.Value, token.Filter}));
                }
                return false;
            }
            return match.Equals(value);
        }
        /// <summary>
        /// Both the token text and the object's user name are mapped to user IDs through the
        /// PISystem. They match only when the IDs are equal and non-zero, so two names that both
        /// map to 0 never match.
        /// </summary>
        internal bool EvaluateUser(AFSearchFilterToken token, string username) {
            int tokenUserId = this.PISystem.GetUserId(token.Value);
            int userId = this.PISystem.GetUserId(username);
            return tokenUserId == userId && tokenUserId != 0;
        }
        /// <summary>
        /// match is the object's value and sits on the left of each comparison: token GreaterThan 5
        /// with match 7 is 7.CompareTo(5) &gt; 0, which is true. For In, each listed text is
        /// converted to T and the first equal one matches. Unconvertible entries throw under
        /// ThrowOnError and are skipped otherwise. Operators not listed fail.
        /// </summary>
        internal bool EvaluateMatch<T>(AFSearchFilterToken token, T match) where T : System.IComparable {
            if (token.Operator == AFSearchOperator.In) {
                foreach (string text in token.Values) {
                    T candidate;
                    if (AFSupport.TryConvert<T>(text, out candidate)) {
                        if (candidate.Equals(match)) {
                            return true;
                        }
                    } else if (ThrowOnError) {
                        throw new System.FormatException(AFSupport.FormatString(OSIsoft.AF.Properties.Resources.ERR_SEARCHQUERY_FORMAT_VALUE, new object[]{text, token.Filter}));
                    }
                }
                return false;
            }
            // Unlike EvaluateBool, an empty token value gets no exemption: a failed conversion
            // throws whenever ThrowOnError is set.
            T value;
            if (!AFSupport.TryConvert<T>(token.Value, out value)) {
                if (ThrowOnError) {
                    throw new System.FormatException(AFSupport.FormatString(OSIsoft.AF.Properties.Resources.ERR_SEARCHQUERY_FORMAT_VALUE, new object[]{token.Value, token.Filter}));
                }
                return false;
            }
            switch (token.Operator) {
            case AFSearchOperator.Equal:
                return match.Equals(value);
            case AFSearchOperator.GreaterThan:
                return match.CompareTo(value) > 0;
            case AFSearchOperator.GreaterThanOrEqual:
                return match.CompareTo(value) >= 0;
            case AFSearchOperator.LessThan:
                return match.CompareTo(value) < 0;
            case AFSearchOperator.LessThanOrEqual:
                return match.CompareTo(value) <= 0;
            case AFSearchOperator.NotEqual:
                return !match.Equals(value);
            default:
                return false;
            }
        }
        /// <summary>
        /// The token text is parsed as a member of enum T and compared by Equals. Unknown names
        /// throw only with ThrowOnError and non-empty text; otherwise the token fails.
        /// </summary>
        internal bool EvaluateEnumValue<T>(AFSearchFilterToken token, T match) where T : struct {
            T value;
            if (!AFSupport.EnumTryParse<T>(token.Value, out value)) {
                if (ThrowOnError && !string.IsNullOrEmpty(token.Value)) {
                    throw new System.FormatException(AFSupport.FormatString(OSIsoft.AF.Properties.Resources.ERR_SEARCHQUERY_ENUMVALUE_NOT_FOUND, new object[]{token, typeof(T)}));
                }
                return false;
            }
            return match.Equals(value);
        }
        /// <summary>
        /// Default comparer for the EvaluateObject overloads: AFObject.Equals between match and the
        /// object the token resolves to.
        /// </summary>
        internal bool EvaluateObject<T>(AFSearchFilterToken token, T match, bool systemLevel = false) where T : AFObject {
            return this.EvaluateObject<T>(token, match, new AFSearch.IsMatchCompare<T>((T l, T r) => {
                return ((AFObject)l).Equals((AFObject)r);
            } ), systemLevel);
        }
        internal bool EvaluateObject<T>(AFSearchFilterToken token, T match, AFIdentity identity, bool systemLevel = false) where T : AFObject {
            return this.EvaluateObject<T>(token, match, new AFSearch.IsMatchCompare<T>((T l, T r) => {
                return ((AFObject)l).Equals((AFObject)r);
            } ), identity, ThrowOnError, systemLevel);
        }
        /// <summary>
        /// Without an explicit identity, the path is resolved as the identity of match itself, or
        /// as that of type T when match is null.
        /// </summary>
        internal bool EvaluateObject<T>(AFSearchFilterToken token, T match, AFSearch.IsMatchCompare<T> IsMatch, bool systemLevel = false) where T : AFObject {
            AFIdentity identity = match is null ? AFObject.TypeToIdentity(typeof(T)) : match.Identity;
            return this.EvaluateObject<T>(token, match, IsMatch, identity, ThrowOnError, systemLevel);
        }
        /// <summary>
        /// Resolves the token path first, so an unknown non-empty path can throw even when match is
        /// null. A null match counts as a hit only for an empty token value, and an empty token
        /// with a non-null match fails. Otherwise IsMatch gets match and the resolved object, which
        /// may be null when throwOnError is off.
        /// </summary>
        internal bool EvaluateObject<T>(AFSearchFilterToken token, T match, AFSearch.IsMatchCompare<T> IsMatch, AFIdentity identity, bool throwOnError, bool systemLevel = false) where T : AFObject {
            T found = this.ResolveObjectPath<T>(identity, token, (string)null, throwOnError, systemLevel);
            if (match is null) {
                return string.IsNullOrEmpty(token.Value);
            }
            if (string.IsNullOrEmpty(token.Value)) {
                return false;
            }
            return IsMatch.Invoke(match, found);
        }
        /// <summary>
        /// List form: matches when any object in list equals the object the token names, resolving
        /// the path with the identity of type T.
        /// </summary>
        internal bool EvaluateObjects<T>(AFSearchFilterToken token, System.Collections.Generic.IList<T> list, bool supportsInOperator = false, bool systemLevel = false) where T : AFObject {
            return this.EvaluateObjects<T, T>(token, AFObject.TypeToIdentity(typeof(T)), list, new AFSearch.IsMatchCompare<T, T>((T l, T r) => {
                return ((AFObject)l).Equals((AFObject)r);
            } ), supportsInOperator, systemLevel);
        }
        internal bool EvaluateObjects<T, F>(AFSearchFilterToken token, AFIdentity foundIdentity, System.Collections.Generic.IList<T> list, AFSearch.IsMatchCompare<F, T> IsMatch, bool supportsInOperator = false, bool systemLevel = false) where T : AFObject where F : AFObject {
            return this.EvaluateObjects<T, F>(token, new AFIdentity[]{foundIdentity}, list, IsMatch, supportsInOperator, systemLevel);
        }
        /// <summary>
        /// Operators other than In resolve token.Value once. In is honored only when
        /// supportsInOperator is set and the value list is not empty, and it matches when any
        /// listed path matches; otherwise In fails.
        /// </summary>
        internal bool EvaluateObjects<T, F>(AFSearchFilterToken token, AFIdentity[] foundIdenties, System.Collections.Generic.IList<T> list, AFSearch.IsMatchCompare<F, T> IsMatch, bool supportsInOperator = false, bool systemLevel = false) where T : AFObject where F : AFObject {
            if (token.Operator != AFSearchOperator.In) {
                return this.EvaluateObjectsForPath<T, F>(token, token.Value, foundIdenties, list, IsMatch, systemLevel);
            }
            if (supportsInOperator && token.Values != null && token.Values.Length != 0) {
                foreach (string path in token.Values) {
                    if (this.EvaluateObjectsForPath<T, F>(token, path, foundIdenties, list, IsMatch, systemLevel)) {
                        return true;
                    }
                }
            }
            return false;
        }
        /// <summary>
        /// A nested query token is answered by the child search registered for it, cast to
        /// AFSearch&lt;T&gt;; a null child gives false. With matchEmptyAsTrue, an empty plain token
        /// matches every item; otherwise the token path is compared with item.
        /// </summary>
        internal bool EvaluateNested<T>(AFSearchFilterToken token, T item, bool matchEmptyAsTrue = false) where T : AFObject {
            if (token.TokenType == AFSearchTokenType.Query) {
                return ((AFSearch<T>)GetSearch(token))?.IsMatch(item) ?? false;
            }
            if (matchEmptyAsTrue && string.IsNullOrEmpty(token.Value)) {
                return true;
            }
            return this.EvaluateObject<T>(token, item, false);
        }
        /// <summary>
        /// Same rule for nested query tokens; a plain token is compared with the nonNestedItem list
        /// through EvaluateObjects instead.
        /// </summary>
        internal bool EvaluateNested<T>(AFSearchFilterToken token, T item, System.Collections.Generic.IList<T> nonNestedItem, bool supportsInOperator = false) where T : AFObject {
            if (token.TokenType == AFSearchTokenType.Query) {
                return ((AFSearch<T>)GetSearch(token))?.IsMatch(item) ?? false;
            }
            return this.EvaluateObjects<T>(token, nonNestedItem, supportsInOperator, false);
        }
        /// <summary>
        /// Tries each identity in order until one resolves the path; only the last attempt may
        /// throw, so earlier identities fail quietly. An empty list matches only an empty path.
        /// When list items and resolved objects have the same type, an empty path or an unresolved
        /// one fails. For differing types IsMatch still runs and may receive null. The token
        /// matches when IsMatch is true for any item.
        /// </summary>
        private bool EvaluateObjectsForPath<T, F>(AFSearchFilterToken token, string path, AFIdentity[] foundIdentities, System.Collections.Generic.IList<T> list, AFSearch.IsMatchCompare<F, T> IsMatch, bool systemLevel = false) where T : AFObject where F : AFObject {
            F found = default(F);
            for (int index = 0; index < foundIdentities.Length; index++) {
                found = this.ResolveObjectPath<F>(foundIdentities[index], token, path, ThrowOnError && index == foundIdentities.Length - 1, systemLevel);
                if (!(found is null)) {
                    break;
                }
            }
            if (list != null && list.Count == 0) {
                return string.IsNullOrEmpty(path);
            }
            if (typeof(T) == typeof(F)) {
                if (string.IsNullOrEmpty(path)) {
                    return false;
                }
                if (found is null) {
                    return false;
                }
            }
            foreach (T item in list) {
                if (IsMatch.Invoke(found, item)) {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Compares by name with plain string rules, where empty text is not a pattern. An empty
        /// list is evaluated as a null name, so Equal "*" still matches through IsLike's rule for
        /// empty input. A token value starting with { is also tried against each object's ID in
        /// braced B format, so it can match by ID or by name.
        /// </summary>
        internal static bool EvaluateObjectNames<T>(AFSearchFilterToken token, System.Collections.Generic.IList<T> list, AFSearch.GetObjectForCompare<T> GetObject) where T : AFObject {
            if (list != null && list.Count == 0) {
                return EvaluateString(false, token.Operator, null, token.Value, true);
            }
            bool matchId = !string.IsNullOrEmpty(token.Value) && token.Value[0] == '{';
            foreach (T item in list) {
                AFObject compared = GetObject.Invoke(item);
                if (matchId) {
                    if (EvaluateString(false, token.Operator, compared is null ? null : compared.ID.ToString("B"), token.Value, true)) {
                        return true;
                    }
                }
                if (EvaluateString(false, token.Operator, ((IAFNamedObject)compared)?.Name, token.Value, true)) {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Resolves the token to a category first, which may throw. An object without categories
        /// matches only an empty token, and an empty token matches only an object without
        /// categories. A resolved category is checked against the object's category list by
        /// AFCategory.IsMatch; an unresolved one fails.
        /// </summary>
        internal bool EvaluateCategory(AFSearchFilterToken token, AFIdentity categoryIdentity, string categoriesString) {
            AFCategory category = this.ResolveObjectPath<AFCategory>(categoryIdentity, token, (string)null, ThrowOnError, false);
            if (string.IsNullOrEmpty(categoriesString)) {
                return string.IsNullOrEmpty(token.Value);
            }
            if (string.IsNullOrEmpty(token.Value)) {
                return string.IsNullOrEmpty(categoriesString);
            }
            if (category is null) {
                return false;
            }
            return AFCategory.IsMatch(category.Name, categoriesString, true);
        }
        /// <summary>
        /// Name form of the category test: categoriesString is split on semicolons and each name is
        /// compared with the token text, so "Pump;Valve" matches token Equal "Val*".
        /// </summary>
        internal static bool EvaluateCategoryName(AFSearchFilterToken token, string categoriesString) {
            if (string.IsNullOrEmpty(categoriesString)) {
                return string.IsNullOrEmpty(token.Value);
            }
            if (string.IsNullOrEmpty(token.Value)) {
                return string.IsNullOrEmpty(categoriesString);
            }
            foreach (string categoryName in categoriesString.Split(new char[]{';'})) {
                if (EvaluateString(false, token.Operator, categoryName, token.Value, true)) {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// The token text is parsed as an AF time span and compared with span by an AFDurationQuery
        /// using the token's operator. Being static, this method ignores ThrowOnError, so parse
        /// errors propagate.
        /// </summary>
        internal static bool EvaluateDuration(AFSearchFilterToken token, System.TimeSpan span) {
            OSIsoft.AF.EventFrame.AFDurationQuery durationQuery = new OSIsoft.AF.EventFrame.AFDurationQuery(token.Operator, OSIsoft.AF.Time.AFTimeSpan.Parse(token.Value, (System.IFormatProvider)null).ToTimeSpan());
            return durationQuery.Evaluate(span);
        }
        /// <summary>
        /// An event counts as in progress when its end time is AFTime.MaxValue. Token "True" keeps
        /// only those and "False" only the others; unparsable text always throws.
        /// </summary>
        internal static bool EvaluateInProgress(AFSearchFilterToken token, OSIsoft.AF.Time.AFTime endTime) {
            bool inProgress;
            if (!AFSupport.BoolTryParse(token.Value, out inProgress)) {
                throw new System.FormatException(AFSupport.FormatString(OSIsoft.AF.Properties.Resources.ERR_SEARCHQUERY_FORMAT_VALUE, new object[]{token.Value, token.Filter}));
            }
            if (inProgress) {
                return endTime == OSIsoft.AF.Time.AFTime.MaxValue;
            }
            return endTime != OSIsoft.AF.Time.AFTime.MaxValue;
        }
        /// <summary>
        /// Severities are compared by enum order with the object's severity on the left; In and
        /// unknown operators fail. Empty token text resolves to the default severity rather than
        /// throwing.
        /// </summary>
        internal static bool EvaluateSeverity(AFSearchFilterToken token, OSIsoft.AF.EventFrame.AFSeverity severity) {
            OSIsoft.AF.EventFrame.AFSeverity tokenSeverity = ResolveEnumValue<OSIsoft.AF.EventFrame.AFSeverity>(token, true);
            switch (token.Operator) {
            case AFSearchOperator.Equal:
                return severity == tokenSeverity;
            case AFSearchOperator.NotEqual:
                return severity != tokenSeverity;
            case AFSearchOperator.LessThan:
                return severity < tokenSeverity;
            case AFSearchOperator.GreaterThan:
                return severity > tokenSeverity;
            case AFSearchOperator.LessThanOrEqual:
                return severity <= tokenSeverity;
            case AFSearchOperator.GreaterThanOrEqual:
                return severity >= tokenSeverity;
            case AFSearchOperator.In:
            default:
                return false;
            }
        }
        /// <summary>
        /// Relative time text is parsed against the database QueryDate when one is set, otherwise
        /// with the parser's default reference; MaxValue stands for no query date.
        /// </summary>
        internal static bool EvaluateTime(AFSearchFilterToken token, OSIsoft.AF.Time.AFTime time, OSIsoft.AF.Time.AFTime queryDate) {
            OSIsoft.AF.Time.AFTime tokenTime;
            if (queryDate == OSIsoft.AF.Time.AFTime.MaxValue) {
                tokenTime = OSIsoft.AF.Time.AFTime.Parse(token.Value, (System.IFormatProvider)null);
            } else {
                tokenTime = OSIsoft.AF.Time.AFTime.Parse(token.Value, queryDate, (System.IFormatProvider)null);
            }
            return EvaluateTime(tokenTime, token.Operator, time);
        }
        /// <summary>
        /// The object's time is on the left: LessThan matches times before the token time.
        /// </summary>
        private static bool EvaluateTime(OSIsoft.AF.Time.AFTime tokenTime, AFSearchOperator tokenOperator, OSIsoft.AF.Time.AFTime time) {
            switch (tokenOperator) {
            case AFSearchOperator.Equal:
                return time.Equals(tokenTime);
            case AFSearchOperator.NotEqual:
                return !time.Equals(tokenTime);
            case AFSearchOperator.LessThan:
                return time < tokenTime;
            case AFSearchOperator.GreaterThan:
                return time > tokenTime;
            case AFSearchOperator.LessThanOrEqual:
                return time <= tokenTime;
            case AFSearchOperator.GreaterThanOrEqual:
                return time >= tokenTime;
            case AFSearchOperator.In:
            default:
                return false;
            }
        }
        /// <summary>
        /// Evaluates one Value token against an element-like item. Without valueLookup it finds the
        /// attribute by the token path and reads its value for timeContext. With valueLookup it
        /// uses the attribute and value prefetched for this path and item ID. The value is brought
        /// to a chosen UOM, then checked by a query that is either the caller's original from
        /// ValueQueries or one built from the token text.
        /// </summary>
        internal bool EvaluateAttrValue(OSIsoft.AF.Asset.AFBaseElement item, AFSearchValueToken token, bool throwOnError, object timeContext = null, in AFSearch.AFAttributeValueLookup valueLookup = null, bool matchDataRefValuesOnly = false) {
            OSIsoft.AF.Asset.AFAttribute attribute = null;
            OSIsoft.AF.Asset.AFValue value = null;
            OSIsoft.AF.UnitsOfMeasure.UOM uom;
            OSIsoft.AF.Asset.AFAttributeValueQuery query;
            if (valueLookup == null) {
                attribute = OSIsoft.AF.Asset.AFAttribute.FindAttributeImpl(item, OSIsoft.AF.Asset.AFAttribute.PathSplit(token.Path));
                // An attribute without a template, or no attribute at all, is acceptable only when
                // the server supports value queries by path; otherwise it is an error or a miss
                // depending on throwOnError.
                if (attribute?.Template is null && !SupportsAttributeValueByPath) {
                    if (throwOnError) {
                        throw new System.FormatException(AFSupport.FormatString(OSIsoft.AF.Properties.Resources.ERR_SEARCHQUERY_ATTRIBUTE_TEMPLATE_UNDEFINED, new object[]{item.Template, token.Path}));
                    }
                    return false;
                }
                if (attribute is null) {
                    if (throwOnError) {
                        throw new System.FormatException(AFSupport.FormatString(OSIsoft.AF.Properties.Resources.ERR_SEARCHQUERY_OBJECT_NOT_FOUND, new object[]{token, token.Path}));
                    }
                    return false;
                }
            } else {
                AFSearch.AFAttributeValueLookupItem lookupItem;
                // A missing lookup entry simply fails the token without throwing.
                if (!valueLookup.TryGetValue(token.Path, item.ID, out lookupItem)) {
                    return false;
                }
                attribute = lookupItem.Attribute;
                value = lookupItem.Value;
            }
            // Null and excluded attributes never match.
            if (attribute?.IsExcluded ?? true) {
                return false;
            }
            // With matchDataRefValuesOnly, an attribute with no data reference on itself or on its
            // template passes as a match without its value being read; only data-reference values
            // are actually tested.
            if (matchDataRefValuesOnly) {
                AFPlugIn dataReferencePlugIn = attribute.DataReferencePlugIn;
                if (dataReferencePlugIn is null) {
                    dataReferencePlugIn = attribute.Template?.DataReferencePlugIn;
                }
                if (dataReferencePlugIn is null) {
                    return true;
                }
            }
            // Templated attributes use the template's default UOM. Untemplated ones use the
            // canonical UOM of their default UOM's class, which ends up null when either is
            // missing.
            uom = attribute.Template is null ? attribute.DefaultUOM?.Class?.CanonicalUOM : attribute.Template.DefaultUOM;
            if (valueLookup == null) {
                // timeContext comes from ResolveTimeContext: null reads the current value, an
                // AFTime reads at that time, and anything else is cast to AFTimeRange, so another
                // type would throw InvalidCastException.
                if (timeContext == null) {
                    value = attribute.GetValue(uom);
                } else if (timeContext is OSIsoft.AF.Time.AFTime) {
                    value = attribute.GetValue((OSIsoft.AF.Time.AFTime)timeContext, uom);
                } else {
                    value = attribute.GetValue((OSIsoft.AF.Time.AFTimeRange)timeContext, uom);
                }
            } else {
                // A prefetched entry without a value fails; otherwise the value is converted to
                // the chosen UOM when there is one.
                if (value is null) {
                    return false;
                }
                if (!(uom is null)) {
                    value = value.Convert(uom);
                }
            }
            // Tokens created from AFAttributeValueQuery objects reuse that query. Other tokens get
            // a query built from the token text, with relative times resolved against
            // ResolveReferenceTime.
            if (ValueQueries == null || !ValueQueries.TryGetValue(token.TokenID, out query)) {
                System.Guid objectId;
                object queryValue = ConvertTokenValue(out objectId, token, ResolveReferenceTime(), attribute.Template);
                query = OSIsoft.AF.Asset.AFAttributeValueQuery.Create(attribute.Template, token.Operator, queryValue, SupportsAttributeValueByPath, false, token.Path);
            }
            return query.Evaluate(value);
        }
        /// <summary>
        /// Server calls go through the database's proxy when the search is scoped to a database,
        /// otherwise through the PISystem's.
        /// </summary>
        private protected OSIsoft.AF.Support.AFSerialProxy GetProxy() {
            AFObject owner = Database;
            if (owner is null) {
                owner = this.PISystem;
            }
            return owner.GetProxy(false);
        }
        /// <summary>
        /// AFTime.MaxValue stands for no query date; ResolveReferenceTime, EvaluateTime and
        /// ResolveTimeContext all test for it.
        /// </summary>
        internal OSIsoft.AF.Time.AFTime QueryDate {
            get {
                return Database?.QueryDate ?? OSIsoft.AF.Time.AFTime.MaxValue;
            }
        }
        /// <summary>
        /// Root of the token tree built by the constructor; it holds the collection that
        /// TokenCollection exposes.
        /// </summary>
        private AFSearchQueryToken RootToken {
            get;
        }
        /// <summary>
        /// Formats in UTC with the round-trip pattern o and the invariant culture, so the token
        /// text does not depend on the local time zone or culture.
        /// </summary>
        private static string FormatQueryTime(OSIsoft.AF.Time.AFTime time) {
            return time.UtcTime.ToString("o", System.Globalization.CultureInfo.InvariantCulture);
        }
        /// <summary>
        /// Filters whose values are plain names. Description and PlugInName are also returned as
        /// text by ConvertTokenValue but are not listed here.
        /// </summary>
        internal static bool IsNameFilter(AFSearchFilter filter) {
            switch (filter) {
            case AFSearchFilter.Name:
            case AFSearchFilter.ElementName:
            case AFSearchFilter.TemplateName:
            case AFSearchFilter.CategoryName:
            case AFSearchFilter.ContactName:
            case AFSearchFilter.AnalysisName:
            case AFSearchFilter.TargetName:
                return true;
            default:
                return false;
            }
        }
        /// <summary>
        /// Translates a legacy search mode and time window into filter tokens, then appends
        /// additionalTokens; a start after end throws. Each mode becomes a pair of bounds.
        /// Inclusive gives Start &gt;= start and End &lt;= end. Overlapped and EventFrameQuery give
        /// End &gt; start and Start &lt; end, so an event from 10 to 20 is kept for the window 15
        /// to 30. InProgress adds InProgress = True to the start-window pair. Modes not listed
        /// throw.
        /// </summary>
        private protected static System.Collections.Generic.IList<AFSearchTokenBase> GetSearchModeTokens(OSIsoft.AF.Asset.AFSearchMode searchMode, OSIsoft.AF.Time.AFTime startTime, OSIsoft.AF.Time.AFTime endTime, System.Collections.Generic.IList<AFSearchTokenBase> additionalTokens = null) {
            if (startTime > endTime) {
                throw new System.ArgumentException(AFSupport.FormatString(OSIsoft.AF.Properties.Resources.ERR_INVALID_ENDTIME, new object[]{endTime, startTime}), "endTime");
            }
            string start = FormatQueryTime(startTime);
            string end = FormatQueryTime(endTime);
            System.Collections.Generic.List<AFSearchTokenBase> tokens = new System.Collections.Generic.List<AFSearchTokenBase>();
            switch (searchMode) {
            case OSIsoft.AF.Asset.AFSearchMode.StartInclusive:
            case OSIsoft.AF.Asset.AFSearchMode.BackwardFromStartTime:
            case OSIsoft.AF.Asset.AFSearchMode.ForwardFromStartTime:
                tokens.Add(new AFSearchFilterToken(AFSearchFilter.Start, start, AFSearchOperator.GreaterThanOrEqual));
                tokens.Add(new AFSearchFilterToken(AFSearchFilter.Start, end, AFSearchOperator.LessThan));
                break;
            case OSIsoft.AF.Asset.AFSearchMode.EndInclusive:
            case OSIsoft.AF.Asset.AFSearchMode.ForwardFromEndTime:
                tokens.Add(new AFSearchFilterToken(AFSearchFilter.End, start, AFSearchOperator.GreaterThan));
                tokens.Add(new AFSearchFilterToken(AFSearchFilter.End, end, AFSearchOperator.LessThanOrEqual));
                break;
            case OSIsoft.AF.Asset.AFSearchMode.Inclusive:
                tokens.Add(new AFSearchFilterToken(AFSearchFilter.Start, start, AFSearchOperator.GreaterThanOrEqual));
                tokens.Add(new AFSearchFilterToken(AFSearchFilter.End, end, AFSearchOperator.LessThanOrEqual));
                break;
            case OSIsoft.AF.Asset.AFSearchMode.Overlapped:
            case OSIsoft.AF.Asset.AFSearchMode.EventFrameQuery:
                tokens.Add(new AFSearchFilterToken(AFSearchFilter.End, start, AFSearchOperator.GreaterThan));
                tokens.Add(new AFSearchFilterToken(AFSearchFilter.Start, end, AFSearchOperator.LessThan));
                break;
            case OSIsoft.AF.Asset.AFSearchMode.InProgress:
                tokens.Add(new AFSearchFilterToken(AFSearchFilter.Start, start, AFSearchOperator.GreaterThanOrEqual));
                tokens.Add(new AFSearchFilterToken(AFSearchFilter.Start, end, AFSearchOperator.LessThan));
                tokens.Add(new AFSearchFilterToken(AFSearchFilter.InProgress, bool.TrueString, AFSearchOperator.Equal));
                break;
            default:
                throw new System.ArgumentException(AFSupport.FormatString(OSIsoft.AF.Properties.Resources.ERR_INVALID_SEARCHOPTION, new object[]{searchMode.ToString()}));
            }
            if (additionalTokens != null) {
                tokens.AddRange(additionalTokens);
            }
            return tokens;
        }
        /// <summary>
        /// Event-frame search modes use one time and always add a sort field and a sort order.
        /// Backward modes sort descending and Forward modes ascending, on start time for the start
        /// and in-progress modes and on end time for the end modes. The single time bounds
        /// whichever field the mode names; for example, BackwardFromEndTime gives End &lt;= time.
        /// </summary>
        private protected static System.Collections.Generic.IList<AFSearchTokenBase> GetEventFrameSearchModeTokens(OSIsoft.AF.EventFrame.AFEventFrameSearchMode searchMode, OSIsoft.AF.Time.AFTime startTime, System.Collections.Generic.IList<AFSearchTokenBase> additionalTokens = null) {
            string start = FormatQueryTime(startTime);
            System.Collections.Generic.List<AFSearchTokenBase> tokens = new System.Collections.Generic.List<AFSearchTokenBase>();
            switch (searchMode) {
            case OSIsoft.AF.EventFrame.AFEventFrameSearchMode.BackwardFromStartTime:
                tokens.Add(new AFSearchFilterToken(AFSearchFilter.Start, start, AFSearchOperator.LessThan));
                tokens.Add(new AFSearchFilterToken(AFSearchFilter.SortField, System.Enum.GetName(typeof(AFSortField), AFSortField.StartTime), AFSearchOperator.Equal));
                tokens.Add(new AFSearchFilterToken(AFSearchFilter.SortOrder, System.Enum.GetName(typeof(AFSortOrder), AFSortOrder.Descending), AFSearchOperator.Equal));
                break;
            case OSIsoft.AF.EventFrame.AFEventFrameSearchMode.ForwardFromStartTime:
                tokens.Add(new AFSearchFilterToken(AFSearchFilter.Start, start, AFSearchOperator.GreaterThanOrEqual));
                tokens.Add(new AFSearchFilterToken(AFSearchFilter.SortField, System.Enum.GetName(typeof(AFSortField), AFSortField.StartTime), AFSearchOperator.Equal));
                tokens.Add(new AFSearchFilterToken(AFSearchFilter.SortOrder, System.Enum.GetName(typeof(AFSortOrder), AFSortOrder.Ascending), AFSearchOperator.Equal));
                break;
            case OSIsoft.AF.EventFrame.AFEventFrameSearchMode.BackwardFromEndTime:
                tokens.Add(new AFSearchFilterToken(AFSearchFilter.End, start, AFSearchOperator.LessThanOrEqual));
                tokens.Add(new AFSearchFilterToken(AFSearchFilter.SortField, System.Enum.GetName(typeof(AFSortField), AFSortField.EndTime), AFSearchOperator.Equal));
                tokens.Add(new AFSearchFilterToken(AFSearchFilter.SortOrder, System.Enum.GetName(typeof(AFSortOrder), AFSortOrder.Descending), AFSearchOperator.Equal));
                break;
            case OSIsoft.AF.EventFrame.AFEventFrameSearchMode.ForwardFromEndTime:
                tokens.Add(new AFSearchFilterToken(AFSearchFilter.End, start, AFSearchOperator.GreaterThan));
                tokens.Add(new AFSearchFilterToken(AFSearchFilter.SortField, System.Enum.GetName(typeof(AFSortField), AFSortField.EndTime), AFSearchOperator.Equal));
                tokens.Add(new AFSearchFilterToken(AFSearchFilter.SortOrder, System.Enum.GetName(typeof(AFSortOrder), AFSortOrder.Ascending), AFSearchOperator.Equal));
                break;
            case OSIsoft.AF.EventFrame.AFEventFrameSearchMode.BackwardInProgress:
                tokens.Add(new AFSearchFilterToken(AFSearchFilter.Start, start, AFSearchOperator.LessThan));
                tokens.Add(new AFSearchFilterToken(AFSearchFilter.InProgress, bool.TrueString, AFSearchOperator.Equal));
                tokens.Add(new AFSearchFilterToken(AFSearchFilter.SortField, System.Enum.GetName(typeof(AFSortField), AFSortField.StartTime), AFSearchOperator.Equal));
                tokens.Add(new AFSearchFilterToken(AFSearchFilter.SortOrder, System.Enum.GetName(typeof(AFSortOrder), AFSortOrder.Descending), AFSearchOperator.Equal));
                break;
            case OSIsoft.AF.EventFrame.AFEventFrameSearchMode.ForwardInProgress:
                tokens.Add(new AFSearchFilterToken(AFSearchFilter.Start, start, AFSearchOperator.GreaterThanOrEqual));
                tokens.Add(new AFSearchFilterToken(AFSearchFilter.InProgress, bool.TrueString, AFSearchOperator.Equal));
                tokens.Add(new AFSearchFilterToken(AFSearchFilter.SortField, System.Enum.GetName(typeof(AFSortField), AFSortField.StartTime), AFSearchOperator.Equal));
                tokens.Add(new AFSearchFilterToken(AFSearchFilter.SortOrder, System.Enum.GetName(typeof(AFSortOrder), AFSortOrder.Ascending), AFSearchOperator.Equal));
                break;
            default:
                throw new System.ArgumentException(AFSupport.FormatString(OSIsoft.AF.Properties.Resources.ERR_INVALID_SEARCHOPTION, new object[]{searchMode.ToString()}));
            }
            if (additionalTokens != null) {
                tokens.AddRange(additionalTokens);
            }
            return tokens;
        }
        /// <summary>
        /// A derived search can override this to accept a Sandbox token on the client path even
        /// when its value is false.
        /// </summary>
        internal virtual bool IgnoreClientSandboxFilter {
            get {
                return false;
            }
        }
        internal virtual AFSortField DefaultSortField {
            get {
                return AFSortField.Name;
            }
        }
        /// <summary>
        /// Key sent with server searches and with SearchRefresh. It hashes the application ID, the
        /// identity, both cache settings in ticks, the database ID and query date when the search
        /// is scoped to a database, and the hash of every top-level token. Identical settings and
        /// tokens give the same key.
        /// </summary>
        internal int GetSearchKey() {
            int hash = AFSupport.CombineHashCodes((object)this.PISystem.SystemProvider.ApplicationId, (object)Identity, (object)CacheInterval.Ticks, (object)CacheTimeout.Ticks);
            if (Database != null) {
                hash = AFSupport.CombineHashCodes((object)hash, (object)Database.ID, (object)Database.QueryDate);
            }
            foreach (AFSearchTokenBase token in TokenCollection) {
                hash = AFSupport.CombineHashCodes(hash, token.GetHashCode());
            }
            return hash;
        }
        /// <summary>
        /// Reference for relative times: the database query date when one is set, else the current
        /// time at the moment of the call.
        /// </summary>
        internal OSIsoft.AF.Time.AFTime ResolveReferenceTime() {
            OSIsoft.AF.Time.AFTime referenceTime = QueryDate;
            if (referenceTime == OSIsoft.AF.Time.AFTime.MaxValue) {
                referenceTime = OSIsoft.AF.Time.AFTime.Now;
            }
            return referenceTime;
        }
        internal object ResolveTimeContext() {
            return ResolveTimeContext(this, TokenCollection);
        }
        /// <summary>
        /// Picks the time at which attribute values are read. TimeContext with TimeContextEnd gives
        /// an AFTimeRange, and TimeContext alone gives an AFTime. Otherwise the result is the
        /// database query date if one is set, else null. TimeContextEnd without TimeContext always
        /// throws. With ThrowOnError off, unparsable text yields the default range or time.
        /// </summary>
        internal static object ResolveTimeContext(AFSearch search, AFSearchTokenCollection tokens) {
            AFSearchFilterToken token;
            if (tokens.TryFindSearchToken<AFSearchFilterToken>(AFSearchFilter.TimeContextEnd, out token)) {
                string endValue = token.Value;
                if (!tokens.TryFindSearchToken<AFSearchFilterToken>(AFSearchFilter.TimeContext, out token)) {
                    throw new System.ArgumentException(OSIsoft.AF.Properties.Resources.ERR_SEARCH_TIMECONTEXT);
                }
                if (search.ThrowOnError) {
                    return OSIsoft.AF.Time.AFTimeRange.Parse(token.Value, endValue, (System.IFormatProvider)null);
                }
                OSIsoft.AF.Time.AFTimeRange timeRange;
                OSIsoft.AF.Time.AFTimeRange.TryParse(token.Value, endValue, out timeRange);
                return timeRange;
            }
            if (tokens.TryFindSearchToken<AFSearchFilterToken>(AFSearchFilter.TimeContext, out token)) {
                if (search.ThrowOnError) {
                    return OSIsoft.AF.Time.AFTime.Parse(token.Value, (System.IFormatProvider)null);
                }
                OSIsoft.AF.Time.AFTime time;
                OSIsoft.AF.Time.AFTime.TryParse(token.Value, out time);
                return time;
            }
            if ((search.Database?.QueryDate ?? OSIsoft.AF.Time.AFTime.MaxValue) != OSIsoft.AF.Time.AFTime.MaxValue) {
                return search.Database.QueryDate;
            }
            return null;
        }
        /// <summary>
        /// Empty text, or a parse failure with throwOnError off, gives default(T), the enum's zero
        /// value.
        /// </summary>
        internal static T ResolveEnumValue<T>(AFSearchFilterToken token, bool throwOnError = true) where T : struct {
            T value;
            if (!AFSupport.EnumTryParse<T>(token.Value, out value)) {
                if (throwOnError && !string.IsNullOrEmpty(token.Value)) {
                    throw new System.FormatException(AFSupport.FormatString(OSIsoft.AF.Properties.Resources.ERR_SEARCHQUERY_ENUMVALUE_NOT_FOUND, new object[]{token, typeof(T)}));
                }
                value = default(T);
            }
            return value;
        }
        /// <summary>
        /// Old servers get AFReferenceType objects; newer ones get RawID strings, with an empty
        /// string for an unresolved type. In produces one entry per listed path, in the same order.
        /// </summary>
        internal object ResolveReferenceTypePathTokenValue(AFSearchFilterToken token, bool oldServer, bool throwOnError = true) {
            OSIsoft.AF.Asset.AFReferenceType referenceType;
            if (token.Operator == AFSearchOperator.In) {
                object[] values = new object[token.Values.Length];
                for (int index = 0; index < token.Values.Length; index++) {
                    referenceType = this.ResolveObjectPath<OSIsoft.AF.Asset.AFReferenceType>(AFIdentity.ReferenceType, token, token.Values[index], throwOnError, false);
                    if (oldServer) {
                        values[index] = referenceType;
                    } else {
                        values[index] = (referenceType is null ? null : referenceType.RawID.ToString()) ?? string.Empty;
                    }
                }
                return values;
            }
            referenceType = this.ResolveObjectPath<OSIsoft.AF.Asset.AFReferenceType>(AFIdentity.ReferenceType, token, (string)null, throwOnError, false);
            if (oldServer) {
                return referenceType;
            }
            return (referenceType is null ? null : referenceType.RawID.ToString()) ?? string.Empty;
        }
        /// <summary>
        /// A missing PISystem or an unknown name yields 0, which throws only with throwOnError; the
        /// ID is returned boxed.
        /// </summary>
        internal object ResolveUserId(AFSearchFilterToken token, bool throwOnError = true) {
            int userId = this.PISystem?.GetUserId(token.Value) ?? 0;
            if (throwOnError && userId == 0) {
                throw new System.FormatException(AFSupport.FormatString(OSIsoft.AF.Properties.Resources.ERR_SEARCHQUERY_OBJECT_NOT_FOUND, new object[]{token, token.Value}));
            }
            return userId;
        }
        /// <summary>
        /// Newer servers get UniqueID strings, empty when the object is not found, and an array for
        /// In when supportsInOperator allows it. Old servers get the resolved object itself; for
        /// them In is never expanded, and token.Value is resolved instead.
        /// </summary>
        internal object ResolveObjectPathTokenValue<T>(AFIdentity identity, AFSearchFilterToken token, bool oldServer, bool supportsInOperator = false, bool throwOnError = true, bool systemLevel = false) where T : AFObject {
            T found;
            if (!oldServer & supportsInOperator && token.Operator == AFSearchOperator.In) {
                string[] ids = new string[token.Values.Length];
                for (int index = 0; index < token.Values.Length; index++) {
                    found = this.ResolveObjectPath<T>(identity, token, token.Values[index], throwOnError, systemLevel);
                    ids[index] = found?.UniqueID ?? string.Empty;
                }
                return ids;
            }
            found = this.ResolveObjectPath<T>(identity, token, (string)null, throwOnError, systemLevel);
            if (oldServer) {
                return found;
            }
            return found?.UniqueID ?? string.Empty;
        }
        internal T ResolveObjectPath<T>(AFIdentity identity, AFSearchFilterToken token, string path = null, bool throwOnError = true, bool systemLevel = false) where T : AFObject {
            return ResolveObjectPath<T>(this, identity, token, path, throwOnError, systemLevel);
        }
        /// <summary>
        /// Paths resolve from the database, or from the PISystem when systemLevel is set; an
        /// explicit path overrides token.Value. On failure with throwOnError, the message names the
        /// path or the token text. When both are empty, it returns null without throwing.
        /// </summary>
        internal static T ResolveObjectPath<T>(AFSearch search, AFIdentity identity, AFSearchFilterToken token, string path = null, bool throwOnError = true, bool systemLevel = false) where T : AFObject {
            AFObject root = search.Database;
            if (systemLevel) {
                root = search.PISystem;
            }
            T found = OSIsoft.AF.Support.AFPath.FindObject(identity, path ?? token.Value, root, default(System.Nullable<OSIsoft.AF.Time.AFTime>)) as T;
            if (throwOnError && found is null) {
                if (!string.IsNullOrEmpty(path)) {
                    throw new System.FormatException(AFSupport.FormatString(OSIsoft.AF.Properties.Resources.ERR_SEARCHQUERY_OBJECT_NOT_FOUND, new object[]{token, path}));
                }
                if (!string.IsNullOrEmpty(token.Value)) {
                    throw new System.FormatException(AFSupport.FormatString(OSIsoft.AF.Properties.Resources.ERR_SEARCHQUERY_OBJECT_NOT_FOUND, new object[]{token, token.Value}));
                }
            }
            return found;
        }
        [System.Diagnostics.DebuggerStepThrough]
        private protected object ConvertTokenValue(out System.Guid objectId, AFSearchFilterToken token, OSIsoft.AF.Time.AFTime referenceTime, OSIsoft.AF.Asset.AFAttributeTemplate template = null) {
            return ConvertTokenValue(out objectId, token, referenceTime, template, false);
        }
        /// <summary>
        /// Converts a token's text into the value used for the query. oldServer selects the older
        /// shapes: AFTime, bool, TimeSpan and resolved objects. Otherwise UTC DateTime, 1 or 0,
        /// ticks and ID strings are produced. objectId starts as the attribute template ID, becomes
        /// the enumeration set ID for untemplated enumeration values, and is Guid.Empty otherwise.
        /// Filters not listed give null, which the client path treats as unsupported.
        /// </summary>
        private protected virtual object ConvertTokenValue(out System.Guid objectId, AFSearchFilterToken token, OSIsoft.AF.Time.AFTime referenceTime, OSIsoft.AF.Asset.AFAttributeTemplate template, bool oldServer) {
            objectId = template?.ID ?? System.Guid.Empty;
            if (token is null) {
                return null;
            }
            // These filters have no old-server form and convert to null.
            if (oldServer) {
                switch (token.Filter) {
                case AFSearchFilter.None:
                case AFSearchFilter.Root:
                case AFSearchFilter.Severity:
                case AFSearchFilter.IsAcknowledged:
                case AFSearchFilter.CanBeAcknowledged:
                case AFSearchFilter.IsAnnotated:
                    return null;
                }
            }
            switch (token.Filter) {
            case AFSearchFilter.Name:
            case AFSearchFilter.Description:
            case AFSearchFilter.ElementName:
            case AFSearchFilter.TemplateName:
            case AFSearchFilter.CategoryName:
            case AFSearchFilter.ContactName:
            case AFSearchFilter.AnalysisName:
            case AFSearchFilter.TargetName:
            case AFSearchFilter.PlugInName:
                return token.Value;
            // Value tokens take their type from the token or from the attribute template; the
            // enumeration set comes with it, because converting enumeration values needs it.
            case AFSearchFilter.Value: {
                object result;
                AFSearchValueToken valueToken = (AFSearchValueToken)token;
                OSIsoft.AF.Asset.AFEnumerationSet enumSet;
                AFSearchValueType valueType = GetValueType(Database, valueToken, template, out enumSet);
                // For In, the array's element type is set by the first converted value, and later
                // values are converted expecting the first value's search type. A later value of
                // another search type, or of a different UOM class, throws ArgumentException. UOM
                // classes are recorded only for untemplated text that UOM.TryConvertString reads
                // with a unit.
                if (token.Operator == AFSearchOperator.In) {
                    OSIsoft.AF.UnitsOfMeasure.UOMClass firstUomClass = null;
                    System.Array values = null;
                    for (int index = 0; index < token.Values.Length; index++) {
                        OSIsoft.AF.UnitsOfMeasure.UOMClass uomClass;
                        object value = GetAttributeFilterValue(template, this.PISystem, token.Values[index], valueType, enumSet, out uomClass);
                        AFSearchValueType foundType = GetSearchValueType(value?.GetType());
                        if (values == null) {
                            values = System.Array.CreateInstance(value.GetType(), token.Values.Length);
                        }
                        if (!(uomClass?.Equals((AFObject)(firstUomClass ?? uomClass)) ?? true)) {
                            throw new System.ArgumentException(AFSupport.FormatString(OSIsoft.AF.Properties.Resources.ERR_SEARCHQUERY_VALUE_UOM_MISMATCH, new object[]{token.Values[index], uomClass.Name}));
                        }
                        if (valueType != AFSearchValueType.None && valueType != foundType) {
                            throw new System.ArgumentException(AFSupport.FormatString(OSIsoft.AF.Properties.Resources.ERR_SEARCHQUERY_VALUE_TYPE_MISMATCH, new object[]{token.Values[index], valueType}));
                        }
                        values.SetValue(value, index);
                        if (firstUomClass is null) {
                            firstUomClass = uomClass;
                        }
                        if (valueType == AFSearchValueType.None) {
                            valueType = foundType;
                        }
                    }
                    result = values;
                } else {
                    result = GetAttributeFilterValue(template, this.PISystem, token.Value, valueType, enumSet);
                }
                // Untemplated enumeration values report their set's ID as objectId.
                if (template is null && !(enumSet is null)) {
                    objectId = enumSet.ID;
                }
                return result;
            }
            case AFSearchFilter.AllDescendants:
            case AFSearchFilter.InProgress:
            case AFSearchFilter.IsAcknowledged:
            case AFSearchFilter.CanBeAcknowledged:
            case AFSearchFilter.IsAnnotated:
            // Boolean filters must parse as a boolean whatever ThrowOnError says; old servers get
            // the bool, others 1 or 0.
            case AFSearchFilter.Sandbox: {
                bool boolValue;
                if (!AFSupport.BoolTryParse(token.Value, out boolValue)) {
                    throw new System.FormatException(AFSupport.FormatString(OSIsoft.AF.Properties.Resources.ERR_SEARCHQUERY_FORMAT_VALUE, new object[]{token.Value, token.Filter}));
                }
                if (oldServer) {
                    return boolValue;
                }
                return boolValue ? 1 : 0;
            }
            case AFSearchFilter.Start:
            case AFSearchFilter.End:
            case AFSearchFilter.CreationDate:
            case AFSearchFilter.ModifyDate:
            case AFSearchFilter.TimeContext:
            // Relative time text resolves against referenceTime; newer servers receive the UTC
            // DateTime.
            case AFSearchFilter.TimeContextEnd: {
                OSIsoft.AF.Time.AFTime time = OSIsoft.AF.Time.AFTime.Parse(token.Value, referenceTime, (System.IFormatProvider)null);
                if (oldServer) {
                    return time;
                }
                return time.UtcTime;
            }
            // Newer servers receive the span in ticks, so one second becomes 10000000.
            case AFSearchFilter.Duration: {
                System.TimeSpan span = OSIsoft.AF.Time.AFTimeSpan.Parse(token.Value, (System.IFormatProvider)null).ToTimeSpan();
                if (oldServer) {
                    return span;
                }
                return span.Ticks;
            }
            case AFSearchFilter.Severity:
                return ResolveEnumValue<OSIsoft.AF.EventFrame.AFSeverity>(token, true);
            case AFSearchFilter.SortField:
                return ResolveEnumValue<AFSortField>(token, true);
            // ASC and DESC are accepted, ignoring case, before falling back to the enum names.
            case AFSearchFilter.SortOrder:
                if (AFSupport.StringCompare(token.Value, "ASC", true)) {
                    return AFSortOrder.Ascending;
                }
                if (AFSupport.StringCompare(token.Value, "DESC", true)) {
                    return AFSortOrder.Descending;
                }
                return ResolveEnumValue<AFSortOrder>(token, true);
            case AFSearchFilter.Status:
                return ResolveEnumValue<OSIsoft.AF.Analysis.AFStatus>(token, true);
            case AFSearchFilter.Type:
                return ResolveEnumValue<OSIsoft.AF.Asset.AFElementType>(token, true);
            // Unparsable IDs are not errors: they stay Guid.Empty, both in the array and as a
            // single value.
            case AFSearchFilter.ID: {
                if (token.Operator == AFSearchOperator.In) {
                    System.Guid[] ids = new System.Guid[token.Values.Length];
                    for (int index = 0; index < token.Values.Length; index++) {
                        System.Guid id;
                        if (AFSupport.GuidTryParse(token.Values[index], out id)) {
                            ids[index] = id;
                        }
                    }
                    return ids;
                }
                System.Guid singleId;
                AFSupport.GuidTryParse(token.Value, out singleId);
                return singleId;
            }
            // Object filters resolve a path. Only Element supports In here, and only Contact
            // resolves from the PISystem instead of the database.
            case AFSearchFilter.Analysis:
                return this.ResolveObjectPathTokenValue<OSIsoft.AF.Analysis.AFAnalysis>(AFIdentity.Analysis, token, oldServer, false, true, false);
            case AFSearchFilter.Category:
                return this.ResolveObjectPathTokenValue<AFCategory>(AFIdentity.CategoryElement, token, oldServer, false, true, false);
            case AFSearchFilter.Contact:
                return this.ResolveObjectPathTokenValue<AFContact>(AFIdentity.Contact, token, oldServer, false, true, true);
            case AFSearchFilter.Element:
                return this.ResolveObjectPathTokenValue<OSIsoft.AF.Asset.AFElement>(AFIdentity.Element, token, oldServer, true, true, false);
            case AFSearchFilter.EventFrame:
                return this.ResolveObjectPathTokenValue<OSIsoft.AF.EventFrame.AFEventFrame>(AFIdentity.EventFrame, token, oldServer, false, true, false);
            case AFSearchFilter.Template:
            case AFSearchFilter.ElementReferenceTemplate:
                return this.ResolveObjectPathTokenValue<OSIsoft.AF.Asset.AFElementTemplate>(AFIdentity.ElementTemplate, token, oldServer, false, true, false);
            case AFSearchFilter.ReferenceType:
                return ResolveReferenceTypePathTokenValue(token, oldServer, true);
            case AFSearchFilter.OwnerName:
                return ResolveUserId(token, true);
            default:
                return null;
            }
        }
        /// <summary>
        /// Without a system, a fixed default compatibility number is used.
        /// </summary>
        private static int GetCompatibilityNumber(PISystem system) {
            return system?.ServerCompatibilityNumber ?? 210000090;
        }
        /// <summary>
        /// Lists the filters implemented at or below the server's compatibility number. The list is
        /// built once per number and cached, and the lock on the cache means concurrent first calls
        /// build it only once. The cached list is read-only, so callers cannot alter the shared
        /// copy.
        /// </summary>
        internal static System.Collections.Generic.ICollection<AFSearchFilter> GetValidFilters(PISystem system, System.Collections.Generic.List<AFValidSearchFilterItem> validFilters, System.Collections.Generic.IDictionary<int, System.Collections.Generic.ICollection<AFSearchFilter>> cache) {
            int version = GetCompatibilityNumber(system);
            lock (cache) {
                System.Collections.Generic.ICollection<AFSearchFilter> filters;
                if (!cache.TryGetValue(version, out filters)) {
                    filters = System.Linq.Enumerable.ToList<AFSearchFilter>(System.Linq.Enumerable.Select<AFValidSearchFilterItem, AFSearchFilter>(System.Linq.Enumerable.Where<AFValidSearchFilterItem>(validFilters, (AFValidSearchFilterItem i) => {
                        return version >= i.VersionImplemented;
                    } ), (AFValidSearchFilterItem i) => {
                        return i.Filter;
                    } )).AsReadOnly();
                    cache[version] = filters;
                }
                return filters;
            }
        }
        /// <summary>
        /// Same caching for object fields, but the number is raised to at least defaultVersion, so
        /// servers that are older or unknown still get the default set.
        /// </summary>
        internal static System.Collections.Generic.ICollection<string> GetValidObjectFields(PISystem system, System.Collections.Generic.List<AFValidObjectFieldItem> validObjectFieldItemList, System.Collections.Generic.IDictionary<int, System.Collections.Generic.ICollection<string>> cache, int defaultVersion) {
            int version = System.Math.Max(GetCompatibilityNumber(system), defaultVersion);
            lock (cache) {
                System.Collections.Generic.ICollection<string> fields;
                if (!cache.TryGetValue(version, out fields)) {
                    fields = System.Linq.Enumerable.ToList<string>(System.Linq.Enumerable.Select<AFValidObjectFieldItem, string>(System.Linq.Enumerable.Where<AFValidObjectFieldItem>(validObjectFieldItemList, (AFValidObjectFieldItem i) => {
                        return version >= i.VersionImplemented;
                    } ), (AFValidObjectFieldItem i) => {
                        return i.Field.ToString();
                    } )).AsReadOnly();
                    cache[version] = fields;
                }
                return fields;
            }
        }
        /// <summary>
        /// Rejects two cases, throwing NotSupportedException under ThrowOnError and returning false
        /// otherwise: a configuration filter whose parent is an expression, and a filter that is
        /// not in this search type's allowed list. With ignoreServerVersion, the allowed list is
        /// requested with a null system instead of this search's PISystem.
        /// </summary>
        private protected virtual bool IsValidToken(AFSearchTokenBase token, int tokenIndex, IAFSearchTokenWithTokens parentToken = null, bool ignoreServerVersion = true) {
            AFSearchTokenCollection tokenCollection = parentToken?.TokenCollection ?? TokenCollection;
            if (parentToken != null && parentToken.TokenType == AFSearchTokenType.Expression && token.IsConfigurationFilter) {
                if (ThrowOnError) {
                    throw new System.NotSupportedException(AFSupport.FormatString(OSIsoft.AF.Properties.Resources.ERR_SEARCHQUERY_INVALID_LOGICAL_OPERATOR, new object[]{((AFSearchExpressionToken)parentToken).LogicalOperator, parentToken.ToString()}));
                }
                return false;
            }
            if (token.IsFilter) {
                if (!GetFiltersInternal(ignoreServerVersion ? null : this.PISystem).Contains(token.Filter)) {
                    if (ThrowOnError) {
                        throw new System.NotSupportedException(AFSupport.FormatString(OSIsoft.AF.Properties.Resources.ERR_SEARCHQUERY_INVALID_FILTER, new object[]{token, Identity}));
                    }
                    return false;
                }
            }
            if (token.IsConfigurationFilter && parentToken != null && ((AFSearchTokenBase)parentToken).TokenType == AFSearchTokenType.Expression) {
                if (ThrowOnError) {
                    throw new System.NotSupportedException(AFSupport.FormatString(OSIsoft.AF.Properties.Resources.ERR_SEARCHQUERY_INVALID_FILTER_SUBEXPRESSION, new object[]{token.Filter, AFSearchTokenBase.ToString(tokenCollection)}));
                }
                return false;
            }
            return true;
        }
        /// <summary>
        /// Accepts every field path unless a derived search overrides this.
        /// </summary>
        internal virtual bool IsValidObjectFieldPath(AFObjectFieldToken fieldToken) {
            return true;
        }
        [System.Diagnostics.DebuggerStepThrough]
        private static object GetAttributeFilterValue(OSIsoft.AF.Asset.AFAttributeTemplate template, PISystem system, string tokenValue, AFSearchValueType expectedType, OSIsoft.AF.Asset.AFEnumerationSet enumSetType) {
            OSIsoft.AF.UnitsOfMeasure.UOMClass uomClass;
            return GetAttributeFilterValue(template, system, tokenValue, expectedType, enumSetType, out uomClass);
        }
        /// <summary>
        /// Converts one value text. With no expected type, text starting with { that parses as a
        /// GUID becomes a Guid, and an expected Guid must parse. Untemplated values go through the
        /// by-path rules. For templated values on the system state set, a name whose number is 248
        /// is returned as that enumeration value; anything else becomes the template's canonical
        /// value.
        /// </summary>
        private static object GetAttributeFilterValue(OSIsoft.AF.Asset.AFAttributeTemplate template, PISystem system, string tokenValue, AFSearchValueType expectedType, OSIsoft.AF.Asset.AFEnumerationSet enumSetType, out OSIsoft.AF.UnitsOfMeasure.UOMClass uomClass) {
            uomClass = null;
            System.Guid id;
            if (expectedType == AFSearchValueType.None && tokenValue?.StartsWith("{", System.StringComparison.OrdinalIgnoreCase) == true && AFSupport.GuidTryParse(tokenValue, out id)) {
                return id;
            }
            if (expectedType == AFSearchValueType.Guid) {
                if (AFSupport.GuidTryParse(tokenValue, out id)) {
                    return id;
                }
                throw new System.FormatException(AFSupport.FormatString(OSIsoft.AF.Properties.Resources.ERR_SEARCHQUERY_FORMAT_VALUE, new object[]{tokenValue, AFSearchFilter.Value}));
            }
            if (template is null) {
                return GetAttributeFilterValueByPath(system, tokenValue, expectedType, enumSetType, ref uomClass);
            }
            if (OSIsoft.AF.Asset.AFEnumerationSet.IsSystemStateSet(enumSetType?.ID ?? System.Guid.Empty)) {
                OSIsoft.AF.Asset.AFEnumerationValue enumValue = enumSetType[tokenValue];
                if (!(enumValue is null) && enumValue.Value.Equals(248)) {
                    return enumSetType[tokenValue];
                }
            }
            return OSIsoft.AF.Asset.AFValue.CanonicalValue(template, (object)tokenValue, (OSIsoft.AF.UnitsOfMeasure.UOM)null);
        }
        /// <summary>
        /// Tries, in order. For an enumeration set: a value name, then a number, throwing if
        /// neither exists. For None or Numeric: empty Numeric text as 0, a number with a unit
        /// converted to canonical form (recording its UOM class), a plain double, a boolean, a
        /// DateTime, and for Numeric only a single character. Expected String returns the text
        /// unchanged, and None falls back to the text when nothing converted. Numeric text that
        /// converts to nothing gives null.
        /// </summary>
        private static object GetAttributeFilterValueByPath(PISystem system, string tokenValue, AFSearchValueType expectedType, OSIsoft.AF.Asset.AFEnumerationSet enumSetType, ref OSIsoft.AF.UnitsOfMeasure.UOMClass uomClass) {
            object result = null;
            if (expectedType == AFSearchValueType.EnumerationSet) {
                if (!(enumSetType is null)) {
                    OSIsoft.AF.Asset.AFEnumerationValue enumValue = enumSetType[tokenValue];
                    if (!(enumValue is null)) {
                        result = enumValue;
                    } else {
                        int number;
                        if (int.TryParse(tokenValue, out number)) {
                            result = enumSetType.GetByValue(number);
                        }
                    }
                    if (result == null) {
                        throw new System.FormatException(AFSupport.FormatString(OSIsoft.AF.Properties.Resources.ERR_SEARCHQUERY_FORMAT_VALUE, new object[]{tokenValue, AFSearchFilter.Value}));
                    }
                }
            } else if (expectedType == AFSearchValueType.None || expectedType == AFSearchValueType.Numeric) {
                if (expectedType == AFSearchValueType.Numeric && string.IsNullOrEmpty(tokenValue)) {
                    result = 0d;
                } else if (!string.IsNullOrEmpty(tokenValue)) {
                    double number;
                    OSIsoft.AF.UnitsOfMeasure.UOM uom;
                    if (OSIsoft.AF.UnitsOfMeasure.UOM.TryConvertString(system.UOMDatabase, tokenValue, System.Globalization.CultureInfo.InvariantCulture, out number, out uom)) {
                        uomClass = uom?.Class;
                        result = OSIsoft.AF.Asset.AFValue.CanonicalValue((object)number, uom);
                    } else if (AFSupport.DoubleTryParse(tokenValue, out number)) {
                        result = number;
                    } else {
                        bool boolValue;
                        if (AFSupport.TryConvert<bool>(tokenValue, out boolValue)) {
                            result = boolValue;
                        } else {
                            System.DateTime dateTime;
                            if (AFSupport.TryConvert<System.DateTime>(tokenValue, out dateTime)) {
                                result = dateTime;
                            } else {
                                char character;
                                if (expectedType == AFSearchValueType.Numeric && AFSupport.TryConvert<char>(tokenValue, out character)) {
                                    result = character;
                                }
                            }
                        }
                    }
                }
            }
            if (result == null && expectedType == AFSearchValueType.None || expectedType == AFSearchValueType.String) {
                result = tokenValue;
            }
            return result;
        }
        /// <summary>
        /// An explicit EnumerationSet type needs its set, taken from the system state set or from
        /// the database by qualifier; a missing set throws. With no explicit type, the template's
        /// value type decides, and an enumeration template supplies its set. With neither, the type
        /// stays None.
        /// </summary>
        private static AFSearchValueType GetValueType(AFDatabase db, AFSearchValueToken token, OSIsoft.AF.Asset.AFAttributeTemplate template, out OSIsoft.AF.Asset.AFEnumerationSet enumSet) {
            AFSearchValueType valueType = token.ValueType;
            enumSet = null;
            if (token.ValueType == AFSearchValueType.EnumerationSet) {
                if (OSIsoft.AF.Asset.AFEnumerationSet.IsSystemStateSet(token.ValueTypeQualifier)) {
                    enumSet = OSIsoft.AF.Asset.AFEnumerationSet.SystemStateSet;
                } else {
                    enumSet = db.EnumerationSets[token.ValueTypeQualifier];
                }
                if (enumSet is null) {
                    throw new System.FormatException(AFSupport.FormatString(OSIsoft.AF.Properties.Resources.ERR_SEARCHQUERY_ENUMVALUE_NOT_FOUND, new object[]{token.ValueTypeQualifier, typeof(AFSearchValueType)}));
                }
            } else if (valueType == AFSearchValueType.None && !(template is null)) {
                valueType = GetSearchValueType(template.Type);
                if (valueType == AFSearchValueType.EnumerationSet) {
                    enumSet = template.TypeQualifier as OSIsoft.AF.Asset.AFEnumerationSet;
                }
            }
            return valueType;
        }
        /// <summary>
        /// Maps a CLR type to a search value type: null and object give None; enumeration values,
        /// strings and Guids give their own kinds; every other type gives Numeric, including bool
        /// and DateTime.
        /// </summary>
        private static AFSearchValueType GetSearchValueType(System.Type type) {
            if (type is null || type == typeof(object)) {
                return AFSearchValueType.None;
            }
            if (type == typeof(OSIsoft.AF.Asset.AFEnumerationValue)) {
                return AFSearchValueType.EnumerationSet;
            }
            if (type == typeof(string)) {
                return AFSearchValueType.String;
            }
            if (type == typeof(System.Guid)) {
                return AFSearchValueType.Guid;
            }
            return AFSearchValueType.Numeric;
        }
        /// <summary>
        /// Entry point for a run. It clears the nested-search registry, then resolves the tokens
        /// for the server when query search is supported and resolveClient is set, and into client
        /// parameters otherwise. Both operands of &amp; are evaluated. A pageSize of 0 or less
        /// means AFGlobalSettings.CollectionPageSize. Time context and requested fields are added
        /// on both paths.
        /// </summary>
        internal AFSearch.ResolvedSearchParameters ResolveQueryParameters(int pageSize, string fields = null, bool resolveClient = true) {
            InitializeNestedSearches();
            AFSearch.ResolvedSearchParameters parameters;
            AFSearchTokenBase sandboxToken;
            // Servers below compatibility number 2900000 get no caching for Sandbox queries.
            // CacheTimeout is reset on the search itself before GetSearchKey hashes it, so the
            // change persists for later runs and for Close.
            if (CacheTimeout != System.TimeSpan.Zero && this.PISystem.ServerCompatibilityNumber < 2900000 && TokenCollection.TryFindSearchToken(AFSearchFilter.Sandbox, out sandboxToken)) {
                CacheTimeout = System.TimeSpan.Zero;
            }
            if (pageSize <= 0) {
                pageSize = AFGlobalSettings.CollectionPageSize;
            }
            if (SupportsQuerySearch() & resolveClient) {
                parameters = ResolveDCSearchTokens(pageSize);
            } else {
                parameters = ResolveClientQueryParameters(pageSize);
            }
            parameters.TimeContext = this.ResolveTimeContext();
            parameters.FieldTokens = ConvertToDCObjectFieldTokens(fields);
            return parameters;
        }
        /// <summary>
        /// Walks the top-level tokens in order and collects them into a filter-to-value dictionary,
        /// gathering durations, value queries and start and end bounds for after the loop. A token
        /// it cannot express, or bounds ResolveSearchMode cannot map to one search mode, is
        /// reported as too complex. With ThrowOnError off, any exception here sets ReturnNoResults
        /// instead.
        /// </summary>
        private AFSearch.ResolvedClientSearchParameters ResolveClientQueryParameters(int pageSize) {
            AFSearch.ResolvedClientSearchParameters parameters = new AFSearch.ResolvedClientSearchParameters(pageSize);
            OSIsoft.AF.Asset.AFElementTemplate lastTemplate = null;
            System.Collections.Generic.List<OSIsoft.AF.EventFrame.AFDurationQuery> durationQueries = null;
            System.Collections.Generic.List<OSIsoft.AF.Asset.AFAttributeValueQuery> valueQueries = null;
            System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<AFSearchOperator, OSIsoft.AF.Time.AFTime>> startTimes = null;
            System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<AFSearchOperator, OSIsoft.AF.Time.AFTime>> endTimes = null;
            OSIsoft.AF.Time.AFTime referenceTime = ResolveReferenceTime();
            try {
                AFSearchFilter failedFilter;
                for (int index = 0; index < TokenCollection.Count; index++) {
                    AFSearchTokenBase token = TokenCollection[index];
                    if (!ResolveClientQueryParameter(token, referenceTime, parameters, ref lastTemplate, ref durationQueries, ref valueQueries, ref startTimes, ref endTimes, index)) {
                        throw new System.NotSupportedException(AFSupport.FormatString(OSIsoft.AF.Properties.Resources.ERR_SEARCHQUERY_TOO_COMPLEX_FILTER, new object[]{token}));
                    }
                }
                if (durationQueries != null) {
                    parameters.Parameters[AFSearchFilter.Duration] = durationQueries.ToArray();
                }
                if (valueQueries != null) {
                    parameters.Parameters[AFSearchFilter.Value] = valueQueries.ToArray();
                }
                if (!parameters.ResolveSearchMode(this.PISystem, out failedFilter, startTimes, endTimes)) {
                    throw new System.NotSupportedException(AFSupport.FormatString(OSIsoft.AF.Properties.Resources.ERR_SEARCHQUERY_TOO_COMPLEX_FILTER, new object[]{failedFilter}));
                }
            } catch {
                if (ThrowOnError) {
                    throw;
                }
                parameters.ReturnNoResults = true;
            }
            return parameters;
        }
        /// <summary>
        /// Returns false when the token has no client form; invalid tokens are accepted but make
        /// the run return nothing. Order matters: a Value token needs a Template token earlier in
        /// the list, because lastTemplate is set only by Template tokens already processed, and
        /// without it the Value token throws.
        /// </summary>
        private bool ResolveClientQueryParameter(AFSearchTokenBase token, OSIsoft.AF.Time.AFTime referenceTime, AFSearch.ResolvedClientSearchParameters resolvedParams, ref OSIsoft.AF.Asset.AFElementTemplate lastTemplate, ref System.Collections.Generic.List<OSIsoft.AF.EventFrame.AFDurationQuery> durationQueryList, ref System.Collections.Generic.List<OSIsoft.AF.Asset.AFAttributeValueQuery> attrValueQueryList, ref System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<AFSearchOperator, OSIsoft.AF.Time.AFTime>> startTimes, ref System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<AFSearchOperator, OSIsoft.AF.Time.AFTime>> endTimes, int tokenIndex) {
            // Or and And expressions have no client form.
            if (token.TokenType == AFSearchTokenType.Expression) {
                return false;
            }
            if (!IsValidToken(token, tokenIndex, null, true)) {
                resolvedParams.ReturnNoResults = true;
                return true;
            }
            System.Guid objectId;
            AFSearchFilterToken filterToken;
            object value;
            if (token.Filter == AFSearchFilter.Value) {
                AFSearchValueToken valueToken = (AFSearchValueToken)token;
                if (attrValueQueryList == null) {
                    attrValueQueryList = new System.Collections.Generic.List<OSIsoft.AF.Asset.AFAttributeValueQuery>();
                }
                if (lastTemplate is null) {
                    throw new System.FormatException(AFSupport.FormatString(OSIsoft.AF.Properties.Resources.ERR_SEARCHQUERY_TEMPLATE_UNDEFINED, new object[]{valueToken.Path}));
                }
                OSIsoft.AF.Asset.AFAttributeTemplate attrTemplate = OSIsoft.AF.Asset.AFAttributeTemplate.FindAttributeTemplate(valueToken.Path, lastTemplate);
                if (attrTemplate is null) {
                    throw new System.FormatException(AFSupport.FormatString(OSIsoft.AF.Properties.Resources.ERR_SEARCHQUERY_ATTRIBUTE_TEMPLATE_UNDEFINED, new object[]{lastTemplate, valueToken.Path}));
                }
                OSIsoft.AF.Asset.AFAttributeValueQuery.Validate(attrTemplate, true);
                if (!(attrTemplate.DataReferencePlugIn is null)) {
                    HasValueQuery = true;
                }
                object queryValue = valueToken.QueryValue;
                OSIsoft.AF.Asset.AFEnumerationSet enumSet;
                GetValueType(Database, valueToken, attrTemplate, out enumSet);
                if (OSIsoft.AF.Asset.AFEnumerationSet.IsSystemStateSet(enumSet?.ID ?? System.Guid.Empty)) {
                    // On the system state set, a value name numbered 248 is replaced by the
                    // enumeration value itself, the same rule GetAttributeFilterValue applies on
                    // the server path.
                    if (enumSet[valueToken.Value]?.Value == 248) {
                        queryValue = enumSet[valueToken.Value];
                    }
                }
                attrValueQueryList.Add(new OSIsoft.AF.Asset.AFAttributeValueQuery(attrTemplate, valueToken.Operator, queryValue));
                return true;
            }
            // A nested query is resolved as its own child search. Its parameters are stored under
            // this token's filter, its search mode replaces the parent's when set, and its
            // no-results state is passed up.
            if (token.TokenType == AFSearchTokenType.Query) {
                AFSearch.ResolvedClientSearchParameters nestedParams = AddSearchFromToken((AFSearchQueryToken)token).ResolveClientQueryParameters(0);
                resolvedParams.AddParameter(token.Filter, nestedParams.Parameters);
                if (nestedParams.SearchMode != OSIsoft.AF.Asset.AFSearchMode.None) {
                    resolvedParams.SearchMode = nestedParams.SearchMode;
                }
                if (nestedParams.ReturnNoResults) {
                    resolvedParams.ReturnNoResults = true;
                }
                return true;
            }
            filterToken = (AFSearchFilterToken)token;
            // oldServer=true yields the client shapes: resolved objects, AFTime, bool and
            // TimeSpan, which the casts below rely on.
            value = ConvertTokenValue(out objectId, filterToken, referenceTime, (OSIsoft.AF.Asset.AFAttributeTemplate)null, true);
            switch (filterToken.Filter) {
            case AFSearchFilter.Template:
                lastTemplate = value as OSIsoft.AF.Asset.AFElementTemplate;
                resolvedParams.AddParameter(filterToken.Filter, value);
                return true;
            case AFSearchFilter.Duration:
                if (durationQueryList == null) {
                    durationQueryList = new System.Collections.Generic.List<OSIsoft.AF.EventFrame.AFDurationQuery>();
                }
                durationQueryList.Add(new OSIsoft.AF.EventFrame.AFDurationQuery(filterToken.Operator, OSIsoft.AF.Time.AFTimeSpan.Parse(filterToken.Value, (System.IFormatProvider)null).ToTimeSpan()));
                return true;
            case AFSearchFilter.Start:
                if (startTimes == null) {
                    startTimes = new System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<AFSearchOperator, OSIsoft.AF.Time.AFTime>>();
                }
                startTimes.Add(new System.Collections.Generic.KeyValuePair<AFSearchOperator, OSIsoft.AF.Time.AFTime>(filterToken.Operator, (OSIsoft.AF.Time.AFTime)value));
                return true;
            case AFSearchFilter.End:
                if (endTimes == null) {
                    endTimes = new System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<AFSearchOperator, OSIsoft.AF.Time.AFTime>>();
                }
                endTimes.Add(new System.Collections.Generic.KeyValuePair<AFSearchOperator, OSIsoft.AF.Time.AFTime>(filterToken.Operator, (OSIsoft.AF.Time.AFTime)value));
                return true;
            case AFSearchFilter.Sandbox:
                // A Sandbox token is accepted only when its value is true, unless the search
                // ignores the client sandbox filter; otherwise Sandbox=false makes the query too
                // complex.
                if (IgnoreClientSandboxFilter || (value as System.Nullable<bool>).GetValueOrDefault()) {
                    resolvedParams.AddParameter(filterToken.Filter, value);
                    return true;
                }
                return false;
            // Contact is stored even when it resolved to null, unlike the default case.
            case AFSearchFilter.Contact:
                resolvedParams.AddParameter(filterToken.Filter, value);
                return true;
            default:
                // Any filter that converted to null, such as Severity for old servers, is
                // unsupported on the client.
                if (value != null) {
                    resolvedParams.AddParameter(filterToken.Filter, value);
                    return true;
                }
                return false;
            }
        }
        /// <summary>
        /// Throws when a resolved parameter outside filters carries a meaningful value; null, false
        /// and empty strings are ignored. Example: {Name: "Pump"} with only Template allowed
        /// throws, while {Sandbox: false} does not.
        /// </summary>
        internal static void ValidateClientQueryParameters(System.Collections.Generic.IDictionary<AFSearchFilter, object> resolvedParameters, params AFSearchFilter[] filters) {
            if (resolvedParameters != null) {
                System.Collections.Generic.HashSet<AFSearchFilter> allowedFilters = new System.Collections.Generic.HashSet<AFSearchFilter>(filters);
                foreach (System.Collections.Generic.KeyValuePair<AFSearchFilter, object> parameter in resolvedParameters) {
                    if (parameter.Value != null && !allowedFilters.Contains(parameter.Key)) {
                        if (!(parameter.Value is bool) || (bool)parameter.Value) {
                            string text = parameter.Value as string;
                            if (text == null || !string.IsNullOrEmpty(text)) {
                                throw new System.NotSupportedException(AFSupport.FormatString(OSIsoft.AF.Properties.Resources.ERR_SEARCHQUERY_TOO_COMPLEX_FILTER, new object[]{parameter.Key}));
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Wraps the parsed tokens in the legacy AFSearchToken list view.
        /// </summary>
        [System.Obsolete("Use ParseQueryString instead. This method cannot support Or tokens.")]
        public static System.Collections.Generic.IList<AFSearchToken> ParseQuery(string query) {
            return new AFSearchTokenCollection(AFSearchQueryInfo.ParseInternal(query)).GetWrapper();
        }
        [System.Obsolete("Use TokenCollection instead. This collection does not support Or tokens.")]
        public System.Collections.Generic.IList<AFSearchToken> Tokens {
            get {
                if (_tokenWrapper == null) {
                    _tokenWrapper = TokenCollection.GetWrapper();
                }
                return _tokenWrapper;
            }
        }
        /// <summary>
        /// Searches the top-level tokens through TokenCollection and casts the found filter token
        /// to the legacy AFSearchToken type.
        /// </summary>
        [System.Obsolete("Use TokenCollection.TryFindSearchToken instead.")]
        public bool TryFindSearchToken(AFSearchFilter filter, out AFSearchToken token) {
            AFSearchFilterToken filterToken;
            bool found = TokenCollection.TryFindSearchToken<AFSearchFilterToken>(filter, out filterToken);
            token = (AFSearchToken)(AFSearchTokenBase)filterToken;
            return found;
        }
        [System.Obsolete("Use TokenCollection.TryFindSearchTokens instead.")]
        public bool TryFindSearchTokens(AFSearchFilter filter, out System.Collections.Generic.IList<AFSearchToken> tokens) {
            tokens = new System.Collections.Generic.List<AFSearchToken>();
            System.Collections.Generic.IList<AFSearchTokenBase> foundTokens;
            bool found = TokenCollection.TryFindSearchTokens(filter, out foundTokens);
            if (found) {
                foreach (AFSearchTokenBase foundToken in foundTokens) {
                    tokens.Add((AFSearchToken)foundToken);
                }
            }
            return found;
        }
        /// <summary>
        /// Server-side querying needs the PISystem to report QueryFeature; the helpers below add
        /// compatibility-number thresholds on top of it.
        /// </summary>
        private protected bool SupportsQuerySearch() {
            return this.PISystem.Supports(QueryFeature);
        }
        /// <summary>
        /// Searches that return object IDs need compatibility number 2800050 or higher as well as
        /// query search.
        /// </summary>
        private protected bool SupportsSearchObjectIds() {
            return this.PISystem.ServerCompatibilityNumber >= 2800050 && SupportsQuerySearch();
        }
        /// <summary>
        /// Returning selected fields needs compatibility number 2900000 or higher;
        /// ConvertToDCObjectFieldTokens uses this to decide whether field checks ignore the server
        /// version.
        /// </summary>
        internal bool SupportsSearchObjectFields() {
            return this.PISystem.ServerCompatibilityNumber >= 2900000 && SupportsQuerySearch();
        }
        /// <summary>
        /// Value filters by attribute path, without an attribute template, need both the path
        /// feature and query search.
        /// </summary>
        internal bool SupportsAttributeValueByPath {
            get {
                return this.PISystem.Supports(PISystemFeatures.QuerySearchValueByPath) && SupportsQuerySearch();
            }
        }
        /// <summary>
        /// Or and And expressions in server tokens need compatibility number 210000050; without
        /// them an Or throws and nested queries get a placeholder value.
        /// </summary>
        internal bool SupportsOrAndExpressions {
            get {
                return SupportsQuerySearch() && this.PISystem.ServerCompatibilityNumber >= 210000050;
            }
        }
        /// <summary>
        /// False here, so HasValueQuery reports false unless a derived search overrides this.
        /// </summary>
        private protected virtual bool SupportsAttributeValueQueries {
            get {
                return false;
            }
        }
        private protected virtual bool ClientSearchLoadHeaders {
            get {
                return false;
            }
        }
        internal bool HasValueQuery {
            get {
                return SupportsAttributeValueQueries && _hasValueQuery;
            }
            set {
                _hasValueQuery = value;
            }
        }
        /// <summary>
        /// Set only by the value-query constructor and null for searches built from tokens;
        /// EvaluateAttrValue then builds its query from the token.
        /// </summary>
        private protected System.Collections.Generic.Dictionary<System.Guid, OSIsoft.AF.Asset.AFAttributeValueQuery> ValueQueries {
            get;
            set;
        }
        /// <summary>
        /// Server-side resolution. A conversion exception is rethrown under ThrowOnError; otherwise
        /// it, like a null result from a token failing validation, sets ReturnNoResults. The search
        /// key is stored in either case.
        /// </summary>
        private AFSearch.ResolvedSearchParameters ResolveDCSearchTokens(int pageSize) {
            AFSearch.ResolvedSearchParameters parameters = new AFSearch.ResolvedSearchParameters(pageSize);
            OSIsoft.AF.Service.dcSearchToken[] searchTokens;
            try {
                AFObject owner = Database;
                if (owner is null) {
                    owner = this.PISystem;
                }
                IAFSearchTokenWithTokens noParent = null;
                searchTokens = ConvertToDCSearchTokens(in owner, 0, in noParent);
            } catch {
                if (ThrowOnError) {
                    throw;
                }
                searchTokens = null;
            }
            if (searchTokens == null) {
                parameters.ReturnNoResults = true;
            } else {
                parameters.SearchTokens = searchTokens;
            }
            parameters.SearchKey = GetSearchKey();
            return parameters;
        }
        /// <summary>
        /// Converts a token collection, parentToken's if given or else this search's own, into
        /// server tokens, or returns null when validation fails.
        /// </summary>
        private protected OSIsoft.AF.Service.dcSearchToken[] ConvertToDCSearchTokens(in AFObject owner, int nestLevel, in IAFSearchTokenWithTokens parentToken = null) {
            AFSearchTokenCollection tokenCollection = parentToken?.TokenCollection ?? TokenCollection;
            System.Collections.Generic.List<OSIsoft.AF.Service.dcSearchToken> dcTokens = new System.Collections.Generic.List<OSIsoft.AF.Service.dcSearchToken>(tokenCollection.Count + 10);
            System.Collections.Generic.IList<AFSearchTokenBase> tokens = tokenCollection;
            IAFSearchTokenWithTokens noParent = null;
            if (ConvertToDCSearchTokens(ref dcTokens, in owner, in tokens, nestLevel, in noParent)) {
                return dcTokens.ToArray();
            }
            return null;
        }
        /// <summary>
        /// Validates and pre-resolves value queries first, then emits one server token per filter
        /// or nested query and flattens expressions with parentheses and Or markers. TimeContext
        /// and TimeContextEnd tokens are skipped here because they are carried separately through
        /// ResolveTimeContext, as are template tokens that ProcessValueQueries marked to omit.
        /// </summary>
        private bool ConvertToDCSearchTokens(ref System.Collections.Generic.List<OSIsoft.AF.Service.dcSearchToken> dcTokens, in AFObject owner, in System.Collections.Generic.IList<AFSearchTokenBase> tokens, int nestLevel, in IAFSearchTokenWithTokens parentToken) {
            PISystem system = owner?.PISystem;
            OSIsoft.AF.Time.AFTime referenceTime = ResolveReferenceTime();
            bool usePathValueQuery = false;
            System.Collections.Generic.List<int> templateTokensToIgnore = null;
            System.Collections.Generic.Dictionary<int, OSIsoft.AF.Asset.AFAttributeTemplate> attrTemplates = null;
            if (!ProcessValueQueries(in owner, in tokens, in parentToken, out usePathValueQuery, out attrTemplates, out templateTokensToIgnore)) {
                return false;
            }
            for (int index = 0; index < tokens.Count; index++) {
                OSIsoft.AF.Service.dcSearchToken dcToken = new OSIsoft.AF.Service.dcSearchToken();
                switch (tokens[index].TokenType) {
                case AFSearchTokenType.Filter: {
                    AFSearchFilterToken filterToken = (AFSearchFilterToken)tokens[index];
                    if (filterToken is null || filterToken.Filter == AFSearchFilter.TimeContext || filterToken.Filter == AFSearchFilter.TimeContextEnd || templateTokensToIgnore?.Contains(index) == true) {
                        continue;
                    }
                    OSIsoft.AF.Asset.AFAttributeTemplate attrTemplate = null;
                    AFSearchValueToken valueToken = null;
                    object value;
                    System.Guid objectId;
                    if (filterToken.Filter == AFSearchFilter.Value) {
                        valueToken = (AFSearchValueToken)filterToken;
                        // In template mode, ignored value tokens are dropped and the rest use the
                        // attribute template found for their index; in path mode no template is
                        // used.
                        if (!usePathValueQuery) {
                            if (valueToken.IsIgnored) {
                                continue;
                            }
                            attrTemplate = attrTemplates[index];
                        }
                        value = ConvertTokenValue(out objectId, valueToken, referenceTime, attrTemplate);
                        bool isDataReferenceQuery = usePathValueQuery || !(attrTemplate?.DataReferencePlugIn is null);
                        // Data-reference value queries, which include every path-mode query, set
                        // HasValueQuery.
                        if (SupportsAttributeValueByPath | isDataReferenceQuery) {
                            HasValueQuery = true;
                            if (isDataReferenceQuery) {
                                if (valueToken.Operator != AFSearchOperator.Equal || !AFSupport.StringCompare(valueToken.Value, "*", true)) {
                                    if (this.PISystem.ServerCompatibilityNumber < 210000050) {
                                        OSIsoft.AF.Asset.AFAttributeValueQuery.Create(attrTemplate, valueToken.Operator, value, usePathValueQuery, false, valueToken.Path);
                                    }
                                }
                                // GetSearch(null) returns the outermost search of the tree, so
                                // this check uses the top-level identity: below the top level,
                                // data-reference value filters throw under ThrowOnError unless the
                                // top search is an attribute search.
                                AFIdentity rootIdentity = GetSearch(null).Identity;
                                if (nestLevel > 0 && rootIdentity != AFIdentity.Attribute && ThrowOnError) {
                                    throw new System.NotSupportedException(AFSupport.FormatString(OSIsoft.AF.Properties.Resources.ERR_SEARCHQUERY_INVALID_NESTED_FILTER, new object[]{valueToken, Identity}));
                                }
                                // Below compatibility number 2900050, such tokens are not sent at
                                // all unless the top search is an event frame search.
                                if (this.PISystem.ServerCompatibilityNumber < 2900050 && rootIdentity != AFIdentity.EventFrame) {
                                    continue;
                                }
                            }
                        }
                    } else {
                        value = ConvertTokenValue(out objectId, filterToken, referenceTime, (OSIsoft.AF.Asset.AFAttributeTemplate)null);
                    }
                    // The client operator is cast by its numeric value. ConvertToDCQueryValues may
                    // still adjust it and decide whether default values are searched, and a null
                    // value list drops the token.
                    OSIsoft.AF.Service.dcSearchOperator dcOperator = (OSIsoft.AF.Service.dcSearchOperator)filterToken.Operator;
                    bool searchDefaultValue = false;
                    OSIsoft.AF.Service.dcActualType dataType;
                    dcToken.SearchTokenType = OSIsoft.AF.Service.dcSearchTokenType.Filter;
                    dcToken.Path = valueToken?.Path ?? string.Empty;
                    dcToken.Values = OSIsoft.AF.Asset.AFValue.ConvertToDCQueryValues(system, attrTemplate, value, null, false, ref dcOperator, ref searchDefaultValue, out dataType, usePathValueQuery);
                    if (dcToken.Values == null) {
                        continue;
                    }
                    dcToken.ObjectID = objectId;
                    dcToken.IsIndexed = attrTemplate?.IsIndexed ?? false;
                    dcToken.Operator = (byte)dcOperator;
                    dcToken.SearchDefaultValue = searchDefaultValue;
                    dcToken.AFSearchFilter = filterToken.Filter;
                    dcToken.DataType = (byte)dataType;
                    dcTokens.Add(dcToken);
                    break;
                }
                // Nested query: the child search converts its own tokens one level deeper. Servers
                // without Or and And support get a single empty value as a placeholder.
                case AFSearchTokenType.Query: {
                    dcToken.SearchTokenType = OSIsoft.AF.Service.dcSearchTokenType.Filter;
                    AFSearchQueryToken queryToken = (AFSearchQueryToken)tokens[index];
                    dcToken.AFSearchFilter = queryToken.Filter;
                    AFSearch nestedSearch = AddSearchFromToken(queryToken);
                    IAFSearchTokenWithTokens nestedParent = queryToken;
                    dcToken.Tokens = nestedSearch.ConvertToDCSearchTokens(in owner, nestLevel + 1, in nestedParent);
                    if (!SupportsOrAndExpressions) {
                        dcToken.Values = new OSIsoft.AF.Service.dcQueryValue[]{new OSIsoft.AF.Service.dcQueryValue()};
                    }
                    dcTokens.Add(dcToken);
                    break;
                }
                case AFSearchTokenType.Expression: {
                    AFSearchExpressionToken expressionToken = (AFSearchExpressionToken)tokens[index];
                    // Parentheses wrap any nested expression, and a top-level Or that has
                    // siblings, so the Or applies only to its own children.
                    bool addParentheses = parentToken != null || tokens.Count > 1 && expressionToken.LogicalOperator == AFSearchLogicalOperator.Or;
                    if (!SupportsOrAndExpressions && expressionToken.LogicalOperator == AFSearchLogicalOperator.Or) {
                        throw new System.NotSupportedException(AFSupport.FormatString(OSIsoft.AF.Properties.Resources.ERR_SEARCHQUERY_TOO_COMPLEX_FILTER, new object[]{tokens[index]}));
                    }
                    System.Collections.Generic.List<OSIsoft.AF.Service.dcSearchToken> childTokens = new System.Collections.Generic.List<OSIsoft.AF.Service.dcSearchToken>(expressionToken.TokenCollection.Count + 10);
                    System.Collections.Generic.IList<AFSearchTokenBase> expressionTokens = expressionToken.TokenCollection;
                    IAFSearchTokenWithTokens expressionParent = expressionToken;
                    if (!ConvertToDCSearchTokens(ref childTokens, in owner, in expressionTokens, nestLevel, in expressionParent)) {
                        return false;
                    }
                    if (childTokens.Count > 0) {
                        if (addParentheses) {
                            dcTokens.Add(new OSIsoft.AF.Service.dcSearchToken(){SearchTokenType = OSIsoft.AF.Service.dcSearchTokenType.OpenParen});
                        }
                        // Or markers go only between children at depth 0, where depth follows the
                        // children's own parentheses. Example: an Or over A and a nested And of B
                        // and C, whose conversion is ( B C ), yields A Or ( B C ).
                        int depth = 0;
                        for (int childIndex = 0; childIndex < childTokens.Count; childIndex++) {
                            if (childIndex > 0 && depth == 0 && expressionToken.LogicalOperator == AFSearchLogicalOperator.Or) {
                                dcTokens.Add(new OSIsoft.AF.Service.dcSearchToken(){SearchTokenType = OSIsoft.AF.Service.dcSearchTokenType.Or});
                            }
                            if (childTokens[childIndex].SearchTokenType == OSIsoft.AF.Service.dcSearchTokenType.OpenParen) {
                                depth++;
                            } else if (childTokens[childIndex].SearchTokenType == OSIsoft.AF.Service.dcSearchTokenType.CloseParen) {
                                depth--;
                            }
                            dcTokens.Add(childTokens[childIndex]);
                        }
                        if (addParentheses) {
                            dcTokens.Add(new OSIsoft.AF.Service.dcSearchToken(){SearchTokenType = OSIsoft.AF.Service.dcSearchTokenType.CloseParen});
                        }
                    }
                    break;
                }
                }
            }
            return true;
        }
        /// <summary>
        /// Validates each token and finds attribute templates for Value tokens from the most recent
        /// Template-equals token before them. If a value path has no template match and path
        /// queries are supported, the whole collection switches to path mode and the scan stops
        /// there. Otherwise a missing element or attribute template throws, and
        /// AFAttributeValueQuery.Validate may reject the template. For event frame searches, a
        /// template token whose element template owns a used attribute template is marked to be
        /// left out of the server tokens.
        /// </summary>
        private bool ProcessValueQueries(in AFObject owner, in System.Collections.Generic.IList<AFSearchTokenBase> tokens, in IAFSearchTokenWithTokens parentToken, out bool usePathValueQuery, out System.Collections.Generic.Dictionary<int, OSIsoft.AF.Asset.AFAttributeTemplate> attrTemplates, out System.Collections.Generic.List<int> templateTokensToIgnore) {
            usePathValueQuery = false;
            templateTokensToIgnore = null;
            attrTemplates = new System.Collections.Generic.Dictionary<int, OSIsoft.AF.Asset.AFAttributeTemplate>(tokens.Count);
            OSIsoft.AF.Asset.AFElementTemplate elementTemplate = null;
            int templateTokenIndex = 0;
            for (int index = 0; index < tokens.Count; index++) {
                if (!IsValidToken(tokens[index], index, parentToken, false)) {
                    return false;
                }
                if (tokens[index].TokenType == AFSearchTokenType.Filter) {
                    AFSearchFilterToken filterToken = (AFSearchFilterToken)tokens[index];
                    if (filterToken.Filter == AFSearchFilter.Value) {
                        AFSearchValueToken valueToken = (AFSearchValueToken)filterToken;
                        OSIsoft.AF.Asset.AFAttributeTemplate attrTemplate = null;
                        if (!(elementTemplate is null)) {
                            attrTemplate = OSIsoft.AF.Asset.AFAttributeTemplate.FindAttributeTemplate(valueToken.Path, elementTemplate);
                        }
                        if (attrTemplate is null && SupportsAttributeValueByPath) {
                            usePathValueQuery = true;
                            templateTokensToIgnore = null;
                            attrTemplates = null;
                            return true;
                        }
                        if (elementTemplate is null) {
                            throw new System.FormatException(AFSupport.FormatString(OSIsoft.AF.Properties.Resources.ERR_SEARCHQUERY_TEMPLATE_UNDEFINED, new object[]{valueToken.Path}));
                        }
                        attrTemplate = OSIsoft.AF.Asset.AFAttributeTemplate.FindAttributeTemplate(valueToken.Path, elementTemplate);
                        if (attrTemplate is null) {
                            throw new System.FormatException(AFSupport.FormatString(OSIsoft.AF.Properties.Resources.ERR_SEARCHQUERY_ATTRIBUTE_TEMPLATE_UNDEFINED, new object[]{elementTemplate, valueToken.Path}));
                        }
                        if (!OSIsoft.AF.Asset.AFAttributeValueQuery.Validate(attrTemplate, ThrowOnError)) {
                            return false;
                        }
                        if (!valueToken.IsIgnored) {
                            attrTemplates.Add(index, attrTemplate);
                            if (Identity == AFIdentity.EventFrame) {
                                if (elementTemplate.Equals((AFObject)attrTemplate?.ElementTemplate)) {
                                    if (templateTokensToIgnore == null) {
                                        templateTokensToIgnore = new System.Collections.Generic.List<int>(tokens.Count - index);
                                    }
                                    if (!templateTokensToIgnore.Contains(templateTokenIndex)) {
                                        templateTokensToIgnore.Add(templateTokenIndex);
                                    }
                                }
                            }
                        }
                    } else if (filterToken.Filter == AFSearchFilter.Template && filterToken.Operator == AFSearchOperator.Equal) {
                        elementTemplate = OSIsoft.AF.Support.AFPath.FindObject(AFIdentity.ElementTemplate, filterToken.Value, owner, default(System.Nullable<OSIsoft.AF.Time.AFTime>)) as OSIsoft.AF.Asset.AFElementTemplate;
                        // A Template token that resolves to nothing also resets the recorded token
                        // index to 0.
                        templateTokenIndex = elementTemplate is null ? 0 : index;
                    }
                }
            }
            return true;
        }
        /// <summary>
        /// Parses the field list into server field tokens. Under ThrowOnError each field is checked
        /// by IsValidObjectField, ignoring the server version when the server lacks object-field
        /// search. Null or empty input, or input that parses to no fields, returns null.
        /// </summary>
        private OSIsoft.AF.Service.dcObjectFieldToken[] ConvertToDCObjectFieldTokens(string fields) {
            if (!string.IsNullOrEmpty(fields)) {
                System.Collections.Generic.IList<AFObjectFieldToken> fieldTokens = AFObjectFieldInfo.Parse(fields);
                if (fieldTokens != null && fieldTokens.Count > 0) {
                    bool supportsObjectFields = SupportsSearchObjectFields();
                    OSIsoft.AF.Service.dcObjectFieldToken[] dcFieldTokens = new OSIsoft.AF.Service.dcObjectFieldToken[fieldTokens.Count];
                    for (int index = 0; index < fieldTokens.Count; index++) {
                        if (ThrowOnError) {
                            IsValidObjectField(fieldTokens[index], !supportsObjectFields);
                        }
                        dcFieldTokens[index] = new OSIsoft.AF.Service.dcObjectFieldToken();
                        dcFieldTokens[index].AFObjectField = fieldTokens[index].Field;
                        dcFieldTokens[index].FieldPath = fieldTokens[index].FieldPath;
                    }
                    return dcFieldTokens;
                }
            }
            return null;
        }
        /// <summary>
        /// Lets AFAggregate read search results as rows. Each distinct field asked for becomes a
        /// binding with the next column index, and its escaped name is appended to a
        /// space-separated field list. FindItems then fetches rows with FindObjectFields from index
        /// 0 with page size 10000, so each row holds values in binding order. All bindings must
        /// exist before FindItems runs, since the field string is read at that moment.
        /// </summary>
        private class FromSearchBindingFactory : OSIsoft.AF.Data.Aggregate.FieldBindingFactory<System.Collections.Generic.IList<object>> {
            private readonly AFSearch _search;
            private readonly System.Collections.Generic.Dictionary<OSIsoft.AF.Support.ObjectField, object> _nameToBinding = new System.Collections.Generic.Dictionary<OSIsoft.AF.Support.ObjectField, object>();
            private readonly System.Text.StringBuilder _searchFieldsBuilder = new System.Text.StringBuilder();
            public FromSearchBindingFactory(AFSearch search) {
                _search = search;
            }
            public override PISystem PISystem {
                get {
                    return _search.PISystem;
                }
            }
            public override long GetTotalCount() {
                return _search.GetTotalCount();
            }
            public override OSIsoft.AF.Data.Aggregate.IFieldSelector<System.Collections.Generic.IList<object>, TValue> CreatePropertyBinding<TValue>(OSIsoft.AF.Support.ObjectField<TValue> @field) {
                return this.CreateBinding<TValue>(@field);
            }
            public override OSIsoft.AF.Data.Aggregate.IFieldSelector<System.Collections.Generic.IList<object>, OSIsoft.AF.Asset.AFValue> CreateAttributeBinding(OSIsoft.AF.Support.AttributeValueField @field) {
                return this.CreateBinding<OSIsoft.AF.Asset.AFValue>(@field);
            }
            public override OSIsoft.AF.Data.Aggregate.IFieldSelector<System.Collections.Generic.IList<object>, object> CreateIdentifierBinding() {
                // The identifier binding reads the ID field and boxes the Guid as object.
                return new OSIsoft.AF.Data.Aggregate.ConvertingSelector<System.Collections.Generic.IList<object>, System.Guid, object>(this.CreateBinding<System.Guid>((OSIsoft.AF.Support.ObjectField<System.Guid>)OSIsoft.AF.Support.ObjectField.FindField("ID")), (System.Guid id) => {
                    return (object)id;
                } );
            }
            public override System.Collections.Generic.IEnumerable<System.Collections.Generic.IList<object>> FindItems() {
                return _search.FindObjectFields(SearchFieldsString, 0, 10000);
            }
            /// <summary>
            /// Runs the same synchronous fetch on the thread pool through Task.Run.
            /// </summary>
            public override System.Threading.Tasks.Task<System.Collections.Generic.IEnumerable<System.Collections.Generic.IList<object>>> FindItemsAsync(System.Threading.CancellationToken cancellationToken) {
                return System.Threading.Tasks.Task.Run<System.Collections.Generic.IEnumerable<System.Collections.Generic.IList<object>>>(() => {
                    return _search.FindObjectFields(SearchFieldsString, 0, 10000);
                } );
            }
            /// <summary>
            /// The same field always returns the same binding, so asking for it twice does not
            /// fetch the column twice; null throws ArgumentNullException.
            /// </summary>
            private OSIsoft.AF.Data.Aggregate.IFieldSelector<System.Collections.Generic.IList<object>, TValue> CreateBinding<TValue>(OSIsoft.AF.Support.ObjectField<TValue> property) {
                if (property == null) {
                    throw new System.ArgumentNullException("property");
                }
                object binding;
                if (_nameToBinding.TryGetValue(property, out binding)) {
                    return (OSIsoft.AF.Data.Aggregate.IFieldSelector<System.Collections.Generic.IList<object>, TValue>)binding;
                }
                return this.AddBinding<TValue>(property);
            }
            private string SearchFieldsString {
                get {
                    return _searchFieldsBuilder.ToString();
                }
            }
            /// <summary>
            /// The index equals the number of bindings before this one: asking for Name and then ID
            /// gives indexes 0 and 1, and a field string of the two escaped names joined by a
            /// space.
            /// </summary>
            private OSIsoft.AF.Data.Aggregate.IFieldSelector<System.Collections.Generic.IList<object>, TValue> AddBinding<TValue>(OSIsoft.AF.Support.ObjectField @field) {
                AFSearch.FromSearchBindingFactory.Binding<TValue> binding = new AFSearch.FromSearchBindingFactory.Binding<TValue>(_nameToBinding.Count);
                if (_nameToBinding.Count == 0) {
                    _searchFieldsBuilder.Append(@field.EscapedName);
                } else {
                    _searchFieldsBuilder.Append(" ").Append(@field.EscapedName);
                }
                _nameToBinding.Add(@field, binding);
                return binding;
            }
            private class Binding<TValue> : OSIsoft.AF.Data.Aggregate.IFieldSelector<System.Collections.Generic.IList<object>, TValue> {
                private readonly int _index;
                public Binding(int index) {
                    _index = index;
                }
                /// <summary>
                /// Unboxes the column at this index; a row value of another type throws
                /// InvalidCastException.
                /// </summary>
                public TValue Select(System.Collections.Generic.IList<object> item) {
                    return (TValue)item[_index];
                }
            }
        }
        /// <summary>
        /// Attribute carrying one string value, allowed on properties and fields, inherited, and at
        /// most once per member.
        /// </summary>
        [System.AttributeUsage(System.AttributeTargets.Property | System.AttributeTargets.Field, Inherited = true, AllowMultiple = false)]
        public sealed class ObjectFieldAttribute : System.Attribute {
            public string Value {
                get;
                private set;
            }
            public ObjectFieldAttribute(string value) {
                Value = value;
            }
        }
        /// <summary>
        /// Result of ResolveQueryParameters on the server path; the client subclass overrides
        /// SupportsQuerySearch to false.
        /// </summary>
        internal class ResolvedSearchParameters {
            public ResolvedSearchParameters(int pageSize) {
                PageSize = pageSize;
            }
            public virtual bool SupportsQuerySearch {
                get {
                    return true;
                }
            }
            public int PageSize {
                get;
            }
            public int SearchKey {
                get;
                set;
            }
            public bool ReturnNoResults {
                get;
                set;
            }
            public object TimeContext {
                get;
                set;
            }
            public OSIsoft.AF.Service.dcSearchToken[] SearchTokens {
                get;
                set;
            }
            public OSIsoft.AF.Service.dcObjectFieldToken[] FieldTokens {
                get;
                set;
            }
            /// <summary>
            /// Maps each distinct path among field tokens with field code 8 to a position, ignoring
            /// case, in order of first appearance: paths |A, |B, |a give |A→0 and |B→1. Returns
            /// null when there are none.
            /// </summary>
            internal System.Collections.Generic.Dictionary<string, int> GetValueFieldLookup() {
                System.Collections.Generic.Dictionary<string, int> lookup = new System.Collections.Generic.Dictionary<string, int>(System.StringComparer.OrdinalIgnoreCase);
                foreach (OSIsoft.AF.Service.dcObjectFieldToken fieldToken in FieldTokens) {
                    if (fieldToken.Field == 8 && !lookup.ContainsKey(fieldToken.FieldPath)) {
                        lookup.Add(fieldToken.FieldPath, lookup.Count);
                    }
                }
                if (lookup.Count <= 0) {
                    return null;
                }
                return lookup;
            }
        }
        /// <summary>
        /// Client form: tokens become entries in Parameters keyed by filter, and a later value for
        /// the same filter replaces the earlier one.
        /// </summary>
        internal class ResolvedClientSearchParameters : AFSearch.ResolvedSearchParameters {
            public System.Collections.Generic.IDictionary<AFSearchFilter, object> Parameters {
                get;
            } = new System.Collections.Generic.Dictionary<AFSearchFilter, object>();
            public ResolvedClientSearchParameters(int pageSize) : base(pageSize) {
            }
            public override bool SupportsQuerySearch {
                get {
                    return false;
                }
            }
            public OSIsoft.AF.Asset.AFSearchMode SearchMode {
                get;
                set;
            }
            public bool ContainsParameter(AFSearchFilter filter) {
                return Parameters.ContainsKey(filter);
            }
            public bool TryGetParameter(AFSearchFilter filter, out object value) {
                return Parameters.TryGetValue(filter, out value);
            }
            public void AddParameter(AFSearchFilter filter, object value) {
                Parameters[filter] = value;
            }
            /// <summary>
            /// Reduces the collected start and end bounds to one search mode plus Start and End
            /// parameters; on failure, filter names the filter that could not be mapped. No bounds
            /// at all succeeds with nothing set. With both kinds, exactly one of each is required:
            /// Start &lt; b and End &gt; a with b ≥ a becomes Overlapped with Start a and End b;
            /// Start &gt;= a and End &lt;= b with a ≤ b becomes Inclusive; InProgress with Start
            /// &lt; t and End &gt; or &gt;= becomes BackwardInProgress.
            /// </summary>
            public bool ResolveSearchMode(PISystem system, out AFSearchFilter filter, System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<AFSearchOperator, OSIsoft.AF.Time.AFTime>> startTimes, System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<AFSearchOperator, OSIsoft.AF.Time.AFTime>> endTimes) {
                filter = AFSearchFilter.None;
                if (startTimes == null && endTimes == null) {
                    return true;
                }
                bool inProgress = false;
                object inProgressValue;
                // InProgress was converted for the client as a bool, which the cast relies on.
                if (TryGetParameter(AFSearchFilter.InProgress, out inProgressValue)) {
                    inProgress = (bool)inProgressValue;
                }
                if (startTimes != null && endTimes != null) {
                    if (startTimes.Count != 1) {
                        filter = AFSearchFilter.Start;
                        return false;
                    }
                    if (endTimes.Count != 1) {
                        filter = AFSearchFilter.End;
                        return false;
                    }
                    System.Collections.Generic.KeyValuePair<AFSearchOperator, OSIsoft.AF.Time.AFTime> start = startTimes[0];
                    System.Collections.Generic.KeyValuePair<AFSearchOperator, OSIsoft.AF.Time.AFTime> end = endTimes[0];
                    if (inProgress && start.Key == AFSearchOperator.LessThan) {
                        if (end.Key == AFSearchOperator.GreaterThanOrEqual || end.Key == AFSearchOperator.GreaterThan) {
                            ResolveEventFrameSearchMode(system, OSIsoft.AF.EventFrame.AFEventFrameSearchMode.BackwardInProgress, start.Value);
                            return true;
                        }
                    }
                    if (start.Key == AFSearchOperator.LessThan && end.Key == AFSearchOperator.GreaterThan) {
                        if (start.Value >= end.Value) {
                            SearchMode = OSIsoft.AF.Asset.AFSearchMode.Overlapped;
                            AddParameter(AFSearchFilter.Start, end.Value);
                            AddParameter(AFSearchFilter.End, start.Value);
                            return true;
                        }
                    } else if (start.Key == AFSearchOperator.GreaterThanOrEqual && end.Key == AFSearchOperator.LessThanOrEqual && start.Value <= end.Value) {
                        SearchMode = OSIsoft.AF.Asset.AFSearchMode.Inclusive;
                        AddParameter(AFSearchFilter.Start, start.Value);
                        AddParameter(AFSearchFilter.End, end.Value);
                        return true;
                    }
                    filter = AFSearchFilter.End;
                } else if (startTimes != null) {
                    // Start bounds only: a single >= or < bound becomes a forward or backward
                    // event-frame mode from that time, in-progress when requested. A >= and < pair
                    // in either order, with the lower bound not later than the upper, becomes
                    // StartInclusive or InProgress; Start >= 10 and Start < 20 give Start 10 and
                    // End 20.
                    if (startTimes.Count == 1) {
                        System.Collections.Generic.KeyValuePair<AFSearchOperator, OSIsoft.AF.Time.AFTime> start = startTimes[0];
                        if (start.Key == AFSearchOperator.GreaterThanOrEqual) {
                            OSIsoft.AF.EventFrame.AFEventFrameSearchMode forwardMode = inProgress ? OSIsoft.AF.EventFrame.AFEventFrameSearchMode.ForwardInProgress : OSIsoft.AF.EventFrame.AFEventFrameSearchMode.ForwardFromStartTime;
                            ResolveEventFrameSearchMode(system, forwardMode, start.Value);
                            return true;
                        }
                        if (start.Key == AFSearchOperator.LessThan) {
                            OSIsoft.AF.EventFrame.AFEventFrameSearchMode backwardMode = inProgress ? OSIsoft.AF.EventFrame.AFEventFrameSearchMode.BackwardInProgress : OSIsoft.AF.EventFrame.AFEventFrameSearchMode.BackwardFromStartTime;
                            ResolveEventFrameSearchMode(system, backwardMode, start.Value);
                            return true;
                        }
                    } else if (startTimes.Count == 2) {
                        System.Collections.Generic.KeyValuePair<AFSearchOperator, OSIsoft.AF.Time.AFTime> first = startTimes[0];
                        System.Collections.Generic.KeyValuePair<AFSearchOperator, OSIsoft.AF.Time.AFTime> second = startTimes[1];
                        if (first.Key == AFSearchOperator.GreaterThanOrEqual && second.Key == AFSearchOperator.LessThan) {
                            if (first.Value <= second.Value) {
                                SearchMode = inProgress ? OSIsoft.AF.Asset.AFSearchMode.InProgress : OSIsoft.AF.Asset.AFSearchMode.StartInclusive;
                                AddParameter(AFSearchFilter.Start, first.Value);
                                AddParameter(AFSearchFilter.End, second.Value);
                                return true;
                            }
                        } else if (first.Key == AFSearchOperator.LessThan && second.Key == AFSearchOperator.GreaterThanOrEqual && second.Value <= first.Value) {
                            SearchMode = inProgress ? OSIsoft.AF.Asset.AFSearchMode.InProgress : OSIsoft.AF.Asset.AFSearchMode.StartInclusive;
                            AddParameter(AFSearchFilter.Start, second.Value);
                            AddParameter(AFSearchFilter.End, first.Value);
                            return true;
                        }
                    }
                    filter = AFSearchFilter.Start;
                } else if (endTimes != null) {
                    // End bounds combined with InProgress make the run return nothing.
                    if (inProgress) {
                        ReturnNoResults = true;
                        return true;
                    }
                    // A single End > or <= bound becomes a forward or backward from-end-time mode;
                    // a > and <= pair in either order becomes EndInclusive, with the earlier time
                    // as Start.
                    if (endTimes.Count == 1) {
                        System.Collections.Generic.KeyValuePair<AFSearchOperator, OSIsoft.AF.Time.AFTime> end = endTimes[0];
                        if (end.Key == AFSearchOperator.GreaterThan) {
                            ResolveEventFrameSearchMode(system, OSIsoft.AF.EventFrame.AFEventFrameSearchMode.ForwardFromEndTime, end.Value);
                            return true;
                        }
                        if (end.Key == AFSearchOperator.LessThanOrEqual) {
                            ResolveEventFrameSearchMode(system, OSIsoft.AF.EventFrame.AFEventFrameSearchMode.BackwardFromEndTime, end.Value);
                            return true;
                        }
                    } else if (endTimes.Count == 2) {
                        System.Collections.Generic.KeyValuePair<AFSearchOperator, OSIsoft.AF.Time.AFTime> first = endTimes[0];
                        System.Collections.Generic.KeyValuePair<AFSearchOperator, OSIsoft.AF.Time.AFTime> second = endTimes[1];
                        if (first.Key == AFSearchOperator.GreaterThan && second.Key == AFSearchOperator.LessThanOrEqual) {
                            if (first.Value <= second.Value) {
                                SearchMode = OSIsoft.AF.Asset.AFSearchMode.EndInclusive;
                                AddParameter(AFSearchFilter.Start, first.Value);
                                AddParameter(AFSearchFilter.End, second.Value);
                                return true;
                            }
                        } else if (first.Key == AFSearchOperator.LessThanOrEqual && second.Key == AFSearchOperator.GreaterThan && second.Value <= first.Value) {
                            SearchMode = OSIsoft.AF.Asset.AFSearchMode.EndInclusive;
                            AddParameter(AFSearchFilter.Start, second.Value);
                            AddParameter(AFSearchFilter.End, first.Value);
                            return true;
                        }
                    }
                    filter = AFSearchFilter.End;
                }
                return false;
            }
            /// <summary>
            /// Lets AFEventFrame.ResolveSearchMode turn an event-frame mode and one time into a
            /// search mode, a time window and a sort, using AFTime.MaxValue as the other time, and
            /// stores all four as parameters.
            /// </summary>
            private void ResolveEventFrameSearchMode(PISystem system, OSIsoft.AF.EventFrame.AFEventFrameSearchMode searchMode, OSIsoft.AF.Time.AFTime time) {
                OSIsoft.AF.Time.AFTime startTime, endTime;
                AFSortField sortField;
                AFSortOrder sortOrder;
                OSIsoft.AF.Asset.AFSearchMode resolvedMode;
                OSIsoft.AF.EventFrame.AFEventFrame.ResolveSearchMode(system, (object)time, searchMode, OSIsoft.AF.Time.AFTime.MaxValue, out startTime, out endTime, out sortField, out sortOrder, out resolvedMode);
                SearchMode = resolvedMode;
                AddParameter(AFSearchFilter.Start, startTime);
                AddParameter(AFSearchFilter.End, endTime);
                AddParameter(AFSearchFilter.SortField, sortField);
                AddParameter(AFSearchFilter.SortOrder, sortOrder);
            }
        }
        /// <summary>
        /// Prefetched attribute values for EvaluateAttrValue, indexed first by attribute path,
        /// ignoring case, and then by element ID.
        /// </summary>
        internal class AFAttributeValueLookup {
            private System.Collections.Generic.Dictionary<string, System.Collections.Generic.Dictionary<System.Guid, AFSearch.AFAttributeValueLookupItem>> _pathLookup;
            public AFAttributeValueLookup() {
                _pathLookup = new System.Collections.Generic.Dictionary<string, System.Collections.Generic.Dictionary<System.Guid, AFSearch.AFAttributeValueLookupItem>>(System.StringComparer.OrdinalIgnoreCase);
            }
            /// <summary>
            /// Creates the bucket for a path on first use; adding the same element twice under one
            /// path throws from Dictionary.Add. The new item starts with a null Value.
            /// </summary>
            public AFSearch.AFAttributeValueLookupItem AddItem(string path, System.Guid elementID, OSIsoft.AF.Asset.AFAttribute attribute) {
                System.Collections.Generic.Dictionary<System.Guid, AFSearch.AFAttributeValueLookupItem> elementLookup;
                if (!_pathLookup.TryGetValue(path, out elementLookup)) {
                    elementLookup = new System.Collections.Generic.Dictionary<System.Guid, AFSearch.AFAttributeValueLookupItem>();
                    _pathLookup.Add(path, elementLookup);
                }
                AFSearch.AFAttributeValueLookupItem item = new AFSearch.AFAttributeValueLookupItem(attribute);
                elementLookup.Add(elementID, item);
                return item;
            }
            /// <summary>
            /// Fails when either the path or the element is missing; result stays null in that
            /// case.
            /// </summary>
            public bool TryGetValue(string path, System.Guid elementID, out AFSearch.AFAttributeValueLookupItem result) {
                result = null;
                System.Collections.Generic.Dictionary<System.Guid, AFSearch.AFAttributeValueLookupItem> elementLookup;
                if (!_pathLookup.TryGetValue(path, out elementLookup)) {
                    return false;
                }
                if (!elementLookup.TryGetValue(elementID, out result)) {
                    return false;
                }
                return true;
            }
        }
        /// <summary>
        /// One prefetched attribute and its value; a null Value makes EvaluateAttrValue fail the
        /// token.
        /// </summary>
        internal class AFAttributeValueLookupItem {
            public AFAttributeValueLookupItem(OSIsoft.AF.Asset.AFAttribute attr) {
                Attribute = attr;
            }
            public OSIsoft.AF.Asset.AFAttribute Attribute {
                get;
            }
            public OSIsoft.AF.Asset.AFValue Value {
                get;
                set;
            }
            public bool DoLookup {
                get;
                set;
            }
            /// <summary>
            /// Debug text: the element name, the attribute's path relative to its element in
            /// brackets, then the value or "null".
            /// </summary>
            public override string ToString() {
                return Attribute?.Element?.Name + "[" + Attribute?.GetPath((AFObject)Attribute?.Element) + "]: " + (Value?.ToString() ?? "null");
            }
        }
        /// <summary>
        /// Delegates for the Evaluate helpers. GetObjectForCompare picks the object whose name or
        /// ID is compared. IsMatchCompare decides whether two objects match; its two-type form
        /// compares a resolved object with a list item.
        /// </summary>
        internal delegate AFObject GetObjectForCompare<T>(T i);
        internal delegate bool IsMatchCompare<T>(T lhs, T rhs);
        internal delegate bool IsMatchCompare<T1, T2>(T1 lhs, T2 rhs);
    }
}
