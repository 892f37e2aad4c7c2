/*
 * Builds OperationPackage objects for archive, buffering, event, summary, statistics, licensing,
 * table, point, state-set, user, group and update requests. Each method follows the same pattern.
 * It hands the Pointer (or Query) of each wrapper argument, plus any raw pointer arguments, to the
 * matching function in UnsafeNativeMethods.OperationPackage. It then wraps the returned handle
 * with a tag naming the operation. The tag is an OperationContext value in most methods and
 * Diagnostics.OperationType.Read in the subsystem, time and security-table queries. The class
 * keeps no state and copies no argument data; it only forwards pointers, so calls can come in any
 * order.
 */
using OSIsoft.PI.Net.Core;

namespace OSIsoft.PI.Net
{
    /// <summary>
    /// Utility class that provides methods to creat <see cref="OperationPackage"/>. This class is not intented
    /// for external use and should not be used by client programs
    /// </summary>
    internal static class OperationPackageFactory
    {
        /// <summary>
        /// Forwards the pointers in the order archives, nextShiftTime, targetArchive. The overload
        /// below, which also takes an archive-set pointer, uses a different native entry point and
        /// a different tag, so the caller picks the request kind by whether it supplies archiveSet.
        /// </summary>
        public static OperationPackage GetArchiveFileList(PIstringArray archives, PITimestamp nextShiftTime, PIString targetArchive)
        {
            var package = UnsafeNativeMethods.OperationPackage.GetArchiveFileList(
                    archives.Pointer, nextShiftTime.Pointer,
                    targetArchive.Pointer);
            return new OperationPackage(package, OperationContext.GetArchiveFileList);
        }

        /// <summary>
        /// archiveSet is never read here. It is passed as the first native argument exactly as
        /// received, so it must point at memory the caller keeps addressable for the native call.
        /// The GetArchiveFileListArcSet tag separates this request from the plain list above.
        /// </summary>
        public static unsafe OperationPackage GetArchiveFileList(int* archiveSet, PIstringArray archives,
            PITimestamp nextShiftTime, PIString targetArchive)
        {
            var package = UnsafeNativeMethods.OperationPackage.GetArchiveFileListArcSet(archiveSet, 
                 archives.Pointer, nextShiftTime.Pointer, 
                 targetArchive.Pointer);
            return new OperationPackage(package, OperationContext.GetArchiveFileListArcSet);
        }

        /// <summary>
        /// fileId is a raw pointer passed through without being dereferenced. query and result go
        /// by their Pointer values, in that order, after it.
        /// </summary>
        public static unsafe OperationPackage GetArchiveHeader(int* fileId, VariantTable query, VariantTable result)
        {
            var package = UnsafeNativeMethods.OperationPackage.GetArchiveHeader(
                    fileId,query.Pointer, result.Pointer);
            return new OperationPackage(package, OperationContext.GetArchiveHeader);
        }

        /// <summary>
        /// deleteFile is taken as a bool pointer rather than a bool value. The caller owns that
        /// storage, and this method forwards it without reading it.
        /// </summary>
        public static unsafe OperationPackage UnregisterArchive(PIString archivePath, bool* deleteFile)
        {
            var package = UnsafeNativeMethods.OperationPackage.UnregsiterArchive( archivePath.Pointer, deleteFile);
            return new OperationPackage(package, OperationContext.UnregisterArchive);
        }

        /// <summary>
        /// The options pointer is cast to int* because the native function is declared with an int
        /// pointer. The cast reinterprets the same memory and does not convert the value. The start
        /// and end timestamps follow in that order.
        /// </summary>
        public static unsafe OperationPackage RegisterArchive(PIString archivePath, PIArchiveCreateOptions* flag,
          PITimestamp startTime, PITimestamp endTime)
        {
            var package = UnsafeNativeMethods.OperationPackage.RegisterArchive(
             archivePath.Pointer, (int*)flag, 
             startTime.Pointer, endTime.Pointer);
            return new OperationPackage(package, OperationContext.RegisterArchive);
        }

        /// <summary>
        /// Takes the archive attributes in a VariantTable instead of separate flag and time
        /// arguments. It calls RegisterArchive2 and uses the RegisterArchive2 tag, so the two
        /// RegisterArchive overloads differ in both native call and context.
        /// </summary>
        public static OperationPackage RegisterArchive(PIString archivePath, VariantTable archiveAttributes)
        {
            var package = UnsafeNativeMethods.OperationPackage.RegisterArchive2(
                   archivePath.Pointer, archiveAttributes.Pointer);
            return new OperationPackage(package, OperationContext.RegisterArchive2);
        }


        /// <summary>
        /// numberOfArchives is forwarded as a raw pointer ahead of the path. Nothing here ties this
        /// call to EndArchiveBackup; any pairing of the two is up to the caller.
        /// </summary>
        public static unsafe OperationPackage StartArchiveBackup(int* numberOfArchives, PIString archivePath)
        {
            var package = UnsafeNativeMethods.OperationPackage.StartArchiveBackup(numberOfArchives, archivePath.Pointer);
            return new OperationPackage(package, OperationContext.StartArchiveBackup);
        }

        /// <summary>
        /// Takes no arguments, so the package carries only the native handle and its
        /// EndArchiveBackup tag.
        /// </summary>
        public static OperationPackage EndArchiveBackup()
        {
            var package = UnsafeNativeMethods.OperationPackage.EndArchiveBackup();
            return new OperationPackage(package, OperationContext.EndArchiveBackup);
        }

        /// <summary>
        /// Has the same zero-argument form as EndArchiveBackup and FlushArchiveSets. Only the
        /// native function and the tag differ.
        /// </summary>
        public static OperationPackage ForceArchiveShift()
        {
            var package = UnsafeNativeMethods.OperationPackage.ForceArchiveShift();
            return new OperationPackage(package, OperationContext.ForceArchiveShift);
        }

        /// <summary>
        /// Passes parameters first and results second. BackupCommand below has the same two-table
        /// shape and the same argument order.
        /// </summary>
        public static OperationPackage ArchiveReprocessing(VariantTable parameters, VariantTable results)
        {
            var package = UnsafeNativeMethods.OperationPackage.ArchiveReprocessing(parameters.Pointer, results.Pointer);
            return new OperationPackage(package, OperationContext.ArchiveReprocessing);
        }

        public static OperationPackage BackupCommand(VariantTable parameters, VariantTable results)
        {
            var package = UnsafeNativeMethods.OperationPackage.BackupCommand(parameters.Pointer, results.Pointer);
            return new OperationPackage(package, OperationContext.BackupCommand);
        }

        /// <summary>
        /// streams and results go by Pointer, and flag goes as a raw uint pointer between them. The
        /// method name differs from the native PointCacheControl it calls.
        /// </summary>
        public static unsafe OperationPackage PointsCacheControl(Int32Array streams, uint* flag, VariantArray results)
        {
            var package = UnsafeNativeMethods.OperationPackage.PointCacheControl(streams.Pointer, flag, results.Pointer);
            return new OperationPackage(package, OperationContext.BackupCommand);
        }

        public static OperationPackage FlushArchiveSets()
        {
            var package = UnsafeNativeMethods.OperationPackage.FlushArchiveSets();
            return new OperationPackage(package, OperationContext.FlushArchiveSets);
        }

        
        /// <summary>
        /// Forwards three pointers in the order events, parameters, supportParameters.
        /// BufferHeartBeat, BufferedSource and PostBufferedEvents also accept a VariantTable of
        /// support or extra parameters.
        /// </summary>
        public static OperationPackage BufferData(Events events, BufferDataParameters parameters, VariantTable supportParameters)
        {
            var package = UnsafeNativeMethods.OperationPackage.BufferData(events.Pointer, parameters.Pointer, supportParameters.Pointer);
            return new OperationPackage(package, OperationContext.BufferData);
        }

        /// <summary>
        /// Its only argument is one capabilities table, passed by Pointer.
        /// </summary>
        public static OperationPackage BufssCapabilities(VariantTable capabilities)
        {
            var package = UnsafeNativeMethods.OperationPackage.BufssCapabilities(capabilities.Pointer);
            return new OperationPackage(package, OperationContext.BufssCapabilities);
        }

        /// <summary>
        /// mode is a raw int pointer placed before the two tables, and vIn precedes vOut in the
        /// native call.
        /// </summary>
        public static unsafe OperationPackage BufssConfig(int* mode, VariantTable vIn, VariantTable vOut)
        {
            var package = UnsafeNativeMethods.OperationPackage.BufssConfig(mode,vIn.Pointer, vOut.Pointer);
            return new OperationPackage(package, OperationContext.BufssConfig);
        }

        /// <summary>
        /// Its tag is BufssStatistics rather than a value named after the method. Code that
        /// inspects the tag sees that name.
        /// </summary>
        public static OperationPackage GetBufssStats(VariantTable query, VariantTable result)
        {
            var package = UnsafeNativeMethods.OperationPackage.GetBufssStats(query.Pointer, result.Pointer);
            return new OperationPackage(package, OperationContext.BufssStatistics);
        }

        /// <summary>
        /// processId is forwarded as a raw pointer and not read here. The support table follows it.
        /// </summary>
        public static unsafe OperationPackage BufferHeartBeat(int* processId, VariantTable supportParameters)
        {
            var package = UnsafeNativeMethods.OperationPackage.BufferHeartBeat(processId, supportParameters.Pointer);
            return new OperationPackage(package, OperationContext.BufferHeartBeat);
        }

        /// <summary>
        /// GetPointEvents, GetFilteredEvents, GetPlotValues and GetExpressionCalculation all take
        /// an ArchiveEventQuery and forward only its Pointer. One query type therefore drives four
        /// request kinds, told apart by native function and tag alone.
        /// </summary>
        public static OperationPackage GetPointEvents(ArchiveEventQuery query)
        {
            var package = UnsafeNativeMethods.OperationPackage.GetPointEvents(query.Pointer);
            return new OperationPackage(package, OperationContext.GetPointEvents);
        }

        public static OperationPackage GetFilteredEvents(ArchiveEventQuery query)
        {
            var package = UnsafeNativeMethods.OperationPackage.GetFilteredEvents(query.Pointer);
            return new OperationPackage(package, OperationContext.GetFilteredEvents);
        }

        public static OperationPackage GetPlotValues(ArchiveEventQuery query)
        {
            var package = UnsafeNativeMethods.OperationPackage.GetPlotValues(query.Pointer);
            return new OperationPackage(package, OperationContext.GetPlotValues);
        }

        /// <summary>
        /// GetSnapshotEvents, GetEndOfStreamEvents and GetPointsEvent share the
        /// MultipleStreamSingleEventQuery type. As with the archive queries, only the native
        /// function and tag change between them.
        /// </summary>
        public static OperationPackage GetSnapshotEvents(MultipleStreamSingleEventQuery query)
        {
            var package = UnsafeNativeMethods.OperationPackage.GetSnapshotEvents(query.Pointer);
            return new OperationPackage(package, OperationContext.GetSnapshotEvents);
        }

        public static OperationPackage GetEndOfStreamEvents(MultipleStreamSingleEventQuery query)
        {
            var package = UnsafeNativeMethods.OperationPackage.GetEndOfStreamEvents(query.Pointer);
            return new OperationPackage(package, OperationContext.GetEndOfStreamEvents);
        }

        public static OperationPackage GetPointsEvent(MultipleStreamSingleEventQuery query)
        {
            var package = UnsafeNativeMethods.OperationPackage.GetPointsEvent(query.Pointer);
            return new OperationPackage(package, OperationContext.GetPointsEvent);
        }

        /// <summary>
        /// A Summaries object hands over its native data through its Query property instead of
        /// Pointer. GetFilteredSummaries and GetExpressionSummaries read the same property.
        /// </summary>
        public static OperationPackage GetArchiveSummaries(Summaries query)
        {
            var package = UnsafeNativeMethods.OperationPackage.GetArchiveSummaries(query.Query);
            return new OperationPackage(package, OperationContext.GetArchiveSummaries);
        }
        
        public static OperationPackage GetFilteredSummaries(Summaries query)
        {
            var package = UnsafeNativeMethods.OperationPackage.GetFilteredSummaries(query.Query);
            return new OperationPackage(package, OperationContext.GetFilteredSummaries);
        }

        /// <summary>
        /// The Annotations object is forwarded by Pointer and is the only argument.
        /// </summary>
        public static OperationPackage GetAnnotations(Annotations annotations)
        {
            var package = UnsafeNativeMethods.OperationPackage.GetAnnotations(annotations.Pointer);
            return new OperationPackage(package, OperationContext.GetAnnotations);
        }

        public static OperationPackage GetExpressionCalculation(ArchiveEventQuery query)
        {
            var package = UnsafeNativeMethods.OperationPackage.GetExpressionCalculation(query.Pointer);
            return new OperationPackage(package, OperationContext.GetExpressionCalculation);
        }
        
        /// <summary>
        /// Passes five pointers in the order start, end, expression, result, percentGood. The two
        /// PIValue outputs are supplied by the caller and sent along with the inputs.
        /// </summary>
        public static OperationPackage GetExpressionTime(PITimestamp startTime,PITimestamp endTime,
                                     PIString expression,PIValue result,
                                     PIValue percentGood)
        {
            var package = UnsafeNativeMethods.OperationPackage.GetExpressionTime(startTime.Pointer,
                                                                  endTime.Pointer, expression.Pointer,
                                                                  result.Pointer, percentGood.Pointer);
            return new OperationPackage(package, OperationContext.GetExpressionTime);
        }

        public static OperationPackage GetExpressionSummaries(Summaries query)
        {
            var package = UnsafeNativeMethods.OperationPackage.GetExpressionSummaries(query.Query);
            return new OperationPackage(package, OperationContext.GetExpressionSummaries);
        }

        /// <summary>
        /// GetSnapshotEvent and GetPointEvent take a LegacyEventQuery. Their plural-named
        /// counterparts above take a MultipleStreamSingleEventQuery and call different native
        /// functions.
        /// </summary>
        public static OperationPackage GetSnapshotEvent(LegacyEventQuery query)
        {
            var package = UnsafeNativeMethods.OperationPackage.GetSnapshotEvent(query.Pointer);
            return new OperationPackage(package, OperationContext.GetSnapshotEvent);
        }

        public static OperationPackage GetPointEvent(LegacyEventQuery query)
        {
            var package = UnsafeNativeMethods.OperationPackage.GetPointEvent(query.Pointer);
            return new OperationPackage(package, OperationContext.GetPointEvent);
        }

        /// <summary>
        /// Sends six pointers in parameter order: point ids, start times, end times, function
        /// arguments, chunk arguments, results. GetArcBulkQueryChunk below reuses only the chunk
        /// arguments and a results object.
        /// </summary>
        public static OperationPackage GetArcBulkQuery(Int32Array ptIDs, TimestampArray startTimes, TimestampArray endTimes,
            VariantTable functionArgs, VariantTable chunkArgs, BulkArchiveQueryResults results)
        {
            var package = UnsafeNativeMethods.OperationPackage.GetArcBulkQuery(ptIDs.Pointer, startTimes.Pointer, endTimes.Pointer,
                functionArgs.Pointer, chunkArgs.Pointer, results.Pointer);
            return new OperationPackage(package, OperationContext.GetArcBulkQuery);
        }

        /// <summary>
        /// Takes no point ids or time ranges, only the chunk arguments table and a
        /// BulkArchiveQueryResults, forwarded in that order.
        /// </summary>
        public static OperationPackage GetArcBulkQueryChunk(VariantTable chunkArgs, BulkArchiveQueryResults results)
        {
            var package = UnsafeNativeMethods.OperationPackage.GetArcBulkQueryChunk(  
                 chunkArgs.Pointer, results.Pointer);
            return new OperationPackage(package, OperationContext.GetArcBulkQueryChunk);
        }

        /// <summary>
        /// The ReplaceSpecificEventPackage is unpacked into three separate pointers in the order
        /// stream id, mode, events. The statuses array pointer follows them.
        /// </summary>
        public static OperationPackage ReplaceSpecificEvent(ReplaceSpecificEventPackage args,Int32Array statuses)
        {
            var package = UnsafeNativeMethods.OperationPackage.ReplaceSpecificEvent(args.StreamIdPointer,
                args.ModePointer, args.EventsPointer, statuses.Pointer);
            return new OperationPackage(package, OperationContext.ReplaceSpecificEvent);
        }

        /// <summary>
        /// events precedes statuses, and both go by Pointer.
        /// </summary>
        public static OperationPackage AddSnapshots(Events events, Int32Array statuses)
        {
            var package = UnsafeNativeMethods.OperationPackage.AddSnapshots(events.Pointer, statuses.Pointer);
            return new OperationPackage(package, OperationContext.AddSnapshots);
        }

        /// <summary>
        /// bufferID is a PIVariant and registerationID is a raw uint pointer forwarded unread. The
        /// tag is RegUnregBufferedSource.
        /// </summary>
        public static unsafe OperationPackage BufferedSource(PIVariant bufferID, PIString processName,
            uint* registerationID, VariantTable supportParameters)
        {
            var package = UnsafeNativeMethods.OperationPackage.BufferedSource(bufferID.Pointer, processName.Pointer,
                registerationID, supportParameters.Pointer);
            return new OperationPackage(package, OperationContext.RegUnregBufferedSource);
        }

        /// <summary>
        /// The raw registrationID pointer comes first. It is followed by events, statuses,
        /// parameters and results, in that order.
        /// </summary>
        public static unsafe OperationPackage PostBufferedEvents(uint* registrationID, Events events, Int32Array statuses, 
             VariantTable parameters, VariantTable results)
        {
            var package = UnsafeNativeMethods.OperationPackage.PostBufferedEvents(registrationID, events.Pointer, statuses.Pointer,
                parameters.Pointer, results.Pointer);
            return new OperationPackage(package, OperationContext.PostBufferedEvents);
        }

        /// <summary>
        /// This request and GetUpdateManagerStatistics below share the query-then-result table
        /// shape and differ only in native function and tag.
        /// </summary>
        public static OperationPackage HealthIncidentQuery(VariantTable query, VariantTable result)
        {
            var package = UnsafeNativeMethods.OperationPackage.HealthIncidentQuery(query.Pointer, result.Pointer);
            return new OperationPackage(package, OperationContext.HealthIncidentQuery);
        }

        public static OperationPackage GetUpdateManagerStatistics(VariantTable query, VariantTable result)
        {
            var package = UnsafeNativeMethods.OperationPackage.GetUpdateManagerStatistics(query.Pointer, result.Pointer);
            return new OperationPackage(package, OperationContext.GetUpdateManagerStatistics);
        }

        /// <summary>
        /// timestamp, titles and counters go by Pointer and the sbyte flag by raw pointer, last.
        /// GetSnapshotStatistics uses the same argument shape.
        /// </summary>
        public static unsafe OperationPackage GetArchiveStatistics(PITimestamp timestamp, PIstringArray titles, 
              UInt32Array counters, sbyte* flag)
        {
            var package = UnsafeNativeMethods.OperationPackage.GetArchiveStatistics(
                  timestamp.Pointer, titles.Pointer, counters.Pointer, flag);
            return new OperationPackage(package, OperationContext.GetArchiveStatistics);
        }

        public static unsafe OperationPackage GetSnapshotStatistics(PITimestamp timestamp, PIstringArray titles, 
              UInt32Array counters, sbyte* flag)
        {
            var package = UnsafeNativeMethods.OperationPackage.GetSnapshotStatistics(
                  timestamp.Pointer, titles.Pointer, counters.Pointer, flag);
            return new OperationPackage(package, OperationContext.GetSnapshotStatistics);
        }

        /// <summary>
        /// Adds a UInt16Array of archive sets as the first native argument, ahead of the timestamp,
        /// titles, counters and flag used by the two statistics calls above.
        /// </summary>
        public static unsafe OperationPackage GetArchiveSetSnapshotStatistics (UInt16Array archiveSets, 
              PITimestamp timestamp, PIstringArray titles, UInt32Array counters, sbyte* flag)
        {
            var package = UnsafeNativeMethods.OperationPackage.GetArchiveSetSnapshotStatistics(
                  archiveSets.Pointer, timestamp.Pointer, titles.Pointer, counters.Pointer, flag);
            return new OperationPackage(package, OperationContext.GetSnapshotStatistics);
        }

        /// <summary>
        /// The raw userID pointer sits between the version string and the key Blob in the native
        /// call. status is the last argument.
        /// </summary>
        public static unsafe OperationPackage RegisterUser(PIString userName, PIString userVersion, int* userID, 
             Blob key, PIString status)
        {
            var package = UnsafeNativeMethods.OperationPackage.RegisterUser(userName.Pointer, 
                   userVersion.Pointer, userID, key.Pointer, status.Pointer);
            return new OperationPackage(package, OperationContext.RegisterUser);
        }

        /// <summary>
        /// Passes userID, key, specification and report in that order. report is a
        /// VariantTableTable rather than a VariantTable.
        /// </summary>
        public static unsafe OperationPackage GetLicenseReport(int* userID, Blob key,VariantTable specification, 
              VariantTableTable report)       
        {
            var package = UnsafeNativeMethods.OperationPackage.GetLicenseReport(userID, key.Pointer, 
                  specification.Pointer, report.Pointer);
            return new OperationPackage(package,OperationContext.GetLicenseReport);
           
        }

        /// <summary>
        /// Takes the same userID pointer and key Blob as RegisterUser, but nothing else.
        /// </summary>
        public static unsafe OperationPackage UnregisterUser(int* userID, Blob key)
        {
            var package = UnsafeNativeMethods.OperationPackage.UnregisterUser(userID, key.Pointer);
            return new OperationPackage(package, OperationContext.UnregisterUser);
        }

        /// <summary>
        /// blockCount is a raw int pointer placed between the bookmark and results. The Bookmark
        /// goes by its Pointer like the tables.
        /// </summary>
        public static unsafe OperationPackage GetMessages(VariantTable query, Bookmark bookMark,
                      int* blockCount, VariantTableTable results)
        {
            var package = UnsafeNativeMethods.OperationPackage.GetMessages(query.Pointer, bookMark.Pointer,
                         blockCount, results.Pointer);
            return new OperationPackage(package, OperationContext.GetMessages);
        }

        /// <summary>
        /// Both query and result are VariantTableTable objects, forwarded in that order.
        /// </summary>
        public static OperationPackage DatabaseQuery(VariantTableTable query, VariantTableTable result)
        {
            var package = UnsafeNativeMethods.OperationPackage.DatabaseQuery(query.Pointer, result.Pointer);
            return new OperationPackage(package, OperationContext.DatabaseQuery);
        }

        /// <summary>
        /// Reads *action only after the native call returns, so the flags tested are whatever the
        /// pointer holds then. If the value has Add, Edit, Remove or Rename set, for example
        /// Add|Edit, the third constructor argument is true. Otherwise it is false, which matches
        /// the fixed true passed by the point, state-set, user and group creation and change
        /// methods. action must point at readable memory because it is dereferenced here.
        /// </summary>
        public static unsafe OperationPackage AccessSystemDatabase(int* action, VariantTableTable input, 
              VariantTableTable result)
        {
            var package = UnsafeNativeMethods.OperationPackage.AccessSystemDatabase(action, input.Pointer, result.Pointer);
            var operation = (PITableAction)(*action);
            return new OperationPackage(package, OperationContext.AccessSystemDatabase, 
                   operation.HasFlag(PITableAction.Add) || 
                   operation.HasFlag(PITableAction.Edit) ||
                   operation.HasFlag(PITableAction.Remove) || 
                   operation.HasFlag(PITableAction.Rename));
        }

        /// <summary>
        /// subsystem is passed by value, unlike most numeric arguments in this class. This method
        /// and the subsystem and time queries after it use the constructor overload taking
        /// Diagnostics.OperationType.Read instead of an OperationContext.
        /// </summary>
        public static OperationPackage SubsystemQuery(int subsystem, ValueTable result)
        {
            var package = UnsafeNativeMethods.OperationPackage.SubsystemQuery(subsystem, result.Pointer);
            return new OperationPackage(package, Diagnostics.OperationType.Read);
        }

        /// <summary>
        /// Differs from SubsystemQuery only in taking a VariantTable result instead of a ValueTable
        /// and calling SubsystemQuery2. The Read tag is the same.
        /// </summary>
        public static OperationPackage SubsystemQuery2(int subsystem, VariantTable result)
        {
            var package = UnsafeNativeMethods.OperationPackage.SubsystemQuery2(subsystem, result.Pointer);
            return new OperationPackage(package, Diagnostics.OperationType.Read);
        }
        /// <summary>
        /// options is forwarded as a raw pointer between the subsystem number and the two tables.
        /// It is not inspected here, so the tag stays Read.
        /// </summary>
        public static unsafe OperationPackage GetSubsystemInfo(int subsystem, int* options, 
                     VariantTableTable query, VariantTableTable result)
        {
            var package = UnsafeNativeMethods.OperationPackage.GetSubsystemInfo(subsystem, options, 
                     query.Pointer, result.Pointer);
            return new OperationPackage(package, Diagnostics.OperationType.Read);
        }

        /// <summary>
        /// Unlike AccessSystemDatabase, the action pointer is passed through unread. The package is
        /// tagged Read whatever action it holds.
        /// </summary>
        public static unsafe OperationPackage GetSubsystemThreadInfo(int subsystem, int* action, 
                      VariantTable query, VariantTable result)
        {
            var package = UnsafeNativeMethods.OperationPackage.GetSubsystemThreadInfo(subsystem, action, 
                     query.Pointer, result.Pointer);
            return new OperationPackage(package, Diagnostics.OperationType.Read);
        }

        /// <summary>
        /// Uses the same Read tagging as the subsystem queries, with a query and a result table.
        /// </summary>
        public static OperationPackage GetTime(VariantTable query, VariantTable result)
        {
            var package = UnsafeNativeMethods.OperationPackage.GetTime(query.Pointer, result.Pointer);
            return new OperationPackage(package, Diagnostics.OperationType.Read);
        }

        /// <summary>
        /// One VariantTableTable carries both the query and its result. mode is forwarded unread,
        /// and no third constructor argument is passed.
        /// </summary>
        public static unsafe OperationPackage AccessRegistryParameters(int* mode, VariantTableTable queryAndResult)
        {
            var package = UnsafeNativeMethods.OperationPackage.AccessRegistryParameters(mode, 
                 queryAndResult.Pointer);
            return new OperationPackage(package, OperationContext.AccessRegistryParameters);
        }

        /// <summary>
        /// The native order differs from the parameter order: query, attributes, the result's
        /// all-attributes pointer, the results, the result's block-size pointer, and finally the
        /// bookmark. Reordering the parameters here would not change what the native call receives.
        /// </summary>
        public static OperationPackage GetPoints(VariantTableTable query, VariantTable attributes, 
              Bookmark bookmark,StreamSearchResults results)
        {
            var package = UnsafeNativeMethods.OperationPackage.GetPoints(query.Pointer, attributes.Pointer, 
                 results.AllAttributesPointer ,results.Pointer,results.BlockSizePointer ,bookmark.Pointer);
            return new OperationPackage(package, OperationContext.GetPoints);
        }

        /// <summary>
        /// Passes true as the third constructor argument, like the other point-creation and
        /// point-editing methods.
        /// </summary>
        public static OperationPackage CreatePoints(VariantTableTable pointDefinitions,
               VariantTableTable results)
        {
            var package = UnsafeNativeMethods.OperationPackage.CreatePoints(pointDefinitions.Pointer, 
                  results.Pointer);
            return new OperationPackage(package, OperationContext.CreatePoints, true);
        }

        /// <summary>
        /// checkonly is a bool pointer forwarded unread, so the package is still built with true
        /// even when the request is only a check.
        /// </summary>
        public static unsafe OperationPackage CreatePoints2(VariantTableTable pointDefinitions, 
               VariantTableTable results, bool* checkonly)
        {
            var package = UnsafeNativeMethods.OperationPackage.CreatePoints2(pointDefinitions.Pointer,
                  results.Pointer, checkonly);
            return new OperationPackage(package, OperationContext.CreatePoints2, true);
        }

        public static OperationPackage EditPoints(VariantTableTable pointDefinitions, 
               VariantTableTable results)
        {
            var package = UnsafeNativeMethods.OperationPackage.EditPoints(pointDefinitions.Pointer,
                  results.Pointer);
            return new OperationPackage(package, OperationContext.EditPoints, true);
        }

        /// <summary>
        /// Here checkonly is an int pointer, whereas CreatePoints2 takes a bool pointer. Callers
        /// must supply the matching storage type for each.
        /// </summary>
        public static unsafe OperationPackage EditPoints2(VariantTableTable pointDefinitions,
               VariantTableTable results, int* checkonly)
        {
            var package = UnsafeNativeMethods.OperationPackage.EditPoints2(pointDefinitions.Pointer,
                  results.Pointer, checkonly);
            return new OperationPackage(package, OperationContext.EditPoints2, true);
        }

        /// <summary>
        /// The tags to delete arrive in a VariantTable, and results in another. The third argument
        /// is true.
        /// </summary>
        public static OperationPackage DeletePoints(VariantTable tags, VariantTable results)
        {
            var package = UnsafeNativeMethods.OperationPackage.DeletePoints(tags.Pointer, results.Pointer);
            return new OperationPackage(package, OperationContext.DeletePoints, true);
        }

        /// <summary>
        /// mask and results go by Pointer, and flags is a raw int pointer between them.
        /// GetPointAttributeSets below has the identical shape but uses the GetAttributeSet tag.
        /// </summary>
        public static unsafe OperationPackage GetPointClasses(PIString mask, int* flags, 
              VariantTableTable results)
        {
            var package = UnsafeNativeMethods.OperationPackage.GetPointClasses(mask.Pointer, flags, 
                  results.Pointer);
            return new OperationPackage(package, OperationContext.PointClasses);
        }

        public static unsafe OperationPackage GetPointAttributeSets(PIString mask, int* flags, 
              VariantTableTable results)
        {
            var package = UnsafeNativeMethods.OperationPackage.GetPointAttributeSets(mask.Pointer, flags, 
                  results.Pointer);
            return new OperationPackage(package, OperationContext.GetAttributeSet);
        }

        /// <summary>
        /// The PITableAction pointer is cast to int* for the native call, which reinterprets the
        /// same memory. Unlike AccessSystemDatabase, the action is not read and no third argument
        /// is passed.
        /// </summary>
        public static unsafe OperationPackage PointSourceTable(PITableAction* action, VariantTableTable query)
        {
            var package = UnsafeNativeMethods.OperationPackage.GetPointSourceTable((int*)action, query.Pointer);
            return new OperationPackage(package, OperationContext.PointSourceTable);
        }

        /// <summary>
        /// isPrimaryOperation is never sent to the native function. It only becomes the third
        /// constructor argument, so here the caller decides that value instead of the factory.
        /// </summary>
        public static unsafe OperationPackage AccessPIGTable(int* table, int* operation, bool isPrimaryOperation, VariantTable input, 
              VariantTable results)
        {
            var package = UnsafeNativeMethods.OperationPackage.AccessPIGTable(table, operation, 
                  input.Pointer, results.Pointer);
            return new OperationPackage(package, OperationContext.AccessPIGTable,isPrimaryOperation);
        }

        /// <summary>
        /// infoOnly is a bool pointer placed after the results table in the native call, although
        /// it is the last parameter here too.
        /// </summary>
        public static unsafe OperationPackage GetStateSets(PIString mask, VariantTableTable results, 
              bool* infoOnly)
        {
            var package = UnsafeNativeMethods.OperationPackage.GetStateSets(mask.Pointer, results.Pointer, 
                  infoOnly);
            return new OperationPackage(package, OperationContext.GetStateSets);
        }

        /// <summary>
        /// edit sits between the definitions and results in the native call. It is not read, so
        /// both create and edit requests get true as the third argument.
        /// </summary>
        public static unsafe OperationPackage CreateOrEditStateSets(VariantTableTable setDefinitions, 
              bool* edit, VariantTableTable results)
        {
            var package = UnsafeNativeMethods.OperationPackage.CreateOrEditStateSets(setDefinitions.Pointer,
                  edit, results.Pointer);
            return new OperationPackage(package, OperationContext.CreateOrEditStateSets, true);
        }

        /// <summary>
        /// Takes only the set name and passes true, like the other state-set changes.
        /// </summary>
        public static OperationPackage DeleteStateSet(PIString setName)
        {
            var package = UnsafeNativeMethods.OperationPackage.DeleteStateSet(setName.Pointer);
            return new OperationPackage(package, OperationContext.DeleteStateSet, true);
        }

        /// <summary>
        /// The new name is passed before the old one. RenameUser and RenameGroup instead take the
        /// existing name first.
        /// </summary>
        public static OperationPackage RenameStateSet(PIString newSetName, PIString oldSetName)
        {
            var package = UnsafeNativeMethods.OperationPackage.RenameStateSet(newSetName.Pointer, 
                   oldSetName.Pointer);
            return new OperationPackage(package, OperationContext.RenameStateSet, true);
        }


        /// <summary>
        /// Combines the Read operation type with a third argument of true. set is forwarded as a
        /// raw int pointer.
        /// </summary>
        public static unsafe OperationPackage DatabaseSecurityTableAccess(int* set, VariantTableTable result)
        {
            var package = UnsafeNativeMethods.OperationPackage.DatabaseSecurityTableAccess(set, result.Pointer);
            return new OperationPackage(package, Diagnostics.OperationType.Read, true);
        }

        /// <summary>
        /// Passes four pointers in the order user, description, groups, context. EditUser uses the
        /// same four without a password.
        /// </summary>
        public static OperationPackage ListUser(PIString user, PIString description,
            PIstringArray groups, PIString context)
        {
            var package = UnsafeNativeMethods.OperationPackage.ListUser(user.Pointer, 
                description.Pointer, groups.Pointer, context.Pointer);
            return new OperationPackage(package, OperationContext.ListUser);
        }

        /// <summary>
        /// The wildcard precedes the users array that the native call receives.
        /// </summary>
        public static OperationPackage SearchUsers(PIString wildcard,PIstringArray users)
        {
            var package = UnsafeNativeMethods.OperationPackage.SearchUsers(wildcard.Pointer,users.Pointer);
            return new OperationPackage(package, OperationContext.SearchUsers);
        }

        /// <summary>
        /// The password goes as a PIString pointer between description and groups. The package is
        /// built with true.
        /// </summary>
        public static OperationPackage AddUser(PIString user, PIString description, PIString password,
                               PIstringArray groups, PIString context)
        {
            var package = UnsafeNativeMethods.OperationPackage.AddUser(user.Pointer, description.Pointer,
                password.Pointer, groups.Pointer, context.Pointer);
            return new OperationPackage(package, OperationContext.AddUser,true);
        }

        public static OperationPackage EditUser(PIString user, PIString description,
                                         PIstringArray groups, PIString context)
        {
            var package = UnsafeNativeMethods.OperationPackage.EditUser(user.Pointer, description.Pointer,
                groups.Pointer, context.Pointer);
            return new OperationPackage(package, OperationContext.EditUser, true);
        }

        public static OperationPackage RenameUser(PIString existingUser, PIString newUser)
        {
            var package = UnsafeNativeMethods.OperationPackage.RenameUser(existingUser.Pointer, newUser.Pointer);
            return new OperationPackage(package, OperationContext.RenameUser, true);
        }

        /// <summary>
        /// Sends user, existing password and new password in that order, and passes true.
        /// </summary>
        public static OperationPackage ChangeUserPassword(PIString user, PIString existingPassword, 
              PIString newPassword)
        {
            var package = UnsafeNativeMethods.OperationPackage.ChangeUserPassword(user.Pointer, 
                  existingPassword.Pointer, newPassword.Pointer);
            return new OperationPackage(package, OperationContext.ChangeUserPassword, true);
        }

        /// <summary>
        /// Takes only the user name and passes true, like the other user changes.
        /// </summary>
        public static OperationPackage DeleteUser(PIString user)
        {
            var package = UnsafeNativeMethods.OperationPackage.DeleteUser(user.Pointer);
            return new OperationPackage(package, OperationContext.DeleteUser, true);
        }

        /// <summary>
        /// group, description and users go by Pointer in that order. No third argument is passed,
        /// as with the other list and search calls.
        /// </summary>
        public static OperationPackage ListGroup(PIString group, PIString description, PIstringArray users)
        {
            var package = UnsafeNativeMethods.OperationPackage.ListGroup(group.Pointer, description.Pointer, users.Pointer);
            return new OperationPackage(package, OperationContext.ListGroup);
        }

        /// <summary>
        /// The wildcard precedes the groups array, mirroring SearchUsers.
        /// </summary>
        public static OperationPackage SearchGroups(PIString wildcard, PIstringArray groups)
        {
            var package = UnsafeNativeMethods.OperationPackage.SearchGroups(wildcard.Pointer, groups.Pointer);
            return new OperationPackage(package, OperationContext.SearchGroups);
        }
        /// <summary>
        /// AddGroup, EditGroup, RenameGroup and DeleteGroup each pass true as the third argument.
        /// RenameGroup takes the existing name before the new one.
        /// </summary>
        public static OperationPackage AddGroup(PIString group, PIString description)
        {
            var package = UnsafeNativeMethods.OperationPackage.AddGroup(group.Pointer, description.Pointer);
            return new OperationPackage(package, OperationContext.AddGroup, true);
        }
        public static OperationPackage EditGroup(PIString group, PIString description)
        {
            var package = UnsafeNativeMethods.OperationPackage.EditGroup(group.Pointer, description.Pointer);
            return new OperationPackage(package, OperationContext.EditGroup, true);
        }
        public static OperationPackage RenameGroup(PIString existingGroup, PIString newGroup)
        {
            var package = UnsafeNativeMethods.OperationPackage.RenameGroup(existingGroup.Pointer, newGroup.Pointer);
            return new OperationPackage(package, OperationContext.RenameGroup, true);
        }
        public static OperationPackage DeleteGroup(PIString group)
        {
            var package = UnsafeNativeMethods.OperationPackage.DeleteGroup(group.Pointer);
            return new OperationPackage(package, OperationContext.DeleteGroup, true);
        }

        /// <summary>
        /// The three RegisterConsumer overloads are chosen by the pointer types passed. A lone
        /// ushort* timeout calls RegisterConsumer. A ushort* timeout with ushort* flags calls
        /// RegisterConsumer2. A uint* timeout with ushort* persistFlag calls RegisterConsumerUid.
        /// Each uses its own tag.
        /// </summary>
        public static unsafe OperationPackage RegisterConsumer(UpdateRegistration registrationKey, ushort* timeout)
        {
            var package = UnsafeNativeMethods.OperationPackage.RegisterConsumer(
                  registrationKey.Pointer, timeout);
            return new OperationPackage(package, OperationContext.RegisterConsumer);
        }

        public static unsafe OperationPackage RegisterConsumer(UpdateRegistration registrationKey, 
              ushort* timeout, ushort* flags)
        {
            var package = UnsafeNativeMethods.OperationPackage.RegisterConsumer2(
                  registrationKey.Pointer, timeout, flags);
            return new OperationPackage(package, OperationContext.RegisterConsumer2);
        }

        public static unsafe OperationPackage RegisterConsumer(UpdateRegistration registrationKey, 
              uint* timeout, ushort* persistFlag)
        {
            var package = UnsafeNativeMethods.OperationPackage.RegisterConsumerUid(
                  registrationKey.Pointer, timeout, persistFlag);
            return new OperationPackage(package, OperationContext.RegisterConsumerUID);
        }

        /// <summary>
        /// The two-argument overload calls UnregisterConsumer. Adding a ushort* persist selects
        /// UnregisterConsumer2, and UnregisterConsumerUid takes only a persist flag.
        /// </summary>
        public static unsafe OperationPackage UnregisterConsumer(UpdateRegistration registrationKey, 
                        ushort* type)
        {
            var package = UnsafeNativeMethods.OperationPackage.UnregisterConsumer(
                      registrationKey.Pointer, type);
            return new OperationPackage(package, OperationContext.UnregisterConsumer);
        }

        public static unsafe OperationPackage UnregisterConsumer(UpdateRegistration registrationKey, 
                        ushort* type, ushort* persist)
        {
            var package = UnsafeNativeMethods.OperationPackage.UnregisterConsumer2(
                      registrationKey.Pointer, type, persist);
            return new OperationPackage(package, OperationContext.UnregisterConsumer2);
        }

        public static unsafe OperationPackage UnregisterConsumerUid(UpdateRegistration registrationKey, 
                        ushort* persistFlag)
        {
            var package = UnsafeNativeMethods.OperationPackage.UnregisterConsumerUid(
                      registrationKey.Pointer, persistFlag);
            return new OperationPackage(package, OperationContext.UnregisterConsumerUID);
        }

        /// <summary>
        /// There are four UpdateSignup overloads, chosen by their arguments. Passing options,
        /// errors and data calls RequestUpdates3. Passing errors and a flag calls RequestUpdates2.
        /// Passing arrays with only a flag calls RequestUpdates. Passing single int pointers calls
        /// RequestUpdate.
        /// </summary>
        public static OperationPackage UpdateSignup(UpdateProducerInfo producer, UpdateRegistration registrationKey, 
                     Int32Array qualifiers, Int32Array databaseFlags, VariantTable options, 
                     Int32Array errors, BlobArray data)
        {
            var package = UnsafeNativeMethods.OperationPackage.RequestUpdates3(producer.Pointer,
                  registrationKey.Pointer, qualifiers.Pointer, databaseFlags.Pointer, 
                  options.Pointer, errors.Pointer, data.Pointer);
            return new OperationPackage(package, OperationContext.RequestUpdates3); 
        }

        public static unsafe OperationPackage UpdateSignup(UpdateProducerInfo producer, 
                    UpdateRegistration registrationKey, Int32Array qualifiers, Int32Array databaseFlags,
                    Int32Array errors, ushort* flag)
        {
            var package = UnsafeNativeMethods.OperationPackage.RequestUpdates2(producer.Pointer,
                  registrationKey.Pointer, qualifiers.Pointer, databaseFlags.Pointer, 
                  errors.Pointer, flag);
            return new OperationPackage(package, OperationContext.RequestUpdates2);
        }

        public static unsafe OperationPackage UpdateSignup(UpdateProducerInfo producer,
                    UpdateRegistration registrationKey, Int32Array qualifiers, Int32Array databaseFlags, 
                    ushort* flag)
        {
            var package = UnsafeNativeMethods.OperationPackage.RequestUpdates(producer.Pointer,
                  registrationKey.Pointer, qualifiers.Pointer, databaseFlags.Pointer,  flag);
            return new OperationPackage(package, OperationContext.RequestUpdates);
        }

        /// <summary>
        /// Takes one qualifier and one database flag as raw int pointers instead of Int32Array
        /// objects, and forwards them unread.
        /// </summary>
        public static unsafe OperationPackage UpdateSignup(UpdateProducerInfo producer,
                       UpdateRegistration registrationKey, int* qualifier, int* databaseFlag, ushort* flag)
        {
            var package = UnsafeNativeMethods.OperationPackage.RequestUpdate(producer.Pointer,
                  registrationKey.Pointer, qualifier, databaseFlag, flag);
            return new OperationPackage(package, OperationContext.RequestUpdate);
        }

        /// <summary>
        /// Passes producer, registration key, qualifiers and database flags in the same order as
        /// CancelUpdates.
        /// </summary>
        public static OperationPackage GetConsumerSignups(UpdateProducerInfo producer, 
              UpdateRegistration registrationKey, Int32Array qualifiers, Int32Array databaseFlags)
        {
            var package = UnsafeNativeMethods.OperationPackage.GetConsumerSignups(producer.Pointer, 
                  registrationKey.Pointer, qualifiers.Pointer, databaseFlags.Pointer);
            return new OperationPackage(package, OperationContext.GetConsumerSignups);
        }
        /// <summary>
        /// Builds the UpdateCollection first and only then asks it for its native package. The
        /// caller gets the collection through the out parameter to reach the update results. Only
        /// registrationKey.Pointer, not the registration object, is handed to the collection.
        /// </summary>
        public static OperationPackage GetUpdates(UpdateProducerInfo producer, UpdateRegistration registrationKey,
            bool clear,int maxCount, out UpdateCollection updates)
        {
            updates = new UpdateCollection(producer, registrationKey.Pointer, clear, maxCount);
            return new OperationPackage(updates.GetOperationPackage(), OperationContext.GetUpdates);
        }
        /// <summary>
        /// Differs from the overload above only in passing maxRemove to the collection, and it is
        /// tagged GetUpdates2.
        /// </summary>
        public static OperationPackage GetUpdates(UpdateProducerInfo producer, UpdateRegistration registrationKey,
             bool clear, int maxCount,int maxRemove, out UpdateCollection updates)
        {
            updates = new UpdateCollection(producer, registrationKey.Pointer, clear, maxCount,maxRemove);
            return new OperationPackage(updates.GetOperationPackage(), OperationContext.GetUpdates2);
        }

        /// <summary>
        /// Builds the collection from clear, qualifier, databaseFlag and pending, in that order. It
        /// then tags the collection's package GetData.
        /// </summary>
        public static OperationPackage GetData(UpdateProducerInfo producer, UpdateRegistration registrationKey,
             bool clear, int qualifier, int databaseFlag, int pending, out UpdateCollection updates)
        {
            updates = new UpdateCollection(producer, registrationKey.Pointer, clear,qualifier,
                                                    databaseFlag,pending);
            return new OperationPackage(updates.GetOperationPackage(), OperationContext.GetData);
        }

        /// <summary>
        /// CancelUpdates takes qualifier and flag arrays. CancelUpdate below takes single raw int
        /// pointers for the same two values.
        /// </summary>
        public static OperationPackage CancelUpdates(UpdateProducerInfo producer, UpdateRegistration registrationKey,
                        Int32Array qualifiers, Int32Array databaseFlags)
        {
            var package = UnsafeNativeMethods.OperationPackage.CancelUpdates(producer.Pointer,
                registrationKey.Pointer, qualifiers.Pointer, databaseFlags.Pointer);
            return new OperationPackage(package, OperationContext.CancelUpdates);
        }

        public static unsafe OperationPackage CancelUpdate(UpdateProducerInfo producer, UpdateRegistration registrationKey,
            int* qualifier, int* databaseFlag)
        {
            var package = UnsafeNativeMethods.OperationPackage.CancelUpdate(producer.Pointer,
                registrationKey.Pointer, qualifier, databaseFlag);
            return new OperationPackage(package, OperationContext.CancelUpdate);
        }
    }
}
