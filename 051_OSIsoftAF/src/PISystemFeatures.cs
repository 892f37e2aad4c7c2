using System.ComponentModel;

namespace OSIsoft.AF;

/// <summary>
/// Feature identifiers. There is no Flags attribute, and values such as 3, 5, 6, 7, 9, 10 and 11
/// overlap the bits of 1, 2, 4 and 8, so compare members for equality.
/// </summary>
[TypeConverter(typeof(AFEnumConverter))]
public enum PISystemFeatures
{
    None = 0,
    Analysis = 1,
    Notification = 2,
    NotificationTemplate = 4,
    EventFrame = 8,
    HighAvailability = 16,
    FindElementsByAttribute = 32,
    /// <summary>
    /// 7 equals Analysis | Notification | NotificationTemplate as bits, so a bitwise test on it
    /// would also match those features.
    /// </summary>
    OwnerSecurity = 7,
    ExternallyLinkedTable = 64,
    ExternallyLinkedTableWithSecurity = 128,
    ExternallyLinkedTableWithNonImpersonatedUser = 256,
    TableTimeColumn = 2048,
    EndTimeSearch = 1024,
    NoSandbox = 4096,
    TableConnection = 16384,
    TableParameters = 32768,
    InProgressSearch = 65536,
    EFAttributeValueCapture = 131072,
    SecurityIdentity = 262144,
    HiddenAndExcludedAttributes = 524288,
    CollectiveMembersUseCertificates = 512,
    Transfer = 2097152,
    EnablePropagationOfTargetDeletion = 8192,
    ModelAnalysis = 8388608,
    Model = 4194304,
    ModifyAttributeDescription = 3,
    QuerySearchAttribute = 6,
    QuerySearchValueByPath = 9,
    AdminFunctionality = 11,
    BaseTemplateOnly = 10,
    UomGroup = 5,
    /// <summary>
    /// High single bits, 0x01000000 up to 0x40000000.
    /// </summary>
    AttributeTrait = 0x20000000,
    QuerySearch = 0x04000000,
    Versioning = 0x01000000,
    UomCaseSensitive = 0x02000000,
    QuerySearchAnalysis = 0x40000000,
    NotificationRule = 0x10000000,
    EventFrameAcknowledgement = 0x08000000,
    // Names callers written against other SDK versions use.
    EventFrames = EventFrame,
    Notifications = Notification,
    NotificationRules = NotificationRule,
    NotificationTemplates = NotificationTemplate,
    SecurityIdentities = SecurityIdentity,
    TableConnections = TableConnection,
    Traits = AttributeTrait,
    UOMGroups = UomGroup,
    UOMGroup = UomGroup,
    // The notification contacts and notification rule categories come with the notification
    // features of the server.
    NotificationContacts = Notification,
    AFNotificationRuleCategories = NotificationRule,
    AFNotificationRules = NotificationRule,
    AFAnnotations = AF_2_9_1_Annotations,
    ExcludedAndHidden = HiddenAndExcludedAttributes,
    // Names the UI (050) tells apart that this library has no counterpart for (new values, never aliases; the library ignores them). Supports() answers false for them,
    // except UserRequestedAnnotations (annotations of elements and event frames, which the library has).
    AF_2_9_1_Annotations = 12,
    AnalysisTemplateCategories = 13,
    AuditCategories = 14,
    Bulk = 15,
    ElementCategories = 17,
    ElementHierarchyCategories = 18,
    EnableTemplateExtension = 19,
    EventFrameSeverity = 20,
    EventFramesHighestSeverity = 21,
    ExternalTableValues = 22,
    MigratedDefaultNotificationSupport = 23,
    NonpagedDataQuery = 24,
    NotificationContactSeverity = 25,
    TableCheckoutDataSource = 26,
    UserRequestedAnnotations = 27,
}
