using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Security;
using System.Text;
using System.Xml;

using OSIsoft.AF.Diagnostics;
using OSIsoft.AF.Properties;
using OSIsoft.AF.Search;
using OSIsoft.AF.Service;
using OSIsoft.AF.Support;
using OSIsoft.AF.Time;

namespace OSIsoft.AF.Asset
{
    /// <summary>
    /// A table of a database: a <see cref="DataTable"/> that is either stored on the AF server or
    /// linked to an external data source, which the server reads with a connection string and a
    /// select command (see <see cref="LinkExternal"/>). Table lookup data references read their
    /// values from it.
    /// </summary>
    /// <remarks>
    /// <para>A table is versioned: each <see cref="Version"/> has its own data, and
    /// <see cref="ApplyQueryDate"/> gives the table as of another date.</para>
    /// <para>Extended properties describe the table and its columns. A column property is stored
    /// under "column|property" (for example the "UOM" or "TimeZone" of a column), a table property
    /// under its own name, and the default value of a parameter "@name" of the select command under
    /// "@name".</para>
    /// </remarks>
    /// <seealso cref="AFTables"/>
    [Serializable]
    [DebuggerDisplay("{Identity} {GetMyName()}")]
    public sealed class AFTable : AFObject, IAFTransactable, IAFChangedEvent, IAFSecurable, IAFNamedObject, IAFObjectDescription, IAFCategories, IAFVersionable, IComparable<AFTable>
    {
        internal const string CSV_OBJECT_TYPE = "Table";

        private const string XML_DESCRIPTION_COL = "Description";
        private const string XML_CACHEINTERVAL_COL = "CacheInterval";
        private const string XML_CONVERTTOLOCAL_COL = "ConvertToLocalTime";
        private const string XML_TIMEZONE_COL = "TimeZone";
        private const string XML_CONNECTION_COL = "ExternalConnection";
        private const string XML_COMMAND_COL = "ExternalCommand";
        private const string XML_DATAADAPTER_COL = "DataAdapterName";
        private const string XML_EXTERNAL_COL = "ExternalPersist";
        private const string XML_IMPERSONATE_COL = "ImpersonateUser";
        private const string XML_SCHEMA_COL = "Schema";
        private const string XML_DATA_COL = "Data";

        /// <summary>Separates the column from the property in the name of a column's extended property.</summary>
        internal const char ColumnPropertySeparator = '|';

        /// <summary>Marks a parameter in the select command of a linked table.</summary>
        internal const char ParameterMarker = '@';

        #region Private Fields

        private string _description;
        private string _categoriesString;
        private AFCategories _categories;
        private AFExtendedProperties _extendedProperties;

        private TimeSpan _cacheInterval;
        private bool _convertToLocalTime;
        private string _timeZoneName;

        private bool _externalPersist;
        private string _connection;
        private string _command;
        private string _dataAdapterName;
        private bool _impersonateUser;
        private byte[] _password;

        // The stored data as the server sends it; the DataTable is built from it on first use.
        private string _schemaXml;
        private string _dataXml;
        [NonSerialized]
        private DataTable _table;
        private DateTime _tableReadTime;
        private bool _tableChanged;
        private bool _inTableLoad;

        private AFTransactable _transactable;
        private AFSecurity _security;
        private AFVersionable _versionable;

        #endregion

        #region Storage

        internal override AFIdentity StorageForIdentity
        {
            get { return AFIdentity.Table; }
        }

        internal sealed override AFName StorageForName { get; set; }

        internal override bool StorageForIsDeleted { get; set; }

        internal override AFBasicSecurityRights StorageForBasicSecurityRights { get; set; }

        #endregion

        #region Construction

        /// <summary>
        /// A new table of a database's <see cref="AFTables"/>; it is checked out unless loaded.
        /// </summary>
        internal static AFTable Create(AFCollection parentCollection, Guid id, string name, bool inLoad)
        {
            var table = new AFTable(parentCollection, id, name, inLoad);
            return table.PISystem?.Manager.Tables.AddObjectOrUseExisting(table) ?? table;
        }

        /// <summary>
        /// A placeholder for a table the server does not know (for example a version owner that
        /// can no longer be read).
        /// </summary>
        internal static AFTable Create(PISystem system, Guid id, string name)
        {
            var table = new AFTable(id, name, null) { PISystem = system };
            return table;
        }

        /// <summary>
        /// Builds a table from server data at a query date. A header of another type only carries
        /// the ID and name. With <paramref name="addObjectManager"/> the table is cached, and
        /// a cached instance of the same version is returned instead when
        /// <paramref name="useExistingObject"/> is set.
        /// </summary>
        internal static AFTable Create(PISystem system, AFDatabase database, AFCollection parentCollection, IdcObjectData data, IdcObjectHeader header,
            AFTime queryDate, AFVersion version, bool addObjectManager, bool useExistingObject)
        {
            var tableData = data as dcTable;
            var tableHeader = header as dcTableHeader;
            bool fullLoad = tableData != null;
            AFTable table;

            try
            {
                if (tableHeader == null)
                {
                    table = new AFTable(header.UniqueID, header.Name, version);
                    table.MyDatabase = database;
                    if (table.PISystem == null)
                        table.PISystem = system;
                }
                else
                {
                    table = new AFTable(system, tableHeader, queryDate, version, fullLoad);
                }
            }
            catch (SecurityException)
            {
                if (database == null)
                    return null;
                throw;
            }

            if (table.MyDatabase == null && database != null)
                table.MyDatabase = database;
            else if (table.PISystem == null)
                table.PISystem = system;

            if (parentCollection != null)
                table.MyParentCollection = parentCollection;

            if (fullLoad)
                table.UpdateData(data, header, false, true);
            else
                table.UpdateHeader(data, header);

            if (addObjectManager && system != null)
            {
                AFTable cached = system.Manager.Tables.AddObject(table, useExistingObject);
                if (cached != null)
                    return cached;
            }
            return table;
        }

        private AFTable(AFCollection parentCollection, Guid id, string name, bool inLoad)
            : base(parentCollection, id)
        {
            StorageForName = AFName.Create(this, name, inLoad);
            _transactable = new AFTransactable(this, inLoad, false);
            _security = new AFSecurity(this);
            _versionable = new AFVersionable(this, null);
            _categories = new AFCategories(AFCollectionType.RefSubCollection, this);
            _description = string.Empty;

            if (!inLoad)
            {
                // A new table starts with an empty stored table.
                _table = NewDataTable(name);
                AttachTableEvents(_table);
                _tableChanged = true;
                CheckOut();
            }
        }

        private AFTable(Guid id, string name, AFVersion version)
            : base(id)
        {
            StorageForName = AFName.Create(name);
            _transactable = new AFTransactable(this, true, false);
            _security = new AFSecurity(this);
            _versionable = new AFVersionable(this, version);
            _categories = new AFCategories(AFCollectionType.RefSubCollection, this);
        }

        private AFTable(PISystem system, dcTableHeader header, AFTime queryDate, AFVersion version, bool fullLoad)
            : base(header.ID)
        {
            StorageForName = AFName.Create(header.Name);
            SetMyDatabase(system, header.DatabaseID, queryDate);
            _transactable = new AFTransactable(this, true, fullLoad);
            _security = new AFSecurity(this);
            _versionable = new AFVersionable(this, version);
            _categories = new AFCategories(AFCollectionType.RefSubCollection, this);
        }

        #endregion

        #region Server Access

        internal override bool RemoteUpdateData(bool checkOut, bool raiseEvents, bool inLoad, out bool alreadyCheckedOut)
        {
            dcTable data;
            using (var proxy = GetProxy(false))
            {
                data = proxy.GetTable(ID, Guid.Empty, GetMyName(), QueryDate, checkOut, out alreadyCheckedOut);
            }

            if (data != null)
                return UpdateData(data, data.Header, raiseEvents, inLoad);

            if (AFETWTrace.IsCacheVerboseEnabled)
                AFETWTrace.Write(NonTranslatable.ETW_ATTEMPT_LOAD_DELETED_OBJECT, this);

            IsDeleted = true;
            PISystem.Manager.Tables.RemoveObject(this, true);
            AddChangedEvent(AFChangeAction.Delete);
            return true;
        }

        internal override void RemoteCheckIn()
        {
            if (IsDeleted)
            {
                RemoteCheckInTable(Database, null, new[] { new dcObjectIdentity(this) });
                return;
            }

            var changes = new dcTable { Header = new dcTableHeader() };
            GetChanges(changes, changes.Header);
            RemoteCheckInTable(Database, new[] { changes }, null);
        }

        internal static void RemoteApplyChangesTable(AFDatabase database, dcTable[] changes, dcObjectIdentity[] deletedIdentities)
        {
            int[] rights;
            long[] securityIds;
            DateTime modifyDate;
            using (var proxy = database.GetProxy())
            {
                rights = proxy.ApplyChangesTable(changes, deletedIdentities, out securityIds, out modifyDate);
            }
            AFObject.UpdateChangedObjects(database.PISystem, false, false, changes, deletedIdentities, rights, securityIds, modifyDate);
        }

        internal static void RemoteCheckInTable(AFDatabase database, dcTable[] changes, dcObjectIdentity[] deletedIdentities)
        {
            int[] rights;
            long[] securityIds;
            DateTime modifyDate;
            bool updatedUOM;
            using (var proxy = database.GetProxy())
            {
                rights = proxy.CheckInTable(changes, deletedIdentities, out updatedUOM, out securityIds, out modifyDate);
            }
            AFObject.UpdateChangedObjects(database.PISystem, true, updatedUOM, changes, deletedIdentities, rights, securityIds, modifyDate);
        }

        internal override void UpdateObjectAndChildren(AFObject.UpdateObjectAction action, bool newValue = false)
        {
            base.UpdateObjectAndChildren(action, newValue);
            _extendedProperties?.UpdateObjectAndChildren(action, newValue);
        }

        internal override void GetChanges(IdcObjectData changes, IdcObjectHeader header, AFCollection parentCollection = null, int idx = 0)
        {
            base.GetChanges(changes, header, parentCollection, idx);

            var tableHeader = header as dcTableHeader;
            if (tableHeader == null)
                return;

            tableHeader.DatabaseID = Database?.ID ?? Guid.Empty;
            tableHeader.Description = _description;
            tableHeader.CacheInterval = _cacheInterval.Ticks;
            tableHeader.ConvertToLocalTime = _convertToLocalTime;
            tableHeader.TimeZoneName = _timeZoneName;
            tableHeader.ExternallyPersisted = _externalPersist;
            tableHeader.Connection = _connection;
            tableHeader.Command = _command;
            tableHeader.DataAdapterName = _dataAdapterName;
            tableHeader.ImpersonateUser = _impersonateUser;
            tableHeader.Password = _password;
            _versionable.Version.GetVersionInfo(tableHeader);

            // A linked table's rows live in the data source; only a stored table sends its data.
            if (!_externalPersist)
            {
                if (_table != null && _tableChanged)
                    WriteTable(_table, out _schemaXml, out _dataXml);
                tableHeader.Schema = _schemaXml;
                tableHeader.DataTable = _dataXml;
            }

            if (!IsDeleted && changes is dcTable tableData)
            {
                _categories?.GetChanges(changes, header);
                _extendedProperties?.GetChanges(changes, header);
                tableData.CategoriesTable = tableData.CategoriesTableList.ToArray();
                _categoriesString = AFCategory.BuildCategoryString(tableData.CategoriesStringList);
                tableHeader.CategoriesString = _categoriesString;
                tableData.ExtendedProperties = tableData.ExtendedPropertyList.ToArray();
            }
        }

        internal override bool UpdateHeaderImplementation(IdcObjectData data, IdcObjectHeader header)
        {
            bool anyChanged = base.UpdateHeaderImplementation(data, header);

            if (header is dcTableHeader tableHeader)
            {
                if (!AFSupport.StringCompare(_description, tableHeader.Description, true))
                {
                    AFObject.SetBool(ref anyChanged);
                    _description = tableHeader.Description;
                }
                if (!AFSupport.StringCompare(_categoriesString, tableHeader.CategoriesString, true))
                {
                    AFObject.SetBool(ref anyChanged);
                    _categoriesString = tableHeader.CategoriesString;
                }
                var cacheInterval = new TimeSpan(Math.Max(0, tableHeader.CacheInterval));
                if (_cacheInterval != cacheInterval)
                {
                    AFObject.SetBool(ref anyChanged);
                    _cacheInterval = cacheInterval;
                }
                if (_convertToLocalTime != tableHeader.ConvertToLocalTime)
                {
                    AFObject.SetBool(ref anyChanged);
                    _convertToLocalTime = tableHeader.ConvertToLocalTime;
                }
                if (!AFSupport.StringCompare(_timeZoneName, tableHeader.TimeZoneName, true))
                {
                    AFObject.SetBool(ref anyChanged);
                    _timeZoneName = tableHeader.TimeZoneName;
                }

                bool externalChanged = false;
                if (_externalPersist != tableHeader.ExternallyPersisted)
                {
                    externalChanged = true;
                    _externalPersist = tableHeader.ExternallyPersisted;
                }
                if (!AFSupport.StringCompare(_connection, tableHeader.Connection, false))
                {
                    externalChanged = true;
                    _connection = tableHeader.Connection;
                }
                if (!AFSupport.StringCompare(_command, tableHeader.Command, false))
                {
                    externalChanged = true;
                    _command = tableHeader.Command;
                }
                if (!AFSupport.StringCompare(_dataAdapterName, tableHeader.DataAdapterName, true))
                {
                    externalChanged = true;
                    _dataAdapterName = tableHeader.DataAdapterName;
                }
                if (_impersonateUser != tableHeader.ImpersonateUser)
                {
                    externalChanged = true;
                    _impersonateUser = tableHeader.ImpersonateUser;
                }
                if (tableHeader.Password != null && tableHeader.Password.Length > 0)
                    _password = tableHeader.Password;

                // The stored data only comes with a full read; a list header leaves it alone.
                bool dataChanged = false;
                if (tableHeader.Schema != null || tableHeader.DataTable != null)
                {
                    if (!string.Equals(_schemaXml, tableHeader.Schema, StringComparison.Ordinal) ||
                        !string.Equals(_dataXml, tableHeader.DataTable, StringComparison.Ordinal))
                    {
                        dataChanged = true;
                        _schemaXml = tableHeader.Schema;
                        _dataXml = tableHeader.DataTable;
                    }
                }

                if (externalChanged || dataChanged)
                {
                    AFObject.SetBool(ref anyChanged);
                    DropTable();
                }

                _versionable.Version.UpdateVersionInfo(tableHeader);
            }

            _security.UpdateSecurityInfo(header as IdcSecurityHeader);
            _transactable.UpdateCheckOutInfo(header as IdcCheckOutInfoHeader);
            return anyChanged;
        }

        internal override bool UpdateData(IdcObjectData data, IdcObjectHeader header, bool raiseEvents, bool inLoad)
        {
            bool anyChanged = false;
            if (AFTransactable.StartUpdateInProgress())
            {
                try
                {
                    anyChanged = base.UpdateData(data, header, raiseEvents, inLoad);

                    if (data is dcTable tableData)
                    {
                        AFCollectionMode mode = AFCollection.AddRaiseEventsAndInLoad(AFCollectionMode.Full, raiseEvents, inLoad);
                        if (_categories.Load(data, (IEnumerable)tableData.CategoriesTable, mode))
                            AFObject.SetBool(ref anyChanged);

                        if (_extendedProperties != null || (tableData.ExtendedProperties != null && tableData.ExtendedProperties.Length != 0))
                        {
                            if (_extendedProperties == null)
                                _extendedProperties = new AFExtendedProperties(this);
                            if (_extendedProperties.Load(data, (IEnumerable)tableData.ExtendedProperties, mode))
                                AFObject.SetBool(ref anyChanged);
                        }
                    }
                }
                finally
                {
                    AFTransactable.FinishUpdateInProgress();
                }
            }
            return anyChanged;
        }

        /// <summary>
        /// Reads the tables of a list that are not loaded yet, in pages of one server call each.
        /// </summary>
        internal static void LoadTables(IList<AFTable> tables)
        {
            if (tables == null || tables.Count == 0)
                return;

            foreach (IGrouping<AFTime, AFTable> group in tables.Where(t => t != null && !t.IsNew && !(t._transactable?.IsLoaded ?? false)).GroupBy(t => t.QueryDate))
            {
                PISystem system = group.First().PISystem;
                if (system == null)
                    continue;

                List<AFTable> list = group.ToList();
                foreach (Guid[] page in Pages(list.Select(t => t.ID).ToList(), AFGlobalSettings.CollectionPageSize))
                {
                    dcTable[] data;
                    using (var proxy = system.GetProxy())
                    {
                        data = proxy.GetTables(page, group.Key, false);
                    }
                    if (data == null)
                        continue;

                    foreach (dcTable item in data)
                    {
                        if (item?.Header == null)
                            continue;
                        AFTable table = list.FirstOrDefault(t => t.ID == item.Header.ID);
                        table?.AFTransactable.Load(item);
                    }
                }
            }
        }

        /// <summary>
        /// Reads tables by ID as of a date, refreshing cached ones and caching the others.
        /// </summary>
        internal static void LoadReferencedObjects(PISystem system, ICollection<Guid> ids, AFTime queryDate)
        {
            if (system == null || ids == null || ids.Count == 0)
                return;

            foreach (Guid[] page in Pages(ids, AFGlobalSettings.CollectionPageSize))
            {
                dcTable[] data;
                using (var proxy = system.GetProxy())
                {
                    data = proxy.GetTables(page, queryDate, false);
                }

                for (int i = 0; i < page.Length; i++)
                {
                    dcTable item = (data != null && i < data.Length) ? data[i] : null;
                    if ((item?.Header?.ID ?? Guid.Empty) == Guid.Empty)
                    {
                        AFTable gone = system.Manager.Tables.FindObject(queryDate, page[i], true);
                        if (gone != null && !gone.IsDeleted)
                        {
                            gone.IsDeleted = true;
                            system.Manager.Tables.RemoveObject(gone, true);
                            gone.AddChangedEvent(AFChangeAction.Delete);
                        }
                        continue;
                    }

                    AFTable table = system.Manager.Tables.FindObject(queryDate, item.Header.ID, true);
                    if (table != null)
                        table.AFTransactable.Load(item);
                    else
                        Create(system, null, null, item, item.Header, queryDate, null, true, true);
                }
            }
        }

        /// <summary>
        /// Splits IDs into arrays of at most <paramref name="pageSize"/>.
        /// </summary>
        internal static IEnumerable<Guid[]> Pages(ICollection<Guid> ids, int pageSize)
        {
            if (pageSize <= 0)
                pageSize = 1000;
            var page = new List<Guid>(Math.Min(ids.Count, pageSize));
            foreach (Guid id in ids)
            {
                page.Add(id);
                if (page.Count == pageSize)
                {
                    yield return page.ToArray();
                    page.Clear();
                }
            }
            if (page.Count > 0)
                yield return page.ToArray();
        }

        #endregion

        #region Static Methods

        /// <summary>
        /// Finds the current version of a table by its ID.
        /// </summary>
        /// <param name="system">The PI System to search.</param>
        /// <param name="id">The ID of the table.</param>
        /// <returns>The table, or null when there is none with that ID.</returns>
        public static AFTable FindTable(PISystem system, Guid id)
        {
            return FindTable(system, id, (object)AFTime.MaxValue);
        }

        /// <summary>
        /// Finds a table by its ID as of a query date.
        /// </summary>
        /// <param name="system">The PI System to search.</param>
        /// <param name="id">The ID of the table.</param>
        /// <param name="queryDate">The query date; see <see cref="AFTime.ResolveQueryDate"/>.</param>
        /// <returns>The table, or null when there is none with that ID at that date.</returns>
        public static AFTable FindTable(PISystem system, Guid id, object queryDate)
        {
            return FindTable(system, id, Guid.Empty, AFTime.ResolveQueryDate(queryDate));
        }

        /// <summary>
        /// Finds a table by ID and version ID (Guid.Empty for the version at the query date).
        /// </summary>
        internal static AFTable FindTable(PISystem system, Guid id, Guid versionID, AFTime queryDate)
        {
            AFObject.CheckNullOrDeleted("system", system);

            AFTable table = versionID == Guid.Empty
                ? system.Manager.Tables.FindObject(queryDate, id, true)
                : system.Manager.Tables.FindObject(id, versionID, true);

            if (table == null)
            {
                dcTable data;
                using (var proxy = system.GetProxy(false))
                {
                    data = proxy.GetTable(id, versionID, null, queryDate, false, out _);
                }
                if (data?.Header != null)
                {
                    // A specific version is read as of the end of its effective range.
                    if (versionID != Guid.Empty && data.Header.IneffectiveDate != DateTime.MinValue)
                        queryDate = AFVersion.GetQueryDate(new AFTime(data.Header.IneffectiveDate));
                    table = Create(system, null, null, data, data.Header, queryDate, null, true, true);
                    AFCache.SponsorCreated(table);
                }
            }

            return (table == null || table.IsDeleted) ? null : table;
        }

        /// <summary>
        /// Searches the tables of a database.
        /// </summary>
        /// <param name="database">The database to search.</param>
        /// <param name="query">The query text; "*" matches any text.</param>
        /// <param name="field">The field the query is compared with.</param>
        /// <param name="sortField">The field the result is sorted by.</param>
        /// <param name="sortOrder">The sort order.</param>
        /// <param name="maxCount">The maximum number of tables to return.</param>
        /// <returns>The tables found.</returns>
        public static AFNamedCollectionList<AFTable> FindTables(AFDatabase database, string query, AFSearchField field, AFSortField sortField, AFSortOrder sortOrder, int maxCount)
        {
            AFObject.CheckNullOrDeleted("database", database);
            if (maxCount <= 0)
                throw new ArgumentOutOfRangeException(nameof(maxCount), maxCount, Resources.ERR_MUST_BE_GREATER_THAN_ZERO);

            dcTableHeader[] headers;
            using (var proxy = database.GetProxy())
            {
                headers = proxy.FindTables(database, query, field, sortField, sortOrder, maxCount);
            }
            return new AFNamedCollectionList<AFTable>(AFIdentity.Table, AFCollectionType.NoAutoCheckOutUserDefined, database, headers);
        }

        /// <summary>
        /// Checks out tables.
        /// </summary>
        /// <param name="system">The PI System of the tables.</param>
        /// <param name="ids">The IDs of the tables.</param>
        /// <param name="queryDate">The query date; see <see cref="AFTime.ResolveQueryDate"/>.</param>
        /// <returns>The tables that were checked out.</returns>
        public static AFNamedCollectionList<AFTable> CheckOutTables(PISystem system, IList<Guid> ids, object queryDate = null)
        {
            AFObject.CheckNullOrDeleted("system", system);
            var result = new AFNamedCollectionList<AFTable>(AFIdentity.Table, system);
            if (ids == null || ids.Count == 0)
                return result;

            AFTime time = AFTime.ResolveQueryDate(queryDate);
            bool eventsOn = system.InitEventItems();
            try
            {
                foreach (Guid id in ids)
                {
                    AFTable table = FindTable(system, id, Guid.Empty, time);
                    if (table == null)
                        continue;
                    table.CheckOut();
                    if (!(table.CheckOutInfo?.IsCheckedOutThisSession ?? true))
                        table.AFTransactable?.UpdateCheckOutInfoThisThread(false);
                    result.Add(table);
                }
            }
            finally
            {
                system.RaiseEventItems(eventsOn);
            }
            return result;
        }

        /// <summary>
        /// Deletes tables from the server. IDs that are not found are skipped.
        /// </summary>
        /// <param name="system">The PI System of the tables.</param>
        /// <param name="ids">The IDs of the tables.</param>
        public static void DeleteTables(PISystem system, IList<Guid> ids)
        {
            AFObject.CheckNullOrDeleted("system", system);
            if (ids == null || ids.Count == 0)
                return;

            bool eventsOn = system.InitEventItems();
            try
            {
                using (var proxy = system.GetProxy(false))
                {
                    proxy.DeleteTables(ids.ToArray());
                }

                foreach (Guid id in ids)
                {
                    AFTable table = system.Manager.Tables.FindObject(AFTime.MaxValue, id, true);
                    if (!(table?.IsDeleted ?? true))
                    {
                        table.AFTransactable.AddChangedEvent(AFChangeAction.Delete, Guid.Empty);
                        table.DeleteItem(system, false, true, true, false);
                    }
                }
            }
            finally
            {
                system.RaiseEventItems(eventsOn);
            }
        }

        /// <summary>
        /// Prepares a <see cref="DataTable"/> whose columns were read from a data source
        /// (FillSchema) for rows of an AF table: names it after the table, and reads DateTime
        /// columns as clock times without a zone, which <see cref="TimeZone"/> and
        /// <see cref="ConvertToLocalTime"/> then place.
        /// </summary>
        /// <param name="afTable">The AF table the data is for, or null.</param>
        /// <param name="table">The data table to prepare.</param>
        public static void InitializeDataTable(AFTable afTable, DataTable table)
        {
            if (table == null)
                return;

            if (string.IsNullOrEmpty(table.TableName) && afTable != null)
                table.TableName = afTable.Name;

            foreach (DataColumn column in table.Columns)
            {
                if (column.DataType == typeof(DateTime))
                    column.DateTimeMode = DataSetDateTime.Unspecified;
                // Rows from a source are read only; keys and limits of the source do not apply.
                column.ReadOnly = false;
                column.AutoIncrement = false;
                if (column.DataType == typeof(string))
                    column.MaxLength = -1;
            }
        }

        #endregion

        #region Properties

        /// <summary>The name of the table.</summary>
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

        /// <summary>The description of the table.</summary>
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

        /// <summary>The database of the table.</summary>
        public AFDatabase Database
        {
            [DebuggerStepThrough]
            get { return MyDatabase; }
        }

        /// <summary>The categories of the table.</summary>
        public AFCategories Categories
        {
            [DebuggerStepThrough]
            get
            {
                Load();
                return _categories;
            }
        }

        /// <summary>The names of the categories of the table, each followed by ';'.</summary>
        public string CategoriesString
        {
            get
            {
                LoadHeader(true);
                if (!AFTransactable.IsLoaded)
                    return AFObject.NonNullString(_categoriesString);
                return AFCategory.BuildCategoryString(Categories);
            }
        }

        /// <summary>
        /// How long the rows of a linked table are kept before they are read from the data source
        /// again; zero keeps them until <see cref="Refresh"/>.
        /// </summary>
        public TimeSpan CacheInterval
        {
            get
            {
                LoadHeader(true);
                return _cacheInterval;
            }
            set
            {
                if (value < TimeSpan.Zero)
                    throw new ArgumentOutOfRangeException(nameof(value));
                if (CacheInterval != value)
                    SetField(() => _cacheInterval = value);
            }
        }

        /// <summary>
        /// True when the DateTime values of the table are shown in the local time of the client:
        /// values read as clock times of <see cref="TimeZone"/> (or UTC without one) are converted.
        /// </summary>
        public bool ConvertToLocalTime
        {
            get
            {
                LoadHeader(true);
                return _convertToLocalTime;
            }
            set
            {
                if (ConvertToLocalTime != value)
                {
                    SetField(() =>
                    {
                        _convertToLocalTime = value;
                        if (_externalPersist)
                            DropTable();
                    });
                }
            }
        }

        /// <summary>
        /// The time zone of the DateTime values of the table, or null when they are in the local
        /// time of the client.
        /// </summary>
        public AFTimeZone TimeZone
        {
            get
            {
                LoadHeader(true);
                return string.IsNullOrEmpty(_timeZoneName) ? null : AFTimeZone.FromName(_timeZoneName);
            }
            set
            {
                string name = value?.Name;
                if (!string.Equals(_timeZoneName, name, StringComparison.OrdinalIgnoreCase))
                {
                    SetField(() =>
                    {
                        _timeZoneName = name;
                        if (_externalPersist)
                            DropTable();
                    });
                }
            }
        }

        /// <summary>True when the rows are read from an external data source (see <see cref="LinkExternal"/>).</summary>
        public bool ExternalPersist
        {
            get
            {
                LoadHeader(true);
                return _externalPersist;
            }
        }

        /// <summary>The connection string of a linked table, or null.</summary>
        public string ExternalConnection
        {
            get
            {
                LoadHeader(true);
                return _connection;
            }
        }

        /// <summary>The select command of a linked table, or null.</summary>
        public string ExternalCommand
        {
            get
            {
                LoadHeader(true);
                return _command;
            }
        }

        /// <summary>The data adapter type the server reads a linked table with, or an empty string.</summary>
        public string ExternalType
        {
            get
            {
                LoadHeader(true);
                if (!_externalPersist)
                    return string.Empty;
                if (!string.IsNullOrEmpty(_dataAdapterName))
                    return _dataAdapterName;
                return TableConnection?.DataAdapterName ?? (string.IsNullOrWhiteSpace(_connection) ? string.Empty : AFTableConnection.DataAdapterNameFor(_connection));
            }
        }

        /// <summary>True when the server reads the data source of a linked table as the calling user.</summary>
        public bool ImpersonateUser
        {
            get
            {
                LoadHeader(true);
                return _impersonateUser;
            }
        }

        /// <summary>The table connection the connection string of a linked table refers to, or null.</summary>
        public AFTableConnection TableConnection
        {
            get
            {
                string connection = ExternalConnection;
                return _externalPersist ? AFTableConnection.GetTableConnectionFromConnectionString(this, connection) : _chosenTableConnection;
            }
            set
            {
                // A table that is not linked yet keeps the choice for LinkExternal; a linked table
                // reads its data through the chosen connection from now on.
                _chosenTableConnection = value;
                if (ExternalPersist && value != null && !string.Equals(_connection, value.ReferenceConnection, StringComparison.Ordinal))
                    SetField(() => _connection = value.ReferenceConnection);
            }
        }

        private AFTableConnection _chosenTableConnection;

        /// <summary>
        /// The rows of the table. For a linked table they are read from the data source through the
        /// server, and read again when <see cref="CacheInterval"/> has passed. Setting a table
        /// stores its rows in AF (the table must not be linked).
        /// </summary>
        public DataTable Table
        {
            get
            {
                Load();
                lock (SyncTable)
                {
                    if (_externalPersist)
                    {
                        if (_table == null || (_cacheInterval > TimeSpan.Zero && DateTime.UtcNow - _tableReadTime >= _cacheInterval))
                            SetTable(ReadLinkedTable(null), false);
                    }
                    else if (_table == null)
                    {
                        SetTable(ReadTable(_schemaXml, _dataXml, Name), false);
                    }
                    return _table;
                }
            }
            set
            {
                if (ExternalPersist)
                    throw new InvalidOperationException(AFSupport.FormatString(Resources.ERR_NO_WRITE_PERMISSION, FriendlyName()));

                SetField(() =>
                {
                    lock (SyncTable)
                    {
                        DataTable table = value ?? NewDataTable(Name);
                        if (string.IsNullOrEmpty(table.TableName))
                            table.TableName = Name;
                        SetTable(table, true);
                    }
                });
            }
        }

        private object SyncTable => AFTransactable.SyncObject;

        /// <summary>
        /// True when the select command of a linked table has parameters ("@name").
        /// </summary>
        public bool HasParameters
        {
            get { return ExternalPersist && GetParameterNames(ExternalCommand).Count > 0; }
        }

        /// <summary>The version of the table.</summary>
        public AFVersion Version
        {
            [DebuggerStepThrough]
            get
            {
                LoadHeader(true);
                return AFVersion;
            }
        }

        internal override AFVersion AFVersion
        {
            get { return _versionable?.Version; }
        }

        /// <summary>The query date the table was read at.</summary>
        public AFTime QueryDate
        {
            get { return _versionable.QueryDate; }
        }

        /// <summary>The revision number of the table on the server; it goes up with each change.</summary>
        public int RevisionNumber
        {
            get
            {
                LoadHeader(true);
                return _transactable.RevisionNumber;
            }
        }

        /// <summary>
        /// Gets the table as of another query date.
        /// </summary>
        /// <param name="queryDate">The query date; see <see cref="AFTime.ResolveQueryDate"/>.</param>
        /// <returns>The table at that date, or null when it did not exist then.</returns>
        public IAFVersionable ApplyQueryDate(object queryDate)
        {
            PISystem.CheckFeatureSupported(PISystemFeatures.Versioning, true);
            if (_transactable.IsNew)
                throw new InvalidOperationException(AFSupport.FormatString(Resources.ERR_NEW_OBJECT_NOT_SAVED, FriendlyName(true, false)));

            AFTable result = FindTable(PISystem, ID, queryDate);
            result?.AFVersion.LoadVersions();
            return result;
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

        #region Linked Tables and Parameters

        /// <summary>
        /// Links the table to an external data source, or unlinks it. A linked table takes its rows
        /// from the select command of <paramref name="adapter"/> over its connection; the server
        /// reads them. Unlinking keeps the current rows as stored rows.
        /// </summary>
        /// <param name="adapter">The adapter with the connection and select command, or null to unlink.</param>
        /// <param name="impersonateUser">True for the server to read the source as the calling user.</param>
        /// <param name="password">The password for the connection string, or null.</param>
        public void LinkExternal(IDbDataAdapter adapter, bool impersonateUser, SecureString password)
        {
            LinkExternal(adapter, impersonateUser, ToPlainText(password));
        }

        private static string ToPlainText(SecureString password)
        {
            if (password == null)
                return null;
            IntPtr text = System.Runtime.InteropServices.Marshal.SecureStringToGlobalAllocUnicode(password);
            try
            {
                return System.Runtime.InteropServices.Marshal.PtrToStringUni(text);
            }
            finally
            {
                System.Runtime.InteropServices.Marshal.ZeroFreeGlobalAllocUnicode(text);
            }
        }

        /// <summary>
        /// Links the table to an external data source, or unlinks it (see the overload taking the
        /// password as a SecureString).
        /// </summary>
        private void LinkExternal(IDbDataAdapter adapter, bool impersonateUser, string password)
        {
            if (adapter == null)
            {
                if (!ExternalPersist)
                    return;

                DataTable current = null;
                try
                {
                    current = Table?.Copy();
                }
                catch (Exception ex) when (!(ex is OutOfMemoryException))
                {
                    AFETWTrace.WriteError(ex);
                }

                SetField(() =>
                {
                    _externalPersist = false;
                    _connection = null;
                    _command = null;
                    _dataAdapterName = null;
                    _password = null;
                    _impersonateUser = impersonateUser;
                    lock (SyncTable)
                    {
                        SetTable(current ?? NewDataTable(Name), true);
                    }
                });
                return;
            }

            IDbCommand select = adapter.SelectCommand;
            if (select == null || string.IsNullOrWhiteSpace(select.CommandText))
                throw new ArgumentNullException(nameof(adapter), "The adapter has no select command.");

            string connectionString = select.Connection?.ConnectionString;

            // An adapter made for this table's connection keeps the reference to the connection.
            AFTableConnection tableConnection = TableConnection;
            if (tableConnection != null && string.Equals(connectionString, tableConnection.ExternalConnection, StringComparison.Ordinal))
                connectionString = tableConnection.ReferenceConnection;

            SetField(() =>
            {
                _externalPersist = true;
                _connection = connectionString;
                _command = select.CommandText;
                _dataAdapterName = adapter.GetType().FullName;
                _impersonateUser = impersonateUser;
                _password = string.IsNullOrEmpty(password) ? null : Encoding.UTF8.GetBytes(password);
                _schemaXml = null;
                _dataXml = null;
                DropTable();
            });
        }

        /// <summary>
        /// Gets the default values of the parameters of a linked table's select command: each
        /// parameter with the value of the table's extended property "@name", or null.
        /// </summary>
        /// <returns>The parameters by name, without the '@'.</returns>
        public Dictionary<string, object> GetDefaultTableParameters()
        {
            var result = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
            foreach (string name in GetParameterNames(ExternalCommand))
                result[name] = GetExtendedProperty(null, ParameterMarker + name);
            return result;
        }

        /// <summary>
        /// Reads the rows of a linked table for parameter values; the parameters not given take
        /// their defaults (<see cref="GetDefaultTableParameters"/>). The rows are not kept in
        /// <see cref="Table"/>. A table without parameters gives its <see cref="Table"/>.
        /// </summary>
        /// <param name="parameters">The parameter values by name (with or without '@').</param>
        /// <returns>The rows.</returns>
        public DataTable GetTableWithParameters(IDictionary<string, object> parameters)
        {
            if (!HasParameters)
                return Table;

            Dictionary<string, object> values = GetDefaultTableParameters();
            if (parameters != null)
            {
                foreach (KeyValuePair<string, object> parameter in parameters)
                {
                    if (string.IsNullOrEmpty(parameter.Key))
                        continue;
                    values[parameter.Key.TrimStart(ParameterMarker)] = parameter.Value;
                }
            }
            return ReadLinkedTable(values);
        }

        /// <summary>
        /// Reads the rows of a linked table for parameter values into <see cref="Table"/>.
        /// </summary>
        /// <param name="parameters">The parameter values by name (with or without '@').</param>
        public void LoadWithParameters(IDictionary<string, object> parameters)
        {
            DataTable table = GetTableWithParameters(parameters);
            if (!ExternalPersist)
                return;
            lock (SyncTable)
            {
                SetTable(table, false);
            }
        }

        /// <summary>
        /// The names (without '@') of the parameters of a select command, in order of appearance,
        /// each once. "@@name" (a server variable) and text in quotes are not parameters.
        /// </summary>
        internal static List<string> GetParameterNames(string command)
        {
            var names = new List<string>();
            if (string.IsNullOrEmpty(command) || command.IndexOf(ParameterMarker) < 0)
                return names;

            char quote = '\0';
            for (int i = 0; i < command.Length; i++)
            {
                char c = command[i];
                if (quote != '\0')
                {
                    if (c == quote)
                        quote = '\0';
                    continue;
                }
                if (c == '\'' || c == '"')
                {
                    quote = c;
                    continue;
                }
                if (c != ParameterMarker)
                    continue;
                if (i + 1 < command.Length && command[i + 1] == ParameterMarker)
                {
                    // Skip the server variable "@@name".
                    i++;
                    while (i + 1 < command.Length && IsParameterChar(command[i + 1]))
                        i++;
                    continue;
                }

                int start = i + 1;
                int end = start;
                while (end < command.Length && IsParameterChar(command[end]))
                    end++;
                if (end > start)
                {
                    string name = command.Substring(start, end - start);
                    if (!names.Contains(name, StringComparer.OrdinalIgnoreCase))
                        names.Add(name);
                }
                i = end - 1;
            }
            return names;
        }

        private static bool IsParameterChar(char c)
        {
            return char.IsLetterOrDigit(c) || c == '_';
        }

        /// <summary>
        /// Reads the rows of a linked table through the server, with the DateTime modes of the
        /// current columns, and places its DateTime values (<see cref="ConvertToLocalTime"/>).
        /// </summary>
        private DataTable ReadLinkedTable(Dictionary<string, object> parameters)
        {
            if (IsNew)
                throw new InvalidOperationException(AFSupport.FormatString(Resources.ERR_NEW_OBJECT_NOT_SAVED, FriendlyName(true, false)));

            dcTableColumnDef[] columnDefs = GetColumnDefs(_table);
            string xml;
            using (var proxy = GetProxy(false))
            {
                if (parameters != null && parameters.Count > 0)
                {
                    dcTableParameter[] dcParameters = parameters
                        .Select(p => new dcTableParameter { Name = ParameterMarker + p.Key, Value = ParameterText(p.Value) })
                        .ToArray();
                    xml = proxy.FillDataSetWithColumnDefsParameters(this, columnDefs, dcParameters);
                }
                else
                {
                    xml = proxy.FillDataSetWithColumnDefs(this, columnDefs);
                }
            }

            DataTable table = ReadDataSetTable(xml, Name);
            PlaceDateTimes(table);
            return table;
        }

        private static string ParameterText(object value)
        {
            if (value == null || value is DBNull)
                return null;
            if (value is AFTime time)
                return time.UtcTime.ToString("o", CultureInfo.InvariantCulture);
            if (value is DateTime dateTime)
                return dateTime.ToString("o", CultureInfo.InvariantCulture);
            return Convert.ToString(value, CultureInfo.InvariantCulture);
        }

        private static dcTableColumnDef[] GetColumnDefs(DataTable table)
        {
            if (table == null)
                return null;
            var defs = new List<dcTableColumnDef>();
            foreach (DataColumn column in table.Columns)
            {
                if (column.DataType == typeof(DateTime))
                    defs.Add(new dcTableColumnDef { ColumnName = column.ColumnName, DateTimeMode = (int)column.DateTimeMode });
            }
            return defs.Count == 0 ? null : defs.ToArray();
        }

        /// <summary>
        /// With <see cref="ConvertToLocalTime"/>, moves the clock times of the DateTime columns from
        /// <see cref="TimeZone"/> (UTC without one) to the local time of the client.
        /// </summary>
        private void PlaceDateTimes(DataTable table)
        {
            if (table == null || !_convertToLocalTime)
                return;

            AFTimeZone from = TimeZone ?? AFTimeZone.UtcTimeZone;
            AFTimeZone to = AFTimeZone.CurrentAFTimeZone;
            List<DataColumn> columns = table.Columns.Cast<DataColumn>().Where(c => c.DataType == typeof(DateTime)).ToList();
            if (columns.Count == 0)
                return;

            foreach (DataColumn column in columns)
            {
                bool readOnly = column.ReadOnly;
                column.ReadOnly = false;
                foreach (DataRow row in table.Rows)
                {
                    if (row.RowState == DataRowState.Deleted || row.IsNull(column))
                        continue;
                    var value = (DateTime)row[column];
                    if (value.Kind == DateTimeKind.Local)
                        continue;
                    DateTime utc = value.Kind == DateTimeKind.Utc ? value : from.ToUniversalTime(value);
                    row[column] = DateTime.SpecifyKind(to.ToLocalTime(utc), DateTimeKind.Unspecified);
                }
                column.ReadOnly = readOnly;
            }
            table.AcceptChanges();
        }

        #endregion

        #region Stored Data

        private static DataTable NewDataTable(string name)
        {
            return new DataTable(string.IsNullOrEmpty(name) ? "Table" : name) { Locale = CultureInfo.CurrentCulture };
        }

        /// <summary>
        /// Builds the stored table from its XML schema and rows; an empty schema gives a table
        /// whose columns are read from the rows.
        /// </summary>
        internal static DataTable ReadTable(string schemaXml, string dataXml, string name)
        {
            if (string.IsNullOrEmpty(schemaXml))
            {
                if (string.IsNullOrEmpty(dataXml))
                    return NewDataTable(name);
                return ReadDataSetTable(dataXml, name);
            }

            var table = new DataTable();
            using (var reader = new StringReader(schemaXml))
            {
                table.ReadXmlSchema(reader);
            }
            if (!string.IsNullOrEmpty(dataXml))
            {
                using (var reader = new StringReader(dataXml))
                {
                    table.ReadXml(reader);
                }
            }
            table.AcceptChanges();
            return table;
        }

        /// <summary>
        /// Reads the first table of a DataSet written as XML (with an inline schema, or inferred).
        /// </summary>
        internal static DataTable ReadDataSetTable(string xml, string name)
        {
            if (string.IsNullOrEmpty(xml))
                return NewDataTable(name);

            var dataSet = new DataSet { Locale = CultureInfo.CurrentCulture };
            using (var reader = new StringReader(xml))
            {
                dataSet.ReadXml(reader, XmlReadMode.Auto);
            }

            DataTable table;
            if (dataSet.Tables.Count == 0)
            {
                table = NewDataTable(name);
            }
            else
            {
                table = dataSet.Tables[0];
                dataSet.Tables.Remove(table);
            }
            table.AcceptChanges();
            return table;
        }

        /// <summary>
        /// Writes a table as the XML schema and rows the server stores.
        /// </summary>
        internal static void WriteTable(DataTable table, out string schemaXml, out string dataXml)
        {
            if (table == null)
            {
                schemaXml = null;
                dataXml = null;
                return;
            }

            if (string.IsNullOrEmpty(table.TableName))
                table.TableName = "Table";

            var settings = new XmlWriterSettings { OmitXmlDeclaration = true };
            var schema = new StringBuilder();
            using (var writer = XmlWriter.Create(schema, settings))
            {
                table.WriteXmlSchema(writer);
            }
            var data = new StringBuilder();
            using (var writer = XmlWriter.Create(data, settings))
            {
                table.WriteXml(writer, XmlWriteMode.IgnoreSchema);
            }
            schemaXml = schema.ToString();
            dataXml = data.ToString();
        }

        private void SetTable(DataTable table, bool changed)
        {
            DetachTableEvents(_table);
            _table = table;
            _tableReadTime = DateTime.UtcNow;
            _tableChanged = changed;
            AttachTableEvents(_table);
        }

        private void DropTable()
        {
            lock (SyncTable)
            {
                DetachTableEvents(_table);
                _table = null;
                _tableChanged = false;
            }
        }

        private void AttachTableEvents(DataTable table)
        {
            if (table == null || _externalPersist)
                return;
            table.RowChanged += OnTableChanged;
            table.RowDeleted += OnTableChanged;
            table.TableCleared += OnTableCleared;
            table.Columns.CollectionChanged += OnColumnsChanged;
        }

        private void DetachTableEvents(DataTable table)
        {
            if (table == null)
                return;
            table.RowChanged -= OnTableChanged;
            table.RowDeleted -= OnTableChanged;
            table.TableCleared -= OnTableCleared;
            table.Columns.CollectionChanged -= OnColumnsChanged;
        }

        private void OnTableChanged(object sender, DataRowChangeEventArgs e)
        {
            if (e.Action != DataRowAction.Commit && e.Action != DataRowAction.Nothing)
                MarkTableChanged();
        }

        private void OnTableCleared(object sender, DataTableClearEventArgs e)
        {
            MarkTableChanged();
        }

        private void OnColumnsChanged(object sender, System.ComponentModel.CollectionChangeEventArgs e)
        {
            MarkTableChanged();
        }

        /// <summary>
        /// An edit of the rows of a stored table checks the table out and marks it dirty, as a
        /// property change does.
        /// </summary>
        private void MarkTableChanged()
        {
            if (_inTableLoad || _externalPersist)
                return;
            _inTableLoad = true;
            try
            {
                SetField(() => _tableChanged = true);
            }
            finally
            {
                _inTableLoad = false;
            }
        }

        #endregion

        #region Extended Properties

        internal AFExtendedProperty FindExtendedPropertyByID(Guid id)
        {
            Load();
            return _extendedProperties?[id];
        }

        internal AFExtendedProperty FindExtendedPropertyByName(string name)
        {
            Load();
            return _extendedProperties?[name];
        }

        private static string ExtendedPropertyName(string columnName, string propertyName)
        {
            if (string.IsNullOrEmpty(propertyName))
                throw new ArgumentNullException(nameof(propertyName));
            return string.IsNullOrEmpty(columnName) ? propertyName : columnName + ColumnPropertySeparator + propertyName;
        }

        /// <summary>
        /// Gets an extended property of the table (<paramref name="columnName"/> null) or of one of
        /// its columns.
        /// </summary>
        /// <param name="columnName">The column, or null for the table.</param>
        /// <param name="propertyName">The property, such as "UOM" or "TimeZone".</param>
        /// <returns>The value, or null when the property is not set.</returns>
        public object GetExtendedProperty(string columnName, string propertyName)
        {
            AFExtendedProperty property = FindExtendedPropertyByName(ExtendedPropertyName(columnName, propertyName));
            return property?.Value;
        }

        /// <summary>
        /// Sets an extended property of the table (<paramref name="columnName"/> null) or of one of
        /// its columns; null removes it.
        /// </summary>
        /// <param name="columnName">The column, or null for the table.</param>
        /// <param name="propertyName">The property.</param>
        /// <param name="value">The value, or null to remove the property.</param>
        public void SetExtendedProperty(string columnName, string propertyName, object value)
        {
            string name = ExtendedPropertyName(columnName, propertyName);
            Load();

            AFExtendedProperty property = _extendedProperties?[name];
            if (value == null)
            {
                if (property != null)
                    SetField(() => _extendedProperties.Remove(name));
                return;
            }

            if (property != null)
            {
                property.Value = value;
                return;
            }

            SetField(() =>
            {
                if (_extendedProperties == null)
                    _extendedProperties = new AFExtendedProperties(this);
                _extendedProperties.Add(name, value);
            });
        }

        /// <summary>
        /// Moves the extended properties of a column to its new name after the column was renamed.
        /// </summary>
        /// <param name="oldColumnName">The old name of the column.</param>
        /// <param name="newColumnName">The new name of the column.</param>
        public void RenameExtendedPropertyColumn(string oldColumnName, string newColumnName)
        {
            if (string.IsNullOrEmpty(oldColumnName) || string.IsNullOrEmpty(newColumnName) ||
                string.Equals(oldColumnName, newColumnName, StringComparison.Ordinal))
                return;

            Load();
            if (_extendedProperties == null)
                return;

            string prefix = oldColumnName + ColumnPropertySeparator;
            List<AFExtendedProperty> moving = ((IEnumerable<AFExtendedProperty>)_extendedProperties)
                .Where(p => p.Name.StartsWith(prefix, StringComparison.OrdinalIgnoreCase))
                .ToList();
            foreach (AFExtendedProperty property in moving)
            {
                string propertyName = property.Name.Substring(prefix.Length);
                object value = property.Value;
                SetExtendedProperty(oldColumnName, propertyName, null);
                SetExtendedProperty(newColumnName, propertyName, value);
            }
        }

        #endregion

        #region IAFTransactable

        /// <summary>Raised when the table changes.</summary>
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

        /// <summary>True until the table is saved to the server.</summary>
        public bool IsNew
        {
            get { return _transactable.IsNew; }
        }

        /// <summary>True when the table has changes not saved to the server.</summary>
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

        /// <summary>The check-out information, or null when the table is not checked out.</summary>
        public AFCheckOutInfo CheckOutInfo
        {
            get { return _transactable.CheckOutInfo; }
        }

        /// <summary>Saves the changes to the server and releases the check-out.</summary>
        public void CheckIn()
        {
            _transactable.CheckIn();
        }

        /// <summary>Checks the table out for editing.</summary>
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

        /// <summary>Reloads the table from the server; a linked table reads its rows again.</summary>
        public void Refresh()
        {
            DropTable();
            _transactable.Refresh(false, false);
        }

        internal bool LoadIfNeeded()
        {
            if (_transactable == null || _transactable.IsLoaded)
                return false;
            _transactable.Load();
            return true;
        }

        internal override void DeleteNewObject(AFCollectionMode mode)
        {
            DeleteNewObject(ParentCollection<AFTables>(), mode);
        }

        [DebuggerStepThrough]
        private void LoadHeader(bool checkDeleted)
        {
            _transactable?.LoadHeader(checkDeleted);
        }

        [DebuggerStepThrough]
        private void Load()
        {
            _transactable?.Load();
        }

        internal override void ReloadParents(bool removeReference, object context)
        {
            Database?.Tables.ResetLastCollUpdate();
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

        /// <summary>The security of the table.</summary>
        public AFSecurity Security
        {
            [DebuggerStepThrough]
            get
            {
                LoadHeader(true);
                return _security;
            }
        }

        /// <summary>Gets the security of an item of the table; only the default item has security.</summary>
        [DebuggerStepThrough]
        public AFSecurity GetSecurity(AFSecurityItem securityItem)
        {
            return securityItem == AFSecurityItem.Default ? Security : null;
        }

        #endregion

        #region Names

        int IComparable<AFTable>.CompareTo(AFTable other)
        {
            if (other == null)
                return 1;
            return string.Compare(Name, other.Name, StringComparison.CurrentCultureIgnoreCase);
        }

        protected override void ValidateNameInParentCollection(string newName)
        {
            ValidateName<AFTable>(ParentCollection<AFTables>(), newName, "name");
        }

        protected override void ChangeItemName(string oldName, string newName, bool force, bool inLoad)
        {
            ParentCollection<AFTables>()?.ChangeItemName(this, newName);
        }

        internal override bool AddToCollection(AFCollection parentCollection)
        {
            ExpandAndValidateName<AFTable>(parentCollection, Name, true);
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
            if (CacheInterval != TimeSpan.Zero || defaults)
                exportInfo.ExportStringValue(XML_CACHEINTERVAL_COL, CacheInterval.ToString("c", CultureInfo.InvariantCulture));
            if (ConvertToLocalTime || defaults)
                exportInfo.ExportStringValue(XML_CONVERTTOLOCAL_COL, ConvertToLocalTime.ToString());
            if (!string.IsNullOrEmpty(_timeZoneName) || defaults)
                exportInfo.ExportStringValue(XML_TIMEZONE_COL, _timeZoneName ?? string.Empty);

            if (ExternalPersist)
            {
                exportInfo.ExportStringValue(XML_EXTERNAL_COL, bool.TrueString);
                exportInfo.ExportStringValue(XML_CONNECTION_COL, _connection ?? string.Empty);
                exportInfo.ExportStringValue(XML_COMMAND_COL, _command ?? string.Empty);
                exportInfo.ExportStringValue(XML_DATAADAPTER_COL, _dataAdapterName ?? string.Empty);
                if (_impersonateUser || defaults)
                    exportInfo.ExportStringValue(XML_IMPERSONATE_COL, _impersonateUser.ToString());
            }
            else if (exportInfo.UseXML)
            {
                string schemaXml = _schemaXml;
                string dataXml = _dataXml;
                if (_table != null && _tableChanged)
                    WriteTable(_table, out schemaXml, out dataXml);
                if (!string.IsNullOrEmpty(schemaXml))
                {
                    // The import reads the schema node as raw inner XML, so it is written as XML, not as text.
                    exportInfo.ExportStartElement(XML_SCHEMA_COL);
                    exportInfo.ExportRaw(schemaXml);
                    exportInfo.ExportEndElement();
                }
                if (!string.IsNullOrEmpty(dataXml))
                    exportInfo.ExportStringValue(XML_DATA_COL, dataXml);
            }

            if (exportInfo.UseCSV)
            {
                exportInfo.ExportStringValue(CSV_IDENTITY_COL, Identity.ToString());
                if (!string.IsNullOrEmpty(CategoriesString))
                    exportInfo.ExportStringValue(CSV_CATEGORIES_COL, CategoriesString);
                exportInfo.ExportFinishCurrentLine(this);
            }
        }

        internal override void ExportChildren(AFExportInfo exportInfo)
        {
            base.ExportChildren(exportInfo);
            if (_extendedProperties != null && exportInfo.IsExportingType(typeof(IDictionary)))
            {
                foreach (AFExtendedProperty property in _extendedProperties.CopyToSortedArray())
                    property.Export(exportInfo);
            }
            if (exportInfo.UseXML)
            {
                foreach (AFCategory category in Categories.CopyToSortedArray())
                    category.ExportReference(exportInfo);
            }
        }

        internal override void ImportNodeUpdate(AFImportInfo importInfo, string newName, IDictionary nodeValues)
        {
            base.ImportNodeUpdate(importInfo, newName, nodeValues);
            if (nodeValues == null)
                return;

            if (nodeValues[XML_DESCRIPTION_COL] is string description)
                Description = description;
            if (nodeValues[XML_CACHEINTERVAL_COL] is string interval && TimeSpan.TryParse(interval, CultureInfo.InvariantCulture, out TimeSpan cacheInterval))
                CacheInterval = cacheInterval;
            if (nodeValues[XML_CONVERTTOLOCAL_COL] is string convert && bool.TryParse(convert, out bool convertToLocal))
                ConvertToLocalTime = convertToLocal;
            if (nodeValues[XML_TIMEZONE_COL] is string timeZone)
                SetField(() => _timeZoneName = string.IsNullOrEmpty(timeZone) ? null : timeZone);

            bool external = nodeValues[XML_EXTERNAL_COL] is string externalText && bool.TryParse(externalText, out bool isExternal) && isExternal;
            if (external)
            {
                string connection = nodeValues[XML_CONNECTION_COL] as string;
                string command = nodeValues[XML_COMMAND_COL] as string;
                string adapterName = nodeValues[XML_DATAADAPTER_COL] as string;
                bool impersonate = nodeValues[XML_IMPERSONATE_COL] is string impersonateText && bool.TryParse(impersonateText, out bool value) && value;
                SetField(() =>
                {
                    _externalPersist = true;
                    _connection = connection;
                    _command = command;
                    _dataAdapterName = adapterName;
                    _impersonateUser = impersonate;
                    _schemaXml = null;
                    _dataXml = null;
                    DropTable();
                });
            }
            else if (nodeValues[XML_SCHEMA_COL] is string schemaXml)
            {
                string dataXml = nodeValues[XML_DATA_COL] as string;
                DataTable table = ReadTable(schemaXml, dataXml, Name);
                SetField(() =>
                {
                    _externalPersist = false;
                    lock (SyncTable)
                    {
                        SetTable(table, true);
                    }
                });
            }
        }

        internal override AFObject ImportNodeAdd(AFImportInfo importInfo, AFIdentity identity, string childName, Guid childID, IDictionary nodeValues)
        {
            if (childID == Guid.Empty)
                childID = AFObject.NewGuid(this, identity);

            switch (identity)
            {
                case AFIdentity.Unknown:
                    Load();
                    if (_extendedProperties == null)
                        _extendedProperties = new AFExtendedProperties(this);
                    AFExtendedProperty property = _extendedProperties.AddInternal(childID, childName, null, false);
                    property?.ImportNodeUpdate(importInfo, property.Name, nodeValues);
                    return property;
                case AFIdentity.CategoryTable:
                    return ImportAddReference(importInfo, identity, childName, Guid.Empty, null);
                default:
                    return null;
            }
        }

        internal override AFObject ImportAddReference(AFImportInfo importInfo, AFIdentity identity, string refName, Guid refID, AFReferenceType refType)
        {
            try
            {
                if (identity == AFIdentity.CategoryTable)
                {
                    AFCategory category = MyDatabase.TableCategories.FindItemInCollection(refName, refID, false, false);
                    if (category == null && importInfo.AllowCreate && importInfo.CreateCategories && !string.IsNullOrEmpty(refName))
                        category = MyDatabase.TableCategories.Add(refName);
                    if (category != null)
                        Categories.Add(category);
                    return category;
                }
            }
            catch (Exception e)
            {
                if (AFImportInfo.IsCatchableException(e))
                {
                    if (importInfo.RaiseProgressEvent(this, e, true))
                        return null;
                }
                else
                {
                    throw;
                }
            }
            return null;
        }

        internal override void ImportRemove(AFImportInfo importInfo, AFObject afobject)
        {
            switch (afobject.Identity)
            {
                case AFIdentity.CategoryTable:
                    Categories.Remove(afobject as AFCategory);
                    break;
                case AFIdentity.Unknown:
                    if (afobject is AFExtendedProperty property)
                        _extendedProperties?.Remove(property.Name);
                    break;
            }
        }

        #endregion
    }
}
