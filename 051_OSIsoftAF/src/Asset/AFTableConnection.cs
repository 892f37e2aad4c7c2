using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Diagnostics;
using System.Linq;
using System.Security;
using System.Text;

using OSIsoft.AF.Diagnostics;
using OSIsoft.AF.Properties;
using OSIsoft.AF.Service;
using OSIsoft.AF.Support;
using OSIsoft.AF.Time;

namespace OSIsoft.AF.Asset
{
    /// <summary>
    /// A connection to an external data source (a relational database reached through OLE DB, ODBC
    /// or SQL Server) that the <see cref="AFTable"/> objects of a database share. A linked table
    /// refers to its connection through <see cref="ReferenceConnection"/> in its connection string
    /// instead of repeating the connection string and credentials.
    /// </summary>
    /// <seealso cref="AFTableConnections"/>
    [Serializable]
    [DebuggerDisplay("{Identity} {GetMyName()}")]
    public sealed class AFTableConnection : AFObject, IAFTransactable, IAFChangedEvent, IAFSecurable, IAFNamedObject, IAFObjectDescription, IComparable<AFTableConnection>
    {
        internal const string CSV_OBJECT_TYPE = "TableConnection";

        private const string XML_DESCRIPTION_COL = "Description";
        private const string XML_CONNECTION_COL = "ExternalConnection";
        private const string XML_DATAADAPTER_COL = "DataAdapterName";
        private const string XML_IMPERSONATE_COL = "ImpersonateUser";

        /// <summary>
        /// The key a table connection string uses to refer to a table connection of its database;
        /// see <see cref="ReferenceConnection"/>.
        /// </summary>
        internal const string ReferenceConnectionKey = "AFTableConnection";

        #region Private Fields

        private string _description;
        private string _connection;
        private string _dataAdapterName;
        private bool _impersonateUser;
        private byte[] _password;

        private AFTransactable _transactable;
        private AFSecurity _security;

        #endregion

        #region Storage

        internal override AFIdentity StorageForIdentity
        {
            get { return AFIdentity.TableConnection; }
        }

        internal sealed override AFName StorageForName { get; set; }

        internal override bool StorageForIsDeleted { get; set; }

        internal override AFBasicSecurityRights StorageForBasicSecurityRights { get; set; }

        #endregion

        #region Construction

        internal static AFTableConnection Create(AFCollection parentCollection, Guid id, string name)
        {
            var connection = new AFTableConnection(parentCollection, id, name, false);
            return connection.PISystem?.Manager.TableConnections.AddObjectOrUseExisting(connection) ?? connection;
        }

        /// <summary>
        /// Builds a connection from server data. A header of another type only carries the ID and
        /// name; the rest is loaded on first use.
        /// </summary>
        internal static AFTableConnection Create(PISystem system, AFDatabase database, AFCollection parentCollection, IdcObjectData data, IdcObjectHeader header)
        {
            var tcData = data as dcTableConnection;
            var tcHeader = header as dcTableConnectionHeader;
            bool fullLoad = tcData != null;
            AFTableConnection connection;

            try
            {
                connection = tcHeader == null
                    ? new AFTableConnection(header.UniqueID, header.Name)
                    : new AFTableConnection(system, tcHeader, fullLoad);
            }
            catch (SecurityException)
            {
                // Without a database the caller did not ask for this connection; it is skipped.
                if (database == null)
                    return null;
                throw;
            }

            if (connection.MyDatabase == null)
                connection.MyDatabase = database;
            else if (connection.PISystem == null)
                connection.PISystem = system;

            if (parentCollection != null)
                connection.MyParentCollection = parentCollection;

            if (fullLoad)
                connection.UpdateData(data, header, false, true);
            else
                connection.UpdateHeader(data, header);

            return connection.PISystem?.Manager.TableConnections.AddObjectOrUseExisting(connection) ?? connection;
        }

        private AFTableConnection(AFCollection parentCollection, Guid id, string name, bool inLoad)
            : base(parentCollection, id)
        {
            StorageForName = AFName.Create(this, name, inLoad);
            _transactable = new AFTransactable(this, inLoad, false);
            _security = new AFSecurity(this);
            _description = string.Empty;

            // A connection made by the client is checked out at once so that it can be edited.
            if (!inLoad)
                CheckOut();
        }

        private AFTableConnection(Guid id, string name)
            : base(id)
        {
            StorageForName = AFName.Create(name);
            _transactable = new AFTransactable(this, true, false);
            _security = new AFSecurity(this);
        }

        private AFTableConnection(PISystem system, dcTableConnectionHeader header, bool fullLoad)
            : base(header.ID)
        {
            StorageForName = AFName.Create(header.Name);
            SetMyDatabase(system, header.DatabaseID, AFTime.MaxValue);
            _transactable = new AFTransactable(this, true, fullLoad);
            _security = new AFSecurity(this);
        }

        #endregion

        #region Server Access

        internal override bool RemoteUpdateData(bool checkOut, bool raiseEvents, bool inLoad, out bool alreadyCheckedOut)
        {
            dcTableConnection data;
            using (var proxy = GetProxy())
            {
                data = proxy.GetTableConnection(ID, GetMyName(), checkOut, out alreadyCheckedOut);
            }

            if (data != null)
                return UpdateData(data, data.Header, raiseEvents, inLoad);

            // The connection was deleted on the server.
            if (AFETWTrace.IsCacheVerboseEnabled)
                AFETWTrace.Write(NonTranslatable.ETW_ATTEMPT_LOAD_DELETED_OBJECT, this);

            IsDeleted = true;
            PISystem.Manager.TableConnections.RemoveObject(this, true);
            AddChangedEvent(AFChangeAction.Delete);
            return true;
        }

        internal override void RemoteCheckIn()
        {
            if (IsDeleted)
            {
                RemoteCheckInTableConnection(Database, null, new[] { new dcObjectIdentity(this) });
                return;
            }

            var changes = new dcTableConnection { Header = new dcTableConnectionHeader() };
            GetChanges(changes, changes.Header);
            RemoteCheckInTableConnection(Database, new[] { changes }, null);
        }

        internal static void RemoteApplyChangesTableConnection(AFDatabase database, dcTableConnection[] changes, dcObjectIdentity[] deletedIdentities)
        {
            int[] rights;
            long[] securityIds;
            DateTime modifyDate;
            using (var proxy = database.GetProxy())
            {
                rights = proxy.ApplyChangesTableConnection(changes, deletedIdentities, out securityIds, out modifyDate);
            }
            AFObject.UpdateChangedObjects(database.PISystem, false, false, changes, deletedIdentities, rights, securityIds, modifyDate);
        }

        internal static void RemoteCheckInTableConnection(AFDatabase database, dcTableConnection[] changes, dcObjectIdentity[] deletedIdentities)
        {
            int[] rights;
            long[] securityIds;
            DateTime modifyDate;
            bool updatedUOM;
            using (var proxy = database.GetProxy())
            {
                rights = proxy.CheckInTableConnection(changes, deletedIdentities, out updatedUOM, out securityIds, out modifyDate);
            }
            AFObject.UpdateChangedObjects(database.PISystem, true, updatedUOM, changes, deletedIdentities, rights, securityIds, modifyDate);
        }

        internal override void GetChanges(IdcObjectData changes, IdcObjectHeader header, AFCollection parentCollection = null, int idx = 0)
        {
            base.GetChanges(changes, header, parentCollection, idx);
            if (header is dcTableConnectionHeader tcHeader)
            {
                tcHeader.DatabaseID = Database?.ID ?? Guid.Empty;
                tcHeader.Description = _description;
                tcHeader.Connection = _connection;
                tcHeader.DataAdapterName = _dataAdapterName;
                tcHeader.ImpersonateUser = _impersonateUser;
                tcHeader.Password = _password;
            }
        }

        internal override bool UpdateHeaderImplementation(IdcObjectData data, IdcObjectHeader header)
        {
            bool anyChanged = base.UpdateHeaderImplementation(data, header);

            if (header is dcTableConnectionHeader tcHeader)
            {
                if (!AFSupport.StringCompare(_description, tcHeader.Description, true))
                {
                    AFObject.SetBool(ref anyChanged);
                    _description = tcHeader.Description;
                }
                if (!AFSupport.StringCompare(_connection, tcHeader.Connection, true))
                {
                    AFObject.SetBool(ref anyChanged);
                    _connection = tcHeader.Connection;
                }
                if (!AFSupport.StringCompare(_dataAdapterName, tcHeader.DataAdapterName, true))
                {
                    AFObject.SetBool(ref anyChanged);
                    _dataAdapterName = tcHeader.DataAdapterName;
                }
                if (_impersonateUser != tcHeader.ImpersonateUser)
                {
                    AFObject.SetBool(ref anyChanged);
                    _impersonateUser = tcHeader.ImpersonateUser;
                }
                // The server does not send a stored password back; a new one replaces the local copy.
                if (tcHeader.Password != null && tcHeader.Password.Length > 0)
                    _password = tcHeader.Password;
            }

            _security.UpdateSecurityInfo(header as IdcSecurityHeader);
            _transactable.UpdateCheckOutInfo(header as IdcCheckOutInfoHeader);
            return anyChanged;
        }

        /// <summary>
        /// Loads the connections of a list that are not loaded yet, in one server call.
        /// </summary>
        internal static void LoadTableConnections(IList<AFTableConnection> connections)
        {
            if (connections == null || connections.Count == 0)
                return;

            PISystem system = connections[0].PISystem;
            var ids = connections.Where(c => c != null && !c.IsNew && !(c._transactable?.IsLoaded ?? false)).Select(c => c.ID).ToList();
            if (system == null || ids.Count == 0)
                return;

            LoadReferencedObjects(system, ids, null);
        }

        /// <summary>
        /// Reads connections from the server by ID, in pages, refreshing cached ones in place and
        /// adding the others to the cache; <paramref name="list"/> receives every connection found.
        /// </summary>
        internal static void LoadReferencedObjects(PISystem system, ICollection<Guid> ids, AFNamedCollectionList<AFTableConnection> list)
        {
            if (system == null || ids == null || ids.Count == 0)
                return;

            foreach (Guid[] page in AFTable.Pages(ids, AFGlobalSettings.CollectionPageSize))
            {
                dcTableConnection[] data;
                using (var proxy = system.GetProxy())
                {
                    data = proxy.GetTableConnections(page, AFTime.MaxValue, false);
                }

                for (int i = 0; i < page.Length; i++)
                {
                    dcTableConnection item = (data != null && i < data.Length) ? data[i] : null;
                    if ((item?.Header?.ID ?? Guid.Empty) == Guid.Empty)
                    {
                        AFTableConnection gone = system.Manager.TableConnections.FindObject(null, page[i], true);
                        if (gone != null && !gone.IsDeleted)
                        {
                            gone.IsDeleted = true;
                            system.Manager.TableConnections.RemoveObject(gone, true);
                            gone.AddChangedEvent(AFChangeAction.Delete);
                        }
                        continue;
                    }

                    AFTableConnection connection = system.Manager.TableConnections.FindObject(null, item.Header.ID, true);
                    if (connection != null)
                    {
                        connection.AFTransactable.Load(item);
                    }
                    else
                    {
                        connection = Create(system, null, null, item, item.Header);
                        if (connection == null)
                            continue;
                    }

                    list?.Add(connection);
                }
            }
        }

        #endregion

        #region Static Methods

        /// <summary>
        /// Finds the table connections of a database whose field matches the query.
        /// </summary>
        /// <param name="database">The database to search.</param>
        /// <param name="query">The query text; "*" matches any text.</param>
        /// <param name="field">The field the query is compared with.</param>
        /// <param name="sortField">The field the result is sorted by.</param>
        /// <param name="sortOrder">The sort order.</param>
        /// <param name="maxCount">The maximum number of connections to return.</param>
        /// <returns>The table connections found.</returns>
        public static AFNamedCollectionList<AFTableConnection> FindTableConnections(AFDatabase database, string query, AFSearchField field, AFSortField sortField, AFSortOrder sortOrder, int maxCount)
        {
            AFObject.CheckNullOrDeleted("database", database);
            if (maxCount <= 0)
                throw new ArgumentOutOfRangeException(nameof(maxCount), maxCount, Resources.ERR_MUST_BE_GREATER_THAN_ZERO);

            dcTableConnectionHeader[] headers;
            using (var proxy = database.GetProxy())
            {
                headers = proxy.FindTableConnections(database, query, field, sortField, sortOrder, maxCount);
            }
            return new AFNamedCollectionList<AFTableConnection>(AFIdentity.TableConnection, AFCollectionType.NoAutoCheckOutUserDefined, database, headers);
        }

        /// <summary>
        /// Finds a table connection by its ID.
        /// </summary>
        /// <param name="system">The PI System to search.</param>
        /// <param name="id">The ID of the connection.</param>
        /// <returns>The connection, or null when there is none with that ID.</returns>
        public static AFTableConnection FindTableConnection(PISystem system, Guid id)
        {
            AFObject.CheckNullOrDeleted("system", system);

            AFTableConnection connection = system.Manager.TableConnections.FindObject(system, id, true);
            if (connection == null)
            {
                dcTableConnection data;
                using (var proxy = system.GetProxy(false))
                {
                    data = proxy.GetTableConnection(id, null, false, out _);
                }
                if (data != null)
                    connection = Create(system, null, null, data, data.Header);
            }

            return (connection == null || connection.IsDeleted) ? null : connection;
        }

        /// <summary>
        /// Checks out table connections.
        /// </summary>
        /// <param name="system">The PI System of the connections.</param>
        /// <param name="ids">The IDs of the connections.</param>
        /// <returns>The connections that were checked out.</returns>
        public static AFNamedCollectionList<AFTableConnection> CheckOutTableConnections(PISystem system, IList<Guid> ids)
        {
            AFObject.CheckNullOrDeleted("system", system);
            var result = new AFNamedCollectionList<AFTableConnection>(AFIdentity.TableConnection, system);
            if (ids == null || ids.Count == 0)
                return result;

            bool eventsOn = system.InitEventItems();
            try
            {
                foreach (Guid id in ids)
                {
                    AFTableConnection connection = FindTableConnection(system, id);
                    if (connection == null)
                        continue;
                    connection.CheckOut();
                    if (!(connection.CheckOutInfo?.IsCheckedOutThisSession ?? true))
                        connection.AFTransactable?.UpdateCheckOutInfoThisThread(false);
                    result.Add(connection);
                }
            }
            finally
            {
                system.RaiseEventItems(eventsOn);
            }
            return result;
        }

        /// <summary>
        /// Deletes table connections from the server. IDs that are not found are skipped.
        /// </summary>
        /// <param name="system">The PI System of the connections.</param>
        /// <param name="ids">The IDs of the connections.</param>
        public static void DeleteTableConnections(PISystem system, IList<Guid> ids)
        {
            AFObject.CheckNullOrDeleted("system", system);
            if (ids == null || ids.Count == 0)
                return;

            bool eventsOn = system.InitEventItems();
            try
            {
                using (var proxy = system.GetProxy(false))
                {
                    proxy.DeleteTableConnections(ids.ToArray());
                }

                foreach (Guid id in ids)
                {
                    AFTableConnection connection = system.Manager.TableConnections.FindObject(id, Guid.Empty, true);
                    if (!(connection?.IsDeleted ?? true))
                    {
                        connection.AFTransactable.AddChangedEvent(AFChangeAction.Delete, Guid.Empty);
                        connection.DeleteItem(system, false, true, true, false);
                    }
                }
            }
            finally
            {
                system.RaiseEventItems(eventsOn);
            }
        }

        /// <summary>
        /// Finds the table connection a table connection string refers to through
        /// <see cref="ReferenceConnection"/>, in the database of the table.
        /// </summary>
        /// <param name="table">The table whose database holds the connection.</param>
        /// <param name="connectionString">The connection string of the table.</param>
        /// <returns>The connection, or null when the string does not refer to one.</returns>
        public static AFTableConnection GetTableConnectionFromConnectionString(AFTable table, string connectionString)
        {
            if (table == null || string.IsNullOrWhiteSpace(connectionString))
                return null;

            string reference = GetReference(connectionString);
            if (reference == null)
                return null;

            AFDatabase database = table.Database;
            if (database == null)
                return null;

            if (Guid.TryParse(reference, out Guid id))
            {
                AFTableConnection byId = database.TableConnections[id];
                if (byId != null)
                    return byId;
                if (database.PISystem != null)
                    return FindTableConnection(database.PISystem, id);
                return null;
            }
            return database.TableConnections[reference];
        }

        /// <summary>
        /// Makes the data adapter for a connection string and a select command: OLE DB for a
        /// string with a Provider, ODBC for one with a Driver or DSN, SQL Server otherwise. A string
        /// that refers to a table connection of the table's database uses that connection's string
        /// and adapter.
        /// </summary>
        /// <param name="table">The table the data is for, or null.</param>
        /// <param name="connectionString">The connection string.</param>
        /// <param name="sourceString">The select command.</param>
        /// <returns>The adapter, or null when the connection string is empty.</returns>
        public static IDbDataAdapter GetDataAdapter(AFTable table, string connectionString, string sourceString)
        {
            if (string.IsNullOrWhiteSpace(connectionString))
                return null;

            string adapterName = null;
            AFTableConnection connection = GetTableConnectionFromConnectionString(table, connectionString);
            if (connection != null)
            {
                adapterName = connection.DataAdapterName;
                connectionString = connection.ExternalConnection;
                if (string.IsNullOrWhiteSpace(connectionString))
                    return null;
            }

            return CreateDataAdapter(adapterName ?? DataAdapterNameFor(connectionString), connectionString, sourceString);
        }

        internal static string DataAdapterNameFor(string connectionString)
        {
            var builder = new DbConnectionStringBuilder();
            try
            {
                builder.ConnectionString = connectionString;
            }
            catch (ArgumentException)
            {
                return typeof(System.Data.SqlClient.SqlDataAdapter).FullName;
            }

            if (builder.ContainsKey("Provider"))
                return typeof(System.Data.OleDb.OleDbDataAdapter).FullName;
            if (builder.ContainsKey("Driver") || builder.ContainsKey("DSN"))
                return typeof(System.Data.Odbc.OdbcDataAdapter).FullName;
            return typeof(System.Data.SqlClient.SqlDataAdapter).FullName;
        }

        internal static IDbDataAdapter CreateDataAdapter(string adapterName, string connectionString, string sourceString)
        {
            if (string.Equals(adapterName, typeof(System.Data.OleDb.OleDbDataAdapter).FullName, StringComparison.OrdinalIgnoreCase))
                return new System.Data.OleDb.OleDbDataAdapter(sourceString, new System.Data.OleDb.OleDbConnection(connectionString));
            if (string.Equals(adapterName, typeof(System.Data.Odbc.OdbcDataAdapter).FullName, StringComparison.OrdinalIgnoreCase))
                return new System.Data.Odbc.OdbcDataAdapter(sourceString, new System.Data.Odbc.OdbcConnection(connectionString));
            return new System.Data.SqlClient.SqlDataAdapter(sourceString, new System.Data.SqlClient.SqlConnection(connectionString));
        }

        /// <summary>
        /// The connection name or ID after "AFTableConnection=" in a connection string, or null.
        /// </summary>
        private static string GetReference(string connectionString)
        {
            foreach (string part in connectionString.Split(';'))
            {
                int equals = part.IndexOf('=');
                if (equals <= 0)
                    continue;
                if (string.Equals(part.Substring(0, equals).Trim(), ReferenceConnectionKey, StringComparison.OrdinalIgnoreCase))
                {
                    string value = part.Substring(equals + 1).Trim();
                    return value.Length == 0 ? null : value;
                }
            }
            return null;
        }

        #endregion

        #region Properties

        /// <summary>
        /// The name of the connection.
        /// </summary>
        public string Name
        {
            [DebuggerStepThrough]
            get { return MyName; }
            set { MyName = value; }
        }

        internal override string MyName
        {
            [DebuggerStepThrough]
            get
            {
                LoadHeader(false);
                return base.MyName;
            }
        }

        /// <summary>
        /// The description of the connection.
        /// </summary>
        public string Description
        {
            get
            {
                LoadHeader(true);
                return AFObject.NonNullString(_description);
            }
            set
            {
                if (Description != value)
                {
                    ValidateDescription(value);
                    SetField(() => _description = value);
                }
            }
        }

        /// <summary>
        /// The connection string to the external data source.
        /// </summary>
        public string ExternalConnection
        {
            get
            {
                LoadHeader(true);
                return _connection;
            }
            set
            {
                if (!string.Equals(ExternalConnection, value, StringComparison.Ordinal))
                {
                    SetField(() =>
                    {
                        _connection = value;
                        if (string.IsNullOrEmpty(_dataAdapterName) && !string.IsNullOrWhiteSpace(value))
                            _dataAdapterName = DataAdapterNameFor(value);
                    });
                }
            }
        }

        /// <summary>
        /// The full name of the data adapter type the server uses for the connection, such as
        /// "System.Data.OleDb.OleDbDataAdapter".
        /// </summary>
        public string DataAdapterName
        {
            get
            {
                LoadHeader(true);
                return string.IsNullOrEmpty(_dataAdapterName) && !string.IsNullOrWhiteSpace(_connection)
                    ? DataAdapterNameFor(_connection)
                    : _dataAdapterName;
            }
            set
            {
                if (!string.Equals(DataAdapterName, value, StringComparison.Ordinal))
                    SetField(() => _dataAdapterName = value);
            }
        }

        /// <summary>
        /// True when the server connects to the data source as the calling user.
        /// </summary>
        public bool ImpersonateUser
        {
            get
            {
                LoadHeader(true);
                return _impersonateUser;
            }
            set
            {
                if (ImpersonateUser != value)
                    SetField(() => _impersonateUser = value);
            }
        }

        /// <summary>
        /// The text a table's connection string holds to use this connection, for example
        /// "AFTableConnection={id}".
        /// </summary>
        public string ReferenceConnection
        {
            get { return ReferenceConnectionKey + "=" + ID.ToString("B"); }
        }

        /// <summary>
        /// The select command being edited for a table linked through this connection. It is kept
        /// in this session only: each table stores its own command on the server.
        /// </summary>
        public string Command { get; set; }

        /// <summary>
        /// The database of the connection.
        /// </summary>
        public AFDatabase Database
        {
            [DebuggerStepThrough]
            get { return MyDatabase; }
        }

        private void SetField(Action set)
        {
            bool distributeEvent = InitEventItems();
            try
            {
                AutoCheckOut(null, false, true, true, true);
                set();
            }
            finally
            {
                RaiseEventItems(distributeEvent);
            }
        }

        #endregion

        #region IAFTransactable

        /// <summary>
        /// Raised when the connection changes.
        /// </summary>
        public event EventHandler<AFChangedEventArgs> Changed
        {
            [DebuggerStepThrough]
            add
            {
                _transactable.Changed += value;
                if (AFETWTrace.IsEventsEnabled)
                    _transactable.WriteAddChangedEventHandler(value);
            }
            [DebuggerStepThrough]
            remove
            {
                _transactable.Changed -= value;
                if (AFETWTrace.IsEventsEnabled)
                    _transactable.WriteRemoveChangedEventHandler(value);
            }
        }

        internal override AFTransactable AFTransactable
        {
            get { return _transactable; }
        }

        bool IAFTransactable.IsSystemDefined
        {
            get { return _transactable.IsSystemDefined; }
        }

        /// <summary>True until the connection is saved to the server.</summary>
        public bool IsNew
        {
            get { return _transactable.IsNew; }
        }

        /// <summary>True when the connection has changes not saved to the server.</summary>
        public bool IsDirty
        {
            get { return _transactable.IsDirty; }
        }

        AFTime IAFTransactable.CreationDate
        {
            get { return _transactable.CreationDate; }
        }

        AFTime IAFTransactable.ModifyDate
        {
            get { return _transactable.ModifyDate; }
        }

        int IAFTransactable.RevisionNumber
        {
            get { return _transactable.RevisionNumber; }
        }

        /// <summary>The check-out information, or null when the connection is not checked out.</summary>
        public AFCheckOutInfo CheckOutInfo
        {
            get { return _transactable.CheckOutInfo; }
        }

        /// <summary>Saves the changes to the server and releases the check-out.</summary>
        public void CheckIn()
        {
            _transactable.CheckIn();
        }

        /// <summary>Checks the connection out for editing.</summary>
        public bool CheckOut()
        {
            return _transactable.CheckOut();
        }

        /// <summary>Discards the changes and releases the check-out.</summary>
        public void UndoCheckOut(bool force)
        {
            _transactable.UndoCheckOut(force, null);
        }

        /// <summary>Saves the changes to the server and keeps the check-out.</summary>
        public void ApplyChanges()
        {
            _transactable.ApplyChanges();
        }

        /// <summary>Reloads the connection from the server.</summary>
        public void Refresh()
        {
            _transactable.Refresh(false, false);
        }

        internal override void DeleteNewObject(AFCollectionMode mode)
        {
            DeleteNewObject(ParentCollection<AFTableConnections>(), mode);
        }

        [DebuggerStepThrough]
        private void LoadHeader(bool checkDeleted)
        {
            _transactable?.LoadHeader(checkDeleted);
        }

        internal override void ReloadParents(bool removeReference, object context)
        {
            Database?.TableConnections.ResetLastCollUpdate();
        }

        #endregion

        #region Security

        internal override AFSecurity AFSecurity
        {
            get { return _security; }
        }

        internal override void LoadSecurity()
        {
            LoadHeader(true);
        }

        /// <summary>The security of the connection.</summary>
        public AFSecurity Security
        {
            [DebuggerStepThrough]
            get
            {
                LoadHeader(true);
                return _security;
            }
        }

        /// <summary>Gets the security of an item of the connection; only the default item has security.</summary>
        [DebuggerStepThrough]
        public AFSecurity GetSecurity(AFSecurityItem securityItem)
        {
            return securityItem == AFSecurityItem.Default ? Security : null;
        }

        #endregion

        #region Names

        int IComparable<AFTableConnection>.CompareTo(AFTableConnection other)
        {
            if (other == null)
                return 1;
            return string.Compare(Name, other.Name, StringComparison.CurrentCultureIgnoreCase);
        }

        protected override void ValidateNameInParentCollection(string newName)
        {
            ValidateName<AFTableConnection>(ParentCollection<AFTableConnections>(), newName, "name");
        }

        protected override void ChangeItemName(string oldName, string newName, bool force, bool inLoad)
        {
            ParentCollection<AFTableConnections>()?.ChangeItemName(this, newName);
        }

        internal override bool AddToCollection(AFCollection parentCollection)
        {
            ExpandAndValidateName<AFTableConnection>(parentCollection, Name, true);
            return base.AddToCollection(parentCollection);
        }

        #endregion

        #region Export/Import

        internal override void ExportCore(AFExportInfo exportInfo)
        {
            base.ExportCore(exportInfo);
            bool defaults = exportInfo.DefaultValues;

            if (!string.IsNullOrEmpty(Description) || defaults)
                exportInfo.ExportStringValue(XML_DESCRIPTION_COL, Description);
            if (!string.IsNullOrEmpty(ExternalConnection) || defaults)
                exportInfo.ExportStringValue(XML_CONNECTION_COL, ExternalConnection ?? string.Empty);
            if (!string.IsNullOrEmpty(_dataAdapterName) || defaults)
                exportInfo.ExportStringValue(XML_DATAADAPTER_COL, _dataAdapterName ?? string.Empty);
            if (ImpersonateUser || defaults)
                exportInfo.ExportStringValue(XML_IMPERSONATE_COL, ImpersonateUser.ToString());

            if (exportInfo.UseCSV)
            {
                exportInfo.ExportStringValue(CSV_IDENTITY_COL, Identity.ToString());
                exportInfo.ExportFinishCurrentLine(this);
            }
        }

        internal override void ImportNodeUpdate(AFImportInfo importInfo, string newName, IDictionary nodeValues)
        {
            base.ImportNodeUpdate(importInfo, newName, nodeValues);
            if (nodeValues == null)
                return;

            if (nodeValues[XML_DESCRIPTION_COL] is string description)
                Description = description;
            if (nodeValues[XML_CONNECTION_COL] is string connection)
                ExternalConnection = connection;
            if (nodeValues[XML_DATAADAPTER_COL] is string adapter)
                DataAdapterName = adapter;
            if (nodeValues[XML_IMPERSONATE_COL] is string impersonate && bool.TryParse(impersonate, out bool value))
                ImpersonateUser = value;
        }

        #endregion
    }
}
