/*
 * Defines the numeric codes the client and the asset server exchange: object kinds, identities,
 * error numbers, rights, value types and statuses, feature words, and the selectors for element
 * and frame lists. Most enums are byte-sized, so every member must stay within 0–255. Several
 * enums give more than one name to the same number, so code can use either name. The [Flags] enums
 * are read bit by bit, and a few of them mix plain codes with bit flags. dcObjectType and the two
 * constant classes take their numbers from dcTopObjects and dcBaseElementType, so renumbering
 * those two also changes the values derived from them.
 */
using System;

namespace OSIsoft.AF.Service
{
    // The codes that travel between the client and the asset server. Where the client casts a
    // public enum straight to one of these (AFSecurityItem, AFSecurityRights, AFValueStatus,
    // PISystemFeatures, AFSecurityOperation, AFIdentity), the numbers are the public enum's.

    /// <summary>The server's object kinds; the AFSecurityItem numbers are these.</summary>
    internal enum dcTopObjects : byte
    {
        /// <summary>
        /// Numbers are sparse and fixed by the wire format; a value received from the server that
        /// has no member here still casts without error and is carried as an unnamed number.
        /// </summary>
        Unknown = 0,
        Database = 1,
        System = 2,
        UOMDatabase = 3,
        UOM = 4,
        EventFrame = 9,
        Case = 10,
        Element = 21,
        Model = 22,
        ElementTemplate = 23,
        NotificationTemplate = 24,
        Analysis = 29,
        CategoryAnalysis = 30,
        CategoryAttribute = 31,
        CategoryElement = 32,
        CategoryReferenceType = 33,
        CategoryTable = 34,
        CategoryNotificationRule = 35,
        Table = 43,
        Transfer = 45,
        Library = 50,
        ReferenceType = 57,
        EnumerationSet = 59,
        AnalysisService = 60,
        Assemblys = 61,
        tsfile = 62,
        Contact = 79,
        Notification = 80,
        NotificationContactTemplate = 82,
        AnalysisTemplate = 92,
        Category = 95,
        SecurityIdentity = 115,
        SecurityMapping = 116,
        NotificationRuleTemplate = 119,
        NotificationRule = 120,
        TableConnection = 143,
        /// <summary>
        /// 255 is the largest value a byte holds, so no object kind can be numbered above it.
        /// </summary>
        All = 255,

        // Other names the client code uses for the same kinds.
        Databases = Database,
        CaseDataSetDef = Case,
        ModelRoot = Model,
        odoElementTemplate = ElementTemplate,
        odoEnumerationSet = EnumerationSet,
        odoEnumerationSetHeader = EnumerationSet,
        odoEventFrame = EventFrame,
        dcAFTable = Table,
        dcAFTableConnection = TableConnection,
        dcAFSecurityMapping = SecurityMapping,
        MapObjIdentity = SecurityMapping,
        TransferObjIdentity = Transfer,
        ReferenceTypes = ReferenceType,
        NotificationRuleTemplates = NotificationRuleTemplate,
    }

    /// <summary>The kind named in a server error or a change record (dcTopObjects numbers).</summary>
    internal enum dcObjectType : byte
    {
        /// <summary>
        /// Every member except CategoryView takes its number from dcTopObjects, so a dcTopObjects
        /// value in that set casts to the same-named dcObjectType member; for example, Element is
        /// 21 in both.
        /// </summary>
        None = dcTopObjects.Unknown,
        Analysis = dcTopObjects.Analysis,
        AnalysisTemplate = dcTopObjects.AnalysisTemplate,
        Category = dcTopObjects.Category,
        CategoryAnalysis = dcTopObjects.CategoryAnalysis,
        CategoryAttribute = dcTopObjects.CategoryAttribute,
        CategoryElement = dcTopObjects.CategoryElement,
        CategoryNotificationRule = dcTopObjects.CategoryNotificationRule,
        CategoryReferenceType = dcTopObjects.CategoryReferenceType,
        CategoryTable = dcTopObjects.CategoryTable,
        /// <summary>
        /// 36 has no member in dcTopObjects, so casting this value to dcTopObjects yields an
        /// unnamed number.
        /// </summary>
        CategoryView = 36,
        Element = dcTopObjects.Element,
        ElementTemplate = dcTopObjects.ElementTemplate,
        EnumerationSet = dcTopObjects.EnumerationSet,
        Notification = dcTopObjects.Notification,
        NotificationRule = dcTopObjects.NotificationRule,
        NotificationRuleTemplate = dcTopObjects.NotificationRuleTemplate,
        ReferenceType = dcTopObjects.ReferenceType,
        Table = dcTopObjects.Table,
        TableConnection = dcTopObjects.TableConnection,
    }

    /// <summary>The server's identity codes (the AFIdentity numbers).</summary>
    internal enum dcIdentity : byte
    {
        /// <summary>
        /// These numbers differ from dcTopObjects for the same names; for example, Element is 45
        /// here and 21 there, so a value from one enum must never be cast to the other.
        /// </summary>
        Unknown = 0,
        System = 3,
        UOMDatabase = 5,
        UOM = 6,
        UOMs = 7,
        UOMClass = 10,
        UOMClasses = 11,
        Database = 12,
        Databases = 13,
        Adjustment = 14,
        Adjustments = 15,
        Analysis = 16,
        AnalysisTemplate = 20,
        AnalysisTemplates = 21,
        Attribute = 22,
        Attributes = 24,
        AttributeTemplate = 25,
        AttributeTemplates = 26,
        Case = 29,
        CategoryAnalysis = 30,
        CategoriesAnalysis = 31,
        CategoryAttribute = 32,
        CategoriesAttribute = 33,
        CategoryElement = 34,
        CategoriesElement = 35,
        CategoryReferenceType = 36,
        CategoriesReferenceType = 37,
        CategoryTable = 38,
        CategoriesTable = 39,
        Connection = 40,
        Connections = 41,
        Contact = 42,
        Element = 45,
        Elements = 46,
        ElementTemplate = 47,
        ElementTemplates = 48,
        EnumerationSet = 49,
        EnumerationSets = 50,
        EnumerationValue = 51,
        Layer = 52,
        Layers = 53,
        Model = 56,
        Notification = 57,
        NotificationContact = 59,
        NotificationContactTemplate = 61,
        NotificationContent = 63,
        PlugInAnalysisRule = 65,
        PlugInsAnalysisRule = 66,
        PlugInTimeRule = 67,
        PlugInsTimeRule = 68,
        PlugInDataReference = 69,
        PlugInsDataReference = 70,
        PlugInDeliveryChannel = 71,
        PlugInsDeliveryChannel = 72,
        Port = 73,
        Ports = 74,
        ReferenceType = 75,
        ReferenceTypes = 76,
        Result = 77,
        Results = 78,
        Table = 79,
        Tables = 80,
        Transfer = 83,
        Collective = 84,
        EventFrame = 87,
        EventFrames = 88,
        NotificationTemplate = 89,
        PIServer = 93,
        PIPoint = 95,
        TableConnection = 96,
        TableConnections = 97,
        SecurityIdentity = 100,
        SecurityIdentities = 101,
        SecurityMapping = 102,
        SecurityMappings = 103,
        NotificationRule = 109,
        NotificationRuleTemplate = 110,
        CategoriesNotificationRule = 111,
        NotificationRuleSubscriber = 115,
        CategoryNotificationRule = 118,
        AnalysisService = 119,
        UOMGroup = 220,
        UOMGroups = 221
    }

    /// <summary>Error numbers in dcServerError. Below 50000 they are the database engine's own.</summary>
    internal enum dcErrorNumber
    {
        /// <summary>
        /// Error numbers are compared with the number the server sends, so changing any value here
        /// would make the client misread that error.
        /// </summary>
        None = 0,
        ForeignKeyViolation = 547,
        DuplicateKeyConstraint = 2601,
        PrimaryKeyViolation = 2627,
        DatabaseNotFound = 4060,
        SqlServerLoginFailed = 18456,
        AFFileExceedsMaxLength = 50001,
        AFFileExtAllFilesBlocked = 50002,
        AFFileExtBlankNotAllowed = 50003,
        AFFileExtBlocked = 50004,
        AFFileExtInvalidChar = 50005,
        AFFileFailedValidation = 50006,
        AFSecurityCheckInvalidObjType = 50007,
        AccessDenied = 50008,
        AllDescendantsSandboxFiltersNotSupported = 50009,
        AttributeSearchParentTypeNotSpecified = 50010,
        AttributeSearchParentTypeSpecifiedMultiple = 50011,
        CannotCheckInIndependentOfTemplate = 50012,
        CannotConvertReferencedElementTemplateToBaseTemplateOnly = 50013,
        CannotDeleteReferencedUOM = 50014,
        CannotMakeChangesOnSecondaryServer = 50015,
        CannotUndoCheckOutIndependentOfTemplate = 50016,
        CheckedOutToAnotherUser = 50017,
        DatabaseDoesNotExist = 50018,
        DuplicateID = 50019,
        DuplicateUniqueName = 50020,
        EFSearchSandboxFiltersNotSupported = 50021,
        ElementLockedByAnotherTemplate = 50022,
        ElementLockedByAnotherVersion = 50023,
        FilterNotSupported = 50024,
        FkRawCheckout = 50025,
        FkRawDatabase = 50026,
        FkRawExternal = 50027,
        FkRawInternalObject = 50028,
        FkRawInternalSubtable = 50029,
        FkRawInternalVersion = 50030,
        FkSandboxCheckout = 50031,
        FkSandboxDatabase = 50032,
        FkSandboxExternal = 50033,
        FkSandboxInternalObject = 50034,
        FkSandboxInternalSubtable = 50035,
        FkSandboxInternalVersion = 50036,
        IdenticalEffectiveDate = 50037,
        InOperatorOnlyForValueAndElementSearch = 50038,
        InOperatorOnlyForValueSearch = 50039,
        InvalidNumberOfQueries = 50040,
        InvalidPassword = 50041,
        MultipleDatabasesNotSupported = 50042,
        MultipleObjectsNotSupported = 50043,
        MultipleRootSearchFiltersNotSupported = 50044,
        MustCheckInOneVersion = 50045,
        NestedDepthExceedsMaximum = 50046,
        NestedFilterNotSupported = 50047,
        NullAFDatabase = 50048,
        NullCanonicalUOM = 50049,
        ObjectAlreadyExists = 50050,
        ObjectDoesNotExistOnCheckOut = 50051,
        ObjectDoesNotExistOnDelete = 50052,
        ObjectDoesNotExistOnUndoCheckout = 50053,
        ObjectFieldNotSupported = 50054,
        ObjectFromBaseTemplateOnly = 50055,
        ObjectIsLocked = 50056,
        ObjectLocked = 50057,
        ObjectNotCheckedOut = 50058,
        OperatorNotValidForFilter = 50059,
        PISystemDenyWorldAdminNotAllowed = 50060,
        PkRaw = 50061,
        PkSandbox = 50062,
        PrimaryCollectiveMemberCannotUseSQLExpress = 50063,
        SchemaCompatibilityVersionErr = 50064,
        SearchQueryTooComplexRefTypeOr = 50065,
        SearchQueryTooComplexRefTypeRoot = 50066,
        SearchTypeNotSupported = 50067,
        SecurityMappingNotAllowed = 50068,
        SecurityMappingReadOnly = 50069,
        SecurityNameInUse = 50070,
        SecurityRequiresOneToOne = 50071,
        ServerFeatureNotEnabledExternalAFTable = 50072,
        ServerFeatureNotEnabledNotificationRules = 50073,
        ServerFeatureNotEnabledNotifications = 50074,
        ServerFeatureReadOnlyNotifications = 50075,
        SqlExpressCannotConnect = 50076,
        SqlExpressServiceNotStarted = 50077,
        SqlServerCannotConnect = 50078,
        SqlServerConnectionRefused = 50079,
        SqlServerServiceNotStarted = 50080,
        SqlServerTransportError = 50081,
        StartTimeLaterThanEndTime = 50082,
        StoredProcedureNotImplemented = 50083,
        UOMCaseSensitiveConflict = 50084,
        UOMCaseSensitiveReference = 50085,
        UOMCaseSensitiveUpdateFailed = 50086,
        Unexpected_SQL = 50087,
        UnsupportedCollectionIdentity = 50088,
        UnsupportedObjectType = 50089,
        UserDoesNotHaveAdminRights = 50090,
        UserDoesNotHaveAdminRightsOnPISystem = 50091,
        UserDoesNotHaveAnnotateRights = 50092,
        UserDoesNotHaveDeleteRights = 50093,
        UserDoesNotHaveExecuteRights = 50094,
        UserDoesNotHaveReadDataRights = 50095,
        UserDoesNotHaveReadRights = 50096,
        UserDoesNotHaveWriteDataRights = 50097,
        UserDoesNotHaveWriteRights = 50098,
        ValueSandboxFiltersNotSupported = 50099,
        VerifyElementAllowedElementTemplate = 50100,
        VerifyElementAllowedElementTypes = 50101,
        VerifyElementCannotConvertToModel = 50102,
        VerifyElementMaxConnections = 50103,
        VerifyElementPortCategory = 50104,
        VerifyElementPortRemove = 50105,
        VerifyElementPortType = 50106,
        VerifyElementTemplateAllowedElementTemplate = 50107,
        VerifyElementTemplateAllowedElementTypes = 50108,
        VerifyElementTemplateDefaultInputPortMissing = 50109,
        VerifyElementTemplateDefaultInputPortWrong = 50110,
        VerifyElementTemplateDefaultOutputPortMissing = 50111,
        VerifyElementTemplateDefaultOutputPortWrong = 50112,
        VerifyElementTemplateMaxConnections = 50113,
        VerifyElementTemplatePortCategory = 50114,
        VerifyElementTemplatePortRemove = 50115,
        VerifyElementTemplatePortType = 50116,
        VerifyEnumerationDuplicateValue = 50117,
        VerifyModelCannotConvertToElement = 50118,
        VerifyTransferDefaultInputPortMissing = 50119,
        VerifyTransferDefaultInputPortWrong = 50120,
        VerifyTransferDefaultOutputPortMissing = 50121,
        VerifyTransferDefaultOutputPortWrong = 50122,
        VerifyUOMCircularReferenceUOM = 50123,
        /// <summary>
        /// 70000 lies outside the contiguous 50001–50123 block, so a range test over that block
        /// does not include this code.
        /// </summary>
        ObjectCheckedOutToMe = 70000,
    }

    [Flags]
    internal enum dcSecurityRights
    {
        /// <summary>
        /// The named bits run from 0x0001 to 0x0200, so OR-ing Read through Annotate gives 0x03FF.
        /// </summary>
        None = 0x0000,
        Read = 0x0001,
        Write = 0x0002,
        Delete = 0x0004,
        Execute = 0x0008,
        Admin = 0x0010,
        ReadData = 0x0020,
        WriteData = 0x0040,
        Subscribe = 0x0080,
        SubscribeOthers = 0x0100,
        Annotate = 0x0200,
        /// <summary>
        /// All sets all 16 low bits, including bits that have no name here, so a rights value built
        /// from the named flags (0x03FF) is not equal to All; a test for all rights must compare
        /// with 0xFFFF.
        /// </summary>
        All = 0xFFFF,
    }

    internal enum dcSecurityOperation : byte
    {
        /// <summary>
        /// The members are plain codes rather than bits, and 3 has no name.
        /// </summary>
        Replace = 0,
        Merge = 1,
        NoReplace = 2,
        Update = 4,
    }

    /// <summary>The type of a value held in a dc value (TypeCode numbers for the plain types).</summary>
    internal enum dcActualType : byte
    {
        /// <summary>
        /// Members 1–18 match System.TypeCode, so a TypeCode value in that range casts straight
        /// across; TypeCode's DBNull (2), Decimal (15) and 17 have no member here.
        /// </summary>
        Object = 1,
        Boolean = 3,
        Char = 4,
        SByte = 5,
        Byte = 6,
        Int16 = 7,
        UInt16 = 8,
        Int32 = 9,
        UInt32 = 10,
        Int64 = 11,
        UInt64 = 12,
        Single = 13,
        Double = 14,
        DateTime = 16,
        String = 18,
        /// <summary>
        /// Guid and every member after it are numbered by this enum alone and do not correspond to
        /// TypeCode values.
        /// </summary>
        Guid = 19,
        IPIPersistObject = 20,
        File = 21,
        System = 22,
        Database = 23,
        Element = 24,
        ElementTemplate = 25,
        ElementType = 26,
        Attribute = 27,
        EnumerationSet = 28,
        EnumerationValue = 29,
        Category = 30,
        Analysis = 31,
        AnalysisTemplate = 32,
        Case = 33,
        EventFrame = 34,
        // 35 (and 0): a value that the server leaves for the client to resolve.
        Transfer = 36,
        Notification = 37,
        NotificationContactTemplate = 38,
        NotificationRule = 39,
        NotificationRuleTemplate = 40,
        Contact = 41,
        ReferenceType = 42,
        SecurityIdentity = 43,
        SecurityMapping = 44,
        Table = 45,
        TableConnection = 46,
        UOMDatabase = 47,
        UOM = 48,
        UOMClass = 49,
        UOMGroup = 50,
    }

    [Flags]
    internal enum dcValueStatus
    {
        /// <summary>
        /// Bad is zero, so HasFlag(Bad) is true for every status; Bad can only be detected by
        /// comparing the whole value for equality.
        /// </summary>
        Bad = 0,
        Constant = 0x0003,
        /// <summary>
        /// The substitute values overlap: Substituted 0x18 is 0x10 plus UncertainSubstituteValue
        /// 0x08, and BadSubstituteValue 0x3C is 0x20, 0x10, 0x08 and 0x04 together.
        /// </summary>
        UncertainSubstituteValue = 0x0008,
        Substituted = 0x0018,
        BadSubstituteValue = 0x003C,
        Questionable = 0x0040,
        /// <summary>
        /// Good (0xC0) contains the Questionable bit 0x40, so (status &amp; Questionable) != 0 is
        /// also true for Good; telling the two apart needs a mask of 0xC0 and a comparison with
        /// each value.
        /// </summary>
        Good = 0x00C0,
        /// <summary>
        /// Annotated (0x8000) sits apart from the quality bits, so it can be OR-ed onto any status
        /// without changing the quality.
        /// </summary>
        Annotated = 0x8000,
    }

    internal enum dcBaseElementType : byte
    {
        /// <summary>
        /// dcElementTypeData and dcInstanceType derive their constants from Element and
        /// Notification, so renumbering these members changes those constants as well.
        /// </summary>
        Element = 0,
        Model = 1,
        Transfer = 2,
        Case = 3,
        Notification = 4,
        EventFrame = 5,
    }

    /// <summary>The TypeOfElement of a plain element.</summary>
    internal static class dcElementTypeData
    {
        /// <summary>
        /// Base is 0, the same value as a default int, so an element whose type field was never set
        /// reads as a plain element.
        /// </summary>
        internal const int Base = (int)dcBaseElementType.Element;
    }

    /// <summary>The InstanceType byte of an element template that makes notifications.</summary>
    internal static class dcInstanceType
    {
        /// <summary>
        /// This constant evaluates to 4 and is kept as a byte so it can be compared directly with a
        /// byte field.
        /// </summary>
        internal const byte NotificationTemplateInstance = (byte)dcBaseElementType.Notification;
    }

    internal enum dcElementClass : byte
    {
        All = 0,
        Model = 1,
    }

    internal enum dcChangeType : byte
    {
        /// <summary>
        /// None and NoChange are extra names for 0, so the default value of this enum is Unchanged
        /// under all three names.
        /// </summary>
        Unchanged = 0,
        None = Unchanged,
        NoChange = Unchanged,
        Added = 1,
        Updated = 2,
        Deleted = 3,
        Removed = 4,
        ReadyForCreate = 5,
    }

    internal enum dcCategoryType : byte
    {
        /// <summary>
        /// These 0–5 codes are not the category numbers in dcTopObjects (there CategoryElement is
        /// 32), so the two enums cannot be cast into each other.
        /// </summary>
        CategoryElement = 0,
        CategoryAttribute = 1,
        CategoryAnalysis = 2,
        CategoryNotificationRule = 3,
        CategoryReferenceType = 4,
        CategoryTable = 5,
    }

    internal enum dcAttributeTrait : byte
    {
        /// <summary>
        /// None is 0, so the default value of this enum means that no trait is set.
        /// </summary>
        None = 0,
        LimitMinimum = 1,
        LimitLoLo = 2,
        LimitLo = 3,
        LimitTarget = 4,
        LimitHi = 5,
        LimitHiHi = 6,
        LimitMaximum = 7,
        LocationLatitude = 8,
        LocationLongitude = 9,
        LocationAltitude = 10,
        HealthScore = 11,
        HealthStatus = 12,
        AnalysisStartTriggerName = 13,
        AnalysisStartTriggerExpression = 14,
        OtherForecast = 15,
        OtherReason = 16,
    }

    /// <summary>A setting that an instance may leave to its template (None).</summary>
    internal enum dcOverridableBool : byte
    {
        /// <summary>
        /// Because None is 0, a default value or an all-zero byte reads as "not set", not as False;
        /// False and True are 1 and 2.
        /// </summary>
        None = 0,
        False = 1,
        True = 2,
    }

    /// <summary>A search comparison; AFSearchOperator values are cast to it, so they share the numbers.</summary>
    internal enum dcSearchOperator : byte
    {
        /// <summary>
        /// Since AFSearchOperator values are cast to this enum, adding or renumbering a member here
        /// also has to match that public enum.
        /// </summary>
        Equal = 0,
        NotEqual = 1,
        LessThan = 2,
        LessThanOrEqual = 3,
        GreaterThan = 4,
        GreaterThanOrEqual = 5,
        Like = 6,
        NotLike = 7,
        In = 8,
    }

    internal enum dcSearchTokenType : byte
    {
        Filter = 0,
        OpenParen = 1,
        CloseParen = 2,
        Or = 3,
    }

    internal enum dcExecuteCommand
    {
        /// <summary>
        /// The commands are plain values that come in enable/disable pairs, 1/2 and 3/4; 0 means no
        /// command.
        /// </summary>
        None = 0,
        EnableNotifications = 1,
        DisableNotifications = 2,
        EnableNotificationRules = 3,
        DisableNotificationRules = 4,
    }

    internal enum dcAuditTrailOperation : byte
    {
        /// <summary>
        /// Numbering starts at 1, so a default value of 0 has no name and prints as "0".
        /// </summary>
        Delete = 1,
        Insert = 2,
        UpdateBefore = 3,
        Update = 4,
    }

    [Flags]
    internal enum dcServerFeatures
    {
        /// <summary>
        /// Each feature has its own bit in a 32-bit int; the highest bit used is 0x40000000, so the
        /// sign bit is never set and every combination stays positive.
        /// </summary>
        None = 0,
        Analysis = 1,
        Notification = 2,
        NotificationTemplate = 4,
        EventFrame = 8,
        HighAvailability = 16,
        FindElementsByAttribute = 32,
        ExternallyLinkedTable = 64,
        ExternallyLinkedTableWithSecurity = 128,
        ExternallyLinkedTableWithNonImpersonatedUser = 256,
        CollectiveMembersUseCertificates = 512,
        EndTimeSearch = 1024,
        TableTimeColumn = 2048,
        NoSandbox = 4096,
        EnablePropagationOfTargetDeletion = 8192,
        TableConnection = 16384,
        TableParameters = 32768,
        InProgressSearch = 65536,
        EFAttributeValueCapture = 131072,
        SecurityIdentity = 262144,
        HiddenAndExcludedAttributes = 524288,
        Transfer = 2097152,
        Model = 4194304,
        ModelAnalysis = 8388608,
        Versioning = 0x01000000,
        UomCaseSensitive = 0x02000000,
        QuerySearch = 0x04000000,
        EventFrameAcknowledgement = 0x08000000,
        NotificationRule = 0x10000000,
        AttributeTrait = 0x20000000,
        QuerySearchAnalysis = 0x40000000,

        /// <summary>Assumed for a server that sends no feature word.</summary>
        Default = Analysis | Notification | NotificationTemplate,
    }

    [Flags]
    internal enum dcServerFeatures2
    {
        /// <summary>
        /// A second feature word that is read separately from dcServerFeatures; its bits start
        /// again at 0x01, so the two words must never be OR-ed together.
        /// </summary>
        None = 0,
        ModifyAttributeDescription = 0x01,
        UOMGroup = 0x02,
        QuerySearchAttribute = 0x04,
        QuerySearchValueByPath = 0x08,
        BaseTemplateOnly = 0x10,
        OwnerSecurity = 0x20,
        AdminFunctionality = 0x40,
    }

    /// <summary>Which element list GetElementList returns; SingleLevel and ElementAttributes are added flags.</summary>
    [Flags]
    internal enum dcElementCollections : byte
    {
        /// <summary>
        /// Members 1–11 are plain list codes, not bits, so two of them must not be OR-ed together;
        /// they stay below 0x40 so that the two flags above can be added on top.
        /// </summary>
        Elements = 1,
        ELEMENTS = Elements,
        ChildList = 2,
        ParentList = 3,
        CategoryParentList = 4,
        DerivedElements = 5,
        DerivedElementsIndirect = 6,
        ContainedElements = 7,
        FullChildrenByElement = 8,
        ParentsByElement = 9,
        ElementsByReferenceType = 10,
        DatabaseElementsByReferenceType = 11,
        /// <summary>
        /// A combined value is split with masks; for example, ChildList | SingleLevel is 0x02 |
        /// 0x40 = 0x42, and 0x42 &amp; 0x3F gives back ChildList (2).
        /// </summary>
        SingleLevel = 0x40,
        ElementAttributes = 0x80,
    }

    internal enum dcElementTemplateCollections : byte
    {
        /// <summary>
        /// The 1 and 2 values select between two lists that the server fetches for element
        /// templates.
        /// </summary>
        ElementTemplate = 1,
        IndirectElementTemplates = 2,
    }

    internal enum dcEventFrameCollections : byte
    {
        /// <summary>
        /// The values 2 and 3 for DerivedEventFrames and DerivedEventFramesIndirect are the same
        /// numbers used by the Derived members of the transfer, notification and case selectors.
        /// </summary>
        EventFrame = 1,
        DerivedEventFrames = 2,
        DerivedEventFramesIndirect = 3,
    }

    internal enum dcTransferCollections : byte
    {
        /// <summary>
        /// This enum starts at 2 and has no member for 1, so the Derived values here share their
        /// numbers with the event frame and notification selectors.
        /// </summary>
        DerivedTransfers = 2,
        DerivedTransfersIndirect = 3,
    }

    internal enum dcNotificationCollections : byte
    {
        /// <summary>
        /// As in dcEventFrameCollections, 1 selects the object's own list and 2 and 3 select the
        /// derived lists.
        /// </summary>
        Notification = 1,
        DerivedNotifications = 2,
        DerivedNotificationsIndirect = 3,
    }

    internal enum dcCaseCollections : byte
    {
        /// <summary>
        /// The case selector has only the derived values 2 and 3; a value of 1 has no name in this
        /// enum.
        /// </summary>
        DerivedCases = 2,
        DerivedCasesIndirect = 3,
    }
}
