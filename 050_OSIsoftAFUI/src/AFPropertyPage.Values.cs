using System;
using System.Collections;
using System.Globalization;
using OSIsoft.AF.Analysis;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Time;
using OSIsoft.AF.UnitsOfMeasure;

namespace OSIsoft.AF.UI
{
    /// <summary>
    /// Reading, showing and writing the values of attributes and attribute templates, shared by the
    /// pages, the grids and the value dialogs: the unit a value is shown in, the type it is edited as,
    /// the conversion of an edited object to that type and the writing of the value (directly or as
    /// an adjustment of an analysis case).
    /// </summary>
    public partial class AFPropertyPage
    {
        #region units and display

        /// <summary>
        /// The unit the attribute's value is shown in: the unit the user chose for it (kept in the
        /// element's extended properties), else the attribute's display unit; null shows the value
        /// in its own unit.
        /// </summary>
        internal static UOM GetTheDisplayUOM(AFAttribute attribute)
        {
            if (!AFHelper.AFValid(attribute))
                return null;
            UOM uom = AFHelper.GetDisplayUOMValue(attribute);
            if (uom == null)
            {
                try
                {
                    uom = attribute.DisplayUOM;
                }
                catch (Exception)
                {
                    uom = null;
                }
            }
            return uom;
        }

        /// <summary>The object shown for the value, converted to the display unit.</summary>
        internal static object GetValueDisplay(AFValue afvalue, AFAttribute attribute, UOM displayUOM)
        {
            return GetValueDisplay(afvalue, attribute, displayUOM, true);
        }

        /// <summary>
        /// The object shown for the value: a numeric value is converted to <paramref name="displayUOM"/>
        /// when <paramref name="convertToDisplayUOM"/> is set and both units are of one class; a bad
        /// value keeps its exception or system state so the caller can show it as an error.
        /// </summary>
        internal static object GetValueDisplay(AFValue afvalue, AFAttribute attribute, UOM displayUOM, bool convertToDisplayUOM)
        {
            if (afvalue == null)
                return null;
            object value = afvalue.Value;
            if (value == null || !afvalue.IsGood)
                return value;
            if (convertToDisplayUOM && displayUOM != null && afvalue.UOM != null && !Equals(displayUOM, afvalue.UOM) && IsNumeric(value))
            {
                try
                {
                    value = displayUOM.Convert(value, afvalue.UOM);
                }
                catch (Exception)
                {
                    // Units of different classes cannot be converted; the value stays in its own unit.
                    value = afvalue.Value;
                }
            }
            return value;
        }

        private static bool IsNumeric(object value)
        {
            switch (Convert.GetTypeCode(value))
            {
                case TypeCode.Byte:
                case TypeCode.SByte:
                case TypeCode.Int16:
                case TypeCode.UInt16:
                case TypeCode.Int32:
                case TypeCode.UInt32:
                case TypeCode.Int64:
                case TypeCode.UInt64:
                case TypeCode.Single:
                case TypeCode.Double:
                case TypeCode.Decimal:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>Shows the enumeration value for the number a value of an enumeration attribute holds.</summary>
        internal static object CheckTheEnumerationSet(object displayValue, AFAttribute attribute)
        {
            if (displayValue == null || displayValue is AFEnumerationValue || !AFHelper.AFValid(attribute))
                return displayValue;
            AFEnumerationSet set = attribute.TypeQualifier as AFEnumerationSet;
            if (set == null || !IsNumeric(displayValue))
                return displayValue;
            try
            {
                int code = Convert.ToInt32(displayValue, CultureInfo.InvariantCulture);
                foreach (AFEnumerationValue enumValue in set)
                {
                    if (enumValue.Value == code)
                        return enumValue;
                }
            }
            catch (Exception)
            {
            }
            return displayValue;
        }

        protected static object CheckEnumerationSet(object displayValue, AFAttribute attribute)
        {
            return CheckTheEnumerationSet(displayValue, attribute);
        }

        /// <summary>The text of the annotations of the value, one per line; null when it has none.</summary>
        internal static string GetAnnotation(AFAttribute attribute, AFValue afvalue)
        {
            if (afvalue == null || !afvalue.Annotated)
                return null;
            try
            {
                object annotation = afvalue.GetAnnotation();
                if (annotation == null)
                    return null;
                IEnumerable list = annotation as IEnumerable;
                if (list == null || annotation is string)
                    return annotation.ToString();
                System.Text.StringBuilder text = new System.Text.StringBuilder();
                foreach (object item in list)
                {
                    if (item == null)
                        continue;
                    if (text.Length > 0)
                        text.AppendLine();
                    text.Append(item.ToString());
                }
                return text.ToString();
            }
            catch (Exception ex)
            {
                return ex.Message;
            }
        }

        #endregion

        #region types

        /// <summary>The declared type of the attribute, with its enumeration set as qualifier.</summary>
        internal static AFType GetAttributeType(AFAttribute attribute)
        {
            if (!AFHelper.AFValid(attribute))
                return new AFType(null);
            Type type = attribute.Type;
            return new AFType(type ?? typeof(object), type != null && type.IsArray);
        }

        /// <summary>
        /// The type a value of the attribute is edited as: the declared type, or for an attribute of any
        /// type (object) the type of the value it holds.
        /// </summary>
        internal static AFType GetTheAttributeType(AFValue value, AFAttribute attribute, object context, bool useValueTypeForVariant)
        {
            AFType declared = GetAttributeType(attribute);
            if (declared.IsVariant && useValueTypeForVariant && value != null && value.IsGood && value.Value != null)
                return new AFType(value.Value);
            return declared;
        }

        /// <summary>The declared type of the template.</summary>
        internal static AFType GetAttributeTemplateType(AFAttributeTemplate template)
        {
            if (!AFHelper.AFValid(template))
                return new AFType(null);
            Type type = template.Type;
            return new AFType(type ?? typeof(object), type != null && type.IsArray);
        }

        /// <summary>The type of the template's default value, or the declared type when it has none.</summary>
        internal static AFType GetAttributeTemplateType(object value, AFAttributeTemplate template, bool declaredTypeOnly)
        {
            if (!declaredTypeOnly && value != null && !(value is Exception))
                return new AFType(value);
            return GetAttributeTemplateType(template);
        }

        /// <summary>Whether the type stands for a type whose definition (an enumeration set) was deleted.</summary>
        internal static bool IsDeletedTypeQualifier(AFType type)
        {
            return type != null && type.IsMissingType;
        }

        /// <summary>Whether the enumeration set the template's values come from was deleted.</summary>
        internal static bool IsDeletedTypeQualifier(AFAttributeTemplate template)
        {
            if (template == null)
                return false;
            AFObject qualifier = template.TypeQualifier as AFObject;
            return qualifier != null && !AFHelper.AFValid(qualifier);
        }

        /// <summary>Whether the template holds values of any type.</summary>
        internal static bool IsTypeObject(AFAttributeTemplate template)
        {
            return template != null && (template.Type == null || template.Type == typeof(object));
        }

        /// <summary>Whether the grid can show and edit values of the template's type.</summary>
        internal static bool IsSupportedDisplayType(AFAttributeTemplate template)
        {
            Exception ex;
            return IsSupportedDisplayType(template, out ex);
        }

        internal static bool IsSupportedDisplayType(AFAttributeTemplate template, out Exception ex)
        {
            ex = null;
            if (!AFHelper.AFValid(template))
                return false;
            try
            {
                Type type = template.Type;
                return type != null && (AFType.IsSupportedDisplayType(type, true) || type == typeof(AFEnumerationValue));
            }
            catch (Exception exception)
            {
                ex = exception;
                return false;
            }
        }

        /// <summary>Whether values of the attribute's type can be shown; a failure to read the type is passed out.</summary>
        internal static bool IsASupportedDisplayType(AFAttribute attribute, out Exception innerException)
        {
            innerException = null;
            if (!AFHelper.AFValid(attribute))
                return false;
            try
            {
                Type type = attribute.Type;
                return type != null && (AFType.IsSupportedDisplayType(type, true) || type == typeof(AFEnumerationValue));
            }
            catch (Exception ex)
            {
                innerException = ex;
                return false;
            }
        }

        /// <summary>Whether the shown value can be edited as a value of the attribute.</summary>
        internal static bool IsASupportedType(object displayValue, AFAttribute attribute)
        {
            if (displayValue == null)
                return true;
            if (displayValue is Exception)
                return false;
            AFType attributeType = GetAttributeType(attribute);
            if (attributeType.IsVariant)
                return AFType.IsSupportedDisplayType(displayValue.GetType(), true);
            return AFType.IsSupportedDisplayType(displayValue.GetType(), true) || displayValue is AFEnumerationValue;
        }

        /// <summary>Gives the template another value type (and enumeration set), keeping the value where it converts.</summary>
        internal static void ChangeAttributeTemplateType(AFAttributeTemplate template, AFType type)
        {
            if (!AFHelper.AFValid(template) || type == null)
                return;
            Type newType = type.IsArray ? type.VarType : type.BaseType;
            if (newType == template.Type)
                return;
            template.Type = newType;
        }

        /// <summary>
        /// Converts an edited object to the type: a text is parsed (times as AF times, with today as
        /// the date of a bare time when <paramref name="useTodayForDefaultTime"/> is set), arrays
        /// element by element from a comma separated text. Returns the object unchanged when it cannot
        /// be converted, so the caller's write reports the error.
        /// </summary>
        internal static object TryChangeType(object value, Type type, bool useTodayForDefaultTime)
        {
            if (value == null || type == null || type == typeof(object) || type.IsInstanceOfType(value))
                return value;
            try
            {
                string text = value as string;
                if (type.IsArray && text != null)
                {
                    Type elementType = type.GetElementType();
                    string[] parts = text.Split(new[] { CultureInfo.CurrentCulture.TextInfo.ListSeparator, "," }, StringSplitOptions.None);
                    Array array = Array.CreateInstance(elementType, parts.Length);
                    for (int i = 0; i < parts.Length; i++)
                        array.SetValue(TryChangeType(parts[i].Trim(), elementType, useTodayForDefaultTime), i);
                    return array;
                }
                if (type == typeof(DateTime) || type == typeof(AFTime))
                {
                    AFTime time;
                    if (text != null)
                    {
                        AFTime reference = useTodayForDefaultTime ? new AFTime(DateTime.Today) : AFTime.Now;
                        if (!AFTime.TryParse(text, reference, out time))
                            return value;
                    }
                    else if (value is DateTime)
                    {
                        time = new AFTime((DateTime)value);
                    }
                    else
                    {
                        return value;
                    }
                    return type == typeof(AFTime) ? (object)time : time.LocalTime;
                }
                if (type == typeof(Guid) && text != null)
                    return new Guid(text);
                if (type.IsEnum)
                    return text != null ? Enum.Parse(type, text, true) : Enum.ToObject(type, value);
                return Convert.ChangeType(value, type, CultureInfo.CurrentCulture);
            }
            catch (Exception)
            {
                return value;
            }
        }

        /// <summary>
        /// The edited object of the control as a value of the attribute: an enumeration name becomes
        /// the enumeration value of the attribute's set, a text the declared type.
        /// </summary>
        internal static object ChangeToTheAFValueType(AFAttribute attribute, IGridControl control)
        {
            if (control == null)
                return null;
            object edited = control.EditedObject;
            if (!AFHelper.AFValid(attribute) || edited == null)
                return edited;
            return ChangeToType(edited, attribute.Type, attribute.TypeQualifier as AFEnumerationSet);
        }

        /// <summary>The edited object of the control as a default value of the template.</summary>
        internal static object ChangeToTheAFValueType(AFAttributeTemplate template, IGridControl control)
        {
            if (control == null)
                return null;
            object edited = control.EditedObject;
            if (!AFHelper.AFValid(template) || edited == null)
                return edited;
            return ChangeToType(edited, template.Type, template.TypeQualifier as AFEnumerationSet);
        }

        private static object ChangeToType(object edited, Type type, AFEnumerationSet enumerationSet)
        {
            if (enumerationSet != null && !(edited is AFEnumerationValue))
            {
                string name = edited as string;
                AFEnumerationValue enumValue = null;
                if (name != null)
                    enumValue = enumerationSet[name];
                else if (IsNumeric(edited))
                    enumValue = CheckTheEnumerationSet(edited, null) as AFEnumerationValue;
                return (object)enumValue ?? edited;
            }
            return TryChangeType(edited, type, false);
        }

        #endregion

        #region reading values

        /// <summary>The current value of the attribute in the unit it is shown in.</summary>
        internal static AFValue GetValue(IAFAttribute attribute, object context, UOM displayUOM)
        {
            AFAttribute att = attribute as AFAttribute;
            if (att == null || !AFHelper.AFValid(att))
                return null;
            AFCase afcase = context as AFCase;
            try
            {
                if (afcase != null)
                    return att.GetValue(afcase, displayUOM);
                return displayUOM != null ? att.GetValue(displayUOM) : att.GetValue();
            }
            catch (Exception ex)
            {
                return new AFValue(att, ex, AFTime.Now, null, AFValueStatus.Bad);
            }
        }

        /// <summary>The value object of the attribute, with its status passed out; an error gives the exception.</summary>
        internal static object GetValue(AFAttribute attribute, AFCase afcase, UOM displayUOM, ref AFValueStatus status)
        {
            AFValue value = GetValue(attribute, afcase, displayUOM);
            if (value == null)
            {
                status = AFValueStatus.Bad;
                return null;
            }
            status = value.Status;
            return value.Value;
        }

        /// <summary>The default value of the template in its display unit.</summary>
        internal static object GetValue(AFAttributeTemplate template)
        {
            if (!AFHelper.AFValid(template))
                return null;
            try
            {
                return template.GetValue(template.DisplayUOM);
            }
            catch (Exception ex)
            {
                return ex;
            }
        }

        /// <summary>The value of the attribute in the case (its result, when the case has one), else its current value.</summary>
        internal static AFValue GetTheAFValue(AFCase afcase, AFAttribute attribute)
        {
            if (!AFHelper.AFValid(attribute))
                return null;
            UOM displayUOM = GetTheDisplayUOM(attribute);
            if (afcase != null)
            {
                try
                {
                    AFValue result = afcase.GetResult(attribute, displayUOM);
                    if (result != null)
                        return result;
                }
                catch (Exception)
                {
                }
            }
            return GetValue(attribute, afcase, displayUOM);
        }

        #endregion

        #region writing values

        /// <summary>Writes a new value to the attribute (converted from the unit it is shown in).</summary>
        internal static void SetValue(AFAttribute attribute, object newValue)
        {
            if (!AFHelper.AFValid(attribute))
                return;
            AFValue afvalue = newValue as AFValue;
            if (afvalue != null)
            {
                attribute.SetValue(afvalue);
                return;
            }
            attribute.SetValue(newValue, GetTheDisplayUOM(attribute));
        }

        /// <summary>Writes a new value to the attribute, or as an input of the case given as context.</summary>
        internal static void SetValue(AFAttribute attribute, object newValue, object context, UOM uom)
        {
            if (!AFHelper.AFValid(attribute))
                return;
            AFCase afcase = context as AFCase;
            if (afcase != null)
            {
                SetAdjustedValue(afcase, newValue, attribute, null, uom ?? GetTheDisplayUOM(attribute), null, null, CreateAdjustmentDialog.AdjustmentChoice.CreateInput);
                return;
            }
            AFValue afvalue = newValue as AFValue;
            if (afvalue != null)
                attribute.SetValue(afvalue);
            else
                attribute.SetValue(newValue, uom ?? GetTheDisplayUOM(attribute));
        }

        /// <summary>Writes a new default value to the template, in <paramref name="uom"/> or its display unit.</summary>
        protected void SetValue(AFAttributeTemplate template, object newValue, UOM uom)
        {
            if (!AFHelper.AFValid(template))
                return;
            template.SetValue(newValue, uom ?? template.DisplayUOM);
        }

        protected void SetValue(AFAttributeTemplate template, object newValue)
        {
            SetValue(template, newValue, null);
        }

        /// <summary>The edited object of the control as a value of the attribute.</summary>
        protected object ChangeToAFValueType(AFAttribute attribute, IGridControl control)
        {
            return ChangeToTheAFValueType(attribute, control);
        }

        /// <summary>The edited object of the control as a default value of the template.</summary>
        protected object ChangeToAFValueType(AFAttributeTemplate template, IGridControl control)
        {
            return ChangeToTheAFValueType(template, control);
        }

        /// <summary>Writes the value within the case, as the adjustment the user is offered for the attribute.</summary>
        internal static bool SetAdjustedValue(AFCase afcase, object newValue, AFAttribute attribute, AFResult result)
        {
            AFAttribute target = attribute ?? (result != null ? result.Attribute : null);
            return SetAdjustedValue(afcase, newValue, attribute, result, GetTheDisplayUOM(target), null, null, GetChoice(afcase, target, result));
        }

        /// <summary>Which of the adjustments of a case value the user is offered for the attribute.</summary>
        internal static CreateAdjustmentDialog.AdjustmentChoice GetChoice(AFCase afcase, AFAttribute attribute, AFResult result)
        {
            if (afcase == null || (!AFHelper.AFValid(attribute) && result == null))
                return CreateAdjustmentDialog.AdjustmentChoice.None;
            if (result == null)
                result = afcase.Results[attribute];
            if (result == null)
                return CreateAdjustmentDialog.AdjustmentChoice.CreateInput;
            return result.IsOutput ? CreateAdjustmentDialog.AdjustmentChoice.CreateOutput : CreateAdjustmentDialog.AdjustmentChoice.ModifySource;
        }

        /// <summary>
        /// Writes the value of an attribute (or of a result) within an analysis case instead of to the
        /// attribute: the case gets the value as an adjusted input, or the result takes it. True when
        /// the case changed.
        /// </summary>
        internal static bool SetAdjustedValue(AFCase afcase, object newValue, AFAttribute attribute, AFResult result,
            UOM displayUOM, string creator, string comment, CreateAdjustmentDialog.AdjustmentChoice choice)
        {
            if (afcase == null)
                return false;
            if (attribute == null && result != null)
                attribute = result.Attribute;
            if (!AFHelper.AFValid(attribute))
                return false;
            if (choice == CreateAdjustmentDialog.AdjustmentChoice.ModifySource)
            {
                SetValue(attribute, newValue);
                return true;
            }
            AFValue afvalue = newValue as AFValue ?? new AFValue(attribute, newValue, AFTime.Now, displayUOM);
            afcase.AddInput(attribute, afvalue, displayUOM);
            return true;
        }

        /// <summary>
        /// The data reference plug-in of the attribute, with the PI point (or other referenced item)
        /// named by its configuration, and whether the user may change the configuration.
        /// </summary>
        internal static AFPlugIn GetAFDataReference(AFAttribute attribute, out string pointName, out bool permitConfigChange, out string permitConfigChangeReason)
        {
            pointName = string.Empty;
            permitConfigChange = false;
            permitConfigChangeReason = string.Empty;
            if (!AFHelper.AFValid(attribute))
                return null;
            AFPlugIn plugIn = attribute.DataReferencePlugIn;
            if (plugIn == null)
                return null;
            try
            {
                AFDataReference dr = attribute.DataReference;
                if (dr != null)
                {
                    pointName = dr.ConfigString ?? string.Empty;
                    permitConfigChange = attribute.Template == null || string.IsNullOrEmpty(attribute.Template.ConfigString);
                }
            }
            catch (Exception ex)
            {
                permitConfigChangeReason = ex.Message;
            }
            return plugIn;
        }

        /// <summary>The data reference plug-in of the template and its configuration text.</summary>
        internal static AFPlugIn GetAFDataReference(AFAttributeTemplate template, out string configString, out string readOnlyText)
        {
            configString = string.Empty;
            readOnlyText = null;
            if (!AFHelper.AFValid(template))
                return null;
            try
            {
                configString = template.ConfigString ?? string.Empty;
            }
            catch (Exception ex)
            {
                readOnlyText = ex.Message;
            }
            return template.DataReferencePlugIn;
        }

        /// <summary>
        /// The data reference plug-in of an attribute or template, with its configuration, whether it
        /// comes from the template, and the path of the object the reference belongs to.
        /// </summary>
        internal static AFPlugIn GetAFDataReference(IAFAttribute attribute, out string configString, out bool isInherited, out string path)
        {
            configString = string.Empty;
            isInherited = false;
            path = string.Empty;
            AFAttribute att = attribute as AFAttribute;
            if (att != null)
            {
                string reason;
                bool permit;
                AFPlugIn plugIn = GetAFDataReference(att, out configString, out permit, out reason);
                isInherited = att.Template != null && att.Template.DataReferencePlugIn != null;
                path = att.GetPath();
                return plugIn;
            }
            AFAttributeTemplate template = attribute as AFAttributeTemplate;
            if (template != null)
            {
                string readOnlyText;
                AFPlugIn plugIn = GetAFDataReference(template, out configString, out readOnlyText);
                path = template.GetPath();
                return plugIn;
            }
            return null;
        }

        /// <summary>
        /// Whether an element (event frame, transfer) may get attributes its template does not define:
        /// always without a template, else when the template allows extensions.
        /// </summary>
        internal static bool TemplateExtensible(object afobject)
        {
            AFAttribute attribute = afobject as AFAttribute;
            if (attribute != null)
                afobject = attribute.Element;
            AFBaseElement element = afobject as AFBaseElement;
            if (!AFHelper.AFValid(element))
                return false;
            AFElementTemplate template = element.Template;
            return template == null || template.AllowElementToExtend;
        }

        #endregion
    }
}
