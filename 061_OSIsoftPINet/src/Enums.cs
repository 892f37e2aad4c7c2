/*
 * Declares the numeric codes used across the library: flag and option sets for archive rendering
 * and creation, table operations and render modes, status, object and producer kinds, relational
 * operators, consumer persistence, time-series update filters, and the operation codes in
 * OperationName. The flag enums are meant to be combined with | and tested with &. Some members
 * are already unions: PITableOperation.AddOrEdit, 0xC0000000, is CreateRecord | EditRecord, and
 * PIArchiveRenderOptions.All, -1, has every bit set. Many members are aliases that hold the same
 * integer as another member, so no value can tell an alias from its target. ShutdownDelegate uses
 * the Cdecl convention so it can be marshalled to native code as a function pointer, and the
 * managed delegate must stay referenced for as long as native code may call it.
 */
using System;
using System.Runtime.InteropServices;

namespace OSIsoft.PI.Net
{
    /// <summary>
    /// Provides options for rendering an archive.
    /// </summary>
    [Flags()]
    public enum PIArchiveRenderOptions
    {
        /// <summary>
        /// Variant table.
        /// </summary>
        VariantTable = 1 << 0,
        /// <summary>
        /// Dump.
        /// </summary>
        Dump = 1 << 1,
        /// <summary>
        /// Passivate.
        /// </summary>
        Passivate = 1 << 2,
        /// <summary>
        /// New format.
        /// </summary>
        NewFormat = 1 << 3,
        /// <summary>
        /// Partial.
        /// </summary>
        Partial = 1 << 16,
        /// <summary>
        /// Multiple files.
        /// </summary>
        MultiFile = 1 << 17,
        /// <summary>
        /// All options.
        /// </summary>
        All = -1
    }

    /// <summary>
    /// Specifies the render mode flags for a table dispatch.
    /// </summary>
    public enum PIGTableDispatchRenderModeFlags
    {
        /// <summary>
        /// Invalid render mode.
        /// </summary>
        InvalidRenderMode = 0,
        /// <summary>
        /// Names only listing.
        /// </summary>
        NamesOnlyListing = (1 << 0),
        /// <summary>
        /// Editable only listing.
        /// </summary>
        EditableOnlyListing = (1 << 1),
        /// <summary>
        /// Parallel arrays listing.
        /// </summary>
        ParallelArraysListing = (1 << 2),
        /// <summary>
        /// For listing.
        /// </summary>
        ForListing = (1 << 3),
        /// <summary>
        /// Include record ID.
        /// </summary>
        IncludeRecID = (1 << 4),
        /// <summary>
        /// Default object.
        /// </summary>
        DefaultObject = (1 << 5),
        /// <summary>
        /// Reduced display.
        /// </summary>
        ReducedDisplay = (1 << 6),
        /// <summary>
        /// Include record name.
        /// </summary>
        IncludeRecName = (1 << 7),
        /// <summary>
        /// For auditing.
        /// </summary>
        ForAuditing = (1 << 8),
        /// <summary>
        /// For replicating.
        /// </summary>
        ForReplicating = (1 << 16),
        /// <summary>
        /// For comparing.
        /// </summary>
        ForComparing = (1 << 24),
        /// <summary>
        /// Rendering old record.
        /// </summary>
        RenderingOldRec = (1 << 30),
        /// <summary>
        /// Rendering new record.
        /// </summary>
        RenderingNewRec = (1 << 31)
    }

    /// <summary>
    /// Provides option types for creating an archive.
    /// </summary>
    [Flags()]
    public enum PIArchiveCreateOptions
    {
        /// <summary>
        /// Register an existing archive.
        /// </summary>
        Register = 0,
        /// <summary>
        /// Create a new archive.
        /// </summary>
        Create = 1 << 0,
        /// <summary>
        /// Create a dynamic archive.
        /// </summary>
        CreateDynamic = 1 << 1,
        /// <summary>
        /// Create a primary archive.
        /// </summary>
        CreatePrimary = 1 << 2,
        /// <summary>
        /// Create an archive automatically.
        /// </summary>
        CreateAutomatic = 1 << 3
    }

    /// <summary>
    /// Defines the type of a collective element.
    /// </summary>
    public enum PICollectiveElementType
    {
        /// <summary>
        /// Unknown.
        /// </summary>
        Unknown = 0,
        /// <summary>
        /// A collective.
        /// </summary>
        Collective = 1,
        /// <summary>
        /// A collective member.
        /// </summary>
        CollectiveMember = 2,
        /// <summary>
        /// Invalid.
        /// </summary>
        Invalid = 0xFFFF
    }

    /// <summary>
    /// Defines a status type.
    /// </summary>
    public enum PIStatusType
    {
        /// <summary>
        /// Unknown.
        /// </summary>
        Unknown,
        /// <summary>
        /// Information is provided.
        /// </summary>
        Information,
        /// <summary>
        /// A warning is provided.
        /// </summary>
        Warning,
        /// <summary>
        /// A error has been received.
        /// </summary>
        Error,
        /// <summary>
        /// Disconnected.
        /// </summary>
        Disconnected,
        /// <summary>
        /// Timed out.
        /// </summary>
        Timeout,
        /// <summary>
        /// Not supported.
        /// </summary>
        NotSupported,
        /// <summary>
        /// Object not found.
        /// </summary>
        ObjectNotFound,
        /// <summary>
        /// Security error.
        /// </summary>
        SecurityError,
        /// <summary>
        /// Bad arguments.
        /// </summary>
        BadArguments,
        /// <summary>
        /// Invalid stream.
        /// </summary>
        InvalidStream,
        /// <summary>
        /// Invalid event.
        /// </summary>
        InvalidEvent,
        /// <summary>
        /// Subsystem not available.
        /// </summary>
        SubsystemNotAvailable,
        /// <summary>
        /// No PINetManager.
        /// </summary>
        NoPINetManager,
        /// <summary>
        /// Buffer off line.
        /// </summary>
        BufferOffline,
        /// <summary>
        /// Operation failed.
        /// </summary>
        OperationFailed,
        /// <summary>
        /// Resource limit.
        /// </summary>
        ResourceLimit,
        /// <summary>
        /// The names the AF SDK uses for a call that succeeded for some items and carries
        /// warnings for the others.
        /// </summary>
        HasWarnings = Warning,
        /// <summary>
        /// Partial, HasWarnings and Warning all hold 2 (Unknown is 0, Information 1, Warning 2). A
        /// status read back as 2 therefore matches all three, and Enum.ToString may print any of
        /// the three names, since .NET does not say which name wins for a shared value. A switch
        /// can hold only one case label for 2, so writing both case Warning and case Partial does
        /// not compile. The members are numbered implicitly: a member added after Partial without a
        /// value would get 3 and collide with Error, and one inserted earlier would shift every
        /// later value.
        /// </summary>
        Partial = Warning
  };

    /// <summary>
    /// Provides options for operations on a table.
    /// </summary>
    [Flags]
    public enum PITableOperation : uint
    {
        /// <summary>
        /// Create record.
        /// </summary>
        CreateRecord      = 0x80000000,
        /// <summary>
        /// Edit record.
        /// </summary>
        EditRecord        = 0x40000000,
        /// <summary>
        /// Delete record.
        /// </summary>
        DeleteRecord      = 0x20000000,
        /// <summary>
        /// Rename record.
        /// </summary>
        RenameRecord      = 0x10000000,
        /// <summary>
        /// Load table.
        /// </summary>
        LoadTable         = 0x08000000,
        /// <summary>
        /// Compare record.
        /// </summary>
        CompareRecord     = 0x04000000,
        /// <summary>
        /// List record.
        /// </summary>
        ListRecord        = 0x02000000,
        /// <summary>
        /// Search.
        /// </summary>
        Search            = 0x01000000,

        /// <summary>
        /// List table.
        /// </summary>
        ListTable         = 0x00100000,
        /// <summary>
        /// Bulk.
        /// </summary>
        Bulk              = 0x00080000,

        /// <summary>
        /// Add or edit.
        /// </summary>
        AddOrEdit         = 0xC0000000,
        /// <summary>
        /// List records.
        /// </summary>
        ListRecords       = 0x2080000
  };

    /// <summary>
    /// Provides the option types for a PITable.
    /// </summary>
    public enum PITableType
    {
        /// <summary>
        /// Load a PIUser.
        /// </summary>
        User,
        /// <summary>
        /// Load a PIGroup.
        /// </summary>
        Group,
        /// <summary>
        /// Load a PIContext.
        /// </summary>
        Context,
        /// <summary>
        /// Load PITrusts.
        /// </summary>
        Trust,
        /// <summary>
        /// Load a PIDigitalSet.
        /// </summary>
        DigitalSet,
        /// <summary>
        /// Load PIDigitalState.
        /// </summary>
        DigitalState,
        /// <summary>
        /// Load a PIModuleServer.
        /// </summary>
        Server,
        /// <summary>
        /// Load a PICollective.
        /// </summary>
        Collective,
        /// <summary>
        /// Load a PIAttributeSet.
        /// </summary>
        AttributeSet,
        /// <summary>
        /// Load a PIPointClass.
        /// </summary>
        PointClass,
        /// <summary>
        /// Load a PIPoint.
        /// </summary>
        Point,
        /// <summary>
        /// Load a PIModule.
        /// </summary>
        Module,
        /// <summary>
        /// Load a PIDatabaseSecurity.
        /// </summary>
        DatabaseSecurity,
        /// <summary>
        /// Load a PIIdentity.
        /// </summary>
        Identity,
        /// <summary>
        /// Load a PIMapping.
        /// </summary>
        IdentityMapping,
        /// <summary>
        /// Load authentication information.
        /// </summary>
        AuthenticationInfo,
        /// <summary>
        /// Load an ACL.
        /// </summary>
        ACL,
        /// <summary>
        /// Load unknown.
        /// </summary>
        Unknown,
        /// <summary>
        /// Load an archive set's settings.
        /// </summary>
        ArchiveSet,
        /// <summary>
        /// Load the security of Windows (SSPI) logins.
        /// </summary>
        WindowsSecurity,
        /// <summary>
        /// Load the security of trusted (legacy) logins.
        /// </summary>
        TrustedSecurity,
  };

    /// <summary>
    /// Defines the action for the table.
    /// </summary>
    public enum PITableAction
    {
        /// <summary>
        /// Dummy pins the count at 0, so the implicit members run List 1, Add 2, Edit 3, Remove 4,
        /// Rename 5 and AddOrEdit 6. Defaults states 7, the same number it would get implicitly, so
        /// a member inserted before it would share 7 with it. default(PITableAction), and so any
        /// field that was never set, reads as Dummy. The type has no Flags attribute, yet ListAll,
        /// 0x8001, is numerically All | List, that is 0x8000 | 1.
        /// </summary>
        Dummy                = 0,
        /// <summary>
        /// List.
        /// </summary>
        List,
        /// <summary>
        /// Add.
        /// </summary>
        Add,
        /// <summary>
        /// Edit.
        /// </summary>
        Edit,
        /// <summary>
        /// Remove.
        /// </summary>
        Remove,
        /// <summary>
        /// Rename.
        /// </summary>
        Rename,
        /// <summary>
        /// Add or edit.
        /// </summary>
        AddOrEdit,

        /// <summary>
        /// Defaults.
        /// </summary>
        Defaults             = 7,

        /// <summary>
        /// All.
        /// </summary>
        All                  = 0x00008000,
        /// <summary>
        /// ListAll.
        /// </summary>
        ListAll              = 0x00008001,
        /// <summary>
        /// No action.
        /// </summary>
        NoAction             = 0x0000ffff
    };




    /// <summary>
    /// Defines the object type.
    /// </summary>
    public enum PIObjectType
    {
        /// <summary>
        /// A user.
        /// </summary>
        User,
        /// <summary>
        /// A group.
        /// </summary>
        Group,
        /// <summary>
        /// A trust.
        /// </summary>
        Trust = 3,
        /// <summary>
        /// A digital set.
        /// </summary>
        DigitalSet,
        /// <summary>
        /// A stream.
        /// </summary>
        Stream = 10,
        /// <summary>
        /// Database security.
        /// </summary>
        DatabaseSecurity = 12,
        /// <summary>
        /// Identity.
        /// </summary>
        Identity,
        /// <summary>
        /// Mapping.
        /// </summary>
        Mapping,
        /// <summary>
        /// Unknown.
        /// </summary>
        Unknown = 17,
        /// <summary>
        /// An event.
        /// </summary>
        Event,
        /// <summary>
        /// A buffer.
        /// </summary>
        Buffer,
        /// <summary>
        /// Buffer health.
        /// </summary>
        BufferHealth,
        /// <summary>
        /// Buffer configuration.
        /// </summary>
        BufferConfiguration,
        /// <summary>
        /// A stream attribute.
        /// </summary>
        StreamAttribute,

       /// <summary>
       /// An archive.
       /// </summary>
       Archive,
       /// <summary>
       /// BulkQuery
       /// </summary>
       BulkQuery,

       /// <summary>
       /// The name the AF SDK uses for Stream (a PI point).
       /// </summary>
       PIPoint = Stream,

    }

    /// <summary>
    /// Defines a relational operator.
    /// </summary>
    public enum PIRelationalOperator
    {
        /// <summary>
        /// Less than (&lt;).
        /// </summary>
        LessThan = 0,
        /// <summary>
        /// Less than or equal to (&lt;=).
        /// </summary>
        LessThanOrEqual = 1,
        /// <summary>
        /// Equal to (==).
        /// </summary>
        Equal = 2,
        /// <summary>
        /// Greater than or equal to (&gt;=).
        /// </summary>
        GreaterThanOrEqual = 3,
        /// <summary>
        /// Greater than (&gt;).
        /// </summary>
        GreaterThan = 4,
        /// <summary>
        /// Not equal to (!=).
        /// </summary>
        NotEqual = 5,
        /// <summary>
        /// The short names the AF SDK uses; Like is Equal, under which text values match with
        /// wildcards.
        /// </summary>
        EQ = Equal,
        /// <summary>
        /// NE holds 5, NotEqual's value. Each short name here is a second name for a long one, so
        /// Enum.Parse of "NE" and of "NotEqual" give equal values, and comparing the two with == is
        /// always true.
        /// </summary>
        NE = NotEqual,
        /// <summary>
        /// LT holds 0, so default(PIRelationalOperator), and with it every operator field that was
        /// never assigned, reads as LessThan. Such a field cannot be told apart from one
        /// deliberately set to LT.
        /// </summary>
        LT = LessThan,
        /// <summary>
        /// LE holds 1. The values run LessThan 0, LessThanOrEqual 1, Equal 2, GreaterThanOrEqual 3,
        /// GreaterThan 4, so a test such as op &lt;= LE picks out exactly the two less-than
        /// operators.
        /// </summary>
        LE = LessThanOrEqual,
        /// <summary>
        /// GT holds 4, one above GE at 3. NotEqual at 5 lies past the ordered run 0 to 4, so a test
        /// such as op &gt; GE matches both GT, 4, and NE, 5.
        /// </summary>
        GT = GreaterThan,
        /// <summary>
        /// GE holds 3. Each strict operator sits one step from its or-equal form, LT and LE at 0
        /// and 1, GE and GT at 3 and 4, with Equal at 2 between the pairs.
        /// </summary>
        GE = GreaterThanOrEqual,
        /// <summary>
        /// Like holds 2, the same as Equal and EQ. A stored or passed operator never records which
        /// of the three names was written, and a switch compiles with only one case label for 2.
        /// </summary>
        Like = Equal
    };

    /// <summary>
    /// Defines the API operation.
    /// </summary>
    public enum OperationName
    {
        /// <summary>
        /// Unknown API operation.
        /// </summary>
        Unknown = 0,

        /// <summary>
        /// GetAnnotations.
        /// </summary>
        GetAnnotations = 181,
        /// <summary>
        /// GetExpressionCalculation.
        /// </summary>
        GetExpressionCalculation = 178,
        /// <summary>
        /// GetExpressionSummaries.
        /// </summary>
        GetExpressionSummaries = 184,
        /// <summary>
        /// GetExpressionTime.
        /// </summary>
        GetExpressionTime = 180,
        /// <summary>
        /// GetSnapshotStatistics.
        /// </summary>
        GetSnapshotStatistics = 141,
        /// <summary>
        /// GetArchiveSetSnapshotStatistics.
        /// </summary>
        GetArchiveSetSnapshotStatistics = 142,
        /// <summary>
        /// GetArchiveStatistics.
        /// </summary>
        GetArchiveStatistics = 161,
        /// <summary>
        /// GetUpdateManagerStatistics.
        /// </summary>
        GetUpdateManagerStatistics = 28,
        /// <summary>
        /// QueryDatabase.
        /// </summary>
        QueryDatabase = 114,
        /// <summary>
        /// AccessSystemDatabase.
        /// </summary>
        AccessSystemDatabase = 113,

        /// <summary>
        /// RegisterUser.
        /// </summary>
        RegisterUser = 8,
        /// <summary>
        /// UnregisterUser.
        /// </summary>
        UnregisterUser = 9,
        /// <summary>
        /// GetLicenseReport.
        /// </summary>
        GetLicenseReport = 12,
        /// <summary>
        /// GetMessages.
        /// </summary>
        GetMessages = 5,

        /// <summary>
        /// GetPoints.
        /// </summary>
        GetPoints = 107,
        /// <summary>
        /// CreatePoints.
        /// </summary>
        CreatePoints = 108,
        /// <summary>
        /// CreatePoints2.
        /// </summary>
        CreatePoints2 = 110,
        /// <summary>
        /// EditPoints.
        /// </summary>
        EditPoints = 109,
        /// <summary>
        /// EditPoints2.
        /// </summary>
        EditPoints2 = 111,
        /// <summary>
        /// DeletePoints.
        /// </summary>
        DeletePoints = 112,
        /// <summary>
        /// GetPointAttributeSets.
        /// </summary>
        GetPointAttributeSets = 103,
        /// <summary>
        /// GetPointClasses.
        /// </summary>
        GetPointClasses = 99,
        /// <summary>
        /// PIGTAccess.
        /// </summary>
        PIGTAccess = 68,

        /// <summary>
        /// GetEndOfStreamEvents.
        /// </summary>
        GetEndOfStreamEvents = 140,
        /// <summary>
        /// GetSnapshotEvent.
        /// </summary>
        GetSnapshotEvent = 137,
        /// <summary>
        /// GetSnapshotEvents.
        /// </summary>
        GetSnapshotEvents = 138,
        /// <summary>
        /// GetPointEvent.
        /// </summary>
        GetPointEvent = 153,
        /// <summary>
        /// GetPointEvents.
        /// </summary>
        GetPointEvents = 156,
        /// <summary>
        /// GetPointsEvent.
        /// </summary>
        GetPointsEvent = 154,
        /// <summary>
        /// GetFilteredEvents.
        /// </summary>
        GetFilteredEvents = 179,
        /// <summary>
        /// GetPlotValues.
        /// </summary>
        GetPlotValues = 155,
        /// <summary>
        /// PointsCacheControl.
        /// </summary>
        PointsCacheControl = 174,


        /// <summary>
        /// GetArchiveSummaries.
        /// </summary>
        GetArchiveSummaries = 182,
        /// <summary>
        /// GetFilteredSummaries.
        /// </summary>
        GetFilteredSummaries = 183,
        /// <summary>
        /// GetArchiveFileList.
        /// </summary>
        GetArchiveFileList = 158,
        /// <summary>
        /// GetArchiveFileListArcSet.
        /// </summary>
        GetArchiveFileListArcSet = 159,
        /// <summary>
        /// GetArchiveHeader.
        /// </summary>
        GetArchiveHeader = 160,
        /// <summary>
        /// UnregisterArchive.
        /// </summary>
        UnregisterArchive = 163,
        /// <summary>
        /// RegisterArchive.
        /// </summary>
        RegisterArchive = 185,
        /// <summary>
        /// RegisterArchive2.
        /// </summary>
        RegisterArchive2 = 186,
        /// <summary>
        /// ForceArchiveShift.
        /// </summary>
        ForceArchiveShift = 168,
        /// <summary>
        /// StartArchiveBackup.
        /// </summary>
        StartArchiveBackup = 165,
        /// <summary>
        /// EndArchiveBackup.
        /// </summary>
        EndArchiveBackup = 166,
        /// <summary>
        /// FlushArchiveSets.
        /// </summary>
        FlushArchiveSets = 167,

        /// <summary>
        /// GetStateSets.
        /// </summary>
        GetStateSets = 61,
        /// <summary>
        /// CreateStateSets.
        /// </summary>
        CreateStateSets = 62,
        /// <summary>
        /// DeleteStateSet.
        /// </summary>
        DeleteStateSet = 64,
        /// <summary>
        /// RenameStateSet.
        /// </summary>
        RenameStateSet = 63,

        /// <summary>
        /// RegisterConsumer.
        /// </summary>
        RegisterConsumer = 26,
        /// <summary>
        /// RegisterConsumer2.
        /// </summary>
        RegisterConsumer2 = 29,
        /// <summary>
        /// RegisterConsumerUID.
        /// </summary>
        RegisterConsumerUID = 31,
        /// <summary>
        /// UnregisterConsumer.
        /// </summary>
        UnregisterConsumer = 24,
        /// <summary>
        /// UnregisterConsumer2.
        /// </summary>
        UnregisterConsumer2 = 30,
        /// <summary>
        /// UnregisterConsumerUID.
        /// </summary>
        UnregisterConsumerUID = 32,
        /// <summary>
        /// RequestUpdate.
        /// </summary>
        RequestUpdate = 15,
        /// <summary>
        /// RequestUpdates.
        /// </summary>
        RequestUpdates = 17,
        /// <summary>
        /// RequestUpdates2.
        /// </summary>
        RequestUpdates2 = 18,
        /// <summary>
        /// RequestUpdates3.
        /// </summary>
        RequestUpdates3 = 19,
        /// <summary>
        /// CancelUpdate.
        /// </summary>
        CancelUpdate = 16,
        /// <summary>
        /// CancelUpdates.
        /// </summary>
        CancelUpdates = 20,
        /// <summary>
        /// GetUpdates.
        /// </summary>
        GetUpdates = 22,
        /// <summary>
        /// GetUpdates2.
        /// </summary>
        GetUpdates2 = 23,
        /// <summary>
        /// GetData.
        /// </summary>
        GetData = 21,
        /// <summary>
        /// GetConsumerSignups.
        /// </summary>
        GetConsumerSignups = 33,

        /// <summary>
        /// AddSnapshots.
        /// </summary>
        AddSnapshots = 146,
        /// <summary>
        /// ReplaceSpecificEvent.
        /// </summary>
        ReplaceSpecificEvent = 147,

        /// <summary>
        /// AccessRegistryParameters.
        /// </summary>
        AccessRegistryParameters = 98,
        /// <summary>
        /// BufssCapabilities.
        /// </summary>
        BufssCapabilities = 249,
        /// <summary>
        /// BufssConfig.
        /// </summary>
        BufssConfig = 250,
        /// <summary>
        /// BufssStatistics.
        /// </summary>
        BufssStatistics = 244,
        /// <summary>
        /// BufferData.
        /// </summary>
        BufferData = 246,
        /// <summary>
        /// BufferHeartBeat.
        /// </summary>
        BufferHeartBeat = 248,


        /// <summary>
        /// RegUnregBufferedSource.
        /// </summary>
        RegUnregBufferedSource = 148,
        /// <summary>
        /// PostBufferedEvents.
        /// </summary>
        PostBufferedEvents = 149,

        /// <summary>
        /// GetArcBulkQuery.
        /// </summary>
        GetArcBulkQuery = 187,
        /// <summary>
        /// GetArcBulkQueryChunk.
        /// </summary>
        GetArcBulkQueryChunk = 188,

        /// <summary>
        /// PISecuritySearchUser.
        /// </summary>
        SearchUser = 71,
        /// <summary>
        /// PISecurityListUser.
        /// </summary>
        ListUser = 72,
        /// <summary>
        /// PISecurityAddUser.
        /// </summary>
        AddUser = 73,
        /// <summary>
        /// PISecurityUserEdit.
        /// </summary>
        EditUser = 74,
        /// <summary>
        /// PISecurityUserRename.
        /// </summary>
        RenameUser = 75,
        /// <summary>
        /// The name the operation catalog uses for RenameUser.
        /// </summary>
        EditUsername = RenameUser,
        /// <summary>
        /// PISecurityUserChangePW.
        /// </summary>
        EditUserPassword = 76,
        /// <summary>
        /// PISecurityUserRemove.
        /// </summary>
        DeleteUser = 77,
        /// <summary>
        /// PISecuritySearchGroup.
        /// </summary>
        SearchGroup = 78,
        /// <summary>
        /// PISecurityListGroup.
        /// </summary>
        ListGroup = 79,
        /// <summary>
        /// PISecurityAddGroup.
        /// </summary>
        AddGroup = 80,
        /// <summary>
        /// PISecurityGroupEdit.
        /// </summary>
        EditGroup = 81,
        /// <summary>
        /// PISecurityGroupRename.
        /// </summary>
        EditGroupName = 82,
        /// <summary>
        /// PISecurityGroupRemove.
        /// </summary>
        DeleteGroup = 83,

        /// <summary>
        /// PointSourceTable.
        /// </summary>
        PointSourceTable = 66,
        /// <summary>
        /// BackupCommand.
        /// </summary>
        BackupCommand = 243,
        /// <summary>
        /// ArchiveReprocessing.
        /// </summary>
        ArchiveReprocessing = 189,
        /// <summary>
        /// HealthIncidentQuery.
        /// </summary>
        HealthIncidentQuery = 69,

        // The names below are the native RPC names the newer catalog (OperationNameExtensions) uses;
        // each stands for the same operation, and value, as the name it is set to.
        arcrequestExpCalcGet = GetAnnotations,
        /// <summary>
        /// arcrequestExpCalcBulkGet holds 178, GetExpressionCalculation's value. Because a name and
        /// its alias are one integer, a Dictionary keyed by OperationName treats them as a single
        /// key: adding an entry under each throws ArgumentException for the duplicate, and a lookup
        /// by either name finds the same entry.
        /// </summary>
        arcrequestExpCalcBulkGet = GetExpressionCalculation,
        /// <summary>
        /// arcrequestSummaryExprBulk holds 184. Together with 178, 180 and 181 above, the
        /// expression codes are not consecutive, so no single range test over the numbers groups
        /// them.
        /// </summary>
        arcrequestSummaryExprBulk = GetExpressionSummaries,
        /// <summary>
        /// arcrequestExpTime holds 180. Casting the integer 180 to OperationName yields a value
        /// equal to both this name and GetExpressionTime.
        /// </summary>
        arcrequestExpTime = GetExpressionTime,
        /// <summary>
        /// snaptTAbleGettabelStatistics holds 141, and the next alias holds 142, so the two are
        /// adjacent codes, while GetArchiveStatistics at 161 sits apart from them.
        /// </summary>
        snaptTAbleGettabelStatistics = GetSnapshotStatistics,
        EventArchiveGetTableStatistics = GetArchiveSetSnapshotStatistics,
        arcservGetTableStatistics = GetArchiveStatistics,
        /// <summary>
        /// updmgrServiceQuery2 holds 28, which lies among the update-manager codes 15 to 33 rather
        /// than with the other statistics codes in the 140s and 160s.
        /// </summary>
        updmgrServiceQuery2 = GetUpdateManagerStatistics,
        /// <summary>
        /// ptGetpoints holds 114 and the next alias holds 113, so in value order the second comes
        /// first. Enum.Parse matches names case-sensitively by default, so a caller must use these
        /// spellings exactly as written.
        /// </summary>
        ptGetpoints = QueryDatabase,
        ptGetpointsubsetdaabase = AccessSystemDatabase,
        /// <summary>
        /// licmgrRegisterUser, licmgrUnregisterUser and licmgrReport hold 8, 9 and 12.
        /// msggeloMessage, two lines down, holds 5, the lowest code here apart from Unknown at 0.
        /// </summary>
        licmgrRegisterUser = RegisterUser,
        licmgrUnregisterUser = UnregisterUser,
        licmgrReport = GetLicenseReport,
        msggeloMessage = GetMessages,
        /// <summary>
        /// ptGetpointsWID holds 107. The point codes run GetPoints 107, CreatePoints 108,
        /// EditPoints 109, CreatePoints2 110, EditPoints2 111 and DeletePoints 112, so each form
        /// ending in 2 is two above its first form.
        /// </summary>
        ptGetpointsWID = GetPoints,
        ptCreatePointsWID = CreatePoints,
        ptCreatepoint2 = CreatePoints2,
        ptEditPointsWID = EditPoints,
        ptEditPoint2 = EditPoints2,
        ptDeletePointsWID = DeletePoints,
        /// <summary>
        /// ptGetPointAttributes holds 103 and ptGetPointClasses holds 99, both below the 107 to 114
        /// block of point and database codes.
        /// </summary>
        ptGetPointAttributes = GetPointAttributeSets,
        ptGetPointClasses = GetPointClasses,
        /// <summary>
        /// arcServCacheControl holds 174, PointsCacheControl's value, although its line stands
        /// among the snapshot and archive event aliases.
        /// </summary>
        arcServCacheControl = PointsCacheControl,
        /// <summary>
        /// snaptEndofStream holds 140. snaptCurrentValue and snaptCurrentValues hold 137 and 138,
        /// one apart.
        /// </summary>
        snaptEndofStream = GetEndOfStreamEvents,
        snaptCurrentValue = GetSnapshotEvent,
        snaptCurrentValues = GetSnapshotEvents,
        /// <summary>
        /// arcGetArcEvent holds 153. With GetPointsEvent 154, GetPlotValues 155 and GetPointEvents
        /// 156, the archive reads fill 153 to 156, though these alias lines list them in another
        /// order.
        /// </summary>
        arcGetArcEvent = GetPointEvent,
        arcGetArcEvents = GetPointEvents,
        arcGetArcEvenstPoints = GetPointsEvent,
        /// <summary>
        /// arcexpfilter holds 179, which falls between the expression codes 178 and 180.
        /// </summary>
        arcexpfilter = GetFilteredEvents,
        arcserverGetArcPlotted = GetPlotValues,
        /// <summary>
        /// arcSummaries holds 182 and arcfilSummaries holds 183, directly below
        /// arcrequestSummaryExprBulk at 184.
        /// </summary>
        arcSummaries = GetArchiveSummaries,
        arcfilSummaries = GetFilteredSummaries,
        /// <summary>
        /// arcBulkQuery holds 187 and arcBulkChunkFetch holds 188, so the chunk code is the query
        /// code plus one.
        /// </summary>
        arcBulkQuery = GetArcBulkQuery,
        arcBulkChunkFetch = GetArcBulkQueryChunk,
        /// <summary>
        /// arcGetArchiveFileList holds 158. With 159, 160 and 161 the file-list, header and
        /// statistics codes are consecutive, and UnregisterArchive follows at 163; no member of
        /// this type holds 162 or 164.
        /// </summary>
        arcGetArchiveFileList = GetArchiveFileList,
        arcGetSetArchiveFileList = GetArchiveFileListArcSet,
        arcServGetformat = GetArchiveHeader,
        arcUndefineArchive = UnregisterArchive,
        /// <summary>
        /// arcDefineArchive holds 185 and arcDefineArchive2 holds 186, far above UnregisterArchive
        /// at 163, so registering and unregistering an archive are not neighbouring codes.
        /// </summary>
        arcDefineArchive = RegisterArchive,
        arcDefineArchive2 = RegisterArchive2,
        /// <summary>
        /// arcAutoForceShift holds 168. With StartArchiveBackup 165, EndArchiveBackup 166 and
        /// FlushArchiveSets 167 on the next lines, these codes fill 165 to 168.
        /// </summary>
        arcAutoForceShift = ForceArchiveShift,
        arcStartArcBackup = StartArchiveBackup,
        arcEndArcBackup = EndArchiveBackup,
        arcFlushArchiveSets = FlushArchiveSets,
        /// <summary>
        /// arcReprocessInsert holds 189, the highest code below the block that starts at
        /// BackupCommand, 243.
        /// </summary>
        arcReprocessInsert = ArchiveReprocessing,
        /// <summary>
        /// ptGetStateSets holds 61, followed by CreateStateSets 62, RenameStateSet 63 and
        /// DeleteStateSet 64. The alias lines list delete before rename, the reverse of value
        /// order.
        /// </summary>
        ptGetStateSets = GetStateSets,
        ptCreateEditStateSets = CreateStateSets,
        ptDeleteStateSet = DeleteStateSet,
        ptRenameStateSet = RenameStateSet,
        /// <summary>
        /// The register codes are 26, 29 and 31, and the unregister codes are 24, 30 and 32. For
        /// the second and UID forms, unregister is register plus one (29 to 30, 31 to 32), but for
        /// the first form it is two below (26 and 24).
        /// </summary>
        updmgrServiceRegisterc = RegisterConsumer,
        updmgrServiceRegisterc2 = RegisterConsumer2,
        updmgrServiceRegistercUID = RegisterConsumerUID,
        updmgrServiceUnRegister = UnregisterConsumer,
        updmgrServiceUnRegister2 = UnregisterConsumer2,
        updmgrServiceUnRegisterUID = UnregisterConsumerUID,
        /// <summary>
        /// updmgrServiceUpdaterqst holds 15 and its cancel holds 16. The plural forms run 17, 18
        /// and 19, and their cancel holds 20.
        /// </summary>
        updmgrServiceUpdaterqst = RequestUpdate,
        updmgrServiceUpdaterqsts = RequestUpdates,
        updmgrServiceUpdaterqsts2 = RequestUpdates2,
        updmgrServiceUpdaterqsts3 = RequestUpdates3,
        updmgrServiceCancelrqst = CancelUpdate,
        updmgrServiceCancelrqsts = CancelUpdates,
        /// <summary>
        /// updmgrServiceGetEvents holds 22 and updmgrServiceGetEvents2 holds 23, both directly
        /// above GetData at 21.
        /// </summary>
        updmgrServiceGetEvents = GetUpdates,
        updmgrServiceGetEvents2 = GetUpdates2,
        updmgrServiceGetData = GetData,
        /// <summary>
        /// updmgrServiceGetConsumerSignups holds 33, the highest of the update-manager codes, which
        /// span 15 to 33.
        /// </summary>
        updmgrServiceGetConsumerSignups = GetConsumerSignups,
        /// <summary>
        /// snaptSnapPostEventswid holds 146 and snaptSnapPostEvents holds 147, just before the
        /// buffered-source codes 148 and 149.
        /// </summary>
        snaptSnapPostEventswid = AddSnapshots,
        snaptSnapPostEvents = ReplaceSpecificEvent,
        /// <summary>
        /// ptesetDispatch holds 68, PIGTAccess's value, which sits between PointSourceTable at 66
        /// and HealthIncidentQuery at 69.
        /// </summary>
        ptesetDispatch = PIGTAccess,
        usssAccessRegistryParms = AccessRegistryParameters,
        /// <summary>
        /// bufferservconfig holds 250 and bufferservgetcapabilities holds 249, listed in falling
        /// order. With statistics 244, data 246 and heartbeat 248, these are the highest codes in
        /// the type.
        /// </summary>
        bufferservconfig = BufssConfig,
        bufferservgetcapabilities = BufssCapabilities,
        bufferservgetstats = BufssStatistics,
        bufferservdata = BufferData,
        bufferservheartbeat = BufferHeartBeat,
        /// <summary>
        /// ussssearchuser holds 71. The user codes run 71 to 77 without gaps: search, list, add,
        /// edit, rename, password and delete.
        /// </summary>
        ussssearchuser = SearchUser,
        usssListUser = ListUser,
        usssAddUser = AddUser,
        usssEditUser = EditUser,
        /// <summary>
        /// usssEditUserName is set to EditUsername, which is itself set to RenameUser. The compiler
        /// resolves the chain, so all three names hold 75, and a chain that looped back on itself
        /// would not compile.
        /// </summary>
        usssEditUserName = EditUsername,
        usssEditUserPassword = EditUserPassword,
        usssDeleteUser = DeleteUser,
        /// <summary>
        /// ussssearchgroup holds 78. Each group code is the matching user code plus 7 for search,
        /// list, add, edit and rename (71 to 78, 75 to 82), but plus 6 for delete (77 to 83),
        /// because groups have no password code.
        /// </summary>
        ussssearchgroup = SearchGroup,
        usssListGroup = ListGroup,
        usssAddGroup = AddGroup,
        usssEditGroup = EditGroup,
        /// <summary>
        /// usssEditGroupName holds 82 through EditGroupName directly, with no middle alias of the
        /// kind used for the user rename.
        /// </summary>
        usssEditGroupName = EditGroupName,
        usssDeleteGroup = DeleteGroup,
        /// <summary>
        /// ptesetGetPointSourceTable holds 66, the lowest of the codes from 66 to 69 that sit next
        /// to the user codes at 71.
        /// </summary>
        ptesetGetPointSourceTable = PointSourceTable,
        /// <summary>
        /// snapservRegUnregSource holds 148 and snapservPostBufferEvents holds 149, right after the
        /// snapshot post codes 146 and 147.
        /// </summary>
        snapservRegUnregSource = RegUnregBufferedSource,
        snapservPostBufferEvents = PostBufferedEvents,
        /// <summary>
        /// ussssearchhealthdb holds 69, one above PIGTAccess at 68.
        /// </summary>
        ussssearchhealthdb = HealthIncidentQuery,
        /// <summary>
        /// backupcommand holds 243. A member added after it without a value would get 243 + 1 = 244
        /// and so share BufssStatistics's value.
        /// </summary>
        backupcommand = BackupCommand
    }

    /// <summary>
    /// Provides the consumer persistence option types.
    /// </summary>
    public enum PIUpdateManagerConsumerPersistence
    {
        /// <summary>
        /// No options.
        /// </summary>
        None = 0x00000000,

        /// <summary>
        /// Override.
        /// </summary>
        Override =                       0x00000002,
        /// <summary>
        /// Signups.
        /// </summary>
        Signups =                        0x00000004,
        /// <summary>
        /// EventsOnShutdown.
        /// </summary>
        EventsOnShutdown =               0x00000008,
        /// <summary>
        /// EventsInMemoryMappedFileQueue.
        /// </summary>
        EventsInMemoryMappedFileQueue =  0x00000010,
        /// <summary>
        /// NotRegistered.
        /// </summary>
        NotRegistered =                  0x00000020,
        /// <summary>
        /// HybridMMQConsumer.
        /// </summary>
        HybridMMQConsumer =              0x00000040,
        /// <summary>
        /// A consumer that is not persistent (the name the update consumer uses for None).
        /// </summary>
        Normal = None,
        /// <summary>
        /// A persistent consumer, whose events wait in the memory-mapped file queue (the name the update
        /// consumer uses for EventsInMemoryMappedFileQueue).
        /// </summary>
        PIUpdateManagerRootMMQConsumer = EventsInMemoryMappedFileQueue,
        /// <summary>
        /// On unregistering: delete the persistent consumer's queue as well.
        /// </summary>
        PIUpdateManagerDeleteConsumerFromMMQ = 0x00000001
    };

    /// <summary>
    /// Defines how data is to be updated.
    /// </summary>
    public enum UpdateProducer : uint
    {
        /// <summary>
        /// Unknown producer.
        /// </summary>
        Unknown = 0,

        /// <summary>
        /// Real-time snapshot producer.
        /// </summary>
        Snapshot = 1,

        /// <summary>
        /// Archive producer.
        /// </summary>
        Archive = 2,

        /// <summary>
        /// Real-time point-specific producer.
        /// </summary>
        Point = 3,

        /// <summary>
        /// Module database producer.
        /// </summary>
        ModuleDatabase = 4,

        /// <summary>
        /// Real-time BDBM database producer.
        /// </summary>
        BatchDatabase = 5,

        /// <summary>
        /// Real-time campaign producer.
        /// </summary>
        Campaign = 6,

        /// <summary>
        /// Real-time batch producer.
        /// </summary>
        Batch = 7,

        /// <summary>
        /// Real-time transfer record producer.
        /// </summary>
        TransferRecord = 8,

        /// <summary>
        /// Real-time unit batch producer.
        /// </summary>
        UnitBatch = 9,

        /// <summary>
        /// Real-time unit batch on unit producer.
        /// </summary>
        UnitBatchOnUnit = 10,

        /// <summary>
        /// Real-time change record producer.
        /// </summary>
        ChangeRecord = 11,

        /// <summary>
        /// Real-time digital set producer.
        /// </summary>
        DigitalSet = 12,

        /// <summary>
        /// Real-time updates from M/DB database
        /// for a single unit or subtree.
        /// </summary>
        MDBUpdatesForAF = 13,

        /// <summary>
        /// Real-time updates from BDB database
        /// for a single unit or subtree.
        /// </summary>
        BDBUpdatesForAF = 14,
        /// <summary>
        /// A new, appended, edited, or inserted historical value of a
        /// time series has been archived. For old conversions, this
        /// event is emitted for each value that is removed from the
        /// archive by an edit or insertion.
        /// </summary>
        TimeSeries = 15,

        /// <summary>
        /// The limit for the enumerated elements.
        /// We have room to accommodate an expansion to a nibble.
        /// </summary>
        MaxProducer = 16
    };

    /// <summary>
    /// Represents the stage of reprocessing archive.
    /// </summary>
    public enum ReprocessArchiveStage
    {
        /// <summary>
        /// The Prepare Output File stage.
        /// </summary>
        PrepareOutputFile = 0,
        /// <summary>
        /// The Input Verification stage.
        /// </summary>
        InputVerification = 1,
        /// <summary>
        /// The Load Input stage.
        /// </summary>
        LoadInput = 2,
        /// <summary>
        /// The Write Output stage.
        /// </summary>
        WriteOutput = 3,
        /// <summary>
        /// The Output Verification stage.
        /// </summary>
        OutputVerification = 4
    }

    /// <summary>
    /// Callback invoked on shutdown of a producer in a session.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    internal delegate void ShutdownDelegate(int sessionID, int producerID);

    /// <summary>
    /// TimeSeriesUpdateFilter is a bit-vector identifying the set of things
    /// a consumer cares about in a time series update.
    ///
    /// Takeover is implied.
    /// </summary>
    [Flags]
    public enum TimeSeriesUpdateFilter
    {
        /// <summary>
        /// Do not forward any updates. Used when a consumer goes
        /// "stupid".
        /// </summary>
        None = 0x00000000,
        /// <summary>
        /// Report append (including takeover), and discard
        /// EndOfStream events.
        /// </summary>
        AppendDiscardEOS = 0x00000001,
        /// <summary>
        /// Report append (including takeover), and persist
        /// EndOfStream events.
        /// </summary>
        AppendPersistEOS = 0x00000002,
        /// <summary>
        /// Report insertions (including takeover).
        /// </summary>
        Insert = 0x00000010,
        /// <summary>
        /// Report edits (including takeover).
        /// </summary>
        Update = 0x00000020,
        /// <summary>
        /// Report deletions (including takeover).
        /// </summary>
        Delete = 0x00000040,
        /// <summary>
        /// Takeover time of archive setup (at consumer registration)
        /// will identify the insertion, edit, or delete that took place
        /// such that an end-of-stream or actual event is present in
        /// the archive at that time.
        /// </summary>
        UpdateSpecified = 0x00000080,
        /// <summary>
        /// Equivalent to 0xf3.
        /// </summary>
        All = AppendDiscardEOS | AppendPersistEOS | Insert | Update | Delete | UpdateSpecified
    }

}
