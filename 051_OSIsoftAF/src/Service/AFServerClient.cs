/*
 * Acts as a client proxy for the remote server's operations on notifications, notification contact
 * templates, notification rules, rule templates and reference types. Each method passes its
 * arguments unchanged to the IAFServer channel inherited from ClientBase and returns whatever that
 * channel returns. Each operation comes in up to three forms: a blocking call, a Begin call that
 * starts it and returns an IAsyncResult, and an End call that takes that IAsyncResult and yields
 * the return value and out values. A Begin must be matched with the End of the same name, given
 * exactly the IAsyncResult the Begin returned. The methods use nothing but their arguments and the
 * inherited channel.
 */
namespace OSIsoft.AF.Service
{
    using System;
    
    
    internal partial class AFServerClient : System.ServiceModel.ClientBase<OSIsoft.AF.Service.IAFServer>, OSIsoft.AF.Service.IAFServer {
        
        /// <summary>
        /// Starts applying notification changes without blocking. The changed and deleted arrays
        /// and machineName reach the channel exactly as given. Under the standard Begin/End
        /// pattern, callback runs when the operation completes and asyncState comes back as the
        /// returned IAsyncResult's AsyncState. The result is read by passing that IAsyncResult to
        /// EndApplyChangesNotification.
        /// </summary>
        public System.IAsyncResult BeginApplyChangesNotification(int clientVersion, OSIsoft.AF.Service.dcNotification[] changed, OSIsoft.AF.Service.dcObjectIdentity[] deleted, string machineName, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginApplyChangesNotification(clientVersion, changed, deleted, machineName, callback, asyncState);
        }
        
        /// <summary>
        /// Completes the call begun by BeginApplyChangesNotification; result must be the
        /// IAsyncResult that call returned. Both the int array and err come from the channel. This
        /// method does not read err or inspect the array, so the caller must examine err. Under the
        /// Begin/End pattern, calling this before completion blocks until the operation ends, and a
        /// fault from the operation is raised here rather than in Begin.
        /// </summary>
        public int[] EndApplyChangesNotification(out OSIsoft.AF.Service.dcServerError err, System.IAsyncResult result) {
            return base.Channel.EndApplyChangesNotification(out err, result);
        }
        
        /// <summary>
        /// Blocking check-in for notifications. The out values come first and the inputs after
        /// them, which matches the IAFServer member this implements, so reordering the parameters
        /// would break the interface implementation. Besides err, it also reports
        /// bCheckedInUOMDatabase, which EndApplyChangesNotification does not return. Both out
        /// values are assigned by the channel call before this method returns.
        /// </summary>
        public int[] CheckInNotification(out bool bCheckedInUOMDatabase, out OSIsoft.AF.Service.dcServerError err, int clientVersion, OSIsoft.AF.Service.dcNotification[] changed, OSIsoft.AF.Service.dcObjectIdentity[] deleted, string machineName) {
            return base.Channel.CheckInNotification(out bCheckedInUOMDatabase, out err, clientVersion, changed, deleted, 
                        machineName);
        }
        
        /// <summary>
        /// Asynchronous form of CheckInNotification. It drops the out parameters and appends
        /// callback and asyncState to the same four inputs, giving six arguments in total. The out
        /// values are not available yet; they come from EndCheckInNotification.
        /// </summary>
        public System.IAsyncResult BeginCheckInNotification(int clientVersion, OSIsoft.AF.Service.dcNotification[] changed, OSIsoft.AF.Service.dcObjectIdentity[] deleted, string machineName, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginCheckInNotification(clientVersion, changed, deleted, machineName, callback, asyncState);
        }
        
        /// <summary>
        /// Gives back the values the blocking CheckInNotification would have produced:
        /// bCheckedInUOMDatabase, then err, then the returned int array. They appear in the same
        /// order as in the synchronous signature, with the IAsyncResult added last.
        /// </summary>
        public int[] EndCheckInNotification(out bool bCheckedInUOMDatabase, out OSIsoft.AF.Service.dcServerError err, System.IAsyncResult result) {
            return base.Channel.EndCheckInNotification(out bCheckedInUOMDatabase, out err, result);
        }
        
        /// <summary>
        /// Lists notification headers under parent for the given collectionType byte, starting from
        /// sinceTime and filtered by query. The bFullUpdate and returnTime values come only from
        /// the channel; this method neither sets nor checks them, and it does not tie returnTime to
        /// any later sinceTime.
        /// </summary>
        public OSIsoft.AF.Service.dcNotificationHeader[] GetNotificationList(out bool bFullUpdate, out System.DateTime returnTime, out OSIsoft.AF.Service.dcServerError err, int clientVersion, byte collectionType, OSIsoft.AF.Service.dcObjectIdentity parent, System.DateTime sinceTime, OSIsoft.AF.Service.dcQueryOptions query) {
            return base.Channel.GetNotificationList(out bFullUpdate, out returnTime, out err, clientVersion, collectionType, parent, 
                        sinceTime, query);
        }
        
        /// <summary>
        /// Takes the five inputs of GetNotificationList, then callback and asyncState, for seven
        /// arguments. The three out values of the blocking form move to EndGetNotificationList.
        /// </summary>
        public System.IAsyncResult BeginGetNotificationList(int clientVersion, byte collectionType, OSIsoft.AF.Service.dcObjectIdentity parent, System.DateTime sinceTime, OSIsoft.AF.Service.dcQueryOptions query, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginGetNotificationList(clientVersion, collectionType, parent, sinceTime, query, callback, 
                        asyncState);
        }
        
        /// <summary>
        /// Returns bFullUpdate, returnTime and err in the same order as the blocking
        /// GetNotificationList, followed by the header array as the return value.
        /// </summary>
        public OSIsoft.AF.Service.dcNotificationHeader[] EndGetNotificationList(out bool bFullUpdate, out System.DateTime returnTime, out OSIsoft.AF.Service.dcServerError err, System.IAsyncResult result) {
            return base.Channel.EndGetNotificationList(out bFullUpdate, out returnTime, out err, result);
        }
        
        /// <summary>
        /// Searches for notifications below rootObject using queryString. The fields integer and
        /// query options are forwarded as given, and the wrapper does not interpret them. The
        /// headers and err both come straight from the channel.
        /// </summary>
        public OSIsoft.AF.Service.dcNotificationHeader[] FindNotifications(out OSIsoft.AF.Service.dcServerError err, int clientVersion, OSIsoft.AF.Service.dcObjectIdentity rootObject, string queryString, int fields, OSIsoft.AF.Service.dcQueryOptions query) {
            return base.Channel.FindNotifications(out err, clientVersion, rootObject, queryString, fields, query);
        }
        
        /// <summary>
        /// Asynchronous form of FindNotifications. Five inputs plus callback and asyncState make
        /// seven arguments.
        /// </summary>
        public System.IAsyncResult BeginFindNotifications(int clientVersion, OSIsoft.AF.Service.dcObjectIdentity rootObject, string queryString, int fields, OSIsoft.AF.Service.dcQueryOptions query, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginFindNotifications(clientVersion, rootObject, queryString, fields, query, callback, asyncState);
        }
        
        /// <summary>
        /// Completes BeginFindNotifications, returning the matching headers and the error record
        /// that the channel filled in.
        /// </summary>
        public OSIsoft.AF.Service.dcNotificationHeader[] EndFindNotifications(out OSIsoft.AF.Service.dcServerError err, System.IAsyncResult result) {
            return base.Channel.EndFindNotifications(out err, result);
        }
        
        /// <summary>
        /// A search that, unlike FindNotifications, takes no fields integer and adds CategoryID and
        /// TemplateID Guids after query. The Guid values are passed through unchanged.
        /// </summary>
        public OSIsoft.AF.Service.dcNotificationHeader[] AdvancedFindNotifications(out OSIsoft.AF.Service.dcServerError err, int clientVersion, OSIsoft.AF.Service.dcObjectIdentity rootObject, string queryString, OSIsoft.AF.Service.dcQueryOptions query, System.Guid CategoryID, System.Guid TemplateID) {
            return base.Channel.AdvancedFindNotifications(out err, clientVersion, rootObject, queryString, query, CategoryID, 
                        TemplateID);
        }
        
        /// <summary>
        /// Six inputs, matching AdvancedFindNotifications, then callback and asyncState, for eight
        /// arguments in total.
        /// </summary>
        public System.IAsyncResult BeginAdvancedFindNotifications(int clientVersion, OSIsoft.AF.Service.dcObjectIdentity rootObject, string queryString, OSIsoft.AF.Service.dcQueryOptions query, System.Guid CategoryID, System.Guid TemplateID, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginAdvancedFindNotifications(clientVersion, rootObject, queryString, query, CategoryID, TemplateID, 
                        callback, asyncState);
        }
        
        /// <summary>
        /// Finishes BeginAdvancedFindNotifications; result must come from that Begin call, not from
        /// BeginFindNotifications, even though both End methods return the same header array type.
        /// </summary>
        public OSIsoft.AF.Service.dcNotificationHeader[] EndAdvancedFindNotifications(out OSIsoft.AF.Service.dcServerError err, System.IAsyncResult result) {
            return base.Channel.EndAdvancedFindNotifications(out err, result);
        }
        
        /// <summary>
        /// Returns attribute identifiers rather than notification headers. It takes nine inputs:
        /// the notification filters (rootObject, queryString, query, CategoryID, TemplateID)
        /// followed by the attribute filters (queryStringAttribute, attributeCategoryID and
        /// attributeType, a System.TypeCode value).
        /// </summary>
        public OSIsoft.AF.Service.dcAttributeID[] FindNotificationAttributes(out OSIsoft.AF.Service.dcServerError err, int clientVersion, OSIsoft.AF.Service.dcObjectIdentity rootObject, string queryString, OSIsoft.AF.Service.dcQueryOptions query, System.Guid CategoryID, System.Guid TemplateID, string queryStringAttribute, System.Guid attributeCategoryID, System.TypeCode attributeType) {
            return base.Channel.FindNotificationAttributes(out err, clientVersion, rootObject, queryString, query, CategoryID, 
                        TemplateID, queryStringAttribute, attributeCategoryID, attributeType);
        }
        
        /// <summary>
        /// Nine inputs plus callback and asyncState make eleven arguments. The attribute filters
        /// keep the same positions as in the blocking form.
        /// </summary>
        public System.IAsyncResult BeginFindNotificationAttributes(int clientVersion, OSIsoft.AF.Service.dcObjectIdentity rootObject, string queryString, OSIsoft.AF.Service.dcQueryOptions query, System.Guid CategoryID, System.Guid TemplateID, string queryStringAttribute, System.Guid attributeCategoryID, System.TypeCode attributeType, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginFindNotificationAttributes(clientVersion, rootObject, queryString, query, CategoryID, TemplateID, 
                        queryStringAttribute, attributeCategoryID, attributeType, callback, asyncState);
        }
        
        /// <summary>
        /// Completes BeginFindNotificationAttributes and returns the dcAttributeID array and err
        /// from the channel.
        /// </summary>
        public OSIsoft.AF.Service.dcAttributeID[] EndFindNotificationAttributes(out OSIsoft.AF.Service.dcServerError err, System.IAsyncResult result) {
            return base.Channel.EndFindNotificationAttributes(out err, result);
        }
        
        /// <summary>
        /// Extends FindNotificationAttributes by appending queryStringElementDescription and
        /// queryStringAttributeDescription after attributeType. Its first nine inputs therefore
        /// line up with the older method's, and it takes eleven inputs instead of nine.
        /// </summary>
        public OSIsoft.AF.Service.dcAttributeID[] FindNotificationAttributes2(out OSIsoft.AF.Service.dcServerError err, int clientVersion, OSIsoft.AF.Service.dcObjectIdentity rootObject, string queryString, OSIsoft.AF.Service.dcQueryOptions query, System.Guid CategoryID, System.Guid TemplateID, string queryStringAttribute, System.Guid attributeCategoryID, System.TypeCode attributeType, string queryStringElementDescription, string queryStringAttributeDescription) {
            return base.Channel.FindNotificationAttributes2(out err, clientVersion, rootObject, queryString, query, CategoryID, 
                        TemplateID, queryStringAttribute, attributeCategoryID, attributeType, queryStringElementDescription, 
                        queryStringAttributeDescription);
        }
        
        /// <summary>
        /// Eleven inputs plus callback and asyncState make thirteen arguments. It must be completed
        /// with EndFindNotificationAttributes2, not with the End method of the version without
        /// descriptions.
        /// </summary>
        public System.IAsyncResult BeginFindNotificationAttributes2(int clientVersion, OSIsoft.AF.Service.dcObjectIdentity rootObject, string queryString, OSIsoft.AF.Service.dcQueryOptions query, System.Guid CategoryID, System.Guid TemplateID, string queryStringAttribute, System.Guid attributeCategoryID, System.TypeCode attributeType, string queryStringElementDescription, string queryStringAttributeDescription, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginFindNotificationAttributes2(clientVersion, rootObject, queryString, query, CategoryID, TemplateID, 
                        queryStringAttribute, attributeCategoryID, attributeType, queryStringElementDescription, queryStringAttributeDescription, 
                        callback, asyncState);
        }
        
        /// <summary>
        /// Returns the attribute identifiers found by BeginFindNotificationAttributes2, together
        /// with its error record.
        /// </summary>
        public OSIsoft.AF.Service.dcAttributeID[] EndFindNotificationAttributes2(out OSIsoft.AF.Service.dcServerError err, System.IAsyncResult result) {
            return base.Channel.EndFindNotificationAttributes2(out err, result);
        }
        
        /// <summary>
        /// Looks up notifications by one target element identity rather than by a query string
        /// under a root. It takes only clientVersion, targetElement and query.
        /// </summary>
        public OSIsoft.AF.Service.dcNotificationHeader[] FindNotificationsByElement(out OSIsoft.AF.Service.dcServerError err, int clientVersion, OSIsoft.AF.Service.dcObjectIdentity targetElement, OSIsoft.AF.Service.dcQueryOptions query) {
            return base.Channel.FindNotificationsByElement(out err, clientVersion, targetElement, query);
        }
        
        /// <summary>
        /// Three inputs plus callback and asyncState make five arguments.
        /// </summary>
        public System.IAsyncResult BeginFindNotificationsByElement(int clientVersion, OSIsoft.AF.Service.dcObjectIdentity targetElement, OSIsoft.AF.Service.dcQueryOptions query, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginFindNotificationsByElement(clientVersion, targetElement, query, callback, asyncState);
        }
        
        /// <summary>
        /// Completes BeginFindNotificationsByElement and returns its headers and err.
        /// </summary>
        public OSIsoft.AF.Service.dcNotificationHeader[] EndFindNotificationsByElement(out OSIsoft.AF.Service.dcServerError err, System.IAsyncResult result) {
            return base.Channel.EndFindNotificationsByElement(out err, result);
        }
        
        /// <summary>
        /// Same shape as FindNotificationsByElement, but the lookup identity is targetContact.
        /// </summary>
        public OSIsoft.AF.Service.dcNotificationHeader[] FindNotificationsByContact(out OSIsoft.AF.Service.dcServerError err, int clientVersion, OSIsoft.AF.Service.dcObjectIdentity targetContact, OSIsoft.AF.Service.dcQueryOptions query) {
            return base.Channel.FindNotificationsByContact(out err, clientVersion, targetContact, query);
        }
        
        /// <summary>
        /// Asynchronous form of FindNotificationsByContact, with five arguments in total.
        /// </summary>
        public System.IAsyncResult BeginFindNotificationsByContact(int clientVersion, OSIsoft.AF.Service.dcObjectIdentity targetContact, OSIsoft.AF.Service.dcQueryOptions query, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginFindNotificationsByContact(clientVersion, targetContact, query, callback, asyncState);
        }
        
        /// <summary>
        /// Completes BeginFindNotificationsByContact and returns its headers and err.
        /// </summary>
        public OSIsoft.AF.Service.dcNotificationHeader[] EndFindNotificationsByContact(out OSIsoft.AF.Service.dcServerError err, System.IAsyncResult result) {
            return base.Channel.EndFindNotificationsByContact(out err, result);
        }
        
        /// <summary>
        /// Unlike AdvancedFindNotifications, this takes separate queryName and queryDescription
        /// strings instead of one queryString. It adds ElementID, ContactID and a status byte
        /// beside the category and template Guids, for ten inputs in total. All of them reach the
        /// channel in the order declared here.
        /// </summary>
        public OSIsoft.AF.Service.dcNotificationHeader[] AdvancedFindNotifications2(out OSIsoft.AF.Service.dcServerError err, int clientVersion, OSIsoft.AF.Service.dcObjectIdentity rootObject, string queryName, string queryDescription, System.Guid ElementID, System.Guid ContactID, System.Guid CategoryID, System.Guid TemplateID, byte status, OSIsoft.AF.Service.dcQueryOptions query) {
            return base.Channel.AdvancedFindNotifications2(out err, clientVersion, rootObject, queryName, queryDescription, 
                        ElementID, ContactID, CategoryID, TemplateID, status, query);
        }
        
        /// <summary>
        /// Ten inputs plus callback and asyncState make twelve arguments. The Guid order (element,
        /// contact, category, template) is the same as in the blocking form.
        /// </summary>
        public System.IAsyncResult BeginAdvancedFindNotifications2(int clientVersion, OSIsoft.AF.Service.dcObjectIdentity rootObject, string queryName, string queryDescription, System.Guid ElementID, System.Guid ContactID, System.Guid CategoryID, System.Guid TemplateID, byte status, OSIsoft.AF.Service.dcQueryOptions query, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginAdvancedFindNotifications2(clientVersion, rootObject, queryName, queryDescription, ElementID, ContactID, 
                        CategoryID, TemplateID, status, query, callback, asyncState);
        }
        
        /// <summary>
        /// Completes BeginAdvancedFindNotifications2 and returns the headers and err.
        /// </summary>
        public OSIsoft.AF.Service.dcNotificationHeader[] EndAdvancedFindNotifications2(out OSIsoft.AF.Service.dcServerError err, System.IAsyncResult result) {
            return base.Channel.EndAdvancedFindNotifications2(out err, result);
        }
        
        /// <summary>
        /// Fetches one contact template by objectID. The checkOut flag and machineName are
        /// forwarded together as given; the wrapper does not act on checkOut itself.
        /// </summary>
        public OSIsoft.AF.Service.dcNotificationContactTemplate GetNotificationContactTemplate(out OSIsoft.AF.Service.dcServerError err, int clientVersion, OSIsoft.AF.Service.dcObjectIdentity objectID, bool checkOut, string machineName) {
            return base.Channel.GetNotificationContactTemplate(out err, clientVersion, objectID, checkOut, machineName);
        }
        
        /// <summary>
        /// Asynchronous form of GetNotificationContactTemplate, with four inputs plus callback and
        /// asyncState.
        /// </summary>
        public System.IAsyncResult BeginGetNotificationContactTemplate(int clientVersion, OSIsoft.AF.Service.dcObjectIdentity objectID, bool checkOut, string machineName, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginGetNotificationContactTemplate(clientVersion, objectID, checkOut, machineName, callback, asyncState);
        }
        
        /// <summary>
        /// Returns the single contact template and err for the matching Begin call.
        /// </summary>
        public OSIsoft.AF.Service.dcNotificationContactTemplate EndGetNotificationContactTemplate(out OSIsoft.AF.Service.dcServerError err, System.IAsyncResult result) {
            return base.Channel.EndGetNotificationContactTemplate(out err, result);
        }
        
        /// <summary>
        /// The batch form of GetNotificationContactTemplate. It takes an array of identities and
        /// returns an array, and one checkOut flag and one machineName cover the whole batch.
        /// </summary>
        public OSIsoft.AF.Service.dcNotificationContactTemplate[] GetNotificationContactTemplates(out OSIsoft.AF.Service.dcServerError err, int clientVersion, OSIsoft.AF.Service.dcObjectIdentity[] objectIDs, bool checkOut, string machineName) {
            return base.Channel.GetNotificationContactTemplates(out err, clientVersion, objectIDs, checkOut, machineName);
        }
        
        /// <summary>
        /// Asynchronous batch fetch of contact templates, with four inputs plus callback and
        /// asyncState.
        /// </summary>
        public System.IAsyncResult BeginGetNotificationContactTemplates(int clientVersion, OSIsoft.AF.Service.dcObjectIdentity[] objectIDs, bool checkOut, string machineName, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginGetNotificationContactTemplates(clientVersion, objectIDs, checkOut, machineName, callback, 
                        asyncState);
        }
        
        /// <summary>
        /// Returns the contact template array and err produced by
        /// BeginGetNotificationContactTemplates.
        /// </summary>
        public OSIsoft.AF.Service.dcNotificationContactTemplate[] EndGetNotificationContactTemplates(out OSIsoft.AF.Service.dcServerError err, System.IAsyncResult result) {
            return base.Channel.EndGetNotificationContactTemplates(out err, result);
        }
        
        /// <summary>
        /// Fetches headers only, not full templates, so it takes no checkOut or machineName, just
        /// clientVersion and the identity array.
        /// </summary>
        public OSIsoft.AF.Service.dcNotificationContactTemplateHeader[] GetNotificationContactTemplateHeaders(out OSIsoft.AF.Service.dcServerError err, int clientVersion, OSIsoft.AF.Service.dcObjectIdentity[] objectIDs) {
            return base.Channel.GetNotificationContactTemplateHeaders(out err, clientVersion, objectIDs);
        }
        
        /// <summary>
        /// Two inputs plus callback and asyncState make four arguments.
        /// </summary>
        public System.IAsyncResult BeginGetNotificationContactTemplateHeaders(int clientVersion, OSIsoft.AF.Service.dcObjectIdentity[] objectIDs, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginGetNotificationContactTemplateHeaders(clientVersion, objectIDs, callback, asyncState);
        }
        
        /// <summary>
        /// Completes BeginGetNotificationContactTemplateHeaders and returns the header array and
        /// err.
        /// </summary>
        public OSIsoft.AF.Service.dcNotificationContactTemplateHeader[] EndGetNotificationContactTemplateHeaders(out OSIsoft.AF.Service.dcServerError err, System.IAsyncResult result) {
            return base.Channel.EndGetNotificationContactTemplateHeaders(out err, result);
        }
        
        /// <summary>
        /// Sends changed contact templates and deleted identities in one call. It returns an int
        /// array and err, and the wrapper does not relate the array's entries to the inputs.
        /// </summary>
        public int[] ApplyChangesNotificationContactTemplate(out OSIsoft.AF.Service.dcServerError err, int clientVersion, OSIsoft.AF.Service.dcNotificationContactTemplate[] changed, OSIsoft.AF.Service.dcObjectIdentity[] deleted, string machineName) {
            return base.Channel.ApplyChangesNotificationContactTemplate(out err, clientVersion, changed, deleted, machineName);
        }
        
        /// <summary>
        /// Asynchronous form of ApplyChangesNotificationContactTemplate, with four inputs plus
        /// callback and asyncState.
        /// </summary>
        public System.IAsyncResult BeginApplyChangesNotificationContactTemplate(int clientVersion, OSIsoft.AF.Service.dcNotificationContactTemplate[] changed, OSIsoft.AF.Service.dcObjectIdentity[] deleted, string machineName, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginApplyChangesNotificationContactTemplate(clientVersion, changed, deleted, machineName, callback, 
                        asyncState);
        }
        
        /// <summary>
        /// Returns the int array and err for BeginApplyChangesNotificationContactTemplate.
        /// </summary>
        public int[] EndApplyChangesNotificationContactTemplate(out OSIsoft.AF.Service.dcServerError err, System.IAsyncResult result) {
            return base.Channel.EndApplyChangesNotificationContactTemplate(out err, result);
        }
        
        /// <summary>
        /// Has the same parameter list as ApplyChangesNotificationContactTemplate; only the
        /// operation invoked differs. Unlike CheckInNotification, it returns no
        /// bCheckedInUOMDatabase value.
        /// </summary>
        public int[] CheckInNotificationContactTemplate(out OSIsoft.AF.Service.dcServerError err, int clientVersion, OSIsoft.AF.Service.dcNotificationContactTemplate[] changed, OSIsoft.AF.Service.dcObjectIdentity[] deleted, string machineName) {
            return base.Channel.CheckInNotificationContactTemplate(out err, clientVersion, changed, deleted, machineName);
        }
        
        /// <summary>
        /// Asynchronous check-in of contact templates, with six arguments in total.
        /// </summary>
        public System.IAsyncResult BeginCheckInNotificationContactTemplate(int clientVersion, OSIsoft.AF.Service.dcNotificationContactTemplate[] changed, OSIsoft.AF.Service.dcObjectIdentity[] deleted, string machineName, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginCheckInNotificationContactTemplate(clientVersion, changed, deleted, machineName, callback, 
                        asyncState);
        }
        
        /// <summary>
        /// Completes BeginCheckInNotificationContactTemplate and returns the int array and err.
        /// </summary>
        public int[] EndCheckInNotificationContactTemplate(out OSIsoft.AF.Service.dcServerError err, System.IAsyncResult result) {
            return base.Channel.EndCheckInNotificationContactTemplate(out err, result);
        }
        
        /// <summary>
        /// Works like GetNotificationList for contact templates, but without the collectionType
        /// byte. The inputs are parent, sinceTime and query, and bFullUpdate and returnTime come
        /// back from the channel unchanged.
        /// </summary>
        public OSIsoft.AF.Service.dcNotificationContactTemplateHeader[] GetNotificationContactTemplateList(out bool bFullUpdate, out System.DateTime returnTime, out OSIsoft.AF.Service.dcServerError err, int clientVersion, OSIsoft.AF.Service.dcObjectIdentity parent, System.DateTime sinceTime, OSIsoft.AF.Service.dcQueryOptions query) {
            return base.Channel.GetNotificationContactTemplateList(out bFullUpdate, out returnTime, out err, clientVersion, parent, 
                        sinceTime, query);
        }
        
        /// <summary>
        /// Four inputs plus callback and asyncState make six arguments.
        /// </summary>
        public System.IAsyncResult BeginGetNotificationContactTemplateList(int clientVersion, OSIsoft.AF.Service.dcObjectIdentity parent, System.DateTime sinceTime, OSIsoft.AF.Service.dcQueryOptions query, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginGetNotificationContactTemplateList(clientVersion, parent, sinceTime, query, callback, asyncState);
        }
        
        /// <summary>
        /// Returns bFullUpdate, returnTime and err, then the header array, in the same order as the
        /// blocking list call.
        /// </summary>
        public OSIsoft.AF.Service.dcNotificationContactTemplateHeader[] EndGetNotificationContactTemplateList(out bool bFullUpdate, out System.DateTime returnTime, out OSIsoft.AF.Service.dcServerError err, System.IAsyncResult result) {
            return base.Channel.EndGetNotificationContactTemplateList(out bFullUpdate, out returnTime, out err, result);
        }
        
        /// <summary>
        /// Searches contact templates below rootObject by queryString, with the same fields integer
        /// and query options as FindNotifications.
        /// </summary>
        public OSIsoft.AF.Service.dcNotificationContactTemplateHeader[] FindNotificationContactTemplates(out OSIsoft.AF.Service.dcServerError err, int clientVersion, OSIsoft.AF.Service.dcObjectIdentity rootObject, string queryString, int fields, OSIsoft.AF.Service.dcQueryOptions query) {
            return base.Channel.FindNotificationContactTemplates(out err, clientVersion, rootObject, queryString, fields, query);
        }
        
        /// <summary>
        /// Asynchronous form of FindNotificationContactTemplates, with seven arguments in total.
        /// </summary>
        public System.IAsyncResult BeginFindNotificationContactTemplates(int clientVersion, OSIsoft.AF.Service.dcObjectIdentity rootObject, string queryString, int fields, OSIsoft.AF.Service.dcQueryOptions query, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginFindNotificationContactTemplates(clientVersion, rootObject, queryString, fields, query, callback, 
                        asyncState);
        }
        
        /// <summary>
        /// Completes BeginFindNotificationContactTemplates and returns the template headers and
        /// err.
        /// </summary>
        public OSIsoft.AF.Service.dcNotificationContactTemplateHeader[] EndFindNotificationContactTemplates(out OSIsoft.AF.Service.dcServerError err, System.IAsyncResult result) {
            return base.Channel.EndFindNotificationContactTemplates(out err, result);
        }
        
        /// <summary>
        /// Looks up contact template headers tied to one targetContact identity.
        /// </summary>
        public OSIsoft.AF.Service.dcNotificationContactTemplateHeader[] FindNotificationContactTemplatesByContact(out OSIsoft.AF.Service.dcServerError err, int clientVersion, OSIsoft.AF.Service.dcObjectIdentity targetContact, OSIsoft.AF.Service.dcQueryOptions query) {
            return base.Channel.FindNotificationContactTemplatesByContact(out err, clientVersion, targetContact, query);
        }
        
        /// <summary>
        /// Three inputs plus callback and asyncState make five arguments.
        /// </summary>
        public System.IAsyncResult BeginFindNotificationContactTemplatesByContact(int clientVersion, OSIsoft.AF.Service.dcObjectIdentity targetContact, OSIsoft.AF.Service.dcQueryOptions query, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginFindNotificationContactTemplatesByContact(clientVersion, targetContact, query, callback, asyncState);
        }
        
        /// <summary>
        /// Completes BeginFindNotificationContactTemplatesByContact and returns the headers and
        /// err.
        /// </summary>
        public OSIsoft.AF.Service.dcNotificationContactTemplateHeader[] EndFindNotificationContactTemplatesByContact(out OSIsoft.AF.Service.dcServerError err, System.IAsyncResult result) {
            return base.Channel.EndFindNotificationContactTemplatesByContact(out err, result);
        }
        
        /// <summary>
        /// Fetches one notification rule. It takes the same objectID, checkOut and machineName
        /// inputs as the single contact template fetch.
        /// </summary>
        public OSIsoft.AF.Service.dcNotificationRule GetNotificationRule(out OSIsoft.AF.Service.dcServerError err, int clientVersion, OSIsoft.AF.Service.dcObjectIdentity objectID, bool checkOut, string machineName) {
            return base.Channel.GetNotificationRule(out err, clientVersion, objectID, checkOut, machineName);
        }
        
        /// <summary>
        /// Asynchronous form of GetNotificationRule, with six arguments in total.
        /// </summary>
        public System.IAsyncResult BeginGetNotificationRule(int clientVersion, OSIsoft.AF.Service.dcObjectIdentity objectID, bool checkOut, string machineName, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginGetNotificationRule(clientVersion, objectID, checkOut, machineName, callback, asyncState);
        }
        
        /// <summary>
        /// Completes BeginGetNotificationRule and returns the rule and err.
        /// </summary>
        public OSIsoft.AF.Service.dcNotificationRule EndGetNotificationRule(out OSIsoft.AF.Service.dcServerError err, System.IAsyncResult result) {
            return base.Channel.EndGetNotificationRule(out err, result);
        }
        
        /// <summary>
        /// Batch rule fetch; one checkOut flag and machineName apply to every identity in
        /// objectIDs.
        /// </summary>
        public OSIsoft.AF.Service.dcNotificationRule[] GetNotificationRules(out OSIsoft.AF.Service.dcServerError err, int clientVersion, OSIsoft.AF.Service.dcObjectIdentity[] objectIDs, bool checkOut, string machineName) {
            return base.Channel.GetNotificationRules(out err, clientVersion, objectIDs, checkOut, machineName);
        }
        
        /// <summary>
        /// Asynchronous batch rule fetch, with four inputs plus callback and asyncState.
        /// </summary>
        public System.IAsyncResult BeginGetNotificationRules(int clientVersion, OSIsoft.AF.Service.dcObjectIdentity[] objectIDs, bool checkOut, string machineName, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginGetNotificationRules(clientVersion, objectIDs, checkOut, machineName, callback, asyncState);
        }
        
        /// <summary>
        /// Returns the rule array and err for BeginGetNotificationRules.
        /// </summary>
        public OSIsoft.AF.Service.dcNotificationRule[] EndGetNotificationRules(out OSIsoft.AF.Service.dcServerError err, System.IAsyncResult result) {
            return base.Channel.EndGetNotificationRules(out err, result);
        }
        
        /// <summary>
        /// Asks for counts scoped by databaseID and an objectType byte instead of by object
        /// identities. The wrapper does not interpret objectType.
        /// </summary>
        public OSIsoft.AF.Service.dcCount[] GetNotificationRulesCounts(out OSIsoft.AF.Service.dcServerError err, int clientVersion, System.Guid databaseID, byte objectType) {
            return base.Channel.GetNotificationRulesCounts(out err, clientVersion, databaseID, objectType);
        }
        
        /// <summary>
        /// Three inputs plus callback and asyncState make five arguments.
        /// </summary>
        public System.IAsyncResult BeginGetNotificationRulesCounts(int clientVersion, System.Guid databaseID, byte objectType, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginGetNotificationRulesCounts(clientVersion, databaseID, objectType, callback, asyncState);
        }
        
        /// <summary>
        /// Completes BeginGetNotificationRulesCounts and returns the dcCount array and err.
        /// </summary>
        public OSIsoft.AF.Service.dcCount[] EndGetNotificationRulesCounts(out OSIsoft.AF.Service.dcServerError err, System.IAsyncResult result) {
            return base.Channel.EndGetNotificationRulesCounts(out err, result);
        }
        
        /// <summary>
        /// Fetches rule headers for the given identities, with no check-out inputs.
        /// </summary>
        public OSIsoft.AF.Service.dcNotificationRuleHeader[] GetNotificationRuleHeaders(out OSIsoft.AF.Service.dcServerError err, int clientVersion, OSIsoft.AF.Service.dcObjectIdentity[] objectIDs) {
            return base.Channel.GetNotificationRuleHeaders(out err, clientVersion, objectIDs);
        }
        
        /// <summary>
        /// Asynchronous form of GetNotificationRuleHeaders, with four arguments in total.
        /// </summary>
        public System.IAsyncResult BeginGetNotificationRuleHeaders(int clientVersion, OSIsoft.AF.Service.dcObjectIdentity[] objectIDs, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginGetNotificationRuleHeaders(clientVersion, objectIDs, callback, asyncState);
        }
        
        /// <summary>
        /// Completes BeginGetNotificationRuleHeaders and returns the headers and err.
        /// </summary>
        public OSIsoft.AF.Service.dcNotificationRuleHeader[] EndGetNotificationRuleHeaders(out OSIsoft.AF.Service.dcServerError err, System.IAsyncResult result) {
            return base.Channel.EndGetNotificationRuleHeaders(out err, result);
        }
        
        /// <summary>
        /// Unlike the notification and contact template operations, which use separate
        /// apply-changes and check-in calls, rules are saved through one call. The bCheckIn flag is
        /// forwarded beside the changed and deleted arrays.
        /// </summary>
        public int[] SaveNotificationRule(out OSIsoft.AF.Service.dcServerError err, int clientVersion, bool bCheckIn, OSIsoft.AF.Service.dcNotificationRule[] changed, OSIsoft.AF.Service.dcObjectIdentity[] deleted, string machineName) {
            return base.Channel.SaveNotificationRule(out err, clientVersion, bCheckIn, changed, deleted, machineName);
        }
        
        /// <summary>
        /// Five inputs, with bCheckIn second, then callback and asyncState, for seven arguments.
        /// </summary>
        public System.IAsyncResult BeginSaveNotificationRule(int clientVersion, bool bCheckIn, OSIsoft.AF.Service.dcNotificationRule[] changed, OSIsoft.AF.Service.dcObjectIdentity[] deleted, string machineName, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginSaveNotificationRule(clientVersion, bCheckIn, changed, deleted, machineName, callback, asyncState);
        }
        
        /// <summary>
        /// Completes BeginSaveNotificationRule and returns the int array and err.
        /// </summary>
        public int[] EndSaveNotificationRule(out OSIsoft.AF.Service.dcServerError err, System.IAsyncResult result) {
            return base.Channel.EndSaveNotificationRule(out err, result);
        }
        
        /// <summary>
        /// Differs from every other blocking method here: the dcServerError is the return value,
        /// not an out parameter. It passes the oldstatus and newstatus bytes for objectID, and the
        /// wrapper does not compare them.
        /// </summary>
        public OSIsoft.AF.Service.dcServerError SetStatusOnNotificationRules(int clientVersion, OSIsoft.AF.Service.dcObjectIdentity objectID, byte oldstatus, byte newstatus) {
            return base.Channel.SetStatusOnNotificationRules(clientVersion, objectID, oldstatus, newstatus);
        }
        
        /// <summary>
        /// Asynchronous form of SetStatusOnNotificationRules, with four inputs plus callback and
        /// asyncState.
        /// </summary>
        public System.IAsyncResult BeginSetStatusOnNotificationRules(int clientVersion, OSIsoft.AF.Service.dcObjectIdentity objectID, byte oldstatus, byte newstatus, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginSetStatusOnNotificationRules(clientVersion, objectID, oldstatus, newstatus, callback, asyncState);
        }
        
        /// <summary>
        /// Takes only the IAsyncResult, because this operation has no out parameters; the error
        /// record is the return value.
        /// </summary>
        public OSIsoft.AF.Service.dcServerError EndSetStatusOnNotificationRules(System.IAsyncResult result) {
            return base.Channel.EndSetStatusOnNotificationRules(result);
        }
        
        /// <summary>
        /// Fetches one rule template, with the same inputs as GetNotificationRule.
        /// </summary>
        public OSIsoft.AF.Service.dcNotificationRuleTemplate GetNotificationRuleTemplate(out OSIsoft.AF.Service.dcServerError err, int clientVersion, OSIsoft.AF.Service.dcObjectIdentity objectID, bool checkOut, string machineName) {
            return base.Channel.GetNotificationRuleTemplate(out err, clientVersion, objectID, checkOut, machineName);
        }
        
        /// <summary>
        /// Asynchronous form of GetNotificationRuleTemplate, with six arguments in total.
        /// </summary>
        public System.IAsyncResult BeginGetNotificationRuleTemplate(int clientVersion, OSIsoft.AF.Service.dcObjectIdentity objectID, bool checkOut, string machineName, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginGetNotificationRuleTemplate(clientVersion, objectID, checkOut, machineName, callback, asyncState);
        }
        
        /// <summary>
        /// Completes BeginGetNotificationRuleTemplate and returns the template and err.
        /// </summary>
        public OSIsoft.AF.Service.dcNotificationRuleTemplate EndGetNotificationRuleTemplate(out OSIsoft.AF.Service.dcServerError err, System.IAsyncResult result) {
            return base.Channel.EndGetNotificationRuleTemplate(out err, result);
        }
        
        /// <summary>
        /// Fetches rule template headers only, taking just clientVersion and objectIDs.
        /// </summary>
        public OSIsoft.AF.Service.dcNotificationRuleTemplateHeader[] GetNotificationRuleTemplateHeaders(out OSIsoft.AF.Service.dcServerError err, int clientVersion, OSIsoft.AF.Service.dcObjectIdentity[] objectIDs) {
            return base.Channel.GetNotificationRuleTemplateHeaders(out err, clientVersion, objectIDs);
        }
        
        /// <summary>
        /// Two inputs plus callback and asyncState make four arguments.
        /// </summary>
        public System.IAsyncResult BeginGetNotificationRuleTemplateHeaders(int clientVersion, OSIsoft.AF.Service.dcObjectIdentity[] objectIDs, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginGetNotificationRuleTemplateHeaders(clientVersion, objectIDs, callback, asyncState);
        }
        
        /// <summary>
        /// Completes BeginGetNotificationRuleTemplateHeaders and returns the headers and err.
        /// </summary>
        public OSIsoft.AF.Service.dcNotificationRuleTemplateHeader[] EndGetNotificationRuleTemplateHeaders(out OSIsoft.AF.Service.dcServerError err, System.IAsyncResult result) {
            return base.Channel.EndGetNotificationRuleTemplateHeaders(out err, result);
        }
        
        /// <summary>
        /// Batch rule template fetch; one checkOut flag and machineName cover the whole array.
        /// </summary>
        public OSIsoft.AF.Service.dcNotificationRuleTemplate[] GetNotificationRuleTemplates(out OSIsoft.AF.Service.dcServerError err, int clientVersion, OSIsoft.AF.Service.dcObjectIdentity[] objectIDs, bool checkOut, string machineName) {
            return base.Channel.GetNotificationRuleTemplates(out err, clientVersion, objectIDs, checkOut, machineName);
        }
        
        /// <summary>
        /// Asynchronous batch fetch of rule templates, with six arguments in total.
        /// </summary>
        public System.IAsyncResult BeginGetNotificationRuleTemplates(int clientVersion, OSIsoft.AF.Service.dcObjectIdentity[] objectIDs, bool checkOut, string machineName, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginGetNotificationRuleTemplates(clientVersion, objectIDs, checkOut, machineName, callback, asyncState);
        }
        
        /// <summary>
        /// Completes BeginGetNotificationRuleTemplates and returns the template array and err.
        /// </summary>
        public OSIsoft.AF.Service.dcNotificationRuleTemplate[] EndGetNotificationRuleTemplates(out OSIsoft.AF.Service.dcServerError err, System.IAsyncResult result) {
            return base.Channel.EndGetNotificationRuleTemplates(out err, result);
        }
        
        /// <summary>
        /// Like SaveNotificationRule, but it also takes elementsToExclude, a Guid array placed
        /// between deleted and machineName. The wrapper forwards that array without reading it.
        /// </summary>
        public int[] SaveNotificationRuleTemplate(out OSIsoft.AF.Service.dcServerError err, int clientVersion, bool bCheckIn, OSIsoft.AF.Service.dcNotificationRuleTemplate[] changed, OSIsoft.AF.Service.dcObjectIdentity[] deleted, System.Guid[] elementsToExclude, string machineName) {
            return base.Channel.SaveNotificationRuleTemplate(out err, clientVersion, bCheckIn, changed, deleted, elementsToExclude, 
                        machineName);
        }
        
        /// <summary>
        /// Six inputs plus callback and asyncState make eight arguments. elementsToExclude stays
        /// fifth, as in the blocking form.
        /// </summary>
        public System.IAsyncResult BeginSaveNotificationRuleTemplate(int clientVersion, bool bCheckIn, OSIsoft.AF.Service.dcNotificationRuleTemplate[] changed, OSIsoft.AF.Service.dcObjectIdentity[] deleted, System.Guid[] elementsToExclude, string machineName, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginSaveNotificationRuleTemplate(clientVersion, bCheckIn, changed, deleted, elementsToExclude, machineName, 
                        callback, asyncState);
        }
        
        /// <summary>
        /// Completes BeginSaveNotificationRuleTemplate and returns the int array and err.
        /// </summary>
        public int[] EndSaveNotificationRuleTemplate(out OSIsoft.AF.Service.dcServerError err, System.IAsyncResult result) {
            return base.Channel.EndSaveNotificationRuleTemplate(out err, result);
        }
        
        /// <summary>
        /// Fetches one reference type, with the same objectID, checkOut and machineName inputs as
        /// the other single-object fetches.
        /// </summary>
        public OSIsoft.AF.Service.dcReferenceType GetReferenceType(out OSIsoft.AF.Service.dcServerError err, int clientVersion, OSIsoft.AF.Service.dcObjectIdentity objectID, bool checkOut, string machineName) {
            return base.Channel.GetReferenceType(out err, clientVersion, objectID, checkOut, machineName);
        }
        
        /// <summary>
        /// Asynchronous form of GetReferenceType, with six arguments in total.
        /// </summary>
        public System.IAsyncResult BeginGetReferenceType(int clientVersion, OSIsoft.AF.Service.dcObjectIdentity objectID, bool checkOut, string machineName, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginGetReferenceType(clientVersion, objectID, checkOut, machineName, callback, asyncState);
        }
        
        /// <summary>
        /// Completes BeginGetReferenceType and returns the reference type and err.
        /// </summary>
        public OSIsoft.AF.Service.dcReferenceType EndGetReferenceType(out OSIsoft.AF.Service.dcServerError err, System.IAsyncResult result) {
            return base.Channel.EndGetReferenceType(out err, result);
        }
        
        /// <summary>
        /// Batch reference type fetch; one checkOut flag and machineName apply to every identity.
        /// </summary>
        public OSIsoft.AF.Service.dcReferenceType[] GetReferenceTypes(out OSIsoft.AF.Service.dcServerError err, int clientVersion, OSIsoft.AF.Service.dcObjectIdentity[] objectIDs, bool checkOut, string machineName) {
            return base.Channel.GetReferenceTypes(out err, clientVersion, objectIDs, checkOut, machineName);
        }
        
        /// <summary>
        /// Asynchronous batch fetch of reference types, with four inputs plus callback and
        /// asyncState.
        /// </summary>
        public System.IAsyncResult BeginGetReferenceTypes(int clientVersion, OSIsoft.AF.Service.dcObjectIdentity[] objectIDs, bool checkOut, string machineName, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginGetReferenceTypes(clientVersion, objectIDs, checkOut, machineName, callback, asyncState);
        }
        
        /// <summary>
        /// Completes BeginGetReferenceTypes and returns the reference type array and err from the
        /// channel.
        /// </summary>
        public OSIsoft.AF.Service.dcReferenceType[] EndGetReferenceTypes(out OSIsoft.AF.Service.dcServerError err, System.IAsyncResult result) {
            return base.Channel.EndGetReferenceTypes(out err, result);
        }
    }
}
