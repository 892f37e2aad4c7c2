/*
 * Forwards unit-of-measure database, collective, audit-trail, session, event-frame lookup,
 * acknowledgement, annotation, file, model and notification requests from this client to the
 * service contract through the WCF channel that ClientBase creates. Most operations come as a
 * blocking method plus a Begin/End pair in the asynchronous programming model: Begin sends only
 * the inputs and returns an IAsyncResult, and the End method given that same result delivers the
 * return value and the out values. No method here checks, copies or caches anything; arguments go
 * through in their declared order, and exceptions raised by the channel reach the caller
 * unhandled. A dcServerError comes back apart from any exception, either through an out parameter
 * or as the return value.
 */
namespace OSIsoft.AF.Service;
internal partial class AFServerClient : System.ServiceModel.ClientBase<IAFServer>, IAFServer {
    
    /// <summary>
    /// Completes an asynchronous UOM database read; result must be the IAsyncResult returned by the
    /// matching Begin call on this same client, and err is only assigned once this call returns,
    /// never by the Begin half.
    /// </summary>
    public OSIsoft.AF.Service.dcUOMDatabase EndGetUOMDatabase(out OSIsoft.AF.Service.dcServerError err, System.IAsyncResult result) {
        return base.Channel.EndGetUOMDatabase(out err, result);
    }
    
    /// <summary>
    /// Blocking form of the UOM database update: the caller's thread waits for the full round trip,
    /// then receives the service's int result and err together; clientVersion and machineName are
    /// forwarded without any check.
    /// </summary>
    public int ApplyChangesUOMDatabase(out OSIsoft.AF.Service.dcServerError err, int clientVersion, OSIsoft.AF.Service.dcUOMDatabase changed, string machineName) {
        return base.Channel.ApplyChangesUOMDatabase(out err, clientVersion, changed, machineName);
    }
    
    /// <summary>
    /// Starts the update without blocking. WCF invokes callback when the reply arrives, and
    /// asyncState is available afterwards as result.AsyncState; the callback should then call
    /// EndApplyChangesUOMDatabase with that result to get the int and err.
    /// </summary>
    public System.IAsyncResult BeginApplyChangesUOMDatabase(int clientVersion, OSIsoft.AF.Service.dcUOMDatabase changed, string machineName, System.AsyncCallback callback, object asyncState) {
        return base.Channel.BeginApplyChangesUOMDatabase(clientVersion, changed, machineName, callback, asyncState);
    }
    
    /// <summary>
    /// Finishes the update begun by BeginApplyChangesUOMDatabase; calling it before completion
    /// blocks until the reply arrives, as the asynchronous programming model requires.
    /// </summary>
    public int EndApplyChangesUOMDatabase(out OSIsoft.AF.Service.dcServerError err, System.IAsyncResult result) {
        return base.Channel.EndApplyChangesUOMDatabase(out err, result);
    }
    
    /// <summary>
    /// Takes exactly the same arguments as ApplyChangesUOMDatabase but reaches a different contract
    /// operation, so swapping the two compiles silently while asking the service for something
    /// else.
    /// </summary>
    public int CheckInUOMDatabase(out OSIsoft.AF.Service.dcServerError err, int clientVersion, OSIsoft.AF.Service.dcUOMDatabase changed, string machineName) {
        return base.Channel.CheckInUOMDatabase(out err, clientVersion, changed, machineName);
    }
    
    /// <summary>
    /// Asynchronous start of the check-in; out values such as err do not exist on this half and
    /// appear only on EndCheckInUOMDatabase.
    /// </summary>
    public System.IAsyncResult BeginCheckInUOMDatabase(int clientVersion, OSIsoft.AF.Service.dcUOMDatabase changed, string machineName, System.AsyncCallback callback, object asyncState) {
        return base.Channel.BeginCheckInUOMDatabase(clientVersion, changed, machineName, callback, asyncState);
    }
    
    /// <summary>
    /// Retrieves the int and err of a check-in started with BeginCheckInUOMDatabase; pass the
    /// IAsyncResult from that call, not one from a different Begin method.
    /// </summary>
    public int EndCheckInUOMDatabase(out OSIsoft.AF.Service.dcServerError err, System.IAsyncResult result) {
        return base.Channel.EndCheckInUOMDatabase(out err, result);
    }
    
    /// <summary>
    /// Runs a UOM search with queryString, the fields value and the query options all forwarded
    /// untouched; no filtering, paging or null handling happens on this side, so an empty array or
    /// null comes straight from the channel.
    /// </summary>
    public OSIsoft.AF.Service.dcUOM[] FindUOMs(out OSIsoft.AF.Service.dcServerError err, int clientVersion, string queryString, int fields, OSIsoft.AF.Service.dcQueryOptions query) {
        return base.Channel.FindUOMs(out err, clientVersion, queryString, fields, query);
    }
    
    /// <summary>
    /// Sends the same search inputs as FindUOMs; the dcUOM array and err are collected later by
    /// EndFindUOMs.
    /// </summary>
    public System.IAsyncResult BeginFindUOMs(int clientVersion, string queryString, int fields, OSIsoft.AF.Service.dcQueryOptions query, System.AsyncCallback callback, object asyncState) {
        return base.Channel.BeginFindUOMs(clientVersion, queryString, fields, query, callback, asyncState);
    }
    
    public OSIsoft.AF.Service.dcUOM[] EndFindUOMs(out OSIsoft.AF.Service.dcServerError err, System.IAsyncResult result) {
        return base.Channel.EndFindUOMs(out err, result);
    }
    
    /// <summary>
    /// Unlike most calls here, the dcServerError is the return value itself, since the operation
    /// yields nothing else; the Guid is forwarded as is, including Guid.Empty.
    /// </summary>
    public OSIsoft.AF.Service.dcServerError SetDisplayUOMGroup(int clientVersion, System.Guid displayUOMGroupID) {
        return base.Channel.SetDisplayUOMGroup(clientVersion, displayUOMGroupID);
    }
    
    public System.IAsyncResult BeginSetDisplayUOMGroup(int clientVersion, System.Guid displayUOMGroupID, System.AsyncCallback callback, object asyncState) {
        return base.Channel.BeginSetDisplayUOMGroup(clientVersion, displayUOMGroupID, callback, asyncState);
    }
    
    /// <summary>
    /// Takes only the IAsyncResult because the operation has no out parameters; the returned
    /// dcServerError is the whole outcome.
    /// </summary>
    public OSIsoft.AF.Service.dcServerError EndSetDisplayUOMGroup(System.IAsyncResult result) {
        return base.Channel.EndSetDisplayUOMGroup(result);
    }
    
    /// <summary>
    /// Reads the collective description for machineName; the dcCollective is returned and err is
    /// set by the same round trip.
    /// </summary>
    public OSIsoft.AF.Service.dcCollective GetCollective(out OSIsoft.AF.Service.dcServerError err, int clientVersion, string machineName) {
        return base.Channel.GetCollective(out err, clientVersion, machineName);
    }
    
    public System.IAsyncResult BeginGetCollective(int clientVersion, string machineName, System.AsyncCallback callback, object asyncState) {
        return base.Channel.BeginGetCollective(clientVersion, machineName, callback, asyncState);
    }
    
    /// <summary>
    /// Completes BeginGetCollective; both the dcCollective and err come from this call.
    /// </summary>
    public OSIsoft.AF.Service.dcCollective EndGetCollective(out OSIsoft.AF.Service.dcServerError err, System.IAsyncResult result) {
        return base.Channel.EndGetCollective(out err, result);
    }
    
    /// <summary>
    /// Sends a changed dcCollective and reports back only a dcServerError, so a caller learns the
    /// outcome solely from that return value or from an exception thrown by the channel.
    /// </summary>
    public OSIsoft.AF.Service.dcServerError ApplyChangesCollective(int clientVersion, OSIsoft.AF.Service.dcCollective changed, string machineName) {
        return base.Channel.ApplyChangesCollective(clientVersion, changed, machineName);
    }
    
    public System.IAsyncResult BeginApplyChangesCollective(int clientVersion, OSIsoft.AF.Service.dcCollective changed, string machineName, System.AsyncCallback callback, object asyncState) {
        return base.Channel.BeginApplyChangesCollective(clientVersion, changed, machineName, callback, asyncState);
    }
    
    public OSIsoft.AF.Service.dcServerError EndApplyChangesCollective(System.IAsyncResult result) {
        return base.Channel.EndApplyChangesCollective(result);
    }
    
    /// <summary>
    /// Sends one dcCollectiveMember and receives a full dcCollective in the same round trip, so a
    /// status report and a fresh read of the collective cost one call rather than two.
    /// </summary>
    public OSIsoft.AF.Service.dcCollective ReportServerStatus(out OSIsoft.AF.Service.dcServerError err, int clientVersion, string machineName, OSIsoft.AF.Service.dcCollectiveMember secondaryStatus) {
        return base.Channel.ReportServerStatus(out err, clientVersion, machineName, secondaryStatus);
    }
    
    /// <summary>
    /// Asynchronous start of the status report; secondaryStatus is handed to the channel here, and
    /// the resulting dcCollective arrives only through EndReportServerStatus.
    /// </summary>
    public System.IAsyncResult BeginReportServerStatus(int clientVersion, string machineName, OSIsoft.AF.Service.dcCollectiveMember secondaryStatus, System.AsyncCallback callback, object asyncState) {
        return base.Channel.BeginReportServerStatus(clientVersion, machineName, secondaryStatus, callback, asyncState);
    }
    
    public OSIsoft.AF.Service.dcCollective EndReportServerStatus(out OSIsoft.AF.Service.dcServerError err, System.IAsyncResult result) {
        return base.Channel.EndReportServerStatus(out err, result);
    }
    
    /// <summary>
    /// errorsOnly and maxSecondaryEntries are only forwarded; this method neither filters entries
    /// nor limits their count, so whatever shaping happens is the service's result, returned
    /// together with err.
    /// </summary>
    public OSIsoft.AF.Service.dcCollectiveStatus ReportCollectiveStatusDetails(out OSIsoft.AF.Service.dcServerError err, int clientVersion, string machineName, bool errorsOnly, int maxSecondaryEntries) {
        return base.Channel.ReportCollectiveStatusDetails(out err, clientVersion, machineName, errorsOnly, maxSecondaryEntries);
    }
    
    public System.IAsyncResult BeginReportCollectiveStatusDetails(int clientVersion, string machineName, bool errorsOnly, int maxSecondaryEntries, System.AsyncCallback callback, object asyncState) {
        return base.Channel.BeginReportCollectiveStatusDetails(clientVersion, machineName, errorsOnly, maxSecondaryEntries, callback, asyncState);
    }
    
    /// <summary>
    /// Completes BeginReportCollectiveStatusDetails and yields the dcCollectiveStatus plus err.
    /// </summary>
    public OSIsoft.AF.Service.dcCollectiveStatus EndReportCollectiveStatusDetails(out OSIsoft.AF.Service.dcServerError err, System.IAsyncResult result) {
        return base.Channel.EndReportCollectiveStatusDetails(out err, result);
    }
    
    /// <summary>
    /// Returns the service's answer as an int rather than a bool and passes it back untouched, so
    /// callers must interpret the value themselves.
    /// </summary>
    public int IsAuditEnabled(out OSIsoft.AF.Service.dcServerError err, int clientVersion) {
        return base.Channel.IsAuditEnabled(out err, clientVersion);
    }
    
    public System.IAsyncResult BeginIsAuditEnabled(int clientVersion, System.AsyncCallback callback, object asyncState) {
        return base.Channel.BeginIsAuditEnabled(clientVersion, callback, asyncState);
    }
    
    /// <summary>
    /// Finishes BeginIsAuditEnabled; the int result and err are both produced by this call.
    /// </summary>
    public int EndIsAuditEnabled(out OSIsoft.AF.Service.dcServerError err, System.IAsyncResult result) {
        return base.Channel.EndIsAuditEnabled(out err, result);
    }
    
    /// <summary>
    /// Returns the audit trail together with two out values, isEnabled and err; startTime and
    /// endTime are both DateTime and purely positional, so swapping them compiles but sends a
    /// reversed range.
    /// </summary>
    public OSIsoft.AF.Service.dcAuditTrail GetAuditTrail(out int isEnabled, out OSIsoft.AF.Service.dcServerError err, int clientVersion, System.DateTime startTime, System.DateTime endTime, int maxCount, bool getNext) {
        return base.Channel.GetAuditTrail(out isEnabled, out err, clientVersion, startTime, endTime, maxCount, getNext);
    }
    
    /// <summary>
    /// Begin half of the audit trail read; maxCount and getNext go out now, while isEnabled and err
    /// come back only from EndGetAuditTrail.
    /// </summary>
    public System.IAsyncResult BeginGetAuditTrail(int clientVersion, System.DateTime startTime, System.DateTime endTime, int maxCount, bool getNext, System.AsyncCallback callback, object asyncState) {
        return base.Channel.BeginGetAuditTrail(clientVersion, startTime, endTime, maxCount, getNext, callback, asyncState);
    }
    
    public OSIsoft.AF.Service.dcAuditTrail EndGetAuditTrail(out int isEnabled, out OSIsoft.AF.Service.dcServerError err, System.IAsyncResult result) {
        return base.Channel.EndGetAuditTrail(out isEnabled, out err, result);
    }
    
    /// <summary>
    /// Fetches detail records for one audit entry identified by childType, eventTime and the string
    /// objectId, all forwarded verbatim; isEnabled and err come back alongside the array.
    /// </summary>
    public OSIsoft.AF.Service.dcAuditTrailDetail[] GetAuditTrailDetail(out int isEnabled, out OSIsoft.AF.Service.dcServerError err, int clientVersion, string childType, System.DateTime eventTime, string objectId) {
        return base.Channel.GetAuditTrailDetail(out isEnabled, out err, clientVersion, childType, eventTime, objectId);
    }
    
    public System.IAsyncResult BeginGetAuditTrailDetail(int clientVersion, string childType, System.DateTime eventTime, string objectId, System.AsyncCallback callback, object asyncState) {
        return base.Channel.BeginGetAuditTrailDetail(clientVersion, childType, eventTime, objectId, callback, asyncState);
    }
    
    /// <summary>
    /// Completes BeginGetAuditTrailDetail; note the out parameters come before the IAsyncResult,
    /// matching the sync form's order of isEnabled then err.
    /// </summary>
    public OSIsoft.AF.Service.dcAuditTrailDetail[] EndGetAuditTrailDetail(out int isEnabled, out OSIsoft.AF.Service.dcServerError err, System.IAsyncResult result) {
        return base.Channel.EndGetAuditTrailDetail(out isEnabled, out err, result);
    }
    
    /// <summary>
    /// Same as GetAuditTrail with an extra byte array lastSeqVal placed between the time range and
    /// maxCount; the array reference is handed to the channel unchanged, and null is not replaced
    /// by anything.
    /// </summary>
    public OSIsoft.AF.Service.dcAuditTrail GetAuditTrail2(out int isEnabled, out OSIsoft.AF.Service.dcServerError err, int clientVersion, System.DateTime startTime, System.DateTime endTime, byte[] lastSeqVal, int maxCount, bool getNext) {
        return base.Channel.GetAuditTrail2(out isEnabled, out err, clientVersion, startTime, endTime, lastSeqVal, maxCount, getNext);
    }
    
    public System.IAsyncResult BeginGetAuditTrail2(int clientVersion, System.DateTime startTime, System.DateTime endTime, byte[] lastSeqVal, int maxCount, bool getNext, System.AsyncCallback callback, object asyncState) {
        return base.Channel.BeginGetAuditTrail2(clientVersion, startTime, endTime, lastSeqVal, maxCount, getNext, callback, asyncState);
    }
    
    /// <summary>
    /// Completes BeginGetAuditTrail2; like the other audit trail calls it reports isEnabled as well
    /// as err.
    /// </summary>
    public OSIsoft.AF.Service.dcAuditTrail EndGetAuditTrail2(out int isEnabled, out OSIsoft.AF.Service.dcServerError err, System.IAsyncResult result) {
        return base.Channel.EndGetAuditTrail2(out isEnabled, out err, result);
    }
    
    /// <summary>
    /// Scopes the audit trail to one object: objectId is a Guid, objectType a byte and
    /// includeHierarchy a flag, followed by the same range, lastSeqVal, maxCount and getNext
    /// arguments as GetAuditTrail2, in that order.
    /// </summary>
    public OSIsoft.AF.Service.dcAuditTrail GetAuditTrailHierarchy(out int isEnabled, out OSIsoft.AF.Service.dcServerError err, int clientVersion, System.Guid objectId, byte objectType, bool includeHierarchy, System.DateTime startTime, System.DateTime endTime, byte[] lastSeqVal, int maxCount, bool getNext) {
        return base.Channel.GetAuditTrailHierarchy(out isEnabled, out err, clientVersion, objectId, objectType, includeHierarchy, startTime, endTime, lastSeqVal, maxCount, getNext);
    }
    
    public System.IAsyncResult BeginGetAuditTrailHierarchy(int clientVersion, System.Guid objectId, byte objectType, bool includeHierarchy, System.DateTime startTime, System.DateTime endTime, byte[] lastSeqVal, int maxCount, bool getNext, System.AsyncCallback callback, object asyncState) {
        return base.Channel.BeginGetAuditTrailHierarchy(clientVersion, objectId, objectType, includeHierarchy, startTime, endTime, lastSeqVal, maxCount, getNext, callback, asyncState);
    }
    
    /// <summary>
    /// Completes BeginGetAuditTrailHierarchy with the trail, isEnabled and err.
    /// </summary>
    public OSIsoft.AF.Service.dcAuditTrail EndGetAuditTrailHierarchy(out int isEnabled, out OSIsoft.AF.Service.dcServerError err, System.IAsyncResult result) {
        return base.Channel.EndGetAuditTrailHierarchy(out isEnabled, out err, result);
    }
    
    /// <summary>
    /// Lists sessions; startTime and endTime are nullable and a null is forwarded as null rather
    /// than replaced by a default date, so the service decides what an open bound means.
    /// </summary>
    public OSIsoft.AF.Service.dcAFSessionInfo[] GetSessions(out OSIsoft.AF.Service.dcServerError err, int clientVersion, System.Nullable<System.DateTime> startTime, System.Nullable<System.DateTime> endTime, OSIsoft.AF.Service.dcQueryOptions queryOptions) {
        return base.Channel.GetSessions(out err, clientVersion, startTime, endTime, queryOptions);
    }
    
    public System.IAsyncResult BeginGetSessions(int clientVersion, System.Nullable<System.DateTime> startTime, System.Nullable<System.DateTime> endTime, OSIsoft.AF.Service.dcQueryOptions queryOptions, System.AsyncCallback callback, object asyncState) {
        return base.Channel.BeginGetSessions(clientVersion, startTime, endTime, queryOptions, callback, asyncState);
    }
    
    /// <summary>
    /// Completes BeginGetSessions; the dcAFSessionInfo array and err come from this call.
    /// </summary>
    public OSIsoft.AF.Service.dcAFSessionInfo[] EndGetSessions(out OSIsoft.AF.Service.dcServerError err, System.IAsyncResult result) {
        return base.Channel.EndGetSessions(out err, result);
    }
    
    /// <summary>
    /// Looks up event frame headers by a named extended property matching any of several string
    /// values, capped by maxCount; values and maxCount pass through without validation, so an empty
    /// array is sent as it is.
    /// </summary>
    public OSIsoft.AF.Service.dcEventFrameStringKeyHeader[] GetEventFrameHeadersByExtendedPropertyStrings(out OSIsoft.AF.Service.dcServerError err, int clientVersion, System.Guid databaseID, string name, string[] values, int maxCount) {
        return base.Channel.GetEventFrameHeadersByExtendedPropertyStrings(out err, clientVersion, databaseID, name, values, maxCount);
    }
    
    public System.IAsyncResult BeginGetEventFrameHeadersByExtendedPropertyStrings(int clientVersion, System.Guid databaseID, string name, string[] values, int maxCount, System.AsyncCallback callback, object asyncState) {
        return base.Channel.BeginGetEventFrameHeadersByExtendedPropertyStrings(clientVersion, databaseID, name, values, maxCount, callback, asyncState);
    }
    
    public OSIsoft.AF.Service.dcEventFrameStringKeyHeader[] EndGetEventFrameHeadersByExtendedPropertyStrings(out OSIsoft.AF.Service.dcServerError err, System.IAsyncResult result) {
        return base.Channel.EndGetEventFrameHeadersByExtendedPropertyStrings(out err, result);
    }
    
    /// <summary>
    /// Guid-keyed twin of the string lookup: same database, name and maxCount arguments, but values
    /// and the result use Guid keys, giving dcEventFrameGuidKeyHeader entries instead.
    /// </summary>
    public OSIsoft.AF.Service.dcEventFrameGuidKeyHeader[] GetEventFrameHeadersByExtendedPropertyGuids(out OSIsoft.AF.Service.dcServerError err, int clientVersion, System.Guid databaseID, string name, System.Guid[] values, int maxCount) {
        return base.Channel.GetEventFrameHeadersByExtendedPropertyGuids(out err, clientVersion, databaseID, name, values, maxCount);
    }
    
    public System.IAsyncResult BeginGetEventFrameHeadersByExtendedPropertyGuids(int clientVersion, System.Guid databaseID, string name, System.Guid[] values, int maxCount, System.AsyncCallback callback, object asyncState) {
        return base.Channel.BeginGetEventFrameHeadersByExtendedPropertyGuids(clientVersion, databaseID, name, values, maxCount, callback, asyncState);
    }
    
    public OSIsoft.AF.Service.dcEventFrameGuidKeyHeader[] EndGetEventFrameHeadersByExtendedPropertyGuids(out OSIsoft.AF.Service.dcServerError err, System.IAsyncResult result) {
        return base.Channel.EndGetEventFrameHeadersByExtendedPropertyGuids(out err, result);
    }
    
    /// <summary>
    /// Returns a change array plus three out values, returnID, returnTime and err; the four
    /// dcObjectIdentity arguments share one type, so their order DatabaseID, TemplateID, ElementID,
    /// CategoryID must be kept because a swap still compiles.
    /// </summary>
    public OSIsoft.AF.Service.dcObjectChange[] EventFrameFindChangesRID(out long returnID, out System.DateTime returnTime, out OSIsoft.AF.Service.dcServerError err, int clientVersion, OSIsoft.AF.Service.dcObjectIdentity DatabaseID, OSIsoft.AF.Service.dcObjectIdentity TemplateID, OSIsoft.AF.Service.dcObjectIdentity ElementID, OSIsoft.AF.Service.dcObjectIdentity CategoryID, int numRequested, long sinceID, System.DateTime sinceTime) {
        return base.Channel.EventFrameFindChangesRID(out returnID, out returnTime, out err, clientVersion, DatabaseID, TemplateID, ElementID, CategoryID, numRequested, sinceID, sinceTime);
    }
    
    public System.IAsyncResult BeginEventFrameFindChangesRID(int clientVersion, OSIsoft.AF.Service.dcObjectIdentity DatabaseID, OSIsoft.AF.Service.dcObjectIdentity TemplateID, OSIsoft.AF.Service.dcObjectIdentity ElementID, OSIsoft.AF.Service.dcObjectIdentity CategoryID, int numRequested, long sinceID, System.DateTime sinceTime, System.AsyncCallback callback, object asyncState) {
        return base.Channel.BeginEventFrameFindChangesRID(clientVersion, DatabaseID, TemplateID, ElementID, CategoryID, numRequested, sinceID, sinceTime, callback, asyncState);
    }
    
    /// <summary>
    /// Completes BeginEventFrameFindChangesRID; returnID, returnTime and err are all assigned here
    /// and not by the Begin half.
    /// </summary>
    public OSIsoft.AF.Service.dcObjectChange[] EndEventFrameFindChangesRID(out long returnID, out System.DateTime returnTime, out OSIsoft.AF.Service.dcServerError err, System.IAsyncResult result) {
        return base.Channel.EndEventFrameFindChangesRID(out returnID, out returnTime, out err, result);
    }
    
    /// <summary>
    /// The dcServerError is the return value, while acknowledgedBy and acknowledgedDate arrive as
    /// out values; objectIDs is forwarded as the given array.
    /// </summary>
    public OSIsoft.AF.Service.dcServerError SetAcknowledgements(out string acknowledgedBy, out System.DateTime acknowledgedDate, int clientVersion, OSIsoft.AF.Service.dcObjectIdentity[] objectIDs) {
        return base.Channel.SetAcknowledgements(out acknowledgedBy, out acknowledgedDate, clientVersion, objectIDs);
    }
    
    public System.IAsyncResult BeginSetAcknowledgements(int clientVersion, OSIsoft.AF.Service.dcObjectIdentity[] objectIDs, System.AsyncCallback callback, object asyncState) {
        return base.Channel.BeginSetAcknowledgements(clientVersion, objectIDs, callback, asyncState);
    }
    
    /// <summary>
    /// Completes BeginSetAcknowledgements, delivering who acknowledged and when, with the error
    /// object as the return value.
    /// </summary>
    public OSIsoft.AF.Service.dcServerError EndSetAcknowledgements(out string acknowledgedBy, out System.DateTime acknowledgedDate, System.IAsyncResult result) {
        return base.Channel.EndSetAcknowledgements(out acknowledgedBy, out acknowledgedDate, result);
    }
    
    /// <summary>
    /// Reads annotations for a batch of owners in one round trip; ownerIDs is forwarded as is and
    /// the array returned is whatever the channel yields, with err beside it.
    /// </summary>
    public OSIsoft.AF.Service.dcAnnotation[] GetAnnotations(out OSIsoft.AF.Service.dcServerError err, int clientVersion, OSIsoft.AF.Service.dcObjectIdentity[] ownerIDs) {
        return base.Channel.GetAnnotations(out err, clientVersion, ownerIDs);
    }
    
    public System.IAsyncResult BeginGetAnnotations(int clientVersion, OSIsoft.AF.Service.dcObjectIdentity[] ownerIDs, System.AsyncCallback callback, object asyncState) {
        return base.Channel.BeginGetAnnotations(clientVersion, ownerIDs, callback, asyncState);
    }
    
    public OSIsoft.AF.Service.dcAnnotation[] EndGetAnnotations(out OSIsoft.AF.Service.dcServerError err, System.IAsyncResult result) {
        return base.Channel.EndGetAnnotations(out err, result);
    }
    
    /// <summary>
    /// Saves a batch of annotations and returns a DateTime from the service, not a status flag; err
    /// carries the error object.
    /// </summary>
    public System.DateTime SaveAnnotations(out OSIsoft.AF.Service.dcServerError err, int clientVersion, OSIsoft.AF.Service.dcAnnotation[] annotations) {
        return base.Channel.SaveAnnotations(out err, clientVersion, annotations);
    }
    
    public System.IAsyncResult BeginSaveAnnotations(int clientVersion, OSIsoft.AF.Service.dcAnnotation[] annotations, System.AsyncCallback callback, object asyncState) {
        return base.Channel.BeginSaveAnnotations(clientVersion, annotations, callback, asyncState);
    }
    
    public System.DateTime EndSaveAnnotations(out OSIsoft.AF.Service.dcServerError err, System.IAsyncResult result) {
        return base.Channel.EndSaveAnnotations(out err, result);
    }
    
    /// <summary>
    /// Deletes a batch of annotations and returns a Guid array produced by the service, with err
    /// set alongside.
    /// </summary>
    public System.Guid[] DeleteAnnotations(out OSIsoft.AF.Service.dcServerError err, int clientVersion, OSIsoft.AF.Service.dcAnnotation[] annotations) {
        return base.Channel.DeleteAnnotations(out err, clientVersion, annotations);
    }
    
    public System.IAsyncResult BeginDeleteAnnotations(int clientVersion, OSIsoft.AF.Service.dcAnnotation[] annotations, System.AsyncCallback callback, object asyncState) {
        return base.Channel.BeginDeleteAnnotations(clientVersion, annotations, callback, asyncState);
    }
    
    /// <summary>
    /// Completes BeginDeleteAnnotations, yielding the Guid array and err.
    /// </summary>
    public System.Guid[] EndDeleteAnnotations(out OSIsoft.AF.Service.dcServerError err, System.IAsyncResult result) {
        return base.Channel.EndDeleteAnnotations(out err, result);
    }
    
    /// <summary>
    /// Reads a single dcFile for objectID; compare GetFiles, which batches several identities and
    /// adds a returnData flag.
    /// </summary>
    public OSIsoft.AF.Service.dcFile GetFile(out OSIsoft.AF.Service.dcServerError err, int clientVersion, OSIsoft.AF.Service.dcObjectIdentity objectID) {
        return base.Channel.GetFile(out err, clientVersion, objectID);
    }
    
    public System.IAsyncResult BeginGetFile(int clientVersion, OSIsoft.AF.Service.dcObjectIdentity objectID, System.AsyncCallback callback, object asyncState) {
        return base.Channel.BeginGetFile(clientVersion, objectID, callback, asyncState);
    }
    
    public OSIsoft.AF.Service.dcFile EndGetFile(out OSIsoft.AF.Service.dcServerError err, System.IAsyncResult result) {
        return base.Channel.EndGetFile(out err, result);
    }
    
    /// <summary>
    /// Batch file read; returnData is forwarded unchanged, so what the returned dcFile entries hold
    /// for either setting is decided by the service, not here.
    /// </summary>
    public OSIsoft.AF.Service.dcFile[] GetFiles(out OSIsoft.AF.Service.dcServerError err, int clientVersion, OSIsoft.AF.Service.dcObjectIdentity[] objectIDs, bool returnData) {
        return base.Channel.GetFiles(out err, clientVersion, objectIDs, returnData);
    }
    
    public System.IAsyncResult BeginGetFiles(int clientVersion, OSIsoft.AF.Service.dcObjectIdentity[] objectIDs, bool returnData, System.AsyncCallback callback, object asyncState) {
        return base.Channel.BeginGetFiles(clientVersion, objectIDs, returnData, callback, asyncState);
    }
    
    public OSIsoft.AF.Service.dcFile[] EndGetFiles(out OSIsoft.AF.Service.dcServerError err, System.IAsyncResult result) {
        return base.Channel.EndGetFiles(out err, result);
    }
    
    /// <summary>
    /// Sends changed files and deleted identities together in one call; the result is only a
    /// dcServerError, with no per-item output.
    /// </summary>
    public OSIsoft.AF.Service.dcServerError ApplyChangesFile(int clientVersion, OSIsoft.AF.Service.dcFile[] changed, OSIsoft.AF.Service.dcObjectIdentity[] deleted) {
        return base.Channel.ApplyChangesFile(clientVersion, changed, deleted);
    }
    
    public System.IAsyncResult BeginApplyChangesFile(int clientVersion, OSIsoft.AF.Service.dcFile[] changed, OSIsoft.AF.Service.dcObjectIdentity[] deleted, System.AsyncCallback callback, object asyncState) {
        return base.Channel.BeginApplyChangesFile(clientVersion, changed, deleted, callback, asyncState);
    }
    
    public OSIsoft.AF.Service.dcServerError EndApplyChangesFile(System.IAsyncResult result) {
        return base.Channel.EndApplyChangesFile(result);
    }
    
    /// <summary>
    /// Lists files under parent changed since sinceTime; besides the array and err it returns
    /// bFullUpdate and returnTime, all three out values set by the one round trip.
    /// </summary>
    public OSIsoft.AF.Service.dcFile[] GetFileList(out bool bFullUpdate, out System.DateTime returnTime, out OSIsoft.AF.Service.dcServerError err, int clientVersion, OSIsoft.AF.Service.dcObjectIdentity parent, System.DateTime sinceTime, OSIsoft.AF.Service.dcQueryOptions query) {
        return base.Channel.GetFileList(out bFullUpdate, out returnTime, out err, clientVersion, parent, sinceTime, query);
    }
    
    public System.IAsyncResult BeginGetFileList(int clientVersion, OSIsoft.AF.Service.dcObjectIdentity parent, System.DateTime sinceTime, OSIsoft.AF.Service.dcQueryOptions query, System.AsyncCallback callback, object asyncState) {
        return base.Channel.BeginGetFileList(clientVersion, parent, sinceTime, query, callback, asyncState);
    }
    
    /// <summary>
    /// Completes BeginGetFileList; out parameters appear in the same order as the sync form:
    /// bFullUpdate, returnTime, err.
    /// </summary>
    public OSIsoft.AF.Service.dcFile[] EndGetFileList(out bool bFullUpdate, out System.DateTime returnTime, out OSIsoft.AF.Service.dcServerError err, System.IAsyncResult result) {
        return base.Channel.EndGetFileList(out bFullUpdate, out returnTime, out err, result);
    }
    
    /// <summary>
    /// Reads one model as of queryDate; checkOut and machineName go through untouched, and
    /// checkedOutObjects is an extra out array returned with the model and err.
    /// </summary>
    public OSIsoft.AF.Service.dcModel GetModel(out OSIsoft.AF.Service.dcObjectIdentity[] checkedOutObjects, out OSIsoft.AF.Service.dcServerError err, int clientVersion, OSIsoft.AF.Service.dcObjectIdentity objectID, System.DateTime queryDate, bool checkOut, string machineName) {
        return base.Channel.GetModel(out checkedOutObjects, out err, clientVersion, objectID, queryDate, checkOut, machineName);
    }
    
    /// <summary>
    /// Example of the pattern: r = BeginGetModel(v, id, date, true, name, cb, state) returns at
    /// once, and later EndGetModel(out objs, out err, r) yields the model.
    /// </summary>
    public System.IAsyncResult BeginGetModel(int clientVersion, OSIsoft.AF.Service.dcObjectIdentity objectID, System.DateTime queryDate, bool checkOut, string machineName, System.AsyncCallback callback, object asyncState) {
        return base.Channel.BeginGetModel(clientVersion, objectID, queryDate, checkOut, machineName, callback, asyncState);
    }
    
    public OSIsoft.AF.Service.dcModel EndGetModel(out OSIsoft.AF.Service.dcObjectIdentity[] checkedOutObjects, out OSIsoft.AF.Service.dcServerError err, System.IAsyncResult result) {
        return base.Channel.EndGetModel(out checkedOutObjects, out err, result);
    }
    
    /// <summary>
    /// Batch model read without a checkOut argument; GetModels2 is the variant that also passes
    /// checkOut.
    /// </summary>
    public OSIsoft.AF.Service.dcModel[] GetModels(out OSIsoft.AF.Service.dcServerError err, int clientVersion, OSIsoft.AF.Service.dcObjectIdentity[] objectIDs, System.DateTime queryDate, string machineName) {
        return base.Channel.GetModels(out err, clientVersion, objectIDs, queryDate, machineName);
    }
    
    public System.IAsyncResult BeginGetModels(int clientVersion, OSIsoft.AF.Service.dcObjectIdentity[] objectIDs, System.DateTime queryDate, string machineName, System.AsyncCallback callback, object asyncState) {
        return base.Channel.BeginGetModels(clientVersion, objectIDs, queryDate, machineName, callback, asyncState);
    }
    
    public OSIsoft.AF.Service.dcModel[] EndGetModels(out OSIsoft.AF.Service.dcServerError err, System.IAsyncResult result) {
        return base.Channel.EndGetModels(out err, result);
    }
    
    /// <summary>
    /// Same as GetModels but with checkOut inserted before machineName; the two are separate
    /// contract operations, not overloads of one.
    /// </summary>
    public OSIsoft.AF.Service.dcModel[] GetModels2(out OSIsoft.AF.Service.dcServerError err, int clientVersion, OSIsoft.AF.Service.dcObjectIdentity[] objectIDs, System.DateTime queryDate, bool checkOut, string machineName) {
        return base.Channel.GetModels2(out err, clientVersion, objectIDs, queryDate, checkOut, machineName);
    }
    
    public System.IAsyncResult BeginGetModels2(int clientVersion, OSIsoft.AF.Service.dcObjectIdentity[] objectIDs, System.DateTime queryDate, bool checkOut, string machineName, System.AsyncCallback callback, object asyncState) {
        return base.Channel.BeginGetModels2(clientVersion, objectIDs, queryDate, checkOut, machineName, callback, asyncState);
    }
    
    public OSIsoft.AF.Service.dcModel[] EndGetModels2(out OSIsoft.AF.Service.dcServerError err, System.IAsyncResult result) {
        return base.Channel.EndGetModels2(out err, result);
    }
    
    /// <summary>
    /// Applies changed models and deletions in one call and returns an int array from the service;
    /// err carries the error object.
    /// </summary>
    public int[] ApplyChangesModel(out OSIsoft.AF.Service.dcServerError err, int clientVersion, OSIsoft.AF.Service.dcModel[] changed, OSIsoft.AF.Service.dcObjectIdentity[] deleteModels, string machineName) {
        return base.Channel.ApplyChangesModel(out err, clientVersion, changed, deleteModels, machineName);
    }
    
    public System.IAsyncResult BeginApplyChangesModel(int clientVersion, OSIsoft.AF.Service.dcModel[] changed, OSIsoft.AF.Service.dcObjectIdentity[] deleteModels, string machineName, System.AsyncCallback callback, object asyncState) {
        return base.Channel.BeginApplyChangesModel(clientVersion, changed, deleteModels, machineName, callback, asyncState);
    }
    
    public int[] EndApplyChangesModel(out OSIsoft.AF.Service.dcServerError err, System.IAsyncResult result) {
        return base.Channel.EndApplyChangesModel(out err, result);
    }
    
    /// <summary>
    /// Like ApplyChangesModel but a different contract operation, and it adds the out flag
    /// bCheckedInUOMDatabase reported alongside the int array and err.
    /// </summary>
    public int[] CheckInModel(out bool bCheckedInUOMDatabase, out OSIsoft.AF.Service.dcServerError err, int clientVersion, OSIsoft.AF.Service.dcModel[] changed, OSIsoft.AF.Service.dcObjectIdentity[] deleteModels, string machineName) {
        return base.Channel.CheckInModel(out bCheckedInUOMDatabase, out err, clientVersion, changed, deleteModels, machineName);
    }
    
    public System.IAsyncResult BeginCheckInModel(int clientVersion, OSIsoft.AF.Service.dcModel[] changed, OSIsoft.AF.Service.dcObjectIdentity[] deleteModels, string machineName, System.AsyncCallback callback, object asyncState) {
        return base.Channel.BeginCheckInModel(clientVersion, changed, deleteModels, machineName, callback, asyncState);
    }
    
    /// <summary>
    /// Completes BeginCheckInModel; bCheckedInUOMDatabase, err and the int array all come from this
    /// call.
    /// </summary>
    public int[] EndCheckInModel(out bool bCheckedInUOMDatabase, out OSIsoft.AF.Service.dcServerError err, System.IAsyncResult result) {
        return base.Channel.EndCheckInModel(out bCheckedInUOMDatabase, out err, result);
    }
    
    /// <summary>
    /// Sends one model with startVersion, effectiveDate and comment and returns a dcModel from the
    /// service rather than echoing the argument.
    /// </summary>
    public OSIsoft.AF.Service.dcModel CreateVersionModel(out OSIsoft.AF.Service.dcServerError err, int clientVersion, OSIsoft.AF.Service.dcModel changed, System.Guid startVersion, System.DateTime effectiveDate, string comment) {
        return base.Channel.CreateVersionModel(out err, clientVersion, changed, startVersion, effectiveDate, comment);
    }
    
    public System.IAsyncResult BeginCreateVersionModel(int clientVersion, OSIsoft.AF.Service.dcModel changed, System.Guid startVersion, System.DateTime effectiveDate, string comment, System.AsyncCallback callback, object asyncState) {
        return base.Channel.BeginCreateVersionModel(clientVersion, changed, startVersion, effectiveDate, comment, callback, asyncState);
    }
    
    public OSIsoft.AF.Service.dcModel EndCreateVersionModel(out OSIsoft.AF.Service.dcServerError err, System.IAsyncResult result) {
        return base.Channel.EndCreateVersionModel(out err, result);
    }
    
    /// <summary>
    /// Reads one notification; checkOut and machineName are forwarded the same way as in GetModel,
    /// but no list of checked-out objects is returned.
    /// </summary>
    public OSIsoft.AF.Service.dcNotification GetNotification(out OSIsoft.AF.Service.dcServerError err, int clientVersion, OSIsoft.AF.Service.dcObjectIdentity objectID, bool checkOut, string machineName) {
        return base.Channel.GetNotification(out err, clientVersion, objectID, checkOut, machineName);
    }
    
    public System.IAsyncResult BeginGetNotification(int clientVersion, OSIsoft.AF.Service.dcObjectIdentity objectID, bool checkOut, string machineName, System.AsyncCallback callback, object asyncState) {
        return base.Channel.BeginGetNotification(clientVersion, objectID, checkOut, machineName, callback, asyncState);
    }
    
    public OSIsoft.AF.Service.dcNotification EndGetNotification(out OSIsoft.AF.Service.dcServerError err, System.IAsyncResult result) {
        return base.Channel.EndGetNotification(out err, result);
    }
    
    /// <summary>
    /// Batch form of GetNotification taking an array of identities with the same checkOut and
    /// machineName for all of them.
    /// </summary>
    public OSIsoft.AF.Service.dcNotification[] GetNotifications(out OSIsoft.AF.Service.dcServerError err, int clientVersion, OSIsoft.AF.Service.dcObjectIdentity[] objectIDs, bool checkOut, string machineName) {
        return base.Channel.GetNotifications(out err, clientVersion, objectIDs, checkOut, machineName);
    }
    
    public System.IAsyncResult BeginGetNotifications(int clientVersion, OSIsoft.AF.Service.dcObjectIdentity[] objectIDs, bool checkOut, string machineName, System.AsyncCallback callback, object asyncState) {
        return base.Channel.BeginGetNotifications(clientVersion, objectIDs, checkOut, machineName, callback, asyncState);
    }
    
    public OSIsoft.AF.Service.dcNotification[] EndGetNotifications(out OSIsoft.AF.Service.dcServerError err, System.IAsyncResult result) {
        return base.Channel.EndGetNotifications(out err, result);
    }
    
    /// <summary>
    /// Reads lighter header records for a batch of notifications; no checkOut or machineName is
    /// sent.
    /// </summary>
    public OSIsoft.AF.Service.dcNotificationHeader[] GetNotificationHeaders(out OSIsoft.AF.Service.dcServerError err, int clientVersion, OSIsoft.AF.Service.dcObjectIdentity[] objectIDs) {
        return base.Channel.GetNotificationHeaders(out err, clientVersion, objectIDs);
    }
    
    public System.IAsyncResult BeginGetNotificationHeaders(int clientVersion, OSIsoft.AF.Service.dcObjectIdentity[] objectIDs, System.AsyncCallback callback, object asyncState) {
        return base.Channel.BeginGetNotificationHeaders(clientVersion, objectIDs, callback, asyncState);
    }
    
    public OSIsoft.AF.Service.dcNotificationHeader[] EndGetNotificationHeaders(out OSIsoft.AF.Service.dcServerError err, System.IAsyncResult result) {
        return base.Channel.EndGetNotificationHeaders(out err, result);
    }
    
    /// <summary>
    /// Applies changed notifications and deletions in one blocking call and returns an int array
    /// with err, mirroring ApplyChangesModel's shape.
    /// </summary>
    public int[] ApplyChangesNotification(out OSIsoft.AF.Service.dcServerError err, int clientVersion, OSIsoft.AF.Service.dcNotification[] changed, OSIsoft.AF.Service.dcObjectIdentity[] deleted, string machineName) {
        return base.Channel.ApplyChangesNotification(out err, clientVersion, changed, deleted, machineName);
    }
}
