/*
 * Forwards element operations on the IAFServer contract unchanged to the WCF channel that
 * ClientBase<IAFServer> holds, adding no logic, checks or state of its own. Each operation shown
 * comes as a Begin/End pair in the asynchronous programming model, and most also have a blocking
 * form. A Begin call takes the inputs plus a callback and state object and returns an
 * IAsyncResult. The matching End call takes that IAsyncResult back and yields the return value and
 * every out parameter. All calls share the single channel of the base class, so they share its
 * lifetime and fault state.
 */
using System;
using OSIsoft.AF.Service;
using System.ServiceModel;
namespace OSIsoft.AF.Service;

internal partial class AFServerClient : System.ServiceModel.ClientBase<IAFServer>, IAFServer {
    
    /// <summary>
    /// Returns as soon as the request is started. No result or error is available here; both come
    /// only from EndApplyChangesElement when it is given this IAsyncResult.
    /// </summary>
    public System.IAsyncResult BeginApplyChangesElement(int clientVersion, OSIsoft.AF.Service.dcElement[] changed, OSIsoft.AF.Service.dcObjectIdentity[] deleteElements, string machineName, System.AsyncCallback callback, object asyncState) {
        return base.Channel.BeginApplyChangesElement(clientVersion, changed, deleteElements, machineName, callback, asyncState);
    }
    
    /// <summary>
    /// The result argument must be the IAsyncResult returned by BeginApplyChangesElement. The int
    /// array and err are produced by the channel; this method does not inspect them.
    /// </summary>
    public int[] EndApplyChangesElement(out OSIsoft.AF.Service.dcServerError err, System.IAsyncResult result) {
        return base.Channel.EndApplyChangesElement(out err, result);
    }
    
    /// <summary>
    /// Blocking form of check-in that takes the same changed and deleteElements arrays as the Begin
    /// form. It has two out values, bCheckedInUOMDatabase and err, and both are written by the
    /// channel before the int array returns.
    /// </summary>
    public int[] CheckInElement(out bool bCheckedInUOMDatabase, out OSIsoft.AF.Service.dcServerError err, int clientVersion, OSIsoft.AF.Service.dcElement[] changed, OSIsoft.AF.Service.dcObjectIdentity[] deleteElements, string machineName) {
        return base.Channel.CheckInElement(out bCheckedInUOMDatabase, out err, clientVersion, changed, deleteElements, machineName);
    }
    
    /// <summary>
    /// Takes no out parameters, so the check-in flag, the error and the int array all arrive only
    /// through EndCheckInElement.
    /// </summary>
    public System.IAsyncResult BeginCheckInElement(int clientVersion, OSIsoft.AF.Service.dcElement[] changed, OSIsoft.AF.Service.dcObjectIdentity[] deleteElements, string machineName, System.AsyncCallback callback, object asyncState) {
        return base.Channel.BeginCheckInElement(clientVersion, changed, deleteElements, machineName, callback, asyncState);
    }
    
    /// <summary>
    /// Pairs with BeginCheckInElement. It hands back the same three outputs as the blocking
    /// CheckInElement, taken from the completed call.
    /// </summary>
    public int[] EndCheckInElement(out bool bCheckedInUOMDatabase, out OSIsoft.AF.Service.dcServerError err, System.IAsyncResult result) {
        return base.Channel.EndCheckInElement(out bCheckedInUOMDatabase, out err, result);
    }

    /// <summary>
    /// All eight query arguments go through as given. Besides the headers, bFullUpdate, returnTime
    /// and err come back together from this one call and belong to the same response.
    /// </summary>
    public OSIsoft.AF.Service.dcElementHeader[] GetElementList(out bool bFullUpdate, out System.DateTime returnTime, out OSIsoft.AF.Service.dcServerError err, int clientVersion, byte collectionType, OSIsoft.AF.Service.dcObjectIdentity filterObject, OSIsoft.AF.Service.dcObjectIdentity parent, byte elementClass, System.DateTime queryDate, System.DateTime sinceTime, OSIsoft.AF.Service.dcQueryOptions query) {
        return base.Channel.GetElementList(out bFullUpdate, out returnTime, out err, clientVersion, collectionType, filterObject, parent, elementClass, queryDate, sinceTime, query);
    }
    
    /// <summary>
    /// Same query arguments as GetElementList. bFullUpdate, returnTime and err are deferred to
    /// EndGetElementList.
    /// </summary>
    public System.IAsyncResult BeginGetElementList(int clientVersion, byte collectionType, OSIsoft.AF.Service.dcObjectIdentity filterObject, OSIsoft.AF.Service.dcObjectIdentity parent, byte elementClass, System.DateTime queryDate, System.DateTime sinceTime, OSIsoft.AF.Service.dcQueryOptions query, System.AsyncCallback callback, object asyncState) {
        return base.Channel.BeginGetElementList(clientVersion, collectionType, filterObject, parent, elementClass, queryDate, sinceTime, query, callback, asyncState);
    }
    
    /// <summary>
    /// Returns the headers and the three out values of the call started by BeginGetElementList
    /// whose IAsyncResult is passed in.
    /// </summary>
    public OSIsoft.AF.Service.dcElementHeader[] EndGetElementList(out bool bFullUpdate, out System.DateTime returnTime, out OSIsoft.AF.Service.dcServerError err, System.IAsyncResult result) {
        return base.Channel.EndGetElementList(out bFullUpdate, out returnTime, out err, result);
    }
    
    /// <summary>
    /// The fields int and queryString are passed through untouched. Only err comes back beside the
    /// headers.
    /// </summary>
    public OSIsoft.AF.Service.dcElementHeader[] FindElements(out OSIsoft.AF.Service.dcServerError err, int clientVersion, OSIsoft.AF.Service.dcObjectIdentity rootObject, bool recurseHierarchy, byte elementClass, System.DateTime queryDate, string queryString, int fields, OSIsoft.AF.Service.dcQueryOptions query) {
        return base.Channel.FindElements(out err, clientVersion, rootObject, recurseHierarchy, elementClass, queryDate, queryString, fields, query);
    }
    
    /// <summary>
    /// Asynchronous start of FindElements with identical arguments in the same order.
    /// </summary>
    public System.IAsyncResult BeginFindElements(int clientVersion, OSIsoft.AF.Service.dcObjectIdentity rootObject, bool recurseHierarchy, byte elementClass, System.DateTime queryDate, string queryString, int fields, OSIsoft.AF.Service.dcQueryOptions query, System.AsyncCallback callback, object asyncState) {
        return base.Channel.BeginFindElements(clientVersion, rootObject, recurseHierarchy, elementClass, queryDate, queryString, fields, query, callback, asyncState);
    }
    
    /// <summary>
    /// Completes BeginFindElements and yields its headers together with err.
    /// </summary>
    public OSIsoft.AF.Service.dcElementHeader[] EndFindElements(out OSIsoft.AF.Service.dcServerError err, System.IAsyncResult result) {
        return base.Channel.EndFindElements(out err, result);
    }
    
    /// <summary>
    /// Argument order matters here: elementType comes before elementClass, while
    /// FindElementAttributes takes elementClass first. Because a byte converts implicitly to int,
    /// and a small int constant fits a byte parameter, swapping the two arguments can still
    /// compile.
    /// </summary>
    public OSIsoft.AF.Service.dcElementHeader[] AdvancedFindElements(out OSIsoft.AF.Service.dcServerError err, int clientVersion, OSIsoft.AF.Service.dcObjectIdentity rootObject, bool recurseHierarchy, int elementType, byte elementClass, System.DateTime queryDate, string queryString, System.Guid CategoryID, System.Guid TemplateID, OSIsoft.AF.Service.dcQueryOptions query) {
        return base.Channel.AdvancedFindElements(out err, clientVersion, rootObject, recurseHierarchy, elementType, elementClass, queryDate, queryString, CategoryID, TemplateID, query);
    }
    
    /// <summary>
    /// Same argument order as AdvancedFindElements, with elementType before elementClass, followed
    /// by the callback and state.
    /// </summary>
    public System.IAsyncResult BeginAdvancedFindElements(int clientVersion, OSIsoft.AF.Service.dcObjectIdentity rootObject, bool recurseHierarchy, int elementType, byte elementClass, System.DateTime queryDate, string queryString, System.Guid CategoryID, System.Guid TemplateID, OSIsoft.AF.Service.dcQueryOptions query, System.AsyncCallback callback, object asyncState) {
        return base.Channel.BeginAdvancedFindElements(clientVersion, rootObject, recurseHierarchy, elementType, elementClass, queryDate, queryString, CategoryID, TemplateID, query, callback, asyncState);
    }
    
    /// <summary>
    /// Completes BeginAdvancedFindElements and returns its headers and err.
    /// </summary>
    public OSIsoft.AF.Service.dcElementHeader[] EndAdvancedFindElements(out OSIsoft.AF.Service.dcServerError err, System.IAsyncResult result) {
        return base.Channel.EndAdvancedFindElements(out err, result);
    }
    
    /// <summary>
    /// Same arguments as AdvancedFindElements, plus one trailing string,
    /// queryStringElementDescription, sent after query.
    /// </summary>
    public OSIsoft.AF.Service.dcElementHeader[] AdvancedFindElements2(out OSIsoft.AF.Service.dcServerError err, int clientVersion, OSIsoft.AF.Service.dcObjectIdentity rootObject, bool recurseHierarchy, int elementType, byte elementClass, System.DateTime queryDate, string queryString, System.Guid CategoryID, System.Guid TemplateID, OSIsoft.AF.Service.dcQueryOptions query, string queryStringElementDescription) {
        return base.Channel.AdvancedFindElements2(out err, clientVersion, rootObject, recurseHierarchy, elementType, elementClass, queryDate, queryString, CategoryID, TemplateID, query, queryStringElementDescription);
    }
    
    /// <summary>
    /// Asynchronous start of AdvancedFindElements2. The extra description string sits just before
    /// callback and asyncState.
    /// </summary>
    public System.IAsyncResult BeginAdvancedFindElements2(int clientVersion, OSIsoft.AF.Service.dcObjectIdentity rootObject, bool recurseHierarchy, int elementType, byte elementClass, System.DateTime queryDate, string queryString, System.Guid CategoryID, System.Guid TemplateID, OSIsoft.AF.Service.dcQueryOptions query, string queryStringElementDescription, System.AsyncCallback callback, object asyncState) {
        return base.Channel.BeginAdvancedFindElements2(clientVersion, rootObject, recurseHierarchy, elementType, elementClass, queryDate, queryString, CategoryID, TemplateID, query, queryStringElementDescription, callback, asyncState);
    }
    
    /// <summary>
    /// Completes BeginAdvancedFindElements2 and yields its headers and err.
    /// </summary>
    public OSIsoft.AF.Service.dcElementHeader[] EndAdvancedFindElements2(out OSIsoft.AF.Service.dcServerError err, System.IAsyncResult result) {
        return base.Channel.EndAdvancedFindElements2(out err, result);
    }
    
    /// <summary>
    /// Returns dcAttributeID entries rather than element headers. Unlike AdvancedFindElements,
    /// elementClass precedes elementType. Its attribute filters (queryStringAttribute,
    /// attributeCategoryID and attributeType) follow query.
    /// </summary>
    public OSIsoft.AF.Service.dcAttributeID[] FindElementAttributes(out OSIsoft.AF.Service.dcServerError err, int clientVersion, OSIsoft.AF.Service.dcObjectIdentity rootObject, bool recurseHierarchy, byte elementClass, int elementType, System.DateTime queryDate, string queryString, System.Guid CategoryID, System.Guid TemplateID, OSIsoft.AF.Service.dcQueryOptions query, string queryStringAttribute, System.Guid attributeCategoryID, System.TypeCode attributeType) {
        return base.Channel.FindElementAttributes(out err, clientVersion, rootObject, recurseHierarchy, elementClass, elementType, queryDate, queryString, CategoryID, TemplateID, query, queryStringAttribute, attributeCategoryID, attributeType);
    }
    
    /// <summary>
    /// Argument order matches FindElementAttributes, with elementClass before elementType.
    /// </summary>
    public System.IAsyncResult BeginFindElementAttributes(int clientVersion, OSIsoft.AF.Service.dcObjectIdentity rootObject, bool recurseHierarchy, byte elementClass, int elementType, System.DateTime queryDate, string queryString, System.Guid CategoryID, System.Guid TemplateID, OSIsoft.AF.Service.dcQueryOptions query, string queryStringAttribute, System.Guid attributeCategoryID, System.TypeCode attributeType, System.AsyncCallback callback, object asyncState) {
        return base.Channel.BeginFindElementAttributes(clientVersion, rootObject, recurseHierarchy, elementClass, elementType, queryDate, queryString, CategoryID, TemplateID, query, queryStringAttribute, attributeCategoryID, attributeType, callback, asyncState);
    }
    
    /// <summary>
    /// Completes BeginFindElementAttributes, giving attribute IDs and err.
    /// </summary>
    public OSIsoft.AF.Service.dcAttributeID[] EndFindElementAttributes(out OSIsoft.AF.Service.dcServerError err, System.IAsyncResult result) {
        return base.Channel.EndFindElementAttributes(out err, result);
    }
    
    /// <summary>
    /// Same as FindElementAttributes, with two more trailing strings: one for element description
    /// and one for attribute description, in that order.
    /// </summary>
    public OSIsoft.AF.Service.dcAttributeID[] FindElementAttributes2(out OSIsoft.AF.Service.dcServerError err, int clientVersion, OSIsoft.AF.Service.dcObjectIdentity rootObject, bool recurseHierarchy, byte elementClass, int elementType, System.DateTime queryDate, string queryString, System.Guid CategoryID, System.Guid TemplateID, OSIsoft.AF.Service.dcQueryOptions query, string queryStringAttribute, System.Guid attributeCategoryID, System.TypeCode attributeType, string queryStringElementDescription, string queryStringAttributeDescription) {
        return base.Channel.FindElementAttributes2(out err, clientVersion, rootObject, recurseHierarchy, elementClass, elementType, queryDate, queryString, CategoryID, TemplateID, query, queryStringAttribute, attributeCategoryID, attributeType, queryStringElementDescription, queryStringAttributeDescription);
    }
    
    /// <summary>
    /// Asynchronous start of FindElementAttributes2. Both description strings come after
    /// attributeType and before the callback.
    /// </summary>
    public System.IAsyncResult BeginFindElementAttributes2(int clientVersion, OSIsoft.AF.Service.dcObjectIdentity rootObject, bool recurseHierarchy, byte elementClass, int elementType, System.DateTime queryDate, string queryString, System.Guid CategoryID, System.Guid TemplateID, OSIsoft.AF.Service.dcQueryOptions query, string queryStringAttribute, System.Guid attributeCategoryID, System.TypeCode attributeType, string queryStringElementDescription, string queryStringAttributeDescription, System.AsyncCallback callback, object asyncState) {
        return base.Channel.BeginFindElementAttributes2(clientVersion, rootObject, recurseHierarchy, elementClass, elementType, queryDate, queryString, CategoryID, TemplateID, query, queryStringAttribute, attributeCategoryID, attributeType, queryStringElementDescription, queryStringAttributeDescription, callback, asyncState);
    }
    
    /// <summary>
    /// Completes BeginFindElementAttributes2, giving attribute IDs and err.
    /// </summary>
    public OSIsoft.AF.Service.dcAttributeID[] EndFindElementAttributes2(out OSIsoft.AF.Service.dcServerError err, System.IAsyncResult result) {
        return base.Channel.EndFindElementAttributes2(out err, result);
    }
    
    /// <summary>
    /// Works on a single dcElement rather than an array and returns one dcElement. startVersion,
    /// effectiveDate and comment are passed through as given.
    /// </summary>
    public OSIsoft.AF.Service.dcElement CreateVersionElement(out OSIsoft.AF.Service.dcServerError err, int clientVersion, OSIsoft.AF.Service.dcElement changed, System.Guid startVersion, System.DateTime effectiveDate, string comment) {
        return base.Channel.CreateVersionElement(out err, clientVersion, changed, startVersion, effectiveDate, comment);
    }
    
    /// <summary>
    /// Asynchronous start of CreateVersionElement with the same single-element arguments.
    /// </summary>
    public System.IAsyncResult BeginCreateVersionElement(int clientVersion, OSIsoft.AF.Service.dcElement changed, System.Guid startVersion, System.DateTime effectiveDate, string comment, System.AsyncCallback callback, object asyncState) {
        return base.Channel.BeginCreateVersionElement(clientVersion, changed, startVersion, effectiveDate, comment, callback, asyncState);
    }
    
    /// <summary>
    /// Completes BeginCreateVersionElement, yielding the returned dcElement and err.
    /// </summary>
    public OSIsoft.AF.Service.dcElement EndCreateVersionElement(out OSIsoft.AF.Service.dcServerError err, System.IAsyncResult result) {
        return base.Channel.EndCreateVersionElement(out err, result);
    }
    
    /// <summary>
    /// Takes no elementClass or elementType. Filtering comes from nameQuery, the queries array and
    /// the searchDefaultValues flag, all forwarded as given.
    /// </summary>
    public OSIsoft.AF.Service.dcElementHeader[] FindElementsByAttributeValue(out OSIsoft.AF.Service.dcServerError err, int clientVersion, OSIsoft.AF.Service.dcObjectIdentity rootObject, bool recurseHierarchy, System.DateTime queryDate, string nameQuery, OSIsoft.AF.Service.dcAttributeValueQuery[] queries, OSIsoft.AF.Service.dcQueryOptions queryOptions, bool searchDefaultValues) {
        return base.Channel.FindElementsByAttributeValue(out err, clientVersion, rootObject, recurseHierarchy, queryDate, nameQuery, queries, queryOptions, searchDefaultValues);
    }
    
    /// <summary>
    /// Asynchronous start of FindElementsByAttributeValue with the same argument order.
    /// </summary>
    public System.IAsyncResult BeginFindElementsByAttributeValue(int clientVersion, OSIsoft.AF.Service.dcObjectIdentity rootObject, bool recurseHierarchy, System.DateTime queryDate, string nameQuery, OSIsoft.AF.Service.dcAttributeValueQuery[] queries, OSIsoft.AF.Service.dcQueryOptions queryOptions, bool searchDefaultValues, System.AsyncCallback callback, object asyncState) {
        return base.Channel.BeginFindElementsByAttributeValue(clientVersion, rootObject, recurseHierarchy, queryDate, nameQuery, queries, queryOptions, searchDefaultValues, callback, asyncState);
    }
    
    /// <summary>
    /// Completes BeginFindElementsByAttributeValue and yields headers and err.
    /// </summary>
    public OSIsoft.AF.Service.dcElementHeader[] EndFindElementsByAttributeValue(out OSIsoft.AF.Service.dcServerError err, System.IAsyncResult result) {
        return base.Channel.EndFindElementsByAttributeValue(out err, result);
    }
    
    /// <summary>
    /// Same as FindElementsByAttributeValue, plus queryStringElementDescription and CategoryID
    /// appended after searchDefaultValues.
    /// </summary>
    public OSIsoft.AF.Service.dcElementHeader[] FindElementsByAttributeValue2(out OSIsoft.AF.Service.dcServerError err, int clientVersion, OSIsoft.AF.Service.dcObjectIdentity rootObject, bool recurseHierarchy, System.DateTime queryDate, string nameQuery, OSIsoft.AF.Service.dcAttributeValueQuery[] queries, OSIsoft.AF.Service.dcQueryOptions queryOptions, bool searchDefaultValues, string queryStringElementDescription, System.Guid CategoryID) {
        return base.Channel.FindElementsByAttributeValue2(out err, clientVersion, rootObject, recurseHierarchy, queryDate, nameQuery, queries, queryOptions, searchDefaultValues, queryStringElementDescription, CategoryID);
    }
    
    /// <summary>
    /// Asynchronous start of the second attribute-value search; the two added arguments precede the
    /// callback.
    /// </summary>
    public System.IAsyncResult BeginFindElementsByAttributeValue2(int clientVersion, OSIsoft.AF.Service.dcObjectIdentity rootObject, bool recurseHierarchy, System.DateTime queryDate, string nameQuery, OSIsoft.AF.Service.dcAttributeValueQuery[] queries, OSIsoft.AF.Service.dcQueryOptions queryOptions, bool searchDefaultValues, string queryStringElementDescription, System.Guid CategoryID, System.AsyncCallback callback, object asyncState) {
        return base.Channel.BeginFindElementsByAttributeValue2(clientVersion, rootObject, recurseHierarchy, queryDate, nameQuery, queries, queryOptions, searchDefaultValues, queryStringElementDescription, CategoryID, callback, asyncState);
    }
    
    /// <summary>
    /// Completes BeginFindElementsByAttributeValue2 and yields headers and err.
    /// </summary>
    public OSIsoft.AF.Service.dcElementHeader[] EndFindElementsByAttributeValue2(out OSIsoft.AF.Service.dcServerError err, System.IAsyncResult result) {
        return base.Channel.EndFindElementsByAttributeValue2(out err, result);
    }
}
