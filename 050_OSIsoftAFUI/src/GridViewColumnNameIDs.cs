namespace OSIsoft.AF.UI;

/// <summary>
/// enumeration of column types in <see cref="T:OSIsoft.AF.UI.AFUIGridView" />
/// </summary>
public enum GridViewColumnNameIDs
{
	/// <summary>
	/// The column is unknown
	/// </summary>
	Unknown,
	/// <summary>
	/// Values are implicit from Unknown = 0, so Name is 28 and DisplayDigits is 78.
	/// </summary>
	AdjustedValue,
	AllowedCategories,
	AllowedChildElementTemplate,
	AllowedElementTemplate,
	AllowedParentElementTemplate,
	BigHeader,
	BitmapQualifier,
	Cardinality,
	Category,
	ChildName,
	Column,
	ConfigurationItem,
	ConfigurationItemBitmapQualifier,
	ConnectionType,
	DataDirection,
	DataReference,
	DefaultValue,
	Description,
	Destination,
	DestinationPort,
	EndTime,
	ExternalPersist,
	Gantt,
	IndexedValue,
	IndexedValueBitmapQualifier,
	MaximumConnections,
	MaximumNumberOfChildren,
	MaximumNumberOfParents,
	Name,
	Order,
	ParentName,
	Path,
	PortType,
	Quality,
	Settings,
	Source,
	SourcePort,
	StartTime,
	Strength,
	Template,
	TemplateBitmapQualifier,
	TimeZone,
	Type,
	UnitOfMeasure,
	UseImage,
	Value,
	ValueType,
	VariableMapping,
	Duration,
	State,
	Priority,
	Acknowledged,
	Action,
	Contact,
	ContactMethod,
	Comment,
	TimeStamp,
	PrimaryReferenceElement,
	AnalysisItem,
	AnalysisItemBitmapQualifier,
	AnalysisTemplateItemBitmapQualifier,
	EventFrameDuration,
	IsClosed,
	IsClosedBitmapQualifier,
	Hidden,
	Annotation,
	Acknowledgement,
	Severity,
	Creator,
	CreationDate,
	Modifier,
	ModifyDate,
	Attachment,
	Trait,
	AFAttribute,
	Apply,
	ManualDataEntry,
	EnumerationSet,
	/// <summary>
	/// Add new columns only at the end; inserting or reordering renumbers every later member, and
	/// any stored or serialized numbers would then map to a different column.
	/// </summary>
	DisplayDigits,
	/// <summary>
	/// Other names the grids use for a column without a known ID; they are the same value as Unknown.
	/// </summary>
	UnKnown = Unknown,
	None = Unknown,
	Other = Unknown
}
