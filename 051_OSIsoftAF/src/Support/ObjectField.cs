/*
 * Resolves AFSummary query field names to selectors over AF object properties. A static table maps
 * each built-in AFObjectField to an ObjectField that pairs a property selector with a value
 * converter. FindField turns a field name into a table entry, a new attribute value field, or the
 * separate category field, and throws if none fits. The generic subclass holds the selector and
 * converter, and wires them into the binding, summary and partitioning observer factories used by
 * a summary query.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Data;
using OSIsoft.AF.Data.Aggregate;
using OSIsoft.AF.Analysis;
using OSIsoft.AF.EventFrame;
using OSIsoft.AF.Notification;
using OSIsoft.AF.Search;
using OSIsoft.AF.Time;
using OSIsoft.AF.UnitsOfMeasure;

namespace OSIsoft.AF.Support
{
    /// <summary>
    /// Defines an AFSummary query field based on object properties.
    /// </summary>
    internal abstract class ObjectField
    {
        /// <summary>
        /// Matched case-insensitively, and only as the last fallback in FindField after both parse
        /// attempts fail.
        /// </summary>
        private const string CategoryFieldName = "Category";

        #region Built-in AF object fields

        /// <summary>
        /// Kept outside the table, because the table's Categories entry uses a ComparableConverter
        /// while this one uses a CategoriesExpander; FindField returns this instance only for the
        /// "Category" name fallback.
        /// </summary>
        private static readonly ObjectField<AFObject, string> CategoryField = 
            new ObjectField<AFObject, string>(AFObjectField.Categories, CategoryFieldName, new CategoriesExpander(), GetCategories);

        /// <summary>
        /// ToDictionary throws on a repeated FieldEnum, so each AFObjectField may appear only once
        /// here. The lambda's parameter type becomes TObject, which limits where a field applies:
        /// Duration takes AFEventFrame, while ID takes any AFObject. Selectors whose related object
        /// is missing return "" or Guid.Empty rather than null.
        /// </summary>
        private static readonly Dictionary<AFObjectField, ObjectField> _builtInFields = new ObjectField[] 
        {
            Create(AFObjectField.Analysis, "Analysis", new ComparableConverter<string>(), (AFEventFrame ef) => ef.Analysis?.Name ?? ""),
            Create(AFObjectField.AnalysisID, "AnalysisID", new DiscreteConverter<Guid>(), (AFEventFrame ef) => ef.AnalysisID),
            Create<AFObject, string>(AFObjectField.Categories, "Categories", new ComparableConverter<string>(), GetCategories),
            Create(AFObjectField.Destination, "Destination", new ComparableConverter<string>(), (AFTransfer trans) => trans.Destination?.Name ?? ""),
            Create(AFObjectField.DestinationID, "DestinationID", new DiscreteConverter<Guid>(), (AFTransfer trans) => trans.Destination?.ID ?? Guid.Empty),
            Create(AFObjectField.Duration, "Duration", TimeSpanValueConverter.Instance, (AFEventFrame ef) => ef.Duration),
            Create(AFObjectField.Element, "Element", new ComparableConverter<string>(), (AFEventFrame ef) => ef.PrimaryReferencedElement?.Name ?? ""),
            Create(AFObjectField.ElementID, "ElementID", new DiscreteConverter<Guid>(), (AFEventFrame ef) => ef.PrimaryReferencedElement?.ID ?? Guid.Empty),
            Create(AFObjectField.EndTime, "EndTime", TimeValueConverter.Instance, (AFEventFrame ef) => ef.EndTime),
            Create(AFObjectField.ID, "ID", new DiscreteConverter<Guid>(), (AFObject o) => o.ID),
            Create(AFObjectField.IsAcknowledged, "IsAcknowledged", new DiscreteConverter<bool>(), (AFEventFrame ef) => ef.IsAcknowledged),
            Create(AFObjectField.IsAnnotated, "IsAnnotated", new DiscreteConverter<bool>(), (AFEventFrame ef) => ef.IsAnnotated),
            Create(AFObjectField.Name, "Name", new ComparableConverter<string>(), (AFEventFrame ef) => ef.Name),
            Create(AFObjectField.Parent, "Parent", new ComparableConverter<string>(), (AFEventFrame ef) => ef.Parent?.Name ?? ""),
            Create(AFObjectField.ParentID, "ParentID", new DiscreteConverter<Guid>(), (AFEventFrame ef) => ef.ParentID),
            Create(AFObjectField.Severity, "Severity", new CustomComparableConverter<AFSeverity>((lhs, rhs) => lhs > rhs), (AFEventFrame ef) => ef.Severity),
            Create(AFObjectField.Source, "Source", new ComparableConverter<string>(), (AFTransfer trans) => trans.Source?.Name ?? ""),
            Create(AFObjectField.SourceID, "SourceID", new DiscreteConverter<Guid>(), (AFTransfer trans) => trans.Source?.ID ?? Guid.Empty),
            Create(AFObjectField.StartTime, "StartTime", TimeValueConverter.Instance, (AFEventFrame ef) => ef.StartTime),
            Create(AFObjectField.Status, "Status", new DiscreteConverter<AFStatus>(), (AFObject obj) => (obj as AFAnalysis)?.Status ?? (obj as AFNotificationRule)?.Status ?? AFStatus.None),
            Create(AFObjectField.Target, "Target", new DiscreteConverter<object>(), (AFObject obj) => GetTarget(obj)),
            Create(AFObjectField.TargetID, "TargetID", new DiscreteConverter<Guid>(), (AFObject obj) => GetTargetId(obj)),
            Create(AFObjectField.Template, "Template", new ComparableConverter<string>(), (AFEventFrame ef) => ef.Template?.Name ?? ""),
            Create(AFObjectField.TemplateID, "TemplateID", new DiscreteConverter<Guid>(), (AFEventFrame ef) => ef.Template?.ID ?? Guid.Empty)
        }.ToDictionary(p => p.FieldEnum);

        /// <summary>
        /// Lets the compiler infer TObject and TValue from the selector's parameter and the
        /// converter, which keeps the table entries short.
        /// </summary>
        private static ObjectField<TObject, TValue> Create<TObject, TValue>(AFObjectField fieldEnum, string name, ValueConverter<TValue> scalarConverter, 
            Func<TObject, TValue> selector) where TObject : AFObject 
        {
            return new ObjectField<TObject, TValue>(fieldEnum, name, scalarConverter, selector);
        }

        /// <summary>
        /// Tries each type in turn and returns the first non-null CategoriesString. For any other
        /// object type the result is null, not an empty string.
        /// </summary>
        private static string GetCategories(AFObject obj)
        {
            return (obj as AFBaseElement)?.CategoriesString 
                ?? (obj as AFAnalysis)?.CategoriesString
                    ?? (obj as AFNotificationRule)?.CategoriesString
                        ?? (obj as AFAnalysisTemplate)?.CategoriesString
                            ?? (obj as AFNotificationRuleTemplate)?.CategoriesString;
        }

        /// <summary>
        /// The (object) casts give the ?? chain a common type across the different Target property
        /// types. The result is null when the object is none of the four types.
        /// </summary>
        private static object GetTarget(AFObject obj)
        {
            return (obj as AFAnalysis)?.Target
                ?? (object)(obj as AFNotificationRule)?.Target
                    ?? (object)(obj as AFAnalysisTemplate)?.Target
                        ?? (obj as AFNotificationRuleTemplate)?.Target
                            ?? null;
        }

        /// <summary>
        /// Each ?. yields a Guid?, so the chain falls through to Guid.Empty when the object is none
        /// of the four types.
        /// </summary>
        private static Guid GetTargetId(AFObject obj)
        {
            return (obj as AFAnalysis)?.TargetID
                ?? (obj as AFNotificationRule)?.TargetID
                    ?? (obj as AFAnalysisTemplate)?.TargetID
                        ?? (obj as AFNotificationRuleTemplate)?.TargetID
                            ?? Guid.Empty;
        }

        #endregion

        public AFObjectField FieldEnum { get; }

        public string Name { get; }
        /// <summary>
        /// The base returns Name unchanged; being virtual, it can be overridden with a different
        /// form.
        /// </summary>
        public virtual string EscapedName => Name;

        protected ObjectField(AFObjectField fieldEnum, string name)
        {
            FieldEnum = fieldEnum;
            Name = name;
        }

        /// <summary>
        /// Tries in order: a single parsed token that is a built-in field, a single Value token,
        /// the name re-parsed inside single quotes, then "Category". For example, "Duration" hits
        /// the table, while an unquoted "Pressure" that does not parse to a Value token is retried
        /// as "'Pressure'". Null throws ArgumentNullException; any other unmatched name throws
        /// ArgumentException.
        /// </summary>
        public static ObjectField FindField(string fieldName)
        {
            if (null == fieldName)
            {
                throw new ArgumentNullException(nameof(fieldName));
            }

            var tokens = AFObjectFieldInfo.Parse(fieldName);
            if (1 == tokens.Count)
            {
                ObjectField result;
                if (_builtInFields.TryGetValue(tokens[0].Field, out result))
                {
                    return result;
                }

                if (AFObjectField.Value == tokens[0].Field)
                {
                    // Value fields are not in the table, so each call builds a new
                    // AttributeValueField from the parsed path.
                    return new AttributeValueField(tokens[0].FieldPath);
                }
            }

            // An unquoted attribute name can be treated as 'value' filter.
            if (fieldName.Length > 0 && fieldName[0] != '\'' && fieldName[0] != '"')
            {
                tokens = AFObjectFieldInfo.Parse("'" + fieldName + "'");
                if (1 == tokens.Count && AFObjectField.Value == tokens[0].Field)
                {
                    return new AttributeValueField(tokens[0].FieldPath);
                }
            }

            // Reached only when neither parse produced a field.
            if (string.Equals(CategoryFieldName, fieldName, StringComparison.OrdinalIgnoreCase))
            {
                return CategoryField;
            }

            throw new ArgumentException(AFSupport.FormatString(Properties.Resources.ERR_Aggregate_FieldUnknown, fieldName));
        }

        public abstract bool IsAttribute { get; }
        public abstract Type FieldType { get; }

        public abstract bool IsTypeSupported(Type itemType);

        public abstract IFactory<FieldObserver<TItem>> CreateObserverFactory<TItem>(FieldBindingFactory<TItem> bindingFactory,
            SummaryDefinition summaryDefinition, PartitioningsDefinition<TItem> partitioningDefinitions);

        public abstract WeightFieldBinding<TItem> CreateWeightBinding<TItem>(FieldBindingFactory<TItem> bindingFactory);
    }

    /// <summary>
    /// Defines an AFSummary query field based on object properties.
    /// </summary>
    internal class ObjectField<TObject, TValue> : ObjectField<TValue>, IFieldSelector<TObject, TValue> 
        where TObject : AFObject
    {
        /// <summary>
        /// Reads the property value from one object, for example ef =&gt; ef.Duration.
        /// </summary>
        private readonly Func<TObject, TValue> _selector;
        /// <summary>
        /// The same converter instance is returned by every CreateValueConverter overload.
        /// </summary>
        private readonly ValueConverter<TValue> _valueConverter;

        public ObjectField(AFObjectField fieldEnum, string name, ValueConverter<TValue> valueConverter, Func<TObject, TValue> selector)
            : base(fieldEnum, name)
        {
            _selector = selector;
            _valueConverter = valueConverter;
        }

        public override bool IsAttribute => false;

        public override IFieldSelector<TItem, TValue> CreateBinding<TItem>(FieldBindingFactory<TItem> bindingFactory)
        {
            Debug.Assert(bindingFactory != null);
            // Passes this field as the selector, so the binding reads values through Select.
            return bindingFactory.CreatePropertyBinding<TValue>(this);
        }

        public override ValueConverter<TValue> CreateValueConverter()
        {
            return _valueConverter;
        }
                
        /// <summary>
        /// The unit of measure is ignored, because property values get no unit conversion.
        /// </summary>
        public override ValueConverter<TValue> CreateValueConverter(UOM uom)
        {
            return _valueConverter;
        }

        /// <summary>
        /// Works only when the converter given to the constructor is a DiscreteConverter, such as
        /// the ones used for Guid and bool fields. Otherwise it throws NotSupportedException.
        /// </summary>
        public override DiscreteConverter<TValue> CreateDiscreteConverter()
        {
            var result = _valueConverter as DiscreteConverter<TValue>;
            if (null == result)
            {
                throw new NotSupportedException();
            }
            return result;
        }

        /// <summary>
        /// True for TObject and any type derived from it. For example, an AFEventFrame-based field
        /// rejects AFTransfer items, while an AFObject-based field accepts both.
        /// </summary>
        public override bool IsTypeSupported(Type itemType)
        {
            return typeof(TObject).IsAssignableFrom(itemType);
        }

        /// <summary>
        /// Applies the stored selector directly, with no null check on the item.
        /// </summary>
        public TValue Select(TObject item)
        {
            return _selector(item);
        }

        /// <summary>
        /// Builds the binding, the summary observer factory and the partitioning observer factory,
        /// all around this same field. It then joins them into one FieldObserverFactory that
        /// produces an observer per item.
        /// </summary>
        public override IFactory<FieldObserver<TItem>> CreateObserverFactory<TItem>(FieldBindingFactory<TItem> bindingFactory, 
            SummaryDefinition summaryDefinition, PartitioningsDefinition<TItem> partitioningDefinitions)
        {
            var fieldBinding = CreateBinding(bindingFactory);
            var summaryObserverFactory = new SummaryObserverFactory<TItem, TValue>(bindingFactory, this, summaryDefinition);
            var partitioningObserverFactory = new PartitioningObserverFactory<TItem, TValue>(this, partitioningDefinitions);
            return new FieldObserverFactory<TItem, TValue>(this,  fieldBinding, summaryObserverFactory, partitioningObserverFactory);
        }
    }
}
