/*
 * Passes requests for event frame references, assemblies, libraries, attribute and analysis
 * values, change tracking and security descriptors to a remote service through the WCF channel
 * that ClientBase supplies. Each operation comes as a blocking call, a Begin method that returns
 * an IAsyncResult, and an End method that turns that IAsyncResult into the reply, following the
 * .NET asynchronous programming model. Every body is one call on this.Channel with the same
 * arguments in the same order. The class keeps no fields, so any state carried between calls
 * belongs to the server or to the caller. Server errors come back as a dcServerError value, either
 * as the return value or through an out parameter, while failures of the channel itself surface as
 * WCF exceptions.
 */
using OSIsoft.AF.Service;
using System;
using System.ServiceModel;
namespace OSIsoft.AF.Service
{
    internal partial class AFServerClient : ClientBase<IAFServer>, IAFServer
    {
        /// <summary>
        /// Completes an asynchronous lookup of headers by path. The result argument has to be the
        /// IAsyncResult returned by the matching Begin call on this client. The headers and err are
        /// produced only when the channel's End call finishes, and that call waits if the reply has
        /// not yet arrived.
        /// </summary>
        public dcEventFramePathHeader[] EndGetEventFrameHeadersByPath(out dcServerError err,  IAsyncResult result)
        {
            return this.Channel.EndGetEventFrameHeadersByPath(out err, result);
        }

        /// <summary>
        /// Returns two things from one request: the headers as the return value and the reference
        /// information through eventFrameReferences. The ids array and queryTime reach the server
        /// exactly as given. There is no null or empty-array check here, so an empty ids array
        /// still makes a round trip.
        /// </summary>
        public dcEventFrameHeader[] LoadEventFrameReferences(out dcReferenceInformation[] eventFrameReferences,  out dcServerError err,  int clientVersion,  Guid[] ids,  DateTime queryTime)
        {
            return this.Channel.LoadEventFrameReferences(out eventFrameReferences, out err, clientVersion, ids, queryTime);
        }

        /// <summary>
        /// A Begin signature cannot carry out parameters, so the headers, references and err of
        /// this request are available only from EndLoadEventFrameReferences. The callback runs when
        /// the reply is ready. asyncState is handed back through the AsyncState property of the
        /// returned IAsyncResult, which lets the callback find its context.
        /// </summary>
        public IAsyncResult BeginLoadEventFrameReferences(int clientVersion,  Guid[] ids,  DateTime queryTime,  AsyncCallback callback,  object asyncState)
        {
            return this.Channel.BeginLoadEventFrameReferences(clientVersion, ids, queryTime, callback, asyncState);
        }

        /// <summary>
        /// The out parameters come in the same order as in the blocking LoadEventFrameReferences,
        /// so code that switches between the blocking and asynchronous forms can keep its variable
        /// bindings.
        /// </summary>
        public dcEventFrameHeader[] EndLoadEventFrameReferences(out dcReferenceInformation[] eventFrameReferences,  out dcServerError err,  IAsyncResult result)
        {
            return this.Channel.EndLoadEventFrameReferences(out eventFrameReferences, out err, result);
        }

        /// <summary>
        /// Takes one identity and returns one dcAssembly. DownloadAssemblies below takes the same
        /// single identity and returns an array, so the caller picks between them by the shape of
        /// result it wants. The server error arrives through err, not as an exception.
        /// </summary>
        public dcAssembly DownloadAssembly(out dcServerError err,  int clientVersion,  dcObjectIdentity assembly)
        {
            return this.Channel.DownloadAssembly(out err, clientVersion, assembly);
        }

        /// <summary>
        /// Starts the single-assembly download. The assembly identity is captured in the request
        /// now, so changing the caller's object after this returns does not change what was asked
        /// for.
        /// </summary>
        public IAsyncResult BeginDownloadAssembly(int clientVersion,  dcObjectIdentity assembly,  AsyncCallback callback,  object asyncState)
        {
            return this.Channel.BeginDownloadAssembly(clientVersion, assembly, callback, asyncState);
        }

        public dcAssembly EndDownloadAssembly(out dcServerError err,  IAsyncResult result)
        {
            return this.Channel.EndDownloadAssembly(out err, result);
        }

        /// <summary>
        /// Same inputs as DownloadAssembly, but the reply is an array of assemblies. How many
        /// entries come back is decided by the server, because nothing here filters or limits the
        /// array.
        /// </summary>
        public dcAssembly[] DownloadAssemblies(out dcServerError err,  int clientVersion,  dcObjectIdentity assembly)
        {
            return this.Channel.DownloadAssemblies(out err, clientVersion, assembly);
        }

        /// <summary>
        /// Begin half of the array download. Its IAsyncResult must be given to
        /// EndDownloadAssemblies, not to EndDownloadAssembly, because each End is paired with its
        /// own Begin on the channel.
        /// </summary>
        public IAsyncResult BeginDownloadAssemblies(int clientVersion,  dcObjectIdentity assembly,  AsyncCallback callback,  object asyncState)
        {
            return this.Channel.BeginDownloadAssemblies(clientVersion, assembly, callback, asyncState);
        }

        public dcAssembly[] EndDownloadAssemblies(out dcServerError err,  IAsyncResult result)
        {
            return this.Channel.EndDownloadAssemblies(out err, result);
        }

        /// <summary>
        /// An upload returns a dcObjectIdentity, the same type that DownloadAssembly and
        /// RemoveAssembly take. The identity is not stored here, so a caller that needs it later
        /// must keep it.
        /// </summary>
        public dcObjectIdentity UploadAssembly(out dcServerError err,  int clientVersion,  dcAssembly assembly)
        {
            return this.Channel.UploadAssembly(out err, clientVersion, assembly);
        }

        /// <summary>
        /// Sends the whole dcAssembly in the request message. Its size therefore counts against
        /// whatever message limits the channel's binding sets.
        /// </summary>
        public IAsyncResult BeginUploadAssembly(int clientVersion,  dcAssembly assembly,  AsyncCallback callback,  object asyncState)
        {
            return this.Channel.BeginUploadAssembly(clientVersion, assembly, callback, asyncState);
        }

        public dcObjectIdentity EndUploadAssembly(out dcServerError err,  IAsyncResult result)
        {
            return this.Channel.EndUploadAssembly(out err, result);
        }

        /// <summary>
        /// Unlike most calls here, the only result is the error object itself. That is why
        /// EndRemoveAssembly needs no out parameter and takes just the IAsyncResult.
        /// </summary>
        public dcServerError RemoveAssembly(int clientVersion,  dcObjectIdentity assembly)
        {
            return this.Channel.RemoveAssembly(clientVersion, assembly);
        }

        public IAsyncResult BeginRemoveAssembly(int clientVersion,  dcObjectIdentity assembly,  AsyncCallback callback,  object asyncState)
        {
            return this.Channel.BeginRemoveAssembly(clientVersion, assembly, callback, asyncState);
        }

        public dcServerError EndRemoveAssembly(IAsyncResult result)
        {
            return this.Channel.EndRemoveAssembly(result);
        }

        /// <summary>
        /// machineName is whatever string the caller passes. Nothing here fills it in from the
        /// local environment, so a null or empty value goes to the server as it stands.
        /// </summary>
        public dcLibrary GetLibrary(out dcServerError err,  int clientVersion,  dcObjectIdentity objectID,  string machineName)
        {
            return this.Channel.GetLibrary(out err, clientVersion, objectID, machineName);
        }

        public IAsyncResult BeginGetLibrary(int clientVersion,  dcObjectIdentity objectID,  string machineName,  AsyncCallback callback,  object asyncState)
        {
            return this.Channel.BeginGetLibrary(clientVersion, objectID, machineName, callback, asyncState);
        }

        public dcLibrary EndGetLibrary(out dcServerError err,  IAsyncResult result)
        {
            return this.Channel.EndGetLibrary(out err, result);
        }

        /// <summary>
        /// Fetches several libraries in one request. The returned array is built by the server, so
        /// its length and order are whatever the service sends; nothing here matches them against
        /// objectIDs.
        /// </summary>
        public dcLibrary[] GetLibraries(out dcServerError err,  int clientVersion,  dcObjectIdentity[] objectIDs,  string machineName)
        {
            return this.Channel.GetLibraries(out err, clientVersion, objectIDs, machineName);
        }

        public IAsyncResult BeginGetLibraries(int clientVersion,  dcObjectIdentity[] objectIDs,  string machineName,  AsyncCallback callback,  object asyncState)
        {
            return this.Channel.BeginGetLibraries(clientVersion, objectIDs, machineName, callback, asyncState);
        }

        public dcLibrary[] EndGetLibraries(out dcServerError err,  IAsyncResult result)
        {
            return this.Channel.EndGetLibraries(out err, result);
        }

        /// <summary>
        /// Sends changed and deleted libraries together, along with the bUpdateLibraryData flag, in
        /// one request. The single dcServerError returned is the only result for the whole batch,
        /// so a caller cannot tell from it which element, if any, failed.
        /// </summary>
        public dcServerError ApplyChangesLibrary(int clientVersion,  dcLibrary[] changed,  dcObjectIdentity[] deleted,  bool bUpdateLibraryData,  string machineName)
        {
            return this.Channel.ApplyChangesLibrary(clientVersion, changed, deleted, bUpdateLibraryData, machineName);
        }

        /// <summary>
        /// Asynchronous form of the batch apply. The changed and deleted arrays become part of the
        /// request when Begin is called, before any reply.
        /// </summary>
        public IAsyncResult BeginApplyChangesLibrary(int clientVersion,  dcLibrary[] changed,  dcObjectIdentity[] deleted,  bool bUpdateLibraryData,  string machineName,  AsyncCallback callback,  object asyncState)
        {
            return this.Channel.BeginApplyChangesLibrary(clientVersion, changed, deleted, bUpdateLibraryData, machineName, callback, asyncState);
        }

        public dcServerError EndApplyChangesLibrary(IAsyncResult result)
        {
            return this.Channel.EndApplyChangesLibrary(result);
        }

        /// <summary>
        /// Besides the list, the server returns bFullUpdate and returnTime through out parameters.
        /// This class stores neither, so any value to pass as sinceTime on a later call has to be
        /// kept by the caller. The query options object is forwarded without inspection.
        /// </summary>
        public dcLibrary[] GetLibraryList(out bool bFullUpdate,  out DateTime returnTime,  out dcServerError err,  int clientVersion,  dcObjectIdentity parent,  DateTime sinceTime,  dcQueryOptions query)
        {
            return this.Channel.GetLibraryList(out bFullUpdate, out returnTime, out err, clientVersion, parent, sinceTime, query);
        }

        public IAsyncResult BeginGetLibraryList(int clientVersion,  dcObjectIdentity parent,  DateTime sinceTime,  dcQueryOptions query,  AsyncCallback callback,  object asyncState)
        {
            return this.Channel.BeginGetLibraryList(clientVersion, parent, sinceTime, query, callback, asyncState);
        }

        /// <summary>
        /// The out parameters come in the same order as in the blocking GetLibraryList:
        /// bFullUpdate, returnTime, then err. Code bound by position must keep that order.
        /// </summary>
        public dcLibrary[] EndGetLibraryList(out bool bFullUpdate,  out DateTime returnTime,  out dcServerError err,  IAsyncResult result)
        {
            return this.Channel.EndGetLibraryList(out bFullUpdate, out returnTime, out err, result);
        }

        /// <summary>
        /// Reads one value selected by an object identity and two Guids. Guid.Empty is not treated
        /// specially here and is sent like any other Guid.
        /// </summary>
        public dcValue GetValue(out dcServerError err,  int clientVersion,  dcObjectIdentity objectID,  Guid versionID,  Guid attributeID)
        {
            return this.Channel.GetValue(out err, clientVersion, objectID, versionID, attributeID);
        }

        public IAsyncResult BeginGetValue(int clientVersion,  dcObjectIdentity objectID,  Guid versionID,  Guid attributeID,  AsyncCallback callback,  object asyncState)
        {
            return this.Channel.BeginGetValue(clientVersion, objectID, versionID, attributeID, callback, asyncState);
        }

        public dcValue EndGetValue(out dcServerError err,  IAsyncResult result)
        {
            return this.Channel.EndGetValue(out err, result);
        }

        /// <summary>
        /// objectIDs and dataReferences are two separate arrays, and their lengths are not
        /// compared. For example, three ids with two references reach the server exactly so, and
        /// pairing them up is left to the service.
        /// </summary>
        public dcServerError SetDRs(int clientVersion,  dcObjectIdentity[] objectIDs,  dcDataReference[] dataReferences)
        {
            return this.Channel.SetDRs(clientVersion, objectIDs, dataReferences);
        }

        public IAsyncResult BeginSetDRs(int clientVersion,  dcObjectIdentity[] objectIDs,  dcDataReference[] dataReferences,  AsyncCallback callback,  object asyncState)
        {
            return this.Channel.BeginSetDRs(clientVersion, objectIDs, dataReferences, callback, asyncState);
        }

        public dcServerError EndSetDRs(IAsyncResult result)
        {
            return this.Channel.EndSetDRs(result);
        }

        /// <summary>
        /// Like GetValue but for arrays of objects and attribute ids. Both arrays are forwarded
        /// without a length check, and the result array is whatever the server returns.
        /// </summary>
        public dcValue[] GetValues(out dcServerError err,  int clientVersion,  dcObjectIdentity[] objectIDs,  Guid[] attributeIDs)
        {
            return this.Channel.GetValues(out err, clientVersion, objectIDs, attributeIDs);
        }

        public IAsyncResult BeginGetValues(int clientVersion,  dcObjectIdentity[] objectIDs,  Guid[] attributeIDs,  AsyncCallback callback,  object asyncState)
        {
            return this.Channel.BeginGetValues(clientVersion, objectIDs, attributeIDs, callback, asyncState);
        }

        public dcValue[] EndGetValues(out dcServerError err,  IAsyncResult result)
        {
            return this.Channel.EndGetValues(out err, result);
        }

        /// <summary>
        /// upn, sid and groups are taken from the arguments only. This method does not derive them
        /// from the current Windows identity or from the channel credentials. The identity byte and
        /// the searchSandbox flag are passed through, and their meaning is set by the service
        /// contract.
        /// </summary>
        public dcValue[] GetAttributeValues(out dcServerError err,  int clientVersion,  byte identity,  dcAttributeValueQueryID[] objectIds,  DateTime queryDate,  bool searchSandbox,  string upn,  string sid,  string[] groups)
        {
            return this.Channel.GetAttributeValues(out err, clientVersion, identity, objectIds, queryDate, searchSandbox, upn, sid, groups);
        }

        /// <summary>
        /// The Begin form takes the same identity strings. Because they become part of the request
        /// here, changing the caller's groups array after this returns does not affect the call.
        /// </summary>
        public IAsyncResult BeginGetAttributeValues(int clientVersion,  byte identity,  dcAttributeValueQueryID[] objectIds,  DateTime queryDate,  bool searchSandbox,  string upn,  string sid,  string[] groups,  AsyncCallback callback,  object asyncState)
        {
            return this.Channel.BeginGetAttributeValues(clientVersion, identity, objectIds, queryDate, searchSandbox, upn, sid, groups, callback, asyncState);
        }

        public dcValue[] EndGetAttributeValues(out dcServerError err,  IAsyncResult result)
        {
            return this.Channel.EndGetAttributeValues(out err, result);
        }

        /// <summary>
        /// Writing and deleting share one call: bDeleteValue travels with newValue. The outcome is
        /// reported only through the returned dcServerError.
        /// </summary>
        public dcServerError SetValue(int clientVersion,  dcObjectIdentity objectID,  dcValue newValue,  bool bDeleteValue)
        {
            return this.Channel.SetValue(clientVersion, objectID, newValue, bDeleteValue);
        }

        public IAsyncResult BeginSetValue(int clientVersion,  dcObjectIdentity objectID,  dcValue newValue,  bool bDeleteValue,  AsyncCallback callback,  object asyncState)
        {
            return this.Channel.BeginSetValue(clientVersion, objectID, newValue, bDeleteValue, callback, asyncState);
        }

        public dcServerError EndSetValue(IAsyncResult result)
        {
            return this.Channel.EndSetValue(result);
        }

        /// <summary>
        /// Bulk write that uses three parallel arrays. Their lengths are not checked here, so two
        /// ids, two values and one delete flag are sent exactly like that. A null bDeleteValues
        /// array is forwarded unchanged as well.
        /// </summary>
        public dcServerError SetValues(int clientVersion,  dcObjectIdentity[] objectIDs,  dcValue[] values,  bool[] bDeleteValues)
        {
            return this.Channel.SetValues(clientVersion, objectIDs, values, bDeleteValues);
        }

        /// <summary>
        /// The asynchronous bulk write captures all three arrays when Begin is called. Its outcome,
        /// a dcServerError, is obtained only from EndSetValues.
        /// </summary>
        public IAsyncResult BeginSetValues(int clientVersion,  dcObjectIdentity[] objectIDs,  dcValue[] values,  bool[] bDeleteValues,  AsyncCallback callback,  object asyncState)
        {
            return this.Channel.BeginSetValues(clientVersion, objectIDs, values, bDeleteValues, callback, asyncState);
        }

        public dcServerError EndSetValues(IAsyncResult result)
        {
            return this.Channel.EndSetValues(result);
        }

        /// <summary>
        /// Reads analysis values between startTime and endTime under a searchMode byte. The meaning
        /// of searchMode belongs to the service. NumRequested is not clamped, so zero or a negative
        /// count goes to the server as given.
        /// </summary>
        public dcValue[] GetAnalysisValueRangeMode(out dcServerError err,  int clientVersion,  Guid analysisID,  Guid attributeID,  byte searchMode,  DateTime startTime,  DateTime endTime,  int NumRequested)
        {
            return this.Channel.GetAnalysisValueRangeMode(out err, clientVersion, analysisID, attributeID, searchMode, startTime, endTime, NumRequested);
        }

        public IAsyncResult BeginGetAnalysisValueRangeMode(int clientVersion,  Guid analysisID,  Guid attributeID,  byte searchMode,  DateTime startTime,  DateTime endTime,  int NumRequested,  AsyncCallback callback,  object asyncState)
        {
            return this.Channel.BeginGetAnalysisValueRangeMode(clientVersion, analysisID, attributeID, searchMode, startTime, endTime, NumRequested, callback, asyncState);
        }

        public dcValue[] EndGetAnalysisValueRangeMode(out dcServerError err,  IAsyncResult result)
        {
            return this.Channel.EndGetAnalysisValueRangeMode(out err, result);
        }

        /// <summary>
        /// Differs from the Mode variant above by taking a start time and a forward flag instead of
        /// an end time and search mode. It is a separate contract operation, not a wrapper around
        /// that variant.
        /// </summary>
        public dcValue[] GetAnalysisValueRange(out dcServerError err,  int clientVersion,  Guid analysisID,  Guid attributeID,  DateTime startTime,  bool forward,  int NumRequested)
        {
            return this.Channel.GetAnalysisValueRange(out err, clientVersion, analysisID, attributeID, startTime, forward, NumRequested);
        }

        public IAsyncResult BeginGetAnalysisValueRange(int clientVersion,  Guid analysisID,  Guid attributeID,  DateTime startTime,  bool forward,  int NumRequested,  AsyncCallback callback,  object asyncState)
        {
            return this.Channel.BeginGetAnalysisValueRange(clientVersion, analysisID, attributeID, startTime, forward, NumRequested, callback, asyncState);
        }

        public dcValue[] EndGetAnalysisValueRange(out dcServerError err,  IAsyncResult result)
        {
            return this.Channel.EndGetAnalysisValueRange(out err, result);
        }

        /// <summary>
        /// Returns the changes under parentID together with a returnTime. Because nothing is cached
        /// here, the caller keeps returnTime if it wants a later query to start where this one
        /// ended. numRequested and the type byte are forwarded unchanged.
        /// </summary>
        public dcObjectChange[] FindChanges(out DateTime returnTime,  out dcServerError err,  int clientVersion,  dcObjectIdentity parentID,  int numRequested,  byte type,  DateTime sinceTime,  bool searchSandBox)
        {
            return this.Channel.FindChanges(out returnTime, out err, clientVersion, parentID, numRequested, type, sinceTime, searchSandBox);
        }

        public IAsyncResult BeginFindChanges(int clientVersion,  dcObjectIdentity parentID,  int numRequested,  byte type,  DateTime sinceTime,  bool searchSandBox,  AsyncCallback callback,  object asyncState)
        {
            return this.Channel.BeginFindChanges(clientVersion, parentID, numRequested, type, sinceTime, searchSandBox, callback, asyncState);
        }

        public dcObjectChange[] EndFindChanges(out DateTime returnTime,  out dcServerError err,  IAsyncResult result)
        {
            return this.Channel.EndFindChanges(out returnTime, out err, result);
        }

        /// <summary>
        /// Adds a long sinceID going in and a returnID coming out, next to the time-based pair.
        /// Both the id and the time have to be tracked by the caller between calls, because this
        /// class holds neither.
        /// </summary>
        public dcObjectChange[] FindChangesRID(out long returnID,  out DateTime returnTime,  out dcServerError err,  int clientVersion,  dcObjectIdentity parentID,  int numRequested,  byte type,  long sinceID,  DateTime sinceTime,  bool searchSandBox)
        {
            return this.Channel.FindChangesRID(out returnID, out returnTime, out err, clientVersion, parentID, numRequested, type, sinceID, sinceTime, searchSandBox);
        }

        public IAsyncResult BeginFindChangesRID(int clientVersion,  dcObjectIdentity parentID,  int numRequested,  byte type,  long sinceID,  DateTime sinceTime,  bool searchSandBox,  AsyncCallback callback,  object asyncState)
        {
            return this.Channel.BeginFindChangesRID(clientVersion, parentID, numRequested, type, sinceID, sinceTime, searchSandBox, callback, asyncState);
        }

        public dcObjectChange[] EndFindChangesRID(out long returnID,  out DateTime returnTime,  out dcServerError err,  IAsyncResult result)
        {
            return this.Channel.EndFindChangesRID(out returnID, out returnTime, out err, result);
        }

        /// <summary>
        /// Extends FindChangesRID with a separate sandbox counter: sinceSandboxID in and
        /// returnSandboxID out. This gives two ids and one time to carry forward between calls.
        /// </summary>
        public dcObjectChange[] FindChangesRID2(out long returnID,  out long returnSandboxID,  out DateTime returnTime,  out dcServerError err,  int clientVersion,  dcObjectIdentity parentID,  int numRequested,  byte type,  long sinceID,  long sinceSandboxID,  DateTime sinceTime,  bool searchSandBox)
        {
            return this.Channel.FindChangesRID2(out returnID, out returnSandboxID, out returnTime, out err, clientVersion, parentID, numRequested, type, sinceID, sinceSandboxID, sinceTime, searchSandBox);
        }

        public IAsyncResult BeginFindChangesRID2(int clientVersion,  dcObjectIdentity parentID,  int numRequested,  byte type,  long sinceID,  long sinceSandboxID,  DateTime sinceTime,  bool searchSandBox,  AsyncCallback callback,  object asyncState)
        {
            return this.Channel.BeginFindChangesRID2(clientVersion, parentID, numRequested, type, sinceID, sinceSandboxID, sinceTime, searchSandBox, callback, asyncState);
        }

        public dcObjectChange[] EndFindChangesRID2(out long returnID,  out long returnSandboxID,  out DateTime returnTime,  out dcServerError err,  IAsyncResult result)
        {
            return this.Channel.EndFindChangesRID2(out returnID, out returnSandboxID, out returnTime, out err, result);
        }

        /// <summary>
        /// Adds the fullSearch and cookieOnly flags after searchSandBox. All arguments are
        /// positional on the channel call, so inserting or reordering a parameter here would
        /// silently swap these three booleans.
        /// </summary>
        public dcObjectChange[] FindChangesRID3(out long returnID,  out long returnSandboxID,  out DateTime returnTime,  out dcServerError err,  int clientVersion,  dcObjectIdentity parentID,  int numRequested,  byte type,  long sinceID,  long sinceSandboxID,  DateTime sinceTime,  bool searchSandBox,  bool fullSearch,  bool cookieOnly)
        {
            return this.Channel.FindChangesRID3(out returnID, out returnSandboxID, out returnTime, out err, clientVersion, parentID, numRequested, type, sinceID, sinceSandboxID, sinceTime, searchSandBox, fullSearch, cookieOnly);
        }

        public IAsyncResult BeginFindChangesRID3(int clientVersion,  dcObjectIdentity parentID,  int numRequested,  byte type,  long sinceID,  long sinceSandboxID,  DateTime sinceTime,  bool searchSandBox,  bool fullSearch,  bool cookieOnly,  AsyncCallback callback,  object asyncState)
        {
            return this.Channel.BeginFindChangesRID3(clientVersion, parentID, numRequested, type, sinceID, sinceSandboxID, sinceTime, searchSandBox, fullSearch, cookieOnly, callback, asyncState);
        }

        public dcObjectChange[] EndFindChangesRID3(out long returnID,  out long returnSandboxID,  out DateTime returnTime,  out dcServerError err,  IAsyncResult result)
        {
            return this.Channel.EndFindChangesRID3(out returnID, out returnSandboxID, out returnTime, out err, result);
        }

        /// <summary>
        /// Adds an uncommittedChanges array output to the RID3 shape. The out parameters come first
        /// and the inputs after them, matching the contract order used by EndFindChangesRID4.
        /// </summary>
        public dcObjectChange[] FindChangesRID4(out long returnID,  out long returnSandboxID,  out DateTime returnTime,  out dcServerError err, out long[] uncommittedChanges,  int clientVersion,  dcObjectIdentity parentID,  int numRequested,  byte type,  long sinceID,  long sinceSandboxID,  DateTime sinceTime,  bool searchSandBox,  bool fullSearch,  bool cookieOnly)
        {
            return this.Channel.FindChangesRID4(out returnID, out returnSandboxID, out returnTime, out err, out uncommittedChanges, clientVersion, parentID, numRequested, type, sinceID, sinceSandboxID, sinceTime, searchSandBox, fullSearch, cookieOnly);
        }

        public IAsyncResult BeginFindChangesRID4(int clientVersion,  dcObjectIdentity parentID,  int numRequested,  byte type,  long sinceID,  long sinceSandboxID,  DateTime sinceTime,  bool searchSandBox,  bool fullSearch,  bool cookieOnly,  AsyncCallback callback,  object asyncState)
        {
            return this.Channel.BeginFindChangesRID4(clientVersion, parentID, numRequested, type, sinceID, sinceSandboxID, sinceTime, searchSandBox, fullSearch, cookieOnly, callback, asyncState);
        }

        public dcObjectChange[] EndFindChangesRID4(out long returnID,  out long returnSandboxID,  out DateTime returnTime,  out dcServerError err, out long[] uncommittedChanges,  IAsyncResult result)
        {
            return this.Channel.EndFindChangesRID4(out returnID, out returnSandboxID, out returnTime, out err, out uncommittedChanges, result);
        }

        /// <summary>
        /// Takes the uncommittedChanges array as input, placed between sinceTime and searchSandBox,
        /// and returns an updated array through returnUncommittedChanges. A caller feeding one
        /// call's output into the next passes returnUncommittedChanges back in as
        /// uncommittedChanges, since nothing is kept here.
        /// </summary>
        public dcObjectChange[] FindChangesRID5(out long returnID,  out long returnSandboxID,  out DateTime returnTime,  out dcServerError err, out long[] returnUncommittedChanges,  int clientVersion,  dcObjectIdentity parentID,  int numRequested,  byte type,  long sinceID,  long sinceSandboxID,  DateTime sinceTime,  long[] uncommittedChanges,  bool searchSandBox,  bool fullSearch,  bool cookieOnly)
        {
            return this.Channel.FindChangesRID5(out returnID, out returnSandboxID, out returnTime, out err, out returnUncommittedChanges, clientVersion, parentID, numRequested, type, sinceID, sinceSandboxID, sinceTime, uncommittedChanges, searchSandBox, fullSearch, cookieOnly);
        }

        /// <summary>
        /// The Begin form keeps uncommittedChanges in the same position as the blocking call. The
        /// updated array comes back only from EndFindChangesRID5.
        /// </summary>
        public IAsyncResult BeginFindChangesRID5(int clientVersion,  dcObjectIdentity parentID,  int numRequested,  byte type,  long sinceID,  long sinceSandboxID,  DateTime sinceTime,  long[] uncommittedChanges,  bool searchSandBox,  bool fullSearch,  bool cookieOnly,  AsyncCallback callback,  object asyncState)
        {
            return this.Channel.BeginFindChangesRID5(clientVersion, parentID, numRequested, type, sinceID, sinceSandboxID, sinceTime, uncommittedChanges, searchSandBox, fullSearch, cookieOnly, callback, asyncState);
        }

        public dcObjectChange[] EndFindChangesRID5(out long returnID,  out long returnSandboxID,  out DateTime returnTime,  out dcServerError err, out long[] returnUncommittedChanges,  IAsyncResult result)
        {
            return this.Channel.EndFindChangesRID5(out returnID, out returnSandboxID, out returnTime, out err, out returnUncommittedChanges, result);
        }

        /// <summary>
        /// Returns the rights as a plain int for the object given by rootIdentity and the
        /// securityItem byte. The bits inside that int are not interpreted here.
        /// </summary>
        public int GetSecurityRights(out dcServerError err,  int clientVersion,  dcObjectIdentity rootIdentity,  byte securityItem)
        {
            return this.Channel.GetSecurityRights(out err, clientVersion, rootIdentity, securityItem);
        }

        public IAsyncResult BeginGetSecurityRights(int clientVersion,  dcObjectIdentity rootIdentity,  byte securityItem,  AsyncCallback callback,  object asyncState)
        {
            return this.Channel.BeginGetSecurityRights(clientVersion, rootIdentity, securityItem, callback, asyncState);
        }

        public int EndGetSecurityRights(out dcServerError err,  IAsyncResult result)
        {
            return this.Channel.EndGetSecurityRights(out err, result);
        }

        /// <summary>
        /// One request returns an int per entry of securityIDs, plus the associated identities
        /// through userAssociatedIdentities. The upn, user and groups strings are sent as supplied
        /// and are not checked against the caller's own identity.
        /// </summary>
        public int[] GetSecurityRightsAndIdentities(out dcServerError err, out Guid[] userAssociatedIdentities,  int clientVersion,  long[] securityIDs,  string upn,  string user,  string[] groups)
        {
            return this.Channel.GetSecurityRightsAndIdentities(out err, out userAssociatedIdentities, clientVersion, securityIDs, upn, user, groups);
        }

        public IAsyncResult BeginGetSecurityRightsAndIdentities(int clientVersion,  long[] securityIDs,  string upn,  string user,  string[] groups,  AsyncCallback callback,  object asyncState)
        {
            return this.Channel.BeginGetSecurityRightsAndIdentities(clientVersion, securityIDs, upn, user, groups, callback, asyncState);
        }

        public int[] EndGetSecurityRightsAndIdentities(out dcServerError err, out Guid[] userAssociatedIdentities,  IAsyncResult result)
        {
            return this.Channel.EndGetSecurityRightsAndIdentities(out err, out userAssociatedIdentities, result);
        }

        /// <summary>
        /// Returns the descriptor text through SD, a status int as the return value, and the server
        /// error through err. The string is passed back without being parsed or validated.
        /// </summary>
        public int GetSD(out string SD,  out dcServerError err,  int clientVersion,  dcObjectIdentity objectID,  byte securityItem)
        {
            return this.Channel.GetSD(out SD, out err, clientVersion, objectID, securityItem);
        }

        public IAsyncResult BeginGetSD(int clientVersion,  dcObjectIdentity objectID,  byte securityItem,  AsyncCallback callback,  object asyncState)
        {
            return this.Channel.BeginGetSD(clientVersion, objectID, securityItem, callback, asyncState);
        }

        public int EndGetSD(out string SD,  out dcServerError err,  IAsyncResult result)
        {
            return this.Channel.EndGetSD(out SD, out err, result);
        }

        /// <summary>
        /// Like GetSD but also returns an SDID number that goes with the descriptor. The caller
        /// must keep that number if it needs it later, because nothing here stores it.
        /// </summary>
        public int GetSD2(out string SD,  out long SDID,  out dcServerError err,  int clientVersion,  dcObjectIdentity objectID,  byte securityItem)
        {
            return this.Channel.GetSD2(out SD, out SDID, out err, clientVersion, objectID, securityItem);
        }

        public IAsyncResult BeginGetSD2(int clientVersion,  dcObjectIdentity objectID,  byte securityItem,  AsyncCallback callback,  object asyncState)
        {
            return this.Channel.BeginGetSD2(clientVersion, objectID, securityItem, callback, asyncState);
        }

        public int EndGetSD2(out string SD,  out long SDID,  out dcServerError err,  IAsyncResult result)
        {
            return this.Channel.EndGetSD2(out SD, out SDID, out err, result);
        }

        /// <summary>
        /// Has exactly the same parameter and result shape as GetSD2, but it is a distinct contract
        /// operation on the channel.
        /// </summary>
        public int GetACL(out string SD,  out long SDID,  out dcServerError err,  int clientVersion,  dcObjectIdentity objectID,  byte securityItem)
        {
            return this.Channel.GetACL(out SD, out SDID, out err, clientVersion, objectID, securityItem);
        }

        public IAsyncResult BeginGetACL(int clientVersion,  dcObjectIdentity objectID,  byte securityItem,  AsyncCallback callback,  object asyncState)
        {
            return this.Channel.BeginGetACL(clientVersion, objectID, securityItem, callback, asyncState);
        }

        public int EndGetACL(out string SD,  out long SDID,  out dcServerError err,  IAsyncResult result)
        {
            return this.Channel.EndGetACL(out SD, out SDID, out err, result);
        }

        /// <summary>
        /// Writes a descriptor string to one object. When applyToChildren is true, the server is
        /// asked to apply it below that object as well. The int result and err are returned
        /// unchanged.
        /// </summary>
        public int SetSD(out dcServerError err,  int clientVersion,  dcObjectIdentity objectID,  byte securityItem,  string SD,  bool applyToChildren)
        {
            return this.Channel.SetSD(out err, clientVersion, objectID, securityItem, SD, applyToChildren);
        }

        public IAsyncResult BeginSetSD(int clientVersion,  dcObjectIdentity objectID,  byte securityItem,  string SD,  bool applyToChildren,  AsyncCallback callback,  object asyncState)
        {
            return this.Channel.BeginSetSD(clientVersion, objectID, securityItem, SD, applyToChildren, callback, asyncState);
        }

        public int EndSetSD(out dcServerError err,  IAsyncResult result)
        {
            return this.Channel.EndSetSD(out err, result);
        }

        /// <summary>
        /// Pages through descriptors with startIndex and maxCount. For example, 0 and 50 followed
        /// by 50 and 50 request two consecutive pages. Neither value is range-checked, and
        /// returnTotalCount is passed on for the server to act on.
        /// </summary>
        public dcSecurityDescriptor[] GetSDCollection(out dcServerError err,  int clientVersion,  int startIndex,  int maxCount,  bool returnTotalCount)
        {
            return this.Channel.GetSDCollection(out err, clientVersion, startIndex, maxCount, returnTotalCount);
        }

        public IAsyncResult BeginGetSDCollection(int clientVersion,  int startIndex,  int maxCount,  bool returnTotalCount,  AsyncCallback callback,  object asyncState)
        {
            return this.Channel.BeginGetSDCollection(clientVersion, startIndex, maxCount, returnTotalCount, callback, asyncState);
        }

        public dcSecurityDescriptor[] EndGetSDCollection(out dcServerError err,  IAsyncResult result)
        {
            return this.Channel.EndGetSDCollection(out err, result);
        }

        /// <summary>
        /// Same paging parameters and result type as GetSDCollection, but it calls the separate
        /// GetACLCollection operation.
        /// </summary>
        public dcSecurityDescriptor[] GetACLCollection(out dcServerError err,  int clientVersion,  int startIndex,  int maxCount,  bool returnTotalCount)
        {
            return this.Channel.GetACLCollection(out err, clientVersion, startIndex, maxCount, returnTotalCount);
        }

        public IAsyncResult BeginGetACLCollection(int clientVersion,  int startIndex,  int maxCount,  bool returnTotalCount,  AsyncCallback callback,  object asyncState)
        {
            return this.Channel.BeginGetACLCollection(clientVersion, startIndex, maxCount, returnTotalCount, callback, asyncState);
        }

        public dcSecurityDescriptor[] EndGetACLCollection(out dcServerError err,  IAsyncResult result)
        {
            return this.Channel.EndGetACLCollection(out err, result);
        }

        /// <summary>
        /// Applies one descriptor string under an operation byte whose values are defined by the
        /// service. The result is only a dcServerError, so the End method below takes just the
        /// IAsyncResult.
        /// </summary>
        public dcServerError SetSD_All(int clientVersion,  string securityDescriptor,  byte operation)
        {
            return this.Channel.SetSD_All(clientVersion, securityDescriptor, operation);
        }

        public IAsyncResult BeginSetSD_All(int clientVersion,  string securityDescriptor,  byte operation,  AsyncCallback callback,  object asyncState)
        {
            return this.Channel.BeginSetSD_All(clientVersion, securityDescriptor, operation, callback, asyncState);
        }

        public dcServerError EndSetSD_All(IAsyncResult result)
        {
            return this.Channel.EndSetSD_All(result);
        }
    }
}
