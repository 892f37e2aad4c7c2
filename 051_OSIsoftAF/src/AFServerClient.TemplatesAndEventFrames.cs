/*
 * Forwards the element template, enumeration set and event frame operations of the IAFServer
 * contract to the WCF channel that ClientBase exposes as base.Channel. It adds no logic, caching
 * or checks of its own. Most operations appear twice: as a synchronous method, and as a Begin/End
 * pair in the asynchronous programming model. Begin takes only the inputs plus a callback and
 * state object. End, given the IAsyncResult from Begin, returns the result and fills the out
 * parameters. Every out value, including the dcServerError err, comes straight from the channel,
 * so inspecting err is left to the caller.
 */
namespace OSIsoft.AF.Service;
internal partial class AFServerClient : System.ServiceModel.ClientBase<IAFServer>, IAFServer {
    
    /// <summary>
    /// Sends the identities in one request and returns the channel's header array as received. The
    /// arguments are not checked here, so a null or empty objectIDs reaches the channel unchanged.
    /// The call blocks until the channel answers, and any exception the channel throws passes
    /// straight to the caller, because nothing here catches it.
    /// </summary>
    public OSIsoft.AF.Service.dcElementTemplateHeader[] GetElementTemplateHeaders(out OSIsoft.AF.Service.dcServerError err, int clientVersion, OSIsoft.AF.Service.dcObjectIdentity[] objectIDs) {
        return base.Channel.GetElementTemplateHeaders(out err, clientVersion, objectIDs);
    }
    
    /// <summary>
    /// Starts the same request without blocking. No headers or err are available from this call;
    /// they come only from EndGetElementTemplateHeaders, called with the IAsyncResult returned
    /// here. By the APM pattern, asyncState is opaque to the proxy and comes back as
    /// IAsyncResult.AsyncState, and callback runs when the request completes.
    /// </summary>
    public System.IAsyncResult BeginGetElementTemplateHeaders(int clientVersion, OSIsoft.AF.Service.dcObjectIdentity[] objectIDs, System.AsyncCallback callback, object asyncState) {
        return base.Channel.BeginGetElementTemplateHeaders(clientVersion, objectIDs, callback, asyncState);
    }
    
    /// <summary>
    /// Accepts only the IAsyncResult produced by BeginGetElementTemplateHeaders. Because the Begin
    /// form has no out parameters, this is the only place where err receives a value on the
    /// asynchronous path.
    /// </summary>
    public OSIsoft.AF.Service.dcElementTemplateHeader[] EndGetElementTemplateHeaders(out OSIsoft.AF.Service.dcServerError err, System.IAsyncResult result) {
        return base.Channel.EndGetElementTemplateHeaders(out err, result);
    }
    
    /// <summary>
    /// Sends changed templates and deleted identities in a single request, with machineName
    /// alongside. The int array and err are returned from the channel without being interpreted
    /// here.
    /// </summary>
    public int[] ApplyChangesElementTemplate(out OSIsoft.AF.Service.dcServerError err, int clientVersion, OSIsoft.AF.Service.dcElementTemplate[] changed, OSIsoft.AF.Service.dcObjectIdentity[] deleted, string machineName) {
        return base.Channel.ApplyChangesElementTemplate(out err, clientVersion, changed, deleted, machineName);
    }
    
    /// <summary>
    /// Takes the same inputs as the synchronous form, in the same order, but leaves out err. The
    /// int array and err are collected later by EndApplyChangesElementTemplate.
    /// </summary>
    public System.IAsyncResult BeginApplyChangesElementTemplate(int clientVersion, OSIsoft.AF.Service.dcElementTemplate[] changed, OSIsoft.AF.Service.dcObjectIdentity[] deleted, string machineName, System.AsyncCallback callback, object asyncState) {
        return base.Channel.BeginApplyChangesElementTemplate(clientVersion, changed, deleted, machineName, callback, asyncState);
    }
    
    public int[] EndApplyChangesElementTemplate(out OSIsoft.AF.Service.dcServerError err, System.IAsyncResult result) {
        return base.Channel.EndApplyChangesElementTemplate(out err, result);
    }
    
    /// <summary>
    /// Same inputs as ApplyChangesElementTemplate. The only addition is the out flag
    /// bCheckedInUOMDatabase, set by the channel and listed before err; both outputs come back
    /// untouched.
    /// </summary>
    public int[] CheckInElementTemplate(out bool bCheckedInUOMDatabase, out OSIsoft.AF.Service.dcServerError err, int clientVersion, OSIsoft.AF.Service.dcElementTemplate[] changed, OSIsoft.AF.Service.dcObjectIdentity[] deleted, string machineName) {
        return base.Channel.CheckInElementTemplate(out bCheckedInUOMDatabase, out err, clientVersion, changed, deleted, machineName);
    }
    
    /// <summary>
    /// The flag and err are not known when this returns. Both arrive only from
    /// EndCheckInElementTemplate, together with the int array.
    /// </summary>
    public System.IAsyncResult BeginCheckInElementTemplate(int clientVersion, OSIsoft.AF.Service.dcElementTemplate[] changed, OSIsoft.AF.Service.dcObjectIdentity[] deleted, string machineName, System.AsyncCallback callback, object asyncState) {
        return base.Channel.BeginCheckInElementTemplate(clientVersion, changed, deleted, machineName, callback, asyncState);
    }
    
    /// <summary>
    /// Both out values belong to the request started by the matching Begin call. Passing an
    /// IAsyncResult from a different operation pairs the wrong request with these outputs.
    /// </summary>
    public int[] EndCheckInElementTemplate(out bool bCheckedInUOMDatabase, out OSIsoft.AF.Service.dcServerError err, System.IAsyncResult result) {
        return base.Channel.EndCheckInElementTemplate(out bCheckedInUOMDatabase, out err, result);
    }
    
    /// <summary>
    /// Behaves like CheckInElementTemplate but adds elementsWithAutoCreatedAnalyses, a Guid array
    /// placed between deleted and machineName. The forwarded argument list wraps onto a second line
    /// and keeps the declared order.
    /// </summary>
    public int[] CheckInElementTemplate2(out bool bCheckedInUOMDatabase, out OSIsoft.AF.Service.dcServerError err, int clientVersion, OSIsoft.AF.Service.dcElementTemplate[] changed, OSIsoft.AF.Service.dcObjectIdentity[] deleted, System.Guid[] elementsWithAutoCreatedAnalyses, string machineName) {
        return base.Channel.CheckInElementTemplate2(out bCheckedInUOMDatabase, out err, clientVersion, changed, deleted, elementsWithAutoCreatedAnalyses, 
                    machineName);
    }
    
    /// <summary>
    /// The extra Guid array sits in the same position as in the synchronous form, just before
    /// machineName. The callback and asyncState still close the list.
    /// </summary>
    public System.IAsyncResult BeginCheckInElementTemplate2(int clientVersion, OSIsoft.AF.Service.dcElementTemplate[] changed, OSIsoft.AF.Service.dcObjectIdentity[] deleted, System.Guid[] elementsWithAutoCreatedAnalyses, string machineName, System.AsyncCallback callback, object asyncState) {
        return base.Channel.BeginCheckInElementTemplate2(clientVersion, changed, deleted, elementsWithAutoCreatedAnalyses, machineName, callback, asyncState);
    }
    
    /// <summary>
    /// End signature matches EndCheckInElementTemplate exactly. Only the Begin side differs,
    /// through the extra Guid array.
    /// </summary>
    public int[] EndCheckInElementTemplate2(out bool bCheckedInUOMDatabase, out OSIsoft.AF.Service.dcServerError err, System.IAsyncResult result) {
        return base.Channel.EndCheckInElementTemplate2(out bCheckedInUOMDatabase, out err, result);
    }
    
    /// <summary>
    /// Returns headers along with two extra outputs, bFullUpdate and returnTime. The proxy keeps no
    /// state, so a caller that wants to send returnTime back later as sinceTime must store it
    /// itself. collectionType is a raw byte passed on with no range check.
    /// </summary>
    public OSIsoft.AF.Service.dcElementTemplateHeader[] GetElementTemplateList(out bool bFullUpdate, out System.DateTime returnTime, out OSIsoft.AF.Service.dcServerError err, int clientVersion, byte collectionType, OSIsoft.AF.Service.dcObjectIdentity parent, System.DateTime sinceTime, OSIsoft.AF.Service.dcQueryOptions query) {
        return base.Channel.GetElementTemplateList(out bFullUpdate, out returnTime, out err, clientVersion, collectionType, parent, sinceTime, query);
    }
    
    /// <summary>
    /// sinceTime and query go out now. bFullUpdate, returnTime and err are available only from
    /// EndGetElementTemplateList.
    /// </summary>
    public System.IAsyncResult BeginGetElementTemplateList(int clientVersion, byte collectionType, OSIsoft.AF.Service.dcObjectIdentity parent, System.DateTime sinceTime, OSIsoft.AF.Service.dcQueryOptions query, System.AsyncCallback callback, object asyncState) {
        return base.Channel.BeginGetElementTemplateList(clientVersion, collectionType, parent, sinceTime, query, callback, asyncState);
    }
    
    /// <summary>
    /// The out parameters keep the synchronous order here: the bool first, then the DateTime, then
    /// err, then the IAsyncResult.
    /// </summary>
    public OSIsoft.AF.Service.dcElementTemplateHeader[] EndGetElementTemplateList(out bool bFullUpdate, out System.DateTime returnTime, out OSIsoft.AF.Service.dcServerError err, System.IAsyncResult result) {
        return base.Channel.EndGetElementTemplateList(out bFullUpdate, out returnTime, out err, result);
    }
    
    /// <summary>
    /// rootObject, queryString, fields and query pass through unchanged. fields is a plain int that
    /// the proxy neither checks nor interprets, so any value, including zero, is sent as given.
    /// </summary>
    public OSIsoft.AF.Service.dcElementTemplateHeader[] FindElementTemplates(out OSIsoft.AF.Service.dcServerError err, int clientVersion, OSIsoft.AF.Service.dcObjectIdentity rootObject, string queryString, int fields, OSIsoft.AF.Service.dcQueryOptions query) {
        return base.Channel.FindElementTemplates(out err, clientVersion, rootObject, queryString, fields, query);
    }
    
    /// <summary>
    /// Same inputs as FindElementTemplates, in the same order, followed by callback and asyncState.
    /// </summary>
    public System.IAsyncResult BeginFindElementTemplates(int clientVersion, OSIsoft.AF.Service.dcObjectIdentity rootObject, string queryString, int fields, OSIsoft.AF.Service.dcQueryOptions query, System.AsyncCallback callback, object asyncState) {
        return base.Channel.BeginFindElementTemplates(clientVersion, rootObject, queryString, fields, query, callback, asyncState);
    }
    
    public OSIsoft.AF.Service.dcElementTemplateHeader[] EndFindElementTemplates(out OSIsoft.AF.Service.dcServerError err, System.IAsyncResult result) {
        return base.Channel.EndFindElementTemplates(out err, result);
    }
    
    /// <summary>
    /// Fetches one enumeration set by identity. The checkOut flag and machineName travel with the
    /// request, and the proxy itself performs no check-out or locking.
    /// </summary>
    public OSIsoft.AF.Service.dcEnumerationSet GetEnumerationSet(out OSIsoft.AF.Service.dcServerError err, int clientVersion, OSIsoft.AF.Service.dcObjectIdentity objectID, bool checkOut, string machineName) {
        return base.Channel.GetEnumerationSet(out err, clientVersion, objectID, checkOut, machineName);
    }
    
    public System.IAsyncResult BeginGetEnumerationSet(int clientVersion, OSIsoft.AF.Service.dcObjectIdentity objectID, bool checkOut, string machineName, System.AsyncCallback callback, object asyncState) {
        return base.Channel.BeginGetEnumerationSet(clientVersion, objectID, checkOut, machineName, callback, asyncState);
    }
    
    public OSIsoft.AF.Service.dcEnumerationSet EndGetEnumerationSet(out OSIsoft.AF.Service.dcServerError err, System.IAsyncResult result) {
        return base.Channel.EndGetEnumerationSet(out err, result);
    }
    
    /// <summary>
    /// Plural form of GetEnumerationSet. A single checkOut flag and a single machineName apply to
    /// the whole objectIDs array, so mixing check-out and plain reads needs separate calls.
    /// </summary>
    public OSIsoft.AF.Service.dcEnumerationSet[] GetEnumerationSets(out OSIsoft.AF.Service.dcServerError err, int clientVersion, OSIsoft.AF.Service.dcObjectIdentity[] objectIDs, bool checkOut, string machineName) {
        return base.Channel.GetEnumerationSets(out err, clientVersion, objectIDs, checkOut, machineName);
    }
    
    public System.IAsyncResult BeginGetEnumerationSets(int clientVersion, OSIsoft.AF.Service.dcObjectIdentity[] objectIDs, bool checkOut, string machineName, System.AsyncCallback callback, object asyncState) {
        return base.Channel.BeginGetEnumerationSets(clientVersion, objectIDs, checkOut, machineName, callback, asyncState);
    }
    
    public OSIsoft.AF.Service.dcEnumerationSet[] EndGetEnumerationSets(out OSIsoft.AF.Service.dcServerError err, System.IAsyncResult result) {
        return base.Channel.EndGetEnumerationSets(out err, result);
    }
    
    /// <summary>
    /// Returns headers rather than full enumeration sets for the given identities. There is no
    /// checkOut or machineName parameter in this form.
    /// </summary>
    public OSIsoft.AF.Service.dcEnumerationSetHeader[] GetEnumerationSetHeaders(out OSIsoft.AF.Service.dcServerError err, int clientVersion, OSIsoft.AF.Service.dcObjectIdentity[] objectIDs) {
        return base.Channel.GetEnumerationSetHeaders(out err, clientVersion, objectIDs);
    }
    
    public System.IAsyncResult BeginGetEnumerationSetHeaders(int clientVersion, OSIsoft.AF.Service.dcObjectIdentity[] objectIDs, System.AsyncCallback callback, object asyncState) {
        return base.Channel.BeginGetEnumerationSetHeaders(clientVersion, objectIDs, callback, asyncState);
    }
    
    public OSIsoft.AF.Service.dcEnumerationSetHeader[] EndGetEnumerationSetHeaders(out OSIsoft.AF.Service.dcServerError err, System.IAsyncResult result) {
        return base.Channel.EndGetEnumerationSetHeaders(out err, result);
    }
    
    /// <summary>
    /// Mirrors ApplyChangesElementTemplate, with dcEnumerationSet in place of template objects; the
    /// deleted identities and machineName are handled the same way.
    /// </summary>
    public int[] ApplyChangesEnumerationSet(out OSIsoft.AF.Service.dcServerError err, int clientVersion, OSIsoft.AF.Service.dcEnumerationSet[] changed, OSIsoft.AF.Service.dcObjectIdentity[] deleted, string machineName) {
        return base.Channel.ApplyChangesEnumerationSet(out err, clientVersion, changed, deleted, machineName);
    }
    
    public System.IAsyncResult BeginApplyChangesEnumerationSet(int clientVersion, OSIsoft.AF.Service.dcEnumerationSet[] changed, OSIsoft.AF.Service.dcObjectIdentity[] deleted, string machineName, System.AsyncCallback callback, object asyncState) {
        return base.Channel.BeginApplyChangesEnumerationSet(clientVersion, changed, deleted, machineName, callback, asyncState);
    }
    
    public int[] EndApplyChangesEnumerationSet(out OSIsoft.AF.Service.dcServerError err, System.IAsyncResult result) {
        return base.Channel.EndApplyChangesEnumerationSet(out err, result);
    }
    
    /// <summary>
    /// Unlike CheckInElementTemplate and CheckInEventFrame, this check-in has no
    /// bCheckedInUOMDatabase output. err is its only out parameter besides the returned int array.
    /// </summary>
    public int[] CheckInEnumerationSet(out OSIsoft.AF.Service.dcServerError err, int clientVersion, OSIsoft.AF.Service.dcEnumerationSet[] changed, OSIsoft.AF.Service.dcObjectIdentity[] deleted, string machineName) {
        return base.Channel.CheckInEnumerationSet(out err, clientVersion, changed, deleted, machineName);
    }
    
    public System.IAsyncResult BeginCheckInEnumerationSet(int clientVersion, OSIsoft.AF.Service.dcEnumerationSet[] changed, OSIsoft.AF.Service.dcObjectIdentity[] deleted, string machineName, System.AsyncCallback callback, object asyncState) {
        return base.Channel.BeginCheckInEnumerationSet(clientVersion, changed, deleted, machineName, callback, asyncState);
    }
    
    public int[] EndCheckInEnumerationSet(out OSIsoft.AF.Service.dcServerError err, System.IAsyncResult result) {
        return base.Channel.EndCheckInEnumerationSet(out err, result);
    }
    
    /// <summary>
    /// Same shape as GetElementTemplateList but without collectionType, so parent follows
    /// clientVersion directly. The proxy keeps no copy of returnTime.
    /// </summary>
    public OSIsoft.AF.Service.dcEnumerationSetHeader[] GetEnumerationSetList(out bool bFullUpdate, out System.DateTime returnTime, out OSIsoft.AF.Service.dcServerError err, int clientVersion, OSIsoft.AF.Service.dcObjectIdentity parent, System.DateTime sinceTime, OSIsoft.AF.Service.dcQueryOptions query) {
        return base.Channel.GetEnumerationSetList(out bFullUpdate, out returnTime, out err, clientVersion, parent, sinceTime, query);
    }
    
    public System.IAsyncResult BeginGetEnumerationSetList(int clientVersion, OSIsoft.AF.Service.dcObjectIdentity parent, System.DateTime sinceTime, OSIsoft.AF.Service.dcQueryOptions query, System.AsyncCallback callback, object asyncState) {
        return base.Channel.BeginGetEnumerationSetList(clientVersion, parent, sinceTime, query, callback, asyncState);
    }
    
    public OSIsoft.AF.Service.dcEnumerationSetHeader[] EndGetEnumerationSetList(out bool bFullUpdate, out System.DateTime returnTime, out OSIsoft.AF.Service.dcServerError err, System.IAsyncResult result) {
        return base.Channel.EndGetEnumerationSetList(out bFullUpdate, out returnTime, out err, result);
    }
    
    /// <summary>
    /// Same parameter list as FindElementTemplates. fields and queryString are forwarded
    /// uninterpreted.
    /// </summary>
    public OSIsoft.AF.Service.dcEnumerationSetHeader[] FindEnumerationSets(out OSIsoft.AF.Service.dcServerError err, int clientVersion, OSIsoft.AF.Service.dcObjectIdentity rootObject, string queryString, int fields, OSIsoft.AF.Service.dcQueryOptions query) {
        return base.Channel.FindEnumerationSets(out err, clientVersion, rootObject, queryString, fields, query);
    }
    
    public System.IAsyncResult BeginFindEnumerationSets(int clientVersion, OSIsoft.AF.Service.dcObjectIdentity rootObject, string queryString, int fields, OSIsoft.AF.Service.dcQueryOptions query, System.AsyncCallback callback, object asyncState) {
        return base.Channel.BeginFindEnumerationSets(clientVersion, rootObject, queryString, fields, query, callback, asyncState);
    }
    
    public OSIsoft.AF.Service.dcEnumerationSetHeader[] EndFindEnumerationSets(out OSIsoft.AF.Service.dcServerError err, System.IAsyncResult result) {
        return base.Channel.EndFindEnumerationSets(out err, result);
    }
    
    /// <summary>
    /// Besides the event frame itself, the channel fills checkedOutObjects, an identity array
    /// listed before err. Both are returned exactly as the channel sets them.
    /// </summary>
    public OSIsoft.AF.Service.dcEventFrame GetEventFrame(out OSIsoft.AF.Service.dcObjectIdentity[] checkedOutObjects, out OSIsoft.AF.Service.dcServerError err, int clientVersion, OSIsoft.AF.Service.dcObjectIdentity objectID, bool checkOut, string machineName) {
        return base.Channel.GetEventFrame(out checkedOutObjects, out err, clientVersion, objectID, checkOut, machineName);
    }
    
    /// <summary>
    /// checkedOutObjects is not available from this call; only EndGetEventFrame delivers it,
    /// together with err.
    /// </summary>
    public System.IAsyncResult BeginGetEventFrame(int clientVersion, OSIsoft.AF.Service.dcObjectIdentity objectID, bool checkOut, string machineName, System.AsyncCallback callback, object asyncState) {
        return base.Channel.BeginGetEventFrame(clientVersion, objectID, checkOut, machineName, callback, asyncState);
    }
    
    public OSIsoft.AF.Service.dcEventFrame EndGetEventFrame(out OSIsoft.AF.Service.dcObjectIdentity[] checkedOutObjects, out OSIsoft.AF.Service.dcServerError err, System.IAsyncResult result) {
        return base.Channel.EndGetEventFrame(out checkedOutObjects, out err, result);
    }
    
    /// <summary>
    /// Header lookup by identity. Unlike GetEventFrame, it has no checkOut, machineName or
    /// checkedOutObjects.
    /// </summary>
    public OSIsoft.AF.Service.dcEventFrameHeader[] GetEventFrameHeaders(out OSIsoft.AF.Service.dcServerError err, int clientVersion, OSIsoft.AF.Service.dcObjectIdentity[] objectIDs) {
        return base.Channel.GetEventFrameHeaders(out err, clientVersion, objectIDs);
    }
    
    public System.IAsyncResult BeginGetEventFrameHeaders(int clientVersion, OSIsoft.AF.Service.dcObjectIdentity[] objectIDs, System.AsyncCallback callback, object asyncState) {
        return base.Channel.BeginGetEventFrameHeaders(clientVersion, objectIDs, callback, asyncState);
    }
    
    public OSIsoft.AF.Service.dcEventFrameHeader[] EndGetEventFrameHeaders(out OSIsoft.AF.Service.dcServerError err, System.IAsyncResult result) {
        return base.Channel.EndGetEventFrameHeaders(out err, result);
    }
    
    /// <summary>
    /// Plural fetch with one checkOut flag for all identities. Unlike the singular GetEventFrame,
    /// it exposes no checkedOutObjects output; err is the only out parameter.
    /// </summary>
    public OSIsoft.AF.Service.dcEventFrame[] GetEventFrames(out OSIsoft.AF.Service.dcServerError err, int clientVersion, OSIsoft.AF.Service.dcObjectIdentity[] objectIDs, bool checkOut, string machineName) {
        return base.Channel.GetEventFrames(out err, clientVersion, objectIDs, checkOut, machineName);
    }
    
    public System.IAsyncResult BeginGetEventFrames(int clientVersion, OSIsoft.AF.Service.dcObjectIdentity[] objectIDs, bool checkOut, string machineName, System.AsyncCallback callback, object asyncState) {
        return base.Channel.BeginGetEventFrames(clientVersion, objectIDs, checkOut, machineName, callback, asyncState);
    }
    
    public OSIsoft.AF.Service.dcEventFrame[] EndGetEventFrames(out OSIsoft.AF.Service.dcServerError err, System.IAsyncResult result) {
        return base.Channel.EndGetEventFrames(out err, result);
    }
    
    /// <summary>
    /// Returns checkedInObjects next to err. The element template and enumeration set ApplyChanges
    /// forms have no such array, so callers here have an extra output to read.
    /// </summary>
    public int[] ApplyChangesEventFrame(out OSIsoft.AF.Service.dcObjectIdentity[] checkedInObjects, out OSIsoft.AF.Service.dcServerError err, int clientVersion, OSIsoft.AF.Service.dcEventFrame[] changed, OSIsoft.AF.Service.dcObjectIdentity[] deleted, string machineName) {
        return base.Channel.ApplyChangesEventFrame(out checkedInObjects, out err, clientVersion, changed, deleted, machineName);
    }
    
    public System.IAsyncResult BeginApplyChangesEventFrame(int clientVersion, OSIsoft.AF.Service.dcEventFrame[] changed, OSIsoft.AF.Service.dcObjectIdentity[] deleted, string machineName, System.AsyncCallback callback, object asyncState) {
        return base.Channel.BeginApplyChangesEventFrame(clientVersion, changed, deleted, machineName, callback, asyncState);
    }
    
    /// <summary>
    /// The out order, checkedInObjects before err, matches the synchronous form.
    /// </summary>
    public int[] EndApplyChangesEventFrame(out OSIsoft.AF.Service.dcObjectIdentity[] checkedInObjects, out OSIsoft.AF.Service.dcServerError err, System.IAsyncResult result) {
        return base.Channel.EndApplyChangesEventFrame(out checkedInObjects, out err, result);
    }
    
    /// <summary>
    /// Reports bCheckedInUOMDatabase rather than the checkedInObjects array that
    /// ApplyChangesEventFrame returns. The inputs of the two methods are otherwise identical.
    /// </summary>
    public int[] CheckInEventFrame(out bool bCheckedInUOMDatabase, out OSIsoft.AF.Service.dcServerError err, int clientVersion, OSIsoft.AF.Service.dcEventFrame[] changed, OSIsoft.AF.Service.dcObjectIdentity[] deleted, string machineName) {
        return base.Channel.CheckInEventFrame(out bCheckedInUOMDatabase, out err, clientVersion, changed, deleted, machineName);
    }
    
    public System.IAsyncResult BeginCheckInEventFrame(int clientVersion, OSIsoft.AF.Service.dcEventFrame[] changed, OSIsoft.AF.Service.dcObjectIdentity[] deleted, string machineName, System.AsyncCallback callback, object asyncState) {
        return base.Channel.BeginCheckInEventFrame(clientVersion, changed, deleted, machineName, callback, asyncState);
    }
    
    public int[] EndCheckInEventFrame(out bool bCheckedInUOMDatabase, out OSIsoft.AF.Service.dcServerError err, System.IAsyncResult result) {
        return base.Channel.EndCheckInEventFrame(out bCheckedInUOMDatabase, out err, result);
    }
    
    /// <summary>
    /// Same shape as GetElementTemplateList, including the raw byte collectionType and the
    /// bFullUpdate/returnTime outputs, but typed for event frame headers.
    /// </summary>
    public OSIsoft.AF.Service.dcEventFrameHeader[] GetEventFrameList(out bool bFullUpdate, out System.DateTime returnTime, out OSIsoft.AF.Service.dcServerError err, int clientVersion, byte collectionType, OSIsoft.AF.Service.dcObjectIdentity parent, System.DateTime sinceTime, OSIsoft.AF.Service.dcQueryOptions query) {
        return base.Channel.GetEventFrameList(out bFullUpdate, out returnTime, out err, clientVersion, collectionType, parent, sinceTime, query);
    }
    
    public System.IAsyncResult BeginGetEventFrameList(int clientVersion, byte collectionType, OSIsoft.AF.Service.dcObjectIdentity parent, System.DateTime sinceTime, OSIsoft.AF.Service.dcQueryOptions query, System.AsyncCallback callback, object asyncState) {
        return base.Channel.BeginGetEventFrameList(clientVersion, collectionType, parent, sinceTime, query, callback, asyncState);
    }
    
    public OSIsoft.AF.Service.dcEventFrameHeader[] EndGetEventFrameList(out bool bFullUpdate, out System.DateTime returnTime, out OSIsoft.AF.Service.dcServerError err, System.IAsyncResult result) {
        return base.Channel.EndGetEventFrameList(out bFullUpdate, out returnTime, out err, result);
    }
    
    /// <summary>
    /// Adds recurseHierarchy between rootObject and queryString compared with FindElementTemplates.
    /// The bool sits in the middle of the list, not at the end.
    /// </summary>
    public OSIsoft.AF.Service.dcEventFrameHeader[] FindEventFrames(out OSIsoft.AF.Service.dcServerError err, int clientVersion, OSIsoft.AF.Service.dcObjectIdentity rootObject, bool recurseHierarchy, string queryString, int fields, OSIsoft.AF.Service.dcQueryOptions query) {
        return base.Channel.FindEventFrames(out err, clientVersion, rootObject, recurseHierarchy, queryString, fields, query);
    }
    
    /// <summary>
    /// recurseHierarchy keeps its middle position here too, ahead of queryString, fields and query.
    /// </summary>
    public System.IAsyncResult BeginFindEventFrames(int clientVersion, OSIsoft.AF.Service.dcObjectIdentity rootObject, bool recurseHierarchy, string queryString, int fields, OSIsoft.AF.Service.dcQueryOptions query, System.AsyncCallback callback, object asyncState) {
        return base.Channel.BeginFindEventFrames(clientVersion, rootObject, recurseHierarchy, queryString, fields, query, callback, asyncState);
    }
    
    public OSIsoft.AF.Service.dcEventFrameHeader[] EndFindEventFrames(out OSIsoft.AF.Service.dcServerError err, System.IAsyncResult result) {
        return base.Channel.EndFindEventFrames(out err, result);
    }
    
    /// <summary>
    /// Several same-typed parameters sit side by side: startTime and endTime are DateTime,
    /// nameFilter and referencedElementNameFilter are strings, and CategoryID and TemplateID are
    /// Guids. Swapping either member of a pair in the forwarded call still compiles, but sends, for
    /// example, the template Guid as the category filter. The call must therefore follow the
    /// declared order exactly. searchMode is a raw byte forwarded unchecked.
    /// </summary>
    public OSIsoft.AF.Service.dcEventFrameHeader[] FindEventFramesByTime(out OSIsoft.AF.Service.dcServerError err, int clientVersion, OSIsoft.AF.Service.dcObjectIdentity parent, bool recurseHierarchy, byte searchMode, OSIsoft.AF.Service.dcQueryOptions queryOptions, System.DateTime startTime, System.DateTime endTime, string nameFilter, string referencedElementNameFilter, System.Guid CategoryID, System.Guid TemplateID, OSIsoft.AF.Service.dcDurationQuery[] durationQuery) {
        return base.Channel.FindEventFramesByTime(out err, clientVersion, parent, recurseHierarchy, searchMode, queryOptions, startTime, endTime, nameFilter, 
                    referencedElementNameFilter, CategoryID, TemplateID, durationQuery);
    }
    
    public System.IAsyncResult BeginFindEventFramesByTime(int clientVersion, OSIsoft.AF.Service.dcObjectIdentity parent, bool recurseHierarchy, byte searchMode, OSIsoft.AF.Service.dcQueryOptions queryOptions, System.DateTime startTime, System.DateTime endTime, string nameFilter, string referencedElementNameFilter, System.Guid CategoryID, System.Guid TemplateID, OSIsoft.AF.Service.dcDurationQuery[] durationQuery, System.AsyncCallback callback, object asyncState) {
        // The argument list wraps between CategoryID and TemplateID, where a reordering of the two
        // Guids is easiest to miss.
        return base.Channel.BeginFindEventFramesByTime(clientVersion, parent, recurseHierarchy, searchMode, queryOptions, startTime, endTime, nameFilter, referencedElementNameFilter, CategoryID, 
                    TemplateID, durationQuery, callback, asyncState);
    }
    
    /// <summary>
    /// Returns the same header type as FindEventFrames. Only the search inputs differ.
    /// </summary>
    public OSIsoft.AF.Service.dcEventFrameHeader[] EndFindEventFramesByTime(out OSIsoft.AF.Service.dcServerError err, System.IAsyncResult result) {
        return base.Channel.EndFindEventFramesByTime(out err, result);
    }
    
    /// <summary>
    /// Adds referencedElementTemplateID right after TemplateID, giving three adjacent Guid
    /// parameters that only their position tells apart. durationQuery still comes last.
    /// </summary>
    public OSIsoft.AF.Service.dcEventFrameHeader[] FindEventFramesByTime2(out OSIsoft.AF.Service.dcServerError err, int clientVersion, OSIsoft.AF.Service.dcObjectIdentity parent, bool recurseHierarchy, byte searchMode, OSIsoft.AF.Service.dcQueryOptions queryOptions, System.DateTime startTime, System.DateTime endTime, string nameFilter, string referencedElementNameFilter, System.Guid CategoryID, System.Guid TemplateID, System.Guid referencedElementTemplateID, OSIsoft.AF.Service.dcDurationQuery[] durationQuery) {
        return base.Channel.FindEventFramesByTime2(out err, clientVersion, parent, recurseHierarchy, searchMode, queryOptions, startTime, endTime, nameFilter, 
                    referencedElementNameFilter, CategoryID, TemplateID, referencedElementTemplateID, durationQuery);
    }
    
    public System.IAsyncResult BeginFindEventFramesByTime2(int clientVersion, OSIsoft.AF.Service.dcObjectIdentity parent, bool recurseHierarchy, byte searchMode, OSIsoft.AF.Service.dcQueryOptions queryOptions, System.DateTime startTime, System.DateTime endTime, string nameFilter, string referencedElementNameFilter, System.Guid CategoryID, System.Guid TemplateID, System.Guid referencedElementTemplateID, OSIsoft.AF.Service.dcDurationQuery[] durationQuery, System.AsyncCallback callback, object asyncState) {
        // The wrapped line carries TemplateID, referencedElementTemplateID and durationQuery in
        // that order, followed by callback and asyncState.
        return base.Channel.BeginFindEventFramesByTime2(clientVersion, parent, recurseHierarchy, searchMode, queryOptions, startTime, endTime, nameFilter, referencedElementNameFilter, CategoryID, 
                    TemplateID, referencedElementTemplateID, durationQuery, callback, asyncState);
    }
    
    public OSIsoft.AF.Service.dcEventFrameHeader[] EndFindEventFramesByTime2(out OSIsoft.AF.Service.dcServerError err, System.IAsyncResult result) {
        return base.Channel.EndFindEventFramesByTime2(out err, result);
    }
    
    /// <summary>
    /// Takes the full FindEventFramesByTime filter set in the same order, then
    /// queryStringAttribute, attributeCategoryID and attributeType. It returns dcAttributeID
    /// entries instead of event frame headers. attributeType is a System.TypeCode, for example
    /// TypeCode.Double, forwarded as given.
    /// </summary>
    public OSIsoft.AF.Service.dcAttributeID[] FindEventFrameAttributes(out OSIsoft.AF.Service.dcServerError err, int clientVersion, OSIsoft.AF.Service.dcObjectIdentity parent, bool recurseHierarchy, byte searchMode, OSIsoft.AF.Service.dcQueryOptions queryOptions, System.DateTime startTime, System.DateTime endTime, string nameFilter, string referencedElementNameFilter, System.Guid CategoryID, System.Guid TemplateID, OSIsoft.AF.Service.dcDurationQuery[] durationQuery, string queryStringAttribute, System.Guid attributeCategoryID, System.TypeCode attributeType) {
        return base.Channel.FindEventFrameAttributes(out err, clientVersion, parent, recurseHierarchy, searchMode, queryOptions, startTime, endTime, nameFilter, 
                    referencedElementNameFilter, CategoryID, TemplateID, durationQuery, queryStringAttribute, attributeCategoryID, attributeType);
    }
    
    public System.IAsyncResult BeginFindEventFrameAttributes(int clientVersion, OSIsoft.AF.Service.dcObjectIdentity parent, bool recurseHierarchy, byte searchMode, OSIsoft.AF.Service.dcQueryOptions queryOptions, System.DateTime startTime, System.DateTime endTime, string nameFilter, string referencedElementNameFilter, System.Guid CategoryID, System.Guid TemplateID, OSIsoft.AF.Service.dcDurationQuery[] durationQuery, string queryStringAttribute, System.Guid attributeCategoryID, System.TypeCode attributeType, System.AsyncCallback callback, object asyncState) {
        // Sixteen inputs plus callback and asyncState. The forwarded order must match the
        // declaration, because the three Guid parameters can be swapped without a compile error.
        return base.Channel.BeginFindEventFrameAttributes(clientVersion, parent, recurseHierarchy, searchMode, queryOptions, startTime, endTime, nameFilter, referencedElementNameFilter, 
                    CategoryID, TemplateID, durationQuery, queryStringAttribute, attributeCategoryID, attributeType, callback, asyncState);
    }
    
    public OSIsoft.AF.Service.dcAttributeID[] EndFindEventFrameAttributes(out OSIsoft.AF.Service.dcServerError err, System.IAsyncResult result) {
        return base.Channel.EndFindEventFrameAttributes(out err, result);
    }
    
    /// <summary>
    /// Adds queryStringElementDescription and queryStringAttributeDescription at the end. These are
    /// two adjacent strings whose order only position distinguishes, and the forwarded call spans
    /// three lines.
    /// </summary>
    public OSIsoft.AF.Service.dcAttributeID[] FindEventFrameAttributes2(out OSIsoft.AF.Service.dcServerError err, int clientVersion, OSIsoft.AF.Service.dcObjectIdentity parent, bool recurseHierarchy, byte searchMode, OSIsoft.AF.Service.dcQueryOptions queryOptions, System.DateTime startTime, System.DateTime endTime, string nameFilter, string referencedElementNameFilter, System.Guid CategoryID, System.Guid TemplateID, OSIsoft.AF.Service.dcDurationQuery[] durationQuery, string queryStringAttribute, System.Guid attributeCategoryID, System.TypeCode attributeType, string queryStringElementDescription, string queryStringAttributeDescription) {
        return base.Channel.FindEventFrameAttributes2(out err, clientVersion, parent, recurseHierarchy, searchMode, queryOptions, startTime, endTime, nameFilter, 
                    referencedElementNameFilter, CategoryID, TemplateID, durationQuery, queryStringAttribute, attributeCategoryID, attributeType, queryStringElementDescription, 
                    queryStringAttributeDescription);
    }
    
    /// <summary>
    /// Ends with the two description strings and then callback and asyncState, matching the
    /// synchronous order.
    /// </summary>
    public System.IAsyncResult BeginFindEventFrameAttributes2(int clientVersion, OSIsoft.AF.Service.dcObjectIdentity parent, bool recurseHierarchy, byte searchMode, OSIsoft.AF.Service.dcQueryOptions queryOptions, System.DateTime startTime, System.DateTime endTime, string nameFilter, string referencedElementNameFilter, System.Guid CategoryID, System.Guid TemplateID, OSIsoft.AF.Service.dcDurationQuery[] durationQuery, string queryStringAttribute, System.Guid attributeCategoryID, System.TypeCode attributeType, string queryStringElementDescription, string queryStringAttributeDescription, System.AsyncCallback callback, object asyncState) {
        return base.Channel.BeginFindEventFrameAttributes2(clientVersion, parent, recurseHierarchy, searchMode, queryOptions, startTime, endTime, nameFilter, referencedElementNameFilter, 
                    CategoryID, TemplateID, durationQuery, queryStringAttribute, attributeCategoryID, attributeType, queryStringElementDescription, queryStringAttributeDescription, 
                    callback, asyncState);
    }
    
    public OSIsoft.AF.Service.dcAttributeID[] EndFindEventFrameAttributes2(out OSIsoft.AF.Service.dcServerError err, System.IAsyncResult result) {
        return base.Channel.EndFindEventFrameAttributes2(out err, result);
    }
    
    /// <summary>
    /// Uses a different order from FindEventFramesByTime. nameQuery, referencedElementNameFilter,
    /// durationQuery and the dcAttributeValueQuery array come before queryOptions, and
    /// searchDefaultValues closes the list. There is also no CategoryID or TemplateID, so code
    /// copied from the by-time calls cannot be reused argument for argument.
    /// </summary>
    public OSIsoft.AF.Service.dcEventFrameHeader[] FindEventFramesByAttributeValue(out OSIsoft.AF.Service.dcServerError err, int clientVersion, OSIsoft.AF.Service.dcObjectIdentity rootObject, bool recurseHierarchy, byte searchMode, System.DateTime startTime, System.DateTime endTime, string nameQuery, string referencedElementNameFilter, OSIsoft.AF.Service.dcDurationQuery[] durationQuery, OSIsoft.AF.Service.dcAttributeValueQuery[] queries, OSIsoft.AF.Service.dcQueryOptions queryOptions, bool searchDefaultValues) {
        return base.Channel.FindEventFramesByAttributeValue(out err, clientVersion, rootObject, recurseHierarchy, searchMode, startTime, endTime, nameQuery, 
                    referencedElementNameFilter, durationQuery, queries, queryOptions, searchDefaultValues);
    }
    
    /// <summary>
    /// queryOptions stays in its late position, just before searchDefaultValues, followed by
    /// callback and asyncState.
    /// </summary>
    public System.IAsyncResult BeginFindEventFramesByAttributeValue(int clientVersion, OSIsoft.AF.Service.dcObjectIdentity rootObject, bool recurseHierarchy, byte searchMode, System.DateTime startTime, System.DateTime endTime, string nameQuery, string referencedElementNameFilter, OSIsoft.AF.Service.dcDurationQuery[] durationQuery, OSIsoft.AF.Service.dcAttributeValueQuery[] queries, OSIsoft.AF.Service.dcQueryOptions queryOptions, bool searchDefaultValues, System.AsyncCallback callback, object asyncState) {
        return base.Channel.BeginFindEventFramesByAttributeValue(clientVersion, rootObject, recurseHierarchy, searchMode, startTime, endTime, nameQuery, 
                    referencedElementNameFilter, durationQuery, queries, queryOptions, searchDefaultValues, callback, asyncState);
    }
    
    public OSIsoft.AF.Service.dcEventFrameHeader[] EndFindEventFramesByAttributeValue(out OSIsoft.AF.Service.dcServerError err, System.IAsyncResult result) {
        return base.Channel.EndFindEventFramesByAttributeValue(out err, result);
    }
    
    /// <summary>
    /// Looks up event frame headers by path strings within the database given by databaseID and
    /// returns dcEventFramePathHeader entries. maxLevel is an int forwarded without a range check,
    /// so zero or negative values reach the channel as given.
    /// </summary>
    public OSIsoft.AF.Service.dcEventFramePathHeader[] GetEventFrameHeadersByPath(out OSIsoft.AF.Service.dcServerError err, int clientVersion, System.Guid databaseID, int maxLevel, string[] paths) {
        return base.Channel.GetEventFrameHeadersByPath(out err, clientVersion, databaseID, maxLevel, paths);
    }
    
    /// <summary>
    /// Starts the path lookup without blocking and returns the channel's IAsyncResult. Under APM,
    /// callback fires on completion, and asyncState is exposed on the returned result.
    /// </summary>
    public System.IAsyncResult BeginGetEventFrameHeadersByPath(int clientVersion, System.Guid databaseID, int maxLevel, string[] paths, System.AsyncCallback callback, object asyncState) {
        return base.Channel.BeginGetEventFrameHeadersByPath(clientVersion, databaseID, maxLevel, paths, callback, asyncState);
    }
}
