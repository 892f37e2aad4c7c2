using System;
using System.Data;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Text;

using OSIsoft.AF;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Search;
using OSIsoft.AF.Support;
using OSIsoft.AF.Time;
using OSIsoft.AF.UnitsOfMeasure;
using OSIsoft.AF.Data;

using OSIsoft.AF.Service;


namespace OSIsoft.AF.Asset
{
    /// <summary>
    /// A contract struct that represents an attribute value for a specified AFAttributeTemplate object.
    /// </summary>
    [Serializable]
    public struct AFAttributeValueQuery : IEquatable<AFAttributeValueQuery>
    {
        /// <summary>
        /// Excluded from serialization, so a deserialized copy has no service query, and Evaluate
        /// then returns true for every value until SetDCAttributeValueQuery is called again.
        /// </summary>
        [NonSerialized]
        private dcAttributeValueQuery _dcAttributeValueQuery;

        /// <summary>
        /// Constructs an instance of AFAttributeValueQuery.
        /// </summary>
        /// <param name="template">AFAttribute template to be queried.</param>
        /// <param name="searchOperator">A value indicating the search operator to use to compare the attributeValue.</param>
        /// <param name="value">Value of the attribute to query. For enumerationValue, use the name of the set or value. Null is allowed only when comparing with Equals or NotEqual.</param>
        /// <remarks>Comparisons are done using the Invariant Culture, so strings in Equal or NotEqual comparisons are case insensitive.</remarks>
        public AFAttributeValueQuery(AFAttributeTemplate template, AFSearchOperator searchOperator, object value)
            : this(template, searchOperator, value, null)
        {
        }

        /// <summary>
        /// Constructs an instance of AFAttributeValueQuery.
        /// </summary>
        /// <param name="template">AFAttribute template to be queried.</param>
        /// <param name="searchOperator">A value indicating the search operator to use to compare the attributeValue.</param>
        /// <param name="value">Value of the attribute to query. For enumerationValue, use the name of the set or value. Null is allowed only when comparing with Equals or NotEqual.</param>
        /// <param name="uom">Units of Measure of the attribute to query. can be null.</param>
        /// <remarks>Comparisons are done using the Invariant Culture, so strings in Equal or NotEqual comparisons are case insensitive.</remarks>
        public AFAttributeValueQuery(AFAttributeTemplate template, AFSearchOperator searchOperator, object value, UOM uom)
            : this(template, null, searchOperator, value, uom)
        {
        }


        /// <summary>
        /// Both public constructors pass a null path here.
        /// </summary>
        internal AFAttributeValueQuery(AFAttributeTemplate template, string path, AFSearchOperator searchOperator, object value, UOM uom)
            : this()
        {
            this.AttributeTemplate = template;
            this.Operator = searchOperator;
            this.AttributeValue = value;
            this.AttributeUOM = uom;
            this.AttributePath = path;
        }



        /// <summary>
        /// Gets or sets the AttributeTemplate to be queried.
        /// </summary>
        public AFAttributeTemplate AttributeTemplate { readonly get; set; }

        /// <summary>
        /// Gets or sets the AFSearchOperator to be applied to queried value.
        /// </summary>
        public AFSearchOperator Operator { readonly get; set; }

        /// <summary>
        /// Gets or sets the attribute value to be queried.
        /// </summary>
        public object AttributeValue { readonly get; set; }

        /// <summary>
        /// Gets or sets the AF Unit of Measure.
        /// </summary>
        public UOM AttributeUOM { readonly get; set; }

        /// <summary>
        /// Returns the string representation of the AFAttributeValueQuery object.
        /// </summary>
        [DebuggerStepThrough]
        public override string ToString()
        {
            object attrValue;

            Array arrayValue = AttributeValue as Array;

            // Arrays are written as "[a,b]", with the null text standing in for null items. A unit
            // is appended after a space, e.g. "[1,2] m".
            if (arrayValue != null)
            {
                StringBuilder sb = new StringBuilder("[");

                for (int i = 0; i < arrayValue.Length; i++)
                {
                    if (i != 0)
                        sb.Append(",");

                    object arrayItem = arrayValue.GetValue(i) ?? OSIsoft.AF.Properties.Resources.MSG_NULL;
                    sb.Append(arrayItem);
                }

                sb.Append("]");

                attrValue = sb.ToString();
            }
            else if (AttributeValue != null)
            {
                attrValue = AttributeValue;
            }
            else
            {
                attrValue = OSIsoft.AF.Properties.Resources.MSG_NULL;
            }

            if (AttributeUOM != null)
                attrValue = AFSupport.FormatString("{0} {1}", attrValue, AttributeUOM);

            // The template name is preferred; the path appears only when no template is set.
            string attrTemplate = AttributeTemplate != null ? AttributeTemplate.Name : this.AttributePath;

            return AFSupport.FormatString(OSIsoft.AF.Properties.Resources.FMT_AttributeValueQuery, attrTemplate, this.Operator, attrValue);
        }


        /// <summary>
        /// Returns whether two AFAttributeValueQuery objects are equal.
        /// </summary>
        /// <param name="obj"> The object to compare with the current Object.</param>
        /// <returns>Returns true if the objects are equal; otherwise false.</returns>
        [DebuggerStepThrough]
        public override bool Equals(object obj)
        {
            return (obj is AFAttributeValueQuery) && Equals((AFAttributeValueQuery)obj);
        }

        /// <summary>
        /// Returns whether this AFAttributeValueQuery and another AFAttributeValueQuery are equal.
        /// </summary>
        /// <returns>Returns true if the objects are equal; otherwise false.</returns>
        public bool Equals(AFAttributeValueQuery obj)
        {
            // Values are compared with Object.Equals, so array values compare by reference: two
            // queries built from equal but distinct arrays are not equal. The service query is
            // left out of the comparison.
            return Operator == obj.Operator &&
                Object.Equals(AttributeTemplate, obj.AttributeTemplate) &&
                Object.Equals(AttributePath, obj.AttributePath) &&
                Object.Equals(AttributeValue, obj.AttributeValue) &&
                Object.Equals(AttributeUOM, obj.AttributeUOM);
        }

        /// <summary>
        /// Serves as a hash function for a particular type.
        /// Represents our hashcode implementation.
        /// </summary>
        /// <returns>A hash code for the current obj.</returns>
        /// <remarks>Note that hash code is generated locally and is not guaranteed to be same with the server. It should not be used as unique identifier.</remarks>
        [DebuggerStepThrough]
        public override int GetHashCode()
        {
            // Null members are skipped instead of hashed, which keeps equal queries with null
            // fields on the same hash.
            int hash = Operator.GetHashCode();

            if (AttributeTemplate != null)
                hash = AFSupport.CombineHashCodes(hash, AttributeTemplate.GetHashCode());

            if (AttributePath != null)
                hash = AFSupport.CombineHashCodes(hash, AttributePath.GetHashCode());

            if (AttributeValue != null)
                hash = AFSupport.CombineHashCodes(hash, AttributeValue.GetHashCode());

            if (AttributeUOM != null)
                hash = AFSupport.CombineHashCodes(hash, AttributeUOM.GetHashCode());

            return hash;
        }


        /// <summary>
        /// Checks for equality between a AFAttributeValueQuery and an AFAttributeValueQuery object.
        /// </summary>
        /// <param name="lhs">Left hand side of the equality operator.</param>
        /// <param name="rhs">Right hand side of the equality operator.</param>
        /// <returns>Returns true if the two objects are equal; otherwise false.</returns>
        [DebuggerStepThrough]
        public static bool operator ==(AFAttributeValueQuery lhs, AFAttributeValueQuery rhs)
        {
            return lhs.Equals(rhs);
        }

        /// <summary>
        /// Checks for inequality between a AFAttributeValueQuery and an AFAttributeValueQuery object.
        /// </summary>
        /// <param name="lhs">Left hand side of the equality operator.</param>
        /// <param name="rhs">Right hand side of the equality operator.</param>
        /// <returns>Returns true if the two objects are not equal; otherwise false.</returns>
        [DebuggerStepThrough]
        public static bool operator !=(AFAttributeValueQuery lhs, AFAttributeValueQuery rhs)
        {
            return !lhs.Equals(rhs);
        }

        #region Internal Methods

        internal string AttributePath { readonly get; set; }

        /// <summary>
        /// The struct is built first because the conversion reads it. The query's unit is always
        /// null on this path.
        /// </summary>
        internal static AFAttributeValueQuery Create(AFAttributeTemplate template, AFSearchOperator searchOperator, object value, bool useAttrPath, bool convertToCanonical = true, string path = null)
        {
            AFAttributeValueQuery avq = new AFAttributeValueQuery(template, path, searchOperator, value, null);

            // Set the dcAttributeValueQuery
            avq.SetDCAttributeValueQuery(AFValue.ConvertToDCAttributeValueQuery(avq, convertToCanonical, useAttrPath));
            return avq;
        }

        internal dcAttributeValueQuery DCAttributeValueQuery
        {
            get { return _dcAttributeValueQuery; }
        }

        /// <summary>
        /// This is a struct, so calling this on a copy leaves the original without the service
        /// query.
        /// </summary>
        internal void SetDCAttributeValueQuery(dcAttributeValueQuery dcValueQuery)
        {
            this._dcAttributeValueQuery = dcValueQuery;
        }


        //Returns the database for the first template in the collection.  All other templates must use the same database or the method throws an exception. 
        internal static AFDatabase Validate(AFAttributeValueQuery[] valueQuery)
        {
            // An empty array is rejected with ArgumentNullException as well, not only a null one.
            if (valueQuery == null || valueQuery.Length == 0)
            {
                throw new ArgumentNullException("valueQuery");
            }

            AFDatabase database = null;

            // The database comes from the first template, and every later template must belong to
            // it. Each template is checked for null or deletion first.
            foreach (AFAttributeValueQuery v in valueQuery)
            {
                AFObject.CheckNullOrDeleted("valueQuery.AttributeTemplate", v.AttributeTemplate);
                AFAttributeValueQuery.Validate(v.AttributeTemplate, true);

                if (database == null)
                {
                    database = v.AttributeTemplate.Database;
                }
                else
                {
                    AFObject.VerifyDatabaseParameter("valueQuery.AttributeTemplate", database, v.AttributeTemplate, false);
                }
            }

            return database;
        }

        // Allow null templates to be used as this is used for id query which does not have an attribute template defined
        internal static bool Validate(AFAttributeTemplate template, bool throwOnError = true)
        {
            if (template != null)
            {
                // Formula UOM has no meaning in value search. # 37568
                if (UOM.IsFormulaUOM(template.DefaultUOM))
                {
                    if (throwOnError)
                        throw new ArgumentException(AFSupport.FormatString(OSIsoft.AF.Properties.Resources.ERR_FORMULA_UOM_NOT_SUPPORTED, template.DefaultUOM, template.FriendlyName(true, false)));
                    else
                        return false;
                }
                if (template.DefaultUOM != null)
                {
                    // Default UOM is allowed only for numeric types. 37568
                    if (template.Type != typeof(double) && template.Type != typeof(float))
                    {
                        if (throwOnError)
                            throw new ArgumentException(AFSupport.FormatString(OSIsoft.AF.Properties.Resources.ERR_DEFAULT_UOM_NOT_SUPPORTED_FOR_TYPE, template.DefaultUOM, template.FriendlyName(true, false)));
                        else
                            return false;
                    }
                }
            }

            return true;
        }


        /// <summary>
        /// The passed AFValue is changed in place: a null enumeration value may be replaced, and
        /// its type and unit are converted before comparing. With no service query every value
        /// matches, while a null AFValue never matches, even for NotEqual.
        /// </summary>
        internal bool Evaluate(AFValue value)
        {
            if (this.DCAttributeValueQuery == null)
            {
                return true;
            }

            if (value == null)
            {
                return false;
            }

            if (this.AttributeTemplate != null)
            {
                // For backward compatibility: Old behavior is if value is null and type is enumeration value then
                // get the enumeration value corresponding to null index or (if not defined) the value with minimum integer index
                // In such case, we'll convert the value to correct enum value and then do the comparison
                if (value.IsValueNull && this.AttributeTemplate.Type == typeof(AFEnumerationValue))
                {
                    // A null enumeration value takes the template's value for a null index. If
                    // that is still null, only NotEqual matches.
                    value.Value = this.AttributeTemplate.GetValue(null);
                    if (value.IsValueNull)
                    {
                        //not optimal, however this will apply only to number enums
                        //new set: if the value was null still then we filtered out bad values and we'll apply "not equal"
                        return (this.Operator == AFSearchOperator.NotEqual);
                    }
                }

                if (!value.IsValueNull)
                {
                    UOM uom = null;

                    // The target is the canonical unit of the template's default unit class. If
                    // there is none, the canonical unit of the value's own class is used.
                    if (this.AttributeTemplate.DefaultUOM != null && this.AttributeTemplate.DefaultUOM.Class != null)
                    {
                        uom = this.AttributeTemplate.DefaultUOM.Class.CanonicalUOM;
                    }

                    if (uom == null && value.UOM != null)
                    {
                        uom = value.UOM.Class.CanonicalUOM;
                    }
                    AFValueConverter.UpdateTypeAndUom(value, this.AttributeTemplate.Type, this.AttributeTemplate.TypeQualifier, uom, null);
                }
            }

            // Enumeration sets, Int64 and UInt64 compare as long. UInt16, UInt32 and any type not
            // listed here fall back to double.
            switch (this.DCAttributeValueQuery.ActualDataType)
            {
                case dcActualType.EnumerationSet:
                case dcActualType.Int64:
                case dcActualType.UInt64:
                    return EvaluateLong(value.Value);
                case dcActualType.Double:
                case dcActualType.UInt16:
                case dcActualType.UInt32:
                    return EvaluateDouble(value.Value);
                case dcActualType.String:
                    return EvaluateString(value.Value);
                case dcActualType.Guid:
                    return EvaluateGuid(value.Value);
                default:
                    return EvaluateDouble(value.Value);
            }

        }


        /// <summary>
        /// Any conversion failure, including a UInt64 above long.MaxValue, lands in the catch, so
        /// such a value matches NotEqual and nothing else. Single-value operators read only
        /// Values[0], and operators not listed match everything.
        /// </summary>
        private bool EvaluateLong(object value)
        {
            try
            {
                long valueLong;

                if (value is DateTime) // Convert to ticks. If value is not UTC, just assume it to be UTC
                    valueLong = AFSerialize.ConvertToLong((DateTime)(value));
                else if (value is UInt64) // Cast this of possible - note can fail if value is too large
                    valueLong = AFSerialize.ConvertToLong((UInt64)(value));
                else if (value is AFEnumerationValue) // Convert to enumeration value ID
                    valueLong = Convert.ToInt64(((AFEnumerationValue)value).Value);
                else
                    valueLong = Convert.ToInt64((Object)value, CultureInfo.InvariantCulture);

                //(contract has the only values in it below after the Equals)
                switch (Operator)
                {
                    case AFSearchOperator.Equal:
                        return valueLong == DCAttributeValueQuery.Values[0].ValueInt;
                    case AFSearchOperator.NotEqual:
                        return valueLong != DCAttributeValueQuery.Values[0].ValueInt;
                    case AFSearchOperator.LessThan:
                        return valueLong < DCAttributeValueQuery.Values[0].ValueInt;
                    case AFSearchOperator.GreaterThan:
                        return valueLong > DCAttributeValueQuery.Values[0].ValueInt;
                    case AFSearchOperator.LessThanOrEqual:
                        return valueLong <= DCAttributeValueQuery.Values[0].ValueInt;
                    case AFSearchOperator.GreaterThanOrEqual:
                        return valueLong >= DCAttributeValueQuery.Values[0].ValueInt;
                    // Matches when any listed value is equal. An empty list never matches.
                    case AFSearchOperator.In:
                        for (int i = 0; i < DCAttributeValueQuery.Values.Length; i++)
                        {
                            if (valueLong == DCAttributeValueQuery.Values[i].ValueInt)
                                return true;
                        }
                        return false;
                    default:
                        return true; // this.Operator == AFSearchOperator.NoneOf
                }
            }
            catch
            {
                return (this.Operator == AFSearchOperator.NotEqual); // True if (AFValue.IsValueNull)
            }
        }


        private bool EvaluateDouble(object value)
        {
            try
            {
                double valueDouble;

                // A float is converted as a single and then widened to double. Equal and NotEqual
                // go through DoubleCompare, while In uses exact ==, so both can give different
                // results for the same pair.
                if (value is float) // cast to single value and then promote
                    valueDouble = Convert.ToSingle(value, CultureInfo.InvariantCulture);
                else
                    valueDouble = Convert.ToDouble(value, CultureInfo.InvariantCulture);

                //(contract has the only values in it below after the Equals)
                switch (Operator)
                {
                    case AFSearchOperator.Equal:
                        return AFSupport.DoubleCompare(valueDouble, DCAttributeValueQuery.Values[0].ValueDouble);
                    case AFSearchOperator.NotEqual:
                        return !AFSupport.DoubleCompare(valueDouble, DCAttributeValueQuery.Values[0].ValueDouble);
                    // Bug# 128936, Search for Boolean objects with an attribute is ignoring the query's comparison operator.
                    case AFSearchOperator.LessThan:
                        return valueDouble < DCAttributeValueQuery.Values[0].ValueDouble;
                    case AFSearchOperator.GreaterThan:
                        return valueDouble > DCAttributeValueQuery.Values[0].ValueDouble;
                    case AFSearchOperator.LessThanOrEqual:
                        return valueDouble <= DCAttributeValueQuery.Values[0].ValueDouble;
                    case AFSearchOperator.GreaterThanOrEqual:
                        return valueDouble >= DCAttributeValueQuery.Values[0].ValueDouble;
                    case AFSearchOperator.In:
                        for (int i = 0; i < DCAttributeValueQuery.Values.Length; i++)
                        {
                            if (valueDouble == DCAttributeValueQuery.Values[i].ValueDouble)
                                return true;
                        }
                        return false; // none found
                    default:
                        return true; // this.Operator == AFSearchOperator.NoneOf
                }
            }
            catch
            {
                return (this.Operator == AFSearchOperator.NotEqual); // True if (AFValue.IsValueNull)
            }
        }

        private bool EvaluateString(object value)
        {
            try
            {
                string valueString = Convert.ToString(value, CultureInfo.InvariantCulture);

                if (Operator != AFSearchOperator.In)
                {
                    // Every operator except In is handed to AFSearch.EvaluateString with
                    // Values[0]. In accepts a match against any listed string.
                    return AFSearch.EvaluateString(false, Operator, valueString, DCAttributeValueQuery.Values[0].ValueString, true);
                }
                else
                {
                    for (int i = 0; i < DCAttributeValueQuery.Values.Length; i++)
                    {
                        if (AFSupport.StringCompare(valueString, DCAttributeValueQuery.Values[i].ValueString, true))
                            return true;
                    }
                    return false; // none found
                }
            }
            catch
            {
                return (this.Operator == AFSearchOperator.NotEqual); // True if (AFValue.IsValueNull)
            }
        }

        private bool EvaluateGuid(object value)
        {
            try
            {
                // A value that is not a Guid fails the unbox, and a malformed query string fails
                // the Guid constructor; both land in the catch, where only NotEqual matches. Range
                // operators match every Guid.
                Guid valueGuid = (Guid)value;

                if (Operator != AFSearchOperator.In)
                {
                    Guid guidToBeCompared = new Guid(DCAttributeValueQuery.Values[0].ValueString);

                    switch (Operator)
                    {
                        case AFSearchOperator.Equal:
                            return valueGuid.Equals(guidToBeCompared);
                        case AFSearchOperator.NotEqual:
                            return !valueGuid.Equals(guidToBeCompared);
                        default:
                            return true; // this.Operator == AFSearchOperator.NoneOf
                    }
                }
                else
                {
                    for (int i = 0; i < DCAttributeValueQuery.Values.Length; i++)
                    {
                        Guid guidToBeCompared = new Guid(DCAttributeValueQuery.Values[i].ValueString);

                        if (valueGuid.Equals(guidToBeCompared))
                            return true;
                    }
                    return false; // none found
                }
            }
            catch
            {
                return (this.Operator == AFSearchOperator.NotEqual); // True if (AFValue.IsValueNull)
            }
        }

        #endregion Internal Methods
    }
}
