/*
 * Declares the server calls this library makes, which Events.Write reaches through
 * ServiceOperationFactory.Operations. Each method takes an OperationHandle first. Events.Write
 * reads the outcome from that handle's Error and Status after the call. Events.WriteAsync passes
 * an AsyncOperationHandle, awaits it when IsAwaitable, and only then reads the statuses. Inputs
 * use the concrete VariantTable, VariantTableTable and Int32Array types, while most table results
 * come back through out parameters typed as the IDisposable IVariantTable and IVariantTableTable
 * interfaces. Events.Write disposes the Int32Array it receives itself.
 */
using System;
using OSIsoft.PI.Net.Core;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.Security;

namespace OSIsoft.PI.Net
{
    /// <summary>
    /// Internal, so only code in this assembly can implement or call it.
    /// </summary>
    internal interface IServiceOperation
    {
        /// <summary>
        /// query is a table of tables, attributes is a flat table, and allAttributes is a separate
        /// flag beside it. count is ref, so the caller must set it before the call and read it
        /// again afterwards. It travels with bookmark, the same pairing GetMessages uses with
        /// blockCount.
        /// </summary>
        void GetPoints(
            OperationHandle handle, 
            VariantTableTable query, 
            VariantTable attributes,
            Boolean allAttributes, 
            Bookmark bookmark, 
            ref Int32 count, 
            out IVariantTableTable results
        );
        
        /// <summary>
        /// Same signature as EditPoints: definitions go in and a table of tables comes out, with
        /// checkonly as the only flag. Calling code can therefore switch between creating and
        /// editing by choosing the method alone.
        /// </summary>
        void CreatePoints(
            OperationHandle handle, 
            VariantTableTable pointDefinitions, 
            Boolean checkonly, 
            out IVariantTableTable results
        );
        
        void EditPoints(
            OperationHandle handle, 
            VariantTableTable pointDefinitions, 
            Boolean checkonly, 
            out IVariantTableTable results
        );
        
        /// <summary>
        /// Unlike CreatePoints and EditPoints, both the tag list and the result are flat tables,
        /// and there is no checkonly flag.
        /// </summary>
        void DeletePoints(
            OperationHandle handle, 
            VariantTable tags, 
            out IVariantTable results
        );
        
        /// <summary>
        /// Returns two doubles through out parameters rather than a table. intervalCount is the
        /// only integer input beside the time range and the expression.
        /// </summary>
        void GetExpressionTime(
            OperationHandle handle, 
            DateTime startTime, 
            DateTime endTime, 
            String expression, 
            Int32 intervalCount, 
            out Double matchTime, 
            out Double percentGood
        );
        
        /// <summary>
        /// GetPointAttributeSets and GetPointClasses share one shape: a mask string and two flags
        /// go in, and a table of tables comes out. Only the name of the first flag differs.
        /// </summary>
        void GetPointAttributeSets(
            OperationHandle handle, 
            String mask, 
            Boolean namesonly, 
            Boolean editableonly, 
            out IVariantTableTable results
        );
        
        void GetPointClasses(
            OperationHandle handle, 
            String mask, 
            Boolean infoonly, 
            Boolean editableonly, 
            out IVariantTableTable results
        );
        
        /// <summary>
        /// The table is picked by PITableType and the action by PITableOperation. Input and result
        /// are both flat tables.
        /// </summary>
        void AccessPIGTable(
            OperationHandle handle, 
            PITableType table, 
            PITableOperation operation, 
            VariantTable input, 
            out IVariantTable results
        );
        
        void GetStateSets(
            OperationHandle handle, 
            String mask, 
            Boolean infoOnly, 
            out IVariantTableTable results
        );
        
        /// <summary>
        /// One method serves both cases, chosen by edit. The result is a table of tables, the same
        /// shape GetStateSets returns.
        /// </summary>
        void ChangeStateSets(
            OperationHandle handle, 
            VariantTableTable setDefinitions, 
            Boolean edit, 
            out IVariantTableTable results
        );
        
        void DeleteStateSet(
            OperationHandle handle, 
            String setName
        );
        
        /// <summary>
        /// Takes the new name before the old one, the reverse of RenameUser and RenameGroup, which
        /// take the existing name first. Swapped arguments still compile because both are strings.
        /// </summary>
        void RenameStateSet(
            OperationHandle handle, 
            String newSetName, 
            String oldSetName
        );
        
        /// <summary>
        /// Its userID and key outputs have the same types as the pair GetLicenseReport and
        /// UnregisterUser take. message is a third, separate output.
        /// </summary>
        void RegisterUser(
            OperationHandle handle, 
            String userName, 
            String userVersion, 
            out Int32 userID, 
            out Blob key, 
            out String message
        );
        
        void GetLicenseReport(
            OperationHandle handle, 
            Int32 userID, 
            Blob key, 
            VariantTable specification, 
            out IVariantTableTable report
        );
        
        void UnregisterUser(
            OperationHandle handle, 
            Int32 userID, 
            Blob key
        );
        
        /// <summary>
        /// blockCount is ref like count in GetPoints. The caller initializes it and the call may
        /// change it, so read it again afterwards.
        /// </summary>
        void GetMessages(
            OperationHandle handle, 
            VariantTable query, 
            Bookmark bookMark, 
            ref Int32 blockCount, 
            out IVariantTableTable results
        );
        
        /// <summary>
        /// Events.Write and WriteAsync call this, dispose statuses afterwards, and hand them with
        /// the event list to OperationStatus. The Events argument builds its native array through
        /// Pointer on first use, and any Add or MoveTo disposes it. Changing the list while the
        /// call runs therefore disposes an array the call may be using.
        /// </summary>
        void AddSnapshots(
            OperationHandle handle, 
            Events events, 
            out Int32Array statuses
        );
        
        /// <summary>
        /// Returns statuses in an Int32Array like AddSnapshots, but takes one
        /// ReplaceSpecificEventPackage instead of an Events list.
        /// </summary>
        void ReplaceSpecificEvent(
            OperationHandle handle, 
            ReplaceSpecificEventPackage package, 
            out Int32Array statuses
        );
        
        /// <summary>
        /// Has no out parameter, so its outcome is read from the handle alone. parameters and
        /// supportingParameters travel beside the events.
        /// </summary>
        void BufferData(
            OperationHandle handle, 
            Events events, 
            BufferDataParameters parameters, 
            VariantTable supportingParameters
        );
        
        void DatabaseQuery(
            OperationHandle handle, 
            VariantTableTable query, 
            out IVariantTableTable result
        );
        
        /// <summary>
        /// The four subsystem calls each take a Subsystem value. SubsystemQuery and
        /// GetSubsystemStatistics return flat tables. GetSubsystemInfo returns a table of tables
        /// from options and query. GetSubsystemThreadInfo also takes a ThreadControlAction.
        /// </summary>
        void SubsystemQuery(
            OperationHandle handle, 
            Subsystem subsystem, 
            out IVariantTable result
        );
        
        void GetSubsystemInfo(
            OperationHandle handle, 
            Subsystem subsystem, 
            SubsystemQueryOptions options, 
            VariantTableTable query,
            out IVariantTableTable result
        );
        
        void GetSubsystemStatistics(
            OperationHandle handle, 
            Subsystem subsystem, 
            out IVariantTable result
        );
        
        void GetSubsystemThreadInfo(
            OperationHandle handle, 
            Subsystem subsystem, 
            ThreadControlAction action, 
            out IVariantTable results
        );
        
        void GetUpdateManagerStatistics(
            OperationHandle handle, 
            VariantTable query, 
            out IVariantTable result
        );
        
        void GetTimeZone(
            OperationHandle handle, 
            out ITimeZoneInfo timezone
        );
        
        /// <summary>
        /// Same signature as GetTime; both return only a DateTime, so the method chosen is the only
        /// difference.
        /// </summary>
        void GetCoarseTime(
            OperationHandle handle, 
            out DateTime time
        );
        
        void GetTime(
            OperationHandle handle, 
            out DateTime time
        );
        
        /// <summary>
        /// This overload has no archiveSet. The next one takes it as an Int32 and returns the same
        /// three outputs.
        /// </summary>
        void GetArchiveFileList(
            OperationHandle handle, 
            out IReadOnlyList<String> archives, 
            out DateTime nextShiftTime, 
            out String targetArchive
        );
        
        void GetArchiveFileList(
            OperationHandle handle, 
            Int32 archiveSet, 
            out IReadOnlyList<String> archives, 
            out DateTime nextShiftTime, 
            out String targetArchive
        );
        
        void GetArchiveHeader(
            OperationHandle handle, 
            Int32 fileId, 
            VariantTable query, 
            out IVariantTable result
        );
        
        void UnregisterArchive(
            OperationHandle handle, 
            String archivePath
        );
        
        /// <summary>
        /// Two forms exist. This one gives creation options and a time range directly, while the
        /// next passes the archive settings as a table.
        /// </summary>
        void RegisterArchive(
            OperationHandle handle, 
            String archivePath, 
            PIArchiveCreateOptions flag, 
            DateTime startTime,
            DateTime endTime 
        );
        
        void RegisterArchive(
            OperationHandle handle, 
            String archivePath, 
            VariantTable archiveAttributes
        );
        
        /// <summary>
        /// ForceArchiveShift, EndArchiveBackup and FlushArchiveSets take only the handle, so
        /// nothing in their signatures ties them to an earlier call. StartArchiveBackup adds a
        /// count of archives and a path.
        /// </summary>
        void ForceArchiveShift(
            OperationHandle handle
        );
        
        void StartArchiveBackup(
            OperationHandle handle, 
            Int32 numberOfArchives, 
            String archivePath
        );
        
        void EndArchiveBackup(
            OperationHandle handle
        );
        
        void FlushArchiveSets(
            OperationHandle handle
        );
        
        void ArchiveReprocessing(
            OperationHandle handle, 
            VariantTable vIn, 
            out IVariantTable vOut
        );
        
        /// <summary>
        /// The two overloads differ only in the type of the out result: a table of tables here, a
        /// flat table in the next. The compiler picks one by the declared type of the variable
        /// passed.
        /// </summary>
        void GetNetManagerStatistics(
            OperationHandle handle, 
            out IVariantTableTable result
        );
        
        void GetNetManagerStatistics(
            OperationHandle handle, 
            out IVariantTable result
        );
        
        /// <summary>
        /// Uses PITableAction, as PointSourceTableSend and PointSourceTableGet do. Here one call
        /// carries both the input and the result.
        /// </summary>
        void AccessSystemDatabase(
            OperationHandle handle, 
            PITableAction action, 
            VariantTableTable input, 
            out IVariantTableTable result
        );
        
        /// <summary>
        /// The get form returns the security table as an IVariantTableTable.
        /// SetDatabaseSecurityTable takes updates as a concrete VariantTableTable and reports only
        /// through the handle.
        /// </summary>
        void GetDatabaseSecurityTable(
            OperationHandle handle, 
            out IVariantTableTable result
        );
        
        void SetDatabaseSecurityTable(
            OperationHandle handle, 
            VariantTableTable tableUpdates
        );
        
        /// <summary>
        /// BufssCapabilities, BufssConfig and GetBufssStats each return a flat table. BufssConfig
        /// alone also takes an Int32 mode beside its input table.
        /// </summary>
        void BufssCapabilities(
            OperationHandle handle, 
            out IVariantTable capabilities
        );
        
        void BufssConfig(
            OperationHandle handle, 
            Int32 mode, 
            VariantTable vIn, 
            out IVariantTable vOut
        );
        
        void GetBufssStats(
            OperationHandle handle, 
            VariantTable query, 
            out IVariantTable results
        );
        
        /// <summary>
        /// Returns a Boolean instead of reporting only through the handle, as
        /// BufferedSourceKeepAlive also does.
        /// </summary>
        Boolean TrySendBufferHeartBeat(
            OperationHandle handle
        );
        
        /// <summary>
        /// Produces the registrationID that UnregisterBufferedSource, BufferedSourceKeepAlive and
        /// PostBufferedEvents take. The first two also take a processName, while PostBufferedEvents
        /// takes the ID alone.
        /// </summary>
        void RegisterBufferedSource(
            OperationHandle handle, 
            Guid bufferID, 
            String processName, 
            out UInt32 registrationID
        );
        
        void UnregisterBufferedSource(
            OperationHandle handle, 
            String processName, 
            UInt32 registrationID
        );
        
        Boolean BufferedSourceKeepAlive(
            OperationHandle handle, 
            String processName, 
            UInt32 registrationID
        );
        
        /// <summary>
        /// Returns both a statuses array and a result table. events is the same Events type
        /// AddSnapshots takes, with the same lazily built native array.
        /// </summary>
        void PostBufferedEvents(
            OperationHandle handle, 
            UInt32 registrationID, 
            Events events, 
            out Int32Array statuses, 
            out IVariantTable results
        );
        
        /// <summary>
        /// Has no out parameter. Beside the handle, queryAndResults is the only argument that can
        /// carry data back.
        /// </summary>
        void AccessRegistryParameters(
            OperationHandle handle, 
            PIAccessRegistryParametersMode mode, 
            VariantTableTable queryAndResults
        );
        
        /// <summary>
        /// Returns groups as a mutable IList, whereas ListGroup returns its users as an
        /// IReadOnlyList. AddUser and EditUser take groups as an IList too.
        /// </summary>
        void ListUser(
            OperationHandle handle, 
            String user, 
            out String description, 
            out IList<String> groups, 
            out String context
        );
        
        void SearchUsers(
            OperationHandle handle, 
            String wildcard, 
            out IReadOnlyList<String> users
        );
        
        /// <summary>
        /// Takes the password as a SecureString. EditUser has no password parameter, so within this
        /// interface only ChangeUserPassword changes one, and it needs the existing password as
        /// well.
        /// </summary>
        void AddUser(
            OperationHandle handle, 
            String user, 
            String description, 
            SecureString password, 
            IList<String> groups, 
            String context
        );
        
        void EditUser(
            OperationHandle handle, 
            String user, 
            String description, 
            IList<String> groups, 
            String context
        );
        
        void RenameUser(
            OperationHandle handle, 
            String existingUser, 
            String newUser
        );
        
        void ChangeUserPassword(
            OperationHandle handle, 
            String user, 
            SecureString existingPassword, 
            SecureString newPassword
        );
        
        void DeleteUser(OperationHandle handle, String user);
        
        void ListGroup(
            OperationHandle handle, 
            String group, 
            out String description, 
            out IReadOnlyList<String> users
        );
        
        void SearchGroups(
            OperationHandle handle, 
            String wildcard, 
            out IReadOnlyList<String> groups
        );
        
        void AddGroup(
            OperationHandle handle, 
            String group, 
            String description
        );
        
        void EditGroup(
            OperationHandle handle, 
            String group, 
            String description
        );
        
        void RenameGroup(
            OperationHandle handle, 
            String existingGroup, 
            String newGroup
        );
        
        void DeleteGroup(
            OperationHandle handle, 
            String group
        );
        
        /// <summary>
        /// The send form passes the table and returns nothing, while PointSourceTableGet returns
        /// one; both take a PITableAction.
        /// </summary>
        void PointSourceTableSend(
            OperationHandle handle, 
            PITableAction action, 
            VariantTableTable query
        );
        
        void PointSourceTableGet(
            OperationHandle handle, 
            PITableAction action, 
            out IVariantTableTable results
        );
        
        void BackupCommand(
            OperationHandle handle, 
            VariantTable parameters, 
            out IVariantTable results
        );
        
        /// <summary>
        /// Results come back as an untyped list of Object, so the caller must know what each entry
        /// holds. flag is a UInt32.
        /// </summary>
        void PointsCacheControl(
            OperationHandle handle,
            Int32Array streams,
            UInt32 flag,
            out IReadOnlyList<Object> results
        );
        
        /// <summary>
        /// Range form: count, callMode and a start and end time, matching IEventQuery's Count,
        /// CallMode, StartTime and EndTime. The next overload replaces count and the range with a
        /// list of times. GetFilteredEvents and GetExpressionCalculation follow the same pair of
        /// shapes.
        /// </summary>
        void GetPointEvents(
            OperationHandle handle, 
            Int32 streamID,
            Int32 count,
            Int32 callMode,
            DateTime startTime,
            DateTime endTime,
            out ArchiveEventQuery results
        );
        
        void GetPointEvents(
            OperationHandle handle, 
            Int32 streamID,
            Int32 callMode,
            IReadOnlyList<DateTime> times,
            out ArchiveEventQuery results
        );
        
        void GetFilteredEvents(
            OperationHandle handle, 
            Int32 streamID,
            Int32 count,
            Int32 callMode,
            DateTime startTime,
            DateTime endTime,
            String filterExpression,
            out ArchiveEventQuery results
        );
        
        void GetFilteredEvents(
            OperationHandle handle, 
            Int32 streamID,
            Int32 callMode,
            IReadOnlyList<DateTime> times,
            String filterExpression,
            out ArchiveEventQuery results
        );
        
        /// <summary>
        /// Takes both an intervalCount and a count with the range, but no callMode.
        /// </summary>
        void GetPlotValues(
            OperationHandle handle, 
            Int32 streamID,
            Int32 intervalCount,
            Int32 count,
            DateTime startTime,
            DateTime endTime,
            out ArchiveEventQuery results
        );
        
        /// <summary>
        /// GetSnapshotEvents, GetEndOfStreamEvents and GetPointsEvent take many stream IDs in one
        /// Int32Array. Each returns one MultipleStreamSingleEventQuery.
        /// </summary>
        void GetSnapshotEvents(
            OperationHandle handle, 
            Int32Array streams,
            out MultipleStreamSingleEventQuery results
        );
        
        void GetEndOfStreamEvents(
            OperationHandle handle, 
            Int32Array streams,
            out MultipleStreamSingleEventQuery results
        );
        
        /// <summary>
        /// archiveMode is an Int32 here, while the single-point GetPointEvent takes the ArchiveMode
        /// enum.
        /// </summary>
        void GetPointsEvent(
            OperationHandle handle, 
            Int32Array streams,
            DateTime timestamp,
            Int32 archiveMode,
            out MultipleStreamSingleEventQuery results
        );
        
        void GetExpressionCalculation(
            OperationHandle handle,
            String expression,
            Int32 count,
            Int32 callMode,
            DateTime startTime,
            DateTime endTime,
            out ArchiveEventQuery results
        );
        
        void GetExpressionCalculation(
            OperationHandle handle,
            String expression,
            Int32 callMode,
            IReadOnlyList<DateTime> times,
            out ArchiveEventQuery results
        );

        /// <summary>
        /// timestamps, intervals, reverse, type and basis line up with ISampleSummaryQuery's Times,
        /// Intervals, ReverseOrder, Type and Calculation. The expression and filtered forms reuse
        /// this run of parameters and add an expression.
        /// </summary>
        void GetArchiveSummaries(
            OperationHandle handle,
            Int32 streamID,
            IReadOnlyList<DateTime> timestamps,
            IReadOnlyList<Int32> intervals,
            Boolean reverse,
            SummariesType type,
            CalculationBasis basis,
            out Summaries results
        );
        
        void GetExpressionSummaries(
            OperationHandle handle,
            IReadOnlyList<DateTime> timestamps,
            IReadOnlyList<Int32> intervals,
            Boolean reverse,
            SummariesType type,
            CalculationBasis basis,
            String expression,
            out Summaries results
        );
        
        /// <summary>
        /// Adds samples and sampleIntervals lists after the expression. GetFilteredSummaries has
        /// the same extended form.
        /// </summary>
        void GetExpressionSummaries(
            OperationHandle handle,
            IReadOnlyList<DateTime> timestamps,
            IReadOnlyList<Int32> intervals,
            Boolean reverse,
            SummariesType type,
            CalculationBasis basis,
            String expression,
            IReadOnlyList<DateTime> samples,
            IReadOnlyList<Int32> sampleIntervals,
            out Summaries results
        );
        
        void GetFilteredSummaries(
            OperationHandle handle,
            Int32 streamID,
            IReadOnlyList<DateTime> timestamps,
            IReadOnlyList<Int32> intervals,
            Boolean reverse,
            SummariesType type,
            CalculationBasis basis,
            String expression,
            out Summaries results
        );
        
        void GetFilteredSummaries(
            OperationHandle handle,
            Int32 streamID,
            IReadOnlyList<DateTime> timestamps,
            IReadOnlyList<Int32> intervals,
            Boolean reverse,
            SummariesType type,
            CalculationBasis basis,
            String expression,
            IReadOnlyList<DateTime> samples,
            IReadOnlyList<Int32> sampleIntervals,
            out Summaries results
        );
        
        /// <summary>
        /// A third filtered form that takes one TimeSpan minSampleInterval in place of the two
        /// sample lists.
        /// </summary>
        void GetFilteredSummaries(
            OperationHandle handle,
            Int32 streamID,
            IReadOnlyList<DateTime> timestamps,
            IReadOnlyList<Int32> intervals,
            Boolean reverse,
            SummariesType type,
            CalculationBasis basis,
            String expression,
            TimeSpan minSampleInterval,
            out Summaries results
        );
        
        /// <summary>
        /// Single-point calls that return a LegacyEventQuery. GetPointEvent adds a timestamp and an
        /// ArchiveMode.
        /// </summary>
        void GetSnapshotEvent(
            OperationHandle handle,
            Int32 pointID,
            out LegacyEventQuery result
        );
        
        void GetPointEvent(
            OperationHandle handle,
            Int32 pointID,
            DateTime timestamp,
            ArchiveMode mode,
            out LegacyEventQuery result
        );
        
        /// <summary>
        /// Has no out parameter, so results can land only on the Event objects in the list. Their
        /// Annotation property is settable, as Events.Add shows.
        /// </summary>
        void GetAnnotations(
            OperationHandle handle,
            IReadOnlyList<Event> events
        );
        
        /// <summary>
        /// The three statistics calls each return a timestamp with titles and counters lists and
        /// take a withTitles flag. GetArchiveSetSnapshotStatistics also takes a collection of
        /// archive set numbers.
        /// </summary>
        void GetSnapshotStatistics(
            OperationHandle handle,
            Boolean withTitles,
            out DateTime timeStamp,
            out IReadOnlyList<String> titles,
            out IReadOnlyList<UInt32> counters
        );
        
        void GetArchiveSetSnapshotStatistics(
            OperationHandle handle,
            ICollection<UInt16> archiveSets,
            Boolean withtitles,
            out DateTime timeStamp,
            out IReadOnlyList<String> titles,
            out IReadOnlyList<UInt32> counters
        );
        
        void GetArchiveStatistics(
            OperationHandle handle,
            Boolean withTitles,
            out DateTime timeStamp,
            out IReadOnlyList<String> titles,
            out IReadOnlyList<UInt32> counters
        );
        
        /// <summary>
        /// Four overloads. This one takes an options table and returns errors and data. The next
        /// two take a UInt16 flag, with and without the errors array. The last takes a single Int32
        /// qualifier and database flag instead of arrays.
        /// </summary>
        void UpdateSignup(
            OperationHandle handle,
            UpdateProducerInfo producer,
            UpdateRegistration registration,
            Int32Array qualifier,
            Int32Array databaseFlags,
            VariantTable options, 
            out Int32Array errors,
            out BlobArray data
        );
        
        void UpdateSignup(
            OperationHandle handle,
            UpdateProducerInfo producer,
            UpdateRegistration registration,
            Int32Array qualifier,
            Int32Array databaseFlags,
            UInt16 flag,
            out Int32Array errors
        );
        
        void UpdateSignup(
            OperationHandle handle,
            UpdateProducerInfo producer,
            UpdateRegistration registration,
            Int32Array qualifier,
            Int32Array databaseFlags,
            UInt16 flag
        );
        
        void UpdateSignup(
            OperationHandle handle,
            UpdateProducerInfo producer,
            UpdateRegistration registration,
            Int32 qualifier,
            Int32 databaseFlags,
            UInt16 flag
        );
        
        /// <summary>
        /// Returns qualifiers and databaseFlags as two Int32Arrays, the same pair the array forms
        /// of UpdateSignup and CancelUpdates take.
        /// </summary>
        void GetConsumerSignups(
            OperationHandle handle,
            UpdateProducerInfo producer,
            UpdateRegistration registration,
            out Int32Array qualifiers,
            out Int32Array databaseFlags
        );
        
        /// <summary>
        /// Both forms take clear and maxCount, and the second adds maxRemove. GetData instead names
        /// one qualifier and database flag plus a pending count.
        /// </summary>
        void GetUpdates(
            OperationHandle handle,
            UpdateProducerInfo producer,
            UpdateRegistration registration,
            Boolean clear,
            Int32 maxCount,
            out UpdateCollection updates
        );
        
        void GetUpdates(
            OperationHandle handle,
            UpdateProducerInfo producer,
            UpdateRegistration registration,
            Boolean clear,
            Int32 maxCount,
            Int32 maxRemove,
            out UpdateCollection updates
        );
        
        void GetData(
            OperationHandle handle,
            UpdateProducerInfo producer,
            UpdateRegistration registration,
            Boolean clear,
            Int32 qualifier,
            Int32 databaseFlag,
            Int32 pending,
            out UpdateCollection updates
        );
        
        /// <summary>
        /// Array form. CancelUpdate takes one Int32 qualifier and database flag instead.
        /// </summary>
        void CancelUpdates(
            OperationHandle handle,
            UpdateProducerInfo producer,
            UpdateRegistration registration,
            Int32Array qualifier,
            Int32Array databaseFlags
        );
        
        void CancelUpdate(
            OperationHandle handle,
            UpdateProducerInfo producer,
            UpdateRegistration registration,
            Int32 qualifier,
            Int32 databaseFlags
        );
        
        /// <summary>
        /// Comes with and without a UInt16 flag. UnregisterConsumer does likewise, but it names the
        /// producer by a string and takes a UInt16 type rather than an UpdateProducerInfo.
        /// </summary>
        void RegisterConsumer(
            OperationHandle handle,
            UpdateRegistration registration,
            TimeSpan timeout
        );
        
        void RegisterConsumer(
            OperationHandle handle,
            UpdateRegistration registration,
            TimeSpan timeout,
            UInt16 flag
        );
        
        void UnregisterConsumer(
            OperationHandle handle,
            String producerName,
            UpdateRegistration registration,
            UInt16 type
        );
        
        void UnregisterConsumer(
            OperationHandle handle,
            String producerName,
            UpdateRegistration registration,
            UInt16 type,
            UInt16 flag
        );
        
        /// <summary>
        /// Takes point IDs with start and end time arrays plus function and chunk argument tables.
        /// GetArcBulkQueryChunk takes only chunk arguments, so no streams or times reach it through
        /// its parameters. Both return BulkArchiveQueryResults, the type
        /// BulkArchiveQueryResultParser reads.
        /// </summary>
        void GetArcBulkQuery(
            OperationHandle handle,
            Int32Array ptIDs,
            TimestampArray startTimes,
            TimestampArray endTimes,
            VariantTable functionArgs,
            VariantTable chunkArgs,
            out BulkArchiveQueryResults results
        );
        
        void GetArcBulkQueryChunk(
            OperationHandle handle,
            VariantTable chunkArgs,
            out BulkArchiveQueryResults results
        );
        
        void HealthIncidentDBRequest(
            OperationHandle handle,
            VariantTable query,
            out IVariantTable result
        );
    }
}
