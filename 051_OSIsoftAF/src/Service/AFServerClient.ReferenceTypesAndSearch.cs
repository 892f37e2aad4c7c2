/*
 * Passes reference-type, search, security-identity and security-mapping requests from this client
 * to the WCF channel that ClientBase builds for the IAFServer contract. Every method is one
 * statement. It hands its arguments, in the same order, to the member of base.Channel with the
 * same name and returns whatever that member returns. Nothing here validates, caches, retries or
 * translates errors. Each operation comes in three forms: a blocking call, a Begin method that
 * starts it without waiting, and an End method that takes the IAsyncResult from Begin and delivers
 * the result and the out values. All of them go through the one channel held by this client
 * instance.
 */
namespace OSIsoft.AF.Service {
    
    
    internal partial class AFServerClient : System.ServiceModel.ClientBase<IAFServer>, IAFServer {
        
        /// <summary>
        /// Problems the server reports come back through err, separately from the returned header
        /// array. This method never reads err, so checking it is left to the caller. With the same
        /// channel, the blocking form and the Begin/End pair below reach the same operation.
        /// </summary>
        public OSIsoft.AF.Service.dcReferenceTypeHeader[] GetReferenceTypeHeaders(out OSIsoft.AF.Service.dcServerError err, int clientVersion, OSIsoft.AF.Service.dcObjectIdentity[] objectIDs) {
            return base.Channel.GetReferenceTypeHeaders(out err, clientVersion, objectIDs);
        }
        
        /// <summary>
        /// Starts the request without blocking and takes only the inputs. The outputs, err and the
        /// headers, arrive later from EndGetReferenceTypeHeaders. Under the .NET asynchronous
        /// pattern, callback runs when the reply is ready, and asyncState travels on the returned
        /// IAsyncResult as its AsyncState.
        /// </summary>
        public System.IAsyncResult BeginGetReferenceTypeHeaders(int clientVersion, OSIsoft.AF.Service.dcObjectIdentity[] objectIDs, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginGetReferenceTypeHeaders(clientVersion, objectIDs, callback, asyncState);
        }
        
        /// <summary>
        /// Must receive the IAsyncResult that BeginGetReferenceTypeHeaders returned on this client.
        /// Under the asynchronous pattern it waits if the operation has not finished yet, and a
        /// failure of the operation surfaces here as an exception, not from Begin.
        /// </summary>
        public OSIsoft.AF.Service.dcReferenceTypeHeader[] EndGetReferenceTypeHeaders(out OSIsoft.AF.Service.dcServerError err, System.IAsyncResult result) {
            return base.Channel.EndGetReferenceTypeHeaders(out err, result);
        }
        
        /// <summary>
        /// Sends both changed objects and identities to delete in a single request, together with
        /// machineName. The int array reply is returned as is. This code does not relate its
        /// entries to the positions in changed or deleted, so any mapping between them comes from
        /// the server side.
        /// </summary>
        public int[] ApplyChangesReferenceType(out OSIsoft.AF.Service.dcServerError err, int clientVersion, OSIsoft.AF.Service.dcReferenceType[] changed, OSIsoft.AF.Service.dcObjectIdentity[] deleted, string machineName) {
            return base.Channel.ApplyChangesReferenceType(out err, clientVersion, changed, deleted, machineName);
        }
        
        /// <summary>
        /// Asynchronous start of ApplyChangesReferenceType. It takes the same four inputs plus
        /// callback and asyncState; err and the int array come back only from the matching End
        /// call.
        /// </summary>
        public System.IAsyncResult BeginApplyChangesReferenceType(int clientVersion, OSIsoft.AF.Service.dcReferenceType[] changed, OSIsoft.AF.Service.dcObjectIdentity[] deleted, string machineName, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginApplyChangesReferenceType(clientVersion, changed, deleted, machineName, callback, asyncState);
        }
        
        /// <summary>
        /// Completes a BeginApplyChangesReferenceType started on this client and yields err and the
        /// int array. Calling it with an IAsyncResult from a different Begin method is outside the
        /// pattern.
        /// </summary>
        public int[] EndApplyChangesReferenceType(out OSIsoft.AF.Service.dcServerError err, System.IAsyncResult result) {
            return base.Channel.EndApplyChangesReferenceType(out err, result);
        }
        
        /// <summary>
        /// Takes exactly the same parameter types and returns the same types as
        /// ApplyChangesReferenceType, yet forwards to a separate channel operation. Swapping one
        /// name for the other still compiles, so the choice between them has to be made
        /// deliberately where they are called.
        /// </summary>
        public int[] CheckInReferenceType(out OSIsoft.AF.Service.dcServerError err, int clientVersion, OSIsoft.AF.Service.dcReferenceType[] changed, OSIsoft.AF.Service.dcObjectIdentity[] deleted, string machineName) {
            return base.Channel.CheckInReferenceType(out err, clientVersion, changed, deleted, machineName);
        }
        
        /// <summary>
        /// Asynchronous start of CheckInReferenceType. Its inputs match
        /// BeginApplyChangesReferenceType one for one, which again means a mix-up between the two
        /// compiles without complaint.
        /// </summary>
        public System.IAsyncResult BeginCheckInReferenceType(int clientVersion, OSIsoft.AF.Service.dcReferenceType[] changed, OSIsoft.AF.Service.dcObjectIdentity[] deleted, string machineName, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginCheckInReferenceType(clientVersion, changed, deleted, machineName, callback, asyncState);
        }
        
        /// <summary>
        /// Pairs only with BeginCheckInReferenceType. It returns the int array and fills err
        /// exactly as the blocking CheckInReferenceType does.
        /// </summary>
        public int[] EndCheckInReferenceType(out OSIsoft.AF.Service.dcServerError err, System.IAsyncResult result) {
            return base.Channel.EndCheckInReferenceType(out err, result);
        }
        
        /// <summary>
        /// Three values come back: the header array, bFullUpdate and returnTime. The out parameters
        /// are ordered bFullUpdate, returnTime, err, unlike most methods here where err comes
        /// first. The forwarding call repeats that order, so any edit to the signature must keep
        /// both lists aligned position by position.
        /// </summary>
        public OSIsoft.AF.Service.dcReferenceTypeHeader[] GetReferenceTypeList(out bool bFullUpdate, out System.DateTime returnTime, out OSIsoft.AF.Service.dcServerError err, int clientVersion, OSIsoft.AF.Service.dcObjectIdentity parent, System.DateTime sinceTime, OSIsoft.AF.Service.dcQueryOptions query) {
            return base.Channel.GetReferenceTypeList(out bFullUpdate, out returnTime, out err, clientVersion, parent, sinceTime, query);
        }
        
        /// <summary>
        /// Takes parent, sinceTime and query but none of the three outputs, which all arrive
        /// through EndGetReferenceTypeList.
        /// </summary>
        public System.IAsyncResult BeginGetReferenceTypeList(int clientVersion, OSIsoft.AF.Service.dcObjectIdentity parent, System.DateTime sinceTime, OSIsoft.AF.Service.dcQueryOptions query, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginGetReferenceTypeList(clientVersion, parent, sinceTime, query, callback, asyncState);
        }
        
        /// <summary>
        /// Fills bFullUpdate, returnTime and err in the same order as the blocking
        /// GetReferenceTypeList and returns the headers.
        /// </summary>
        public OSIsoft.AF.Service.dcReferenceTypeHeader[] EndGetReferenceTypeList(out bool bFullUpdate, out System.DateTime returnTime, out OSIsoft.AF.Service.dcServerError err, System.IAsyncResult result) {
            return base.Channel.EndGetReferenceTypeList(out bFullUpdate, out returnTime, out err, result);
        }
        
        /// <summary>
        /// queryString and the integer fields are forwarded untouched. Nothing on this side parses
        /// or checks them, so a malformed query can only be reported by the server, through err or
        /// an exception from the channel.
        /// </summary>
        public OSIsoft.AF.Service.dcReferenceTypeHeader[] FindReferenceTypes(out OSIsoft.AF.Service.dcServerError err, int clientVersion, OSIsoft.AF.Service.dcObjectIdentity rootObject, string queryString, int fields, OSIsoft.AF.Service.dcQueryOptions query) {
            return base.Channel.FindReferenceTypes(out err, clientVersion, rootObject, queryString, fields, query);
        }
        
        /// <summary>
        /// Asynchronous start of FindReferenceTypes with the same inputs: rootObject, queryString,
        /// fields and query.
        /// </summary>
        public System.IAsyncResult BeginFindReferenceTypes(int clientVersion, OSIsoft.AF.Service.dcObjectIdentity rootObject, string queryString, int fields, OSIsoft.AF.Service.dcQueryOptions query, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginFindReferenceTypes(clientVersion, rootObject, queryString, fields, query, callback, asyncState);
        }
        
        /// <summary>
        /// Returns the matching headers and sets err for a find started by BeginFindReferenceTypes.
        /// </summary>
        public OSIsoft.AF.Service.dcReferenceTypeHeader[] EndFindReferenceTypes(out OSIsoft.AF.Service.dcServerError err, System.IAsyncResult result) {
            return base.Channel.EndFindReferenceTypes(out err, result);
        }
        
        /// <summary>
        /// The server error is the return value itself, not an out parameter, and there is no other
        /// result. A caller that discards the return value therefore keeps nothing from the reply.
        /// </summary>
        public OSIsoft.AF.Service.dcServerError SearchRefresh(int clientVersion, OSIsoft.AF.Service.dcSearchOptions options) {
            return base.Channel.SearchRefresh(clientVersion, options);
        }
        
        /// <summary>
        /// Asynchronous start of SearchRefresh, taking clientVersion and options only.
        /// </summary>
        public System.IAsyncResult BeginSearchRefresh(int clientVersion, OSIsoft.AF.Service.dcSearchOptions options, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginSearchRefresh(clientVersion, options, callback, asyncState);
        }
        
        /// <summary>
        /// Takes only the IAsyncResult, because the single output, the server error, is returned
        /// directly.
        /// </summary>
        public OSIsoft.AF.Service.dcServerError EndSearchRefresh(System.IAsyncResult result) {
            return base.Channel.EndSearchRefresh(result);
        }
        
        /// <summary>
        /// Takes the same query inputs as SearchObjectIds: database, options, the byte type and
        /// tokens. A caller can therefore pass one set of arguments to both the count and the id
        /// search, and the count comes back as a single int.
        /// </summary>
        public int SearchTotalCount(out OSIsoft.AF.Service.dcServerError err, int clientVersion, OSIsoft.AF.Service.dcObjectIdentity database, OSIsoft.AF.Service.dcSearchOptions options, byte type, OSIsoft.AF.Service.dcSearchToken[] tokens) {
            return base.Channel.SearchTotalCount(out err, clientVersion, database, options, type, tokens);
        }
        
        /// <summary>
        /// Asynchronous start of SearchTotalCount; the count and err come only from
        /// EndSearchTotalCount.
        /// </summary>
        public System.IAsyncResult BeginSearchTotalCount(int clientVersion, OSIsoft.AF.Service.dcObjectIdentity database, OSIsoft.AF.Service.dcSearchOptions options, byte type, OSIsoft.AF.Service.dcSearchToken[] tokens, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginSearchTotalCount(clientVersion, database, options, type, tokens, callback, asyncState);
        }
        
        /// <summary>
        /// Yields the count and err for a BeginSearchTotalCount started on this client.
        /// </summary>
        public int EndSearchTotalCount(out OSIsoft.AF.Service.dcServerError err, System.IAsyncResult result) {
            return base.Channel.EndSearchTotalCount(out err, result);
        }
        
        /// <summary>
        /// Returns the matching ids and fills three outputs: err, a flat Guid array
        /// nonCapturedValueIds, and lastPage. lastPage is set by the server and only passed through
        /// here. Any loop that requests further pages has to drive itself from that flag and from
        /// options.
        /// </summary>
        public System.Guid[] SearchObjectIds(out OSIsoft.AF.Service.dcServerError err, out System.Guid[] nonCapturedValueIds, out bool lastPage, int clientVersion, OSIsoft.AF.Service.dcObjectIdentity database, OSIsoft.AF.Service.dcSearchOptions options, byte type, OSIsoft.AF.Service.dcSearchToken[] tokens) {
            return base.Channel.SearchObjectIds(out err, out nonCapturedValueIds, out lastPage, clientVersion, database, options, type, tokens);
        }
        
        /// <summary>
        /// Same inputs as SearchObjectIds. err, nonCapturedValueIds and lastPage all come from
        /// EndSearchObjectIds.
        /// </summary>
        public System.IAsyncResult BeginSearchObjectIds(int clientVersion, OSIsoft.AF.Service.dcObjectIdentity database, OSIsoft.AF.Service.dcSearchOptions options, byte type, OSIsoft.AF.Service.dcSearchToken[] tokens, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginSearchObjectIds(clientVersion, database, options, type, tokens, callback, asyncState);
        }
        
        /// <summary>
        /// Fills err, nonCapturedValueIds and lastPage in the same order as the blocking form and
        /// returns the id array.
        /// </summary>
        public System.Guid[] EndSearchObjectIds(out OSIsoft.AF.Service.dcServerError err, out System.Guid[] nonCapturedValueIds, out bool lastPage, System.IAsyncResult result) {
            return base.Channel.EndSearchObjectIds(out err, out nonCapturedValueIds, out lastPage, result);
        }
        
        /// <summary>
        /// Same as SearchObjectIds with one more input, fullLoad, placed last and forwarded
        /// unchanged. The outputs keep the same shapes, including the flat nonCapturedValueIds
        /// array.
        /// </summary>
        public System.Guid[] SearchObjectIds2(out OSIsoft.AF.Service.dcServerError err, out System.Guid[] nonCapturedValueIds, out bool lastPage, int clientVersion, OSIsoft.AF.Service.dcObjectIdentity database, OSIsoft.AF.Service.dcSearchOptions options, byte type, OSIsoft.AF.Service.dcSearchToken[] tokens, bool fullLoad) {
            return base.Channel.SearchObjectIds2(out err, out nonCapturedValueIds, out lastPage, clientVersion, database, options, type, tokens, fullLoad);
        }
        
        /// <summary>
        /// Asynchronous start of SearchObjectIds2; fullLoad sits just before callback and
        /// asyncState.
        /// </summary>
        public System.IAsyncResult BeginSearchObjectIds2(int clientVersion, OSIsoft.AF.Service.dcObjectIdentity database, OSIsoft.AF.Service.dcSearchOptions options, byte type, OSIsoft.AF.Service.dcSearchToken[] tokens, bool fullLoad, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginSearchObjectIds2(clientVersion, database, options, type, tokens, fullLoad, callback, asyncState);
        }
        
        /// <summary>
        /// Completes SearchObjectIds2 with the same three outputs as the blocking form.
        /// </summary>
        public System.Guid[] EndSearchObjectIds2(out OSIsoft.AF.Service.dcServerError err, out System.Guid[] nonCapturedValueIds, out bool lastPage, System.IAsyncResult result) {
            return base.Channel.EndSearchObjectIds2(out err, out nonCapturedValueIds, out lastPage, result);
        }
        
        /// <summary>
        /// Inputs match SearchObjectIds2, but nonCapturedValueIds becomes a jagged Guid[][] instead
        /// of a flat array. Code moving from the 2 form to the 3 form must change the type of that
        /// variable. Beyond that shape, the channel call gives no rule for how the inner arrays
        /// line up with the returned ids.
        /// </summary>
        public System.Guid[] SearchObjectIds3(out OSIsoft.AF.Service.dcServerError err, out System.Guid[][] nonCapturedValueIds, out bool lastPage, int clientVersion, OSIsoft.AF.Service.dcObjectIdentity database, OSIsoft.AF.Service.dcSearchOptions options, byte type, OSIsoft.AF.Service.dcSearchToken[] tokens, bool fullLoad) {
            return base.Channel.SearchObjectIds3(out err, out nonCapturedValueIds, out lastPage, clientVersion, database, options, type, tokens, fullLoad);
        }
        
        /// <summary>
        /// Asynchronous start of SearchObjectIds3, with the same inputs as BeginSearchObjectIds2.
        /// </summary>
        public System.IAsyncResult BeginSearchObjectIds3(int clientVersion, OSIsoft.AF.Service.dcObjectIdentity database, OSIsoft.AF.Service.dcSearchOptions options, byte type, OSIsoft.AF.Service.dcSearchToken[] tokens, bool fullLoad, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginSearchObjectIds3(clientVersion, database, options, type, tokens, fullLoad, callback, asyncState);
        }
        
        /// <summary>
        /// Must be paired with BeginSearchObjectIds3. The jagged nonCapturedValueIds type here
        /// would not match a result begun through the 2 form.
        /// </summary>
        public System.Guid[] EndSearchObjectIds3(out OSIsoft.AF.Service.dcServerError err, out System.Guid[][] nonCapturedValueIds, out bool lastPage, System.IAsyncResult result) {
            return base.Channel.EndSearchObjectIds3(out err, out nonCapturedValueIds, out lastPage, result);
        }
        
        /// <summary>
        /// Takes the same search inputs as SearchObjectIds plus fieldTokens. It returns a single
        /// dcObjectFieldResults, not an id array, along with err, a flat nonCapturedValueIds and
        /// lastPage.
        /// </summary>
        public OSIsoft.AF.Service.dcObjectFieldResults SearchObjectFields(out OSIsoft.AF.Service.dcServerError err, out System.Guid[] nonCapturedValueIds, out bool lastPage, int clientVersion, OSIsoft.AF.Service.dcObjectIdentity database, OSIsoft.AF.Service.dcSearchOptions options, byte type, OSIsoft.AF.Service.dcSearchToken[] tokens, OSIsoft.AF.Service.dcObjectFieldToken[] fieldTokens) {
            return base.Channel.SearchObjectFields(out err, out nonCapturedValueIds, out lastPage, clientVersion, database, options, type, tokens, fieldTokens);
        }
        
        /// <summary>
        /// Asynchronous start of SearchObjectFields; fieldTokens comes after tokens.
        /// </summary>
        public System.IAsyncResult BeginSearchObjectFields(int clientVersion, OSIsoft.AF.Service.dcObjectIdentity database, OSIsoft.AF.Service.dcSearchOptions options, byte type, OSIsoft.AF.Service.dcSearchToken[] tokens, OSIsoft.AF.Service.dcObjectFieldToken[] fieldTokens, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginSearchObjectFields(clientVersion, database, options, type, tokens, fieldTokens, callback, asyncState);
        }
        
        /// <summary>
        /// Returns the field results and fills the three outputs for a BeginSearchObjectFields.
        /// </summary>
        public OSIsoft.AF.Service.dcObjectFieldResults EndSearchObjectFields(out OSIsoft.AF.Service.dcServerError err, out System.Guid[] nonCapturedValueIds, out bool lastPage, System.IAsyncResult result) {
            return base.Channel.EndSearchObjectFields(out err, out nonCapturedValueIds, out lastPage, result);
        }
        
        /// <summary>
        /// Same inputs as SearchObjectFields, with nonCapturedValueIds as a jagged Guid[][]. That
        /// is the same change that separates SearchObjectIds3 from SearchObjectIds.
        /// </summary>
        public OSIsoft.AF.Service.dcObjectFieldResults SearchObjectFields2(out OSIsoft.AF.Service.dcServerError err, out System.Guid[][] nonCapturedValueIds, out bool lastPage, int clientVersion, OSIsoft.AF.Service.dcObjectIdentity database, OSIsoft.AF.Service.dcSearchOptions options, byte type, OSIsoft.AF.Service.dcSearchToken[] tokens, OSIsoft.AF.Service.dcObjectFieldToken[] fieldTokens) {
            return base.Channel.SearchObjectFields2(out err, out nonCapturedValueIds, out lastPage, clientVersion, database, options, type, tokens, fieldTokens);
        }
        
        /// <summary>
        /// Asynchronous start of SearchObjectFields2.
        /// </summary>
        public System.IAsyncResult BeginSearchObjectFields2(int clientVersion, OSIsoft.AF.Service.dcObjectIdentity database, OSIsoft.AF.Service.dcSearchOptions options, byte type, OSIsoft.AF.Service.dcSearchToken[] tokens, OSIsoft.AF.Service.dcObjectFieldToken[] fieldTokens, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginSearchObjectFields2(clientVersion, database, options, type, tokens, fieldTokens, callback, asyncState);
        }
        
        /// <summary>
        /// Completes SearchObjectFields2 with the jagged nonCapturedValueIds output.
        /// </summary>
        public OSIsoft.AF.Service.dcObjectFieldResults EndSearchObjectFields2(out OSIsoft.AF.Service.dcServerError err, out System.Guid[][] nonCapturedValueIds, out bool lastPage, System.IAsyncResult result) {
            return base.Channel.EndSearchObjectFields2(out err, out nonCapturedValueIds, out lastPage, result);
        }
        
        /// <summary>
        /// The search tokens parameter is named searchQueries here but has the same dcSearchToken[]
        /// type as tokens elsewhere. The outputs are the typed header array, err and lastPage, and
        /// there is no nonCapturedValueIds.
        /// </summary>
        public OSIsoft.AF.Service.dcAnalysisTemplateHeader[] SearchAnalysisTemplates(out OSIsoft.AF.Service.dcServerError err, out bool lastPage, int clientVersion, OSIsoft.AF.Service.dcObjectIdentity database, OSIsoft.AF.Service.dcSearchOptions options, OSIsoft.AF.Service.dcSearchToken[] searchQueries) {
            return base.Channel.SearchAnalysisTemplates(out err, out lastPage, clientVersion, database, options, searchQueries);
        }
        
        /// <summary>
        /// Asynchronous start of SearchAnalysisTemplates.
        /// </summary>
        public System.IAsyncResult BeginSearchAnalysisTemplates(int clientVersion, OSIsoft.AF.Service.dcObjectIdentity database, OSIsoft.AF.Service.dcSearchOptions options, OSIsoft.AF.Service.dcSearchToken[] searchQueries, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginSearchAnalysisTemplates(clientVersion, database, options, searchQueries, callback, asyncState);
        }
        
        /// <summary>
        /// Returns the template headers and fills err and lastPage.
        /// </summary>
        public OSIsoft.AF.Service.dcAnalysisTemplateHeader[] EndSearchAnalysisTemplates(out OSIsoft.AF.Service.dcServerError err, out bool lastPage, System.IAsyncResult result) {
            return base.Channel.EndSearchAnalysisTemplates(out err, out lastPage, result);
        }
        
        /// <summary>
        /// SearchAnalyses and the typed searches after it share one shape: database, options and
        /// tokens in, a header or id array plus err and lastPage out. They differ only in the
        /// element type returned and the channel operation called.
        /// </summary>
        public OSIsoft.AF.Service.dcAnalysisHeader[] SearchAnalyses(out OSIsoft.AF.Service.dcServerError err, out bool lastPage, int clientVersion, OSIsoft.AF.Service.dcObjectIdentity database, OSIsoft.AF.Service.dcSearchOptions options, OSIsoft.AF.Service.dcSearchToken[] tokens) {
            return base.Channel.SearchAnalyses(out err, out lastPage, clientVersion, database, options, tokens);
        }
        
        /// <summary>
        /// Asynchronous start of SearchAnalyses.
        /// </summary>
        public System.IAsyncResult BeginSearchAnalyses(int clientVersion, OSIsoft.AF.Service.dcObjectIdentity database, OSIsoft.AF.Service.dcSearchOptions options, OSIsoft.AF.Service.dcSearchToken[] tokens, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginSearchAnalyses(clientVersion, database, options, tokens, callback, asyncState);
        }
        
        /// <summary>
        /// Completes SearchAnalyses with err and lastPage.
        /// </summary>
        public OSIsoft.AF.Service.dcAnalysisHeader[] EndSearchAnalyses(out OSIsoft.AF.Service.dcServerError err, out bool lastPage, System.IAsyncResult result) {
            return base.Channel.EndSearchAnalyses(out err, out lastPage, result);
        }
        
        /// <summary>
        /// Returns dcAttributeID values rather than a header type, with the same err and lastPage
        /// outputs as the other typed searches.
        /// </summary>
        public OSIsoft.AF.Service.dcAttributeID[] SearchAttributes(out OSIsoft.AF.Service.dcServerError err, out bool lastPage, int clientVersion, OSIsoft.AF.Service.dcObjectIdentity database, OSIsoft.AF.Service.dcSearchOptions options, OSIsoft.AF.Service.dcSearchToken[] tokens) {
            return base.Channel.SearchAttributes(out err, out lastPage, clientVersion, database, options, tokens);
        }
        
        /// <summary>
        /// Asynchronous start of SearchAttributes.
        /// </summary>
        public System.IAsyncResult BeginSearchAttributes(int clientVersion, OSIsoft.AF.Service.dcObjectIdentity database, OSIsoft.AF.Service.dcSearchOptions options, OSIsoft.AF.Service.dcSearchToken[] tokens, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginSearchAttributes(clientVersion, database, options, tokens, callback, asyncState);
        }
        
        /// <summary>
        /// Completes SearchAttributes.
        /// </summary>
        public OSIsoft.AF.Service.dcAttributeID[] EndSearchAttributes(out OSIsoft.AF.Service.dcServerError err, out bool lastPage, System.IAsyncResult result) {
            return base.Channel.EndSearchAttributes(out err, out lastPage, result);
        }
        
        /// <summary>
        /// Returns case headers from the same database, options and tokens inputs.
        /// </summary>
        public OSIsoft.AF.Service.dcCaseHeader[] SearchCases(out OSIsoft.AF.Service.dcServerError err, out bool lastPage, int clientVersion, OSIsoft.AF.Service.dcObjectIdentity database, OSIsoft.AF.Service.dcSearchOptions options, OSIsoft.AF.Service.dcSearchToken[] tokens) {
            return base.Channel.SearchCases(out err, out lastPage, clientVersion, database, options, tokens);
        }
        
        /// <summary>
        /// Asynchronous start of SearchCases.
        /// </summary>
        public System.IAsyncResult BeginSearchCases(int clientVersion, OSIsoft.AF.Service.dcObjectIdentity database, OSIsoft.AF.Service.dcSearchOptions options, OSIsoft.AF.Service.dcSearchToken[] tokens, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginSearchCases(clientVersion, database, options, tokens, callback, asyncState);
        }
        
        /// <summary>
        /// Completes SearchCases.
        /// </summary>
        public OSIsoft.AF.Service.dcCaseHeader[] EndSearchCases(out OSIsoft.AF.Service.dcServerError err, out bool lastPage, System.IAsyncResult result) {
            return base.Channel.EndSearchCases(out err, out lastPage, result);
        }
        
        /// <summary>
        /// Returns element headers. When there are more results, lastPage is the only signal this
        /// method passes on.
        /// </summary>
        public OSIsoft.AF.Service.dcElementHeader[] SearchElements(out OSIsoft.AF.Service.dcServerError err, out bool lastPage, int clientVersion, OSIsoft.AF.Service.dcObjectIdentity database, OSIsoft.AF.Service.dcSearchOptions options, OSIsoft.AF.Service.dcSearchToken[] tokens) {
            return base.Channel.SearchElements(out err, out lastPage, clientVersion, database, options, tokens);
        }
        
        /// <summary>
        /// Asynchronous start of SearchElements.
        /// </summary>
        public System.IAsyncResult BeginSearchElements(int clientVersion, OSIsoft.AF.Service.dcObjectIdentity database, OSIsoft.AF.Service.dcSearchOptions options, OSIsoft.AF.Service.dcSearchToken[] tokens, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginSearchElements(clientVersion, database, options, tokens, callback, asyncState);
        }
        
        /// <summary>
        /// Completes SearchElements.
        /// </summary>
        public OSIsoft.AF.Service.dcElementHeader[] EndSearchElements(out OSIsoft.AF.Service.dcServerError err, out bool lastPage, System.IAsyncResult result) {
            return base.Channel.EndSearchElements(out err, out lastPage, result);
        }
        
        /// <summary>
        /// Returns event frame headers, following the same shape as SearchElements.
        /// </summary>
        public OSIsoft.AF.Service.dcEventFrameHeader[] SearchEventFrames(out OSIsoft.AF.Service.dcServerError err, out bool lastPage, int clientVersion, OSIsoft.AF.Service.dcObjectIdentity database, OSIsoft.AF.Service.dcSearchOptions options, OSIsoft.AF.Service.dcSearchToken[] tokens) {
            return base.Channel.SearchEventFrames(out err, out lastPage, clientVersion, database, options, tokens);
        }
        
        /// <summary>
        /// Asynchronous start of SearchEventFrames.
        /// </summary>
        public System.IAsyncResult BeginSearchEventFrames(int clientVersion, OSIsoft.AF.Service.dcObjectIdentity database, OSIsoft.AF.Service.dcSearchOptions options, OSIsoft.AF.Service.dcSearchToken[] tokens, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginSearchEventFrames(clientVersion, database, options, tokens, callback, asyncState);
        }
        
        /// <summary>
        /// Completes SearchEventFrames.
        /// </summary>
        public OSIsoft.AF.Service.dcEventFrameHeader[] EndSearchEventFrames(out OSIsoft.AF.Service.dcServerError err, out bool lastPage, System.IAsyncResult result) {
            return base.Channel.EndSearchEventFrames(out err, out lastPage, result);
        }
        
        /// <summary>
        /// Like SearchAnalysisTemplates, it names its token array searchQueries.
        /// </summary>
        public OSIsoft.AF.Service.dcNotificationRuleTemplateHeader[] SearchNotificationRuleTemplates(out OSIsoft.AF.Service.dcServerError err, out bool lastPage, int clientVersion, OSIsoft.AF.Service.dcObjectIdentity database, OSIsoft.AF.Service.dcSearchOptions options, OSIsoft.AF.Service.dcSearchToken[] searchQueries) {
            return base.Channel.SearchNotificationRuleTemplates(out err, out lastPage, clientVersion, database, options, searchQueries);
        }
        
        /// <summary>
        /// Asynchronous start of SearchNotificationRuleTemplates.
        /// </summary>
        public System.IAsyncResult BeginSearchNotificationRuleTemplates(int clientVersion, OSIsoft.AF.Service.dcObjectIdentity database, OSIsoft.AF.Service.dcSearchOptions options, OSIsoft.AF.Service.dcSearchToken[] searchQueries, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginSearchNotificationRuleTemplates(clientVersion, database, options, searchQueries, callback, asyncState);
        }
        
        /// <summary>
        /// Completes SearchNotificationRuleTemplates.
        /// </summary>
        public OSIsoft.AF.Service.dcNotificationRuleTemplateHeader[] EndSearchNotificationRuleTemplates(out OSIsoft.AF.Service.dcServerError err, out bool lastPage, System.IAsyncResult result) {
            return base.Channel.EndSearchNotificationRuleTemplates(out err, out lastPage, result);
        }
        
        /// <summary>
        /// Returns notification rule headers, with err and lastPage.
        /// </summary>
        public OSIsoft.AF.Service.dcNotificationRuleHeader[] SearchNotificationRules(out OSIsoft.AF.Service.dcServerError err, out bool lastPage, int clientVersion, OSIsoft.AF.Service.dcObjectIdentity database, OSIsoft.AF.Service.dcSearchOptions options, OSIsoft.AF.Service.dcSearchToken[] tokens) {
            return base.Channel.SearchNotificationRules(out err, out lastPage, clientVersion, database, options, tokens);
        }
        
        /// <summary>
        /// Asynchronous start of SearchNotificationRules.
        /// </summary>
        public System.IAsyncResult BeginSearchNotificationRules(int clientVersion, OSIsoft.AF.Service.dcObjectIdentity database, OSIsoft.AF.Service.dcSearchOptions options, OSIsoft.AF.Service.dcSearchToken[] tokens, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginSearchNotificationRules(clientVersion, database, options, tokens, callback, asyncState);
        }
        
        /// <summary>
        /// Completes SearchNotificationRules.
        /// </summary>
        public OSIsoft.AF.Service.dcNotificationRuleHeader[] EndSearchNotificationRules(out OSIsoft.AF.Service.dcServerError err, out bool lastPage, System.IAsyncResult result) {
            return base.Channel.EndSearchNotificationRules(out err, out lastPage, result);
        }
        
        /// <summary>
        /// Returns transfer headers, with the same shape as the other typed searches.
        /// </summary>
        public OSIsoft.AF.Service.dcTransferHeader[] SearchTransfers(out OSIsoft.AF.Service.dcServerError err, out bool lastPage, int clientVersion, OSIsoft.AF.Service.dcObjectIdentity database, OSIsoft.AF.Service.dcSearchOptions options, OSIsoft.AF.Service.dcSearchToken[] tokens) {
            return base.Channel.SearchTransfers(out err, out lastPage, clientVersion, database, options, tokens);
        }
        
        /// <summary>
        /// Asynchronous start of SearchTransfers.
        /// </summary>
        public System.IAsyncResult BeginSearchTransfers(int clientVersion, OSIsoft.AF.Service.dcObjectIdentity database, OSIsoft.AF.Service.dcSearchOptions options, OSIsoft.AF.Service.dcSearchToken[] tokens, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginSearchTransfers(clientVersion, database, options, tokens, callback, asyncState);
        }
        
        /// <summary>
        /// Completes SearchTransfers.
        /// </summary>
        public OSIsoft.AF.Service.dcTransferHeader[] EndSearchTransfers(out OSIsoft.AF.Service.dcServerError err, out bool lastPage, System.IAsyncResult result) {
            return base.Channel.EndSearchTransfers(out err, out lastPage, result);
        }
        
        /// <summary>
        /// Of the typed searches here, this one alone takes no database identity. Only options and
        /// tokens scope the request.
        /// </summary>
        public OSIsoft.AF.Service.dcNotificationContactTemplateHeader[] SearchNotificationContactTemplates(out OSIsoft.AF.Service.dcServerError err, out bool lastPage, int clientVersion, OSIsoft.AF.Service.dcSearchOptions options, OSIsoft.AF.Service.dcSearchToken[] tokens) {
            return base.Channel.SearchNotificationContactTemplates(out err, out lastPage, clientVersion, options, tokens);
        }
        
        /// <summary>
        /// Asynchronous start of SearchNotificationContactTemplates, also without a database
        /// argument.
        /// </summary>
        public System.IAsyncResult BeginSearchNotificationContactTemplates(int clientVersion, OSIsoft.AF.Service.dcSearchOptions options, OSIsoft.AF.Service.dcSearchToken[] tokens, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginSearchNotificationContactTemplates(clientVersion, options, tokens, callback, asyncState);
        }
        
        /// <summary>
        /// Completes SearchNotificationContactTemplates.
        /// </summary>
        public OSIsoft.AF.Service.dcNotificationContactTemplateHeader[] EndSearchNotificationContactTemplates(out OSIsoft.AF.Service.dcServerError err, out bool lastPage, System.IAsyncResult result) {
            return base.Channel.EndSearchNotificationContactTemplates(out err, out lastPage, result);
        }
        
        /// <summary>
        /// Has the same shape as ApplyChangesReferenceType, but the changed items are
        /// dcSecurityIdentity objects. The int array reply and err are passed back untouched.
        /// </summary>
        public int[] ApplyChangesSecurityIdentity(out OSIsoft.AF.Service.dcServerError err, int clientVersion, OSIsoft.AF.Service.dcSecurityIdentity[] changed, OSIsoft.AF.Service.dcObjectIdentity[] deleted, string machineName) {
            return base.Channel.ApplyChangesSecurityIdentity(out err, clientVersion, changed, deleted, machineName);
        }
        
        /// <summary>
        /// Asynchronous start of ApplyChangesSecurityIdentity.
        /// </summary>
        public System.IAsyncResult BeginApplyChangesSecurityIdentity(int clientVersion, OSIsoft.AF.Service.dcSecurityIdentity[] changed, OSIsoft.AF.Service.dcObjectIdentity[] deleted, string machineName, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginApplyChangesSecurityIdentity(clientVersion, changed, deleted, machineName, callback, asyncState);
        }
        
        /// <summary>
        /// Completes ApplyChangesSecurityIdentity.
        /// </summary>
        public int[] EndApplyChangesSecurityIdentity(out OSIsoft.AF.Service.dcServerError err, System.IAsyncResult result) {
            return base.Channel.EndApplyChangesSecurityIdentity(out err, result);
        }
        
        /// <summary>
        /// Its signature is identical to ApplyChangesSecurityIdentity, yet it reaches a different
        /// channel operation, so callers have to pick between them by name.
        /// </summary>
        public int[] CheckInSecurityIdentity(out OSIsoft.AF.Service.dcServerError err, int clientVersion, OSIsoft.AF.Service.dcSecurityIdentity[] changed, OSIsoft.AF.Service.dcObjectIdentity[] deleted, string machineName) {
            return base.Channel.CheckInSecurityIdentity(out err, clientVersion, changed, deleted, machineName);
        }
        
        /// <summary>
        /// Asynchronous start of CheckInSecurityIdentity.
        /// </summary>
        public System.IAsyncResult BeginCheckInSecurityIdentity(int clientVersion, OSIsoft.AF.Service.dcSecurityIdentity[] changed, OSIsoft.AF.Service.dcObjectIdentity[] deleted, string machineName, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginCheckInSecurityIdentity(clientVersion, changed, deleted, machineName, callback, asyncState);
        }
        
        /// <summary>
        /// Completes CheckInSecurityIdentity.
        /// </summary>
        public int[] EndCheckInSecurityIdentity(out OSIsoft.AF.Service.dcServerError err, System.IAsyncResult result) {
            return base.Channel.EndCheckInSecurityIdentity(out err, result);
        }
        
        /// <summary>
        /// Fetches one security identity. The checkOut flag and machineName are forwarded as given,
        /// and this code keeps no record of whether a check-out was requested.
        /// </summary>
        public OSIsoft.AF.Service.dcSecurityIdentity GetSecurityIdentity(out OSIsoft.AF.Service.dcServerError err, int clientVersion, OSIsoft.AF.Service.dcObjectIdentity objectID, bool checkOut, string machineName) {
            return base.Channel.GetSecurityIdentity(out err, clientVersion, objectID, checkOut, machineName);
        }
        
        /// <summary>
        /// Asynchronous start of GetSecurityIdentity, with the same checkOut and machineName
        /// inputs.
        /// </summary>
        public System.IAsyncResult BeginGetSecurityIdentity(int clientVersion, OSIsoft.AF.Service.dcObjectIdentity objectID, bool checkOut, string machineName, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginGetSecurityIdentity(clientVersion, objectID, checkOut, machineName, callback, asyncState);
        }
        
        /// <summary>
        /// Completes GetSecurityIdentity and returns the single identity.
        /// </summary>
        public OSIsoft.AF.Service.dcSecurityIdentity EndGetSecurityIdentity(out OSIsoft.AF.Service.dcServerError err, System.IAsyncResult result) {
            return base.Channel.EndGetSecurityIdentity(out err, result);
        }
        
        /// <summary>
        /// Batch form of GetSecurityIdentity: one checkOut flag and one machineName apply to the
        /// whole objectIDs array in a single request.
        /// </summary>
        public OSIsoft.AF.Service.dcSecurityIdentity[] GetSecurityIdentities(out OSIsoft.AF.Service.dcServerError err, int clientVersion, OSIsoft.AF.Service.dcObjectIdentity[] objectIDs, bool checkOut, string machineName) {
            return base.Channel.GetSecurityIdentities(out err, clientVersion, objectIDs, checkOut, machineName);
        }
        
        /// <summary>
        /// Asynchronous start of GetSecurityIdentities.
        /// </summary>
        public System.IAsyncResult BeginGetSecurityIdentities(int clientVersion, OSIsoft.AF.Service.dcObjectIdentity[] objectIDs, bool checkOut, string machineName, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginGetSecurityIdentities(clientVersion, objectIDs, checkOut, machineName, callback, asyncState);
        }
        
        /// <summary>
        /// Completes GetSecurityIdentities.
        /// </summary>
        public OSIsoft.AF.Service.dcSecurityIdentity[] EndGetSecurityIdentities(out OSIsoft.AF.Service.dcServerError err, System.IAsyncResult result) {
            return base.Channel.EndGetSecurityIdentities(out err, result);
        }
        
        /// <summary>
        /// Takes no filter at all, only clientVersion. Whatever the server returns is passed on in
        /// full.
        /// </summary>
        public OSIsoft.AF.Service.dcSecurityIdentity[] GetSecurityIdentityList(out OSIsoft.AF.Service.dcServerError err, int clientVersion) {
            return base.Channel.GetSecurityIdentityList(out err, clientVersion);
        }
        
        /// <summary>
        /// Asynchronous start of GetSecurityIdentityList; callback and asyncState are its only
        /// other arguments.
        /// </summary>
        public System.IAsyncResult BeginGetSecurityIdentityList(int clientVersion, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginGetSecurityIdentityList(clientVersion, callback, asyncState);
        }
        
        /// <summary>
        /// Completes GetSecurityIdentityList.
        /// </summary>
        public OSIsoft.AF.Service.dcSecurityIdentity[] EndGetSecurityIdentityList(out OSIsoft.AF.Service.dcServerError err, System.IAsyncResult result) {
            return base.Channel.EndGetSecurityIdentityList(out err, result);
        }
        
        /// <summary>
        /// Mirrors FindReferenceTypes, with rootObject, queryString, fields and query forwarded
        /// unchanged, but returns full dcSecurityIdentity objects rather than headers.
        /// </summary>
        public OSIsoft.AF.Service.dcSecurityIdentity[] FindSecurityIdentities(out OSIsoft.AF.Service.dcServerError err, int clientVersion, OSIsoft.AF.Service.dcObjectIdentity rootObject, string queryString, int fields, OSIsoft.AF.Service.dcQueryOptions query) {
            return base.Channel.FindSecurityIdentities(out err, clientVersion, rootObject, queryString, fields, query);
        }
        
        /// <summary>
        /// Asynchronous start of FindSecurityIdentities.
        /// </summary>
        public System.IAsyncResult BeginFindSecurityIdentities(int clientVersion, OSIsoft.AF.Service.dcObjectIdentity rootObject, string queryString, int fields, OSIsoft.AF.Service.dcQueryOptions query, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginFindSecurityIdentities(clientVersion, rootObject, queryString, fields, query, callback, asyncState);
        }
        
        /// <summary>
        /// Completes FindSecurityIdentities.
        /// </summary>
        public OSIsoft.AF.Service.dcSecurityIdentity[] EndFindSecurityIdentities(out OSIsoft.AF.Service.dcServerError err, System.IAsyncResult result) {
            return base.Channel.EndFindSecurityIdentities(out err, result);
        }
        
        /// <summary>
        /// Same apply-changes shape as for reference types and security identities, here for
        /// dcSecurityMapping objects. Changed and deleted items travel together in one request with
        /// machineName.
        /// </summary>
        public int[] ApplyChangesSecurityMapping(out OSIsoft.AF.Service.dcServerError err, int clientVersion, OSIsoft.AF.Service.dcSecurityMapping[] changed, OSIsoft.AF.Service.dcObjectIdentity[] deleted, string machineName) {
            return base.Channel.ApplyChangesSecurityMapping(out err, clientVersion, changed, deleted, machineName);
        }
        
        /// <summary>
        /// Asynchronous start of ApplyChangesSecurityMapping.
        /// </summary>
        public System.IAsyncResult BeginApplyChangesSecurityMapping(int clientVersion, OSIsoft.AF.Service.dcSecurityMapping[] changed, OSIsoft.AF.Service.dcObjectIdentity[] deleted, string machineName, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginApplyChangesSecurityMapping(clientVersion, changed, deleted, machineName, callback, asyncState);
        }
        
        /// <summary>
        /// Completes ApplyChangesSecurityMapping and returns its int array and err.
        /// </summary>
        public int[] EndApplyChangesSecurityMapping(out OSIsoft.AF.Service.dcServerError err, System.IAsyncResult result) {
            return base.Channel.EndApplyChangesSecurityMapping(out err, result);
        }
    }
}
