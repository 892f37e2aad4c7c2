using System;
using System.ComponentModel;

namespace OSIsoft.AF;

/// <summary>
/// Specifies the tags that can be substituted into an AF name.
/// </summary>
[TypeConverter(typeof(AFEnumConverter))]
public enum AFNameSubstitutionType
{
    /// <summary>
    /// No substitutions are allowed.
    /// </summary>
    None = 0,

    /// <summary>
    /// Current local trigger time. In analytics that do not run engine
    /// events, this is the same time as UTCTime in local time zone.
    /// </summary>
    Time = 1,

    /// <summary>
    /// Current UTC trigger time. In analytics that do not run engine
    /// events, this is the same time as Time in UTC.
    /// </summary>
    UtcTime = 2,

    /// <summary>
    /// Current local start trigger time. In analytics that do not run engine
    /// events, this is the same time as Time.
    /// </summary>
    StartTime = 3,

    /// <summary>
    /// Current UTC start trigger time. In analytics that do not run engine
    /// events, this is the same time as UTCTime.
    /// </summary>
    UtcStartTime = 4,

    /// <summary>
    /// Current local end trigger time. In analytics that do not run engine
    /// events, this is the same time as StartTime.
    /// </summary>
    EndTime = 5,

    /// <summary>
    /// Current UTC end trigger time. In analytics that do not run engine
    /// events, this is the same time as UTCStartTime.
    /// </summary>
    UtcEndTime = 6,

    /// <summary>
    /// Duration (as a string like "1.00:00:00"). This option is
    /// only supported by style substitution such as for event frame name formulas.
    /// </summary>
    Duration = 55,

    /// <summary>
    /// Current system name.
    /// </summary>
    System = 7,

    /// <summary>
    /// Current system identifier.
    /// </summary>
    SystemID = 8,

    /// <summary>
    /// Current server name.
    /// </summary>
    Server = 9,

    /// <summary>
    /// Current database name.
    /// </summary>
    Database = 10,

    /// <summary>
    /// Current database identifier.
    /// </summary>
    DatabaseID = 11,

    /// <summary>
    /// Current object name.
    /// </summary>
    Name = 56,

    /// <summary>
    /// Current object identifier.
    /// </summary>
    ID = 12,

    /// <summary>
    /// Object description.
    /// </summary>
    Description = 13,

    /// <summary>
    /// Template name.
    /// </summary>
    Template = 14,

    /// <summary>
    /// Parent template name.
    /// </summary>
    ParentTemplate = 15,

    /// <summary>
    /// Root template name.
    /// </summary>
    RootTemplate = 16,

    /// <summary>
    /// Analysis name.
    /// </summary>
    Analysis = 17,

    /// <summary>
    /// The unique identifier of the analysis.
    /// </summary>
    AnalysisID = 18,

    /// <summary>
    /// Attribute name.
    /// </summary>
    Attribute = 19,

    /// <summary>
    /// The unique identifier of the attribute.
    /// </summary>
    AttributeID = 20,

    /// <summary>
    /// The current value of the attribute (as a formatted string).
    /// This option is not supported for names of event frames,
    /// only for names of attributes and elements..
    /// </summary>
    AttributeValue = 57,

    /// <summary>
    /// Parent attribute name.
    /// </summary>
    ParentAttribute = 21,

    /// <summary>
    /// The unique identifier of the parent attribute.
    /// </summary>
    ParentAttributeID = 22,

    /// <summary>
    /// Parent attribute description.
    /// </summary>
    ParentAttributeDescription = 23,

    /// <summary>
    /// Root attribute name.
    /// </summary>
    RootAttribute = 24,

    /// <summary>
    /// The unique identifier of the root attribute.
    /// </summary>
    RootAttributeID = 25,

    /// <summary>
    /// Root attribute description.
    /// </summary>
    RootAttributeDescription = 26,

    /// <summary>
    /// Element name.
    /// </summary>
    Element = 27,

    /// <summary>
    /// The unique identifier of the element.
    /// </summary>
    ElementID = 28,

    /// <summary>
    /// Element description.
    /// </summary>
    ElementDescription = 29,

    /// <summary>
    /// Element path.
    /// </summary>
    ElementPath = 30,

    /// <summary>
    /// Parent element name.
    /// </summary>
    ParentElement = 31,

    /// <summary>
    /// The unique identifier of the parent element.
    /// </summary>
    ParentElementID = 32,

    /// <summary>
    /// Parent element description.
    /// </summary>
    ParentElementDescription = 33,

    /// <summary>
    /// Parent element path.
    /// </summary>
    ParentElementPath = 34,

    /// <summary>
    /// Root element name.
    /// </summary>
    RootElement = 35,

    /// <summary>
    /// The unique identifier of the root element.
    /// </summary>
    RootElementID = 36,

    /// <summary>
    /// Root element description.
    /// </summary>
    RootElementDescription = 37,

    /// <summary>
    /// Event frame name.
    /// </summary>
    EventFrame = 38,

    /// <summary>
    /// The unique identifier of the event frame.
    /// </summary>
    EventFrameID = 39,

    /// <summary>
    /// Event frame description.
    /// </summary>
    EventFrameDescription = 40,

    /// <summary>
    /// Event frame path.
    /// </summary>
    EventFramePath = 41,

    /// <summary>
    /// Parent event frame name.
    /// </summary>
    ParentEventFrame = 42,

    /// <summary>
    /// The unique identifier of the parent event frame.
    /// </summary>
    ParentEventFrameID = 43,

    /// <summary>
    /// Parent event frame description.
    /// </summary>
    ParentEventFrameDescription = 44,

    /// <summary>
    /// Parent event frame path.
    /// </summary>
    ParentEventFramePath = 45,

    /// <summary>
    /// Root event frame name.
    /// </summary>
    RootEventFrame = 46,

    /// <summary>
    /// The unique identifier of the root event frame.
    /// </summary>
    RootEventFrameID = 47,

    /// <summary>
    /// Root event frame description.
    /// </summary>
    RootEventFrameDescription = 48,

    /// <summary>
    /// Model name.
    /// </summary>
    Model = 49,

    /// <summary>
    /// The unique identifier of the model.
    /// </summary>
    ModelID = 50,

    /// <summary>
    /// Transfer name.
    /// </summary>
    Transfer = 51,

    /// <summary>
    /// The unique identifier of the transfer.
    /// </summary>
    TransferID = 52,

    /// <summary>
    /// Source element name.
    /// </summary>
    Source = 53,

    /// <summary>
    /// Destination element name.
    /// </summary>
    Destination = 54,
}
