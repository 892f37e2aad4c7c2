using System.ComponentModel;

namespace OSIsoft.AF;

/// <summary>
/// Represents specific AF objects that support security management (AF 2.0 and above only).
/// </summary>
public enum AFSecurityItem
{
    /// <summary>
    /// Use the default item for the object type the security is for.
    /// </summary>
    Default = 0,

    /// <summary>
    /// An analysis object.
    /// </summary>
    Analysis = 29,

    /// <summary>
    /// An analysis template object.
    /// </summary>
    AnalysisTemplate = 92,

    /// <summary>
    /// An category object.
    /// </summary>
    Category = 95,

    /// <summary>
    /// An AFDatabase.
    /// </summary>
    Database = 1,

    /// <summary>
    /// An element object.
    /// </summary>
    Element = 21,

    /// <summary>
    /// An element template object.
    /// </summary>
    ElementTemplate = 23,

    /// <summary>
    /// An enumeration set object.
    /// </summary>
    EnumerationSet = 59,

    /// <summary>
    /// An event frame object.
    /// </summary>
    EventFrame = 9,

    /// <summary>
    /// An notification contact object.
    /// </summary>
    Contact = 79,

    /// <summary>
    /// An notification object.
    /// </summary>
    Notification = 80,

    /// <summary>
    /// An notification contact template object.
    /// </summary>
    NotificationContactTemplate = 82,

    /// <summary>
    /// An notification rule.
    /// </summary>
    NotificationRule = 120,

    /// <summary>
    /// An notification rule template.
    /// </summary>
    NotificationRuleTemplate = 119,

    /// <summary>
    /// An element reference type object.
    /// </summary>
    ReferenceType = 57,

    /// <summary>
    /// Security Identity.
    /// </summary>
    SecurityIdentity = 115,

    /// <summary>
    /// Security Mapping.
    /// </summary>
    SecurityMapping = 116,

    /// <summary>
    /// An table object.
    /// </summary>
    Table = 43,

    /// <summary>
    /// An table connection object.
    /// </summary>
    TableConnection = 143,

    /// <summary>
    /// A transfer object.
    /// </summary>
    Transfer = 45,

    /// <summary>
    /// The object's own security: the same value as <see cref="Default"/>.
    /// </summary>
    Object = Default,

    /// <inheritdoc cref="Object"/>
    Self = Default,

    /// <inheritdoc cref="Object"/>
    Untyped = Default,

    /// <inheritdoc cref="Object"/>
    None = Default,
    // Names callers written against other SDK versions use.
    Analyses = Analysis,
    AnalysisTemplates = AnalysisTemplate,
    Categories = Category,
    Contacts = Contact,
    Databases = Database,
    Elements = Element,
    ElementTemplates = ElementTemplate,
    EnumerationSets = EnumerationSet,
    EventFrames = EventFrame,
    NotificationContactTemplates = NotificationContactTemplate,
    NotificationRules = NotificationRule,
    Notifications = Notification,
    ReferenceTypes = ReferenceType,
    ElementReferenceTypes = ReferenceType,
    SecurityIdentities = SecurityIdentity,
    SecurityMappings = SecurityMapping,
    Tables = Table,
    TableConnections = TableConnection,
    Transfers = Transfer,
    // Names the UI (050) tells apart that this library has no counterpart for (new values, never aliases; the library ignores them).
    Cases = 144,
    GenerateEventFrames = 145,
    GenerateEventFramesOnCreate = 146,
    Locals = 147,
    NotificationSubscribers = 148,
    SecOwner = 149,
}
