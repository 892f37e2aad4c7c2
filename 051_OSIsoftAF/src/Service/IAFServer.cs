/*
 * Gives the client a single WCF contract for every call it makes to the server. A caller invokes
 * an operation on the channel, and WCF writes clientVersion and the other inputs into a request
 * message in parameter order. The reply returns as the method's result plus any out values. Most
 * operations carry a dcServerError back with the data, either as an out named err or as the return
 * value itself, and the caller receives it as data rather than as an exception. A Begin call must
 * be followed by exactly one End call for the same operation, passing the IAsyncResult that Begin
 * returned; End waits for the reply and yields the values the blocking form would.
 * IAFServerChannel and AFServerClient at the bottom tie the contract to a channel object.
 */
using System;
using System.ServiceModel;

namespace OSIsoft.AF.Service
{
    /// <summary>
    /// The asset server's service contract: every operation that AFServerClient forwards, each in its
    /// blocking form and its Begin/End form, which WCF joins into one operation. The actions are
    /// WCF's defaults, http://tempuri.org/IAFServer/{operation}.
    /// </summary>
    [ServiceContract(ConfigurationName = "OSIsoft.AF.Service.IAFServer")]
    internal interface IAFServer
    {
        /// <summary>
        /// Every blocking operation uses the same layout: out values first, then clientVersion,
        /// then the inputs. With WCF's default data-contract formatting each parameter becomes a
        /// message element named after the parameter, and the return value becomes an element named
        /// after the operation with Result appended. Renaming a parameter or method therefore
        /// changes what goes over the wire, even though every caller still compiles. Here the int[]
        /// result and err both come back in the reply, and nothing in the contract ties the array's
        /// length to changed or deleted.
        /// </summary>
        [OperationContract]
        int[] CheckInSecurityMapping(out dcServerError err, int clientVersion, dcSecurityMapping[] changed, dcObjectIdentity[] deleted, string machineName);
        /// <summary>
        /// AsyncPattern = true makes WCF strip the Begin prefix and treat this method plus
        /// EndCheckInSecurityMapping as the asynchronous form of CheckInSecurityMapping. It takes
        /// only the inputs, in the blocking form's order, then the AsyncCallback, which runs once
        /// the reply has arrived, and asyncState, which comes back unchanged as
        /// IAsyncResult.AsyncState. When WCF builds the contract it checks that the pair has the
        /// same number and types of parameters as the blocking method. A mismatch makes channel
        /// creation throw InvalidOperationException; the individual call never gets that far.
        /// </summary>
        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginCheckInSecurityMapping(int clientVersion, dcSecurityMapping[] changed, dcObjectIdentity[] deleted, string machineName, AsyncCallback callback, object asyncState);
        /// <summary>
        /// End methods must not carry OperationContract, because WCF finds them by the End prefix
        /// and the shared name. The outs appear in the blocking form's order, with the IAsyncResult
        /// last. Calling End before the reply arrives blocks until it does. It must be called once,
        /// with the IAsyncResult from the matching Begin, and communication errors or faults from
        /// the call are thrown here rather than from Begin.
        /// </summary>
        int[] EndCheckInSecurityMapping(out dcServerError err, IAsyncResult result);

        /// <summary>
        /// Single-object fetch. checkOut and machineName travel as plain values beside the
        /// identity, and the reply holds one dcSecurityMapping plus err. The plural form below
        /// sends checkOut and machineName once for the whole array, so every identity in one call
        /// goes with the same checkOut setting.
        /// </summary>
        [OperationContract]
        dcSecurityMapping GetSecurityMapping(out dcServerError err, int clientVersion, dcObjectIdentity objectID, bool checkOut, string machineName);
        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginGetSecurityMapping(int clientVersion, dcObjectIdentity objectID, bool checkOut, string machineName, AsyncCallback callback, object asyncState);
        dcSecurityMapping EndGetSecurityMapping(out dcServerError err, IAsyncResult result);

        /// <summary>
        /// The DataContractSerializer writes a null array as a nil element and an empty array as an
        /// element with no items, and reads each back the same way. The server therefore sees a
        /// null objectIDs and a zero-length objectIDs as different inputs. The same holds for every
        /// array parameter and array result in this contract, so a caller that turns one into the
        /// other changes the request.
        /// </summary>
        [OperationContract]
        dcSecurityMapping[] GetSecurityMappings(out dcServerError err, int clientVersion, dcObjectIdentity[] objectIDs, bool checkOut, string machineName);
        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginGetSecurityMappings(int clientVersion, dcObjectIdentity[] objectIDs, bool checkOut, string machineName, AsyncCallback callback, object asyncState);
        dcSecurityMapping[] EndGetSecurityMappings(out dcServerError err, IAsyncResult result);

        /// <summary>
        /// clientVersion is the only input, so the Begin form reduces to clientVersion, the
        /// callback and the state object, and the reply carries just the array and err.
        /// GetSecurityIdentityList further down has the same shape for dcSecurityIdentity, and
        /// neither takes sinceTime or the incremental outs that the other List operations have.
        /// </summary>
        [OperationContract]
        dcSecurityMapping[] GetSecurityMappingList(out dcServerError err, int clientVersion);
        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginGetSecurityMappingList(int clientVersion, AsyncCallback callback, object asyncState);
        dcSecurityMapping[] EndGetSecurityMappingList(out dcServerError err, IAsyncResult result);

        /// <summary>
        /// Shares its input layout (rootObject, queryString, fields, query) with FindAnalyses,
        /// FindCases, FindContacts, FindElementTemplates, FindEnumerationSets, FindTransfers,
        /// FindReferenceTypes, FindNotifications and FindSecurityIdentities. fields is a plain int
        /// rather than an enum, so the contract accepts any int value. This operation returns full
        /// dcSecurityMapping objects, whereas most Find operations return header types.
        /// </summary>
        [OperationContract]
        dcSecurityMapping[] FindSecurityMappings(out dcServerError err, int clientVersion, dcObjectIdentity rootObject, string queryString, int fields, dcQueryOptions query);
        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginFindSecurityMappings(int clientVersion, dcObjectIdentity rootObject, string queryString, int fields, dcQueryOptions query, AsyncCallback callback, object asyncState);
        dcSecurityMapping[] EndFindSecurityMappings(out dcServerError err, IAsyncResult result);

        /// <summary>
        /// queryDate is a DateTime, which the DataContractSerializer writes together with its Kind:
        /// a Utc value gets a Z suffix, a Local value gets the local offset, and an Unspecified
        /// value gets neither. Two DateTime values that compare equal in .NET, which compares ticks
        /// only, can therefore reach the server as different text. Settle the Kind before passing a
        /// value here or to any other DateTime parameter in this contract.
        /// </summary>
        [OperationContract]
        dcTable GetTable(out dcServerError err, int clientVersion, dcObjectIdentity objectID, DateTime queryDate, bool checkOut, string machineName);
        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginGetTable(int clientVersion, dcObjectIdentity objectID, DateTime queryDate, bool checkOut, string machineName, AsyncCallback callback, object asyncState);
        dcTable EndGetTable(out dcServerError err, IAsyncResult result);

        /// <summary>
        /// Takes two independent Guid arrays, elementVersions and attributeTemplates. The contract
        /// neither requires them to be the same length nor pairs their entries, and both are sent
        /// as bare Guids rather than dcObjectIdentity values.
        /// </summary>
        [OperationContract]
        dcAttributeInformation[] LoadElementAttributes(out dcServerError err, int clientVersion, Guid[] elementVersions, Guid[] attributeTemplates);
        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginLoadElementAttributes(int clientVersion, Guid[] elementVersions, Guid[] attributeTemplates, AsyncCallback callback, object asyncState);
        dcAttributeInformation[] EndLoadElementAttributes(out dcServerError err, IAsyncResult result);

        /// <summary>
        /// Two values come back besides the header array: elementReferences and err, both declared
        /// ahead of clientVersion. Because reply parts are named after parameters,
        /// elementReferences here and eventFrameReferences in LoadEventFrameReferences are
        /// different element names, even though both carry dcReferenceInformation[].
        /// </summary>
        [OperationContract]
        dcElementHeader[] LoadElementReferences(out dcReferenceInformation[] elementReferences, out dcServerError err, int clientVersion, Guid[] elementVersions, DateTime queryTime);
        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginLoadElementReferences(int clientVersion, Guid[] elementVersions, DateTime queryTime, AsyncCallback callback, object asyncState);
        /// <summary>
        /// The End form repeats both outs in the blocking form's order, elementReferences then err,
        /// before the IAsyncResult. Swapping them is a type mismatch in WCF's pairing check, which
        /// stops the channel from being created.
        /// </summary>
        dcElementHeader[] EndLoadElementReferences(out dcReferenceInformation[] elementReferences, out dcServerError err, IAsyncResult result);

        /// <summary>
        /// startIndex, maxCount and returnTotalCount all go out with the request, but the reply
        /// holds only the array and err. No out parameter carries a count, so whatever
        /// returnTotalCount produces must reach the caller inside those two values. GetSDCollection
        /// and GetACLCollection have the same three trailing inputs.
        /// </summary>
        [OperationContract]
        dcTypedElementReference[] GetElementReferences(out dcServerError err, int clientVersion, dcObjectIdentity rootObject, int startIndex, int maxCount, bool returnTotalCount);
        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginGetElementReferences(int clientVersion, dcObjectIdentity rootObject, int startIndex, int maxCount, bool returnTotalCount, AsyncCallback callback, object asyncState);
        dcTypedElementReference[] EndGetElementReferences(out dcServerError err, IAsyncResult result);

        /// <summary>
        /// rootObject is sent as a dcObjectIdentity while relatedElementID is a bare Guid, so the
        /// two go over the wire in different shapes. The result is a Guid[] rather than a header
        /// array, and the only other thing in the reply is err.
        /// </summary>
        [OperationContract]
        Guid[] GetElementReferenceTypeIDs(out dcServerError err, int clientVersion, dcObjectIdentity rootObject, Guid relatedElementID);
        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginGetElementReferenceTypeIDs(int clientVersion, dcObjectIdentity rootObject, Guid relatedElementID, AsyncCallback callback, object asyncState);
        Guid[] EndGetElementReferenceTypeIDs(out dcServerError err, IAsyncResult result);

        /// <summary>
        /// The name spells Ids where its neighbour above spells IDs. WCF turns the method name into
        /// both the operation name and the default action, so this casing is part of the wire
        /// contract and must match the server's exactly. Unlike the operation above, it takes a
        /// queryDate and an array of root Guids instead of one rootObject, plus two bools,
        /// searchHierarchy and searchSandbox, sent as plain values.
        /// </summary>
        [OperationContract]
        dcTypedElementReference[] GetElementReferenceTypeIdsHierarchy(out dcServerError err, int clientVersion, DateTime queryDate, Guid[] rootIds, Guid relatedElementID, bool searchHierarchy, bool searchSandbox);
        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginGetElementReferenceTypeIdsHierarchy(int clientVersion, DateTime queryDate, Guid[] rootIds, Guid relatedElementID, bool searchHierarchy, bool searchSandbox, AsyncCallback callback, object asyncState);
        dcTypedElementReference[] EndGetElementReferenceTypeIdsHierarchy(out dcServerError err, IAsyncResult result);

        /// <summary>
        /// page is an out value only. The request carries pageSize, rootObject, queryDate, id, name
        /// and returnTotalCount, and the page number comes back ahead of err. The Begin form
        /// therefore has no page parameter, and the End form declares page first so that it lines
        /// up with the blocking method.
        /// </summary>
        [OperationContract]
        dcElementHeader[] GetElementPage(out int page, out dcServerError err, int clientVersion, int pageSize, dcObjectIdentity rootObject, DateTime queryDate, Guid id, string name, bool returnTotalCount);
        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginGetElementPage(int clientVersion, int pageSize, dcObjectIdentity rootObject, DateTime queryDate, Guid id, string name, bool returnTotalCount, AsyncCallback callback, object asyncState);
        /// <summary>
        /// Both outs, page then err, precede the IAsyncResult, matching the blocking form's order.
        /// Reordering them would compile here but fail WCF's pairing check, because the first out
        /// types would no longer match.
        /// </summary>
        dcElementHeader[] EndGetElementPage(out int page, out dcServerError err, IAsyncResult result);

        /// <summary>
        /// paths is a string array and maxLevel a plain int, and each path is sent as its string
        /// value. GetEventFrameHeadersByPath further down has the same inputs in the same order
        /// without queryDate, and returns dcEventFramePathHeader instead of dcElementPathHeader.
        /// </summary>
        [OperationContract]
        dcElementPathHeader[] GetElementHeadersByPath(out dcServerError err, int clientVersion, Guid databaseID, int maxLevel, string[] paths, DateTime queryDate);
        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginGetElementHeadersByPath(int clientVersion, Guid databaseID, int maxLevel, string[] paths, DateTime queryDate, AsyncCallback callback, object asyncState);
        dcElementPathHeader[] EndGetElementHeadersByPath(out dcServerError err, IAsyncResult result);

        /// <summary>
        /// This operation and GetElementHeadersByExtendedPropertyGuids are the same request apart
        /// from the element type of values and of the returned headers. They are separate
        /// operations with separate actions; nothing in the contract routes one to the other. Here
        /// queryDate comes after values and before maxCount. The event-frame variants further down
        /// take the same inputs without queryDate.
        /// </summary>
        [OperationContract]
        dcElementStringKeyHeader[] GetElementHeadersByExtendedPropertyStrings(out dcServerError err, int clientVersion, Guid databaseID, string name, string[] values, DateTime queryDate, int maxCount);
        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginGetElementHeadersByExtendedPropertyStrings(int clientVersion, Guid databaseID, string name, string[] values, DateTime queryDate, int maxCount, AsyncCallback callback, object asyncState);
        dcElementStringKeyHeader[] EndGetElementHeadersByExtendedPropertyStrings(out dcServerError err, IAsyncResult result);

        /// <summary>
        /// values is a Guid[] here instead of a string[], and each result is a
        /// dcElementGuidKeyHeader. name remains a string in both variants, and maxCount is a plain
        /// int sent as given.
        /// </summary>
        [OperationContract]
        dcElementGuidKeyHeader[] GetElementHeadersByExtendedPropertyGuids(out dcServerError err, int clientVersion, Guid databaseID, string name, Guid[] values, DateTime queryDate, int maxCount);
        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginGetElementHeadersByExtendedPropertyGuids(int clientVersion, Guid databaseID, string name, Guid[] values, DateTime queryDate, int maxCount, AsyncCallback callback, object asyncState);
        dcElementGuidKeyHeader[] EndGetElementHeadersByExtendedPropertyGuids(out dcServerError err, IAsyncResult result);

        /// <summary>
        /// relativePath is one string sent alongside the whole elements array, and queryDate comes
        /// before both. The results are dcElementPathHeader, the same type GetElementHeadersByPath
        /// returns, so code that reads one reply can read the other.
        /// </summary>
        [OperationContract]
        dcElementPathHeader[] GetElementPaths(out dcServerError err, int clientVersion, DateTime queryDate, string relativePath, Guid[] elements);
        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginGetElementPaths(int clientVersion, DateTime queryDate, string relativePath, Guid[] elements, AsyncCallback callback, object asyncState);
        dcElementPathHeader[] EndGetElementPaths(out dcServerError err, IAsyncResult result);

        /// <summary>
        /// The analysis operations start here and follow the pattern most object kinds in this
        /// contract share. There is a single get and a plural get with checkOut and machineName,
        /// and a headers fetch that takes identities only. ApplyChanges and CheckIn have identical
        /// parameters, the List call has incremental outs, and there are Find calls. Knowing the
        /// pattern makes the deviations easy to spot, such as the extra bool out on CheckInCase or
        /// the dcServerError result of ApplyChangesLibrary.
        /// </summary>
        [OperationContract]
        dcAnalysis GetAnalysis(out dcServerError err, int clientVersion, dcObjectIdentity objectID, bool checkOut, string machineName);
        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginGetAnalysis(int clientVersion, dcObjectIdentity objectID, bool checkOut, string machineName, AsyncCallback callback, object asyncState);
        dcAnalysis EndGetAnalysis(out dcServerError err, IAsyncResult result);

        /// <summary>
        /// The plural get sends checkOut and machineName once for the whole objectIDs array and
        /// returns dcAnalysis[] with err. A null objectIDs and an empty one serialize differently,
        /// as noted above.
        /// </summary>
        [OperationContract]
        dcAnalysis[] GetAnalyses(out dcServerError err, int clientVersion, dcObjectIdentity[] objectIDs, bool checkOut, string machineName);
        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginGetAnalyses(int clientVersion, dcObjectIdentity[] objectIDs, bool checkOut, string machineName, AsyncCallback callback, object asyncState);
        dcAnalysis[] EndGetAnalyses(out dcServerError err, IAsyncResult result);

        /// <summary>
        /// Headers take only the identity array, so no checkOut and no machineName travel with this
        /// request. The reply element type, dcAnalysisHeader, is also what GetAnalysisList,
        /// FindAnalyses, FindAnalysesByTarget, FindAnalysesByGroupID, AdvancedFindAnalyses and
        /// SearchAnalyses return.
        /// </summary>
        [OperationContract]
        dcAnalysisHeader[] GetAnalysisHeaders(out dcServerError err, int clientVersion, dcObjectIdentity[] objectIDs);
        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginGetAnalysisHeaders(int clientVersion, dcObjectIdentity[] objectIDs, AsyncCallback callback, object asyncState);
        dcAnalysisHeader[] EndGetAnalysisHeaders(out dcServerError err, IAsyncResult result);

        /// <summary>
        /// This operation and CheckInAnalysis below have identical parameter lists and return
        /// types, so only the operation name, and hence the action, tells them apart. A caller that
        /// picks the wrong one still compiles and sends a valid request. changed carries full
        /// dcAnalysis objects, while deleted carries identities only.
        /// </summary>
        [OperationContract]
        int[] ApplyChangesAnalysis(out dcServerError err, int clientVersion, dcAnalysis[] changed, dcObjectIdentity[] deleted, string machineName);
        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginApplyChangesAnalysis(int clientVersion, dcAnalysis[] changed, dcObjectIdentity[] deleted, string machineName, AsyncCallback callback, object asyncState);
        int[] EndApplyChangesAnalysis(out dcServerError err, IAsyncResult result);

        /// <summary>
        /// Same inputs and outs as ApplyChangesAnalysis. Unlike CheckInCase and the other check-ins
        /// that return bCheckedInUOMDatabase, this one's reply has only the int[] and err.
        /// </summary>
        [OperationContract]
        int[] CheckInAnalysis(out dcServerError err, int clientVersion, dcAnalysis[] changed, dcObjectIdentity[] deleted, string machineName);
        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginCheckInAnalysis(int clientVersion, dcAnalysis[] changed, dcObjectIdentity[] deleted, string machineName, AsyncCallback callback, object asyncState);
        int[] EndCheckInAnalysis(out dcServerError err, IAsyncResult result);

        /// <summary>
        /// The reply carries bFullUpdate, returnTime and err, in that order, all declared ahead of
        /// clientVersion. sinceTime goes out and returnTime comes back, both as DateTime with their
        /// Kind kept on the wire. Every List operation here that takes sinceTime returns these
        /// three outs in this order, so a helper reading them can be shared if it keeps the order.
        /// </summary>
        [OperationContract]
        dcAnalysisHeader[] GetAnalysisList(out bool bFullUpdate, out DateTime returnTime, out dcServerError err, int clientVersion, dcObjectIdentity parent, DateTime sinceTime, dcQueryOptions query);
        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginGetAnalysisList(int clientVersion, dcObjectIdentity parent, DateTime sinceTime, dcQueryOptions query, AsyncCallback callback, object asyncState);
        /// <summary>
        /// The End form lists bFullUpdate, returnTime and err in the blocking order before the
        /// IAsyncResult. A bool, a DateTime and a dcServerError cannot be confused by the compiler,
        /// so a wrong order fails to compile rather than mixing the values up.
        /// </summary>
        dcAnalysisHeader[] EndGetAnalysisList(out bool bFullUpdate, out DateTime returnTime, out dcServerError err, IAsyncResult result);

        /// <summary>
        /// Standard Find layout with parent-style rootObject, a query string and a plain int
        /// fields. The result is headers, not full analyses.
        /// </summary>
        [OperationContract]
        dcAnalysisHeader[] FindAnalyses(out dcServerError err, int clientVersion, dcObjectIdentity rootObject, string queryString, int fields, dcQueryOptions query);
        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginFindAnalyses(int clientVersion, dcObjectIdentity rootObject, string queryString, int fields, dcQueryOptions query, AsyncCallback callback, object asyncState);
        dcAnalysisHeader[] EndFindAnalyses(out dcServerError err, IAsyncResult result);

        /// <summary>
        /// There is no queryString or fields here. The request is only targetObject and the query
        /// options, and the result is the same dcAnalysisHeader[] as FindAnalyses.
        /// </summary>
        [OperationContract]
        dcAnalysisHeader[] FindAnalysesByTarget(out dcServerError err, int clientVersion, dcObjectIdentity targetObject, dcQueryOptions query);
        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginFindAnalysesByTarget(int clientVersion, dcObjectIdentity targetObject, dcQueryOptions query, AsyncCallback callback, object asyncState);
        dcAnalysisHeader[] EndFindAnalysesByTarget(out dcServerError err, IAsyncResult result);

        /// <summary>
        /// Returns dcServerError directly and has no out parameters, so EndSetStatuses takes only
        /// the IAsyncResult. status is a byte, so it is limited to 0 through 255, and one status
        /// and one errorMessage string are sent for every identity in objectIDs.
        /// </summary>
        [OperationContract]
        dcServerError SetStatuses(int clientVersion, dcObjectIdentity[] objectIDs, byte status, string errorMessage);
        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginSetStatuses(int clientVersion, dcObjectIdentity[] objectIDs, byte status, string errorMessage, AsyncCallback callback, object asyncState);
        dcServerError EndSetStatuses(IAsyncResult result);

        /// <summary>
        /// objectType is a byte, and objectIDs are bare Guids rather than the dcObjectIdentity
        /// values SetStatuses takes, so the two calls identify objects differently. The byte[]
        /// result is written by the DataContractSerializer as one base64 string, not as one element
        /// per entry.
        /// </summary>
        [OperationContract]
        byte[] GetStatuses(out dcServerError err, int clientVersion, byte objectType, Guid[] objectIDs);
        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginGetStatuses(int clientVersion, byte objectType, Guid[] objectIDs, AsyncCallback callback, object asyncState);
        byte[] EndGetStatuses(out dcServerError err, IAsyncResult result);

        /// <summary>
        /// groupIDs travels as short[], and FindAnalysisGroupIDs below returns short[], so values
        /// from that call can be passed here without conversion. A short holds -32768 through
        /// 32767, so an int must be range-checked before it is cast into this array.
        /// </summary>
        [OperationContract]
        dcAnalysisHeader[] FindAnalysesByGroupID(out dcServerError err, int clientVersion, dcObjectIdentity rootObject, short[] groupIDs, dcQueryOptions query);
        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginFindAnalysesByGroupID(int clientVersion, dcObjectIdentity rootObject, short[] groupIDs, dcQueryOptions query, AsyncCallback callback, object asyncState);
        dcAnalysisHeader[] EndFindAnalysesByGroupID(out dcServerError err, IAsyncResult result);

        /// <summary>
        /// Takes only a rootObject and returns short[] with err, with no query options and no
        /// paging inputs.
        /// </summary>
        [OperationContract]
        short[] FindAnalysisGroupIDs(out dcServerError err, int clientVersion, dcObjectIdentity rootObject);
        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginFindAnalysisGroupIDs(int clientVersion, dcObjectIdentity rootObject, AsyncCallback callback, object asyncState);
        short[] EndFindAnalysisGroupIDs(out dcServerError err, IAsyncResult result);

        /// <summary>
        /// Sends oldstatus and newstatus, both bytes, for a single objectID and returns only a
        /// dcServerError. Both bytes are always sent, so a caller cannot leave oldstatus out.
        /// SetStatusOnNotificationRules near the end has exactly this shape.
        /// </summary>
        [OperationContract]
        dcServerError SetStatusOn(int clientVersion, dcObjectIdentity objectID, byte oldstatus, byte newstatus);
        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginSetStatusOn(int clientVersion, dcObjectIdentity objectID, byte oldstatus, byte newstatus, AsyncCallback callback, object asyncState);
        dcServerError EndSetStatusOn(IAsyncResult result);

        /// <summary>
        /// A database Guid and a byte objectType go in, and dcCount[] comes out with err.
        /// GetNotificationRulesCounts has the same shape.
        /// </summary>
        [OperationContract]
        dcCount[] GetAnalysesCounts(out dcServerError err, int clientVersion, Guid databaseID, byte objectType);
        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginGetAnalysesCounts(int clientVersion, Guid databaseID, byte objectType, AsyncCallback callback, object asyncState);
        dcCount[] EndGetAnalysesCounts(out dcServerError err, IAsyncResult result);

        /// <summary>
        /// groupID is a Nullable&lt;short&gt;. Null is written as a nil element and 0 as an
        /// ordinary value, so the two are different requests. CategoryID, TemplateID and TargetID
        /// are three Guids in a row, and the compiler will not catch two of them swapped at a call
        /// site. status is a byte, as in SetStatuses.
        /// </summary>
        [OperationContract]
        dcAnalysisHeader[] AdvancedFindAnalyses(out dcServerError err, int clientVersion, Guid databaseID, string queryName, string queryDescription, Nullable<short> groupID, Guid CategoryID, Guid TemplateID, Guid TargetID, byte status, dcQueryOptions query);
        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginAdvancedFindAnalyses(int clientVersion, Guid databaseID, string queryName, string queryDescription, Nullable<short> groupID, Guid CategoryID, Guid TemplateID, Guid TargetID, byte status, dcQueryOptions query, AsyncCallback callback, object asyncState);
        dcAnalysisHeader[] EndAdvancedFindAnalyses(out dcServerError err, IAsyncResult result);

        /// <summary>
        /// Analysis templates repeat the analysis pattern, with dcAnalysisTemplate in place of
        /// dcAnalysis and dcAnalysisTemplateHeader for headers, lists and finds.
        /// </summary>
        [OperationContract]
        dcAnalysisTemplate GetAnalysisTemplate(out dcServerError err, int clientVersion, dcObjectIdentity objectID, bool checkOut, string machineName);
        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginGetAnalysisTemplate(int clientVersion, dcObjectIdentity objectID, bool checkOut, string machineName, AsyncCallback callback, object asyncState);
        dcAnalysisTemplate EndGetAnalysisTemplate(out dcServerError err, IAsyncResult result);

        [OperationContract]
        dcAnalysisTemplate[] GetAnalysisTemplates(out dcServerError err, int clientVersion, dcObjectIdentity[] objectIDs, bool checkOut, string machineName);
        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginGetAnalysisTemplates(int clientVersion, dcObjectIdentity[] objectIDs, bool checkOut, string machineName, AsyncCallback callback, object asyncState);
        dcAnalysisTemplate[] EndGetAnalysisTemplates(out dcServerError err, IAsyncResult result);

        /// <summary>
        /// Headers fetch with identities only, mirroring GetAnalysisHeaders.
        /// SearchAnalysisTemplates further down returns the same header type.
        /// </summary>
        [OperationContract]
        dcAnalysisTemplateHeader[] GetAnalysisTemplateHeaders(out dcServerError err, int clientVersion, dcObjectIdentity[] objectIDs);
        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginGetAnalysisTemplateHeaders(int clientVersion, dcObjectIdentity[] objectIDs, AsyncCallback callback, object asyncState);
        dcAnalysisTemplateHeader[] EndGetAnalysisTemplateHeaders(out dcServerError err, IAsyncResult result);

        /// <summary>
        /// ApplyChanges and CheckIn for templates again share one parameter list. The CheckIn form
        /// also has a 2 variant with an extra array, below.
        /// </summary>
        [OperationContract]
        int[] ApplyChangesAnalysisTemplate(out dcServerError err, int clientVersion, dcAnalysisTemplate[] changed, dcObjectIdentity[] deleted, string machineName);
        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginApplyChangesAnalysisTemplate(int clientVersion, dcAnalysisTemplate[] changed, dcObjectIdentity[] deleted, string machineName, AsyncCallback callback, object asyncState);
        int[] EndApplyChangesAnalysisTemplate(out dcServerError err, IAsyncResult result);

        [OperationContract]
        int[] CheckInAnalysisTemplate(out dcServerError err, int clientVersion, dcAnalysisTemplate[] changed, dcObjectIdentity[] deleted, string machineName);
        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginCheckInAnalysisTemplate(int clientVersion, dcAnalysisTemplate[] changed, dcObjectIdentity[] deleted, string machineName, AsyncCallback callback, object asyncState);
        int[] EndCheckInAnalysisTemplate(out dcServerError err, IAsyncResult result);

        /// <summary>
        /// CheckInAnalysisTemplate2 is a separate operation with its own action, not an overload.
        /// WCF requires operation names within a contract to be unique, so two operations cannot
        /// share a name the way C# overloads can. It inserts elementsWithAutoCreatedAnalyses
        /// between deleted and machineName, so a call moved over from the first form must add the
        /// array in that position, not at the end.
        /// </summary>
        [OperationContract]
        int[] CheckInAnalysisTemplate2(out dcServerError err, int clientVersion, dcAnalysisTemplate[] changed, dcObjectIdentity[] deleted, Guid[] elementsWithAutoCreatedAnalyses, string machineName);
        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginCheckInAnalysisTemplate2(int clientVersion, dcAnalysisTemplate[] changed, dcObjectIdentity[] deleted, Guid[] elementsWithAutoCreatedAnalyses, string machineName, AsyncCallback callback, object asyncState);
        int[] EndCheckInAnalysisTemplate2(out dcServerError err, IAsyncResult result);

        /// <summary>
        /// Same three outs as the other incremental lists, and no collectionType input, unlike the
        /// case, event frame, element template, transfer and notification lists.
        /// </summary>
        [OperationContract]
        dcAnalysisTemplateHeader[] GetAnalysisTemplateList(out bool bFullUpdate, out DateTime returnTime, out dcServerError err, int clientVersion, dcObjectIdentity parent, DateTime sinceTime, dcQueryOptions query);
        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginGetAnalysisTemplateList(int clientVersion, dcObjectIdentity parent, DateTime sinceTime, dcQueryOptions query, AsyncCallback callback, object asyncState);
        dcAnalysisTemplateHeader[] EndGetAnalysisTemplateList(out bool bFullUpdate, out DateTime returnTime, out dcServerError err, IAsyncResult result);

        /// <summary>
        /// Standard Find layout, returning template headers.
        /// </summary>
        [OperationContract]
        dcAnalysisTemplateHeader[] FindAnalysisTemplates(out dcServerError err, int clientVersion, dcObjectIdentity rootObject, string queryString, int fields, dcQueryOptions query);
        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginFindAnalysisTemplates(int clientVersion, dcObjectIdentity rootObject, string queryString, int fields, dcQueryOptions query, AsyncCallback callback, object asyncState);
        dcAnalysisTemplateHeader[] EndFindAnalysisTemplates(out dcServerError err, IAsyncResult result);

        /// <summary>
        /// Cases follow the same pattern. They add a bCheckedInUOMDatabase out on check-in,
        /// time-window finds, attribute finds, and PublishCase.
        /// </summary>
        [OperationContract]
        dcCase GetCase(out dcServerError err, int clientVersion, dcObjectIdentity objectID, bool checkOut, string machineName);
        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginGetCase(int clientVersion, dcObjectIdentity objectID, bool checkOut, string machineName, AsyncCallback callback, object asyncState);
        dcCase EndGetCase(out dcServerError err, IAsyncResult result);

        /// <summary>
        /// Plural get with one checkOut and one machineName for the whole array.
        /// </summary>
        [OperationContract]
        dcCase[] GetCases(out dcServerError err, int clientVersion, dcObjectIdentity[] objectIDs, bool checkOut, string machineName);
        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginGetCases(int clientVersion, dcObjectIdentity[] objectIDs, bool checkOut, string machineName, AsyncCallback callback, object asyncState);
        dcCase[] EndGetCases(out dcServerError err, IAsyncResult result);

        [OperationContract]
        dcCaseHeader[] GetCaseHeaders(out dcServerError err, int clientVersion, dcObjectIdentity[] objectIDs);
        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginGetCaseHeaders(int clientVersion, dcObjectIdentity[] objectIDs, AsyncCallback callback, object asyncState);
        dcCaseHeader[] EndGetCaseHeaders(out dcServerError err, IAsyncResult result);

        /// <summary>
        /// ApplyChangesCase keeps the plain int[] and err reply. Only the CheckIn form below adds
        /// the extra bool.
        /// </summary>
        [OperationContract]
        int[] ApplyChangesCase(out dcServerError err, int clientVersion, dcCase[] changed, dcObjectIdentity[] deleted, string machineName);
        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginApplyChangesCase(int clientVersion, dcCase[] changed, dcObjectIdentity[] deleted, string machineName, AsyncCallback callback, object asyncState);
        int[] EndApplyChangesCase(out dcServerError err, IAsyncResult result);

        /// <summary>
        /// Unlike CheckInAnalysis, this check-in returns an extra bool, bCheckedInUOMDatabase,
        /// declared before err. CheckInElement, CheckInElementTemplate, CheckInEventFrame,
        /// CheckInModel, CheckInTable, CheckInTableConnection, CheckInTransfer and
        /// CheckInNotification share this shape. Code written for them cannot be reused for
        /// CheckInAnalysis or CheckInContact without dropping the bool.
        /// </summary>
        [OperationContract]
        int[] CheckInCase(out bool bCheckedInUOMDatabase, out dcServerError err, int clientVersion, dcCase[] changed, dcObjectIdentity[] deleted, string machineName);
        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginCheckInCase(int clientVersion, dcCase[] changed, dcObjectIdentity[] deleted, string machineName, AsyncCallback callback, object asyncState);
        /// <summary>
        /// The End form keeps bCheckedInUOMDatabase before err and both before the IAsyncResult, as
        /// the pairing check requires.
        /// </summary>
        int[] EndCheckInCase(out bool bCheckedInUOMDatabase, out dcServerError err, IAsyncResult result);

        /// <summary>
        /// collectionType is a byte sent right after clientVersion and ahead of parent. The element
        /// template, event frame, transfer and notification lists take it in the same position,
        /// while the analysis, enumeration set and library lists have no such input.
        /// </summary>
        [OperationContract]
        dcCaseHeader[] GetCaseList(out bool bFullUpdate, out DateTime returnTime, out dcServerError err, int clientVersion, byte collectionType, dcObjectIdentity parent, DateTime sinceTime, dcQueryOptions query);
        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginGetCaseList(int clientVersion, byte collectionType, dcObjectIdentity parent, DateTime sinceTime, dcQueryOptions query, AsyncCallback callback, object asyncState);
        dcCaseHeader[] EndGetCaseList(out bool bFullUpdate, out DateTime returnTime, out dcServerError err, IAsyncResult result);

        /// <summary>
        /// Standard Find layout, returning case headers.
        /// </summary>
        [OperationContract]
        dcCaseHeader[] FindCases(out dcServerError err, int clientVersion, dcObjectIdentity rootObject, string queryString, int fields, dcQueryOptions query);
        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginFindCases(int clientVersion, dcObjectIdentity rootObject, string queryString, int fields, dcQueryOptions query, AsyncCallback callback, object asyncState);
        dcCaseHeader[] EndFindCases(out dcServerError err, IAsyncResult result);

        /// <summary>
        /// searchMode is a byte, and startTime and endTime are both DateTime values sent with their
        /// Kind; nothing in the contract requires startTime to be earlier. CategoryID and
        /// TemplateID are plain Guids at the end. The options parameter is named queryOptions here
        /// rather than query, which changes its element name in the request.
        /// </summary>
        [OperationContract]
        dcCaseHeader[] FindCasesByTime(out dcServerError err, int clientVersion, dcObjectIdentity parent, byte searchMode, string queryString, dcQueryOptions queryOptions, DateTime startTime, DateTime endTime, Guid CategoryID, Guid TemplateID);
        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginFindCasesByTime(int clientVersion, dcObjectIdentity parent, byte searchMode, string queryString, dcQueryOptions queryOptions, DateTime startTime, DateTime endTime, Guid CategoryID, Guid TemplateID, AsyncCallback callback, object asyncState);
        dcCaseHeader[] EndFindCasesByTime(out dcServerError err, IAsyncResult result);

        /// <summary>
        /// attributeType is a System.TypeCode, which the DataContractSerializer writes by member
        /// name. A value cast from an int that matches no TypeCode member cannot be serialized, and
        /// the call fails while the request is being built. The first nine inputs match
        /// FindCasesByTime's in the same order, followed by queryStringAttribute,
        /// attributeCategoryID and attributeType.
        /// </summary>
        [OperationContract]
        dcAttributeID[] FindCaseAttributes(out dcServerError err, int clientVersion, dcObjectIdentity parent, byte searchMode, string queryString, dcQueryOptions queryOptions, DateTime startTime, DateTime endTime, Guid CategoryID, Guid TemplateID, string queryStringAttribute, Guid attributeCategoryID, TypeCode attributeType);
        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginFindCaseAttributes(int clientVersion, dcObjectIdentity parent, byte searchMode, string queryString, dcQueryOptions queryOptions, DateTime startTime, DateTime endTime, Guid CategoryID, Guid TemplateID, string queryStringAttribute, Guid attributeCategoryID, TypeCode attributeType, AsyncCallback callback, object asyncState);
        dcAttributeID[] EndFindCaseAttributes(out dcServerError err, IAsyncResult result);

        /// <summary>
        /// The 2 form appends queryStringElementDescription and queryStringAttributeDescription
        /// after attributeType, and everything before them matches FindCaseAttributes.
        /// FindElementAttributes2, FindEventFrameAttributes2, FindTransferAttributes2 and
        /// FindNotificationAttributes2 append the same two trailing strings.
        /// </summary>
        [OperationContract]
        dcAttributeID[] FindCaseAttributes2(out dcServerError err, int clientVersion, dcObjectIdentity parent, byte searchMode, string queryString, dcQueryOptions queryOptions, DateTime startTime, DateTime endTime, Guid CategoryID, Guid TemplateID, string queryStringAttribute, Guid attributeCategoryID, TypeCode attributeType, string queryStringElementDescription, string queryStringAttributeDescription);
        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginFindCaseAttributes2(int clientVersion, dcObjectIdentity parent, byte searchMode, string queryString, dcQueryOptions queryOptions, DateTime startTime, DateTime endTime, Guid CategoryID, Guid TemplateID, string queryStringAttribute, Guid attributeCategoryID, TypeCode attributeType, string queryStringElementDescription, string queryStringAttributeDescription, AsyncCallback callback, object asyncState);
        dcAttributeID[] EndFindCaseAttributes2(out dcServerError err, IAsyncResult result);

        /// <summary>
        /// Returns only dcServerError, so EndPublishCase takes only the IAsyncResult. publishTime
        /// is a DateTime and IsPublished a bool. The capitalised parameter name becomes the element
        /// name in the request, so it must stay as spelled.
        /// </summary>
        [OperationContract]
        dcServerError PublishCase(int clientVersion, dcObjectIdentity objectID, DateTime publishTime, bool IsPublished);
        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginPublishCase(int clientVersion, dcObjectIdentity objectID, DateTime publishTime, bool IsPublished, AsyncCallback callback, object asyncState);
        dcServerError EndPublishCase(IAsyncResult result);

        /// <summary>
        /// Categories follow the common pattern. Their ApplyChanges and CheckIn name the removal
        /// array deleteCategories rather than deleted; the type is the same dcObjectIdentity[],
        /// only the element name differs.
        /// </summary>
        [OperationContract]
        dcCategory GetCategory(out dcServerError err, int clientVersion, dcObjectIdentity objectID, bool checkOut, string machineName);
        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginGetCategory(int clientVersion, dcObjectIdentity objectID, bool checkOut, string machineName, AsyncCallback callback, object asyncState);
        dcCategory EndGetCategory(out dcServerError err, IAsyncResult result);

        [OperationContract]
        dcCategory[] GetCategories(out dcServerError err, int clientVersion, dcObjectIdentity[] objectIDs, bool checkOut, string machineName);
        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginGetCategories(int clientVersion, dcObjectIdentity[] objectIDs, bool checkOut, string machineName, AsyncCallback callback, object asyncState);
        dcCategory[] EndGetCategories(out dcServerError err, IAsyncResult result);

        /// <summary>
        /// Same inputs as CheckInCategory below, which also has no bCheckedInUOMDatabase out.
        /// </summary>
        [OperationContract]
        int[] ApplyChangesCategory(out dcServerError err, int clientVersion, dcCategory[] changed, dcObjectIdentity[] deleteCategories, string machineName);
        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginApplyChangesCategory(int clientVersion, dcCategory[] changed, dcObjectIdentity[] deleteCategories, string machineName, AsyncCallback callback, object asyncState);
        int[] EndApplyChangesCategory(out dcServerError err, IAsyncResult result);

        [OperationContract]
        int[] CheckInCategory(out dcServerError err, int clientVersion, dcCategory[] changed, dcObjectIdentity[] deleteCategories, string machineName);
        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginCheckInCategory(int clientVersion, dcCategory[] changed, dcObjectIdentity[] deleteCategories, string machineName, AsyncCallback callback, object asyncState);
        int[] EndCheckInCategory(out dcServerError err, IAsyncResult result);

        /// <summary>
        /// The parameter order differs from the other List operations: sinceTime comes right after
        /// clientVersion, followed by type and parent, where most lists put parent before
        /// sinceTime. The result is full dcCategory objects rather than headers. A positional call
        /// copied from another list will not compile here, because a DateTime cannot stand where a
        /// byte is expected.
        /// </summary>
        [OperationContract]
        dcCategory[] GetCategoryList(out bool bFullUpdate, out DateTime returnTime, out dcServerError err, int clientVersion, DateTime sinceTime, byte type, dcObjectIdentity parent, dcQueryOptions query);
        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginGetCategoryList(int clientVersion, DateTime sinceTime, byte type, dcObjectIdentity parent, dcQueryOptions query, AsyncCallback callback, object asyncState);
        dcCategory[] EndGetCategoryList(out bool bFullUpdate, out DateTime returnTime, out dcServerError err, IAsyncResult result);

        /// <summary>
        /// Contacts follow the common pattern. Their Find operations return full dcContact objects
        /// rather than headers.
        /// </summary>
        [OperationContract]
        dcContact GetContact(out dcServerError err, int clientVersion, dcObjectIdentity objectID, bool checkOut, string machineName);
        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginGetContact(int clientVersion, dcObjectIdentity objectID, bool checkOut, string machineName, AsyncCallback callback, object asyncState);
        dcContact EndGetContact(out dcServerError err, IAsyncResult result);

        [OperationContract]
        dcContact[] GetContacts(out dcServerError err, int clientVersion, dcObjectIdentity[] objectIDs, bool checkOut, string machineName);
        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginGetContacts(int clientVersion, dcObjectIdentity[] objectIDs, bool checkOut, string machineName, AsyncCallback callback, object asyncState);
        dcContact[] EndGetContacts(out dcServerError err, IAsyncResult result);

        [OperationContract]
        int[] ApplyChangesContact(out dcServerError err, int clientVersion, dcContact[] changed, dcObjectIdentity[] deleted, string machineName);
        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginApplyChangesContact(int clientVersion, dcContact[] changed, dcObjectIdentity[] deleted, string machineName, AsyncCallback callback, object asyncState);
        int[] EndApplyChangesContact(out dcServerError err, IAsyncResult result);

        /// <summary>
        /// Plain check-in: the reply is int[] and err, without the bCheckedInUOMDatabase out.
        /// </summary>
        [OperationContract]
        int[] CheckInContact(out dcServerError err, int clientVersion, dcContact[] changed, dcObjectIdentity[] deleted, string machineName);
        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginCheckInContact(int clientVersion, dcContact[] changed, dcObjectIdentity[] deleted, string machineName, AsyncCallback callback, object asyncState);
        int[] EndCheckInContact(out dcServerError err, IAsyncResult result);

        /// <summary>
        /// Same Find layout as elsewhere, but the result is dcContact[], so each match is a full
        /// object.
        /// </summary>
        [OperationContract]
        dcContact[] FindContacts(out dcServerError err, int clientVersion, dcObjectIdentity rootObject, string queryString, int fields, dcQueryOptions query);
        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginFindContacts(int clientVersion, dcObjectIdentity rootObject, string queryString, int fields, dcQueryOptions query, AsyncCallback callback, object asyncState);
        dcContact[] EndFindContacts(out dcServerError err, IAsyncResult result);

        /// <summary>
        /// FindContacts2 appends includeActiveDirectory as a bool after query; otherwise its
        /// request and dcContact[] result match FindContacts. It is a separate operation with its
        /// own action.
        /// </summary>
        [OperationContract]
        dcContact[] FindContacts2(out dcServerError err, int clientVersion, dcObjectIdentity rootObject, string queryString, int fields, dcQueryOptions query, bool includeActiveDirectory);
        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginFindContacts2(int clientVersion, dcObjectIdentity rootObject, string queryString, int fields, dcQueryOptions query, bool includeActiveDirectory, AsyncCallback callback, object asyncState);
        dcContact[] EndFindContacts2(out dcServerError err, IAsyncResult result);

        /// <summary>
        /// Takes one objectID and machineName, with no checkOut and no query options, and returns
        /// full dcContact objects with err.
        /// </summary>
        [OperationContract]
        dcContact[] FindRelatedContacts(out dcServerError err, int clientVersion, dcObjectIdentity objectID, string machineName);
        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginFindRelatedContacts(int clientVersion, dcObjectIdentity objectID, string machineName, AsyncCallback callback, object asyncState);
        dcContact[] EndFindRelatedContacts(out dcServerError err, IAsyncResult result);

        /// <summary>
        /// Element templates follow the common pattern. Their check-ins return
        /// bCheckedInUOMDatabase, and there is a 2 form that takes elementsWithAutoCreatedAnalyses.
        /// </summary>
        [OperationContract]
        dcElementTemplate GetElementTemplate(out dcServerError err, int clientVersion, dcObjectIdentity objectID, bool checkOut, string machineName);
        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginGetElementTemplate(int clientVersion, dcObjectIdentity objectID, bool checkOut, string machineName, AsyncCallback callback, object asyncState);
        dcElementTemplate EndGetElementTemplate(out dcServerError err, IAsyncResult result);

        [OperationContract]
        dcElementTemplate[] GetElementTemplates(out dcServerError err, int clientVersion, dcObjectIdentity[] objectIDs, bool checkOut, string machineName);
        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginGetElementTemplates(int clientVersion, dcObjectIdentity[] objectIDs, bool checkOut, string machineName, AsyncCallback callback, object asyncState);
        dcElementTemplate[] EndGetElementTemplates(out dcServerError err, IAsyncResult result);

        [OperationContract]
        dcElementTemplateHeader[] GetElementTemplateHeaders(out dcServerError err, int clientVersion, dcObjectIdentity[] objectIDs);
        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginGetElementTemplateHeaders(int clientVersion, dcObjectIdentity[] objectIDs, AsyncCallback callback, object asyncState);
        dcElementTemplateHeader[] EndGetElementTemplateHeaders(out dcServerError err, IAsyncResult result);

        [OperationContract]
        int[] ApplyChangesElementTemplate(out dcServerError err, int clientVersion, dcElementTemplate[] changed, dcObjectIdentity[] deleted, string machineName);
        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginApplyChangesElementTemplate(int clientVersion, dcElementTemplate[] changed, dcObjectIdentity[] deleted, string machineName, AsyncCallback callback, object asyncState);
        int[] EndApplyChangesElementTemplate(out dcServerError err, IAsyncResult result);

        /// <summary>
        /// bCheckedInUOMDatabase comes back before err, as on CheckInCase, and deleted sits between
        /// changed and machineName.
        /// </summary>
        [OperationContract]
        int[] CheckInElementTemplate(out bool bCheckedInUOMDatabase, out dcServerError err, int clientVersion, dcElementTemplate[] changed, dcObjectIdentity[] deleted, string machineName);
        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginCheckInElementTemplate(int clientVersion, dcElementTemplate[] changed, dcObjectIdentity[] deleted, string machineName, AsyncCallback callback, object asyncState);
        int[] EndCheckInElementTemplate(out bool bCheckedInUOMDatabase, out dcServerError err, IAsyncResult result);

        /// <summary>
        /// Combines both additions: the extra bool out of CheckInElementTemplate and the
        /// elementsWithAutoCreatedAnalyses array that CheckInAnalysisTemplate2 inserts before
        /// machineName.
        /// </summary>
        [OperationContract]
        int[] CheckInElementTemplate2(out bool bCheckedInUOMDatabase, out dcServerError err, int clientVersion, dcElementTemplate[] changed, dcObjectIdentity[] deleted, Guid[] elementsWithAutoCreatedAnalyses, string machineName);
        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginCheckInElementTemplate2(int clientVersion, dcElementTemplate[] changed, dcObjectIdentity[] deleted, Guid[] elementsWithAutoCreatedAnalyses, string machineName, AsyncCallback callback, object asyncState);
        int[] EndCheckInElementTemplate2(out bool bCheckedInUOMDatabase, out dcServerError err, IAsyncResult result);

        /// <summary>
        /// collectionType comes first after clientVersion, then parent and sinceTime, with the
        /// usual three outs.
        /// </summary>
        [OperationContract]
        dcElementTemplateHeader[] GetElementTemplateList(out bool bFullUpdate, out DateTime returnTime, out dcServerError err, int clientVersion, byte collectionType, dcObjectIdentity parent, DateTime sinceTime, dcQueryOptions query);
        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginGetElementTemplateList(int clientVersion, byte collectionType, dcObjectIdentity parent, DateTime sinceTime, dcQueryOptions query, AsyncCallback callback, object asyncState);
        dcElementTemplateHeader[] EndGetElementTemplateList(out bool bFullUpdate, out DateTime returnTime, out dcServerError err, IAsyncResult result);

        /// <summary>
        /// Standard Find layout, returning template headers.
        /// </summary>
        [OperationContract]
        dcElementTemplateHeader[] FindElementTemplates(out dcServerError err, int clientVersion, dcObjectIdentity rootObject, string queryString, int fields, dcQueryOptions query);
        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginFindElementTemplates(int clientVersion, dcObjectIdentity rootObject, string queryString, int fields, dcQueryOptions query, AsyncCallback callback, object asyncState);
        dcElementTemplateHeader[] EndFindElementTemplates(out dcServerError err, IAsyncResult result);

        /// <summary>
        /// Enumeration sets follow the common pattern without any extra outs; their check-in
        /// returns only int[] and err.
        /// </summary>
        [OperationContract]
        dcEnumerationSet GetEnumerationSet(out dcServerError err, int clientVersion, dcObjectIdentity objectID, bool checkOut, string machineName);
        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginGetEnumerationSet(int clientVersion, dcObjectIdentity objectID, bool checkOut, string machineName, AsyncCallback callback, object asyncState);
        dcEnumerationSet EndGetEnumerationSet(out dcServerError err, IAsyncResult result);

        [OperationContract]
        dcEnumerationSet[] GetEnumerationSets(out dcServerError err, int clientVersion, dcObjectIdentity[] objectIDs, bool checkOut, string machineName);
        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginGetEnumerationSets(int clientVersion, dcObjectIdentity[] objectIDs, bool checkOut, string machineName, AsyncCallback callback, object asyncState);
        dcEnumerationSet[] EndGetEnumerationSets(out dcServerError err, IAsyncResult result);

        [OperationContract]
        dcEnumerationSetHeader[] GetEnumerationSetHeaders(out dcServerError err, int clientVersion, dcObjectIdentity[] objectIDs);
        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginGetEnumerationSetHeaders(int clientVersion, dcObjectIdentity[] objectIDs, AsyncCallback callback, object asyncState);
        dcEnumerationSetHeader[] EndGetEnumerationSetHeaders(out dcServerError err, IAsyncResult result);

        [OperationContract]
        int[] ApplyChangesEnumerationSet(out dcServerError err, int clientVersion, dcEnumerationSet[] changed, dcObjectIdentity[] deleted, string machineName);
        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginApplyChangesEnumerationSet(int clientVersion, dcEnumerationSet[] changed, dcObjectIdentity[] deleted, string machineName, AsyncCallback callback, object asyncState);
        int[] EndApplyChangesEnumerationSet(out dcServerError err, IAsyncResult result);

        [OperationContract]
        int[] CheckInEnumerationSet(out dcServerError err, int clientVersion, dcEnumerationSet[] changed, dcObjectIdentity[] deleted, string machineName);
        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginCheckInEnumerationSet(int clientVersion, dcEnumerationSet[] changed, dcObjectIdentity[] deleted, string machineName, AsyncCallback callback, object asyncState);
        int[] EndCheckInEnumerationSet(out dcServerError err, IAsyncResult result);

        /// <summary>
        /// Incremental list without collectionType, with the usual three outs.
        /// </summary>
        [OperationContract]
        dcEnumerationSetHeader[] GetEnumerationSetList(out bool bFullUpdate, out DateTime returnTime, out dcServerError err, int clientVersion, dcObjectIdentity parent, DateTime sinceTime, dcQueryOptions query);
        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginGetEnumerationSetList(int clientVersion, dcObjectIdentity parent, DateTime sinceTime, dcQueryOptions query, AsyncCallback callback, object asyncState);
        dcEnumerationSetHeader[] EndGetEnumerationSetList(out bool bFullUpdate, out DateTime returnTime, out dcServerError err, IAsyncResult result);

        /// <summary>
        /// Standard Find layout, returning enumeration set headers.
        /// </summary>
        [OperationContract]
        dcEnumerationSetHeader[] FindEnumerationSets(out dcServerError err, int clientVersion, dcObjectIdentity rootObject, string queryString, int fields, dcQueryOptions query);
        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginFindEnumerationSets(int clientVersion, dcObjectIdentity rootObject, string queryString, int fields, dcQueryOptions query, AsyncCallback callback, object asyncState);
        dcEnumerationSetHeader[] EndFindEnumerationSets(out dcServerError err, IAsyncResult result);

        /// <summary>
        /// Returns checkedOutObjects, an array of identities, ahead of err, as GetElement and
        /// GetModel also do. The plural GetEventFrames does not. EndGetEventFrame keeps
        /// checkedOutObjects first.
        /// </summary>
        [OperationContract]
        dcEventFrame GetEventFrame(out dcObjectIdentity[] checkedOutObjects, out dcServerError err, int clientVersion, dcObjectIdentity objectID, bool checkOut, string machineName);
        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginGetEventFrame(int clientVersion, dcObjectIdentity objectID, bool checkOut, string machineName, AsyncCallback callback, object asyncState);
        dcEventFrame EndGetEventFrame(out dcObjectIdentity[] checkedOutObjects, out dcServerError err, IAsyncResult result);

        /// <summary>
        /// Declared before GetEventFrames, the reverse of the other groups. Declaration order has
        /// no effect on the wire, since WCF addresses each operation by its action.
        /// </summary>
        [OperationContract]
        dcEventFrameHeader[] GetEventFrameHeaders(out dcServerError err, int clientVersion, dcObjectIdentity[] objectIDs);
        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginGetEventFrameHeaders(int clientVersion, dcObjectIdentity[] objectIDs, AsyncCallback callback, object asyncState);
        dcEventFrameHeader[] EndGetEventFrameHeaders(out dcServerError err, IAsyncResult result);

        /// <summary>
        /// Plural get with checkOut and machineName, returning full event frames and err only.
        /// </summary>
        [OperationContract]
        dcEventFrame[] GetEventFrames(out dcServerError err, int clientVersion, dcObjectIdentity[] objectIDs, bool checkOut, string machineName);
        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginGetEventFrames(int clientVersion, dcObjectIdentity[] objectIDs, bool checkOut, string machineName, AsyncCallback callback, object asyncState);
        dcEventFrame[] EndGetEventFrames(out dcServerError err, IAsyncResult result);

        /// <summary>
        /// The only ApplyChanges operation with an extra out: checkedInObjects, declared before
        /// err. ApplyChangesElement, ApplyChangesModel and the rest return just int[] and err, so
        /// their handling code cannot be shared with this one unchanged.
        /// </summary>
        [OperationContract]
        int[] ApplyChangesEventFrame(out dcObjectIdentity[] checkedInObjects, out dcServerError err, int clientVersion, dcEventFrame[] changed, dcObjectIdentity[] deleted, string machineName);
        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginApplyChangesEventFrame(int clientVersion, dcEventFrame[] changed, dcObjectIdentity[] deleted, string machineName, AsyncCallback callback, object asyncState);
        /// <summary>
        /// The End form lists checkedInObjects then err before the IAsyncResult, matching the
        /// blocking order.
        /// </summary>
        int[] EndApplyChangesEventFrame(out dcObjectIdentity[] checkedInObjects, out dcServerError err, IAsyncResult result);

        /// <summary>
        /// Same bool-plus-err reply as CheckInCase, with no checkedInObjects out, unlike
        /// ApplyChangesEventFrame above.
        /// </summary>
        [OperationContract]
        int[] CheckInEventFrame(out bool bCheckedInUOMDatabase, out dcServerError err, int clientVersion, dcEventFrame[] changed, dcObjectIdentity[] deleted, string machineName);
        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginCheckInEventFrame(int clientVersion, dcEventFrame[] changed, dcObjectIdentity[] deleted, string machineName, AsyncCallback callback, object asyncState);
        int[] EndCheckInEventFrame(out bool bCheckedInUOMDatabase, out dcServerError err, IAsyncResult result);

        /// <summary>
        /// Takes collectionType first, like the case and transfer lists, and returns the usual
        /// three outs.
        /// </summary>
        [OperationContract]
        dcEventFrameHeader[] GetEventFrameList(out bool bFullUpdate, out DateTime returnTime, out dcServerError err, int clientVersion, byte collectionType, dcObjectIdentity parent, DateTime sinceTime, dcQueryOptions query);
        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginGetEventFrameList(int clientVersion, byte collectionType, dcObjectIdentity parent, DateTime sinceTime, dcQueryOptions query, AsyncCallback callback, object asyncState);
        dcEventFrameHeader[] EndGetEventFrameList(out bool bFullUpdate, out DateTime returnTime, out dcServerError err, IAsyncResult result);

        /// <summary>
        /// recurseHierarchy is a bool placed right after rootObject, where FindElements also puts
        /// it; the rest is the standard Find layout.
        /// </summary>
        [OperationContract]
        dcEventFrameHeader[] FindEventFrames(out dcServerError err, int clientVersion, dcObjectIdentity rootObject, bool recurseHierarchy, string queryString, int fields, dcQueryOptions query);
        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginFindEventFrames(int clientVersion, dcObjectIdentity rootObject, bool recurseHierarchy, string queryString, int fields, dcQueryOptions query, AsyncCallback callback, object asyncState);
        dcEventFrameHeader[] EndFindEventFrames(out dcServerError err, IAsyncResult result);

        /// <summary>
        /// dcDurationQuery[] is the last input, and as with every array, null and an empty array
        /// reach the server differently. nameFilter and referencedElementNameFilter are adjacent
        /// strings, and CategoryID and TemplateID are adjacent Guids, so swapping either pair
        /// compiles and sends a valid but different request.
        /// </summary>
        [OperationContract]
        dcEventFrameHeader[] FindEventFramesByTime(out dcServerError err, int clientVersion, dcObjectIdentity parent, bool recurseHierarchy, byte searchMode, dcQueryOptions queryOptions, DateTime startTime, DateTime endTime, string nameFilter, string referencedElementNameFilter, Guid CategoryID, Guid TemplateID, dcDurationQuery[] durationQuery);
        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginFindEventFramesByTime(int clientVersion, dcObjectIdentity parent, bool recurseHierarchy, byte searchMode, dcQueryOptions queryOptions, DateTime startTime, DateTime endTime, string nameFilter, string referencedElementNameFilter, Guid CategoryID, Guid TemplateID, dcDurationQuery[] durationQuery, AsyncCallback callback, object asyncState);
        dcEventFrameHeader[] EndFindEventFramesByTime(out dcServerError err, IAsyncResult result);

        /// <summary>
        /// The 2 form inserts referencedElementTemplateID between TemplateID and durationQuery.
        /// Three Guids now stand side by side, and durationQuery moves one place right.
        /// </summary>
        [OperationContract]
        dcEventFrameHeader[] FindEventFramesByTime2(out dcServerError err, int clientVersion, dcObjectIdentity parent, bool recurseHierarchy, byte searchMode, dcQueryOptions queryOptions, DateTime startTime, DateTime endTime, string nameFilter, string referencedElementNameFilter, Guid CategoryID, Guid TemplateID, Guid referencedElementTemplateID, dcDurationQuery[] durationQuery);
        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginFindEventFramesByTime2(int clientVersion, dcObjectIdentity parent, bool recurseHierarchy, byte searchMode, dcQueryOptions queryOptions, DateTime startTime, DateTime endTime, string nameFilter, string referencedElementNameFilter, Guid CategoryID, Guid TemplateID, Guid referencedElementTemplateID, dcDurationQuery[] durationQuery, AsyncCallback callback, object asyncState);
        dcEventFrameHeader[] EndFindEventFramesByTime2(out dcServerError err, IAsyncResult result);

        /// <summary>
        /// The first thirteen inputs match FindEventFramesByTime, and queryStringAttribute,
        /// attributeCategoryID and attributeType follow. attributeType is a TypeCode and must be a
        /// defined member to serialize.
        /// </summary>
        [OperationContract]
        dcAttributeID[] FindEventFrameAttributes(out dcServerError err, int clientVersion, dcObjectIdentity parent, bool recurseHierarchy, byte searchMode, dcQueryOptions queryOptions, DateTime startTime, DateTime endTime, string nameFilter, string referencedElementNameFilter, Guid CategoryID, Guid TemplateID, dcDurationQuery[] durationQuery, string queryStringAttribute, Guid attributeCategoryID, TypeCode attributeType);
        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginFindEventFrameAttributes(int clientVersion, dcObjectIdentity parent, bool recurseHierarchy, byte searchMode, dcQueryOptions queryOptions, DateTime startTime, DateTime endTime, string nameFilter, string referencedElementNameFilter, Guid CategoryID, Guid TemplateID, dcDurationQuery[] durationQuery, string queryStringAttribute, Guid attributeCategoryID, TypeCode attributeType, AsyncCallback callback, object asyncState);
        dcAttributeID[] EndFindEventFrameAttributes(out dcServerError err, IAsyncResult result);

        /// <summary>
        /// Appends the two description strings after attributeType, as the other attribute-find 2
        /// forms do.
        /// </summary>
        [OperationContract]
        dcAttributeID[] FindEventFrameAttributes2(out dcServerError err, int clientVersion, dcObjectIdentity parent, bool recurseHierarchy, byte searchMode, dcQueryOptions queryOptions, DateTime startTime, DateTime endTime, string nameFilter, string referencedElementNameFilter, Guid CategoryID, Guid TemplateID, dcDurationQuery[] durationQuery, string queryStringAttribute, Guid attributeCategoryID, TypeCode attributeType, string queryStringElementDescription, string queryStringAttributeDescription);
        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginFindEventFrameAttributes2(int clientVersion, dcObjectIdentity parent, bool recurseHierarchy, byte searchMode, dcQueryOptions queryOptions, DateTime startTime, DateTime endTime, string nameFilter, string referencedElementNameFilter, Guid CategoryID, Guid TemplateID, dcDurationQuery[] durationQuery, string queryStringAttribute, Guid attributeCategoryID, TypeCode attributeType, string queryStringElementDescription, string queryStringAttributeDescription, AsyncCallback callback, object asyncState);
        dcAttributeID[] EndFindEventFrameAttributes2(out dcServerError err, IAsyncResult result);

        /// <summary>
        /// Names differ from the other event-frame searches: nameQuery instead of nameFilter,
        /// rootObject instead of parent, and queryOptions comes after queries rather than after
        /// searchMode. searchDefaultValues is last. FindElementsByAttributeValue ends with the same
        /// three inputs in the same order.
        /// </summary>
        [OperationContract]
        dcEventFrameHeader[] FindEventFramesByAttributeValue(out dcServerError err, int clientVersion, dcObjectIdentity rootObject, bool recurseHierarchy, byte searchMode, DateTime startTime, DateTime endTime, string nameQuery, string referencedElementNameFilter, dcDurationQuery[] durationQuery, dcAttributeValueQuery[] queries, dcQueryOptions queryOptions, bool searchDefaultValues);
        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginFindEventFramesByAttributeValue(int clientVersion, dcObjectIdentity rootObject, bool recurseHierarchy, byte searchMode, DateTime startTime, DateTime endTime, string nameQuery, string referencedElementNameFilter, dcDurationQuery[] durationQuery, dcAttributeValueQuery[] queries, dcQueryOptions queryOptions, bool searchDefaultValues, AsyncCallback callback, object asyncState);
        dcEventFrameHeader[] EndFindEventFramesByAttributeValue(out dcServerError err, IAsyncResult result);

        /// <summary>
        /// Takes no queryDate, unlike GetElementHeadersByPath. Otherwise databaseID, maxLevel and
        /// paths are in the same order.
        /// </summary>
        [OperationContract]
        dcEventFramePathHeader[] GetEventFrameHeadersByPath(out dcServerError err, int clientVersion, Guid databaseID, int maxLevel, string[] paths);
        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginGetEventFrameHeadersByPath(int clientVersion, Guid databaseID, int maxLevel, string[] paths, AsyncCallback callback, object asyncState);
        dcEventFramePathHeader[] EndGetEventFrameHeadersByPath(out dcServerError err, IAsyncResult result);

        /// <summary>
        /// Element check-in, with the bool out before err. The removal array is named
        /// deleteElements, which is its element name on the wire.
        /// </summary>
        [OperationContract]
        int[] CheckInElement(out bool bCheckedInUOMDatabase, out dcServerError err, int clientVersion, dcElement[] changed, dcObjectIdentity[] deleteElements, string machineName);
        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginCheckInElement(int clientVersion, dcElement[] changed, dcObjectIdentity[] deleteElements, string machineName, AsyncCallback callback, object asyncState);
        int[] EndCheckInElement(out bool bCheckedInUOMDatabase, out dcServerError err, IAsyncResult result);

        /// <summary>
        /// filterObject and parent are both dcObjectIdentity and sit next to each other, as do
        /// queryDate and sinceTime, both DateTime. Swapping either pair compiles and sends a
        /// different request. collectionType and elementClass are both bytes, and the usual three
        /// outs come back.
        /// </summary>
        [OperationContract]
        dcElementHeader[] GetElementList(out bool bFullUpdate, out DateTime returnTime, out dcServerError err, int clientVersion, byte collectionType, dcObjectIdentity filterObject, dcObjectIdentity parent, byte elementClass, DateTime queryDate, DateTime sinceTime, dcQueryOptions query);
        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginGetElementList(int clientVersion, byte collectionType, dcObjectIdentity filterObject, dcObjectIdentity parent, byte elementClass, DateTime queryDate, DateTime sinceTime, dcQueryOptions query, AsyncCallback callback, object asyncState);
        dcElementHeader[] EndGetElementList(out bool bFullUpdate, out DateTime returnTime, out dcServerError err, IAsyncResult result);

        /// <summary>
        /// Adds recurseHierarchy, elementClass and queryDate to the standard Find layout, in that
        /// order before queryString.
        /// </summary>
        [OperationContract]
        dcElementHeader[] FindElements(out dcServerError err, int clientVersion, dcObjectIdentity rootObject, bool recurseHierarchy, byte elementClass, DateTime queryDate, string queryString, int fields, dcQueryOptions query);
        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginFindElements(int clientVersion, dcObjectIdentity rootObject, bool recurseHierarchy, byte elementClass, DateTime queryDate, string queryString, int fields, dcQueryOptions query, AsyncCallback callback, object asyncState);
        dcElementHeader[] EndFindElements(out dcServerError err, IAsyncResult result);

        /// <summary>
        /// elementType is an int and elementClass a byte, in that order, while
        /// FindElementAttributes below takes them the other way round. An int constant that fits in
        /// a byte converts implicitly, so literal arguments copied from a call here into
        /// FindElementAttributes compile with the two values swapped.
        /// </summary>
        [OperationContract]
        dcElementHeader[] AdvancedFindElements(out dcServerError err, int clientVersion, dcObjectIdentity rootObject, bool recurseHierarchy, int elementType, byte elementClass, DateTime queryDate, string queryString, Guid CategoryID, Guid TemplateID, dcQueryOptions query);
        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginAdvancedFindElements(int clientVersion, dcObjectIdentity rootObject, bool recurseHierarchy, int elementType, byte elementClass, DateTime queryDate, string queryString, Guid CategoryID, Guid TemplateID, dcQueryOptions query, AsyncCallback callback, object asyncState);
        dcElementHeader[] EndAdvancedFindElements(out dcServerError err, IAsyncResult result);

        /// <summary>
        /// The 2 form appends queryStringElementDescription after query; everything before it
        /// matches AdvancedFindElements.
        /// </summary>
        [OperationContract]
        dcElementHeader[] AdvancedFindElements2(out dcServerError err, int clientVersion, dcObjectIdentity rootObject, bool recurseHierarchy, int elementType, byte elementClass, DateTime queryDate, string queryString, Guid CategoryID, Guid TemplateID, dcQueryOptions query, string queryStringElementDescription);
        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginAdvancedFindElements2(int clientVersion, dcObjectIdentity rootObject, bool recurseHierarchy, int elementType, byte elementClass, DateTime queryDate, string queryString, Guid CategoryID, Guid TemplateID, dcQueryOptions query, string queryStringElementDescription, AsyncCallback callback, object asyncState);
        dcElementHeader[] EndAdvancedFindElements2(out dcServerError err, IAsyncResult result);

        /// <summary>
        /// Here elementClass, a byte, comes before elementType, an int, the reverse of
        /// AdvancedFindElements. The remaining inputs repeat AdvancedFindElements up to query, then
        /// add queryStringAttribute, attributeCategoryID and attributeType.
        /// </summary>
        [OperationContract]
        dcAttributeID[] FindElementAttributes(out dcServerError err, int clientVersion, dcObjectIdentity rootObject, bool recurseHierarchy, byte elementClass, int elementType, DateTime queryDate, string queryString, Guid CategoryID, Guid TemplateID, dcQueryOptions query, string queryStringAttribute, Guid attributeCategoryID, TypeCode attributeType);
        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginFindElementAttributes(int clientVersion, dcObjectIdentity rootObject, bool recurseHierarchy, byte elementClass, int elementType, DateTime queryDate, string queryString, Guid CategoryID, Guid TemplateID, dcQueryOptions query, string queryStringAttribute, Guid attributeCategoryID, TypeCode attributeType, AsyncCallback callback, object asyncState);
        dcAttributeID[] EndFindElementAttributes(out dcServerError err, IAsyncResult result);

        /// <summary>
        /// Appends the two description strings after attributeType, like the other attribute-find 2
        /// forms.
        /// </summary>
        [OperationContract]
        dcAttributeID[] FindElementAttributes2(out dcServerError err, int clientVersion, dcObjectIdentity rootObject, bool recurseHierarchy, byte elementClass, int elementType, DateTime queryDate, string queryString, Guid CategoryID, Guid TemplateID, dcQueryOptions query, string queryStringAttribute, Guid attributeCategoryID, TypeCode attributeType, string queryStringElementDescription, string queryStringAttributeDescription);
        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginFindElementAttributes2(int clientVersion, dcObjectIdentity rootObject, bool recurseHierarchy, byte elementClass, int elementType, DateTime queryDate, string queryString, Guid CategoryID, Guid TemplateID, dcQueryOptions query, string queryStringAttribute, Guid attributeCategoryID, TypeCode attributeType, string queryStringElementDescription, string queryStringAttributeDescription, AsyncCallback callback, object asyncState);
        dcAttributeID[] EndFindElementAttributes2(out dcServerError err, IAsyncResult result);

        /// <summary>
        /// Sends a whole dcElement plus startVersion, effectiveDate and comment, and returns a
        /// dcElement rather than an int[]. CreateVersionModel and CreateVersionTable have the same
        /// shape for their types.
        /// </summary>
        [OperationContract]
        dcElement CreateVersionElement(out dcServerError err, int clientVersion, dcElement changed, Guid startVersion, DateTime effectiveDate, string comment);
        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginCreateVersionElement(int clientVersion, dcElement changed, Guid startVersion, DateTime effectiveDate, string comment, AsyncCallback callback, object asyncState);
        dcElement EndCreateVersionElement(out dcServerError err, IAsyncResult result);

        /// <summary>
        /// queries is a dcAttributeValueQuery[] that, like every array here, distinguishes null
        /// from empty. searchDefaultValues is a plain bool at the end.
        /// </summary>
        [OperationContract]
        dcElementHeader[] FindElementsByAttributeValue(out dcServerError err, int clientVersion, dcObjectIdentity rootObject, bool recurseHierarchy, DateTime queryDate, string nameQuery, dcAttributeValueQuery[] queries, dcQueryOptions queryOptions, bool searchDefaultValues);
        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginFindElementsByAttributeValue(int clientVersion, dcObjectIdentity rootObject, bool recurseHierarchy, DateTime queryDate, string nameQuery, dcAttributeValueQuery[] queries, dcQueryOptions queryOptions, bool searchDefaultValues, AsyncCallback callback, object asyncState);
        dcElementHeader[] EndFindElementsByAttributeValue(out dcServerError err, IAsyncResult result);

        /// <summary>
        /// The 2 form appends queryStringElementDescription and CategoryID after
        /// searchDefaultValues, keeping every earlier input in place.
        /// </summary>
        [OperationContract]
        dcElementHeader[] FindElementsByAttributeValue2(out dcServerError err, int clientVersion, dcObjectIdentity rootObject, bool recurseHierarchy, DateTime queryDate, string nameQuery, dcAttributeValueQuery[] queries, dcQueryOptions queryOptions, bool searchDefaultValues, string queryStringElementDescription, Guid CategoryID);
        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginFindElementsByAttributeValue2(int clientVersion, dcObjectIdentity rootObject, bool recurseHierarchy, DateTime queryDate, string nameQuery, dcAttributeValueQuery[] queries, dcQueryOptions queryOptions, bool searchDefaultValues, string queryStringElementDescription, Guid CategoryID, AsyncCallback callback, object asyncState);
        dcElementHeader[] EndFindElementsByAttributeValue2(out dcServerError err, IAsyncResult result);

        /// <summary>
        /// ids is a bare Guid[] and queryTime a DateTime. eventFrameReferences comes back ahead of
        /// err, mirroring elementReferences in LoadElementReferences.
        /// </summary>
        [OperationContract]
        dcEventFrameHeader[] LoadEventFrameReferences(out dcReferenceInformation[] eventFrameReferences, out dcServerError err, int clientVersion, Guid[] ids, DateTime queryTime);
        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginLoadEventFrameReferences(int clientVersion, Guid[] ids, DateTime queryTime, AsyncCallback callback, object asyncState);
        dcEventFrameHeader[] EndLoadEventFrameReferences(out dcReferenceInformation[] eventFrameReferences, out dcServerError err, IAsyncResult result);

        /// <summary>
        /// This operation and DownloadAssemblies below both take a single dcObjectIdentity named
        /// assembly. Only the result differs: one dcAssembly or an array of them.
        /// </summary>
        [OperationContract]
        dcAssembly DownloadAssembly(out dcServerError err, int clientVersion, dcObjectIdentity assembly);
        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginDownloadAssembly(int clientVersion, dcObjectIdentity assembly, AsyncCallback callback, object asyncState);
        dcAssembly EndDownloadAssembly(out dcServerError err, IAsyncResult result);

        [OperationContract]
        dcAssembly[] DownloadAssemblies(out dcServerError err, int clientVersion, dcObjectIdentity assembly);
        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginDownloadAssemblies(int clientVersion, dcObjectIdentity assembly, AsyncCallback callback, object asyncState);
        dcAssembly[] EndDownloadAssemblies(out dcServerError err, IAsyncResult result);

        /// <summary>
        /// Sends a whole dcAssembly and returns a dcObjectIdentity with err. RemoveAssembly below
        /// returns only dcServerError and takes the identity back.
        /// </summary>
        [OperationContract]
        dcObjectIdentity UploadAssembly(out dcServerError err, int clientVersion, dcAssembly assembly);
        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginUploadAssembly(int clientVersion, dcAssembly assembly, AsyncCallback callback, object asyncState);
        dcObjectIdentity EndUploadAssembly(out dcServerError err, IAsyncResult result);

        [OperationContract]
        dcServerError RemoveAssembly(int clientVersion, dcObjectIdentity assembly);
        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginRemoveAssembly(int clientVersion, dcObjectIdentity assembly, AsyncCallback callback, object asyncState);
        dcServerError EndRemoveAssembly(IAsyncResult result);

        /// <summary>
        /// Library fetches take machineName but no checkOut, unlike most single and plural gets.
        /// </summary>
        [OperationContract]
        dcLibrary GetLibrary(out dcServerError err, int clientVersion, dcObjectIdentity objectID, string machineName);
        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginGetLibrary(int clientVersion, dcObjectIdentity objectID, string machineName, AsyncCallback callback, object asyncState);
        dcLibrary EndGetLibrary(out dcServerError err, IAsyncResult result);

        [OperationContract]
        dcLibrary[] GetLibraries(out dcServerError err, int clientVersion, dcObjectIdentity[] objectIDs, string machineName);
        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginGetLibraries(int clientVersion, dcObjectIdentity[] objectIDs, string machineName, AsyncCallback callback, object asyncState);
        dcLibrary[] EndGetLibraries(out dcServerError err, IAsyncResult result);

        /// <summary>
        /// Returns dcServerError directly instead of int[] with an out err, so
        /// EndApplyChangesLibrary has only the IAsyncResult. bUpdateLibraryData is an extra bool
        /// between deleted and machineName. Code that treats every ApplyChanges result as int[]
        /// must special-case this one, along with ApplyChangesFile, ApplyChangesSystem and
        /// ApplyChangesCollective, and also ApplyChangesDatabase and ApplyChangesUOMDatabase, which
        /// return a single int.
        /// </summary>
        [OperationContract]
        dcServerError ApplyChangesLibrary(int clientVersion, dcLibrary[] changed, dcObjectIdentity[] deleted, bool bUpdateLibraryData, string machineName);
        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginApplyChangesLibrary(int clientVersion, dcLibrary[] changed, dcObjectIdentity[] deleted, bool bUpdateLibraryData, string machineName, AsyncCallback callback, object asyncState);
        dcServerError EndApplyChangesLibrary(IAsyncResult result);

        /// <summary>
        /// Returns full dcLibrary objects with the usual three outs, and takes no collectionType.
        /// </summary>
        [OperationContract]
        dcLibrary[] GetLibraryList(out bool bFullUpdate, out DateTime returnTime, out dcServerError err, int clientVersion, dcObjectIdentity parent, DateTime sinceTime, dcQueryOptions query);
        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginGetLibraryList(int clientVersion, dcObjectIdentity parent, DateTime sinceTime, dcQueryOptions query, AsyncCallback callback, object asyncState);
        dcLibrary[] EndGetLibraryList(out bool bFullUpdate, out DateTime returnTime, out dcServerError err, IAsyncResult result);

        /// <summary>
        /// objectID is an identity, while versionID and attributeID are adjacent bare Guids, so
        /// swapping those two compiles.
        /// </summary>
        [OperationContract]
        dcValue GetValue(out dcServerError err, int clientVersion, dcObjectIdentity objectID, Guid versionID, Guid attributeID);
        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginGetValue(int clientVersion, dcObjectIdentity objectID, Guid versionID, Guid attributeID, AsyncCallback callback, object asyncState);
        dcValue EndGetValue(out dcServerError err, IAsyncResult result);

        /// <summary>
        /// objectIDs and dataReferences are two arrays sent side by side, and the contract does not
        /// require them to be the same length. The reply is only a dcServerError.
        /// </summary>
        [OperationContract]
        dcServerError SetDRs(int clientVersion, dcObjectIdentity[] objectIDs, dcDataReference[] dataReferences);
        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginSetDRs(int clientVersion, dcObjectIdentity[] objectIDs, dcDataReference[] dataReferences, AsyncCallback callback, object asyncState);
        dcServerError EndSetDRs(IAsyncResult result);

        /// <summary>
        /// objectIDs and attributeIDs are separate arrays of different element types, and nothing
        /// in the contract pairs their entries.
        /// </summary>
        [OperationContract]
        dcValue[] GetValues(out dcServerError err, int clientVersion, dcObjectIdentity[] objectIDs, Guid[] attributeIDs);
        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginGetValues(int clientVersion, dcObjectIdentity[] objectIDs, Guid[] attributeIDs, AsyncCallback callback, object asyncState);
        dcValue[] EndGetValues(out dcServerError err, IAsyncResult result);

        /// <summary>
        /// identity is a byte, and objectIds is typed dcAttributeValueQueryID[] rather than
        /// dcObjectIdentity[]. upn and sid are plain strings and groups a string[], all sent with
        /// the request after the searchSandbox bool.
        /// </summary>
        [OperationContract]
        dcValue[] GetAttributeValues(out dcServerError err, int clientVersion, byte identity, dcAttributeValueQueryID[] objectIds, DateTime queryDate, bool searchSandbox, string upn, string sid, string[] groups);
        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginGetAttributeValues(int clientVersion, byte identity, dcAttributeValueQueryID[] objectIds, DateTime queryDate, bool searchSandbox, string upn, string sid, string[] groups, AsyncCallback callback, object asyncState);
        dcValue[] EndGetAttributeValues(out dcServerError err, IAsyncResult result);

        /// <summary>
        /// Single-value form: one identity, one dcValue and one bDeleteValue bool, with only a
        /// dcServerError returned.
        /// </summary>
        [OperationContract]
        dcServerError SetValue(int clientVersion, dcObjectIdentity objectID, dcValue newValue, bool bDeleteValue);
        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginSetValue(int clientVersion, dcObjectIdentity objectID, dcValue newValue, bool bDeleteValue, AsyncCallback callback, object asyncState);
        dcServerError EndSetValue(IAsyncResult result);

        /// <summary>
        /// Takes three parallel arrays, objectIDs, values and bDeleteValues, whose lengths the
        /// contract does not tie together; a caller building them separately has to keep them in
        /// step. The reply is only a dcServerError.
        /// </summary>
        [OperationContract]
        dcServerError SetValues(int clientVersion, dcObjectIdentity[] objectIDs, dcValue[] values, bool[] bDeleteValues);
        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginSetValues(int clientVersion, dcObjectIdentity[] objectIDs, dcValue[] values, bool[] bDeleteValues, AsyncCallback callback, object asyncState);
        dcServerError EndSetValues(IAsyncResult result);

        /// <summary>
        /// analysisID and attributeID are adjacent Guids, searchMode a byte, and NumRequested a
        /// plain int whose capitalised name is its element name.
        /// </summary>
        [OperationContract]
        dcValue[] GetAnalysisValueRangeMode(out dcServerError err, int clientVersion, Guid analysisID, Guid attributeID, byte searchMode, DateTime startTime, DateTime endTime, int NumRequested);
        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginGetAnalysisValueRangeMode(int clientVersion, Guid analysisID, Guid attributeID, byte searchMode, DateTime startTime, DateTime endTime, int NumRequested, AsyncCallback callback, object asyncState);
        dcValue[] EndGetAnalysisValueRangeMode(out dcServerError err, IAsyncResult result);

        /// <summary>
        /// Takes one startTime, a forward bool and NumRequested instead of a start and end window,
        /// and returns dcValue[] with err.
        /// </summary>
        [OperationContract]
        dcValue[] GetAnalysisValueRange(out dcServerError err, int clientVersion, Guid analysisID, Guid attributeID, DateTime startTime, bool forward, int NumRequested);
        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginGetAnalysisValueRange(int clientVersion, Guid analysisID, Guid attributeID, DateTime startTime, bool forward, int NumRequested, AsyncCallback callback, object asyncState);
        dcValue[] EndGetAnalysisValueRange(out dcServerError err, IAsyncResult result);

        /// <summary>
        /// returnTime comes back ahead of err. numRequested is a plain int and type a byte.
        /// searchSandBox is spelled with a capital B here, unlike searchSandbox in
        /// GetAttributeValues, and that spelling is its element name in the request.
        /// </summary>
        [OperationContract]
        dcObjectChange[] FindChanges(out DateTime returnTime, out dcServerError err, int clientVersion, dcObjectIdentity parentID, int numRequested, byte type, DateTime sinceTime, bool searchSandBox);
        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginFindChanges(int clientVersion, dcObjectIdentity parentID, int numRequested, byte type, DateTime sinceTime, bool searchSandBox, AsyncCallback callback, object asyncState);
        dcObjectChange[] EndFindChanges(out DateTime returnTime, out dcServerError err, IAsyncResult result);

        /// <summary>
        /// The RID variants grow by adding values rather than changing existing ones. This form
        /// adds a long returnID out and a long sinceID input. RID2 adds returnSandboxID and
        /// sinceSandboxID, RID3 adds the bools fullSearch and cookieOnly, RID4 adds a long[] out,
        /// and RID5 adds a long[] input. Each is a separate operation, so moving a caller to a
        /// later form means supplying the new values too.
        /// </summary>
        [OperationContract]
        dcObjectChange[] FindChangesRID(out long returnID, out DateTime returnTime, out dcServerError err, int clientVersion, dcObjectIdentity parentID, int numRequested, byte type, long sinceID, DateTime sinceTime, bool searchSandBox);
        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginFindChangesRID(int clientVersion, dcObjectIdentity parentID, int numRequested, byte type, long sinceID, DateTime sinceTime, bool searchSandBox, AsyncCallback callback, object asyncState);
        dcObjectChange[] EndFindChangesRID(out long returnID, out DateTime returnTime, out dcServerError err, IAsyncResult result);

        /// <summary>
        /// returnSandboxID follows returnID among the outs, and sinceSandboxID follows sinceID
        /// among the inputs, so the two long pairs sit together. A swap within a pair compiles
        /// without complaint.
        /// </summary>
        [OperationContract]
        dcObjectChange[] FindChangesRID2(out long returnID, out long returnSandboxID, out DateTime returnTime, out dcServerError err, int clientVersion, dcObjectIdentity parentID, int numRequested, byte type, long sinceID, long sinceSandboxID, DateTime sinceTime, bool searchSandBox);
        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginFindChangesRID2(int clientVersion, dcObjectIdentity parentID, int numRequested, byte type, long sinceID, long sinceSandboxID, DateTime sinceTime, bool searchSandBox, AsyncCallback callback, object asyncState);
        dcObjectChange[] EndFindChangesRID2(out long returnID, out long returnSandboxID, out DateTime returnTime, out dcServerError err, IAsyncResult result);

        /// <summary>
        /// fullSearch and cookieOnly are appended after searchSandBox; all earlier inputs and outs
        /// keep their RID2 positions.
        /// </summary>
        [OperationContract]
        dcObjectChange[] FindChangesRID3(out long returnID, out long returnSandboxID, out DateTime returnTime, out dcServerError err, int clientVersion, dcObjectIdentity parentID, int numRequested, byte type, long sinceID, long sinceSandboxID, DateTime sinceTime, bool searchSandBox, bool fullSearch, bool cookieOnly);
        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginFindChangesRID3(int clientVersion, dcObjectIdentity parentID, int numRequested, byte type, long sinceID, long sinceSandboxID, DateTime sinceTime, bool searchSandBox, bool fullSearch, bool cookieOnly, AsyncCallback callback, object asyncState);
        dcObjectChange[] EndFindChangesRID3(out long returnID, out long returnSandboxID, out DateTime returnTime, out dcServerError err, IAsyncResult result);

        /// <summary>
        /// Names its new out uncommittedChanges and places it after err. In RID5 that name belongs
        /// to the new long[] input and the out becomes returnUncommittedChanges. Since reply parts
        /// are named after parameters, the same kind of value comes back under different element
        /// names from the two operations.
        /// </summary>
        [OperationContract]
        dcObjectChange[] FindChangesRID4(out long returnID, out long returnSandboxID, out DateTime returnTime, out dcServerError err, out long[] uncommittedChanges, int clientVersion, dcObjectIdentity parentID, int numRequested, byte type, long sinceID, long sinceSandboxID, DateTime sinceTime, bool searchSandBox, bool fullSearch, bool cookieOnly);
        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginFindChangesRID4(int clientVersion, dcObjectIdentity parentID, int numRequested, byte type, long sinceID, long sinceSandboxID, DateTime sinceTime, bool searchSandBox, bool fullSearch, bool cookieOnly, AsyncCallback callback, object asyncState);
        dcObjectChange[] EndFindChangesRID4(out long returnID, out long returnSandboxID, out DateTime returnTime, out dcServerError err, out long[] uncommittedChanges, IAsyncResult result);

        /// <summary>
        /// The long[] input sits between sinceTime and searchSandBox, not at the end, so a
        /// positional call written for RID4 needs the array inserted there.
        /// </summary>
        [OperationContract]
        dcObjectChange[] FindChangesRID5(out long returnID, out long returnSandboxID, out DateTime returnTime, out dcServerError err, out long[] returnUncommittedChanges, int clientVersion, dcObjectIdentity parentID, int numRequested, byte type, long sinceID, long sinceSandboxID, DateTime sinceTime, long[] uncommittedChanges, bool searchSandBox, bool fullSearch, bool cookieOnly);
        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginFindChangesRID5(int clientVersion, dcObjectIdentity parentID, int numRequested, byte type, long sinceID, long sinceSandboxID, DateTime sinceTime, long[] uncommittedChanges, bool searchSandBox, bool fullSearch, bool cookieOnly, AsyncCallback callback, object asyncState);
        /// <summary>
        /// Five outs precede the IAsyncResult in the blocking form's order, and the End form keeps
        /// returnUncommittedChanges last among them.
        /// </summary>
        dcObjectChange[] EndFindChangesRID5(out long returnID, out long returnSandboxID, out DateTime returnTime, out dcServerError err, out long[] returnUncommittedChanges, IAsyncResult result);

        /// <summary>
        /// Returns a single int with err. rootIdentity is a dcObjectIdentity and securityItem a
        /// byte, the same pair the SD and ACL operations below take.
        /// </summary>
        [OperationContract]
        int GetSecurityRights(out dcServerError err, int clientVersion, dcObjectIdentity rootIdentity, byte securityItem);
        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginGetSecurityRights(int clientVersion, dcObjectIdentity rootIdentity, byte securityItem, AsyncCallback callback, object asyncState);
        int EndGetSecurityRights(out dcServerError err, IAsyncResult result);

        /// <summary>
        /// err is the first out and userAssociatedIdentities the second, the reverse of the usual
        /// order in which err ends the outs; EndGetSecurityRightsAndIdentities keeps this order.
        /// securityIDs is a long[], and upn, user and groups travel as plain strings with the
        /// request.
        /// </summary>
        [OperationContract]
        int[] GetSecurityRightsAndIdentities(out dcServerError err, out Guid[] userAssociatedIdentities, int clientVersion, long[] securityIDs, string upn, string user, string[] groups);
        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginGetSecurityRightsAndIdentities(int clientVersion, long[] securityIDs, string upn, string user, string[] groups, AsyncCallback callback, object asyncState);
        int[] EndGetSecurityRightsAndIdentities(out dcServerError err, out Guid[] userAssociatedIdentities, IAsyncResult result);

        /// <summary>
        /// Returns an int and delivers SD, a string, and err as outs. GetSD2 adds SDID, a long,
        /// between them, and GetACL has exactly GetSD2's shape under a different operation name.
        /// </summary>
        [OperationContract]
        int GetSD(out string SD, out dcServerError err, int clientVersion, dcObjectIdentity objectID, byte securityItem);
        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginGetSD(int clientVersion, dcObjectIdentity objectID, byte securityItem, AsyncCallback callback, object asyncState);
        int EndGetSD(out string SD, out dcServerError err, IAsyncResult result);

        [OperationContract]
        int GetSD2(out string SD, out long SDID, out dcServerError err, int clientVersion, dcObjectIdentity objectID, byte securityItem);
        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginGetSD2(int clientVersion, dcObjectIdentity objectID, byte securityItem, AsyncCallback callback, object asyncState);
        int EndGetSD2(out string SD, out long SDID, out dcServerError err, IAsyncResult result);

        /// <summary>
        /// Same outs and inputs as GetSD2, so the two differ only in operation name and action.
        /// </summary>
        [OperationContract]
        int GetACL(out string SD, out long SDID, out dcServerError err, int clientVersion, dcObjectIdentity objectID, byte securityItem);
        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginGetACL(int clientVersion, dcObjectIdentity objectID, byte securityItem, AsyncCallback callback, object asyncState);
        int EndGetACL(out string SD, out long SDID, out dcServerError err, IAsyncResult result);

        /// <summary>
        /// Returns an int alongside err. SD is sent as a string, together with securityItem as a
        /// byte and applyToChildren as a bool.
        /// </summary>
        [OperationContract]
        int SetSD(out dcServerError err, int clientVersion, dcObjectIdentity objectID, byte securityItem, string SD, bool applyToChildren);
        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginSetSD(int clientVersion, dcObjectIdentity objectID, byte securityItem, string SD, bool applyToChildren, AsyncCallback callback, object asyncState);
        int EndSetSD(out dcServerError err, IAsyncResult result);

        /// <summary>
        /// This operation and GetACLCollection below have identical shapes: startIndex, maxCount
        /// and returnTotalCount in, dcSecurityDescriptor[] and err out.
        /// </summary>
        [OperationContract]
        dcSecurityDescriptor[] GetSDCollection(out dcServerError err, int clientVersion, int startIndex, int maxCount, bool returnTotalCount);
        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginGetSDCollection(int clientVersion, int startIndex, int maxCount, bool returnTotalCount, AsyncCallback callback, object asyncState);
        dcSecurityDescriptor[] EndGetSDCollection(out dcServerError err, IAsyncResult result);

        [OperationContract]
        dcSecurityDescriptor[] GetACLCollection(out dcServerError err, int clientVersion, int startIndex, int maxCount, bool returnTotalCount);
        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginGetACLCollection(int clientVersion, int startIndex, int maxCount, bool returnTotalCount, AsyncCallback callback, object asyncState);
        dcSecurityDescriptor[] EndGetACLCollection(out dcServerError err, IAsyncResult result);

        /// <summary>
        /// The underscore is part of the operation name and therefore of the action. operation is a
        /// byte, and only a dcServerError comes back.
        /// </summary>
        [OperationContract]
        dcServerError SetSD_All(int clientVersion, string securityDescriptor, byte operation);
        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginSetSD_All(int clientVersion, string securityDescriptor, byte operation, AsyncCallback callback, object asyncState);
        dcServerError EndSetSD_All(IAsyncResult result);

        /// <summary>
        /// Takes a single dcUOMDatabase rather than an array and returns a single int with err;
        /// there is no deleted parameter. CheckInUOMDatabase below has the same shape.
        /// </summary>
        [OperationContract]
        int ApplyChangesUOMDatabase(out dcServerError err, int clientVersion, dcUOMDatabase changed, string machineName);
        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginApplyChangesUOMDatabase(int clientVersion, dcUOMDatabase changed, string machineName, AsyncCallback callback, object asyncState);
        int EndApplyChangesUOMDatabase(out dcServerError err, IAsyncResult result);

        [OperationContract]
        int CheckInUOMDatabase(out dcServerError err, int clientVersion, dcUOMDatabase changed, string machineName);
        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginCheckInUOMDatabase(int clientVersion, dcUOMDatabase changed, string machineName, AsyncCallback callback, object asyncState);
        int EndCheckInUOMDatabase(out dcServerError err, IAsyncResult result);

        /// <summary>
        /// Takes no rootObject, so the request is only queryString, fields and query, and the
        /// result is full dcUOM objects.
        /// </summary>
        [OperationContract]
        dcUOM[] FindUOMs(out dcServerError err, int clientVersion, string queryString, int fields, dcQueryOptions query);
        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginFindUOMs(int clientVersion, string queryString, int fields, dcQueryOptions query, AsyncCallback callback, object asyncState);
        dcUOM[] EndFindUOMs(out dcServerError err, IAsyncResult result);

        /// <summary>
        /// Sends a single Guid and returns only dcServerError.
        /// </summary>
        [OperationContract]
        dcServerError SetDisplayUOMGroup(int clientVersion, Guid displayUOMGroupID);
        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginSetDisplayUOMGroup(int clientVersion, Guid displayUOMGroupID, AsyncCallback callback, object asyncState);
        dcServerError EndSetDisplayUOMGroup(IAsyncResult result);

        /// <summary>
        /// Takes only machineName, with no identity, and returns one dcCollective with err.
        /// </summary>
        [OperationContract]
        dcCollective GetCollective(out dcServerError err, int clientVersion, string machineName);
        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginGetCollective(int clientVersion, string machineName, AsyncCallback callback, object asyncState);
        dcCollective EndGetCollective(out dcServerError err, IAsyncResult result);

        /// <summary>
        /// Sends a whole dcCollective and machineName and returns only dcServerError.
        /// </summary>
        [OperationContract]
        dcServerError ApplyChangesCollective(int clientVersion, dcCollective changed, string machineName);
        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginApplyChangesCollective(int clientVersion, dcCollective changed, string machineName, AsyncCallback callback, object asyncState);
        dcServerError EndApplyChangesCollective(IAsyncResult result);

        /// <summary>
        /// Sends a dcCollectiveMember and returns a dcCollective, so one round trip carries a
        /// member out and a collective back. GetCollective returns the same type without sending a
        /// member.
        /// </summary>
        [OperationContract]
        dcCollective ReportServerStatus(out dcServerError err, int clientVersion, string machineName, dcCollectiveMember secondaryStatus);
        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginReportServerStatus(int clientVersion, string machineName, dcCollectiveMember secondaryStatus, AsyncCallback callback, object asyncState);
        dcCollective EndReportServerStatus(out dcServerError err, IAsyncResult result);

        /// <summary>
        /// errorsOnly is a bool and maxSecondaryEntries a plain int, and the result is a
        /// dcCollectiveStatus rather than a dcCollective.
        /// </summary>
        [OperationContract]
        dcCollectiveStatus ReportCollectiveStatusDetails(out dcServerError err, int clientVersion, string machineName, bool errorsOnly, int maxSecondaryEntries);
        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginReportCollectiveStatusDetails(int clientVersion, string machineName, bool errorsOnly, int maxSecondaryEntries, AsyncCallback callback, object asyncState);
        dcCollectiveStatus EndReportCollectiveStatusDetails(out dcServerError err, IAsyncResult result);

        /// <summary>
        /// Returns an int, not a bool, and the audit-trail calls below return an int named
        /// isEnabled as their first out. The contract types both as int, so any value the server
        /// sends passes through unchanged.
        /// </summary>
        [OperationContract]
        int IsAuditEnabled(out dcServerError err, int clientVersion);
        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginIsAuditEnabled(int clientVersion, AsyncCallback callback, object asyncState);
        int EndIsAuditEnabled(out dcServerError err, IAsyncResult result);

        /// <summary>
        /// isEnabled and err come back ahead of the inputs. The request is a DateTime window, a
        /// plain int maxCount and a getNext bool.
        /// </summary>
        [OperationContract]
        dcAuditTrail GetAuditTrail(out int isEnabled, out dcServerError err, int clientVersion, DateTime startTime, DateTime endTime, int maxCount, bool getNext);
        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginGetAuditTrail(int clientVersion, DateTime startTime, DateTime endTime, int maxCount, bool getNext, AsyncCallback callback, object asyncState);
        dcAuditTrail EndGetAuditTrail(out int isEnabled, out dcServerError err, IAsyncResult result);

        /// <summary>
        /// childType and objectId are strings here, not Guids, and eventTime is a single DateTime.
        /// The reply is an array of detail records plus isEnabled and err.
        /// </summary>
        [OperationContract]
        dcAuditTrailDetail[] GetAuditTrailDetail(out int isEnabled, out dcServerError err, int clientVersion, string childType, DateTime eventTime, string objectId);
        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginGetAuditTrailDetail(int clientVersion, string childType, DateTime eventTime, string objectId, AsyncCallback callback, object asyncState);
        dcAuditTrailDetail[] EndGetAuditTrailDetail(out int isEnabled, out dcServerError err, IAsyncResult result);

        /// <summary>
        /// Adds lastSeqVal, a byte[], between endTime and maxCount. The DataContractSerializer
        /// writes a byte[] as one base64 string and a null array as nil, so null and empty are
        /// different requests here as well.
        /// </summary>
        [OperationContract]
        dcAuditTrail GetAuditTrail2(out int isEnabled, out dcServerError err, int clientVersion, DateTime startTime, DateTime endTime, byte[] lastSeqVal, int maxCount, bool getNext);
        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginGetAuditTrail2(int clientVersion, DateTime startTime, DateTime endTime, byte[] lastSeqVal, int maxCount, bool getNext, AsyncCallback callback, object asyncState);
        dcAuditTrail EndGetAuditTrail2(out int isEnabled, out dcServerError err, IAsyncResult result);

        /// <summary>
        /// objectId is a bare Guid, spelled Id rather than ID. A byte objectType and an
        /// includeHierarchy bool precede the same window, lastSeqVal, maxCount and getNext inputs
        /// that GetAuditTrail2 takes.
        /// </summary>
        [OperationContract]
        dcAuditTrail GetAuditTrailHierarchy(out int isEnabled, out dcServerError err, int clientVersion, Guid objectId, byte objectType, bool includeHierarchy, DateTime startTime, DateTime endTime, byte[] lastSeqVal, int maxCount, bool getNext);
        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginGetAuditTrailHierarchy(int clientVersion, Guid objectId, byte objectType, bool includeHierarchy, DateTime startTime, DateTime endTime, byte[] lastSeqVal, int maxCount, bool getNext, AsyncCallback callback, object asyncState);
        dcAuditTrail EndGetAuditTrailHierarchy(out int isEnabled, out dcServerError err, IAsyncResult result);

        /// <summary>
        /// startTime and endTime are Nullable&lt;DateTime&gt;, so a null end is sent as nil, which
        /// is a different request from any DateTime value, including DateTime.MinValue.
        /// </summary>
        [OperationContract]
        dcAFSessionInfo[] GetSessions(out dcServerError err, int clientVersion, Nullable<DateTime> startTime, Nullable<DateTime> endTime, dcQueryOptions queryOptions);
        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginGetSessions(int clientVersion, Nullable<DateTime> startTime, Nullable<DateTime> endTime, dcQueryOptions queryOptions, AsyncCallback callback, object asyncState);
        dcAFSessionInfo[] EndGetSessions(out dcServerError err, IAsyncResult result);

        /// <summary>
        /// Same as the element variant except that no queryDate is sent; the values array is
        /// string[].
        /// </summary>
        [OperationContract]
        dcEventFrameStringKeyHeader[] GetEventFrameHeadersByExtendedPropertyStrings(out dcServerError err, int clientVersion, Guid databaseID, string name, string[] values, int maxCount);
        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginGetEventFrameHeadersByExtendedPropertyStrings(int clientVersion, Guid databaseID, string name, string[] values, int maxCount, AsyncCallback callback, object asyncState);
        dcEventFrameStringKeyHeader[] EndGetEventFrameHeadersByExtendedPropertyStrings(out dcServerError err, IAsyncResult result);

        /// <summary>
        /// Guid-keyed counterpart of the operation above, returning dcEventFrameGuidKeyHeader.
        /// </summary>
        [OperationContract]
        dcEventFrameGuidKeyHeader[] GetEventFrameHeadersByExtendedPropertyGuids(out dcServerError err, int clientVersion, Guid databaseID, string name, Guid[] values, int maxCount);
        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginGetEventFrameHeadersByExtendedPropertyGuids(int clientVersion, Guid databaseID, string name, Guid[] values, int maxCount, AsyncCallback callback, object asyncState);
        dcEventFrameGuidKeyHeader[] EndGetEventFrameHeadersByExtendedPropertyGuids(out dcServerError err, IAsyncResult result);

        /// <summary>
        /// DatabaseID, TemplateID, ElementID and CategoryID are four dcObjectIdentity values in a
        /// row, so any two can be swapped at a call site without a compile error. returnID and
        /// returnTime come back before err.
        /// </summary>
        [OperationContract]
        dcObjectChange[] EventFrameFindChangesRID(out long returnID, out DateTime returnTime, out dcServerError err, int clientVersion, dcObjectIdentity DatabaseID, dcObjectIdentity TemplateID, dcObjectIdentity ElementID, dcObjectIdentity CategoryID, int numRequested, long sinceID, DateTime sinceTime);
        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginEventFrameFindChangesRID(int clientVersion, dcObjectIdentity DatabaseID, dcObjectIdentity TemplateID, dcObjectIdentity ElementID, dcObjectIdentity CategoryID, int numRequested, long sinceID, DateTime sinceTime, AsyncCallback callback, object asyncState);
        dcObjectChange[] EndEventFrameFindChangesRID(out long returnID, out DateTime returnTime, out dcServerError err, IAsyncResult result);

        /// <summary>
        /// Returns dcServerError directly and also has two outs, acknowledgedBy and
        /// acknowledgedDate, with no err out. It is the only operation here that returns
        /// dcServerError and has outs. EndSetAcknowledgements therefore declares those two outs and
        /// then the IAsyncResult, and its return value is the error.
        /// </summary>
        [OperationContract]
        dcServerError SetAcknowledgements(out string acknowledgedBy, out DateTime acknowledgedDate, int clientVersion, dcObjectIdentity[] objectIDs);
        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginSetAcknowledgements(int clientVersion, dcObjectIdentity[] objectIDs, AsyncCallback callback, object asyncState);
        dcServerError EndSetAcknowledgements(out string acknowledgedBy, out DateTime acknowledgedDate, IAsyncResult result);

        /// <summary>
        /// Takes ownerIDs as identities and returns dcAnnotation[] with err; there is no checkOut
        /// or machineName.
        /// </summary>
        [OperationContract]
        dcAnnotation[] GetAnnotations(out dcServerError err, int clientVersion, dcObjectIdentity[] ownerIDs);
        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginGetAnnotations(int clientVersion, dcObjectIdentity[] ownerIDs, AsyncCallback callback, object asyncState);
        dcAnnotation[] EndGetAnnotations(out dcServerError err, IAsyncResult result);

        /// <summary>
        /// Returns a DateTime alongside err rather than an int[], so the reply has no per-item
        /// results.
        /// </summary>
        [OperationContract]
        DateTime SaveAnnotations(out dcServerError err, int clientVersion, dcAnnotation[] annotations);
        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginSaveAnnotations(int clientVersion, dcAnnotation[] annotations, AsyncCallback callback, object asyncState);
        DateTime EndSaveAnnotations(out dcServerError err, IAsyncResult result);

        /// <summary>
        /// Takes full dcAnnotation objects rather than identities and returns a Guid[] with err.
        /// </summary>
        [OperationContract]
        Guid[] DeleteAnnotations(out dcServerError err, int clientVersion, dcAnnotation[] annotations);
        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginDeleteAnnotations(int clientVersion, dcAnnotation[] annotations, AsyncCallback callback, object asyncState);
        Guid[] EndDeleteAnnotations(out dcServerError err, IAsyncResult result);

        /// <summary>
        /// A single file fetch takes only the identity, with no checkOut and no machineName.
        /// </summary>
        [OperationContract]
        dcFile GetFile(out dcServerError err, int clientVersion, dcObjectIdentity objectID);
        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginGetFile(int clientVersion, dcObjectIdentity objectID, AsyncCallback callback, object asyncState);
        dcFile EndGetFile(out dcServerError err, IAsyncResult result);

        /// <summary>
        /// returnData is a bool sent once for the whole array.
        /// </summary>
        [OperationContract]
        dcFile[] GetFiles(out dcServerError err, int clientVersion, dcObjectIdentity[] objectIDs, bool returnData);
        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginGetFiles(int clientVersion, dcObjectIdentity[] objectIDs, bool returnData, AsyncCallback callback, object asyncState);
        dcFile[] EndGetFiles(out dcServerError err, IAsyncResult result);

        /// <summary>
        /// Returns only dcServerError and takes no machineName, unlike most ApplyChanges
        /// operations.
        /// </summary>
        [OperationContract]
        dcServerError ApplyChangesFile(int clientVersion, dcFile[] changed, dcObjectIdentity[] deleted);
        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginApplyChangesFile(int clientVersion, dcFile[] changed, dcObjectIdentity[] deleted, AsyncCallback callback, object asyncState);
        dcServerError EndApplyChangesFile(IAsyncResult result);

        /// <summary>
        /// Returns full dcFile objects with the usual three list outs.
        /// </summary>
        [OperationContract]
        dcFile[] GetFileList(out bool bFullUpdate, out DateTime returnTime, out dcServerError err, int clientVersion, dcObjectIdentity parent, DateTime sinceTime, dcQueryOptions query);
        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginGetFileList(int clientVersion, dcObjectIdentity parent, DateTime sinceTime, dcQueryOptions query, AsyncCallback callback, object asyncState);
        dcFile[] EndGetFileList(out bool bFullUpdate, out DateTime returnTime, out dcServerError err, IAsyncResult result);

        /// <summary>
        /// Returns checkedOutObjects before err, like GetEvent Frame and GetElement, and sends
        /// queryDate before checkOut.
        /// </summary>
        [OperationContract]
        dcModel GetModel(out dcObjectIdentity[] checkedOutObjects, out dcServerError err, int clientVersion, dcObjectIdentity objectID, DateTime queryDate, bool checkOut, string machineName);
        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginGetModel(int clientVersion, dcObjectIdentity objectID, DateTime queryDate, bool checkOut, string machineName, AsyncCallback callback, object asyncState);
        dcModel EndGetModel(out dcObjectIdentity[] checkedOutObjects, out dcServerError err, IAsyncResult result);

        /// <summary>
        /// Takes queryDate and machineName but no checkOut. GetModels2 below inserts checkOut
        /// between them rather than appending it.
        /// </summary>
        [OperationContract]
        dcModel[] GetModels(out dcServerError err, int clientVersion, dcObjectIdentity[] objectIDs, DateTime queryDate, string machineName);
        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginGetModels(int clientVersion, dcObjectIdentity[] objectIDs, DateTime queryDate, string machineName, AsyncCallback callback, object asyncState);
        dcModel[] EndGetModels(out dcServerError err, IAsyncResult result);

        [OperationContract]
        dcModel[] GetModels2(out dcServerError err, int clientVersion, dcObjectIdentity[] objectIDs, DateTime queryDate, bool checkOut, string machineName);
        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginGetModels2(int clientVersion, dcObjectIdentity[] objectIDs, DateTime queryDate, bool checkOut, string machineName, AsyncCallback callback, object asyncState);
        dcModel[] EndGetModels2(out dcServerError err, IAsyncResult result);

        /// <summary>
        /// The removal array is named deleteModels, and the reply is int[] and err.
        /// </summary>
        [OperationContract]
        int[] ApplyChangesModel(out dcServerError err, int clientVersion, dcModel[] changed, dcObjectIdentity[] deleteModels, string machineName);
        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginApplyChangesModel(int clientVersion, dcModel[] changed, dcObjectIdentity[] deleteModels, string machineName, AsyncCallback callback, object asyncState);
        int[] EndApplyChangesModel(out dcServerError err, IAsyncResult result);

        /// <summary>
        /// Same bool-before-err reply as CheckInCase.
        /// </summary>
        [OperationContract]
        int[] CheckInModel(out bool bCheckedInUOMDatabase, out dcServerError err, int clientVersion, dcModel[] changed, dcObjectIdentity[] deleteModels, string machineName);
        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginCheckInModel(int clientVersion, dcModel[] changed, dcObjectIdentity[] deleteModels, string machineName, AsyncCallback callback, object asyncState);
        int[] EndCheckInModel(out bool bCheckedInUOMDatabase, out dcServerError err, IAsyncResult result);

        /// <summary>
        /// Same shape as CreateVersionElement, for dcModel.
        /// </summary>
        [OperationContract]
        dcModel CreateVersionModel(out dcServerError err, int clientVersion, dcModel changed, Guid startVersion, DateTime effectiveDate, string comment);
        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginCreateVersionModel(int clientVersion, dcModel changed, Guid startVersion, DateTime effectiveDate, string comment, AsyncCallback callback, object asyncState);
        dcModel EndCreateVersionModel(out dcServerError err, IAsyncResult result);

        /// <summary>
        /// Notifications follow the common pattern, but their CheckIn, List and Find operations are
        /// declared much further down, after the element operations.
        /// </summary>
        [OperationContract]
        dcNotification GetNotification(out dcServerError err, int clientVersion, dcObjectIdentity objectID, bool checkOut, string machineName);
        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginGetNotification(int clientVersion, dcObjectIdentity objectID, bool checkOut, string machineName, AsyncCallback callback, object asyncState);
        dcNotification EndGetNotification(out dcServerError err, IAsyncResult result);

        [OperationContract]
        dcNotification[] GetNotifications(out dcServerError err, int clientVersion, dcObjectIdentity[] objectIDs, bool checkOut, string machineName);
        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginGetNotifications(int clientVersion, dcObjectIdentity[] objectIDs, bool checkOut, string machineName, AsyncCallback callback, object asyncState);
        dcNotification[] EndGetNotifications(out dcServerError err, IAsyncResult result);

        [OperationContract]
        dcNotificationHeader[] GetNotificationHeaders(out dcServerError err, int clientVersion, dcObjectIdentity[] objectIDs);
        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginGetNotificationHeaders(int clientVersion, dcObjectIdentity[] objectIDs, AsyncCallback callback, object asyncState);
        dcNotificationHeader[] EndGetNotificationHeaders(out dcServerError err, IAsyncResult result);

        /// <summary>
        /// Same inputs as CheckInNotification further down, which additionally returns
        /// bCheckedInUOMDatabase.
        /// </summary>
        [OperationContract]
        int[] ApplyChangesNotification(out dcServerError err, int clientVersion, dcNotification[] changed, dcObjectIdentity[] deleted, string machineName);
        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginApplyChangesNotification(int clientVersion, dcNotification[] changed, dcObjectIdentity[] deleted, string machineName, AsyncCallback callback, object asyncState);
        int[] EndApplyChangesNotification(out dcServerError err, IAsyncResult result);

        /// <summary>
        /// Unlike most plural gets, this one takes a queryDate ahead of checkOut and machineName.
        /// </summary>
        [OperationContract]
        dcTable[] GetTables(out dcServerError err, int clientVersion, dcObjectIdentity[] objectIDs, DateTime queryDate, bool checkOut, string machineName);
        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginGetTables(int clientVersion, dcObjectIdentity[] objectIDs, DateTime queryDate, bool checkOut, string machineName, AsyncCallback callback, object asyncState);
        dcTable[] EndGetTables(out dcServerError err, IAsyncResult result);

        /// <summary>
        /// Headers also take a queryDate, unlike the other header fetches, which take identities
        /// only.
        /// </summary>
        [OperationContract]
        dcTableHeader[] GetTableHeaders(out dcServerError err, int clientVersion, dcObjectIdentity[] objectIDs, DateTime queryDate);
        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginGetTableHeaders(int clientVersion, dcObjectIdentity[] objectIDs, DateTime queryDate, AsyncCallback callback, object asyncState);
        dcTableHeader[] EndGetTableHeaders(out dcServerError err, IAsyncResult result);

        /// <summary>
        /// The removal array is named deleteTables, which is its element name in the request.
        /// </summary>
        [OperationContract]
        int[] ApplyChangesTable(out dcServerError err, int clientVersion, dcTable[] changed, dcObjectIdentity[] deleteTables, string machineName);
        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginApplyChangesTable(int clientVersion, dcTable[] changed, dcObjectIdentity[] deleteTables, string machineName, AsyncCallback callback, object asyncState);
        int[] EndApplyChangesTable(out dcServerError err, IAsyncResult result);

        [OperationContract]
        int[] CheckInTable(out bool bCheckedInUOMDatabase, out dcServerError err, int clientVersion, dcTable[] changed, dcObjectIdentity[] deleteTables, string machineName);
        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginCheckInTable(int clientVersion, dcTable[] changed, dcObjectIdentity[] deleteTables, string machineName, AsyncCallback callback, object asyncState);
        int[] EndCheckInTable(out bool bCheckedInUOMDatabase, out dcServerError err, IAsyncResult result);

        /// <summary>
        /// Sends queryDate between parent and sinceTime, two DateTime values in a row that the
        /// compiler will not keep apart.
        /// </summary>
        [OperationContract]
        dcTableHeader[] GetTableList(out bool bFullUpdate, out DateTime returnTime, out dcServerError err, int clientVersion, dcObjectIdentity parent, DateTime queryDate, DateTime sinceTime, dcQueryOptions query);
        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginGetTableList(int clientVersion, dcObjectIdentity parent, DateTime queryDate, DateTime sinceTime, dcQueryOptions query, AsyncCallback callback, object asyncState);
        dcTableHeader[] EndGetTableList(out bool bFullUpdate, out DateTime returnTime, out dcServerError err, IAsyncResult result);

        /// <summary>
        /// Names the root parentObject and adds queryDate before queryString, so positional calls
        /// copied from the standard Find layout will not line up.
        /// </summary>
        [OperationContract]
        dcTableHeader[] FindTables(out dcServerError err, int clientVersion, dcObjectIdentity parentObject, DateTime queryDate, string queryString, int fields, dcQueryOptions query);
        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginFindTables(int clientVersion, dcObjectIdentity parentObject, DateTime queryDate, string queryString, int fields, dcQueryOptions query, AsyncCallback callback, object asyncState);
        dcTableHeader[] EndFindTables(out dcServerError err, IAsyncResult result);

        /// <summary>
        /// Same shape as CreateVersionElement and CreateVersionModel, for dcTable.
        /// </summary>
        [OperationContract]
        dcTable CreateVersionTable(out dcServerError err, int clientVersion, dcTable changed, Guid startVersion, DateTime effectiveDate, string comment);
        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginCreateVersionTable(int clientVersion, dcTable changed, Guid startVersion, DateTime effectiveDate, string comment, AsyncCallback callback, object asyncState);
        dcTable EndCreateVersionTable(out dcServerError err, IAsyncResult result);

        /// <summary>
        /// Three strings go out, dataAdapterType, connection and command, and the result comes back
        /// as a single string with err. The contract types the result only as string, so any
        /// structure in it has to be parsed by the caller.
        /// </summary>
        [OperationContract]
        string FillDataSet(out dcServerError err, int clientVersion, string dataAdapterType, string connection, string command);
        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginFillDataSet(int clientVersion, string dataAdapterType, string connection, string command, AsyncCallback callback, object asyncState);
        string EndFillDataSet(out dcServerError err, IAsyncResult result);

        /// <summary>
        /// Addresses a table by objectID and versionID, with machineName in between, and sends
        /// dcTableColumnDef[]. The result is again a single string.
        /// </summary>
        [OperationContract]
        string FillDataSetWithColumnDefs(out dcServerError err, int clientVersion, dcObjectIdentity objectID, string machineName, Guid versionID, dcTableColumnDef[] tableColumnDefs);
        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginFillDataSetWithColumnDefs(int clientVersion, dcObjectIdentity objectID, string machineName, Guid versionID, dcTableColumnDef[] tableColumnDefs, AsyncCallback callback, object asyncState);
        string EndFillDataSetWithColumnDefs(out dcServerError err, IAsyncResult result);

        /// <summary>
        /// Appends dcTableParameter[] after tableColumnDefs; everything before it matches
        /// FillDataSetWithColumnDefs.
        /// </summary>
        [OperationContract]
        string FillDataSetWithColumnDefsParameters(out dcServerError err, int clientVersion, dcObjectIdentity objectID, string machineName, Guid versionID, dcTableColumnDef[] tableColumnDefs, dcTableParameter[] parameters);
        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginFillDataSetWithColumnDefsParameters(int clientVersion, dcObjectIdentity objectID, string machineName, Guid versionID, dcTableColumnDef[] tableColumnDefs, dcTableParameter[] parameters, AsyncCallback callback, object asyncState);
        string EndFillDataSetWithColumnDefsParameters(out dcServerError err, IAsyncResult result);

        /// <summary>
        /// Table connections follow the common pattern, including a CheckIn with
        /// bCheckedInUOMDatabase.
        /// </summary>
        [OperationContract]
        dcTableConnection GetTableConnection(out dcServerError err, int clientVersion, dcObjectIdentity objectID, bool checkOut, string machineName);
        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginGetTableConnection(int clientVersion, dcObjectIdentity objectID, bool checkOut, string machineName, AsyncCallback callback, object asyncState);
        dcTableConnection EndGetTableConnection(out dcServerError err, IAsyncResult result);

        [OperationContract]
        dcTableConnection[] GetTableConnections(out dcServerError err, int clientVersion, dcObjectIdentity[] objectIDs, bool checkOut, string machineName);
        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginGetTableConnections(int clientVersion, dcObjectIdentity[] objectIDs, bool checkOut, string machineName, AsyncCallback callback, object asyncState);
        dcTableConnection[] EndGetTableConnections(out dcServerError err, IAsyncResult result);

        [OperationContract]
        dcTableConnectionHeader[] GetTableConnectionHeaders(out dcServerError err, int clientVersion, dcObjectIdentity[] objectIDs);
        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginGetTableConnectionHeaders(int clientVersion, dcObjectIdentity[] objectIDs, AsyncCallback callback, object asyncState);
        dcTableConnectionHeader[] EndGetTableConnectionHeaders(out dcServerError err, IAsyncResult result);

        /// <summary>
        /// The removal array is named deleteTableConnections.
        /// </summary>
        [OperationContract]
        int[] ApplyChangesTableConnection(out dcServerError err, int clientVersion, dcTableConnection[] changed, dcObjectIdentity[] deleteTableConnections, string machineName);
        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginApplyChangesTableConnection(int clientVersion, dcTableConnection[] changed, dcObjectIdentity[] deleteTableConnections, string machineName, AsyncCallback callback, object asyncState);
        int[] EndApplyChangesTableConnection(out dcServerError err, IAsyncResult result);

        [OperationContract]
        int[] CheckInTableConnection(out bool bCheckedInUOMDatabase, out dcServerError err, int clientVersion, dcTableConnection[] changed, dcObjectIdentity[] deleteTableConnections, string machineName);
        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginCheckInTableConnection(int clientVersion, dcTableConnection[] changed, dcObjectIdentity[] deleteTableConnections, string machineName, AsyncCallback callback, object asyncState);
        int[] EndCheckInTableConnection(out bool bCheckedInUOMDatabase, out dcServerError err, IAsyncResult result);

        [OperationContract]
        dcTableConnectionHeader[] GetTableConnectionList(out bool bFullUpdate, out DateTime returnTime, out dcServerError err, int clientVersion, dcObjectIdentity parent, DateTime sinceTime, dcQueryOptions query);
        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginGetTableConnectionList(int clientVersion, dcObjectIdentity parent, DateTime sinceTime, dcQueryOptions query, AsyncCallback callback, object asyncState);
        dcTableConnectionHeader[] EndGetTableConnectionList(out bool bFullUpdate, out DateTime returnTime, out dcServerError err, IAsyncResult result);

        /// <summary>
        /// Names the root parentObject, as FindTables does, and otherwise uses the standard Find
        /// layout.
        /// </summary>
        [OperationContract]
        dcTableConnectionHeader[] FindTableConnections(out dcServerError err, int clientVersion, dcObjectIdentity parentObject, string queryString, int fields, dcQueryOptions query);
        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginFindTableConnections(int clientVersion, dcObjectIdentity parentObject, string queryString, int fields, dcQueryOptions query, AsyncCallback callback, object asyncState);
        dcTableConnectionHeader[] EndFindTableConnections(out dcServerError err, IAsyncResult result);

        /// <summary>
        /// The only operation without clientVersion. The request carries no inputs at all, and the
        /// Begin form takes just the callback and state.
        /// </summary>
        [OperationContract]
        dcPasswordEncryptionPublicKey GetPasswordEncryptionPublicKey(out dcServerError err);
        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginGetPasswordEncryptionPublicKey(AsyncCallback callback, object asyncState);
        dcPasswordEncryptionPublicKey EndGetPasswordEncryptionPublicKey(out dcServerError err, IAsyncResult result);

        /// <summary>
        /// Transfers follow the common pattern, with time-window and attribute finds like cases.
        /// </summary>
        [OperationContract]
        dcTransfer GetTransfer(out dcServerError err, int clientVersion, dcObjectIdentity objectID, bool checkOut, string machineName);
        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginGetTransfer(int clientVersion, dcObjectIdentity objectID, bool checkOut, string machineName, AsyncCallback callback, object asyncState);
        dcTransfer EndGetTransfer(out dcServerError err, IAsyncResult result);

        [OperationContract]
        dcTransfer[] GetTransfers(out dcServerError err, int clientVersion, dcObjectIdentity[] objectIDs, bool checkOut, string machineName);
        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginGetTransfers(int clientVersion, dcObjectIdentity[] objectIDs, bool checkOut, string machineName, AsyncCallback callback, object asyncState);
        dcTransfer[] EndGetTransfers(out dcServerError err, IAsyncResult result);

        [OperationContract]
        dcTransferHeader[] GetTransferHeaders(out dcServerError err, int clientVersion, dcObjectIdentity[] objectIDs);
        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginGetTransferHeaders(int clientVersion, dcObjectIdentity[] objectIDs, AsyncCallback callback, object asyncState);
        dcTransferHeader[] EndGetTransferHeaders(out dcServerError err, IAsyncResult result);

        [OperationContract]
        int[] ApplyChangesTransfer(out dcServerError err, int clientVersion, dcTransfer[] changed, dcObjectIdentity[] deleted, string machineName);
        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginApplyChangesTransfer(int clientVersion, dcTransfer[] changed, dcObjectIdentity[] deleted, string machineName, AsyncCallback callback, object asyncState);
        int[] EndApplyChangesTransfer(out dcServerError err, IAsyncResult result);

        /// <summary>
        /// Same bool-before-err reply as CheckInCase.
        /// </summary>
        [OperationContract]
        int[] CheckInTransfer(out bool bCheckedInUOMDatabase, out dcServerError err, int clientVersion, dcTransfer[] changed, dcObjectIdentity[] deleted, string machineName);
        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginCheckInTransfer(int clientVersion, dcTransfer[] changed, dcObjectIdentity[] deleted, string machineName, AsyncCallback callback, object asyncState);
        int[] EndCheckInTransfer(out bool bCheckedInUOMDatabase, out dcServerError err, IAsyncResult result);

        /// <summary>
        /// Takes collectionType first, then parent and sinceTime, with the usual three outs.
        /// </summary>
        [OperationContract]
        dcTransferHeader[] GetTransferList(out bool bFullUpdate, out DateTime returnTime, out dcServerError err, int clientVersion, byte collectionType, dcObjectIdentity parent, DateTime sinceTime, dcQueryOptions query);
        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginGetTransferList(int clientVersion, byte collectionType, dcObjectIdentity parent, DateTime sinceTime, dcQueryOptions query, AsyncCallback callback, object asyncState);
        dcTransferHeader[] EndGetTransferList(out bool bFullUpdate, out DateTime returnTime, out dcServerError err, IAsyncResult result);

        [OperationContract]
        dcTransferHeader[] FindTransfers(out dcServerError err, int clientVersion, dcObjectIdentity rootObject, string queryString, int fields, dcQueryOptions query);
        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginFindTransfers(int clientVersion, dcObjectIdentity rootObject, string queryString, int fields, dcQueryOptions query, AsyncCallback callback, object asyncState);
        dcTransferHeader[] EndFindTransfers(out dcServerError err, IAsyncResult result);

        /// <summary>
        /// sourceID and destinationID are adjacent dcObjectIdentity values, so swapping them
        /// compiles. nameFilter, a string, then precedes CategoryID and TemplateID.
        /// </summary>
        [OperationContract]
        dcTransferHeader[] FindTransfersByTime(out dcServerError err, int clientVersion, dcObjectIdentity parent, byte searchMode, dcQueryOptions queryOptions, DateTime startTime, DateTime endTime, dcObjectIdentity sourceID, dcObjectIdentity destinationID, string nameFilter, Guid CategoryID, Guid TemplateID);
        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginFindTransfersByTime(int clientVersion, dcObjectIdentity parent, byte searchMode, dcQueryOptions queryOptions, DateTime startTime, DateTime endTime, dcObjectIdentity sourceID, dcObjectIdentity destinationID, string nameFilter, Guid CategoryID, Guid TemplateID, AsyncCallback callback, object asyncState);
        dcTransferHeader[] EndFindTransfersByTime(out dcServerError err, IAsyncResult result);

        /// <summary>
        /// Repeats FindTransfersByTime's inputs, then adds queryStringAttribute,
        /// attributeCategoryID and attributeType.
        /// </summary>
        [OperationContract]
        dcAttributeID[] FindTransferAttributes(out dcServerError err, int clientVersion, dcObjectIdentity parent, byte searchMode, dcQueryOptions queryOptions, DateTime startTime, DateTime endTime, dcObjectIdentity sourceID, dcObjectIdentity destinationID, string nameFilter, Guid CategoryID, Guid TemplateID, string queryStringAttribute, Guid attributeCategoryID, TypeCode attributeType);
        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginFindTransferAttributes(int clientVersion, dcObjectIdentity parent, byte searchMode, dcQueryOptions queryOptions, DateTime startTime, DateTime endTime, dcObjectIdentity sourceID, dcObjectIdentity destinationID, string nameFilter, Guid CategoryID, Guid TemplateID, string queryStringAttribute, Guid attributeCategoryID, TypeCode attributeType, AsyncCallback callback, object asyncState);
        dcAttributeID[] EndFindTransferAttributes(out dcServerError err, IAsyncResult result);

        /// <summary>
        /// Appends the two description strings after attributeType.
        /// </summary>
        [OperationContract]
        dcAttributeID[] FindTransferAttributes2(out dcServerError err, int clientVersion, dcObjectIdentity parent, byte searchMode, dcQueryOptions queryOptions, DateTime startTime, DateTime endTime, dcObjectIdentity sourceID, dcObjectIdentity destinationID, string nameFilter, Guid CategoryID, Guid TemplateID, string queryStringAttribute, Guid attributeCategoryID, TypeCode attributeType, string queryStringElementDescription, string queryStringAttributeDescription);
        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginFindTransferAttributes2(int clientVersion, dcObjectIdentity parent, byte searchMode, dcQueryOptions queryOptions, DateTime startTime, DateTime endTime, dcObjectIdentity sourceID, dcObjectIdentity destinationID, string nameFilter, Guid CategoryID, Guid TemplateID, string queryStringAttribute, Guid attributeCategoryID, TypeCode attributeType, string queryStringElementDescription, string queryStringAttributeDescription, AsyncCallback callback, object asyncState);
        dcAttributeID[] EndFindTransferAttributes2(out dcServerError err, IAsyncResult result);

        /// <summary>
        /// Fetches one dcUOMDatabase by identity, with checkOut and machineName.
        /// </summary>
        [OperationContract]
        dcUOMDatabase GetUOMDatabase(out dcServerError err, int clientVersion, dcObjectIdentity objectID, bool checkOut, string machineName);
        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginGetUOMDatabase(int clientVersion, dcObjectIdentity objectID, bool checkOut, string machineName, AsyncCallback callback, object asyncState);
        dcUOMDatabase EndGetUOMDatabase(out dcServerError err, IAsyncResult result);

        /// <summary>
        /// Reference types follow the common pattern, but their single and plural gets are declared
        /// at the very end of the interface.
        /// </summary>
        [OperationContract]
        dcReferenceTypeHeader[] GetReferenceTypeHeaders(out dcServerError err, int clientVersion, dcObjectIdentity[] objectIDs);
        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginGetReferenceTypeHeaders(int clientVersion, dcObjectIdentity[] objectIDs, AsyncCallback callback, object asyncState);
        dcReferenceTypeHeader[] EndGetReferenceTypeHeaders(out dcServerError err, IAsyncResult result);

        [OperationContract]
        int[] ApplyChangesReferenceType(out dcServerError err, int clientVersion, dcReferenceType[] changed, dcObjectIdentity[] deleted, string machineName);
        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginApplyChangesReferenceType(int clientVersion, dcReferenceType[] changed, dcObjectIdentity[] deleted, string machineName, AsyncCallback callback, object asyncState);
        int[] EndApplyChangesReferenceType(out dcServerError err, IAsyncResult result);

        [OperationContract]
        int[] CheckInReferenceType(out dcServerError err, int clientVersion, dcReferenceType[] changed, dcObjectIdentity[] deleted, string machineName);
        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginCheckInReferenceType(int clientVersion, dcReferenceType[] changed, dcObjectIdentity[] deleted, string machineName, AsyncCallback callback, object asyncState);
        int[] EndCheckInReferenceType(out dcServerError err, IAsyncResult result);

        /// <summary>
        /// Returns headers with the usual three list outs and no collectionType.
        /// </summary>
        [OperationContract]
        dcReferenceTypeHeader[] GetReferenceTypeList(out bool bFullUpdate, out DateTime returnTime, out dcServerError err, int clientVersion, dcObjectIdentity parent, DateTime sinceTime, dcQueryOptions query);
        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginGetReferenceTypeList(int clientVersion, dcObjectIdentity parent, DateTime sinceTime, dcQueryOptions query, AsyncCallback callback, object asyncState);
        dcReferenceTypeHeader[] EndGetReferenceTypeList(out bool bFullUpdate, out DateTime returnTime, out dcServerError err, IAsyncResult result);

        [OperationContract]
        dcReferenceTypeHeader[] FindReferenceTypes(out dcServerError err, int clientVersion, dcObjectIdentity rootObject, string queryString, int fields, dcQueryOptions query);
        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginFindReferenceTypes(int clientVersion, dcObjectIdentity rootObject, string queryString, int fields, dcQueryOptions query, AsyncCallback callback, object asyncState);
        dcReferenceTypeHeader[] EndFindReferenceTypes(out dcServerError err, IAsyncResult result);

        /// <summary>
        /// Takes only dcSearchOptions and returns only dcServerError.
        /// </summary>
        [OperationContract]
        dcServerError SearchRefresh(int clientVersion, dcSearchOptions options);
        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginSearchRefresh(int clientVersion, dcSearchOptions options, AsyncCallback callback, object asyncState);
        dcServerError EndSearchRefresh(IAsyncResult result);

        /// <summary>
        /// Returns the count as a plain int with err. database is a dcObjectIdentity, type a byte
        /// and tokens a dcSearchToken[].
        /// </summary>
        [OperationContract]
        int SearchTotalCount(out dcServerError err, int clientVersion, dcObjectIdentity database, dcSearchOptions options, byte type, dcSearchToken[] tokens);
        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginSearchTotalCount(int clientVersion, dcObjectIdentity database, dcSearchOptions options, byte type, dcSearchToken[] tokens, AsyncCallback callback, object asyncState);
        int EndSearchTotalCount(out dcServerError err, IAsyncResult result);

        /// <summary>
        /// err is the first of three outs, followed by nonCapturedValueIds and lastPage. The End
        /// form keeps this order before the IAsyncResult.
        /// </summary>
        [OperationContract]
        Guid[] SearchObjectIds(out dcServerError err, out Guid[] nonCapturedValueIds, out bool lastPage, int clientVersion, dcObjectIdentity database, dcSearchOptions options, byte type, dcSearchToken[] tokens);
        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginSearchObjectIds(int clientVersion, dcObjectIdentity database, dcSearchOptions options, byte type, dcSearchToken[] tokens, AsyncCallback callback, object asyncState);
        Guid[] EndSearchObjectIds(out dcServerError err, out Guid[] nonCapturedValueIds, out bool lastPage, IAsyncResult result);

        /// <summary>
        /// Appends a fullLoad bool after tokens and keeps the same three outs.
        /// </summary>
        [OperationContract]
        Guid[] SearchObjectIds2(out dcServerError err, out Guid[] nonCapturedValueIds, out bool lastPage, int clientVersion, dcObjectIdentity database, dcSearchOptions options, byte type, dcSearchToken[] tokens, bool fullLoad);
        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginSearchObjectIds2(int clientVersion, dcObjectIdentity database, dcSearchOptions options, byte type, dcSearchToken[] tokens, bool fullLoad, AsyncCallback callback, object asyncState);
        Guid[] EndSearchObjectIds2(out dcServerError err, out Guid[] nonCapturedValueIds, out bool lastPage, IAsyncResult result);

        /// <summary>
        /// nonCapturedValueIds becomes a Guid[][]. Each inner array can itself arrive as null or
        /// empty, so code moving from SearchObjectIds2 has to check both levels.
        /// </summary>
        [OperationContract]
        Guid[] SearchObjectIds3(out dcServerError err, out Guid[][] nonCapturedValueIds, out bool lastPage, int clientVersion, dcObjectIdentity database, dcSearchOptions options, byte type, dcSearchToken[] tokens, bool fullLoad);
        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginSearchObjectIds3(int clientVersion, dcObjectIdentity database, dcSearchOptions options, byte type, dcSearchToken[] tokens, bool fullLoad, AsyncCallback callback, object asyncState);
        Guid[] EndSearchObjectIds3(out dcServerError err, out Guid[][] nonCapturedValueIds, out bool lastPage, IAsyncResult result);

        /// <summary>
        /// Adds fieldTokens after tokens and returns a dcObjectFieldResults instead of a Guid[];
        /// the three outs match SearchObjectIds.
        /// </summary>
        [OperationContract]
        dcObjectFieldResults SearchObjectFields(out dcServerError err, out Guid[] nonCapturedValueIds, out bool lastPage, int clientVersion, dcObjectIdentity database, dcSearchOptions options, byte type, dcSearchToken[] tokens, dcObjectFieldToken[] fieldTokens);
        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginSearchObjectFields(int clientVersion, dcObjectIdentity database, dcSearchOptions options, byte type, dcSearchToken[] tokens, dcObjectFieldToken[] fieldTokens, AsyncCallback callback, object asyncState);
        dcObjectFieldResults EndSearchObjectFields(out dcServerError err, out Guid[] nonCapturedValueIds, out bool lastPage, IAsyncResult result);

        /// <summary>
        /// Same as SearchObjectFields except that nonCapturedValueIds is a Guid[][], with the same
        /// two-level null checks.
        /// </summary>
        [OperationContract]
        dcObjectFieldResults SearchObjectFields2(out dcServerError err, out Guid[][] nonCapturedValueIds, out bool lastPage, int clientVersion, dcObjectIdentity database, dcSearchOptions options, byte type, dcSearchToken[] tokens, dcObjectFieldToken[] fieldTokens);
        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginSearchObjectFields2(int clientVersion, dcObjectIdentity database, dcSearchOptions options, byte type, dcSearchToken[] tokens, dcObjectFieldToken[] fieldTokens, AsyncCallback callback, object asyncState);
        dcObjectFieldResults EndSearchObjectFields2(out dcServerError err, out Guid[][] nonCapturedValueIds, out bool lastPage, IAsyncResult result);

        /// <summary>
        /// The last input is named searchQueries rather than tokens, which gives it a different
        /// element name from the other Search operations even though the type is the same. err and
        /// lastPage come back in that order.
        /// </summary>
        [OperationContract]
        dcAnalysisTemplateHeader[] SearchAnalysisTemplates(out dcServerError err, out bool lastPage, int clientVersion, dcObjectIdentity database, dcSearchOptions options, dcSearchToken[] searchQueries);
        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginSearchAnalysisTemplates(int clientVersion, dcObjectIdentity database, dcSearchOptions options, dcSearchToken[] searchQueries, AsyncCallback callback, object asyncState);
        dcAnalysisTemplateHeader[] EndSearchAnalysisTemplates(out dcServerError err, out bool lastPage, IAsyncResult result);

        /// <summary>
        /// Typed search with the shared shape: database, options and tokens in; headers, err and
        /// lastPage out.
        /// </summary>
        [OperationContract]
        dcAnalysisHeader[] SearchAnalyses(out dcServerError err, out bool lastPage, int clientVersion, dcObjectIdentity database, dcSearchOptions options, dcSearchToken[] tokens);
        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginSearchAnalyses(int clientVersion, dcObjectIdentity database, dcSearchOptions options, dcSearchToken[] tokens, AsyncCallback callback, object asyncState);
        dcAnalysisHeader[] EndSearchAnalyses(out dcServerError err, out bool lastPage, IAsyncResult result);

        /// <summary>
        /// Returns dcAttributeID[], the same type the attribute-find operations return.
        /// </summary>
        [OperationContract]
        dcAttributeID[] SearchAttributes(out dcServerError err, out bool lastPage, int clientVersion, dcObjectIdentity database, dcSearchOptions options, dcSearchToken[] tokens);
        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginSearchAttributes(int clientVersion, dcObjectIdentity database, dcSearchOptions options, dcSearchToken[] tokens, AsyncCallback callback, object asyncState);
        dcAttributeID[] EndSearchAttributes(out dcServerError err, out bool lastPage, IAsyncResult result);

        [OperationContract]
        dcCaseHeader[] SearchCases(out dcServerError err, out bool lastPage, int clientVersion, dcObjectIdentity database, dcSearchOptions options, dcSearchToken[] tokens);
        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginSearchCases(int clientVersion, dcObjectIdentity database, dcSearchOptions options, dcSearchToken[] tokens, AsyncCallback callback, object asyncState);
        dcCaseHeader[] EndSearchCases(out dcServerError err, out bool lastPage, IAsyncResult result);

        [OperationContract]
        dcElementHeader[] SearchElements(out dcServerError err, out bool lastPage, int clientVersion, dcObjectIdentity database, dcSearchOptions options, dcSearchToken[] tokens);
        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginSearchElements(int clientVersion, dcObjectIdentity database, dcSearchOptions options, dcSearchToken[] tokens, AsyncCallback callback, object asyncState);
        dcElementHeader[] EndSearchElements(out dcServerError err, out bool lastPage, IAsyncResult result);

        [OperationContract]
        dcEventFrameHeader[] SearchEventFrames(out dcServerError err, out bool lastPage, int clientVersion, dcObjectIdentity database, dcSearchOptions options, dcSearchToken[] tokens);
        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginSearchEventFrames(int clientVersion, dcObjectIdentity database, dcSearchOptions options, dcSearchToken[] tokens, AsyncCallback callback, object asyncState);
        dcEventFrameHeader[] EndSearchEventFrames(out dcServerError err, out bool lastPage, IAsyncResult result);

        /// <summary>
        /// Also names its token array searchQueries, like SearchAnalysisTemplates.
        /// </summary>
        [OperationContract]
        dcNotificationRuleTemplateHeader[] SearchNotificationRuleTemplates(out dcServerError err, out bool lastPage, int clientVersion, dcObjectIdentity database, dcSearchOptions options, dcSearchToken[] searchQueries);
        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginSearchNotificationRuleTemplates(int clientVersion, dcObjectIdentity database, dcSearchOptions options, dcSearchToken[] searchQueries, AsyncCallback callback, object asyncState);
        dcNotificationRuleTemplateHeader[] EndSearchNotificationRuleTemplates(out dcServerError err, out bool lastPage, IAsyncResult result);

        [OperationContract]
        dcNotificationRuleHeader[] SearchNotificationRules(out dcServerError err, out bool lastPage, int clientVersion, dcObjectIdentity database, dcSearchOptions options, dcSearchToken[] tokens);
        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginSearchNotificationRules(int clientVersion, dcObjectIdentity database, dcSearchOptions options, dcSearchToken[] tokens, AsyncCallback callback, object asyncState);
        dcNotificationRuleHeader[] EndSearchNotificationRules(out dcServerError err, out bool lastPage, IAsyncResult result);

        [OperationContract]
        dcTransferHeader[] SearchTransfers(out dcServerError err, out bool lastPage, int clientVersion, dcObjectIdentity database, dcSearchOptions options, dcSearchToken[] tokens);
        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginSearchTransfers(int clientVersion, dcObjectIdentity database, dcSearchOptions options, dcSearchToken[] tokens, AsyncCallback callback, object asyncState);
        dcTransferHeader[] EndSearchTransfers(out dcServerError err, out bool lastPage, IAsyncResult result);

        /// <summary>
        /// Takes no database identity; the request is just options and tokens.
        /// </summary>
        [OperationContract]
        dcNotificationContactTemplateHeader[] SearchNotificationContactTemplates(out dcServerError err, out bool lastPage, int clientVersion, dcSearchOptions options, dcSearchToken[] tokens);
        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginSearchNotificationContactTemplates(int clientVersion, dcSearchOptions options, dcSearchToken[] tokens, AsyncCallback callback, object asyncState);
        dcNotificationContactTemplateHeader[] EndSearchNotificationContactTemplates(out dcServerError err, out bool lastPage, IAsyncResult result);

        /// <summary>
        /// Security identities follow the common pattern, with ApplyChanges and CheckIn sharing one
        /// parameter list.
        /// </summary>
        [OperationContract]
        int[] ApplyChangesSecurityIdentity(out dcServerError err, int clientVersion, dcSecurityIdentity[] changed, dcObjectIdentity[] deleted, string machineName);
        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginApplyChangesSecurityIdentity(int clientVersion, dcSecurityIdentity[] changed, dcObjectIdentity[] deleted, string machineName, AsyncCallback callback, object asyncState);
        int[] EndApplyChangesSecurityIdentity(out dcServerError err, IAsyncResult result);

        [OperationContract]
        int[] CheckInSecurityIdentity(out dcServerError err, int clientVersion, dcSecurityIdentity[] changed, dcObjectIdentity[] deleted, string machineName);
        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginCheckInSecurityIdentity(int clientVersion, dcSecurityIdentity[] changed, dcObjectIdentity[] deleted, string machineName, AsyncCallback callback, object asyncState);
        int[] EndCheckInSecurityIdentity(out dcServerError err, IAsyncResult result);

        [OperationContract]
        dcSecurityIdentity GetSecurityIdentity(out dcServerError err, int clientVersion, dcObjectIdentity objectID, bool checkOut, string machineName);
        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginGetSecurityIdentity(int clientVersion, dcObjectIdentity objectID, bool checkOut, string machineName, AsyncCallback callback, object asyncState);
        dcSecurityIdentity EndGetSecurityIdentity(out dcServerError err, IAsyncResult result);

        [OperationContract]
        dcSecurityIdentity[] GetSecurityIdentities(out dcServerError err, int clientVersion, dcObjectIdentity[] objectIDs, bool checkOut, string machineName);
        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginGetSecurityIdentities(int clientVersion, dcObjectIdentity[] objectIDs, bool checkOut, string machineName, AsyncCallback callback, object asyncState);
        dcSecurityIdentity[] EndGetSecurityIdentities(out dcServerError err, IAsyncResult result);

        /// <summary>
        /// Takes only clientVersion and returns every dcSecurityIdentity with err, with no
        /// incremental outs.
        /// </summary>
        [OperationContract]
        dcSecurityIdentity[] GetSecurityIdentityList(out dcServerError err, int clientVersion);
        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginGetSecurityIdentityList(int clientVersion, AsyncCallback callback, object asyncState);
        dcSecurityIdentity[] EndGetSecurityIdentityList(out dcServerError err, IAsyncResult result);

        /// <summary>
        /// Uses the standard Find layout but returns full objects, as FindSecurityMappings does.
        /// </summary>
        [OperationContract]
        dcSecurityIdentity[] FindSecurityIdentities(out dcServerError err, int clientVersion, dcObjectIdentity rootObject, string queryString, int fields, dcQueryOptions query);
        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginFindSecurityIdentities(int clientVersion, dcObjectIdentity rootObject, string queryString, int fields, dcQueryOptions query, AsyncCallback callback, object asyncState);
        dcSecurityIdentity[] EndFindSecurityIdentities(out dcServerError err, IAsyncResult result);

        /// <summary>
        /// The ApplyChanges counterpart of CheckInSecurityMapping, which is declared at the top of
        /// the interface; the two share the same inputs.
        /// </summary>
        [OperationContract]
        int[] ApplyChangesSecurityMapping(out dcServerError err, int clientVersion, dcSecurityMapping[] changed, dcObjectIdentity[] deleted, string machineName);
        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginApplyChangesSecurityMapping(int clientVersion, dcSecurityMapping[] changed, dcObjectIdentity[] deleted, string machineName, AsyncCallback callback, object asyncState);
        int[] EndApplyChangesSecurityMapping(out dcServerError err, IAsyncResult result);

        /// <summary>
        /// securityItems is a byte[], which the DataContractSerializer writes as one base64 string.
        /// One securityDescriptor string, an operation byte and an applyToChildren bool are sent
        /// for all objectIDs. The result is a Guid[] with err.
        /// </summary>
        [OperationContract]
        Guid[] SetSD_Bulk(out dcServerError err, int clientVersion, dcObjectIdentity[] objectIDs, byte[] securityItems, string securityDescriptor, byte operation, bool applyToChildren);
        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginSetSD_Bulk(int clientVersion, dcObjectIdentity[] objectIDs, byte[] securityItems, string securityDescriptor, byte operation, bool applyToChildren, AsyncCallback callback, object asyncState);
        Guid[] EndSetSD_Bulk(out dcServerError err, IAsyncResult result);

        [OperationContract]
        dcUser[] GetUserTable(out dcServerError err, int clientVersion);
        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginGetUserTable(int clientVersion, AsyncCallback callback, object asyncState);
        dcUser[] EndGetUserTable(out dcServerError err, IAsyncResult result);

        /// <summary>
        /// objectType is a byte and objectId a bare Guid. userName travels as a string and usersid
        /// as a byte[] written in base64. An int comes back with err.
        /// </summary>
        [OperationContract]
        int SetOwner(out dcServerError err, int clientVersion, byte objectType, Guid objectId, string userName, byte[] usersid);
        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginSetOwner(int clientVersion, byte objectType, Guid objectId, string userName, byte[] usersid, AsyncCallback callback, object asyncState);
        int EndSetOwner(out dcServerError err, IAsyncResult result);

        /// <summary>
        /// forceUndoCheckOut is a bool sent with a single identity, and only a dcServerError comes
        /// back.
        /// </summary>
        [OperationContract]
        dcServerError UndoCheckOut(int clientVersion, dcObjectIdentity undoCheckOutObject, bool forceUndoCheckOut);
        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginUndoCheckOut(int clientVersion, dcObjectIdentity undoCheckOutObject, bool forceUndoCheckOut, AsyncCallback callback, object asyncState);
        dcServerError EndUndoCheckOut(IAsyncResult result);

        /// <summary>
        /// parentKey is a Guid and type a byte, and the result is a string with err.
        /// </summary>
        [OperationContract]
        string ReserveName(out dcServerError err, int clientVersion, Guid parentKey, byte type, string baseName);
        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginReserveName(int clientVersion, Guid parentKey, byte type, string baseName, AsyncCallback callback, object asyncState);
        string EndReserveName(out dcServerError err, IAsyncResult result);

        [OperationContract]
        dcVersion[] GetVersions(out dcServerError err, int clientVersion, dcObjectIdentity objectID);
        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginGetVersions(int clientVersion, dcObjectIdentity objectID, AsyncCallback callback, object asyncState);
        dcVersion[] EndGetVersions(out dcServerError err, IAsyncResult result);

        /// <summary>
        /// The identity is named myObject and the Guid VersionID, and both names are their element
        /// names. A bool comes back with err.
        /// </summary>
        [OperationContract]
        bool DeleteVersion(out dcServerError err, int clientVersion, dcObjectIdentity myObject, Guid VersionID);
        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginDeleteVersion(int clientVersion, dcObjectIdentity myObject, Guid VersionID, AsyncCallback callback, object asyncState);
        bool EndDeleteVersion(out dcServerError err, IAsyncResult result);

        /// <summary>
        /// Takes an array of identities and machineName and returns a bool with err, unlike the
        /// typed CheckIn operations, which send object contents.
        /// </summary>
        [OperationContract]
        bool CheckIn(out dcServerError err, int clientVersion, dcObjectIdentity[] checkInObjects, string machineName);
        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginCheckIn(int clientVersion, dcObjectIdentity[] checkInObjects, string machineName, AsyncCallback callback, object asyncState);
        bool EndCheckIn(out dcServerError err, IAsyncResult result);

        [OperationContract]
        dcObjectCount[] GetObjectCounts(out dcServerError err, int clientVersion, dcObjectIdentity objectID);
        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginGetObjectCounts(int clientVersion, dcObjectIdentity objectID, AsyncCallback callback, object asyncState);
        dcObjectCount[] EndGetObjectCounts(out dcServerError err, IAsyncResult result);

        [OperationContract]
        dcServerError Unlock(int clientVersion, dcObjectIdentity objectID);
        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginUnlock(int clientVersion, dcObjectIdentity objectID, AsyncCallback callback, object asyncState);
        dcServerError EndUnlock(IAsyncResult result);

        /// <summary>
        /// The only operation that reports its error as an int, errNumber, instead of a
        /// dcServerError. It returns a bool and delivers compatibilityNumbers and VersionStrings as
        /// arrays, with all three outs ahead of clientVersion.
        /// </summary>
        [OperationContract]
        bool GetSystemVersions(out int[] compatibilityNumbers, out string[] VersionStrings, out int errNumber, int clientVersion);
        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginGetSystemVersions(int clientVersion, AsyncCallback callback, object asyncState);
        /// <summary>
        /// The End form keeps compatibilityNumbers, VersionStrings and errNumber in that order
        /// before the IAsyncResult.
        /// </summary>
        bool EndGetSystemVersions(out int[] compatibilityNumbers, out string[] VersionStrings, out int errNumber, IAsyncResult result);

        /// <summary>
        /// Takes a dcObjectIdentity named system and returns a dcSystem with err, with no
        /// machineName.
        /// </summary>
        [OperationContract]
        dcSystem GetSystem(out dcServerError err, int clientVersion, dcObjectIdentity system);
        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginGetSystem(int clientVersion, dcObjectIdentity system, AsyncCallback callback, object asyncState);
        dcSystem EndGetSystem(out dcServerError err, IAsyncResult result);

        [OperationContract]
        dcServerError ApplyChangesSystem(int clientVersion, dcSystem system, string machineName);
        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginApplyChangesSystem(int clientVersion, dcSystem system, string machineName, AsyncCallback callback, object asyncState);
        dcServerError EndApplyChangesSystem(IAsyncResult result);

        /// <summary>
        /// Takes a single identity rather than an array of objects and returns only dcServerError,
        /// as CheckInDatabase does.
        /// </summary>
        [OperationContract]
        dcServerError CheckInSystem(int clientVersion, dcObjectIdentity checkInSystem, string machineName);
        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginCheckInSystem(int clientVersion, dcObjectIdentity checkInSystem, string machineName, AsyncCallback callback, object asyncState);
        dcServerError EndCheckInSystem(IAsyncResult result);

        [OperationContract]
        dcServerError SetADAccount(int clientVersion, string accountName, byte[] password);
        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginSetADAccount(int clientVersion, string accountName, byte[] password, AsyncCallback callback, object asyncState);
        dcServerError EndSetADAccount(IAsyncResult result);

        /// <summary>
        /// Returns a single long with err. blocksize is a plain int and identity a byte.
        /// </summary>
        [OperationContract]
        long GetReservedKeys(out dcServerError err, int clientVersion, int blocksize, byte identity);
        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginGetReservedKeys(int clientVersion, int blocksize, byte identity, AsyncCallback callback, object asyncState);
        long EndGetReservedKeys(out dcServerError err, IAsyncResult result);

        [OperationContract]
        dcRpcMetric[] GetRpcMetrics(out dcServerError err, int clientVersion);
        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginGetRpcMetrics(int clientVersion, AsyncCallback callback, object asyncState);
        dcRpcMetric[] EndGetRpcMetrics(out dcServerError err, IAsyncResult result);

        /// <summary>
        /// command is a plain int and args a string[], and the result is a string[] with err. The
        /// contract passes any int through, so nothing here restricts which commands are sent.
        /// </summary>
        [OperationContract]
        string[] ExecuteCommand(out dcServerError err, int clientVersion, int command, string[] args);
        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginExecuteCommand(int clientVersion, int command, string[] args, AsyncCallback callback, object asyncState);
        string[] EndExecuteCommand(out dcServerError err, IAsyncResult result);

        [OperationContract]
        dcSystemDiagnostic[] GetDiagnostics(out dcServerError err, int clientVersion);
        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginGetDiagnostics(int clientVersion, AsyncCallback callback, object asyncState);
        dcSystemDiagnostic[] EndGetDiagnostics(out dcServerError err, IAsyncResult result);

        /// <summary>
        /// From here to SetPlugInVerifyLevel, most operations take clientVersion and at most two
        /// plain values and return only dcServerError, so each End form takes just the
        /// IAsyncResult. SetID is the exception, returning a Guid with an out err.
        /// </summary>
        [OperationContract]
        dcServerError ClearChangeTables(int clientVersion);
        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginClearChangeTables(int clientVersion, AsyncCallback callback, object asyncState);
        dcServerError EndClearChangeTables(IAsyncResult result);

        /// <summary>
        /// delayMinutes is a plain int sent as given.
        /// </summary>
        [OperationContract]
        dcServerError DeleteOrphans(int clientVersion, int delayMinutes);
        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginDeleteOrphans(int clientVersion, int delayMinutes, AsyncCallback callback, object asyncState);
        dcServerError EndDeleteOrphans(IAsyncResult result);

        /// <summary>
        /// This and the three Enable operations below each send a single enable bool and return
        /// only dcServerError.
        /// </summary>
        [OperationContract]
        dcServerError EnableExternalDataTables(int clientVersion, bool enable);
        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginEnableExternalDataTables(int clientVersion, bool enable, AsyncCallback callback, object asyncState);
        dcServerError EndEnableExternalDataTables(IAsyncResult result);

        [OperationContract]
        dcServerError EnableExternalDataTablesAllowNonImpersonatedUsers(int clientVersion, bool enable);
        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginEnableExternalDataTablesAllowNonImpersonatedUsers(int clientVersion, bool enable, AsyncCallback callback, object asyncState);
        dcServerError EndEnableExternalDataTablesAllowNonImpersonatedUsers(IAsyncResult result);

        [OperationContract]
        dcServerError EnablePropagationOfTargetDeletion(int clientVersion, bool enable);
        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginEnablePropagationOfTargetDeletion(int clientVersion, bool enable, AsyncCallback callback, object asyncState);
        dcServerError EndEnablePropagationOfTargetDeletion(IAsyncResult result);

        [OperationContract]
        dcServerError EnableUomCaseSensitivity(int clientVersion, bool enable);
        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginEnableUomCaseSensitivity(int clientVersion, bool enable, AsyncCallback callback, object asyncState);
        dcServerError EndEnableUomCaseSensitivity(IAsyncResult result);

        [OperationContract]
        dcServerError RebuildPathCache(int clientVersion);
        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginRebuildPathCache(int clientVersion, AsyncCallback callback, object asyncState);
        dcServerError EndRebuildPathCache(IAsyncResult result);

        [OperationContract]
        dcServerError Reindex(int clientVersion);
        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginReindex(int clientVersion, AsyncCallback callback, object asyncState);
        dcServerError EndReindex(IAsyncResult result);

        /// <summary>
        /// allowedFileExtensions is one string rather than an array, and maxFileLength a plain int.
        /// </summary>
        [OperationContract]
        dcServerError SetFileOptions(int clientVersion, string allowedFileExtensions, int maxFileLength);
        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginSetFileOptions(int clientVersion, string allowedFileExtensions, int maxFileLength, AsyncCallback callback, object asyncState);
        dcServerError EndSetFileOptions(IAsyncResult result);

        /// <summary>
        /// Sends newId and returns a Guid with err.
        /// </summary>
        [OperationContract]
        Guid SetID(out dcServerError err, int clientVersion, Guid newId);
        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginSetID(int clientVersion, Guid newId, AsyncCallback callback, object asyncState);
        Guid EndSetID(out dcServerError err, IAsyncResult result);

        [OperationContract]
        dcServerError SetPlugInVerifyLevel(int clientVersion, int level);
        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginSetPlugInVerifyLevel(int clientVersion, int level, AsyncCallback callback, object asyncState);
        dcServerError EndSetPlugInVerifyLevel(IAsyncResult result);

        /// <summary>
        /// The provider is a plain string, and AddTrustedProvider and RemoveTrustedProvider take it
        /// in the same position.
        /// </summary>
        [OperationContract]
        dcServerError AddTrustedProvider(int clientVersion, string provider);
        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginAddTrustedProvider(int clientVersion, string provider, AsyncCallback callback, object asyncState);
        dcServerError EndAddTrustedProvider(IAsyncResult result);

        [OperationContract]
        dcServerError RemoveTrustedProvider(int clientVersion, string provider);
        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginRemoveTrustedProvider(int clientVersion, string provider, AsyncCallback callback, object asyncState);
        dcServerError EndRemoveTrustedProvider(IAsyncResult result);

        /// <summary>
        /// Returns the providers as a string[] with err.
        /// </summary>
        [OperationContract]
        string[] GetTrustedProviders(out dcServerError err, int clientVersion);
        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginGetTrustedProviders(int clientVersion, AsyncCallback callback, object asyncState);
        string[] EndGetTrustedProviders(out dcServerError err, IAsyncResult result);

        /// <summary>
        /// Takes the database identity and machineName, with no checkOut.
        /// </summary>
        [OperationContract]
        dcDatabase GetDatabase(out dcServerError err, int clientVersion, dcObjectIdentity database, string machineName);
        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginGetDatabase(int clientVersion, dcObjectIdentity database, string machineName, AsyncCallback callback, object asyncState);
        dcDatabase EndGetDatabase(out dcServerError err, IAsyncResult result);

        /// <summary>
        /// Sends one dcDatabase and one deleteDatabase identity in the same request and returns a
        /// single int with err.
        /// </summary>
        [OperationContract]
        int ApplyChangesDatabase(out dcServerError err, int clientVersion, dcDatabase database, dcObjectIdentity deleteDatabase, string machineName);
        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginApplyChangesDatabase(int clientVersion, dcDatabase database, dcObjectIdentity deleteDatabase, string machineName, AsyncCallback callback, object asyncState);
        int EndApplyChangesDatabase(out dcServerError err, IAsyncResult result);

        /// <summary>
        /// Takes allUsers, a database identity and a queryDate. GetCheckOutInfo2 below replaces the
        /// last two with allDatabases and an objectID.
        /// </summary>
        [OperationContract]
        dcCheckOutInfo[] GetCheckOutInfo(out dcServerError err, int clientVersion, bool allUsers, dcObjectIdentity database, DateTime queryDate);
        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginGetCheckOutInfo(int clientVersion, bool allUsers, dcObjectIdentity database, DateTime queryDate, AsyncCallback callback, object asyncState);
        dcCheckOutInfo[] EndGetCheckOutInfo(out dcServerError err, IAsyncResult result);

        [OperationContract]
        dcCheckOutInfo[] GetCheckOutInfo2(out dcServerError err, int clientVersion, bool allUsers, bool allDatabases, dcObjectIdentity objectID);
        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginGetCheckOutInfo2(int clientVersion, bool allUsers, bool allDatabases, dcObjectIdentity objectID, AsyncCallback callback, object asyncState);
        dcCheckOutInfo[] EndGetCheckOutInfo2(out dcServerError err, IAsyncResult result);

        /// <summary>
        /// Takes no parent, only sinceTime and query, and returns the usual three list outs.
        /// </summary>
        [OperationContract]
        dcDatabaseHeader[] GetDatabaseList(out bool bFullUpdate, out DateTime returnTime, out dcServerError err, int clientVersion, DateTime sinceTime, dcQueryOptions query);
        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginGetDatabaseList(int clientVersion, DateTime sinceTime, dcQueryOptions query, AsyncCallback callback, object asyncState);
        dcDatabaseHeader[] EndGetDatabaseList(out bool bFullUpdate, out DateTime returnTime, out dcServerError err, IAsyncResult result);

        /// <summary>
        /// Takes no root identity; the request is queryString, fields and query.
        /// </summary>
        [OperationContract]
        dcDatabaseHeader[] FindDatabase(out dcServerError err, int clientVersion, string queryString, int fields, dcQueryOptions query);
        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginFindDatabase(int clientVersion, string queryString, int fields, dcQueryOptions query, AsyncCallback callback, object asyncState);
        dcDatabaseHeader[] EndFindDatabase(out dcServerError err, IAsyncResult result);

        /// <summary>
        /// Takes a single identity and returns only dcServerError, unlike the typed CheckIn
        /// operations that send object arrays.
        /// </summary>
        [OperationContract]
        dcServerError CheckInDatabase(int clientVersion, dcObjectIdentity checkInDatabase, string machineName);
        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginCheckInDatabase(int clientVersion, dcObjectIdentity checkInDatabase, string machineName, AsyncCallback callback, object asyncState);
        dcServerError EndCheckInDatabase(IAsyncResult result);

        /// <summary>
        /// Returns checkedOutObjects before err and sends queryDate before checkOut, as GetModel
        /// does.
        /// </summary>
        [OperationContract]
        dcElement GetElement(out dcObjectIdentity[] checkedOutObjects, out dcServerError err, int clientVersion, dcObjectIdentity objectID, DateTime queryDate, bool checkOut, string machineName);
        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginGetElement(int clientVersion, dcObjectIdentity objectID, DateTime queryDate, bool checkOut, string machineName, AsyncCallback callback, object asyncState);
        dcElement EndGetElement(out dcObjectIdentity[] checkedOutObjects, out dcServerError err, IAsyncResult result);

        /// <summary>
        /// Takes queryDate and machineName but no checkOut, like GetModels.
        /// </summary>
        [OperationContract]
        dcElement[] GetElements(out dcServerError err, int clientVersion, dcObjectIdentity[] objectIDs, DateTime queryDate, string machineName);
        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginGetElements(int clientVersion, dcObjectIdentity[] objectIDs, DateTime queryDate, string machineName, AsyncCallback callback, object asyncState);
        dcElement[] EndGetElements(out dcServerError err, IAsyncResult result);

        /// <summary>
        /// Headers take a queryDate in addition to the identities.
        /// </summary>
        [OperationContract]
        dcElementHeader[] GetElementHeaders(out dcServerError err, int clientVersion, dcObjectIdentity[] objectIDs, DateTime queryDate);
        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginGetElementHeaders(int clientVersion, dcObjectIdentity[] objectIDs, DateTime queryDate, AsyncCallback callback, object asyncState);
        dcElementHeader[] EndGetElementHeaders(out dcServerError err, IAsyncResult result);

        /// <summary>
        /// The removal array is named deleteElements, as in CheckInElement.
        /// </summary>
        [OperationContract]
        int[] ApplyChangesElement(out dcServerError err, int clientVersion, dcElement[] changed, dcObjectIdentity[] deleteElements, string machineName);
        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginApplyChangesElement(int clientVersion, dcElement[] changed, dcObjectIdentity[] deleteElements, string machineName, AsyncCallback callback, object asyncState);
        int[] EndApplyChangesElement(out dcServerError err, IAsyncResult result);

        /// <summary>
        /// Returns bCheckedInUOMDatabase before err, while ApplyChangesNotification, declared with
        /// the other notification operations above, returns only int[] and err.
        /// </summary>
        [OperationContract]
        int[] CheckInNotification(out bool bCheckedInUOMDatabase, out dcServerError err, int clientVersion, dcNotification[] changed, dcObjectIdentity[] deleted, string machineName);
        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginCheckInNotification(int clientVersion, dcNotification[] changed, dcObjectIdentity[] deleted, string machineName, AsyncCallback callback, object asyncState);
        int[] EndCheckInNotification(out bool bCheckedInUOMDatabase, out dcServerError err, IAsyncResult result);

        /// <summary>
        /// Takes collectionType first, then parent and sinceTime.
        /// </summary>
        [OperationContract]
        dcNotificationHeader[] GetNotificationList(out bool bFullUpdate, out DateTime returnTime, out dcServerError err, int clientVersion, byte collectionType, dcObjectIdentity parent, DateTime sinceTime, dcQueryOptions query);
        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginGetNotificationList(int clientVersion, byte collectionType, dcObjectIdentity parent, DateTime sinceTime, dcQueryOptions query, AsyncCallback callback, object asyncState);
        dcNotificationHeader[] EndGetNotificationList(out bool bFullUpdate, out DateTime returnTime, out dcServerError err, IAsyncResult result);

        [OperationContract]
        dcNotificationHeader[] FindNotifications(out dcServerError err, int clientVersion, dcObjectIdentity rootObject, string queryString, int fields, dcQueryOptions query);
        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginFindNotifications(int clientVersion, dcObjectIdentity rootObject, string queryString, int fields, dcQueryOptions query, AsyncCallback callback, object asyncState);
        dcNotificationHeader[] EndFindNotifications(out dcServerError err, IAsyncResult result);

        /// <summary>
        /// Puts query before CategoryID and TemplateID, and takes no fields int.
        /// </summary>
        [OperationContract]
        dcNotificationHeader[] AdvancedFindNotifications(out dcServerError err, int clientVersion, dcObjectIdentity rootObject, string queryString, dcQueryOptions query, Guid CategoryID, Guid TemplateID);
        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginAdvancedFindNotifications(int clientVersion, dcObjectIdentity rootObject, string queryString, dcQueryOptions query, Guid CategoryID, Guid TemplateID, AsyncCallback callback, object asyncState);
        dcNotificationHeader[] EndAdvancedFindNotifications(out dcServerError err, IAsyncResult result);

        /// <summary>
        /// Extends AdvancedFindNotifications with queryStringAttribute, attributeCategoryID and
        /// attributeType.
        /// </summary>
        [OperationContract]
        dcAttributeID[] FindNotificationAttributes(out dcServerError err, int clientVersion, dcObjectIdentity rootObject, string queryString, dcQueryOptions query, Guid CategoryID, Guid TemplateID, string queryStringAttribute, Guid attributeCategoryID, TypeCode attributeType);
        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginFindNotificationAttributes(int clientVersion, dcObjectIdentity rootObject, string queryString, dcQueryOptions query, Guid CategoryID, Guid TemplateID, string queryStringAttribute, Guid attributeCategoryID, TypeCode attributeType, AsyncCallback callback, object asyncState);
        dcAttributeID[] EndFindNotificationAttributes(out dcServerError err, IAsyncResult result);

        /// <summary>
        /// Appends the two description strings after attributeType.
        /// </summary>
        [OperationContract]
        dcAttributeID[] FindNotificationAttributes2(out dcServerError err, int clientVersion, dcObjectIdentity rootObject, string queryString, dcQueryOptions query, Guid CategoryID, Guid TemplateID, string queryStringAttribute, Guid attributeCategoryID, TypeCode attributeType, string queryStringElementDescription, string queryStringAttributeDescription);
        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginFindNotificationAttributes2(int clientVersion, dcObjectIdentity rootObject, string queryString, dcQueryOptions query, Guid CategoryID, Guid TemplateID, string queryStringAttribute, Guid attributeCategoryID, TypeCode attributeType, string queryStringElementDescription, string queryStringAttributeDescription, AsyncCallback callback, object asyncState);
        dcAttributeID[] EndFindNotificationAttributes2(out dcServerError err, IAsyncResult result);

        /// <summary>
        /// Takes only a target element identity and query options.
        /// </summary>
        [OperationContract]
        dcNotificationHeader[] FindNotificationsByElement(out dcServerError err, int clientVersion, dcObjectIdentity targetElement, dcQueryOptions query);
        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginFindNotificationsByElement(int clientVersion, dcObjectIdentity targetElement, dcQueryOptions query, AsyncCallback callback, object asyncState);
        dcNotificationHeader[] EndFindNotificationsByElement(out dcServerError err, IAsyncResult result);

        /// <summary>
        /// Same shape as FindNotificationsByElement, with a contact identity.
        /// </summary>
        [OperationContract]
        dcNotificationHeader[] FindNotificationsByContact(out dcServerError err, int clientVersion, dcObjectIdentity targetContact, dcQueryOptions query);
        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginFindNotificationsByContact(int clientVersion, dcObjectIdentity targetContact, dcQueryOptions query, AsyncCallback callback, object asyncState);
        dcNotificationHeader[] EndFindNotificationsByContact(out dcServerError err, IAsyncResult result);

        /// <summary>
        /// ElementID, ContactID, CategoryID and TemplateID are four Guids in a row, so any two can
        /// be swapped at a call site without a compile error. status is a byte.
        /// </summary>
        [OperationContract]
        dcNotificationHeader[] AdvancedFindNotifications2(out dcServerError err, int clientVersion, dcObjectIdentity rootObject, string queryName, string queryDescription, Guid ElementID, Guid ContactID, Guid CategoryID, Guid TemplateID, byte status, dcQueryOptions query);
        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginAdvancedFindNotifications2(int clientVersion, dcObjectIdentity rootObject, string queryName, string queryDescription, Guid ElementID, Guid ContactID, Guid CategoryID, Guid TemplateID, byte status, dcQueryOptions query, AsyncCallback callback, object asyncState);
        dcNotificationHeader[] EndAdvancedFindNotifications2(out dcServerError err, IAsyncResult result);

        /// <summary>
        /// Notification contact templates follow the common pattern.
        /// </summary>
        [OperationContract]
        dcNotificationContactTemplate GetNotificationContactTemplate(out dcServerError err, int clientVersion, dcObjectIdentity objectID, bool checkOut, string machineName);
        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginGetNotificationContactTemplate(int clientVersion, dcObjectIdentity objectID, bool checkOut, string machineName, AsyncCallback callback, object asyncState);
        dcNotificationContactTemplate EndGetNotificationContactTemplate(out dcServerError err, IAsyncResult result);

        [OperationContract]
        dcNotificationContactTemplate[] GetNotificationContactTemplates(out dcServerError err, int clientVersion, dcObjectIdentity[] objectIDs, bool checkOut, string machineName);
        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginGetNotificationContactTemplates(int clientVersion, dcObjectIdentity[] objectIDs, bool checkOut, string machineName, AsyncCallback callback, object asyncState);
        dcNotificationContactTemplate[] EndGetNotificationContactTemplates(out dcServerError err, IAsyncResult result);

        [OperationContract]
        dcNotificationContactTemplateHeader[] GetNotificationContactTemplateHeaders(out dcServerError err, int clientVersion, dcObjectIdentity[] objectIDs);
        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginGetNotificationContactTemplateHeaders(int clientVersion, dcObjectIdentity[] objectIDs, AsyncCallback callback, object asyncState);
        dcNotificationContactTemplateHeader[] EndGetNotificationContactTemplateHeaders(out dcServerError err, IAsyncResult result);

        [OperationContract]
        int[] ApplyChangesNotificationContactTemplate(out dcServerError err, int clientVersion, dcNotificationContactTemplate[] changed, dcObjectIdentity[] deleted, string machineName);
        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginApplyChangesNotificationContactTemplate(int clientVersion, dcNotificationContactTemplate[] changed, dcObjectIdentity[] deleted, string machineName, AsyncCallback callback, object asyncState);
        int[] EndApplyChangesNotificationContactTemplate(out dcServerError err, IAsyncResult result);

        /// <summary>
        /// Plain check-in with int[] and err only.
        /// </summary>
        [OperationContract]
        int[] CheckInNotificationContactTemplate(out dcServerError err, int clientVersion, dcNotificationContactTemplate[] changed, dcObjectIdentity[] deleted, string machineName);
        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginCheckInNotificationContactTemplate(int clientVersion, dcNotificationContactTemplate[] changed, dcObjectIdentity[] deleted, string machineName, AsyncCallback callback, object asyncState);
        int[] EndCheckInNotificationContactTemplate(out dcServerError err, IAsyncResult result);

        [OperationContract]
        dcNotificationContactTemplateHeader[] GetNotificationContactTemplateList(out bool bFullUpdate, out DateTime returnTime, out dcServerError err, int clientVersion, dcObjectIdentity parent, DateTime sinceTime, dcQueryOptions query);
        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginGetNotificationContactTemplateList(int clientVersion, dcObjectIdentity parent, DateTime sinceTime, dcQueryOptions query, AsyncCallback callback, object asyncState);
        dcNotificationContactTemplateHeader[] EndGetNotificationContactTemplateList(out bool bFullUpdate, out DateTime returnTime, out dcServerError err, IAsyncResult result);

        [OperationContract]
        dcNotificationContactTemplateHeader[] FindNotificationContactTemplates(out dcServerError err, int clientVersion, dcObjectIdentity rootObject, string queryString, int fields, dcQueryOptions query);
        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginFindNotificationContactTemplates(int clientVersion, dcObjectIdentity rootObject, string queryString, int fields, dcQueryOptions query, AsyncCallback callback, object asyncState);
        dcNotificationContactTemplateHeader[] EndFindNotificationContactTemplates(out dcServerError err, IAsyncResult result);

        /// <summary>
        /// Takes a contact identity and query options and returns template headers.
        /// </summary>
        [OperationContract]
        dcNotificationContactTemplateHeader[] FindNotificationContactTemplatesByContact(out dcServerError err, int clientVersion, dcObjectIdentity targetContact, dcQueryOptions query);
        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginFindNotificationContactTemplatesByContact(int clientVersion, dcObjectIdentity targetContact, dcQueryOptions query, AsyncCallback callback, object asyncState);
        dcNotificationContactTemplateHeader[] EndFindNotificationContactTemplatesByContact(out dcServerError err, IAsyncResult result);

        /// <summary>
        /// Notification rules use a single SaveNotificationRule, with a bCheckIn flag, instead of
        /// separate ApplyChanges and CheckIn operations.
        /// </summary>
        [OperationContract]
        dcNotificationRule GetNotificationRule(out dcServerError err, int clientVersion, dcObjectIdentity objectID, bool checkOut, string machineName);
        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginGetNotificationRule(int clientVersion, dcObjectIdentity objectID, bool checkOut, string machineName, AsyncCallback callback, object asyncState);
        dcNotificationRule EndGetNotificationRule(out dcServerError err, IAsyncResult result);

        [OperationContract]
        dcNotificationRule[] GetNotificationRules(out dcServerError err, int clientVersion, dcObjectIdentity[] objectIDs, bool checkOut, string machineName);
        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginGetNotificationRules(int clientVersion, dcObjectIdentity[] objectIDs, bool checkOut, string machineName, AsyncCallback callback, object asyncState);
        dcNotificationRule[] EndGetNotificationRules(out dcServerError err, IAsyncResult result);

        /// <summary>
        /// Same shape as GetAnalysesCounts.
        /// </summary>
        [OperationContract]
        dcCount[] GetNotificationRulesCounts(out dcServerError err, int clientVersion, Guid databaseID, byte objectType);
        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginGetNotificationRulesCounts(int clientVersion, Guid databaseID, byte objectType, AsyncCallback callback, object asyncState);
        dcCount[] EndGetNotificationRulesCounts(out dcServerError err, IAsyncResult result);

        [OperationContract]
        dcNotificationRuleHeader[] GetNotificationRuleHeaders(out dcServerError err, int clientVersion, dcObjectIdentity[] objectIDs);
        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginGetNotificationRuleHeaders(int clientVersion, dcObjectIdentity[] objectIDs, AsyncCallback callback, object asyncState);
        dcNotificationRuleHeader[] EndGetNotificationRuleHeaders(out dcServerError err, IAsyncResult result);

        /// <summary>
        /// bCheckIn is a bool sent ahead of the arrays, so one operation carries both kinds of
        /// save. The reply is int[] and err.
        /// </summary>
        [OperationContract]
        int[] SaveNotificationRule(out dcServerError err, int clientVersion, bool bCheckIn, dcNotificationRule[] changed, dcObjectIdentity[] deleted, string machineName);
        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginSaveNotificationRule(int clientVersion, bool bCheckIn, dcNotificationRule[] changed, dcObjectIdentity[] deleted, string machineName, AsyncCallback callback, object asyncState);
        int[] EndSaveNotificationRule(out dcServerError err, IAsyncResult result);

        /// <summary>
        /// Same shape as SetStatusOn.
        /// </summary>
        [OperationContract]
        dcServerError SetStatusOnNotificationRules(int clientVersion, dcObjectIdentity objectID, byte oldstatus, byte newstatus);
        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginSetStatusOnNotificationRules(int clientVersion, dcObjectIdentity objectID, byte oldstatus, byte newstatus, AsyncCallback callback, object asyncState);
        dcServerError EndSetStatusOnNotificationRules(IAsyncResult result);

        /// <summary>
        /// Single-template fetch with checkOut and machineName.
        /// </summary>
        [OperationContract]
        dcNotificationRuleTemplate GetNotificationRuleTemplate(out dcServerError err, int clientVersion, dcObjectIdentity objectID, bool checkOut, string machineName);
        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginGetNotificationRuleTemplate(int clientVersion, dcObjectIdentity objectID, bool checkOut, string machineName, AsyncCallback callback, object asyncState);
        dcNotificationRuleTemplate EndGetNotificationRuleTemplate(out dcServerError err, IAsyncResult result);

        [OperationContract]
        dcNotificationRuleTemplateHeader[] GetNotificationRuleTemplateHeaders(out dcServerError err, int clientVersion, dcObjectIdentity[] objectIDs);
        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginGetNotificationRuleTemplateHeaders(int clientVersion, dcObjectIdentity[] objectIDs, AsyncCallback callback, object asyncState);
        dcNotificationRuleTemplateHeader[] EndGetNotificationRuleTemplateHeaders(out dcServerError err, IAsyncResult result);

        [OperationContract]
        dcNotificationRuleTemplate[] GetNotificationRuleTemplates(out dcServerError err, int clientVersion, dcObjectIdentity[] objectIDs, bool checkOut, string machineName);
        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginGetNotificationRuleTemplates(int clientVersion, dcObjectIdentity[] objectIDs, bool checkOut, string machineName, AsyncCallback callback, object asyncState);
        dcNotificationRuleTemplate[] EndGetNotificationRuleTemplates(out dcServerError err, IAsyncResult result);

        /// <summary>
        /// checkIn is lowercase here, unlike bCheckIn on SaveNotificationRule. The arrays are named
        /// changes and deletedIdentities, and the last string is named callingPasserName rather
        /// than machineName; each name is the element name in the request.
        /// </summary>
        [OperationContract]
        int[] SaveNotificationRuleTemplate(out dcServerError err, int clientVersion, bool checkIn, dcNotificationRuleTemplate[] changes, dcObjectIdentity[] deletedIdentities, Guid[] elementsWithAutoCreatedNotifications, string callingPasserName);
        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginSaveNotificationRuleTemplate(int clientVersion, bool checkIn, dcNotificationRuleTemplate[] changes, dcObjectIdentity[] deletedIdentities, Guid[] elementsWithAutoCreatedNotifications, string callingPasserName, AsyncCallback callback, object asyncState);
        int[] EndSaveNotificationRuleTemplate(out dcServerError err, IAsyncResult result);

        /// <summary>
        /// Reference-type single get, declared after the other reference-type operations.
        /// Declaration order has no effect on the wire, since each operation is addressed by its
        /// action.
        /// </summary>
        [OperationContract]
        dcReferenceType GetReferenceType(out dcServerError err, int clientVersion, dcObjectIdentity objectID, bool checkOut, string machineName);
        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginGetReferenceType(int clientVersion, dcObjectIdentity objectID, bool checkOut, string machineName, AsyncCallback callback, object asyncState);
        dcReferenceType EndGetReferenceType(out dcServerError err, IAsyncResult result);

        /// <summary>
        /// Plural get with checkOut and machineName, returning full dcReferenceType objects.
        /// </summary>
        [OperationContract]
        dcReferenceType[] GetReferenceTypes(out dcServerError err, int clientVersion, dcObjectIdentity[] objectIDs, bool checkOut, string machineName);
        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginGetReferenceTypes(int clientVersion, dcObjectIdentity[] objectIDs, bool checkOut, string machineName, AsyncCallback callback, object asyncState);
        /// <summary>
        /// The last End form follows the same rule as every other: err, then the IAsyncResult,
        /// called once per Begin.
        /// </summary>
        dcReferenceType[] EndGetReferenceTypes(out dcServerError err, IAsyncResult result);
    }

    /// <summary>
    /// What dcServerCommon.GetProxy hands out: the contract together with the channel's life cycle
    /// (Open, Close, Abort, State), as AFServerClient gives it.
    /// </summary>
    internal interface IAFServerChannel : IAFServer, ICommunicationObject, IDisposable
    {
    }

    internal partial class AFServerClient : IAFServerChannel
    {
    }
}
