/*
 * Models one attribute template that belongs to an element template. It holds the template's name,
 * description, flags, trait, value type and type qualifier, default unit of measure, default
 * value, categories, nested child templates, and a data reference plug-in with its configuration
 * string. Property setters validate the input, check the object out, change the backing fields and
 * raise change events, and a trait can make a child template take its type, qualifier or unit from
 * its parent template. Server data comes in through UpdateHeaderImplementation and UpdateData and
 * goes back out through GetChanges, while ExportCore, ExportChildren and the Import methods carry
 * the same fields to and from XML or CSV. Static helpers map CLR types to COM variant codes,
 * convert unit-bearing strings, and find templates by path or ID, retrying along the base element
 * template chain.
 */
namespace OSIsoft.AF.Asset
{
    using Data;
    using Data.Measurement;
    using Diagnostics;
    using EventFrame;
    using Notification;
    using Properties;
    using System.Runtime.InteropServices;
    using Service;
    using Support;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Collections.Specialized;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Xml;
    using Time;
    using UnitsOfMeasure;
    using Analysis;
    using EnumerationDictionary = System.Collections.Generic.Dictionary<System.Guid, AFEnumerationValue>;
    using EnumerationNameDictionary = System.Collections.Generic.Dictionary<string, AFEnumerationValue>;

    /// <summary>
    /// Represents a template for an attribute in an element.
    /// </summary>
    /// <remarks>
    /// Each object of the <see cref="AFAttribute"/> class has an associated 
    /// <see cref="AFAttributeTemplate"/> that defines the values of the properties for an
    /// AFAttributeTemplate object and enforces the design rules for naming the AFAttributeTemplate object as well as setting the values of its properties.
    /// </remarks>
    // Serializable is okay on AFNamedCollectionList, since it will be empty and just requires the comparer be serializable.
    // Serializable is okay on AFAttributeTemplate since class scheme will not change.
    [Serializable]
    public sealed class AFAttributeTemplate : AFObject, IAFNamedObject, IAFObjectDescription, IAFAttribute, IAFCategories, IComparable<AFAttributeTemplate>
    {
        /// <summary>
        /// The description for the attribute.
        /// </summary>
        string _description;
        /// <summary>
        /// The attribute trait for the attribute.
        /// </summary>
        /// <remarks>
        /// Note: non-standard trait names can have a null value for Trait,
        /// but null is not a valid value for a trait.
        /// </remarks>
        AFAttributeTrait _trait;
        /// <summary>
        /// Set by the IsConfigurationItem setter, but the DataReferencePlugIn setter also clears it
        /// whenever a plug-in is assigned, so the order in which those two are set matters.
        /// </summary>
        bool _isConfigurationItem;
        bool _isHidden;
        bool _isExcluded;
        /// <summary>
        /// Besides its own setter, this is also cleared by the DataReferencePlugIn setter, unless
        /// the owning element template's instance type is an event frame, transfer or case and the
        /// system supports event frame attribute value capture.
        /// </summary>
        bool _isIndexed;
        bool _isManualDataEntry;
        /// <summary>
        /// Serialized form of the value type, as exchanged with the server; null means the type is
        /// object. The Type getter deserializes it on demand into _valueType.
        /// </summary>
        byte[] _rawType;
        /// <summary>
        /// Serialized type qualifier, paired with the deserialized cache _valueTypeQualifier;
        /// UpdateHeaderImplementation replaces it and clears the cache so the next read
        /// deserializes the new bytes.
        /// </summary>
        byte[] _rawTypeQualifier;
        /// <summary>
        /// Holds a resolved UOM object, a Guid that has not been resolved yet, or null for no
        /// default unit. The DefaultUOM getter swaps between the UOM and Guid forms.
        /// </summary>
        object _defaultUOMorID;
        /// <summary>
        /// Guid.Empty means no data reference plug-in is assigned; IsPlugInDefined and PlugInID
        /// both read this field.
        /// </summary>
        Guid _dataReferenceID;
        /// <summary>
        /// Raw data reference configuration string as stored on the server. It is used before the
        /// data reference object has been created and is copied into that object whenever it
        /// changes.
        /// </summary>
        string _configString;
        /// <summary>
        /// Default value. It can hold an AFValue.AFValueDelayed that the Value getter resolves on
        /// first read, or an Exception stored by UpdateHeaderImplementation when the server value
        /// could not be read.
        /// </summary>
        object _attrValue;
        AFElementTemplate _elementTemplate;
        Type _valueType;
        object _valueTypeQualifier;
        /// <summary>
        /// Created lazily by the DataReference getter from the plug-in and config string. It is
        /// marked deleted and dropped when the plug-in or plug-in ID changes.
        /// </summary>
        AFDataReference _dataReference;
        AFCategories _categories;
        /// <summary>
        /// Child templates, created only on demand so that a template without children never
        /// allocates the collection.
        /// </summary>
        AFAttributeTemplates _attributeTemplates;
        /// <summary>
        /// Re-entrance guard for the DataReference getter. It is set while the plug-in builds the
        /// reference, so a nested read on the same thread returns without building a second one.
        /// </summary>
        bool _isLoadingDataRefernce;
 
        #region Xml column names

        /// <summary>
        /// Column names used in XML export and import. They also serve as keys into
        /// CsvColumnDictionary when the CSV equivalent is needed.
        /// </summary>
        internal new const string XML_CONFIGSTRING_COL = "ConfigString";
        internal new const string XML_DESCRIPTION_COL = "Description";
        internal new const string XML_ISHIDDEN_COL = "IsHidden";
        internal new const string XML_ISMANUALDATAENTRY_COL = "IsManualDataEntry";
        internal new const string XML_ISCONFIGURATIONITEM_COL = "IsConfigurationItem";
        internal new const string XML_ISEXCLUDED_COL = "IsExcluded";
        internal new const string XML_INDEXVALUE_COL = "IsIndexed";
        internal new const string XML_VALUE_TYPE_COL = "ValueType";
        internal new const string XML_TRAIT_COL = "Trait";
        internal new const string XML_DEFAULTUOM_COL = "DefaultUOM";
        internal new const string XML_TYPEQUALIFIER_COL = "TypeQualifier";
        internal new const string XML_DATAREFERENCE_COL = "DataReference";
        internal new const string XML_DISPLAYDIGITS_COL = "DisplayDigits";
        #endregion

        #region CSV column names

        /// <summary>
        /// CSV column names. Most carry an "Attribute" prefix so they stay distinct from element
        /// columns in the same file; Description keeps the same text as its XML name.
        /// </summary>
        internal new const string CSV_DESCRIPTION_COL = "Description";
	    internal new const string CSV_ISHIDDEN_COL = "AttributeIsHidden";
        internal new const string CSV_ISMANUALDATAENTRY_COL = "AttributeIsManualDataEntry";
        internal new const string CSV_ISCONFIGURATIONITEM_COL = "AttributeIsConfigurationItem";
        internal new const string CSV_ISEXCLUDED_COL = "AttributeIsExcluded";
        internal new const string CSV_INDEXVALUE_COL = "AttributeIsIndexed";
        internal new const string CSV_TRAIT_COL = "AttributeTrait";
        internal new const string CSV_DEFAULTUOM_COL = "AttributeDefaultUOM";
        internal new const string CSV_TYPE_COL = "AttributeType";
        internal new const string CSV_TYPEQUALIFIER_COL = "AttributeTypeQualifier";
        internal new const string CSV_VALUE_COL = "AttributeDefaultValue";
        internal new const string CSV_DATAREFERENCE_COL = "AttributeDataReference";
        internal new const string CSV_CONFIGSTRING_COL = "AttributeConfigString";
        internal new const string CSV_DISPLAYDIGITS_COL = "AttributeDisplayDigits";
        /// <summary>
        /// Maps XML column names to CSV column names. It is built once, on first use, by
        /// CsvColumnDictionary.
        /// </summary>
        static StringDictionary _csvColNameDictionary;

        #endregion

        /// <summary>
        /// -5 is the "not set" value. GetChanges omits DisplayDigits when the field holds it,
        /// UpdateHeaderImplementation restores it when the server sends none, and the getter
        /// returns it when the trait disallows digits and there is no parent.
        /// </summary>
        private int _displayDigits = -5;

        #region AFAttribute properties

        /// <summary>
        /// Returns true if this has any categories.
        /// </summary>
        internal bool HasCategories
        {
            // Checks the field before touching the Categories property, so an object whose
            // collection was never created reports false without any further work.
            get { return _categories != null && this.Categories.Count > 0; }
        }

        /// <summary>
        /// Trait ID (not object)
        /// </summary>
        OSIsoft.AF.Service.dcAttributeTrait TraitID
        {
            // Templates with no trait report None, which is the value stored on the server and
            // compared in UpdateHeaderImplementation.
            get { return Trait?.ID ?? OSIsoft.AF.Service.dcAttributeTrait.None; }
        }
        #endregion

        /// <summary>
        /// Internal constructor to create an AFAttributeTemplate object.
        /// </summary>
        internal AFAttributeTemplate(AFCollection parentCollection, Guid id, string name, bool inLoad)
            : base(parentCollection, id)
        {
            // The element template is taken from the parent collection only when that collection
            // is an AFAttributeTemplates. Categories are created right away, and child templates
            // wait until AttributeTemplates is first read.
            this.StorageForName = AFName.Create(this, name, inLoad);
            AFAttributeTemplates attributeTemplates = parentCollection as AFAttributeTemplates;
            if (attributeTemplates != null)
                _elementTemplate = attributeTemplates.ElementTemplate;
            this.CreateSubCollections();
        }

        /// <summary>
        /// Idempotent: UpdateData also calls this so that the categories collection exists before
        /// it is loaded from server data.
        /// </summary>
        void CreateSubCollections()
        {
            if (null == _categories)
                _categories = new AFCategories(AFCollectionType.RefSubCollection, this);
        }

        /// <summary>
        /// A template that has a trait gets a read-only child collection. Because the Trait setter
        /// nulls _attributeTemplates, the collection is rebuilt with the flag that matches the new
        /// trait.
        /// </summary>
        void CreateAttributeTemplateSubCollection()
        {
            if (_attributeTemplates == null)
            {
                _attributeTemplates = new AFAttributeTemplates(AFCollectionType.SubCollection, this);
                if (TraitID != OSIsoft.AF.Service.dcAttributeTrait.None)
                    _attributeTemplates.IsReadOnly = true;
            }
        }

        #region AFVarEnum conversions

        internal static VarEnum ToVarEnum(Type type)
        {
            // Arrays map by their element type and then get VT_ARRAY added. For example,
            // typeof(int[]) gives Int32, which becomes VT_I4 and then VT_I4 | VT_ARRAY.
            var Tc = type.IsArray ? Type.GetTypeCode(type.GetElementType()) : Type.GetTypeCode(type);

            VarEnum ve;
            switch (Tc)
            {
                case TypeCode.Boolean: ve = VarEnum.VT_BOOL; break;
                case TypeCode.Byte:
                // Char has no variant code of its own here, so it shares VT_UI1 with Byte.
                // FromVarEnum turns VT_UI1 back into byte, so a char type does not round-trip.
                case TypeCode.Char: ve = VarEnum.VT_UI1; break;
                case TypeCode.DBNull: ve = VarEnum.VT_NULL; break;
                case TypeCode.DateTime: ve = VarEnum.VT_DATE; break;
                case TypeCode.Decimal: ve = VarEnum.VT_DECIMAL; break;
                case TypeCode.Double: ve = VarEnum.VT_R8; break;
                case TypeCode.Empty: ve = VarEnum.VT_EMPTY; break;
                case TypeCode.Int16: ve = VarEnum.VT_I2; break;
                case TypeCode.Int32: ve = VarEnum.VT_I4; break;
                case TypeCode.Int64: ve = VarEnum.VT_I8; break;
                case TypeCode.SByte: ve = VarEnum.VT_I1; break;
                case TypeCode.Single: ve = VarEnum.VT_R4; break;
                case TypeCode.String: ve = VarEnum.VT_BSTR; break;
#pragma warning disable 612,618
                case TypeCode.UInt16: ve = VarEnum.VT_UI2; break;
                case TypeCode.UInt32: ve = VarEnum.VT_UI4; break;
                case TypeCode.UInt64: ve = VarEnum.VT_UI8; break;
#pragma warning restore 612,618
                // TypeCode.Object and any code not listed fall to VT_VARIANT. For example,
                // typeof(object[]) becomes VT_VARIANT | VT_ARRAY.
                default: ve = VarEnum.VT_VARIANT; break;
            }

            if (type.IsArray)
                ve |= VarEnum.VT_ARRAY;

            return ve;
        }

        /// <summary>
        /// Inverse of ToVarEnum, used by the obsolete ValueType setter. Several codes collapse to
        /// one type: VT_LPSTR, VT_LPWSTR and VT_BSTR all give string, and VT_INT gives int.
        /// </summary>
        internal static Type FromVarEnum(VarEnum varEnum)
        {
            switch (varEnum)
            {
                case VarEnum.VT_BOOL: return typeof(bool);
                case VarEnum.VT_BSTR:
                case VarEnum.VT_LPSTR:
                case VarEnum.VT_LPWSTR: return typeof(string);
                case VarEnum.VT_DATE:
                case VarEnum.VT_FILETIME: return typeof(DateTime);
                case VarEnum.VT_DECIMAL: return typeof(decimal);
                case VarEnum.VT_EMPTY:
                case VarEnum.VT_NULL:
                case VarEnum.VT_VOID: return typeof(DBNull);
                case VarEnum.VT_I1: return typeof(sbyte);
                case VarEnum.VT_I2: return typeof(short);
                case VarEnum.VT_INT: // fall through
                case VarEnum.VT_I4: return typeof(int);
                case VarEnum.VT_I8: return typeof(long);
                case VarEnum.VT_R4: return typeof(float);
                case VarEnum.VT_R8: return typeof(double);
                case VarEnum.VT_UI1: return typeof(byte);
                case VarEnum.VT_UI2: return typeof(ushort);
                case VarEnum.VT_UINT: // fall through
                case VarEnum.VT_UI4: return typeof(uint);
                case VarEnum.VT_UI8: return typeof(ulong);
                case VarEnum.VT_ARRAY | VarEnum.VT_BOOL: return typeof(bool[]);
                case VarEnum.VT_ARRAY | VarEnum.VT_BSTR:
                case VarEnum.VT_ARRAY | VarEnum.VT_LPSTR:
                case VarEnum.VT_ARRAY | VarEnum.VT_LPWSTR: return typeof(string[]);
                case VarEnum.VT_ARRAY | VarEnum.VT_DATE:
                case VarEnum.VT_ARRAY | VarEnum.VT_FILETIME: return typeof(DateTime[]);
                case VarEnum.VT_ARRAY | VarEnum.VT_DECIMAL: return typeof(decimal[]);
                case VarEnum.VT_ARRAY | VarEnum.VT_NULL:
                case VarEnum.VT_ARRAY | VarEnum.VT_VOID:
                // A bare VT_ARRAY with no element code is treated the same as an array of VT_NULL,
                // giving DBNull[].
                case VarEnum.VT_ARRAY: return typeof(DBNull[]);
                case VarEnum.VT_ARRAY | VarEnum.VT_I1: return typeof(sbyte[]);
                case VarEnum.VT_ARRAY | VarEnum.VT_I2: return typeof(short[]);
                case VarEnum.VT_ARRAY | VarEnum.VT_INT: // fall through
                case VarEnum.VT_ARRAY | VarEnum.VT_I4: return typeof(Int32[]);
                case VarEnum.VT_ARRAY | VarEnum.VT_I8: return typeof(Int64[]);
                case VarEnum.VT_ARRAY | VarEnum.VT_R4: return typeof(float[]);
                case VarEnum.VT_ARRAY | VarEnum.VT_R8: return typeof(double[]);
                case VarEnum.VT_ARRAY | VarEnum.VT_UI1: return typeof(byte[]);
                case VarEnum.VT_ARRAY | VarEnum.VT_UI2: return typeof(ushort[]);
                case VarEnum.VT_ARRAY | VarEnum.VT_UINT: // fall through
                case VarEnum.VT_ARRAY | VarEnum.VT_UI4: return typeof(UInt32[]);
                case VarEnum.VT_ARRAY | VarEnum.VT_UI8: return typeof(UInt64[]);
                default:
                    // Any other code, such as VT_VARIANT, yields object, or object[] when the
                    // array bit is set. So ToVarEnum(typeof(object[])) round-trips to object[].
                    if ((varEnum & VarEnum.VT_ARRAY) == VarEnum.VT_ARRAY)
                        return typeof(object[]);
                    return typeof(object);
            }
        }

        #endregion

        #region Helpers
        #region Assets
        
        /// <summary>
        /// Decides whether a default UOM may accompany a value of this type. Null counts as
        /// allowed. Numeric types defer to AFSupport.IsNumeric, and arrays are checked by element
        /// type, recursively.
        /// </summary>
        internal static bool TypeSupportsUOM(Type type)
        {
            if (type == null)
                return true;

            if (AFSupport.IsNumeric(type))
                return true;

            if (type.IsArray)
            {
                Type elementType = type.GetElementType();
                // We can't tell if it is allowed or not when check object, so assume yes.
                if (elementType == typeof(object) || TypeSupportsUOM(elementType))
                    return true;
            }
            // Everything else, such as string, bool or DateTime, is rejected. The Type setter then
            // refuses such a type while a default UOM is set.
            return false;
        }

        /// <summary>
        /// TypeCode counterpart of TypeSupportsUOM. Only the ten integer and floating-point codes
        /// listed pass, so Decimal, Boolean and Char return false.
        /// </summary>
        internal static bool TypeCodeSupportsUOM(TypeCode tc)
        {
            bool isNumeric = false;
            switch (tc)
            {
                case TypeCode.SByte:
                case TypeCode.Byte:
                case TypeCode.Int16:
                case TypeCode.UInt16:
                case TypeCode.Int32:
                case TypeCode.UInt32:
                case TypeCode.Int64:
                case TypeCode.UInt64:
                case TypeCode.Single:
                case TypeCode.Double:
                    isNumeric = true;
                    break;
            }
            return isNumeric;
        }

        /// <summary>
        /// Helper to convert a string to a value.
        /// </summary>
        /// <param name="system">AFSystem</param>
        /// <param name="valueType">The type of the attribute</param>
        /// <param name="culture">CultureInfo</param>
        /// <param name="newValue">Newly set value, input/output.  Will be updated if non-double version of value.</param>
        /// <param name="specifiedUOM">UOM parsed if specified.</param>
        /// <returns>True if value was converted, false otherwise.</returns>
        internal static bool ConvertStringValue(PISystem system, Type valueType, System.Globalization.CultureInfo culture, ref object newValue, ref UOM specifiedUOM)
        {
            // Only strings headed for a type that can carry a unit are parsed. Any other value
            // leaves newValue untouched and returns false, so the caller passes it on unchanged.
            if (TypeSupportsUOM(valueType) == false || !(newValue is string))
                return false;

            if (system == null)
            {
                // When no system is given, the default PISystem supplies the UOM database. If
                // there is no default either, no conversion is attempted.
                system = new PISystems().DefaultPISystem;
            }
            if (system == null)
                return false;

            return DoConvertStringValue(system, culture, ref newValue, ref specifiedUOM);
        }

        /// <summary>
        /// Same as the Type overload, but the unit check goes through TypeCodeSupportsUOM.
        /// </summary>
        internal static bool ConvertStringValue(PISystem system, TypeCode valueTypeCode, System.Globalization.CultureInfo culture, ref object newValue, ref UOM specifiedUOM)
        {
            if (TypeCodeSupportsUOM(valueTypeCode) == false || !(newValue is string))
                return false;

            if (system == null)
            {
                system = new PISystems().DefaultPISystem;
            }
            if (system == null)
                return false;

            return DoConvertStringValue(system, culture, ref newValue, ref specifiedUOM);
        }

        private static bool DoConvertStringValue(PISystem system, System.Globalization.CultureInfo culture, ref object newValue, ref UOM specifiedUOM)
        {
            // Is the value string in a valid UOM format (#uom or #)
            // Test to see if we can coerce a string into a double
            string strValue = newValue as string;
            double uomValue;
            UOM strUOM;
            // First asks UOM.ConvertString to split the text into a number and an optional unit.
            // On success both ref arguments are replaced, so the caller sees a double and the
            // parsed UOM.
            if (UOM.ConvertString(system.UOMDatabase, strValue, culture, out uomValue, out strUOM))
            {
                newValue = uomValue;
                specifiedUOM = strUOM;
                return true;
            }
            else if (specifiedUOM != null)
            {
                // When the text is not in unit form but the caller already has a UOM, the whole
                // string must parse as a double in the given culture. A failure becomes an
                // InvalidCastException that names the value and the unit.
                try
                {
                    newValue = System.Convert.ToDouble(strValue, culture);
                    return true;
                }
                catch (Exception ex)
                {
                    throw new InvalidCastException(AFSupport.FormatString(Resources.ERR_CONVERT_TODOUBLE, newValue, specifiedUOM), ex);
                }
            }
            // Returns false with no UOM and no unit-form match, leaving the string for
            // ConvertValue to handle.
            return false;
        }

        /// <summary>
        /// Wraps the value and its source unit in an AFMeasurement, then lets AFValueConverter
        /// change both type and unit. The final flag is true only when a target UOM is supplied.
        /// </summary>
        internal static object ConvertValue(object orgValue, UOM orgUOM, Type attributeValueType, object attributeValueTypeQualifier, UOM desiredUOM, System.Globalization.CultureInfo culture)
        {
            AFMeasurement measurement = AFMeasurementFactory.Create(orgValue, orgUOM);
            AFMeasurement afValue = AFValueConverter.ConvertTypeAndUom(measurement, attributeValueType, attributeValueTypeQualifier, desiredUOM, culture, (desiredUOM != null));
            return afValue.ObjectValue;
        }
        #endregion
        #endregion

        #region IComparable<AFAttributeTemplate> Members

        int IComparable<AFAttributeTemplate>.CompareTo(AFAttributeTemplate other)
        {
            // Orders by name, case-insensitively in the current culture. Any template sorts after
            // null.
            return other == null ? 1 : String.Compare(Name, other.Name, StringComparison.CurrentCultureIgnoreCase);
        }

        #endregion

        #region static search methods

        /// <summary>
        /// Search the database for an AFAttributeTemplate.
        /// If not found then null is returned.
        /// </summary>
        public static AFAttributeTemplate FindAttributeTemplate(string path, AFObject relativeFrom)
        {
            // A null relativeFrom is allowed, and the path is then resolved on its own; a deleted
            // relativeFrom is rejected by CheckNullOrDeleted.
            if (relativeFrom != null)
            {
                CheckNullOrDeleted("relativeFrom", relativeFrom);
            }
            if (path == null)
            {
                path = String.Empty;
            }

            try
            {
                // Parsing is the first step. Any exception thrown here or during the search is
                // caught below, traced, and turned into a null result.
                var pathObj = AFPath.Parse(path, relativeFrom, default(AFTime?), false, false, AFIdentity.AttributeTemplate);
                AFPath templatePathObj = null;
                AFNamedCollectionList<AFAttributeTemplate> attrTemplateList = null;
                var relativeTemplate = relativeFrom as AFElementTemplate;
                // The base-template retry applies only to a relative path from an element template
                // that has a base template. A path starting with \\ is absolute and is resolved
                // once.
                if (relativeTemplate != null && relativeTemplate.BaseTemplate != null && !path.StartsWith(@"\\", StringComparison.OrdinalIgnoreCase))
                { // We need to verify that the attribute we find belongs in the template list if a path was given
                    attrTemplateList = relativeTemplate.GetAllAttributeTemplates();
                    templatePathObj = AFPath.CopyPath(pathObj);
                }

                AFAttributeTemplate attrTemplate;
                int retTries = 0; // insurance against possible cyclical inheritance relationship
                AFElementTemplate currentTemplate = relativeTemplate;
                do
                {
                    // An element template found at the path stands in for its default attribute
                    // template.
                    AFObject obj = AFPath.FindObject(pathObj, null);
                    attrTemplate = obj as AFAttributeTemplate;
                    if (attrTemplate == null)
                    {
                        var elemTemplate = obj as AFElementTemplate;
                        if (elemTemplate != null) // take the default attribute for a AFElementTemplate object
                            attrTemplate = elemTemplate.FindDefaultAttribute();
                    }
                    // With no template list to verify against, the first result is final. The
                    // retry counter also caps the walk at 1000 base templates.
                    if (attrTemplateList == null || retTries >= 1000) break; // this is the normal path that we'll always take unless we need to retry
                    // The match counts only if its top-level ancestor is among the templates the
                    // derived element template exposes; otherwise the search moves to the next
                    // base template.
                    if (!IsAttributeInList(attrTemplateList, attrTemplate))
                        attrTemplate = null; //not found, so we have to search

                    if (attrTemplate == null)
                    {
                        // Stops at the end of the base chain, or when the chain leads back to the
                        // starting template. Otherwise the original parsed path is copied and
                        // re-rooted at this base template.
                        currentTemplate = currentTemplate.BaseTemplate; //go to the next base template
                        if (currentTemplate == null || currentTemplate == relativeTemplate) break; // exit the loop since we went to the end of the base stack
                        pathObj = AFPath.CopyPath(templatePathObj);
                        pathObj.RelativeFrom = currentTemplate;
                        retTries++;
                    }
                } while (attrTemplate == null);
                return attrTemplate;
            }
            catch (Exception e)
            {
                if (AFETWTrace.IsErrorEnabled)
                    AFETWTrace.WriteError(e);
            }

            // Reached only after an exception. Failed lookups inside the loop return null through
            // attrTemplate instead.
            return null;
        }

        /// <summary>
        /// Search an AFElementTemplate for an AFAttributeTemplate that has the same id.
        /// If not found then null is returned.
        /// </summary>
        public static AFAttributeTemplate FindAttributeTemplate(AFElementTemplate template, Guid id)
        {
            // Public entry point; the internal overload skips the null check.
            if (template == null) throw new ArgumentNullException("template");
            return FindAttributeTemplate(template.AttributeTemplates, id);
        }

        /// <summary>
        /// Search an AFElementTemplate for an AFAttributeTemplate that has the same id.
        /// If not found then null is returned.
        /// </summary>
        internal static AFAttributeTemplate FindAttributeTemplate(AFElementTemplate template, Guid id, bool inLoad)
        {
            // inLoad is passed through to GetAttributeTemplates, so during a load the collection
            // is read as it currently stands.
            return FindAttributeTemplate(template.GetAttributeTemplates(inLoad), id);
        }

        /// <summary>
        /// Depth-first search: a direct ID match in this collection is returned as is, and
        /// otherwise each template with children is searched in turn.
        /// </summary>
        private static AFAttributeTemplate FindAttributeTemplate(AFAttributeTemplates attributeTemplates, Guid id)
        {
            AFAttributeTemplate attrTemplate = attributeTemplates[id];
            if (attrTemplate != null) return attrTemplate;

            // Search AttributeTemplates.AttributeTemplates for the specified attribute
            foreach (var attr in attributeTemplates)
            {
                if (attr.HasChildren)
                {
                    attrTemplate = FindAttributeTemplate(attr.AttributeTemplates, id);

                    if (attrTemplate != null)
                        return attrTemplate.IsDeleted ? null : attrTemplate;
                }
            }
            return null;
        }

        /// <summary>
        /// Search the database for all AFAttributeTemplates that match the path.
        /// Returns null if no attributes are found.
        /// </summary>
        public static System.Collections.Generic.IList<AFAttributeTemplate> FindAttributeTemplates(string path, AFObject relativeFrom)
        {
            // Same argument handling as FindAttributeTemplate. The path is parsed for
            // AFIdentity.Attribute so that it may match more than one item.
            if (relativeFrom != null)
            {
                CheckNullOrDeleted("relativeFrom", relativeFrom);
            }
            if (path == null)
            {
                path = String.Empty;
            }

            // AFIdentity.Attribute: we want all attributes -- both templates and real element attributes
            var pathObj = AFPath.Parse(path, relativeFrom, default(AFTime?), false, true, AFIdentity.Attribute);
            // Same base-template retry setup as FindAttributeTemplate. Here every template in the
            // base chain adds its matches, rather than the search stopping at the first hit.
            AFPath templatePathObj = null;
            AFNamedCollectionList<AFAttributeTemplate> attrTemplateList = null;
            var relativeTemplate = relativeFrom as AFElementTemplate;
            if (relativeTemplate != null && relativeTemplate.BaseTemplate != null && !path.StartsWith(@"\\", StringComparison.OrdinalIgnoreCase))
            { // We need to verify that the attribute we find belongs in the template list if a path was given
                attrTemplateList = relativeTemplate.GetAllAttributeTemplates();
                templatePathObj = AFPath.CopyPath(pathObj);
            }

            // Stays null if no item is ever found. If items are found but all are filtered out,
            // the method returns an empty list instead.
            System.Collections.Generic.List<AFAttributeTemplate> attrTemplateResults = null;
            int retTries = 0; // insurance against possible cyclical inheritance relationship
            AFElementTemplate currentTemplate = relativeTemplate;
            while (true)
            {
                // The results are read from pathObj.FoundItems rather than from the return value.
                AFPath.FindObject(pathObj, null);
                if (pathObj.FoundItems != null && pathObj.FoundItems.Count > 0)
                {
                    if (attrTemplateResults == null)
                        attrTemplateResults = new System.Collections.Generic.List<AFAttributeTemplate>(pathObj.FoundItems.Count);
                    foreach (var obj in pathObj.FoundItems)
                    {
                        var itmp = obj as AFAttributeTemplate;
                        if (itmp == null)
                        {
                            var elemTemplate = obj as AFElementTemplate;
                            if (elemTemplate != null) // take the default attribute for a AFElementTemplate object
                                itmp = elemTemplate.FindDefaultAttribute();
                        }
                        if (attrTemplateList != null) // this is the normal path that we'll always take unless we need to retry
                        {
                            if (!IsAttributeInList(attrTemplateList, itmp))
                                itmp = null; //not found, so we have to search
                        }
                        if (itmp != null)
                            attrTemplateResults.Add(itmp);
                    }
                }
                // Unlike the single-result search, this loop continues down the whole base chain
                // even after some matches, so results from several base templates accumulate.
                if (attrTemplateList == null || retTries >= 1000) break; // Will exit immediately unless we had to track attr from template
                currentTemplate = currentTemplate.BaseTemplate; //go to the next base template
                if (currentTemplate == null || currentTemplate == relativeTemplate) break; // exit the loop since we went to the end of the base stack
                pathObj = AFPath.CopyPath(templatePathObj);
                pathObj.RelativeFrom = currentTemplate;
                retTries++;
            }
            return attrTemplateResults;
        }
        #endregion

        #region AFAttribute implementation

        /// <summary>
        /// A template has no template of its own, so this is always null through the interface.
        /// </summary>
        AFAttributeTemplate IAFAttribute.Template { get { return null; } }

        IAFAttribute IAFAttribute.Parent
        {
            get { return this.Parent as IAFAttribute; }
        }

        /// <summary>
        /// Templates are never dynamic.
        /// </summary>
        bool IAFAttribute.IsDynamic
        {
            get { return false; }
        }

        /// <summary>
        /// Exposes the child templates as the generic attribute collection; reading it creates the
        /// sub-collection if needed.
        /// </summary>
        IAFNamedCollection<IAFAttribute> IAFAttribute.Attributes
        {
            get { return AttributeTemplates; }
        }

        IAFAttribute IAFAttribute.GetAttributeByTrait(AFAttributeTrait trait)
        {
            return GetAttributeTemplateByTrait(trait);
        }

        IList<IAFAttribute> IAFAttribute.GetAttributesByTrait(ICollection<AFAttributeTrait> traits)
        {
            // GetAttributeTemplatesByTrait builds a List, so the cast succeeds and each entry is
            // converted to IAFAttribute.
            return (GetAttributeTemplatesByTrait(traits) as List<AFAttributeTemplate>)?
                .ConvertAll<IAFAttribute>(delegate(AFAttributeTemplate template)
                {
                    return template;
                });
        }
        #endregion

        #region Public properties

        /// <summary>
        /// Gets or sets the name of the AFAttributeTemplate.
        /// </summary>
        public string Name
        {
            [DebuggerStepThrough]
            get { return MyName; }
            set { MyName = value; }
        }

        /// <summary>
        /// Gets or sets a description of the AFAttributeTemplate.
        /// </summary>
        public string Description
        {
            // Returns an empty string, never null, via NonNullString.
            [DebuggerStepThrough]
            get { return NonNullString(_description); }
            set
            {
                // The setters share one pattern: return early when nothing changes, validate, open
                // event collection with InitEventItems, check the object out, assign, and hand the
                // flag to RaiseEventItems in finally so events are raised even when an assignment
                // throws.
                if (Description != value)
                {
                    ValidateDescription(value);
                    bool raiseEvents = this.InitEventItems();
                    try
                    {
                        AutoCheckOut(null);
                        _description = value;
                    }
                    finally
                    {
                        RaiseEventItems(raiseEvents);
                    }
                }
            }
        }

        /// <summary>
        /// Reached through the owning element template; null for a template not yet attached to
        /// one.
        /// </summary>
        public AFDatabase Database
        {
            [DebuggerStepThrough]
            get
            {
                if (ElementTemplate == null)
                    return null;
                return ElementTemplate.Database;
            }
        }

        /// <summary>
        /// Gets the AFElementTemplate that contains the AFAttributeTemplate object
        /// </summary>
        public AFElementTemplate ElementTemplate
        {
            get { return _elementTemplate; }
        }

        /// <summary>
        /// The parent template is the owner of the AFAttributeTemplates collection this template
        /// sits in. A top-level template's collection belongs to the element template, so its owner
        /// is not an attribute template.
        /// </summary>
        public AFAttributeTemplate Parent
        {
            [DebuggerStepThrough]
            get
            {
                AFAttributeTemplates itt = ParentCollection<AFAttributeTemplates>();
                if (itt != null)
                    return itt.Parent;
                return null;
            }
        }

        /// <summary>
        /// Gets or sets the trait that defines an attribute's behavior.
        /// Can be null for non-standard traits that have not been created yet.
        /// </summary>
        public AFAttributeTrait Trait
        {
            [DebuggerStepThrough]
            get { return _trait; }
            set
            {
                // Validation happens before check-out, so an invalid trait throws without altering
                // anything.
                if (Trait != value)
                {
                    AFAttributeTrait.CheckIfSetTraitValid(value, this);
                    bool raiseEvents = this.InitEventItems();
                    try
                    {
                        AutoCheckOut(null);
                        // When one trait replaces another, the properties are first reset by
                        // applying the null trait, and only then are the new trait's rules
                        // applied.
                        if (value != null && Trait != null)
                        { // reset the properties to their x trait defaults
                            AFAttributeTrait.UpdateAttribute(null, this);
                            _trait = null;
                        }
                        AFAttributeTrait.UpdateAttribute(value, this);
                        _trait = value;
                        // Dropping the child collection lets it be rebuilt with the IsReadOnly
                        // setting for the new trait.
                        _attributeTemplates = null;
                        if (value != null)
                        {    // Don't allow the UOM string to be saved
                            // Traits that require string values clear the default UOM, since a
                            // unit is meaningless for strings.
                            if (value.RequireString)
                                DefaultUOMID = Guid.Empty;
                            // The new trait may have changed Type, so the default value is
                            // converted to match.
                            CoerceValueToType();
                        }
                    }
                    finally
                    {
                        RaiseEventItems(raiseEvents);
                    }
                }
            }
        }

        /// <summary>
        /// The number of digits to use when displaying the value.
        /// Use the default value of -5 if the object does not support DisplayDigits.
        /// </summary>
        public int DisplayDigits
        {
            get
            {
                // When the trait disallows display digits, the value comes from the parent
                // template, or -5 with no parent, and the local field is ignored.
                if (!(Trait?.AllowDisplayDigits ?? true))
                    return Parent?.DisplayDigits ?? -5;
                return _displayDigits;
            }
            set
            {
                if (DisplayDigits != value)
                {
                    // The range is checked before events start; the trait is checked afterwards,
                    // inside the event scope.
                    AFAttribute.CheckDisplayDigitsRange(value);
                    var raiseEvents = this.InitEventItems();
                    try
                    {
                        AFAttributeTrait.CheckIfSetDisplayDigitsValid(Trait, this);
                        AutoCheckOut(null);
                        _displayDigits = value;
                    }
                    finally
                    {
                        RaiseEventItems(raiseEvents);
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets whether or not this is a configuration item.
        /// Configuration items are attributes that are typically constant across elements
        /// and that specify how an equipment or process needs to be configured.
        /// </summary>
        public bool IsConfigurationItem
        {
            [DebuggerStepThrough]
            get { return _isConfigurationItem; }
            set
            {
                // Stored as is; assigning a data reference plug-in later resets it to false.
                if (IsConfigurationItem != value)
                {
                    bool raiseEvents = this.InitEventItems();
                    try
                    {
                        AutoCheckOut(null);
                        _isConfigurationItem = value;
                    }
                    finally
                    {
                        RaiseEventItems(raiseEvents);
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets whether or not the attribute is hidden.
        /// Hidden attributes are not displayed on most client screens.
        /// This is typically used on attributes that are used for data references in other
        /// attributes, but collapses the number of attributes displayed on most client screens.
        /// </summary>
        public bool IsHidden
        {
            [DebuggerStepThrough]
            get { return _isHidden; }
            set
            {
                if (IsHidden != value)
                {
                    // A template cannot be unhidden while its parent is hidden, so a hidden parent
                    // keeps the whole subtree hidden.
                    if (value == false && Parent != null && Parent.IsHidden == true)
                        throw new InvalidOperationException(AFSupport.FormatString(Resources.ERR_CANNOT_CHANGE_ISHIDDEN, FriendlyName(true, false)));

                    bool raiseEvents = this.InitEventItems();
                    try
                    {
                        AutoCheckOut(null);
                        // The value is pushed down the whole subtree, so hiding a parent hides
                        // every descendant.
                        SetIsHidden(value);
                    }
                    finally
                    {
                        RaiseEventItems(raiseEvents);
                    }
                }
            }
        }

        /// <summary>
        /// Recursive helper that sets the flag without check-out or validation. The public setter
        /// wraps it once for the whole subtree.
        /// </summary>
        private void SetIsHidden(bool value)
        {
            _isHidden = value;

            if (Parent != null)
            {
                // Each nested template reports a sub-object change against its parent's ID, so the
                // parent's change tracking records the child change.
                AddSubObjectChangedEvent(AFChangeAction.SubObjectChange, Identity, ID, Parent.ID);
            }

            if (this.HasChildren)
            {
                // Uses HasChildren first so that a template without children does not create its
                // collection just to find it empty.
                for (int i = 0; i < AttributeTemplates.Count; i++)
                {
                    this.AttributeTemplates[i].SetIsHidden(value);
                }
            }
        }

        public bool IsExcluded
        {
            [DebuggerStepThrough]
            get { return _isExcluded; }
            set
            {
                if (IsExcluded != value)
                {
                    // Same parent rule as IsHidden: a template cannot be un-excluded under an
                    // excluded parent.
                    if (value == false && Parent != null && Parent.IsExcluded == true)
                        throw new InvalidOperationException(AFSupport.FormatString(Resources.ERR_CANNOT_CHANGE_ISEXCLUDED, FriendlyName(true, false)));

                    bool raiseEvents = this.InitEventItems();
                    try
                    {
                        AutoCheckOut(null);
                        SetIsExcluded(value);

                        // When attached to a database, the database is told about the change so
                        // that new elements pick up the setting. The early return still runs the
                        // finally block and raises events.
                        var db = Database;
                        if (db == null)
                            return;
                        db.UpdateIsExcludedForNewElements(this);
                    }
                    finally
                    {
                        RaiseEventItems(raiseEvents);
                    }
                }
            }
        }

        /// <summary>
        /// Recursive helper mirroring SetIsHidden for the excluded flag.
        /// </summary>
        private void SetIsExcluded(bool value)
        {
            _isExcluded = value;

            if (Parent != null)
            {
                AddSubObjectChangedEvent(AFChangeAction.SubObjectChange, Identity, ID, Parent.ID);
            }

            if (this.HasChildren)
            {
                for (int i = 0; i < AttributeTemplates.Count; i++)
                {
                    this.AttributeTemplates[i].SetIsExcluded(value);
                }
            }
        }

        /// <summary>
        /// Gets or sets whether to index collected values.
        /// </summary>
        /// <remarks>This is used by Asset analytics.</remarks>
        public bool IsIndexed
        {
            [DebuggerStepThrough]
            get { return _isIndexed; }
            set
            {
                if (IsIndexed != value)
                {
                    bool raiseEvents = this.InitEventItems();
                    try
                    {
                        AutoCheckOut(null);
                        _isIndexed = value;
                    }
                    finally
                    {
                        RaiseEventItems(raiseEvents);
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets whether or not this attribute is a value set manually through the Explorer.
        /// Attributes that are set to manual data entry will display in the Attributes tab in the
        /// Explorer.  If the AFAttributeTemplate.DataReference is non-null 
        /// (commonly referred to as the "Can Edit Template Value" check box) then
        /// the attribute will also diplay in the Element cards.
        /// </summary>
        public bool IsManualDataEntry
        {
            [DebuggerStepThrough]
            get { return _isManualDataEntry; }
            set
            {
                if (IsManualDataEntry != value)
                {
                    bool raiseEvents = this.InitEventItems();
                    try
                    {
                        AutoCheckOut(null);
                        _isManualDataEntry = value;
                    }
                    finally
                    {
                        RaiseEventItems(raiseEvents);
                    }
                }
            }
        }

        /// <summary>
        /// The type of the attribute to look at and modify.
        /// This represents the actual type of the values that can be stored in the attribute
        /// rather than the type as the source or target of an interface.
        /// For example:
        /// 
        /// PI Point interface has types of "System.Double", "System.Int32", "System.String", "Digital:Xxxxx"
        /// where Xxxxx can be one of the DigitalStates.  Or "AFEnum", "AFEnumList"
        /// where AFEnum and AFEnumList refer to the EnumerationSet and Values property of the value
        /// dictionary part of the AFAttribute type qualifier (qv).  
        /// </summary>
        public Type Type
        {
            [DebuggerStepThrough]
            get
            {
                // Traits override the stored type: an inherited type comes from the parent
                // template (null without one), and a string-only trait always reports string.
                if (Trait != null)
                {
                    if (Trait.IsTypeInherited)
                        return Parent?.Type;
                    if (Trait.RequireString)
                        return typeof(string);
                }

                // Lazy deserialization. A template whose raw bytes are null is typed as object,
                // and UpdateHeaderImplementation clears the cache so new bytes are read again.
                if (_valueType == null)
                {
                    if (_rawType == null)
                        _valueType = typeof(object);
                    else
                        _valueType = AFSerialize.BinaryTypeDeserialize(_rawType);
                }
                return _valueType;
            }
            set
            {
                if (Type != value)
                {
                    // Null is rejected; object is the way to express an untyped attribute.
                    if (value == null)
                        throw new ArgumentNullException(XML_TYPE_COL);

                    AFAttributeTrait.CheckIfSetTypeValid(Trait, this, value);

                    // An existing default UOM limits the new type to one that supports units.
                    if (DefaultUOM != null)
                    {
                        if (TypeSupportsUOM(value) == false)
                            throw new ArgumentException(AFSupport.FormatString(Resources.ERR_INVALID_TYPE_FOR_UOM, FriendlyName(true, false), value.Name));
                    }

                    // The type must serialize, since it is stored on the server as bytes produced
                    // by BinaryTypeSerialize.
                    if (!AFSerialize.IsTypeSerializable(value))
                    {
                        throw new ArgumentException(AFSupport.FormatString(Resources.ERR_TYPE_ISNOT_SERIALIZABLE, FriendlyName(true, false), value.Name));
                    }

                    // Reject any type that is derived from Exception (or Exception itself), since these sometimes contain a reference
                    // to the System.Delegate, which is not serializable.
                    if (value == typeof(Exception) || value.IsSubclassOf(typeof(Exception)))
                    {
                        throw new ArgumentException(AFSupport.FormatString(Resources.ERR_TYPE_EXCEPTION_ISNOT_SUPPORTED, FriendlyName(true, false)));
                    }

                    bool raiseEvents = this.InitEventItems();
                    try
                    {
                        AutoCheckOut(null);
                        SetType(value);
                        // Changing to object needs no coercion, since object can hold any existing
                        // value.
                        if (value != typeof(object))
                            CoerceValueToType();
                    }
                    finally
                    {
                        RaiseEventItems(raiseEvents);
                    }
                }
            }
        }
        
        /// <summary>
        /// Sets the type without validation or events; used by the setter, by SetDefaultUOM through
        /// the setter, and by SetTypeQualifier.
        /// </summary>
        internal void SetType(Type value)
        {
            if (value == typeof(object))
            {
                _rawType = null;
                _valueType = typeof(object);
            }
            else
            {
                // Whether the invariant serialization form is used depends on the PISystem. The
                // result is checked by ValidateSerializedByteArray before it is stored.
                var serializedType = AFSerialize.BinaryTypeSerialize(value, PISystem.SupportsInvariantTypeSerialize(this.PISystem));
                AFObject.ValidateSerializedByteArray(XML_TYPE_COL, value.ToString(), serializedType);
                _rawType = serializedType;
                _valueType = value;
                // A qualifier survives a type change only when the new type is AFEnumerationValue
                // or AFEnumerationValue[] and the qualifier is an AFEnumerationSet; any other
                // pairing clears it.
                if (TypeQualifier != null && ((value != typeof(AFEnumerationValue) && value != typeof(AFEnumerationValue[])) || TypeQualifier.GetType() != typeof(AFEnumerationSet)))
                    SetTypeQualifier(null);   // remove type qualifier unless the type is an enum with an enumeration set
            }
        }

        /// <summary>
        /// Gets or sets the type qualifier of the attribute to look at and modify.
        /// This is used with the AFAttributTemplate.Type property to represent
        /// the actual values that can be stored in the attribute and for plugins
        /// to communicate information about the AFAttributeTemplate.Type property.
        /// See the AFAttributeTemplate.Type property for more information.
        /// </summary>
        public object TypeQualifier
        {
            get
            {
                // Same trait overrides as Type: an inherited qualifier comes from the parent, and
                // string-only traits have none.
                if (Trait != null)
                {
                    if (Trait.IsTypeInherited)
                        return Parent?.TypeQualifier;
                    if (Trait.RequireString)
                        return null;
                }

                if (_valueTypeQualifier == null)
                {
                    if (_rawTypeQualifier != null)
                        _valueTypeQualifier = AFSerialize.BinaryValueDeserialize(_rawTypeQualifier, Database);
                }
                // A qualifier object that has since been deleted reads as null, but the cached
                // reference is kept.
                var afObject = _valueTypeQualifier as AFObject;
                if (afObject != null && afObject.IsDeleted)
                    return null;
                return _valueTypeQualifier;
            }
            set
            {
                if (TypeQualifier != value)
                {
                    bool raiseEvents = this.InitEventItems();
                    try
                    {
                        // The trait check runs inside the event scope, so RaiseEventItems still
                        // runs if it throws.
                        AFAttributeTrait.CheckIfSetTypeQualifierValid(Trait, this);
                        AutoCheckOut(null);
                        SetTypeQualifier(value);
                    }
                    finally
                    {
                        RaiseEventItems(raiseEvents);
                    }
                }
            }
        }

        /// <summary>
        /// Stores the qualifier in both serialized and live form. It is also called with null from
        /// SetType and during import.
        /// </summary>
        internal void SetTypeQualifier(object value)
        {
            if (value == null)
            {
                _rawTypeQualifier = null;
                _valueTypeQualifier = null;
            }
            else
            {
                var serializedValue = AFSerialize.BinaryValueSerialize(value);
                AFObject.ValidateSerializedByteArray(XML_TYPEQUALIFIER_COL, value.ToString(), serializedValue);
                _rawTypeQualifier = serializedValue;
                _valueTypeQualifier = value;
                // Assigning an enumeration set switches the type to AFEnumerationValue unless the
                // type is already string, short, int, long or an enumeration-value array. SetType
                // then keeps the set, because type and qualifier now match.
                if (value.GetType() == typeof(AFEnumerationSet)    // if type qualifier becomes an enum, set type to enum value
                    && Type != typeof(string) && Type != typeof(short) && Type != typeof(int) && Type != typeof(long) && Type != typeof(AFEnumerationValue[]))
                    SetType(typeof(AFEnumerationValue));
            }
        }

        public UOM DefaultUOM
        {
            get
            {
                // An inherited unit comes from the parent template, or is null without one.
                if (Trait?.IsUOMInherited ?? false)
                    return Parent?.DefaultUOM;
                if (_defaultUOMorID == null)
                    return null;
                UOM uom = _defaultUOMorID as UOM;
                // A deleted UOM is replaced by its ID, so a later UOM with that ID in the database
                // can be found again.
                if (uom != null && uom.IsDeleted)
                {
                    _defaultUOMorID = uom.ID;
                    uom = null;
                }
                if (uom != null)
                    return uom;
                // An unresolved Guid is looked up in the system's UOM database, and the UOM found
                // replaces the Guid for later reads. A Guid that cannot be resolved returns null
                // but stays stored.
                if (_defaultUOMorID is Guid)
                {
                    Guid guidval = (Guid)_defaultUOMorID;
                    if (guidval != Guid.Empty && this.PISystem != null && this.PISystem.UOMDatabase != null)
                    {
                        uom = this.PISystem.UOMDatabase.UOMs[guidval];
                        if (uom != null)
                            _defaultUOMorID = uom;
                        return uom;
                    }
                }
                return null;
            }
            set
            {
                if (DefaultUOM != value)
                {
                    bool raiseEvents = this.InitEventItems();
                    try
                    {
                        // The trait decides whether a unit may be set on this template at all.
                        AFAttributeTrait.CheckIfSetUOMValid(Trait, this, value);
                        AutoCheckOut(null);
                        SetDefaultUOM(value);
                    }
                    finally
                    {
                        RaiseEventItems(raiseEvents);
                    }
                }
            }
        }

        /// <summary>
        /// Assigning a unit to a type that cannot carry one changes the type to double through the
        /// public Type setter, which also coerces the default value.
        /// </summary>
        internal void SetDefaultUOM(UOM value)
        {
            if (value != null && TypeSupportsUOM(this.Type) == false)
                this.Type = typeof(double);
            _defaultUOMorID = value;
        }

        /// <summary>
        /// Gets the Default UOM mapping to the UOM Group of PISystem.UOMDatabase.DefaultUOMGroup.
        /// </summary>
        /// <remarks>Read only property.</remarks>
        public UOM DisplayUOM
        {
            // Maps the default unit into the default UOM group. GetGroupMapping receives null, and
            // without a default unit the result is null.
            get { return DefaultUOM?.GetGroupMapping(null); }
        }

        /// <summary>
        /// Gets all the categories this object falls into as a comma-delimited string.
        /// </summary>
        public string CategoriesString
        {
            // Comma-delimited list built from the Categories collection.
            get { return AFCategory.BuildCategoryString(this.Categories); }
        }

        /// <summary>
        /// Gets a collection of categories that the object is a member of.
        /// </summary>
        public AFCategories Categories
        {
            get { return _categories; }
        }

        /// <summary>
        /// Gets whether the AFAttributeTemplate has derived AFAttributeTemplate objcts.
        /// </summary>
        public bool HasChildren
        {
            // Reads the field first, so asking does not create the child collection.
            get { return _attributeTemplates != null && AttributeTemplates.Count > 0; }
        }

        /// <summary>
        /// Gets the collection of AFAttributeTemplate objects that are derived from this AFAttributeTemplate.
        /// </summary>
        public AFAttributeTemplates AttributeTemplates
        {
            [DebuggerStepThrough]
            get
            {
                // First access creates the collection; from then on HasChildren can report true.
                if (null == _attributeTemplates)
                {
                    CreateAttributeTemplateSubCollection();
                }
                return _attributeTemplates;
            }
        }

        /// <summary>
        /// Gets the object containing the configuration details for how to collect values.
        /// Returns null if there is no data reference for the attribute
        /// or if the object cannot be created (for example, the data reference plugin is missing).
        /// </summary>
        public AFDataReference DataReference
        {
            get
            {
                // Double-checked: a quick read without the lock, then a second check under
                // lock(this) before anything is built.
                AFDataReference temp = _dataReference;
                if (temp == null)
                {
                    bool raiseEvents = false;
                    try
                    {
                        lock (this)
                        {
                            // StartLoadingDataReference fails when this thread is already building
                            // the reference. The lock is re-entrant, so without the flag a nested
                            // read would try to build it again.
                            if (_dataReference == null && StartLoadingDataReference())
                            {
                                raiseEvents = this.InitEventItems();
                                try
                                {
                                    // With a registered plug-in, the plug-in builds the instance
                                    // from the stored config string.
                                    if (DataReferencePlugIn != null)
                                        _dataReference = DataReferencePlugIn.CreateDataReferenceInstance(this, PlugInConfigString);
                                    else if (IsPlugInDefined == true)
                                    {
                                        // If a plug-in ID is recorded but the plug-in cannot be
                                        // found, a stub stands in and carries an unknown-plug-in
                                        // message naming the ID.
                                        _dataReference = new AFDataReferenceStub(Resources.MSG_UNKNOWN, AFSupport.FormatString(Resources.ERR_UNKNOWN_PLUGIN, PlugInID));
                                        if (_dataReference != null)
                                            _dataReference.Initialize(this, null, DataReferencePlugIn, ID, PlugInConfigString);
                                    }
                                }
                                finally { FinishLoadingDataReference(); }
                            }

                            temp = _dataReference;
                        }
                    }
                    finally
                    {
                        // Events are raised after the lock is released; raiseEvents stays false
                        // when no build took place.
                        RaiseEventItems(raiseEvents);
                    }
                }
                return temp;
            }
        }

        /// <summary>
        /// Gets or sets the data reference plug-in used to collect values for the attribute.
        /// </summary>
        public AFPlugIn DataReferencePlugIn
        {
            [DebuggerStepThrough]
            get
            {
                bool raiseEvents = false;
                try
                {
                    lock (this)
                    {
                        // Before the reference is loaded, the plug-in is looked up by ID in the
                        // system's data reference plug-ins; afterwards it is read from the
                        // reference itself. Without an ID or a system the result is null.
                        raiseEvents = this.InitEventItems();
                        if (IsPlugInDefined && this.PISystem != null)
                        {
                            if (_dataReference == null)
                                return this.PISystem.DataReferencePlugIns[_dataReferenceID];
                            return _dataReference.PlugIn;
                        }
                    }
                }
                finally
                {
                    RaiseEventItems(raiseEvents);
                }
                return null;
            }
            set
            {
                if (DataReferencePlugIn != value)
                {
                    // Only plug-ins whose identity is PlugInDataReference are accepted; null
                    // clears the data reference.
                    if (value != null && value.Identity != AFIdentity.PlugInDataReference)
                        throw new ArgumentException(AFSupport.FormatString(Resources.ERR_SETTING_DATAREFERENCEPLUGIN, FriendlyName(true, false), value));

                    bool raiseEvents = this.InitEventItems();
                    try
                    {
                        AutoCheckOut(null);
                        // The old reference is marked deleted and dropped so that the
                        // DataReference getter builds a new one for the new plug-in.
                        if (_dataReference != null)
                        {
                            _dataReference.IsDeleted = true;
                            _dataReference = null;
                        }
                        if (value != null)
                        {
                            _dataReferenceID = value.ID;
                            // An attribute with a data reference is never a configuration item, so
                            // this flag is cleared.
                            _isConfigurationItem = false;
                            // Indexing survives only when the system supports event frame
                            // attribute value capture and the owning element template's instance
                            // type is an event frame, transfer or case. For example, an attribute
                            // on an ordinary element template loses IsIndexed.
                            if (this.PISystem == null || !this.PISystem.Supports(PISystemFeatures.EFAttributeValueCapture) || ElementTemplate == null ||
                                (ElementTemplate.InstanceType != typeof(AFEventFrame) && ElementTemplate.InstanceType != typeof(AFTransfer) && ElementTemplate.InstanceType != typeof(AFCase)))
                                _isIndexed = false;
                            // A detached template adopts the plug-in's system, so that later UOM
                            // and plug-in lookups have a system to use.
                            if (this.PISystem == null && value.PISystem != null)
                                this.PISystem = value.PISystem;
                        }
                        else
                            _dataReferenceID = Guid.Empty;
                        // The old configuration string is dropped, since it belonged to the
                        // previous plug-in.
                        PlugInConfigString = null;
                    }
                    finally
                    {
                        RaiseEventItems(raiseEvents);
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets the configuration string of the data reference.
        /// </summary>
        public string ConfigString
        {
            [DebuggerStepThrough]
            get
            {
                // When no reference is loaded and no raw string is stored, reading DataReference
                // builds the reference so that its own config string can be returned. Otherwise
                // the raw string is used.
                if (_dataReference == null)
                {
                    if (PlugInConfigString == null && DataReference != null)
                        return NonNullString(DataReference.ConfigString);
                    return NonNullString(PlugInConfigString);
                }
                if (DataReference != null)
                    return NonNullString(DataReference.ConfigString);
                return String.Empty;
            }
            set
            {
                // With config string validation disabled, the raw string is stored without
                // building a data reference. Only an already loaded reference receives it, and any
                // error it throws is discarded so the stored string still stands.
                if (this.PISystem != null && !this.PISystem.ConfigStringValidationEnabled)
                {
                    if (value != PlugInConfigString)
                    {
                        // A non-empty string needs a plug-in; an empty or null string is accepted
                        // even without one.
                        if (PlugInID == Guid.Empty && !String.IsNullOrEmpty(value))
                            throw new InvalidOperationException(AFSupport.FormatString(Resources.ERR_DATAREFERENCE_NOT_DEFINE, XML_CONFIGSTRING_COL, FriendlyName(true, false)));

                        ValidateConfigString(value);
                        bool raiseEvents = this.InitEventItems();
                        try
                        {
                            AutoCheckOut(null);
                            PlugInConfigString = value;
                            if (_dataReference != null && _dataReference.StartInitializing() == true)
                            {
                                try
                                {
                                    _dataReference.ConfigString = _configString;
                                }
                                catch { }
                                finally { _dataReference.FinishInitializing(); }
                            }
                        }
                        finally
                        {
                            RaiseEventItems(raiseEvents);
                        }
                    }
                    return;
                }

                // With validation enabled, the string goes through the data reference, so a
                // template without one only accepts empty input.
                if (DataReference == null)
                {
                    if (!String.IsNullOrEmpty(value))
                        throw new InvalidOperationException(AFSupport.FormatString(Resources.ERR_DATAREFERENCE_NOT_DEFINE, XML_CONFIGSTRING_COL, FriendlyName(true, false)));
                    return;
                }

                // The data reference is told to change its own config string, and no check-out is
                // made here.
                if (DataReference.ConfigString != value)
                {
                    ValidateConfigString(value);
                    bool raiseEvents = this.InitEventItems();
                    try
                    {
                        DataReference.ConfigString = value;
                    }
                    finally
                    {
                        RaiseEventItems(raiseEvents);
                    }
                }
            }
        }

        /// <summary>
        /// Gets the default value of the attribute template in the desired UOM.
        /// </summary>
        public object GetValue(UOM desiredUOM)
        {
            // A null target unit means the default unit, so the value is returned without unit
            // conversion.
            if (desiredUOM == null)
                desiredUOM = DefaultUOM;
            return ConvertValue(Value, DefaultUOM, Type, TypeQualifier, desiredUOM, System.Globalization.CultureInfo.CurrentCulture);
        }

        /// <summary>
        /// Sets the default value of the attribute template, converting from the specified UOM.
        /// </summary>
        public void SetValue(object newValue, UOM specifiedUOM)
        {
            // Null is allowed only for reference types; a double template, for example, rejects
            // null.
            if (newValue == null && Type.IsValueType)
                throw new ArgumentNullException("newValue", AFSupport.FormatString(Resources.ERR_CANNOT_SET_TO_NULL, FriendlyName(true, false)));
            // An AFValue is only stored as the value itself when the type is object or AFValue.
            if (newValue is AFValue && Type != typeof(object) && Type != typeof(AFValue))
                throw new ArgumentException(AFSupport.FormatString(Resources.ERR_CANNOT_SET_TO_AFVALUE, FriendlyName(true, false)), "newValue");

            // Lets a file value record this template as its owner before the value is assigned.
            AFFile.UpdateOwner(this, newValue, dcServerCommon.dcFunctionType.fileupload);
            bool raiseEvents = this.InitEventItems();
            try
            {
                // If the template has no unit yet, it adopts the caller's unit, which may also
                // switch Type to double through SetDefaultUOM.
                if (DefaultUOM == null && specifiedUOM != null)
                    DefaultUOM = specifiedUOM;
                // Strings are parsed first. A unit found in the text becomes the default unit when
                // none exists, and the text is replaced by its numeric value.
                if (ConvertStringValue(this.PISystem, Type, System.Globalization.CultureInfo.CurrentCulture, ref newValue, ref specifiedUOM) && DefaultUOM == null && specifiedUOM != null)
                    DefaultUOM = specifiedUOM;

                // The value is converted to the template's type and from the specified unit to the
                // default unit before it is compared or stored.
                object convertedValue = ConvertValue(newValue, specifiedUOM, Type, TypeQualifier, DefaultUOM, System.Globalization.CultureInfo.CurrentCulture);
                bool changed = true;
                try
                {
                    // A stored Exception always counts as a change, and an exception thrown by
                    // Equals leaves changed true, so the new value is written.
                    changed = Value is Exception || !Object.Equals(Value, convertedValue);
                }
                catch { }
                if (changed)
                {
                    AutoCheckOut(null);
                    _attrValue = convertedValue;
                }
            }
            finally
            {
                RaiseEventItems(raiseEvents);
            }
        }

        /// <summary>
        /// Returns the first child attribute template with the specified trait, or null.
        /// </summary>
        public AFAttributeTemplate GetAttributeTemplateByTrait(AFAttributeTrait trait)
        {
            // Null is rejected; a template without children returns null without creating the
            // collection.
            if (trait == null)
                throw new ArgumentNullException("trait");
            if (HasChildren)
            {
                foreach (var attrTemplate in AttributeTemplates)
                {
                    if (trait.Equals(attrTemplate.Trait))
                        return attrTemplate;
                }
            }
            return null;
        }

        /// <summary>
        /// Returns the child attribute templates whose trait is one of the specified traits.
        /// </summary>
        public IList<AFAttributeTemplate> GetAttributeTemplatesByTrait(ICollection<AFAttributeTrait> traits)
        {
            // Returns an empty list, never null, when nothing matches; children without a trait
            // are skipped.
            if (traits == null)
                throw new ArgumentNullException("traits");
            var results = new List<AFAttributeTemplate>();
            if (traits.Count > 0 && HasChildren)
            {
                foreach (var attrTemplate in AttributeTemplates)
                {
                    if (attrTemplate.Trait != null && traits.Contains(attrTemplate.Trait))
                        results.Add(attrTemplate);
                }
            }
            return results;
        }

        /// <summary>
        /// Kept for compatibility: it converts to and from Type through the variant code mapping.
        /// Setting VT_I4, for example, sets Type to int.
        /// </summary>
        [Browsable(false)]
        [Obsolete("This has been replaced with the 'Type' property.")]
        public VarEnum ValueType
        {
            [DebuggerStepThrough]
            get { return ToVarEnum(Type); }
            [DebuggerStepThrough]
            set { Type = FromVarEnum(value); }
        }

        /// <summary>
        /// True once a plug-in ID is recorded, even if that plug-in is not installed.
        /// </summary>
        private bool IsPlugInDefined
        {
            [DebuggerStepThrough]
            get { return (PlugInID != Guid.Empty); }
        }

        internal Guid PlugInID
        {
            [DebuggerStepThrough]
            get { return _dataReferenceID; }
        }

        internal string PlugInConfigString
        {
            [DebuggerStepThrough]
            get { return _configString; }
            [DebuggerStepThrough]
            set { _configString = value; }
        }

        /// <summary>
        /// Built lazily and then reused; keys are XML column names and values are CSV headers.
        /// ValueType maps to itself, so it keeps the same header in CSV.
        /// </summary>
        private static StringDictionary CsvColumnDictionary
        {
            get {
                if (_csvColNameDictionary == null)
                {
                    _csvColNameDictionary = new StringDictionary();
                    _csvColNameDictionary.Add(XML_DESCRIPTION_COL, CSV_DESCRIPTION_COL);
                    _csvColNameDictionary.Add(XML_ISHIDDEN_COL, CSV_ISHIDDEN_COL);
                    _csvColNameDictionary.Add(XML_ISMANUALDATAENTRY_COL, CSV_ISMANUALDATAENTRY_COL);
                    _csvColNameDictionary.Add(XML_ISCONFIGURATIONITEM_COL, CSV_ISCONFIGURATIONITEM_COL);
                    _csvColNameDictionary.Add(XML_ISEXCLUDED_COL, CSV_ISEXCLUDED_COL);
                    _csvColNameDictionary.Add(XML_INDEXVALUE_COL, CSV_INDEXVALUE_COL);
                    _csvColNameDictionary.Add(XML_VALUE_TYPE_COL, XML_VALUE_TYPE_COL);
                    _csvColNameDictionary.Add(XML_TRAIT_COL, CSV_TRAIT_COL);
                    _csvColNameDictionary.Add(XML_DEFAULTUOM_COL, CSV_DEFAULTUOM_COL);
                    _csvColNameDictionary.Add(XML_TYPE_COL, CSV_TYPE_COL);
                    _csvColNameDictionary.Add(XML_TYPEQUALIFIER_COL, CSV_TYPEQUALIFIER_COL);
                    _csvColNameDictionary.Add(XML_VALUE_COL, CSV_VALUE_COL);
                    _csvColNameDictionary.Add(XML_DATAREFERENCE_COL, CSV_DATAREFERENCE_COL);
                    _csvColNameDictionary.Add(XML_CONFIGSTRING_COL, CSV_CONFIGSTRING_COL);
                    _csvColNameDictionary.Add(XML_DISPLAYDIGITS_COL, CSV_DISPLAYDIGITS_COL);
                }
                return _csvColNameDictionary;
            }
        }

		/// <summary>
        /// Gets a list of csv columns.
        /// </summary>
        internal static AFCsvColumns GetCsvColumns()
        {
            // Starts from the standard columns, adds one column per template property in a fixed
            // order, and tags the set with this type.
            AFCsvColumns columns = GetStandardCsvColumns(true);
            if (columns == null) columns = new AFCsvColumns();
            if (columns != null)
            {
	            columns.Add(new AFCsvColumn(false, "Attribute", CSV_NEW_PARENT_COL, Resources.CSVCOL_DESC_NEWPARENT, typeof(AFAttributeTemplate), typeof(string)));
                columns.Add(new AFCsvColumn(false, "Attribute", CSV_DESCRIPTION_COL, Resources.CSVCOL_DESC_DESCRIPTION, typeof(AFAttributeTemplate), typeof(string)));
                columns.Add(new AFCsvColumn(false, "Attribute", CSV_CATEGORIES_COL, Resources.CSVCOL_DESC_CATEGORIES, typeof(AFAttributeTemplate), typeof(AFCategories)));
                columns.Add(new AFCsvColumn(false, "Attribute", CSV_ISHIDDEN_COL, Resources.CSVCOL_DESC_ATTRTEMPL_ISHIDDEN, typeof(AFAttributeTemplate), typeof(Boolean)));
                columns.Add(new AFCsvColumn(false, "Attribute", CSV_ISMANUALDATAENTRY_COL, Resources.CSVCOL_DESC_ATTRTEMPL_ISMANUALDATAENTRY, typeof(AFAttributeTemplate), typeof(Boolean)));
                columns.Add(new AFCsvColumn(false, "Attribute", CSV_TRAIT_COL, Resources.CSVCOL_DESC_ATTRIBUTE_TEMPLATE_TRAIT, typeof(AFAttribute), typeof(AFAttributeTrait)));
                columns.Add(new AFCsvColumn(false, "Attribute", CSV_ISCONFIGURATIONITEM_COL, Resources.CSVCOL_DESC_ATTRTEMPL_ISCONFIGITEM, typeof(AFAttributeTemplate), typeof(Boolean)));
                columns.Add(new AFCsvColumn(false, "Attribute", CSV_ISEXCLUDED_COL, Resources.CSVCOL_DESC_ATTRTEMPL_ISEXCLUDED, typeof(AFAttributeTemplate), typeof(Boolean)));
                columns.Add(new AFCsvColumn(false, "Attribute", CSV_INDEXVALUE_COL, Resources.CSVCOL_DESC_ATTRTEMPL_INDEXVALUE, typeof(AFAttributeTemplate), typeof(Boolean)));
                columns.Add(new AFCsvColumn(false, "Attribute", CSV_DEFAULTUOM_COL, Resources.CSVCOL_DESC_ATTRTEMPL_DEFAULTUOM, typeof(AFAttributeTemplate), typeof(UOM)));
                columns.Add(new AFCsvColumn(false, "Attribute", CSV_TYPE_COL, Resources.CSVCOL_DESC_ATTRTEMPL_DATATYPE, typeof(AFAttributeTemplate), typeof(Type)));
                columns.Add(new AFCsvColumn(false, "Attribute", CSV_TYPEQUALIFIER_COL, Resources.CSVCOL_DESC_ATTRTEMPL_TYPEQUALIFIER, typeof(AFAttributeTemplate), typeof(object)));
                columns.Add(new AFCsvColumn(false, "Attribute", CSV_VALUE_COL, Resources.CSVCOL_DESC_ATTRTEMPL_DEFAULTVALUE, typeof(AFAttributeTemplate), typeof(object)));
                columns.Add(new AFCsvColumn(false, "Attribute", CSV_DATAREFERENCE_COL, Resources.CSVCOL_DESC_ATTRTEMPL_DATAREFERENCE, typeof(AFAttributeTemplate), typeof(AFDataReference)));
                columns.Add(new AFCsvColumn(false, "Attribute", CSV_CONFIGSTRING_COL, Resources.CSVCOL_DESC_ATTRTEMPL_CONFIGSTRING, typeof(AFAttributeTemplate), typeof(string)));
                columns.Add(new AFCsvColumn(false, "Attribute", CSV_DISPLAYDIGITS_COL, Resources.CSVCOL_DESC_ATTRTEMPL_DISPLAYDIGITS, typeof(AFAttributeTemplate), typeof(Int32)));

                columns.SetType(typeof(AFAttributeTemplate));
            }
            return columns;
        }
        #endregion

        #region Methods

        /// <summary>
        /// Walks up through Parent; true if possibleParent is any ancestor, not only the direct
        /// parent. A null argument returns false.
        /// </summary>
        private bool IsChildOf(AFAttributeTemplate possibleParent)
        {
            var testParent = Parent;
            while (testParent != null)
            {
                if (testParent == possibleParent)
                    return true;
                testParent = testParent.Parent;
            }
            return false;
        }

        /// <summary>
        /// Returns, as a string, the full name of the AFAttributeTemplate relative to the
        /// specified AFObject object.  The full name will contain the names of all parent
        /// objects up to but not including the specified AFObject.
        /// </summary>
        /// <param name="encodeType">Specifies how the name should be encoded.</param>
        /// <param name="relativeTo">
        ///     The AFObject object from which the name is to be constructed,
        ///     or null to construct name back to the AFDatabase object.
        /// </param>
        internal override string FullPathName(AFEncodeType encodeType, AFObject relativeTo, bool inLoad, bool checkInverseRelativity, Stack<AFObject> recurseList)
        {
            // Only friendly names are customized; every other encoding is handled by the base
            // class.
            if (encodeType == AFEncodeType.FriendlyName)
            {
                var relToAttrTemplate = relativeTo as AFAttributeTemplate;
                if (relativeTo != null && (relativeTo == this.ElementTemplate || this.IsChildOf(relToAttrTemplate)))
                {
                    // Relative to the owning element template or an ancestor template, the short
                    // path is enough, shown with the identity label.
                    return CurrentCultureFormat(Resources.FMT_FRIENDLY_NAME, this.IdentityString, FullPathName(AFEncodeType.ShortName, relativeTo, inLoad, checkInverseRelativity, recurseList));
                }
                if (this != relativeTo)
                {
                    // Attribute name embedded in parent template
                    if (relativeTo == null || relToAttrTemplate == null || relToAttrTemplate.Parent != this)
                    {
                        // Otherwise the name is given as this template's short path within its
                        // element template, followed by the element template's own friendly path.
                        // This is skipped when relativeTo is this template or its direct child.
                        return CurrentCultureFormat(Resources.FMT_PATH_In,
                            CurrentCultureFormat(Resources.FMT_FRIENDLY_NAME, this.IdentityString, this.FullPathName(AFEncodeType.ShortName, this.ElementTemplate, inLoad, checkInverseRelativity, recurseList)),
                            this.ElementTemplate.FullPathName(encodeType, relativeTo, inLoad, checkInverseRelativity, recurseList));
                    }
                }
            }
            return base.FullPathName(encodeType, relativeTo, inLoad, checkInverseRelativity, recurseList);
        }

        protected override void ValidateNameInParentCollection(string newName)
        {
            // Names must be unique within the sibling collection, checked against the parent
            // AFAttributeTemplates.
            ValidateName<AFAttributeTemplate>(ParentCollection<AFAttributeTemplates>(), newName, "name");
        }

        protected override void ChangeItemName(string oldName, string newName, bool force, bool inLoad)
        {
            AFAttributeTemplates itt = ParentCollection<AFAttributeTemplates>();
            // Updates the sibling collection's name index so lookups by the new name succeed.
            if (itt != null)
                itt.ChangeItemName(this, newName);

            // In a notification template, the content entry keyed by this template's ID carries
            // the same name, so it is renamed as well.
            AFNotificationTemplate notTemplate = ElementTemplate as AFNotificationTemplate;
            if (notTemplate != null)
            {
                AFNotificationContent content = notTemplate.GetContent(ID);
                if (content != null)
                    content.SetMyName(newName, force, false, inLoad);
            }
        }
        #endregion

        #region AFObject implementation

        internal override void UpdateObjectAndChildren(AFObject.UpdateObjectAction action, bool newValue = false)
        {
            base.UpdateObjectAndChildren(action, newValue);

            // The child templates receive the same update action, but only if their collection
            // exists.
            if (_attributeTemplates != null)
            {
                _attributeTemplates.UpdateObjectAndChildren(action, newValue);
            }
        }

        internal override AFIdentity StorageForIdentity
        {
            get { return AFIdentity.AttributeTemplate; }
        }

        internal sealed override AFName StorageForName { get; set; }
        internal override bool StorageForIsDeleted { get; set; }
        internal override AFBasicSecurityRights StorageForBasicSecurityRights { get; set; }

        /// <summary>
        /// Serializes the raw fields into a dcAttributeTemplate and appends it to the owning
        /// element template's list. Child templates then add themselves to the same list through
        /// their own GetChanges calls.
        /// </summary>
        internal override sealed void GetChanges(IdcObjectData changes, IdcObjectHeader header, AFCollection parentCollection = null, int idx = 0)
        {
            dcAttributeTemplate dcObject = new dcAttributeTemplate();
            base.GetChanges(changes, dcObject, parentCollection, idx);
            dcObject.Description = _description;
            if (Parent != null)
            {
                dcObject.ParentID = Parent.ID;
            }
            dcObject.IsConfigurationItem = _isConfigurationItem;
            dcObject.IsHidden = _isHidden;
            dcObject.IsExcluded = _isExcluded;
            dcObject.IsIndexed = _isIndexed;
            dcObject.IsManualDataEntry = _isManualDataEntry;
            dcObject.TraitID = TraitID;
            // RawType and RawTypeQualifier resolve trait inheritance, so an inherited template
            // sends its parent's bytes.
            dcObject.ValueType = RawType;
            dcObject.ValueTypeQualifier = RawTypeQualifier;
            dcObject.DefaultUOMID = DefaultUOMID;
            // DisplayDigits is left unset when it still holds the -5 default.
            if (_displayDigits != -5)
                dcObject.DisplayDigits = _displayDigits;
            dcObject.DataReferenceID = _dataReferenceID;
            dcObject.ConfigString = _configString;

            var dcElemTemplate = changes as dcElementTemplate; //since we are an attribute of a template
            // Deleted templates send only their header, without categories, children or value.
            if (!IsDeleted)
            {
                _categories.GetChanges(changes, dcObject);
                if (_attributeTemplates != null)
                    _attributeTemplates.GetChanges(changes, dcObject);
                if (_attrValue != null)
                    AFValue.SetValueToDCValue(this, _attrValue, dcObject);

                dcObject.AttributeCategories = dcObject.AttributeCategoryList.ToArray();
            }
            dcElemTemplate.AttributeTemplateList.Add(dcObject);
        }

        internal override bool UpdateHeaderImplementation(IdcObjectData data, IdcObjectHeader header)
        {
            // Copies every server field that differs into this object and marks the result as
            // changed through AFObject.SetBool for each one; the return value tells the caller
            // whether anything changed.
            var retVal = base.UpdateHeaderImplementation(data, header);
            dcAttributeTemplate dcObject = header as dcAttributeTemplate;
            if (dcObject != null)
            {
                if (!AFSupport.StringCompare(_description, dcObject.Description, true))
                {
                    AFObject.SetBool(ref retVal);
                    _description = dcObject.Description;
                }
                if (_isConfigurationItem != dcObject.IsConfigurationItem)
                {
                    AFObject.SetBool(ref retVal);
                    _isConfigurationItem = dcObject.IsConfigurationItem;
                }
                if (_isHidden != dcObject.IsHidden)
                {
                    AFObject.SetBool(ref retVal);
                    _isHidden = dcObject.IsHidden;
                }
                if (_isExcluded != dcObject.IsExcluded)
                {
                    AFObject.SetBool(ref retVal);
                    _isExcluded = dcObject.IsExcluded;
                }
                if (_isIndexed != dcObject.IsIndexed)
                {
                    AFObject.SetBool(ref retVal);
                    _isIndexed = dcObject.IsIndexed;
                }
                if (_isManualDataEntry != dcObject.IsManualDataEntry)
                {
                    AFObject.SetBool(ref retVal);
                    _isManualDataEntry = dcObject.IsManualDataEntry;
                }
                if (TraitID != dcObject.TraitID)
                {
                    AFObject.SetBool(ref retVal);
                    // A new trait also resets the child collection's IsReadOnly flag, mirroring
                    // CreateAttributeTemplateSubCollection.
                    _trait = AFAttributeTrait.FindTrait(dcObject.TraitID);
                    if (_attributeTemplates != null)    // synchronize IsReadOnly with Trait
                        _attributeTemplates.IsReadOnly = (TraitID != OSIsoft.AF.Service.dcAttributeTrait.None);
                }
                if (!AFSupport.ArrayCompare(_rawType, dcObject.ValueType))
                {
                    AFObject.SetBool(ref retVal);
                    // The deserialized caches are cleared so that the Type and TypeQualifier
                    // getters decode the new bytes on next access.
                    _valueType = null;
                    _rawType = dcObject.ValueType;
                }
                if (!AFSupport.ArrayCompare(_rawTypeQualifier, dcObject.ValueTypeQualifier))
                {
                    AFObject.SetBool(ref retVal);
                    _valueTypeQualifier = null;
                    _rawTypeQualifier = dcObject.ValueTypeQualifier;
                }
                if (DefaultUOMID != dcObject.DefaultUOMID)
                {
                    AFObject.SetBool(ref retVal);
                    DefaultUOMID = dcObject.DefaultUOMID;
                }

                // A missing value from the server maps back to -5, the local "not set" value.
                int displaydigits = dcObject.DisplayDigits != null ? dcObject.DisplayDigits.Value : -5;
                if (_displayDigits != displaydigits)
                {
                    AFObject.SetBool(ref retVal);
                    _displayDigits = displaydigits;
                }

                // Taken under the same lock as the DataReference getter, so that a reference being
                // built does not race with this replacement.
                lock (this)
                {
                    // Need to nullify data reference, so we always reload latest.
                    if (_dataReferenceID != dcObject.DataReferenceID)
                    {
                        AFObject.SetBool(ref retVal);
                        if (_dataReference != null)
                        {
                            _dataReference.IsDeleted = true;
                            _dataReference = null;
                        }
                        _dataReferenceID = dcObject.DataReferenceID;
                    }
                    if (!AFSupport.StringCompare(_configString, dcObject.ConfigString, true))
                    {
                        AFObject.SetBool(ref retVal);
                        _configString = dcObject.ConfigString;
                        // A loaded reference is re-initialized with the new string, and exceptions
                        // from it are discarded.
                        if (_dataReference != null && _dataReference.StartInitializing() == true)
                        {
                            try
                            {
                                _dataReference.ConfigString = _configString;
                            }
                            catch { }
                            finally { _dataReference.FinishInitializing(); }
                        }
                    }
                }
                object newData;
                try
                {
                    // The final flag asks for delayed reading when no value is held yet or the
                    // held value is still delayed.
                    newData = AFValue.GetValueFromDCValue(this, AFTime.MaxValue, data as IdcAFFileData, dcObject, (_attrValue == null || _attrValue is AFValue.AFValueDelayed));
                }
                catch (Exception e)
                {
                    // A read failure is stored as the Exception itself, and the SetValue and Value
                    // paths carry it as the value.
                    newData = e;
                }
                if (!Object.Equals(_attrValue, newData))
                {
                    AFObject.SetBool(ref retVal);
                    _attrValue = newData;
                }
            }
            return retVal;
        }

        internal override bool UpdateData(IdcObjectData data, IdcObjectHeader header, bool raiseEvents, bool inLoad)
        {
            var retVal = base.UpdateData(data, header, raiseEvents, inLoad);
            // Makes sure the categories collection exists before it is loaded below.
            CreateSubCollections();

            var dcElemTemplate = data as dcElementTemplate;
            var dcObject = header as dcAttributeTemplate;
            // One load mode, built from the event and in-load flags, is used for both categories
            // and child templates.
            var loadMode = AFCollection.AddRaiseEventsAndInLoad(AFCollectionMode.Full, raiseEvents, inLoad);

            // update the AFCategories collection (i.e. "_categories")
            if (_categories.Load(data, dcObject.AttributeCategories, loadMode) == true)
            {
                AFObject.SetBool(ref retVal);
            }

            // Need to create a TemplateAttribute sub-collection when pulling down report templates, 
            //  so that we can retrieve our templates.
            if (_attributeTemplates != null || dcElemTemplate.AttributeTemplateDict.ContainsKey(ID))
            {
                // make sure we have our attribute collection obj before trying to update it
                CreateAttributeTemplateSubCollection();

                // update the TemplateAttribute sub-collection
                if (_attributeTemplates.Load(data, dcElemTemplate.AttributeTemplateDict, this.ID, loadMode) == true)
                {
                    AFObject.SetBool(ref retVal);
                }
            }
            return retVal;
        }

        #endregion

        #region Raw type data

        /// <summary>
        /// Raw bytes for GetChanges; an inherited-type trait substitutes the parent's raw type, and
        /// a parent-less template sends null.
        /// </summary>
        byte[] RawType
        {
            get
            {
                if (Trait != null && Trait.IsTypeInherited)
                    return Parent?._rawType;
                return _rawType;
            }
        }

        byte[] RawTypeQualifier
        {
            get
            {
                if (Trait != null && Trait.IsTypeInherited)
                    return Parent?._rawTypeQualifier;
                return _rawTypeQualifier;
            }
        }

        #endregion

        #region Value Get and Set

        /// <summary>
        /// Gets the AFValue field of the attribute.
        /// </summary>
        object Value
        {
            get
            {
                // A delayed value is resolved on first read and the result replaces it, so later
                // reads skip the delay.
                AFValue.AFValueDelayed afvDly = _attrValue as AFValue.AFValueDelayed;
                if (afvDly != null)
                {
                    // updates the field
                    _attrValue = afvDly.Value;
                }

                // An inherited-type template with no stored value reports the default value for
                // its current type.
                if (_attrValue == null && Trait != null && Trait.IsTypeInherited)
                    return AFValue.DefaultValue(Type);
                return _attrValue;
            }
        }

        /// <summary>
        /// Converts a value to be the type specified by the type qualifier of the AFAttributeTemplate.
        /// </summary>
        void CoerceValueToType()
        {

            try
            {
                // With no value the type's default is stored. A value of a different runtime type
                // is converted, with no unit change and no culture given.
                if (Value == null || _attrValue == null)
                    _attrValue = AFValue.DefaultValue(Type);
                else if (Type != _attrValue.GetType())
                    _attrValue = ConvertValue(_attrValue, DefaultUOM, Type, TypeQualifier, null, null);
            }
            catch (Exception e)
            {
                if (AFETWTrace.IsErrorEnabled)
                    AFETWTrace.WriteError(e);
                // If conversion fails the error is traced and the default value replaces the old
                // one, so the template never keeps a value of the wrong type.
                _attrValue = AFValue.DefaultValue(Type);
            }
        }

        #endregion

        Guid DefaultUOMID
        {
            get
            {
                // Returns the ID that GetChanges sends, Guid.Empty meaning none. An inherited-unit
                // trait reports the parent's ID.
                if (Trait != null && Trait.IsUOMInherited)
                    return Parent?.DefaultUOMID ?? Guid.Empty;
                object data = _defaultUOMorID;
                if (data is Guid)
                    return (Guid)data;
                return (data as UOM)?.ID ?? Guid.Empty;
            }
            set
            {
                // Guid.Empty clears the unit. Any other ID replaces a resolved UOM with the bare
                // Guid, which DefaultUOM resolves again later.
                if (value == Guid.Empty)
                {
                    _defaultUOMorID = null;
                    return;
                }
                if (DefaultUOMID != value)
                {
                    _defaultUOMorID = value;
                }
            }
        }

        // determine if the template attribute is available within the element template
        // attribute list (i.e. "attrTempList" arg.)
        private static bool IsAttributeInList(AFNamedCollectionList<AFAttributeTemplate> attrList, AFAttributeTemplate attr)
        {
            // Walks up to the top-level ancestor and checks that one against the list. For
            // example, for a template C nested in B nested in A, only A is looked up.
            AFAttributeTemplate candidate = null;
            while (attr != null)
            {
                candidate = attr;
                attr = attr.Parent;
            }
            return (candidate != null && attrList.Contains(candidate));
        }

        /// <summary>
        /// Returns false if a build is already running on this object; otherwise it sets the flag,
        /// which FinishLoadingDataReference clears in a finally block.
        /// </summary>
        private bool StartLoadingDataReference()
        {
            if (_isLoadingDataRefernce == true)
                return false;
            _isLoadingDataRefernce = true;
            return true;
        }

        private void FinishLoadingDataReference()
        {
            _isLoadingDataRefernce = false;
        }

        internal override bool ExportBuildList(AFExportInfo exportInfo, bool includePeers, bool topLevelOnly)
        {
            // In a top-level pass with AllReferences, the child templates are gathered, along with
            // the enumeration set used as a qualifier for non-CSV exports.
            if (topLevelOnly && exportInfo.AllReferences)
            {
                // AttributeTemplates
                if (HasChildren)
                {
                    foreach (var attrTemplate in AttributeTemplates)
                    {
                        attrTemplate.ExportBuildList(exportInfo, true, topLevelOnly: true);
                    }
                }

                // type qualifier
                if (!exportInfo.UseCSV && TypeQualifier != null)
                {
                    var enumSet = TypeQualifier as AFEnumerationSet;
                    if (enumSet != null)
                        enumSet.ExportBuildList(exportInfo, false, topLevelOnly: true);
                }
            }
            // A top-level pass never adds this object itself; only a full pass delegates to the
            // base class.
            return !topLevelOnly && base.ExportBuildList(exportInfo, includePeers, topLevelOnly);
        }

        internal override void ExportCore(AFExportInfo exportInfo)
        {
            // Each property is written only when it differs from its default, unless DefaultValues
            // asks for every column. CSV column names come from CsvColumnDictionary, and for XML
            // the dictionary is null.
            base.ExportCore(exportInfo);

            bool exportDefaultValues = exportInfo.DefaultValues;
            StringDictionary colDictionary = null;
            if (exportInfo.UseCSV)
            {
                colDictionary = CsvColumnDictionary;
            }
            if (!String.IsNullOrEmpty(Description) || exportDefaultValues == true)
                exportInfo.ExportStringValue(AFCsvColumn.GetColumnName(colDictionary, CSV_DESCRIPTION_COL), Description);

            if (IsHidden == true || exportDefaultValues == true)
                exportInfo.WriteElementBoolean(AFCsvColumn.GetColumnName(colDictionary, XML_ISHIDDEN_COL), IsHidden);

            if (IsManualDataEntry == true || exportDefaultValues == true)
                exportInfo.WriteElementBoolean(AFCsvColumn.GetColumnName(colDictionary, XML_ISMANUALDATAENTRY_COL), IsManualDataEntry);

            if (IsConfigurationItem == true || exportDefaultValues == true)
                exportInfo.WriteElementBoolean(AFCsvColumn.GetColumnName(colDictionary, XML_ISCONFIGURATIONITEM_COL), IsConfigurationItem);

            if (IsExcluded == true || exportDefaultValues == true)
                exportInfo.WriteElementBoolean(AFCsvColumn.GetColumnName(colDictionary, XML_ISEXCLUDED_COL), IsExcluded);

            if (IsIndexed == true || exportDefaultValues == true)
                exportInfo.WriteElementBoolean(AFCsvColumn.GetColumnName(colDictionary, XML_INDEXVALUE_COL), IsIndexed);

            if (Trait != null)
                exportInfo.ExportStringValue(AFCsvColumn.GetColumnName(colDictionary, XML_TRAIT_COL), Trait.Abbreviation);
            else if (exportDefaultValues == true)
                exportInfo.ExportStringValue(AFCsvColumn.GetColumnName(colDictionary, XML_TRAIT_COL), String.Empty);

            // An inherited unit is written only with DefaultValues; otherwise the parent's export
            // already carries it.
            if (DefaultUOM != null && (exportDefaultValues == true || Trait?.IsUOMInherited != true))
                exportInfo.ExportStringValue(AFCsvColumn.GetColumnName(colDictionary, XML_DEFAULTUOM_COL), DefaultUOM.Abbreviation);
            else if (exportDefaultValues == true)
                exportInfo.ExportStringValue(AFCsvColumn.GetColumnName(colDictionary, XML_DEFAULTUOM_COL), String.Empty);

            // A set value is written when the type is not inherited or defaults are requested;
            // with DefaultValues the value is written even if it is -5.
            if (DisplayDigits != -5 && (exportDefaultValues == true || Trait?.IsTypeInherited != true))
                exportInfo.ExportStringValue(AFCsvColumn.GetColumnName(colDictionary, XML_DISPLAYDIGITS_COL), DisplayDigits.ToString(exportInfo.Culture));
            else if (exportDefaultValues == true)
                exportInfo.ExportStringValue(AFCsvColumn.GetColumnName(colDictionary, XML_DISPLAYDIGITS_COL), DisplayDigits.ToString(exportInfo.Culture));

            // The type is written unless it is inherited from the parent, in which case
            // DefaultValues is needed to force it.
            if (exportDefaultValues == true || Trait?.IsTypeInherited != true)
                exportInfo.ExportStringValue(AFCsvColumn.GetColumnName(colDictionary, XML_TYPE_COL), AFSerialize.PersistTypeToString(exportInfo, Type, null));

            string attrTypeQualifierStr = AFCsvColumn.GetColumnName(colDictionary, XML_TYPEQUALIFIER_COL);
            if (TypeQualifier != null && (exportDefaultValues == true || Trait?.IsTypeInherited != true))
            {
                // In CSV, an enumeration value type writes the set's ToString text, which the
                // import side wraps back into an EnumerationSets path.
                if (exportInfo.UseCSV && Type == typeof(AFEnumerationValue) && TypeQualifier is AFEnumerationSet)
                    exportInfo.ExportStringValue(attrTypeQualifierStr, TypeQualifier.ToString());
                else
                    exportInfo.WriteElementValue(attrTypeQualifierStr, null, TypeQualifier, this);
            }
            else if (exportDefaultValues == true)
                exportInfo.ExportStringValue(attrTypeQualifierStr, String.Empty);

            InternalExportValue(exportInfo, AFCsvColumn.GetColumnName(colDictionary, XML_VALUE_COL));


            if (DataReferencePlugIn != null)
                exportInfo.ExportStringValue(AFCsvColumn.GetColumnName(colDictionary, XML_DATAREFERENCE_COL), DataReferencePlugIn.Name);
            else if (exportDefaultValues == true)
                exportInfo.ExportStringValue(AFCsvColumn.GetColumnName(colDictionary, XML_DATAREFERENCE_COL), String.Empty);

            // Null means the config string column is left out; see InternalExportConfigString.
            string configStr = InternalExportConfigString(exportInfo);
            if (configStr != null)
                exportInfo.ExportStringValue(AFCsvColumn.GetColumnName(colDictionary, XML_CONFIGSTRING_COL), configStr);

            if (exportInfo.UseCSV)
            {
                // CSV rows also name the owning element template by path and ID. A nested
                // template's Name is its path within that template, which the bar-split in
                // ImportNodeUpdate reverses.
                AFElementTemplate elementTemplate = MyElementTemplate;
                if (elementTemplate != null && !elementTemplate.IsDeleted)
                {
                    exportInfo.ExportStringValue(CSV_PARENT_COL, elementTemplate.GetPath(AFEncodeType.ShortName, elementTemplate.Database));
                    exportInfo.ExportStringValue(CSV_PARENT_UNIQUEID_COL, XmlConvert.ToString(elementTemplate.ID));

                    AFAttributeTemplate parent = this.Parent;
                    if (parent != null && !parent.IsDeleted)
                        exportInfo.ExportStringValue("Name", GetPath(elementTemplate));
                    else
                        exportInfo.ExportStringValue("Name", Name);
                }

                exportInfo.ExportStringValue(CSV_IDENTITY_COL, Identity.ToString());
                exportInfo.ExportStringValue(CSV_CATEGORIES_COL, CategoriesString);
                exportInfo.ExportFinishCurrentLine(this);
            }
        }

        internal override void ExportChildren(AFExportInfo exportInfo)
        {
            base.ExportChildren(exportInfo);

            if (exportInfo.UseXML)
            {
                // In XML, category references are written in sorted order, so output is stable.
                foreach (var categoryReference in this.Categories.CopyToSortedArray())
                {
                    categoryReference.ExportReference(exportInfo);
                }
            }

            // Child templates are exported nested unless references are off or the export is flat.
            // In CSV this also needs the export to include attribute templates.
            if (!exportInfo.NoReferences && !exportInfo.Flat && HasChildren)
            {
                if (exportInfo.UseXML || exportInfo.UseCSV && exportInfo.IsExportingType(typeof(AFAttributeTemplate)))
                {
                    foreach (var attrTemplate in AttributeTemplates.CopyToSortedArray())
                    {
                        attrTemplate.Export(exportInfo);
                    }
                }
            }
        }

        /// <summary>
        /// Writes one transposed CSV cell, whose column is "|" plus this template's path in its
        /// element template. The cell holds either a "=" data reference expression or the default
        /// value.
        /// </summary>
        internal void ExportConfigOrValue(AFExportInfo exportInfo)
        {
            StringDictionary colDictionary = null;
            if (exportInfo.UseCSV)
            {
                colDictionary = CsvColumnDictionary;
            }
            string valueColumn = AFCsvColumn.GetColumnName(colDictionary, XML_VALUE_COL);

            if (exportInfo.UseCSV)
            {
                valueColumn = "|" + GetPath(ElementTemplate);
                var valueStr = String.Empty;
                var drplugin = DataReference;
                if (drplugin != null)
                {
                    string drcfg = InternalExportConfigString(exportInfo);
                    string plugInName = drplugin.Name;
                    // Builds "=" plus the plug-in name and "." plus the config string. For
                    // example, a plug-in named My.Ref with config abc gives "='My.Ref'.abc"; names
                    // with "." or ":" are quoted so they cannot be split there.
                    valueStr = "=";
                    // PI Point AF 2.0 style config string is always a UNC
                    if (plugInName.Equals("PI Point", StringComparison.OrdinalIgnoreCase) &&
                        drcfg != null && drcfg.StartsWith(@"\\", StringComparison.Ordinal))
                        valueStr += drcfg;
                    else
                    {
                        if (plugInName.Contains(".") || plugInName.Contains(":"))
                            plugInName = "'" + plugInName + "'";
                        valueStr += plugInName;
                        if (!String.IsNullOrEmpty(drcfg))
                            valueStr += "." + drcfg;
                    }
                    exportInfo.ExportStringValue(valueColumn, valueStr);
                } // no config string for value type exports
                else
                {
                    // Without a data reference the default value is written, with the transposed
                    // flag set only for that call.
                    exportInfo.IsTransposedValueExport = true;
                    try
                    {
                        InternalExportValue(exportInfo, valueColumn);
                    }
                    finally
                    {
                        exportInfo.IsTransposedValueExport = false;
                    }
                }
            }
        }

        internal string InternalExportConfigString(AFExportInfo exportInfo)
        {
            // Returns null when the column should be skipped. Simplified exports use the data
            // reference's ToString, or null without one; otherwise the raw string is used, then an
            // empty string when defaults are requested, else null.
            var exportDefaults = exportInfo != null ? exportInfo.DefaultValues : false;
            string configStr = String.Empty;

            if (exportInfo != null && exportInfo.SimplifiedConfigStrings)
            {
                AFDataReference drplugin = DataReference;
                if (drplugin != null)
                {
                    configStr = drplugin.ToString();
                }
                else
                {
                    configStr = null;
                }
            }
            else if (!String.IsNullOrEmpty(_configString))
                configStr = _configString;
            else if (!exportDefaults)
                configStr = null;

            return configStr;
        }

        internal void InternalExportValue(AFExportInfo exportInfo, string valueColumnName)
        {
            // A null value writes an empty cell only when DefaultValues is set.
            if (exportInfo != null)
            {
                var valueValue = Value;
                if (valueValue != null)
                {
                    // For XML and templates with a trait, a value whose runtime type differs from
                    // Type is converted first. If conversion throws or yields null, the original
                    // value is written instead.
                    if (exportInfo.UseXML && Trait != null && this.Type != valueValue.GetType()) // only do this for xml and for traits with non-string data
                    {
                        object expvalue = null;
                        try { expvalue = ConvertValue(valueValue, DefaultUOM, Type, TypeQualifier, null, null); }
                        catch (Exception e)
                        {
                            if (AFETWTrace.IsErrorEnabled)
                                AFETWTrace.WriteError(e);
                            expvalue = valueValue;
                        }
                        if (expvalue != null)
                            exportInfo.WriteElementValue(valueColumnName, null, expvalue, this);
                        else
                            exportInfo.WriteElementValue(valueColumnName, null, valueValue, this);
                    }
                    else
                        exportInfo.WriteElementValue(valueColumnName, null, valueValue, this);
                }
                else if (exportInfo.DefaultValues == true)
                    exportInfo.ExportStringValue(valueColumnName, String.Empty);
            }
        }

        #region Import

        /// <summary>
        /// Applies imported column values in a fixed order. The trait comes before unit and type,
        /// since it governs inheritance, and plug-in and config string come after the value.
        /// Several properties are re-applied at the end because earlier steps can reset them.
        /// </summary>
        internal override void ImportNodeUpdate(AFImportInfo importInfo, string newName, IDictionary nodeValues)
        {
            try
            {
                Type valueType = null;
                Object valueTypeQualifier = null;
                StringDictionary colDictionary = null;

                if (importInfo.UseCSV)
                    colDictionary = CsvColumnDictionary;

                // Only the text after the last bar becomes the name. For example, "Parent|Child"
                // gives "Child", while "Name|" with a trailing bar is kept whole.
                int barpos = newName.LastIndexOf('|');
                if (barpos >= 0 && barpos < newName.Length - 1) // find last bar if there and remove any parents in name
                    Name = newName.Substring(barpos + 1);
                else
                    Name = newName;

                string tempStr = nodeValues[AFCsvColumn.GetColumnName(colDictionary, CSV_DESCRIPTION_COL)] as string;
                if (tempStr != null)
                    Description = tempStr;

                tempStr = nodeValues[AFCsvColumn.GetColumnName(colDictionary, XML_TRAIT_COL)] as string;
                if (tempStr != null)
                {
                    AFAttributeTrait trait = AFAttributeTrait.FindAttributeTrait(tempStr);
                    // An unknown trait name is reported. If RaiseProgressEvent returns true the
                    // update stops; otherwise the trait is set to null and the import carries on.
                    // An empty string clears the trait.
                    if (trait == null && tempStr.Length > 0)
                    {
                        Exception ex = new InvalidOperationException(AFSupport.FormatString(Resources.ERR_IMPORT_TRAIT_NOT_FOUND, tempStr, this.FullPathName(AFEncodeType.Name, this.Database)));
                        if (importInfo.RaiseProgressEvent(this, ex, true)) return;
                    }
                    Trait = trait;
                }

                tempStr = nodeValues[AFCsvColumn.GetColumnName(colDictionary, XML_DEFAULTUOM_COL)] as string;
                // The unit is skipped when the trait inherits it from the parent; an unknown
                // abbreviation is reported the same way as an unknown trait.
                if (tempStr != null && (Trait == null || Trait.IsUOMInherited == false))
                {
                    UOM unit = this.PISystem.UOMDatabase.UOMs[tempStr];
                    if (unit == null && tempStr.Length > 0)
                    {
                        Exception ex = new InvalidOperationException(AFSupport.FormatString(Resources.ERR_IMPORT_UOM_NOT_FOUND, tempStr, this.FullPathName(AFEncodeType.Name, this.Database)));
                        if (importInfo.RaiseProgressEvent(this, ex, true)) return;
                    }
                    DefaultUOM = unit;
                }

                tempStr = nodeValues[AFCsvColumn.GetColumnName(colDictionary, XML_ISHIDDEN_COL)] as string;
                if (tempStr != null)
                    IsHidden = importInfo.ReadBoolean(tempStr);

                tempStr = nodeValues[AFCsvColumn.GetColumnName(colDictionary, XML_ISEXCLUDED_COL)] as string;
                if (tempStr != null)
                    IsExcluded = importInfo.ReadBoolean(tempStr);

                tempStr = nodeValues[AFCsvColumn.GetColumnName(colDictionary, XML_ISMANUALDATAENTRY_COL)] as string;
                if (tempStr != null)
                    IsManualDataEntry = importInfo.ReadBoolean(tempStr);

                tempStr = nodeValues[AFCsvColumn.GetColumnName(colDictionary, XML_ISCONFIGURATIONITEM_COL)] as string;
                if (tempStr != null)
                    IsConfigurationItem = importInfo.ReadBoolean(tempStr);

                tempStr = nodeValues[AFCsvColumn.GetColumnName(colDictionary, XML_INDEXVALUE_COL)] as string;
                if (tempStr != null)
                    IsIndexed = importInfo.ReadBoolean(tempStr);

                tempStr = nodeValues[AFCsvColumn.GetColumnName(colDictionary, XML_VALUE_TYPE_COL)] as string;
                if (tempStr != null)
                {
                    try
                    {
                        // The obsolete ValueType column holds a VarEnum name, parsed
                        // case-insensitively. The resulting type is remembered in valueType for
                        // re-application later.
                        ValueType = (VarEnum)Enum.Parse(typeof(VarEnum), tempStr, true);
                        valueType = Type;
                    }
                    catch (Exception e)
                    {
                        Exception ex = new ArgumentException(AFSupport.FormatString(Resources.ERR_IMPORT_VALUETYPE_ENUM_NOT_FOUND, tempStr, this.FullPathName(AFEncodeType.Name, this.Database)), e);
                        if (importInfo.RaiseProgressEvent(this, ex, true)) return;
                    }
                }

                tempStr = nodeValues[AFCsvColumn.GetColumnName(colDictionary, XML_TYPE_COL)] as string;
                // The raw Type column text is kept in valueStr and handed to InternalImportValue
                // as the type prefix for CSV values.
                string valueStr = tempStr;
                if (tempStr != null && (Trait == null || Trait.IsTypeInherited == false))
                {
                    try
                    {
                        valueType = AFSerialize.RestoreTypeFromString(tempStr);
                        Type = valueType;
                    }
                    catch (ArgumentException ae)
                    {
                        Exception ex = new ArgumentException(AFSupport.FormatString(Resources.ERR_IMPORT_TYPE_NOT_RECOGNIZED, tempStr, this.FullPathName(AFEncodeType.Name, this.Database)), ae);
                        if (importInfo.RaiseProgressEvent(this, ex, true)) return;
                        valueType = null;
                    }
                }

                tempStr = nodeValues[AFCsvColumn.GetColumnName(colDictionary, XML_TYPEQUALIFIER_COL)] as string;
                if (tempStr != null)
                {
                    if (Trait == null || Trait.IsTypeInherited == false)
                    {
                        try
                        {
                            // A CSV enumeration-set name is expanded into an object path. For
                            // example, "Units" becomes "AFObject EnumerationSets[Units]" before
                            // ReadValue resolves it.
                            if (importInfo.UseCSV && Type == typeof(AFEnumerationValue) && !string.IsNullOrEmpty(tempStr))
                            {
                                if (tempStr.IndexOf("EnumerationSets[", StringComparison.OrdinalIgnoreCase) < 0)
                                    tempStr = "EnumerationSets[" + tempStr + "]";
                                if (!tempStr.StartsWith("AFObject ", StringComparison.OrdinalIgnoreCase))
                                    tempStr = "AFObject " + tempStr;
                            }

                            if (importInfo.ReadValue(tempStr, this, false, XML_TYPEQUALIFIER_COL, out valueTypeQualifier))
                                TypeQualifier = valueTypeQualifier;
                        }
                        catch (ArgumentException ae)
                        {
                            Exception ex = new ArgumentException(AFSupport.FormatString(Resources.ERR_IMPORT_TYPEQUALIFIER_NOT_RECOGNIZED, tempStr, this.FullPathName(AFEncodeType.Name, this.Database)), ae);
                            if (importInfo.RaiseProgressEvent(this, ex, true)) return;
                        }
                    }
                }

                tempStr = nodeValues[AFCsvColumn.GetColumnName(colDictionary, XML_VALUE_COL)] as string;
                InternalImportValue(importInfo, valueStr, tempStr);

                tempStr = nodeValues[AFCsvColumn.GetColumnName(colDictionary, XML_DATAREFERENCE_COL)] as string;
                // Setting the plug-in clears IsConfigurationItem and the config string, so the
                // config string is read only afterwards.
                SetDataReferencePlugIn(importInfo, tempStr);

                if (DataReferencePlugIn != null)
                {
                    tempStr = nodeValues[AFCsvColumn.GetColumnName(colDictionary, XML_CONFIGSTRING_COL)] as string;
                    SetConfigString(importInfo, tempStr);
                }

                // Read a second time because assigning a data reference plug-in above reset the
                // flag.
                tempStr = nodeValues[AFCsvColumn.GetColumnName(colDictionary, XML_ISCONFIGURATIONITEM_COL)] as string;
                if (tempStr != null)
                    IsConfigurationItem = importInfo.ReadBoolean(tempStr);

                // Earlier steps such as adopting a unit can switch Type to double, so the imported
                // type is restored here.
                if (valueType != null && valueType != Type)
                    Type = valueType;

                // Re-applied after the type, because SetType clears a qualifier that does not
                // match the new type.
                if (valueTypeQualifier != null && valueTypeQualifier != TypeQualifier)
                    TypeQualifier = valueTypeQualifier;

                tempStr = nodeValues[AFCsvColumn.GetColumnName(colDictionary, XML_DISPLAYDIGITS_COL)] as string;
                if (!String.IsNullOrEmpty(tempStr))
                    DisplayDigits = importInfo.ReadInteger(tempStr);

                if (importInfo.UseCSV)
                {
                    tempStr = nodeValues[CSV_CATEGORIES_COL] as string;
                    if (tempStr != null)
                        Categories.ImportCategories(importInfo, tempStr);

                    // Moving to a new parent copies this template into the named element template
                    // through an XML export and import round-trip, then removes it from its
                    // current element template. Errors during the copy are handled by
                    // MoveAttributeTemplateEventHandler.
                    tempStr = nodeValues[CSV_NEW_PARENT_COL] as string;
                    if (tempStr != null && !string.IsNullOrEmpty(tempStr))
                    {
                        var newParent = Database.ElementTemplates[tempStr];
                        if ((AFObject)newParent != (AFObject)null)
                        {
                            using (var reader = new XmlTextReader(PISystem.ExportXml(this, PIExportMode.NoUniqueID), XmlNodeType.Document, null))
                            {
                                PISystem.ImportXml(newParent.AttributeTemplates, PIImportMode.AllowCreate | PIImportMode.AllowUpdate | PIImportMode.CreateConfig, reader, MoveAttributeTemplateEventHandler);
                            }
                            ElementTemplate.AttributeTemplates.Remove(this);
                        }
                        else
                        {
                            Exception ex = new ArgumentException(AFSupport.FormatString(Resources.ERR_CANNOT_FIND_PARENT, tempStr));
                            importInfo.RaiseProgressEvent(this, ex, true);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Non-catchable exceptions propagate; any others are reported as a progress event
                // on this template.
                if (!AFImportInfo.IsCatchableException(ex))
                    throw;
                if (importInfo.RaiseProgressEvent(this, ex, true)) return;
            }
        }

        /// <summary>
        /// A handler for progress events for moved attribute templates
        /// </summary>
        static void MoveAttributeTemplateEventHandler(object sender, AFProgressEventArgs args)
        {
            // Errors the import can continue past are cleared, so a move is not stopped part-way
            // by one bad field.
            if (args.Status == AFProgressStatus.HasError && args.CanContinue)
            {
                args.Cancel = false;
                args.CancelNext = false;
            }
        }

        void InternalImportValue(AFImportInfo importInfo, string typeStr, string nodeValue)
        {
            if (nodeValue != null)
            {
                string importString = nodeValue;
                string valueString = String.Empty;
                bool closeSource = true;

                // CSV cells are plain text, so a type prefix is added for ReadValue. For example,
                // a double template with no Type column gives "Double 3.5"; object and enumeration
                // types pass the text as is.
                if (importInfo.UseCSV)
                {
                    if (Type == typeof(object) || Type == typeof(AFEnumerationValue))
                        valueString = importString;
                    else if (Type == typeof(string) || Type == typeof(AFElement) || Type == typeof(AFAttribute))
                    {
                        // String, element and attribute types always use their own type name as
                        // the prefix, ignoring the imported type text.
                        valueString = Type.Name + " " + importString;
                    }
                    else
                    {
                        if (String.IsNullOrEmpty(typeStr))
                            typeStr = Type.Name;

                        if (!String.IsNullOrEmpty(typeStr) && importString != null)
                        {
                            valueString = typeStr;
                            if (!String.IsNullOrEmpty(importString))
                                valueString = valueString + " " + importString;
                        }
                    }

                    // some changes must be made to value if type is or contains enums
                    if ((Type == typeof(AFEnumerationValue) || TypeQualifier is AFEnumerationSet) && !String.IsNullOrEmpty(valueString))
                    {
                        // Enumeration values are turned into an object path inside the qualifying
                        // set, then marked with the "AFObject " prefix that ReadValue expects for
                        // object references.
                        if (TypeQualifier is AFEnumerationSet)
                            valueString = AFImportInfo.GetEnumValueImportPathName(valueString, TypeQualifier as AFEnumerationSet);
                        if (!valueString.StartsWith("AFObject ", StringComparison.OrdinalIgnoreCase))
                            valueString = "AFObject " + valueString;
                        closeSource = false;
                    }
                }
                else
                {
                    valueString = importString;
                }

                Object tempValue = null;
                if (importInfo.ReadValue(valueString, this, closeSource, XML_VALUE_COL, out tempValue))
                {
                    // A value read as the wrong type is rejected unless the template is untyped.
                    // The value is stored in the default unit.
                    if (Type != typeof(object) && tempValue != null && !Type.IsInstanceOfType(tempValue))
                        throw new FormatException(AFSupport.FormatString(Resources.ERR_IMPORT_CANNOT_FIND_VALUE_OBJECT, tempValue.ToString(), Type.Name));
                    SetValue(tempValue, DefaultUOM);
                }
            }
        }

        private void SetDataReferencePlugIn(AFImportInfo importInfo, string nodeValue)
        {
            if (importInfo != null && nodeValue != null)
            {
                if (nodeValue.Length > 0)
                {
                    // An unknown plug-in name is reported; if the import continues, the plug-in is
                    // set to null. An empty string clears the plug-in.
                    AFPlugIn plugin = this.PISystem.DataReferencePlugIns[nodeValue];
                    if (plugin == null)
                    {
                        Exception ex = new InvalidOperationException(AFSupport.FormatString(Resources.ERR_IMPORT_DATAREFERENCE_NOT_FOUND, nodeValue, this.FullPathName(AFEncodeType.Name, this.Database)));
                        if (importInfo.RaiseProgressEvent(this, ex, true)) return;
                    }
                    DataReferencePlugIn = plugin;
                }
                else
                    DataReferencePlugIn = null;
            }
        }

        private void SetConfigString(AFImportInfo importInfo, string nodeValue)
        {
            if (importInfo != null && nodeValue != null)
            {
                // Older-schema imports rewrite config strings: formula strings only when they
                // contain a backslash, and strings for the plug-in whose name is the quoted
                // literal in all cases.
                if ( importInfo.IsAF1Schema &&
                        nodeValue.IndexOf('\\') >= 0 &&
                        String.Equals(DataReferencePlugIn.Name, "Formula", StringComparison.Ordinal)
                    )
                    nodeValue = AFImportInfo.FixAF1Formula(nodeValue);
                else if ( importInfo.IsAF1Schema &&
                            String.Equals(DataReferencePlugIn.Name, "PI Point", StringComparison.Ordinal)
                        )
                    nodeValue = AFImportInfo.FixAF1PIPoint(nodeValue);

                ConfigString = nodeValue;
            }
        }

        internal void ImportCsvUpdateConfigOrValue(AFImportInfo importInfo, string nodeValue)
        {
            if (importInfo != null && importInfo.UseCSV && nodeValue != null)
            {
                // Reads a transposed CSV cell. Text after "=" names a data reference, any other
                // text is a default value, and "=" alone clears the plug-in.
                if (nodeValue.StartsWith("=", StringComparison.Ordinal))
                {
                    AFPlugIn plugin = null;
                    string piconfig = String.Empty, pidfname = String.Empty;
                    string drstr = nodeValue.Substring(1);
                    if (String.IsNullOrEmpty(drstr))
                    {
                        DataReferencePlugIn = null; // clear DR plugin
                        return;
                    }

                    // "=.text" or "=:text" clears the plug-in and imports the remaining text as
                    // the default value.
                    if (drstr.StartsWith(".", StringComparison.Ordinal) ||
                        drstr.StartsWith(":", StringComparison.Ordinal))
                    {
                        DataReferencePlugIn = null; // clear DR plugin
                        InternalImportCsvValue(importInfo, drstr.Substring(1));
                        return;
                    }

                    // Splits the expression into plug-in and config string. An expression that
                    // cannot be parsed, or that names an unknown plug-in, throws.
                    if (!AFPlugIn.ParseDRConfigString(this.PISystem, drstr, ref pidfname, ref plugin, ref piconfig))
                    {
                        throw new InvalidOperationException(AFSupport.FormatString(Resources.ERR_IMPORT_DATAREFERENCE_NOT_FOUND, nodeValue, this.FullPathName(AFEncodeType.Name, this.Database)));
                    }
                    
                    if (plugin != null)
                    {
                        DataReferencePlugIn = plugin;
                        // When setting the plugin, it will automatically create/destroy the data reference if AllowAutoData is true.  
                        // Otherwise the data reference has to be loaded.  We check if it exists and set the ConfigString.
                        if (this.DataReference != null)
                            this.DataReference.ConfigString = piconfig;
                    }
                    else
                    {
                        throw new InvalidOperationException(AFSupport.FormatString(Resources.ERR_IMPORT_DATAREFERENCE_NOT_FOUND, pidfname, this.FullPathName(AFEncodeType.Name, this.Database)));
                    }
                }
                else
                    InternalImportCsvValue(importInfo, nodeValue);
            }
        }

        internal void InternalImportCsvValue(AFImportInfo importInfo, string valueStr)
        {
            if (importInfo != null && importInfo.UseCSV)
            {
                try
                {
                    // Default values are only imported for templates without a data reference.
                    // File-typed values are skipped with a progress message instead of being read
                    // from CSV.
                    if (DataReferencePlugIn == null)
                    {
                        if (Type == typeof(AFFile))
                        {
                            if (!String.IsNullOrEmpty(valueStr))
                            {
                                AFProgressEventArgs pea = new AFProgressEventArgs(
                                            AFProgressStatus.InProgress,
                                                this.Identity,
                                                Guid.Empty,
                                                AFSupport.FormatString(Resources.MSG_IMPORT_EXPORT_SKIPPING_VALUE_TYPE_NOT_SUPPORTED, Name, valueStr)
                                            );
                                importInfo.RaiseProgressEvent(this, pea);
                            }
                        }
                        else
                        {
                            InternalImportValue(importInfo, Type.Name, valueStr); // import value
                        }
                    }
                    else if (!String.IsNullOrEmpty(valueStr))
                    {
                        AFProgressEventArgs pea = new AFProgressEventArgs(
                                                    AFProgressStatus.InProgress,
                                                        this.Identity,
                                                        Guid.Empty,
                                                        AFSupport.FormatString(Resources.MSG_IMPORT_TEMPLATE_VALUE_WITH_DR_NOT_ALLOWED, Name, valueStr)
                                                    );
                        importInfo.RaiseProgressEvent(this, pea);
                    }
                }
                catch (Exception ex)
                {
                    if (!AFImportInfo.IsCatchableException(ex))
                        throw;
                    if (importInfo.RaiseProgressEvent(this, ex, true)) return;
                }
            }
        }

        internal override bool ImportDeferred(AFImportInfo importInfo, object[] deferredChange)
        {
            // Deferred changes carry the column name at index 2 and the value text at index 3;
            // only the value column is handled here.
            string attrName = deferredChange[2] as string;
            string attrValueStr = deferredChange[3] as string;
            if (attrName == XML_VALUE_COL)
            {
                Object value;
                if (importInfo.ReadValue(attrValueStr, this, false, XML_VALUE_COL, out value))
                {
                    SetValue(value, null);
                    return true;
                }
            }
            return false;
        }

        internal override AFObject ImportNodeAdd(AFImportInfo importInfo, AFIdentity identity, string childName, Guid childID, IDictionary nodeValues)
        {
            // A child with no ID gets a fresh one, so the add never fails for lack of an ID.
            if (childID == Guid.Empty)
                childID = NewGuid(this, identity); // always allow to add a child (set enable list to ID)

            switch (identity)
            {
                default:
                    break;
                case AFIdentity.AttributeTemplate:
                    AFAttributeTemplate attrTempl = null;
                    // For "A|B", the text before the last bar names an existing child that
                    // receives the new template; an unknown parent is reported and nothing is
                    // added.
                    int barpos = childName.LastIndexOf('|');
                    if (barpos > 0)
                    {
                        AFAttributeTemplate parentTemplate = AttributeTemplates[childName.Substring(0, barpos)];
                        if (parentTemplate != null)
                            attrTempl = parentTemplate.AttributeTemplates.AddInternal(childID, childName.Substring(barpos + 1));
                        else
                        {
                            Exception ex = new InvalidOperationException(AFSupport.FormatString(Resources.ERR_IMPORT_ATTRIBUTETEMPLATE_NOT_FOUND, childName.Substring(0, barpos), this.FriendlyName(true, false)));
                            importInfo.RaiseProgressEvent(this, ex, true);
                            return null;
                        }
                    }
                    else
                        attrTempl = AttributeTemplates.AddInternal(childID, childName);
                    // The new template's properties come from the same node values, using the name
                    // it was added with.
                    if (attrTempl != null)
                        attrTempl.ImportNodeUpdate(importInfo, attrTempl.Name, nodeValues);
                    return attrTempl;
                case AFIdentity.CategoryAttribute:
                    return ImportAddReference(importInfo, identity, childName, childID, null);
            }

            return null;
        }

        internal override AFObject ImportAddReference(AFImportInfo importInfo, AFIdentity identity, string refName, Guid refID, AFReferenceType refType)
        {
            try
            {
                if (identity == AFIdentity.CategoryAttribute)
                {
                    // Looks the category up by name and ID; a missing one is created only when the
                    // import allows creating categories and the name is not empty.
                    AFCategory category = MyDatabase.AttributeCategories.FindItemInCollection(refName, refID, false, false);
                    if (category == null && importInfo.AllowCreate && importInfo.CreateCategories)
                    {
                        if (!String.IsNullOrEmpty(refName))
                            category = MyDatabase.AttributeCategories.AddInternal(refID, refName);
                    }
                    if (category != null)
                        Categories.Add(category);
                    return category;
                }
            }
            catch (Exception ex)
            {
                if (!AFImportInfo.IsCatchableException(ex))
                    throw;
                if (importInfo.RaiseProgressEvent(this, ex, true)) return null;
            }
            return null;
        }

        internal override void ImportRemove(AFImportInfo importInfo, AFObject afobject)
        {
            // Child templates and category references are removed from this template's own
            // collections; other identities go to the base class.
            switch (afobject.Identity)
            {
                default:
                    base.ImportRemove(importInfo, afobject);
                    break;
                case AFIdentity.AttributeTemplate:
                    AttributeTemplates.Remove(afobject as AFAttributeTemplate);
                    break;
                case AFIdentity.CategoryAttribute:
                    Categories.Remove(afobject as AFCategory);
                    break;
            }
        }
#endregion
    }
}
