/*
 * Defines shared string constants grouped into nested static classes, plus two static readonly
 * values on the outer class that are computed at runtime. The nested classes hold only const
 * strings, which the compiler copies into each place that uses them, so reading them never runs an
 * initializer. Only the two readonly fields on PIConstants run code: they are set once, in
 * declaration order, when the type is initialized, and stay fixed for the rest of the application
 * domain. The same string can appear in several nested classes, and each class gives its members
 * their own scope.
 */
using System;

namespace OSIsoft.PI.Net
{
    /// <summary>
    /// Being static and internal, this class cannot be instantiated or derived from and is visible
    /// only inside its assembly and any friend assemblies. It has no explicit static constructor,
    /// so the runtime may initialize its readonly fields at any point before their first use, not
    /// exactly at first access.
    /// </summary>
    internal static class PIConstants
    {
        /// <summary>
        /// Set from the configuration constant when PIConstants is initialized. DateTime is a value
        /// type, so the field holds its own copy, and readonly prevents any reassignment after type
        /// initialization.
        /// </summary>
        internal static readonly DateTime BeginningOfPiTime = Configuration.Constants.BeginningOfPITime;
        /// <summary>
        /// Calls into native code during type initialization and caches the result for the life of
        /// the application domain, so a mode change made afterwards is not seen through this field.
        /// If that call throws, the runtime raises a TypeInitializationException, and every later
        /// access to either readonly field on PIConstants throws again. The nested classes are
        /// separate types with only const members and are not affected.
        /// </summary>
        internal static readonly int CurrentValueMode = UnsafeNativeMethods.PIevent.GetCurrentValueMode();

        /// <summary>
        /// Each value repeats its member name exactly. KnownStreamAttributeName keeps a separate
        /// set of lowercase values with a pt prefix (ptowner, ptgroup, ptaccess), so the two groups
        /// are not interchangeable.
        /// </summary>
        internal static class ACL
        {
            internal const string Owner = "Owner";
            internal const string Group = "Group";
            internal const string Access = "Access";
        }
        /// <summary>
        /// Most values here repeat their member names in the same case, but several do not, so the
        /// literal rather than the identifier is what callers receive. AddRatePerHour holds spaces
        /// and a slash, UidAnnotation and the four values from Fixed to Mounted start in lowercase,
        /// and ArchiveFutureAutoArchiveFileRoot has an underscore that the name lacks.
        /// </summary>
        internal static class ArchiveFileInfo
        {
            internal const string Version = "Version";
            internal const string Path = "Path";
            internal const string Type = "Type";
            internal const string State = "State";
            internal const string Writeable = "Writeable";
            internal const string Shiftable = "Shiftable";
            internal const string StartTime = "StartTime";
            internal const string EndTime = "EndTime";
            internal const string RecordSize = "RecordSize";
            internal const string RecordCount = "RecordCount";
            /// <summary>
            /// This is the only value in this group containing spaces and a slash, so no simple
            /// case or spacing rule produces it from the member name.
            /// </summary>
            internal const string AddRatePerHour= "Add Rate/Hour";
            internal const string FreePrimary = "FreePrimary";
            internal const string MaxPrimary = "MaxPrimary";
            internal const string FreeOverflow = "FreeOverflow";
            internal const string MaxOverflow = "MaxOverflow";
            internal const string LastBackup = "LastBackup";
            /// <summary>
            /// The value repeats the identifier letter for letter. Renaming the member leaves the
            /// stored string unchanged, while editing the literal changes the string every caller
            /// gets.
            /// </summary>
            internal const string UsedAnnotatons = "UsedAnnotatons";
            internal const string MaxAnnotation = "MaxAnnotation";
            /// <summary>
            /// Unlike its neighbours, the value starts with a lowercase letter while the member
            /// name starts with a capital. Only the literal decides the string.
            /// </summary>
            internal const string UidAnnotation = "uidAnnotation";
            internal const string AnnotationFileSize = "AnnotationFileSize";
            internal const string LastModifiedTime = "LastModifiedTime";
            internal const string TotEvents = "TotEvents";
            internal const string Fillpct = "Fillpct";
            internal const string PrimIndices = "PrimIndices";
            internal const string OVIndices = "OVIndices";
            internal const string AvgEvPerRec = "AvgEvPerRec";
            internal const string MaxOverlappingPrimary = "MaxOverlappingPrimary";
            internal const string ArcSetNo = "ArcSetNo";
            internal const string ArchiveID = "ArchiveID";
            internal const string Corrupt = "Corrupt";
            /// <summary>
            /// Fixed, Dynamic, AutoDyn and Mounted hold all-lowercase values regardless of the
            /// capitals in their member names.
            /// </summary>
            internal const string Fixed = "fixed";
            internal const string Dynamic = "dynamic";
            internal const string AutoDyn = "autodyn";
            internal const string Mounted = "mounted";
            internal const string ArcList = "ArcList";
            internal const string Shifttm = "Shifttm";
            internal const string ShiftInProgress = "ShiftInProgress";
            internal const string ShiftFailed = "ShiftFailed";
            internal const string ShiftFailedStatus = "ShiftFailedStatus";
            internal const string TargetArc = "TargetArc";
            /// <summary>
            /// The value joins two parts with an underscore that the member name omits.
            /// </summary>
            internal const string ArchiveFutureAutoArchiveFileRoot = "Archive_FutureAutoArchiveFileRoot";
            internal const string DriveInfo = "DriveInfo";
            internal const string ShiftType = "ShiftType";
            internal const string ShiftTimezone = "ShiftTimezone";
            internal const string Indent = "Indent";
            internal const string PctUsage = "PctUsage";
            internal const string Flags = "Flags";
            internal const string MaxFiles = "MaxFiles";
            internal const string CreateFlags = "CreateFlags";
            /// <summary>
            /// The Historic and Future drive entries form two parallel triples of letter, free and
            /// size keys, each value matching its member name.
            /// </summary>
            internal const string HistoricDriveLetter = "HistoricDriveLetter";
            internal const string HistoricDriveFree = "HistoricDriveFree";
            internal const string HistoricDriveSize = "HistoricDriveSize";
            internal const string FutureDriveLetter = "FutureDriveLetter";
            internal const string FutureDriveFree = "FutureDriveFree";
            internal const string FutureDriveSize = "FutureDriveSize";
        }
        /// <summary>
        /// Every value in this group is a phrase with spaces rather than a single token. A match
        /// against these keys needs the exact spacing and capitalization shown, including the
        /// parenthesized unit in ArchiveShiftPredictionHr.
        /// </summary>
        internal static class ArchiveStatistics
        {
            internal const string ArchivedEvents = "Archived Events";
            internal const string OutOfOrderEvents = "Out of Order Events";
            internal const string EventsCascadeCount = "Events Cascade Count";
            internal const string EventsRead = "Events Read";
            internal const string ReadOperations = "Read Operations";
            internal const string CacheRecordCount = "Cache Record Count";
            internal const string CacheRecordsCreated = "Cache Records Created";
            internal const string CacheRecordMemoryReads = "Cache Record Memory Reads";
            internal const string CacheCleanCount = "Cache Clean Count";
            internal const string ArchiveRecordDiskReads = "Archive Record Disk Reads";
            internal const string ArchiveRecordDiskWrites = "Archive Record Disk Writes";
            internal const string UnflushedEvents = "Unflushed Events";
            internal const string UnflushedPoints = "Unflushed Points";
            internal const string PointFlushCount = "Point Flush Count";
            internal const string PrimaryArchiveNumber = "Primary Archive Number";
            /// <summary>
            /// The hour unit sits in parentheses inside the string itself, so the unit is part of
            /// the key that any match must reproduce.
            /// </summary>
            internal const string ArchiveShiftPredictionHr = "Archive Shift Prediction (hr)";
            internal const string ArchivingFlag = "Archiving Flag";
            internal const string ArchiveBackupFlag = "Archive Backup Flag";
            internal const string FlushedEvents = "Flushed Events";
            internal const string ShiftOrSystemBackupFlag = "Shift or System Backup Flag";
            internal const string FailedArchiveShiftFlag = "Failed Archive Shift Flag";
            internal const string OverflowIndexRecordCount = "Overflow Index Record Count";
            internal const string OverflowDataRecordCount = "Overflow Data Record Count";
            internal const string ArchiveLoadedFlag = "Archive Loaded Flag";
        }
        /// <summary>
        /// This group mixes several kinds of strings: lowercase words from Mode to History,
        /// hyphen-prefixed values named with a Dash prefix, uppercase words such as COPY and FULL,
        /// compact keys without spaces, and spaced labels. Several labels appear twice, once in
        /// each spacing style.
        /// </summary>
        internal static class Backup
        {
            internal const string Mode = "mode";
            internal const string Path = "path";
            internal const string Start = "start";
            internal const string Abort = "abort";
            internal const string Crf = "crf";
            internal const string Query = "query";
            internal const string History = "history";
            /// <summary>
            /// Each constant named with a Dash prefix keeps the leading hyphen inside its value.
            /// Prefixing another hyphen would produce a double hyphen.
            /// </summary>
            internal const string DashLastReport = "-lastreport";
            /// <summary>
            /// This is an all-uppercase value with no separators. It is distinct from Null further
            /// down, which holds the mixed-case word Null.
            /// </summary>
            internal const string OptionalParamIsNull = "OPTIONALPARAMISNULL";
            internal const string DashArcDir = "-arcdir";
            internal const string DashNumArch = "-numarch";
            internal const string DashComponent = "-component";
            internal const string DashExclude = "-exclude";
            /// <summary>
            /// Unlike the other hyphenated values, this one keeps an internal capital letter, so
            /// those values are not uniformly lowercase.
            /// </summary>
            internal const string DashExcludeFuture = "-excludeFuture";
            internal const string DashType = "-type";
            internal const string DashOutput = "-output";
            internal const string DashNewArcDir = "-newarcdir";
            internal const string DashCutoff = "-cutoff";
            internal const string DashVerbose = "-verbose";
            /// <summary>
            /// Copy, Incremental, Differential and Full hold fully uppercase words, while their
            /// member names use only an initial capital.
            /// </summary>
            internal const string Copy = "COPY";
            internal const string Incremental = "INCREMENTAL";
            internal const string Differential = "DIFFERENTIAL";
            internal const string Full = "FULL";
            internal const string Identify = "identify";
            internal const string FileList = "FileList";
            internal const string ComponentName = "ComponentName";
            internal const string LastBackup = "LastBackup";
            internal const string LastModified = "LastModified";
            internal const string SizeInBytes = "SizeInBytes";
            internal const string Unsupported = "Unsupported";
            internal const string Null = "Null";
            internal const string ComponentList = "ComponentList";
            /// <summary>
            /// Most members ending in NoSpace have a spaced counterpart in this class. For example,
            /// ComponentDescriptionNoSpace holds ComponentDescription while ComponentDescription
            /// holds Component Description. Picking the wrong member gives a string that differs
            /// only by its spaces.
            /// </summary>
            internal const string ComponentDescriptionNoSpace = "ComponentDescription";
            internal const string ExternalComponentList = "ExternalComponentList";
            /// <summary>
            /// This is the spaced form with the millisecond unit in parentheses.
            /// FreezeTransitionMsNoSpace below holds the same words with no spaces at all.
            /// </summary>
            internal const string FreezeTransitionMs = "Freeze Transition (ms)";
            internal const string ThawTransitionMs = "Thaw Transition (ms)";
            internal const string Description = "Description";
            internal const string Status = "Status";
            internal const string BackupStartNoSpace = "BackupStart";
            internal const string BackupEnd = "BackupEnd";
            internal const string StatusNum = "StatusNum";
            internal const string MegaBytesCopied = "MegaBytesCopied";
            internal const string FilesCopied = "FilesCopied";
            internal const string FilesSkipped = "FilesSkipped";
            internal const string FileCopyFailures = "FileCopyFailures";
            internal const string FilesTotal = "FilesTotal";
            internal const string Type = "Type";
            /// <summary>
            /// The slash is part of the value and joins the two uppercase words.
            /// </summary>
            internal const string NumarchCutoff = "NUMARCH/CUTOFF";
            internal const string Vss = "VSS";
            internal const string ComponentMode = "ComponentMode";
            internal const string ThirdParty = "ThirdParty";
            /// <summary>
            /// This NoSpace member has no spaced counterpart in this class.
            /// </summary>
            internal const string InitDurationSNoSpace = "InitDuration(s)";
            internal const string FreezeTime = "FreezeTime";
            internal const string FreezeTransitionMsNoSpace = "FreezeTransition(ms)";
            internal const string FreezeDurationMsNoSpace = "FreezeDuration(ms)";
            internal const string VerificationStart = "VerificationStart";
            internal const string IdentifyStart = "IdentifyStart";
            internal const string IdentifyEnd = "IdentifyEnd";
            internal const string BackupState = "Backup State";
            internal const string BackupInProgress = "Backup in Progress";
            /// <summary>
            /// The value is the uppercase text FALSE, a string and not a Boolean, so it compares
            /// only against text.
            /// </summary>
            internal const string False = "FALSE";
            internal const string LastBackupEvent = "Last Backup Event";
            internal const string VssSupported = "VSS Supported";

            /// <summary>
            /// From here on, most values are spaced, mixed-case labels. Several pair with compact
            /// forms above, such as BackupStart against BackupStartNoSpace.
            /// </summary>
            internal const string CurrentFile = "Current File";
            internal const string CurrentFilePercentComplete = "Current File Percent Complete";
            internal const string OverallPercentComplete = "Overall Percent Complete";
            internal const string Destination = "Destination";
            internal const string Report = "Report";
            internal const string UnchangedSkipped = "unchanged skipped";
            internal const string BackedUp = "backed up";
            internal const string BackedUpTo = "backed up to";
            /// <summary>
            /// The literal ends with a space after Error. Text appended directly to it, such as a
            /// number, is therefore separated from the word without adding a space.
            /// </summary>
            internal const string BackupFailedError = "Backup failed. Error ";
            internal const string ComponentDescription = "Component Description";
            internal const string BackupStart = "Backup Start";
            internal const string BackupDurationS = "Backup Duration (s)";
            internal const string RegistrationTime = "Registration Time";
            internal const string Version = "Version";
            internal const string BackupSummary = "Backup Summary";
            internal const string VerboseFileBackupReport = "Verbose File Backup Report";
            internal const string SubsystemsRegisteredForBackup = "Subsystems Registered for Backup";
            internal const string NonVssBackupStatistics = "Non-VSS Backup Statistics";
            internal const string VssExternalComponentStatistics = "VSS External Component Statistics";
            internal const string VssBackupStatistics = "VSS Backup Statistics";
            /// <summary>
            /// HISTORYREPORT differs from the History value, which is lowercase, and from
            /// BackupHistory, which is spaced mixed case, so the three are different strings.
            /// </summary>
            internal const string HistoryReport = "HISTORYREPORT";
            internal const string BackupHistory = "Backup History";
        }
        /// <summary>
        /// IsTCPListenerOpen and NumConnections here hold the same strings as the like-named
        /// members of PIConnectionStatistics. Each group keeps its own constant, so changing one
        /// leaves the other unchanged.
        /// </summary>
        internal static class CollectiveMemberStatistics
        {
            internal const string LastCommTime = "LastCommTime";
            internal const string LastSyncTime = "LastSyncTime";
            internal const string CommStatus = "CommStatus";
            internal const string SyncStatus = "SyncStatus";
            internal const string LastSyncRecordID = "LastSyncRecordID";
            internal const string SyncFailReason = "SyncFailReason";
            internal const string IsAvailable = "IsAvailable";
            internal const string IsCurrentServer = "IsCurrentServer";
            internal const string UnavailableReason = "UnavailableReason";
            internal const string IsTCPListenerOpen = "IsTCPListenerOpen";
            internal const string IsConnectedToPrimary = "IsConnectedToPrimary";
            internal const string NumConnections = "NumConnections";
        }
        /// <summary>
        /// Three members hold values that differ from their names beyond case. SyncNow adds a
        /// Command suffix, NetworkPath holds FQDN and PublicKey holds PublicCert. Code that needs
        /// the literal key must use the value, not the identifier.
        /// </summary>
        internal static class CollectiveMetadata
        {
            internal const string Description = "Description";
            internal const string CollectiveID = "CollectiveID";
            internal const string CollectiveStatus = "CollectiveStatus";
            internal const string Status = "Status";
            internal const string NewName = "NewName";
            internal const string PISystemElementType = "PISystemElementType";
            /// <summary>
            /// The member name capitalizes the D in MetaData but the value does not, so the name's
            /// spelling does not reproduce this string.
            /// </summary>
            internal const string RPCMetaData = "RPCMetadata";
            internal const string Collective = "Collective";
            internal const string ServerName = "ServerName";
            internal const string SyncNow = "SyncNowCommand";
            internal const string CommPeriod = "CommPeriod";
            internal const string SyncPeriod = "SyncPeriod";
            internal const string Role = "Role";
            internal const string Name = "Name";
            /// <summary>
            /// This holds FQDN, not a word derived from the member name.
            /// </summary>
            internal const string NetworkPath = "FQDN";
            internal const string ServerID = "ServerID";
            internal const string PublicKey = "PublicCert";
        }
        /// <summary>
        /// StartTime and EndTime repeat values also defined in ArchiveFileInfo and PILicense, with
        /// each nested class keeping its own copy of the string.
        /// </summary>
        internal static class DataArchiveIncident
        {
            internal const string Source = "Source";
            internal const string Subsystem = "Subsystem";
            internal const string Detail = "Detail";
            internal const string Status = "Status";
            internal const string IncidentTime = "IncidentTime";
            internal const string UserCleared = "UserCleared";
            internal const string ClearIncidents = "ClearIncidents";
            internal const string IDList = "IDList";
            internal const string StartTime = "StartTime";
            internal const string EndTime = "EndTime";
            internal const string IncidentUpdates = "IncidentUpdates";
            internal const string UpdateTime = "UpdateTime";
        }
        /// <summary>
        /// This class holds a single key, as does PITuningParameter. Each still forms its own scope
        /// for member names.
        /// </summary>
        internal static class DatabaseQuery
        {
            internal const string ServerInfo = "ServerInfo";
        }
        /// <summary>
        /// DispRName appears here and in Identity with the same value.
        /// </summary>
        internal static class DatabaseSecurity
        {
            internal const string Description = "Description";
            internal const string Security = "Security";
            internal const string DispRName = "DispRName";
        }
        /// <summary>
        /// This group uses the short Desc where DatabaseSecurity uses Description, so the two
        /// groups share no key for that entry.
        /// </summary>
        internal static class Identity
        {
            internal const string Desc = "Desc";
            internal const string Type = "Type";
            internal const string Flags = "Flags";
            internal const string DispRID = "DispRID";
            internal const string InvalidFlags = "InvalidFlags";
            internal const string DispRName = "DispRName";
        }
        /// <summary>
        /// Every value in this group is lowercase with no spaces. Many are shortened forms that
        /// differ from their member names: ID maps to pointid, RecordNumber to recno and
        /// SourcePointID to srcptid. A new member needs its exact string, not a lowercased
        /// identifier.
        /// </summary>
        internal static class KnownStreamAttributeName
        {
            internal const string ID = "pointid";
            internal const string RecordNumber = "recno";
            internal const string ClassID = "ptclassid";
            internal const string ClassRevision = "ptclassrev";
            internal const string ClassName = "ptclassname";
            internal const string Tag = "tag";
            internal const string NewTag = "newtag";
            /// <summary>
            /// Owner, Group, Access and Security carry a pt prefix, while the Data members below
            /// carry a data prefix, giving two separate sets of four keys.
            /// </summary>
            internal const string Owner = "ptowner";
            internal const string Group = "ptgroup";
            internal const string Access = "ptaccess";
            internal const string Security = "ptsecurity";
            internal const string DataOwner = "dataowner";
            internal const string DataGroup = "datagroup";
            internal const string DataAccess = "dataaccess";
            internal const string DataSecurity = "datasecurity";
            internal const string DigitalSetName = "digitalset";
            /// <summary>
            /// The two percentage keys differ from the deviation keys only by a percent suffix:
            /// excdevpercent against excdev, and compdevpercent against compdev.
            /// </summary>
            internal const string ExceptionPercentage = "excdevpercent";
            internal const string CompressionPercentage = "compdevpercent";
            internal const string SourceTag = "sourcetag";
            internal const string EventString = "eventstr";
            internal const string FilterString = "filterstr";
            internal const string Descriptor = "descriptor";
            internal const string ExtendedDescriptor = "exdesc";
            internal const string TypicalValue = "typicalvalue";
            internal const string EngineeringUnits = "engunits";
            internal const string Zero = "zero";
            internal const string Span = "span";
            internal const string PointType = "pointtype";
            internal const string PointSource = "pointsource";
            internal const string Scan = "scan";
            /// <summary>
            /// The exception keys use an exc prefix and the compression keys further down use a
            /// comp prefix, each followed by min, max or dev.
            /// </summary>
            internal const string ExceptionMin = "excmin";
            internal const string ExceptionMax = "excmax";
            internal const string ExceptionDeviation = "excdev";
            internal const string Shutdown = "shutdown";
            internal const string Archiving = "archiving";
            internal const string Compressing = "compressing";
            internal const string Step = "step";
            internal const string CompressionMin = "compmin";
            internal const string CompressionMax = "compmax";
            internal const string CompressionDeviation = "compdev";
            internal const string CreationDate = "creationdate";
            internal const string Creator = "creator";
            internal const string ChangeDate = "changedate";
            internal const string Changer = "changer";
            internal const string DisplayDigits = "displaydigits";
            /// <summary>
            /// The five location keys differ only in their trailing digit, from location1 to
            /// location5.
            /// </summary>
            internal const string Location1 = "location1";
            internal const string Location2 = "location2";
            internal const string Location3 = "location3";
            internal const string Location4 = "location4";
            internal const string Location5 = "location5";
            internal const string FilterCode = "filtercode";
            internal const string SquareRoot = "squareroot";
            internal const string TotalCode = "totalcode";
            /// <summary>
            /// The value is the shortened convers, not the member name in lowercase.
            /// </summary>
            internal const string Conversion = "convers";
            internal const string SourcePointID = "srcptid";
            internal const string InstrumentTag = "instrumenttag";
            internal const string UserInt1 = "userint1";
            internal const string UserInt2 = "userint2";
            internal const string UserReal1 = "userreal1";
            internal const string UserReal2 = "userreal2";
            internal const string Period = "period";
            internal const string Offset = "offset";
            internal const string Future = "future";
        }
        /// <summary>
        /// Every value in this group repeats its member name exactly, and none contains a space.
        /// Many members share the BDBAnalysis or BDB2EF prefix.
        /// </summary>
        internal static class PIAFLink
        {
            internal const string BDBAnalysis = "BDBAnalysis";
            internal const string BDBAnalysisFlag = "BDBAnalysisFlag";
            internal const string BDBUnmappedPIIdentities = "BDBUnmappedPIIdentities";
            internal const string Level = "Level";
            internal const string TraceTimeout = "TraceTimeout";
            internal const string UseOwnLog = "UseOwnLog";
            internal const string TraceFile = "TraceFile";
            internal const string Trace = "Trace";
            internal const string ResetMDB = "ResetMDB";
            /// <summary>
            /// BDB2EFMigrationStatus, BDB2EFMigrationState and BDB2EFCurrentMigrationStatus are
            /// three distinct strings. Using one in place of another changes the key.
            /// </summary>
            internal const string BDB2EFMigrationStatus = "BDB2EFMigrationStatus";
            internal const string Query = "Query";
            internal const string BDBAnalysisStatus = "BDBAnalysisStatus";
            internal const string BDBAnalysisProgressState = "BDBAnalysisProgressState";
            internal const string BDBAnalysisProgress = "BDBAnalysisProgress";
            internal const string BDBAnalysisInProgress = "BDBAnalysisInProgress";
            internal const string BDBAnalysisPctComplete = "BDBAnalysisPctComplete";
            internal const string BDBAnalysisReport = "BDBAnalysisReport";
            internal const string BDBAnalysisStartTime = "BDBAnalysisStartTime";

            internal const string BDBAnalysisEndTime = "BDBAnalysisEndTime";
            internal const string BDBAnalysisEventsProcessed = "BDBAnalysisEventsProcessed";
            internal const string BDB2EFReportFilePath = "BDB2EFReportFilePath";
            internal const string BDB2EFMigrationState = "BDB2EFMigrationState";
            internal const string BDB2EFCurrentMigrationStatus = "BDB2EFCurrentMigrationStatus";
            /// <summary>
            /// The event frame counts and the event counts below form two parallel sets of five
            /// keys: Batch, UnitBatch, Subbatch, Campaign and Total.
            /// </summary>
            internal const string BDB2EFBatchEventFrameCount = "BDB2EFBatchEventFrameCount";
            internal const string BDB2EFUnitBatchEventFrameCount = "BDB2EFUnitBatchEventFrameCount";
            /// <summary>
            /// Subbatch has a lowercase b in both name and value, unlike the capital B in
            /// UnitBatch.
            /// </summary>
            internal const string BDB2EFSubbatchEventFrameCount = "BDB2EFSubbatchEventFrameCount";
            internal const string BDB2EFCampaignEventFrameCount = "BDB2EFCampaignEventFrameCount";
            internal const string BDB2EFTotalEventFrameCount = "BDB2EFTotalEventFrameCount";
            internal const string BDB2EFBatchEventCount = "BDB2EFBatchEventCount";
            internal const string BDB2EFUnitBatchEventCount = "BDB2EFUnitBatchEventCount";
            internal const string BDB2EFSubbatchEventCount = "BDB2EFSubbatchEventCount";
            internal const string BDB2EFCampaignEventCount = "BDB2EFCampaignEventCount";
            internal const string BDB2EFTotalEventCount = "BDB2EFTotalEventCount";
            internal const string BDB2EFBDBAvailability = "BDB2EFBDBAvailability";
            internal const string BaseQueryResults = "BaseQueryResults";
            internal const string Value = "Value";
            internal const string Desc = "Desc";
            internal const string MigStatus = "MigStatus";
            internal const string KnownSOErrorsFlag = "KnownSOErrorsFlag";
            internal const string HealthStatus = "HealthStatus";
            internal const string HealthStatusUpdateTime = "HealthStatusUpdateTime";
            internal const string HealthStatusStartTime = "HealthStatusStartTime";
            internal const string ErrorCode = "ErrorCode";
            internal const string ErrorReason = "ErrorReason";
            internal const string AFServer = "AFServer";
            internal const string AFDB = "AFDB";
            internal const string ParentElement = "ParentElement";
            internal const string LastSOReportTime = "LastSOReportTime";
            internal const string UpgradeStatus = "UpgradeStatus";
            internal const string HealthStatusAutoRecoverable = "HealthStatusAutoRecoverable";
            internal const string HealthStatusDescription = "HealthStatusDescription";
            internal const string SyncModuleCount = "SyncModuleCount";
            internal const string LastHandShakeTime = "LastHandShakeTime";
            internal const string GetStatusInfo = "GetStatusInfo";
            internal const string IncludeDescription = "IncludeDescription";
            internal const string AFLinkQueryResults = "AFLinkQueryResults";

            internal const string CIStatus = "CIStatus";
            internal const string TraceStartTime = "TraceStartTime";
            internal const string OwnLogFileName = "OwnLogFileName";
            internal const string GetSOReport = "GetSOReport";
            internal const string SOReport = "SOReport";
            internal const string SOReportCodes = "SOReportCodes";
        }
        /// <summary>
        /// Every value in this group repeats its member name exactly.
        /// </summary>
        internal static class PIConnectionStatistics
        {
            internal const string ID = "ID";
            internal const string BytesRecv = "BytesRecv";
            internal const string BytesSent = "BytesSent";
            internal const string ConTime = "ConTime";
            internal const string ConStatus = "ConStatus";
            internal const string ConType = "ConType";
            internal const string NetType = "NetType";
            internal const string ElapsedTime = "ElapsedTime";
            internal const string Identity = "Identity";
            /// <summary>
            /// IsStandalone and IsStandAlone are two distinct members whose values differ only in
            /// the case of one letter, so both spellings exist as separate strings.
            /// </summary>
            internal const string IsStandalone = "IsStandalone";
            internal const string IsStandAlone = "IsStandAlone";
            internal const string IsTCPListenerOpen = "IsTCPListenerOpen";
            internal const string LastCall = "LastCall";
            internal const string MsgRecv = "MsgRecv";
            internal const string MsgSent = "MsgSent";
            internal const string RecvErrors = "RecvErrors";
            internal const string SendErrors = "SendErrors";
            internal const string Name = "Name";
            internal const string OSSysName = "OSSysName";
            internal const string OSVersion = "OSVersion";
            internal const string OSBuild = "OSBuild";
            internal const string OSUser = "OSUser";
            internal const string PeerName = "PeerName";
            internal const string PeerAddress = "PeerAddress";
            internal const string PeerPort = "PeerPort";
            internal const string PIVersion = "PIVersion";
            internal const string PIPath = "PIPath";
            internal const string PID = "PID";
            internal const string ProtocolVersion = "ProtocolVersion";
            internal const string RegAppName = "RegAppName";
            internal const string RegAppType = "RegAppType";
            internal const string RegAppID = "RegAppID";
            internal const string APICount = "APICount";
            internal const string SDKCount = "SDKCount";
            internal const string ServerID = "ServerID";
            internal const string NumConnections = "NumConnections";
            internal const string Trust = "Trust";
            internal const string User = "User";
        }
        /// <summary>
        /// C# forbids a member named the same as its enclosing type. A member called PIFirewall
        /// cannot be declared here, which is why this member name and its value differ.
        /// </summary>
        internal static class PIFirewall
        {
            internal const string PIFirewallName = "PIFirewall";
            internal const string Allow = "Allow";
            internal const string Disallow = "Disallow";
        }
        /// <summary>
        /// Values switch between compact keys such as ExpTime and spaced labels such as Activation
        /// Count or Amt Used. A few differ in case from their names, such as MultiMsf holding
        /// MultiMSF.
        /// </summary>
        internal static class PILicense
        {
            internal const string ReportType = "ReportType";
            internal const string General = "General";
            internal const string ActivationLimit = "ActivationLimit";
            internal const string Creator = "Creator";
            internal const string ExpTime = "ExpTime";
            internal const string FileType = "FileType";
            internal const string FileUid = "FileUid";
            internal const string GenTime = "GenTime";
            internal const string GracePct = "GracePct";
            internal const string GraceTime = "GraceTime";
            internal const string HAGraceTime = "HAGraceTime";
            internal const string InstallationID = "InstallationID";
            internal const string PctMatch = "PctMatch";
            internal const string Version = "Version";
            internal const string Usage = "Usage";
            internal const string FirstRun = "FirstRun";
            /// <summary>
            /// Most values from here through LicenseIdHistory are spaced phrases. LicenseFileId and
            /// LicenseIdHistory also spell ID in capitals, unlike their member names.
            /// </summary>
            internal const string ActivationCount = "Activation Count";
            internal const string LicenseFileId = "License File ID";
            internal const string Generation = "Generation";
            internal const string HAGracePeriodStartTime = "HA Grace Period Start Time";
            internal const string CurrentPctMatch = "Current PctMatch";
            internal const string UsageStorage = "Usage Storage";
            internal const string LicenseIdHistory = "License ID History";
            internal const string Never = "Never";
            internal const string LimAct = "LimAct";
            internal const string LimTim = "LimTim";
            internal const string AnyMac = "AnyMac";
            internal const string AnyLic = "AnyLic";
            internal const string RepOnly = "RepOnly";
            internal const string MultiMsf = "MultiMSF";
            internal const string TotAmount = "Tot Amount";
            internal const string Descriptor = "Descriptor";
            internal const string Type = "Type";
            internal const string AmtUsed = "Amt Used";
            internal const string AmtLeft = "Amt Left";
            internal const string StartTime = "StartTime";
            internal const string EndTime = "EndTime";
            internal const string Duration = "Duration";
            internal const string Level = "Level";
            internal const string Program = "Program";
            internal const string Concurrent = "Concurrent";
            internal const string Resource = "Resource";
            internal const string Seat = "Seat";
            internal const string User = "User";
            internal const string Demo = "Demo";
            internal const string Limited = "Limited";
            /// <summary>
            /// This holds NOTFOUND in capitals with no space, unlike the mixed-case member name.
            /// </summary>
            internal const string NotFound = "NOTFOUND";
            internal const string None = "None";
            internal const string Grace = "Grace";
            internal const string Relaxed = "Relaxed";
            internal const string Normal = "Normal";
            internal const string Severe = "Severe";
            internal const string GetList = "GetList";
            internal const string LicensedApps = "LicensedApps";
            internal const string CheckList = "CheckList";
        }
        /// <summary>
        /// This group has three keys, each equal to its member name.
        /// </summary>
        internal static class PIPointSourceTable
        {
            internal const string Desc = "Desc";
            internal const string Count = "Count";
            internal const string Code = "Code";
        }
        /// <summary>
        /// PIVersion, OSSysName, OSVersion and OSBuild repeat values also defined in
        /// PIConnectionStatistics, with each class holding its own copy.
        /// </summary>
        internal static class PISubsystemInformation
        {
            internal const string PISubsysName = "PISubsysName";
            internal const string PIVersion = "PIVersion";
            internal const string PIStartupTime = "PIStartupTime";
            internal const string OSSysName = "OSSysName";
            internal const string OSVersion = "OSVersion";
            internal const string OSBuild = "OSBuild";
        }
        /// <summary>
        /// ConnectID here holds ConnectId with a lowercase d. ConnectionID in this class holds
        /// ConnectionID, and ConnectID in PIUpdateManager holds ConnectID, so all three are
        /// different strings.
        /// </summary>
        internal static class PIThreadInformation
        {
            internal const string ID = "ID";
            internal const string TID = "TID";
            internal const string Name = "Name";
            internal const string PoolName = "PoolName";
            internal const string Priority = "Priority";
            internal const string State = "State";
            internal const string Calls = "Calls";
            internal const string LastTime = "LastTime";
            internal const string CurTime = "CurTime";
            internal const string PointID = "PointID";
            internal const string ConnectID = "ConnectId";
            internal const string RPCName = "RPCName";
            internal const string TaskName = "TaskName";
            internal const string TimeInQueue = "TimeInQueue";
            internal const string StartTime = "StartTime";
            internal const string Duration = "Duration";
            internal const string ConnectionID = "ConnectionID";
            /// <summary>
            /// This is the only value in this group that contains a space.
            /// </summary>
            internal const string RPCExtras = "RPC Extras";
            internal const string Handle = "Handle";
            internal const string HandleHighBits = "HandleHighBits";
            internal const string ThrottleLevel = "ThrottleLevel";
            internal const string Reading = "Reading";
            internal const string Archiving = "Archiving";
        }
        internal static class PITuningParameter
        {
            internal const string PITimeout = "PITimeout";
        }

        /// <summary>
        /// This group mixes compact keys such as Signups and ConsumerStats, spaced labels with
        /// units in parentheses, two-letter lowercase values, and hyphenated words such as
        /// Not-Connected and Timed-Out.
        /// </summary>
        internal static class PIUpdateManager
        {
            /// <summary>
            /// The value keeps the underscores that appear in the member name.
            /// </summary>
            internal const string PIUP_DB_Statistics = "PIUP_DB_Statistics";
            internal const string Signups = "Signups";
            /// <summary>
            /// Signups and Signups2 are separate keys that differ only by the trailing digit.
            /// </summary>
            internal const string Signups2 = "Signups2";
            internal const string SignupsForCons = "SignupsForCons";
            internal const string SignupsForProd = "SignupsForProd";
            internal const string ConsumerStats = "ConsumerStats";
            internal const string ProducerStats = "ProducerStats";
            internal const string QueryTime = "QueryTime";
            internal const string NumberOfConsumers = "Number of Consumers";
            internal const string NumberOfSignups = "Number of Signups";
            internal const string UpdatesFromProducers = "Updates from Producers";
            internal const string UpdatesToConsumers = "Updates to Consumers";
            internal const string QueuedUpdates = "Queued Updates";
            internal const string MaximumQueuedUpdates = "Maximum Queued Updates";
            internal const string UpdatesLost = "Updates Lost";
            internal const string ConsumerGetEventsCalls = "Consumer Get Events Calls";
            internal const string NumberOfProducers = "Number of Producers";
            internal const string ReauthorizeListCount = "Reauthorize List Count";
            internal const string GlobalEventQueueInOverflow = "Global Event Queue in Overflow";
            /// <summary>
            /// The units in parentheses, sec here and Bytes on the next line, are part of each key.
            /// </summary>
            internal const string PersistentConsumerTimeout = "Persistent Consumer Timeout (sec)";
            internal const string GetEventsSizeThreshold = "Get Events Size Threshold (Bytes)";
            internal const string TotalUpdateQueueMaximumCount = "Total Update Queue Maximum Count";
            internal const string GlobalEventQueueThresholdCount = "Global Event Queue Threshold Count";
            internal const string SmallConsumerQueueThresholdCount = "Small Consumer Queue Threshold Count";
            internal const string ConsumerQueueMaximumCount = "Consumer Queue Maximum Count";
            /// <summary>
            /// GlobalInMemoryEventCount and AllTimeMaximumEventCount hold hyphens in their values
            /// that their member names leave out.
            /// </summary>
            internal const string GlobalInMemoryEventCount = "Global In-Memory Event Count";
            internal const string MaximumEventCount = "Maximum Event Count";
            internal const string AllTimeMaximumEventCount = "All-Time Maximum Event Count";
            /// <summary>
            /// Each of the five two-letter members holds its own name in lowercase.
            /// </summary>
            internal const string Pr = "pr";
            internal const string Co = "co";
            internal const string Qu = "qu";
            internal const string Fl = "fl";
            internal const string Pe = "pe";
            internal const string ConnectID = "ConnectID";
            /// <summary>
            /// This value has a space between the words, unlike the LastTime value in
            /// PIThreadInformation, which has none.
            /// </summary>
            internal const string LastTime = "Last Time";
            internal const string Status = "Status";
            internal const string Persist = "Persist";
            internal const string Changes = "Changes";
            internal const string Pending = "Pending";
            internal const string Remove = "Remove";
            internal const string Connected = "Connected";
            /// <summary>
            /// Not-Connected and Timed-Out keep their hyphens, while Connected is a single word.
            /// </summary>
            internal const string NotConnected = "Not-Connected";
            internal const string TimedOut = "Timed-Out";
            internal const string MMQ = "MMQ";
            internal const string Events = "Events";
        }
        /// <summary>
        /// Every value is a spaced phrase, in the same style as ArchiveStatistics.
        /// </summary>
        internal static class SnapshotStatistics
        {
            internal const string PointCount = "Point Count";
            internal const string SnapshotEvents = "Snapshot Events";
            internal const string OutOfOrderSnapshotEvents = "Out of Order Snapshot Events";
            internal const string SnapshotEventReads = "Snapshot Event Reads";
            internal const string EventsSentToQueue = "Events Sent to Queue";
            internal const string EventsInQueue = "Events in Queue";
            internal const string NumberOfOverflowQueues = "Number of Overflow Queues";
            internal const string NumberOfQueueFiles = "Number of Queue Files";
            internal const string TotalOverflowEvents = "Total Overflow Events";
            internal const string EstimatedRemainingCapacity = "Estimated Remaining Capacity";
            internal const string EventsInPrimaryQueue = "Events in Primary Queue";
        }
    }
}
