/*
 * Forwards security-mapping, table, element and analysis requests from AF client code to the
 * remote IAFServer service through the WCF channel that ClientBase holds. Every member is a
 * one-line pass-through to base.Channel with the same arguments in the same order, so validation,
 * results and errors all come from the channel and the service. Operations come in threes: a
 * blocking call, a Begin call that starts the same request and returns an IAsyncResult, and an End
 * call that takes that IAsyncResult and yields the result and out values. Apart from SetStatuses
 * and SetStatusOn, which return their dcServerError, every blocking and End call reports server
 * errors through an out dcServerError.
 */
namespace OSIsoft.AF.Service;
internal partial class AFServerClient : System.ServiceModel.ClientBase<IAFServer>, IAFServer {
    /// <summary>
    /// Sends changed mappings and the identities of deleted ones in a single request. The int[]
    /// result and err are exactly what the channel returns. clientVersion and machineName pass
    /// through untouched, so callers must supply values the service accepts.
    /// </summary>
    public int[] CheckInSecurityMapping(out OSIsoft.AF.Service.dcServerError err, int clientVersion, OSIsoft.AF.Service.dcSecurityMapping[] changed, OSIsoft.AF.Service.dcObjectIdentity[] deleted, string machineName) {
        return base.Channel.CheckInSecurityMapping(out err, clientVersion, changed, deleted, machineName);
    }
    
    /// <summary>
    /// Starts the same request without blocking. callback runs when the channel finishes, and
    /// asyncState comes back on the IAsyncResult's AsyncState property, letting callers carry their
    /// own context into EndCheckInSecurityMapping.
    /// </summary>
    public System.IAsyncResult BeginCheckInSecurityMapping(int clientVersion, OSIsoft.AF.Service.dcSecurityMapping[] changed, OSIsoft.AF.Service.dcObjectIdentity[] deleted, string machineName, System.AsyncCallback callback, object asyncState) {
        return base.Channel.BeginCheckInSecurityMapping(clientVersion, changed, deleted, machineName, callback, asyncState);
    }
    
    /// <summary>
    /// Must be given the IAsyncResult returned by BeginCheckInSecurityMapping. It waits for that
    /// request if it is still running, and an exception raised while the request ran is thrown from
    /// here rather than from Begin.
    /// </summary>
    public int[] EndCheckInSecurityMapping(out OSIsoft.AF.Service.dcServerError err, System.IAsyncResult result) {
        return base.Channel.EndCheckInSecurityMapping(out err, result);
    }
    
    /// <summary>
    /// Single-object read. checkOut and machineName are forwarded unchanged, and this method never
    /// inspects objectID, so a null or unknown identity is left for the channel or the service to
    /// handle.
    /// </summary>
    public OSIsoft.AF.Service.dcSecurityMapping GetSecurityMapping(out OSIsoft.AF.Service.dcServerError err, int clientVersion, OSIsoft.AF.Service.dcObjectIdentity objectID, bool checkOut, string machineName) {
        return base.Channel.GetSecurityMapping(out err, clientVersion, objectID, checkOut, machineName);
    }
    
    /// <summary>
    /// Asynchronous half of GetSecurityMapping. It takes only the inputs, since err and the mapping
    /// can only be read from EndGetSecurityMapping.
    /// </summary>
    public System.IAsyncResult BeginGetSecurityMapping(int clientVersion, OSIsoft.AF.Service.dcObjectIdentity objectID, bool checkOut, string machineName, System.AsyncCallback callback, object asyncState) {
        return base.Channel.BeginGetSecurityMapping(clientVersion, objectID, checkOut, machineName, callback, asyncState);
    }
    
    public OSIsoft.AF.Service.dcSecurityMapping EndGetSecurityMapping(out OSIsoft.AF.Service.dcServerError err, System.IAsyncResult result) {
        return base.Channel.EndGetSecurityMapping(out err, result);
    }
    
    /// <summary>
    /// Batch form of GetSecurityMapping that sends an array of identities in one round trip. The
    /// length and order of the returned array relative to objectIDs are set by the service, not
    /// here.
    /// </summary>
    public OSIsoft.AF.Service.dcSecurityMapping[] GetSecurityMappings(out OSIsoft.AF.Service.dcServerError err, int clientVersion, OSIsoft.AF.Service.dcObjectIdentity[] objectIDs, bool checkOut, string machineName) {
        return base.Channel.GetSecurityMappings(out err, clientVersion, objectIDs, checkOut, machineName);
    }
    
    public System.IAsyncResult BeginGetSecurityMappings(int clientVersion, OSIsoft.AF.Service.dcObjectIdentity[] objectIDs, bool checkOut, string machineName, System.AsyncCallback callback, object asyncState) {
        return base.Channel.BeginGetSecurityMappings(clientVersion, objectIDs, checkOut, machineName, callback, asyncState);
    }
    
    /// <summary>
    /// Pairs with BeginGetSecurityMappings. Passing it an IAsyncResult from a different Begin
    /// method is not meaningful, because each End is routed to its own channel operation.
    /// </summary>
    public OSIsoft.AF.Service.dcSecurityMapping[] EndGetSecurityMappings(out OSIsoft.AF.Service.dcServerError err, System.IAsyncResult result) {
        return base.Channel.EndGetSecurityMappings(out err, result);
    }
    
    /// <summary>
    /// Sends only clientVersion, so the request carries no filter. The returned array is whatever
    /// set the service lists.
    /// </summary>
    public OSIsoft.AF.Service.dcSecurityMapping[] GetSecurityMappingList(out OSIsoft.AF.Service.dcServerError err, int clientVersion) {
        return base.Channel.GetSecurityMappingList(out err, clientVersion);
    }
    
    public System.IAsyncResult BeginGetSecurityMappingList(int clientVersion, System.AsyncCallback callback, object asyncState) {
        return base.Channel.BeginGetSecurityMappingList(clientVersion, callback, asyncState);
    }
    
    public OSIsoft.AF.Service.dcSecurityMapping[] EndGetSecurityMappingList(out OSIsoft.AF.Service.dcServerError err, System.IAsyncResult result) {
        return base.Channel.EndGetSecurityMappingList(out err, result);
    }
    
    /// <summary>
    /// queryString, the fields integer and the dcQueryOptions are passed through verbatim. This
    /// method does no escaping, paging or field interpretation on the client side.
    /// </summary>
    public OSIsoft.AF.Service.dcSecurityMapping[] FindSecurityMappings(out OSIsoft.AF.Service.dcServerError err, int clientVersion, OSIsoft.AF.Service.dcObjectIdentity rootObject, string queryString, int fields, OSIsoft.AF.Service.dcQueryOptions query) {
        return base.Channel.FindSecurityMappings(out err, clientVersion, rootObject, queryString, fields, query);
    }
    
    /// <summary>
    /// Takes the same query inputs as FindSecurityMappings. Results arrive only through
    /// EndFindSecurityMappings.
    /// </summary>
    public System.IAsyncResult BeginFindSecurityMappings(int clientVersion, OSIsoft.AF.Service.dcObjectIdentity rootObject, string queryString, int fields, OSIsoft.AF.Service.dcQueryOptions query, System.AsyncCallback callback, object asyncState) {
        return base.Channel.BeginFindSecurityMappings(clientVersion, rootObject, queryString, fields, query, callback, asyncState);
    }
    
    public OSIsoft.AF.Service.dcSecurityMapping[] EndFindSecurityMappings(out OSIsoft.AF.Service.dcServerError err, System.IAsyncResult result) {
        return base.Channel.EndFindSecurityMappings(out err, result);
    }
    
    /// <summary>
    /// queryDate travels as the System.DateTime given, with no conversion of its Kind here, so
    /// callers decide whether they pass local or UTC time. checkOut and machineName follow the same
    /// pattern as the other single-object reads.
    /// </summary>
    public OSIsoft.AF.Service.dcTable GetTable(out OSIsoft.AF.Service.dcServerError err, int clientVersion, OSIsoft.AF.Service.dcObjectIdentity objectID, System.DateTime queryDate, bool checkOut, string machineName) {
        return base.Channel.GetTable(out err, clientVersion, objectID, queryDate, checkOut, machineName);
    }
    
    public System.IAsyncResult BeginGetTable(int clientVersion, OSIsoft.AF.Service.dcObjectIdentity objectID, System.DateTime queryDate, bool checkOut, string machineName, System.AsyncCallback callback, object asyncState) {
        return base.Channel.BeginGetTable(clientVersion, objectID, queryDate, checkOut, machineName, callback, asyncState);
    }
    
    /// <summary>
    /// Returns the dcTable and err for the request begun by BeginGetTable.
    /// </summary>
    public OSIsoft.AF.Service.dcTable EndGetTable(out OSIsoft.AF.Service.dcServerError err, System.IAsyncResult result) {
        return base.Channel.EndGetTable(out err, result);
    }
    
    /// <summary>
    /// Sends two Guid arrays, elementVersions and attributeTemplates, in one message. How the two
    /// lists relate to each other and to the returned dcAttributeInformation entries is decided by
    /// the service.
    /// </summary>
    public OSIsoft.AF.Service.dcAttributeInformation[] LoadElementAttributes(out OSIsoft.AF.Service.dcServerError err, int clientVersion, System.Guid[] elementVersions, System.Guid[] attributeTemplates) {
        return base.Channel.LoadElementAttributes(out err, clientVersion, elementVersions, attributeTemplates);
    }
    
    public System.IAsyncResult BeginLoadElementAttributes(int clientVersion, System.Guid[] elementVersions, System.Guid[] attributeTemplates, System.AsyncCallback callback, object asyncState) {
        return base.Channel.BeginLoadElementAttributes(clientVersion, elementVersions, attributeTemplates, callback, asyncState);
    }
    
    public OSIsoft.AF.Service.dcAttributeInformation[] EndLoadElementAttributes(out OSIsoft.AF.Service.dcServerError err, System.IAsyncResult result) {
        return base.Channel.EndLoadElementAttributes(out err, result);
    }
    
    /// <summary>
    /// Produces two outputs at once: element headers as the return value and references through
    /// elementReferences. Both, together with err, are assigned by the channel before the call
    /// returns.
    /// </summary>
    public OSIsoft.AF.Service.dcElementHeader[] LoadElementReferences(out OSIsoft.AF.Service.dcReferenceInformation[] elementReferences, out OSIsoft.AF.Service.dcServerError err, int clientVersion, System.Guid[] elementVersions, System.DateTime queryTime) {
        return base.Channel.LoadElementReferences(out elementReferences, out err, clientVersion, elementVersions, queryTime);
    }
    
    /// <summary>
    /// Takes only the inputs of LoadElementReferences. The two result arrays are collected later
    /// from EndLoadElementReferences.
    /// </summary>
    public System.IAsyncResult BeginLoadElementReferences(int clientVersion, System.Guid[] elementVersions, System.DateTime queryTime, System.AsyncCallback callback, object asyncState) {
        return base.Channel.BeginLoadElementReferences(clientVersion, elementVersions, queryTime, callback, asyncState);
    }
    
    /// <summary>
    /// Repeats every output of LoadElementReferences, because an APM pair can only deliver out
    /// values at End.
    /// </summary>
    public OSIsoft.AF.Service.dcElementHeader[] EndLoadElementReferences(out OSIsoft.AF.Service.dcReferenceInformation[] elementReferences, out OSIsoft.AF.Service.dcServerError err, System.IAsyncResult result) {
        return base.Channel.EndLoadElementReferences(out elementReferences, out err, result);
    }
    
    /// <summary>
    /// startIndex, maxCount and returnTotalCount are forwarded unchanged. Any windowing arithmetic
    /// is the caller's own: for example, calls with startIndex 0, then 100, then 200, each with
    /// maxCount 100, must be computed and issued by the caller.
    /// </summary>
    public OSIsoft.AF.Service.dcTypedElementReference[] GetElementReferences(out OSIsoft.AF.Service.dcServerError err, int clientVersion, OSIsoft.AF.Service.dcObjectIdentity rootObject, int startIndex, int maxCount, bool returnTotalCount) {
        return base.Channel.GetElementReferences(out err, clientVersion, rootObject, startIndex, maxCount, returnTotalCount);
    }
    
    /// <summary>
    /// Same windowing inputs as GetElementReferences. Each window needs its own Begin/End pair.
    /// </summary>
    public System.IAsyncResult BeginGetElementReferences(int clientVersion, OSIsoft.AF.Service.dcObjectIdentity rootObject, int startIndex, int maxCount, bool returnTotalCount, System.AsyncCallback callback, object asyncState) {
        return base.Channel.BeginGetElementReferences(clientVersion, rootObject, startIndex, maxCount, returnTotalCount, callback, asyncState);
    }
    
    public OSIsoft.AF.Service.dcTypedElementReference[] EndGetElementReferences(out OSIsoft.AF.Service.dcServerError err, System.IAsyncResult result) {
        return base.Channel.EndGetElementReferences(out err, result);
    }
    
    /// <summary>
    /// Returns bare Guids rather than typed references. rootObject and relatedElementID are the
    /// only selectors sent.
    /// </summary>
    public System.Guid[] GetElementReferenceTypeIDs(out OSIsoft.AF.Service.dcServerError err, int clientVersion, OSIsoft.AF.Service.dcObjectIdentity rootObject, System.Guid relatedElementID) {
        return base.Channel.GetElementReferenceTypeIDs(out err, clientVersion, rootObject, relatedElementID);
    }
    
    public System.IAsyncResult BeginGetElementReferenceTypeIDs(int clientVersion, OSIsoft.AF.Service.dcObjectIdentity rootObject, System.Guid relatedElementID, System.AsyncCallback callback, object asyncState) {
        return base.Channel.BeginGetElementReferenceTypeIDs(clientVersion, rootObject, relatedElementID, callback, asyncState);
    }
    
    public System.Guid[] EndGetElementReferenceTypeIDs(out OSIsoft.AF.Service.dcServerError err, System.IAsyncResult result) {
        return base.Channel.EndGetElementReferenceTypeIDs(out err, result);
    }
    
    /// <summary>
    /// Unlike GetElementReferenceTypeIDs, this takes several root ids, a query date and the two
    /// flags searchHierarchy and searchSandbox, and it returns dcTypedElementReference entries. The
    /// flags are forwarded exactly as given.
    /// </summary>
    public OSIsoft.AF.Service.dcTypedElementReference[] GetElementReferenceTypeIdsHierarchy(out OSIsoft.AF.Service.dcServerError err, int clientVersion, System.DateTime queryDate, System.Guid[] rootIds, System.Guid relatedElementID, bool searchHierarchy, bool searchSandbox) {
        return base.Channel.GetElementReferenceTypeIdsHierarchy(out err, clientVersion, queryDate, rootIds, relatedElementID, searchHierarchy, searchSandbox);
    }
    
    /// <summary>
    /// Starts GetElementReferenceTypeIdsHierarchy asynchronously with the same inputs. An empty
    /// rootIds array is sent as is.
    /// </summary>
    public System.IAsyncResult BeginGetElementReferenceTypeIdsHierarchy(int clientVersion, System.DateTime queryDate, System.Guid[] rootIds, System.Guid relatedElementID, bool searchHierarchy, bool searchSandbox, System.AsyncCallback callback, object asyncState) {
        return base.Channel.BeginGetElementReferenceTypeIdsHierarchy(clientVersion, queryDate, rootIds, relatedElementID, searchHierarchy, searchSandbox, callback, asyncState);
    }
    
    public OSIsoft.AF.Service.dcTypedElementReference[] EndGetElementReferenceTypeIdsHierarchy(out OSIsoft.AF.Service.dcServerError err, System.IAsyncResult result) {
        return base.Channel.EndGetElementReferenceTypeIdsHierarchy(out err, result);
    }
    
    /// <summary>
    /// page is an out value, filled by the channel along with err. pageSize, id, name and
    /// returnTotalCount are inputs only, so page can be read only after the call returns.
    /// </summary>
    public OSIsoft.AF.Service.dcElementHeader[] GetElementPage(out int page, out OSIsoft.AF.Service.dcServerError err, int clientVersion, int pageSize, OSIsoft.AF.Service.dcObjectIdentity rootObject, System.DateTime queryDate, System.Guid id, string name, bool returnTotalCount) {
        return base.Channel.GetElementPage(out page, out err, clientVersion, pageSize, rootObject, queryDate, id, name, returnTotalCount);
    }
    
    public System.IAsyncResult BeginGetElementPage(int clientVersion, int pageSize, OSIsoft.AF.Service.dcObjectIdentity rootObject, System.DateTime queryDate, System.Guid id, string name, bool returnTotalCount, System.AsyncCallback callback, object asyncState) {
        return base.Channel.BeginGetElementPage(clientVersion, pageSize, rootObject, queryDate, id, name, returnTotalCount, callback, asyncState);
    }
    
    /// <summary>
    /// Delivers page and err alongside the headers. Both are valid only once this has returned for
    /// the IAsyncResult from BeginGetElementPage.
    /// </summary>
    public OSIsoft.AF.Service.dcElementHeader[] EndGetElementPage(out int page, out OSIsoft.AF.Service.dcServerError err, System.IAsyncResult result) {
        return base.Channel.EndGetElementPage(out page, out err, result);
    }
    
    /// <summary>
    /// Sends several path strings in one request scoped by databaseID, with maxLevel and queryDate
    /// passed through. An empty or null paths array is forwarded without a check.
    /// </summary>
    public OSIsoft.AF.Service.dcElementPathHeader[] GetElementHeadersByPath(out OSIsoft.AF.Service.dcServerError err, int clientVersion, System.Guid databaseID, int maxLevel, string[] paths, System.DateTime queryDate) {
        return base.Channel.GetElementHeadersByPath(out err, clientVersion, databaseID, maxLevel, paths, queryDate);
    }
    
    public System.IAsyncResult BeginGetElementHeadersByPath(int clientVersion, System.Guid databaseID, int maxLevel, string[] paths, System.DateTime queryDate, System.AsyncCallback callback, object asyncState) {
        return base.Channel.BeginGetElementHeadersByPath(clientVersion, databaseID, maxLevel, paths, queryDate, callback, asyncState);
    }
    
    public OSIsoft.AF.Service.dcElementPathHeader[] EndGetElementHeadersByPath(out OSIsoft.AF.Service.dcServerError err, System.IAsyncResult result) {
        return base.Channel.EndGetElementHeadersByPath(out err, result);
    }
    
    /// <summary>
    /// Lookup keyed by string values: name is sent as the property name and values as the keys.
    /// maxCount is forwarded without any client-side cap.
    /// </summary>
    public OSIsoft.AF.Service.dcElementStringKeyHeader[] GetElementHeadersByExtendedPropertyStrings(out OSIsoft.AF.Service.dcServerError err, int clientVersion, System.Guid databaseID, string name, string[] values, System.DateTime queryDate, int maxCount) {
        return base.Channel.GetElementHeadersByExtendedPropertyStrings(out err, clientVersion, databaseID, name, values, queryDate, maxCount);
    }
    
    public System.IAsyncResult BeginGetElementHeadersByExtendedPropertyStrings(int clientVersion, System.Guid databaseID, string name, string[] values, System.DateTime queryDate, int maxCount, System.AsyncCallback callback, object asyncState) {
        return base.Channel.BeginGetElementHeadersByExtendedPropertyStrings(clientVersion, databaseID, name, values, queryDate, maxCount, callback, asyncState);
    }
    
    public OSIsoft.AF.Service.dcElementStringKeyHeader[] EndGetElementHeadersByExtendedPropertyStrings(out OSIsoft.AF.Service.dcServerError err, System.IAsyncResult result) {
        return base.Channel.EndGetElementHeadersByExtendedPropertyStrings(out err, result);
    }
    
    /// <summary>
    /// Same argument shape as the string lookup above, but with Guid values and
    /// dcElementGuidKeyHeader results. Callers pick the overload that matches the key type they
    /// hold.
    /// </summary>
    public OSIsoft.AF.Service.dcElementGuidKeyHeader[] GetElementHeadersByExtendedPropertyGuids(out OSIsoft.AF.Service.dcServerError err, int clientVersion, System.Guid databaseID, string name, System.Guid[] values, System.DateTime queryDate, int maxCount) {
        return base.Channel.GetElementHeadersByExtendedPropertyGuids(out err, clientVersion, databaseID, name, values, queryDate, maxCount);
    }
    
    public System.IAsyncResult BeginGetElementHeadersByExtendedPropertyGuids(int clientVersion, System.Guid databaseID, string name, System.Guid[] values, System.DateTime queryDate, int maxCount, System.AsyncCallback callback, object asyncState) {
        return base.Channel.BeginGetElementHeadersByExtendedPropertyGuids(clientVersion, databaseID, name, values, queryDate, maxCount, callback, asyncState);
    }
    
    public OSIsoft.AF.Service.dcElementGuidKeyHeader[] EndGetElementHeadersByExtendedPropertyGuids(out OSIsoft.AF.Service.dcServerError err, System.IAsyncResult result) {
        return base.Channel.EndGetElementHeadersByExtendedPropertyGuids(out err, result);
    }
    
    /// <summary>
    /// Takes element Guids plus one relativePath string and returns dcElementPathHeader. That is
    /// the same result type as GetElementHeadersByPath, so both calls can feed the same handling
    /// code.
    /// </summary>
    public OSIsoft.AF.Service.dcElementPathHeader[] GetElementPaths(out OSIsoft.AF.Service.dcServerError err, int clientVersion, System.DateTime queryDate, string relativePath, System.Guid[] elements) {
        return base.Channel.GetElementPaths(out err, clientVersion, queryDate, relativePath, elements);
    }
    
    /// <summary>
    /// Asynchronous start of GetElementPaths. relativePath is passed through without trimming or
    /// validation.
    /// </summary>
    public System.IAsyncResult BeginGetElementPaths(int clientVersion, System.DateTime queryDate, string relativePath, System.Guid[] elements, System.AsyncCallback callback, object asyncState) {
        return base.Channel.BeginGetElementPaths(clientVersion, queryDate, relativePath, elements, callback, asyncState);
    }
    
    public OSIsoft.AF.Service.dcElementPathHeader[] EndGetElementPaths(out OSIsoft.AF.Service.dcServerError err, System.IAsyncResult result) {
        return base.Channel.EndGetElementPaths(out err, result);
    }
    
    /// <summary>
    /// Single analysis read, with the same checkOut and machineName pattern used for security
    /// mappings and templates.
    /// </summary>
    public OSIsoft.AF.Service.dcAnalysis GetAnalysis(out OSIsoft.AF.Service.dcServerError err, int clientVersion, OSIsoft.AF.Service.dcObjectIdentity objectID, bool checkOut, string machineName) {
        return base.Channel.GetAnalysis(out err, clientVersion, objectID, checkOut, machineName);
    }
    
    public System.IAsyncResult BeginGetAnalysis(int clientVersion, OSIsoft.AF.Service.dcObjectIdentity objectID, bool checkOut, string machineName, System.AsyncCallback callback, object asyncState) {
        return base.Channel.BeginGetAnalysis(clientVersion, objectID, checkOut, machineName, callback, asyncState);
    }
    
    public OSIsoft.AF.Service.dcAnalysis EndGetAnalysis(out OSIsoft.AF.Service.dcServerError err, System.IAsyncResult result) {
        return base.Channel.EndGetAnalysis(out err, result);
    }
    
    /// <summary>
    /// Batch form of GetAnalysis. Its results correspond to objectIDs only as the service arranges
    /// them.
    /// </summary>
    public OSIsoft.AF.Service.dcAnalysis[] GetAnalyses(out OSIsoft.AF.Service.dcServerError err, int clientVersion, OSIsoft.AF.Service.dcObjectIdentity[] objectIDs, bool checkOut, string machineName) {
        return base.Channel.GetAnalyses(out err, clientVersion, objectIDs, checkOut, machineName);
    }
    
    public System.IAsyncResult BeginGetAnalyses(int clientVersion, OSIsoft.AF.Service.dcObjectIdentity[] objectIDs, bool checkOut, string machineName, System.AsyncCallback callback, object asyncState) {
        return base.Channel.BeginGetAnalyses(clientVersion, objectIDs, checkOut, machineName, callback, asyncState);
    }
    
    public OSIsoft.AF.Service.dcAnalysis[] EndGetAnalyses(out OSIsoft.AF.Service.dcServerError err, System.IAsyncResult result) {
        return base.Channel.EndGetAnalyses(out err, result);
    }
    
    /// <summary>
    /// Returns dcAnalysisHeader records and, unlike GetAnalyses, sends no checkOut or machineName.
    /// </summary>
    public OSIsoft.AF.Service.dcAnalysisHeader[] GetAnalysisHeaders(out OSIsoft.AF.Service.dcServerError err, int clientVersion, OSIsoft.AF.Service.dcObjectIdentity[] objectIDs) {
        return base.Channel.GetAnalysisHeaders(out err, clientVersion, objectIDs);
    }
    
    public System.IAsyncResult BeginGetAnalysisHeaders(int clientVersion, OSIsoft.AF.Service.dcObjectIdentity[] objectIDs, System.AsyncCallback callback, object asyncState) {
        return base.Channel.BeginGetAnalysisHeaders(clientVersion, objectIDs, callback, asyncState);
    }
    
    public OSIsoft.AF.Service.dcAnalysisHeader[] EndGetAnalysisHeaders(out OSIsoft.AF.Service.dcServerError err, System.IAsyncResult result) {
        return base.Channel.EndGetAnalysisHeaders(out err, result);
    }
    
    /// <summary>
    /// Has the same parameters and int[] result as CheckInAnalysis below. The caller's choice
    /// between the two decides which service operation runs, because each is mapped straight to its
    /// own channel method.
    /// </summary>
    public int[] ApplyChangesAnalysis(out OSIsoft.AF.Service.dcServerError err, int clientVersion, OSIsoft.AF.Service.dcAnalysis[] changed, OSIsoft.AF.Service.dcObjectIdentity[] deleted, string machineName) {
        return base.Channel.ApplyChangesAnalysis(out err, clientVersion, changed, deleted, machineName);
    }
    
    public System.IAsyncResult BeginApplyChangesAnalysis(int clientVersion, OSIsoft.AF.Service.dcAnalysis[] changed, OSIsoft.AF.Service.dcObjectIdentity[] deleted, string machineName, System.AsyncCallback callback, object asyncState) {
        return base.Channel.BeginApplyChangesAnalysis(clientVersion, changed, deleted, machineName, callback, asyncState);
    }
    
    public int[] EndApplyChangesAnalysis(out OSIsoft.AF.Service.dcServerError err, System.IAsyncResult result) {
        return base.Channel.EndApplyChangesAnalysis(out err, result);
    }
    
    /// <summary>
    /// Sends changed analyses and deleted identities to the CheckInAnalysis operation. It is
    /// identical in shape to ApplyChangesAnalysis, so the two are easy to swap by mistake.
    /// </summary>
    public int[] CheckInAnalysis(out OSIsoft.AF.Service.dcServerError err, int clientVersion, OSIsoft.AF.Service.dcAnalysis[] changed, OSIsoft.AF.Service.dcObjectIdentity[] deleted, string machineName) {
        return base.Channel.CheckInAnalysis(out err, clientVersion, changed, deleted, machineName);
    }
    
    /// <summary>
    /// Starts CheckInAnalysis asynchronously. The int[] and err come from EndCheckInAnalysis.
    /// </summary>
    public System.IAsyncResult BeginCheckInAnalysis(int clientVersion, OSIsoft.AF.Service.dcAnalysis[] changed, OSIsoft.AF.Service.dcObjectIdentity[] deleted, string machineName, System.AsyncCallback callback, object asyncState) {
        return base.Channel.BeginCheckInAnalysis(clientVersion, changed, deleted, machineName, callback, asyncState);
    }
    
    public int[] EndCheckInAnalysis(out OSIsoft.AF.Service.dcServerError err, System.IAsyncResult result) {
        return base.Channel.EndCheckInAnalysis(out err, result);
    }
    
    /// <summary>
    /// sinceTime goes in, while bFullUpdate and returnTime come back as out values with err. This
    /// client keeps none of them, so any state carried between successive calls lives with the
    /// caller.
    /// </summary>
    public OSIsoft.AF.Service.dcAnalysisHeader[] GetAnalysisList(out bool bFullUpdate, out System.DateTime returnTime, out OSIsoft.AF.Service.dcServerError err, int clientVersion, OSIsoft.AF.Service.dcObjectIdentity parent, System.DateTime sinceTime, OSIsoft.AF.Service.dcQueryOptions query) {
        return base.Channel.GetAnalysisList(out bFullUpdate, out returnTime, out err, clientVersion, parent, sinceTime, query);
    }
    
    public System.IAsyncResult BeginGetAnalysisList(int clientVersion, OSIsoft.AF.Service.dcObjectIdentity parent, System.DateTime sinceTime, OSIsoft.AF.Service.dcQueryOptions query, System.AsyncCallback callback, object asyncState) {
        return base.Channel.BeginGetAnalysisList(clientVersion, parent, sinceTime, query, callback, asyncState);
    }
    
    /// <summary>
    /// bFullUpdate and returnTime become available only here, not at Begin, together with the
    /// headers.
    /// </summary>
    public OSIsoft.AF.Service.dcAnalysisHeader[] EndGetAnalysisList(out bool bFullUpdate, out System.DateTime returnTime, out OSIsoft.AF.Service.dcServerError err, System.IAsyncResult result) {
        return base.Channel.EndGetAnalysisList(out bFullUpdate, out returnTime, out err, result);
    }
    
    /// <summary>
    /// Same argument shape as FindSecurityMappings, but it returns dcAnalysisHeader entries.
    /// </summary>
    public OSIsoft.AF.Service.dcAnalysisHeader[] FindAnalyses(out OSIsoft.AF.Service.dcServerError err, int clientVersion, OSIsoft.AF.Service.dcObjectIdentity rootObject, string queryString, int fields, OSIsoft.AF.Service.dcQueryOptions query) {
        return base.Channel.FindAnalyses(out err, clientVersion, rootObject, queryString, fields, query);
    }
    
    public System.IAsyncResult BeginFindAnalyses(int clientVersion, OSIsoft.AF.Service.dcObjectIdentity rootObject, string queryString, int fields, OSIsoft.AF.Service.dcQueryOptions query, System.AsyncCallback callback, object asyncState) {
        return base.Channel.BeginFindAnalyses(clientVersion, rootObject, queryString, fields, query, callback, asyncState);
    }
    
    public OSIsoft.AF.Service.dcAnalysisHeader[] EndFindAnalyses(out OSIsoft.AF.Service.dcServerError err, System.IAsyncResult result) {
        return base.Channel.EndFindAnalyses(out err, result);
    }
    
    /// <summary>
    /// Selects analyses by one targetObject plus dcQueryOptions, with no query string. Both are
    /// forwarded unchanged.
    /// </summary>
    public OSIsoft.AF.Service.dcAnalysisHeader[] FindAnalysesByTarget(out OSIsoft.AF.Service.dcServerError err, int clientVersion, OSIsoft.AF.Service.dcObjectIdentity targetObject, OSIsoft.AF.Service.dcQueryOptions query) {
        return base.Channel.FindAnalysesByTarget(out err, clientVersion, targetObject, query);
    }
    
    public System.IAsyncResult BeginFindAnalysesByTarget(int clientVersion, OSIsoft.AF.Service.dcObjectIdentity targetObject, OSIsoft.AF.Service.dcQueryOptions query, System.AsyncCallback callback, object asyncState) {
        return base.Channel.BeginFindAnalysesByTarget(clientVersion, targetObject, query, callback, asyncState);
    }
    
    public OSIsoft.AF.Service.dcAnalysisHeader[] EndFindAnalysesByTarget(out OSIsoft.AF.Service.dcServerError err, System.IAsyncResult result) {
        return base.Channel.EndFindAnalysesByTarget(out err, result);
    }
    
    /// <summary>
    /// Returns dcServerError directly instead of through an out parameter, because the call has no
    /// other result. One status byte and one errorMessage are sent with the whole objectIDs array.
    /// </summary>
    public OSIsoft.AF.Service.dcServerError SetStatuses(int clientVersion, OSIsoft.AF.Service.dcObjectIdentity[] objectIDs, byte status, string errorMessage) {
        return base.Channel.SetStatuses(clientVersion, objectIDs, status, errorMessage);
    }
    
    /// <summary>
    /// Begin half of SetStatuses. The outcome is known only after EndSetStatuses returns.
    /// </summary>
    public System.IAsyncResult BeginSetStatuses(int clientVersion, OSIsoft.AF.Service.dcObjectIdentity[] objectIDs, byte status, string errorMessage, System.AsyncCallback callback, object asyncState) {
        return base.Channel.BeginSetStatuses(clientVersion, objectIDs, status, errorMessage, callback, asyncState);
    }
    
    /// <summary>
    /// Takes only the IAsyncResult, since the sole output is the returned dcServerError.
    /// </summary>
    public OSIsoft.AF.Service.dcServerError EndSetStatuses(System.IAsyncResult result) {
        return base.Channel.EndSetStatuses(result);
    }
    
    /// <summary>
    /// objectType is a byte sent with the Guid list. The byte[] result is returned raw, with no
    /// interpretation in this class.
    /// </summary>
    public byte[] GetStatuses(out OSIsoft.AF.Service.dcServerError err, int clientVersion, byte objectType, System.Guid[] objectIDs) {
        return base.Channel.GetStatuses(out err, clientVersion, objectType, objectIDs);
    }
    
    public System.IAsyncResult BeginGetStatuses(int clientVersion, byte objectType, System.Guid[] objectIDs, System.AsyncCallback callback, object asyncState) {
        return base.Channel.BeginGetStatuses(clientVersion, objectType, objectIDs, callback, asyncState);
    }
    
    public byte[] EndGetStatuses(out OSIsoft.AF.Service.dcServerError err, System.IAsyncResult result) {
        return base.Channel.EndGetStatuses(out err, result);
    }
    
    /// <summary>
    /// groupIDs is a short[] scoped under rootObject. An empty array is forwarded as is.
    /// </summary>
    public OSIsoft.AF.Service.dcAnalysisHeader[] FindAnalysesByGroupID(out OSIsoft.AF.Service.dcServerError err, int clientVersion, OSIsoft.AF.Service.dcObjectIdentity rootObject, short[] groupIDs, OSIsoft.AF.Service.dcQueryOptions query) {
        return base.Channel.FindAnalysesByGroupID(out err, clientVersion, rootObject, groupIDs, query);
    }
    
    public System.IAsyncResult BeginFindAnalysesByGroupID(int clientVersion, OSIsoft.AF.Service.dcObjectIdentity rootObject, short[] groupIDs, OSIsoft.AF.Service.dcQueryOptions query, System.AsyncCallback callback, object asyncState) {
        return base.Channel.BeginFindAnalysesByGroupID(clientVersion, rootObject, groupIDs, query, callback, asyncState);
    }
    
    public OSIsoft.AF.Service.dcAnalysisHeader[] EndFindAnalysesByGroupID(out OSIsoft.AF.Service.dcServerError err, System.IAsyncResult result) {
        return base.Channel.EndFindAnalysesByGroupID(out err, result);
    }
    
    /// <summary>
    /// Returns short ids of the same type that FindAnalysesByGroupID accepts, so its output can be
    /// passed straight into that call.
    /// </summary>
    public short[] FindAnalysisGroupIDs(out OSIsoft.AF.Service.dcServerError err, int clientVersion, OSIsoft.AF.Service.dcObjectIdentity rootObject) {
        return base.Channel.FindAnalysisGroupIDs(out err, clientVersion, rootObject);
    }
    
    public System.IAsyncResult BeginFindAnalysisGroupIDs(int clientVersion, OSIsoft.AF.Service.dcObjectIdentity rootObject, System.AsyncCallback callback, object asyncState) {
        return base.Channel.BeginFindAnalysisGroupIDs(clientVersion, rootObject, callback, asyncState);
    }
    
    public short[] EndFindAnalysisGroupIDs(out OSIsoft.AF.Service.dcServerError err, System.IAsyncResult result) {
        return base.Channel.EndFindAnalysisGroupIDs(out err, result);
    }
    
    /// <summary>
    /// Sends both oldstatus and newstatus for one object. This method only forwards the two bytes
    /// and compares nothing itself.
    /// </summary>
    public OSIsoft.AF.Service.dcServerError SetStatusOn(int clientVersion, OSIsoft.AF.Service.dcObjectIdentity objectID, byte oldstatus, byte newstatus) {
        return base.Channel.SetStatusOn(clientVersion, objectID, oldstatus, newstatus);
    }
    
    public System.IAsyncResult BeginSetStatusOn(int clientVersion, OSIsoft.AF.Service.dcObjectIdentity objectID, byte oldstatus, byte newstatus, System.AsyncCallback callback, object asyncState) {
        return base.Channel.BeginSetStatusOn(clientVersion, objectID, oldstatus, newstatus, callback, asyncState);
    }
    
    /// <summary>
    /// Like EndSetStatuses, this returns the dcServerError directly and has no out parameters.
    /// </summary>
    public OSIsoft.AF.Service.dcServerError EndSetStatusOn(System.IAsyncResult result) {
        return base.Channel.EndSetStatusOn(result);
    }
    
    /// <summary>
    /// Takes a databaseID and an objectType byte and returns dcCount records exactly as the service
    /// produces them.
    /// </summary>
    public OSIsoft.AF.Service.dcCount[] GetAnalysesCounts(out OSIsoft.AF.Service.dcServerError err, int clientVersion, System.Guid databaseID, byte objectType) {
        return base.Channel.GetAnalysesCounts(out err, clientVersion, databaseID, objectType);
    }
    
    public System.IAsyncResult BeginGetAnalysesCounts(int clientVersion, System.Guid databaseID, byte objectType, System.AsyncCallback callback, object asyncState) {
        return base.Channel.BeginGetAnalysesCounts(clientVersion, databaseID, objectType, callback, asyncState);
    }
    
    public OSIsoft.AF.Service.dcCount[] EndGetAnalysesCounts(out OSIsoft.AF.Service.dcServerError err, System.IAsyncResult result) {
        return base.Channel.EndGetAnalysesCounts(out err, result);
    }
    
    /// <summary>
    /// groupID is a Nullable&lt;short&gt; forwarded as is, so null reaches the channel unchanged.
    /// The Guid filters, the status byte and query are likewise passed without any defaults being
    /// filled in here.
    /// </summary>
    public OSIsoft.AF.Service.dcAnalysisHeader[] AdvancedFindAnalyses(out OSIsoft.AF.Service.dcServerError err, int clientVersion, System.Guid databaseID, string queryName, string queryDescription, System.Nullable<short> groupID, System.Guid CategoryID, System.Guid TemplateID, System.Guid TargetID, byte status, OSIsoft.AF.Service.dcQueryOptions query) {
        return base.Channel.AdvancedFindAnalyses(out err, clientVersion, databaseID, queryName, queryDescription, groupID, CategoryID, TemplateID, TargetID, status, query);
    }
    
    /// <summary>
    /// Carries all ten AdvancedFindAnalyses inputs into the asynchronous request. Results come from
    /// EndAdvancedFindAnalyses.
    /// </summary>
    public System.IAsyncResult BeginAdvancedFindAnalyses(int clientVersion, System.Guid databaseID, string queryName, string queryDescription, System.Nullable<short> groupID, System.Guid CategoryID, System.Guid TemplateID, System.Guid TargetID, byte status, OSIsoft.AF.Service.dcQueryOptions query, System.AsyncCallback callback, object asyncState) {
        return base.Channel.BeginAdvancedFindAnalyses(clientVersion, databaseID, queryName, queryDescription, groupID, CategoryID, TemplateID, TargetID, status, query, callback, asyncState);
    }
    
    public OSIsoft.AF.Service.dcAnalysisHeader[] EndAdvancedFindAnalyses(out OSIsoft.AF.Service.dcServerError err, System.IAsyncResult result) {
        return base.Channel.EndAdvancedFindAnalyses(out err, result);
    }
    
    /// <summary>
    /// Template read that mirrors GetAnalysis, including checkOut and machineName, and returns a
    /// dcAnalysisTemplate.
    /// </summary>
    public OSIsoft.AF.Service.dcAnalysisTemplate GetAnalysisTemplate(out OSIsoft.AF.Service.dcServerError err, int clientVersion, OSIsoft.AF.Service.dcObjectIdentity objectID, bool checkOut, string machineName) {
        return base.Channel.GetAnalysisTemplate(out err, clientVersion, objectID, checkOut, machineName);
    }
    
    public System.IAsyncResult BeginGetAnalysisTemplate(int clientVersion, OSIsoft.AF.Service.dcObjectIdentity objectID, bool checkOut, string machineName, System.AsyncCallback callback, object asyncState) {
        return base.Channel.BeginGetAnalysisTemplate(clientVersion, objectID, checkOut, machineName, callback, asyncState);
    }
    
    public OSIsoft.AF.Service.dcAnalysisTemplate EndGetAnalysisTemplate(out OSIsoft.AF.Service.dcServerError err, System.IAsyncResult result) {
        return base.Channel.EndGetAnalysisTemplate(out err, result);
    }
    
    /// <summary>
    /// Batch form of GetAnalysisTemplate, sending all objectIDs in one request.
    /// </summary>
    public OSIsoft.AF.Service.dcAnalysisTemplate[] GetAnalysisTemplates(out OSIsoft.AF.Service.dcServerError err, int clientVersion, OSIsoft.AF.Service.dcObjectIdentity[] objectIDs, bool checkOut, string machineName) {
        return base.Channel.GetAnalysisTemplates(out err, clientVersion, objectIDs, checkOut, machineName);
    }
    
    public System.IAsyncResult BeginGetAnalysisTemplates(int clientVersion, OSIsoft.AF.Service.dcObjectIdentity[] objectIDs, bool checkOut, string machineName, System.AsyncCallback callback, object asyncState) {
        return base.Channel.BeginGetAnalysisTemplates(clientVersion, objectIDs, checkOut, machineName, callback, asyncState);
    }
    
    /// <summary>
    /// Final End in this set. Like the others, it must receive the IAsyncResult from its own Begin
    /// method, BeginGetAnalysisTemplates.
    /// </summary>
    public OSIsoft.AF.Service.dcAnalysisTemplate[] EndGetAnalysisTemplates(out OSIsoft.AF.Service.dcServerError err, System.IAsyncResult result) {
        return base.Channel.EndGetAnalysisTemplates(out err, result);
    }
}
