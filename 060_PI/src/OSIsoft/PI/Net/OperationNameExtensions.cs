/*
 * Maps each OperationName value to the OperationContext used to send it: the PI subsystem that
 * serves it, its RPC constant, two numeric arguments and an OperationType category from the
 * diagnostics namespace. Both tables are static and are built once, the first time the class is
 * touched; after that the code here only reads them. GetContext looks an operation up in the
 * context table, and IsPrimaryOperation checks a separate, smaller set, so neither answer depends
 * on the other. A new operation name needs an entry in the context table to be usable through
 * GetContext, and it joins the primary set only if it is added there as well.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using OSIsoft.PI.Resources;

namespace OSIsoft.PI.Net
{
    /// <summary>
    /// Static extension class, so callers write name.GetContext() or name.IsPrimaryOperation()
    /// directly on an OperationName value. Being internal, these lookups are visible only inside
    /// this assembly. All state lives in static readonly fields with initializers, so any exception
    /// thrown while building the tables surfaces as a TypeInitializationException on first use.
    /// After that, every later call into the class also fails for the rest of the process. A bad
    /// edit to either table therefore breaks every operation, not just the one that was edited.
    /// </summary>
    internal  static class OperationNameExtensions
    {
        /// <summary>
        /// Lookup table from operation name to context. The collection initializer calls Add for
        /// each pair, so a name listed twice throws ArgumentException during type initialization
        /// instead of silently replacing the first entry. Each entry names a subsystem, an RPC
        /// constant and a category: Read, GetStatistics, Create, Control, Subscribe, Unsubscribe or
        /// Write. All entries but the first pass 1 and 0 before the category, while
        /// arcrequestExpCalcGet uses an overload that takes only 1. arcDefineArchive and
        /// arcDefineArchive2 target PIarss2, whereas the other archive entries use PIarss, so check
        /// the subsystem when copying a neighbouring line.
        /// </summary>
        static readonly Dictionary<OperationName, OperationContext> _factory = new Dictionary<OperationName, OperationContext> 
                {
                    {OperationName.arcrequestExpCalcGet,              new OperationContext(PISubsystem.PIarss, RPC.Getannotations, 1, OSIsoft.PI.Diagnostics.OperationType.Read) },
                    {OperationName.arcrequestExpCalcBulkGet,          new OperationContext(PISubsystem.PIarss, RPC.Arcexpcalc, 1, 0, OSIsoft.PI.Diagnostics.OperationType.Read) },
                    {OperationName.arcrequestSummaryExprBulk,         new OperationContext(PISubsystem.PIarss, RPC.Arcexpsummaries, 1, 0, OSIsoft.PI.Diagnostics.OperationType.Read) },
                    {OperationName.arcrequestExpTime,                 new OperationContext(PISubsystem.PIarss, RPC.Arcexptime, 1, 0, OSIsoft.PI.Diagnostics.OperationType.Read) },
                    {OperationName.snaptTAbleGettabelStatistics,      new OperationContext(PISubsystem.PIsnapss, RPC.Getsnaptablestatistics, 1, 0, OSIsoft.PI.Diagnostics.OperationType.GetStatistics) },
                    {OperationName.EventArchiveGetTableStatistics,    new OperationContext(PISubsystem.PIsnapss, RPC.GetArchiveSetSnapTableStatistics, 1, 0, OSIsoft.PI.Diagnostics.OperationType.GetStatistics) },
                    {OperationName.arcservGetTableStatistics,         new OperationContext(PISubsystem.PIarss, RPC.GetArchiveTableStatistics, 1, 0, OSIsoft.PI.Diagnostics.OperationType.GetStatistics) },
                    {OperationName.updmgrServiceQuery2,               new OperationContext(PISubsystem.PIupdmgr, RPC.Query2, 1, 0, OSIsoft.PI.Diagnostics.OperationType.GetStatistics) },
                    {OperationName.ptGetpoints,                       new OperationContext(PISubsystem.PIptsdk, RPC.PIsystemdatabasequery, 1, 0, OSIsoft.PI.Diagnostics.OperationType.GetStatistics) },
                    {OperationName.ptGetpointsubsetdaabase,           new OperationContext(PISubsystem.PIptsdk, RPC.PISystemDatabase, 1, 0, OSIsoft.PI.Diagnostics.OperationType.GetStatistics) },
                    {OperationName.licmgrRegisterUser,                new OperationContext(PISubsystem.PIlicmgr, RPC.Registeruser, 1, 0, OSIsoft.PI.Diagnostics.OperationType.GetStatistics) },
                    {OperationName.licmgrUnregisterUser,              new OperationContext(PISubsystem.PIlicmgr, RPC.Unregisteruser, 1, 0, OSIsoft.PI.Diagnostics.OperationType.GetStatistics) },
                    {OperationName.licmgrReport,                      new OperationContext(PISubsystem.PIlicmgr, RPC.Report, 1, 0, OSIsoft.PI.Diagnostics.OperationType.GetStatistics) },
                    {OperationName.msggeloMessage,                    new OperationContext(PISubsystem.PImsg, RPC.Getmessages, 1, 0, OSIsoft.PI.Diagnostics.OperationType.GetStatistics) },
                    {OperationName.ptGetpointsWID,                    new OperationContext(PISubsystem.PIptsdk, RPC.Getpoints, 1, 0, OSIsoft.PI.Diagnostics.OperationType.Create) },
                    {OperationName.ptCreatePointsWID,                 new OperationContext(PISubsystem.PIptsdk, RPC.Createpoints, 1, 0, OSIsoft.PI.Diagnostics.OperationType.Create) },
                    {OperationName.ptCreatepoint2,                    new OperationContext(PISubsystem.PIptsdk, RPC.Createpoints2, 1, 0, OSIsoft.PI.Diagnostics.OperationType.Create) },
                    {OperationName.ptEditPointsWID,                   new OperationContext(PISubsystem.PIptsdk, RPC.Editpoints, 1, 0, OSIsoft.PI.Diagnostics.OperationType.Create) },
                    {OperationName.ptEditPoint2,                      new OperationContext(PISubsystem.PIptsdk, RPC.Editpoints2, 1, 0, OSIsoft.PI.Diagnostics.OperationType.Create) },
                    {OperationName.ptDeletePointsWID,                 new OperationContext(PISubsystem.PIptsdk, RPC.Deletepoints, 1, 0, OSIsoft.PI.Diagnostics.OperationType.Create) },
                    {OperationName.ptGetPointAttributes,              new OperationContext(PISubsystem.PIptsdk, RPC.Getpointattributesets, 1, 0, OSIsoft.PI.Diagnostics.OperationType.Create) },
                    {OperationName.ptGetPointClasses,                 new OperationContext(PISubsystem.PIptsdk, RPC.Getpointclasses , 1, 0, OSIsoft.PI.Diagnostics.OperationType.Create) },
                    {OperationName.arcServCacheControl,               new OperationContext(PISubsystem.PIarss, RPC.CacheControl, 1, 0, OSIsoft.PI.Diagnostics.OperationType.Control) },
                    {OperationName.snaptEndofStream,                  new OperationContext(PISubsystem.PIsnapss, RPC.GetEOS, 1, 0, OSIsoft.PI.Diagnostics.OperationType.Read) },
                    {OperationName.snaptCurrentValue,                 new OperationContext(PISubsystem.PIsnapss, RPC.Getsnap, 1, 0, OSIsoft.PI.Diagnostics.OperationType.Read) },
                    {OperationName.snaptCurrentValues,                new OperationContext(PISubsystem.PIsnapss, RPC.Getsnaps, 1, 0, OSIsoft.PI.Diagnostics.OperationType.Read) },
                    {OperationName.arcGetArcEvent,                    new OperationContext(PISubsystem.PIarss, RPC.Getarcevent, 1 ,0 , OSIsoft.PI.Diagnostics.OperationType.Read)},
                    {OperationName.arcGetArcEvents,                   new OperationContext(PISubsystem.PIarss, RPC.Getarcevents, 1 ,0, OSIsoft.PI.Diagnostics.OperationType.Read) },
                    {OperationName.arcGetArcEvenstPoints,             new OperationContext(PISubsystem.PIarss, RPC.GetarceventPoints, 1 ,0 , OSIsoft.PI.Diagnostics.OperationType.Read)},
                    {OperationName.arcexpfilter,                      new OperationContext(PISubsystem.PIarss, RPC.Arcexpfilter, 1, 0 , OSIsoft.PI.Diagnostics.OperationType.Read) },
                    {OperationName.arcserverGetArcPlotted,            new OperationContext(PISubsystem.PIarss, RPC.Getarcplotevents, 1, 0 , OSIsoft.PI.Diagnostics.OperationType.Read) },
                    {OperationName.arcSummaries,                      new OperationContext(PISubsystem.PIarss, RPC.Arcsummaries, 1, 0 , OSIsoft.PI.Diagnostics.OperationType.Read) },
                    {OperationName.arcfilSummaries,                   new OperationContext(PISubsystem.PIarss, RPC.Arcfilsummaries, 1, 0 , OSIsoft.PI.Diagnostics.OperationType.Read) },
                    {OperationName.arcBulkQuery,                      new OperationContext(PISubsystem.PIarss, RPC.ArcBulkQuery, 1, 0 , OSIsoft.PI.Diagnostics.OperationType.Read) },
                    {OperationName.arcBulkChunkFetch,                 new OperationContext(PISubsystem.PIarss, RPC.ArcBulkChunkFetch, 1, 0 , OSIsoft.PI.Diagnostics.OperationType.Read) },
                    {OperationName.arcGetArchiveFileList,             new OperationContext(PISubsystem.PIarss, RPC.Getarchivefilelist, 1, 0, OSIsoft.PI.Diagnostics.OperationType.GetStatistics) },
                    {OperationName.arcGetSetArchiveFileList,          new OperationContext(PISubsystem.PIarss, RPC.GetArcSetArchiveFileList, 1, 0, OSIsoft.PI.Diagnostics.OperationType.GetStatistics) },
                    {OperationName.arcServGetformat,                  new OperationContext(PISubsystem.PIarss, RPC.FormatInternal, 1, 0, OSIsoft.PI.Diagnostics.OperationType.GetStatistics) },
                    {OperationName.arcUndefineArchive,                new OperationContext(PISubsystem.PIarss, RPC.UndefineArchive, 1, 0, OSIsoft.PI.Diagnostics.OperationType.GetStatistics) },
                    {OperationName.arcDefineArchive,                  new OperationContext(PISubsystem.PIarss2, RPC.DefineArchive, 1, 0 , OSIsoft.PI.Diagnostics.OperationType.GetStatistics) },
                    {OperationName.arcDefineArchive2,                 new OperationContext(PISubsystem.PIarss2, RPC.DefineArchive2, 1, 0 , OSIsoft.PI.Diagnostics.OperationType.GetStatistics) },
                    {OperationName.arcAutoForceShift,                 new OperationContext(PISubsystem.PIarss, RPC.ForceArchiveShift, 1, 0, OSIsoft.PI.Diagnostics.OperationType.GetStatistics) },
                    {OperationName.arcStartArcBackup,                 new OperationContext(PISubsystem.PIarss, RPC.StartArchiveBackup, 1, 0, OSIsoft.PI.Diagnostics.OperationType.GetStatistics) },
                    {OperationName.arcEndArcBackup,                   new OperationContext(PISubsystem.PIarss, RPC.EndArchiveBackup, 1, 0, OSIsoft.PI.Diagnostics.OperationType.GetStatistics) },
                    {OperationName.arcFlushArchiveSets,               new OperationContext(PISubsystem.PIarss, RPC.FlushArchiveSets, 1, 0, OSIsoft.PI.Diagnostics.OperationType.GetStatistics) },
                    {OperationName.arcReprocessInsert,                new OperationContext(PISubsystem.PIarss, RPC.ArchiveReprocessing, 1, 0, OSIsoft.PI.Diagnostics.OperationType.GetStatistics)},
                    {OperationName.ptGetStateSets,                    new OperationContext(PISubsystem.PIptss, RPC.Getstatesets, 1, 0, OSIsoft.PI.Diagnostics.OperationType.GetStatistics) },
                    {OperationName.ptCreateEditStateSets,             new OperationContext(PISubsystem.PIptss, RPC.CreateorEditstatesets, 1, 0, OSIsoft.PI.Diagnostics.OperationType.GetStatistics)},
                    {OperationName.ptDeleteStateSet,                  new OperationContext(PISubsystem.PIptss, RPC.Deletestateset, 1, 0, OSIsoft.PI.Diagnostics.OperationType.GetStatistics)},
                    {OperationName.ptRenameStateSet,                  new OperationContext(PISubsystem.PIptss, RPC.Renamestateset, 1, 0, OSIsoft.PI.Diagnostics.OperationType.GetStatistics)},
                    {OperationName.updmgrServiceRegisterc,            new OperationContext(PISubsystem.PIupdmgr, RPC.Registerc, 1, 0, OSIsoft.PI.Diagnostics.OperationType.Subscribe) },
                    {OperationName.updmgrServiceRegisterc2,           new OperationContext(PISubsystem.PIupdmgr, RPC.Registerc2, 1, 0, OSIsoft.PI.Diagnostics.OperationType.Subscribe) },
                    {OperationName.updmgrServiceRegistercUID,         new OperationContext(PISubsystem.PIupdmgr, RPC.RegistercUID, 1, 0, OSIsoft.PI.Diagnostics.OperationType.Subscribe)},
                    {OperationName.updmgrServiceUnRegister,           new OperationContext(PISubsystem.PIupdmgr, RPC.Unregister, 1, 0, OSIsoft.PI.Diagnostics.OperationType.Unsubscribe) },
                    {OperationName.updmgrServiceUnRegister2,          new OperationContext(PISubsystem.PIupdmgr, RPC.Unregister2, 1, 0, OSIsoft.PI.Diagnostics.OperationType.Unsubscribe) },
                    {OperationName.updmgrServiceUnRegisterUID,        new OperationContext(PISubsystem.PIupdmgr, RPC.UnregistercUID, 1, 0, OSIsoft.PI.Diagnostics.OperationType.Unsubscribe) },
                    {OperationName.updmgrServiceUpdaterqst,           new OperationContext(PISubsystem.PIupdmgr, RPC.Updaterqst, 1, 0, OSIsoft.PI.Diagnostics.OperationType.Subscribe) },
                    {OperationName.updmgrServiceUpdaterqsts,          new OperationContext(PISubsystem.PIupdmgr, RPC.Updaterqsts, 1, 0, OSIsoft.PI.Diagnostics.OperationType.Subscribe) },
                    {OperationName.updmgrServiceUpdaterqsts2,         new OperationContext(PISubsystem.PIupdmgr, RPC.Updaterqsts2, 1, 0, OSIsoft.PI.Diagnostics.OperationType.Subscribe) },
                    {OperationName.updmgrServiceUpdaterqsts3,         new OperationContext(PISubsystem.PIupdmgr, RPC.Updaterqsts3, 1, 0, OSIsoft.PI.Diagnostics.OperationType.Subscribe) },
                    {OperationName.updmgrServiceCancelrqst,           new OperationContext(PISubsystem.PIupdmgr, RPC.Cancelrqst, 1, 0, OSIsoft.PI.Diagnostics.OperationType.Unsubscribe) },
                    {OperationName.updmgrServiceCancelrqsts,          new OperationContext(PISubsystem.PIupdmgr, RPC.Cancelrqsts, 1, 0, OSIsoft.PI.Diagnostics.OperationType.Unsubscribe) },
                    {OperationName.updmgrServiceGetEvents,            new OperationContext(PISubsystem.PIupdmgr, RPC.Getevents, 1, 0, OSIsoft.PI.Diagnostics.OperationType.Write)},
                    {OperationName.updmgrServiceGetEvents2,           new OperationContext(PISubsystem.PIupdmgr, RPC.Getevents2, 1, 0, OSIsoft.PI.Diagnostics.OperationType.Write) },
                    {OperationName.updmgrServiceGetData,              new OperationContext(PISubsystem.PIupdmgr, RPC.Getdata, 1, 0, OSIsoft.PI.Diagnostics.OperationType.Write) },
                    {OperationName.updmgrServiceGetConsumerSignups,   new OperationContext(PISubsystem.PIupdmgr, RPC.GetConsumerSignups, 1, 0, OSIsoft.PI.Diagnostics.OperationType.Subscribe) },
                    {OperationName.snaptSnapPostEventswid,            new OperationContext(PISubsystem.PIsnapss, RPC.Posteventswid, 1, 0, OSIsoft.PI.Diagnostics.OperationType.Control) },
                    {OperationName.snaptSnapPostEvents,               new OperationContext(PISubsystem.PIsnapss, RPC.Postevents, 1, 0, OSIsoft.PI.Diagnostics.OperationType.Control) },
                    {OperationName.ptesetDispatch,                    new OperationContext(PISubsystem.PIptss, RPC.PIGTDispatch, 1, 0, OSIsoft.PI.Diagnostics.OperationType.GetStatistics) },
                    {OperationName.usssAccessRegistryParms,           new OperationContext(PISubsystem.PIusss, RPC.AccessRegistryParameters, 1, 0, OSIsoft.PI.Diagnostics.OperationType.GetStatistics) },
                    {OperationName.bufferservconfig,                  new OperationContext(PISubsystem.PIbuffer, RPC.PIbufss_config, 1, 0, OSIsoft.PI.Diagnostics.OperationType.GetStatistics) },
                    {OperationName.bufferservgetcapabilities,         new OperationContext(PISubsystem.PIbuffer, RPC.PIbufss_getCapabilities, 1, 0, OSIsoft.PI.Diagnostics.OperationType.GetStatistics) },
                    {OperationName.bufferservgetstats,                new OperationContext(PISubsystem.PIbuffer, RPC.PIbufss_getstats, 1, 0, OSIsoft.PI.Diagnostics.OperationType.GetStatistics) },
                    {OperationName.bufferservdata,                    new OperationContext(PISubsystem.PIbuffer, RPC.BufferData, 1, 0, OSIsoft.PI.Diagnostics.OperationType.Control) },
                    {OperationName.bufferservheartbeat,               new OperationContext(PISubsystem.PIbuffer, RPC.BufferHeartBeat, 1, 0, OSIsoft.PI.Diagnostics.OperationType.GetStatistics) },
                    {OperationName.ussssearchuser,                    new OperationContext(PISubsystem.PIusss, RPC.SearchUser, 1, 0, OSIsoft.PI.Diagnostics.OperationType.GetStatistics) },
                    {OperationName.usssListUser,                      new OperationContext(PISubsystem.PIusss, RPC.ListUser, 1, 0, OSIsoft.PI.Diagnostics.OperationType.GetStatistics) },
                    {OperationName.usssAddUser,                       new OperationContext(PISubsystem.PIusss, RPC.AddUser, 1, 0, OSIsoft.PI.Diagnostics.OperationType.GetStatistics) },
                    {OperationName.usssEditUser,                      new OperationContext(PISubsystem.PIusss, RPC.EditUser, 1, 0, OSIsoft.PI.Diagnostics.OperationType.GetStatistics) },
                    {OperationName.usssEditUserName,                  new OperationContext(PISubsystem.PIusss, RPC.EditUsername, 1, 0, OSIsoft.PI.Diagnostics.OperationType.GetStatistics) },
                    {OperationName.usssEditUserPassword,              new OperationContext(PISubsystem.PIusss, RPC.EditUserPassword, 1, 0, OSIsoft.PI.Diagnostics.OperationType.GetStatistics) },
                    {OperationName.usssDeleteUser,                    new OperationContext(PISubsystem.PIusss, RPC.DeleteUser, 1, 0, OSIsoft.PI.Diagnostics.OperationType.GetStatistics) },
                    {OperationName.ussssearchgroup,                   new OperationContext(PISubsystem.PIusss, RPC.SearchGroup, 1, 0, OSIsoft.PI.Diagnostics.OperationType.GetStatistics) },
                    {OperationName.usssListGroup,                     new OperationContext(PISubsystem.PIusss, RPC.ListGroup, 1, 0, OSIsoft.PI.Diagnostics.OperationType.GetStatistics) },
                    {OperationName.usssAddGroup,                      new OperationContext(PISubsystem.PIusss, RPC.AddGroup, 1, 0, OSIsoft.PI.Diagnostics.OperationType.GetStatistics) },
                    {OperationName.usssEditGroup,                     new OperationContext(PISubsystem.PIusss, RPC.EditGroup, 1, 0, OSIsoft.PI.Diagnostics.OperationType.GetStatistics) },
                    {OperationName.usssEditGroupName,                 new OperationContext(PISubsystem.PIusss, RPC.EditGroupName, 1, 0, OSIsoft.PI.Diagnostics.OperationType.GetStatistics) },
                    {OperationName.usssDeleteGroup,                   new OperationContext(PISubsystem.PIusss, RPC.DeleteGroup, 1, 0, OSIsoft.PI.Diagnostics.OperationType.GetStatistics) },
                    {OperationName.ptesetGetPointSourceTable,         new OperationContext(PISubsystem.PIptss, RPC.PointSourceTable, 1, 0, OSIsoft.PI.Diagnostics.OperationType.GetStatistics) },
                    {OperationName.backupcommand,                     new OperationContext( PISubsystem.PIbackup, RPC.BackupCommand, 1, 0, OSIsoft.PI.Diagnostics.OperationType.GetStatistics )},
                    {OperationName.snapservRegUnregSource,            new OperationContext(PISubsystem.PIsnapss, RPC.RegUnregBufferedSource, 1, 0, OSIsoft.PI.Diagnostics.OperationType.GetStatistics) },
                    {OperationName.snapservPostBufferEvents,          new OperationContext(PISubsystem.PIsnapss, RPC.PostBufferedEvents, 1, 0, OSIsoft.PI.Diagnostics.OperationType.Control) },
                    {OperationName.ussssearchhealthdb,                new OperationContext(PISubsystem.PIusss, RPC.HealthIncidentDBRequest , 1, 0, OSIsoft.PI.Diagnostics.OperationType.GetStatistics) }
                };

        /// <summary>
        /// Names that IsPrimaryOperation reports as primary. These are the point create, edit and
        /// delete calls, the state set create-or-edit, rename and delete calls, and
        /// ptGetpointsubsetdaabase. All nine belong to PIptsdk or PIptss and also have an entry in
        /// _factory. Point and state set reads such as ptGetpoints, ptGetpointsWID,
        /// ptGetPointAttributes, ptGetPointClasses and ptGetStateSets are not listed, so they
        /// report false. Unlike the dictionary above, a duplicate here causes no error: HashSet.Add
        /// simply returns false for the second copy, and the set stays the same.
        /// </summary>
        private static readonly HashSet<OperationName> _primaryRPCs = new HashSet<OperationName>
                                                            {
                                                              OperationName.ptCreatePointsWID,
                                                              OperationName.ptCreatepoint2,
                                                              OperationName.ptEditPointsWID,
                                                              OperationName.ptEditPoint2,
                                                              OperationName.ptDeletePointsWID,
                                                              OperationName.ptCreateEditStateSets,
                                                              OperationName.ptRenameStateSet,
                                                              OperationName.ptDeleteStateSet,
                                                              OperationName.ptGetpointsubsetdaabase
                                                            };

        /// <summary>
        /// Returns the context registered for method in _factory. The table is not rebuilt or
        /// changed per call, so two calls with the same name give the same subsystem, RPC and
        /// category. For example, ptCreatepoint2.GetContext() yields subsystem PIptsdk, RPC
        /// Createpoints2, arguments 1 and 0, and category Create. The result depends only on the
        /// static table, never on connection state or on whether the name is primary.
        /// </summary>
        public static OperationContext GetContext(this OperationName method)
        {
            // The Dictionary indexer throws KeyNotFoundException for a name with no entry, for
            // example an OperationName value added to the type but not to this table; there is no
            // fallback context. Concurrent lookups need no lock only because nothing in this class
            // writes to _factory after initialization. Dictionary allows many simultaneous readers
            // while it is not modified, so any code that adds entries later would have to bring
            // its own synchronization.
            return _factory[method];
        }

        /// <summary>
        /// True only for names in _primaryRPCs; every other name gives false, including the many
        /// that do have a context in _factory. The check never consults _factory, so a name added
        /// only to _primaryRPCs would report true here while GetContext still threw
        /// KeyNotFoundException for it. Keep the two tables in step by hand when adding point or
        /// state set operations.
        /// </summary>
        public static bool IsPrimaryOperation(this OperationName operation)
        {
            // HashSet.Contains uses the default equality for OperationName and runs in constant
            // time on average, so the size of the set does not affect the cost per call. Example:
            // ptEditPoint2 returns true, while ptGetPointClasses, also a PIptsdk operation,
            // returns false.
            return _primaryRPCs.Contains(operation);
        }
    }
}
