/*
 * Builds a fixed catalog that maps each OperationName to an OperationContext describing the remote
 * call to make: the subsystem title, the method constant, a major and minor version, and the
 * connection type to use. The static constructor fills the catalog once, before the class is first
 * used. Callers fetch entries through Get, which returns the same shared instance for a given name
 * every time. Each instance also carries a Key string built from its method, title and major
 * version. All public constructors funnel into one private Initialize step, so every field is set
 * in a single place.
 */
namespace OSIsoft.PI.Net
{
    using OSIsoft.PI.Diagnostics;
    using OSIsoft.PI.Resources;

    using System;
    using System.Collections.Generic;

    using Local = OSIsoft.PI.Resources.Localizable;

    /// <summary>
    /// Wraps metadata and subsystem information for a given RPC invocation.
    /// </summary>
    public partial class OperationContext : ITraceContext
    {
        /********************************************************************/
        /**                                                                 */
        /** This is the master catalog of RPCs and their RPC-level */
        /** metadata -- it outlines:                              */
        /**   1. The Title (i.e., the PI Subsystem)              */
        /**   2. The Method (i.e., the RPC Constant)             */
        /**   3. The Version Numbers (i.e., the RPC Versions)    */
        /**   4. The Type (determines the appropriate            */
        /**                connection type for the operation)    */
        /**                                                      */
        /********************************************************************/
        private static Dictionary<OperationName, OperationContext> _index;

        /// <summary>
        /// Initializes static context information used to govern
        /// and structure message exchanges relative with subsystems.
        /// </summary>
        static OperationContext()
        {
            // Every entry below goes through Dictionary.Add, which throws on a repeated
            // OperationName. Since that would happen inside the static constructor, the type would
            // fail to initialize and every later use of OperationContext would throw, so each name
            // must be listed once. All entries use the four-argument constructor, so each catalog
            // entry has a minor version of 0.
            _index = new Dictionary<OperationName, OperationContext>();

            #region Archives
            // The Archives region groups entries by feature rather than by subsystem. Besides
            // PIarss it holds snapshot, update manager, point database, license and message
            // subsystem calls, and it mixes Http, Statless and Stateful connection types.
            _index.Add(OperationName.GetAnnotations,
                new OperationContext(PISubsystem.PIarss, RPC.Getannotations, 1, OperationType.Http));

            _index.Add(OperationName.GetExpressionCalculation,
                new OperationContext(PISubsystem.PIarss, RPC.Arcexpcalc, 1, OperationType.Http));

            _index.Add(OperationName.GetExpressionSummaries,
                new OperationContext(PISubsystem.PIarss, RPC.Arcexpsummaries, 1, OperationType.Http));

            _index.Add(OperationName.GetExpressionTime,
                new OperationContext(PISubsystem.PIarss, RPC.Arcexptime, 1, OperationType.Http));

            _index.Add(OperationName.GetSnapshotStatistics,
                new OperationContext(PISubsystem.PIsnapss, RPC.Getsnaptablestatistics, 1, OperationType.Statless));

            _index.Add(OperationName.GetArchiveStatistics,
                new OperationContext(PISubsystem.PIarss, RPC.GetArchiveTableStatistics, 1, OperationType.Statless));

            // GetUpdateManagerStatistics is the one Statless entry aimed at PIupdmgr; the other
            // update manager calls further down use WebSocket variants.
            _index.Add(OperationName.GetUpdateManagerStatistics,
                new OperationContext(PISubsystem.PIupdmgr, RPC.Query2, 1, OperationType.Statless));

            _index.Add(OperationName.QueryDatabase,
                new OperationContext(PISubsystem.PIptsdk, RPC.PIsystemdatabasequery, 1, OperationType.Statless));

            // Unlike its neighbours, this entry passes a string literal as the method rather than
            // an RPC constant. The literal ends up verbatim in Method and at the front of the Key:
            // "PISystemDatabase|", then the PIptsdk title, then "|1".
            _index.Add(OperationName.AccessSystemDatabase,
                new OperationContext(PISubsystem.PIptsdk, "PISystemDatabase", 1, OperationType.Statless));

            _index.Add(OperationName.RegisterUser,
                new OperationContext(PISubsystem.PIlicmgr, RPC.Registeruser, 1, OperationType.Statless));

            _index.Add(OperationName.UnregisterUser,
                new OperationContext(PISubsystem.PIlicmgr, RPC.Unregisteruser, 1, OperationType.Statless));

            _index.Add(OperationName.GetLicenseReport,
                new OperationContext(PISubsystem.PIlicmgr, RPC.Report, 1, OperationType.Statless));

            _index.Add(OperationName.GetMessages,
                new OperationContext(PISubsystem.PImsg, RPC.Getmessages, 1, OperationType.Statless));

            // The point definition calls from here through GetPointClasses are the only entries in
            // the catalog marked Stateful.
            _index.Add(OperationName.GetPoints,
                new OperationContext(PISubsystem.PIptsdk, RPC.Getpoints, 1, OperationType.Stateful));

            _index.Add(OperationName.CreatePoints,
                new OperationContext(PISubsystem.PIptsdk, RPC.Createpoints, 1, OperationType.Stateful));

            // CreatePoints2 and EditPoints2 use their own method constants while keeping major
            // version 1. They therefore differ from CreatePoints and EditPoints in the method part
            // of the Key, not in its version part.
            _index.Add(OperationName.CreatePoints2,
                new OperationContext(PISubsystem.PIptsdk, RPC.Createpoints2, 1, OperationType.Stateful));

            _index.Add(OperationName.EditPoints,
                new OperationContext(PISubsystem.PIptsdk, RPC.Editpoints, 1, OperationType.Stateful));

            _index.Add(OperationName.EditPoints2,
                new OperationContext(PISubsystem.PIptsdk, RPC.Editpoints2, 1, OperationType.Stateful));

            _index.Add(OperationName.DeletePoints,
                new OperationContext(PISubsystem.PIptsdk, RPC.Deletepoints, 1, OperationType.Stateful));

            _index.Add(OperationName.GetPointAttributeSets,
                new OperationContext(PISubsystem.PIptsdk, RPC.Getpointattributesets, 1, OperationType.Stateful));

            _index.Add(OperationName.GetPointClasses,
                new OperationContext(PISubsystem.PIptsdk, RPC.Getpointclasses, 1, OperationType.Stateful));

            // The event reads from here through GetArcBulkQueryChunk all use plain Http. They read
            // snapshot data from PIsnapss and archived data from PIarss.
            _index.Add(OperationName.GetEndOfStreamEvents,
                new OperationContext(PISubsystem.PIsnapss, RPC.GetEOS, 1, OperationType.Http));

            _index.Add(OperationName.GetSnapshotEvent,
                new OperationContext(PISubsystem.PIsnapss, RPC.Getsnap, 1, OperationType.Http));

            _index.Add(OperationName.GetSnapshotEvents,
                new OperationContext(PISubsystem.PIsnapss, RPC.Getsnaps, 1, OperationType.Http));

            _index.Add(OperationName.GetPointEvent,
                new OperationContext(PISubsystem.PIarss, RPC.Getarcevent, 1, OperationType.Http));

            _index.Add(OperationName.GetPointEvents,
                new OperationContext(PISubsystem.PIarss, RPC.Getarcevents, 1, OperationType.Http));

            _index.Add(OperationName.GetPointsEvent,
                new OperationContext(PISubsystem.PIarss, RPC.GetarceventPoints, 1, OperationType.Http));

            _index.Add(OperationName.GetFilteredEvents,
                new OperationContext(PISubsystem.PIarss, RPC.Arcexpfilter, 1, OperationType.Http));

            _index.Add(OperationName.GetPlotValues,
                new OperationContext(PISubsystem.PIarss, RPC.Getarcplotevents, 1, OperationType.Http));

            _index.Add(OperationName.GetArchiveSummaries,
                new OperationContext(PISubsystem.PIarss, RPC.Arcsummaries, 1, OperationType.Http));

            _index.Add(OperationName.GetFilteredSummaries,
                new OperationContext(PISubsystem.PIarss, RPC.Arcfilsummaries, 1, OperationType.Http));

            _index.Add(OperationName.GetArcBulkQuery,
                new OperationContext(PISubsystem.PIarss, RPC.ArcBulkQuery, 1, OperationType.Http));

            _index.Add(OperationName.GetArcBulkQueryChunk,
                new OperationContext(PISubsystem.PIarss, RPC.ArcBulkChunkFetch, 1, OperationType.Http));

            // The archive file and maintenance calls from here through FlushArchiveSets all use
            // Statless connections.
            _index.Add(OperationName.GetArchiveFileList,
                new OperationContext(PISubsystem.PIarss, RPC.Getarchivefilelist, 1, OperationType.Statless));

            _index.Add(OperationName.GetArchiveFileListArcSet,
                new OperationContext(PISubsystem.PIarss, RPC.GetArcSetArchiveFileList, 1, OperationType.Statless));

            _index.Add(OperationName.GetArchiveHeader,
                new OperationContext(PISubsystem.PIarss, RPC.FormatInternal, 1, OperationType.Statless));

            _index.Add(OperationName.UnregisterArchive,
                new OperationContext(PISubsystem.PIarss, RPC.UndefineArchive, 1, OperationType.Statless));

            // RegisterArchive and RegisterArchive2 target PIarss2, while UnregisterArchive and the
            // other archive management calls in this region target PIarss.
            _index.Add(OperationName.RegisterArchive,
                new OperationContext(PISubsystem.PIarss2, RPC.DefineArchive, 1, OperationType.Statless));

            _index.Add(OperationName.RegisterArchive2,
                new OperationContext(PISubsystem.PIarss2, RPC.DefineArchive2, 1, OperationType.Statless));

            _index.Add(OperationName.ForceArchiveShift,
                new OperationContext(PISubsystem.PIarss, RPC.ForceArchiveShift, 1, OperationType.Statless));

            _index.Add(OperationName.StartArchiveBackup,
                new OperationContext(PISubsystem.PIarss, RPC.StartArchiveBackup, 1, OperationType.Statless));

            _index.Add(OperationName.EndArchiveBackup,
                new OperationContext(PISubsystem.PIarss, RPC.EndArchiveBackup, 1, OperationType.Statless));

            _index.Add(OperationName.FlushArchiveSets,
                new OperationContext(PISubsystem.PIarss, RPC.FlushArchiveSets, 1, OperationType.Statless));
            #endregion

            #region Update Manager
            // RegisterConsumer and RegisterConsumer2 share the Registerc method and differ only by
            // major version, 1 versus 2. That keeps their Keys distinct: the Registerc value, then
            // the PIupdmgr title, then 1 or 2. UnregisterConsumer and UnregisterConsumer2 follow
            // the same pattern, and these two pairs are the only entries with a major version
            // other than 1.
            _index.Add(OperationName.RegisterConsumer,
                new OperationContext(PISubsystem.PIupdmgr, RPC.Registerc, 1, OperationType.WebSocket));

            _index.Add(OperationName.RegisterConsumer2,
                new OperationContext(PISubsystem.PIupdmgr, RPC.Registerc, 2, OperationType.WebSocket));

            _index.Add(OperationName.UnregisterConsumer,
                new OperationContext(PISubsystem.PIupdmgr, RPC.Unregister, 1, OperationType.WebSocketStateless));

            _index.Add(OperationName.UnregisterConsumer2,
                new OperationContext(PISubsystem.PIupdmgr, RPC.Unregister, 2, OperationType.WebSocketStateless));

            // RequestUpdates2 and RequestUpdates3 work differently from the consumer pairs. Each
            // has its own method constant and stays at major version 1.
            _index.Add(OperationName.RequestUpdates,
                new OperationContext(PISubsystem.PIupdmgr, RPC.Updaterqsts, 1, OperationType.WebSocket));

            _index.Add(OperationName.RequestUpdates2,
                new OperationContext(PISubsystem.PIupdmgr, RPC.Updaterqsts2, 1, OperationType.WebSocket));

            _index.Add(OperationName.RequestUpdates3,
                new OperationContext(PISubsystem.PIupdmgr, RPC.Updaterqsts3, 1, OperationType.WebSocket));

            _index.Add(OperationName.CancelUpdates,
                new OperationContext(PISubsystem.PIupdmgr, RPC.Cancelrqsts, 1, OperationType.WebSocketStateless));

            // GetUpdates is the only entry using WebSocketWithRedirect. Registration and update
            // requests use WebSocket, while unregistering and cancelling use WebSocketStateless.
            _index.Add(OperationName.GetUpdates,
                new OperationContext(PISubsystem.PIupdmgr, RPC.Getevents, 1, OperationType.WebSocketWithRedirect));

            // AddSnapshots and ReplaceSpecificEvent sit in the Update Manager region but address
            // PIsnapss, and both post their data with HttpPost.
            _index.Add(OperationName.AddSnapshots,
                new OperationContext(PISubsystem.PIsnapss, RPC.Posteventswid, 1, OperationType.HttpPost));

            _index.Add(OperationName.ReplaceSpecificEvent,
                new OperationContext(PISubsystem.PIsnapss, RPC.Postevents, 1, OperationType.HttpPost));
            #endregion

            #region State Tables
            // Every State Tables entry goes to PIptss over a Statless connection.
            _index.Add(OperationName.PIGTAccess,
                new OperationContext(PISubsystem.PIptss, RPC.PIGTDispatch, 1, OperationType.Statless));

            _index.Add(OperationName.GetStateSets,
                new OperationContext(PISubsystem.PIptss, RPC.Getstatesets, 1, OperationType.Statless));

            _index.Add(OperationName.CreateStateSets,
                new OperationContext(PISubsystem.PIptss, RPC.CreateorEditstatesets, 1, OperationType.Statless));

            _index.Add(OperationName.DeleteStateSet,
                new OperationContext(PISubsystem.PIptss, RPC.Deletestateset, 1, OperationType.Statless));

            _index.Add(OperationName.RenameStateSet,
                new OperationContext(PISubsystem.PIptss, RPC.Renamestateset, 1, OperationType.Statless));
            #endregion

            #region SDK
            // The SDK region's only entry addresses PIusss, the same subsystem used by the user
            // and group calls under Security.
            _index.Add(OperationName.AccessRegistryParameters,
                new OperationContext(PISubsystem.PIusss, RPC.AccessRegistryParameters, 1, OperationType.Statless));
            #endregion

            #region Network Buffering
            _index.Add(OperationName.BufssConfig,
                new OperationContext(PISubsystem.PIbuffer, RPC.PIbufss_config, 1, OperationType.Statless));

            _index.Add(OperationName.BufssCapabilities,
                new OperationContext(PISubsystem.PIbuffer, RPC.PIbufss_getCapabilities, 1, OperationType.Statless));

            _index.Add(OperationName.BufssStatistics,
                new OperationContext(PISubsystem.PIbuffer, RPC.PIbufss_getstats, 1, OperationType.Statless));

            // BufferData is the only Network Buffering entry that uses HttpPost; the
            // configuration, capability and statistics calls above it use Statless.
            _index.Add(OperationName.BufferData,
                new OperationContext(PISubsystem.PIbuffer, RPC.BufferData, 1, OperationType.HttpPost));
            #endregion

            #region Security
            _index.Add(OperationName.SearchUser,
                new OperationContext(PISubsystem.PIusss, RPC.SearchUser, 1, OperationType.Statless));

            _index.Add(OperationName.ListUser,
                new OperationContext(PISubsystem.PIusss, RPC.ListUser, 1, OperationType.Statless));

            _index.Add(OperationName.AddUser,
                new OperationContext(PISubsystem.PIusss, RPC.AddUser, 1, OperationType.Statless));

            _index.Add(OperationName.EditUser,
                new OperationContext(PISubsystem.PIusss, RPC.EditUser, 1, OperationType.Statless));

            _index.Add(OperationName.EditUsername,
                new OperationContext(PISubsystem.PIusss, RPC.EditUsername, 1, OperationType.Statless));

            _index.Add(OperationName.EditUserPassword,
                new OperationContext(PISubsystem.PIusss, RPC.EditUserPassword, 1, OperationType.Statless));

            _index.Add(OperationName.DeleteUser,
                new OperationContext(PISubsystem.PIusss, RPC.DeleteUser, 1, OperationType.Statless));

            _index.Add(OperationName.SearchGroup,
                new OperationContext(PISubsystem.PIusss, RPC.SearchGroup, 1, OperationType.Statless));

            _index.Add(OperationName.ListGroup,
                new OperationContext(PISubsystem.PIusss, RPC.ListGroup, 1, OperationType.Statless));

            _index.Add(OperationName.AddGroup,
                new OperationContext(PISubsystem.PIusss, RPC.AddGroup, 1, OperationType.Statless));

            _index.Add(OperationName.EditGroup,
                new OperationContext(PISubsystem.PIusss, RPC.EditGroup, 1, OperationType.Statless));

            _index.Add(OperationName.EditGroupName,
                new OperationContext(PISubsystem.PIusss, RPC.EditGroupName, 1, OperationType.Statless));

            _index.Add(OperationName.DeleteGroup,
                new OperationContext(PISubsystem.PIusss, RPC.DeleteGroup, 1, OperationType.Statless));

            // PointSourceTable is listed under Security but goes to PIptss, the subsystem used by
            // the State Tables entries.
            _index.Add(OperationName.PointSourceTable,
                new OperationContext(PISubsystem.PIptss, RPC.PointSourceTable, 1, OperationType.Statless));
            #endregion

            // The last three entries sit outside any region. Of them, RegUnregBufferedSource and
            // PostBufferedEvents both address PIsnapss, but the first uses a Statless connection
            // while the second posts over HttpPost.
            _index.Add(OperationName.BackupCommand, 
                new OperationContext(PISubsystem.PIbackup, RPC.BackupCommand, 1, OperationType.Statless));

            _index.Add(OperationName.RegUnregBufferedSource,
                new OperationContext(PISubsystem.PIsnapss, RPC.RegUnregBufferedSource, 1, OperationType.Statless));

            _index.Add(OperationName.PostBufferedEvents,
                new OperationContext(PISubsystem.PIsnapss, RPC.PostBufferedEvents, 1, OperationType.HttpPost));
        }

        /// <summary>
        /// Initializes a context object with the supplied expectations of an RPC.
        /// </summary> 
        public OperationContext(string title, string method, ushort majorVersion, ushort minorVersion, OperationType type)
        {
            // Every constructor overload ends here, so title, method, versions, Key and type are
            // all set together. The four-argument overload supplies 0 for the minor version, and
            // the three-argument overload supplies 1 for the major version and 0 for the minor.
            Initialize(title, method, majorVersion, minorVersion, type);
        }

        /// <summary>
        /// Initializes a context object with the supplied expectations of an RPC.
        /// </summary>
        public OperationContext(string title, string method, ushort majorVersion, OperationType type) : this(title, method, majorVersion, 0, type) {}

        /// <summary>
        /// Initializes a context object with the supplied expectations of an RPC.
        /// </summary>
        public OperationContext(string title, string method, OperationType type) : this(title, method, 1, 0, type) {}

        /// <summary>
        /// Retrieves an operation context from the static index.
        /// </summary>
        public static OperationContext Get(OperationName name)
        {
            OperationContext context = null;
            // Lookup is by OperationName only. An unregistered name raises ArgumentException with
            // the localized RPCNotDefined text rather than returning null, so a caller never
            // receives a null context from this method. A found entry is the single instance
            // created in the static constructor, shared by every caller that asks for that name.
            if (!_index.TryGetValue(name, out context))
            {
                throw new ArgumentException(Local.RPCNotDefined);
            }
            return context;
        }

        /// <summary>
        /// A string value of the operation that should be spoken.
        /// </summary>
        public string Title
        {
            get { return _title; }
        }
        /// <summary>
        /// A machine value of the operation that should be spoken.
        /// </summary>
        public string Method
        {
            get { return _method; }
        }
        /// <summary>
        /// A supplemental handshake value that to be spoken in conjuction with the RPC.
        /// </summary>
        public ushort MajorVersion
        {
            get { return _majorVersion; }
        }
        /// <summary>
        /// A supplemental handshake value that to be spoken in conjuction with the RPC.
        /// </summary>
        public ushort MinorVersion
        {
            get { return _minorVersion; }
        }
        /// <summary>
        /// The key to the context information based on PI Message structure.
        /// </summary>
        public virtual string Key
        {
            // Key is virtual, so a derived class can report a value other than the one Initialize
            // stored.
            get { return _key; }
        }
        /// <summary>
        /// Notifies the RPC's associated protocol type.
        /// </summary>
        public virtual OperationType Type
        {
            // Type is virtual as well, so a derived class can override the connection type
            // recorded in the catalog entry.
            get { return _type; }
        }

        /// <summary>
        /// Among the members in this class, these fields are written only by Initialize, and the
        /// properties above expose them without setters.
        /// </summary>
        private string _title;
        private string _method;
        private ushort _majorVersion;
        private ushort _minorVersion;
        private string _key;
        private OperationType _type;

        private void Initialize(string title, string method, ushort majorVersion, ushort minorVersion, OperationType type)
        {
            _title = title;
            _method = method;
            _majorVersion = majorVersion;
            _minorVersion = minorVersion;
            // The format arguments are placed out of order, so the Key reads method, then title,
            // then major version, separated by pipes. With method m, title t and major version 2,
            // it gives m|t|2. The minor version is left out, so two contexts that differ only in
            // minor version share a Key. A null title formats as an empty slot, giving m||2.
            _key = string.Format("{1}|{0}|{2}", title, method, majorVersion);
            _type = type;
        }
    }
}
