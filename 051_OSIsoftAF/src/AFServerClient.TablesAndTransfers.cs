namespace OSIsoft.AF.Service;
[System.Diagnostics.DebuggerStepThrough()]
[System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
internal partial class AFServerClient : System.ServiceModel.ClientBase<IAFServer>, IAFServer {
    
    public AFServerClient() {
    }
    
    public AFServerClient(string endpointConfigurationName) : 
            base(endpointConfigurationName) {
    }
    
    public AFServerClient(string endpointConfigurationName, string remoteAddress) : 
            base(endpointConfigurationName, remoteAddress) {
    }
    
    public AFServerClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
            base(endpointConfigurationName, remoteAddress) {
    }
    
    public AFServerClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
            base(binding, remoteAddress) {
    }
    
    public OSIsoft.AF.Service.dcTable[] GetTables(out OSIsoft.AF.Service.dcServerError err, int clientVersion, OSIsoft.AF.Service.dcObjectIdentity[] objectIDs, System.DateTime queryDate, bool checkOut, string machineName) {
        return base.Channel.GetTables(out err, clientVersion, objectIDs, queryDate, checkOut, machineName);
    }
    
    public System.IAsyncResult BeginGetTables(int clientVersion, OSIsoft.AF.Service.dcObjectIdentity[] objectIDs, System.DateTime queryDate, bool checkOut, string machineName, System.AsyncCallback callback, object asyncState) {
        return base.Channel.BeginGetTables(clientVersion, objectIDs, queryDate, checkOut, machineName, callback, asyncState);
    }
    
    public OSIsoft.AF.Service.dcTable[] EndGetTables(out OSIsoft.AF.Service.dcServerError err, System.IAsyncResult result) {
        return base.Channel.EndGetTables(out err, result);
    }
    
    public OSIsoft.AF.Service.dcTableHeader[] GetTableHeaders(out OSIsoft.AF.Service.dcServerError err, int clientVersion, OSIsoft.AF.Service.dcObjectIdentity[] objectIDs, System.DateTime queryDate) {
        return base.Channel.GetTableHeaders(out err, clientVersion, objectIDs, queryDate);
    }
    
    public System.IAsyncResult BeginGetTableHeaders(int clientVersion, OSIsoft.AF.Service.dcObjectIdentity[] objectIDs, System.DateTime queryDate, System.AsyncCallback callback, object asyncState) {
        return base.Channel.BeginGetTableHeaders(clientVersion, objectIDs, queryDate, callback, asyncState);
    }
    
    public OSIsoft.AF.Service.dcTableHeader[] EndGetTableHeaders(out OSIsoft.AF.Service.dcServerError err, System.IAsyncResult result) {
        return base.Channel.EndGetTableHeaders(out err, result);
    }
    
    public int[] ApplyChangesTable(out OSIsoft.AF.Service.dcServerError err, int clientVersion, OSIsoft.AF.Service.dcTable[] changed, OSIsoft.AF.Service.dcObjectIdentity[] deleteTables, string machineName) {
        return base.Channel.ApplyChangesTable(out err, clientVersion, changed, deleteTables, machineName);
    }
    
    public System.IAsyncResult BeginApplyChangesTable(int clientVersion, OSIsoft.AF.Service.dcTable[] changed, OSIsoft.AF.Service.dcObjectIdentity[] deleteTables, string machineName, System.AsyncCallback callback, object asyncState) {
        return base.Channel.BeginApplyChangesTable(clientVersion, changed, deleteTables, machineName, callback, asyncState);
    }
    
    public int[] EndApplyChangesTable(out OSIsoft.AF.Service.dcServerError err, System.IAsyncResult result) {
        return base.Channel.EndApplyChangesTable(out err, result);
    }
    
    public int[] CheckInTable(out bool bCheckedInUOMDatabase, out OSIsoft.AF.Service.dcServerError err, int clientVersion, OSIsoft.AF.Service.dcTable[] changed, OSIsoft.AF.Service.dcObjectIdentity[] deleteTables, string machineName) {
        return base.Channel.CheckInTable(out bCheckedInUOMDatabase, out err, clientVersion, changed, deleteTables, machineName);
    }
    
    public System.IAsyncResult BeginCheckInTable(int clientVersion, OSIsoft.AF.Service.dcTable[] changed, OSIsoft.AF.Service.dcObjectIdentity[] deleteTables, string machineName, System.AsyncCallback callback, object asyncState) {
        return base.Channel.BeginCheckInTable(clientVersion, changed, deleteTables, machineName, callback, asyncState);
    }
    
    public int[] EndCheckInTable(out bool bCheckedInUOMDatabase, out OSIsoft.AF.Service.dcServerError err, System.IAsyncResult result) {
        return base.Channel.EndCheckInTable(out bCheckedInUOMDatabase, out err, result);
    }
    
    public OSIsoft.AF.Service.dcTableHeader[] GetTableList(out bool bFullUpdate, out System.DateTime returnTime, out OSIsoft.AF.Service.dcServerError err, int clientVersion, OSIsoft.AF.Service.dcObjectIdentity parent, System.DateTime queryDate, System.DateTime sinceTime, OSIsoft.AF.Service.dcQueryOptions query) {
        return base.Channel.GetTableList(out bFullUpdate, out returnTime, out err, clientVersion, parent, queryDate, sinceTime, query);
    }
    
    public System.IAsyncResult BeginGetTableList(int clientVersion, OSIsoft.AF.Service.dcObjectIdentity parent, System.DateTime queryDate, System.DateTime sinceTime, OSIsoft.AF.Service.dcQueryOptions query, System.AsyncCallback callback, object asyncState) {
        return base.Channel.BeginGetTableList(clientVersion, parent, queryDate, sinceTime, query, callback, asyncState);
    }
    
    public OSIsoft.AF.Service.dcTableHeader[] EndGetTableList(out bool bFullUpdate, out System.DateTime returnTime, out OSIsoft.AF.Service.dcServerError err, System.IAsyncResult result) {
        return base.Channel.EndGetTableList(out bFullUpdate, out returnTime, out err, result);
    }
    
    public OSIsoft.AF.Service.dcTableHeader[] FindTables(out OSIsoft.AF.Service.dcServerError err, int clientVersion, OSIsoft.AF.Service.dcObjectIdentity parentObject, System.DateTime queryDate, string queryString, int fields, OSIsoft.AF.Service.dcQueryOptions query) {
        return base.Channel.FindTables(out err, clientVersion, parentObject, queryDate, queryString, fields, query);
    }
    
    public System.IAsyncResult BeginFindTables(int clientVersion, OSIsoft.AF.Service.dcObjectIdentity parentObject, System.DateTime queryDate, string queryString, int fields, OSIsoft.AF.Service.dcQueryOptions query, System.AsyncCallback callback, object asyncState) {
        return base.Channel.BeginFindTables(clientVersion, parentObject, queryDate, queryString, fields, query, callback, asyncState);
    }
    
    public OSIsoft.AF.Service.dcTableHeader[] EndFindTables(out OSIsoft.AF.Service.dcServerError err, System.IAsyncResult result) {
        return base.Channel.EndFindTables(out err, result);
    }
    
    public OSIsoft.AF.Service.dcTable CreateVersionTable(out OSIsoft.AF.Service.dcServerError err, int clientVersion, OSIsoft.AF.Service.dcTable changed, System.Guid startVersion, System.DateTime effectiveDate, string comment) {
        return base.Channel.CreateVersionTable(out err, clientVersion, changed, startVersion, effectiveDate, comment);
    }
    
    public System.IAsyncResult BeginCreateVersionTable(int clientVersion, OSIsoft.AF.Service.dcTable changed, System.Guid startVersion, System.DateTime effectiveDate, string comment, System.AsyncCallback callback, object asyncState) {
        return base.Channel.BeginCreateVersionTable(clientVersion, changed, startVersion, effectiveDate, comment, callback, asyncState);
    }
    
    public OSIsoft.AF.Service.dcTable EndCreateVersionTable(out OSIsoft.AF.Service.dcServerError err, System.IAsyncResult result) {
        return base.Channel.EndCreateVersionTable(out err, result);
    }
    
    public string FillDataSet(out OSIsoft.AF.Service.dcServerError err, int clientVersion, string dataAdapterType, string connection, string command) {
        return base.Channel.FillDataSet(out err, clientVersion, dataAdapterType, connection, command);
    }
    
    public System.IAsyncResult BeginFillDataSet(int clientVersion, string dataAdapterType, string connection, string command, System.AsyncCallback callback, object asyncState) {
        return base.Channel.BeginFillDataSet(clientVersion, dataAdapterType, connection, command, callback, asyncState);
    }
    
    public string EndFillDataSet(out OSIsoft.AF.Service.dcServerError err, System.IAsyncResult result) {
        return base.Channel.EndFillDataSet(out err, result);
    }
    
    public string FillDataSetWithColumnDefs(out OSIsoft.AF.Service.dcServerError err, int clientVersion, OSIsoft.AF.Service.dcObjectIdentity objectID, string machineName, System.Guid versionID, OSIsoft.AF.Service.dcTableColumnDef[] tableColumnDefs) {
        return base.Channel.FillDataSetWithColumnDefs(out err, clientVersion, objectID, machineName, versionID, tableColumnDefs);
    }
    
    public System.IAsyncResult BeginFillDataSetWithColumnDefs(int clientVersion, OSIsoft.AF.Service.dcObjectIdentity objectID, string machineName, System.Guid versionID, OSIsoft.AF.Service.dcTableColumnDef[] tableColumnDefs, System.AsyncCallback callback, object asyncState) {
        return base.Channel.BeginFillDataSetWithColumnDefs(clientVersion, objectID, machineName, versionID, tableColumnDefs, callback, asyncState);
    }
    
    public string EndFillDataSetWithColumnDefs(out OSIsoft.AF.Service.dcServerError err, System.IAsyncResult result) {
        return base.Channel.EndFillDataSetWithColumnDefs(out err, result);
    }
    
    public string FillDataSetWithColumnDefsParameters(out OSIsoft.AF.Service.dcServerError err, int clientVersion, OSIsoft.AF.Service.dcObjectIdentity objectID, string machineName, System.Guid versionID, OSIsoft.AF.Service.dcTableColumnDef[] tableColumnDefs, OSIsoft.AF.Service.dcTableParameter[] parameters) {
        return base.Channel.FillDataSetWithColumnDefsParameters(out err, clientVersion, objectID, machineName, versionID, tableColumnDefs, parameters);
    }
    
    public System.IAsyncResult BeginFillDataSetWithColumnDefsParameters(int clientVersion, OSIsoft.AF.Service.dcObjectIdentity objectID, string machineName, System.Guid versionID, OSIsoft.AF.Service.dcTableColumnDef[] tableColumnDefs, OSIsoft.AF.Service.dcTableParameter[] parameters, System.AsyncCallback callback, object asyncState) {
        return base.Channel.BeginFillDataSetWithColumnDefsParameters(clientVersion, objectID, machineName, versionID, tableColumnDefs, parameters, callback, asyncState);
    }
    
    public string EndFillDataSetWithColumnDefsParameters(out OSIsoft.AF.Service.dcServerError err, System.IAsyncResult result) {
        return base.Channel.EndFillDataSetWithColumnDefsParameters(out err, result);
    }
    
    public OSIsoft.AF.Service.dcTableConnection GetTableConnection(out OSIsoft.AF.Service.dcServerError err, int clientVersion, OSIsoft.AF.Service.dcObjectIdentity objectID, bool checkOut, string machineName) {
        return base.Channel.GetTableConnection(out err, clientVersion, objectID, checkOut, machineName);
    }
    
    public System.IAsyncResult BeginGetTableConnection(int clientVersion, OSIsoft.AF.Service.dcObjectIdentity objectID, bool checkOut, string machineName, System.AsyncCallback callback, object asyncState) {
        return base.Channel.BeginGetTableConnection(clientVersion, objectID, checkOut, machineName, callback, asyncState);
    }
    
    public OSIsoft.AF.Service.dcTableConnection EndGetTableConnection(out OSIsoft.AF.Service.dcServerError err, System.IAsyncResult result) {
        return base.Channel.EndGetTableConnection(out err, result);
    }
    
    public OSIsoft.AF.Service.dcTableConnection[] GetTableConnections(out OSIsoft.AF.Service.dcServerError err, int clientVersion, OSIsoft.AF.Service.dcObjectIdentity[] objectIDs, bool checkOut, string machineName) {
        return base.Channel.GetTableConnections(out err, clientVersion, objectIDs, checkOut, machineName);
    }
    
    public System.IAsyncResult BeginGetTableConnections(int clientVersion, OSIsoft.AF.Service.dcObjectIdentity[] objectIDs, bool checkOut, string machineName, System.AsyncCallback callback, object asyncState) {
        return base.Channel.BeginGetTableConnections(clientVersion, objectIDs, checkOut, machineName, callback, asyncState);
    }
    
    public OSIsoft.AF.Service.dcTableConnection[] EndGetTableConnections(out OSIsoft.AF.Service.dcServerError err, System.IAsyncResult result) {
        return base.Channel.EndGetTableConnections(out err, result);
    }
    
    public OSIsoft.AF.Service.dcTableConnectionHeader[] GetTableConnectionHeaders(out OSIsoft.AF.Service.dcServerError err, int clientVersion, OSIsoft.AF.Service.dcObjectIdentity[] objectIDs) {
        return base.Channel.GetTableConnectionHeaders(out err, clientVersion, objectIDs);
    }
    
    public System.IAsyncResult BeginGetTableConnectionHeaders(int clientVersion, OSIsoft.AF.Service.dcObjectIdentity[] objectIDs, System.AsyncCallback callback, object asyncState) {
        return base.Channel.BeginGetTableConnectionHeaders(clientVersion, objectIDs, callback, asyncState);
    }
    
    public OSIsoft.AF.Service.dcTableConnectionHeader[] EndGetTableConnectionHeaders(out OSIsoft.AF.Service.dcServerError err, System.IAsyncResult result) {
        return base.Channel.EndGetTableConnectionHeaders(out err, result);
    }
    
    public int[] ApplyChangesTableConnection(out OSIsoft.AF.Service.dcServerError err, int clientVersion, OSIsoft.AF.Service.dcTableConnection[] changed, OSIsoft.AF.Service.dcObjectIdentity[] deleteTableConnections, string machineName) {
        return base.Channel.ApplyChangesTableConnection(out err, clientVersion, changed, deleteTableConnections, machineName);
    }
    
    public System.IAsyncResult BeginApplyChangesTableConnection(int clientVersion, OSIsoft.AF.Service.dcTableConnection[] changed, OSIsoft.AF.Service.dcObjectIdentity[] deleteTableConnections, string machineName, System.AsyncCallback callback, object asyncState) {
        return base.Channel.BeginApplyChangesTableConnection(clientVersion, changed, deleteTableConnections, machineName, callback, asyncState);
    }
    
    public int[] EndApplyChangesTableConnection(out OSIsoft.AF.Service.dcServerError err, System.IAsyncResult result) {
        return base.Channel.EndApplyChangesTableConnection(out err, result);
    }
    
    public int[] CheckInTableConnection(out bool bCheckedInUOMDatabase, out OSIsoft.AF.Service.dcServerError err, int clientVersion, OSIsoft.AF.Service.dcTableConnection[] changed, OSIsoft.AF.Service.dcObjectIdentity[] deleteTableConnections, string machineName) {
        return base.Channel.CheckInTableConnection(out bCheckedInUOMDatabase, out err, clientVersion, changed, deleteTableConnections, machineName);
    }
    
    public System.IAsyncResult BeginCheckInTableConnection(int clientVersion, OSIsoft.AF.Service.dcTableConnection[] changed, OSIsoft.AF.Service.dcObjectIdentity[] deleteTableConnections, string machineName, System.AsyncCallback callback, object asyncState) {
        return base.Channel.BeginCheckInTableConnection(clientVersion, changed, deleteTableConnections, machineName, callback, asyncState);
    }
    
    public int[] EndCheckInTableConnection(out bool bCheckedInUOMDatabase, out OSIsoft.AF.Service.dcServerError err, System.IAsyncResult result) {
        return base.Channel.EndCheckInTableConnection(out bCheckedInUOMDatabase, out err, result);
    }
    
    public OSIsoft.AF.Service.dcTableConnectionHeader[] GetTableConnectionList(out bool bFullUpdate, out System.DateTime returnTime, out OSIsoft.AF.Service.dcServerError err, int clientVersion, OSIsoft.AF.Service.dcObjectIdentity parent, System.DateTime sinceTime, OSIsoft.AF.Service.dcQueryOptions query) {
        return base.Channel.GetTableConnectionList(out bFullUpdate, out returnTime, out err, clientVersion, parent, sinceTime, query);
    }
    
    public System.IAsyncResult BeginGetTableConnectionList(int clientVersion, OSIsoft.AF.Service.dcObjectIdentity parent, System.DateTime sinceTime, OSIsoft.AF.Service.dcQueryOptions query, System.AsyncCallback callback, object asyncState) {
        return base.Channel.BeginGetTableConnectionList(clientVersion, parent, sinceTime, query, callback, asyncState);
    }
    
    public OSIsoft.AF.Service.dcTableConnectionHeader[] EndGetTableConnectionList(out bool bFullUpdate, out System.DateTime returnTime, out OSIsoft.AF.Service.dcServerError err, System.IAsyncResult result) {
        return base.Channel.EndGetTableConnectionList(out bFullUpdate, out returnTime, out err, result);
    }
    
    public OSIsoft.AF.Service.dcTableConnectionHeader[] FindTableConnections(out OSIsoft.AF.Service.dcServerError err, int clientVersion, OSIsoft.AF.Service.dcObjectIdentity parentObject, string queryString, int fields, OSIsoft.AF.Service.dcQueryOptions query) {
        return base.Channel.FindTableConnections(out err, clientVersion, parentObject, queryString, fields, query);
    }
    
    public System.IAsyncResult BeginFindTableConnections(int clientVersion, OSIsoft.AF.Service.dcObjectIdentity parentObject, string queryString, int fields, OSIsoft.AF.Service.dcQueryOptions query, System.AsyncCallback callback, object asyncState) {
        return base.Channel.BeginFindTableConnections(clientVersion, parentObject, queryString, fields, query, callback, asyncState);
    }
    
    public OSIsoft.AF.Service.dcTableConnectionHeader[] EndFindTableConnections(out OSIsoft.AF.Service.dcServerError err, System.IAsyncResult result) {
        return base.Channel.EndFindTableConnections(out err, result);
    }
    
    public OSIsoft.AF.Service.dcPasswordEncryptionPublicKey GetPasswordEncryptionPublicKey(out OSIsoft.AF.Service.dcServerError err) {
        return base.Channel.GetPasswordEncryptionPublicKey(out err);
    }
    
    public System.IAsyncResult BeginGetPasswordEncryptionPublicKey(System.AsyncCallback callback, object asyncState) {
        return base.Channel.BeginGetPasswordEncryptionPublicKey(callback, asyncState);
    }
    
    public OSIsoft.AF.Service.dcPasswordEncryptionPublicKey EndGetPasswordEncryptionPublicKey(out OSIsoft.AF.Service.dcServerError err, System.IAsyncResult result) {
        return base.Channel.EndGetPasswordEncryptionPublicKey(out err, result);
    }
    
    public OSIsoft.AF.Service.dcTransfer GetTransfer(out OSIsoft.AF.Service.dcServerError err, int clientVersion, OSIsoft.AF.Service.dcObjectIdentity objectID, bool checkOut, string machineName) {
        return base.Channel.GetTransfer(out err, clientVersion, objectID, checkOut, machineName);
    }
    
    public System.IAsyncResult BeginGetTransfer(int clientVersion, OSIsoft.AF.Service.dcObjectIdentity objectID, bool checkOut, string machineName, System.AsyncCallback callback, object asyncState) {
        return base.Channel.BeginGetTransfer(clientVersion, objectID, checkOut, machineName, callback, asyncState);
    }
    
    public OSIsoft.AF.Service.dcTransfer EndGetTransfer(out OSIsoft.AF.Service.dcServerError err, System.IAsyncResult result) {
        return base.Channel.EndGetTransfer(out err, result);
    }
    
    public OSIsoft.AF.Service.dcTransfer[] GetTransfers(out OSIsoft.AF.Service.dcServerError err, int clientVersion, OSIsoft.AF.Service.dcObjectIdentity[] objectIDs, bool checkOut, string machineName) {
        return base.Channel.GetTransfers(out err, clientVersion, objectIDs, checkOut, machineName);
    }
    
    public System.IAsyncResult BeginGetTransfers(int clientVersion, OSIsoft.AF.Service.dcObjectIdentity[] objectIDs, bool checkOut, string machineName, System.AsyncCallback callback, object asyncState) {
        return base.Channel.BeginGetTransfers(clientVersion, objectIDs, checkOut, machineName, callback, asyncState);
    }
    
    public OSIsoft.AF.Service.dcTransfer[] EndGetTransfers(out OSIsoft.AF.Service.dcServerError err, System.IAsyncResult result) {
        return base.Channel.EndGetTransfers(out err, result);
    }
    
    public OSIsoft.AF.Service.dcTransferHeader[] GetTransferHeaders(out OSIsoft.AF.Service.dcServerError err, int clientVersion, OSIsoft.AF.Service.dcObjectIdentity[] objectIDs) {
        return base.Channel.GetTransferHeaders(out err, clientVersion, objectIDs);
    }
    
    public System.IAsyncResult BeginGetTransferHeaders(int clientVersion, OSIsoft.AF.Service.dcObjectIdentity[] objectIDs, System.AsyncCallback callback, object asyncState) {
        return base.Channel.BeginGetTransferHeaders(clientVersion, objectIDs, callback, asyncState);
    }
    
    public OSIsoft.AF.Service.dcTransferHeader[] EndGetTransferHeaders(out OSIsoft.AF.Service.dcServerError err, System.IAsyncResult result) {
        return base.Channel.EndGetTransferHeaders(out err, result);
    }
    
    public int[] ApplyChangesTransfer(out OSIsoft.AF.Service.dcServerError err, int clientVersion, OSIsoft.AF.Service.dcTransfer[] changed, OSIsoft.AF.Service.dcObjectIdentity[] deleted, string machineName) {
        return base.Channel.ApplyChangesTransfer(out err, clientVersion, changed, deleted, machineName);
    }
    
    public System.IAsyncResult BeginApplyChangesTransfer(int clientVersion, OSIsoft.AF.Service.dcTransfer[] changed, OSIsoft.AF.Service.dcObjectIdentity[] deleted, string machineName, System.AsyncCallback callback, object asyncState) {
        return base.Channel.BeginApplyChangesTransfer(clientVersion, changed, deleted, machineName, callback, asyncState);
    }
    
    public int[] EndApplyChangesTransfer(out OSIsoft.AF.Service.dcServerError err, System.IAsyncResult result) {
        return base.Channel.EndApplyChangesTransfer(out err, result);
    }
    
    public int[] CheckInTransfer(out bool bCheckedInUOMDatabase, out OSIsoft.AF.Service.dcServerError err, int clientVersion, OSIsoft.AF.Service.dcTransfer[] changed, OSIsoft.AF.Service.dcObjectIdentity[] deleted, string machineName) {
        return base.Channel.CheckInTransfer(out bCheckedInUOMDatabase, out err, clientVersion, changed, deleted, machineName);
    }
    
    public System.IAsyncResult BeginCheckInTransfer(int clientVersion, OSIsoft.AF.Service.dcTransfer[] changed, OSIsoft.AF.Service.dcObjectIdentity[] deleted, string machineName, System.AsyncCallback callback, object asyncState) {
        return base.Channel.BeginCheckInTransfer(clientVersion, changed, deleted, machineName, callback, asyncState);
    }
    
    public int[] EndCheckInTransfer(out bool bCheckedInUOMDatabase, out OSIsoft.AF.Service.dcServerError err, System.IAsyncResult result) {
        return base.Channel.EndCheckInTransfer(out bCheckedInUOMDatabase, out err, result);
    }
    
    public OSIsoft.AF.Service.dcTransferHeader[] GetTransferList(out bool bFullUpdate, out System.DateTime returnTime, out OSIsoft.AF.Service.dcServerError err, int clientVersion, byte collectionType, OSIsoft.AF.Service.dcObjectIdentity parent, System.DateTime sinceTime, OSIsoft.AF.Service.dcQueryOptions query) {
        return base.Channel.GetTransferList(out bFullUpdate, out returnTime, out err, clientVersion, collectionType, parent, sinceTime, query);
    }
    
    public System.IAsyncResult BeginGetTransferList(int clientVersion, byte collectionType, OSIsoft.AF.Service.dcObjectIdentity parent, System.DateTime sinceTime, OSIsoft.AF.Service.dcQueryOptions query, System.AsyncCallback callback, object asyncState) {
        return base.Channel.BeginGetTransferList(clientVersion, collectionType, parent, sinceTime, query, callback, asyncState);
    }
    
    public OSIsoft.AF.Service.dcTransferHeader[] EndGetTransferList(out bool bFullUpdate, out System.DateTime returnTime, out OSIsoft.AF.Service.dcServerError err, System.IAsyncResult result) {
        return base.Channel.EndGetTransferList(out bFullUpdate, out returnTime, out err, result);
    }
    
    public OSIsoft.AF.Service.dcTransferHeader[] FindTransfers(out OSIsoft.AF.Service.dcServerError err, int clientVersion, OSIsoft.AF.Service.dcObjectIdentity rootObject, string queryString, int fields, OSIsoft.AF.Service.dcQueryOptions query) {
        return base.Channel.FindTransfers(out err, clientVersion, rootObject, queryString, fields, query);
    }
    
    public System.IAsyncResult BeginFindTransfers(int clientVersion, OSIsoft.AF.Service.dcObjectIdentity rootObject, string queryString, int fields, OSIsoft.AF.Service.dcQueryOptions query, System.AsyncCallback callback, object asyncState) {
        return base.Channel.BeginFindTransfers(clientVersion, rootObject, queryString, fields, query, callback, asyncState);
    }
    
    public OSIsoft.AF.Service.dcTransferHeader[] EndFindTransfers(out OSIsoft.AF.Service.dcServerError err, System.IAsyncResult result) {
        return base.Channel.EndFindTransfers(out err, result);
    }
    
    public OSIsoft.AF.Service.dcTransferHeader[] FindTransfersByTime(out OSIsoft.AF.Service.dcServerError err, int clientVersion, OSIsoft.AF.Service.dcObjectIdentity parent, byte searchMode, OSIsoft.AF.Service.dcQueryOptions queryOptions, System.DateTime startTime, System.DateTime endTime, OSIsoft.AF.Service.dcObjectIdentity sourceID, OSIsoft.AF.Service.dcObjectIdentity destinationID, string nameFilter, System.Guid CategoryID, System.Guid TemplateID) {
        return base.Channel.FindTransfersByTime(out err, clientVersion, parent, searchMode, queryOptions, startTime, endTime, sourceID, destinationID, nameFilter, CategoryID, TemplateID);
    }
    
    public System.IAsyncResult BeginFindTransfersByTime(int clientVersion, OSIsoft.AF.Service.dcObjectIdentity parent, byte searchMode, OSIsoft.AF.Service.dcQueryOptions queryOptions, System.DateTime startTime, System.DateTime endTime, OSIsoft.AF.Service.dcObjectIdentity sourceID, OSIsoft.AF.Service.dcObjectIdentity destinationID, string nameFilter, System.Guid CategoryID, System.Guid TemplateID, System.AsyncCallback callback, object asyncState) {
        return base.Channel.BeginFindTransfersByTime(clientVersion, parent, searchMode, queryOptions, startTime, endTime, sourceID, destinationID, nameFilter, CategoryID, TemplateID, callback, asyncState);
    }
    
    public OSIsoft.AF.Service.dcTransferHeader[] EndFindTransfersByTime(out OSIsoft.AF.Service.dcServerError err, System.IAsyncResult result) {
        return base.Channel.EndFindTransfersByTime(out err, result);
    }
    
    public OSIsoft.AF.Service.dcAttributeID[] FindTransferAttributes(out OSIsoft.AF.Service.dcServerError err, int clientVersion, OSIsoft.AF.Service.dcObjectIdentity parent, byte searchMode, OSIsoft.AF.Service.dcQueryOptions queryOptions, System.DateTime startTime, System.DateTime endTime, OSIsoft.AF.Service.dcObjectIdentity sourceID, OSIsoft.AF.Service.dcObjectIdentity destinationID, string nameFilter, System.Guid CategoryID, System.Guid TemplateID, string queryStringAttribute, System.Guid attributeCategoryID, System.TypeCode attributeType) {
        return base.Channel.FindTransferAttributes(out err, clientVersion, parent, searchMode, queryOptions, startTime, endTime, sourceID, destinationID, nameFilter, CategoryID, TemplateID, queryStringAttribute, attributeCategoryID, attributeType);
    }
    
    public System.IAsyncResult BeginFindTransferAttributes(int clientVersion, OSIsoft.AF.Service.dcObjectIdentity parent, byte searchMode, OSIsoft.AF.Service.dcQueryOptions queryOptions, System.DateTime startTime, System.DateTime endTime, OSIsoft.AF.Service.dcObjectIdentity sourceID, OSIsoft.AF.Service.dcObjectIdentity destinationID, string nameFilter, System.Guid CategoryID, System.Guid TemplateID, string queryStringAttribute, System.Guid attributeCategoryID, System.TypeCode attributeType, System.AsyncCallback callback, object asyncState) {
        return base.Channel.BeginFindTransferAttributes(clientVersion, parent, searchMode, queryOptions, startTime, endTime, sourceID, destinationID, nameFilter, CategoryID, TemplateID, queryStringAttribute, attributeCategoryID, attributeType, callback, asyncState);
    }
    
    public OSIsoft.AF.Service.dcAttributeID[] EndFindTransferAttributes(out OSIsoft.AF.Service.dcServerError err, System.IAsyncResult result) {
        return base.Channel.EndFindTransferAttributes(out err, result);
    }
    
    public OSIsoft.AF.Service.dcAttributeID[] FindTransferAttributes2(out OSIsoft.AF.Service.dcServerError err, int clientVersion, OSIsoft.AF.Service.dcObjectIdentity parent, byte searchMode, OSIsoft.AF.Service.dcQueryOptions queryOptions, System.DateTime startTime, System.DateTime endTime, OSIsoft.AF.Service.dcObjectIdentity sourceID, OSIsoft.AF.Service.dcObjectIdentity destinationID, string nameFilter, System.Guid CategoryID, System.Guid TemplateID, string queryStringAttribute, System.Guid attributeCategoryID, System.TypeCode attributeType, string queryStringElementDescription, string queryStringAttributeDescription) {
        return base.Channel.FindTransferAttributes2(out err, clientVersion, parent, searchMode, queryOptions, startTime, endTime, sourceID, destinationID, nameFilter, CategoryID, TemplateID, queryStringAttribute, attributeCategoryID, attributeType, queryStringElementDescription, queryStringAttributeDescription);
    }
    
    public System.IAsyncResult BeginFindTransferAttributes2(int clientVersion, OSIsoft.AF.Service.dcObjectIdentity parent, byte searchMode, OSIsoft.AF.Service.dcQueryOptions queryOptions, System.DateTime startTime, System.DateTime endTime, OSIsoft.AF.Service.dcObjectIdentity sourceID, OSIsoft.AF.Service.dcObjectIdentity destinationID, string nameFilter, System.Guid CategoryID, System.Guid TemplateID, string queryStringAttribute, System.Guid attributeCategoryID, System.TypeCode attributeType, string queryStringElementDescription, string queryStringAttributeDescription, System.AsyncCallback callback, object asyncState) {
        return base.Channel.BeginFindTransferAttributes2(clientVersion, parent, searchMode, queryOptions, startTime, endTime, sourceID, destinationID, nameFilter, CategoryID, TemplateID, queryStringAttribute, attributeCategoryID, attributeType, queryStringElementDescription, queryStringAttributeDescription, callback, asyncState);
    }
    
    public OSIsoft.AF.Service.dcAttributeID[] EndFindTransferAttributes2(out OSIsoft.AF.Service.dcServerError err, System.IAsyncResult result) {
        return base.Channel.EndFindTransferAttributes2(out err, result);
    }
    
    public OSIsoft.AF.Service.dcUOMDatabase GetUOMDatabase(out OSIsoft.AF.Service.dcServerError err, int clientVersion, OSIsoft.AF.Service.dcObjectIdentity objectID, bool checkOut, string machineName) {
        return base.Channel.GetUOMDatabase(out err, clientVersion, objectID, checkOut, machineName);
    }
    
    public System.IAsyncResult BeginGetUOMDatabase(int clientVersion, OSIsoft.AF.Service.dcObjectIdentity objectID, bool checkOut, string machineName, System.AsyncCallback callback, object asyncState) {
        return base.Channel.BeginGetUOMDatabase(clientVersion, objectID, checkOut, machineName, callback, asyncState);
    }

}
