using System;
using System.ComponentModel;

namespace OSIsoft.AF;

/// <summary>
/// A hierarchical identifier that grows more qualified with each
/// successive enum.
/// </summary>
[TypeConverter(typeof(AFEnumConverter))]
public enum AFIdentity
{
    /// <summary>
    /// Unknown object type.
    /// </summary>
    Unknown = 0,

    /// <summary>
    /// A collection list.
    /// </summary>
    CollectionList = 1,

    /// <summary>
    /// A named collection list.
    /// </summary>
    NamedCollectionList = 2,

    /// <summary>
    /// A system.
    /// </summary>
    System = 3,

    /// <summary>
    /// A specific system.
    /// </summary>
    Systems = 4,

    /// <summary>
    /// A database.
    /// </summary>
    Database = 12,

    /// <summary>
    /// A specific database.
    /// </summary>
    Databases = 13,

    /// <summary>
    /// An adjustment.
    /// </summary>
    Adjustment = 14,

    /// <summary>
    /// A specific adjustment.
    /// </summary>
    Adjustments = 15,

    /// <summary>
    /// An analysis.
    /// </summary>
    Analysis = 16,

    /// <summary>
    /// A specific analysis.
    /// </summary>
    Analyses = 17,

    /// <summary>
    /// An analysis rule.
    /// </summary>
    AnalysisRule = 18,

    /// <summary>
    /// A specific analysis rule.
    /// </summary>
    AnalysisRules = 19,

    /// <summary>
    /// An analysis service.
    /// </summary>
    AnalysisService = 119,

    /// <summary>
    /// An analysis template.
    /// </summary>
    AnalysisTemplate = 20,

    /// <summary>
    /// A specific analysis template.
    /// </summary>
    AnalysisTemplates = 21,

    /// <summary>
    /// An annotation.
    /// </summary>
    Annotation = 108,

    /// <summary>
    /// An attribute.
    /// </summary>
    Attribute = 22,

    /// <summary>
    /// An attribute list.
    /// </summary>
    AttributeList = 23,

    /// <summary>
    /// A specific attribute.
    /// </summary>
    Attributes = 24,

    /// <summary>
    /// An attribute template.
    /// </summary>
    AttributeTemplate = 25,

    /// <summary>
    /// A specific attribute template.
    /// </summary>
    AttributeTemplates = 26,

    /// <summary>
    /// A case.
    /// </summary>
    Case = 29,

    /// <summary>
    /// An element.
    /// </summary>
    Element = 45,

    /// <summary>
    /// A specific element.
    /// </summary>
    Elements = 46,

    /// <summary>
    /// An element template.
    /// </summary>
    ElementTemplate = 47,

    /// <summary>
    /// A specific element template.
    /// </summary>
    ElementTemplates = 48,

    /// <summary>
    /// An enumeration set.
    /// </summary>
    EnumerationSet = 49,

    /// <summary>
    /// A specific enumeration set.
    /// </summary>
    EnumerationSets = 50,

    /// <summary>
    /// An enumeration value.
    /// </summary>
    EnumerationValue = 51,

    /// <summary>
    /// An event frame.
    /// </summary>
    EventFrame = 87,

    /// <summary>
    /// An event frame list.
    /// </summary>
    EventFrames = 88,

    /// <summary>
    /// A notification.
    /// </summary>
    Notification = 57,

    /// <summary>
    /// A specific notification.
    /// </summary>
    Notifications = 58,

    /// <summary>
    /// A notification contact.
    /// </summary>
    NotificationContact = 59,

    /// <summary>
    /// A specific notification contact.
    /// </summary>
    NotificationContacts = 60,

    /// <summary>
    /// A notification contact template.
    /// </summary>
    NotificationContactTemplate = 61,

    /// <summary>
    /// A specific notification contact template.
    /// </summary>
    NotificationContactTemplates = 62,

    /// <summary>
    /// Notification content.
    /// </summary>
    NotificationContent = 63,

    /// <summary>
    /// Notification specific content.
    /// </summary>
    NotificationContents = 64,

    /// <summary>
    /// A notification rule.
    /// </summary>
    NotificationRule = 109,

    /// <summary>
    /// A specific notification rule.
    /// </summary>
    NotificationRules = 114,

    /// <summary>
    /// A notification rule subscriber.
    /// </summary>
    NotificationRuleSubscriber = 115,

    /// <summary>
    /// A specific notification rule subscriber.
    /// </summary>
    NotificationRuleSubscribers = 116,

    /// <summary>
    /// A notification rule template.
    /// </summary>
    NotificationRuleTemplate = 110,

    /// <summary>
    /// A specific notification rule template.
    /// </summary>
    NotificationRuleTemplates = 113,

    /// <summary>
    /// A notification template.
    /// </summary>
    NotificationTemplate = 89,

    /// <summary>
    /// A PI server.
    /// </summary>
    PIServer = 93,

    /// <summary>
    /// PI servers.
    /// </summary>
    PIServers = 94,

    /// <summary>
    /// A PI point.
    /// </summary>
    PIPoint = 95,

    /// <summary>
    /// A configuration of a collective.
    /// </summary>
    PICollective = 90,

    /// <summary>
    /// A member of a collective.
    /// </summary>
    PICollectiveMember = 91,

    /// <summary>
    /// A member of a particular collective.
    /// </summary>
    PICollectiveMembers = 92,

    /// <summary>
    /// A collective.
    /// </summary>
    Collective = 84,

    /// <summary>
    /// A member of a collective.
    /// </summary>
    CollectiveMember = 85,

    /// <summary>
    /// Members of a collective.
    /// </summary>
    CollectiveMembers = 86,

    /// <summary>
    /// A PI identity.
    /// </summary>
    PIIdentity = 104,

    /// <summary>
    /// A PI identity mapping.
    /// </summary>
    PIIdentityMapping = 105,

    /// <summary>
    /// A specific category.
    /// </summary>
    CategoryAnalysis = 30,

    /// <summary>
    /// A specific category.
    /// </summary>
    CategoriesAnalysis = 31,

    /// <summary>
    /// A specific category.
    /// </summary>
    CategoryAttribute = 32,

    /// <summary>
    /// A specific notification rule category.
    /// </summary>
    CategoryNotificationRule = 118,

    /// <summary>
    /// A specific notification rule category.
    /// </summary>
    CategoriesNotificationRule = 111,

    /// <summary>
    /// A specific category.
    /// </summary>
    CategoriesAttribute = 33,

    /// <summary>
    /// A specific category.
    /// </summary>
    CategoryElement = 34,

    /// <summary>
    /// A specific category.
    /// </summary>
    CategoriesElement = 35,

    /// <summary>
    /// A specific category.
    /// </summary>
    CategoryReferenceType = 36,

    /// <summary>
    /// A specific category.
    /// </summary>
    CategoriesReferenceType = 37,

    /// <summary>
    /// A specific category.
    /// </summary>
    CategoryTable = 38,

    /// <summary>
    /// A specific category.
    /// </summary>
    CategoriesTable = 39,

    /// <summary>
    /// A specific connection.
    /// </summary>
    Connection = 40,

    /// <summary>
    /// A specific connection.
    /// </summary>
    Connections = 41,

    /// <summary>
    /// A specific contact.
    /// </summary>
    Contact = 42,

    /// <summary>
    /// A specific data reference.
    /// </summary>
    DataReference = 43,

    /// <summary>
    /// A specific delivery channel.
    /// </summary>
    DeliveryChannel = 44,

    /// <summary>
    /// Delivery format.
    /// </summary>
    DeliveryFormat = 112,

    /// <summary>
    /// Delivery formats.
    /// </summary>
    DeliveryFormats = 117,

    /// <summary>
    /// A specific layer.
    /// </summary>
    Layer = 52,

    /// <summary>
    /// A specific layer.
    /// </summary>
    Layers = 53,

    /// <summary>
    /// A specific library.
    /// </summary>
    Library = 54,

    /// <summary>
    /// A specific library.
    /// </summary>
    Libraries = 55,

    /// <summary>
    /// A model.
    /// </summary>
    Model = 56,

    /// <summary>
    /// A result.
    /// </summary>
    Result = 77,

    /// <summary>
    /// Results.
    /// </summary>
    Results = 78,

    /// <summary>
    /// A analysis rule plugin.
    /// </summary>
    PlugInAnalysisRule = 65,

    /// <summary>
    /// Analysis rule plugins.
    /// </summary>
    PlugInsAnalysisRule = 66,

    /// <summary>
    /// A time rule plugin.
    /// </summary>
    PlugInTimeRule = 67,

    /// <summary>
    /// Time rule plugins.
    /// </summary>
    PlugInsTimeRule = 68,

    /// <summary>
    /// A data reference plugin.
    /// </summary>
    PlugInDataReference = 69,

    /// <summary>
    /// Data reference plugins.
    /// </summary>
    PlugInsDataReference = 70,

    /// <summary>
    /// A delivery channel plugin.
    /// </summary>
    PlugInDeliveryChannel = 71,

    /// <summary>
    /// Delivery channel plugins.
    /// </summary>
    PlugInsDeliveryChannel = 72,

    /// <summary>
    /// A port.
    /// </summary>
    Port = 73,

    /// <summary>
    /// Ports.
    /// </summary>
    Ports = 74,

    /// <summary>
    /// A reference type.
    /// </summary>
    ReferenceType = 75,

    /// <summary>
    /// Reference types.
    /// </summary>
    ReferenceTypes = 76,

    /// <summary>
    /// An security identity.
    /// </summary>
    SecurityIdentity = 100,

    /// <summary>
    /// Security identity.
    /// </summary>
    SecurityIdentities = 101,

    /// <summary>
    /// A security mapping.
    /// </summary>
    SecurityMapping = 102,

    /// <summary>
    /// Security mappings.
    /// </summary>
    SecurityMappings = 103,

    /// <summary>
    /// A table.
    /// </summary>
    Table = 79,

    /// <summary>
    /// Tables.
    /// </summary>
    Tables = 80,

    /// <summary>
    /// A table connection.
    /// </summary>
    TableConnection = 96,

    /// <summary>
    /// Table connections.
    /// </summary>
    TableConnections = 97,

    /// <summary>
    /// A time rule.
    /// </summary>
    TimeRule = 81,

    /// <summary>
    /// Time rules.
    /// </summary>
    TimeRules = 82,

    /// <summary>
    /// Transfer.
    /// </summary>
    Transfer = 83,

    /// <summary>
    /// A base element.
    /// </summary>
    BaseElement = 27,

    /// <summary>
    /// Base elements.
    /// </summary>
    BaseElements = 28,

    /// <summary>
    /// A unit of measure database.
    /// </summary>
    UOMDatabase = 5,

    /// <summary>
    /// A unit of measure.
    /// </summary>
    UOM = 6,

    /// <summary>
    /// Set of units of measure.
    /// </summary>
    UOMs = 7,

    /// <summary>
    /// Base unit of measure class.
    /// </summary>
    UOMBaseClass = 8,

    /// <summary>
    /// Set of base units of measure class.
    /// </summary>
    UOMBaseClasses = 9,

    /// <summary>
    /// Unit of measure class.
    /// </summary>
    UOMClass = 10,

    /// <summary>
    /// Set of units of measure class.
    /// </summary>
    UOMClasses = 11,

    /// <summary>
    /// Unit of measure group.
    /// </summary>
    UOMGroup = 220,

    /// <summary>
    /// Set of unit of measure groups.
    /// </summary>
    UOMGroups = 221,

    /// <summary>
    /// Every kind of child object (used when a lookup is not limited to one identity).
    /// </summary>
    All = 222,

    /// <summary>
    /// The results of an element search.
    /// </summary>
    SearchResult = 223,

    /// <summary>
    /// The results of an event frame search.
    /// </summary>
    EventFrameSearchResult = 224,

    /// <summary>
    /// A notification rule subscriber defined on a notification rule template.
    /// </summary>
    NotificationRuleSubscriberTemplate = 225,

    /// <summary>
    /// No identity: the same value as <see cref="Unknown"/>.
    /// </summary>
    None = Unknown,

    /// <summary>
    /// An identity that could not be read: the same value as <see cref="Unknown"/>.
    /// </summary>
    Invalid = Unknown,

    /// <summary>
    /// An identity not worked out yet: the same value as <see cref="Unknown"/>.
    /// </summary>
    Undefined = Unknown,

    /// <summary>
    /// An extended property; extended properties report <see cref="Unknown"/> as their identity.
    /// </summary>
    ExtendedProperty = Unknown,
    // Identities callers (009, 054, 076) tell apart that no object of this library reports.
    Checkout = 226,
    DataSecurity = 227,
    Permissions = 228,
    PlugIn = 229,
    RelevantUser = 230,
    Version = 231,
    VersionPoint = 232,
    Contacts = 233,
    UOMDatabases = 234,
    Category = 235,
    ElementCategoryDefinition = 236,
    AttributeLevel2Category = 237,
    AttributeTemplateCategory = 238,
    AttributeTemplateLevel2Category = 239,
    AnalysisTemplateCategory = 240,
    EventFrameCategory = 241,
    EventFrameLevel1Category = 242,
    EventFrameLevel2Category = 243,
    EventFrameTemplateCategoryDefinition = 244,
    EventFrameTemplateLevel2Category = 245,
    ModelCategory = 246,
    NotificationRuleTemplateCategory = 247,
    NotificationTemplateCategoryDefinition = 248,
    NotificationContactTemplateCategory = 249,
    NotificationEndpoint = 250,
    Template = 251,
    Value = 252,
    AFConfig = 253,
}
