using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace OSIsoft.PI.Net
{
    /// <summary>
    /// File information for a PI Archive Reprocess operation.
    /// </summary>
    public class PIArchiveReprocessFileInfo
    {
        /// <summary>
        /// Reads the start time, end time, set number and leftover entries of one archive file from
        /// a native variant table. The caller keeps ownership of variantTable.
        /// </summary>
        internal PIArchiveReprocessFileInfo(string name, IVariantTable variantTable)
        {
            Name = name;

            // Get file info
            long startTime, endTime;
            ushort archiveSet;
            IntPtr unknownPointer;
            UnsafeNativeMethods.ArchiveReprocess.GetFileInfo(variantTable.Pointer, out startTime, out endTime, out archiveSet, out unknownPointer);

            // The native times are .NET ticks in UTC. The beginning of PI time is mapped to
            // default(DateTime), not null, so it shows as 01/01/0001.
            StartTime = new DateTime(startTime, DateTimeKind.Utc);
            if (StartTime == PIConstants.BeginningOfPiTime)
            {
                StartTime = default(DateTime);
            }

            EndTime = new DateTime(endTime, DateTimeKind.Utc);
            if (EndTime == PIConstants.BeginningOfPiTime)
            {
                EndTime = default(DateTime);
            }

            ArchiveSet = archiveSet;

            // Get unknown entries
            if (unknownPointer != IntPtr.Zero)
            {
                UnknownEntryCollection = new Collection<KeyValuePair<string, object>>();
                // The second argument passes ownership of the leftover table to this wrapper, so
                // disposing it frees the native memory. Entries are copied out first.
                using (var unknown = new VariantTable(unknownPointer, true))
                {
                    foreach (var entry in unknown)
                    {
                        UnknownEntryCollection.Add(entry);
                    }
                }
            }
        }

        /// <summary>
        /// Name of the archive file.
        /// </summary>
        public string Name { get; }

        /// <summary>
        /// Archive start time.
        /// </summary>
        public DateTime? StartTime { get; }

        /// <summary>
        /// Archive end time.
        /// </summary>
        public DateTime? EndTime { get; }

        /// <summary>
        /// Archive set to which the file belongs.
        /// </summary>
        public ushort ArchiveSet { get; }

        internal Collection<KeyValuePair<string, object>> UnknownEntryCollection { get; }
    }

    /// <summary>
    /// Archive reprocess result information.
    /// </summary>
    public class PIArchiveReprocessResult
    {
        /// <summary>
        /// Builds the outcome of one reprocess run from a native report made of file info,
        /// statistics and leftover entries.
        /// </summary>
        internal unsafe PIArchiveReprocessResult(string name, IVariantTable variantTable)
        {
            Name = name;

            // Get archive file info
            IntPtr fileInfoPointer, statsPointer, unknownPointer;
            UnsafeNativeMethods.ArchiveReprocess.GetReport(variantTable.Pointer, out fileInfoPointer, out statsPointer, out unknownPointer);

            // This wrapper is created without the ownership flag, unlike the leftover tables, so
            // disposing it does not pass ownership of the file-info table.
            using (var variant = new VariantTable(fileInfoPointer))
            {
                FileInfo = new PIArchiveReprocessFileInfo(name, variant);
            }

            // Get unknown entries
            if (unknownPointer != IntPtr.Zero)
            {
                ResultUnknownEntryCollection = new Collection<KeyValuePair<string, object>>();
                using (var unknown = new VariantTable(unknownPointer, true))
                {
                    foreach (var entry in unknown)
                    {
                        ResultUnknownEntryCollection.Add(entry);
                    }
                }
            }

            // Get stats
            int statusCode;
            sbyte* errorMessageBytes;
            long startTime, endTime;
            sbyte* inputArchiveNewName;
            int archiveIsDeleted;
            int archiveIsRegistered;

            ulong outputArchivedEventCount,
                inputIndexAndEmptyRecordCount,
                inputUsedRecordCount,
                inputBadRecordCount,
                inputOutOfTimeRangeRecordCount,
                inputDuplicateRecordCount,
                pointNotFoundCount,
                failedToWriteRecordCount,
                failedAnnotationEventCount,
                failedToWriteAnnotationEventCount;
            IntPtr statsUnknownPointer;

            // The out-parameters are positional and must stay in the native function's order. A
            // swapped pair of ulongs would still compile and silently mix up counters.
            UnsafeNativeMethods.ArchiveReprocess.GetStatistics(statsPointer, out statusCode, out errorMessageBytes, out startTime, out endTime,
                out inputArchiveNewName, out archiveIsDeleted, out archiveIsRegistered,
                out outputArchivedEventCount, out inputIndexAndEmptyRecordCount, out inputUsedRecordCount, out inputBadRecordCount,
                out inputOutOfTimeRangeRecordCount, out inputDuplicateRecordCount, out pointNotFoundCount, out failedToWriteRecordCount,
                out failedAnnotationEventCount, out failedToWriteAnnotationEventCount, out statsUnknownPointer);

            Status = new PIStatus(statusCode);

            // Always get the message since the status could still be successful; just has additional information.
            ErrorMessage = PIString.FromSBytePointer(errorMessageBytes);

            // The beginning of PI time is mapped to default(DateTime) here too, so "unset" shows
            // as DateTime.MinValue, not null.
            StartTime = new DateTime(startTime, DateTimeKind.Utc);
            if (StartTime == PIConstants.BeginningOfPiTime)
            {
                StartTime = default(DateTime);
            }

            EndTime = new DateTime(endTime, DateTimeKind.Utc);
            if (EndTime == PIConstants.BeginningOfPiTime)
            {
                EndTime = default(DateTime);
            }

            InputArchiveNewName = PIString.FromSBytePointer(inputArchiveNewName);

            // Only the value 1 counts as true, so any other nonzero native value reads as false.
            InputArchiveDeleted = (archiveIsDeleted == 1);
            IsArchiveRegistered = (archiveIsRegistered == 1);

            OutputArchiveEventCount = outputArchivedEventCount;
            InputIndexAndEmptyRecordCount = inputIndexAndEmptyRecordCount;
            InputUsedRecordCount = inputUsedRecordCount;
            InputBadRecordCount = inputBadRecordCount;
            InputOutOfTimeRangeRecordCount = inputOutOfTimeRangeRecordCount;
            InputDuplicateRecordCount = inputDuplicateRecordCount;
            PointNotFoundCount = pointNotFoundCount;
            FailedToWriteRecordCount = failedToWriteRecordCount;
            FailedAnnotationEventCount = failedAnnotationEventCount;
            // This counter comes from the annotation write failures, not from general event write
            // failures.
            FailedToWriteEventCount = failedToWriteAnnotationEventCount;

            if (statsUnknownPointer != IntPtr.Zero)
            {
                StatisticsUnknownEntryCollection = new Collection<KeyValuePair<string, object>>();
                using (var variant = new VariantTable(statsUnknownPointer, true))
                {
                    foreach (var entry in variant)
                    {
                        StatisticsUnknownEntryCollection.Add(entry);
                    }
                }
            }
        }

        /// <summary>
        /// Name of the archive file.
        /// </summary>
        public string Name { get; }

        /// <summary>
        /// PI Archive probcess result status. An error could still occur even
        /// with a successful result.  Check against ErrorMessage.
        /// </summary>
        public PIStatus Status { get; }

        /// <summary>
        /// Relevant Archive reprocess error message. Could be empty even if
        /// an error occurs.
        /// </summary>
        public string ErrorMessage { get; }

        /// <summary>
        /// Get the archive start time.
        /// </summary>
        public DateTime? StartTime { get; }

        /// <summary>
        /// Get the archive end time.
        /// </summary>
        public DateTime? EndTime { get; }

        /// <summary>
        /// New name to be used to register the reprocessed archive file.
        /// Empty if an error occurred.
        /// </summary>
        public string InputArchiveNewName { get; }

        /// <summary>
        /// True if the archive file was deleted.
        /// </summary>
        public bool InputArchiveDeleted { get; }

        /// <summary>
        /// True of the archive is registered.
        /// </summary>
        public bool IsArchiveRegistered { get; }

        /// <summary>
        /// Gets the reprocessed archive file information
        /// </summary>
        public PIArchiveReprocessFileInfo FileInfo { get; }

        /// <summary>
        /// The number of events written to the output archive.
        /// </summary>
        public ulong OutputArchiveEventCount { get; }

        /// <summary>
        /// Indicates the number of index and empty records encountered.
        /// </summary>
        public ulong InputIndexAndEmptyRecordCount { get; }

        /// <summary>
        /// Indicates the number of data records encountered. These records
        /// have a non-zero point id and contain events.
        /// </summary>
        public ulong InputUsedRecordCount { get; }

        /// <summary>
        /// Indicates the number of corrupt records encountered.
        /// </summary>
        public ulong InputBadRecordCount { get; }

        /// <summary>
        /// Indicates the number of events with timestamps outside the
        /// start and end time range of the archive.
        /// </summary>
        public ulong InputOutOfTimeRangeRecordCount { get; }

        /// <summary>
        /// Indicates the number of repeated events in the archive.
        /// </summary>
        public ulong InputDuplicateRecordCount { get; }

        /// <summary>
        /// Indicates the number of events encountered that belong to
        /// a non-existent point. These records are written to infields.dat.
        /// </summary>
        public ulong PointNotFoundCount { get; }

        /// <summary>
        /// Indicates the number of records that could not be written to
        /// the output archive.
        /// </summary>
        public ulong? FailedToWriteRecordCount { get; }

        /// <summary>
        /// Indicates the number of annotation events that could not be written
        /// to the output archive.
        /// </summary>
        public ulong FailedAnnotationEventCount { get; }

        /// <summary>
        /// Indicates the number of failures while writing events. For example,
        /// if replace mode is used when reprocessing the archive, then duplicate
        /// events might not be written.
        /// </summary>
        public ulong? FailedToWriteEventCount { get; }

        internal Collection<KeyValuePair<string, object>> StatisticsUnknownEntryCollection { get; }

        internal Collection<KeyValuePair<string, object>> ResultUnknownEntryCollection { get; }
    }

    /// <summary>
    /// Archive reprocess task information.
    /// </summary>
    public class PIArchiveReprocessTask
    {      
        /// <summary>
        /// Reads the state of a reprocess task. A null stats pointer means no reprocess is running,
        /// and the progress fields then take fixed idle values.
        /// </summary>
        internal PIArchiveReprocessTask(string name, IVariantTable variantTable)
        {
            // Get file info
            IntPtr fileInfoPointer, statsPointer, unknownPointer;
            // The unknownPointer local gets this first call's leftover table, which is wrapped and
            // disposed before GetTaskStatistics reuses the same local for its own table.
            UnsafeNativeMethods.ArchiveReprocess.GetArchiveReprocessTask(variantTable.Pointer, out fileInfoPointer, out statsPointer, out unknownPointer);

            using (var variant = new VariantTable(fileInfoPointer))
            {
                FileInfo = new PIArchiveReprocessFileInfo(name, variant);
            }

            // Get unknown entries
            if (unknownPointer != IntPtr.Zero)
            {
                using (var unknown = new VariantTable(unknownPointer, true))
                {
                    TaskUnknownEntryCollection = new Collection<KeyValuePair<string, object>>();
                    foreach (var entry in unknown)
                    {
                        TaskUnknownEntryCollection.Add(entry);
                    }
                }
            }

            if (statsPointer != IntPtr.Zero)
            {
                IsReprocessing = true;

                byte stageByte;
                long startTime;
                byte stagePercentComplete;
                int isPausedInt;

                UnsafeNativeMethods.ArchiveReprocess.GetTaskStatistics(statsPointer, out stageByte, out startTime, out stagePercentComplete, out isPausedInt, out unknownPointer);

                if (unknownPointer != IntPtr.Zero)
                {
                    using (var unknown = new VariantTable(unknownPointer, true))
                    {
                        StatisticsUnknownEntryCollection = new Collection<KeyValuePair<string, object>>();
                        foreach (var entry in unknown)
                        {
                            StatisticsUnknownEntryCollection.Add(entry);
                        }
                    }
                }

                // A direct cast, so an unexpected stage byte gives an unnamed enum value instead
                // of an exception.
                Stage = (ReprocessArchiveStage) stageByte;
                StartTime = new DateTime(startTime, DateTimeKind.Utc);
                if (StartTime == PIConstants.BeginningOfPiTime)
                {
                    StartTime = default(DateTime);
                }
                CurrentStagePercentComplete = stagePercentComplete;
                // The native paused flag is treated as a status code. The task counts as paused
                // exactly when that status is an error, and that status is the reason.
                PausedReason = new PIStatus(isPausedInt);
                IsPaused = PausedReason.IsError;
            }
            else
            {
                IsReprocessing = false;
                // In the idle state, Stage holds PrepareOutputFile rather than null, so callers
                // should check IsReprocessing before reading Stage.
                Stage = ReprocessArchiveStage.PrepareOutputFile;
                StartTime = default(DateTime);
                CurrentStagePercentComplete = 0;
                PausedReason = null;
                IsPaused = false;
            }
        }

        /// <summary>
        /// Indicates that a PI Archive reprocess task is taking place.
        /// </summary>
        public bool IsReprocessing { get; }

        /// <summary>
        /// Indicates the current stage the reprocess task is in.
        /// </summary>
        public ReprocessArchiveStage? Stage { get; }

        /// <summary>
        /// Indicates the start time of the current reprocess task stage.
        /// </summary>
        public DateTime? StartTime { get; }

        /// <summary>
        /// Indicates the percentage value of the current archive reprocess stage.
        /// </summary>
        public byte? CurrentStagePercentComplete { get; }

        /// <summary>
        /// Indicates whether an archive reprocess task is paused.
        /// </summary>
        public bool? IsPaused { get; }

        /// <summary>
        /// Indicates the reason why a reprocess task is paused. This attribute only has
        /// meaning when the IsPaused attribute is true.
        /// </summary>
        public PIStatus PausedReason { get; }

        /// <summary>
        /// Gets the reprocessed archive file information
        /// </summary>
        public PIArchiveReprocessFileInfo FileInfo { get; }

        internal Collection<KeyValuePair<string, object>> StatisticsUnknownEntryCollection { get; }

        internal Collection<KeyValuePair<string, object>> TaskUnknownEntryCollection { get; }
    }
}
