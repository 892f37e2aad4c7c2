/*
 * Exposes the analysis-template, case, category, contact and element-template operations of the
 * IAFServer service contract by handing each call to the WCF channel that ClientBase<IAFServer>
 * keeps. Every method is a one-line forwarder: its arguments go to base.Channel in the same order,
 * and the channel's return value and out parameters come back unchanged, with no checking, caching
 * or retry in between. Each operation appears three times: a blocking form, and a Begin/End pair
 * in the asynchronous programming model. Begin starts the call, and End, given the IAsyncResult
 * that Begin returned, yields the same return value and out parameters as the blocking form.
 * Errors the service reports arrive in the dcServerError out parameter (or, for PublishCase, as
 * the return value), while communication failures surface as exceptions from the channel.
 */
namespace OSIsoft.AF.Service;
internal partial class AFServerClient : System.ServiceModel.ClientBase<IAFServer>, IAFServer {
    /// <summary>
    /// Blocking call: the calling thread waits on base.Channel until the reply arrives or the
    /// binding's timeout expires. The header array and err are whatever the channel deserialized,
    /// and objectIDs is sent as given, because no null or empty check is made here.
    /// </summary>
    public OSIsoft.AF.Service.dcAnalysisTemplateHeader[] GetAnalysisTemplateHeaders(out OSIsoft.AF.Service.dcServerError err, int clientVersion, OSIsoft.AF.Service.dcObjectIdentity[] objectIDs) {
        // base.Channel is the proxy that ClientBase builds for IAFServer. If the client was never
        // opened, WCF opens it on the first call, and once the client is faulted every call
        // through it throws instead of reaching the service.
        return base.Channel.GetAnalysisTemplateHeaders(out err, clientVersion, objectIDs);
    }
    /// <summary>
    /// Starts the same request without blocking and returns the IAsyncResult at once. The callback
    /// runs when the reply is ready, and asyncState is exposed as that result's AsyncState, so
    /// callers can carry context into the End call.
    /// </summary>
    public System.IAsyncResult BeginGetAnalysisTemplateHeaders(int clientVersion, OSIsoft.AF.Service.dcObjectIdentity[] objectIDs, System.AsyncCallback callback, object asyncState) {
        return base.Channel.BeginGetAnalysisTemplateHeaders(clientVersion, objectIDs, callback, asyncState);
    }
    /// <summary>
    /// Must be given the IAsyncResult from BeginGetAnalysisTemplateHeaders on this client. It
    /// blocks if the reply has not arrived yet, then yields the headers and err, and it rethrows
    /// any communication exception the call raised.
    /// </summary>
    public OSIsoft.AF.Service.dcAnalysisTemplateHeader[] EndGetAnalysisTemplateHeaders(out OSIsoft.AF.Service.dcServerError err, System.IAsyncResult result) {
        return base.Channel.EndGetAnalysisTemplateHeaders(out err, result);
    }
    /// <summary>
    /// Sends the changed templates and the identities to delete in one request, together with
    /// machineName. The int array is returned unread, so its length and meaning relative to changed
    /// and deleted are set by the service and not here.
    /// </summary>
    public int[] ApplyChangesAnalysisTemplate(out OSIsoft.AF.Service.dcServerError err, int clientVersion, OSIsoft.AF.Service.dcAnalysisTemplate[] changed, OSIsoft.AF.Service.dcObjectIdentity[] deleted, string machineName) {
        return base.Channel.ApplyChangesAnalysisTemplate(out err, clientVersion, changed, deleted, machineName);
    }
    /// <summary>
    /// All request arguments are fixed when Begin is called. Only err and the int array come back
    /// later, through EndApplyChangesAnalysisTemplate.
    /// </summary>
    public System.IAsyncResult BeginApplyChangesAnalysisTemplate(int clientVersion, OSIsoft.AF.Service.dcAnalysisTemplate[] changed, OSIsoft.AF.Service.dcObjectIdentity[] deleted, string machineName, System.AsyncCallback callback, object asyncState) {
        return base.Channel.BeginApplyChangesAnalysisTemplate(clientVersion, changed, deleted, machineName, callback, asyncState);
    }
    /// <summary>
    /// C# requires err to be assigned on a normal return, and the channel call assigns it. If the
    /// channel throws instead, neither err nor the array is available to the caller.
    /// </summary>
    public int[] EndApplyChangesAnalysisTemplate(out OSIsoft.AF.Service.dcServerError err, System.IAsyncResult result) {
        return base.Channel.EndApplyChangesAnalysisTemplate(out err, result);
    }
    /// <summary>
    /// Has the same parameters and result type as ApplyChangesAnalysisTemplate but calls a separate
    /// contract operation. The client treats both identically, so any difference between them comes
    /// from how the service handles each one.
    /// </summary>
    public int[] CheckInAnalysisTemplate(out OSIsoft.AF.Service.dcServerError err, int clientVersion, OSIsoft.AF.Service.dcAnalysisTemplate[] changed, OSIsoft.AF.Service.dcObjectIdentity[] deleted, string machineName) {
        return base.Channel.CheckInAnalysisTemplate(out err, clientVersion, changed, deleted, machineName);
    }
    public System.IAsyncResult BeginCheckInAnalysisTemplate(int clientVersion, OSIsoft.AF.Service.dcAnalysisTemplate[] changed, OSIsoft.AF.Service.dcObjectIdentity[] deleted, string machineName, System.AsyncCallback callback, object asyncState) {
        return base.Channel.BeginCheckInAnalysisTemplate(clientVersion, changed, deleted, machineName, callback, asyncState);
    }
    public int[] EndCheckInAnalysisTemplate(out OSIsoft.AF.Service.dcServerError err, System.IAsyncResult result) {
        return base.Channel.EndCheckInAnalysisTemplate(out err, result);
    }
    /// <summary>
    /// Adds elementsWithAutoCreatedAnalyses, a Guid array placed before machineName. The Begin
    /// overload keeps the same order, since all arguments are passed positionally to the channel.
    /// </summary>
    public int[] CheckInAnalysisTemplate2(out OSIsoft.AF.Service.dcServerError err, int clientVersion, OSIsoft.AF.Service.dcAnalysisTemplate[] changed, OSIsoft.AF.Service.dcObjectIdentity[] deleted, System.Guid[] elementsWithAutoCreatedAnalyses, string machineName) {
        return base.Channel.CheckInAnalysisTemplate2(out err, clientVersion, changed, deleted, elementsWithAutoCreatedAnalyses, machineName);
    }
    public System.IAsyncResult BeginCheckInAnalysisTemplate2(int clientVersion, OSIsoft.AF.Service.dcAnalysisTemplate[] changed, OSIsoft.AF.Service.dcObjectIdentity[] deleted, System.Guid[] elementsWithAutoCreatedAnalyses, string machineName, System.AsyncCallback callback, object asyncState) {
        return base.Channel.BeginCheckInAnalysisTemplate2(clientVersion, changed, deleted, elementsWithAutoCreatedAnalyses, machineName, callback, asyncState);
    }
    public int[] EndCheckInAnalysisTemplate2(out OSIsoft.AF.Service.dcServerError err, System.IAsyncResult result) {
        return base.Channel.EndCheckInAnalysisTemplate2(out err, result);
    }
    /// <summary>
    /// Along with err, the reply fills two extra out values, bFullUpdate and returnTime. The inputs
    /// parent, sinceTime and query are forwarded unchanged, and this side never compares sinceTime
    /// with returnTime.
    /// </summary>
    public OSIsoft.AF.Service.dcAnalysisTemplateHeader[] GetAnalysisTemplateList(out bool bFullUpdate, out System.DateTime returnTime, out OSIsoft.AF.Service.dcServerError err, int clientVersion, OSIsoft.AF.Service.dcObjectIdentity parent, System.DateTime sinceTime, OSIsoft.AF.Service.dcQueryOptions query) {
        return base.Channel.GetAnalysisTemplateList(out bFullUpdate, out returnTime, out err, clientVersion, parent, sinceTime, query);
    }
    /// <summary>
    /// Takes only the input half of GetAnalysisTemplateList's parameters; its three out values are
    /// deferred to EndGetAnalysisTemplateList.
    /// </summary>
    public System.IAsyncResult BeginGetAnalysisTemplateList(int clientVersion, OSIsoft.AF.Service.dcObjectIdentity parent, System.DateTime sinceTime, OSIsoft.AF.Service.dcQueryOptions query, System.AsyncCallback callback, object asyncState) {
        return base.Channel.BeginGetAnalysisTemplateList(clientVersion, parent, sinceTime, query, callback, asyncState);
    }
    /// <summary>
    /// The out parameters come back in the order bFullUpdate, returnTime, err, the same order as
    /// the blocking form, so callers can switch between the two forms without reordering their
    /// variables.
    /// </summary>
    public OSIsoft.AF.Service.dcAnalysisTemplateHeader[] EndGetAnalysisTemplateList(out bool bFullUpdate, out System.DateTime returnTime, out OSIsoft.AF.Service.dcServerError err, System.IAsyncResult result) {
        return base.Channel.EndGetAnalysisTemplateList(out bFullUpdate, out returnTime, out err, result);
    }
    /// <summary>
    /// queryString, the fields integer and query are passed verbatim. The client does no parsing or
    /// validation of the query, so malformed input reaches the service as it is.
    /// </summary>
    public OSIsoft.AF.Service.dcAnalysisTemplateHeader[] FindAnalysisTemplates(out OSIsoft.AF.Service.dcServerError err, int clientVersion, OSIsoft.AF.Service.dcObjectIdentity rootObject, string queryString, int fields, OSIsoft.AF.Service.dcQueryOptions query) {
        return base.Channel.FindAnalysisTemplates(out err, clientVersion, rootObject, queryString, fields, query);
    }
    public System.IAsyncResult BeginFindAnalysisTemplates(int clientVersion, OSIsoft.AF.Service.dcObjectIdentity rootObject, string queryString, int fields, OSIsoft.AF.Service.dcQueryOptions query, System.AsyncCallback callback, object asyncState) {
        return base.Channel.BeginFindAnalysisTemplates(clientVersion, rootObject, queryString, fields, query, callback, asyncState);
    }
    public OSIsoft.AF.Service.dcAnalysisTemplateHeader[] EndFindAnalysisTemplates(out OSIsoft.AF.Service.dcServerError err, System.IAsyncResult result) {
        return base.Channel.EndFindAnalysisTemplates(out err, result);
    }
    /// <summary>
    /// Fetches one case by identity, passing checkOut and machineName through untouched. Nothing
    /// here checks the returned reference, so a null dcCase from the channel reaches the caller as
    /// null.
    /// </summary>
    public OSIsoft.AF.Service.dcCase GetCase(out OSIsoft.AF.Service.dcServerError err, int clientVersion, OSIsoft.AF.Service.dcObjectIdentity objectID, bool checkOut, string machineName) {
        return base.Channel.GetCase(out err, clientVersion, objectID, checkOut, machineName);
    }
    public System.IAsyncResult BeginGetCase(int clientVersion, OSIsoft.AF.Service.dcObjectIdentity objectID, bool checkOut, string machineName, System.AsyncCallback callback, object asyncState) {
        return base.Channel.BeginGetCase(clientVersion, objectID, checkOut, machineName, callback, asyncState);
    }
    /// <summary>
    /// Yields the single dcCase and err for the request started by BeginGetCase; this call has no
    /// further out values to unpack.
    /// </summary>
    public OSIsoft.AF.Service.dcCase EndGetCase(out OSIsoft.AF.Service.dcServerError err, System.IAsyncResult result) {
        return base.Channel.EndGetCase(out err, result);
    }
    /// <summary>
    /// Batch form of GetCase: all objectIDs travel in one channel call. A single checkOut flag, one
    /// machineName and one err cover the whole batch rather than one of each per identity.
    /// </summary>
    public OSIsoft.AF.Service.dcCase[] GetCases(out OSIsoft.AF.Service.dcServerError err, int clientVersion, OSIsoft.AF.Service.dcObjectIdentity[] objectIDs, bool checkOut, string machineName) {
        return base.Channel.GetCases(out err, clientVersion, objectIDs, checkOut, machineName);
    }
    public System.IAsyncResult BeginGetCases(int clientVersion, OSIsoft.AF.Service.dcObjectIdentity[] objectIDs, bool checkOut, string machineName, System.AsyncCallback callback, object asyncState) {
        return base.Channel.BeginGetCases(clientVersion, objectIDs, checkOut, machineName, callback, asyncState);
    }
    public OSIsoft.AF.Service.dcCase[] EndGetCases(out OSIsoft.AF.Service.dcServerError err, System.IAsyncResult result) {
        return base.Channel.EndGetCases(out err, result);
    }
    /// <summary>
    /// Unlike GetCases, this call takes no checkOut or machineName, so only clientVersion and the
    /// identities are passed.
    /// </summary>
    public OSIsoft.AF.Service.dcCaseHeader[] GetCaseHeaders(out OSIsoft.AF.Service.dcServerError err, int clientVersion, OSIsoft.AF.Service.dcObjectIdentity[] objectIDs) {
        return base.Channel.GetCaseHeaders(out err, clientVersion, objectIDs);
    }
    public System.IAsyncResult BeginGetCaseHeaders(int clientVersion, OSIsoft.AF.Service.dcObjectIdentity[] objectIDs, System.AsyncCallback callback, object asyncState) {
        return base.Channel.BeginGetCaseHeaders(clientVersion, objectIDs, callback, asyncState);
    }
    public OSIsoft.AF.Service.dcCaseHeader[] EndGetCaseHeaders(out OSIsoft.AF.Service.dcServerError err, System.IAsyncResult result) {
        return base.Channel.EndGetCaseHeaders(out err, result);
    }
    /// <summary>
    /// Case changes and deletions go in one call. The returned int array is handed back without
    /// being matched against the lengths of changed or deleted.
    /// </summary>
    public int[] ApplyChangesCase(out OSIsoft.AF.Service.dcServerError err, int clientVersion, OSIsoft.AF.Service.dcCase[] changed, OSIsoft.AF.Service.dcObjectIdentity[] deleted, string machineName) {
        return base.Channel.ApplyChangesCase(out err, clientVersion, changed, deleted, machineName);
    }
    public System.IAsyncResult BeginApplyChangesCase(int clientVersion, OSIsoft.AF.Service.dcCase[] changed, OSIsoft.AF.Service.dcObjectIdentity[] deleted, string machineName, System.AsyncCallback callback, object asyncState) {
        return base.Channel.BeginApplyChangesCase(clientVersion, changed, deleted, machineName, callback, asyncState);
    }
    public int[] EndApplyChangesCase(out OSIsoft.AF.Service.dcServerError err, System.IAsyncResult result) {
        return base.Channel.EndApplyChangesCase(out err, result);
    }
    /// <summary>
    /// The only check-in in this class with an extra out flag, bCheckedInUOMDatabase, which is
    /// placed before err. It is filled from the same reply, and EndCheckInCase returns it in the
    /// same position.
    /// </summary>
    public int[] CheckInCase(out bool bCheckedInUOMDatabase, out OSIsoft.AF.Service.dcServerError err, int clientVersion, OSIsoft.AF.Service.dcCase[] changed, OSIsoft.AF.Service.dcObjectIdentity[] deleted, string machineName) {
        return base.Channel.CheckInCase(out bCheckedInUOMDatabase, out err, clientVersion, changed, deleted, machineName);
    }
    public System.IAsyncResult BeginCheckInCase(int clientVersion, OSIsoft.AF.Service.dcCase[] changed, OSIsoft.AF.Service.dcObjectIdentity[] deleted, string machineName, System.AsyncCallback callback, object asyncState) {
        return base.Channel.BeginCheckInCase(clientVersion, changed, deleted, machineName, callback, asyncState);
    }
    /// <summary>
    /// Must receive the result from BeginCheckInCase. It assigns bCheckedInUOMDatabase and err
    /// before returning the int array.
    /// </summary>
    public int[] EndCheckInCase(out bool bCheckedInUOMDatabase, out OSIsoft.AF.Service.dcServerError err, System.IAsyncResult result) {
        return base.Channel.EndCheckInCase(out bCheckedInUOMDatabase, out err, result);
    }
    /// <summary>
    /// Adds a byte collectionType before parent. The byte is sent as given and is not interpreted
    /// here, so values the service does not accept are not caught on the client.
    /// </summary>
    public OSIsoft.AF.Service.dcCaseHeader[] GetCaseList(out bool bFullUpdate, out System.DateTime returnTime, out OSIsoft.AF.Service.dcServerError err, int clientVersion, byte collectionType, OSIsoft.AF.Service.dcObjectIdentity parent, System.DateTime sinceTime, OSIsoft.AF.Service.dcQueryOptions query) {
        return base.Channel.GetCaseList(out bFullUpdate, out returnTime, out err, clientVersion, collectionType, parent, sinceTime, query);
    }
    /// <summary>
    /// The argument order here (clientVersion, collectionType, parent, sinceTime, query) mirrors
    /// the blocking form exactly.
    /// </summary>
    public System.IAsyncResult BeginGetCaseList(int clientVersion, byte collectionType, OSIsoft.AF.Service.dcObjectIdentity parent, System.DateTime sinceTime, OSIsoft.AF.Service.dcQueryOptions query, System.AsyncCallback callback, object asyncState) {
        return base.Channel.BeginGetCaseList(clientVersion, collectionType, parent, sinceTime, query, callback, asyncState);
    }
    public OSIsoft.AF.Service.dcCaseHeader[] EndGetCaseList(out bool bFullUpdate, out System.DateTime returnTime, out OSIsoft.AF.Service.dcServerError err, System.IAsyncResult result) {
        return base.Channel.EndGetCaseList(out bFullUpdate, out returnTime, out err, result);
    }
    /// <summary>
    /// Takes the same query arguments as FindAnalysisTemplates but returns case headers. The
    /// rootObject identity is forwarded without checking.
    /// </summary>
    public OSIsoft.AF.Service.dcCaseHeader[] FindCases(out OSIsoft.AF.Service.dcServerError err, int clientVersion, OSIsoft.AF.Service.dcObjectIdentity rootObject, string queryString, int fields, OSIsoft.AF.Service.dcQueryOptions query) {
        return base.Channel.FindCases(out err, clientVersion, rootObject, queryString, fields, query);
    }
    public System.IAsyncResult BeginFindCases(int clientVersion, OSIsoft.AF.Service.dcObjectIdentity rootObject, string queryString, int fields, OSIsoft.AF.Service.dcQueryOptions query, System.AsyncCallback callback, object asyncState) {
        return base.Channel.BeginFindCases(clientVersion, rootObject, queryString, fields, query, callback, asyncState);
    }
    public OSIsoft.AF.Service.dcCaseHeader[] EndFindCases(out OSIsoft.AF.Service.dcServerError err, System.IAsyncResult result) {
        return base.Channel.EndFindCases(out err, result);
    }
    /// <summary>
    /// Time-window search. startTime and endTime are forwarded with no ordering check, so a window
    /// whose end precedes its start reaches the service unchanged. searchMode, CategoryID and
    /// TemplateID are passed as given.
    /// </summary>
    public OSIsoft.AF.Service.dcCaseHeader[] FindCasesByTime(out OSIsoft.AF.Service.dcServerError err, int clientVersion, OSIsoft.AF.Service.dcObjectIdentity parent, byte searchMode, string queryString, OSIsoft.AF.Service.dcQueryOptions queryOptions, System.DateTime startTime, System.DateTime endTime, System.Guid CategoryID, System.Guid TemplateID) {
        return base.Channel.FindCasesByTime(out err, clientVersion, parent, searchMode, queryString, queryOptions, startTime, endTime, CategoryID, TemplateID);
    }
    public System.IAsyncResult BeginFindCasesByTime(int clientVersion, OSIsoft.AF.Service.dcObjectIdentity parent, byte searchMode, string queryString, OSIsoft.AF.Service.dcQueryOptions queryOptions, System.DateTime startTime, System.DateTime endTime, System.Guid CategoryID, System.Guid TemplateID, System.AsyncCallback callback, object asyncState) {
        return base.Channel.BeginFindCasesByTime(clientVersion, parent, searchMode, queryString, queryOptions, startTime, endTime, CategoryID, TemplateID, callback, asyncState);
    }
    public OSIsoft.AF.Service.dcCaseHeader[] EndFindCasesByTime(out OSIsoft.AF.Service.dcServerError err, System.IAsyncResult result) {
        return base.Channel.EndFindCasesByTime(out err, result);
    }
    /// <summary>
    /// Adds three attribute filters to the FindCasesByTime filters: queryStringAttribute,
    /// attributeCategoryID and a System.TypeCode for attributeType. The result is dcAttributeID
    /// values rather than case headers.
    /// </summary>
    public OSIsoft.AF.Service.dcAttributeID[] FindCaseAttributes(out OSIsoft.AF.Service.dcServerError err, int clientVersion, OSIsoft.AF.Service.dcObjectIdentity parent, byte searchMode, string queryString, OSIsoft.AF.Service.dcQueryOptions queryOptions, System.DateTime startTime, System.DateTime endTime, System.Guid CategoryID, System.Guid TemplateID, string queryStringAttribute, System.Guid attributeCategoryID, System.TypeCode attributeType) {
        return base.Channel.FindCaseAttributes(out err, clientVersion, parent, searchMode, queryString, queryOptions, startTime, endTime, CategoryID, TemplateID, queryStringAttribute, attributeCategoryID, attributeType);
    }
    public System.IAsyncResult BeginFindCaseAttributes(int clientVersion, OSIsoft.AF.Service.dcObjectIdentity parent, byte searchMode, string queryString, OSIsoft.AF.Service.dcQueryOptions queryOptions, System.DateTime startTime, System.DateTime endTime, System.Guid CategoryID, System.Guid TemplateID, string queryStringAttribute, System.Guid attributeCategoryID, System.TypeCode attributeType, System.AsyncCallback callback, object asyncState) {
        return base.Channel.BeginFindCaseAttributes(clientVersion, parent, searchMode, queryString, queryOptions, startTime, endTime, CategoryID, TemplateID, queryStringAttribute, attributeCategoryID, attributeType, callback, asyncState);
    }
    public OSIsoft.AF.Service.dcAttributeID[] EndFindCaseAttributes(out OSIsoft.AF.Service.dcServerError err, System.IAsyncResult result) {
        return base.Channel.EndFindCaseAttributes(out err, result);
    }
    /// <summary>
    /// Appends two description query strings after attributeType. The first thirteen parameters
    /// therefore line up with FindCaseAttributes, and a caller can move between the two by adding
    /// only the last two arguments.
    /// </summary>
    public OSIsoft.AF.Service.dcAttributeID[] FindCaseAttributes2(out OSIsoft.AF.Service.dcServerError err, int clientVersion, OSIsoft.AF.Service.dcObjectIdentity parent, byte searchMode, string queryString, OSIsoft.AF.Service.dcQueryOptions queryOptions, System.DateTime startTime, System.DateTime endTime, System.Guid CategoryID, System.Guid TemplateID, string queryStringAttribute, System.Guid attributeCategoryID, System.TypeCode attributeType, string queryStringElementDescription, string queryStringAttributeDescription) {
        return base.Channel.FindCaseAttributes2(out err, clientVersion, parent, searchMode, queryString, queryOptions, startTime, endTime, CategoryID, TemplateID, queryStringAttribute, attributeCategoryID, attributeType, queryStringElementDescription, queryStringAttributeDescription);
    }
    /// <summary>
    /// With fourteen request arguments plus callback and asyncState, this is the widest Begin call
    /// in the class; each argument is captured when Begin is called.
    /// </summary>
    public System.IAsyncResult BeginFindCaseAttributes2(int clientVersion, OSIsoft.AF.Service.dcObjectIdentity parent, byte searchMode, string queryString, OSIsoft.AF.Service.dcQueryOptions queryOptions, System.DateTime startTime, System.DateTime endTime, System.Guid CategoryID, System.Guid TemplateID, string queryStringAttribute, System.Guid attributeCategoryID, System.TypeCode attributeType, string queryStringElementDescription, string queryStringAttributeDescription, System.AsyncCallback callback, object asyncState) {
        return base.Channel.BeginFindCaseAttributes2(clientVersion, parent, searchMode, queryString, queryOptions, startTime, endTime, CategoryID, TemplateID, queryStringAttribute, attributeCategoryID, attributeType, queryStringElementDescription, queryStringAttributeDescription, callback, asyncState);
    }
    /// <summary>
    /// Returns the attribute identities and err for the call that BeginFindCaseAttributes2 started.
    /// </summary>
    public OSIsoft.AF.Service.dcAttributeID[] EndFindCaseAttributes2(out OSIsoft.AF.Service.dcServerError err, System.IAsyncResult result) {
        return base.Channel.EndFindCaseAttributes2(out err, result);
    }
    /// <summary>
    /// Unlike every other operation here, PublishCase has no out parameters and returns the
    /// dcServerError itself, so callers check the return value instead of an out err. publishTime
    /// and IsPublished are forwarded as given.
    /// </summary>
    public OSIsoft.AF.Service.dcServerError PublishCase(int clientVersion, OSIsoft.AF.Service.dcObjectIdentity objectID, System.DateTime publishTime, bool IsPublished) {
        return base.Channel.PublishCase(clientVersion, objectID, publishTime, IsPublished);
    }
    public System.IAsyncResult BeginPublishCase(int clientVersion, OSIsoft.AF.Service.dcObjectIdentity objectID, System.DateTime publishTime, bool IsPublished, System.AsyncCallback callback, object asyncState) {
        return base.Channel.BeginPublishCase(clientVersion, objectID, publishTime, IsPublished, callback, asyncState);
    }
    /// <summary>
    /// Since there is no out data, EndPublishCase takes only the IAsyncResult and returns the
    /// dcServerError from the reply.
    /// </summary>
    public OSIsoft.AF.Service.dcServerError EndPublishCase(System.IAsyncResult result) {
        return base.Channel.EndPublishCase(result);
    }
    /// <summary>
    /// Follows the same single-object pattern as GetCase, forwarding checkOut and machineName, but
    /// returns a dcCategory.
    /// </summary>
    public OSIsoft.AF.Service.dcCategory GetCategory(out OSIsoft.AF.Service.dcServerError err, int clientVersion, OSIsoft.AF.Service.dcObjectIdentity objectID, bool checkOut, string machineName) {
        return base.Channel.GetCategory(out err, clientVersion, objectID, checkOut, machineName);
    }
    public System.IAsyncResult BeginGetCategory(int clientVersion, OSIsoft.AF.Service.dcObjectIdentity objectID, bool checkOut, string machineName, System.AsyncCallback callback, object asyncState) {
        return base.Channel.BeginGetCategory(clientVersion, objectID, checkOut, machineName, callback, asyncState);
    }
    public OSIsoft.AF.Service.dcCategory EndGetCategory(out OSIsoft.AF.Service.dcServerError err, System.IAsyncResult result) {
        return base.Channel.EndGetCategory(out err, result);
    }
    /// <summary>
    /// Fetches categories for all objectIDs in one channel call, with one checkOut flag and one err
    /// for the whole set.
    /// </summary>
    public OSIsoft.AF.Service.dcCategory[] GetCategories(out OSIsoft.AF.Service.dcServerError err, int clientVersion, OSIsoft.AF.Service.dcObjectIdentity[] objectIDs, bool checkOut, string machineName) {
        return base.Channel.GetCategories(out err, clientVersion, objectIDs, checkOut, machineName);
    }
    public System.IAsyncResult BeginGetCategories(int clientVersion, OSIsoft.AF.Service.dcObjectIdentity[] objectIDs, bool checkOut, string machineName, System.AsyncCallback callback, object asyncState) {
        return base.Channel.BeginGetCategories(clientVersion, objectIDs, checkOut, machineName, callback, asyncState);
    }
    public OSIsoft.AF.Service.dcCategory[] EndGetCategories(out OSIsoft.AF.Service.dcServerError err, System.IAsyncResult result) {
        return base.Channel.EndGetCategories(out err, result);
    }
    /// <summary>
    /// The delete list is named deleteCategories here rather than deleted, but it has the same
    /// dcObjectIdentity type and the same position as in the other ApplyChanges methods.
    /// </summary>
    public int[] ApplyChangesCategory(out OSIsoft.AF.Service.dcServerError err, int clientVersion, OSIsoft.AF.Service.dcCategory[] changed, OSIsoft.AF.Service.dcObjectIdentity[] deleteCategories, string machineName) {
        return base.Channel.ApplyChangesCategory(out err, clientVersion, changed, deleteCategories, machineName);
    }
    public System.IAsyncResult BeginApplyChangesCategory(int clientVersion, OSIsoft.AF.Service.dcCategory[] changed, OSIsoft.AF.Service.dcObjectIdentity[] deleteCategories, string machineName, System.AsyncCallback callback, object asyncState) {
        return base.Channel.BeginApplyChangesCategory(clientVersion, changed, deleteCategories, machineName, callback, asyncState);
    }
    public int[] EndApplyChangesCategory(out OSIsoft.AF.Service.dcServerError err, System.IAsyncResult result) {
        return base.Channel.EndApplyChangesCategory(out err, result);
    }
    /// <summary>
    /// Unlike CheckInCase, category check-in returns no extra flag; only err and the int array come
    /// back.
    /// </summary>
    public int[] CheckInCategory(out OSIsoft.AF.Service.dcServerError err, int clientVersion, OSIsoft.AF.Service.dcCategory[] changed, OSIsoft.AF.Service.dcObjectIdentity[] deleteCategories, string machineName) {
        return base.Channel.CheckInCategory(out err, clientVersion, changed, deleteCategories, machineName);
    }
    public System.IAsyncResult BeginCheckInCategory(int clientVersion, OSIsoft.AF.Service.dcCategory[] changed, OSIsoft.AF.Service.dcObjectIdentity[] deleteCategories, string machineName, System.AsyncCallback callback, object asyncState) {
        return base.Channel.BeginCheckInCategory(clientVersion, changed, deleteCategories, machineName, callback, asyncState);
    }
    public int[] EndCheckInCategory(out OSIsoft.AF.Service.dcServerError err, System.IAsyncResult result) {
        return base.Channel.EndCheckInCategory(out err, result);
    }
    /// <summary>
    /// Its parameter order differs from the other list calls: sinceTime comes before the byte type
    /// and parent. It also returns full dcCategory objects rather than headers, and the Begin
    /// overload follows the same order.
    /// </summary>
    public OSIsoft.AF.Service.dcCategory[] GetCategoryList(out bool bFullUpdate, out System.DateTime returnTime, out OSIsoft.AF.Service.dcServerError err, int clientVersion, System.DateTime sinceTime, byte type, OSIsoft.AF.Service.dcObjectIdentity parent, OSIsoft.AF.Service.dcQueryOptions query) {
        return base.Channel.GetCategoryList(out bFullUpdate, out returnTime, out err, clientVersion, sinceTime, type, parent, query);
    }
    public System.IAsyncResult BeginGetCategoryList(int clientVersion, System.DateTime sinceTime, byte type, OSIsoft.AF.Service.dcObjectIdentity parent, OSIsoft.AF.Service.dcQueryOptions query, System.AsyncCallback callback, object asyncState) {
        return base.Channel.BeginGetCategoryList(clientVersion, sinceTime, type, parent, query, callback, asyncState);
    }
    /// <summary>
    /// Unpacks bFullUpdate, returnTime and err in the same order as the blocking GetCategoryList.
    /// </summary>
    public OSIsoft.AF.Service.dcCategory[] EndGetCategoryList(out bool bFullUpdate, out System.DateTime returnTime, out OSIsoft.AF.Service.dcServerError err, System.IAsyncResult result) {
        return base.Channel.EndGetCategoryList(out bFullUpdate, out returnTime, out err, result);
    }
    /// <summary>
    /// Single-contact fetch; the identity, checkOut and machineName are forwarded as given, and err
    /// carries any reported service error.
    /// </summary>
    public OSIsoft.AF.Service.dcContact GetContact(out OSIsoft.AF.Service.dcServerError err, int clientVersion, OSIsoft.AF.Service.dcObjectIdentity objectID, bool checkOut, string machineName) {
        return base.Channel.GetContact(out err, clientVersion, objectID, checkOut, machineName);
    }
    public System.IAsyncResult BeginGetContact(int clientVersion, OSIsoft.AF.Service.dcObjectIdentity objectID, bool checkOut, string machineName, System.AsyncCallback callback, object asyncState) {
        return base.Channel.BeginGetContact(clientVersion, objectID, checkOut, machineName, callback, asyncState);
    }
    public OSIsoft.AF.Service.dcContact EndGetContact(out OSIsoft.AF.Service.dcServerError err, System.IAsyncResult result) {
        return base.Channel.EndGetContact(out err, result);
    }
    /// <summary>
    /// Batch contact fetch in one channel call; the returned array is not compared with objectIDs
    /// for length or order.
    /// </summary>
    public OSIsoft.AF.Service.dcContact[] GetContacts(out OSIsoft.AF.Service.dcServerError err, int clientVersion, OSIsoft.AF.Service.dcObjectIdentity[] objectIDs, bool checkOut, string machineName) {
        return base.Channel.GetContacts(out err, clientVersion, objectIDs, checkOut, machineName);
    }
    public System.IAsyncResult BeginGetContacts(int clientVersion, OSIsoft.AF.Service.dcObjectIdentity[] objectIDs, bool checkOut, string machineName, System.AsyncCallback callback, object asyncState) {
        return base.Channel.BeginGetContacts(clientVersion, objectIDs, checkOut, machineName, callback, asyncState);
    }
    public OSIsoft.AF.Service.dcContact[] EndGetContacts(out OSIsoft.AF.Service.dcServerError err, System.IAsyncResult result) {
        return base.Channel.EndGetContacts(out err, result);
    }
    /// <summary>
    /// Applies contact changes and deletions in one request; the int array comes back exactly as
    /// the channel returned it.
    /// </summary>
    public int[] ApplyChangesContact(out OSIsoft.AF.Service.dcServerError err, int clientVersion, OSIsoft.AF.Service.dcContact[] changed, OSIsoft.AF.Service.dcObjectIdentity[] deleted, string machineName) {
        return base.Channel.ApplyChangesContact(out err, clientVersion, changed, deleted, machineName);
    }
    public System.IAsyncResult BeginApplyChangesContact(int clientVersion, OSIsoft.AF.Service.dcContact[] changed, OSIsoft.AF.Service.dcObjectIdentity[] deleted, string machineName, System.AsyncCallback callback, object asyncState) {
        return base.Channel.BeginApplyChangesContact(clientVersion, changed, deleted, machineName, callback, asyncState);
    }
    public int[] EndApplyChangesContact(out OSIsoft.AF.Service.dcServerError err, System.IAsyncResult result) {
        return base.Channel.EndApplyChangesContact(out err, result);
    }
    /// <summary>
    /// Contact check-in has the same shape as ApplyChangesContact and differs only in which
    /// contract operation the channel calls.
    /// </summary>
    public int[] CheckInContact(out OSIsoft.AF.Service.dcServerError err, int clientVersion, OSIsoft.AF.Service.dcContact[] changed, OSIsoft.AF.Service.dcObjectIdentity[] deleted, string machineName) {
        return base.Channel.CheckInContact(out err, clientVersion, changed, deleted, machineName);
    }
    public System.IAsyncResult BeginCheckInContact(int clientVersion, OSIsoft.AF.Service.dcContact[] changed, OSIsoft.AF.Service.dcObjectIdentity[] deleted, string machineName, System.AsyncCallback callback, object asyncState) {
        return base.Channel.BeginCheckInContact(clientVersion, changed, deleted, machineName, callback, asyncState);
    }
    public int[] EndCheckInContact(out OSIsoft.AF.Service.dcServerError err, System.IAsyncResult result) {
        return base.Channel.EndCheckInContact(out err, result);
    }
    /// <summary>
    /// Unlike the case and template searches, this returns full dcContact objects rather than
    /// headers.
    /// </summary>
    public OSIsoft.AF.Service.dcContact[] FindContacts(out OSIsoft.AF.Service.dcServerError err, int clientVersion, OSIsoft.AF.Service.dcObjectIdentity rootObject, string queryString, int fields, OSIsoft.AF.Service.dcQueryOptions query) {
        return base.Channel.FindContacts(out err, clientVersion, rootObject, queryString, fields, query);
    }
    public System.IAsyncResult BeginFindContacts(int clientVersion, OSIsoft.AF.Service.dcObjectIdentity rootObject, string queryString, int fields, OSIsoft.AF.Service.dcQueryOptions query, System.AsyncCallback callback, object asyncState) {
        return base.Channel.BeginFindContacts(clientVersion, rootObject, queryString, fields, query, callback, asyncState);
    }
    public OSIsoft.AF.Service.dcContact[] EndFindContacts(out OSIsoft.AF.Service.dcServerError err, System.IAsyncResult result) {
        return base.Channel.EndFindContacts(out err, result);
    }
    /// <summary>
    /// Same as FindContacts plus a trailing includeActiveDirectory flag. The client only forwards
    /// the flag, so what it changes in the result is decided by the service.
    /// </summary>
    public OSIsoft.AF.Service.dcContact[] FindContacts2(out OSIsoft.AF.Service.dcServerError err, int clientVersion, OSIsoft.AF.Service.dcObjectIdentity rootObject, string queryString, int fields, OSIsoft.AF.Service.dcQueryOptions query, bool includeActiveDirectory) {
        return base.Channel.FindContacts2(out err, clientVersion, rootObject, queryString, fields, query, includeActiveDirectory);
    }
    public System.IAsyncResult BeginFindContacts2(int clientVersion, OSIsoft.AF.Service.dcObjectIdentity rootObject, string queryString, int fields, OSIsoft.AF.Service.dcQueryOptions query, bool includeActiveDirectory, System.AsyncCallback callback, object asyncState) {
        return base.Channel.BeginFindContacts2(clientVersion, rootObject, queryString, fields, query, includeActiveDirectory, callback, asyncState);
    }
    public OSIsoft.AF.Service.dcContact[] EndFindContacts2(out OSIsoft.AF.Service.dcServerError err, System.IAsyncResult result) {
        return base.Channel.EndFindContacts2(out err, result);
    }
    /// <summary>
    /// Finds contacts from a single objectID and machineName, with no query string or query
    /// options, and returns full dcContact objects.
    /// </summary>
    public OSIsoft.AF.Service.dcContact[] FindRelatedContacts(out OSIsoft.AF.Service.dcServerError err, int clientVersion, OSIsoft.AF.Service.dcObjectIdentity objectID, string machineName) {
        return base.Channel.FindRelatedContacts(out err, clientVersion, objectID, machineName);
    }
    /// <summary>
    /// Starts FindRelatedContacts asynchronously; the callback fires on completion, and asyncState
    /// is available through the returned IAsyncResult.
    /// </summary>
    public System.IAsyncResult BeginFindRelatedContacts(int clientVersion, OSIsoft.AF.Service.dcObjectIdentity objectID, string machineName, System.AsyncCallback callback, object asyncState) {
        return base.Channel.BeginFindRelatedContacts(clientVersion, objectID, machineName, callback, asyncState);
    }
    public OSIsoft.AF.Service.dcContact[] EndFindRelatedContacts(out OSIsoft.AF.Service.dcServerError err, System.IAsyncResult result) {
        return base.Channel.EndFindRelatedContacts(out err, result);
    }
    /// <summary>
    /// Single element-template fetch, following the same identity, checkOut and machineName pattern
    /// as the other Get methods.
    /// </summary>
    public OSIsoft.AF.Service.dcElementTemplate GetElementTemplate(out OSIsoft.AF.Service.dcServerError err, int clientVersion, OSIsoft.AF.Service.dcObjectIdentity objectID, bool checkOut, string machineName) {
        return base.Channel.GetElementTemplate(out err, clientVersion, objectID, checkOut, machineName);
    }
    public System.IAsyncResult BeginGetElementTemplate(int clientVersion, OSIsoft.AF.Service.dcObjectIdentity objectID, bool checkOut, string machineName, System.AsyncCallback callback, object asyncState) {
        return base.Channel.BeginGetElementTemplate(clientVersion, objectID, checkOut, machineName, callback, asyncState);
    }
    public OSIsoft.AF.Service.dcElementTemplate EndGetElementTemplate(out OSIsoft.AF.Service.dcServerError err, System.IAsyncResult result) {
        return base.Channel.EndGetElementTemplate(out err, result);
    }
    /// <summary>
    /// Batch element-template fetch in one channel call, sharing one checkOut flag and one err
    /// across all identities.
    /// </summary>
    public OSIsoft.AF.Service.dcElementTemplate[] GetElementTemplates(out OSIsoft.AF.Service.dcServerError err, int clientVersion, OSIsoft.AF.Service.dcObjectIdentity[] objectIDs, bool checkOut, string machineName) {
        return base.Channel.GetElementTemplates(out err, clientVersion, objectIDs, checkOut, machineName);
    }
    public System.IAsyncResult BeginGetElementTemplates(int clientVersion, OSIsoft.AF.Service.dcObjectIdentity[] objectIDs, bool checkOut, string machineName, System.AsyncCallback callback, object asyncState) {
        return base.Channel.BeginGetElementTemplates(clientVersion, objectIDs, checkOut, machineName, callback, asyncState);
    }
    /// <summary>
    /// Must receive the IAsyncResult from BeginGetElementTemplates. It blocks until the reply is
    /// available, then yields the templates and err, or rethrows the call's communication
    /// exception.
    /// </summary>
    public OSIsoft.AF.Service.dcElementTemplate[] EndGetElementTemplates(out OSIsoft.AF.Service.dcServerError err, System.IAsyncResult result) {
        return base.Channel.EndGetElementTemplates(out err, result);
    }
}
