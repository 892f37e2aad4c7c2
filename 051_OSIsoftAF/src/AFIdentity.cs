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
    // Identities the UI (050) and its callers tell apart that no object of this library reports (new values, never aliases: ToString stays unambiguous).
    AFActElement = 254,
    AFActModel = 255,
    AFActualElement = 256,
    AFAdjustmentResult = 257,
    AFAnalysisCategoriesTemplate = 258,
    AFAnalysisCategoryDirectory = 259,
    AFAnalysisCategoryTemplate = 260,
    AFAnalysisCategoryTemplateDefault = 261,
    AFAnalysisCollection = 262,
    AFAnalysisItem = 263,
    AFAnalysisRulePlugInList = 264,
    AFAnalysisRuleServicesDirectory = 265,
    AFAnalysisRuleTemplate = 266,
    AFAnalysisServicesDirectory = 267,
    AFAnalysisTemplateDependentCategory = 268,
    AFAnalysisTemplateDependentCategoryList = 269,
    AFAnalysisTemplateList = 270,
    AFAnalysisTemplateServicesDirectory = 271,
    AFAnalysisTemplate_CategoriesList = 272,
    AFAnalysissList = 273,
    AFAttributeAnalysisRules = 274,
    AFAttributeSearch = 275,
    AFAttributeServicesDirectory = 276,
    AFAttributeTemplateList = 277,
    AFAttributeTemplateServicesDirectory = 278,
    AFAttributeTemplatesSorted = 279,
    AFAttributeTraitTemplates = 280,
    AFAttributeTraits = 281,
    AFCaseAnalysisServicesDirectory = 282,
    AFCaseCategoryDirectory = 283,
    AFCaseList = 284,
    AFCaseServicesDirectory = 285,
    AFCaseTemplateType = 286,
    AFCategories = 287,
    AFCategoriesCollection = 288,
    AFCategoriesDefault = 289,
    AFCategories_Category = 290,
    AFCategories_CategorySet = 291,
    AFCategoryAnalysisDirectory = 292,
    AFCategoryAnalysisTemplateDirectory = 293,
    AFCategoryAttributeDirectory = 294,
    AFCategoryAttributeTemplateDirectory = 295,
    AFCategoryCaseDirectory = 296,
    AFCategoryDefault = 297,
    AFCategoryDirectory = 298,
    AFCategoryElementDirectory = 299,
    AFCategoryElementTemplateDirectory = 300,
    AFCategoryList = 301,
    AFCategoryModelDirectory = 302,
    AFCategoryModelTemplateDirectory = 303,
    AFCategoryServicesDirectory = 304,
    AFCategorySetList = 305,
    AFChildElements = 306,
    AFChildModels = 307,
    AFChildren = 308,
    AFChildrenServices = 309,
    AFCollection = 310,
    AFCollectiveDatabaseDirectory = 311,
    AFCollectiveFind = 312,
    AFCollectiveMemberDirectory = 313,
    AFCollectiveMembersDirectory = 314,
    AFCommentServices = 315,
    AFConfigurationList = 316,
    AFCrawlerRules = 317,
    AFCustomEvents = 318,
    AFDataMethod = 319,
    AFDataMethods = 320,
    AFDataReferencePlugInList = 321,
    AFDataReferences = 322,
    AFDatabaseAttributeTrait = 323,
    AFDatabaseCategory = 324,
    AFDatabaseDirectory = 325,
    AFDatabaseList = 326,
    AFDatabaseServicesDirectory = 327,
    AFDatabaseTemplate = 328,
    AFDeletedElementTemplate = 329,
    AFDeliveryChannelPlugInList = 330,
    AFDirectoryAttributes = 331,
    AFDirectoryElement = 332,
    AFDistributions = 333,
    AFElementBaseTemplate = 334,
    AFElementCategoriesTemplate = 335,
    AFElementCategoryTemplate = 336,
    AFElementCategoryTemplateDefault = 337,
    AFElementChild = 338,
    AFElementComposition = 339,
    AFElementGroup = 340,
    AFElementList = 341,
    AFElementNotification = 342,
    AFElementReferenceAttributes = 343,
    AFElementSearch = 344,
    AFElementSearchList = 345,
    AFElementSearches = 346,
    AFElementServices = 347,
    AFElementTemplateAttributes = 348,
    AFElementTemplateCategory = 349,
    AFElementTemplateList = 350,
    AFElementTemplateServicesDirectory = 351,
    AFElementTemplateType = 352,
    AFElementTemplate_CategoriesList = 353,
    AFElementTemplate_CategoryList = 354,
    AFElementTemplate_ChildrenElementTemplateList = 355,
    AFElementTemplate_ElementTemplateList = 356,
    AFElement_ElementList = 357,
    AFElementsSorted = 358,
    AFEnumerationSetList = 359,
    AFEnumerationSetOrStateSetDirectory = 360,
    AFEnumerationSetOrStateSetServicesDirectory = 361,
    AFEnumerationSetsItemBase = 362,
    AFEnumerationSetsList = 363,
    AFEnumerationValueList = 364,
    AFEnumerationValueOrStateSetValueServicesDirectory = 365,
    AFEvenFrameList = 366,
    AFEventFrameAttribute = 367,
    AFEventFrameAttributes = 368,
    AFEventFrameCategory = 369,
    AFEventFrameCriteria = 370,
    AFEventFrameHierarchy = 371,
    AFEventFrameReferenceAttributes = 372,
    AFEventFrameSearch = 373,
    AFEventFrameSearchList = 374,
    AFEventFrameSearches = 375,
    AFEventFrameServicesDirectory = 376,
    AFEventFrameTemplate = 377,
    AFEventFrameTemplateEventFrame = 378,
    AFEventFrameTemplateServicesDirectory = 379,
    AFEventFrameTemplateType = 380,
    AFFieldNames = 381,
    AFGroupMembers = 382,
    AFLayerDirectory = 383,
    AFLayerList = 384,
    AFLayerServices = 385,
    AFList = 386,
    AFLocationHierarchy = 387,
    AFMapping = 388,
    AFModelHierarchy = 389,
    AFModelLayer = 390,
    AFModelLayers = 391,
    AFModelServicesDirectory = 392,
    AFNotificationRuleTemplateServicesDirectory = 393,
    AFNotificationServicesDirectory = 394,
    AFNotificationTemplateAction = 395,
    AFNotificationTemplateCategoryDirectory = 396,
    AFNotificationTemplateServicesDirectory = 397,
    AFObject = 398,
    AFObjectSecurity = 399,
    AFPIPointSearch = 400,
    AFPIPointSearchList = 401,
    AFPIServerDirectory = 402,
    AFParameterSearchResult = 403,
    AFParameters = 404,
    AFPlugIn = 405,
    AFPlugInGroup = 406,
    AFPlugInList = 407,
    AFPlugIns = 408,
    AFPlugInsCollection = 409,
    AFPluginDirectoryControllers = 410,
    AFPluginDirectoryModel = 411,
    AFPluginDirectoryNotification = 412,
    AFPluginDirectoryNotificationTemplate = 413,
    AFPluginServicesDirectoryControllers = 414,
    AFPluginServicesDirectoryModel = 415,
    AFPluginServicesDirectoryNotification = 416,
    AFPluginServicesDirectoryNotificationTemplate = 417,
    AFPointSearches = 418,
    AFPortConnections = 419,
    AFPortList = 420,
    AFPortServices = 421,
    AFReferenceTypeDirectory = 422,
    AFReferenceTypeList = 423,
    AFReferenceTypeServicesDirectory = 424,
    AFReferencedElement = 425,
    AFReferencedElementTemplateServicesDirectory = 426,
    AFReferencingChildren = 427,
    AFRelationshipServices = 428,
    AFRelationshipSummaryReport = 429,
    AFRole = 430,
    AFRoles = 431,
    AFRoot = 432,
    AFSBar = 433,
    AFSBars = 434,
    AFSearchElements = 435,
    AFSearches = 436,
    AFSecurityEntry = 437,
    AFSecurityIdentityDirectory = 438,
    AFSecurityIdentityServicesDirectory = 439,
    AFSecurityItem = 440,
    AFSecurityMappingDirectory = 441,
    AFSecurityMappingServicesDirectory = 442,
    AFServer = 443,
    AFServerConfigurationDirectory = 444,
    AFServerDirectory = 445,
    AFServerSearchResult = 446,
    AFStateSet = 447,
    AFStateSetServicesDirectory = 448,
    AFStateSets = 449,
    AFStateTransition = 450,
    AFStateTransitions = 451,
    AFSystemConfigurationDirectories = 452,
    AFTableColumnTemplates = 453,
    AFTableColumns = 454,
    AFTableConnectionDirectory = 455,
    AFTableConnectionList = 456,
    AFTableConnectionServicesDirectory = 457,
    AFTableDataReferencePlugIn = 458,
    AFTableDirectory = 459,
    AFTableList = 460,
    AFTableServicesDirectory = 461,
    AFTemplateType = 462,
    AFTemplateTypes = 463,
    AFTemplateTypesCollection = 464,
    AFTimeRulePlugInList = 465,
    AFTimeSeriesData = 466,
    AFTransferCategory = 467,
    AFTransferList = 468,
    AFTransferSearch = 469,
    AFTransferSearchList = 470,
    AFTransferSearchServicesDirectory = 471,
    AFTransferSearchTimeFrame = 472,
    AFTransferSearches = 473,
    AFTransferTemplate = 474,
    AFTransferTemplateServicesDirectory = 475,
    AFTransferTemplateType = 476,
    AFTransfers = 477,
    AFTrashCanCollection = 478,
    AFUOMClassList = 479,
    AFUOMList = 480,
    AFUnit = 481,
    AFUnitClass = 482,
    AFUnitClassDirectory = 483,
    AFUnitClassServicesDirectory = 484,
    AFUnitDatabase = 485,
    AFUnitGroupDirectory = 486,
    AFUnitGroupServicesDirectory = 487,
    AFUnitServicesClassDirectory = 488,
    AFUnitServicesDirectory = 489,
    AFUnitsOfMeasure = 490,
    AFUnitsOfMeasureClass = 491,
    AFUnitsOfMeasureGroup = 492,
    AFUtilityElement = 493,
    AFValue = 494,
    AFVideoPanelLink = 495,
    AFVideoPanelLinks = 496,
    ActualEventFrame = 497,
    AdjustmentOnElement = 498,
    AdjustmentOnElementsSearch = 499,
    AdjustmentsOnElement = 500,
    AllCoreElement = 501,
    AnalysisCategoriesList = 502,
    AnalysisItem = 503,
    AnalysisPlugIn = 504,
    AnalysisRef = 505,
    AnalysisRuleSearches = 506,
    AnalysisRuleTemplate = 507,
    AnalysisSearch = 508,
    AnalysisTemplateAndCase = 509,
    AnalysisTemplateAndCategories = 510,
    AnalysisTemplateNotificationContact = 511,
    AnalysisTemplateRef = 512,
    AnalysisTemplateSearch = 513,
    AnnotatedEvent = 514,
    Annotations = 515,
    ArchiveFile = 516,
    ArchiveFileSearch = 517,
    ArchiveSearch = 518,
    AssignedRoles = 519,
    AttributeAnalysis = 520,
    AttributeCategoriesList = 521,
    AttributeCommentCollection = 522,
    AttributeMonitor = 523,
    AttributeOrAttributeReference = 524,
    AttributeRef = 525,
    AttributeSearch = 526,
    AttributeSearchResults = 527,
    AttributeSecurityRef = 528,
    AttributeTemplateAndPathAttribute = 529,
    AttributeTemplateExcluded = 530,
    AttributeTemplateOrReference = 531,
    AttributeTemplateRef = 532,
    AttributeTrait = 533,
    AttributeTraitSecurityRef = 534,
    AttributeTraits = 535,
    AuditCategories = 536,
    BaseElementHierarchy = 537,
    BaseElementRef = 538,
    BaseElementSearch = 539,
    BaseEventFrameTemplate = 540,
    BaseSearch = 541,
    CaseList = 542,
    CaseSearch = 543,
    CaseSearches = 544,
    CaseTemplate = 545,
    CaseTemplates = 546,
    CaseTransferList = 547,
    Cases = 548,
    Categories = 549,
    CategoriesCollection = 550,
    CategoryAnalysisTemplate = 551,
    CategoryList = 552,
    Channel = 553,
    CheckedInCoreElement = 554,
    CheckedOutCoreElement = 555,
    ChildAttributes = 556,
    ChildCaseCollection = 557,
    Collection = 558,
    CollectionPagingNextNode = 559,
    CollectionPagingPreviousNode = 560,
    CommPort = 561,
    ConfigMismatch = 562,
    ConfigMismatchReconciliation = 563,
    ConfigurationItem = 564,
    ConfiguredSecurityIdentity = 565,
    ConfiguredSecurityMapping = 566,
    ConnectionString = 567,
    ContactTemplate = 568,
    ContactTemplates = 569,
    CreateConfig = 570,
    DNETypeCategory = 571,
    Data = 572,
    DataReferences = 573,
    DataTable = 574,
    DatabasePathsSearches = 575,
    DatabasesOnly = 576,
    DayMapEntry = 577,
    DeliveryEndpoint = 578,
    DeliveryEndpoints = 579,
    ElementAndElementTemplate = 580,
    ElementAttributeCategories = 581,
    ElementAttributeCategory = 582,
    ElementAttributeSearch = 583,
    ElementAttributeSearches = 584,
    ElementAttributes = 585,
    ElementBase = 586,
    ElementCategoriesList = 587,
    ElementContainer = 588,
    ElementHierarchy = 589,
    ElementLink = 590,
    ElementList = 591,
    ElementOrElementReference = 592,
    ElementRef = 593,
    ElementSearch = 594,
    ElementSearches = 595,
    ElementState = 596,
    ElementSymbologies = 597,
    ElementSymbology = 598,
    ElementTemplateAndCategories = 599,
    ElementTemplateCategories = 600,
    ElementTemplateCategory = 601,
    ElementTemplateList = 602,
    ElementTemplateRef = 603,
    ElementTemplateSearch = 604,
    ElementVersion = 605,
    ElementsCollection = 606,
    EmptyObject = 607,
    Enumeration = 608,
    EnumerationSetCategories = 609,
    EnumerationValues = 610,
    Escalation = 611,
    Escalations = 612,
    EventFrameAndTemplate = 613,
    EventFrameAttachments = 614,
    EventFrameAttribute = 615,
    EventFrameAttributeCategories = 616,
    EventFrameAttributeCategory = 617,
    EventFrameAttributeTemplate = 618,
    EventFrameAttributeTemplates = 619,
    EventFrameCategories = 620,
    EventFrameHierarchy = 621,
    EventFrameList = 622,
    EventFrameRef = 623,
    EventFrameSearch = 624,
    EventFrameSearchResults = 625,
    EventFrameSearches = 626,
    EventFrameSecurity = 627,
    EventFrameTemplate = 628,
    EventFrameTemplates = 629,
    EventFrameTransfer = 630,
    ExpressionAttribute = 631,
    Fail = 632,
    FindTableLookup = 633,
    FormatStrings = 634,
    Generic = 635,
    GenericType = 636,
    Guid = 637,
    HiddenAttributes = 638,
    HiddenNotConfigAcknowledged = 639,
    IList = 640,
    Identity = 641,
    IdentityMapping = 642,
    IdentityMappings = 643,
    InstantiatedElement = 644,
    IsNotificationAcknowledged = 645,
    Item = 646,
    Link = 647,
    Links = 648,
    List = 649,
    ListItem = 650,
    ListSearch = 651,
    ManualEventFrame = 652,
    Mapping = 653,
    Mappings = 654,
    Member = 655,
    Members = 656,
    ModelAndModelTemplate = 657,
    ModelElement = 658,
    ModelIdentity = 659,
    ModelSearch = 660,
    ModelTemplate = 661,
    ModelTemplateAndModel = 662,
    ModelTemplates = 663,
    Models = 664,
    NamedValueCollection = 665,
    NextPage = 666,
    NoIdentity = 667,
    NotSet = 668,
    NoteTemplate = 669,
    NoteTemplates = 670,
    NotificationAndCategories = 671,
    NotificationCategories = 672,
    NotificationCategory = 673,
    NotificationContactAndCategories = 674,
    NotificationContactCategory = 675,
    NotificationContactReference = 676,
    NotificationContactTemplateCategoriesList = 677,
    NotificationContactTemplatePlugIn = 678,
    NotificationContactTemplatePlugIns = 679,
    NotificationContentTemplate = 680,
    NotificationContentTemplates = 681,
    NotificationList = 682,
    NotificationRef = 683,
    NotificationReport = 684,
    NotificationReportAndCategories = 685,
    NotificationReportCategory = 686,
    NotificationReportTemplate = 687,
    NotificationResendSchedule = 688,
    NotificationResendSchedules = 689,
    NotificationResult = 690,
    NotificationRuleCategories = 691,
    NotificationRuleContent = 692,
    NotificationRuleItem = 693,
    NotificationRuleRef = 694,
    NotificationRuleSearch = 695,
    NotificationRuleSearches = 696,
    NotificationRuleSubscriberPlugIn = 697,
    NotificationRuleSubscriberPlugIns = 698,
    NotificationRuleSubscription = 699,
    NotificationRuleTemplateRef = 700,
    NotificationRulesTemplate = 701,
    NotificationSubscriberTemplate = 702,
    NotificationTemplateCategoriesList = 703,
    NotificationTemplateCategory = 704,
    NotificationTemplateSearch = 705,
    NotificationTemplates = 706,
    Null = 707,
    PIConfig = 708,
    PIIdentities = 709,
    PIIdentityMappingSearchResults = 710,
    PIIdentityMappings = 711,
    PIIdentitySearchResults = 712,
    PIPointAFAttribute = 713,
    PIPointAnalysisAssociation = 714,
    PIPointArray = 715,
    PIPointAttribute = 716,
    PIPointCollection = 717,
    PIPointList = 718,
    PIPointMismatch = 719,
    PIPointSearch = 720,
    PIPointSearches = 721,
    PIPointServer = 722,
    PIPoints = 723,
    PIPointsConfigSet = 724,
    PISDKPIPoint = 725,
    PISDKPIPointList = 726,
    PISDKPIServer = 727,
    PISDKPointList = 728,
    PIServerAndPISystem = 729,
    PIServerAndSystem = 730,
    PIServerSubobjectCreated = 731,
    PIServerSubobjectDestroyed = 732,
    PISystemBrowser = 733,
    PISystemBrowserFavorite = 734,
    PISystemList = 735,
    PISystemSearches = 736,
    PISystemsCollection = 737,
    PITableColumn = 738,
    PIUser = 739,
    PIUsers = 740,
    Parameter = 741,
    Parameters = 742,
    PathAttribute = 743,
    Paths = 744,
    PlaceholderCategories = 745,
    PlaceholderPlugIns = 746,
    PlaceholderTemplateTypes = 747,
    PlugInAssembly = 748,
    PlugInCalculation = 749,
    PlugInTableCalc = 750,
    PlugInTableLookup = 751,
    PlugInUOMConvert = 752,
    PlugIns = 753,
    PlugInsCollection = 754,
    PluginPerm = 755,
    Point = 756,
    Points = 757,
    PortDefinition = 758,
    PortDefinitions = 759,
    PortOrPortReference = 760,
    PortRef = 761,
    PortSearch = 762,
    PreviousPage = 763,
    PrimaryReferencedElementRelationship = 764,
    Process = 765,
    ProcessedEventSource = 766,
    QualityLagimsProfilesStateSet = 767,
    QualitySystemState = 768,
    RTPIPointQueryPlugIn = 769,
    RawEventSource = 770,
    ReferenceTypeCategories = 771,
    ReferenceTypeCategoryList = 772,
    ReferenceTypeChild = 773,
    ReferenceTypeRef = 774,
    ReferencingChild = 775,
    ReportingConfiguration = 776,
    Role = 777,
    Root = 778,
    RootAnalysisTemplate = 779,
    RootElement = 780,
    RootFolder = 781,
    RootFolders = 782,
    Search = 783,
    SearchBase = 784,
    SearchFolder = 785,
    SearchResultSecurity = 786,
    SearchResults = 787,
    Searches = 788,
    SecurityEntries = 789,
    SecurityEntry = 790,
    SecurityGroup = 791,
    SecurityGroupUser = 792,
    SecurityGroupUsersCollection = 793,
    SecurityGroups = 794,
    SecurityIdentityMapping = 795,
    SecurityIdentitySharedDB = 796,
    SecurityIdentitySharedPI = 797,
    Selection = 798,
    Server = 799,
    ServerCommon = 800,
    ServerList = 801,
    SignalSchedule = 802,
    TCPPort = 803,
    TableCategories = 804,
    TableCategoriesList = 805,
    TableConnectionColumn = 806,
    TableConnectionList = 807,
    TableLookup = 808,
    TableLookupPlugIn = 809,
    TableLookupPlugIns = 810,
    TableRef = 811,
    Tag = 812,
    Tags = 813,
    TemplateItem = 814,
    TemplateList = 815,
    TemplateType = 816,
    TemplateTypes = 817,
    TemplatesCollection = 818,
    TimeRuleSchedule = 819,
    TimeRuleTemplate = 820,
    TraitAttributeSecurityRef = 821,
    TransferAttribute = 822,
    TransferCategory = 823,
    TransferConfig = 824,
    TransferEventFrame = 825,
    TransferHistorySearch = 826,
    TransferJobs = 827,
    TransferList = 828,
    TransferRecord = 829,
    TransferSearch = 830,
    TransferSearchResults = 831,
    TransferSearches = 832,
    TransferTemplate = 833,
    TransferTemplateAndTransfer = 834,
    TransferTemplates = 835,
    Transfers = 836,
    TransfersToday = 837,
    TrashCanCollection = 838,
    UOMAnalysisRulePlugIns = 839,
    UOMClassCategories = 840,
    UOMClassCategory = 841,
    UOMClassListItem = 842,
    UOMConversion = 843,
    UOMConversions = 844,
    UOMGrouping = 845,
    UOMGroupings = 846,
    UOMList = 847,
    UOMListItem = 848,
    UnitClass = 849,
    UnitOfMeasure = 850,
    UnitOfMeasureBaseClass = 851,
    UnitOfMeasureClass = 852,
    UnitOfMeasureDatabase = 853,
    UnitOfWork = 854,
    Unspecified = 855,
    UseObject = 856,
    UserDefined = 857,
    ValidationError = 858,
    ValidationErrors = 859,
    ViewDefinition = 860,
    ViewDefinitions = 861,
    XferFileNameFormat = 862,
    // Used the same way by 006, 048 and 063.
    AnalysisCollection = 863,
    AnalysisTemplateCollection = 864,
    AttributeMapping = 865,
    CategoriesAdded = 866,
    CategoriesRemoved = 867,
}
