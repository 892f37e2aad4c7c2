using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using OSIsoft.AF.Analysis;
using OSIsoft.AF.Data;
using Q = OSIsoft.AF.Data.Query;
using OSIsoft.AF.EventFrame;
using OSIsoft.AF.PI;
using OSIsoft.AF.Service;
using OSIsoft.AF.Support;
using OSIsoft.AF.Time;
using OSIsoft.AF.UnitsOfMeasure;

namespace OSIsoft.AF.Asset
{
    /// <summary>
    /// The identity, values and persistence of an attribute: its place under an element, how it
    /// is made from a template, how its value is read and written, and how it is loaded from and
    /// saved to the server with its element.
    /// </summary>
    public sealed partial class AFAttribute
    {
        #region Column Names

        internal const string XML_CONFIGSTRING_COL = "ConfigString";
        internal const string XML_DESCRIPTION_COL = "Description";
        internal const string XML_ISHIDDEN_COL = "IsHidden";
        internal const string XML_ISMANUALDATAENTRY_COL = "IsManualDataEntry";
        internal const string XML_ISCONFIGURATIONITEM_COL = "IsConfigurationItem";
        internal const string XML_ISEXCLUDED_COL = "IsExcluded";
        internal const string XML_VALUE_TYPE_COL = "ValueType";
        internal const string XML_TRAIT_COL = "Trait";
        internal const string XML_DEFAULTUOM_COL = "DefaultUOM";
        internal const string XML_TYPEQUALIFIER_COL = "TypeQualifier";
        internal const string XML_DATAREFERENCE_COL = "DataReference";
        internal const string XML_DISPLAYDIGITS_COL = "DisplayDigits";

        internal const string CSV_DESCRIPTION_COL = "Description";
        internal const string CSV_ISHIDDEN_COL = "AttributeIsHidden";
        internal const string CSV_ISMANUALDATAENTRY_COL = "AttributeIsManualDataEntry";
        internal const string CSV_ISCONFIGURATIONITEM_COL = "AttributeIsConfigurationItem";
        internal const string CSV_ISEXCLUDED_COL = "AttributeIsExcluded";
        internal const string CSV_TRAIT_COL = "AttributeTrait";
        internal const string CSV_DEFAULTUOM_COL = "AttributeDefaultUOM";
        internal const string CSV_TYPE_COL = "AttributeType";
        internal const string CSV_TYPEQUALIFIER_COL = "AttributeTypeQualifier";
        internal const string CSV_VALUE_COL = "AttributeValue";
        internal const string CSV_VALUE_TYPE_COL = "AttributeValueType";
        internal const string CSV_DATAREFERENCE_COL = "AttributeDataReference";
        internal const string CSV_CONFIGSTRING_COL = "AttributeConfigString";
        internal const string CSV_DISPLAYDIGITIS_COL = "AttributeDisplayDigits";

        private static StringDictionary _csvColNameDictionary;

        /// <summary>
        /// The range of <see cref="DisplayDigits"/>: negative values give significant digits,
        /// positive ones digits after the decimal point.
        /// </summary>
        internal const int DisplayDigitsMinValue = -20;
        internal const int DisplayDigitsMaxValue = 10;

        /// <summary>
        /// The columns of attributes in a CSV export.
        /// </summary>
        internal static AFCsvColumns GetCsvColumns()
        {
            AFCsvColumns columns = GetStandardCsvColumns(true) ?? new AFCsvColumns();
            columns.Add(new AFCsvColumn(false, "Attribute", CSV_NEW_PARENT_COL, Properties.Resources.CSVCOL_DESC_NEWPARENT, typeof(AFAttribute), typeof(string)));
            columns.Add(new AFCsvColumn(false, "Attribute", CSV_DESCRIPTION_COL, Properties.Resources.CSVCOL_DESC_DESCRIPTION, typeof(AFAttribute), typeof(string)));
            columns.Add(new AFCsvColumn(false, "Attribute", CSV_CATEGORIES_COL, Properties.Resources.CSVCOL_DESC_CATEGORIES, typeof(AFAttribute), typeof(AFCategories)));
            columns.Add(new AFCsvColumn(false, "Attribute", CSV_ISHIDDEN_COL, Properties.Resources.CSVCOL_DESC_ATTRIBUTE_ISHIDDEN, typeof(AFAttribute), typeof(bool)));
            columns.Add(new AFCsvColumn(false, "Attribute", CSV_ISMANUALDATAENTRY_COL, Properties.Resources.CSVCOL_DESC_ATTRIBUTE_ISMANUALDATAENTRY, typeof(AFAttribute), typeof(bool)));
            columns.Add(new AFCsvColumn(false, "Attribute", CSV_TRAIT_COL, Properties.Resources.CSVCOL_DESC_ATTRIBUTE_TRAIT, typeof(AFAttribute), typeof(AFAttributeTrait)));
            columns.Add(new AFCsvColumn(false, "Attribute", CSV_ISCONFIGURATIONITEM_COL, Properties.Resources.CSVCOL_DESC_ATTRIBUTE_ISCONFIGITEM, typeof(AFAttribute), typeof(bool)));
            columns.Add(new AFCsvColumn(false, "Attribute", CSV_ISEXCLUDED_COL, Properties.Resources.CSVCOL_DESC_ATTRIBUTE_ISEXCLUDED, typeof(AFAttribute), typeof(bool)));
            columns.Add(new AFCsvColumn(false, "Attribute", CSV_DEFAULTUOM_COL, Properties.Resources.CSVCOL_DESC_ATTRIBUTE_DEFAULTUOM, typeof(AFAttribute), typeof(UOM)));
            columns.Add(new AFCsvColumn(false, "Attribute", CSV_TYPE_COL, Properties.Resources.CSVCOL_DESC_ATTRIBUTE_DATATYPE, typeof(AFAttribute), typeof(Type)));
            columns.Add(new AFCsvColumn(false, "Attribute", CSV_TYPEQUALIFIER_COL, Properties.Resources.CSVCOL_DESC_ATTRIBUTE_TYPEQUALIFIER, typeof(AFAttribute), typeof(object)));
            columns.Add(new AFCsvColumn(false, "Attribute", CSV_VALUE_COL, Properties.Resources.CSVCOL_DESC_ATTRIBUTE_VALUE, typeof(AFAttribute), typeof(object)));
            columns.Add(new AFCsvColumn(false, "Attribute", CSV_DATAREFERENCE_COL, Properties.Resources.CSVCOL_DESC_ATTRIBUTE_DATAREFERENCE, typeof(AFAttribute), typeof(AFDataReference)));
            columns.Add(new AFCsvColumn(false, "Attribute", CSV_CONFIGSTRING_COL, Properties.Resources.CSVCOL_DESC_ATTRIBUTE_CONFIGSTRING, typeof(AFAttribute), typeof(string)));
            columns.Add(new AFCsvColumn(false, "Attribute", CSV_DISPLAYDIGITIS_COL, Properties.Resources.CSVCOL_DESC_ATTRIBUTE_DISPLAYDIGITS, typeof(AFAttribute), typeof(int)));
            columns.SetType(typeof(AFAttribute));
            return columns;
        }

        #endregion

        #region Construction

        private AFAttributeStorage _storage;
        private readonly AFBaseElement _element;
        private readonly bool _isDynamic;

        /// <summary>
        /// Creates an attribute that is not defined by a template.
        /// </summary>
        internal AFAttribute(AFCollection parentCollection, Guid id, string name, dcAttributeTrait trait, bool inLoad)
            : base(parentCollection, id)
        {
            _element = FindElement(parentCollection);
            _storage = AFAttributeStorage.Create(_element?.Database ?? parentCollection.MyDatabase, trait);
            StorageForName = AFName.Create(this, name, inLoad);
        }

        /// <summary>
        /// Creates the attribute of an element that an attribute template defines.
        /// </summary>
        internal AFAttribute(AFCollection parentCollection, Guid id, AFAttributeTemplate template, bool inLoad)
            : base(parentCollection, id)
        {
            if (template == null)
                throw new ArgumentNullException(nameof(template));
            _element = FindElement(parentCollection);
            _storage = AFAttributeStorage.Create(template);
        }

        /// <summary>
        /// Creates a dynamic attribute: one that belongs to no element and reads its data reference
        /// directly.
        /// </summary>
        internal AFAttribute(AFDatabase database, Guid id, string name, AFPlugIn plugIn, string configString = null)
            : base(id)
        {
            _isDynamic = true;
            if (database != null)
                MyDatabase = database;
            else if (plugIn != null)
                PISystem = plugIn.PISystem;
            _storage = AFAttributeStorage.Create(database);
            StorageForName = AFName.Create(AFObject.NonNullString(name));
            if (plugIn != null)
            {
                _storage.DataReferencePlugIn = plugIn;
                _storage.ConfigString = configString;
            }
        }

        /// <summary>
        /// Creates a dynamic attribute with no data reference, holding a value of its own.
        /// </summary>
        internal AFAttribute(AFDatabase database)
            : this(database, Guid.NewGuid(), string.Empty, null)
        {
        }

        /// <summary>
        /// Creates a dynamic attribute from a data reference path: "PlugIn.ConfigString", or
        /// "\\Server\Tag;options" for a PI Point.
        /// </summary>
        internal AFAttribute(AFDatabase relativeDatabase, string dynamicPath)
            : this(relativeDatabase, Guid.NewGuid(), null, null)
        {
            PISystem system = relativeDatabase?.PISystem ?? new PISystems().DefaultPISystem;
            string name = null;
            AFPlugIn plugIn = null;
            string configString = null;
            if (string.IsNullOrEmpty(dynamicPath) || !AFPlugIn.ParseDRConfigString(system, dynamicPath, ref name, ref plugIn, ref configString) || plugIn == null)
                throw new ArgumentException(AFSupport.FormatString(Properties.Resources.ERR_INVALID_DYNATTRIBUTE_PATH, dynamicPath), nameof(dynamicPath));

            StorageForName = AFName.Create(AFObject.NonNullString(name));
            _storage.DataReferencePlugIn = plugIn;
            _storage.ConfigString = configString;
        }

        /// <summary>
        /// Creates a dynamic attribute reading a PI Point that was already found.
        /// </summary>
        internal AFAttribute(AFDatabase relativeDatabase, PIPoint point, string configString)
            : this(relativeDatabase, Guid.NewGuid(), point?.Name, AFDataReference.GetPIPointDataReference(relativeDatabase?.PISystem), PIPointConfigString(point, configString))
        {
        }

        /// <summary>
        /// Creates a dynamic attribute reading a PI Point found by its path.
        /// </summary>
        internal AFAttribute(PIPoint point)
            : this(null, point, null)
        {
        }

        /// <summary>
        /// The configuration of the PI Point data reference for a point: "\\Server\Tag", followed
        /// by ";" and the options of a path, when there are any. A configuration that starts with
        /// "\\" already names the point and is kept.
        /// </summary>
        private static string PIPointConfigString(PIPoint point, string options)
        {
            // Null point, or a configuration that already names the point.
            if (point == null || (options != null && options.StartsWith("\\\\", StringComparison.Ordinal)))
                return options;
            string path = "\\\\" + point.Server?.Name + "\\" + point.Name;
            return string.IsNullOrEmpty(options) ? path : path + ";" + options;
        }

        internal AFAttribute(AFDatabase relativeDatabase, Guid id, string name, string configString, PIPoint point)
            : this(relativeDatabase, id, name, AFDataReference.GetPIPointDataReference(relativeDatabase?.PISystem), configString)
        {
        }

        private static AFBaseElement FindElement(AFCollection parentCollection)
        {
            AFObject parent = parentCollection?.ParentObject;
            return parent as AFBaseElement ?? (parent as AFAttribute)?.Element;
        }

        #endregion

        #region Identity

        /// <summary>
        /// Gets or sets the name of the attribute. The name of an attribute defined by a template
        /// is that of the template.
        /// </summary>
        public string Name
        {
            [DebuggerStepThrough]
            get { return MyName; }
            set { MyName = value; }
        }

        /// <summary>
        /// Gets or sets the description. Setting it on an attribute defined by a template
        /// overrides the template's description; setting null returns to it.
        /// </summary>
        public string Description
        {
            get { return AFObject.NonNullString(AttributeStorage.Description); }
            set
            {
                if (string.Equals(Description, value, StringComparison.Ordinal) && !(value == null && AttributeStorage.IsDescriptionOverridden))
                    return;

                ValidateDescription(value);
                bool haveEventItems = InitEventItems();
                try
                {
                    AutoCheckOut(null, false, true, true, true);
                    if (Template != null)
                        _storage = AFAttributeStorage.CopyToNewStorage(this, value);
                    else
                        AttributeStorage.Description = value;
                }
                finally
                {
                    RaiseEventItems(haveEventItems);
                }
            }
        }

        /// <summary>
        /// Gets the element or event frame that holds the attribute, or null for a dynamic attribute.
        /// </summary>
        public AFBaseElement Element
        {
            [DebuggerStepThrough]
            get { return _element; }
        }

        /// <summary>
        /// Gets the parent attribute, or null for an attribute directly under its element.
        /// </summary>
        public AFAttribute Parent
        {
            get { return ParentCollection<AFAttributes>()?.Parent; }
        }

        /// <summary>
        /// Gets the attribute template that defines the attribute, or null.
        /// </summary>
        public AFAttributeTemplate Template
        {
            [DebuggerStepThrough]
            get { return AttributeStorage.AttributeTemplate; }
        }

        /// <summary>
        /// Gets the database of the attribute.
        /// </summary>
        public AFDatabase Database
        {
            get { return _element?.Database ?? Template?.Database ?? MyDatabase; }
        }

        /// <summary>
        /// Gets whether the attribute was made on the fly from a data reference path, outside any
        /// element.
        /// </summary>
        public bool IsDynamic
        {
            get { return _isDynamic; }
        }

        /// <summary>
        /// Gets or sets the trait of the attribute. An attribute defined by a template takes the
        /// template's trait.
        /// </summary>
        public AFAttributeTrait Trait
        {
            get { return AttributeStorage.Trait; }
            set
            {
                if (Equals(Trait, value))
                    return;
                if (Template != null)
                    throw new InvalidOperationException(AFSupport.FormatString(Properties.Resources.ERR_PROPERTY_DEFINED_BY_TEMPLATE, XML_TRAIT_COL, FriendlyName(true, false)));

                AFAttributeTrait.CheckIfSetTraitValid(value, this);
                bool haveEventItems = InitEventItems();
                try
                {
                    AutoCheckOut(null, false, true, true, true);
                    _storage = AFAttributeStorage.CopyToNewStorage(this, value);
                    AFAttributeTrait.UpdateAttribute(value, this);
                    AddValueChangedEvent();
                }
                finally
                {
                    RaiseEventItems(haveEventItems);
                }
            }
        }

        /// <summary>
        /// Gets or sets the number of digits displayed: positive for digits after the decimal point,
        /// negative for significant digits.
        /// </summary>
        public int DisplayDigits
        {
            get
            {
                if (!(Trait?.AllowDisplayDigits ?? true))
                    return Parent?.DisplayDigits ?? -5;
                return AttributeStorage.GetDisplayDigits(this);
            }
            set
            {
                if (DisplayDigits == value)
                    return;
                if (Template != null)
                    throw new InvalidOperationException(AFSupport.FormatString(Properties.Resources.ERR_PROPERTY_DEFINED_BY_TEMPLATE, XML_DISPLAYDIGITS_COL, FriendlyName(true, false)));

                CheckDisplayDigitsRange(value);
                AFAttributeTrait.CheckIfSetDisplayDigitsValid(Trait, this);
                bool haveEventItems = InitEventItems();
                try
                {
                    AutoCheckOut(null, false, true, true, true);
                    AttributeStorage.SetDisplayDigits(value);
                }
                finally
                {
                    RaiseEventItems(haveEventItems);
                }
            }
        }

        /// <summary>
        /// Gets or sets whether the attribute holds configuration rather than process data. A
        /// configuration value is saved with the element.
        /// </summary>
        public bool IsConfigurationItem
        {
            get { return AttributeStorage.IsConfigurationItem; }
            set
            {
                if (IsConfigurationItem == value)
                    return;
                if (Template != null)
                    throw new InvalidOperationException(AFSupport.FormatString(Properties.Resources.ERR_PROPERTY_DEFINED_BY_TEMPLATE, XML_ISCONFIGURATIONITEM_COL, FriendlyName(true, false)));

                bool haveEventItems = InitEventItems();
                try
                {
                    AutoCheckOut(null, false, true, true, true);
                    AttributeStorage.IsConfigurationItem = value;
                }
                finally
                {
                    RaiseEventItems(haveEventItems);
                }
            }
        }

        /// <summary>
        /// Whether the value of the attribute (one without a data reference) is the one its template
        /// gives, because the attribute holds none of its own.
        /// </summary>
        internal bool IsValueDefinedByTemplate
        {
            get
            {
                AFAttributeTemplate template = Template;
                return template != null && !template.IsDeleted && DataReferencePlugIn == null && !HasCachedValue;
            }
        }

        /// <summary>
        /// Whether a value written to the attribute waits to be saved with its element.
        /// </summary>
        /// <summary>The value type of the attribute as the server stores it.</summary>
        internal byte[] SerializedType => AttributeStorage.GetSerializedType(this);

        /// <summary>The type qualifier (such as an enumeration set) as the server stores it.</summary>
        internal byte[] SerializedTypeQualifier => AttributeStorage.GetSerializedTypeQualifier(this);

        internal bool IsQueuedWriteValue
        {
            get { return _element?.IsQueuedWriteValue ?? false; }
            set
            {
                if (_element != null)
                    _element.IsQueuedWriteValue = value;
            }
        }

        /// <summary>
        /// The lock that guards the attribute's data reference.
        /// </summary>
        internal object LockObject
        {
            get { return (object)_element?.AFTransactable ?? this; }
        }

        /// <summary>
        /// Makes the categories collection of an attribute not defined by a template.
        /// </summary>
        private void CreateCategorySubCollection()
        {
            if (AttributeStorage.CanSetCategories && AttributeStorage.Categories == null)
            {
                lock (LockObject)
                {
                    if (AttributeStorage.Categories == null)
                        AttributeStorage.Categories = new AFCategories(AFCollectionType.RefSubCollection, this);
                }
            }
        }

        /// <summary>
        /// Compares attributes by name, then by path.
        /// </summary>
        public int CompareTo(AFAttribute other)
        {
            if (other == null)
                return 1;
            int result = string.Compare(Name, other.Name, StringComparison.CurrentCultureIgnoreCase);
            if (result == 0 && !ReferenceEquals(this, other))
                result = string.Compare(GetPath(), other.GetPath(), StringComparison.CurrentCultureIgnoreCase);
            return result;
        }

        #endregion

        #region IAFAttribute

        IAFAttribute IAFAttribute.Parent
        {
            get { return Parent; }
        }

        IAFNamedCollection<IAFAttribute> IAFAttribute.Attributes
        {
            get { return Attributes; }
        }

        IAFAttribute IAFAttribute.GetAttributeByTrait(AFAttributeTrait trait)
        {
            return GetAttributeByTrait(trait);
        }

        IList<IAFAttribute> IAFAttribute.GetAttributesByTrait(ICollection<AFAttributeTrait> traits)
        {
            return GetAttributesByTrait(traits).Cast<IAFAttribute>().ToList();
        }

        #endregion

        #region Finding Attributes

        /// <summary>
        /// Finds the attribute at the path, relative to an object.
        /// </summary>
        /// <param name="path">The path, such as "|Level" or "\\Server\Database\Tank|Level".</param>
        /// <param name="relativeFrom">The object the path is relative to, or null for a full path.</param>
        /// <returns>The attribute, or null when the path names none.</returns>
        public static AFAttribute FindAttribute(string path, AFObject relativeFrom)
        {
            return FindAttribute(path, relativeFrom, AFExcludedOption.UseGlobalSetting);
        }

        internal static AFAttribute FindAttribute(string path, AFObject relativeFrom, AFExcludedOption excludedOption)
        {
            if (path == null)
                throw new ArgumentNullException(nameof(path));

            AFObject found = AFObject.FindObject(path, relativeFrom, null, null, excludedOption);
            return found as AFAttribute ?? (found as AFBaseElement)?.DefaultAttribute;
        }

        /// <summary>
        /// Finds an attribute of the element, at any depth, by its ID.
        /// </summary>
        internal static AFAttribute FindAttribute(AFBaseElement element, Guid id)
        {
            return FindAttributeImpl(element, id, true, false);
        }

        /// <summary>
        /// Finds the attribute of the element that the attribute template defines.
        /// </summary>
        internal static AFAttribute FindAttribute(AFBaseElement element, AFAttributeTemplate template)
        {
            if (element == null || template == null)
                return null;

            // The attribute sits under the attributes of its parent template's attribute.
            AFAttributes attributes = template.Parent == null ? element.Attributes : FindAttribute(element, template.Parent)?.Attributes;
            if (attributes == null)
                return null;

            AFAttribute attribute = attributes[AFGuid.GenerateAttributeID(element.ID, template.ID)];
            if (attribute != null)
                return attribute;
            foreach (AFAttribute candidate in attributes)
            {
                if (ReferenceEquals(candidate.Template, template))
                    return candidate;
            }
            return null;
        }

        /// <summary>
        /// Finds an attribute of the element by ID, searching the loaded attributes first.
        /// </summary>
        /// <param name="element">The element.</param>
        /// <param name="id">The attribute ID.</param>
        /// <param name="loadAttributes">True to load attribute collections that are not loaded yet.</param>
        /// <param name="returnDeleted">True to find deleted attributes too.</param>
        internal static AFAttribute FindAttributeImpl(AFBaseElement element, Guid id, bool loadAttributes, bool returnDeleted)
        {
            if (element == null || id == Guid.Empty)
                return null;
            return FindAttributeImpl(loadAttributes ? element.Attributes : element.GetAttributes(true), id, loadAttributes, returnDeleted);
        }

        private static AFAttribute FindAttributeImpl(AFAttributes attributes, Guid id, bool loadAttributes, bool returnDeleted)
        {
            if (attributes == null)
                return null;

            IEnumerator<AFAttribute> enumerator = attributes.GetEnumerator(loadAttributes, !loadAttributes);
            List<AFAttribute> withChildren = new List<AFAttribute>();
            while (enumerator.MoveNext())
            {
                AFAttribute attribute = enumerator.Current;
                if (attribute == null)
                    continue;
                if (attribute.ID == id && (returnDeleted || !attribute.IsDeleted))
                    return attribute;
                if (attribute.GetHasChildren(!loadAttributes))
                    withChildren.Add(attribute);
            }
            foreach (AFAttribute attribute in withChildren)
            {
                AFAttribute found = FindAttributeImpl(attribute.Attributes, id, loadAttributes, returnDeleted);
                if (found != null)
                    return found;
            }
            return null;
        }

        /// <summary>
        /// Finds an attribute of the element by the names along its path, as split by
        /// <see cref="PathSplit"/>.
        /// </summary>
        internal static AFAttribute FindAttributeImpl(AFBaseElement element, string[] path)
        {
            if (element == null || path == null || path.Length == 0)
                return null;

            AFAttribute attribute = null;
            AFAttributes attributes = element.Attributes;
            foreach (string name in path)
            {
                attribute = attributes?.GetItemTyped(name, false, false, false);
                if (attribute == null)
                    return null;
                attributes = attribute.GetHasChildren(false) ? attribute.Attributes : null;
            }
            return attribute;
        }

        /// <summary>
        /// Splits an attribute path such as "|Level|Hi" or "Level|Hi" into the names "Level" and "Hi".
        /// </summary>
        internal static string[] PathSplit(string path)
        {
            if (string.IsNullOrEmpty(path))
                return ArrayHelper<string>.Empty;
            return path.Split(new[] { '|' }, StringSplitOptions.RemoveEmptyEntries)
                .Select(name => name.Trim())
                .Where(name => name.Length > 0)
                .ToArray();
        }

        /// <summary>
        /// Whether a path reads as a data reference path rather than an AF path: "\\Server\Tag"
        /// with no attribute part, or, when plug-in paths are allowed, a quoted plug-in name
        /// followed by its configuration ("'Formula'.A=|B;[A]").
        /// </summary>
        internal static bool LooksLikeDynamicAttribute(string path, bool allowPlugInName = true)
        {
            if (string.IsNullOrEmpty(path))
                return false;

            string text = path.Trim();
            if (text.StartsWith(@"\\", StringComparison.Ordinal))
            {
                int serverEnd = text.IndexOf('\\', 2);
                if (serverEnd <= 2 || serverEnd >= text.Length - 1)
                    return false;
                int optionsStart = text.IndexOf(';');
                string pathPart = optionsStart < 0 ? text : text.Substring(0, optionsStart);
                // An AF path names an attribute with '|' or goes on into elements.
                return pathPart.IndexOf('|') < 0 && pathPart.IndexOf('\\', serverEnd + 1) < 0;
            }

            if (!allowPlugInName)
                return false;

            if (text.StartsWith("'", StringComparison.Ordinal))
            {
                int end = text.IndexOf('\'', 1);
                return end > 1 && end + 1 < text.Length && (text[end + 1] == '.' || text[end + 1] == ':');
            }
            return text.StartsWith("PI Point.", StringComparison.OrdinalIgnoreCase) || text.StartsWith("PI Point:", StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Whether a path names a PI Point of a known PI Data Archive: "\\Server\Tag", possibly
        /// behind the "PI Point." prefix. The path is handed back without that prefix.
        /// </summary>
        internal static bool LooksLikeDynamicPIPointAttribute(ref string path, AFObject relativeFrom)
        {
            if (string.IsNullOrEmpty(path))
                return false;

            string text = path.Trim();
            if (text.StartsWith("PI Point.", StringComparison.OrdinalIgnoreCase) || text.StartsWith("PI Point:", StringComparison.OrdinalIgnoreCase))
                text = text.Substring("PI Point.".Length);
            else if (text.StartsWith("'PI Point'.", StringComparison.OrdinalIgnoreCase) || text.StartsWith("'PI Point':", StringComparison.OrdinalIgnoreCase))
                text = text.Substring("'PI Point'.".Length);

            if (!LooksLikeDynamicAttribute(text, false))
                return false;

            string serverName = text.Substring(2, text.IndexOf('\\', 2) - 2).Split('?')[0];
            PIServer server;
            try
            {
                server = PIServers.GetPIServers()?[serverName];
            }
            catch (Exception)
            {
                server = null;
            }
            if (server == null)
                return false;

            path = text;
            return true;
        }

        #endregion

        #region Reading Values

        /// <summary>
        /// Gets the current value, or for an attribute of an event frame, the value over the
        /// event frame's time range.
        /// </summary>
        public AFValue GetValue()
        {
            return GetValue((UOM)null);
        }

        /// <summary>
        /// Gets the current value in a unit of measure.
        /// </summary>
        public AFValue GetValue(UOM desiredUOM)
        {
            return GetValue(desiredUOM, null);
        }

        /// <summary>
        /// Gets the current value (for an event frame's attribute, over its time range) with the
        /// data of a provider, such as the inputs of a calculation being evaluated.
        /// </summary>
        internal AFValue GetValue(UOM desiredUOM, AFDataProvider dataProvider)
        {
            Q.SingleValueQuery query = (_element is AFEventFrame eventFrame)
                ? new Q.EventFrameContextQuery(eventFrame.TimeRange)
                : Q.NoTimeContextQuery.ErrorAtNow;
            return ExecuteQuery(query, desiredUOM, dataProvider);
        }

        /// <summary>
        /// Gets the value at a time.
        /// </summary>
        public AFValue GetValue(AFTime time)
        {
            return GetValue(time, null);
        }

        /// <summary>
        /// Gets the value at a time in a unit of measure.
        /// </summary>
        public AFValue GetValue(AFTime time, UOM desiredUOM)
        {
            return GetValue(time, desiredUOM, null);
        }

        internal AFValue GetValue(AFTime time, UOM desiredUOM, AFDataProvider dataProvider)
        {
            return ExecuteQuery(new Q.SingleTimeContextQuery(time), desiredUOM, dataProvider);
        }

        /// <summary>
        /// Gets the value for a time range, such as a total or an average over it, as the data
        /// reference defines it.
        /// </summary>
        public AFValue GetValue(AFTimeRange timeRange)
        {
            return GetValue(timeRange, null);
        }

        /// <summary>
        /// Gets the value for a time range in a unit of measure.
        /// </summary>
        public AFValue GetValue(AFTimeRange timeRange, UOM desiredUOM)
        {
            return GetValue(timeRange, desiredUOM, null);
        }

        internal AFValue GetValue(AFTimeRange timeRange, UOM desiredUOM, AFDataProvider dataProvider)
        {
            return ExecuteQuery(new Q.TimeRangeContextQuery(timeRange), desiredUOM, dataProvider);
        }

        /// <summary>
        /// Gets the value in the context of a case.
        /// </summary>
        public AFValue GetValue(AFCase caseContext)
        {
            return GetValue(caseContext, null);
        }

        /// <summary>
        /// Gets the value in the context of a case, in a unit of measure.
        /// </summary>
        public AFValue GetValue(AFCase caseContext, UOM desiredUOM)
        {
            if (caseContext == null)
                throw new ArgumentNullException(nameof(caseContext));
            return ExecuteQuery(new Q.CaseContextQuery(caseContext), desiredUOM, null);
        }

        /// <summary>
        /// Evaluates the query for the attribute. Without a provider, the one set for the thread is
        /// used, so reads made while a data reference computes a value share its cached data.
        /// </summary>
        private AFValue ExecuteQuery(Q.SingleValueQuery query, UOM desiredUOM, AFDataProvider dataProvider)
        {
            return AFDataCaller<AFValue>.Sync.ExecuteQuery(query, this, dataProvider ?? AFDataProvider.Current, desiredUOM);
        }

        /// <summary>
        /// Gets values over a time range: numberOfValues evenly spaced values, or for 0 the values the
        /// source holds.
        /// </summary>
        public AFValues GetValues(AFTimeRange timeRange, int numberOfValues, UOM desiredUOM)
        {
            if (numberOfValues < 0)
                throw new ArgumentOutOfRangeException(nameof(numberOfValues));

            if (numberOfValues == 0)
                return Data.RecordedValues(timeRange, AFBoundaryType.Inside, desiredUOM, null, false);
            if (numberOfValues == 1)
                return Data.InterpolatedValuesAtTimes(new[] { timeRange.StartTime }, desiredUOM, null, false);
            return Data.InterpolatedValuesByCount(AFDataCaller<AFValues>.Sync, timeRange, numberOfValues, desiredUOM, null, false, AFDataProvider.Current);
        }

        /// <summary>
        /// Gets the value the data reference computes from inputs already read, as a calculation
        /// that uses this attribute as an input asks for it.
        /// </summary>
        /// <param name="context">The case or analysis context, if any.</param>
        /// <param name="timeContext">A time or time range, or the query being evaluated.</param>
        /// <param name="inputAttributes">The inputs of the data reference.</param>
        /// <param name="inputValues">The values of the inputs.</param>
        /// <param name="desiredUOM">The unit wanted, or null for the attribute's.</param>
        internal AFValue GetValueFromDataReference(object context, object timeContext, AFAttributeList inputAttributes, AFValues inputValues, UOM desiredUOM)
        {
            AFDataReference dataReference = DataReference;
            if (dataReference == null)
                return GetInternalAFValue(desiredUOM);

            if (timeContext is Q.SingleValueQuery query)
                timeContext = query.GetTimeContextForCall(dataReference.SupportedContexts, true);
            else if (timeContext is OSIsoft.AF.Data.SingleValueQuery oldQuery)
                timeContext = oldQuery.TimeContext;

            AFValue value = dataReference.GetValue(context, timeContext, inputAttributes, inputValues);
            value.UpdateForAttribute(this, desiredUOM, true, true);
            return value;
        }

        /// <summary>
        /// The attributes the value is computed from, directly and through other calculations.
        /// </summary>
        internal AttributeDependencies GetAllInputs()
        {
            return InputAnalyzer.GetAllInputs(this);
        }

        /// <summary>
        /// The value an excluded attribute reads as.
        /// </summary>
        internal AFValue GetExcludedValue(AFTime? timestamp)
        {
            return new AFValue(this, Properties.Resources.VALUE_Excluded, timestamp ?? DefaultTimestamp, null, AFValueStatus.Bad);
        }

        /// <summary>
        /// The timestamp of a value that holds for all time: the start of an event frame, or the
        /// effective date of the element version.
        /// </summary>
        internal AFTime DefaultTimestamp
        {
            get
            {
                if (_element is AFEventFrame eventFrame)
                    return eventFrame.StartTime;
                if (_element is AFElement element && element.Version != null)
                    return element.Version.EffectiveDate;
                return AFTime.MinValue;
            }
        }

        /// <summary>
        /// The end of the element version the attribute belongs to.
        /// </summary>
        internal AFTime EffectiveEndTime
        {
            get
            {
                if (_element is AFElement element && element.Version != null)
                    return element.Version.ObsoleteDate;
                return AFTime.MaxValue;
            }
        }

        /// <summary>
        /// Whether another version of the element holds the attribute at the time. The attribute of
        /// that version is returned, or null when no version exists then.
        /// </summary>
        /// <returns>True if the time falls outside the version of this attribute.</returns>
        internal bool CheckQueryDate(AFTime time, out AFAttribute queryAttribute)
        {
            queryAttribute = this;
            if (!(_element is AFElement element) || element.Version == null)
                return false;

            AFTime start = element.Version.EffectiveDate;
            AFTime end = element.Version.ObsoleteDate;
            if (time >= start && time < end)
                return false;

            AFElement versionElement = PISystem == null ? null : AFElement.FindElement(PISystem, element.ID, Guid.Empty, time);
            queryAttribute = versionElement == null ? null : FindAttribute(versionElement, ID) ?? versionElement.Attributes[Name];
            return true;
        }

        /// <summary>
        /// Whether the attribute holds a value of its own, as an attribute without a data reference
        /// does, or one whose value was captured by its event frame.
        /// </summary>
        internal bool HasCachedValue
        {
            get { return AttributeStorage.GetValue(this) != null; }
        }

        /// <summary>
        /// The attribute's own value in the unit wanted, stamped with the default timestamp when it
        /// has none. Without a value of its own it reads its template's default, else its type's.
        /// </summary>
        internal AFValue GetInternalAFValue(UOM desiredUOM = null)
        {
            AFValue stored = AttributeStorage.GetValue(this);
            AFValue value = stored == null
                ? new AFValue(this, IsValueDefinedByTemplate ? Template.GetValue(null) : AFValue.DefaultValue(Type), DefaultTimestamp, DefaultUOM, AFValueStatus.Good)
                : new AFValue(stored);
            if (stored != null && stored.Timestamp.IsEmpty)
                value.Timestamp = DefaultTimestamp;
            value.UpdateForAttribute(this, desiredUOM, true, false);
            return value;
        }

        /// <summary>
        /// The attribute's own value as a recorded value at the time: it was recorded at the default
        /// timestamp, so before that time there is none (unless looking forward).
        /// </summary>
        internal AFValue GetInternalAFValue(AFTime time, AFRetrievalMode mode, UOM desiredUOM)
        {
            AFValue value = GetInternalAFValue(desiredUOM);
            bool forward = mode == AFRetrievalMode.After || mode == AFRetrievalMode.AtOrAfter;
            if (forward ? value.Timestamp >= time || mode == AFRetrievalMode.AtOrAfter : value.Timestamp <= time)
                return value;
            if (mode == AFRetrievalMode.Exact)
                return new AFValue(this, AFSystemStateCode.NoData, time);
            return forward ? new AFValue(this, AFSystemStateCode.NoData, time) : value.CloneWithTimestamp(time);
        }

        /// <summary>
        /// The attribute's own value at the time.
        /// </summary>
        internal AFValue GetInternalAFValueInterpolated(AFTime time, UOM desiredUOM)
        {
            return GetInternalAFValue(desiredUOM).CloneWithTimestamp(time);
        }

        internal AFValues GetInternalAFValuesAtTimes(IList<AFTime> times, UOM desiredUOM)
        {
            AFValue value = GetInternalAFValue(desiredUOM);
            AFValues values = new AFValues(times?.Count ?? 0);
            if (times != null)
            {
                foreach (AFTime time in times)
                    values.Add(value.CloneWithTimestamp(time));
            }
            values.SetAttribute(this, false);
            return values;
        }

        internal AFValues GetInternalAFValuesAtTimes(IList<AFTime> times, AFRetrievalMode mode, UOM desiredUOM)
        {
            AFValues values = new AFValues(times?.Count ?? 0);
            if (times != null)
            {
                foreach (AFTime time in times)
                    values.Add(GetInternalAFValue(time, mode, desiredUOM));
            }
            values.SetAttribute(this, false);
            return values;
        }

        /// <summary>
        /// The attribute's own value as recorded values in the range: the single event at the
        /// default timestamp, with interpolated boundaries the value at both ends of the range, with outside
        /// boundaries the value and its continuation at the end.
        /// </summary>
        internal AFValues GetInternalAFValuesRecorded(AFTimeRange timeRange, AFBoundaryType boundaryType, UOM desiredUOM)
        {
            AFValue value = GetInternalAFValue(desiredUOM);
            AFTime start = timeRange.StartTime <= timeRange.EndTime ? timeRange.StartTime : timeRange.EndTime;
            AFTime end = timeRange.StartTime <= timeRange.EndTime ? timeRange.EndTime : timeRange.StartTime;

            AFValues values = new AFValues();
            switch (boundaryType)
            {
                case AFBoundaryType.Interpolated:
                    if (value.Timestamp <= end)
                    {
                        values.Add(value.Timestamp > start ? value : value.CloneWithTimestamp(start));
                        if (end > start)
                            values.Add(value.CloneWithTimestamp(end));
                    }
                    break;
                case AFBoundaryType.Outside:
                    // The value holds on past the end, so the range is bounded by it on both sides.
                    if (value.Timestamp <= end)
                    {
                        values.Add(value);
                        if (end > value.Timestamp)
                            values.Add(value.CloneWithTimestamp(end));
                    }
                    break;
                default:
                    if (value.Timestamp >= start && value.Timestamp <= end)
                        values.Add(value);
                    break;
            }
            values.SetAttribute(this, false);
            return values;
        }

        internal AFValues GetInternalAFValuesRecordedByCount(AFTime startTime, int count, bool forward, AFBoundaryType boundaryType, UOM desiredUOM)
        {
            AFValue value = GetInternalAFValue(desiredUOM);
            AFValues values = new AFValues();
            if (count > 0)
            {
                bool inRange = forward ? value.Timestamp >= startTime : value.Timestamp <= startTime;
                if (inRange)
                    values.Add(value);
                else if (boundaryType != AFBoundaryType.Inside)
                    values.Add(boundaryType == AFBoundaryType.Interpolated ? value.CloneWithTimestamp(startTime) : value);
            }
            values.SetAttribute(this, false);
            return values;
        }

        #endregion

        #region Writing Values

        /// <summary>
        /// Writes a value: to the data reference when there is one, else as the attribute's own
        /// value, saved with the element.
        /// </summary>
        public void SetValue(AFValue newValue)
        {
            if (newValue == null)
                throw new ArgumentNullException(nameof(newValue));
            CheckWriteDataAllowed(newValue, true);
            SetValueInternal(null, newValue, true, true);
        }

        /// <summary>
        /// Writes a value in a unit of measure.
        /// </summary>
        public void SetValue(object newValue, UOM uom)
        {
            SetValue(newValue as AFValue ?? new AFValue(this, newValue, DefaultTimestamp, uom));
        }

        /// <summary>
        /// Writes a value in a unit of measure as the attribute's result in a case, stamped with the
        /// case's end time; publishing the case writes its results on.
        /// </summary>
        public void SetValue(AFCase caseContext, object newValue, UOM uom)
        {
            if (caseContext == null)
                throw new ArgumentNullException(nameof(caseContext));
            caseContext.SetValue(this, newValue as AFValue ?? new AFValue(this, newValue, caseContext.EndTime, uom));
        }

        /// <summary>
        /// Writes the value to the data reference, or stores it on the attribute.
        /// </summary>
        internal void SetValueInternal(AFCase caseContext, AFValue newValue, bool checkOut, bool raiseEvents)
        {
            if (DataReference != null)
            {
                SetDataReferenceValue(caseContext, newValue, raiseEvents);
                SetInternalAFValueIfCaptured(newValue, raiseEvents);
            }
            else
            {
                SetInternalAFValue(newValue, raiseEvents, checkOut);
            }
        }

        /// <summary>
        /// Writes the value through the data reference.
        /// </summary>
        internal void SetDataReferenceValue(AFCase caseContext, AFValue newValue, bool raiseEvents)
        {
            AFDataReference dataReference = DataReference;
            if (dataReference == null)
                throw new InvalidOperationException(AFSupport.FormatString(Properties.Resources.ERR_DATAREFERENCE_NOT_DEFINE, XML_VALUE_COL, FriendlyName(true, false)));
            if ((dataReference.SupportedMethods & AFDataReferenceMethod.SetValue) == 0)
                throw CreateDataMethodNotSupportedError(AFDataMethods.UpdateValue);

            dataReference.SetValue(caseContext, ConvertValueForSetValue(newValue));
            if (raiseEvents)
                AddValueChangedEvent();
        }

        /// <summary>
        /// Stores the value as the attribute's own, checking the element out first when asked.
        /// A null value returns the attribute to the value of its template.
        /// </summary>
        internal void SetInternalAFValue(AFValue newValue, bool raiseEvents, bool checkOut = true)
        {
            if (checkOut)
                AutoCheckOut(null, false, true, true, true);

            AttributeStorage.SetValue(newValue == null ? null : ConvertValueForSetValue(newValue));
            if (!IsConfigurationItem)
                IsQueuedWriteValue = true;
            if (raiseEvents)
                AddValueChangedEvent();
        }

        /// <summary>
        /// Stores a value the server or a data pipe delivered, without a check-out.
        /// </summary>
        internal void UpdateInternalAFValue(AFValue newValue, bool raiseEvents)
        {
            AFValue value = null;
            if (newValue != null)
            {
                value = new AFValue(newValue);
                value.Attribute = this;
            }
            AttributeStorage.SetValue(value);
            if (raiseEvents)
                AddValueChangedEvent();
        }

        /// <summary>
        /// Keeps the captured value of an event frame attribute in step with a value written to its
        /// data reference.
        /// </summary>
        internal void SetInternalAFValueIfCaptured(AFValue newValue, bool raiseEvents)
        {
            if (NeedToUpdateCapturedValue(newValue))
                UpdateInternalAFValue(newValue, raiseEvents);
        }

        /// <summary>
        /// Whether the value belongs in the captured value of the attribute: its event frame has
        /// captured values and the value lies within the event frame.
        /// </summary>
        internal bool NeedToUpdateCapturedValue(AFValue value)
        {
            return NeedToUpdateCapturedValue(_element as AFEventFrame, value);
        }

        /// <summary>
        /// Whether the value belongs in the captured value of the attribute in the given event
        /// frame (the attribute's own one when read for a write through its data).
        /// </summary>
        internal bool NeedToUpdateCapturedValue(AFEventFrame eventFrame, AFValue value)
        {
            if (value == null || DataReference == null || eventFrame == null || !eventFrame.AreValuesCaptured)
                return false;
            AFTime end = eventFrame.EndTime;
            return value.Timestamp >= eventFrame.StartTime && (end == AFTime.MaxValue || value.Timestamp <= end);
        }

        /// <summary>
        /// The value converted to the attribute's type, in the unit the data reference or the
        /// attribute expects.
        /// </summary>
        internal AFValue ConvertValueForSetValue(AFValue newValue)
        {
            if (newValue == null)
                return null;

            AFValue value = new AFValue(newValue);
            UOM targetUOM = DataReference?.UOM ?? DefaultUOM;
            if (value.UOM == null && targetUOM != null && value.Measurement.SupportsUOM && !value.Measurement.IsValueNull)
                value = new AFValue(this, value.Value, value.Timestamp, DefaultUOM ?? targetUOM, value.Status);
            value.UpdateTypeAndUom(Type, TypeQualifier, targetUOM, CultureInfo.CurrentCulture);
            value.Attribute = this;
            return value;
        }

        /// <summary>
        /// Converts a value read from a PI Point to the attribute's type, and its unit when needed.
        /// </summary>
        internal void ConvertValueFromPI(AFValue value, bool needUOMConversion)
        {
            if (value == null)
                return;
            if (needUOMConversion)
                value.UpdateForAttribute(this, null, false, true);
            else
                value.UpdateTypeAndUom(Type, TypeQualifier, null, CultureInfo.CurrentCulture);
        }

        /// <summary>
        /// Throws when the value cannot be written: the attribute is deleted or excluded, the user
        /// lacks the right, or the data reference takes no writes.
        /// </summary>
        internal void CheckWriteDataAllowed(AFValue value, bool checkSecurity)
        {
            if (IsDeleted)
                throw CreateAttributeDeletedError();
            if (IsExcluded)
                throw new InvalidOperationException(AFSupport.FormatString(Properties.Resources.MSG_IMPORT_ATTR_EXCLUDED_VALUE_NOT_CHANGED, Name));
            if (checkSecurity && !IsDynamic)
                CheckWriteDataPermission();

            AFDataReference dataReference = DataReference;
            if (dataReference != null && (dataReference.SupportedMethods & AFDataReferenceMethod.SetValue) == 0
                && !dataReference.IsSupportedDataMethod(AFDataMethods.UpdateValue, out bool _))
            {
                throw CreateDataMethodNotSupportedError(AFDataMethods.UpdateValue);
            }
        }

        #endregion

        #region Persistence

        internal override void UpdateObjectAndChildren(UpdateObjectAction action, bool newValue = false)
        {
            base.UpdateObjectAndChildren(action, newValue);
            if (AttributeStorage.HasAttributes)
                Attributes.UpdateObjectAndChildren(action, newValue);
        }

        /// <summary>
        /// Reads the definition of an attribute that no template defines from its server record.
        /// </summary>
        internal override bool UpdateHeaderImplementation(IdcObjectData data, IdcObjectHeader header)
        {
            bool changed = base.UpdateHeaderImplementation(data, header);
            if (!(header is dcAttribute record) || Template != null)
                return changed;

            if (TraitID != record.TraitID)
            {
                _storage = AFAttributeStorage.CopyToNewStorage(this, record.TraitID == dcAttributeTrait.None ? null : AFAttributeTrait.FindTrait(record.TraitID));
                SetBool(ref changed);
            }
            if (!AFSupport.StringCompare(AttributeStorage.Description, record.Description, false))
            {
                AttributeStorage.Description = record.Description;
                SetBool(ref changed);
            }
            if (AttributeStorage.IsConfigurationItem != record.IsConfigurationItem)
            {
                AttributeStorage.IsConfigurationItem = record.IsConfigurationItem;
                SetBool(ref changed);
            }
            if (AttributeStorage.IsHidden != record.IsHidden)
            {
                AttributeStorage.IsHidden = record.IsHidden;
                SetBool(ref changed);
            }
            if (AttributeStorage.IsManualDataEntry != record.IsManualDataEntry)
            {
                AttributeStorage.IsManualDataEntry = record.IsManualDataEntry;
                SetBool(ref changed);
            }
            if (!AFSupport.ArrayCompare(AttributeStorage.GetSerializedType(this), record.ValueType)
                || !AFSupport.ArrayCompare(AttributeStorage.GetSerializedTypeQualifier(this), record.ValueTypeQualifier))
            {
                AttributeStorage.SetType(record.ValueType, record.ValueTypeQualifier);
                SetBool(ref changed);
            }
            if (AttributeStorage.GetDefaultUOMID(this) != record.DefaultUOMID)
            {
                AttributeStorage.SetDefaultUOM(record.DefaultUOMID);
                SetBool(ref changed);
            }
            int displayDigits = record.DisplayDigits ?? -5;
            if (AttributeStorage.GetDisplayDigits(this) != displayDigits)
            {
                AttributeStorage.SetDisplayDigits(displayDigits);
                SetBool(ref changed);
            }
            return changed;
        }

        private dcAttributeTrait TraitID
        {
            get { return AttributeStorage.TraitID; }
        }

        /// <summary>
        /// Loads the attribute, its categories and its child attributes from the element's data.
        /// </summary>
        internal override bool UpdateData(IdcObjectData data, IdcObjectHeader header, bool raiseEvents, bool inLoad)
        {
            bool changed = base.UpdateData(data, header, raiseEvents, inLoad);
            AFCollectionMode loadMode = AFCollection.AddRaiseEventsAndInLoad(AFCollectionMode.Full, raiseEvents, inLoad);

            if (header is dcAttribute record && Template == null)
            {
                CreateCategorySubCollection();
                if (AttributeStorage.Categories != null && AttributeStorage.Categories.Load(data, record.AttributeCategories, loadMode))
                    SetBool(ref changed);
            }

            if (data is IdcBaseElement elementData)
            {
                if (elementData.AttributeDict.ContainsKey(ID) || AttributeStorage.HasAttributes)
                {
                    if (Attributes.Load(data, null, elementData.AttributeDict, ID, loadMode))
                        SetBool(ref changed);
                }
                if (UpdateDataReferenceAndValueAndOverrides(elementData, raiseEvents))
                    SetBool(ref changed);
            }
            return changed;
        }

        /// <summary>
        /// Applies the data reference, value and template overrides of the attribute from its
        /// element's data. Values of an attribute with unsaved changes are kept.
        /// </summary>
        /// <returns>True if anything changed.</returns>
        internal bool UpdateDataReferenceAndValueAndOverrides(IdcBaseElement data, bool raiseEvents)
        {
            if (data == null || (AFTransactable ?? _element?.AFTransactable)?.IsDirty == true)
                return false;

            bool changed = false;
            AFAttributeTemplate template = Template;

            if (template != null)
            {
                dcAttributeOverride attributeOverride = data.FindAttributeOverride(template.ID);
                bool isExcluded = attributeOverride?.IsExcluded ?? false;
                if (AttributeStorage.IsExcluded != isExcluded)
                {
                    AttributeStorage.IsExcluded = isExcluded;
                    SetBool(ref changed);
                }
                string description = attributeOverride?.Description;
                if (description != null ? !string.Equals(AttributeStorage.Description, description, StringComparison.Ordinal) : AttributeStorage.IsDescriptionOverridden)
                {
                    _storage = AFAttributeStorage.CopyToNewStorage(this, description);
                    SetBool(ref changed);
                }
            }

            dcDataReference dataReference = data.FindDataReference(ID);
            lock (LockObject)
            {
                if (dataReference != null)
                {
                    if (AttributeStorage.IsDataReferencePlugInDefinedByTemplate || AttributeStorage.DataReferenceId != dataReference.DataReferenceID)
                    {
                        DropDataReference();
                        AttributeStorage.DataReferenceId = dataReference.DataReferenceID;
                        SetBool(ref changed);
                    }
                    if (!string.Equals(AttributeStorage.ConfigString, dataReference.ConfigString, StringComparison.Ordinal))
                    {
                        AttributeStorage.ConfigString = dataReference.ConfigString;
                        ApplyConfigStringToDataReference(dataReference.ConfigString);
                        SetBool(ref changed);
                    }
                }
                else if (template != null && !AttributeStorage.IsDataReferencePlugInDefinedByTemplate)
                {
                    DropDataReference();
                    AttributeStorage.IsDataReferencePlugInDefinedByTemplate = true;
                    AttributeStorage.ConfigString = null;
                    SetBool(ref changed);
                }
                else if (template == null && AttributeStorage.DataReferenceId != Guid.Empty)
                {
                    DropDataReference();
                    AttributeStorage.DataReferenceId = Guid.Empty;
                    AttributeStorage.ConfigString = null;
                    SetBool(ref changed);
                }
            }

            dcAttributeValue valueRecord = data.FindAttributeValue(ID);
            if (valueRecord != null)
            {
                AFValue value = AFValue.GetAFValueFromDCValue(this, AFVersion.GetQueryDate(this), DefaultUOM, data, valueRecord);
                AFValue current = AttributeStorage.GetValue(this);
                if (current == null || !Equals(current.Value, value?.Value) || current.Timestamp != value?.Timestamp)
                {
                    AttributeStorage.SetValue(value);
                    SetBool(ref changed);
                }
            }
            else if (template != null && HasCachedValue && DataReferencePlugIn == null)
            {
                // No value of its own: the template's default applies again.
                AttributeStorage.SetValue(null);
                SetBool(ref changed);
            }

            if (changed && raiseEvents)
                AddValueChangedEvent();
            return changed;
        }

        private void DropDataReference()
        {
            AFDataReference current = AttributeStorage.DataReference;
            if (current != null)
            {
                current.IsDeleted = true;
                AttributeStorage.DataReference = null;
            }
        }

        private void ApplyConfigStringToDataReference(string configString)
        {
            AFDataReference current = AttributeStorage.DataReference;
            if (current != null && current.StartInitializing())
            {
                try
                {
                    current.ConfigString = configString ?? Template?.ConfigString;
                }
                catch (Exception ex)
                {
                    if (OSIsoft.AF.Diagnostics.AFETWTrace.IsErrorEnabled)
                        OSIsoft.AF.Diagnostics.AFETWTrace.WriteError(ex);
                }
                finally
                {
                    current.FinishInitializing();
                }
            }
        }

        /// <summary>
        /// Writes the attribute into its element's change record: its definition when no template
        /// defines it, the overrides of the template when one does, its data reference and its
        /// value; then its child attributes.
        /// </summary>
        internal override void GetChanges(IdcObjectData changes, IdcObjectHeader header, AFCollection parentCollection = null, int idx = 0)
        {
            IdcBaseElement elementChanges = changes as IdcBaseElement;
            if (elementChanges == null)
                return;

            AFAttributeTemplate template = Template;
            if (template == null)
            {
                dcAttribute record = new dcAttribute();
                base.GetChanges(changes, record, parentCollection, idx);
                record.Description = AttributeStorage.Description;
                record.ParentID = Parent?.ID ?? Guid.Empty;
                record.IsConfigurationItem = AttributeStorage.IsConfigurationItem;
                record.IsHidden = AttributeStorage.IsHidden;
                record.IsManualDataEntry = AttributeStorage.IsManualDataEntry;
                record.TraitID = TraitID;
                record.ValueType = AttributeStorage.GetSerializedType(this);
                record.ValueTypeQualifier = AttributeStorage.GetSerializedTypeQualifier(this);
                record.DefaultUOMID = AttributeStorage.GetDefaultUOMID(this);
                int displayDigits = AttributeStorage.GetDisplayDigits(this);
                if (displayDigits != -5)
                    record.DisplayDigits = displayDigits;
                if (AttributeStorage.Categories != null)
                {
                    AttributeStorage.Categories.GetChanges(record, record);
                    record.AttributeCategories = record.AttributeCategoryList.ToArray();
                }
                elementChanges.AttributeList.Add(record);
            }
            else if (AttributeStorage.HasOverrides || AttributeStorage.IsDescriptionOverridden)
            {
                dcAttributeOverride attributeOverride = new dcAttributeOverride();
                attributeOverride.AttributeTemplateID = template.ID;
                attributeOverride.IsExcluded = AttributeStorage.IsExcluded;
                if (AttributeStorage.IsDescriptionOverridden)
                    attributeOverride.Description = AttributeStorage.Description;
                elementChanges.AttributeOverrideList.Add(attributeOverride);
            }

            if (IsDeleted || IsExcluded)
                return;

            if (!AttributeStorage.IsDataReferencePlugInDefinedByTemplate && AttributeStorage.DataReferenceId != Guid.Empty)
            {
                dcDataReference dataReference = new dcDataReference();
                dataReference.UniqueID = ID;
                dataReference.DataReferenceID = AttributeStorage.DataReferenceId;
                dataReference.ConfigString = AttributeStorage.ConfigString;
                elementChanges.DataReferenceList.Add(dataReference);
            }
            else if (AttributeStorage.IsDataReferencePlugInDefinedByTemplate && AttributeStorage.ConfigString != null)
            {
                // The template's plug-in with a config string of the attribute's own.
                dcDataReference dataReference = new dcDataReference();
                dataReference.UniqueID = ID;
                dataReference.DataReferenceID = template?.PlugInID ?? Guid.Empty;
                dataReference.ConfigString = AttributeStorage.ConfigString;
                elementChanges.DataReferenceList.Add(dataReference);
            }

            AFValue value = AttributeStorage.GetValue(this);
            bool holdsValue = DataReferencePlugIn == null || ParentHasCapturedValues || (DataReferencePlugIn?.UsesInternalAFValue ?? false);
            if (value != null && holdsValue && !(template != null && IsValueDefinedByTemplate))
            {
                dcAttributeValue valueRecord = new dcAttributeValue();
                valueRecord.UniqueID = ID;
                valueRecord.IsNotConfiguration = !IsConfigurationItem;
                AFValue.SetAFValueToDCValue(this, value, valueRecord);
                elementChanges.AttributeValueList.Add(valueRecord);
            }

            if (AttributeStorage.HasAttributes)
                Attributes.GetChanges(changes, header);
        }

        #endregion
    }
}
