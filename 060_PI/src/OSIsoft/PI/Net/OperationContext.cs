/*
 * Gives each server call an operation context to tag its packages with, looked up in the catalog
 * by an OperationName key, and defines the delegate that turns one context's success, warning and
 * failure metrics into a result. Each property is expression-bodied, so every read calls
 * GetContext again rather than reading a stored field. The properties are internal, so only this
 * assembly can tag packages with them, while the delegate is public for callers that shape
 * statistics.
 */
namespace OSIsoft.PI.Net
{
    /// <summary>
    /// The contexts the operation packages are tagged with. Each comes from the catalog in
    /// <see cref="OperationNameExtensions"/>, so every package of one operation shares one context
    /// (and one entry in <see cref="OperationStatistics"/>).
    /// </summary>
    public partial class OperationContext
    {
        /// <summary>
        /// Here the property name and the catalog key differ: AccessPIGTable reads the PIGTAccess
        /// entry, so searching for the property name alone will not find the key it uses.
        /// </summary>
        internal static OperationContext AccessPIGTable => OperationName.PIGTAccess.GetContext();
        internal static OperationContext AccessRegistryParameters => OperationName.AccessRegistryParameters.GetContext();
        internal static OperationContext AccessSystemDatabase => OperationName.AccessSystemDatabase.GetContext();
        internal static OperationContext AddGroup => OperationName.AddGroup.GetContext();
        internal static OperationContext AddSnapshots => OperationName.AddSnapshots.GetContext();
        internal static OperationContext AddUser => OperationName.AddUser.GetContext();
        internal static OperationContext ArchiveReprocessing => OperationName.ArchiveReprocessing.GetContext();
        internal static OperationContext BackupCommand => OperationName.BackupCommand.GetContext();
        internal static OperationContext BufferData => OperationName.BufferData.GetContext();
        internal static OperationContext BufferHeartBeat => OperationName.BufferHeartBeat.GetContext();
        /// <summary>
        /// The three Bufss properties read three separate catalog entries, so capability,
        /// configuration and statistics calls are counted apart.
        /// </summary>
        internal static OperationContext BufssCapabilities => OperationName.BufssCapabilities.GetContext();
        internal static OperationContext BufssConfig => OperationName.BufssConfig.GetContext();
        internal static OperationContext BufssStatistics => OperationName.BufssStatistics.GetContext();
        internal static OperationContext CancelUpdate => OperationName.CancelUpdate.GetContext();
        /// <summary>
        /// CancelUpdate and CancelUpdates are separate keys, so single and bulk cancels keep
        /// separate statistics; the same holds for the other singular and plural pairs below, such
        /// as RequestUpdate and RequestUpdates.
        /// </summary>
        internal static OperationContext CancelUpdates => OperationName.CancelUpdates.GetContext();
        /// <summary>
        /// ChangeUserPassword reads the EditUserPassword entry: callers use the property name, the
        /// catalog uses the key.
        /// </summary>
        internal static OperationContext ChangeUserPassword => OperationName.EditUserPassword.GetContext();
        /// <summary>
        /// Creating and editing state sets share the one CreateStateSets entry, so their packages
        /// are tagged and counted as a single operation.
        /// </summary>
        internal static OperationContext CreateOrEditStateSets => OperationName.CreateStateSets.GetContext();
        internal static OperationContext CreatePoints => OperationName.CreatePoints.GetContext();
        /// <summary>
        /// CreatePoints2 has its own catalog entry, so calls tagged with it never add to the
        /// CreatePoints statistics; EditPoints2, GetUpdates2 and the other numbered properties
        /// below follow the same rule.
        /// </summary>
        internal static OperationContext CreatePoints2 => OperationName.CreatePoints2.GetContext();
        /// <summary>
        /// DatabaseQuery reads QueryDatabase, with the two words swapped between the property and
        /// the key.
        /// </summary>
        internal static OperationContext DatabaseQuery => OperationName.QueryDatabase.GetContext();
        internal static OperationContext DeleteGroup => OperationName.DeleteGroup.GetContext();
        internal static OperationContext DeletePoints => OperationName.DeletePoints.GetContext();
        internal static OperationContext DeleteStateSet => OperationName.DeleteStateSet.GetContext();
        internal static OperationContext DeleteUser => OperationName.DeleteUser.GetContext();
        internal static OperationContext EditGroup => OperationName.EditGroup.GetContext();
        internal static OperationContext EditPoints => OperationName.EditPoints.GetContext();
        internal static OperationContext EditPoints2 => OperationName.EditPoints2.GetContext();
        internal static OperationContext EditUser => OperationName.EditUser.GetContext();
        /// <summary>
        /// StartArchiveBackup, EndArchiveBackup and BackupCommand are three separate keys, so each
        /// step of a backup is counted on its own.
        /// </summary>
        internal static OperationContext EndArchiveBackup => OperationName.EndArchiveBackup.GetContext();
        internal static OperationContext FlushArchiveSets => OperationName.FlushArchiveSets.GetContext();
        internal static OperationContext ForceArchiveShift => OperationName.ForceArchiveShift.GetContext();
        internal static OperationContext GetAnnotations => OperationName.GetAnnotations.GetContext();
        internal static OperationContext GetArcBulkQuery => OperationName.GetArcBulkQuery.GetContext();
        internal static OperationContext GetArcBulkQueryChunk => OperationName.GetArcBulkQueryChunk.GetContext();
        internal static OperationContext GetArchiveFileList => OperationName.GetArchiveFileList.GetContext();
        internal static OperationContext GetArchiveFileListArcSet => OperationName.GetArchiveFileListArcSet.GetContext();
        internal static OperationContext GetArchiveHeader => OperationName.GetArchiveHeader.GetContext();
        internal static OperationContext GetArchiveStatistics => OperationName.GetArchiveStatistics.GetContext();
        internal static OperationContext GetArchiveSummaries => OperationName.GetArchiveSummaries.GetContext();
        /// <summary>
        /// GetAttributeSet reads GetPointAttributeSets, a plural key behind a singular property
        /// name.
        /// </summary>
        internal static OperationContext GetAttributeSet => OperationName.GetPointAttributeSets.GetContext();
        internal static OperationContext GetConsumerSignups => OperationName.GetConsumerSignups.GetContext();
        internal static OperationContext GetData => OperationName.GetData.GetContext();
        internal static OperationContext GetEndOfStreamEvents => OperationName.GetEndOfStreamEvents.GetContext();
        internal static OperationContext GetExpressionCalculation => OperationName.GetExpressionCalculation.GetContext();
        internal static OperationContext GetExpressionSummaries => OperationName.GetExpressionSummaries.GetContext();
        internal static OperationContext GetExpressionTime => OperationName.GetExpressionTime.GetContext();
        internal static OperationContext GetFilteredEvents => OperationName.GetFilteredEvents.GetContext();
        internal static OperationContext GetFilteredSummaries => OperationName.GetFilteredSummaries.GetContext();
        internal static OperationContext GetLicenseReport => OperationName.GetLicenseReport.GetContext();
        internal static OperationContext GetMessages => OperationName.GetMessages.GetContext();
        internal static OperationContext GetPlotValues => OperationName.GetPlotValues.GetContext();
        internal static OperationContext GetPointEvent => OperationName.GetPointEvent.GetContext();
        internal static OperationContext GetPointEvents => OperationName.GetPointEvents.GetContext();
        internal static OperationContext GetPoints => OperationName.GetPoints.GetContext();
        internal static OperationContext GetPointsEvent => OperationName.GetPointsEvent.GetContext();
        internal static OperationContext GetSnapshotEvent => OperationName.GetSnapshotEvent.GetContext();
        internal static OperationContext GetSnapshotEvents => OperationName.GetSnapshotEvents.GetContext();
        internal static OperationContext GetSnapshotStatistics => OperationName.GetSnapshotStatistics.GetContext();
        internal static OperationContext GetStateSets => OperationName.GetStateSets.GetContext();
        internal static OperationContext GetUpdateManagerStatistics => OperationName.GetUpdateManagerStatistics.GetContext();
        internal static OperationContext GetUpdates => OperationName.GetUpdates.GetContext();
        internal static OperationContext GetUpdates2 => OperationName.GetUpdates2.GetContext();
        internal static OperationContext HealthIncidentQuery => OperationName.HealthIncidentQuery.GetContext();
        internal static OperationContext ListGroup => OperationName.ListGroup.GetContext();
        internal static OperationContext ListUser => OperationName.ListUser.GetContext();
        /// <summary>
        /// PointClasses reads GetPointClasses; the property drops the Get prefix that the key
        /// keeps.
        /// </summary>
        internal static OperationContext PointClasses => OperationName.GetPointClasses.GetContext();
        internal static OperationContext PointSourceTable => OperationName.PointSourceTable.GetContext();
        internal static OperationContext PostBufferedEvents => OperationName.PostBufferedEvents.GetContext();
        internal static OperationContext RegUnregBufferedSource => OperationName.RegUnregBufferedSource.GetContext();
        internal static OperationContext RegisterArchive => OperationName.RegisterArchive.GetContext();
        internal static OperationContext RegisterArchive2 => OperationName.RegisterArchive2.GetContext();
        internal static OperationContext RegisterConsumer => OperationName.RegisterConsumer.GetContext();
        internal static OperationContext RegisterConsumer2 => OperationName.RegisterConsumer2.GetContext();
        /// <summary>
        /// RegisterConsumerUID, like RegisterConsumer and RegisterConsumer2, has its own entry, and
        /// each has a matching Unregister property below that reads a separate key, so a register
        /// and its unregister are never counted together.
        /// </summary>
        internal static OperationContext RegisterConsumerUID => OperationName.RegisterConsumerUID.GetContext();
        internal static OperationContext RegisterUser => OperationName.RegisterUser.GetContext();
        /// <summary>
        /// RenameGroup reads EditGroupName, while RenameStateSet and RenameUser read keys of their
        /// own name.
        /// </summary>
        internal static OperationContext RenameGroup => OperationName.EditGroupName.GetContext();
        internal static OperationContext RenameStateSet => OperationName.RenameStateSet.GetContext();
        internal static OperationContext RenameUser => OperationName.RenameUser.GetContext();
        internal static OperationContext ReplaceSpecificEvent => OperationName.ReplaceSpecificEvent.GetContext();
        internal static OperationContext RequestUpdate => OperationName.RequestUpdate.GetContext();
        internal static OperationContext RequestUpdates => OperationName.RequestUpdates.GetContext();
        /// <summary>
        /// RequestUpdates, RequestUpdates2 and RequestUpdates3 read three distinct keys.
        /// </summary>
        internal static OperationContext RequestUpdates2 => OperationName.RequestUpdates2.GetContext();
        internal static OperationContext RequestUpdates3 => OperationName.RequestUpdates3.GetContext();
        /// <summary>
        /// SearchGroups and SearchUsers read the singular keys SearchGroup and SearchUser.
        /// </summary>
        internal static OperationContext SearchGroups => OperationName.SearchGroup.GetContext();
        internal static OperationContext SearchUsers => OperationName.SearchUser.GetContext();
        internal static OperationContext StartArchiveBackup => OperationName.StartArchiveBackup.GetContext();
        internal static OperationContext UnregisterArchive => OperationName.UnregisterArchive.GetContext();
        internal static OperationContext UnregisterConsumer => OperationName.UnregisterConsumer.GetContext();
        internal static OperationContext UnregisterConsumer2 => OperationName.UnregisterConsumer2.GetContext();
        internal static OperationContext UnregisterConsumerUID => OperationName.UnregisterConsumerUID.GetContext();
        /// <summary>
        /// A new property needs a matching OperationName member to compile, and a property that
        /// reuses another's key, as CreateOrEditStateSets does, merges its statistics into that
        /// entry.
        /// </summary>
        internal static OperationContext UnregisterUser => OperationName.UnregisterUser.GetContext();
    }

    /// <summary>
    /// Builds one result from the metrics collected for an operation context.
    /// </summary>
    public delegate T OperationStatisticsFactory<T>(OperationContext operation, OperationMetric success, OperationMetric warning, OperationMetric failure);
}
