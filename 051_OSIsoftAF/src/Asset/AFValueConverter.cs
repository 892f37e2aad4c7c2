using System;
using System.Data;
using System.Globalization;
using OSIsoft.AF.Time;
using OSIsoft.AF.Data;
using OSIsoft.AF.Data.Measurement;
using OSIsoft.AF.UnitsOfMeasure;
using OSIsoft.AF.PI;
using OSIsoft.AF.Properties;

namespace OSIsoft.AF.Asset
{
    internal static class AFValueConverter
    {
        // The string key that is returned for invalidOperation exceptions whereby the ChangeType is unable to work because the 
        // enum set is missing one or more underlying numeric value whereby the field is no allowed to be updated because it could
        // lead to data loss when writing to the PI System.
        private const string WARN_EnumSetIsIncomplete = "Enum_Set_Incomplete";

        /// <summary>
        /// Coerces the interpolated event to a given PI Point type precision.
        /// </summary>
        public static void CoerceInterpolatedEventToPointTypePrecision(this AFValue interpEvent, PIPointType pointType)
        {
            AFMeasurement interpMeasurement = interpEvent.Measurement;
            // Bad-status values and non-double values are left exactly as they are.
            if (!interpMeasurement.IsGood) { return; }
            if (interpMeasurement.TypeCode != TypeCode.Double) { return; }
            double currentValue = interpMeasurement.GetDoubleValue();
            switch (pointType)
            {
                case PIPointType.Float16:
                case PIPointType.Float32:
                    // Float16 has no own CLR type and is stored as a single-precision value.
                    interpEvent.Measurement = AFMeasurementFactory.Create(Convert.ToSingle(currentValue), interpMeasurement.UOM, interpMeasurement.Status, interpMeasurement.AdditionalInfo);
                    break;
                case PIPointType.Int16:
                    // Rounding is done first because Convert rounds to even. Here 2.5 gives 3 and
                    // -2.5 gives -3, where Convert alone would give 2 and -2. A value outside the
                    // Int16 range throws OverflowException.
                    currentValue = Math.Round(currentValue, MidpointRounding.AwayFromZero);
                    interpEvent.Measurement = AFMeasurementFactory.Create(Convert.ToInt16(currentValue), interpMeasurement.UOM, interpMeasurement.Status, interpMeasurement.AdditionalInfo, false);
                    break;
                case PIPointType.Int32:
                    currentValue = Math.Round(currentValue, MidpointRounding.AwayFromZero);
                    interpEvent.Measurement = AFMeasurementFactory.Create(Convert.ToInt32(currentValue), interpMeasurement.UOM, interpMeasurement.Status, interpMeasurement.AdditionalInfo);
                    break;
            }
        }

        /// <summary>
        /// Coerces the interpolated event to a given PI AFAttribute type precision.
        /// </summary>
        public static void CoerceInterpolatedEventToAttributeTypePrecision(this AFValue interpEvent, Type coerceType)
        {
            AFMeasurement interpMeasurement = interpEvent.Measurement;
            if (!interpMeasurement.IsGood) { return; }
            if (interpMeasurement.TypeCode != TypeCode.Double) { return; }
            double currentValue = interpMeasurement.GetDoubleValue();
            switch (Type.GetTypeCode(coerceType))
            {
                case TypeCode.Single:
                    interpEvent.Measurement = AFMeasurementFactory.Create(Convert.ToSingle(currentValue), interpMeasurement.UOM, interpMeasurement.Status, interpMeasurement.AdditionalInfo);
                    break;
                case TypeCode.Int16:
                    // Same rounding rule as the PI point version. A double outside the target
                    // integer range throws OverflowException, and any other target type leaves the
                    // value unchanged.
                    currentValue = Math.Round(currentValue, MidpointRounding.AwayFromZero);
                    interpEvent.Measurement = AFMeasurementFactory.Create(Convert.ToInt16(currentValue), interpMeasurement.UOM, interpMeasurement.Status, interpMeasurement.AdditionalInfo, false);
                    break;
                case TypeCode.Int32:
                    currentValue = Math.Round(currentValue, MidpointRounding.AwayFromZero);
                    interpEvent.Measurement = AFMeasurementFactory.Create(Convert.ToInt32(currentValue), interpMeasurement.UOM, interpMeasurement.Status, interpMeasurement.AdditionalInfo);
                    break;
                case TypeCode.Int64:
                    currentValue = Math.Round(currentValue, MidpointRounding.AwayFromZero);
                    interpEvent.Measurement = AFMeasurementFactory.Create(Convert.ToInt64(currentValue), interpMeasurement.UOM, interpMeasurement.Status, interpMeasurement.AdditionalInfo, false);
                    break;
                default:
                    break;
            }
        }

        /// <summary> Updates both type and UOM on the AFValue</summary>
        internal static void UpdateTypeAndUom(this AFValue afValue,
            Type attributeValueType, object attributeValueTypeQualifier, UOM desiredUOM, CultureInfo culture = null)
        {
            if (afValue == null) { return; }

            var afmValue = afValue.Measurement;
            if (afmValue.NeedsConversion(attributeValueType, attributeValueTypeQualifier, desiredUOM))
            {
                // The current culture is used when none is given. An invalid UOM throws only when
                // a desired UOM was actually supplied.
                afValue.Measurement = ConvertTypeAndUom(afmValue, attributeValueType, attributeValueTypeQualifier, desiredUOM, culture ?? CultureInfo.CurrentCulture, desiredUOM != null);
            }
        }

        /// <summary>
        /// For the given ErrorPackager, updates afvalue to match the parameters set on attribute as well as the desiredUOM.
        /// </summary>
        internal static AFValue GetUpdatedValueForAttribute(this IErrorPackager<AFValue> errorPackager, AFValue afvalue, AFAttribute attribute, UOM desiredUOM, bool setAttribute, bool defaultToSourceUOM = true)
        {
            try
            {
                afvalue.UpdateForAttribute(attribute, desiredUOM, setAttribute, defaultToSourceUOM);
                return afvalue;
            }
            catch (Exception ex)
            {
                // A failure is returned as a packaged error value for this attribute instead of
                // being thrown.
                return errorPackager.PackageError(attribute, ex);
            }
        }

        /// <summary>
        /// Updates the afvalue to match the parameters set on attribute as well as the desiredUOM.
        /// </summary>
        internal static void UpdateForAttribute(this AFValue afvalue, AFAttribute attribute, UOM desiredUOM, bool setAttribute, bool defaultToSourceUOM = true)
        {
            if (afvalue == null) { return; }

            UOM defaultAttributeUOM = attribute.DefaultUOM;

            // If the UOM of the value hasn't already been set, then set it now
            AFMeasurement value = afvalue.Measurement;
            if (value.UOM == null && !value.IsValueNull && value.SupportsUOM)
            {
                // A value without a UOM takes the data reference UOM when allowed and present,
                // otherwise the attribute default. Null values and types without UOM support are
                // skipped.
                UOM uom = defaultToSourceUOM ? attribute.DataReference?.UOM ?? defaultAttributeUOM : defaultAttributeUOM;
                afvalue.Measurement = value.CloneWith(uom, true);
            }

            // Now that all the properties have been set, from the source UOM to the target UOM and target value type are set, do the update.
            afvalue.UpdateTypeAndUom(attribute.Type, attribute.TypeQualifier, desiredUOM ?? defaultAttributeUOM, CultureInfo.CurrentCulture);

            // Finally set the attribute to the AFValue.
            if (setAttribute)
            {
                // Assigned only after conversion succeeds, so a value that fails conversion keeps
                // its previous attribute.
                afvalue.Attribute = attribute;
            }
        }

        /// <summary>
        /// Updates the afvalues in the collection to match the parameters set on attribute as well as the desiredUOM.
        /// </summary>
        internal static void UpdateForAttribute(this AFValues afvalues, AFAttribute attribute, UOM desiredUOM, bool setAttribute)
        {
            // Whether the caller gave a UOM decides, further down, whether an invalid desired UOM
            // throws or is tolerated. The default UOM alone never makes it throw.
            bool defaultDesiredUOM = (desiredUOM == null);
            UOM sourceUOM = attribute.DataReference.UOM;
            UOM attributeDefaultUOM = attribute.DefaultUOM;
            if (defaultDesiredUOM)
            {
                desiredUOM = attributeDefaultUOM;
            }

            bool potentialAssignUnits = false;
            UOM assignedUOM = null;

            if (sourceUOM != null)
            {
                assignedUOM = sourceUOM;
                potentialAssignUnits = true;
            }
            else if (attributeDefaultUOM != null)
            {
                assignedUOM = attributeDefaultUOM;
                potentialAssignUnits = true;
            }

            // The change requires a straight up conversion
            Type attributeValueType = attribute.Type;
            object attributeValueTypeQualifier = attribute.TypeQualifier;

            bool limitQualifier = attributeValueTypeQualifier != null;
            bool limitType = attributeValueType != typeof(object);
            CultureInfo culture = CultureInfo.CurrentCulture;
            for (int i = 0; i < afvalues.Count; i++)
            {
                AFValue afvalue = afvalues[i];
                try
                {
                    if (afvalue == null) { continue; }

                    AFMeasurement value = afvalue.Measurement;

                    // If the UOM of the value hasn't already been set, then set it now
                    if (potentialAssignUnits && value.UOM == null && value.SupportsUOM)
                    {
                        // The assigned UOM is a data reference UOM when one exists, otherwise the
                        // attribute default. The flag passed here is false, while the single-value
                        // overload passes true.
                        value = value.CloneWith(assignedUOM, false);
                    }

                    // If the conversion is required, then convert the UOM
                    if (value.NeedsConversion(attributeValueType, desiredUOM, limitType, limitQualifier))
                    {
                        // The last argument is true only when the caller named a UOM. A UOM that
                        // came from the attribute default does not make the conversion throw.
                        value = ConvertTypeAndUom(value, attributeValueType, attributeValueTypeQualifier, desiredUOM, culture, !defaultDesiredUOM);
                    }
                    afvalue.Measurement = value;
                }
                catch (InvalidCastException ex)
                {
                    // Test if this invalid cast exception is because the enum set is incomplete and an underlying enum value is missing.
                    // If we always set the measurement to an error state in this scenario, a data pipe full scan would blast away all tags
                    // that are mapped to an enumeration set attribute that is considered 'incomplete'. This would in turn cause a loss in
                    // tag configurations to PI Points - displayDigist, pointSource, and storage settings.
                    // Reference: Defect 157428
                    if (ex.InnerException is InvalidOperationException &&
                        (((InvalidOperationException)ex.InnerException).Data?.Contains(WARN_EnumSetIsIncomplete) ?? false))
                    {
                        afvalue.Measurement = AFMeasurementFactory.Create(ex, null);
                    }
                    else
                    {
                        throw;
                    }
                }

                if (setAttribute)
                {
                    // Runs for error-converted values as well, so they keep their association with
                    // the attribute.
                    afvalue.Attribute = attribute;
                }
            }

            // Finally set the attribute to the AFValues collection.
            if (setAttribute)
            {
                // The collection itself is linked to the attribute once, after every element has
                // been processed.
                afvalues.SetAttribute(attribute, false);
            }
        }

        /// <summary>
        /// Converts Measurement to the reqired attributeValueType, attributeValueTypeQualifier, and desiredUOM
        /// </summary>
        internal static AFMeasurement ConvertTypeAndUom(this AFMeasurement measurement, Type attributeValueType, object attributeValueTypeQualifier, UOM desiredUOM, CultureInfo culture, bool throwIfDesiredUOMInvalidForValue)
        {
            // Arrays are handled before the DBNull and scalar paths. Each element is converted on
            // its own.
            if (attributeValueType != null && attributeValueType.IsArray)
            {
                return ConvertArray(measurement, attributeValueType, attributeValueTypeQualifier, desiredUOM, culture);
            }

            // Converting to dummy DBNull type, just confirm that it is a DBNull conversion
            if (attributeValueType == typeof(DBNull))
            {
                // A DBNull target accepts only a null value, and nothing is converted.
                if (!measurement.IsValueNull)
                {
                    throw new InvalidCastException(Resources.ERR_INVALID_VALUETYPE);
                }

                return measurement;
            }

            // The UOM is converted first, while the value is still in its source type. The third
            // argument tells the conversion whether the value already has the target type.
            measurement = measurement.ConvertToUOM(desiredUOM, true, measurement.IsValueInstanceOfType(attributeValueType));

            // If it is currently the right type,
            // and it doesn't need to be limited in the type then we don't need to do anything more
            if (measurement.IsValueInstanceOfType(attributeValueType) && attributeValueTypeQualifier == null) { return measurement; }

            // If it is currently the right type,
            // but it needs to be limited in its type then we should do so. But we did not change the UOM at all
            // so we don't need to pass the UOM to constructor like we do below
            if (!measurement.IsValueNull && !measurement.IsValueDBNull && attributeValueType != typeof(object))
            {
                // Now change the type
                object value = measurement.ObjectValue;
                UOM valueUOM = measurement.UOM;
                try
                {
                    if (!measurement.IsValueInstanceOfType(attributeValueType))
                    {
                        if (attributeValueType == typeof(DateTime))
                        {
                            // Convert AFTime to DateTime
                            value = AFTime.ToDateTime(value, AFTime.Now, null);
                        }
                        else if (attributeValueType == typeof(AFTime))
                        {
                            // Convert DateTime or PITime to AFTime
                            value = new AFTime(value, (IFormatProvider)null);
                        }
                        else if (attributeValueTypeQualifier != null)
                        {
                            value = ConvertQualifiedValue(value, attributeValueTypeQualifier);
                        }
                        else
                        {
                            // If the qualifier is null there is no further need to check for a resulting exception
                            if (!(value is Exception))
                            {
                                // Make sure that time attributes get converted to AFTime
                                if (value is DateTime)
                                {
                                    // Special behavior: when converting a DateTime value to a time attribute, our number value and uom should represent its UTC value.
                                    value = new AFTime((DateTime)value);
                                }

                                if (value is AFTime)
                                {
                                    if (attributeValueType == typeof(string))
                                    {
                                        value = ((AFTime)value).ToString();
                                    }
                                    else if (AFAttributeTemplate.TypeSupportsUOM(attributeValueType))
                                    {
                                        // Convert time objects to the number of seconds they represent
                                        value = ((AFTime)value).UtcSeconds;
                                        // Time converted to a number is in seconds. When the value
                                        // had no UOM but a target UOM exists, seconds are assumed,
                                        // so the later UOM handling has a source unit.
                                        if (valueUOM == null && desiredUOM != null)
                                        {
                                            valueUOM = desiredUOM.Database.UOMs["s"];
                                        }
                                    }
                                }
                                else if (value is Guid && attributeValueType == typeof(string))
                                {
                                    value = value.ToString();
                                }
                                else if (value is string)
                                {
                                    if (attributeValueType == typeof(double))
                                    {
                                        // The default string of Double.MaxValue is rounded and
                                        // lies outside the double range, so parsing it back would
                                        // overflow. Both extremes are matched by text and assigned
                                        // directly. Any other string falls through to ChangeType.
                                        if (String.Equals(value.ToString(), Double.MaxValue.ToString(CultureInfo.InvariantCulture), StringComparison.OrdinalIgnoreCase))
                                        {
                                            value = Double.MaxValue;
                                        }
                                        else if (String.Equals(value.ToString(), Double.MinValue.ToString(CultureInfo.InvariantCulture), StringComparison.OrdinalIgnoreCase))
                                        {
                                            value = Double.MinValue;
                                        }
                                    }
                                    else if (attributeValueType == typeof(float))
                                    {
                                        if (String.Equals(value.ToString(), Single.MaxValue.ToString(CultureInfo.InvariantCulture), StringComparison.OrdinalIgnoreCase))
                                        {
                                            value = Single.MaxValue;
                                        }
                                        else if (String.Equals(value.ToString(), Single.MinValue.ToString(CultureInfo.InvariantCulture), StringComparison.OrdinalIgnoreCase))
                                        {
                                            value = Single.MinValue;
                                        }
                                    }
                                    else if (attributeValueType == typeof(Guid))
                                    {
                                        Guid parsedGuid;
                                        if (AFSupport.GuidTryParse(value as string, out parsedGuid))
                                        {
                                            value = parsedGuid;
                                        }
                                    }
                                }
                                else if (value is AFEnumerationValue)
                                {
                                    if (attributeValueType == typeof(string))
                                    {
                                        value = ((AFEnumerationValue)value).Name;
                                    }
                                    else if (attributeValueType.IsValueType)
                                    {
                                        // A numeric or other value-type target gets the
                                        // enumeration's underlying integer. ChangeType then widens
                                        // or narrows it.
                                        value = ((AFEnumerationValue)value).Value;
                                    }
                                }

                                var valStr = value as string;
                                if (valStr != null && valStr.Length == 0)
                                {
                                    // An empty string becomes 0 for any UOM-capable numeric type,
                                    // and null for an enumeration value. For other target types it
                                    // is left for ChangeType.
                                    if (AFAttributeTemplate.TypeSupportsUOM(attributeValueType))
                                    {
                                        // ACE-8488 Return zero when an empty string is converted to a numeric data type
                                        value = 0;
                                    }
                                    else if (attributeValueType == typeof(AFEnumerationValue))
                                    {
                                        value = null;
                                    }
                                }

                                // ACE-6133 In the case when the attributeType is nullable type, System.Convert.ChangeType will produce an exception
                                // Therefore, in order to limit the attribute type, we take the underlying type from the nullable type first.
                                Type underlyingType = Nullable.GetUnderlyingType(attributeValueType);

                                if (value != null && underlyingType != null)
                                {
                                    attributeValueType = underlyingType;
                                }

                                value = Convert.ChangeType(value, attributeValueType, culture);
                            }
                        }
                    }
                    else if (attributeValueTypeQualifier != null)
                    {
                        // This is uncommon. For example only, this is hit when Data Reference is of type Enum - then it returns the Name, 
                        // but we the simulate the async call that takes in an object and just makes sure the object value type is correct.
                        // Convert the qualified value even if the object is alraedy in the correct value type (AFEnumerationValue to AFEnumSetValue)
                        value = ConvertQualifiedValue(measurement.ObjectValue, attributeValueTypeQualifier);
                    }
                }
                catch (Exception ex)
                {
                    // Every conversion failure, whatever its type, surfaces as
                    // InvalidCastException with the original exception as inner. The collection
                    // overload relies on this to inspect that inner exception.
                    throw new InvalidCastException(
                        AFSupport.FormatString(
                            Resources.ERR_CANNOT_CONVERT_TYPE, measurement.ObjectValue, AFSerialize.GetTypeName(attributeValueType)), ex);
                }

                measurement = AFMeasurementFactory.Create(value, valueUOM, measurement.Status, measurement.AdditionalInfo, throwIfDesiredUOMInvalidForValue);
            }
            else if (measurement.IsValueNull)
            {
                // Original value was null so it is allowed to be converted to attributeValueType but it could be a not nullable type. Check for this here
                if (attributeValueType != null && attributeValueType.IsValueType && Nullable.GetUnderlyingType(attributeValueType) == null)
                {
                    throw new InvalidCastException(AFSupport.FormatString(Resources.ERR_CANNOT_SET_TO_NULL, attributeValueType.ToString()));
                }
            }
            return measurement;
        }

        private static AFMeasurement ConvertArray(AFMeasurement measurement, Type attributeValueType, object attributeValueTypeQualifier, UOM desiredUOM, CultureInfo culture)
        {
            Array array;
            Type type = attributeValueType.GetElementType();

            Array measurementToConvert = measurement.ObjectValue as Array;
            // An explicit desired UOM wins. Otherwise the source UOM is kept, and it may be null.
            UOM uom = desiredUOM == null ? measurement.UOM : desiredUOM;

            if (measurementToConvert == null)
            {
                // A scalar value becomes a one-element array of the target element type.
                array = Array.CreateInstance(type, 1);
                array.SetValue(AFAttributeTemplate.ConvertValue(measurement.ObjectValue, measurement.UOM, type, attributeValueTypeQualifier, desiredUOM, culture), 0);
            }
            else
            {
                array = Array.CreateInstance(type, measurementToConvert.Length);
                for (int i = 0; i < measurementToConvert.Length; i++)
                {
                    object inpValue = measurementToConvert.GetValue(i);
                    array.SetValue(AFAttributeTemplate.ConvertValue(inpValue, measurement.UOM, type, attributeValueTypeQualifier, desiredUOM, culture), i);
                }
            }

            // Make sure we don't set the UOM at this point if original UOM is null - it really screws up everything not to be null after this point.
            // Fixes Defect #94988, where an AFValue that was greater than a certain size would fail the async test because the UOM was incorrect.
            return AFMeasurementFactory.Create(array, uom, measurement.Status, measurement.AdditionalInfo, false);
        }

        private static object ConvertQualifiedValue(object orgValue, object valueTypeQualifier)
        {
            object convertedValue = orgValue;

            AFEnumerationSet enumerationSet = valueTypeQualifier as AFEnumerationSet;
            if (enumerationSet != null)
            {
                if (!(orgValue is Exception))
                {
                    AFEnumerationValue orgValueAfEnum = orgValue as AFEnumerationValue;
                    if (orgValueAfEnum != null)
                    {
                        // This is not the same as the valueTypeQualifier, e.g. this value may be from a PI Data Reference, or a hardcoded enum in the template
                        // NOTE: this block is always hit if the EnumerationSet objects are null
                        if (!enumerationSet.Equals(orgValueAfEnum.EnumerationSet))
                        {
                            // Important, this takes the Name of the converted enum and tries to find it in the valueTypeQualifier because the numeric value or underlying
                            //  type int is associated with the EnumerationSet valueTypeQualifier, which could map to different enum names
                            convertedValue = enumerationSet[orgValueAfEnum.Name];

                            if (convertedValue == null)
                            {
                                convertedValue = enumerationSet.GetByValue(orgValueAfEnum.Value);
                            }

                            // An enumeration value that belongs to no set and matched nothing is
                            // kept as it is rather than rejected.
                            if (convertedValue == null && orgValueAfEnum.EnumerationSet == null)
                            {
                                convertedValue = orgValueAfEnum;
                            }
                        }
                    }
                    else
                    {
                        var orgValueStr = orgValue as string;
                        if (!String.IsNullOrEmpty(orgValueStr))
                        {
                            // The name is tried first, then the text as an integer. For example,
                            // "3" finds the entry whose value is 3 when no entry is named "3".
                            convertedValue = enumerationSet[orgValueStr];

                            if (convertedValue == null)
                            {
                                int val;
                                //ACE-3155: Add the ability to set an attribute to a numeral when the enum set is defined by numerals (behavior of AFEnumerationValue.ToString())
                                if (Int32.TryParse(orgValueStr, out val))
                                {
                                    convertedValue = enumerationSet.GetByValue(val);
                                }
                            }
                        }
                        else if (AFAttributeTemplate.TypeSupportsUOM(orgValue.GetType()))
                        {
                            // Fix for ACE-890 where the enum value was being passed as an enum value type.
                            convertedValue = enumerationSet.GetByValue(Convert.ToInt32(orgValue, CultureInfo.InvariantCulture));
                        }
                        else
                        {
                            // Any other type, including a null or empty string, ends here and is
                            // looked up by its string form.
                            convertedValue = enumerationSet[orgValue.ToString()];
                        }
                    }

                    // Reaching this point with no match means the enumeration set has neither the
                    // name nor the numeric value. The Data key lets callers tell this case apart
                    // from other conversion failures, and the collection overload uses it to store
                    // an error value instead of aborting.
                    if (convertedValue == null)
                    {
                        // Fixes Defect #110208, Adds a flag that can be checked in an async scenario to check if the
                        // enumeration set being used is not complete.
                        // Returns an error consistent with DataReference errors
                        InvalidOperationException invalidOperationException =
                             new InvalidOperationException(AFSupport.FormatString(
                                 Resources.ERR_CANNOT_CONVERTTO_ENUMVALUE, orgValue,
                                 enumerationSet.FriendlyName(true, false)))
                        {
                            Data ={
                                // If the InvalidOperationException's Data dictionary contains the key  WARN_EnumSetIsIncomplete, then 
                                // the enum set is incomplete. This is a special case because the error message may return enum flags that
                                // don't make sense because the enum set doesn't actually contain an entry for the numeric value.
                                {WARN_EnumSetIsIncomplete, "Enumeration set is Incomplete"}
                            }

                        };

                        throw invalidOperationException;
                    }
                }
            }

            return convertedValue;
        }
    }
}
