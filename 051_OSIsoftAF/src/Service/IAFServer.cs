using System;
using System.CodeDom.Compiler;
using System.ServiceModel;

namespace OSIsoft.AF.Service
{
    /// <summary>
    /// The asset server's service contract: every operation that AFServerClient forwards, each in its
    /// blocking form and its Begin/End form, which WCF joins into one operation.
    /// </summary>
    [GeneratedCode("System.ServiceModel", "4.0.0.0")]
    [ServiceContract(ConfigurationName = "OSIsoft.AF.Service.IAFServer")]
    internal interface IAFServer
    {
        [OperationContract(Action = "http://tempuri.org/IAFServer/CheckInSecurityMapping", ReplyAction = "http://tempuri.org/IAFServer/CheckInSecurityMappingResponse")]
        int[] CheckInSecurityMapping(out dcServerError err, int clientVersion, dcSecurityMapping[] changed, dcObjectIdentity[] deleted, string machineName);
        [OperationContract(AsyncPattern = true, Action = "http://tempuri.org/IAFServer/CheckInSecurityMapping", ReplyAction = "http://tempuri.org/IAFServer/CheckInSecurityMappingResponse")]
        IAsyncResult BeginCheckInSecurityMapping(int clientVersion, dcSecurityMapping[] changed, dcObjectIdentity[] deleted, string machineName, AsyncCallback callback, object asyncState);
        int[] EndCheckInSecurityMapping(out dcServerError err, IAsyncResult result);

        [OperationContract(Action = "http://tempuri.org/IAFServer/GetSecurityMapping", ReplyAction = "http://tempuri.org/IAFServer/GetSecurityMappingResponse")]
        dcSecurityMapping GetSecurityMapping(out dcServerError err, int clientVersion, dcObjectIdentity objectID, bool checkOut, string machineName);
        [OperationContract(AsyncPattern = true, Action = "http://tempuri.org/IAFServer/GetSecurityMapping", ReplyAction = "http://tempuri.org/IAFServer/GetSecurityMappingResponse")]
        IAsyncResult BeginGetSecurityMapping(int clientVersion, dcObjectIdentity objectID, bool checkOut, string machineName, AsyncCallback callback, object asyncState);
        dcSecurityMapping EndGetSecurityMapping(out dcServerError err, IAsyncResult result);

        [OperationContract(Action = "http://tempuri.org/IAFServer/GetSecurityMappings", ReplyAction = "http://tempuri.org/IAFServer/GetSecurityMappingsResponse")]
        dcSecurityMapping[] GetSecurityMappings(out dcServerError err, int clientVersion, dcObjectIdentity[] objectIDs, bool checkOut, string machineName);
        [OperationContract(AsyncPattern = true, Action = "http://tempuri.org/IAFServer/GetSecurityMappings", ReplyAction = "http://tempuri.org/IAFServer/GetSecurityMappingsResponse")]
        IAsyncResult BeginGetSecurityMappings(int clientVersion, dcObjectIdentity[] objectIDs, bool checkOut, string machineName, AsyncCallback callback, object asyncState);
        dcSecurityMapping[] EndGetSecurityMappings(out dcServerError err, IAsyncResult result);

        [OperationContract(Action = "http://tempuri.org/IAFServer/GetSecurityMappingList", ReplyAction = "http://tempuri.org/IAFServer/GetSecurityMappingListResponse")]
        dcSecurityMapping[] GetSecurityMappingList(out dcServerError err, int clientVersion);
        [OperationContract(AsyncPattern = true, Action = "http://tempuri.org/IAFServer/GetSecurityMappingList", ReplyAction = "http://tempuri.org/IAFServer/GetSecurityMappingListResponse")]
        IAsyncResult BeginGetSecurityMappingList(int clientVersion, AsyncCallback callback, object asyncState);
        dcSecurityMapping[] EndGetSecurityMappingList(out dcServerError err, IAsyncResult result);

        [OperationContract(Action = "http://tempuri.org/IAFServer/FindSecurityMappings", ReplyAction = "http://tempuri.org/IAFServer/FindSecurityMappingsResponse")]
        dcSecurityMapping[] FindSecurityMappings(out dcServerError err, int clientVersion, dcObjectIdentity rootObject, string queryString, int fields, dcQueryOptions query);
        [OperationContract(AsyncPattern = true, Action = "http://tempuri.org/IAFServer/FindSecurityMappings", ReplyAction = "http://tempuri.org/IAFServer/FindSecurityMappingsResponse")]
        IAsyncResult BeginFindSecurityMappings(int clientVersion, dcObjectIdentity rootObject, string queryString, int fields, dcQueryOptions query, AsyncCallback callback, object asyncState);
        dcSecurityMapping[] EndFindSecurityMappings(out dcServerError err, IAsyncResult result);

        [OperationContract(Action = "http://tempuri.org/IAFServer/GetTable", ReplyAction = "http://tempuri.org/IAFServer/GetTableResponse")]
        dcTable GetTable(out dcServerError err, int clientVersion, dcObjectIdentity objectID, DateTime queryDate, bool checkOut, string machineName);
        [OperationContract(AsyncPattern = true, Action = "http://tempuri.org/IAFServer/GetTable", ReplyAction = "http://tempuri.org/IAFServer/GetTableResponse")]
        IAsyncResult BeginGetTable(int clientVersion, dcObjectIdentity objectID, DateTime queryDate, bool checkOut, string machineName, AsyncCallback callback, object asyncState);
        dcTable EndGetTable(out dcServerError err, IAsyncResult result);

        [OperationContract(Action = "http://tempuri.org/IAFServer/LoadElementAttributes", ReplyAction = "http://tempuri.org/IAFServer/LoadElementAttributesResponse")]
        dcAttributeInformation[] LoadElementAttributes(out dcServerError err, int clientVersion, Guid[] elementVersions, Guid[] attributeTemplates);
        [OperationContract(AsyncPattern = true, Action = "http://tempuri.org/IAFServer/LoadElementAttributes", ReplyAction = "http://tempuri.org/IAFServer/LoadElementAttributesResponse")]
        IAsyncResult BeginLoadElementAttributes(int clientVersion, Guid[] elementVersions, Guid[] attributeTemplates, AsyncCallback callback, object asyncState);
        dcAttributeInformation[] EndLoadElementAttributes(out dcServerError err, IAsyncResult result);

        [OperationContract(Action = "http://tempuri.org/IAFServer/LoadElementReferences", ReplyAction = "http://tempuri.org/IAFServer/LoadElementReferencesResponse")]
        dcElementHeader[] LoadElementReferences(out dcReferenceInformation[] elementReferences, out dcServerError err, int clientVersion, Guid[] elementVersions, DateTime queryTime);
        [OperationContract(AsyncPattern = true, Action = "http://tempuri.org/IAFServer/LoadElementReferences", ReplyAction = "http://tempuri.org/IAFServer/LoadElementReferencesResponse")]
        IAsyncResult BeginLoadElementReferences(int clientVersion, Guid[] elementVersions, DateTime queryTime, AsyncCallback callback, object asyncState);
        dcElementHeader[] EndLoadElementReferences(out dcReferenceInformation[] elementReferences, out dcServerError err, IAsyncResult result);

        [OperationContract(Action = "http://tempuri.org/IAFServer/GetElementReferences", ReplyAction = "http://tempuri.org/IAFServer/GetElementReferencesResponse")]
        dcTypedElementReference[] GetElementReferences(out dcServerError err, int clientVersion, dcObjectIdentity rootObject, int startIndex, int maxCount, bool returnTotalCount);
        [OperationContract(AsyncPattern = true, Action = "http://tempuri.org/IAFServer/GetElementReferences", ReplyAction = "http://tempuri.org/IAFServer/GetElementReferencesResponse")]
        IAsyncResult BeginGetElementReferences(int clientVersion, dcObjectIdentity rootObject, int startIndex, int maxCount, bool returnTotalCount, AsyncCallback callback, object asyncState);
        dcTypedElementReference[] EndGetElementReferences(out dcServerError err, IAsyncResult result);

        [OperationContract(Action = "http://tempuri.org/IAFServer/GetElementReferenceTypeIDs", ReplyAction = "http://tempuri.org/IAFServer/GetElementReferenceTypeIDsResponse")]
        Guid[] GetElementReferenceTypeIDs(out dcServerError err, int clientVersion, dcObjectIdentity rootObject, Guid relatedElementID);
        [OperationContract(AsyncPattern = true, Action = "http://tempuri.org/IAFServer/GetElementReferenceTypeIDs", ReplyAction = "http://tempuri.org/IAFServer/GetElementReferenceTypeIDsResponse")]
        IAsyncResult BeginGetElementReferenceTypeIDs(int clientVersion, dcObjectIdentity rootObject, Guid relatedElementID, AsyncCallback callback, object asyncState);
        Guid[] EndGetElementReferenceTypeIDs(out dcServerError err, IAsyncResult result);

        [OperationContract(Action = "http://tempuri.org/IAFServer/GetElementReferenceTypeIdsHierarchy", ReplyAction = "http://tempuri.org/IAFServer/GetElementReferenceTypeIdsHierarchyResponse")]
        dcTypedElementReference[] GetElementReferenceTypeIdsHierarchy(out dcServerError err, int clientVersion, DateTime queryDate, Guid[] rootIds, Guid relatedElementID, bool searchHierarchy, bool searchSandbox);
        [OperationContract(AsyncPattern = true, Action = "http://tempuri.org/IAFServer/GetElementReferenceTypeIdsHierarchy", ReplyAction = "http://tempuri.org/IAFServer/GetElementReferenceTypeIdsHierarchyResponse")]
        IAsyncResult BeginGetElementReferenceTypeIdsHierarchy(int clientVersion, DateTime queryDate, Guid[] rootIds, Guid relatedElementID, bool searchHierarchy, bool searchSandbox, AsyncCallback callback, object asyncState);
        dcTypedElementReference[] EndGetElementReferenceTypeIdsHierarchy(out dcServerError err, IAsyncResult result);

        [OperationContract(Action = "http://tempuri.org/IAFServer/GetElementPage", ReplyAction = "http://tempuri.org/IAFServer/GetElementPageResponse")]
        dcElementHeader[] GetElementPage(out int page, out dcServerError err, int clientVersion, int pageSize, dcObjectIdentity rootObject, DateTime queryDate, Guid id, string name, bool returnTotalCount);
        [OperationContract(AsyncPattern = true, Action = "http://tempuri.org/IAFServer/GetElementPage", ReplyAction = "http://tempuri.org/IAFServer/GetElementPageResponse")]
        IAsyncResult BeginGetElementPage(int clientVersion, int pageSize, dcObjectIdentity rootObject, DateTime queryDate, Guid id, string name, bool returnTotalCount, AsyncCallback callback, object asyncState);
        dcElementHeader[] EndGetElementPage(out int page, out dcServerError err, IAsyncResult result);

        [OperationContract(Action = "http://tempuri.org/IAFServer/GetElementHeadersByPath", ReplyAction = "http://tempuri.org/IAFServer/GetElementHeadersByPathResponse")]
        dcElementPathHeader[] GetElementHeadersByPath(out dcServerError err, int clientVersion, Guid databaseID, int maxLevel, string[] paths, DateTime queryDate);
        [OperationContract(AsyncPattern = true, Action = "http://tempuri.org/IAFServer/GetElementHeadersByPath", ReplyAction = "http://tempuri.org/IAFServer/GetElementHeadersByPathResponse")]
        IAsyncResult BeginGetElementHeadersByPath(int clientVersion, Guid databaseID, int maxLevel, string[] paths, DateTime queryDate, AsyncCallback callback, object asyncState);
        dcElementPathHeader[] EndGetElementHeadersByPath(out dcServerError err, IAsyncResult result);

        [OperationContract(Action = "http://tempuri.org/IAFServer/GetElementHeadersByExtendedPropertyStrings", ReplyAction = "http://tempuri.org/IAFServer/GetElementHeadersByExtendedPropertyStringsResponse")]
        dcElementStringKeyHeader[] GetElementHeadersByExtendedPropertyStrings(out dcServerError err, int clientVersion, Guid databaseID, string name, string[] values, DateTime queryDate, int maxCount);
        [OperationContract(AsyncPattern = true, Action = "http://tempuri.org/IAFServer/GetElementHeadersByExtendedPropertyStrings", ReplyAction = "http://tempuri.org/IAFServer/GetElementHeadersByExtendedPropertyStringsResponse")]
        IAsyncResult BeginGetElementHeadersByExtendedPropertyStrings(int clientVersion, Guid databaseID, string name, string[] values, DateTime queryDate, int maxCount, AsyncCallback callback, object asyncState);
        dcElementStringKeyHeader[] EndGetElementHeadersByExtendedPropertyStrings(out dcServerError err, IAsyncResult result);

        [OperationContract(Action = "http://tempuri.org/IAFServer/GetElementHeadersByExtendedPropertyGuids", ReplyAction = "http://tempuri.org/IAFServer/GetElementHeadersByExtendedPropertyGuidsResponse")]
        dcElementGuidKeyHeader[] GetElementHeadersByExtendedPropertyGuids(out dcServerError err, int clientVersion, Guid databaseID, string name, Guid[] values, DateTime queryDate, int maxCount);
        [OperationContract(AsyncPattern = true, Action = "http://tempuri.org/IAFServer/GetElementHeadersByExtendedPropertyGuids", ReplyAction = "http://tempuri.org/IAFServer/GetElementHeadersByExtendedPropertyGuidsResponse")]
        IAsyncResult BeginGetElementHeadersByExtendedPropertyGuids(int clientVersion, Guid databaseID, string name, Guid[] values, DateTime queryDate, int maxCount, AsyncCallback callback, object asyncState);
        dcElementGuidKeyHeader[] EndGetElementHeadersByExtendedPropertyGuids(out dcServerError err, IAsyncResult result);

        [OperationContract(Action = "http://tempuri.org/IAFServer/GetElementPaths", ReplyAction = "http://tempuri.org/IAFServer/GetElementPathsResponse")]
        dcElementPathHeader[] GetElementPaths(out dcServerError err, int clientVersion, DateTime queryDate, string relativePath, Guid[] elements);
        [OperationContract(AsyncPattern = true, Action = "http://tempuri.org/IAFServer/GetElementPaths", ReplyAction = "http://tempuri.org/IAFServer/GetElementPathsResponse")]
        IAsyncResult BeginGetElementPaths(int clientVersion, DateTime queryDate, string relativePath, Guid[] elements, AsyncCallback callback, object asyncState);
        dcElementPathHeader[] EndGetElementPaths(out dcServerError err, IAsyncResult result);

        [OperationContract(Action = "http://tempuri.org/IAFServer/GetAnalysis", ReplyAction = "http://tempuri.org/IAFServer/GetAnalysisResponse")]
        dcAnalysis GetAnalysis(out dcServerError err, int clientVersion, dcObjectIdentity objectID, bool checkOut, string machineName);
        [OperationContract(AsyncPattern = true, Action = "http://tempuri.org/IAFServer/GetAnalysis", ReplyAction = "http://tempuri.org/IAFServer/GetAnalysisResponse")]
        IAsyncResult BeginGetAnalysis(int clientVersion, dcObjectIdentity objectID, bool checkOut, string machineName, AsyncCallback callback, object asyncState);
        dcAnalysis EndGetAnalysis(out dcServerError err, IAsyncResult result);

        [OperationContract(Action = "http://tempuri.org/IAFServer/GetAnalyses", ReplyAction = "http://tempuri.org/IAFServer/GetAnalysesResponse")]
        dcAnalysis[] GetAnalyses(out dcServerError err, int clientVersion, dcObjectIdentity[] objectIDs, bool checkOut, string machineName);
        [OperationContract(AsyncPattern = true, Action = "http://tempuri.org/IAFServer/GetAnalyses", ReplyAction = "http://tempuri.org/IAFServer/GetAnalysesResponse")]
        IAsyncResult BeginGetAnalyses(int clientVersion, dcObjectIdentity[] objectIDs, bool checkOut, string machineName, AsyncCallback callback, object asyncState);
        dcAnalysis[] EndGetAnalyses(out dcServerError err, IAsyncResult result);

        [OperationContract(Action = "http://tempuri.org/IAFServer/GetAnalysisHeaders", ReplyAction = "http://tempuri.org/IAFServer/GetAnalysisHeadersResponse")]
        dcAnalysisHeader[] GetAnalysisHeaders(out dcServerError err, int clientVersion, dcObjectIdentity[] objectIDs);
        [OperationContract(AsyncPattern = true, Action = "http://tempuri.org/IAFServer/GetAnalysisHeaders", ReplyAction = "http://tempuri.org/IAFServer/GetAnalysisHeadersResponse")]
        IAsyncResult BeginGetAnalysisHeaders(int clientVersion, dcObjectIdentity[] objectIDs, AsyncCallback callback, object asyncState);
        dcAnalysisHeader[] EndGetAnalysisHeaders(out dcServerError err, IAsyncResult result);

        [OperationContract(Action = "http://tempuri.org/IAFServer/ApplyChangesAnalysis", ReplyAction = "http://tempuri.org/IAFServer/ApplyChangesAnalysisResponse")]
        int[] ApplyChangesAnalysis(out dcServerError err, int clientVersion, dcAnalysis[] changed, dcObjectIdentity[] deleted, string machineName);
        [OperationContract(AsyncPattern = true, Action = "http://tempuri.org/IAFServer/ApplyChangesAnalysis", ReplyAction = "http://tempuri.org/IAFServer/ApplyChangesAnalysisResponse")]
        IAsyncResult BeginApplyChangesAnalysis(int clientVersion, dcAnalysis[] changed, dcObjectIdentity[] deleted, string machineName, AsyncCallback callback, object asyncState);
        int[] EndApplyChangesAnalysis(out dcServerError err, IAsyncResult result);

        [OperationContract(Action = "http://tempuri.org/IAFServer/CheckInAnalysis", ReplyAction = "http://tempuri.org/IAFServer/CheckInAnalysisResponse")]
        int[] CheckInAnalysis(out dcServerError err, int clientVersion, dcAnalysis[] changed, dcObjectIdentity[] deleted, string machineName);
        [OperationContract(AsyncPattern = true, Action = "http://tempuri.org/IAFServer/CheckInAnalysis", ReplyAction = "http://tempuri.org/IAFServer/CheckInAnalysisResponse")]
        IAsyncResult BeginCheckInAnalysis(int clientVersion, dcAnalysis[] changed, dcObjectIdentity[] deleted, string machineName, AsyncCallback callback, object asyncState);
        int[] EndCheckInAnalysis(out dcServerError err, IAsyncResult result);

        [OperationContract(Action = "http://tempuri.org/IAFServer/GetAnalysisList", ReplyAction = "http://tempuri.org/IAFServer/GetAnalysisListResponse")]
        dcAnalysisHeader[] GetAnalysisList(out bool bFullUpdate, out DateTime returnTime, out dcServerError err, int clientVersion, dcObjectIdentity parent, DateTime sinceTime, dcQueryOptions query);
        [OperationContract(AsyncPattern = true, Action = "http://tempuri.org/IAFServer/GetAnalysisList", ReplyAction = "http://tempuri.org/IAFServer/GetAnalysisListResponse")]
        IAsyncResult BeginGetAnalysisList(int clientVersion, dcObjectIdentity parent, DateTime sinceTime, dcQueryOptions query, AsyncCallback callback, object asyncState);
        dcAnalysisHeader[] EndGetAnalysisList(out bool bFullUpdate, out DateTime returnTime, out dcServerError err, IAsyncResult result);

        [OperationContract(Action = "http://tempuri.org/IAFServer/FindAnalyses", ReplyAction = "http://tempuri.org/IAFServer/FindAnalysesResponse")]
        dcAnalysisHeader[] FindAnalyses(out dcServerError err, int clientVersion, dcObjectIdentity rootObject, string queryString, int fields, dcQueryOptions query);
        [OperationContract(AsyncPattern = true, Action = "http://tempuri.org/IAFServer/FindAnalyses", ReplyAction = "http://tempuri.org/IAFServer/FindAnalysesResponse")]
        IAsyncResult BeginFindAnalyses(int clientVersion, dcObjectIdentity rootObject, string queryString, int fields, dcQueryOptions query, AsyncCallback callback, object asyncState);
        dcAnalysisHeader[] EndFindAnalyses(out dcServerError err, IAsyncResult result);

        [OperationContract(Action = "http://tempuri.org/IAFServer/FindAnalysesByTarget", ReplyAction = "http://tempuri.org/IAFServer/FindAnalysesByTargetResponse")]
        dcAnalysisHeader[] FindAnalysesByTarget(out dcServerError err, int clientVersion, dcObjectIdentity targetObject, dcQueryOptions query);
        [OperationContract(AsyncPattern = true, Action = "http://tempuri.org/IAFServer/FindAnalysesByTarget", ReplyAction = "http://tempuri.org/IAFServer/FindAnalysesByTargetResponse")]
        IAsyncResult BeginFindAnalysesByTarget(int clientVersion, dcObjectIdentity targetObject, dcQueryOptions query, AsyncCallback callback, object asyncState);
        dcAnalysisHeader[] EndFindAnalysesByTarget(out dcServerError err, IAsyncResult result);

        [OperationContract(Action = "http://tempuri.org/IAFServer/SetStatuses", ReplyAction = "http://tempuri.org/IAFServer/SetStatusesResponse")]
        dcServerError SetStatuses(int clientVersion, dcObjectIdentity[] objectIDs, byte status, string errorMessage);
        [OperationContract(AsyncPattern = true, Action = "http://tempuri.org/IAFServer/SetStatuses", ReplyAction = "http://tempuri.org/IAFServer/SetStatusesResponse")]
        IAsyncResult BeginSetStatuses(int clientVersion, dcObjectIdentity[] objectIDs, byte status, string errorMessage, AsyncCallback callback, object asyncState);
        dcServerError EndSetStatuses(IAsyncResult result);

        [OperationContract(Action = "http://tempuri.org/IAFServer/GetStatuses", ReplyAction = "http://tempuri.org/IAFServer/GetStatusesResponse")]
        byte[] GetStatuses(out dcServerError err, int clientVersion, byte objectType, Guid[] objectIDs);
        [OperationContract(AsyncPattern = true, Action = "http://tempuri.org/IAFServer/GetStatuses", ReplyAction = "http://tempuri.org/IAFServer/GetStatusesResponse")]
        IAsyncResult BeginGetStatuses(int clientVersion, byte objectType, Guid[] objectIDs, AsyncCallback callback, object asyncState);
        byte[] EndGetStatuses(out dcServerError err, IAsyncResult result);

        [OperationContract(Action = "http://tempuri.org/IAFServer/FindAnalysesByGroupID", ReplyAction = "http://tempuri.org/IAFServer/FindAnalysesByGroupIDResponse")]
        dcAnalysisHeader[] FindAnalysesByGroupID(out dcServerError err, int clientVersion, dcObjectIdentity rootObject, short[] groupIDs, dcQueryOptions query);
        [OperationContract(AsyncPattern = true, Action = "http://tempuri.org/IAFServer/FindAnalysesByGroupID", ReplyAction = "http://tempuri.org/IAFServer/FindAnalysesByGroupIDResponse")]
        IAsyncResult BeginFindAnalysesByGroupID(int clientVersion, dcObjectIdentity rootObject, short[] groupIDs, dcQueryOptions query, AsyncCallback callback, object asyncState);
        dcAnalysisHeader[] EndFindAnalysesByGroupID(out dcServerError err, IAsyncResult result);

        [OperationContract(Action = "http://tempuri.org/IAFServer/FindAnalysisGroupIDs", ReplyAction = "http://tempuri.org/IAFServer/FindAnalysisGroupIDsResponse")]
        short[] FindAnalysisGroupIDs(out dcServerError err, int clientVersion, dcObjectIdentity rootObject);
        [OperationContract(AsyncPattern = true, Action = "http://tempuri.org/IAFServer/FindAnalysisGroupIDs", ReplyAction = "http://tempuri.org/IAFServer/FindAnalysisGroupIDsResponse")]
        IAsyncResult BeginFindAnalysisGroupIDs(int clientVersion, dcObjectIdentity rootObject, AsyncCallback callback, object asyncState);
        short[] EndFindAnalysisGroupIDs(out dcServerError err, IAsyncResult result);

        [OperationContract(Action = "http://tempuri.org/IAFServer/SetStatusOn", ReplyAction = "http://tempuri.org/IAFServer/SetStatusOnResponse")]
        dcServerError SetStatusOn(int clientVersion, dcObjectIdentity objectID, byte oldstatus, byte newstatus);
        [OperationContract(AsyncPattern = true, Action = "http://tempuri.org/IAFServer/SetStatusOn", ReplyAction = "http://tempuri.org/IAFServer/SetStatusOnResponse")]
        IAsyncResult BeginSetStatusOn(int clientVersion, dcObjectIdentity objectID, byte oldstatus, byte newstatus, AsyncCallback callback, object asyncState);
        dcServerError EndSetStatusOn(IAsyncResult result);

        [OperationContract(Action = "http://tempuri.org/IAFServer/GetAnalysesCounts", ReplyAction = "http://tempuri.org/IAFServer/GetAnalysesCountsResponse")]
        dcCount[] GetAnalysesCounts(out dcServerError err, int clientVersion, Guid databaseID, byte objectType);
        [OperationContract(AsyncPattern = true, Action = "http://tempuri.org/IAFServer/GetAnalysesCounts", ReplyAction = "http://tempuri.org/IAFServer/GetAnalysesCountsResponse")]
        IAsyncResult BeginGetAnalysesCounts(int clientVersion, Guid databaseID, byte objectType, AsyncCallback callback, object asyncState);
        dcCount[] EndGetAnalysesCounts(out dcServerError err, IAsyncResult result);

        [OperationContract(Action = "http://tempuri.org/IAFServer/AdvancedFindAnalyses", ReplyAction = "http://tempuri.org/IAFServer/AdvancedFindAnalysesResponse")]
        dcAnalysisHeader[] AdvancedFindAnalyses(out dcServerError err, int clientVersion, Guid databaseID, string queryName, string queryDescription, Nullable<short> groupID, Guid CategoryID, Guid TemplateID, Guid TargetID, byte status, dcQueryOptions query);
        [OperationContract(AsyncPattern = true, Action = "http://tempuri.org/IAFServer/AdvancedFindAnalyses", ReplyAction = "http://tempuri.org/IAFServer/AdvancedFindAnalysesResponse")]
        IAsyncResult BeginAdvancedFindAnalyses(int clientVersion, Guid databaseID, string queryName, string queryDescription, Nullable<short> groupID, Guid CategoryID, Guid TemplateID, Guid TargetID, byte status, dcQueryOptions query, AsyncCallback callback, object asyncState);
        dcAnalysisHeader[] EndAdvancedFindAnalyses(out dcServerError err, IAsyncResult result);

        [OperationContract(Action = "http://tempuri.org/IAFServer/GetAnalysisTemplate", ReplyAction = "http://tempuri.org/IAFServer/GetAnalysisTemplateResponse")]
        dcAnalysisTemplate GetAnalysisTemplate(out dcServerError err, int clientVersion, dcObjectIdentity objectID, bool checkOut, string machineName);
        [OperationContract(AsyncPattern = true, Action = "http://tempuri.org/IAFServer/GetAnalysisTemplate", ReplyAction = "http://tempuri.org/IAFServer/GetAnalysisTemplateResponse")]
        IAsyncResult BeginGetAnalysisTemplate(int clientVersion, dcObjectIdentity objectID, bool checkOut, string machineName, AsyncCallback callback, object asyncState);
        dcAnalysisTemplate EndGetAnalysisTemplate(out dcServerError err, IAsyncResult result);

        [OperationContract(Action = "http://tempuri.org/IAFServer/GetAnalysisTemplates", ReplyAction = "http://tempuri.org/IAFServer/GetAnalysisTemplatesResponse")]
        dcAnalysisTemplate[] GetAnalysisTemplates(out dcServerError err, int clientVersion, dcObjectIdentity[] objectIDs, bool checkOut, string machineName);
        [OperationContract(AsyncPattern = true, Action = "http://tempuri.org/IAFServer/GetAnalysisTemplates", ReplyAction = "http://tempuri.org/IAFServer/GetAnalysisTemplatesResponse")]
        IAsyncResult BeginGetAnalysisTemplates(int clientVersion, dcObjectIdentity[] objectIDs, bool checkOut, string machineName, AsyncCallback callback, object asyncState);
        dcAnalysisTemplate[] EndGetAnalysisTemplates(out dcServerError err, IAsyncResult result);

        [OperationContract(Action = "http://tempuri.org/IAFServer/GetAnalysisTemplateHeaders", ReplyAction = "http://tempuri.org/IAFServer/GetAnalysisTemplateHeadersResponse")]
        dcAnalysisTemplateHeader[] GetAnalysisTemplateHeaders(out dcServerError err, int clientVersion, dcObjectIdentity[] objectIDs);
        [OperationContract(AsyncPattern = true, Action = "http://tempuri.org/IAFServer/GetAnalysisTemplateHeaders", ReplyAction = "http://tempuri.org/IAFServer/GetAnalysisTemplateHeadersResponse")]
        IAsyncResult BeginGetAnalysisTemplateHeaders(int clientVersion, dcObjectIdentity[] objectIDs, AsyncCallback callback, object asyncState);
        dcAnalysisTemplateHeader[] EndGetAnalysisTemplateHeaders(out dcServerError err, IAsyncResult result);

        [OperationContract(Action = "http://tempuri.org/IAFServer/ApplyChangesAnalysisTemplate", ReplyAction = "http://tempuri.org/IAFServer/ApplyChangesAnalysisTemplateResponse")]
        int[] ApplyChangesAnalysisTemplate(out dcServerError err, int clientVersion, dcAnalysisTemplate[] changed, dcObjectIdentity[] deleted, string machineName);
        [OperationContract(AsyncPattern = true, Action = "http://tempuri.org/IAFServer/ApplyChangesAnalysisTemplate", ReplyAction = "http://tempuri.org/IAFServer/ApplyChangesAnalysisTemplateResponse")]
        IAsyncResult BeginApplyChangesAnalysisTemplate(int clientVersion, dcAnalysisTemplate[] changed, dcObjectIdentity[] deleted, string machineName, AsyncCallback callback, object asyncState);
        int[] EndApplyChangesAnalysisTemplate(out dcServerError err, IAsyncResult result);

        [OperationContract(Action = "http://tempuri.org/IAFServer/CheckInAnalysisTemplate", ReplyAction = "http://tempuri.org/IAFServer/CheckInAnalysisTemplateResponse")]
        int[] CheckInAnalysisTemplate(out dcServerError err, int clientVersion, dcAnalysisTemplate[] changed, dcObjectIdentity[] deleted, string machineName);
        [OperationContract(AsyncPattern = true, Action = "http://tempuri.org/IAFServer/CheckInAnalysisTemplate", ReplyAction = "http://tempuri.org/IAFServer/CheckInAnalysisTemplateResponse")]
        IAsyncResult BeginCheckInAnalysisTemplate(int clientVersion, dcAnalysisTemplate[] changed, dcObjectIdentity[] deleted, string machineName, AsyncCallback callback, object asyncState);
        int[] EndCheckInAnalysisTemplate(out dcServerError err, IAsyncResult result);

        [OperationContract(Action = "http://tempuri.org/IAFServer/CheckInAnalysisTemplate2", ReplyAction = "http://tempuri.org/IAFServer/CheckInAnalysisTemplate2Response")]
        int[] CheckInAnalysisTemplate2(out dcServerError err, int clientVersion, dcAnalysisTemplate[] changed, dcObjectIdentity[] deleted, Guid[] elementsWithAutoCreatedAnalyses, string machineName);
        [OperationContract(AsyncPattern = true, Action = "http://tempuri.org/IAFServer/CheckInAnalysisTemplate2", ReplyAction = "http://tempuri.org/IAFServer/CheckInAnalysisTemplate2Response")]
        IAsyncResult BeginCheckInAnalysisTemplate2(int clientVersion, dcAnalysisTemplate[] changed, dcObjectIdentity[] deleted, Guid[] elementsWithAutoCreatedAnalyses, string machineName, AsyncCallback callback, object asyncState);
        int[] EndCheckInAnalysisTemplate2(out dcServerError err, IAsyncResult result);

        [OperationContract(Action = "http://tempuri.org/IAFServer/GetAnalysisTemplateList", ReplyAction = "http://tempuri.org/IAFServer/GetAnalysisTemplateListResponse")]
        dcAnalysisTemplateHeader[] GetAnalysisTemplateList(out bool bFullUpdate, out DateTime returnTime, out dcServerError err, int clientVersion, dcObjectIdentity parent, DateTime sinceTime, dcQueryOptions query);
        [OperationContract(AsyncPattern = true, Action = "http://tempuri.org/IAFServer/GetAnalysisTemplateList", ReplyAction = "http://tempuri.org/IAFServer/GetAnalysisTemplateListResponse")]
        IAsyncResult BeginGetAnalysisTemplateList(int clientVersion, dcObjectIdentity parent, DateTime sinceTime, dcQueryOptions query, AsyncCallback callback, object asyncState);
        dcAnalysisTemplateHeader[] EndGetAnalysisTemplateList(out bool bFullUpdate, out DateTime returnTime, out dcServerError err, IAsyncResult result);

        [OperationContract(Action = "http://tempuri.org/IAFServer/FindAnalysisTemplates", ReplyAction = "http://tempuri.org/IAFServer/FindAnalysisTemplatesResponse")]
        dcAnalysisTemplateHeader[] FindAnalysisTemplates(out dcServerError err, int clientVersion, dcObjectIdentity rootObject, string queryString, int fields, dcQueryOptions query);
        [OperationContract(AsyncPattern = true, Action = "http://tempuri.org/IAFServer/FindAnalysisTemplates", ReplyAction = "http://tempuri.org/IAFServer/FindAnalysisTemplatesResponse")]
        IAsyncResult BeginFindAnalysisTemplates(int clientVersion, dcObjectIdentity rootObject, string queryString, int fields, dcQueryOptions query, AsyncCallback callback, object asyncState);
        dcAnalysisTemplateHeader[] EndFindAnalysisTemplates(out dcServerError err, IAsyncResult result);

        [OperationContract(Action = "http://tempuri.org/IAFServer/GetCase", ReplyAction = "http://tempuri.org/IAFServer/GetCaseResponse")]
        dcCase GetCase(out dcServerError err, int clientVersion, dcObjectIdentity objectID, bool checkOut, string machineName);
        [OperationContract(AsyncPattern = true, Action = "http://tempuri.org/IAFServer/GetCase", ReplyAction = "http://tempuri.org/IAFServer/GetCaseResponse")]
        IAsyncResult BeginGetCase(int clientVersion, dcObjectIdentity objectID, bool checkOut, string machineName, AsyncCallback callback, object asyncState);
        dcCase EndGetCase(out dcServerError err, IAsyncResult result);

        [OperationContract(Action = "http://tempuri.org/IAFServer/GetCases", ReplyAction = "http://tempuri.org/IAFServer/GetCasesResponse")]
        dcCase[] GetCases(out dcServerError err, int clientVersion, dcObjectIdentity[] objectIDs, bool checkOut, string machineName);
        [OperationContract(AsyncPattern = true, Action = "http://tempuri.org/IAFServer/GetCases", ReplyAction = "http://tempuri.org/IAFServer/GetCasesResponse")]
        IAsyncResult BeginGetCases(int clientVersion, dcObjectIdentity[] objectIDs, bool checkOut, string machineName, AsyncCallback callback, object asyncState);
        dcCase[] EndGetCases(out dcServerError err, IAsyncResult result);

        [OperationContract(Action = "http://tempuri.org/IAFServer/GetCaseHeaders", ReplyAction = "http://tempuri.org/IAFServer/GetCaseHeadersResponse")]
        dcCaseHeader[] GetCaseHeaders(out dcServerError err, int clientVersion, dcObjectIdentity[] objectIDs);
        [OperationContract(AsyncPattern = true, Action = "http://tempuri.org/IAFServer/GetCaseHeaders", ReplyAction = "http://tempuri.org/IAFServer/GetCaseHeadersResponse")]
        IAsyncResult BeginGetCaseHeaders(int clientVersion, dcObjectIdentity[] objectIDs, AsyncCallback callback, object asyncState);
        dcCaseHeader[] EndGetCaseHeaders(out dcServerError err, IAsyncResult result);

        [OperationContract(Action = "http://tempuri.org/IAFServer/ApplyChangesCase", ReplyAction = "http://tempuri.org/IAFServer/ApplyChangesCaseResponse")]
        int[] ApplyChangesCase(out dcServerError err, int clientVersion, dcCase[] changed, dcObjectIdentity[] deleted, string machineName);
        [OperationContract(AsyncPattern = true, Action = "http://tempuri.org/IAFServer/ApplyChangesCase", ReplyAction = "http://tempuri.org/IAFServer/ApplyChangesCaseResponse")]
        IAsyncResult BeginApplyChangesCase(int clientVersion, dcCase[] changed, dcObjectIdentity[] deleted, string machineName, AsyncCallback callback, object asyncState);
        int[] EndApplyChangesCase(out dcServerError err, IAsyncResult result);

        [OperationContract(Action = "http://tempuri.org/IAFServer/CheckInCase", ReplyAction = "http://tempuri.org/IAFServer/CheckInCaseResponse")]
        int[] CheckInCase(out bool bCheckedInUOMDatabase, out dcServerError err, int clientVersion, dcCase[] changed, dcObjectIdentity[] deleted, string machineName);
        [OperationContract(AsyncPattern = true, Action = "http://tempuri.org/IAFServer/CheckInCase", ReplyAction = "http://tempuri.org/IAFServer/CheckInCaseResponse")]
        IAsyncResult BeginCheckInCase(int clientVersion, dcCase[] changed, dcObjectIdentity[] deleted, string machineName, AsyncCallback callback, object asyncState);
        int[] EndCheckInCase(out bool bCheckedInUOMDatabase, out dcServerError err, IAsyncResult result);

        [OperationContract(Action = "http://tempuri.org/IAFServer/GetCaseList", ReplyAction = "http://tempuri.org/IAFServer/GetCaseListResponse")]
        dcCaseHeader[] GetCaseList(out bool bFullUpdate, out DateTime returnTime, out dcServerError err, int clientVersion, byte collectionType, dcObjectIdentity parent, DateTime sinceTime, dcQueryOptions query);
        [OperationContract(AsyncPattern = true, Action = "http://tempuri.org/IAFServer/GetCaseList", ReplyAction = "http://tempuri.org/IAFServer/GetCaseListResponse")]
        IAsyncResult BeginGetCaseList(int clientVersion, byte collectionType, dcObjectIdentity parent, DateTime sinceTime, dcQueryOptions query, AsyncCallback callback, object asyncState);
        dcCaseHeader[] EndGetCaseList(out bool bFullUpdate, out DateTime returnTime, out dcServerError err, IAsyncResult result);

        [OperationContract(Action = "http://tempuri.org/IAFServer/FindCases", ReplyAction = "http://tempuri.org/IAFServer/FindCasesResponse")]
        dcCaseHeader[] FindCases(out dcServerError err, int clientVersion, dcObjectIdentity rootObject, string queryString, int fields, dcQueryOptions query);
        [OperationContract(AsyncPattern = true, Action = "http://tempuri.org/IAFServer/FindCases", ReplyAction = "http://tempuri.org/IAFServer/FindCasesResponse")]
        IAsyncResult BeginFindCases(int clientVersion, dcObjectIdentity rootObject, string queryString, int fields, dcQueryOptions query, AsyncCallback callback, object asyncState);
        dcCaseHeader[] EndFindCases(out dcServerError err, IAsyncResult result);

        [OperationContract(Action = "http://tempuri.org/IAFServer/FindCasesByTime", ReplyAction = "http://tempuri.org/IAFServer/FindCasesByTimeResponse")]
        dcCaseHeader[] FindCasesByTime(out dcServerError err, int clientVersion, dcObjectIdentity parent, byte searchMode, string queryString, dcQueryOptions queryOptions, DateTime startTime, DateTime endTime, Guid CategoryID, Guid TemplateID);
        [OperationContract(AsyncPattern = true, Action = "http://tempuri.org/IAFServer/FindCasesByTime", ReplyAction = "http://tempuri.org/IAFServer/FindCasesByTimeResponse")]
        IAsyncResult BeginFindCasesByTime(int clientVersion, dcObjectIdentity parent, byte searchMode, string queryString, dcQueryOptions queryOptions, DateTime startTime, DateTime endTime, Guid CategoryID, Guid TemplateID, AsyncCallback callback, object asyncState);
        dcCaseHeader[] EndFindCasesByTime(out dcServerError err, IAsyncResult result);

        [OperationContract(Action = "http://tempuri.org/IAFServer/FindCaseAttributes", ReplyAction = "http://tempuri.org/IAFServer/FindCaseAttributesResponse")]
        dcAttributeID[] FindCaseAttributes(out dcServerError err, int clientVersion, dcObjectIdentity parent, byte searchMode, string queryString, dcQueryOptions queryOptions, DateTime startTime, DateTime endTime, Guid CategoryID, Guid TemplateID, string queryStringAttribute, Guid attributeCategoryID, TypeCode attributeType);
        [OperationContract(AsyncPattern = true, Action = "http://tempuri.org/IAFServer/FindCaseAttributes", ReplyAction = "http://tempuri.org/IAFServer/FindCaseAttributesResponse")]
        IAsyncResult BeginFindCaseAttributes(int clientVersion, dcObjectIdentity parent, byte searchMode, string queryString, dcQueryOptions queryOptions, DateTime startTime, DateTime endTime, Guid CategoryID, Guid TemplateID, string queryStringAttribute, Guid attributeCategoryID, TypeCode attributeType, AsyncCallback callback, object asyncState);
        dcAttributeID[] EndFindCaseAttributes(out dcServerError err, IAsyncResult result);

        [OperationContract(Action = "http://tempuri.org/IAFServer/FindCaseAttributes2", ReplyAction = "http://tempuri.org/IAFServer/FindCaseAttributes2Response")]
        dcAttributeID[] FindCaseAttributes2(out dcServerError err, int clientVersion, dcObjectIdentity parent, byte searchMode, string queryString, dcQueryOptions queryOptions, DateTime startTime, DateTime endTime, Guid CategoryID, Guid TemplateID, string queryStringAttribute, Guid attributeCategoryID, TypeCode attributeType, string queryStringElementDescription, string queryStringAttributeDescription);
        [OperationContract(AsyncPattern = true, Action = "http://tempuri.org/IAFServer/FindCaseAttributes2", ReplyAction = "http://tempuri.org/IAFServer/FindCaseAttributes2Response")]
        IAsyncResult BeginFindCaseAttributes2(int clientVersion, dcObjectIdentity parent, byte searchMode, string queryString, dcQueryOptions queryOptions, DateTime startTime, DateTime endTime, Guid CategoryID, Guid TemplateID, string queryStringAttribute, Guid attributeCategoryID, TypeCode attributeType, string queryStringElementDescription, string queryStringAttributeDescription, AsyncCallback callback, object asyncState);
        dcAttributeID[] EndFindCaseAttributes2(out dcServerError err, IAsyncResult result);

        [OperationContract(Action = "http://tempuri.org/IAFServer/PublishCase", ReplyAction = "http://tempuri.org/IAFServer/PublishCaseResponse")]
        dcServerError PublishCase(int clientVersion, dcObjectIdentity objectID, DateTime publishTime, bool IsPublished);
        [OperationContract(AsyncPattern = true, Action = "http://tempuri.org/IAFServer/PublishCase", ReplyAction = "http://tempuri.org/IAFServer/PublishCaseResponse")]
        IAsyncResult BeginPublishCase(int clientVersion, dcObjectIdentity objectID, DateTime publishTime, bool IsPublished, AsyncCallback callback, object asyncState);
        dcServerError EndPublishCase(IAsyncResult result);

        [OperationContract(Action = "http://tempuri.org/IAFServer/GetCategory", ReplyAction = "http://tempuri.org/IAFServer/GetCategoryResponse")]
        dcCategory GetCategory(out dcServerError err, int clientVersion, dcObjectIdentity objectID, bool checkOut, string machineName);
        [OperationContract(AsyncPattern = true, Action = "http://tempuri.org/IAFServer/GetCategory", ReplyAction = "http://tempuri.org/IAFServer/GetCategoryResponse")]
        IAsyncResult BeginGetCategory(int clientVersion, dcObjectIdentity objectID, bool checkOut, string machineName, AsyncCallback callback, object asyncState);
        dcCategory EndGetCategory(out dcServerError err, IAsyncResult result);

        [OperationContract(Action = "http://tempuri.org/IAFServer/GetCategories", ReplyAction = "http://tempuri.org/IAFServer/GetCategoriesResponse")]
        dcCategory[] GetCategories(out dcServerError err, int clientVersion, dcObjectIdentity[] objectIDs, bool checkOut, string machineName);
        [OperationContract(AsyncPattern = true, Action = "http://tempuri.org/IAFServer/GetCategories", ReplyAction = "http://tempuri.org/IAFServer/GetCategoriesResponse")]
        IAsyncResult BeginGetCategories(int clientVersion, dcObjectIdentity[] objectIDs, bool checkOut, string machineName, AsyncCallback callback, object asyncState);
        dcCategory[] EndGetCategories(out dcServerError err, IAsyncResult result);

        [OperationContract(Action = "http://tempuri.org/IAFServer/ApplyChangesCategory", ReplyAction = "http://tempuri.org/IAFServer/ApplyChangesCategoryResponse")]
        int[] ApplyChangesCategory(out dcServerError err, int clientVersion, dcCategory[] changed, dcObjectIdentity[] deleteCategories, string machineName);
        [OperationContract(AsyncPattern = true, Action = "http://tempuri.org/IAFServer/ApplyChangesCategory", ReplyAction = "http://tempuri.org/IAFServer/ApplyChangesCategoryResponse")]
        IAsyncResult BeginApplyChangesCategory(int clientVersion, dcCategory[] changed, dcObjectIdentity[] deleteCategories, string machineName, AsyncCallback callback, object asyncState);
        int[] EndApplyChangesCategory(out dcServerError err, IAsyncResult result);

        [OperationContract(Action = "http://tempuri.org/IAFServer/CheckInCategory", ReplyAction = "http://tempuri.org/IAFServer/CheckInCategoryResponse")]
        int[] CheckInCategory(out dcServerError err, int clientVersion, dcCategory[] changed, dcObjectIdentity[] deleteCategories, string machineName);
        [OperationContract(AsyncPattern = true, Action = "http://tempuri.org/IAFServer/CheckInCategory", ReplyAction = "http://tempuri.org/IAFServer/CheckInCategoryResponse")]
        IAsyncResult BeginCheckInCategory(int clientVersion, dcCategory[] changed, dcObjectIdentity[] deleteCategories, string machineName, AsyncCallback callback, object asyncState);
        int[] EndCheckInCategory(out dcServerError err, IAsyncResult result);

        [OperationContract(Action = "http://tempuri.org/IAFServer/GetCategoryList", ReplyAction = "http://tempuri.org/IAFServer/GetCategoryListResponse")]
        dcCategory[] GetCategoryList(out bool bFullUpdate, out DateTime returnTime, out dcServerError err, int clientVersion, DateTime sinceTime, byte type, dcObjectIdentity parent, dcQueryOptions query);
        [OperationContract(AsyncPattern = true, Action = "http://tempuri.org/IAFServer/GetCategoryList", ReplyAction = "http://tempuri.org/IAFServer/GetCategoryListResponse")]
        IAsyncResult BeginGetCategoryList(int clientVersion, DateTime sinceTime, byte type, dcObjectIdentity parent, dcQueryOptions query, AsyncCallback callback, object asyncState);
        dcCategory[] EndGetCategoryList(out bool bFullUpdate, out DateTime returnTime, out dcServerError err, IAsyncResult result);

        [OperationContract(Action = "http://tempuri.org/IAFServer/GetContact", ReplyAction = "http://tempuri.org/IAFServer/GetContactResponse")]
        dcContact GetContact(out dcServerError err, int clientVersion, dcObjectIdentity objectID, bool checkOut, string machineName);
        [OperationContract(AsyncPattern = true, Action = "http://tempuri.org/IAFServer/GetContact", ReplyAction = "http://tempuri.org/IAFServer/GetContactResponse")]
        IAsyncResult BeginGetContact(int clientVersion, dcObjectIdentity objectID, bool checkOut, string machineName, AsyncCallback callback, object asyncState);
        dcContact EndGetContact(out dcServerError err, IAsyncResult result);

        [OperationContract(Action = "http://tempuri.org/IAFServer/GetContacts", ReplyAction = "http://tempuri.org/IAFServer/GetContactsResponse")]
        dcContact[] GetContacts(out dcServerError err, int clientVersion, dcObjectIdentity[] objectIDs, bool checkOut, string machineName);
        [OperationContract(AsyncPattern = true, Action = "http://tempuri.org/IAFServer/GetContacts", ReplyAction = "http://tempuri.org/IAFServer/GetContactsResponse")]
        IAsyncResult BeginGetContacts(int clientVersion, dcObjectIdentity[] objectIDs, bool checkOut, string machineName, AsyncCallback callback, object asyncState);
        dcContact[] EndGetContacts(out dcServerError err, IAsyncResult result);

        [OperationContract(Action = "http://tempuri.org/IAFServer/ApplyChangesContact", ReplyAction = "http://tempuri.org/IAFServer/ApplyChangesContactResponse")]
        int[] ApplyChangesContact(out dcServerError err, int clientVersion, dcContact[] changed, dcObjectIdentity[] deleted, string machineName);
        [OperationContract(AsyncPattern = true, Action = "http://tempuri.org/IAFServer/ApplyChangesContact", ReplyAction = "http://tempuri.org/IAFServer/ApplyChangesContactResponse")]
        IAsyncResult BeginApplyChangesContact(int clientVersion, dcContact[] changed, dcObjectIdentity[] deleted, string machineName, AsyncCallback callback, object asyncState);
        int[] EndApplyChangesContact(out dcServerError err, IAsyncResult result);

        [OperationContract(Action = "http://tempuri.org/IAFServer/CheckInContact", ReplyAction = "http://tempuri.org/IAFServer/CheckInContactResponse")]
        int[] CheckInContact(out dcServerError err, int clientVersion, dcContact[] changed, dcObjectIdentity[] deleted, string machineName);
        [OperationContract(AsyncPattern = true, Action = "http://tempuri.org/IAFServer/CheckInContact", ReplyAction = "http://tempuri.org/IAFServer/CheckInContactResponse")]
        IAsyncResult BeginCheckInContact(int clientVersion, dcContact[] changed, dcObjectIdentity[] deleted, string machineName, AsyncCallback callback, object asyncState);
        int[] EndCheckInContact(out dcServerError err, IAsyncResult result);

        [OperationContract(Action = "http://tempuri.org/IAFServer/FindContacts", ReplyAction = "http://tempuri.org/IAFServer/FindContactsResponse")]
        dcContact[] FindContacts(out dcServerError err, int clientVersion, dcObjectIdentity rootObject, string queryString, int fields, dcQueryOptions query);
        [OperationContract(AsyncPattern = true, Action = "http://tempuri.org/IAFServer/FindContacts", ReplyAction = "http://tempuri.org/IAFServer/FindContactsResponse")]
        IAsyncResult BeginFindContacts(int clientVersion, dcObjectIdentity rootObject, string queryString, int fields, dcQueryOptions query, AsyncCallback callback, object asyncState);
        dcContact[] EndFindContacts(out dcServerError err, IAsyncResult result);

        [OperationContract(Action = "http://tempuri.org/IAFServer/FindContacts2", ReplyAction = "http://tempuri.org/IAFServer/FindContacts2Response")]
        dcContact[] FindContacts2(out dcServerError err, int clientVersion, dcObjectIdentity rootObject, string queryString, int fields, dcQueryOptions query, bool includeActiveDirectory);
        [OperationContract(AsyncPattern = true, Action = "http://tempuri.org/IAFServer/FindContacts2", ReplyAction = "http://tempuri.org/IAFServer/FindContacts2Response")]
        IAsyncResult BeginFindContacts2(int clientVersion, dcObjectIdentity rootObject, string queryString, int fields, dcQueryOptions query, bool includeActiveDirectory, AsyncCallback callback, object asyncState);
        dcContact[] EndFindContacts2(out dcServerError err, IAsyncResult result);

        [OperationContract(Action = "http://tempuri.org/IAFServer/FindRelatedContacts", ReplyAction = "http://tempuri.org/IAFServer/FindRelatedContactsResponse")]
        dcContact[] FindRelatedContacts(out dcServerError err, int clientVersion, dcObjectIdentity objectID, string machineName);
        [OperationContract(AsyncPattern = true, Action = "http://tempuri.org/IAFServer/FindRelatedContacts", ReplyAction = "http://tempuri.org/IAFServer/FindRelatedContactsResponse")]
        IAsyncResult BeginFindRelatedContacts(int clientVersion, dcObjectIdentity objectID, string machineName, AsyncCallback callback, object asyncState);
        dcContact[] EndFindRelatedContacts(out dcServerError err, IAsyncResult result);

        [OperationContract(Action = "http://tempuri.org/IAFServer/GetElementTemplate", ReplyAction = "http://tempuri.org/IAFServer/GetElementTemplateResponse")]
        dcElementTemplate GetElementTemplate(out dcServerError err, int clientVersion, dcObjectIdentity objectID, bool checkOut, string machineName);
        [OperationContract(AsyncPattern = true, Action = "http://tempuri.org/IAFServer/GetElementTemplate", ReplyAction = "http://tempuri.org/IAFServer/GetElementTemplateResponse")]
        IAsyncResult BeginGetElementTemplate(int clientVersion, dcObjectIdentity objectID, bool checkOut, string machineName, AsyncCallback callback, object asyncState);
        dcElementTemplate EndGetElementTemplate(out dcServerError err, IAsyncResult result);

        [OperationContract(Action = "http://tempuri.org/IAFServer/GetElementTemplates", ReplyAction = "http://tempuri.org/IAFServer/GetElementTemplatesResponse")]
        dcElementTemplate[] GetElementTemplates(out dcServerError err, int clientVersion, dcObjectIdentity[] objectIDs, bool checkOut, string machineName);
        [OperationContract(AsyncPattern = true, Action = "http://tempuri.org/IAFServer/GetElementTemplates", ReplyAction = "http://tempuri.org/IAFServer/GetElementTemplatesResponse")]
        IAsyncResult BeginGetElementTemplates(int clientVersion, dcObjectIdentity[] objectIDs, bool checkOut, string machineName, AsyncCallback callback, object asyncState);
        dcElementTemplate[] EndGetElementTemplates(out dcServerError err, IAsyncResult result);

        [OperationContract(Action = "http://tempuri.org/IAFServer/GetElementTemplateHeaders", ReplyAction = "http://tempuri.org/IAFServer/GetElementTemplateHeadersResponse")]
        dcElementTemplateHeader[] GetElementTemplateHeaders(out dcServerError err, int clientVersion, dcObjectIdentity[] objectIDs);
        [OperationContract(AsyncPattern = true, Action = "http://tempuri.org/IAFServer/GetElementTemplateHeaders", ReplyAction = "http://tempuri.org/IAFServer/GetElementTemplateHeadersResponse")]
        IAsyncResult BeginGetElementTemplateHeaders(int clientVersion, dcObjectIdentity[] objectIDs, AsyncCallback callback, object asyncState);
        dcElementTemplateHeader[] EndGetElementTemplateHeaders(out dcServerError err, IAsyncResult result);

        [OperationContract(Action = "http://tempuri.org/IAFServer/ApplyChangesElementTemplate", ReplyAction = "http://tempuri.org/IAFServer/ApplyChangesElementTemplateResponse")]
        int[] ApplyChangesElementTemplate(out dcServerError err, int clientVersion, dcElementTemplate[] changed, dcObjectIdentity[] deleted, string machineName);
        [OperationContract(AsyncPattern = true, Action = "http://tempuri.org/IAFServer/ApplyChangesElementTemplate", ReplyAction = "http://tempuri.org/IAFServer/ApplyChangesElementTemplateResponse")]
        IAsyncResult BeginApplyChangesElementTemplate(int clientVersion, dcElementTemplate[] changed, dcObjectIdentity[] deleted, string machineName, AsyncCallback callback, object asyncState);
        int[] EndApplyChangesElementTemplate(out dcServerError err, IAsyncResult result);

        [OperationContract(Action = "http://tempuri.org/IAFServer/CheckInElementTemplate", ReplyAction = "http://tempuri.org/IAFServer/CheckInElementTemplateResponse")]
        int[] CheckInElementTemplate(out bool bCheckedInUOMDatabase, out dcServerError err, int clientVersion, dcElementTemplate[] changed, dcObjectIdentity[] deleted, string machineName);
        [OperationContract(AsyncPattern = true, Action = "http://tempuri.org/IAFServer/CheckInElementTemplate", ReplyAction = "http://tempuri.org/IAFServer/CheckInElementTemplateResponse")]
        IAsyncResult BeginCheckInElementTemplate(int clientVersion, dcElementTemplate[] changed, dcObjectIdentity[] deleted, string machineName, AsyncCallback callback, object asyncState);
        int[] EndCheckInElementTemplate(out bool bCheckedInUOMDatabase, out dcServerError err, IAsyncResult result);

        [OperationContract(Action = "http://tempuri.org/IAFServer/CheckInElementTemplate2", ReplyAction = "http://tempuri.org/IAFServer/CheckInElementTemplate2Response")]
        int[] CheckInElementTemplate2(out bool bCheckedInUOMDatabase, out dcServerError err, int clientVersion, dcElementTemplate[] changed, dcObjectIdentity[] deleted, Guid[] elementsWithAutoCreatedAnalyses, string machineName);
        [OperationContract(AsyncPattern = true, Action = "http://tempuri.org/IAFServer/CheckInElementTemplate2", ReplyAction = "http://tempuri.org/IAFServer/CheckInElementTemplate2Response")]
        IAsyncResult BeginCheckInElementTemplate2(int clientVersion, dcElementTemplate[] changed, dcObjectIdentity[] deleted, Guid[] elementsWithAutoCreatedAnalyses, string machineName, AsyncCallback callback, object asyncState);
        int[] EndCheckInElementTemplate2(out bool bCheckedInUOMDatabase, out dcServerError err, IAsyncResult result);

        [OperationContract(Action = "http://tempuri.org/IAFServer/GetElementTemplateList", ReplyAction = "http://tempuri.org/IAFServer/GetElementTemplateListResponse")]
        dcElementTemplateHeader[] GetElementTemplateList(out bool bFullUpdate, out DateTime returnTime, out dcServerError err, int clientVersion, byte collectionType, dcObjectIdentity parent, DateTime sinceTime, dcQueryOptions query);
        [OperationContract(AsyncPattern = true, Action = "http://tempuri.org/IAFServer/GetElementTemplateList", ReplyAction = "http://tempuri.org/IAFServer/GetElementTemplateListResponse")]
        IAsyncResult BeginGetElementTemplateList(int clientVersion, byte collectionType, dcObjectIdentity parent, DateTime sinceTime, dcQueryOptions query, AsyncCallback callback, object asyncState);
        dcElementTemplateHeader[] EndGetElementTemplateList(out bool bFullUpdate, out DateTime returnTime, out dcServerError err, IAsyncResult result);

        [OperationContract(Action = "http://tempuri.org/IAFServer/FindElementTemplates", ReplyAction = "http://tempuri.org/IAFServer/FindElementTemplatesResponse")]
        dcElementTemplateHeader[] FindElementTemplates(out dcServerError err, int clientVersion, dcObjectIdentity rootObject, string queryString, int fields, dcQueryOptions query);
        [OperationContract(AsyncPattern = true, Action = "http://tempuri.org/IAFServer/FindElementTemplates", ReplyAction = "http://tempuri.org/IAFServer/FindElementTemplatesResponse")]
        IAsyncResult BeginFindElementTemplates(int clientVersion, dcObjectIdentity rootObject, string queryString, int fields, dcQueryOptions query, AsyncCallback callback, object asyncState);
        dcElementTemplateHeader[] EndFindElementTemplates(out dcServerError err, IAsyncResult result);

        [OperationContract(Action = "http://tempuri.org/IAFServer/GetEnumerationSet", ReplyAction = "http://tempuri.org/IAFServer/GetEnumerationSetResponse")]
        dcEnumerationSet GetEnumerationSet(out dcServerError err, int clientVersion, dcObjectIdentity objectID, bool checkOut, string machineName);
        [OperationContract(AsyncPattern = true, Action = "http://tempuri.org/IAFServer/GetEnumerationSet", ReplyAction = "http://tempuri.org/IAFServer/GetEnumerationSetResponse")]
        IAsyncResult BeginGetEnumerationSet(int clientVersion, dcObjectIdentity objectID, bool checkOut, string machineName, AsyncCallback callback, object asyncState);
        dcEnumerationSet EndGetEnumerationSet(out dcServerError err, IAsyncResult result);

        [OperationContract(Action = "http://tempuri.org/IAFServer/GetEnumerationSets", ReplyAction = "http://tempuri.org/IAFServer/GetEnumerationSetsResponse")]
        dcEnumerationSet[] GetEnumerationSets(out dcServerError err, int clientVersion, dcObjectIdentity[] objectIDs, bool checkOut, string machineName);
        [OperationContract(AsyncPattern = true, Action = "http://tempuri.org/IAFServer/GetEnumerationSets", ReplyAction = "http://tempuri.org/IAFServer/GetEnumerationSetsResponse")]
        IAsyncResult BeginGetEnumerationSets(int clientVersion, dcObjectIdentity[] objectIDs, bool checkOut, string machineName, AsyncCallback callback, object asyncState);
        dcEnumerationSet[] EndGetEnumerationSets(out dcServerError err, IAsyncResult result);

        [OperationContract(Action = "http://tempuri.org/IAFServer/GetEnumerationSetHeaders", ReplyAction = "http://tempuri.org/IAFServer/GetEnumerationSetHeadersResponse")]
        dcEnumerationSetHeader[] GetEnumerationSetHeaders(out dcServerError err, int clientVersion, dcObjectIdentity[] objectIDs);
        [OperationContract(AsyncPattern = true, Action = "http://tempuri.org/IAFServer/GetEnumerationSetHeaders", ReplyAction = "http://tempuri.org/IAFServer/GetEnumerationSetHeadersResponse")]
        IAsyncResult BeginGetEnumerationSetHeaders(int clientVersion, dcObjectIdentity[] objectIDs, AsyncCallback callback, object asyncState);
        dcEnumerationSetHeader[] EndGetEnumerationSetHeaders(out dcServerError err, IAsyncResult result);

        [OperationContract(Action = "http://tempuri.org/IAFServer/ApplyChangesEnumerationSet", ReplyAction = "http://tempuri.org/IAFServer/ApplyChangesEnumerationSetResponse")]
        int[] ApplyChangesEnumerationSet(out dcServerError err, int clientVersion, dcEnumerationSet[] changed, dcObjectIdentity[] deleted, string machineName);
        [OperationContract(AsyncPattern = true, Action = "http://tempuri.org/IAFServer/ApplyChangesEnumerationSet", ReplyAction = "http://tempuri.org/IAFServer/ApplyChangesEnumerationSetResponse")]
        IAsyncResult BeginApplyChangesEnumerationSet(int clientVersion, dcEnumerationSet[] changed, dcObjectIdentity[] deleted, string machineName, AsyncCallback callback, object asyncState);
        int[] EndApplyChangesEnumerationSet(out dcServerError err, IAsyncResult result);

        [OperationContract(Action = "http://tempuri.org/IAFServer/CheckInEnumerationSet", ReplyAction = "http://tempuri.org/IAFServer/CheckInEnumerationSetResponse")]
        int[] CheckInEnumerationSet(out dcServerError err, int clientVersion, dcEnumerationSet[] changed, dcObjectIdentity[] deleted, string machineName);
        [OperationContract(AsyncPattern = true, Action = "http://tempuri.org/IAFServer/CheckInEnumerationSet", ReplyAction = "http://tempuri.org/IAFServer/CheckInEnumerationSetResponse")]
        IAsyncResult BeginCheckInEnumerationSet(int clientVersion, dcEnumerationSet[] changed, dcObjectIdentity[] deleted, string machineName, AsyncCallback callback, object asyncState);
        int[] EndCheckInEnumerationSet(out dcServerError err, IAsyncResult result);

        [OperationContract(Action = "http://tempuri.org/IAFServer/GetEnumerationSetList", ReplyAction = "http://tempuri.org/IAFServer/GetEnumerationSetListResponse")]
        dcEnumerationSetHeader[] GetEnumerationSetList(out bool bFullUpdate, out DateTime returnTime, out dcServerError err, int clientVersion, dcObjectIdentity parent, DateTime sinceTime, dcQueryOptions query);
        [OperationContract(AsyncPattern = true, Action = "http://tempuri.org/IAFServer/GetEnumerationSetList", ReplyAction = "http://tempuri.org/IAFServer/GetEnumerationSetListResponse")]
        IAsyncResult BeginGetEnumerationSetList(int clientVersion, dcObjectIdentity parent, DateTime sinceTime, dcQueryOptions query, AsyncCallback callback, object asyncState);
        dcEnumerationSetHeader[] EndGetEnumerationSetList(out bool bFullUpdate, out DateTime returnTime, out dcServerError err, IAsyncResult result);

        [OperationContract(Action = "http://tempuri.org/IAFServer/FindEnumerationSets", ReplyAction = "http://tempuri.org/IAFServer/FindEnumerationSetsResponse")]
        dcEnumerationSetHeader[] FindEnumerationSets(out dcServerError err, int clientVersion, dcObjectIdentity rootObject, string queryString, int fields, dcQueryOptions query);
        [OperationContract(AsyncPattern = true, Action = "http://tempuri.org/IAFServer/FindEnumerationSets", ReplyAction = "http://tempuri.org/IAFServer/FindEnumerationSetsResponse")]
        IAsyncResult BeginFindEnumerationSets(int clientVersion, dcObjectIdentity rootObject, string queryString, int fields, dcQueryOptions query, AsyncCallback callback, object asyncState);
        dcEnumerationSetHeader[] EndFindEnumerationSets(out dcServerError err, IAsyncResult result);

        [OperationContract(Action = "http://tempuri.org/IAFServer/GetEventFrame", ReplyAction = "http://tempuri.org/IAFServer/GetEventFrameResponse")]
        dcEventFrame GetEventFrame(out dcObjectIdentity[] checkedOutObjects, out dcServerError err, int clientVersion, dcObjectIdentity objectID, bool checkOut, string machineName);
        [OperationContract(AsyncPattern = true, Action = "http://tempuri.org/IAFServer/GetEventFrame", ReplyAction = "http://tempuri.org/IAFServer/GetEventFrameResponse")]
        IAsyncResult BeginGetEventFrame(int clientVersion, dcObjectIdentity objectID, bool checkOut, string machineName, AsyncCallback callback, object asyncState);
        dcEventFrame EndGetEventFrame(out dcObjectIdentity[] checkedOutObjects, out dcServerError err, IAsyncResult result);

        [OperationContract(Action = "http://tempuri.org/IAFServer/GetEventFrameHeaders", ReplyAction = "http://tempuri.org/IAFServer/GetEventFrameHeadersResponse")]
        dcEventFrameHeader[] GetEventFrameHeaders(out dcServerError err, int clientVersion, dcObjectIdentity[] objectIDs);
        [OperationContract(AsyncPattern = true, Action = "http://tempuri.org/IAFServer/GetEventFrameHeaders", ReplyAction = "http://tempuri.org/IAFServer/GetEventFrameHeadersResponse")]
        IAsyncResult BeginGetEventFrameHeaders(int clientVersion, dcObjectIdentity[] objectIDs, AsyncCallback callback, object asyncState);
        dcEventFrameHeader[] EndGetEventFrameHeaders(out dcServerError err, IAsyncResult result);

        [OperationContract(Action = "http://tempuri.org/IAFServer/GetEventFrames", ReplyAction = "http://tempuri.org/IAFServer/GetEventFramesResponse")]
        dcEventFrame[] GetEventFrames(out dcServerError err, int clientVersion, dcObjectIdentity[] objectIDs, bool checkOut, string machineName);
        [OperationContract(AsyncPattern = true, Action = "http://tempuri.org/IAFServer/GetEventFrames", ReplyAction = "http://tempuri.org/IAFServer/GetEventFramesResponse")]
        IAsyncResult BeginGetEventFrames(int clientVersion, dcObjectIdentity[] objectIDs, bool checkOut, string machineName, AsyncCallback callback, object asyncState);
        dcEventFrame[] EndGetEventFrames(out dcServerError err, IAsyncResult result);

        [OperationContract(Action = "http://tempuri.org/IAFServer/ApplyChangesEventFrame", ReplyAction = "http://tempuri.org/IAFServer/ApplyChangesEventFrameResponse")]
        int[] ApplyChangesEventFrame(out dcObjectIdentity[] checkedInObjects, out dcServerError err, int clientVersion, dcEventFrame[] changed, dcObjectIdentity[] deleted, string machineName);
        [OperationContract(AsyncPattern = true, Action = "http://tempuri.org/IAFServer/ApplyChangesEventFrame", ReplyAction = "http://tempuri.org/IAFServer/ApplyChangesEventFrameResponse")]
        IAsyncResult BeginApplyChangesEventFrame(int clientVersion, dcEventFrame[] changed, dcObjectIdentity[] deleted, string machineName, AsyncCallback callback, object asyncState);
        int[] EndApplyChangesEventFrame(out dcObjectIdentity[] checkedInObjects, out dcServerError err, IAsyncResult result);

        [OperationContract(Action = "http://tempuri.org/IAFServer/CheckInEventFrame", ReplyAction = "http://tempuri.org/IAFServer/CheckInEventFrameResponse")]
        int[] CheckInEventFrame(out bool bCheckedInUOMDatabase, out dcServerError err, int clientVersion, dcEventFrame[] changed, dcObjectIdentity[] deleted, string machineName);
        [OperationContract(AsyncPattern = true, Action = "http://tempuri.org/IAFServer/CheckInEventFrame", ReplyAction = "http://tempuri.org/IAFServer/CheckInEventFrameResponse")]
        IAsyncResult BeginCheckInEventFrame(int clientVersion, dcEventFrame[] changed, dcObjectIdentity[] deleted, string machineName, AsyncCallback callback, object asyncState);
        int[] EndCheckInEventFrame(out bool bCheckedInUOMDatabase, out dcServerError err, IAsyncResult result);

        [OperationContract(Action = "http://tempuri.org/IAFServer/GetEventFrameList", ReplyAction = "http://tempuri.org/IAFServer/GetEventFrameListResponse")]
        dcEventFrameHeader[] GetEventFrameList(out bool bFullUpdate, out DateTime returnTime, out dcServerError err, int clientVersion, byte collectionType, dcObjectIdentity parent, DateTime sinceTime, dcQueryOptions query);
        [OperationContract(AsyncPattern = true, Action = "http://tempuri.org/IAFServer/GetEventFrameList", ReplyAction = "http://tempuri.org/IAFServer/GetEventFrameListResponse")]
        IAsyncResult BeginGetEventFrameList(int clientVersion, byte collectionType, dcObjectIdentity parent, DateTime sinceTime, dcQueryOptions query, AsyncCallback callback, object asyncState);
        dcEventFrameHeader[] EndGetEventFrameList(out bool bFullUpdate, out DateTime returnTime, out dcServerError err, IAsyncResult result);

        [OperationContract(Action = "http://tempuri.org/IAFServer/FindEventFrames", ReplyAction = "http://tempuri.org/IAFServer/FindEventFramesResponse")]
        dcEventFrameHeader[] FindEventFrames(out dcServerError err, int clientVersion, dcObjectIdentity rootObject, bool recurseHierarchy, string queryString, int fields, dcQueryOptions query);
        [OperationContract(AsyncPattern = true, Action = "http://tempuri.org/IAFServer/FindEventFrames", ReplyAction = "http://tempuri.org/IAFServer/FindEventFramesResponse")]
        IAsyncResult BeginFindEventFrames(int clientVersion, dcObjectIdentity rootObject, bool recurseHierarchy, string queryString, int fields, dcQueryOptions query, AsyncCallback callback, object asyncState);
        dcEventFrameHeader[] EndFindEventFrames(out dcServerError err, IAsyncResult result);

        [OperationContract(Action = "http://tempuri.org/IAFServer/FindEventFramesByTime", ReplyAction = "http://tempuri.org/IAFServer/FindEventFramesByTimeResponse")]
        dcEventFrameHeader[] FindEventFramesByTime(out dcServerError err, int clientVersion, dcObjectIdentity parent, bool recurseHierarchy, byte searchMode, dcQueryOptions queryOptions, DateTime startTime, DateTime endTime, string nameFilter, string referencedElementNameFilter, Guid CategoryID, Guid TemplateID, dcDurationQuery[] durationQuery);
        [OperationContract(AsyncPattern = true, Action = "http://tempuri.org/IAFServer/FindEventFramesByTime", ReplyAction = "http://tempuri.org/IAFServer/FindEventFramesByTimeResponse")]
        IAsyncResult BeginFindEventFramesByTime(int clientVersion, dcObjectIdentity parent, bool recurseHierarchy, byte searchMode, dcQueryOptions queryOptions, DateTime startTime, DateTime endTime, string nameFilter, string referencedElementNameFilter, Guid CategoryID, Guid TemplateID, dcDurationQuery[] durationQuery, AsyncCallback callback, object asyncState);
        dcEventFrameHeader[] EndFindEventFramesByTime(out dcServerError err, IAsyncResult result);

        [OperationContract(Action = "http://tempuri.org/IAFServer/FindEventFramesByTime2", ReplyAction = "http://tempuri.org/IAFServer/FindEventFramesByTime2Response")]
        dcEventFrameHeader[] FindEventFramesByTime2(out dcServerError err, int clientVersion, dcObjectIdentity parent, bool recurseHierarchy, byte searchMode, dcQueryOptions queryOptions, DateTime startTime, DateTime endTime, string nameFilter, string referencedElementNameFilter, Guid CategoryID, Guid TemplateID, Guid referencedElementTemplateID, dcDurationQuery[] durationQuery);
        [OperationContract(AsyncPattern = true, Action = "http://tempuri.org/IAFServer/FindEventFramesByTime2", ReplyAction = "http://tempuri.org/IAFServer/FindEventFramesByTime2Response")]
        IAsyncResult BeginFindEventFramesByTime2(int clientVersion, dcObjectIdentity parent, bool recurseHierarchy, byte searchMode, dcQueryOptions queryOptions, DateTime startTime, DateTime endTime, string nameFilter, string referencedElementNameFilter, Guid CategoryID, Guid TemplateID, Guid referencedElementTemplateID, dcDurationQuery[] durationQuery, AsyncCallback callback, object asyncState);
        dcEventFrameHeader[] EndFindEventFramesByTime2(out dcServerError err, IAsyncResult result);

        [OperationContract(Action = "http://tempuri.org/IAFServer/FindEventFrameAttributes", ReplyAction = "http://tempuri.org/IAFServer/FindEventFrameAttributesResponse")]
        dcAttributeID[] FindEventFrameAttributes(out dcServerError err, int clientVersion, dcObjectIdentity parent, bool recurseHierarchy, byte searchMode, dcQueryOptions queryOptions, DateTime startTime, DateTime endTime, string nameFilter, string referencedElementNameFilter, Guid CategoryID, Guid TemplateID, dcDurationQuery[] durationQuery, string queryStringAttribute, Guid attributeCategoryID, TypeCode attributeType);
        [OperationContract(AsyncPattern = true, Action = "http://tempuri.org/IAFServer/FindEventFrameAttributes", ReplyAction = "http://tempuri.org/IAFServer/FindEventFrameAttributesResponse")]
        IAsyncResult BeginFindEventFrameAttributes(int clientVersion, dcObjectIdentity parent, bool recurseHierarchy, byte searchMode, dcQueryOptions queryOptions, DateTime startTime, DateTime endTime, string nameFilter, string referencedElementNameFilter, Guid CategoryID, Guid TemplateID, dcDurationQuery[] durationQuery, string queryStringAttribute, Guid attributeCategoryID, TypeCode attributeType, AsyncCallback callback, object asyncState);
        dcAttributeID[] EndFindEventFrameAttributes(out dcServerError err, IAsyncResult result);

        [OperationContract(Action = "http://tempuri.org/IAFServer/FindEventFrameAttributes2", ReplyAction = "http://tempuri.org/IAFServer/FindEventFrameAttributes2Response")]
        dcAttributeID[] FindEventFrameAttributes2(out dcServerError err, int clientVersion, dcObjectIdentity parent, bool recurseHierarchy, byte searchMode, dcQueryOptions queryOptions, DateTime startTime, DateTime endTime, string nameFilter, string referencedElementNameFilter, Guid CategoryID, Guid TemplateID, dcDurationQuery[] durationQuery, string queryStringAttribute, Guid attributeCategoryID, TypeCode attributeType, string queryStringElementDescription, string queryStringAttributeDescription);
        [OperationContract(AsyncPattern = true, Action = "http://tempuri.org/IAFServer/FindEventFrameAttributes2", ReplyAction = "http://tempuri.org/IAFServer/FindEventFrameAttributes2Response")]
        IAsyncResult BeginFindEventFrameAttributes2(int clientVersion, dcObjectIdentity parent, bool recurseHierarchy, byte searchMode, dcQueryOptions queryOptions, DateTime startTime, DateTime endTime, string nameFilter, string referencedElementNameFilter, Guid CategoryID, Guid TemplateID, dcDurationQuery[] durationQuery, string queryStringAttribute, Guid attributeCategoryID, TypeCode attributeType, string queryStringElementDescription, string queryStringAttributeDescription, AsyncCallback callback, object asyncState);
        dcAttributeID[] EndFindEventFrameAttributes2(out dcServerError err, IAsyncResult result);

        [OperationContract(Action = "http://tempuri.org/IAFServer/FindEventFramesByAttributeValue", ReplyAction = "http://tempuri.org/IAFServer/FindEventFramesByAttributeValueResponse")]
        dcEventFrameHeader[] FindEventFramesByAttributeValue(out dcServerError err, int clientVersion, dcObjectIdentity rootObject, bool recurseHierarchy, byte searchMode, DateTime startTime, DateTime endTime, string nameQuery, string referencedElementNameFilter, dcDurationQuery[] durationQuery, dcAttributeValueQuery[] queries, dcQueryOptions queryOptions, bool searchDefaultValues);
        [OperationContract(AsyncPattern = true, Action = "http://tempuri.org/IAFServer/FindEventFramesByAttributeValue", ReplyAction = "http://tempuri.org/IAFServer/FindEventFramesByAttributeValueResponse")]
        IAsyncResult BeginFindEventFramesByAttributeValue(int clientVersion, dcObjectIdentity rootObject, bool recurseHierarchy, byte searchMode, DateTime startTime, DateTime endTime, string nameQuery, string referencedElementNameFilter, dcDurationQuery[] durationQuery, dcAttributeValueQuery[] queries, dcQueryOptions queryOptions, bool searchDefaultValues, AsyncCallback callback, object asyncState);
        dcEventFrameHeader[] EndFindEventFramesByAttributeValue(out dcServerError err, IAsyncResult result);

        [OperationContract(Action = "http://tempuri.org/IAFServer/GetEventFrameHeadersByPath", ReplyAction = "http://tempuri.org/IAFServer/GetEventFrameHeadersByPathResponse")]
        dcEventFramePathHeader[] GetEventFrameHeadersByPath(out dcServerError err, int clientVersion, Guid databaseID, int maxLevel, string[] paths);
        [OperationContract(AsyncPattern = true, Action = "http://tempuri.org/IAFServer/GetEventFrameHeadersByPath", ReplyAction = "http://tempuri.org/IAFServer/GetEventFrameHeadersByPathResponse")]
        IAsyncResult BeginGetEventFrameHeadersByPath(int clientVersion, Guid databaseID, int maxLevel, string[] paths, AsyncCallback callback, object asyncState);
        dcEventFramePathHeader[] EndGetEventFrameHeadersByPath(out dcServerError err, IAsyncResult result);

        [OperationContract(Action = "http://tempuri.org/IAFServer/CheckInElement", ReplyAction = "http://tempuri.org/IAFServer/CheckInElementResponse")]
        int[] CheckInElement(out bool bCheckedInUOMDatabase, out dcServerError err, int clientVersion, dcElement[] changed, dcObjectIdentity[] deleteElements, string machineName);
        [OperationContract(AsyncPattern = true, Action = "http://tempuri.org/IAFServer/CheckInElement", ReplyAction = "http://tempuri.org/IAFServer/CheckInElementResponse")]
        IAsyncResult BeginCheckInElement(int clientVersion, dcElement[] changed, dcObjectIdentity[] deleteElements, string machineName, AsyncCallback callback, object asyncState);
        int[] EndCheckInElement(out bool bCheckedInUOMDatabase, out dcServerError err, IAsyncResult result);

        [OperationContract(Action = "http://tempuri.org/IAFServer/GetElementList", ReplyAction = "http://tempuri.org/IAFServer/GetElementListResponse")]
        dcElementHeader[] GetElementList(out bool bFullUpdate, out DateTime returnTime, out dcServerError err, int clientVersion, byte collectionType, dcObjectIdentity filterObject, dcObjectIdentity parent, byte elementClass, DateTime queryDate, DateTime sinceTime, dcQueryOptions query);
        [OperationContract(AsyncPattern = true, Action = "http://tempuri.org/IAFServer/GetElementList", ReplyAction = "http://tempuri.org/IAFServer/GetElementListResponse")]
        IAsyncResult BeginGetElementList(int clientVersion, byte collectionType, dcObjectIdentity filterObject, dcObjectIdentity parent, byte elementClass, DateTime queryDate, DateTime sinceTime, dcQueryOptions query, AsyncCallback callback, object asyncState);
        dcElementHeader[] EndGetElementList(out bool bFullUpdate, out DateTime returnTime, out dcServerError err, IAsyncResult result);

        [OperationContract(Action = "http://tempuri.org/IAFServer/FindElements", ReplyAction = "http://tempuri.org/IAFServer/FindElementsResponse")]
        dcElementHeader[] FindElements(out dcServerError err, int clientVersion, dcObjectIdentity rootObject, bool recurseHierarchy, byte elementClass, DateTime queryDate, string queryString, int fields, dcQueryOptions query);
        [OperationContract(AsyncPattern = true, Action = "http://tempuri.org/IAFServer/FindElements", ReplyAction = "http://tempuri.org/IAFServer/FindElementsResponse")]
        IAsyncResult BeginFindElements(int clientVersion, dcObjectIdentity rootObject, bool recurseHierarchy, byte elementClass, DateTime queryDate, string queryString, int fields, dcQueryOptions query, AsyncCallback callback, object asyncState);
        dcElementHeader[] EndFindElements(out dcServerError err, IAsyncResult result);

        [OperationContract(Action = "http://tempuri.org/IAFServer/AdvancedFindElements", ReplyAction = "http://tempuri.org/IAFServer/AdvancedFindElementsResponse")]
        dcElementHeader[] AdvancedFindElements(out dcServerError err, int clientVersion, dcObjectIdentity rootObject, bool recurseHierarchy, int elementType, byte elementClass, DateTime queryDate, string queryString, Guid CategoryID, Guid TemplateID, dcQueryOptions query);
        [OperationContract(AsyncPattern = true, Action = "http://tempuri.org/IAFServer/AdvancedFindElements", ReplyAction = "http://tempuri.org/IAFServer/AdvancedFindElementsResponse")]
        IAsyncResult BeginAdvancedFindElements(int clientVersion, dcObjectIdentity rootObject, bool recurseHierarchy, int elementType, byte elementClass, DateTime queryDate, string queryString, Guid CategoryID, Guid TemplateID, dcQueryOptions query, AsyncCallback callback, object asyncState);
        dcElementHeader[] EndAdvancedFindElements(out dcServerError err, IAsyncResult result);

        [OperationContract(Action = "http://tempuri.org/IAFServer/AdvancedFindElements2", ReplyAction = "http://tempuri.org/IAFServer/AdvancedFindElements2Response")]
        dcElementHeader[] AdvancedFindElements2(out dcServerError err, int clientVersion, dcObjectIdentity rootObject, bool recurseHierarchy, int elementType, byte elementClass, DateTime queryDate, string queryString, Guid CategoryID, Guid TemplateID, dcQueryOptions query, string queryStringElementDescription);
        [OperationContract(AsyncPattern = true, Action = "http://tempuri.org/IAFServer/AdvancedFindElements2", ReplyAction = "http://tempuri.org/IAFServer/AdvancedFindElements2Response")]
        IAsyncResult BeginAdvancedFindElements2(int clientVersion, dcObjectIdentity rootObject, bool recurseHierarchy, int elementType, byte elementClass, DateTime queryDate, string queryString, Guid CategoryID, Guid TemplateID, dcQueryOptions query, string queryStringElementDescription, AsyncCallback callback, object asyncState);
        dcElementHeader[] EndAdvancedFindElements2(out dcServerError err, IAsyncResult result);

        [OperationContract(Action = "http://tempuri.org/IAFServer/FindElementAttributes", ReplyAction = "http://tempuri.org/IAFServer/FindElementAttributesResponse")]
        dcAttributeID[] FindElementAttributes(out dcServerError err, int clientVersion, dcObjectIdentity rootObject, bool recurseHierarchy, byte elementClass, int elementType, DateTime queryDate, string queryString, Guid CategoryID, Guid TemplateID, dcQueryOptions query, string queryStringAttribute, Guid attributeCategoryID, TypeCode attributeType);
        [OperationContract(AsyncPattern = true, Action = "http://tempuri.org/IAFServer/FindElementAttributes", ReplyAction = "http://tempuri.org/IAFServer/FindElementAttributesResponse")]
        IAsyncResult BeginFindElementAttributes(int clientVersion, dcObjectIdentity rootObject, bool recurseHierarchy, byte elementClass, int elementType, DateTime queryDate, string queryString, Guid CategoryID, Guid TemplateID, dcQueryOptions query, string queryStringAttribute, Guid attributeCategoryID, TypeCode attributeType, AsyncCallback callback, object asyncState);
        dcAttributeID[] EndFindElementAttributes(out dcServerError err, IAsyncResult result);

        [OperationContract(Action = "http://tempuri.org/IAFServer/FindElementAttributes2", ReplyAction = "http://tempuri.org/IAFServer/FindElementAttributes2Response")]
        dcAttributeID[] FindElementAttributes2(out dcServerError err, int clientVersion, dcObjectIdentity rootObject, bool recurseHierarchy, byte elementClass, int elementType, DateTime queryDate, string queryString, Guid CategoryID, Guid TemplateID, dcQueryOptions query, string queryStringAttribute, Guid attributeCategoryID, TypeCode attributeType, string queryStringElementDescription, string queryStringAttributeDescription);
        [OperationContract(AsyncPattern = true, Action = "http://tempuri.org/IAFServer/FindElementAttributes2", ReplyAction = "http://tempuri.org/IAFServer/FindElementAttributes2Response")]
        IAsyncResult BeginFindElementAttributes2(int clientVersion, dcObjectIdentity rootObject, bool recurseHierarchy, byte elementClass, int elementType, DateTime queryDate, string queryString, Guid CategoryID, Guid TemplateID, dcQueryOptions query, string queryStringAttribute, Guid attributeCategoryID, TypeCode attributeType, string queryStringElementDescription, string queryStringAttributeDescription, AsyncCallback callback, object asyncState);
        dcAttributeID[] EndFindElementAttributes2(out dcServerError err, IAsyncResult result);

        [OperationContract(Action = "http://tempuri.org/IAFServer/CreateVersionElement", ReplyAction = "http://tempuri.org/IAFServer/CreateVersionElementResponse")]
        dcElement CreateVersionElement(out dcServerError err, int clientVersion, dcElement changed, Guid startVersion, DateTime effectiveDate, string comment);
        [OperationContract(AsyncPattern = true, Action = "http://tempuri.org/IAFServer/CreateVersionElement", ReplyAction = "http://tempuri.org/IAFServer/CreateVersionElementResponse")]
        IAsyncResult BeginCreateVersionElement(int clientVersion, dcElement changed, Guid startVersion, DateTime effectiveDate, string comment, AsyncCallback callback, object asyncState);
        dcElement EndCreateVersionElement(out dcServerError err, IAsyncResult result);

        [OperationContract(Action = "http://tempuri.org/IAFServer/FindElementsByAttributeValue", ReplyAction = "http://tempuri.org/IAFServer/FindElementsByAttributeValueResponse")]
        dcElementHeader[] FindElementsByAttributeValue(out dcServerError err, int clientVersion, dcObjectIdentity rootObject, bool recurseHierarchy, DateTime queryDate, string nameQuery, dcAttributeValueQuery[] queries, dcQueryOptions queryOptions, bool searchDefaultValues);
        [OperationContract(AsyncPattern = true, Action = "http://tempuri.org/IAFServer/FindElementsByAttributeValue", ReplyAction = "http://tempuri.org/IAFServer/FindElementsByAttributeValueResponse")]
        IAsyncResult BeginFindElementsByAttributeValue(int clientVersion, dcObjectIdentity rootObject, bool recurseHierarchy, DateTime queryDate, string nameQuery, dcAttributeValueQuery[] queries, dcQueryOptions queryOptions, bool searchDefaultValues, AsyncCallback callback, object asyncState);
        dcElementHeader[] EndFindElementsByAttributeValue(out dcServerError err, IAsyncResult result);

        [OperationContract(Action = "http://tempuri.org/IAFServer/FindElementsByAttributeValue2", ReplyAction = "http://tempuri.org/IAFServer/FindElementsByAttributeValue2Response")]
        dcElementHeader[] FindElementsByAttributeValue2(out dcServerError err, int clientVersion, dcObjectIdentity rootObject, bool recurseHierarchy, DateTime queryDate, string nameQuery, dcAttributeValueQuery[] queries, dcQueryOptions queryOptions, bool searchDefaultValues, string queryStringElementDescription, Guid CategoryID);
        [OperationContract(AsyncPattern = true, Action = "http://tempuri.org/IAFServer/FindElementsByAttributeValue2", ReplyAction = "http://tempuri.org/IAFServer/FindElementsByAttributeValue2Response")]
        IAsyncResult BeginFindElementsByAttributeValue2(int clientVersion, dcObjectIdentity rootObject, bool recurseHierarchy, DateTime queryDate, string nameQuery, dcAttributeValueQuery[] queries, dcQueryOptions queryOptions, bool searchDefaultValues, string queryStringElementDescription, Guid CategoryID, AsyncCallback callback, object asyncState);
        dcElementHeader[] EndFindElementsByAttributeValue2(out dcServerError err, IAsyncResult result);

        [OperationContract(Action = "http://tempuri.org/IAFServer/LoadEventFrameReferences", ReplyAction = "http://tempuri.org/IAFServer/LoadEventFrameReferencesResponse")]
        dcEventFrameHeader[] LoadEventFrameReferences(out dcReferenceInformation[] eventFrameReferences, out dcServerError err, int clientVersion, Guid[] ids, DateTime queryTime);
        [OperationContract(AsyncPattern = true, Action = "http://tempuri.org/IAFServer/LoadEventFrameReferences", ReplyAction = "http://tempuri.org/IAFServer/LoadEventFrameReferencesResponse")]
        IAsyncResult BeginLoadEventFrameReferences(int clientVersion, Guid[] ids, DateTime queryTime, AsyncCallback callback, object asyncState);
        dcEventFrameHeader[] EndLoadEventFrameReferences(out dcReferenceInformation[] eventFrameReferences, out dcServerError err, IAsyncResult result);

        [OperationContract(Action = "http://tempuri.org/IAFServer/DownloadAssembly", ReplyAction = "http://tempuri.org/IAFServer/DownloadAssemblyResponse")]
        dcAssembly DownloadAssembly(out dcServerError err, int clientVersion, dcObjectIdentity assembly);
        [OperationContract(AsyncPattern = true, Action = "http://tempuri.org/IAFServer/DownloadAssembly", ReplyAction = "http://tempuri.org/IAFServer/DownloadAssemblyResponse")]
        IAsyncResult BeginDownloadAssembly(int clientVersion, dcObjectIdentity assembly, AsyncCallback callback, object asyncState);
        dcAssembly EndDownloadAssembly(out dcServerError err, IAsyncResult result);

        [OperationContract(Action = "http://tempuri.org/IAFServer/DownloadAssemblies", ReplyAction = "http://tempuri.org/IAFServer/DownloadAssembliesResponse")]
        dcAssembly[] DownloadAssemblies(out dcServerError err, int clientVersion, dcObjectIdentity assembly);
        [OperationContract(AsyncPattern = true, Action = "http://tempuri.org/IAFServer/DownloadAssemblies", ReplyAction = "http://tempuri.org/IAFServer/DownloadAssembliesResponse")]
        IAsyncResult BeginDownloadAssemblies(int clientVersion, dcObjectIdentity assembly, AsyncCallback callback, object asyncState);
        dcAssembly[] EndDownloadAssemblies(out dcServerError err, IAsyncResult result);

        [OperationContract(Action = "http://tempuri.org/IAFServer/UploadAssembly", ReplyAction = "http://tempuri.org/IAFServer/UploadAssemblyResponse")]
        dcObjectIdentity UploadAssembly(out dcServerError err, int clientVersion, dcAssembly assembly);
        [OperationContract(AsyncPattern = true, Action = "http://tempuri.org/IAFServer/UploadAssembly", ReplyAction = "http://tempuri.org/IAFServer/UploadAssemblyResponse")]
        IAsyncResult BeginUploadAssembly(int clientVersion, dcAssembly assembly, AsyncCallback callback, object asyncState);
        dcObjectIdentity EndUploadAssembly(out dcServerError err, IAsyncResult result);

        [OperationContract(Action = "http://tempuri.org/IAFServer/RemoveAssembly", ReplyAction = "http://tempuri.org/IAFServer/RemoveAssemblyResponse")]
        dcServerError RemoveAssembly(int clientVersion, dcObjectIdentity assembly);
        [OperationContract(AsyncPattern = true, Action = "http://tempuri.org/IAFServer/RemoveAssembly", ReplyAction = "http://tempuri.org/IAFServer/RemoveAssemblyResponse")]
        IAsyncResult BeginRemoveAssembly(int clientVersion, dcObjectIdentity assembly, AsyncCallback callback, object asyncState);
        dcServerError EndRemoveAssembly(IAsyncResult result);

        [OperationContract(Action = "http://tempuri.org/IAFServer/GetLibrary", ReplyAction = "http://tempuri.org/IAFServer/GetLibraryResponse")]
        dcLibrary GetLibrary(out dcServerError err, int clientVersion, dcObjectIdentity objectID, string machineName);
        [OperationContract(AsyncPattern = true, Action = "http://tempuri.org/IAFServer/GetLibrary", ReplyAction = "http://tempuri.org/IAFServer/GetLibraryResponse")]
        IAsyncResult BeginGetLibrary(int clientVersion, dcObjectIdentity objectID, string machineName, AsyncCallback callback, object asyncState);
        dcLibrary EndGetLibrary(out dcServerError err, IAsyncResult result);

        [OperationContract(Action = "http://tempuri.org/IAFServer/GetLibraries", ReplyAction = "http://tempuri.org/IAFServer/GetLibrariesResponse")]
        dcLibrary[] GetLibraries(out dcServerError err, int clientVersion, dcObjectIdentity[] objectIDs, string machineName);
        [OperationContract(AsyncPattern = true, Action = "http://tempuri.org/IAFServer/GetLibraries", ReplyAction = "http://tempuri.org/IAFServer/GetLibrariesResponse")]
        IAsyncResult BeginGetLibraries(int clientVersion, dcObjectIdentity[] objectIDs, string machineName, AsyncCallback callback, object asyncState);
        dcLibrary[] EndGetLibraries(out dcServerError err, IAsyncResult result);

        [OperationContract(Action = "http://tempuri.org/IAFServer/ApplyChangesLibrary", ReplyAction = "http://tempuri.org/IAFServer/ApplyChangesLibraryResponse")]
        dcServerError ApplyChangesLibrary(int clientVersion, dcLibrary[] changed, dcObjectIdentity[] deleted, bool bUpdateLibraryData, string machineName);
        [OperationContract(AsyncPattern = true, Action = "http://tempuri.org/IAFServer/ApplyChangesLibrary", ReplyAction = "http://tempuri.org/IAFServer/ApplyChangesLibraryResponse")]
        IAsyncResult BeginApplyChangesLibrary(int clientVersion, dcLibrary[] changed, dcObjectIdentity[] deleted, bool bUpdateLibraryData, string machineName, AsyncCallback callback, object asyncState);
        dcServerError EndApplyChangesLibrary(IAsyncResult result);

        [OperationContract(Action = "http://tempuri.org/IAFServer/GetLibraryList", ReplyAction = "http://tempuri.org/IAFServer/GetLibraryListResponse")]
        dcLibrary[] GetLibraryList(out bool bFullUpdate, out DateTime returnTime, out dcServerError err, int clientVersion, dcObjectIdentity parent, DateTime sinceTime, dcQueryOptions query);
        [OperationContract(AsyncPattern = true, Action = "http://tempuri.org/IAFServer/GetLibraryList", ReplyAction = "http://tempuri.org/IAFServer/GetLibraryListResponse")]
        IAsyncResult BeginGetLibraryList(int clientVersion, dcObjectIdentity parent, DateTime sinceTime, dcQueryOptions query, AsyncCallback callback, object asyncState);
        dcLibrary[] EndGetLibraryList(out bool bFullUpdate, out DateTime returnTime, out dcServerError err, IAsyncResult result);

        [OperationContract(Action = "http://tempuri.org/IAFServer/GetValue", ReplyAction = "http://tempuri.org/IAFServer/GetValueResponse")]
        dcValue GetValue(out dcServerError err, int clientVersion, dcObjectIdentity objectID, Guid versionID, Guid attributeID);
        [OperationContract(AsyncPattern = true, Action = "http://tempuri.org/IAFServer/GetValue", ReplyAction = "http://tempuri.org/IAFServer/GetValueResponse")]
        IAsyncResult BeginGetValue(int clientVersion, dcObjectIdentity objectID, Guid versionID, Guid attributeID, AsyncCallback callback, object asyncState);
        dcValue EndGetValue(out dcServerError err, IAsyncResult result);

        [OperationContract(Action = "http://tempuri.org/IAFServer/SetDRs", ReplyAction = "http://tempuri.org/IAFServer/SetDRsResponse")]
        dcServerError SetDRs(int clientVersion, dcObjectIdentity[] objectIDs, dcDataReference[] dataReferences);
        [OperationContract(AsyncPattern = true, Action = "http://tempuri.org/IAFServer/SetDRs", ReplyAction = "http://tempuri.org/IAFServer/SetDRsResponse")]
        IAsyncResult BeginSetDRs(int clientVersion, dcObjectIdentity[] objectIDs, dcDataReference[] dataReferences, AsyncCallback callback, object asyncState);
        dcServerError EndSetDRs(IAsyncResult result);

        [OperationContract(Action = "http://tempuri.org/IAFServer/GetValues", ReplyAction = "http://tempuri.org/IAFServer/GetValuesResponse")]
        dcValue[] GetValues(out dcServerError err, int clientVersion, dcObjectIdentity[] objectIDs, Guid[] attributeIDs);
        [OperationContract(AsyncPattern = true, Action = "http://tempuri.org/IAFServer/GetValues", ReplyAction = "http://tempuri.org/IAFServer/GetValuesResponse")]
        IAsyncResult BeginGetValues(int clientVersion, dcObjectIdentity[] objectIDs, Guid[] attributeIDs, AsyncCallback callback, object asyncState);
        dcValue[] EndGetValues(out dcServerError err, IAsyncResult result);

        [OperationContract(Action = "http://tempuri.org/IAFServer/GetAttributeValues", ReplyAction = "http://tempuri.org/IAFServer/GetAttributeValuesResponse")]
        dcValue[] GetAttributeValues(out dcServerError err, int clientVersion, byte identity, dcAttributeValueQueryID[] objectIds, DateTime queryDate, bool searchSandbox, string upn, string sid, string[] groups);
        [OperationContract(AsyncPattern = true, Action = "http://tempuri.org/IAFServer/GetAttributeValues", ReplyAction = "http://tempuri.org/IAFServer/GetAttributeValuesResponse")]
        IAsyncResult BeginGetAttributeValues(int clientVersion, byte identity, dcAttributeValueQueryID[] objectIds, DateTime queryDate, bool searchSandbox, string upn, string sid, string[] groups, AsyncCallback callback, object asyncState);
        dcValue[] EndGetAttributeValues(out dcServerError err, IAsyncResult result);

        [OperationContract(Action = "http://tempuri.org/IAFServer/SetValue", ReplyAction = "http://tempuri.org/IAFServer/SetValueResponse")]
        dcServerError SetValue(int clientVersion, dcObjectIdentity objectID, dcValue newValue, bool bDeleteValue);
        [OperationContract(AsyncPattern = true, Action = "http://tempuri.org/IAFServer/SetValue", ReplyAction = "http://tempuri.org/IAFServer/SetValueResponse")]
        IAsyncResult BeginSetValue(int clientVersion, dcObjectIdentity objectID, dcValue newValue, bool bDeleteValue, AsyncCallback callback, object asyncState);
        dcServerError EndSetValue(IAsyncResult result);

        [OperationContract(Action = "http://tempuri.org/IAFServer/SetValues", ReplyAction = "http://tempuri.org/IAFServer/SetValuesResponse")]
        dcServerError SetValues(int clientVersion, dcObjectIdentity[] objectIDs, dcValue[] values, bool[] bDeleteValues);
        [OperationContract(AsyncPattern = true, Action = "http://tempuri.org/IAFServer/SetValues", ReplyAction = "http://tempuri.org/IAFServer/SetValuesResponse")]
        IAsyncResult BeginSetValues(int clientVersion, dcObjectIdentity[] objectIDs, dcValue[] values, bool[] bDeleteValues, AsyncCallback callback, object asyncState);
        dcServerError EndSetValues(IAsyncResult result);

        [OperationContract(Action = "http://tempuri.org/IAFServer/GetAnalysisValueRangeMode", ReplyAction = "http://tempuri.org/IAFServer/GetAnalysisValueRangeModeResponse")]
        dcValue[] GetAnalysisValueRangeMode(out dcServerError err, int clientVersion, Guid analysisID, Guid attributeID, byte searchMode, DateTime startTime, DateTime endTime, int NumRequested);
        [OperationContract(AsyncPattern = true, Action = "http://tempuri.org/IAFServer/GetAnalysisValueRangeMode", ReplyAction = "http://tempuri.org/IAFServer/GetAnalysisValueRangeModeResponse")]
        IAsyncResult BeginGetAnalysisValueRangeMode(int clientVersion, Guid analysisID, Guid attributeID, byte searchMode, DateTime startTime, DateTime endTime, int NumRequested, AsyncCallback callback, object asyncState);
        dcValue[] EndGetAnalysisValueRangeMode(out dcServerError err, IAsyncResult result);

        [OperationContract(Action = "http://tempuri.org/IAFServer/GetAnalysisValueRange", ReplyAction = "http://tempuri.org/IAFServer/GetAnalysisValueRangeResponse")]
        dcValue[] GetAnalysisValueRange(out dcServerError err, int clientVersion, Guid analysisID, Guid attributeID, DateTime startTime, bool forward, int NumRequested);
        [OperationContract(AsyncPattern = true, Action = "http://tempuri.org/IAFServer/GetAnalysisValueRange", ReplyAction = "http://tempuri.org/IAFServer/GetAnalysisValueRangeResponse")]
        IAsyncResult BeginGetAnalysisValueRange(int clientVersion, Guid analysisID, Guid attributeID, DateTime startTime, bool forward, int NumRequested, AsyncCallback callback, object asyncState);
        dcValue[] EndGetAnalysisValueRange(out dcServerError err, IAsyncResult result);

        [OperationContract(Action = "http://tempuri.org/IAFServer/FindChanges", ReplyAction = "http://tempuri.org/IAFServer/FindChangesResponse")]
        dcObjectChange[] FindChanges(out DateTime returnTime, out dcServerError err, int clientVersion, dcObjectIdentity parentID, int numRequested, byte type, DateTime sinceTime, bool searchSandBox);
        [OperationContract(AsyncPattern = true, Action = "http://tempuri.org/IAFServer/FindChanges", ReplyAction = "http://tempuri.org/IAFServer/FindChangesResponse")]
        IAsyncResult BeginFindChanges(int clientVersion, dcObjectIdentity parentID, int numRequested, byte type, DateTime sinceTime, bool searchSandBox, AsyncCallback callback, object asyncState);
        dcObjectChange[] EndFindChanges(out DateTime returnTime, out dcServerError err, IAsyncResult result);

        [OperationContract(Action = "http://tempuri.org/IAFServer/FindChangesRID", ReplyAction = "http://tempuri.org/IAFServer/FindChangesRIDResponse")]
        dcObjectChange[] FindChangesRID(out long returnID, out DateTime returnTime, out dcServerError err, int clientVersion, dcObjectIdentity parentID, int numRequested, byte type, long sinceID, DateTime sinceTime, bool searchSandBox);
        [OperationContract(AsyncPattern = true, Action = "http://tempuri.org/IAFServer/FindChangesRID", ReplyAction = "http://tempuri.org/IAFServer/FindChangesRIDResponse")]
        IAsyncResult BeginFindChangesRID(int clientVersion, dcObjectIdentity parentID, int numRequested, byte type, long sinceID, DateTime sinceTime, bool searchSandBox, AsyncCallback callback, object asyncState);
        dcObjectChange[] EndFindChangesRID(out long returnID, out DateTime returnTime, out dcServerError err, IAsyncResult result);

        [OperationContract(Action = "http://tempuri.org/IAFServer/FindChangesRID2", ReplyAction = "http://tempuri.org/IAFServer/FindChangesRID2Response")]
        dcObjectChange[] FindChangesRID2(out long returnID, out long returnSandboxID, out DateTime returnTime, out dcServerError err, int clientVersion, dcObjectIdentity parentID, int numRequested, byte type, long sinceID, long sinceSandboxID, DateTime sinceTime, bool searchSandBox);
        [OperationContract(AsyncPattern = true, Action = "http://tempuri.org/IAFServer/FindChangesRID2", ReplyAction = "http://tempuri.org/IAFServer/FindChangesRID2Response")]
        IAsyncResult BeginFindChangesRID2(int clientVersion, dcObjectIdentity parentID, int numRequested, byte type, long sinceID, long sinceSandboxID, DateTime sinceTime, bool searchSandBox, AsyncCallback callback, object asyncState);
        dcObjectChange[] EndFindChangesRID2(out long returnID, out long returnSandboxID, out DateTime returnTime, out dcServerError err, IAsyncResult result);

        [OperationContract(Action = "http://tempuri.org/IAFServer/FindChangesRID3", ReplyAction = "http://tempuri.org/IAFServer/FindChangesRID3Response")]
        dcObjectChange[] FindChangesRID3(out long returnID, out long returnSandboxID, out DateTime returnTime, out dcServerError err, int clientVersion, dcObjectIdentity parentID, int numRequested, byte type, long sinceID, long sinceSandboxID, DateTime sinceTime, bool searchSandBox, bool fullSearch, bool cookieOnly);
        [OperationContract(AsyncPattern = true, Action = "http://tempuri.org/IAFServer/FindChangesRID3", ReplyAction = "http://tempuri.org/IAFServer/FindChangesRID3Response")]
        IAsyncResult BeginFindChangesRID3(int clientVersion, dcObjectIdentity parentID, int numRequested, byte type, long sinceID, long sinceSandboxID, DateTime sinceTime, bool searchSandBox, bool fullSearch, bool cookieOnly, AsyncCallback callback, object asyncState);
        dcObjectChange[] EndFindChangesRID3(out long returnID, out long returnSandboxID, out DateTime returnTime, out dcServerError err, IAsyncResult result);

        [OperationContract(Action = "http://tempuri.org/IAFServer/FindChangesRID4", ReplyAction = "http://tempuri.org/IAFServer/FindChangesRID4Response")]
        dcObjectChange[] FindChangesRID4(out long returnID, out long returnSandboxID, out DateTime returnTime, out dcServerError err, out long[] uncommittedChanges, int clientVersion, dcObjectIdentity parentID, int numRequested, byte type, long sinceID, long sinceSandboxID, DateTime sinceTime, bool searchSandBox, bool fullSearch, bool cookieOnly);
        [OperationContract(AsyncPattern = true, Action = "http://tempuri.org/IAFServer/FindChangesRID4", ReplyAction = "http://tempuri.org/IAFServer/FindChangesRID4Response")]
        IAsyncResult BeginFindChangesRID4(int clientVersion, dcObjectIdentity parentID, int numRequested, byte type, long sinceID, long sinceSandboxID, DateTime sinceTime, bool searchSandBox, bool fullSearch, bool cookieOnly, AsyncCallback callback, object asyncState);
        dcObjectChange[] EndFindChangesRID4(out long returnID, out long returnSandboxID, out DateTime returnTime, out dcServerError err, out long[] uncommittedChanges, IAsyncResult result);

        [OperationContract(Action = "http://tempuri.org/IAFServer/FindChangesRID5", ReplyAction = "http://tempuri.org/IAFServer/FindChangesRID5Response")]
        dcObjectChange[] FindChangesRID5(out long returnID, out long returnSandboxID, out DateTime returnTime, out dcServerError err, out long[] returnUncommittedChanges, int clientVersion, dcObjectIdentity parentID, int numRequested, byte type, long sinceID, long sinceSandboxID, DateTime sinceTime, long[] uncommittedChanges, bool searchSandBox, bool fullSearch, bool cookieOnly);
        [OperationContract(AsyncPattern = true, Action = "http://tempuri.org/IAFServer/FindChangesRID5", ReplyAction = "http://tempuri.org/IAFServer/FindChangesRID5Response")]
        IAsyncResult BeginFindChangesRID5(int clientVersion, dcObjectIdentity parentID, int numRequested, byte type, long sinceID, long sinceSandboxID, DateTime sinceTime, long[] uncommittedChanges, bool searchSandBox, bool fullSearch, bool cookieOnly, AsyncCallback callback, object asyncState);
        dcObjectChange[] EndFindChangesRID5(out long returnID, out long returnSandboxID, out DateTime returnTime, out dcServerError err, out long[] returnUncommittedChanges, IAsyncResult result);

        [OperationContract(Action = "http://tempuri.org/IAFServer/GetSecurityRights", ReplyAction = "http://tempuri.org/IAFServer/GetSecurityRightsResponse")]
        int GetSecurityRights(out dcServerError err, int clientVersion, dcObjectIdentity rootIdentity, byte securityItem);
        [OperationContract(AsyncPattern = true, Action = "http://tempuri.org/IAFServer/GetSecurityRights", ReplyAction = "http://tempuri.org/IAFServer/GetSecurityRightsResponse")]
        IAsyncResult BeginGetSecurityRights(int clientVersion, dcObjectIdentity rootIdentity, byte securityItem, AsyncCallback callback, object asyncState);
        int EndGetSecurityRights(out dcServerError err, IAsyncResult result);

        [OperationContract(Action = "http://tempuri.org/IAFServer/GetSecurityRightsAndIdentities", ReplyAction = "http://tempuri.org/IAFServer/GetSecurityRightsAndIdentitiesResponse")]
        int[] GetSecurityRightsAndIdentities(out dcServerError err, out Guid[] userAssociatedIdentities, int clientVersion, long[] securityIDs, string upn, string user, string[] groups);
        [OperationContract(AsyncPattern = true, Action = "http://tempuri.org/IAFServer/GetSecurityRightsAndIdentities", ReplyAction = "http://tempuri.org/IAFServer/GetSecurityRightsAndIdentitiesResponse")]
        IAsyncResult BeginGetSecurityRightsAndIdentities(int clientVersion, long[] securityIDs, string upn, string user, string[] groups, AsyncCallback callback, object asyncState);
        int[] EndGetSecurityRightsAndIdentities(out dcServerError err, out Guid[] userAssociatedIdentities, IAsyncResult result);

        [OperationContract(Action = "http://tempuri.org/IAFServer/GetSD", ReplyAction = "http://tempuri.org/IAFServer/GetSDResponse")]
        int GetSD(out string SD, out dcServerError err, int clientVersion, dcObjectIdentity objectID, byte securityItem);
        [OperationContract(AsyncPattern = true, Action = "http://tempuri.org/IAFServer/GetSD", ReplyAction = "http://tempuri.org/IAFServer/GetSDResponse")]
        IAsyncResult BeginGetSD(int clientVersion, dcObjectIdentity objectID, byte securityItem, AsyncCallback callback, object asyncState);
        int EndGetSD(out string SD, out dcServerError err, IAsyncResult result);

        [OperationContract(Action = "http://tempuri.org/IAFServer/GetSD2", ReplyAction = "http://tempuri.org/IAFServer/GetSD2Response")]
        int GetSD2(out string SD, out long SDID, out dcServerError err, int clientVersion, dcObjectIdentity objectID, byte securityItem);
        [OperationContract(AsyncPattern = true, Action = "http://tempuri.org/IAFServer/GetSD2", ReplyAction = "http://tempuri.org/IAFServer/GetSD2Response")]
        IAsyncResult BeginGetSD2(int clientVersion, dcObjectIdentity objectID, byte securityItem, AsyncCallback callback, object asyncState);
        int EndGetSD2(out string SD, out long SDID, out dcServerError err, IAsyncResult result);

        [OperationContract(Action = "http://tempuri.org/IAFServer/GetACL", ReplyAction = "http://tempuri.org/IAFServer/GetACLResponse")]
        int GetACL(out string SD, out long SDID, out dcServerError err, int clientVersion, dcObjectIdentity objectID, byte securityItem);
        [OperationContract(AsyncPattern = true, Action = "http://tempuri.org/IAFServer/GetACL", ReplyAction = "http://tempuri.org/IAFServer/GetACLResponse")]
        IAsyncResult BeginGetACL(int clientVersion, dcObjectIdentity objectID, byte securityItem, AsyncCallback callback, object asyncState);
        int EndGetACL(out string SD, out long SDID, out dcServerError err, IAsyncResult result);

        [OperationContract(Action = "http://tempuri.org/IAFServer/SetSD", ReplyAction = "http://tempuri.org/IAFServer/SetSDResponse")]
        int SetSD(out dcServerError err, int clientVersion, dcObjectIdentity objectID, byte securityItem, string SD, bool applyToChildren);
        [OperationContract(AsyncPattern = true, Action = "http://tempuri.org/IAFServer/SetSD", ReplyAction = "http://tempuri.org/IAFServer/SetSDResponse")]
        IAsyncResult BeginSetSD(int clientVersion, dcObjectIdentity objectID, byte securityItem, string SD, bool applyToChildren, AsyncCallback callback, object asyncState);
        int EndSetSD(out dcServerError err, IAsyncResult result);

        [OperationContract(Action = "http://tempuri.org/IAFServer/GetSDCollection", ReplyAction = "http://tempuri.org/IAFServer/GetSDCollectionResponse")]
        dcSecurityDescriptor[] GetSDCollection(out dcServerError err, int clientVersion, int startIndex, int maxCount, bool returnTotalCount);
        [OperationContract(AsyncPattern = true, Action = "http://tempuri.org/IAFServer/GetSDCollection", ReplyAction = "http://tempuri.org/IAFServer/GetSDCollectionResponse")]
        IAsyncResult BeginGetSDCollection(int clientVersion, int startIndex, int maxCount, bool returnTotalCount, AsyncCallback callback, object asyncState);
        dcSecurityDescriptor[] EndGetSDCollection(out dcServerError err, IAsyncResult result);

        [OperationContract(Action = "http://tempuri.org/IAFServer/GetACLCollection", ReplyAction = "http://tempuri.org/IAFServer/GetACLCollectionResponse")]
        dcSecurityDescriptor[] GetACLCollection(out dcServerError err, int clientVersion, int startIndex, int maxCount, bool returnTotalCount);
        [OperationContract(AsyncPattern = true, Action = "http://tempuri.org/IAFServer/GetACLCollection", ReplyAction = "http://tempuri.org/IAFServer/GetACLCollectionResponse")]
        IAsyncResult BeginGetACLCollection(int clientVersion, int startIndex, int maxCount, bool returnTotalCount, AsyncCallback callback, object asyncState);
        dcSecurityDescriptor[] EndGetACLCollection(out dcServerError err, IAsyncResult result);

        [OperationContract(Action = "http://tempuri.org/IAFServer/SetSD_All", ReplyAction = "http://tempuri.org/IAFServer/SetSD_AllResponse")]
        dcServerError SetSD_All(int clientVersion, string securityDescriptor, byte operation);
        [OperationContract(AsyncPattern = true, Action = "http://tempuri.org/IAFServer/SetSD_All", ReplyAction = "http://tempuri.org/IAFServer/SetSD_AllResponse")]
        IAsyncResult BeginSetSD_All(int clientVersion, string securityDescriptor, byte operation, AsyncCallback callback, object asyncState);
        dcServerError EndSetSD_All(IAsyncResult result);

        [OperationContract(Action = "http://tempuri.org/IAFServer/ApplyChangesUOMDatabase", ReplyAction = "http://tempuri.org/IAFServer/ApplyChangesUOMDatabaseResponse")]
        int ApplyChangesUOMDatabase(out dcServerError err, int clientVersion, dcUOMDatabase changed, string machineName);
        [OperationContract(AsyncPattern = true, Action = "http://tempuri.org/IAFServer/ApplyChangesUOMDatabase", ReplyAction = "http://tempuri.org/IAFServer/ApplyChangesUOMDatabaseResponse")]
        IAsyncResult BeginApplyChangesUOMDatabase(int clientVersion, dcUOMDatabase changed, string machineName, AsyncCallback callback, object asyncState);
        int EndApplyChangesUOMDatabase(out dcServerError err, IAsyncResult result);

        [OperationContract(Action = "http://tempuri.org/IAFServer/CheckInUOMDatabase", ReplyAction = "http://tempuri.org/IAFServer/CheckInUOMDatabaseResponse")]
        int CheckInUOMDatabase(out dcServerError err, int clientVersion, dcUOMDatabase changed, string machineName);
        [OperationContract(AsyncPattern = true, Action = "http://tempuri.org/IAFServer/CheckInUOMDatabase", ReplyAction = "http://tempuri.org/IAFServer/CheckInUOMDatabaseResponse")]
        IAsyncResult BeginCheckInUOMDatabase(int clientVersion, dcUOMDatabase changed, string machineName, AsyncCallback callback, object asyncState);
        int EndCheckInUOMDatabase(out dcServerError err, IAsyncResult result);

        [OperationContract(Action = "http://tempuri.org/IAFServer/FindUOMs", ReplyAction = "http://tempuri.org/IAFServer/FindUOMsResponse")]
        dcUOM[] FindUOMs(out dcServerError err, int clientVersion, string queryString, int fields, dcQueryOptions query);
        [OperationContract(AsyncPattern = true, Action = "http://tempuri.org/IAFServer/FindUOMs", ReplyAction = "http://tempuri.org/IAFServer/FindUOMsResponse")]
        IAsyncResult BeginFindUOMs(int clientVersion, string queryString, int fields, dcQueryOptions query, AsyncCallback callback, object asyncState);
        dcUOM[] EndFindUOMs(out dcServerError err, IAsyncResult result);

        [OperationContract(Action = "http://tempuri.org/IAFServer/SetDisplayUOMGroup", ReplyAction = "http://tempuri.org/IAFServer/SetDisplayUOMGroupResponse")]
        dcServerError SetDisplayUOMGroup(int clientVersion, Guid displayUOMGroupID);
        [OperationContract(AsyncPattern = true, Action = "http://tempuri.org/IAFServer/SetDisplayUOMGroup", ReplyAction = "http://tempuri.org/IAFServer/SetDisplayUOMGroupResponse")]
        IAsyncResult BeginSetDisplayUOMGroup(int clientVersion, Guid displayUOMGroupID, AsyncCallback callback, object asyncState);
        dcServerError EndSetDisplayUOMGroup(IAsyncResult result);

        [OperationContract(Action = "http://tempuri.org/IAFServer/GetCollective", ReplyAction = "http://tempuri.org/IAFServer/GetCollectiveResponse")]
        dcCollective GetCollective(out dcServerError err, int clientVersion, string machineName);
        [OperationContract(AsyncPattern = true, Action = "http://tempuri.org/IAFServer/GetCollective", ReplyAction = "http://tempuri.org/IAFServer/GetCollectiveResponse")]
        IAsyncResult BeginGetCollective(int clientVersion, string machineName, AsyncCallback callback, object asyncState);
        dcCollective EndGetCollective(out dcServerError err, IAsyncResult result);

        [OperationContract(Action = "http://tempuri.org/IAFServer/ApplyChangesCollective", ReplyAction = "http://tempuri.org/IAFServer/ApplyChangesCollectiveResponse")]
        dcServerError ApplyChangesCollective(int clientVersion, dcCollective changed, string machineName);
        [OperationContract(AsyncPattern = true, Action = "http://tempuri.org/IAFServer/ApplyChangesCollective", ReplyAction = "http://tempuri.org/IAFServer/ApplyChangesCollectiveResponse")]
        IAsyncResult BeginApplyChangesCollective(int clientVersion, dcCollective changed, string machineName, AsyncCallback callback, object asyncState);
        dcServerError EndApplyChangesCollective(IAsyncResult result);

        [OperationContract(Action = "http://tempuri.org/IAFServer/ReportServerStatus", ReplyAction = "http://tempuri.org/IAFServer/ReportServerStatusResponse")]
        dcCollective ReportServerStatus(out dcServerError err, int clientVersion, string machineName, dcCollectiveMember secondaryStatus);
        [OperationContract(AsyncPattern = true, Action = "http://tempuri.org/IAFServer/ReportServerStatus", ReplyAction = "http://tempuri.org/IAFServer/ReportServerStatusResponse")]
        IAsyncResult BeginReportServerStatus(int clientVersion, string machineName, dcCollectiveMember secondaryStatus, AsyncCallback callback, object asyncState);
        dcCollective EndReportServerStatus(out dcServerError err, IAsyncResult result);

        [OperationContract(Action = "http://tempuri.org/IAFServer/ReportCollectiveStatusDetails", ReplyAction = "http://tempuri.org/IAFServer/ReportCollectiveStatusDetailsResponse")]
        dcCollectiveStatus ReportCollectiveStatusDetails(out dcServerError err, int clientVersion, string machineName, bool errorsOnly, int maxSecondaryEntries);
        [OperationContract(AsyncPattern = true, Action = "http://tempuri.org/IAFServer/ReportCollectiveStatusDetails", ReplyAction = "http://tempuri.org/IAFServer/ReportCollectiveStatusDetailsResponse")]
        IAsyncResult BeginReportCollectiveStatusDetails(int clientVersion, string machineName, bool errorsOnly, int maxSecondaryEntries, AsyncCallback callback, object asyncState);
        dcCollectiveStatus EndReportCollectiveStatusDetails(out dcServerError err, IAsyncResult result);

        [OperationContract(Action = "http://tempuri.org/IAFServer/IsAuditEnabled", ReplyAction = "http://tempuri.org/IAFServer/IsAuditEnabledResponse")]
        int IsAuditEnabled(out dcServerError err, int clientVersion);
        [OperationContract(AsyncPattern = true, Action = "http://tempuri.org/IAFServer/IsAuditEnabled", ReplyAction = "http://tempuri.org/IAFServer/IsAuditEnabledResponse")]
        IAsyncResult BeginIsAuditEnabled(int clientVersion, AsyncCallback callback, object asyncState);
        int EndIsAuditEnabled(out dcServerError err, IAsyncResult result);

        [OperationContract(Action = "http://tempuri.org/IAFServer/GetAuditTrail", ReplyAction = "http://tempuri.org/IAFServer/GetAuditTrailResponse")]
        dcAuditTrail GetAuditTrail(out int isEnabled, out dcServerError err, int clientVersion, DateTime startTime, DateTime endTime, int maxCount, bool getNext);
        [OperationContract(AsyncPattern = true, Action = "http://tempuri.org/IAFServer/GetAuditTrail", ReplyAction = "http://tempuri.org/IAFServer/GetAuditTrailResponse")]
        IAsyncResult BeginGetAuditTrail(int clientVersion, DateTime startTime, DateTime endTime, int maxCount, bool getNext, AsyncCallback callback, object asyncState);
        dcAuditTrail EndGetAuditTrail(out int isEnabled, out dcServerError err, IAsyncResult result);

        [OperationContract(Action = "http://tempuri.org/IAFServer/GetAuditTrailDetail", ReplyAction = "http://tempuri.org/IAFServer/GetAuditTrailDetailResponse")]
        dcAuditTrailDetail[] GetAuditTrailDetail(out int isEnabled, out dcServerError err, int clientVersion, string childType, DateTime eventTime, string objectId);
        [OperationContract(AsyncPattern = true, Action = "http://tempuri.org/IAFServer/GetAuditTrailDetail", ReplyAction = "http://tempuri.org/IAFServer/GetAuditTrailDetailResponse")]
        IAsyncResult BeginGetAuditTrailDetail(int clientVersion, string childType, DateTime eventTime, string objectId, AsyncCallback callback, object asyncState);
        dcAuditTrailDetail[] EndGetAuditTrailDetail(out int isEnabled, out dcServerError err, IAsyncResult result);

        [OperationContract(Action = "http://tempuri.org/IAFServer/GetAuditTrail2", ReplyAction = "http://tempuri.org/IAFServer/GetAuditTrail2Response")]
        dcAuditTrail GetAuditTrail2(out int isEnabled, out dcServerError err, int clientVersion, DateTime startTime, DateTime endTime, byte[] lastSeqVal, int maxCount, bool getNext);
        [OperationContract(AsyncPattern = true, Action = "http://tempuri.org/IAFServer/GetAuditTrail2", ReplyAction = "http://tempuri.org/IAFServer/GetAuditTrail2Response")]
        IAsyncResult BeginGetAuditTrail2(int clientVersion, DateTime startTime, DateTime endTime, byte[] lastSeqVal, int maxCount, bool getNext, AsyncCallback callback, object asyncState);
        dcAuditTrail EndGetAuditTrail2(out int isEnabled, out dcServerError err, IAsyncResult result);

        [OperationContract(Action = "http://tempuri.org/IAFServer/GetAuditTrailHierarchy", ReplyAction = "http://tempuri.org/IAFServer/GetAuditTrailHierarchyResponse")]
        dcAuditTrail GetAuditTrailHierarchy(out int isEnabled, out dcServerError err, int clientVersion, Guid objectId, byte objectType, bool includeHierarchy, DateTime startTime, DateTime endTime, byte[] lastSeqVal, int maxCount, bool getNext);
        [OperationContract(AsyncPattern = true, Action = "http://tempuri.org/IAFServer/GetAuditTrailHierarchy", ReplyAction = "http://tempuri.org/IAFServer/GetAuditTrailHierarchyResponse")]
        IAsyncResult BeginGetAuditTrailHierarchy(int clientVersion, Guid objectId, byte objectType, bool includeHierarchy, DateTime startTime, DateTime endTime, byte[] lastSeqVal, int maxCount, bool getNext, AsyncCallback callback, object asyncState);
        dcAuditTrail EndGetAuditTrailHierarchy(out int isEnabled, out dcServerError err, IAsyncResult result);

        [OperationContract(Action = "http://tempuri.org/IAFServer/GetSessions", ReplyAction = "http://tempuri.org/IAFServer/GetSessionsResponse")]
        dcAFSessionInfo[] GetSessions(out dcServerError err, int clientVersion, Nullable<DateTime> startTime, Nullable<DateTime> endTime, dcQueryOptions queryOptions);
        [OperationContract(AsyncPattern = true, Action = "http://tempuri.org/IAFServer/GetSessions", ReplyAction = "http://tempuri.org/IAFServer/GetSessionsResponse")]
        IAsyncResult BeginGetSessions(int clientVersion, Nullable<DateTime> startTime, Nullable<DateTime> endTime, dcQueryOptions queryOptions, AsyncCallback callback, object asyncState);
        dcAFSessionInfo[] EndGetSessions(out dcServerError err, IAsyncResult result);

        [OperationContract(Action = "http://tempuri.org/IAFServer/GetEventFrameHeadersByExtendedPropertyStrings", ReplyAction = "http://tempuri.org/IAFServer/GetEventFrameHeadersByExtendedPropertyStringsResponse")]
        dcEventFrameStringKeyHeader[] GetEventFrameHeadersByExtendedPropertyStrings(out dcServerError err, int clientVersion, Guid databaseID, string name, string[] values, int maxCount);
        [OperationContract(AsyncPattern = true, Action = "http://tempuri.org/IAFServer/GetEventFrameHeadersByExtendedPropertyStrings", ReplyAction = "http://tempuri.org/IAFServer/GetEventFrameHeadersByExtendedPropertyStringsResponse")]
        IAsyncResult BeginGetEventFrameHeadersByExtendedPropertyStrings(int clientVersion, Guid databaseID, string name, string[] values, int maxCount, AsyncCallback callback, object asyncState);
        dcEventFrameStringKeyHeader[] EndGetEventFrameHeadersByExtendedPropertyStrings(out dcServerError err, IAsyncResult result);

        [OperationContract(Action = "http://tempuri.org/IAFServer/GetEventFrameHeadersByExtendedPropertyGuids", ReplyAction = "http://tempuri.org/IAFServer/GetEventFrameHeadersByExtendedPropertyGuidsResponse")]
        dcEventFrameGuidKeyHeader[] GetEventFrameHeadersByExtendedPropertyGuids(out dcServerError err, int clientVersion, Guid databaseID, string name, Guid[] values, int maxCount);
        [OperationContract(AsyncPattern = true, Action = "http://tempuri.org/IAFServer/GetEventFrameHeadersByExtendedPropertyGuids", ReplyAction = "http://tempuri.org/IAFServer/GetEventFrameHeadersByExtendedPropertyGuidsResponse")]
        IAsyncResult BeginGetEventFrameHeadersByExtendedPropertyGuids(int clientVersion, Guid databaseID, string name, Guid[] values, int maxCount, AsyncCallback callback, object asyncState);
        dcEventFrameGuidKeyHeader[] EndGetEventFrameHeadersByExtendedPropertyGuids(out dcServerError err, IAsyncResult result);

        [OperationContract(Action = "http://tempuri.org/IAFServer/EventFrameFindChangesRID", ReplyAction = "http://tempuri.org/IAFServer/EventFrameFindChangesRIDResponse")]
        dcObjectChange[] EventFrameFindChangesRID(out long returnID, out DateTime returnTime, out dcServerError err, int clientVersion, dcObjectIdentity DatabaseID, dcObjectIdentity TemplateID, dcObjectIdentity ElementID, dcObjectIdentity CategoryID, int numRequested, long sinceID, DateTime sinceTime);
        [OperationContract(AsyncPattern = true, Action = "http://tempuri.org/IAFServer/EventFrameFindChangesRID", ReplyAction = "http://tempuri.org/IAFServer/EventFrameFindChangesRIDResponse")]
        IAsyncResult BeginEventFrameFindChangesRID(int clientVersion, dcObjectIdentity DatabaseID, dcObjectIdentity TemplateID, dcObjectIdentity ElementID, dcObjectIdentity CategoryID, int numRequested, long sinceID, DateTime sinceTime, AsyncCallback callback, object asyncState);
        dcObjectChange[] EndEventFrameFindChangesRID(out long returnID, out DateTime returnTime, out dcServerError err, IAsyncResult result);

        [OperationContract(Action = "http://tempuri.org/IAFServer/SetAcknowledgements", ReplyAction = "http://tempuri.org/IAFServer/SetAcknowledgementsResponse")]
        dcServerError SetAcknowledgements(out string acknowledgedBy, out DateTime acknowledgedDate, int clientVersion, dcObjectIdentity[] objectIDs);
        [OperationContract(AsyncPattern = true, Action = "http://tempuri.org/IAFServer/SetAcknowledgements", ReplyAction = "http://tempuri.org/IAFServer/SetAcknowledgementsResponse")]
        IAsyncResult BeginSetAcknowledgements(int clientVersion, dcObjectIdentity[] objectIDs, AsyncCallback callback, object asyncState);
        dcServerError EndSetAcknowledgements(out string acknowledgedBy, out DateTime acknowledgedDate, IAsyncResult result);

        [OperationContract(Action = "http://tempuri.org/IAFServer/GetAnnotations", ReplyAction = "http://tempuri.org/IAFServer/GetAnnotationsResponse")]
        dcAnnotation[] GetAnnotations(out dcServerError err, int clientVersion, dcObjectIdentity[] ownerIDs);
        [OperationContract(AsyncPattern = true, Action = "http://tempuri.org/IAFServer/GetAnnotations", ReplyAction = "http://tempuri.org/IAFServer/GetAnnotationsResponse")]
        IAsyncResult BeginGetAnnotations(int clientVersion, dcObjectIdentity[] ownerIDs, AsyncCallback callback, object asyncState);
        dcAnnotation[] EndGetAnnotations(out dcServerError err, IAsyncResult result);

        [OperationContract(Action = "http://tempuri.org/IAFServer/SaveAnnotations", ReplyAction = "http://tempuri.org/IAFServer/SaveAnnotationsResponse")]
        DateTime SaveAnnotations(out dcServerError err, int clientVersion, dcAnnotation[] annotations);
        [OperationContract(AsyncPattern = true, Action = "http://tempuri.org/IAFServer/SaveAnnotations", ReplyAction = "http://tempuri.org/IAFServer/SaveAnnotationsResponse")]
        IAsyncResult BeginSaveAnnotations(int clientVersion, dcAnnotation[] annotations, AsyncCallback callback, object asyncState);
        DateTime EndSaveAnnotations(out dcServerError err, IAsyncResult result);

        [OperationContract(Action = "http://tempuri.org/IAFServer/DeleteAnnotations", ReplyAction = "http://tempuri.org/IAFServer/DeleteAnnotationsResponse")]
        Guid[] DeleteAnnotations(out dcServerError err, int clientVersion, dcAnnotation[] annotations);
        [OperationContract(AsyncPattern = true, Action = "http://tempuri.org/IAFServer/DeleteAnnotations", ReplyAction = "http://tempuri.org/IAFServer/DeleteAnnotationsResponse")]
        IAsyncResult BeginDeleteAnnotations(int clientVersion, dcAnnotation[] annotations, AsyncCallback callback, object asyncState);
        Guid[] EndDeleteAnnotations(out dcServerError err, IAsyncResult result);

        [OperationContract(Action = "http://tempuri.org/IAFServer/GetFile", ReplyAction = "http://tempuri.org/IAFServer/GetFileResponse")]
        dcFile GetFile(out dcServerError err, int clientVersion, dcObjectIdentity objectID);
        [OperationContract(AsyncPattern = true, Action = "http://tempuri.org/IAFServer/GetFile", ReplyAction = "http://tempuri.org/IAFServer/GetFileResponse")]
        IAsyncResult BeginGetFile(int clientVersion, dcObjectIdentity objectID, AsyncCallback callback, object asyncState);
        dcFile EndGetFile(out dcServerError err, IAsyncResult result);

        [OperationContract(Action = "http://tempuri.org/IAFServer/GetFiles", ReplyAction = "http://tempuri.org/IAFServer/GetFilesResponse")]
        dcFile[] GetFiles(out dcServerError err, int clientVersion, dcObjectIdentity[] objectIDs, bool returnData);
        [OperationContract(AsyncPattern = true, Action = "http://tempuri.org/IAFServer/GetFiles", ReplyAction = "http://tempuri.org/IAFServer/GetFilesResponse")]
        IAsyncResult BeginGetFiles(int clientVersion, dcObjectIdentity[] objectIDs, bool returnData, AsyncCallback callback, object asyncState);
        dcFile[] EndGetFiles(out dcServerError err, IAsyncResult result);

        [OperationContract(Action = "http://tempuri.org/IAFServer/ApplyChangesFile", ReplyAction = "http://tempuri.org/IAFServer/ApplyChangesFileResponse")]
        dcServerError ApplyChangesFile(int clientVersion, dcFile[] changed, dcObjectIdentity[] deleted);
        [OperationContract(AsyncPattern = true, Action = "http://tempuri.org/IAFServer/ApplyChangesFile", ReplyAction = "http://tempuri.org/IAFServer/ApplyChangesFileResponse")]
        IAsyncResult BeginApplyChangesFile(int clientVersion, dcFile[] changed, dcObjectIdentity[] deleted, AsyncCallback callback, object asyncState);
        dcServerError EndApplyChangesFile(IAsyncResult result);

        [OperationContract(Action = "http://tempuri.org/IAFServer/GetFileList", ReplyAction = "http://tempuri.org/IAFServer/GetFileListResponse")]
        dcFile[] GetFileList(out bool bFullUpdate, out DateTime returnTime, out dcServerError err, int clientVersion, dcObjectIdentity parent, DateTime sinceTime, dcQueryOptions query);
        [OperationContract(AsyncPattern = true, Action = "http://tempuri.org/IAFServer/GetFileList", ReplyAction = "http://tempuri.org/IAFServer/GetFileListResponse")]
        IAsyncResult BeginGetFileList(int clientVersion, dcObjectIdentity parent, DateTime sinceTime, dcQueryOptions query, AsyncCallback callback, object asyncState);
        dcFile[] EndGetFileList(out bool bFullUpdate, out DateTime returnTime, out dcServerError err, IAsyncResult result);

        [OperationContract(Action = "http://tempuri.org/IAFServer/GetModel", ReplyAction = "http://tempuri.org/IAFServer/GetModelResponse")]
        dcModel GetModel(out dcObjectIdentity[] checkedOutObjects, out dcServerError err, int clientVersion, dcObjectIdentity objectID, DateTime queryDate, bool checkOut, string machineName);
        [OperationContract(AsyncPattern = true, Action = "http://tempuri.org/IAFServer/GetModel", ReplyAction = "http://tempuri.org/IAFServer/GetModelResponse")]
        IAsyncResult BeginGetModel(int clientVersion, dcObjectIdentity objectID, DateTime queryDate, bool checkOut, string machineName, AsyncCallback callback, object asyncState);
        dcModel EndGetModel(out dcObjectIdentity[] checkedOutObjects, out dcServerError err, IAsyncResult result);

        [OperationContract(Action = "http://tempuri.org/IAFServer/GetModels", ReplyAction = "http://tempuri.org/IAFServer/GetModelsResponse")]
        dcModel[] GetModels(out dcServerError err, int clientVersion, dcObjectIdentity[] objectIDs, DateTime queryDate, string machineName);
        [OperationContract(AsyncPattern = true, Action = "http://tempuri.org/IAFServer/GetModels", ReplyAction = "http://tempuri.org/IAFServer/GetModelsResponse")]
        IAsyncResult BeginGetModels(int clientVersion, dcObjectIdentity[] objectIDs, DateTime queryDate, string machineName, AsyncCallback callback, object asyncState);
        dcModel[] EndGetModels(out dcServerError err, IAsyncResult result);

        [OperationContract(Action = "http://tempuri.org/IAFServer/GetModels2", ReplyAction = "http://tempuri.org/IAFServer/GetModels2Response")]
        dcModel[] GetModels2(out dcServerError err, int clientVersion, dcObjectIdentity[] objectIDs, DateTime queryDate, bool checkOut, string machineName);
        [OperationContract(AsyncPattern = true, Action = "http://tempuri.org/IAFServer/GetModels2", ReplyAction = "http://tempuri.org/IAFServer/GetModels2Response")]
        IAsyncResult BeginGetModels2(int clientVersion, dcObjectIdentity[] objectIDs, DateTime queryDate, bool checkOut, string machineName, AsyncCallback callback, object asyncState);
        dcModel[] EndGetModels2(out dcServerError err, IAsyncResult result);

        [OperationContract(Action = "http://tempuri.org/IAFServer/ApplyChangesModel", ReplyAction = "http://tempuri.org/IAFServer/ApplyChangesModelResponse")]
        int[] ApplyChangesModel(out dcServerError err, int clientVersion, dcModel[] changed, dcObjectIdentity[] deleteModels, string machineName);
        [OperationContract(AsyncPattern = true, Action = "http://tempuri.org/IAFServer/ApplyChangesModel", ReplyAction = "http://tempuri.org/IAFServer/ApplyChangesModelResponse")]
        IAsyncResult BeginApplyChangesModel(int clientVersion, dcModel[] changed, dcObjectIdentity[] deleteModels, string machineName, AsyncCallback callback, object asyncState);
        int[] EndApplyChangesModel(out dcServerError err, IAsyncResult result);

        [OperationContract(Action = "http://tempuri.org/IAFServer/CheckInModel", ReplyAction = "http://tempuri.org/IAFServer/CheckInModelResponse")]
        int[] CheckInModel(out bool bCheckedInUOMDatabase, out dcServerError err, int clientVersion, dcModel[] changed, dcObjectIdentity[] deleteModels, string machineName);
        [OperationContract(AsyncPattern = true, Action = "http://tempuri.org/IAFServer/CheckInModel", ReplyAction = "http://tempuri.org/IAFServer/CheckInModelResponse")]
        IAsyncResult BeginCheckInModel(int clientVersion, dcModel[] changed, dcObjectIdentity[] deleteModels, string machineName, AsyncCallback callback, object asyncState);
        int[] EndCheckInModel(out bool bCheckedInUOMDatabase, out dcServerError err, IAsyncResult result);

        [OperationContract(Action = "http://tempuri.org/IAFServer/CreateVersionModel", ReplyAction = "http://tempuri.org/IAFServer/CreateVersionModelResponse")]
        dcModel CreateVersionModel(out dcServerError err, int clientVersion, dcModel changed, Guid startVersion, DateTime effectiveDate, string comment);
        [OperationContract(AsyncPattern = true, Action = "http://tempuri.org/IAFServer/CreateVersionModel", ReplyAction = "http://tempuri.org/IAFServer/CreateVersionModelResponse")]
        IAsyncResult BeginCreateVersionModel(int clientVersion, dcModel changed, Guid startVersion, DateTime effectiveDate, string comment, AsyncCallback callback, object asyncState);
        dcModel EndCreateVersionModel(out dcServerError err, IAsyncResult result);

        [OperationContract(Action = "http://tempuri.org/IAFServer/GetNotification", ReplyAction = "http://tempuri.org/IAFServer/GetNotificationResponse")]
        dcNotification GetNotification(out dcServerError err, int clientVersion, dcObjectIdentity objectID, bool checkOut, string machineName);
        [OperationContract(AsyncPattern = true, Action = "http://tempuri.org/IAFServer/GetNotification", ReplyAction = "http://tempuri.org/IAFServer/GetNotificationResponse")]
        IAsyncResult BeginGetNotification(int clientVersion, dcObjectIdentity objectID, bool checkOut, string machineName, AsyncCallback callback, object asyncState);
        dcNotification EndGetNotification(out dcServerError err, IAsyncResult result);

        [OperationContract(Action = "http://tempuri.org/IAFServer/GetNotifications", ReplyAction = "http://tempuri.org/IAFServer/GetNotificationsResponse")]
        dcNotification[] GetNotifications(out dcServerError err, int clientVersion, dcObjectIdentity[] objectIDs, bool checkOut, string machineName);
        [OperationContract(AsyncPattern = true, Action = "http://tempuri.org/IAFServer/GetNotifications", ReplyAction = "http://tempuri.org/IAFServer/GetNotificationsResponse")]
        IAsyncResult BeginGetNotifications(int clientVersion, dcObjectIdentity[] objectIDs, bool checkOut, string machineName, AsyncCallback callback, object asyncState);
        dcNotification[] EndGetNotifications(out dcServerError err, IAsyncResult result);

        [OperationContract(Action = "http://tempuri.org/IAFServer/GetNotificationHeaders", ReplyAction = "http://tempuri.org/IAFServer/GetNotificationHeadersResponse")]
        dcNotificationHeader[] GetNotificationHeaders(out dcServerError err, int clientVersion, dcObjectIdentity[] objectIDs);
        [OperationContract(AsyncPattern = true, Action = "http://tempuri.org/IAFServer/GetNotificationHeaders", ReplyAction = "http://tempuri.org/IAFServer/GetNotificationHeadersResponse")]
        IAsyncResult BeginGetNotificationHeaders(int clientVersion, dcObjectIdentity[] objectIDs, AsyncCallback callback, object asyncState);
        dcNotificationHeader[] EndGetNotificationHeaders(out dcServerError err, IAsyncResult result);

        [OperationContract(Action = "http://tempuri.org/IAFServer/ApplyChangesNotification", ReplyAction = "http://tempuri.org/IAFServer/ApplyChangesNotificationResponse")]
        int[] ApplyChangesNotification(out dcServerError err, int clientVersion, dcNotification[] changed, dcObjectIdentity[] deleted, string machineName);
        [OperationContract(AsyncPattern = true, Action = "http://tempuri.org/IAFServer/ApplyChangesNotification", ReplyAction = "http://tempuri.org/IAFServer/ApplyChangesNotificationResponse")]
        IAsyncResult BeginApplyChangesNotification(int clientVersion, dcNotification[] changed, dcObjectIdentity[] deleted, string machineName, AsyncCallback callback, object asyncState);
        int[] EndApplyChangesNotification(out dcServerError err, IAsyncResult result);

        [OperationContract(Action = "http://tempuri.org/IAFServer/GetTables", ReplyAction = "http://tempuri.org/IAFServer/GetTablesResponse")]
        dcTable[] GetTables(out dcServerError err, int clientVersion, dcObjectIdentity[] objectIDs, DateTime queryDate, bool checkOut, string machineName);
        [OperationContract(AsyncPattern = true, Action = "http://tempuri.org/IAFServer/GetTables", ReplyAction = "http://tempuri.org/IAFServer/GetTablesResponse")]
        IAsyncResult BeginGetTables(int clientVersion, dcObjectIdentity[] objectIDs, DateTime queryDate, bool checkOut, string machineName, AsyncCallback callback, object asyncState);
        dcTable[] EndGetTables(out dcServerError err, IAsyncResult result);

        [OperationContract(Action = "http://tempuri.org/IAFServer/GetTableHeaders", ReplyAction = "http://tempuri.org/IAFServer/GetTableHeadersResponse")]
        dcTableHeader[] GetTableHeaders(out dcServerError err, int clientVersion, dcObjectIdentity[] objectIDs, DateTime queryDate);
        [OperationContract(AsyncPattern = true, Action = "http://tempuri.org/IAFServer/GetTableHeaders", ReplyAction = "http://tempuri.org/IAFServer/GetTableHeadersResponse")]
        IAsyncResult BeginGetTableHeaders(int clientVersion, dcObjectIdentity[] objectIDs, DateTime queryDate, AsyncCallback callback, object asyncState);
        dcTableHeader[] EndGetTableHeaders(out dcServerError err, IAsyncResult result);

        [OperationContract(Action = "http://tempuri.org/IAFServer/ApplyChangesTable", ReplyAction = "http://tempuri.org/IAFServer/ApplyChangesTableResponse")]
        int[] ApplyChangesTable(out dcServerError err, int clientVersion, dcTable[] changed, dcObjectIdentity[] deleteTables, string machineName);
        [OperationContract(AsyncPattern = true, Action = "http://tempuri.org/IAFServer/ApplyChangesTable", ReplyAction = "http://tempuri.org/IAFServer/ApplyChangesTableResponse")]
        IAsyncResult BeginApplyChangesTable(int clientVersion, dcTable[] changed, dcObjectIdentity[] deleteTables, string machineName, AsyncCallback callback, object asyncState);
        int[] EndApplyChangesTable(out dcServerError err, IAsyncResult result);

        [OperationContract(Action = "http://tempuri.org/IAFServer/CheckInTable", ReplyAction = "http://tempuri.org/IAFServer/CheckInTableResponse")]
        int[] CheckInTable(out bool bCheckedInUOMDatabase, out dcServerError err, int clientVersion, dcTable[] changed, dcObjectIdentity[] deleteTables, string machineName);
        [OperationContract(AsyncPattern = true, Action = "http://tempuri.org/IAFServer/CheckInTable", ReplyAction = "http://tempuri.org/IAFServer/CheckInTableResponse")]
        IAsyncResult BeginCheckInTable(int clientVersion, dcTable[] changed, dcObjectIdentity[] deleteTables, string machineName, AsyncCallback callback, object asyncState);
        int[] EndCheckInTable(out bool bCheckedInUOMDatabase, out dcServerError err, IAsyncResult result);

        [OperationContract(Action = "http://tempuri.org/IAFServer/GetTableList", ReplyAction = "http://tempuri.org/IAFServer/GetTableListResponse")]
        dcTableHeader[] GetTableList(out bool bFullUpdate, out DateTime returnTime, out dcServerError err, int clientVersion, dcObjectIdentity parent, DateTime queryDate, DateTime sinceTime, dcQueryOptions query);
        [OperationContract(AsyncPattern = true, Action = "http://tempuri.org/IAFServer/GetTableList", ReplyAction = "http://tempuri.org/IAFServer/GetTableListResponse")]
        IAsyncResult BeginGetTableList(int clientVersion, dcObjectIdentity parent, DateTime queryDate, DateTime sinceTime, dcQueryOptions query, AsyncCallback callback, object asyncState);
        dcTableHeader[] EndGetTableList(out bool bFullUpdate, out DateTime returnTime, out dcServerError err, IAsyncResult result);

        [OperationContract(Action = "http://tempuri.org/IAFServer/FindTables", ReplyAction = "http://tempuri.org/IAFServer/FindTablesResponse")]
        dcTableHeader[] FindTables(out dcServerError err, int clientVersion, dcObjectIdentity parentObject, DateTime queryDate, string queryString, int fields, dcQueryOptions query);
        [OperationContract(AsyncPattern = true, Action = "http://tempuri.org/IAFServer/FindTables", ReplyAction = "http://tempuri.org/IAFServer/FindTablesResponse")]
        IAsyncResult BeginFindTables(int clientVersion, dcObjectIdentity parentObject, DateTime queryDate, string queryString, int fields, dcQueryOptions query, AsyncCallback callback, object asyncState);
        dcTableHeader[] EndFindTables(out dcServerError err, IAsyncResult result);

        [OperationContract(Action = "http://tempuri.org/IAFServer/CreateVersionTable", ReplyAction = "http://tempuri.org/IAFServer/CreateVersionTableResponse")]
        dcTable CreateVersionTable(out dcServerError err, int clientVersion, dcTable changed, Guid startVersion, DateTime effectiveDate, string comment);
        [OperationContract(AsyncPattern = true, Action = "http://tempuri.org/IAFServer/CreateVersionTable", ReplyAction = "http://tempuri.org/IAFServer/CreateVersionTableResponse")]
        IAsyncResult BeginCreateVersionTable(int clientVersion, dcTable changed, Guid startVersion, DateTime effectiveDate, string comment, AsyncCallback callback, object asyncState);
        dcTable EndCreateVersionTable(out dcServerError err, IAsyncResult result);

        [OperationContract(Action = "http://tempuri.org/IAFServer/FillDataSet", ReplyAction = "http://tempuri.org/IAFServer/FillDataSetResponse")]
        string FillDataSet(out dcServerError err, int clientVersion, string dataAdapterType, string connection, string command);
        [OperationContract(AsyncPattern = true, Action = "http://tempuri.org/IAFServer/FillDataSet", ReplyAction = "http://tempuri.org/IAFServer/FillDataSetResponse")]
        IAsyncResult BeginFillDataSet(int clientVersion, string dataAdapterType, string connection, string command, AsyncCallback callback, object asyncState);
        string EndFillDataSet(out dcServerError err, IAsyncResult result);

        [OperationContract(Action = "http://tempuri.org/IAFServer/FillDataSetWithColumnDefs", ReplyAction = "http://tempuri.org/IAFServer/FillDataSetWithColumnDefsResponse")]
        string FillDataSetWithColumnDefs(out dcServerError err, int clientVersion, dcObjectIdentity objectID, string machineName, Guid versionID, dcTableColumnDef[] tableColumnDefs);
        [OperationContract(AsyncPattern = true, Action = "http://tempuri.org/IAFServer/FillDataSetWithColumnDefs", ReplyAction = "http://tempuri.org/IAFServer/FillDataSetWithColumnDefsResponse")]
        IAsyncResult BeginFillDataSetWithColumnDefs(int clientVersion, dcObjectIdentity objectID, string machineName, Guid versionID, dcTableColumnDef[] tableColumnDefs, AsyncCallback callback, object asyncState);
        string EndFillDataSetWithColumnDefs(out dcServerError err, IAsyncResult result);

        [OperationContract(Action = "http://tempuri.org/IAFServer/FillDataSetWithColumnDefsParameters", ReplyAction = "http://tempuri.org/IAFServer/FillDataSetWithColumnDefsParametersResponse")]
        string FillDataSetWithColumnDefsParameters(out dcServerError err, int clientVersion, dcObjectIdentity objectID, string machineName, Guid versionID, dcTableColumnDef[] tableColumnDefs, dcTableParameter[] parameters);
        [OperationContract(AsyncPattern = true, Action = "http://tempuri.org/IAFServer/FillDataSetWithColumnDefsParameters", ReplyAction = "http://tempuri.org/IAFServer/FillDataSetWithColumnDefsParametersResponse")]
        IAsyncResult BeginFillDataSetWithColumnDefsParameters(int clientVersion, dcObjectIdentity objectID, string machineName, Guid versionID, dcTableColumnDef[] tableColumnDefs, dcTableParameter[] parameters, AsyncCallback callback, object asyncState);
        string EndFillDataSetWithColumnDefsParameters(out dcServerError err, IAsyncResult result);

        [OperationContract(Action = "http://tempuri.org/IAFServer/GetTableConnection", ReplyAction = "http://tempuri.org/IAFServer/GetTableConnectionResponse")]
        dcTableConnection GetTableConnection(out dcServerError err, int clientVersion, dcObjectIdentity objectID, bool checkOut, string machineName);
        [OperationContract(AsyncPattern = true, Action = "http://tempuri.org/IAFServer/GetTableConnection", ReplyAction = "http://tempuri.org/IAFServer/GetTableConnectionResponse")]
        IAsyncResult BeginGetTableConnection(int clientVersion, dcObjectIdentity objectID, bool checkOut, string machineName, AsyncCallback callback, object asyncState);
        dcTableConnection EndGetTableConnection(out dcServerError err, IAsyncResult result);

        [OperationContract(Action = "http://tempuri.org/IAFServer/GetTableConnections", ReplyAction = "http://tempuri.org/IAFServer/GetTableConnectionsResponse")]
        dcTableConnection[] GetTableConnections(out dcServerError err, int clientVersion, dcObjectIdentity[] objectIDs, bool checkOut, string machineName);
        [OperationContract(AsyncPattern = true, Action = "http://tempuri.org/IAFServer/GetTableConnections", ReplyAction = "http://tempuri.org/IAFServer/GetTableConnectionsResponse")]
        IAsyncResult BeginGetTableConnections(int clientVersion, dcObjectIdentity[] objectIDs, bool checkOut, string machineName, AsyncCallback callback, object asyncState);
        dcTableConnection[] EndGetTableConnections(out dcServerError err, IAsyncResult result);

        [OperationContract(Action = "http://tempuri.org/IAFServer/GetTableConnectionHeaders", ReplyAction = "http://tempuri.org/IAFServer/GetTableConnectionHeadersResponse")]
        dcTableConnectionHeader[] GetTableConnectionHeaders(out dcServerError err, int clientVersion, dcObjectIdentity[] objectIDs);
        [OperationContract(AsyncPattern = true, Action = "http://tempuri.org/IAFServer/GetTableConnectionHeaders", ReplyAction = "http://tempuri.org/IAFServer/GetTableConnectionHeadersResponse")]
        IAsyncResult BeginGetTableConnectionHeaders(int clientVersion, dcObjectIdentity[] objectIDs, AsyncCallback callback, object asyncState);
        dcTableConnectionHeader[] EndGetTableConnectionHeaders(out dcServerError err, IAsyncResult result);

        [OperationContract(Action = "http://tempuri.org/IAFServer/ApplyChangesTableConnection", ReplyAction = "http://tempuri.org/IAFServer/ApplyChangesTableConnectionResponse")]
        int[] ApplyChangesTableConnection(out dcServerError err, int clientVersion, dcTableConnection[] changed, dcObjectIdentity[] deleteTableConnections, string machineName);
        [OperationContract(AsyncPattern = true, Action = "http://tempuri.org/IAFServer/ApplyChangesTableConnection", ReplyAction = "http://tempuri.org/IAFServer/ApplyChangesTableConnectionResponse")]
        IAsyncResult BeginApplyChangesTableConnection(int clientVersion, dcTableConnection[] changed, dcObjectIdentity[] deleteTableConnections, string machineName, AsyncCallback callback, object asyncState);
        int[] EndApplyChangesTableConnection(out dcServerError err, IAsyncResult result);

        [OperationContract(Action = "http://tempuri.org/IAFServer/CheckInTableConnection", ReplyAction = "http://tempuri.org/IAFServer/CheckInTableConnectionResponse")]
        int[] CheckInTableConnection(out bool bCheckedInUOMDatabase, out dcServerError err, int clientVersion, dcTableConnection[] changed, dcObjectIdentity[] deleteTableConnections, string machineName);
        [OperationContract(AsyncPattern = true, Action = "http://tempuri.org/IAFServer/CheckInTableConnection", ReplyAction = "http://tempuri.org/IAFServer/CheckInTableConnectionResponse")]
        IAsyncResult BeginCheckInTableConnection(int clientVersion, dcTableConnection[] changed, dcObjectIdentity[] deleteTableConnections, string machineName, AsyncCallback callback, object asyncState);
        int[] EndCheckInTableConnection(out bool bCheckedInUOMDatabase, out dcServerError err, IAsyncResult result);

        [OperationContract(Action = "http://tempuri.org/IAFServer/GetTableConnectionList", ReplyAction = "http://tempuri.org/IAFServer/GetTableConnectionListResponse")]
        dcTableConnectionHeader[] GetTableConnectionList(out bool bFullUpdate, out DateTime returnTime, out dcServerError err, int clientVersion, dcObjectIdentity parent, DateTime sinceTime, dcQueryOptions query);
        [OperationContract(AsyncPattern = true, Action = "http://tempuri.org/IAFServer/GetTableConnectionList", ReplyAction = "http://tempuri.org/IAFServer/GetTableConnectionListResponse")]
        IAsyncResult BeginGetTableConnectionList(int clientVersion, dcObjectIdentity parent, DateTime sinceTime, dcQueryOptions query, AsyncCallback callback, object asyncState);
        dcTableConnectionHeader[] EndGetTableConnectionList(out bool bFullUpdate, out DateTime returnTime, out dcServerError err, IAsyncResult result);

        [OperationContract(Action = "http://tempuri.org/IAFServer/FindTableConnections", ReplyAction = "http://tempuri.org/IAFServer/FindTableConnectionsResponse")]
        dcTableConnectionHeader[] FindTableConnections(out dcServerError err, int clientVersion, dcObjectIdentity parentObject, string queryString, int fields, dcQueryOptions query);
        [OperationContract(AsyncPattern = true, Action = "http://tempuri.org/IAFServer/FindTableConnections", ReplyAction = "http://tempuri.org/IAFServer/FindTableConnectionsResponse")]
        IAsyncResult BeginFindTableConnections(int clientVersion, dcObjectIdentity parentObject, string queryString, int fields, dcQueryOptions query, AsyncCallback callback, object asyncState);
        dcTableConnectionHeader[] EndFindTableConnections(out dcServerError err, IAsyncResult result);

        [OperationContract(Action = "http://tempuri.org/IAFServer/GetPasswordEncryptionPublicKey", ReplyAction = "http://tempuri.org/IAFServer/GetPasswordEncryptionPublicKeyResponse")]
        dcPasswordEncryptionPublicKey GetPasswordEncryptionPublicKey(out dcServerError err);
        [OperationContract(AsyncPattern = true, Action = "http://tempuri.org/IAFServer/GetPasswordEncryptionPublicKey", ReplyAction = "http://tempuri.org/IAFServer/GetPasswordEncryptionPublicKeyResponse")]
        IAsyncResult BeginGetPasswordEncryptionPublicKey(AsyncCallback callback, object asyncState);
        dcPasswordEncryptionPublicKey EndGetPasswordEncryptionPublicKey(out dcServerError err, IAsyncResult result);

        [OperationContract(Action = "http://tempuri.org/IAFServer/GetTransfer", ReplyAction = "http://tempuri.org/IAFServer/GetTransferResponse")]
        dcTransfer GetTransfer(out dcServerError err, int clientVersion, dcObjectIdentity objectID, bool checkOut, string machineName);
        [OperationContract(AsyncPattern = true, Action = "http://tempuri.org/IAFServer/GetTransfer", ReplyAction = "http://tempuri.org/IAFServer/GetTransferResponse")]
        IAsyncResult BeginGetTransfer(int clientVersion, dcObjectIdentity objectID, bool checkOut, string machineName, AsyncCallback callback, object asyncState);
        dcTransfer EndGetTransfer(out dcServerError err, IAsyncResult result);

        [OperationContract(Action = "http://tempuri.org/IAFServer/GetTransfers", ReplyAction = "http://tempuri.org/IAFServer/GetTransfersResponse")]
        dcTransfer[] GetTransfers(out dcServerError err, int clientVersion, dcObjectIdentity[] objectIDs, bool checkOut, string machineName);
        [OperationContract(AsyncPattern = true, Action = "http://tempuri.org/IAFServer/GetTransfers", ReplyAction = "http://tempuri.org/IAFServer/GetTransfersResponse")]
        IAsyncResult BeginGetTransfers(int clientVersion, dcObjectIdentity[] objectIDs, bool checkOut, string machineName, AsyncCallback callback, object asyncState);
        dcTransfer[] EndGetTransfers(out dcServerError err, IAsyncResult result);

        [OperationContract(Action = "http://tempuri.org/IAFServer/GetTransferHeaders", ReplyAction = "http://tempuri.org/IAFServer/GetTransferHeadersResponse")]
        dcTransferHeader[] GetTransferHeaders(out dcServerError err, int clientVersion, dcObjectIdentity[] objectIDs);
        [OperationContract(AsyncPattern = true, Action = "http://tempuri.org/IAFServer/GetTransferHeaders", ReplyAction = "http://tempuri.org/IAFServer/GetTransferHeadersResponse")]
        IAsyncResult BeginGetTransferHeaders(int clientVersion, dcObjectIdentity[] objectIDs, AsyncCallback callback, object asyncState);
        dcTransferHeader[] EndGetTransferHeaders(out dcServerError err, IAsyncResult result);

        [OperationContract(Action = "http://tempuri.org/IAFServer/ApplyChangesTransfer", ReplyAction = "http://tempuri.org/IAFServer/ApplyChangesTransferResponse")]
        int[] ApplyChangesTransfer(out dcServerError err, int clientVersion, dcTransfer[] changed, dcObjectIdentity[] deleted, string machineName);
        [OperationContract(AsyncPattern = true, Action = "http://tempuri.org/IAFServer/ApplyChangesTransfer", ReplyAction = "http://tempuri.org/IAFServer/ApplyChangesTransferResponse")]
        IAsyncResult BeginApplyChangesTransfer(int clientVersion, dcTransfer[] changed, dcObjectIdentity[] deleted, string machineName, AsyncCallback callback, object asyncState);
        int[] EndApplyChangesTransfer(out dcServerError err, IAsyncResult result);

        [OperationContract(Action = "http://tempuri.org/IAFServer/CheckInTransfer", ReplyAction = "http://tempuri.org/IAFServer/CheckInTransferResponse")]
        int[] CheckInTransfer(out bool bCheckedInUOMDatabase, out dcServerError err, int clientVersion, dcTransfer[] changed, dcObjectIdentity[] deleted, string machineName);
        [OperationContract(AsyncPattern = true, Action = "http://tempuri.org/IAFServer/CheckInTransfer", ReplyAction = "http://tempuri.org/IAFServer/CheckInTransferResponse")]
        IAsyncResult BeginCheckInTransfer(int clientVersion, dcTransfer[] changed, dcObjectIdentity[] deleted, string machineName, AsyncCallback callback, object asyncState);
        int[] EndCheckInTransfer(out bool bCheckedInUOMDatabase, out dcServerError err, IAsyncResult result);

        [OperationContract(Action = "http://tempuri.org/IAFServer/GetTransferList", ReplyAction = "http://tempuri.org/IAFServer/GetTransferListResponse")]
        dcTransferHeader[] GetTransferList(out bool bFullUpdate, out DateTime returnTime, out dcServerError err, int clientVersion, byte collectionType, dcObjectIdentity parent, DateTime sinceTime, dcQueryOptions query);
        [OperationContract(AsyncPattern = true, Action = "http://tempuri.org/IAFServer/GetTransferList", ReplyAction = "http://tempuri.org/IAFServer/GetTransferListResponse")]
        IAsyncResult BeginGetTransferList(int clientVersion, byte collectionType, dcObjectIdentity parent, DateTime sinceTime, dcQueryOptions query, AsyncCallback callback, object asyncState);
        dcTransferHeader[] EndGetTransferList(out bool bFullUpdate, out DateTime returnTime, out dcServerError err, IAsyncResult result);

        [OperationContract(Action = "http://tempuri.org/IAFServer/FindTransfers", ReplyAction = "http://tempuri.org/IAFServer/FindTransfersResponse")]
        dcTransferHeader[] FindTransfers(out dcServerError err, int clientVersion, dcObjectIdentity rootObject, string queryString, int fields, dcQueryOptions query);
        [OperationContract(AsyncPattern = true, Action = "http://tempuri.org/IAFServer/FindTransfers", ReplyAction = "http://tempuri.org/IAFServer/FindTransfersResponse")]
        IAsyncResult BeginFindTransfers(int clientVersion, dcObjectIdentity rootObject, string queryString, int fields, dcQueryOptions query, AsyncCallback callback, object asyncState);
        dcTransferHeader[] EndFindTransfers(out dcServerError err, IAsyncResult result);

        [OperationContract(Action = "http://tempuri.org/IAFServer/FindTransfersByTime", ReplyAction = "http://tempuri.org/IAFServer/FindTransfersByTimeResponse")]
        dcTransferHeader[] FindTransfersByTime(out dcServerError err, int clientVersion, dcObjectIdentity parent, byte searchMode, dcQueryOptions queryOptions, DateTime startTime, DateTime endTime, dcObjectIdentity sourceID, dcObjectIdentity destinationID, string nameFilter, Guid CategoryID, Guid TemplateID);
        [OperationContract(AsyncPattern = true, Action = "http://tempuri.org/IAFServer/FindTransfersByTime", ReplyAction = "http://tempuri.org/IAFServer/FindTransfersByTimeResponse")]
        IAsyncResult BeginFindTransfersByTime(int clientVersion, dcObjectIdentity parent, byte searchMode, dcQueryOptions queryOptions, DateTime startTime, DateTime endTime, dcObjectIdentity sourceID, dcObjectIdentity destinationID, string nameFilter, Guid CategoryID, Guid TemplateID, AsyncCallback callback, object asyncState);
        dcTransferHeader[] EndFindTransfersByTime(out dcServerError err, IAsyncResult result);

        [OperationContract(Action = "http://tempuri.org/IAFServer/FindTransferAttributes", ReplyAction = "http://tempuri.org/IAFServer/FindTransferAttributesResponse")]
        dcAttributeID[] FindTransferAttributes(out dcServerError err, int clientVersion, dcObjectIdentity parent, byte searchMode, dcQueryOptions queryOptions, DateTime startTime, DateTime endTime, dcObjectIdentity sourceID, dcObjectIdentity destinationID, string nameFilter, Guid CategoryID, Guid TemplateID, string queryStringAttribute, Guid attributeCategoryID, TypeCode attributeType);
        [OperationContract(AsyncPattern = true, Action = "http://tempuri.org/IAFServer/FindTransferAttributes", ReplyAction = "http://tempuri.org/IAFServer/FindTransferAttributesResponse")]
        IAsyncResult BeginFindTransferAttributes(int clientVersion, dcObjectIdentity parent, byte searchMode, dcQueryOptions queryOptions, DateTime startTime, DateTime endTime, dcObjectIdentity sourceID, dcObjectIdentity destinationID, string nameFilter, Guid CategoryID, Guid TemplateID, string queryStringAttribute, Guid attributeCategoryID, TypeCode attributeType, AsyncCallback callback, object asyncState);
        dcAttributeID[] EndFindTransferAttributes(out dcServerError err, IAsyncResult result);

        [OperationContract(Action = "http://tempuri.org/IAFServer/FindTransferAttributes2", ReplyAction = "http://tempuri.org/IAFServer/FindTransferAttributes2Response")]
        dcAttributeID[] FindTransferAttributes2(out dcServerError err, int clientVersion, dcObjectIdentity parent, byte searchMode, dcQueryOptions queryOptions, DateTime startTime, DateTime endTime, dcObjectIdentity sourceID, dcObjectIdentity destinationID, string nameFilter, Guid CategoryID, Guid TemplateID, string queryStringAttribute, Guid attributeCategoryID, TypeCode attributeType, string queryStringElementDescription, string queryStringAttributeDescription);
        [OperationContract(AsyncPattern = true, Action = "http://tempuri.org/IAFServer/FindTransferAttributes2", ReplyAction = "http://tempuri.org/IAFServer/FindTransferAttributes2Response")]
        IAsyncResult BeginFindTransferAttributes2(int clientVersion, dcObjectIdentity parent, byte searchMode, dcQueryOptions queryOptions, DateTime startTime, DateTime endTime, dcObjectIdentity sourceID, dcObjectIdentity destinationID, string nameFilter, Guid CategoryID, Guid TemplateID, string queryStringAttribute, Guid attributeCategoryID, TypeCode attributeType, string queryStringElementDescription, string queryStringAttributeDescription, AsyncCallback callback, object asyncState);
        dcAttributeID[] EndFindTransferAttributes2(out dcServerError err, IAsyncResult result);

        [OperationContract(Action = "http://tempuri.org/IAFServer/GetUOMDatabase", ReplyAction = "http://tempuri.org/IAFServer/GetUOMDatabaseResponse")]
        dcUOMDatabase GetUOMDatabase(out dcServerError err, int clientVersion, dcObjectIdentity objectID, bool checkOut, string machineName);
        [OperationContract(AsyncPattern = true, Action = "http://tempuri.org/IAFServer/GetUOMDatabase", ReplyAction = "http://tempuri.org/IAFServer/GetUOMDatabaseResponse")]
        IAsyncResult BeginGetUOMDatabase(int clientVersion, dcObjectIdentity objectID, bool checkOut, string machineName, AsyncCallback callback, object asyncState);
        dcUOMDatabase EndGetUOMDatabase(out dcServerError err, IAsyncResult result);

        [OperationContract(Action = "http://tempuri.org/IAFServer/GetReferenceTypeHeaders", ReplyAction = "http://tempuri.org/IAFServer/GetReferenceTypeHeadersResponse")]
        dcReferenceTypeHeader[] GetReferenceTypeHeaders(out dcServerError err, int clientVersion, dcObjectIdentity[] objectIDs);
        [OperationContract(AsyncPattern = true, Action = "http://tempuri.org/IAFServer/GetReferenceTypeHeaders", ReplyAction = "http://tempuri.org/IAFServer/GetReferenceTypeHeadersResponse")]
        IAsyncResult BeginGetReferenceTypeHeaders(int clientVersion, dcObjectIdentity[] objectIDs, AsyncCallback callback, object asyncState);
        dcReferenceTypeHeader[] EndGetReferenceTypeHeaders(out dcServerError err, IAsyncResult result);

        [OperationContract(Action = "http://tempuri.org/IAFServer/ApplyChangesReferenceType", ReplyAction = "http://tempuri.org/IAFServer/ApplyChangesReferenceTypeResponse")]
        int[] ApplyChangesReferenceType(out dcServerError err, int clientVersion, dcReferenceType[] changed, dcObjectIdentity[] deleted, string machineName);
        [OperationContract(AsyncPattern = true, Action = "http://tempuri.org/IAFServer/ApplyChangesReferenceType", ReplyAction = "http://tempuri.org/IAFServer/ApplyChangesReferenceTypeResponse")]
        IAsyncResult BeginApplyChangesReferenceType(int clientVersion, dcReferenceType[] changed, dcObjectIdentity[] deleted, string machineName, AsyncCallback callback, object asyncState);
        int[] EndApplyChangesReferenceType(out dcServerError err, IAsyncResult result);

        [OperationContract(Action = "http://tempuri.org/IAFServer/CheckInReferenceType", ReplyAction = "http://tempuri.org/IAFServer/CheckInReferenceTypeResponse")]
        int[] CheckInReferenceType(out dcServerError err, int clientVersion, dcReferenceType[] changed, dcObjectIdentity[] deleted, string machineName);
        [OperationContract(AsyncPattern = true, Action = "http://tempuri.org/IAFServer/CheckInReferenceType", ReplyAction = "http://tempuri.org/IAFServer/CheckInReferenceTypeResponse")]
        IAsyncResult BeginCheckInReferenceType(int clientVersion, dcReferenceType[] changed, dcObjectIdentity[] deleted, string machineName, AsyncCallback callback, object asyncState);
        int[] EndCheckInReferenceType(out dcServerError err, IAsyncResult result);

        [OperationContract(Action = "http://tempuri.org/IAFServer/GetReferenceTypeList", ReplyAction = "http://tempuri.org/IAFServer/GetReferenceTypeListResponse")]
        dcReferenceTypeHeader[] GetReferenceTypeList(out bool bFullUpdate, out DateTime returnTime, out dcServerError err, int clientVersion, dcObjectIdentity parent, DateTime sinceTime, dcQueryOptions query);
        [OperationContract(AsyncPattern = true, Action = "http://tempuri.org/IAFServer/GetReferenceTypeList", ReplyAction = "http://tempuri.org/IAFServer/GetReferenceTypeListResponse")]
        IAsyncResult BeginGetReferenceTypeList(int clientVersion, dcObjectIdentity parent, DateTime sinceTime, dcQueryOptions query, AsyncCallback callback, object asyncState);
        dcReferenceTypeHeader[] EndGetReferenceTypeList(out bool bFullUpdate, out DateTime returnTime, out dcServerError err, IAsyncResult result);

        [OperationContract(Action = "http://tempuri.org/IAFServer/FindReferenceTypes", ReplyAction = "http://tempuri.org/IAFServer/FindReferenceTypesResponse")]
        dcReferenceTypeHeader[] FindReferenceTypes(out dcServerError err, int clientVersion, dcObjectIdentity rootObject, string queryString, int fields, dcQueryOptions query);
        [OperationContract(AsyncPattern = true, Action = "http://tempuri.org/IAFServer/FindReferenceTypes", ReplyAction = "http://tempuri.org/IAFServer/FindReferenceTypesResponse")]
        IAsyncResult BeginFindReferenceTypes(int clientVersion, dcObjectIdentity rootObject, string queryString, int fields, dcQueryOptions query, AsyncCallback callback, object asyncState);
        dcReferenceTypeHeader[] EndFindReferenceTypes(out dcServerError err, IAsyncResult result);

        [OperationContract(Action = "http://tempuri.org/IAFServer/SearchRefresh", ReplyAction = "http://tempuri.org/IAFServer/SearchRefreshResponse")]
        dcServerError SearchRefresh(int clientVersion, dcSearchOptions options);
        [OperationContract(AsyncPattern = true, Action = "http://tempuri.org/IAFServer/SearchRefresh", ReplyAction = "http://tempuri.org/IAFServer/SearchRefreshResponse")]
        IAsyncResult BeginSearchRefresh(int clientVersion, dcSearchOptions options, AsyncCallback callback, object asyncState);
        dcServerError EndSearchRefresh(IAsyncResult result);

        [OperationContract(Action = "http://tempuri.org/IAFServer/SearchTotalCount", ReplyAction = "http://tempuri.org/IAFServer/SearchTotalCountResponse")]
        int SearchTotalCount(out dcServerError err, int clientVersion, dcObjectIdentity database, dcSearchOptions options, byte type, dcSearchToken[] tokens);
        [OperationContract(AsyncPattern = true, Action = "http://tempuri.org/IAFServer/SearchTotalCount", ReplyAction = "http://tempuri.org/IAFServer/SearchTotalCountResponse")]
        IAsyncResult BeginSearchTotalCount(int clientVersion, dcObjectIdentity database, dcSearchOptions options, byte type, dcSearchToken[] tokens, AsyncCallback callback, object asyncState);
        int EndSearchTotalCount(out dcServerError err, IAsyncResult result);

        [OperationContract(Action = "http://tempuri.org/IAFServer/SearchObjectIds", ReplyAction = "http://tempuri.org/IAFServer/SearchObjectIdsResponse")]
        Guid[] SearchObjectIds(out dcServerError err, out Guid[] nonCapturedValueIds, out bool lastPage, int clientVersion, dcObjectIdentity database, dcSearchOptions options, byte type, dcSearchToken[] tokens);
        [OperationContract(AsyncPattern = true, Action = "http://tempuri.org/IAFServer/SearchObjectIds", ReplyAction = "http://tempuri.org/IAFServer/SearchObjectIdsResponse")]
        IAsyncResult BeginSearchObjectIds(int clientVersion, dcObjectIdentity database, dcSearchOptions options, byte type, dcSearchToken[] tokens, AsyncCallback callback, object asyncState);
        Guid[] EndSearchObjectIds(out dcServerError err, out Guid[] nonCapturedValueIds, out bool lastPage, IAsyncResult result);

        [OperationContract(Action = "http://tempuri.org/IAFServer/SearchObjectIds2", ReplyAction = "http://tempuri.org/IAFServer/SearchObjectIds2Response")]
        Guid[] SearchObjectIds2(out dcServerError err, out Guid[] nonCapturedValueIds, out bool lastPage, int clientVersion, dcObjectIdentity database, dcSearchOptions options, byte type, dcSearchToken[] tokens, bool fullLoad);
        [OperationContract(AsyncPattern = true, Action = "http://tempuri.org/IAFServer/SearchObjectIds2", ReplyAction = "http://tempuri.org/IAFServer/SearchObjectIds2Response")]
        IAsyncResult BeginSearchObjectIds2(int clientVersion, dcObjectIdentity database, dcSearchOptions options, byte type, dcSearchToken[] tokens, bool fullLoad, AsyncCallback callback, object asyncState);
        Guid[] EndSearchObjectIds2(out dcServerError err, out Guid[] nonCapturedValueIds, out bool lastPage, IAsyncResult result);

        [OperationContract(Action = "http://tempuri.org/IAFServer/SearchObjectIds3", ReplyAction = "http://tempuri.org/IAFServer/SearchObjectIds3Response")]
        Guid[] SearchObjectIds3(out dcServerError err, out Guid[][] nonCapturedValueIds, out bool lastPage, int clientVersion, dcObjectIdentity database, dcSearchOptions options, byte type, dcSearchToken[] tokens, bool fullLoad);
        [OperationContract(AsyncPattern = true, Action = "http://tempuri.org/IAFServer/SearchObjectIds3", ReplyAction = "http://tempuri.org/IAFServer/SearchObjectIds3Response")]
        IAsyncResult BeginSearchObjectIds3(int clientVersion, dcObjectIdentity database, dcSearchOptions options, byte type, dcSearchToken[] tokens, bool fullLoad, AsyncCallback callback, object asyncState);
        Guid[] EndSearchObjectIds3(out dcServerError err, out Guid[][] nonCapturedValueIds, out bool lastPage, IAsyncResult result);

        [OperationContract(Action = "http://tempuri.org/IAFServer/SearchObjectFields", ReplyAction = "http://tempuri.org/IAFServer/SearchObjectFieldsResponse")]
        dcObjectFieldResults SearchObjectFields(out dcServerError err, out Guid[] nonCapturedValueIds, out bool lastPage, int clientVersion, dcObjectIdentity database, dcSearchOptions options, byte type, dcSearchToken[] tokens, dcObjectFieldToken[] fieldTokens);
        [OperationContract(AsyncPattern = true, Action = "http://tempuri.org/IAFServer/SearchObjectFields", ReplyAction = "http://tempuri.org/IAFServer/SearchObjectFieldsResponse")]
        IAsyncResult BeginSearchObjectFields(int clientVersion, dcObjectIdentity database, dcSearchOptions options, byte type, dcSearchToken[] tokens, dcObjectFieldToken[] fieldTokens, AsyncCallback callback, object asyncState);
        dcObjectFieldResults EndSearchObjectFields(out dcServerError err, out Guid[] nonCapturedValueIds, out bool lastPage, IAsyncResult result);

        [OperationContract(Action = "http://tempuri.org/IAFServer/SearchObjectFields2", ReplyAction = "http://tempuri.org/IAFServer/SearchObjectFields2Response")]
        dcObjectFieldResults SearchObjectFields2(out dcServerError err, out Guid[][] nonCapturedValueIds, out bool lastPage, int clientVersion, dcObjectIdentity database, dcSearchOptions options, byte type, dcSearchToken[] tokens, dcObjectFieldToken[] fieldTokens);
        [OperationContract(AsyncPattern = true, Action = "http://tempuri.org/IAFServer/SearchObjectFields2", ReplyAction = "http://tempuri.org/IAFServer/SearchObjectFields2Response")]
        IAsyncResult BeginSearchObjectFields2(int clientVersion, dcObjectIdentity database, dcSearchOptions options, byte type, dcSearchToken[] tokens, dcObjectFieldToken[] fieldTokens, AsyncCallback callback, object asyncState);
        dcObjectFieldResults EndSearchObjectFields2(out dcServerError err, out Guid[][] nonCapturedValueIds, out bool lastPage, IAsyncResult result);

        [OperationContract(Action = "http://tempuri.org/IAFServer/SearchAnalysisTemplates", ReplyAction = "http://tempuri.org/IAFServer/SearchAnalysisTemplatesResponse")]
        dcAnalysisTemplateHeader[] SearchAnalysisTemplates(out dcServerError err, out bool lastPage, int clientVersion, dcObjectIdentity database, dcSearchOptions options, dcSearchToken[] searchQueries);
        [OperationContract(AsyncPattern = true, Action = "http://tempuri.org/IAFServer/SearchAnalysisTemplates", ReplyAction = "http://tempuri.org/IAFServer/SearchAnalysisTemplatesResponse")]
        IAsyncResult BeginSearchAnalysisTemplates(int clientVersion, dcObjectIdentity database, dcSearchOptions options, dcSearchToken[] searchQueries, AsyncCallback callback, object asyncState);
        dcAnalysisTemplateHeader[] EndSearchAnalysisTemplates(out dcServerError err, out bool lastPage, IAsyncResult result);

        [OperationContract(Action = "http://tempuri.org/IAFServer/SearchAnalyses", ReplyAction = "http://tempuri.org/IAFServer/SearchAnalysesResponse")]
        dcAnalysisHeader[] SearchAnalyses(out dcServerError err, out bool lastPage, int clientVersion, dcObjectIdentity database, dcSearchOptions options, dcSearchToken[] tokens);
        [OperationContract(AsyncPattern = true, Action = "http://tempuri.org/IAFServer/SearchAnalyses", ReplyAction = "http://tempuri.org/IAFServer/SearchAnalysesResponse")]
        IAsyncResult BeginSearchAnalyses(int clientVersion, dcObjectIdentity database, dcSearchOptions options, dcSearchToken[] tokens, AsyncCallback callback, object asyncState);
        dcAnalysisHeader[] EndSearchAnalyses(out dcServerError err, out bool lastPage, IAsyncResult result);

        [OperationContract(Action = "http://tempuri.org/IAFServer/SearchAttributes", ReplyAction = "http://tempuri.org/IAFServer/SearchAttributesResponse")]
        dcAttributeID[] SearchAttributes(out dcServerError err, out bool lastPage, int clientVersion, dcObjectIdentity database, dcSearchOptions options, dcSearchToken[] tokens);
        [OperationContract(AsyncPattern = true, Action = "http://tempuri.org/IAFServer/SearchAttributes", ReplyAction = "http://tempuri.org/IAFServer/SearchAttributesResponse")]
        IAsyncResult BeginSearchAttributes(int clientVersion, dcObjectIdentity database, dcSearchOptions options, dcSearchToken[] tokens, AsyncCallback callback, object asyncState);
        dcAttributeID[] EndSearchAttributes(out dcServerError err, out bool lastPage, IAsyncResult result);

        [OperationContract(Action = "http://tempuri.org/IAFServer/SearchCases", ReplyAction = "http://tempuri.org/IAFServer/SearchCasesResponse")]
        dcCaseHeader[] SearchCases(out dcServerError err, out bool lastPage, int clientVersion, dcObjectIdentity database, dcSearchOptions options, dcSearchToken[] tokens);
        [OperationContract(AsyncPattern = true, Action = "http://tempuri.org/IAFServer/SearchCases", ReplyAction = "http://tempuri.org/IAFServer/SearchCasesResponse")]
        IAsyncResult BeginSearchCases(int clientVersion, dcObjectIdentity database, dcSearchOptions options, dcSearchToken[] tokens, AsyncCallback callback, object asyncState);
        dcCaseHeader[] EndSearchCases(out dcServerError err, out bool lastPage, IAsyncResult result);

        [OperationContract(Action = "http://tempuri.org/IAFServer/SearchElements", ReplyAction = "http://tempuri.org/IAFServer/SearchElementsResponse")]
        dcElementHeader[] SearchElements(out dcServerError err, out bool lastPage, int clientVersion, dcObjectIdentity database, dcSearchOptions options, dcSearchToken[] tokens);
        [OperationContract(AsyncPattern = true, Action = "http://tempuri.org/IAFServer/SearchElements", ReplyAction = "http://tempuri.org/IAFServer/SearchElementsResponse")]
        IAsyncResult BeginSearchElements(int clientVersion, dcObjectIdentity database, dcSearchOptions options, dcSearchToken[] tokens, AsyncCallback callback, object asyncState);
        dcElementHeader[] EndSearchElements(out dcServerError err, out bool lastPage, IAsyncResult result);

        [OperationContract(Action = "http://tempuri.org/IAFServer/SearchEventFrames", ReplyAction = "http://tempuri.org/IAFServer/SearchEventFramesResponse")]
        dcEventFrameHeader[] SearchEventFrames(out dcServerError err, out bool lastPage, int clientVersion, dcObjectIdentity database, dcSearchOptions options, dcSearchToken[] tokens);
        [OperationContract(AsyncPattern = true, Action = "http://tempuri.org/IAFServer/SearchEventFrames", ReplyAction = "http://tempuri.org/IAFServer/SearchEventFramesResponse")]
        IAsyncResult BeginSearchEventFrames(int clientVersion, dcObjectIdentity database, dcSearchOptions options, dcSearchToken[] tokens, AsyncCallback callback, object asyncState);
        dcEventFrameHeader[] EndSearchEventFrames(out dcServerError err, out bool lastPage, IAsyncResult result);

        [OperationContract(Action = "http://tempuri.org/IAFServer/SearchNotificationRuleTemplates", ReplyAction = "http://tempuri.org/IAFServer/SearchNotificationRuleTemplatesResponse")]
        dcNotificationRuleTemplateHeader[] SearchNotificationRuleTemplates(out dcServerError err, out bool lastPage, int clientVersion, dcObjectIdentity database, dcSearchOptions options, dcSearchToken[] searchQueries);
        [OperationContract(AsyncPattern = true, Action = "http://tempuri.org/IAFServer/SearchNotificationRuleTemplates", ReplyAction = "http://tempuri.org/IAFServer/SearchNotificationRuleTemplatesResponse")]
        IAsyncResult BeginSearchNotificationRuleTemplates(int clientVersion, dcObjectIdentity database, dcSearchOptions options, dcSearchToken[] searchQueries, AsyncCallback callback, object asyncState);
        dcNotificationRuleTemplateHeader[] EndSearchNotificationRuleTemplates(out dcServerError err, out bool lastPage, IAsyncResult result);

        [OperationContract(Action = "http://tempuri.org/IAFServer/SearchNotificationRules", ReplyAction = "http://tempuri.org/IAFServer/SearchNotificationRulesResponse")]
        dcNotificationRuleHeader[] SearchNotificationRules(out dcServerError err, out bool lastPage, int clientVersion, dcObjectIdentity database, dcSearchOptions options, dcSearchToken[] tokens);
        [OperationContract(AsyncPattern = true, Action = "http://tempuri.org/IAFServer/SearchNotificationRules", ReplyAction = "http://tempuri.org/IAFServer/SearchNotificationRulesResponse")]
        IAsyncResult BeginSearchNotificationRules(int clientVersion, dcObjectIdentity database, dcSearchOptions options, dcSearchToken[] tokens, AsyncCallback callback, object asyncState);
        dcNotificationRuleHeader[] EndSearchNotificationRules(out dcServerError err, out bool lastPage, IAsyncResult result);

        [OperationContract(Action = "http://tempuri.org/IAFServer/SearchTransfers", ReplyAction = "http://tempuri.org/IAFServer/SearchTransfersResponse")]
        dcTransferHeader[] SearchTransfers(out dcServerError err, out bool lastPage, int clientVersion, dcObjectIdentity database, dcSearchOptions options, dcSearchToken[] tokens);
        [OperationContract(AsyncPattern = true, Action = "http://tempuri.org/IAFServer/SearchTransfers", ReplyAction = "http://tempuri.org/IAFServer/SearchTransfersResponse")]
        IAsyncResult BeginSearchTransfers(int clientVersion, dcObjectIdentity database, dcSearchOptions options, dcSearchToken[] tokens, AsyncCallback callback, object asyncState);
        dcTransferHeader[] EndSearchTransfers(out dcServerError err, out bool lastPage, IAsyncResult result);

        [OperationContract(Action = "http://tempuri.org/IAFServer/SearchNotificationContactTemplates", ReplyAction = "http://tempuri.org/IAFServer/SearchNotificationContactTemplatesResponse")]
        dcNotificationContactTemplateHeader[] SearchNotificationContactTemplates(out dcServerError err, out bool lastPage, int clientVersion, dcSearchOptions options, dcSearchToken[] tokens);
        [OperationContract(AsyncPattern = true, Action = "http://tempuri.org/IAFServer/SearchNotificationContactTemplates", ReplyAction = "http://tempuri.org/IAFServer/SearchNotificationContactTemplatesResponse")]
        IAsyncResult BeginSearchNotificationContactTemplates(int clientVersion, dcSearchOptions options, dcSearchToken[] tokens, AsyncCallback callback, object asyncState);
        dcNotificationContactTemplateHeader[] EndSearchNotificationContactTemplates(out dcServerError err, out bool lastPage, IAsyncResult result);

        [OperationContract(Action = "http://tempuri.org/IAFServer/ApplyChangesSecurityIdentity", ReplyAction = "http://tempuri.org/IAFServer/ApplyChangesSecurityIdentityResponse")]
        int[] ApplyChangesSecurityIdentity(out dcServerError err, int clientVersion, dcSecurityIdentity[] changed, dcObjectIdentity[] deleted, string machineName);
        [OperationContract(AsyncPattern = true, Action = "http://tempuri.org/IAFServer/ApplyChangesSecurityIdentity", ReplyAction = "http://tempuri.org/IAFServer/ApplyChangesSecurityIdentityResponse")]
        IAsyncResult BeginApplyChangesSecurityIdentity(int clientVersion, dcSecurityIdentity[] changed, dcObjectIdentity[] deleted, string machineName, AsyncCallback callback, object asyncState);
        int[] EndApplyChangesSecurityIdentity(out dcServerError err, IAsyncResult result);

        [OperationContract(Action = "http://tempuri.org/IAFServer/CheckInSecurityIdentity", ReplyAction = "http://tempuri.org/IAFServer/CheckInSecurityIdentityResponse")]
        int[] CheckInSecurityIdentity(out dcServerError err, int clientVersion, dcSecurityIdentity[] changed, dcObjectIdentity[] deleted, string machineName);
        [OperationContract(AsyncPattern = true, Action = "http://tempuri.org/IAFServer/CheckInSecurityIdentity", ReplyAction = "http://tempuri.org/IAFServer/CheckInSecurityIdentityResponse")]
        IAsyncResult BeginCheckInSecurityIdentity(int clientVersion, dcSecurityIdentity[] changed, dcObjectIdentity[] deleted, string machineName, AsyncCallback callback, object asyncState);
        int[] EndCheckInSecurityIdentity(out dcServerError err, IAsyncResult result);

        [OperationContract(Action = "http://tempuri.org/IAFServer/GetSecurityIdentity", ReplyAction = "http://tempuri.org/IAFServer/GetSecurityIdentityResponse")]
        dcSecurityIdentity GetSecurityIdentity(out dcServerError err, int clientVersion, dcObjectIdentity objectID, bool checkOut, string machineName);
        [OperationContract(AsyncPattern = true, Action = "http://tempuri.org/IAFServer/GetSecurityIdentity", ReplyAction = "http://tempuri.org/IAFServer/GetSecurityIdentityResponse")]
        IAsyncResult BeginGetSecurityIdentity(int clientVersion, dcObjectIdentity objectID, bool checkOut, string machineName, AsyncCallback callback, object asyncState);
        dcSecurityIdentity EndGetSecurityIdentity(out dcServerError err, IAsyncResult result);

        [OperationContract(Action = "http://tempuri.org/IAFServer/GetSecurityIdentities", ReplyAction = "http://tempuri.org/IAFServer/GetSecurityIdentitiesResponse")]
        dcSecurityIdentity[] GetSecurityIdentities(out dcServerError err, int clientVersion, dcObjectIdentity[] objectIDs, bool checkOut, string machineName);
        [OperationContract(AsyncPattern = true, Action = "http://tempuri.org/IAFServer/GetSecurityIdentities", ReplyAction = "http://tempuri.org/IAFServer/GetSecurityIdentitiesResponse")]
        IAsyncResult BeginGetSecurityIdentities(int clientVersion, dcObjectIdentity[] objectIDs, bool checkOut, string machineName, AsyncCallback callback, object asyncState);
        dcSecurityIdentity[] EndGetSecurityIdentities(out dcServerError err, IAsyncResult result);

        [OperationContract(Action = "http://tempuri.org/IAFServer/GetSecurityIdentityList", ReplyAction = "http://tempuri.org/IAFServer/GetSecurityIdentityListResponse")]
        dcSecurityIdentity[] GetSecurityIdentityList(out dcServerError err, int clientVersion);
        [OperationContract(AsyncPattern = true, Action = "http://tempuri.org/IAFServer/GetSecurityIdentityList", ReplyAction = "http://tempuri.org/IAFServer/GetSecurityIdentityListResponse")]
        IAsyncResult BeginGetSecurityIdentityList(int clientVersion, AsyncCallback callback, object asyncState);
        dcSecurityIdentity[] EndGetSecurityIdentityList(out dcServerError err, IAsyncResult result);

        [OperationContract(Action = "http://tempuri.org/IAFServer/FindSecurityIdentities", ReplyAction = "http://tempuri.org/IAFServer/FindSecurityIdentitiesResponse")]
        dcSecurityIdentity[] FindSecurityIdentities(out dcServerError err, int clientVersion, dcObjectIdentity rootObject, string queryString, int fields, dcQueryOptions query);
        [OperationContract(AsyncPattern = true, Action = "http://tempuri.org/IAFServer/FindSecurityIdentities", ReplyAction = "http://tempuri.org/IAFServer/FindSecurityIdentitiesResponse")]
        IAsyncResult BeginFindSecurityIdentities(int clientVersion, dcObjectIdentity rootObject, string queryString, int fields, dcQueryOptions query, AsyncCallback callback, object asyncState);
        dcSecurityIdentity[] EndFindSecurityIdentities(out dcServerError err, IAsyncResult result);

        [OperationContract(Action = "http://tempuri.org/IAFServer/ApplyChangesSecurityMapping", ReplyAction = "http://tempuri.org/IAFServer/ApplyChangesSecurityMappingResponse")]
        int[] ApplyChangesSecurityMapping(out dcServerError err, int clientVersion, dcSecurityMapping[] changed, dcObjectIdentity[] deleted, string machineName);
        [OperationContract(AsyncPattern = true, Action = "http://tempuri.org/IAFServer/ApplyChangesSecurityMapping", ReplyAction = "http://tempuri.org/IAFServer/ApplyChangesSecurityMappingResponse")]
        IAsyncResult BeginApplyChangesSecurityMapping(int clientVersion, dcSecurityMapping[] changed, dcObjectIdentity[] deleted, string machineName, AsyncCallback callback, object asyncState);
        int[] EndApplyChangesSecurityMapping(out dcServerError err, IAsyncResult result);

        [OperationContract(Action = "http://tempuri.org/IAFServer/SetSD_Bulk", ReplyAction = "http://tempuri.org/IAFServer/SetSD_BulkResponse")]
        Guid[] SetSD_Bulk(out dcServerError err, int clientVersion, dcObjectIdentity[] objectIDs, byte[] securityItems, string securityDescriptor, byte operation, bool applyToChildren);
        [OperationContract(AsyncPattern = true, Action = "http://tempuri.org/IAFServer/SetSD_Bulk", ReplyAction = "http://tempuri.org/IAFServer/SetSD_BulkResponse")]
        IAsyncResult BeginSetSD_Bulk(int clientVersion, dcObjectIdentity[] objectIDs, byte[] securityItems, string securityDescriptor, byte operation, bool applyToChildren, AsyncCallback callback, object asyncState);
        Guid[] EndSetSD_Bulk(out dcServerError err, IAsyncResult result);

        [OperationContract(Action = "http://tempuri.org/IAFServer/GetUserTable", ReplyAction = "http://tempuri.org/IAFServer/GetUserTableResponse")]
        dcUser[] GetUserTable(out dcServerError err, int clientVersion);
        [OperationContract(AsyncPattern = true, Action = "http://tempuri.org/IAFServer/GetUserTable", ReplyAction = "http://tempuri.org/IAFServer/GetUserTableResponse")]
        IAsyncResult BeginGetUserTable(int clientVersion, AsyncCallback callback, object asyncState);
        dcUser[] EndGetUserTable(out dcServerError err, IAsyncResult result);

        [OperationContract(Action = "http://tempuri.org/IAFServer/SetOwner", ReplyAction = "http://tempuri.org/IAFServer/SetOwnerResponse")]
        int SetOwner(out dcServerError err, int clientVersion, byte objectType, Guid objectId, string userName, byte[] usersid);
        [OperationContract(AsyncPattern = true, Action = "http://tempuri.org/IAFServer/SetOwner", ReplyAction = "http://tempuri.org/IAFServer/SetOwnerResponse")]
        IAsyncResult BeginSetOwner(int clientVersion, byte objectType, Guid objectId, string userName, byte[] usersid, AsyncCallback callback, object asyncState);
        int EndSetOwner(out dcServerError err, IAsyncResult result);

        [OperationContract(Action = "http://tempuri.org/IAFServer/UndoCheckOut", ReplyAction = "http://tempuri.org/IAFServer/UndoCheckOutResponse")]
        dcServerError UndoCheckOut(int clientVersion, dcObjectIdentity undoCheckOutObject, bool forceUndoCheckOut);
        [OperationContract(AsyncPattern = true, Action = "http://tempuri.org/IAFServer/UndoCheckOut", ReplyAction = "http://tempuri.org/IAFServer/UndoCheckOutResponse")]
        IAsyncResult BeginUndoCheckOut(int clientVersion, dcObjectIdentity undoCheckOutObject, bool forceUndoCheckOut, AsyncCallback callback, object asyncState);
        dcServerError EndUndoCheckOut(IAsyncResult result);

        [OperationContract(Action = "http://tempuri.org/IAFServer/ReserveName", ReplyAction = "http://tempuri.org/IAFServer/ReserveNameResponse")]
        string ReserveName(out dcServerError err, int clientVersion, Guid parentKey, byte type, string baseName);
        [OperationContract(AsyncPattern = true, Action = "http://tempuri.org/IAFServer/ReserveName", ReplyAction = "http://tempuri.org/IAFServer/ReserveNameResponse")]
        IAsyncResult BeginReserveName(int clientVersion, Guid parentKey, byte type, string baseName, AsyncCallback callback, object asyncState);
        string EndReserveName(out dcServerError err, IAsyncResult result);

        [OperationContract(Action = "http://tempuri.org/IAFServer/GetVersions", ReplyAction = "http://tempuri.org/IAFServer/GetVersionsResponse")]
        dcVersion[] GetVersions(out dcServerError err, int clientVersion, dcObjectIdentity objectID);
        [OperationContract(AsyncPattern = true, Action = "http://tempuri.org/IAFServer/GetVersions", ReplyAction = "http://tempuri.org/IAFServer/GetVersionsResponse")]
        IAsyncResult BeginGetVersions(int clientVersion, dcObjectIdentity objectID, AsyncCallback callback, object asyncState);
        dcVersion[] EndGetVersions(out dcServerError err, IAsyncResult result);

        [OperationContract(Action = "http://tempuri.org/IAFServer/DeleteVersion", ReplyAction = "http://tempuri.org/IAFServer/DeleteVersionResponse")]
        bool DeleteVersion(out dcServerError err, int clientVersion, dcObjectIdentity myObject, Guid VersionID);
        [OperationContract(AsyncPattern = true, Action = "http://tempuri.org/IAFServer/DeleteVersion", ReplyAction = "http://tempuri.org/IAFServer/DeleteVersionResponse")]
        IAsyncResult BeginDeleteVersion(int clientVersion, dcObjectIdentity myObject, Guid VersionID, AsyncCallback callback, object asyncState);
        bool EndDeleteVersion(out dcServerError err, IAsyncResult result);

        [OperationContract(Action = "http://tempuri.org/IAFServer/CheckIn", ReplyAction = "http://tempuri.org/IAFServer/CheckInResponse")]
        bool CheckIn(out dcServerError err, int clientVersion, dcObjectIdentity[] checkInObjects, string machineName);
        [OperationContract(AsyncPattern = true, Action = "http://tempuri.org/IAFServer/CheckIn", ReplyAction = "http://tempuri.org/IAFServer/CheckInResponse")]
        IAsyncResult BeginCheckIn(int clientVersion, dcObjectIdentity[] checkInObjects, string machineName, AsyncCallback callback, object asyncState);
        bool EndCheckIn(out dcServerError err, IAsyncResult result);

        [OperationContract(Action = "http://tempuri.org/IAFServer/GetObjectCounts", ReplyAction = "http://tempuri.org/IAFServer/GetObjectCountsResponse")]
        dcObjectCount[] GetObjectCounts(out dcServerError err, int clientVersion, dcObjectIdentity objectID);
        [OperationContract(AsyncPattern = true, Action = "http://tempuri.org/IAFServer/GetObjectCounts", ReplyAction = "http://tempuri.org/IAFServer/GetObjectCountsResponse")]
        IAsyncResult BeginGetObjectCounts(int clientVersion, dcObjectIdentity objectID, AsyncCallback callback, object asyncState);
        dcObjectCount[] EndGetObjectCounts(out dcServerError err, IAsyncResult result);

        [OperationContract(Action = "http://tempuri.org/IAFServer/Unlock", ReplyAction = "http://tempuri.org/IAFServer/UnlockResponse")]
        dcServerError Unlock(int clientVersion, dcObjectIdentity objectID);
        [OperationContract(AsyncPattern = true, Action = "http://tempuri.org/IAFServer/Unlock", ReplyAction = "http://tempuri.org/IAFServer/UnlockResponse")]
        IAsyncResult BeginUnlock(int clientVersion, dcObjectIdentity objectID, AsyncCallback callback, object asyncState);
        dcServerError EndUnlock(IAsyncResult result);

        [OperationContract(Action = "http://tempuri.org/IAFServer/GetSystemVersions", ReplyAction = "http://tempuri.org/IAFServer/GetSystemVersionsResponse")]
        bool GetSystemVersions(out int[] compatibilityNumbers, out string[] VersionStrings, out int errNumber, int clientVersion);
        [OperationContract(AsyncPattern = true, Action = "http://tempuri.org/IAFServer/GetSystemVersions", ReplyAction = "http://tempuri.org/IAFServer/GetSystemVersionsResponse")]
        IAsyncResult BeginGetSystemVersions(int clientVersion, AsyncCallback callback, object asyncState);
        bool EndGetSystemVersions(out int[] compatibilityNumbers, out string[] VersionStrings, out int errNumber, IAsyncResult result);

        [OperationContract(Action = "http://tempuri.org/IAFServer/GetSystem", ReplyAction = "http://tempuri.org/IAFServer/GetSystemResponse")]
        dcSystem GetSystem(out dcServerError err, int clientVersion, dcObjectIdentity system);
        [OperationContract(AsyncPattern = true, Action = "http://tempuri.org/IAFServer/GetSystem", ReplyAction = "http://tempuri.org/IAFServer/GetSystemResponse")]
        IAsyncResult BeginGetSystem(int clientVersion, dcObjectIdentity system, AsyncCallback callback, object asyncState);
        dcSystem EndGetSystem(out dcServerError err, IAsyncResult result);

        [OperationContract(Action = "http://tempuri.org/IAFServer/ApplyChangesSystem", ReplyAction = "http://tempuri.org/IAFServer/ApplyChangesSystemResponse")]
        dcServerError ApplyChangesSystem(int clientVersion, dcSystem system, string machineName);
        [OperationContract(AsyncPattern = true, Action = "http://tempuri.org/IAFServer/ApplyChangesSystem", ReplyAction = "http://tempuri.org/IAFServer/ApplyChangesSystemResponse")]
        IAsyncResult BeginApplyChangesSystem(int clientVersion, dcSystem system, string machineName, AsyncCallback callback, object asyncState);
        dcServerError EndApplyChangesSystem(IAsyncResult result);

        [OperationContract(Action = "http://tempuri.org/IAFServer/CheckInSystem", ReplyAction = "http://tempuri.org/IAFServer/CheckInSystemResponse")]
        dcServerError CheckInSystem(int clientVersion, dcObjectIdentity checkInSystem1, string machineName);
        [OperationContract(AsyncPattern = true, Action = "http://tempuri.org/IAFServer/CheckInSystem", ReplyAction = "http://tempuri.org/IAFServer/CheckInSystemResponse")]
        IAsyncResult BeginCheckInSystem(int clientVersion, dcObjectIdentity checkInSystem, string machineName, AsyncCallback callback, object asyncState);
        dcServerError EndCheckInSystem(IAsyncResult result);

        [OperationContract(Action = "http://tempuri.org/IAFServer/SetADAccount", ReplyAction = "http://tempuri.org/IAFServer/SetADAccountResponse")]
        dcServerError SetADAccount(int clientVersion, string accountName, byte[] password);
        [OperationContract(AsyncPattern = true, Action = "http://tempuri.org/IAFServer/SetADAccount", ReplyAction = "http://tempuri.org/IAFServer/SetADAccountResponse")]
        IAsyncResult BeginSetADAccount(int clientVersion, string accountName, byte[] password, AsyncCallback callback, object asyncState);
        dcServerError EndSetADAccount(IAsyncResult result);

        [OperationContract(Action = "http://tempuri.org/IAFServer/GetReservedKeys", ReplyAction = "http://tempuri.org/IAFServer/GetReservedKeysResponse")]
        long GetReservedKeys(out dcServerError err, int clientVersion, int blocksize, byte identity);
        [OperationContract(AsyncPattern = true, Action = "http://tempuri.org/IAFServer/GetReservedKeys", ReplyAction = "http://tempuri.org/IAFServer/GetReservedKeysResponse")]
        IAsyncResult BeginGetReservedKeys(int clientVersion, int blocksize, byte identity, AsyncCallback callback, object asyncState);
        long EndGetReservedKeys(out dcServerError err, IAsyncResult result);

        [OperationContract(Action = "http://tempuri.org/IAFServer/GetRpcMetrics", ReplyAction = "http://tempuri.org/IAFServer/GetRpcMetricsResponse")]
        dcRpcMetric[] GetRpcMetrics(out dcServerError err, int clientVersion);
        [OperationContract(AsyncPattern = true, Action = "http://tempuri.org/IAFServer/GetRpcMetrics", ReplyAction = "http://tempuri.org/IAFServer/GetRpcMetricsResponse")]
        IAsyncResult BeginGetRpcMetrics(int clientVersion, AsyncCallback callback, object asyncState);
        dcRpcMetric[] EndGetRpcMetrics(out dcServerError err, IAsyncResult result);

        [OperationContract(Action = "http://tempuri.org/IAFServer/ExecuteCommand", ReplyAction = "http://tempuri.org/IAFServer/ExecuteCommandResponse")]
        string[] ExecuteCommand(out dcServerError err, int clientVersion, int command, string[] args);
        [OperationContract(AsyncPattern = true, Action = "http://tempuri.org/IAFServer/ExecuteCommand", ReplyAction = "http://tempuri.org/IAFServer/ExecuteCommandResponse")]
        IAsyncResult BeginExecuteCommand(int clientVersion, int command, string[] args, AsyncCallback callback, object asyncState);
        string[] EndExecuteCommand(out dcServerError err, IAsyncResult result);

        [OperationContract(Action = "http://tempuri.org/IAFServer/GetDiagnostics", ReplyAction = "http://tempuri.org/IAFServer/GetDiagnosticsResponse")]
        dcSystemDiagnostic[] GetDiagnostics(out dcServerError err, int clientVersion);
        [OperationContract(AsyncPattern = true, Action = "http://tempuri.org/IAFServer/GetDiagnostics", ReplyAction = "http://tempuri.org/IAFServer/GetDiagnosticsResponse")]
        IAsyncResult BeginGetDiagnostics(int clientVersion, AsyncCallback callback, object asyncState);
        dcSystemDiagnostic[] EndGetDiagnostics(out dcServerError err, IAsyncResult result);

        [OperationContract(Action = "http://tempuri.org/IAFServer/ClearChangeTables", ReplyAction = "http://tempuri.org/IAFServer/ClearChangeTablesResponse")]
        dcServerError ClearChangeTables(int clientVersion);
        [OperationContract(AsyncPattern = true, Action = "http://tempuri.org/IAFServer/ClearChangeTables", ReplyAction = "http://tempuri.org/IAFServer/ClearChangeTablesResponse")]
        IAsyncResult BeginClearChangeTables(int clientVersion, AsyncCallback callback, object asyncState);
        dcServerError EndClearChangeTables(IAsyncResult result);

        [OperationContract(Action = "http://tempuri.org/IAFServer/DeleteOrphans", ReplyAction = "http://tempuri.org/IAFServer/DeleteOrphansResponse")]
        dcServerError DeleteOrphans(int clientVersion, int delayMinutes);
        [OperationContract(AsyncPattern = true, Action = "http://tempuri.org/IAFServer/DeleteOrphans", ReplyAction = "http://tempuri.org/IAFServer/DeleteOrphansResponse")]
        IAsyncResult BeginDeleteOrphans(int clientVersion, int delayMinutes, AsyncCallback callback, object asyncState);
        dcServerError EndDeleteOrphans(IAsyncResult result);

        [OperationContract(Action = "http://tempuri.org/IAFServer/EnableExternalDataTables", ReplyAction = "http://tempuri.org/IAFServer/EnableExternalDataTablesResponse")]
        dcServerError EnableExternalDataTables(int clientVersion, bool enable);
        [OperationContract(AsyncPattern = true, Action = "http://tempuri.org/IAFServer/EnableExternalDataTables", ReplyAction = "http://tempuri.org/IAFServer/EnableExternalDataTablesResponse")]
        IAsyncResult BeginEnableExternalDataTables(int clientVersion, bool enable, AsyncCallback callback, object asyncState);
        dcServerError EndEnableExternalDataTables(IAsyncResult result);

        [OperationContract(Action = "http://tempuri.org/IAFServer/EnableExternalDataTablesAllowNonImpersonatedUsers", ReplyAction = "http://tempuri.org/IAFServer/EnableExternalDataTablesAllowNonImpersonatedUsersResponse")]
        dcServerError EnableExternalDataTablesAllowNonImpersonatedUsers(int clientVersion, bool enable);
        [OperationContract(AsyncPattern = true, Action = "http://tempuri.org/IAFServer/EnableExternalDataTablesAllowNonImpersonatedUsers", ReplyAction = "http://tempuri.org/IAFServer/EnableExternalDataTablesAllowNonImpersonatedUsersResponse")]
        IAsyncResult BeginEnableExternalDataTablesAllowNonImpersonatedUsers(int clientVersion, bool enable, AsyncCallback callback, object asyncState);
        dcServerError EndEnableExternalDataTablesAllowNonImpersonatedUsers(IAsyncResult result);

        [OperationContract(Action = "http://tempuri.org/IAFServer/EnablePropagationOfTargetDeletion", ReplyAction = "http://tempuri.org/IAFServer/EnablePropagationOfTargetDeletionResponse")]
        dcServerError EnablePropagationOfTargetDeletion(int clientVersion, bool enable);
        [OperationContract(AsyncPattern = true, Action = "http://tempuri.org/IAFServer/EnablePropagationOfTargetDeletion", ReplyAction = "http://tempuri.org/IAFServer/EnablePropagationOfTargetDeletionResponse")]
        IAsyncResult BeginEnablePropagationOfTargetDeletion(int clientVersion, bool enable, AsyncCallback callback, object asyncState);
        dcServerError EndEnablePropagationOfTargetDeletion(IAsyncResult result);

        [OperationContract(Action = "http://tempuri.org/IAFServer/EnableUomCaseSensitivity", ReplyAction = "http://tempuri.org/IAFServer/EnableUomCaseSensitivityResponse")]
        dcServerError EnableUomCaseSensitivity(int clientVersion, bool enable);
        [OperationContract(AsyncPattern = true, Action = "http://tempuri.org/IAFServer/EnableUomCaseSensitivity", ReplyAction = "http://tempuri.org/IAFServer/EnableUomCaseSensitivityResponse")]
        IAsyncResult BeginEnableUomCaseSensitivity(int clientVersion, bool enable, AsyncCallback callback, object asyncState);
        dcServerError EndEnableUomCaseSensitivity(IAsyncResult result);

        [OperationContract(Action = "http://tempuri.org/IAFServer/RebuildPathCache", ReplyAction = "http://tempuri.org/IAFServer/RebuildPathCacheResponse")]
        dcServerError RebuildPathCache(int clientVersion);
        [OperationContract(AsyncPattern = true, Action = "http://tempuri.org/IAFServer/RebuildPathCache", ReplyAction = "http://tempuri.org/IAFServer/RebuildPathCacheResponse")]
        IAsyncResult BeginRebuildPathCache(int clientVersion, AsyncCallback callback, object asyncState);
        dcServerError EndRebuildPathCache(IAsyncResult result);

        [OperationContract(Action = "http://tempuri.org/IAFServer/Reindex", ReplyAction = "http://tempuri.org/IAFServer/ReindexResponse")]
        dcServerError Reindex(int clientVersion);
        [OperationContract(AsyncPattern = true, Action = "http://tempuri.org/IAFServer/Reindex", ReplyAction = "http://tempuri.org/IAFServer/ReindexResponse")]
        IAsyncResult BeginReindex(int clientVersion, AsyncCallback callback, object asyncState);
        dcServerError EndReindex(IAsyncResult result);

        [OperationContract(Action = "http://tempuri.org/IAFServer/SetFileOptions", ReplyAction = "http://tempuri.org/IAFServer/SetFileOptionsResponse")]
        dcServerError SetFileOptions(int clientVersion, string allowedFileExtensions, int maxFileLength);
        [OperationContract(AsyncPattern = true, Action = "http://tempuri.org/IAFServer/SetFileOptions", ReplyAction = "http://tempuri.org/IAFServer/SetFileOptionsResponse")]
        IAsyncResult BeginSetFileOptions(int clientVersion, string allowedFileExtensions, int maxFileLength, AsyncCallback callback, object asyncState);
        dcServerError EndSetFileOptions(IAsyncResult result);

        [OperationContract(Action = "http://tempuri.org/IAFServer/SetID", ReplyAction = "http://tempuri.org/IAFServer/SetIDResponse")]
        Guid SetID(out dcServerError err, int clientVersion, Guid newId);
        [OperationContract(AsyncPattern = true, Action = "http://tempuri.org/IAFServer/SetID", ReplyAction = "http://tempuri.org/IAFServer/SetIDResponse")]
        IAsyncResult BeginSetID(int clientVersion, Guid newId, AsyncCallback callback, object asyncState);
        Guid EndSetID(out dcServerError err, IAsyncResult result);

        [OperationContract(Action = "http://tempuri.org/IAFServer/SetPlugInVerifyLevel", ReplyAction = "http://tempuri.org/IAFServer/SetPlugInVerifyLevelResponse")]
        dcServerError SetPlugInVerifyLevel(int clientVersion, int level);
        [OperationContract(AsyncPattern = true, Action = "http://tempuri.org/IAFServer/SetPlugInVerifyLevel", ReplyAction = "http://tempuri.org/IAFServer/SetPlugInVerifyLevelResponse")]
        IAsyncResult BeginSetPlugInVerifyLevel(int clientVersion, int level, AsyncCallback callback, object asyncState);
        dcServerError EndSetPlugInVerifyLevel(IAsyncResult result);

        [OperationContract(Action = "http://tempuri.org/IAFServer/AddTrustedProvider", ReplyAction = "http://tempuri.org/IAFServer/AddTrustedProviderResponse")]
        dcServerError AddTrustedProvider(int clientVersion, string provider);
        [OperationContract(AsyncPattern = true, Action = "http://tempuri.org/IAFServer/AddTrustedProvider", ReplyAction = "http://tempuri.org/IAFServer/AddTrustedProviderResponse")]
        IAsyncResult BeginAddTrustedProvider(int clientVersion, string provider, AsyncCallback callback, object asyncState);
        dcServerError EndAddTrustedProvider(IAsyncResult result);

        [OperationContract(Action = "http://tempuri.org/IAFServer/RemoveTrustedProvider", ReplyAction = "http://tempuri.org/IAFServer/RemoveTrustedProviderResponse")]
        dcServerError RemoveTrustedProvider(int clientVersion, string provider);
        [OperationContract(AsyncPattern = true, Action = "http://tempuri.org/IAFServer/RemoveTrustedProvider", ReplyAction = "http://tempuri.org/IAFServer/RemoveTrustedProviderResponse")]
        IAsyncResult BeginRemoveTrustedProvider(int clientVersion, string provider, AsyncCallback callback, object asyncState);
        dcServerError EndRemoveTrustedProvider(IAsyncResult result);

        [OperationContract(Action = "http://tempuri.org/IAFServer/GetTrustedProviders", ReplyAction = "http://tempuri.org/IAFServer/GetTrustedProvidersResponse")]
        string[] GetTrustedProviders(out dcServerError err, int clientVersion);
        [OperationContract(AsyncPattern = true, Action = "http://tempuri.org/IAFServer/GetTrustedProviders", ReplyAction = "http://tempuri.org/IAFServer/GetTrustedProvidersResponse")]
        IAsyncResult BeginGetTrustedProviders(int clientVersion, AsyncCallback callback, object asyncState);
        string[] EndGetTrustedProviders(out dcServerError err, IAsyncResult result);

        [OperationContract(Action = "http://tempuri.org/IAFServer/GetDatabase", ReplyAction = "http://tempuri.org/IAFServer/GetDatabaseResponse")]
        dcDatabase GetDatabase(out dcServerError err, int clientVersion, dcObjectIdentity database, string machineName);
        [OperationContract(AsyncPattern = true, Action = "http://tempuri.org/IAFServer/GetDatabase", ReplyAction = "http://tempuri.org/IAFServer/GetDatabaseResponse")]
        IAsyncResult BeginGetDatabase(int clientVersion, dcObjectIdentity database, string machineName, AsyncCallback callback, object asyncState);
        dcDatabase EndGetDatabase(out dcServerError err, IAsyncResult result);

        [OperationContract(Action = "http://tempuri.org/IAFServer/ApplyChangesDatabase", ReplyAction = "http://tempuri.org/IAFServer/ApplyChangesDatabaseResponse")]
        int ApplyChangesDatabase(out dcServerError err, int clientVersion, dcDatabase database, dcObjectIdentity deleteDatabase, string machineName);
        [OperationContract(AsyncPattern = true, Action = "http://tempuri.org/IAFServer/ApplyChangesDatabase", ReplyAction = "http://tempuri.org/IAFServer/ApplyChangesDatabaseResponse")]
        IAsyncResult BeginApplyChangesDatabase(int clientVersion, dcDatabase database, dcObjectIdentity deleteDatabase, string machineName, AsyncCallback callback, object asyncState);
        int EndApplyChangesDatabase(out dcServerError err, IAsyncResult result);

        [OperationContract(Action = "http://tempuri.org/IAFServer/GetCheckOutInfo", ReplyAction = "http://tempuri.org/IAFServer/GetCheckOutInfoResponse")]
        dcCheckOutInfo[] GetCheckOutInfo(out dcServerError err, int clientVersion, bool allUsers, dcObjectIdentity database, DateTime queryDate);
        [OperationContract(AsyncPattern = true, Action = "http://tempuri.org/IAFServer/GetCheckOutInfo", ReplyAction = "http://tempuri.org/IAFServer/GetCheckOutInfoResponse")]
        IAsyncResult BeginGetCheckOutInfo(int clientVersion, bool allUsers, dcObjectIdentity database, DateTime queryDate, AsyncCallback callback, object asyncState);
        dcCheckOutInfo[] EndGetCheckOutInfo(out dcServerError err, IAsyncResult result);

        [OperationContract(Action = "http://tempuri.org/IAFServer/GetCheckOutInfo2", ReplyAction = "http://tempuri.org/IAFServer/GetCheckOutInfo2Response")]
        dcCheckOutInfo[] GetCheckOutInfo2(out dcServerError err, int clientVersion, bool allUsers, bool allDatabases, dcObjectIdentity objectID);
        [OperationContract(AsyncPattern = true, Action = "http://tempuri.org/IAFServer/GetCheckOutInfo2", ReplyAction = "http://tempuri.org/IAFServer/GetCheckOutInfo2Response")]
        IAsyncResult BeginGetCheckOutInfo2(int clientVersion, bool allUsers, bool allDatabases, dcObjectIdentity objectID, AsyncCallback callback, object asyncState);
        dcCheckOutInfo[] EndGetCheckOutInfo2(out dcServerError err, IAsyncResult result);

        [OperationContract(Action = "http://tempuri.org/IAFServer/GetDatabaseList", ReplyAction = "http://tempuri.org/IAFServer/GetDatabaseListResponse")]
        dcDatabaseHeader[] GetDatabaseList(out bool bFullUpdate, out DateTime returnTime, out dcServerError err, int clientVersion, DateTime sinceTime, dcQueryOptions query);
        [OperationContract(AsyncPattern = true, Action = "http://tempuri.org/IAFServer/GetDatabaseList", ReplyAction = "http://tempuri.org/IAFServer/GetDatabaseListResponse")]
        IAsyncResult BeginGetDatabaseList(int clientVersion, DateTime sinceTime, dcQueryOptions query, AsyncCallback callback, object asyncState);
        dcDatabaseHeader[] EndGetDatabaseList(out bool bFullUpdate, out DateTime returnTime, out dcServerError err, IAsyncResult result);

        [OperationContract(Action = "http://tempuri.org/IAFServer/FindDatabase", ReplyAction = "http://tempuri.org/IAFServer/FindDatabaseResponse")]
        dcDatabaseHeader[] FindDatabase(out dcServerError err, int clientVersion, string queryString, int fields, dcQueryOptions query);
        [OperationContract(AsyncPattern = true, Action = "http://tempuri.org/IAFServer/FindDatabase", ReplyAction = "http://tempuri.org/IAFServer/FindDatabaseResponse")]
        IAsyncResult BeginFindDatabase(int clientVersion, string queryString, int fields, dcQueryOptions query, AsyncCallback callback, object asyncState);
        dcDatabaseHeader[] EndFindDatabase(out dcServerError err, IAsyncResult result);

        [OperationContract(Action = "http://tempuri.org/IAFServer/CheckInDatabase", ReplyAction = "http://tempuri.org/IAFServer/CheckInDatabaseResponse")]
        dcServerError CheckInDatabase(int clientVersion, dcObjectIdentity checkInDatabase1, string machineName);
        [OperationContract(AsyncPattern = true, Action = "http://tempuri.org/IAFServer/CheckInDatabase", ReplyAction = "http://tempuri.org/IAFServer/CheckInDatabaseResponse")]
        IAsyncResult BeginCheckInDatabase(int clientVersion, dcObjectIdentity checkInDatabase, string machineName, AsyncCallback callback, object asyncState);
        dcServerError EndCheckInDatabase(IAsyncResult result);

        [OperationContract(Action = "http://tempuri.org/IAFServer/GetElement", ReplyAction = "http://tempuri.org/IAFServer/GetElementResponse")]
        dcElement GetElement(out dcObjectIdentity[] checkedOutObjects, out dcServerError err, int clientVersion, dcObjectIdentity objectID, DateTime queryDate, bool checkOut, string machineName);
        [OperationContract(AsyncPattern = true, Action = "http://tempuri.org/IAFServer/GetElement", ReplyAction = "http://tempuri.org/IAFServer/GetElementResponse")]
        IAsyncResult BeginGetElement(int clientVersion, dcObjectIdentity objectID, DateTime queryDate, bool checkOut, string machineName, AsyncCallback callback, object asyncState);
        dcElement EndGetElement(out dcObjectIdentity[] checkedOutObjects, out dcServerError err, IAsyncResult result);

        [OperationContract(Action = "http://tempuri.org/IAFServer/GetElements", ReplyAction = "http://tempuri.org/IAFServer/GetElementsResponse")]
        dcElement[] GetElements(out dcServerError err, int clientVersion, dcObjectIdentity[] objectIDs, DateTime queryDate, string machineName);
        [OperationContract(AsyncPattern = true, Action = "http://tempuri.org/IAFServer/GetElements", ReplyAction = "http://tempuri.org/IAFServer/GetElementsResponse")]
        IAsyncResult BeginGetElements(int clientVersion, dcObjectIdentity[] objectIDs, DateTime queryDate, string machineName, AsyncCallback callback, object asyncState);
        dcElement[] EndGetElements(out dcServerError err, IAsyncResult result);

        [OperationContract(Action = "http://tempuri.org/IAFServer/GetElementHeaders", ReplyAction = "http://tempuri.org/IAFServer/GetElementHeadersResponse")]
        dcElementHeader[] GetElementHeaders(out dcServerError err, int clientVersion, dcObjectIdentity[] objectIDs, DateTime queryDate);
        [OperationContract(AsyncPattern = true, Action = "http://tempuri.org/IAFServer/GetElementHeaders", ReplyAction = "http://tempuri.org/IAFServer/GetElementHeadersResponse")]
        IAsyncResult BeginGetElementHeaders(int clientVersion, dcObjectIdentity[] objectIDs, DateTime queryDate, AsyncCallback callback, object asyncState);
        dcElementHeader[] EndGetElementHeaders(out dcServerError err, IAsyncResult result);

        [OperationContract(Action = "http://tempuri.org/IAFServer/ApplyChangesElement", ReplyAction = "http://tempuri.org/IAFServer/ApplyChangesElementResponse")]
        int[] ApplyChangesElement(out dcServerError err, int clientVersion, dcElement[] changed, dcObjectIdentity[] deleteElements, string machineName);
        [OperationContract(AsyncPattern = true, Action = "http://tempuri.org/IAFServer/ApplyChangesElement", ReplyAction = "http://tempuri.org/IAFServer/ApplyChangesElementResponse")]
        IAsyncResult BeginApplyChangesElement(int clientVersion, dcElement[] changed, dcObjectIdentity[] deleteElements, string machineName, AsyncCallback callback, object asyncState);
        int[] EndApplyChangesElement(out dcServerError err, IAsyncResult result);

        [OperationContract(Action = "http://tempuri.org/IAFServer/CheckInNotification", ReplyAction = "http://tempuri.org/IAFServer/CheckInNotificationResponse")]
        int[] CheckInNotification(out bool bCheckedInUOMDatabase, out dcServerError err, int clientVersion, dcNotification[] changed, dcObjectIdentity[] deleted, string machineName);
        [OperationContract(AsyncPattern = true, Action = "http://tempuri.org/IAFServer/CheckInNotification", ReplyAction = "http://tempuri.org/IAFServer/CheckInNotificationResponse")]
        IAsyncResult BeginCheckInNotification(int clientVersion, dcNotification[] changed, dcObjectIdentity[] deleted, string machineName, AsyncCallback callback, object asyncState);
        int[] EndCheckInNotification(out bool bCheckedInUOMDatabase, out dcServerError err, IAsyncResult result);

        [OperationContract(Action = "http://tempuri.org/IAFServer/GetNotificationList", ReplyAction = "http://tempuri.org/IAFServer/GetNotificationListResponse")]
        dcNotificationHeader[] GetNotificationList(out bool bFullUpdate, out DateTime returnTime, out dcServerError err, int clientVersion, byte collectionType, dcObjectIdentity parent, DateTime sinceTime, dcQueryOptions query);
        [OperationContract(AsyncPattern = true, Action = "http://tempuri.org/IAFServer/GetNotificationList", ReplyAction = "http://tempuri.org/IAFServer/GetNotificationListResponse")]
        IAsyncResult BeginGetNotificationList(int clientVersion, byte collectionType, dcObjectIdentity parent, DateTime sinceTime, dcQueryOptions query, AsyncCallback callback, object asyncState);
        dcNotificationHeader[] EndGetNotificationList(out bool bFullUpdate, out DateTime returnTime, out dcServerError err, IAsyncResult result);

        [OperationContract(Action = "http://tempuri.org/IAFServer/FindNotifications", ReplyAction = "http://tempuri.org/IAFServer/FindNotificationsResponse")]
        dcNotificationHeader[] FindNotifications(out dcServerError err, int clientVersion, dcObjectIdentity rootObject, string queryString, int fields, dcQueryOptions query);
        [OperationContract(AsyncPattern = true, Action = "http://tempuri.org/IAFServer/FindNotifications", ReplyAction = "http://tempuri.org/IAFServer/FindNotificationsResponse")]
        IAsyncResult BeginFindNotifications(int clientVersion, dcObjectIdentity rootObject, string queryString, int fields, dcQueryOptions query, AsyncCallback callback, object asyncState);
        dcNotificationHeader[] EndFindNotifications(out dcServerError err, IAsyncResult result);

        [OperationContract(Action = "http://tempuri.org/IAFServer/AdvancedFindNotifications", ReplyAction = "http://tempuri.org/IAFServer/AdvancedFindNotificationsResponse")]
        dcNotificationHeader[] AdvancedFindNotifications(out dcServerError err, int clientVersion, dcObjectIdentity rootObject, string queryString, dcQueryOptions query, Guid CategoryID, Guid TemplateID);
        [OperationContract(AsyncPattern = true, Action = "http://tempuri.org/IAFServer/AdvancedFindNotifications", ReplyAction = "http://tempuri.org/IAFServer/AdvancedFindNotificationsResponse")]
        IAsyncResult BeginAdvancedFindNotifications(int clientVersion, dcObjectIdentity rootObject, string queryString, dcQueryOptions query, Guid CategoryID, Guid TemplateID, AsyncCallback callback, object asyncState);
        dcNotificationHeader[] EndAdvancedFindNotifications(out dcServerError err, IAsyncResult result);

        [OperationContract(Action = "http://tempuri.org/IAFServer/FindNotificationAttributes", ReplyAction = "http://tempuri.org/IAFServer/FindNotificationAttributesResponse")]
        dcAttributeID[] FindNotificationAttributes(out dcServerError err, int clientVersion, dcObjectIdentity rootObject, string queryString, dcQueryOptions query, Guid CategoryID, Guid TemplateID, string queryStringAttribute, Guid attributeCategoryID, TypeCode attributeType);
        [OperationContract(AsyncPattern = true, Action = "http://tempuri.org/IAFServer/FindNotificationAttributes", ReplyAction = "http://tempuri.org/IAFServer/FindNotificationAttributesResponse")]
        IAsyncResult BeginFindNotificationAttributes(int clientVersion, dcObjectIdentity rootObject, string queryString, dcQueryOptions query, Guid CategoryID, Guid TemplateID, string queryStringAttribute, Guid attributeCategoryID, TypeCode attributeType, AsyncCallback callback, object asyncState);
        dcAttributeID[] EndFindNotificationAttributes(out dcServerError err, IAsyncResult result);

        [OperationContract(Action = "http://tempuri.org/IAFServer/FindNotificationAttributes2", ReplyAction = "http://tempuri.org/IAFServer/FindNotificationAttributes2Response")]
        dcAttributeID[] FindNotificationAttributes2(out dcServerError err, int clientVersion, dcObjectIdentity rootObject, string queryString, dcQueryOptions query, Guid CategoryID, Guid TemplateID, string queryStringAttribute, Guid attributeCategoryID, TypeCode attributeType, string queryStringElementDescription, string queryStringAttributeDescription);
        [OperationContract(AsyncPattern = true, Action = "http://tempuri.org/IAFServer/FindNotificationAttributes2", ReplyAction = "http://tempuri.org/IAFServer/FindNotificationAttributes2Response")]
        IAsyncResult BeginFindNotificationAttributes2(int clientVersion, dcObjectIdentity rootObject, string queryString, dcQueryOptions query, Guid CategoryID, Guid TemplateID, string queryStringAttribute, Guid attributeCategoryID, TypeCode attributeType, string queryStringElementDescription, string queryStringAttributeDescription, AsyncCallback callback, object asyncState);
        dcAttributeID[] EndFindNotificationAttributes2(out dcServerError err, IAsyncResult result);

        [OperationContract(Action = "http://tempuri.org/IAFServer/FindNotificationsByElement", ReplyAction = "http://tempuri.org/IAFServer/FindNotificationsByElementResponse")]
        dcNotificationHeader[] FindNotificationsByElement(out dcServerError err, int clientVersion, dcObjectIdentity targetElement, dcQueryOptions query);
        [OperationContract(AsyncPattern = true, Action = "http://tempuri.org/IAFServer/FindNotificationsByElement", ReplyAction = "http://tempuri.org/IAFServer/FindNotificationsByElementResponse")]
        IAsyncResult BeginFindNotificationsByElement(int clientVersion, dcObjectIdentity targetElement, dcQueryOptions query, AsyncCallback callback, object asyncState);
        dcNotificationHeader[] EndFindNotificationsByElement(out dcServerError err, IAsyncResult result);

        [OperationContract(Action = "http://tempuri.org/IAFServer/FindNotificationsByContact", ReplyAction = "http://tempuri.org/IAFServer/FindNotificationsByContactResponse")]
        dcNotificationHeader[] FindNotificationsByContact(out dcServerError err, int clientVersion, dcObjectIdentity targetContact, dcQueryOptions query);
        [OperationContract(AsyncPattern = true, Action = "http://tempuri.org/IAFServer/FindNotificationsByContact", ReplyAction = "http://tempuri.org/IAFServer/FindNotificationsByContactResponse")]
        IAsyncResult BeginFindNotificationsByContact(int clientVersion, dcObjectIdentity targetContact, dcQueryOptions query, AsyncCallback callback, object asyncState);
        dcNotificationHeader[] EndFindNotificationsByContact(out dcServerError err, IAsyncResult result);

        [OperationContract(Action = "http://tempuri.org/IAFServer/AdvancedFindNotifications2", ReplyAction = "http://tempuri.org/IAFServer/AdvancedFindNotifications2Response")]
        dcNotificationHeader[] AdvancedFindNotifications2(out dcServerError err, int clientVersion, dcObjectIdentity rootObject, string queryName, string queryDescription, Guid ElementID, Guid ContactID, Guid CategoryID, Guid TemplateID, byte status, dcQueryOptions query);
        [OperationContract(AsyncPattern = true, Action = "http://tempuri.org/IAFServer/AdvancedFindNotifications2", ReplyAction = "http://tempuri.org/IAFServer/AdvancedFindNotifications2Response")]
        IAsyncResult BeginAdvancedFindNotifications2(int clientVersion, dcObjectIdentity rootObject, string queryName, string queryDescription, Guid ElementID, Guid ContactID, Guid CategoryID, Guid TemplateID, byte status, dcQueryOptions query, AsyncCallback callback, object asyncState);
        dcNotificationHeader[] EndAdvancedFindNotifications2(out dcServerError err, IAsyncResult result);

        [OperationContract(Action = "http://tempuri.org/IAFServer/GetNotificationContactTemplate", ReplyAction = "http://tempuri.org/IAFServer/GetNotificationContactTemplateResponse")]
        dcNotificationContactTemplate GetNotificationContactTemplate(out dcServerError err, int clientVersion, dcObjectIdentity objectID, bool checkOut, string machineName);
        [OperationContract(AsyncPattern = true, Action = "http://tempuri.org/IAFServer/GetNotificationContactTemplate", ReplyAction = "http://tempuri.org/IAFServer/GetNotificationContactTemplateResponse")]
        IAsyncResult BeginGetNotificationContactTemplate(int clientVersion, dcObjectIdentity objectID, bool checkOut, string machineName, AsyncCallback callback, object asyncState);
        dcNotificationContactTemplate EndGetNotificationContactTemplate(out dcServerError err, IAsyncResult result);

        [OperationContract(Action = "http://tempuri.org/IAFServer/GetNotificationContactTemplates", ReplyAction = "http://tempuri.org/IAFServer/GetNotificationContactTemplatesResponse")]
        dcNotificationContactTemplate[] GetNotificationContactTemplates(out dcServerError err, int clientVersion, dcObjectIdentity[] objectIDs, bool checkOut, string machineName);
        [OperationContract(AsyncPattern = true, Action = "http://tempuri.org/IAFServer/GetNotificationContactTemplates", ReplyAction = "http://tempuri.org/IAFServer/GetNotificationContactTemplatesResponse")]
        IAsyncResult BeginGetNotificationContactTemplates(int clientVersion, dcObjectIdentity[] objectIDs, bool checkOut, string machineName, AsyncCallback callback, object asyncState);
        dcNotificationContactTemplate[] EndGetNotificationContactTemplates(out dcServerError err, IAsyncResult result);

        [OperationContract(Action = "http://tempuri.org/IAFServer/GetNotificationContactTemplateHeaders", ReplyAction = "http://tempuri.org/IAFServer/GetNotificationContactTemplateHeadersResponse")]
        dcNotificationContactTemplateHeader[] GetNotificationContactTemplateHeaders(out dcServerError err, int clientVersion, dcObjectIdentity[] objectIDs);
        [OperationContract(AsyncPattern = true, Action = "http://tempuri.org/IAFServer/GetNotificationContactTemplateHeaders", ReplyAction = "http://tempuri.org/IAFServer/GetNotificationContactTemplateHeadersResponse")]
        IAsyncResult BeginGetNotificationContactTemplateHeaders(int clientVersion, dcObjectIdentity[] objectIDs, AsyncCallback callback, object asyncState);
        dcNotificationContactTemplateHeader[] EndGetNotificationContactTemplateHeaders(out dcServerError err, IAsyncResult result);

        [OperationContract(Action = "http://tempuri.org/IAFServer/ApplyChangesNotificationContactTemplate", ReplyAction = "http://tempuri.org/IAFServer/ApplyChangesNotificationContactTemplateResponse")]
        int[] ApplyChangesNotificationContactTemplate(out dcServerError err, int clientVersion, dcNotificationContactTemplate[] changed, dcObjectIdentity[] deleted, string machineName);
        [OperationContract(AsyncPattern = true, Action = "http://tempuri.org/IAFServer/ApplyChangesNotificationContactTemplate", ReplyAction = "http://tempuri.org/IAFServer/ApplyChangesNotificationContactTemplateResponse")]
        IAsyncResult BeginApplyChangesNotificationContactTemplate(int clientVersion, dcNotificationContactTemplate[] changed, dcObjectIdentity[] deleted, string machineName, AsyncCallback callback, object asyncState);
        int[] EndApplyChangesNotificationContactTemplate(out dcServerError err, IAsyncResult result);

        [OperationContract(Action = "http://tempuri.org/IAFServer/CheckInNotificationContactTemplate", ReplyAction = "http://tempuri.org/IAFServer/CheckInNotificationContactTemplateResponse")]
        int[] CheckInNotificationContactTemplate(out dcServerError err, int clientVersion, dcNotificationContactTemplate[] changed, dcObjectIdentity[] deleted, string machineName);
        [OperationContract(AsyncPattern = true, Action = "http://tempuri.org/IAFServer/CheckInNotificationContactTemplate", ReplyAction = "http://tempuri.org/IAFServer/CheckInNotificationContactTemplateResponse")]
        IAsyncResult BeginCheckInNotificationContactTemplate(int clientVersion, dcNotificationContactTemplate[] changed, dcObjectIdentity[] deleted, string machineName, AsyncCallback callback, object asyncState);
        int[] EndCheckInNotificationContactTemplate(out dcServerError err, IAsyncResult result);

        [OperationContract(Action = "http://tempuri.org/IAFServer/GetNotificationContactTemplateList", ReplyAction = "http://tempuri.org/IAFServer/GetNotificationContactTemplateListResponse")]
        dcNotificationContactTemplateHeader[] GetNotificationContactTemplateList(out bool bFullUpdate, out DateTime returnTime, out dcServerError err, int clientVersion, dcObjectIdentity parent, DateTime sinceTime, dcQueryOptions query);
        [OperationContract(AsyncPattern = true, Action = "http://tempuri.org/IAFServer/GetNotificationContactTemplateList", ReplyAction = "http://tempuri.org/IAFServer/GetNotificationContactTemplateListResponse")]
        IAsyncResult BeginGetNotificationContactTemplateList(int clientVersion, dcObjectIdentity parent, DateTime sinceTime, dcQueryOptions query, AsyncCallback callback, object asyncState);
        dcNotificationContactTemplateHeader[] EndGetNotificationContactTemplateList(out bool bFullUpdate, out DateTime returnTime, out dcServerError err, IAsyncResult result);

        [OperationContract(Action = "http://tempuri.org/IAFServer/FindNotificationContactTemplates", ReplyAction = "http://tempuri.org/IAFServer/FindNotificationContactTemplatesResponse")]
        dcNotificationContactTemplateHeader[] FindNotificationContactTemplates(out dcServerError err, int clientVersion, dcObjectIdentity rootObject, string queryString, int fields, dcQueryOptions query);
        [OperationContract(AsyncPattern = true, Action = "http://tempuri.org/IAFServer/FindNotificationContactTemplates", ReplyAction = "http://tempuri.org/IAFServer/FindNotificationContactTemplatesResponse")]
        IAsyncResult BeginFindNotificationContactTemplates(int clientVersion, dcObjectIdentity rootObject, string queryString, int fields, dcQueryOptions query, AsyncCallback callback, object asyncState);
        dcNotificationContactTemplateHeader[] EndFindNotificationContactTemplates(out dcServerError err, IAsyncResult result);

        [OperationContract(Action = "http://tempuri.org/IAFServer/FindNotificationContactTemplatesByContact", ReplyAction = "http://tempuri.org/IAFServer/FindNotificationContactTemplatesByContactResponse")]
        dcNotificationContactTemplateHeader[] FindNotificationContactTemplatesByContact(out dcServerError err, int clientVersion, dcObjectIdentity targetContact, dcQueryOptions query);
        [OperationContract(AsyncPattern = true, Action = "http://tempuri.org/IAFServer/FindNotificationContactTemplatesByContact", ReplyAction = "http://tempuri.org/IAFServer/FindNotificationContactTemplatesByContactResponse")]
        IAsyncResult BeginFindNotificationContactTemplatesByContact(int clientVersion, dcObjectIdentity targetContact, dcQueryOptions query, AsyncCallback callback, object asyncState);
        dcNotificationContactTemplateHeader[] EndFindNotificationContactTemplatesByContact(out dcServerError err, IAsyncResult result);

        [OperationContract(Action = "http://tempuri.org/IAFServer/GetNotificationRule", ReplyAction = "http://tempuri.org/IAFServer/GetNotificationRuleResponse")]
        dcNotificationRule GetNotificationRule(out dcServerError err, int clientVersion, dcObjectIdentity objectID, bool checkOut, string machineName);
        [OperationContract(AsyncPattern = true, Action = "http://tempuri.org/IAFServer/GetNotificationRule", ReplyAction = "http://tempuri.org/IAFServer/GetNotificationRuleResponse")]
        IAsyncResult BeginGetNotificationRule(int clientVersion, dcObjectIdentity objectID, bool checkOut, string machineName, AsyncCallback callback, object asyncState);
        dcNotificationRule EndGetNotificationRule(out dcServerError err, IAsyncResult result);

        [OperationContract(Action = "http://tempuri.org/IAFServer/GetNotificationRules", ReplyAction = "http://tempuri.org/IAFServer/GetNotificationRulesResponse")]
        dcNotificationRule[] GetNotificationRules(out dcServerError err, int clientVersion, dcObjectIdentity[] objectIDs, bool checkOut, string machineName);
        [OperationContract(AsyncPattern = true, Action = "http://tempuri.org/IAFServer/GetNotificationRules", ReplyAction = "http://tempuri.org/IAFServer/GetNotificationRulesResponse")]
        IAsyncResult BeginGetNotificationRules(int clientVersion, dcObjectIdentity[] objectIDs, bool checkOut, string machineName, AsyncCallback callback, object asyncState);
        dcNotificationRule[] EndGetNotificationRules(out dcServerError err, IAsyncResult result);

        [OperationContract(Action = "http://tempuri.org/IAFServer/GetNotificationRulesCounts", ReplyAction = "http://tempuri.org/IAFServer/GetNotificationRulesCountsResponse")]
        dcCount[] GetNotificationRulesCounts(out dcServerError err, int clientVersion, Guid databaseID, byte objectType);
        [OperationContract(AsyncPattern = true, Action = "http://tempuri.org/IAFServer/GetNotificationRulesCounts", ReplyAction = "http://tempuri.org/IAFServer/GetNotificationRulesCountsResponse")]
        IAsyncResult BeginGetNotificationRulesCounts(int clientVersion, Guid databaseID, byte objectType, AsyncCallback callback, object asyncState);
        dcCount[] EndGetNotificationRulesCounts(out dcServerError err, IAsyncResult result);

        [OperationContract(Action = "http://tempuri.org/IAFServer/GetNotificationRuleHeaders", ReplyAction = "http://tempuri.org/IAFServer/GetNotificationRuleHeadersResponse")]
        dcNotificationRuleHeader[] GetNotificationRuleHeaders(out dcServerError err, int clientVersion, dcObjectIdentity[] objectIDs);
        [OperationContract(AsyncPattern = true, Action = "http://tempuri.org/IAFServer/GetNotificationRuleHeaders", ReplyAction = "http://tempuri.org/IAFServer/GetNotificationRuleHeadersResponse")]
        IAsyncResult BeginGetNotificationRuleHeaders(int clientVersion, dcObjectIdentity[] objectIDs, AsyncCallback callback, object asyncState);
        dcNotificationRuleHeader[] EndGetNotificationRuleHeaders(out dcServerError err, IAsyncResult result);

        [OperationContract(Action = "http://tempuri.org/IAFServer/SaveNotificationRule", ReplyAction = "http://tempuri.org/IAFServer/SaveNotificationRuleResponse")]
        int[] SaveNotificationRule(out dcServerError err, int clientVersion, bool bCheckIn, dcNotificationRule[] changed, dcObjectIdentity[] deleted, string machineName);
        [OperationContract(AsyncPattern = true, Action = "http://tempuri.org/IAFServer/SaveNotificationRule", ReplyAction = "http://tempuri.org/IAFServer/SaveNotificationRuleResponse")]
        IAsyncResult BeginSaveNotificationRule(int clientVersion, bool bCheckIn, dcNotificationRule[] changed, dcObjectIdentity[] deleted, string machineName, AsyncCallback callback, object asyncState);
        int[] EndSaveNotificationRule(out dcServerError err, IAsyncResult result);

        [OperationContract(Action = "http://tempuri.org/IAFServer/SetStatusOnNotificationRules", ReplyAction = "http://tempuri.org/IAFServer/SetStatusOnNotificationRulesResponse")]
        dcServerError SetStatusOnNotificationRules(int clientVersion, dcObjectIdentity objectID, byte oldstatus, byte newstatus);
        [OperationContract(AsyncPattern = true, Action = "http://tempuri.org/IAFServer/SetStatusOnNotificationRules", ReplyAction = "http://tempuri.org/IAFServer/SetStatusOnNotificationRulesResponse")]
        IAsyncResult BeginSetStatusOnNotificationRules(int clientVersion, dcObjectIdentity objectID, byte oldstatus, byte newstatus, AsyncCallback callback, object asyncState);
        dcServerError EndSetStatusOnNotificationRules(IAsyncResult result);

        [OperationContract(Action = "http://tempuri.org/IAFServer/GetNotificationRuleTemplate", ReplyAction = "http://tempuri.org/IAFServer/GetNotificationRuleTemplateResponse")]
        dcNotificationRuleTemplate GetNotificationRuleTemplate(out dcServerError err, int clientVersion, dcObjectIdentity objectID, bool checkOut, string machineName);
        [OperationContract(AsyncPattern = true, Action = "http://tempuri.org/IAFServer/GetNotificationRuleTemplate", ReplyAction = "http://tempuri.org/IAFServer/GetNotificationRuleTemplateResponse")]
        IAsyncResult BeginGetNotificationRuleTemplate(int clientVersion, dcObjectIdentity objectID, bool checkOut, string machineName, AsyncCallback callback, object asyncState);
        dcNotificationRuleTemplate EndGetNotificationRuleTemplate(out dcServerError err, IAsyncResult result);

        [OperationContract(Action = "http://tempuri.org/IAFServer/GetNotificationRuleTemplateHeaders", ReplyAction = "http://tempuri.org/IAFServer/GetNotificationRuleTemplateHeadersResponse")]
        dcNotificationRuleTemplateHeader[] GetNotificationRuleTemplateHeaders(out dcServerError err, int clientVersion, dcObjectIdentity[] objectIDs);
        [OperationContract(AsyncPattern = true, Action = "http://tempuri.org/IAFServer/GetNotificationRuleTemplateHeaders", ReplyAction = "http://tempuri.org/IAFServer/GetNotificationRuleTemplateHeadersResponse")]
        IAsyncResult BeginGetNotificationRuleTemplateHeaders(int clientVersion, dcObjectIdentity[] objectIDs, AsyncCallback callback, object asyncState);
        dcNotificationRuleTemplateHeader[] EndGetNotificationRuleTemplateHeaders(out dcServerError err, IAsyncResult result);

        [OperationContract(Action = "http://tempuri.org/IAFServer/GetNotificationRuleTemplates", ReplyAction = "http://tempuri.org/IAFServer/GetNotificationRuleTemplatesResponse")]
        dcNotificationRuleTemplate[] GetNotificationRuleTemplates(out dcServerError err, int clientVersion, dcObjectIdentity[] objectIDs, bool checkOut, string machineName);
        [OperationContract(AsyncPattern = true, Action = "http://tempuri.org/IAFServer/GetNotificationRuleTemplates", ReplyAction = "http://tempuri.org/IAFServer/GetNotificationRuleTemplatesResponse")]
        IAsyncResult BeginGetNotificationRuleTemplates(int clientVersion, dcObjectIdentity[] objectIDs, bool checkOut, string machineName, AsyncCallback callback, object asyncState);
        dcNotificationRuleTemplate[] EndGetNotificationRuleTemplates(out dcServerError err, IAsyncResult result);

        [OperationContract(Action = "http://tempuri.org/IAFServer/SaveNotificationRuleTemplate", ReplyAction = "http://tempuri.org/IAFServer/SaveNotificationRuleTemplateResponse")]
        int[] SaveNotificationRuleTemplate(out dcServerError err, int clientVersion, bool bCheckIn, dcNotificationRuleTemplate[] changed, dcObjectIdentity[] deleted, Guid[] elementsToExclude, string machineName);
        [OperationContract(AsyncPattern = true, Action = "http://tempuri.org/IAFServer/SaveNotificationRuleTemplate", ReplyAction = "http://tempuri.org/IAFServer/SaveNotificationRuleTemplateResponse")]
        IAsyncResult BeginSaveNotificationRuleTemplate(int clientVersion, bool bCheckIn, dcNotificationRuleTemplate[] changed, dcObjectIdentity[] deleted, Guid[] elementsToExclude, string machineName, AsyncCallback callback, object asyncState);
        int[] EndSaveNotificationRuleTemplate(out dcServerError err, IAsyncResult result);

        [OperationContract(Action = "http://tempuri.org/IAFServer/GetReferenceType", ReplyAction = "http://tempuri.org/IAFServer/GetReferenceTypeResponse")]
        dcReferenceType GetReferenceType(out dcServerError err, int clientVersion, dcObjectIdentity objectID, bool checkOut, string machineName);
        [OperationContract(AsyncPattern = true, Action = "http://tempuri.org/IAFServer/GetReferenceType", ReplyAction = "http://tempuri.org/IAFServer/GetReferenceTypeResponse")]
        IAsyncResult BeginGetReferenceType(int clientVersion, dcObjectIdentity objectID, bool checkOut, string machineName, AsyncCallback callback, object asyncState);
        dcReferenceType EndGetReferenceType(out dcServerError err, IAsyncResult result);

        [OperationContract(Action = "http://tempuri.org/IAFServer/GetReferenceTypes", ReplyAction = "http://tempuri.org/IAFServer/GetReferenceTypesResponse")]
        dcReferenceType[] GetReferenceTypes(out dcServerError err, int clientVersion, dcObjectIdentity[] objectIDs, bool checkOut, string machineName);
        [OperationContract(AsyncPattern = true, Action = "http://tempuri.org/IAFServer/GetReferenceTypes", ReplyAction = "http://tempuri.org/IAFServer/GetReferenceTypesResponse")]
        IAsyncResult BeginGetReferenceTypes(int clientVersion, dcObjectIdentity[] objectIDs, bool checkOut, string machineName, AsyncCallback callback, object asyncState);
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
