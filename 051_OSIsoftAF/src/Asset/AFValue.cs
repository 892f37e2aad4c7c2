using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Runtime.InteropServices;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using OSIsoft.AF.Analysis;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Data;
using OSIsoft.AF.Data.Measurement;
using OSIsoft.AF.Diagnostics;
using OSIsoft.AF.EventFrame;
using OSIsoft.AF.Notification;
using OSIsoft.AF.PI;
using OSIsoft.AF.Search;
using OSIsoft.AF.Service;
using OSIsoft.AF.Support;
using OSIsoft.AF.Time;
using OSIsoft.AF.UnitsOfMeasure;
namespace OSIsoft.AF.Asset
{
  /// <summary>
  /// Represents a value of an attribute or a PI point.
  /// </summary>
  [Serializable]
  [DebuggerDisplay("AFValue={ToString()} UOM={UOM} Timestamp={Timestamp} IsGood={IsGood}")]
  public sealed class AFValue : ISerializable, IPIPersist, IComparable, IComparable<AFValue>, IEquatable<AFValue>
  {
    private AFTime _timestamp;

    private AFMeasurement _measurement;

    private object _attributeOrPIPoint;

    internal const string XML_VALUE_COL = "Value";
    internal const string XML_STATUS_COL = "Status";
    internal const string XML_TIMESTAMP_COL = "Timestamp";
    internal const string XML_TIMESTAMP_V1_COL = "TimeStamp";
    internal const string XML_UOM_COL = "UOM";
    internal const string XML_ISGOOD_V1_COL = "IsGood";
    /// <summary>
    /// Smallest normal double = 2.2250738585072014E-308, rounded up to 2.23E-308.
    /// </summary>
    private const double SQLEpsilon = 2.23e-308;

    [DebuggerStepThrough]
    private static bool SupportsOptimizedAttributeValueStorage(AFObject owner)
    {
      // A value with no owner or no system is treated as supporting the optimized storage.
      if ((owner != null) && (owner.PISystem != null))
      {
        return owner.PISystem.ServerCompatibilityNumber >= 2600000;
      }
      return true;
    }

    private static bool CheckSQLValue(double value)
    {
      if ((double.IsInfinity(value)) || (double.IsNaN(value)))
      {
        return false;
      }
      // This rejects nonzero values smaller in magnitude than the smallest normal double. For
      // example, 1e-310 fails this check, while both 0 and 2.3e-308 pass.
      if ((value != 0) && (value > -SQLEpsilon) && (value < SQLEpsilon))
      {
        return false;
      }
      return true;
    }

    /// <summary>
    /// A float is not checked for subnormal values. Every float subnormal is far larger than
    /// SQLEpsilon once widened to double, so only infinity and NaN are rejected.
    /// </summary>
    private static bool CheckSQLValue(float value)
    {
      if ((float.IsInfinity(value)) || (float.IsNaN(value)))
      {
        return false;
      }
      return true;
    }

    /// <summary>
    /// This returns whether default values must also be searched. templateID ends up holding the
    /// element template of the last query item that has one, and items whose conversion yields null
    /// are dropped from dcValueQuery.
    /// </summary>
    internal static bool ConvertToDCAttributeValueQuery(PISystem system, AFAttributeValueQuery[] afValueQuery,
      Type instanceType, out Guid templateID, out List<AFAttributeValueQuery> drValueQuery,
      out dcAttributeValueQuery[] dcValueQuery)
    {
      templateID = Guid.Empty;
      drValueQuery = null;
      dcValueQuery = null;
      if (afValueQuery == null)
      {
        return false;
      }

      bool searchDefaultValue = false;
      List<dcAttributeValueQuery> vQueryList = new List<dcAttributeValueQuery>();
      for (int i = 0; i < afValueQuery.Length; i++)
      {
        AFAttributeValueQuery queryItem = afValueQuery[i];
        dcAttributeValueQuery dcQueryItem = AFValue.ConvertToDCAttributeValueQuery(system, queryItem,
          instanceType, /*updateDRValueQuery*/true, /*convertToCanonical*/true, ref drValueQuery,
          ref searchDefaultValue, ref templateID, /*useAttrPath*/false);
        if (dcQueryItem != null)
        {
          vQueryList.Add(dcQueryItem);
        }
      }
      dcValueQuery = vQueryList.ToArray();

      return searchDefaultValue;
    }
    internal static dcAttributeValueQuery ConvertToDCAttributeValueQuery(AFAttributeValueQuery afValueQuery,
      bool convertToCanonical, bool useAttrPath)
    {
      List<AFAttributeValueQuery> drValueQuery = null;
      // Starting with true turns off the default-value check, because this single-item path
      // ignores that result.
      bool searchDefaultValue = true;
      Guid templateID = Guid.Empty;
      return ConvertToDCAttributeValueQuery(null, afValueQuery, null, false, convertToCanonical, ref drValueQuery,
        ref searchDefaultValue, ref templateID, useAttrPath);
    }

    private static dcAttributeValueQuery ConvertToDCAttributeValueQuery(PISystem system,
      AFAttributeValueQuery afValueQuery, Type instanceType, bool updateDRValueQuery, bool convertToCanonical,
      ref List<AFAttributeValueQuery> drValueQuery, ref bool searchDefaultValue, ref Guid templateID,
      bool useAttrPath)
    {
      // The search operator enum is cast across through byte, so both enums must keep the same
      // numeric values.
      dcSearchOperator searchOperator = (dcSearchOperator)(byte)afValueQuery.Operator;

      dcAttributeValueQuery ret = new dcAttributeValueQuery();
      ret.Values = ConvertToDCQueryValues(system, afValueQuery.AttributeTemplate, afValueQuery.AttributeValue,
        afValueQuery.AttributeUOM, convertToCanonical, ref searchOperator, ref searchDefaultValue,
        out dcActualType queryValueType, useAttrPath);
      if (ret.Values == null)
      {
        return null;
      }

      ret.ActualDataType = queryValueType;
      ret.AttributeTemplateID = afValueQuery.AttributeTemplate?.ID ?? Guid.Empty;
      ret.SearchOperator = searchOperator;

      if (afValueQuery.AttributeTemplate?.ElementTemplate != null)
      {
        templateID = afValueQuery.AttributeTemplate.ElementTemplate.ID;
      }

      // DR plugins may want to modify query values. Always send to plugin.
      if (afValueQuery.AttributeTemplate?.DataReferencePlugIn != null)
      {
        afValueQuery.SetDCAttributeValueQuery(ret);
        if (updateDRValueQuery)
        {
          if (drValueQuery == null)
          {
            drValueQuery = new List<AFAttributeValueQuery>();
          }

          drValueQuery.Add(afValueQuery);

          // Do not send values for DR attributes for which the Template belongs to a different template than what was specified in the query
          if ((instanceType == null) || (afValueQuery.AttributeTemplate.ElementTemplate == null) ||
            (afValueQuery.AttributeTemplate.ElementTemplate.InstanceType != instanceType))
          {
            ret = null;
          }
        }
      }

      return ret;
    }

    internal static dcAttributeValueQueryID[] ConvertToDCAttributeValueQueryIds(IList<AFAttributeValueQueryID> objectIds)
    {
      dcAttributeValueQueryID[] queries = new dcAttributeValueQueryID[objectIds != null ? objectIds.Count : 0];
      for (int i = 0; i < queries.Length; i++)
      {
        queries[i] = new dcAttributeValueQueryID()
        {
          AttributeID = objectIds[i].AttributeID,
          ElementID = objectIds[i].ElementID,
        };
      }

      return queries;
    }

    internal static dcQueryValue[] ConvertToDCQueryValues(PISystem system, AFAttributeTemplate attrTemplate,
      object value, UOM uom, bool convertToCanonical, ref dcSearchOperator searchOperator, ref bool searchDefaultValue,
      out dcActualType queryValueType, bool useAttrPath)
    {
      if (value == null)
      {
        value = String.Empty;
      }

      // The value cannot be null at this point, because null was replaced by an empty string
      // above. The template's type may still replace typeOfValue in GetQueryValueDCQueryValueType.
      Type typeOfValue = value?.GetType();

      bool isSystemState = false;
      var valueEV = value as AFEnumerationValue;
      if (!useAttrPath)
      {
        // Searching for the system state enumeration value 248 is sent as an Int64 query whose
        // string is the system state set ID, so it is never typed from the attribute template.
        if (AFEnumerationSet.IsSystemStateSet(valueEV?.EnumerationSet?.ID ?? Guid.Empty) && (valueEV.Value == 248))
        {
          queryValueType = dcActualType.Int64;
          isSystemState = true;
        }
        else
        {
          // When there is no system, 210000090 is used as the compatibility number. It is at least
          // 2800050, so the UInt64 and Single query types are chosen.
          queryValueType = GetQueryValueDCQueryValueType(typeOfValue, attrTemplate, (AFSearchOperator)searchOperator,
            system?.ServerCompatibilityNumber ?? 210000090, useAttrPath);
        }
      }
      else
      {
        queryValueType = GetQueryValueDCQueryValueType(typeOfValue, attrTemplate, (AFSearchOperator)searchOperator,
          system?.ServerCompatibilityNumber ?? 210000090, useAttrPath);
      }

      int maxStringLen = Int32.MaxValue;
      if ((attrTemplate != null) && (queryValueType == dcActualType.String))
      {
        if (attrTemplate.IsIndexed && !useAttrPath)
        {
          maxStringLen = 40;
        }
        else if (searchOperator == dcSearchOperator.In)
        {
          // Indexed string attributes are limited to 40 characters. An In search may use 4096
          // characters only when there is no system or the server compatibility number is at least
          // 2600000, and 40 otherwise.
          maxStringLen = ((system == null) || (system.ServerCompatibilityNumber >= 2600000)) ? 4096 : 40;
        }
      }

      dcQueryValue[] queryValues = null;
      // Arrays are allowed only with the In operator. Each element is converted and validated on
      // its own, and the default-value flag turns true as soon as any element matches the template
      // default.
      if (typeOfValue.IsArray)
      {
        if (searchOperator != dcSearchOperator.In)
        {
          throw new ArgumentException(Properties.Resources.ERR_VALUEQUERY_INVALID_OPERATOR_FOR_ARRAY);
        }

        Array array = (Array)value;
        queryValues = new dcQueryValue[array.Length];
        for (int i = 0; i < array.Length; i++)
        {
          object aValue = convertToCanonical ? CanonicalValue(attrTemplate, array.GetValue(i), uom) : array.GetValue(i);
          queryValues[i] = SetQueryValueToDCQueryValue(queryValueType, aValue, maxStringLen);
          if (!searchDefaultValue && !useAttrPath)
          {
            searchDefaultValue = IsSearchDefaultValueRequired(attrTemplate, (AFSearchOperator)searchOperator,
              queryValueType, queryValues[i]);
          }
        }
      }
      else
      {
        object canonicalValue = convertToCanonical ?
          CanonicalValue(attrTemplate, value, uom) : value;
        var queryValue = SetQueryValueToDCQueryValue(queryValueType, canonicalValue, maxStringLen);
        if (isSystemState)
        {
          queryValue.ValueString = AFEnumerationSet.SYSTEM_STATESET_ID.ToString();
        }
        if (queryValueType == dcActualType.String)
        {
          if ((searchOperator == dcSearchOperator.Equal) || (searchOperator == dcSearchOperator.NotEqual))
          {
            // A string containing a search pattern changes Equal into Like and NotEqual into
            // NotLike. A lone "*" compared with Equal matches everything, so no filter is sent and
            // null is returned, which makes the caller drop this query item.
            if (Search.AFSearch.IsAFPattern(queryValue.ValueString, false))
            {
              if (searchOperator == dcSearchOperator.Equal)
              {
                if (AFSupport.StringCompare(queryValue.ValueString, "*", true)) // no filter
                {
                  return null;
                }
                searchOperator = dcSearchOperator.Like;
              }
              else
              {
                searchOperator = dcSearchOperator.NotLike;
              }
            }
          }
        }

        queryValues = new dcQueryValue[1];
        queryValues[0] = queryValue;
        if (!searchDefaultValue && !useAttrPath)
        {
          searchDefaultValue = IsSearchDefaultValueRequired(attrTemplate, (AFSearchOperator)searchOperator,
            queryValueType, queryValue);
        }
      }
      return queryValues;
    }

    /// <summary>
    /// The value is first converted to the template's type, since the caller may pass a string or
    /// another type. It is then converted into the canonical UOM of its UOM class, so that the
    /// search compares stored canonical values. Without a template the value is returned unchanged.
    /// </summary>
    internal static object CanonicalValue(AFAttributeTemplate template, object value, UOM uom)
    {
      object canonicalValue = value;
      if (template != null)
      {
        if (uom == null)
        {
          uom = template.DefaultUOM;
        }

        UOM canonicalUOM = uom?.Class?.CanonicalUOM;

        // Convert value to native type of attribute if user passed in the wrong type of value.
        AFAttributeTemplate.ConvertStringValue(template.PISystem, template.Type, CultureInfo.CurrentCulture,
          ref canonicalValue, ref uom);

        // After string conversion the UOM may have been set from the text, for example "5 m". If
        // no canonical UOM was known, it is taken from that UOM.
        if ((canonicalUOM == null) && (uom != null))
        {
          canonicalUOM = uom.Class.CanonicalUOM;
        }

        canonicalValue = AFAttributeTemplate.ConvertValue(canonicalValue, uom, template.Type,
          template.TypeQualifier, canonicalUOM, CultureInfo.CurrentCulture);
      }

      return canonicalValue;
    }

    internal static object CanonicalValue(object value, UOM uom)
    {
      object canonicalValue = value;
      if (uom != null)
      {
        UOM canonicalUOM = uom.Class?.CanonicalUOM;
        if ((canonicalUOM == null) && (uom != null))
        {
          canonicalUOM = uom.Class.CanonicalUOM;
        }

        canonicalValue = AFAttributeTemplate.ConvertValue(value, uom, value.GetType(), null, canonicalUOM,
          CultureInfo.CurrentCulture);
      }

      return canonicalValue;
    }

    /// <summary>
    /// This reports whether the template's default value, in canonical UOM, satisfies the query.
    /// Objects that still carry the default may have no stored value, so the caller must search
    /// default values as well. Templates with a data reference plug-in are never checked.
    /// </summary>
    private static bool IsSearchDefaultValueRequired(AFAttributeTemplate attrTemplate, AFSearchOperator searchOperator,
      dcActualType queryValueType, dcQueryValue dcItem)
    {
      if ((attrTemplate != null) && (attrTemplate.DataReferencePlugIn == null))
      {
        UOM canonicalUOM = null;
        if ((attrTemplate.DefaultUOM != null) && (attrTemplate.DefaultUOM.Class != null))
        {
          canonicalUOM = attrTemplate.DefaultUOM.Class.CanonicalUOM;
        }

        object value = attrTemplate.GetValue(canonicalUOM);
        dcQueryValue defaultDCValue = SetQueryValueToDCQueryValue(queryValueType, value, Int32.MaxValue);
        switch (queryValueType)
        {
          case dcActualType.Int64:
          case dcActualType.UInt64:
            // An enumeration attribute with no default stores nothing, so only NotEqual can match
            // it.
            if ((value == null) && (attrTemplate.Type == typeof(AFEnumerationValue)))
            {
              switch (searchOperator)
              {
                case AF.Search.AFSearchOperator.NotEqual:
                  return true;
                case AF.Search.AFSearchOperator.Equal:
                case AF.Search.AFSearchOperator.LessThan:
                case AF.Search.AFSearchOperator.GreaterThan:
                case AF.Search.AFSearchOperator.LessThanOrEqual:
                case AF.Search.AFSearchOperator.GreaterThanOrEqual:
                case AF.Search.AFSearchOperator.In:
                  return false;
              }
            }

            switch (searchOperator)
            {
              case AF.Search.AFSearchOperator.Equal:
              case AF.Search.AFSearchOperator.In:
                return defaultDCValue.ValueInt == dcItem.ValueInt;
              case AF.Search.AFSearchOperator.NotEqual:
                return defaultDCValue.ValueInt != dcItem.ValueInt;
              case AF.Search.AFSearchOperator.LessThan:
                return defaultDCValue.ValueInt < dcItem.ValueInt;
              case AF.Search.AFSearchOperator.GreaterThan:
                return defaultDCValue.ValueInt > dcItem.ValueInt;
              case AF.Search.AFSearchOperator.LessThanOrEqual:
                return defaultDCValue.ValueInt <= dcItem.ValueInt;
              case AF.Search.AFSearchOperator.GreaterThanOrEqual:
                return defaultDCValue.ValueInt >= dcItem.ValueInt;
            }
            break;

          case dcActualType.Double:
            switch (searchOperator)
            {
              case AF.Search.AFSearchOperator.Equal:
                return AFSupport.DoubleCompare(defaultDCValue.ValueDouble, dcItem.ValueDouble);
              case AF.Search.AFSearchOperator.NotEqual:
                return !AFSupport.DoubleCompare(defaultDCValue.ValueDouble, dcItem.ValueDouble);
              case AF.Search.AFSearchOperator.LessThan:
                return defaultDCValue.ValueDouble < dcItem.ValueDouble;
              case AF.Search.AFSearchOperator.GreaterThan:
                return defaultDCValue.ValueDouble > dcItem.ValueDouble;
              case AF.Search.AFSearchOperator.LessThanOrEqual:
                return defaultDCValue.ValueDouble <= dcItem.ValueDouble;
              case AF.Search.AFSearchOperator.GreaterThanOrEqual:
                return defaultDCValue.ValueDouble >= dcItem.ValueDouble;
            }
            break;

          case dcActualType.Single:
            switch (searchOperator)
            {
              case AF.Search.AFSearchOperator.Equal:
                return AFSupport.SingleCompare(defaultDCValue.ValueDouble, dcItem.ValueDouble);
              case AF.Search.AFSearchOperator.NotEqual:
                return !AFSupport.SingleCompare(defaultDCValue.ValueDouble, dcItem.ValueDouble);
              case AF.Search.AFSearchOperator.LessThan:
                return defaultDCValue.ValueDouble < dcItem.ValueDouble;
              case AF.Search.AFSearchOperator.GreaterThan:
                return defaultDCValue.ValueDouble > dcItem.ValueDouble;
              case AF.Search.AFSearchOperator.LessThanOrEqual:
                return defaultDCValue.ValueDouble <= dcItem.ValueDouble;
              case AF.Search.AFSearchOperator.GreaterThanOrEqual:
                return defaultDCValue.ValueDouble >= dcItem.ValueDouble;
            }
            break;

          case dcActualType.String:
          case dcActualType.Guid:
            return AF.Search.AFSearch.EvaluateString(false, searchOperator, defaultDCValue.ValueString,
              dcItem.ValueString, true);
        }
      }

      return false;
    }

    private static dcActualType GetQueryValueDCQueryValueType(Type typeOfValue, AFAttributeTemplate template,
      AFSearchOperator searchOperator, int serverCompatabilityNumber, bool useAttrPath)
    {
      dcActualType queryValueType = dcActualType.Double;
      if (!useAttrPath && (template != null))
      {
        typeOfValue = template.Type;
        if ((typeOfValue == null) || (typeOfValue == typeof(object)))
        {
          throw new ArgumentException(AFSupport.FormatString(
            Properties.Resources.ERR_SEARCHTYPE_NOT_DEFINED, template.FriendlyName(true, false)));
        }
      }
      else if (typeOfValue.IsArray)
      {
        typeOfValue = typeOfValue.GetElementType();
      }

      switch (Type.GetTypeCode(typeOfValue))
      {
        case TypeCode.Boolean:
        case TypeCode.Char:
        case TypeCode.SByte:
        case TypeCode.Byte:
        case TypeCode.Int16:
        case TypeCode.UInt16:
        case TypeCode.Int32:
        case TypeCode.UInt32:
        case TypeCode.Int64:
        case TypeCode.DateTime:
          queryValueType = dcActualType.Int64;
          break;
        case TypeCode.UInt64:
          // Servers below compatibility 2800050 receive UInt64 as Int64 and Single as Double.
          if (serverCompatabilityNumber < 2800050)
          {
            queryValueType = dcActualType.Int64;
          }
          else
          {
            queryValueType = dcActualType.UInt64;
          }
          break;
        case TypeCode.Single:
          if (serverCompatabilityNumber < 2800050)
          {
            queryValueType = dcActualType.Double;
          }
          else
          {
            queryValueType = dcActualType.Single;
          }
          break;
        case TypeCode.Double:
          queryValueType = dcActualType.Double;
          break;
        case TypeCode.String:
          queryValueType = dcActualType.String;
          break;

        default:
          if (typeOfValue == typeof(AFEnumerationValue))
          {
            queryValueType = useAttrPath ? dcActualType.EnumerationSet : dcActualType.Int64;
          }
          else if (typeOfValue == typeof(Guid))
          {
            queryValueType = dcActualType.Guid;
          }
          else if (!useAttrPath)
          {
            throw new ArgumentException(AFSupport.FormatString(
              Properties.Resources.ERR_INVALID_TYPE_FOR_SEARCHOPERATOR, typeOfValue, searchOperator));
          }
          break;
      }

      // An integer attribute that has a default UOM is searched as a Double, because canonical
      // conversion through the UOM can produce fractions. For the same reason, In is then rejected
      // below with the UOM-specific message.
      if (queryValueType == dcActualType.Int64 && template?.DefaultUOM != null)
      {
        queryValueType = dcActualType.Double;
      }

      switch (searchOperator)
      {
        case AFSearchOperator.In:
          // SearchIns pass arrays of ints or strings
          if (!useAttrPath && ((queryValueType == dcActualType.Double) || (queryValueType == dcActualType.Single)))
          {
            throw new ArgumentException(AFSupport.FormatString(
              template?.DefaultUOM == null ? Properties.Resources.ERR_INVALID_TYPE_FOR_SEARCHOPERATOR : Properties.
              Resources.ERR_INVALID_TYPE_FOR_SEARCHOPERATOR_WITH_UOM, typeOfValue, searchOperator));
          }
          break;

        case AFSearchOperator.LessThan:
        case AFSearchOperator.GreaterThan:
        case AFSearchOperator.LessThanOrEqual:
        case AFSearchOperator.GreaterThanOrEqual:
          // SearchLTGT cannot pass arrays, booleans or strings
          if (useAttrPath)
          {
            break;
          }

          switch (queryValueType)
          {
            case dcActualType.String:
            case dcActualType.Guid:
              throw new ArgumentException(AFSupport.FormatString(
                Properties.Resources.ERR_INVALID_TYPE_FOR_SEARCHOPERATOR, typeOfValue, searchOperator));
            default:
              // Booleans and UInt64 values are integer-typed here, but ordered comparisons on them
              // are refused.
              if ((typeOfValue == typeof(Boolean)) || (typeOfValue == typeof(UInt64)))
              {
                throw new ArgumentException(AFSupport.FormatString(
                  Properties.Resources.ERR_INVALID_TYPE_FOR_SEARCHOPERATOR, typeOfValue, searchOperator));
              }
              break;
          }
          break;
      }

      return queryValueType;
    }

    private static dcQueryValue SetQueryValueToDCQueryValue(dcActualType queryValueType, object value,
      int maxStringLen)
    {
      dcQueryValue ret = new dcQueryValue();
      // With a null or DBNull value the query item keeps its defaults, ValueInt 0 and a null
      // ValueString.
      if ((value == null) || (value == DBNull.Value))
      {
        // ValueInt = 0 or ValueString = null is okay.
        return ret;
      }

      switch (queryValueType)
      {
        case dcActualType.EnumerationSet:
        case dcActualType.Int64:
        case dcActualType.UInt64:
          if (value is DateTime)
          {
            ret.ValueInt = AFSerialize.ConvertToLong((DateTime)value);
          }
          else if (value is UInt64)
          {
            ret.ValueInt = AFSerialize.ConvertToLong((UInt64)value);
          }
          else if (value is AFEnumerationValue)
          {
            var evValue = (AFEnumerationValue)value;
            ret.ValueInt = System.Convert.ToInt64(evValue.Value);
          }
          else
          {
            ret.ValueInt = System.Convert.ToInt64(value, CultureInfo.InvariantCulture);
          }
          break;

        case dcActualType.String:
          {
            ret.ValueString = System.Convert.ToString(value, CultureInfo.InvariantCulture);
            // Strings are checked against maxStringLen, so an over-long indexed value fails here
            // rather than on the server.
            AFObject.ValidateString(String.Empty, "AFAttributeValueQuery.AttributeValue", ret.ValueString, maxStringLen, false);
          }
          break;

        case dcActualType.Guid:
          ret.ValueString = ((Guid)value).ToString("B", CultureInfo.InvariantCulture);
          break;

        default: // Single, Double
          if (value is float)
          {
            float vs = System.Convert.ToSingle(value, CultureInfo.InvariantCulture);
            if (!CheckSQLValue(vs))
            {
              throw new ArgumentOutOfRangeException("AFAttributeValueQuery.AttributeValue", value,
                Properties.Resources.ERR_SEARCH_VALUE_NOTSUPPORTED);
            }
            ret.ValueDouble = vs;
          }
          else
          {
            double vd = System.Convert.ToDouble(value, CultureInfo.InvariantCulture);
            if (!CheckSQLValue(vd))
            {
              throw new ArgumentOutOfRangeException("AFAttributeValueQuery.AttributeValue", value,
                Properties.Resources.ERR_SEARCH_VALUE_NOTSUPPORTED);
            }
            ret.ValueDouble = vd;
          }
          break;
      }

      return ret;
    }

    private static bool IsDynamicEnumerationValue(IdcAFValueValue header)
    {
      return (header.ValueGuid == Guid.Empty) || (header.Value != null);
    }
    private static String GetDynamicEnumerationValueName(IdcAFValueValue header)
    {
      return header.ValueString;
    }
    private static void SetEnumerationValueName(IdcAFValueValue header, String name)
    {
      header.ValueString = name;
    }

    /// <summary>
    /// A value that cannot be decoded becomes a Bad AFValue holding the exception, with no UOM, so
    /// that one bad record never fails the whole load. An empty UOM ID means the caller's default
    /// UOM.
    /// </summary>
    internal static AFValue GetAFValueFromDCValue(AFObject owner, AFTime queryDate, UOM defaultUOM, IdcAFFileData data,
      IdcValue remoteValue)
    {
      if (remoteValue == null)
      {
        return null;
      }

      AFTime timestamp = (AFTime)remoteValue.TimeStamp;
      AFValueStatus status = (AFValueStatus)remoteValue.Status;
      UOM uom;
      if (remoteValue.UOMID == Guid.Empty)
      {
        uom = defaultUOM;
      }
      else if (owner != null && owner.PISystem != null)
      {
        uom = owner.PISystem.UOMDatabase.UOMs[remoteValue.UOMID];
      }
      else
      {
        uom = null;
      }

      AFValue outValue;
      try
      {
        // inLoad is true, so the measurement is built without validation and complex types stay
        // deferred.
        outValue = new AFValue(null, GetValueFromDCValue(owner, queryDate, data, remoteValue, /*delayComplexTypes*/true), timestamp, uom, status, /*inLoad*/true);
      }
      catch (Exception ex)
      {
        outValue = new AFValue(ex, timestamp, null, AFValueStatus.Bad);
      }

      if (owner is AFAttribute attr)
      {
        outValue.Attribute = attr;
      }

      return outValue;
    }

    internal static object GetValueFromDCValue(AFObject owner, AFTime queryDate, IdcAFFileData data,
      IdcAFValueValue header, bool delayComplexTypes)
    {
      switch (header.ActualType)
      {
        case dcActualType.Boolean:
          return System.Convert.ToBoolean(header.ValueInt);
        case dcActualType.Byte:
          return System.Convert.ToByte(header.ValueInt);
        case dcActualType.Char:
          return System.Convert.ToChar(header.ValueInt);
        case dcActualType.SByte:
          return System.Convert.ToSByte(header.ValueInt);
        case dcActualType.Int16:
          return System.Convert.ToInt16(header.ValueInt);
        case dcActualType.Int32:
          return System.Convert.ToInt32(header.ValueInt);
        case dcActualType.Int64:
          return System.Convert.ToInt64(header.ValueInt);
        case dcActualType.UInt16:
          return System.Convert.ToUInt16(header.ValueInt);
        case dcActualType.UInt32:
          return System.Convert.ToUInt32(header.ValueInt);
        case dcActualType.UInt64:
          return AFSerialize.ConvertToULong(header.ValueInt);
        case dcActualType.DateTime:
          return AFSerialize.ConvertToDateTime(header.ValueInt);
        case dcActualType.Single:
          return System.Convert.ToSingle(header.ValueDouble);
        case dcActualType.Double:
          return System.Convert.ToDouble(header.ValueDouble);
        case dcActualType.String:
          return header.ValueString;
        case dcActualType.Guid:
          return header.ValueGuid;
        default:
          {
            if (owner == null)
            {
              return null;
            }

            // Complex values are returned as AFValueDelayed so that object lookups and binary
            // deserialization run later, outside the merging lock. Cheap cases that are certainly
            // null are returned directly so that they still compare equal to plain nulls.
            if (delayComplexTypes) // defer deserializing objects until after merging lock has been released
            {
              // Comparisons between instances of AFValueDelayed will be less accurate. Return possibly equivalent
              // value types/nulls without deferring to compare against AFValueDelayed.

              if ((byte)header.ActualType == 0 && header.Value == null)
              {
                return null;
              }

              // String for a null IPIPersistObject.
              if (header.ActualType == dcActualType.IPIPersistObject && string.IsNullOrEmpty(header.ValueString))
              {
                return null;
              }

              // Case: UOM DB, continue to deferring
              if ((header.ActualType != dcActualType.File) && (header.ActualType != dcActualType.UOMDatabase) 
                  && (null == header.Value)
                  && (Guid.Empty == header.ValueGuid)
                  && (string.IsNullOrEmpty(header.ValueString)))
              {
                // All other cases that always return null
                return null;
              }

              // Cannot tell which value we are comparing against
              return new AFValueDelayed(owner, queryDate, data, header);
            }

            switch (header.ActualType)
            {
              case dcActualType.Analysis:
                return AFAnalysis.FindAnalysis(owner.PISystem, header.ValueGuid, queryDate);
              case dcActualType.AnalysisTemplate:
                return AFAnalysisTemplate.FindAnalysisTemplate(owner.PISystem, header.ValueGuid, queryDate);
              case dcActualType.Attribute:
                {
                  AFBaseElement owningObject = null;
                  switch ((AFIdentity)header.ValueInt)
                  {
                    case AFIdentity.Case:
                      owningObject = AFCase.FindCase(owner.PISystem, header.ValueGuid, queryDate);
                      break;
                    case AFIdentity.EventFrame:
                      owningObject = AFEventFrame.FindEventFrame(owner.PISystem, header.ValueGuid, queryDate);
                      break;
                    case AFIdentity.Notification:
                      owningObject = AFNotification.FindNotification(owner.PISystem, header.ValueGuid, queryDate);
                      break;
                    case AFIdentity.Transfer:
                      owningObject = AFTransfer.FindTransfer(owner.PISystem, header.ValueGuid, queryDate);
                      break;
                    case AFIdentity.Element:
                    case AFIdentity.Model:
                    default:
                      owningObject = AFElement.FindElement(owner.PISystem, header.ValueGuid, queryDate);
                      break;
                  }

                  if (owningObject == null)
                  {
                    return null;
                  }

                  // The attribute is looked up first by the ID held in the binary payload. If that
                  // fails, it is looked up by the relative path held in ValueString, so a renamed
                  // or re-created attribute can still be found by path.
                  AFAttribute attr = (AFAttribute.FindAttribute(owningObject, new Guid(header.Value)));
                  if (attr != null)
                  {
                    return attr;
                  }

                  return AFAttribute.FindAttribute(header.ValueString, owningObject);
                }

              case dcActualType.Case:
                return AFCase.FindCase(owner.PISystem, header.ValueGuid, queryDate);
              case dcActualType.Category:
                return AFCategory.FindCategory(owner.PISystem, header.ValueGuid);
              case dcActualType.Contact:
                return AFContact.FindContact(owner.PISystem, header.ValueGuid);
              case dcActualType.Database:
                return owner.PISystem.Databases[header.ValueGuid];
              case dcActualType.Element:
                return AFElement.FindElement(owner.PISystem, header.ValueGuid, queryDate);
              case dcActualType.ElementTemplate:
                return AFElementTemplate.FindElementTemplate(owner.PISystem, header.ValueGuid, queryDate);
              case dcActualType.ElementType:
                return header.ValueInt;
              case dcActualType.EnumerationSet:
                return AFEnumerationSet.FindEnumerationSet(owner.PISystem, header.ValueGuid);
              case dcActualType.EnumerationValue:
                {
                  // Resolve through the stored enumeration set first. Dynamic values have an empty
                  // set ID or a binary payload. A value whose set or code cannot be found falls
                  // through to the system state set, and after that to a newly built value with
                  // the stored name and code.
                  if ((IsDynamicEnumerationValue(header) == false))
                  {
                    AFEnumerationSet enumerationSet =
                      AFEnumerationSet.FindEnumerationSet(owner.PISystem, header.ValueGuid);
                    if (enumerationSet != null)
                    {
                      AFEnumerationValue enumValue = enumerationSet.GetByValue(System.Convert.ToInt32(header.ValueInt));
                      if (enumValue != null)
                      {
                        return enumValue;
                      }
                    }
                  }
                  Guid id = header.ValueGuid;
                  if (id != Guid.Empty)
                  {
                    AFEnumerationValue enumValue = AFEnumerationSet.SystemStateSet[id];
                    if (enumValue != null)
                    {
                      return enumValue;
                    }
                  }
                  else
                  {
                    // A dynamic enumeration value with no stored ID gets a fresh Guid, so two
                    // reads of the same header produce values with different IDs.
                    id = Guid.NewGuid(); // all EVs must have a Guid
                  }
                  return new AFEnumerationValue(id, GetDynamicEnumerationValueName(header),
                    System.Convert.ToInt32(header.ValueInt), null);
                }
              case dcActualType.EventFrame:
                return AFEventFrame.FindEventFrame(owner.PISystem, header.ValueGuid, queryDate);
              case dcActualType.File:
                {
                  dcFile dcFileObj = (data != null) ? data.FindFile(header.ValueGuid) : null;
                  if (dcFileObj == null)
                  {
                    dcFileObj = new dcFile();
                    dcFileObj.ID = header.ValueGuid;
                  }
                  return new AFFile(owner, dcFileObj);
                }
              case dcActualType.Notification:
                return AFNotification.FindNotification(owner.PISystem, header.ValueGuid, queryDate);
              case dcActualType.NotificationContactTemplate:
                return AFNotificationContactTemplate.FindNotificationContactTemplate(owner.PISystem, header.ValueGuid);
              case dcActualType.NotificationRule:
                return AFNotificationRule.FindNotificationRule(owner.PISystem, header.ValueGuid);
              case dcActualType.NotificationRuleTemplate:
                return AFNotificationRuleTemplate.FindNotificationRuleTemplate(owner.PISystem, header.ValueGuid);
              case dcActualType.ReferenceType:
                return AFReferenceType.FindReferenceType(owner.PISystem, header.ValueGuid);
              case dcActualType.SecurityIdentity:
                return AFSecurityIdentity.FindSecurityIdentity(owner.PISystem, header.ValueGuid);
              case dcActualType.SecurityMapping:
                return AFSecurityMapping.FindSecurityMapping(owner.PISystem, header.ValueGuid);
              case dcActualType.System:
                if (owner.PISystem != null)
                {
                  return owner.PISystem.SystemProvider[header.ValueGuid];
                }
                else
                {
                  return Support.PISystemProvider.Default[header.ValueGuid];
                }
              case dcActualType.Table:
                return AFTable.FindTable(owner.PISystem, header.ValueGuid, queryDate);
              case dcActualType.TableConnection:
                return AFTableConnection.FindTableConnection(owner.PISystem, header.ValueGuid);
              case dcActualType.Transfer:
                return AFTransfer.FindTransfer(owner.PISystem, header.ValueGuid, queryDate);
              case dcActualType.UOM:
                {
                  if (owner.PISystem == null || owner.PISystem.UOMDatabase == null)
                  {
                    return null;
                  }

                  return owner.PISystem.UOMDatabase.UOMs[header.ValueGuid];
                }
              case dcActualType.UOMClass:
                {
                  if (owner.PISystem == null || owner.PISystem.UOMDatabase == null)
                  {
                    return null;
                  }

                  return owner.PISystem.UOMDatabase.UOMClasses[header.ValueGuid];
                }
              case dcActualType.UOMGroup:
                {
                  if (owner.PISystem == null || owner.PISystem.UOMDatabase == null)
                  {
                    return null;
                  }

                  return owner.PISystem.UOMDatabase.UOMGroups[header.ValueGuid];
                }
              case dcActualType.UOMDatabase:
                {
                  if (owner.PISystem == null)
                  {
                    return null;
                  }
                  return owner.PISystem.UOMDatabase;
                }
              case dcActualType.IPIPersistObject:
                if (owner.PISystem != null)
                {
                  return AFGlobalRestorer.RestoreObjectSimpleContext(header.ValueString, owner.PISystem.SystemProvider);
                }
                else
                {
                  return AFGlobalRestorer.RestoreObject(header.ValueString, null);
                }
              default:
                if (owner.PISystem != null)
                {
                  return AFSerialize.BinaryValueDeserialize(header.Value, owner.PISystem.SystemProvider);
                }
                else
                {
                  return AFSerialize.BinaryValueDeserialize(header.Value, null);
                }
            }
          }
      }
    }

    internal static dcValue SetAFValueToDCValue(AFObject owner, Guid versionID, Guid id, AFValue value)
    {
      dcValue ret = new dcValue();
      ret.VersionID = versionID;
      ret.AttributeID = id;
      SetAFValueToDCValue(owner, value, ret);
      return ret;
    }

    internal static void SetAFValueToDCValue(AFObject owner, AFValue value, IdcValue remoteValue)
    {
      if (value == null)
      {
        return;
      }

      remoteValue.TimeStamp = value.Timestamp.UtcTime;
      remoteValue.Status = (dcValueStatus)value.Status;
      if (value.UOM != null)
      {
        remoteValue.UOMID = value.UOM.ID;
      }
      else
      {
        remoteValue.UOMID = Guid.Empty;
      }

      SetValueToDCValue(owner, value._measurement.RawObjectValue, remoteValue, /*convertExToString*/true);
    }

    internal static void SetValueToDCValue(AFObject owner, object value, IdcAFValueValue remoteValue, bool convertExToString = false)
    {
      if (remoteValue == null)
      {
        return;
      }

      // Every field is reset first, so fields left over from an earlier use of the same header do
      // not leak into the new type. For example, an old ValueGuid must not survive next to a new
      // Int32.
      remoteValue.ValueInt = 0;
      remoteValue.ValueDouble = 0.0;
      remoteValue.ValueString = String.Empty;
      remoteValue.ValueGuid = Guid.Empty;
      remoteValue.Value = null;

      AFValueDelayed valueDelayed = value as AFValueDelayed;
      // Both null and DBNull are written as an Object type with empty fields. On the way back this
      // is read as null, because the binary payload is null.
      if ((value == null) || (value == DBNull.Value))
      {
        remoteValue.ActualType = dcActualType.Object;
        return;
      }
      else if (valueDelayed != null)
      {
        remoteValue.ActualType = valueDelayed.Header.ActualType;
        remoteValue.Value = valueDelayed.Header.Value;
        remoteValue.ValueDouble = valueDelayed.Header.ValueDouble;
        remoteValue.ValueGuid = valueDelayed.Header.ValueGuid;
        remoteValue.ValueInt = valueDelayed.Header.ValueInt;
        remoteValue.ValueString = valueDelayed.Header.ValueString;
        return;
      }

      Type paramType = value.GetType();
      switch (Type.GetTypeCode(paramType))
      {
        case TypeCode.Boolean:
          remoteValue.ActualType = dcActualType.Boolean;
          remoteValue.ValueInt = System.Convert.ToInt64(value, CultureInfo.InvariantCulture);
          return;
        case TypeCode.Byte:
          remoteValue.ActualType = dcActualType.Byte;
          remoteValue.ValueInt = System.Convert.ToInt64(value, CultureInfo.InvariantCulture);
          return;
        case TypeCode.SByte:
          remoteValue.ActualType = dcActualType.SByte;
          remoteValue.ValueInt = System.Convert.ToInt64(value, CultureInfo.InvariantCulture);
          return;
        case TypeCode.Char:
          remoteValue.ActualType = dcActualType.Char;
          remoteValue.ValueInt = System.Convert.ToInt64(value, CultureInfo.InvariantCulture);
          return;
        case TypeCode.Int16:
          remoteValue.ActualType = dcActualType.Int16;
          remoteValue.ValueInt = System.Convert.ToInt64(value, CultureInfo.InvariantCulture);
          return;
        case TypeCode.Int32:
          remoteValue.ActualType = dcActualType.Int32;
          remoteValue.ValueInt = System.Convert.ToInt64(value, CultureInfo.InvariantCulture);
          return;
        case TypeCode.Int64:
          remoteValue.ActualType = dcActualType.Int64;
          remoteValue.ValueInt = System.Convert.ToInt64(value, CultureInfo.InvariantCulture);
          return;
        case TypeCode.UInt16:
          remoteValue.ActualType = dcActualType.UInt16;
          remoteValue.ValueInt = System.Convert.ToInt64(value, CultureInfo.InvariantCulture);
          return;
        case TypeCode.UInt32:
          remoteValue.ActualType = dcActualType.UInt32;
          remoteValue.ValueInt = System.Convert.ToInt64(value, CultureInfo.InvariantCulture);
          return;
        case TypeCode.UInt64:
          remoteValue.ActualType = dcActualType.UInt64;
          // A UInt64 goes through the same AFSerialize long conversion that is used for reading,
          // so values above long.MaxValue round-trip through the signed column.
          remoteValue.ValueInt = AFSerialize.ConvertToLong((UInt64)value);
          return;
        case TypeCode.DateTime:
          remoteValue.ActualType = dcActualType.DateTime;
          remoteValue.ValueInt = AFSerialize.ConvertToLong((DateTime)value);
          return;
        case TypeCode.Double:
          {
            double dblValue = System.Convert.ToDouble(value, CultureInfo.InvariantCulture);
            // A double that is infinite, NaN or a nonzero subnormal cannot be stored in the
            // numeric column. It is stored through the object path instead, normally as binary
            // serialized data.
            if (!CheckSQLValue(dblValue))
            {
              remoteValue.ActualType = SetValueToObject(owner, value, remoteValue, convertExToString);
              return;
            }
            remoteValue.ActualType = dcActualType.Double;
            remoteValue.ValueDouble = dblValue;
          }
          return;
        case TypeCode.Single:
          {
            float sngValue = System.Convert.ToSingle(value, CultureInfo.InvariantCulture);
            if (!CheckSQLValue(sngValue))
            {
              remoteValue.ActualType = SetValueToObject(owner, value, remoteValue, convertExToString);
              return;
            }
            remoteValue.ActualType = dcActualType.Single;
            remoteValue.ValueDouble = sngValue;
          }
          return;
        case TypeCode.String:
          remoteValue.ActualType = dcActualType.String;
          remoteValue.ValueString = System.Convert.ToString(value, CultureInfo.InvariantCulture);
          return;
        default:
          {
            if (paramType == typeof(Guid))
            {
              remoteValue.ActualType = dcActualType.Guid;
              remoteValue.ValueGuid = (Guid)value;
              return;
            }

            remoteValue.ActualType = SetValueToObject(owner, value, remoteValue, convertExToString);
          }
          return;
      }
    }

    private static dcActualType SetValueToObject(AFObject owner, object value, IdcAFValueValue header,
      bool convertExToString)
    {
      AFObject obj = value as AFObject;
      // Objects from another PISystem are not stored by ID because the ID would be resolved
      // against the wrong system. Enumeration values are the exception and are always stored by
      // set ID, name and code.
      if (obj != null && (owner == null || owner.PISystem == obj.PISystem || obj.Identity == AFIdentity.EnumerationValue))
      {
        switch (obj.Identity)
        {
          case AFIdentity.Analysis:
            header.ValueGuid = obj.ID;
            return dcActualType.Analysis;
          case AFIdentity.AnalysisTemplate:
            header.ValueGuid = obj.ID;
            return dcActualType.AnalysisTemplate;

          case AFIdentity.Attribute:
            // The optimized attribute form stores the element identity, element ID, attribute ID
            // bytes and relative path. It is used only when the owner's server compatibility
            // number is at least 2600000, or when there is no owner or system. An attribute with
            // no element then falls through and is handled by the generic persist or serialize
            // paths below.
            if (AFValue.SupportsOptimizedAttributeValueStorage(owner))
            {
              var attr = obj as AFAttribute;
              if (attr?.Element != null)
              {
                header.ValueInt = (Int64)attr.Element.Identity;
                header.ValueGuid = attr.Element.ID;
                header.Value = attr.ID.ToByteArray();
                header.ValueString = attr.GetPath(attr.Element);
                return dcActualType.Attribute;
              }
            }
            break;

          case AFIdentity.Model:
          case AFIdentity.Element:
            header.ValueGuid = obj.ID;
            return dcActualType.Element;

          case AFIdentity.Case:
            header.ValueGuid = obj.ID;
            return dcActualType.Case;

          case AFIdentity.CategoryAnalysis:
          case AFIdentity.CategoryAttribute:
          case AFIdentity.CategoryElement:
          case AFIdentity.CategoryReferenceType:
          case AFIdentity.CategoryTable:
          case AFIdentity.CategoryNotificationRule:
            header.ValueGuid = obj.ID;
            return dcActualType.Category;
          case AFIdentity.Contact:
            header.ValueGuid = obj.ID;
            return dcActualType.Contact;
          case AFIdentity.Database:
            header.ValueGuid = obj.ID;
            return dcActualType.Database;
          case AFIdentity.NotificationTemplate:
          case AFIdentity.ElementTemplate:
            header.ValueGuid = obj.ID;
            return dcActualType.ElementTemplate;
          case AFIdentity.EnumerationSet:
            header.ValueGuid = obj.ID;
            return dcActualType.EnumerationSet;
          case AFIdentity.EnumerationValue:
            {
              var ev = obj as AFEnumerationValue;
              if (ev != null)
              {
                // A value that belongs to a set stores the set ID. A standalone value stores its
                // own ID, and reading it back then finds it only in the system state set or
                // creates a dynamic value.
                if (ev.EnumerationSet != null)
                {
                  header.ValueGuid = ev.EnumerationSet.ID;
                }
                else
                {
                  header.ValueGuid = ev.ID;
                }
                SetEnumerationValueName(header, ev.Name);
                header.ValueInt = System.Convert.ToInt64(ev.Value);
              }
              return dcActualType.EnumerationValue;
            }
          case AFIdentity.EventFrame:
            header.ValueGuid = obj.ID;
            return dcActualType.EventFrame;
          case AFIdentity.Notification:
            header.ValueGuid = obj.ID;
            return dcActualType.Notification;
          case AFIdentity.NotificationContactTemplate:
            header.ValueGuid = obj.ID;
            return dcActualType.NotificationContactTemplate;
          case AFIdentity.NotificationRule:
            header.ValueGuid = obj.ID;
            return dcActualType.NotificationRule;
          case AFIdentity.NotificationRuleTemplate:
            header.ValueGuid = obj.ID;
            return dcActualType.NotificationRuleTemplate;
          case AFIdentity.ReferenceType:
            header.ValueGuid = obj.ID;
            return dcActualType.ReferenceType;
          case AFIdentity.SecurityIdentity:
            header.ValueGuid = obj.ID;
            return dcActualType.SecurityIdentity;
          case AFIdentity.SecurityMapping:
            header.ValueGuid = obj.ID;
            return dcActualType.SecurityMapping;
          case AFIdentity.System:
            header.ValueGuid = obj.ID;
            return dcActualType.System;
          case AFIdentity.Table:
            header.ValueGuid = obj.ID;
            return dcActualType.Table;
          case AFIdentity.TableConnection:
            header.ValueGuid = obj.ID;
            return dcActualType.TableConnection;
          case AFIdentity.Transfer:
            header.ValueGuid = obj.ID;
            return dcActualType.Transfer;
          case AFIdentity.UOM:
            header.ValueGuid = obj.ID;
            return dcActualType.UOM;
          case AFIdentity.UOMClass:
            header.ValueGuid = obj.ID;
            return dcActualType.UOMClass;
          case AFIdentity.UOMGroup:
            header.ValueGuid = obj.ID;
            return dcActualType.UOMGroup;
          case AFIdentity.UOMDatabase:
            header.ValueGuid = obj.ID;
            return dcActualType.UOMDatabase;
        }
      }
      AFFile file = value as AFFile;
      if (file != null)
      {
        header.ValueGuid = file.ID;
        return dcActualType.File;
      }
      if (value is AFElementType)
      {
        header.ValueInt = (Int64)((AFElementType)value);
        return dcActualType.ElementType;
      }
      Exception ex = value as Exception;
      if (ex != null)
      {
        // When values are sent as transfer records, exceptions become strings so that the server
        // never receives binary exception data. Otherwise an exception type that cannot be
        // serialized is replaced by an InvalidOperationException that keeps only the message.
        if (convertExToString)
        {
          header.ValueString = AFSerialize.ConvertToString(ex);
          return dcActualType.String;
        }
        else if (!value.GetType().IsSerializable)
        {
          value = new InvalidOperationException(ex.Message);
        }
      }
      IPIPersist persist = value as IPIPersist;
      if (persist != null)
      {
        header.ValueString = persist.Persist();
        return dcActualType.IPIPersistObject;
      }
      if (AFSerialize.IsValueSerializable(value))
      {
        header.Value = AFSerialize.BinaryValueSerialize(value);
        return dcActualType.Object;
      }

      // Falling through every case means the value has no persist form and cannot be serialized,
      // so the caller gets an exception rather than a lost value.
      throw new ArgumentException(AFSupport.FormatString(
        Properties.Resources.ERR_VALUE_ISNOT_SERIALIZABLE, value));
    }

    #region /** Annotations **/

    /// <summary>
    /// Retrieves the annotation of this value.
    /// This method returns the cached value when the Annotated flag is false;
    /// otherwise it will contact the data server.
    /// </summary>
    /// <returns>The annotation</returns>
    /// <exception cref="System.InvalidOperationException">This AFValue is not associated with an AFAttribute.</exception>
    /// <exception cref="System.Security.SecurityException">The current user does not have permissions to read the data.</exception>
    /// <exception cref="System.NotSupportedException">This operation is not supported for the data source.</exception>
    public object GetAnnotation()
    {
      // PI point annotations are fetched only when AdditionalInfo holds an annotation handle. In
      // every other case the cached AdditionalInfo is returned, unless an attribute with a data
      // reference is present.
      if ((this.PIPoint != null) && (this.AdditionalInfo is PIPoint.PIAnnotationHandle))
      {
        return this.PIPoint.GetAnnotation(this);
      }
      else
      {
        AFDataReference dr = this.Attribute?.DataReference;
        if (dr != null)
        {
          this.Attribute.CheckReadDataPermission();
          Data.AFData.CheckDataMethodSupport(this.Attribute, AFDataMethods.Annotations);
          return dr.GetAnnotation(this);
        }
        return this.AdditionalInfo;
      }
    }

    /// <summary>
    /// Given a collection of values from multiple attributes or points, retrieves the associated annotations for data
    /// references that support bulk get annotations. Other values will be processed sequentially.
    /// </summary>
    public static AFListResults<AFValue, object> GetAnnotations(IEnumerable<AFValue> values)
    {
      if (values == null) throw new ArgumentNullException("values");

      AFListResults<AFValue, object> results = new AFListResults<AFValue, object>();
      OrderedBulkPartitioner<IBulkAnnotationSource, AFValue> dic = new OrderedBulkPartitioner<IBulkAnnotationSource, AFValue>();

      foreach (AFValue val in values)
      {
        object item;
        try
        {
          // Values are partitioned by bulk source while keeping the original position.
          // Placeholders are added in input order so that bulk results can later be mapped back to
          // the same index.
          IBulkAnnotationSource src = GetBulkAnnotationSourceOrResult(val, out item);
          if (src != null)
          {
            dic.Add(src, val, results.Count);
            item = null;
          }
        }
        catch (Exception ex)
        {
          // A per-item failure records the error and still adds a null result, which keeps the
          // result indexes in line with the input.
          results.AddError(val, ex);
          item = null;
        }
        results.AddResult(item);
      }

      foreach (var group in dic)
      {
        try
        {
          AFListResults<AFValue, object> groupRes = group.Key.BulkGetAnnotations(group.Items);

          group.MapResult(groupRes, results.Results);
          results.Add(groupRes);
        }
        catch (Exception ex)
        {
          // A failed bulk call marks every item in that group as failed, while the other groups
          // still run.
          results.AddErrors(group.Items, ex);
        }
      }

      return results;
    }
    private static IBulkAnnotationSource GetBulkAnnotationSourceOrResult(AFValue val, out object result)
    {
      PIPoint pt = val.PIPoint;
      if ((pt != null) && (val.AdditionalInfo is PIPoint.PIAnnotationHandle))
      {
        result = null;
        return pt.Server;
      }

      AFDataReference dr = val.Attribute?.DataReference;
      if (dr != null)
      {
        val.Attribute.CheckReadDataPermission();
        dr.CheckDataMethodSupport(AFDataMethods.Annotations);

        DataReferenceSource src = dr.DataSource;
        if (src.IsBulkGetAnnotationsSupported)
        {
          result = null;
          return src;
        }

        // A data reference without bulk support is asked for each value at once, so its result
        // keeps its position.
        result = dr.GetAnnotation(val); // data reference needs processing individually to map result
      }
      else
      {
        result = val.AdditionalInfo;
      }
      return null;
    }

    /// <summary>
    /// Associate an annotation with this value.  This method only populates the cached value;
    /// contact the attribute's data method to persist the annotation to the data server.
    /// </summary>
    /// <param name="annotation">The annotation value to associate.</param>
    /// <exception cref="System.ArgumentNullException">annotation is null.</exception>
    /// <exception cref="System.InvalidOperationException">Attribute or attribute.DataReference is null.</exception>
    /// <exception cref="System.NotSupportedException">This operation is not supported for the data source.</exception>
    public void SetAnnotation(object annotation)
    {
      if (annotation == null)
      {
        throw new ArgumentNullException("annotation");
      }
      // Without an attribute the annotation is only cached, and the value is marked Annotated.
      if (this.Attribute == null)
      {
        this.AdditionalInfo = annotation;
        this.Annotated = true;
        return;
      }

      AFDataReference dr = this.Attribute.DataReference;
      if (dr != null)
      {
        Data.AFData.CheckDataMethodSupport(this.Attribute, AFDataMethods.Annotations);
        this.Attribute.CheckWriteDataPermission();
        dr.SetAnnotation(this, annotation);
      }
      else
      {
        throw new InvalidOperationException(AFSupport.FormatString(
          Properties.Resources.ERR_DATAREFERENCE_NOT_CONFIGURED, this.Attribute.FriendlyName(true, false)));
      }
    }
    #endregion

    /// <summary>
    /// Given the type of an Attribute's value, return its default value. This is used by configuration scripts
    /// to apply default values to Attributes.
    /// </summary>
    /// <param name="valueType">The type of an Attribute's value.</param>
    /// <returns>The default value to which the attribute should be set.</returns>
    public static object DefaultValue(Type valueType)
    {
      if (valueType == null)
      {
        return null;
      }
      else if (valueType.IsArray)
      {
        return DefaultArrayValue(valueType.GetElementType());
      }
      else if (valueType == typeof(string))
      {
        return String.Empty;
      }
      else if (valueType.IsValueType == false)
      {
        return null;
      }
      else if (valueType == typeof(DateTime))
      {
        return DateTime.MinValue;
      }
      else if (valueType == typeof(AFTime))
      {
        return AFTime.MinValue;
      }
      else if (valueType == typeof(AFTimeRange))
      {
        return AFTimeRange.Empty;
      }
      else if (valueType == typeof(Guid))
      {
        return Guid.Empty;
      }
      else if (valueType.IsValueType && valueType.IsPrimitive == false)
      {
        return Activator.CreateInstance(valueType);
      }
      else
      {
        // Primitive types get zero converted to that type, for example 0 becomes false for bool
        // and 0.0 for double.
        return System.Convert.ChangeType(0, valueType, CultureInfo.InvariantCulture);
      }
    }

    /// <summary>
    /// Convert the Value of an AFValue to a string containing the specified number of digits
    /// in the string representation.  Negative values of displayDigits will be treated
    /// the same as a positive number, but the string version will be presented in the general format "G".
    ///
    /// To control the output independent of the current UI culture, pass a CultureInfo to provider.
    /// To specify output encoded for a another culture, pass an IFormatProvider.
    /// </summary>
    /// <param name="value">The value to convert to a string.</param>
    /// <param name="displayDigits">The number of digits displayed in the string representation.</param>
    /// <param name="provider">The formatting options for IFormattable interface..</param>
    /// <returns>The value as a string.</returns>
    public static string DisplayValue(object value, int displayDigits, IFormatProvider provider = null)
    {
      if (value is float)
      {
        return DisplayValue((float)value, displayDigits, provider);
      }

      if (value is double)
      {
        return DisplayValue((double)value, displayDigits, provider);
      }

      if (value is decimal)
      {
        return DisplayValue((decimal)value, displayDigits, provider);
      }

      return System.Convert.ToString(value, provider);
    }

    /// <summary>
    /// Convert the Value of an AFValue to a string containing the specified number of digits
    /// in the string representation.  Negative values of displayDigits will be treated
    /// the same as a positive number, but the string version will be presented in the general format "G".
    ///
    /// To control the output independent of the current UI culture, pass a CultureInfo to provider.
    /// To specify output encoded for a another culture, pass an IFormatProvider.
    /// </summary>
    /// <param name="value">The value to convert to a string.</param>
    /// <param name="displayDigits">The number of digits displayed in the string representation.</param>
    /// <param name="provider">The formatting options for IFormattable interface.</param>
    /// <returns>The value as a string.</returns>
    public static string DisplayValue(float value, int displayDigits, IFormatProvider provider = null)
    {
      // A non-negative digit count gives fixed-point format, so 2 becomes "F2" and 3.14159 shows
      // as "3.14". A negative count gives general format, so -3 becomes "G3" and shows "3.14".
      string format = (displayDigits >= 0)
        ? string.Format("F{0}", displayDigits)
        : string.Format("G{0}", Math.Abs(displayDigits));

      return value.ToString(format, provider);
    }

    /// <summary>
    /// Convert the Value of an AFValue to a string containing the specified number of digits
    /// in the string representation.  Negative values of displayDigits will be treated
    /// the same as a positive number, but the string version will be presented in the general format "G".
    ///
    /// To control the output independent of the current UI culture, pass a CultureInfo to provider.
    /// To specify output encoded for a another culture, pass an IFormatProvider.
    /// </summary>
    /// <param name="value">The value to convert to a string.</param>
    /// <param name="displayDigits">The number of digits displayed in the string representation.</param>
    /// <param name="provider">The formatting options for IFormattable interface.</param>
    /// <returns>The value as a string.</returns>
    public static string DisplayValue(double value, int displayDigits, IFormatProvider provider = null)
    {
      string format = (displayDigits >= 0)
        ? string.Format("F{0}", displayDigits)
        : string.Format("G{0}", Math.Abs(displayDigits));

      return value.ToString(format, provider);
    }

    /// <summary>
    /// Convert the Value of an AFValue to a string containing the specified number of digits
    /// in the string representation.  Negative values of displayDigits will be treated
    /// the same as a positive number, but the string version will be presented in the general format "G".
    ///
    /// To control the output independent of the current UI culture, pass a CultureInfo to provider.
    /// To specify output encoded for a another culture, pass an IFormatProvider.
    /// </summary>
    /// <param name="value">The value to convert to a string.</param>
    /// <param name="displayDigits">The number of digits displayed in the string representation.</param>
    /// <param name="provider">The formatting options for IFormattable interface.</param>
    /// <returns>The value as a string.</returns>
    public static string DisplayValue(decimal value, int displayDigits, IFormatProvider provider = null)
    {
      string format = (displayDigits >= 0)
        ? string.Format("F{0}", displayDigits)
        : string.Format("G{0}", Math.Abs(displayDigits));

      return value.ToString(format, provider);
    }

    /// <summary>
    /// The timestamp is moved into the range. If the start is after the end, the end wins.
    /// </summary>
    internal void ClampTimestamp(AFTimeRange range)
    {
      if (this.Timestamp < range.StartTime)
        this.Timestamp = range.StartTime;

      if (this.Timestamp > range.EndTime)
        this.Timestamp = range.EndTime;
    }

    /// <summary>
    /// A one-element array is built. Only string, DateTime, AFTime and nested array elements are
    /// filled in, while other elements keep the runtime's zero default.
    /// </summary>
    private static Array DefaultArrayValue(Type elemType)
    {
      Array array = Array.CreateInstance(elemType, 1);

      if (elemType.IsArray || elemType == typeof(string) || elemType == typeof(DateTime) || elemType == typeof(AFTime))
      {
        for (int i = 0; i < array.Length; i++)
          array.SetValue(DefaultValue(elemType), i);
      }

      return array;
    }

    /// <summary>
    /// Constructs an empty AFValue.
    /// </summary>
    public AFValue()
      : this(null, null, AFTime.MinValue, null, AFValueStatus.Good, false)
    {
    }

    /// <summary>
    /// Constructs a copy of an AFValue.
    /// </summary>
    /// <param name="newValue">The AFValue to copy.</param>
    public AFValue(AFValue newValue)
    {
      if (newValue != null)
      {
        this._measurement = newValue.Measurement.CloneWithValidation();
        this._timestamp = newValue._timestamp;
        this._attributeOrPIPoint = newValue._attributeOrPIPoint;
      }
      else
      {
        this._measurement = AFMeasurement.Empty;
        this._timestamp = AFTime.MinValue;
      }
    }

    /// <summary>
    /// Constructs an instance of AFValue with the object as its initial value.
    /// </summary>
    /// <param name="newValue">The initial value.</param>
    public AFValue(object newValue)
      : this(null, newValue, AFTime.MinValue, null, AFValueStatus.Good, false)
    {
    }

    /// <summary>
    /// Constructs an instance of AFValue with the object as its initial value and a UOM.
    /// </summary>
    /// <remarks>
    /// Objects without a UOM context such as booleans, strings, enumerations, and AFTime have AFData.UOMInvariant as their UOM.
    /// If a UOM is specified for one of these objects, it is converted to AFData.UOMInvariant.
    /// </remarks>
    /// <param name="newValue">The initial value.</param>
    /// <param name="uom">The unit of measure.</param>
    public AFValue(object newValue, UOM uom)
      : this(null, newValue, AFTime.MinValue, uom, AFValueStatus.Good, false)
    {
    }

    /// <summary>
    /// Constructs an instance of AFValue with the object as its initial value and a timestamp.
    /// </summary>
    /// <param name="newValue">The initial value.</param>
    /// <param name="timestamp">The initial timestamp.</param>
    public AFValue(object newValue, AFTime timestamp)
      : this(null, newValue, timestamp, null, AFValueStatus.Good, false)
    {
    }

    /// <summary>
    /// Constructs an instance of AFValue with the object as its initial value and a timestamp.
    /// </summary>
    /// <remarks>
    /// Objects without a UOM context such as booleans, strings, enumerations, and AFTime have AFData.UOMInvariant as their UOM.
    /// If a UOM is specified for one of these objects, it is converted to AFData.UOMInvariant.
    /// </remarks>
    /// <param name="newValue">The initial value.</param>
    /// <param name="timestamp">The initial timestamp.</param>
    /// <param name="uom">The unit of measure.</param>
    public AFValue(object newValue, AFTime timestamp, UOM uom)
      : this(null, newValue, timestamp, uom, AFValueStatus.Good, false)
    {
    }

    /// <summary>
    /// Constructs an instance of AFValue with the specified initial values.
    /// </summary>
    /// <remarks>
    /// Objects without a UOM context such as booleans, strings, enumerations, and AFTime have AFData.UOMInvariant as their UOM.
    /// If a UOM is specified for one of these objects, it is converted to AFData.UOMInvariant.
    /// </remarks>
    /// <param name="newValue">The initial value.</param>
    /// <param name="timestamp">The initial timestamp.</param>
    /// <param name="uom">The unit of measure.</param>
    /// <param name="status">The initial status.</param>
    public AFValue(object newValue, AFTime timestamp, UOM uom, AFValueStatus status)
      : this(null, newValue, timestamp, uom, status, false)
    {
    }

    /// <summary>
    /// Constructs an instance of AFValue with the specified initial values.
    /// </summary>
    /// <param name="attribute">The associated attribute.</param>
    /// <param name="newValue">The initial value.</param>
    /// <param name="timestamp">The initial timestamp.</param>
    public AFValue(AFAttribute attribute, object newValue, AFTime timestamp)
      : this(attribute, newValue, timestamp, null, AFValueStatus.Good, false)
    {
    }

    /// <summary>
    /// Constructs an instance of AFValue with the specified initial values.
    /// </summary>
    /// <remarks>
    /// Objects without a UOM context such as booleans, strings, enumerations, and AFTime have AFData.UOMInvariant as their UOM.
    /// If a UOM is specified for one of these objects, it is converted to AFData.UOMInvariant.
    /// </remarks>
    /// <param name="attribute">The associated attribute.</param>
    /// <param name="newValue">The initial value.</param>
    /// <param name="timestamp">The initial timestamp.</param>
    /// <param name="uom">The unit of measure.</param>
    public AFValue(AFAttribute attribute, object newValue, AFTime timestamp, UOM uom)
      : this(attribute, newValue, timestamp, uom, AFValueStatus.Good, false)
    {
    }

    /// <summary>
    /// Constructs an instance of AFValue with the specified initial values.
    /// </summary>
    /// <remarks>
    /// Objects without a UOM context such as booleans, strings, enumerations, and AFTime have AFData.UOMInvariant as their UOM.
    /// If a UOM is specified for one of these objects, it is converted to AFData.UOMInvariant.
    /// </remarks>
    /// <param name="attribute">The associated attribute.</param>
    /// <param name="newValue">The initial value.</param>
    /// <param name="timestamp">The initial timestamp.</param>
    /// <param name="uom">The unit of measure.</param>
    /// <param name="status">The initial status.</param>
    public AFValue(AFAttribute attribute, object newValue, AFTime timestamp, UOM uom, AFValueStatus status)
      : this(attribute, newValue, timestamp, uom, status, false)
    {
    }

    internal AFValue(object newValue, UOM uom, bool inLoad)
      : this(null, newValue, AFTime.MinValue, uom, AFValueStatus.Good, inLoad)
    {
    }

    internal AFValue(AFAttribute attribute, object newValue, AFTime timestamp, UOM uom, AFValueStatus status,
      bool inLoad)
    {
      // String conversion to the attribute's type is skipped when the status is not Good or the
      // value is null, so special values such as system states are stored as given.
      if (attribute != null && (status & AFValueStatus.Good) != 0 && newValue != null) // special val like NoData pass through
      {
        AFAttributeTemplate.ConvertStringValue(attribute.PISystem, attribute.Type, CultureInfo.CurrentCulture, ref newValue,
          ref uom);
      }

      // Values loaded from the server are not validated, while values built by users are
      // validated.
      this._measurement = AFMeasurementFactory.Create(newValue, uom, status, null, !inLoad /*validateValue*/);
      this.Attribute = attribute;
      this._timestamp = timestamp;
    }

    internal AFValue(object newValue, Int64 timestampInTicks, AFValueStatus status)
    {
      this._measurement = AFMeasurementFactory.Create(newValue, null, status, null, false);
      this._timestamp = new AFTime(timestampInTicks);
    }

    /// <summary>
    /// A value of no attribute or point made from a measurement (aggregate results).
    /// </summary>
    internal AFValue(AFTime timestamp, AFMeasurement measurement)
      : this(timestamp, measurement, null)
    {
    }

    internal AFValue(AFTime timestamp, AFMeasurement measurement, object attributeOrPIPoint)
    {
      if (measurement == null)
        throw new ArgumentNullException("measurement");

      this._measurement = measurement;
      this._timestamp = timestamp;
      this._attributeOrPIPoint = attributeOrPIPoint;
    }

    internal AFValue CloneWithoutStatusInfoForInterpolatedValue(AFTime interpolatedTime)
    {
      return new AFValue(interpolatedTime, _measurement.CloneWithoutStatusInfoForInterpolatedValue(),
        this._attributeOrPIPoint);
    }

    internal AFValue CloneWithTimestamp(AFTime timestamp)
    {
      // The new value shares this measurement. That is safe only because every setter replaces the
      // measurement instead of changing it.
      return new AFValue(timestamp, _measurement, this._attributeOrPIPoint);
    }

    /// <summary>
    /// Constructs an instance of AFValue with the specified AFSystemStateCode as its initial value and timestamp.
    /// This is most likely used to create an AFValue with the value SystemState.NoData or SystemState.NotReceived.
    /// </summary>
    /// <param name="stateCode">The system state code as the AFValue initial value.</param>
    /// <param name="timestamp">The initial timestamp.</param>
    /// <returns>AFValue</returns>
    public static AFValue CreateSystemStateValue(AFSystemStateCode stateCode, AFTime timestamp)
    {
      return new AFValue(null, stateCode, timestamp);
    }

    /// <summary>
    /// Constructs an instance of AFValue with the specified AFAttribute and AFSystemStateCode as its initial values.
    /// This is a convenience method that creates an AFValue with the value SystemState.NoData or SystemState.NotReceived.
    /// </summary>
    /// <param name="attribute">The associated attribute.</param>
    /// <param name="stateCode">The system state code as the AFValue initial value.</param>
    /// <param name="timestamp">The initial timestamp.</param>
    /// <returns>AFValue</returns>
    public static AFValue CreateSystemStateValue(AFAttribute attribute, AFSystemStateCode stateCode, AFTime timestamp)
    {
      return new AFValue(attribute, stateCode, timestamp);
    }

    /// <summary>
    /// A system state is always Bad. If the state code is not in the system state set, a standalone
    /// enumeration value is built from the code's name and number.
    /// </summary>
    internal AFValue(AFAttribute attribute, AFSystemStateCode stateCode, AFTime timestamp)
    {
      AFEnumerationValue ev = AFEnumerationSet.GetBySystemStateCode(stateCode);
      if (ev == null)
      {
        ev = new AFEnumerationValue(stateCode.ToString(), (int)stateCode);
      }

      this._measurement = AFMeasurementFactory.Create(ev, null, AFValueStatus.Bad, null, false);
      this._timestamp = timestamp;
      this._attributeOrPIPoint = attribute;
    }

    private AFValue(AFAttribute attribute, AFMeasurement measurement, AFTime timestamp)
    {
      this._attributeOrPIPoint = attribute;
      this._measurement = measurement;
      this._timestamp = timestamp;
    }

    /// <summary>
    /// Returns an instance of AFValue for an attribute which represents "NoData", but with a specified timestamp.
    /// </summary>
    /// <remarks>
    /// An AFValue with this value can be returned from methods in the AFData class that require a timestamp as input.
    /// Supporting data servers like PI use AFValue with this value to better represent missing values over a time period.
    /// Other data servers can return an AFValue with this value for the same purpose.
    /// </remarks>
    /// <param name="attribute">The associated attribute.</param>
    /// <param name="timestamp">The timestamp.</param>
    public static AFValue CreateSystemNoDataFound(AFAttribute attribute, AFTime timestamp)
    {
      return new AFValue(attribute, AFMeasurement.VirtualNoData, timestamp);
    }

    internal bool IsVirtualNoDataValue
    {
      get
      {
        // This is a reference comparison, so only the shared VirtualNoData instance counts. An
        // equal NoData value built some other way does not.
        return _measurement == AFMeasurement.VirtualNoData;
      }
    }

    internal bool IsNoDataState
    {
      get
      {
        AFEnumerationValue ev;
        var thisValue = this._measurement;
        // A NoData state must be a bad value holding enumeration code 248 from the system state
        // set.
        return (!thisValue.IsGood &&
          thisValue.TryGetValue(out ev) &&
          ev.Value == 248 &&
          AFEnumerationSet.IsSystemStateSet(ev.EnumerationSet));
      }
    }

    internal bool IsFilteredState
    {
      get
      {
        AFEnumerationValue ev;
        var thisValue = this._measurement;
        // Unlike IsNoDataState, this does not check which enumeration set the code 244 belongs to.
        return (!thisValue.IsGood &&
          thisValue.TryGetValue(out ev) &&
          ev.Value == 244);
      }
    }

    internal void SetUOM(UOM newValue)
    {
      Measurement = _measurement.CloneWith(newValue, false);
    }

    /// <summary>
    /// Serialize a copy of AFValue for binary serialization.
    /// </summary>
    /// <param name="info">the object that holds the serialized object data.</param>
    /// <param name="context">the contextual information about the source or destination</param>
    [System.Security.SecurityCritical]
    [System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.Demand,
      Flags = System.Security.Permissions.SecurityPermissionFlag.SerializationFormatter)]
    void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
    {
      if (info == null)
      {
        return;
      }

      // Binary serialization writes only the persist string through a helper type. Deferred values
      // are resolved through ObjectValue, and the owner is not serialized.
      info.SetType(typeof(PIPersistSerializationHelper));
      PIPersistSerializationHelper.AddPersistString(info, Persist());
    }

    /// <summary>
    /// Returns the string representation of this value.
    /// </summary>
    /// <returns>String representation of the persisted object.</returns>
    public string Persist()
    {
      var m = _measurement;
      string uomStr;
      if (m.UOM == null)
      {
        uomStr = String.Empty;
      }
      else
      {
        uomStr = AFObject.InvariantCultureFormat("{0};{1};{2};{3}", m.UOM.PISystem.ID, m.UOM.PISystem.Name,
          m.UOM.ID, m.UOM.Name);
      }
      string valueStr = AFSerialize.PersistValueToString(m.ObjectValue, null);
      // The layout is format version 2, then the status name, the UTC ticks, the UOM text and the
      // value text, joined by backslashes. The UOM text is "systemID;systemName;uomID;uomName", or
      // empty when there is no UOM.
      string chunkString = AFObject.InvariantCultureFormat("{0}\\{1}\\{2}\\{3}\\{4}",
        2, m.Status.ToString(), this._timestamp.UtcTime.Ticks, uomStr, valueStr);
      return AFGlobalRestorer.CreatePersistenceChunk("F952A4F7-EF25-414b-BB5B-0A8C85DA8FF7", chunkString);
    }

    /// <summary>
    /// Compares the current AFValue with another object of the same class by Timestamp.
    /// </summary>
    /// <param name="obj">Object to compare with.</param>
    /// <returns>
    /// A negative number if the Timestamp of this instance is less than the Timestamp of obj,
    /// zero if they are equal, and a positive number if the Timestamp of this instance is
    /// greater than the Timestamp of obj. Null sorts less than any instance.
    /// </returns>
    public int CompareTo(object obj)
    {
      if (obj == null)
      {
        return 1;
      }

      // Values are ordered by timestamp only, so two values with equal timestamps compare as 0
      // even when they are not Equal.
      if (this.GetType() != obj.GetType() &&
        !this.GetType().IsSubclassOf(obj.GetType()) &&
        !obj.GetType().IsSubclassOf(this.GetType()))
      {
        throw new ArgumentException(AFSupport.FormatString(
          Properties.Resources.ERR_TYPE_MISMATCH, obj.GetType(), this.GetType()), "obj");
      }

      return this.Timestamp.CompareTo(((AFValue)obj).Timestamp);
    }

    /// <summary>
    /// Compares the current AFValue with another AFValue by Timestamp.
    /// </summary>
    /// <param name="obj">AFValue to compare with.</param>
    /// <returns>
    /// A negative number if the Timestamp of this instance is less than the Timestamp of obj,
    /// zero if they are equal, and a positive number if the Timestamp of this instance is
    /// greater than the Timestamp of obj. Null sorts less than any instance.
    /// </returns>
    public int CompareTo(AFValue obj)
    {
      if ((object)obj == null)
      {
        return 1;
      }

      return this.Timestamp.CompareTo(obj.Timestamp);
    }

    /// <summary>
    /// Determines whether the given AFValue equals to the current AFValue.
    /// </summary>
    /// <param name="obj">AFValue to compare.</param>
    /// <returns>
    /// A boolean value indicating whether the given object equals to the current AFValue.
    /// </returns>
    [DebuggerStepThrough]
    public bool Equals(AFValue obj)
    {
      return this.Equals(obj, ignoreTimestamp: false);
    }

    /// <summary>
    /// Whether this is equal to another object.
    /// </summary>
    /// <param name="obj">the object to be compared with.</param>
    ///<returns>true if this equals obj.</returns>
    [DebuggerStepThrough]
    public override bool Equals(object obj)
    {
      return this.Equals(obj as AFValue);
    }

    /// <summary>
    /// This comparison never throws. Any exception raised while comparing, such as one from
    /// deserializing a deferred value, is traced as a warning and reported as "not equal".
    /// </summary>
    internal bool Equals(AFValue obj, bool ignoreTimestamp)
    {
      try
      {
        if (((object)obj == null))
        {
          return false;
        }
        if (object.ReferenceEquals(this, obj))
        {
          return true;
        }
        if ((this.Status == obj.Status)) // Enum equality
        {
          if ((ignoreTimestamp || this.Timestamp == obj.Timestamp))
          {
            // Two null UOMs match, and so do two equal UOMs. A null UOM on one side only never
            // matches.
            if (this.UOM == null && obj.UOM == null || this.UOM != null && this.UOM.Equals(obj.UOM))
            {
              // A missing owner on either side does not prevent equality. Only two non-null owners
              // that differ make the values unequal, and AdditionalInfo below follows the same
              // rule.
              if (this._attributeOrPIPoint == null || obj._attributeOrPIPoint == null ||
                this._attributeOrPIPoint.Equals(obj._attributeOrPIPoint))
              {
                if (this.AdditionalInfo == null || obj.AdditionalInfo == null ||
                  this.AdditionalInfo.Equals(obj.AdditionalInfo))
                {
                  // Compare the raw stored objects first so that deferred values are not
                  // deserialized when a cheap match is possible. Only when exactly one side is an
                  // AFValueDelayed is the deferred side resolved through Value and compared. When
                  // both sides are deferred and differ, the result is false.
                  object currentValue = this._measurement.RawObjectValue;
                  object otherValue = obj._measurement.RawObjectValue;
                  if ((currentValue == null) && (otherValue == null))
                  {
                    return true;
                  }
                  else if ((currentValue != null) && (currentValue.Equals(otherValue) || (EqualsExceptionValue(currentValue, otherValue as Exception))))
                  {
                    return true;
                  }
                  else
                  {
                    bool thisIsDelayed = (currentValue is AFValueDelayed);
                    bool otherIsDelayed = (otherValue is AFValueDelayed);
                    if (thisIsDelayed && (otherIsDelayed == false))
                    {
                      return EqualsValue(this.Value, otherValue);
                    }
                    else if ((thisIsDelayed == false) && otherIsDelayed)
                    {
                      return EqualsValue(currentValue, obj.Value);
                    }
                  }
                }
              }
            }
          }
        }
        return false;
      }
      catch (Exception e)
      {
        if (AFETWTraceProvider.IsEnabled(AFETWTraceLevel.Warning, AFETWTraceKeywords.Data))
        {
          AFETWTrace.WriteWarning("AFValue.Equals throws an Exception: {0}", e.Message);
        }
        return false;
      }
    }

    private static bool EqualsValue(object thisValue, object otherValue)
    {
      return thisValue.Equals(otherValue) ||
        (EqualsExceptionValue(thisValue, otherValue as Exception));
    }

    private static bool EqualsExceptionValue(object objValue, Exception ex)
    {
      Exception thisValue = objValue as Exception;
      return (ex != null) && (thisValue != null) && (thisValue.GetType().Equals(ex.GetType())) && 
        AFSupport.StringCompare(thisValue.Message, ex.Message, true);
    }

    /// <summary>
    /// Gets this instance's hash code.
    /// </summary>
    /// <returns>
    /// The hash code.
    /// </returns>
    [DebuggerStepThrough]
    public override int GetHashCode()
    {
      // Status, UOM and AdditionalInfo are not mixed into the hash directly. The measurement's own
      // hash covers whatever it covers, and Equals may treat a null owner as a match while this
      // still adds the attribute's hash.
      int hashCode = AFSupport.CombineHashCodes(this._measurement.GetHashCode(), this.Timestamp.GetHashCode());
      if (this.Attribute != null)
      {
        hashCode = AFSupport.CombineHashCodes(hashCode, this.Attribute.GetHashCode());
      }

      return hashCode;
    }

    /// <summary>
    /// Create a value from a double precision floating point value, timestamp, status and a UOM.
    /// </summary>
    /// <param name="attribute">The associated attribute.</param>
    /// <param name="value">The value to associate with the AFValue.</param>
    /// <param name="timestamp">The timestamp</param>
    /// <param name="uom">The UOM for this value. This may be null.</param>
    /// <param name="status">The status for this value. Default is Good.</param>
    /// <param name="additionalInfo">Additional information - not used by AF.</param>
    /// <returns></returns>
    public static AFValue Create(AFAttribute attribute, double value, AFTime timestamp, UOM uom = null,
      AFValueStatus status = AFValueStatus.Good, object additionalInfo = null)
    {
      return new AFValue(attribute, AFMeasurementFactory.Create(value, uom, status, additionalInfo), timestamp);
    }

    /// <summary>
    /// Create a value from a single precision floating point value, timestamp, status and a UOM.
    /// </summary>
    /// <param name="attribute">The associated attribute.</param>
    /// <param name="value">The value to associate with the AFValue.</param>
    /// <param name="timestamp">The timestamp</param>
    /// <param name="uom">The UOM for this value. This may be null.</param>
    /// <param name="status">The status for this value. Default is Good.</param>
    /// <param name="additionalInfo">Additional information - not used by AF.</param>
    /// <returns></returns>
    public static AFValue Create(AFAttribute attribute, float value, AFTime timestamp, UOM uom = null,
      AFValueStatus status = AFValueStatus.Good, object additionalInfo = null)
    {
      return new AFValue(attribute, AFMeasurementFactory.Create(value, uom, status, additionalInfo), timestamp);
    }

    /// <summary>
    /// Create a value from an integral value, timestamp, status and a UOM.
    /// </summary>
    /// <param name="attribute">The associated attribute.</param>
    /// <param name="value">The value to associate with the AFValue.</param>
    /// <param name="timestamp">The timestamp</param>
    /// <param name="uom">The UOM for this value. This may be null.</param>
    /// <param name="status">The status for this value. Default is Good.</param>
    /// <param name="additionalInfo">Additional information - not used by AF.</param>
    /// <returns></returns>
    public static AFValue Create(AFAttribute attribute, int value, AFTime timestamp, UOM uom = null,
      AFValueStatus status = AFValueStatus.Good, object additionalInfo = null)
    {
      return new AFValue(attribute, AFMeasurementFactory.Create(value, uom, status, additionalInfo), timestamp);
    }

    /// <summary>
    /// Gets or sets the status of the value.
    /// </summary>
    public AFValueStatus Status
    {
      [DebuggerStepThrough]
      get { return _measurement.Status; }
      set
      {
        AFMeasurement old = _measurement;
        // The measurement is replaced with a new instance rather than changed in place, so a
        // measurement shared with a clone made by CloneWithTimestamp stays as it was.
        Measurement = old.CloneWith(value, old.AdditionalInfo);
      }
    }

    internal AFMeasurement Measurement
    {
      get
      {
        return _measurement;
      }
      set
      {
        // Assigning the same instance again is a no-op.
        if (!ReferenceEquals(this._measurement, value))
        {
          this._measurement = value;
        }
      }
    }

    /// <summary>
    /// Gets or sets whether the value is good.
    /// </summary>
    public bool IsGood
    {
      [DebuggerStepThrough]
      get { return _measurement.IsGood; }
      set
      {
        var old = _measurement;
        Measurement = old.CloneWith(old.Status.SetIsGood(value), old.AdditionalInfo);
      }
    }

    /// <summary>
    /// Gets or sets whether the value is substituted.
    /// </summary>
    /// <remarks>
    /// A value that a data server has inserted or requested a client to insert.
    /// </remarks>
    public bool Substituted
    {
      [DebuggerStepThrough]
      get { return AFValueStatusExtensions.IsSubstituted(_measurement.Status); }
      set
      {
        AFMeasurement old = _measurement;
        Measurement = old.CloneWith(old.Status.SetIsSubstituted(value), old.AdditionalInfo);
      }
    }

    /// <summary>
    /// Gets or sets whether the value is questionable.
    /// </summary>
    /// <remarks>
    /// Off-scale data, device hardware errors; test condition.
    /// Possibly inaccurate value, but usable by many applications.
    /// </remarks>
    public bool Questionable
    {
      [DebuggerStepThrough]
      get { return AFValueStatusExtensions.IsQuestionable(_measurement.Status); }
      set
      {
        AFMeasurement old = _measurement;
        Measurement = old.CloneWith(old.Status.SetIsQuestionable(value), old.AdditionalInfo);
      }
    }

    /// <summary>
    /// Gets or sets whether the value is annotated.
    /// </summary>
    public bool Annotated
    {
      [DebuggerStepThrough]
      get { return AFValueStatusExtensions.IsAnnotated(_measurement.Status); }
      set
      {
        AFMeasurement old = _measurement;
        Measurement = old.CloneWith(old.Status.SetIsAnnotated(value), old.AdditionalInfo);
      }
    }

    /// <summary>
    /// Gets or sets the timestamp of the value.
    /// </summary>
    public AFTime Timestamp
    {
      [DebuggerStepThrough]
      get { return this._timestamp; }
      set { this._timestamp = value; }
    }

    /// <summary>
    /// Gets the underlying type of the value.
    /// </summary>
    public Type ValueType
    {
      get { return _measurement.Type; }
    }

    /// <summary>
    /// Type code of the value.
    /// </summary>
    public TypeCode ValueTypeCode
    {
      get { return _measurement.TypeCode; }
    }

    /// <summary>
    /// Gets or sets the value.
    /// </summary>
    /// <summary>
    /// The value as the measurement holds it (<see cref="Value"/>), for internal callers.
    /// </summary>
    internal object ObjectValue => _measurement.ObjectValue;

    public object Value
    {
      [DebuggerStepThrough]
      get
      {
        return _measurement.ObjectValue;
      }
      set
      {
        AFMeasurement oldMeasurement = _measurement;
        // A new value keeps the old UOM, status and AdditionalInfo, and it is not validated
        // against the UOM.
        Measurement = AFMeasurementFactory.Create(value, oldMeasurement.UOM, oldMeasurement.Status,
          oldMeasurement.AdditionalInfo, /*validateValue*/false);
      }
    }

    /// <summary>
    /// Return value as single without changing the UOM.
    /// </summary>
    public Single ValueAsSingle()
    {
      return _measurement.GetFloatValue();
    }

    /// <summary>
    /// Return value as double without changing the UOM.
    /// </summary>
    public Double ValueAsDouble()
    {
      return _measurement.GetDoubleValue();
    }

    /// <summary>
    /// Return value as Int32.
    /// </summary>
    public Int32 ValueAsInt32()
    {
      return _measurement.GetIntValue();
    }

    /// <summary>
    /// Gets or sets the UOM of the value, may be null.
    /// Assigning another UOM will convert the value to the new UOM. Use Convert to have more control over the conversion.
    /// The UOM may be null for attributes that do not support UOM.
    /// </summary>
    public UOM UOM
    {
      [DebuggerStepThrough]
      get { return _measurement.UOM; }
      set
      {
        // Setting a UOM converts the value and recomputes the substituted flag, whereas SetUOM
        // only relabels and leaves the flag alone.
        Measurement = _measurement.CloneWith(value, true);
      }
    }

    internal bool SupportsUOM
    {
      get { return this._measurement.SupportsUOM; }
    }

    internal bool IsValueNull
    {
      get
      {
        return _measurement.IsValueNull;
      }
    }

    internal bool IsValueDBNull
    {
      get
      {
        return _measurement.IsValueDBNull;
      }
    }

    internal bool IsValueException
    {
      get
      {
        return _measurement.IsValueException;
      }
    }

    /// <summary>
    /// Gets or sets the attribute.
    /// </summary>
    public AFAttribute Attribute
    {
      get { return _attributeOrPIPoint as AFAttribute; }
      set { _attributeOrPIPoint = value; }
    }

    /// <summary>
    /// Gets or sets the PIPoint.
    /// </summary>
    public PIPoint PIPoint
    {
      get
      {
        AFAttribute attr = this._attributeOrPIPoint as AFAttribute;

        // For an attribute this returns the attribute's PI point, which is not the stored owner.
        return (attr != null ? attr.PIPoint : this._attributeOrPIPoint as PIPoint);
      }
      set { _attributeOrPIPoint = value; }
    }

    /// <summary>
    /// Gets or sets the additional information.
    /// </summary>
    public object AdditionalInfo
    {
      get
      {
        return _measurement.AdditionalInfo;
      }
      set
      {
        AFMeasurement old = _measurement;
        Measurement = old.CloneWith(old.Status, value);
      }
    }

    internal void ClearStatusInfoForInterpolatedValue()
    {
      Measurement = _measurement.CloneWithoutStatusInfoForInterpolatedValue();
    }

    internal int CompareToByValue(AFValue obj)
    {
      if ((object)obj == null)
      {
        return 1;
      }

      Type valType = this.ValueType;
      Type objType = obj.ValueType;
      // Values of unrelated types are compared as doubles when both can be converted, for example
      // Int32 5 against Double 4.5 gives 1. Otherwise an exception is thrown.
      if (valType != objType &&
        !valType.IsSubclassOf(objType) &&
        !objType.IsSubclassOf(valType))
      {
        double valueDouble, objDouble;
        if (!AFValues.TryToConvertToDouble(this.Measurement, out valueDouble) ||
          !AFValues.TryToConvertToDouble(obj.Measurement, out objDouble))
        {
          throw new ArgumentException(AFSupport.FormatString(
            Properties.Resources.ERR_TYPE_MISMATCH, objType, valType), "obj");
        }

        return valueDouble.CompareTo(objDouble);
      }
      else if (valType == objType && valType == typeof(AFEnumerationValue))
      {
        return (this.Value as IComparable<AFEnumerationValue>).CompareTo(obj.Value as AFEnumerationValue);
      }
      else
      {
        var x = Value as IComparable;
        var y = obj.Value as IComparable;
        if (x == null || y == null)
        {
          throw new ArgumentException(AFSupport.FormatString(
            Properties.Resources.ERR_TYPE_MISMATCH, objType, valType), "obj");
        }

        return x.CompareTo(y);
      }
    }

    /// <summary>
    /// Convert AFValue form the existing UOM to a new UOM. This does not change the AFValue.UOM
    /// property. It returns a new AFValue already converted with a UOM property that is the
    /// same as the UOM argument.
    /// </summary>
    /// <param name="uom">The new UOM for AFValue.</param>
    /// <returns>A copy of the AFValue with the new UOM.</returns>
    /// <exception cref="System.ArgumentNullException">uom cannot be null</exception>
    /// <exception cref="AF.ObjectDeletedException">thrown when the UOM object is marked as deleted</exception>
    public AFValue Convert(UOM uom)
    {
      AFObject.CheckNullOrDeleted("uom", uom);

      AFMeasurement convertedMeasurement;

      // Each element of an array is converted on its own from the current UOM. Non-double elements
      // are changed back to the element type using the current culture, so integer arrays may be
      // rounded. The result keeps the status but not AdditionalInfo.
      if (Value is Array)
      {
        Array a = Value as Array;
        Type elemType = a.GetType().GetElementType();
        Array convertedArray = Array.CreateInstance(elemType, a.Length);
        if (elemType != typeof(double))
        {
          for (int i = 0; i < a.Length; i++)
          {
            double convertedItem = uom.Convert(a.GetValue(i), this.UOM);
            convertedArray.SetValue(System.Convert.ChangeType(convertedItem, elemType,
              System.Globalization.CultureInfo.CurrentCulture), i);
          }
        }
        else
        {
          for (int i = 0; i < a.Length; i++)
          {
            double convertedItem = uom.Convert(a.GetValue(i), this.UOM);
            convertedArray.SetValue(convertedItem, i);
          }
        }

        convertedMeasurement = AFMeasurementFactory.Create(convertedArray, uom, this.Status, null, false);
      }
      else
      {
        convertedMeasurement = _measurement.ConvertToUOM(uom, false, false);
      }

      return new AFValue(this.Timestamp, convertedMeasurement, _attributeOrPIPoint);
    }

    /// <summary>
    /// Convert an AFValue from the existing UOM to the UOM that the specified UOM group maps it to.
    /// This does not change the AFValue.UOM property. If no conversion is needed, this instance is returned.
    /// </summary>
    public AFValue Convert(UOMGroup uomGroup = null)
    {
      uomGroup?.CheckDeleted();
      UOM newUOM = UOM?.GetGroupMapping(uomGroup);
      // When the group has no mapping, or the UOM is null or already the same, this instance
      // itself is returned rather than a copy.
      if (newUOM?.Equals(this.UOM) ?? true)
      {
        return this;
      }
      else
      {
        return Convert(newUOM);
      }
    }

    /// <summary>
    /// Returns a copy of this value associated with the attribute and converted to the attribute's type and UOM.
    /// </summary>
    /// <param name="attribute">The attribute the value is associated with.</param>
    /// <returns>AFValue</returns>
    public AFValue ConvertForAttribute(AFAttribute attribute)
    {
      if (attribute == null)
      {
        throw new ArgumentNullException("attribute");
      }

      // The copy shares the measurement until UpdateTypeAndUom replaces it, so this value stays
      // unchanged.
      var result = new AFValue(this._timestamp, _measurement, attribute);

      AFValueConverter.UpdateTypeAndUom(result, attribute.Type, attribute.TypeQualifier, attribute.DefaultUOM,
        CultureInfo.CurrentCulture);

      return result;
    }

    /// <summary>
    /// Convert the Value of an AFValue to a string containing the specified number of digits
    /// in the string representation.  Negative values of displayDigits will be treated
    /// the same as a positive number, but the string version will be presented in the general format "G".
    ///
    /// AddUOMAbbreviation will add the AFValue's UOM Abbreviation, if the string representation is non-empty.
    ///
    /// To control the output independent of the current UI culture, pass a CultureInfo to provider.
    /// To specify output encoded for a another culture, pass an IFormatProvider.
    /// </summary>
    /// <param name="displayDigits">The number of digits in the string representation.</param>
    /// <param name="provider"></param>
    /// <param name="addUOMAbbreviation">whether to append the UOM abbreviation to the output.</param>
    /// <returns></returns>
    public string DisplayValue(int displayDigits, IFormatProvider provider = null, bool addUOMAbbreviation = true)
    {
      string returnValue;
      switch (_measurement.TypeCode)
      {
        case TypeCode.Single:
          returnValue = AFValue.DisplayValue(this.ValueAsSingle(), displayDigits, provider);
          break;

        case TypeCode.Double:
          returnValue = AFValue.DisplayValue(this.ValueAsDouble(), displayDigits, provider);
          break;

        case TypeCode.Decimal:
          returnValue = AFValue.DisplayValue((decimal)this.Value, displayDigits, provider);
          break;

        default:
          returnValue = AFValue.DisplayValue(this.Value, displayDigits, provider);
          break;
      }

      // The UOM abbreviation is added only when the text is non-empty.
      if (addUOMAbbreviation && !string.IsNullOrEmpty(returnValue) && this.UOM != null)
      {
        returnValue += " " + this.UOM.Abbreviation;
      }

      return returnValue;
    }

    /// <summary>
    /// Return a the value's string value.
    /// </summary>
    /// <returns>The value as a string.</returns>
    [DebuggerStepThrough]
    public override string ToString()
    {
      // This is true only when Value is itself an AFValue equal to this one, and it keeps ToString
      // from recursing into itself.
      if (this.Equals(this.Value))
      {
        return "AFValue";
      }

      string stateName;
      int stateValue;
      if (AF.PI.PIDigitalStateWrapper.GetDigitalStateInfo(this.Value, out stateName, out stateValue))
      {
        return stateName;
      }

      Exception ex = this.Value as Exception;
      if (ex != null)
      {
        return AFSerialize.ConvertToString(ex);
      }
      if (this.IsValueNull)
      {
        return Properties.Resources.MSG_NULL;
      }
      return this.Value.ToString();
    }

    /// <summary>
    /// Tests whether <paramref name="lhs" /> and <paramref name="rhs" /> are equal.
    /// </summary>
    /// <param name="lhs">The left-hand side.</param>
    /// <param name="rhs">The right-hand side.</param>
    /// <returns><c>true</c> if the objects are equal, else <c>false</c></returns>
    [DebuggerStepThrough]
    public static bool operator ==(AFValue lhs, AFValue rhs)
    {
      return ((object)lhs == null) ? ((object)rhs == null) : lhs.Equals(rhs);
    }

    /// <summary>
    /// Tests whether <paramref name="lhs" /> and <paramref name="rhs" /> are not equal.
    /// </summary>
    /// <param name="lhs">The left-hand side.</param>
    /// <param name="rhs">The right-hand side.</param>
    /// <returns><c>true</c> if the objects are not equal, else <c>false</c></returns>
    [DebuggerStepThrough]
    public static bool operator !=(AFValue lhs, AFValue rhs)
    {
      return ((object)lhs == null) ? ((object)rhs != null) : (lhs.Equals(rhs) == false);
    }

    /// <summary>
    /// Tests whether <paramref name="lhs" /> is less than <paramref name="rhs" />.
    /// </summary>
    /// <param name="lhs">The left-hand side.</param>
    /// <param name="rhs">The right-hand side.</param>
    /// <returns><c>true</c> if <paramref name="lhs" /> is less than <paramref name="rhs" />, else <c>false</c></returns>
    [DebuggerStepThrough]
    public static bool operator <(AFValue lhs, AFValue rhs)
    {
      return ((object)lhs == null) ? ((object)rhs != null) : (lhs.CompareTo(rhs) < 0);
    }

    /// <summary>
    /// Tests whether <paramref name="lhs" /> is less than or equal to <paramref name="rhs" />.
    /// </summary>
    /// <param name="lhs">The left-hand side.</param>
    /// <param name="rhs">The right-hand side.</param>
    /// <returns><c>true</c> if <paramref name="lhs" /> is less than or equal to <paramref name="rhs" />, else <c>false</c></returns>
    [DebuggerStepThrough]
    public static bool operator <=(AFValue lhs, AFValue rhs)
    {
      // A null left side is less than or equal to anything, including null. This matches
      // CompareTo, which sorts null first.
      return ((object)lhs == null) || (lhs.CompareTo(rhs) <= 0);
    }

    /// <summary>
    /// Tests whether <paramref name="lhs" /> is greater than <paramref name="rhs" />.
    /// </summary>
    /// <param name="lhs">The left-hand side.</param>
    /// <param name="rhs">The right-hand side.</param>
    /// <returns><c>true</c> if <paramref name="lhs" /> is greater than <paramref name="rhs" />, else <c>false</c></returns>
    [DebuggerStepThrough]
    public static bool operator >(AFValue lhs, AFValue rhs)
    {
      return ((object)lhs == null) ? false : (lhs.CompareTo(rhs) > 0);
    }

    /// <summary>
    /// Tests whether <paramref name="lhs" /> is greater than or equal to <paramref name="rhs" />.
    /// </summary>
    /// <param name="lhs">The left-hand side.</param>
    /// <param name="rhs">The right-hand side.</param>
    /// <returns><c>true</c> if <paramref name="lhs" /> is greater than or equal to <paramref name="rhs" />, else <c>false</c></returns>
    [DebuggerStepThrough]
    public static bool operator >=(AFValue lhs, AFValue rhs)
    {
      return ((object)lhs == null) ? ((object)rhs == null) : (lhs.CompareTo(rhs) >= 0);
    }

    #region Export

    internal void Export(AFExportInfo exportInfo, AFObject relativeTo, string valueColName)
    {
      AFMeasurement m = this._measurement;
      if (exportInfo.UseXML)
      {
        bool exportDefaultValues = exportInfo.DefaultValues;

        // XML leaves out the Good status and a MinValue timestamp unless default values are
        // requested, so importers must treat missing columns as those defaults.
        if ((m.Status != AFValueStatus.Good) || exportDefaultValues)
        {
          exportInfo.ExportStringValue(XML_STATUS_COL, m.Status.ToString());
        }

        if ((this._timestamp > AFTime.MinValue) || exportDefaultValues)
        {
          exportInfo.WriteElementDateTime(XML_TIMESTAMP_COL, (DateTime)this._timestamp, null);
        }

        if (m.UOM != null)
        {
          exportInfo.ExportStringValue(XML_UOM_COL, m.UOM.Abbreviation.ToString());
        }

        if (!IsValueNull)
        {
          exportInfo.WriteElementValue(valueColName, null, Value, relativeTo, false);
        }
        else
        {
          exportInfo.ExportStringValue(valueColName, string.Empty);
        }
      }
      else if (exportInfo.UseCSV)
      {
        object valueToExport = Value;
        // Bad values are written as their message, enumeration name or string, and otherwise as
        // the status name, and the column is recorded in the bad-position list.
        if ((m.Status & AFValueStatus.Good) != 0)
        {
          // Do not call ToString for bad values
          if (valueToExport != null)
          {
            exportInfo.WriteElementValue(valueColName, null, valueToExport, relativeTo, false);
          }
          else
          {
            exportInfo.ExportStringValue(valueColName, string.Empty);
          }
        }
        else
        {
          string writeValue = string.Empty;
          if (valueToExport != null)
          {
            if ((valueToExport is string) || (valueToExport is AFEnumerationValue))
            {
              writeValue = valueToExport.ToString();
            }
            else if (valueToExport is Exception)
            {
              writeValue = ((Exception)valueToExport).Message;
            }
          }

          if (string.IsNullOrEmpty(writeValue))
          {
            writeValue = m.Status.ToString();
          }

          exportInfo.ExportStringValue(valueColName, writeValue);
          exportInfo.AddToBadPositionList(valueColName);
        }
      }
    }

    #region PISDK support

    /// <summary>
    /// Returns a native PI SDK "PIValue" object holding this AFValue.
    /// </summary>
    /// <returns>The native PI SDK "PI Value" object associated with this AFValue.</returns>
    [Obsolete("This property returns a PI SDK COM object which may not be available on all platforms.")]
    public object ToPIValue()
    {
      var wrapper = new PIValueWrapper();
      this.ToPIValueInternal(wrapper);

      return wrapper.TheObject;
    }

    /// <summary>
    /// Copies this AFValue into the native PI SDK "PIValue" Value object.
    /// </summary>
    /// <param name="piValue">The native PI SDK "PIValue" Value object.</param>
    [Obsolete("This property returns a PI SDK COM object which may not be available on all platforms.")]
    public void ToPIValue(object piValue)
    {
      PIValueWrapper wrapper = new PIValueWrapper(piValue);
      this.ToPIValueInternal(wrapper);
    }

    private void ToPIValueInternal(PIValueWrapper thePIValue)
    {
      thePIValue.TimeStamp = this.Timestamp.PITime;
      object objValue = this.Value;

      // Digital states are written as values even when bad. Other bad values go through
      // SetBadValue: an exception gives its message, any other value its text, and null gives the
      // null message.
      if (this.IsGood || AF.PI.PIDigitalStateWrapper.IsInstanceOfDigitalState(objValue))
      {
        // Convert DateTime to PITime since PI does not support DateTimes
        if (objValue is DateTime)
        {
          thePIValue.Value = AFTime.DateTimeToPITime(((DateTime)objValue).ToUniversalTime());
        }
        else if (objValue is AFEnumerationValue)
        {
          thePIValue.Value = PIValueWrapper.CreateDigitalState(objValue as AFEnumerationValue);
        }
        else
        {
          // Set Value and status implicitly calculated based on value type
          thePIValue.Value = objValue;
        }
      }
      else if (objValue is System.Exception)
      {
        thePIValue.SetBadValue(((System.Exception)objValue).Message);
      }
      else if (objValue is AFEnumerationValue)
      {
        thePIValue.SetBadValue(objValue);
      }
      else if (objValue != null)
      {
        thePIValue.SetBadValue(objValue.ToString());
      }
      else
      {
        thePIValue.SetBadValue(Properties.Resources.MSG_NULL);
      }

      if (this.Questionable || this.Substituted || this.Annotated)
      {
        thePIValue.SetQuality(this.Annotated, this.Questionable, this.Substituted);
      }
    }

    /// <summary>
    /// Loads the native PI SDK "PI Value" object into an AFValue.
    /// </summary>
    /// <param name="piValue">The native PI SDK "PI Value" object.</param>
    [Obsolete("This property uses a PI SDK COM object which may not be available on all platforms.")]
    public void FromPIValue(object piValue)
    {
      this.FromPIValue(piValue, null, null, null, null);
    }

    [Obsolete("This property uses a PI SDK COM object which may not be available on all platforms.")]
    public void FromPIValue(object piValue, Type type, object typeQualifier, AFEnumerationSet systemEnumerationSet,
      UOM uom)
    {
      PIValueWrapper thePIValue = new PIValueWrapper(piValue);
      bool isGood = thePIValue.IsGood;
      this.Timestamp = (AFTime)AFTime.PITimeToDateTime(new PITimeWrapper(thePIValue.TimeStamp));

      string stateName;
      int stateValue;
      object givenValue = thePIValue.Value;
      object newValue;
      // For bad values, the state is looked up in the given system set by code and then by name,
      // and after that in the built-in system state set. Good values look it up in the attribute's
      // enumeration set by name and then by code. If nothing is found, a standalone value is
      // created.
      if (PIDigitalStateWrapper.GetDigitalStateInfo(givenValue, out stateName, out stateValue))
      {
        // SystemState or non-State value properly looked up by PI SDK
        AFEnumerationValue ev = null;
        if (!isGood)
        {
          if (systemEnumerationSet != null)
          {
            ev = systemEnumerationSet.GetByValue(stateValue);
            if (ev == null)
            {
              ev = systemEnumerationSet[stateName]; // enum set might not use original PI description names
            }
          }
          if (ev == null)
          {
            ev = AFEnumerationSet.SystemStateSet.GetByValue(stateValue);
          }
          if (ev == null)
          {
            ev = AFEnumerationSet.SystemStateSet[stateName]; // there can be PI extension system states with non-std names
          }
        }
        else if (type != null && type != typeof(object))
        {
          AFEnumerationSet currentSet = typeQualifier as AFEnumerationSet;
          if (currentSet != null)
          {
            ev = currentSet[stateName];
            if (ev == null)
            { // enumeration set may not use PI description names
              ev = currentSet.GetByValue(stateValue);
            }
          }
        }

        if (ev == null)
        { // System Digital States
          ev = new AFEnumerationValue(stateName, stateValue);
        }

        newValue = ev;
      }
      else if (isGood &&
        type != null &&
        Marshal.IsComObject(givenValue) &&
        PITimeWrapper.IsInstanceOfPITime(givenValue))
      {
        newValue = AFAttributeTemplate.ConvertValue((AFTime)AFTime.PITimeToDateTime(new PITimeWrapper(givenValue)), null,
          type, typeQualifier, null, CultureInfo.CurrentCulture);
      }
      else if (isGood && type != null && type != typeof(object))
      {
        newValue = AFAttributeTemplate.ConvertValue(givenValue, null, type, typeQualifier, null,
          CultureInfo.CurrentCulture);
      }
      else if (!isGood && givenValue is Int32)
      {
        // For bad values, known integer error codes are mapped to specific exceptions or to system
        // state 248. Any other integer is kept as it is.
        switch ((Int32)givenValue)
        {
          case -2147220469:
            newValue = new ArgumentException(Properties.Resources.ERR_PIPOINT_NOT_EXIST);
            break;
          case -2147220186:
            newValue = AFEnumerationSet.SystemStateSet.GetByValue(248);
            break;
          case -2147024891:
            newValue = new System.Security.SecurityException(Properties.Resources.ERR_PIPOINT_NO_READPERMISSION);
            break;
          case -2147219652:
            newValue = new ArgumentException(Properties.Resources.ERR_PIPOINT_READERR);
            break;
          default:
            newValue = givenValue;
            break;
        }
      }
      else
      {
        newValue = givenValue;
      }

      AFValueStatus valueStatus = isGood ? AFValueStatus.Good : AFValueStatus.Bad;
      bool isQuestionable; bool isSubstituted; bool isAnnotated;
      if (thePIValue.GetQuality(out isAnnotated, out isQuestionable, out isSubstituted))
      {
        valueStatus = AFValueStatusExtensions.SetIsSubstituted(AFValueStatusExtensions.SetIsAnnotated(valueStatus,
          isAnnotated), isSubstituted);
        if (isGood)
        { // only set questionable for good values, if bad we'll already be flagged as bad
          valueStatus = AFValueStatusExtensions.SetIsQuestionable(valueStatus, isQuestionable);
        }
      }

      // may have changed value to exception; don't try applying UOM
      if (!isGood || uom == null || !AFAttributeTemplate.TypeSupportsUOM(type) && type != typeof(object))
      {
        uom = null;
      }

      this.Measurement = AFMeasurementFactory.Create(newValue, uom, valueStatus, null, false);
    }

    [Browsable(false)]
    [Obsolete("Replace with FromPIValue(object).")]
    public void FromPIValue(bool useDigitalStateCode, object piValue)
    {
      this.FromPIValue(piValue);
    }

    #endregion PISDK support

    #region Attribute and PIPoint Value query container/encapsulator
    internal class AFQueuedGetValues
    {
      private List<dcObjectIdentity> _objIdentities;

      private List<Guid> _attributeIDs;

      public void AddValue(AFObject owner, Guid attributeID)
      {
        if (_objIdentities == null)
        {
          _objIdentities = new List<dcObjectIdentity>();
        }

        if (_attributeIDs == null)
        {
          _attributeIDs = new List<Guid>();
        }

        dcObjectIdentity objId = new dcObjectIdentity(owner);
        _objIdentities.Add(objId);
        _attributeIDs.Add(attributeID);
      }

      public int Count
      {
        [DebuggerStepThrough]
        get
        {
          if (this._attributeIDs != null)
          {
            return this._attributeIDs.Count;
          }
          return 0;
        }
      }

      public List<dcObjectIdentity> Identities
      {
        [DebuggerStepThrough]
        get
        {
          if (this._objIdentities == null)
          {
            this._objIdentities = new List<dcObjectIdentity>();
          }
          return this._objIdentities;
        }
      }

      public List<Guid> AttributeIDs
      {
        [DebuggerStepThrough]
        get
        {
          if (this._attributeIDs == null)
          {
            this._attributeIDs = new List<Guid>();
          }
          return this._attributeIDs;
        }
      }
    }
    #endregion

    #region Attribute value setter container/encapsulator
    internal class AFQueuedSetValues
    {
      private List<dcObjectIdentity> _objIdentities;

      private List<bool> _isDeletedValues;

      private List<dcValue> _values;

      public AFQueuedSetValues()
      {
      }

      public AFQueuedSetValues(IEnumerable<AFValue> values)
        : this()
      {
        if (values != null)
        {
          foreach (AFValue newValue in values)
          {
            AFAttribute attr = newValue.Attribute;
            if (attr == null)
            {
              throw new ArgumentException(Properties.Resources.ERR_VALUE_ATTRIBUTE_NOT_DEFINED);
            }

            AFBaseElement element = attr.Element;
            // Each queued value is sent with the element's version ID and with the template's ID
            // when there is one, and with the attribute's own ID otherwise. An attribute with no
            // element sends an empty version.
            Guid owningElementID = (element != null) ?
              element.ElementID : Guid.Empty;

            Guid attributeID = (attr.Template == null) ?
              attr.ID : attr.Template.ID;

            this.AddValue(element, owningElementID, attributeID, newValue);
          }
        }
      }

      private void AddValue(AFObject owner, Guid versionID, Guid attributeID, AFValue newValue)
      {
        if (this._objIdentities == null)
        {
          this._objIdentities = new List<dcObjectIdentity>();
        }

        if (this._isDeletedValues == null)
        {
          this._isDeletedValues = new List<bool>();
        }

        if (this._values == null)
        {
          this._values = new List<dcValue>();
        }

        dcObjectIdentity objId = new dcObjectIdentity(owner);
        this._objIdentities.Add(objId);
        // A null value or a DBNull value marks the entry as a delete. The three lists are always
        // appended together, so index i refers to the same entry in each.
        this._isDeletedValues.Add((newValue == null) ? true : newValue.IsValueDBNull);
        this._values.Add(AFValue.SetAFValueToDCValue(owner, versionID, attributeID, newValue));
      }

      public int Count
      {
        [DebuggerStepThrough]
        get
        {
          if (this._values != null)
          {
            return this._values.Count;
          }
          return 0;
        }
      }

      public List<dcObjectIdentity> Identities
      {
        [DebuggerStepThrough]
        get
        {
          return this._objIdentities;
        }
      }

      public List<bool> IsDeletedValues
      {
        [DebuggerStepThrough]
        get
        {
          return this._isDeletedValues;
        }
      }

      public List<dcValue> Values
      {
        [DebuggerStepThrough]
        get
        {
          if (this._values == null)
          {
            this._values = new List<dcValue>();
          }
          return this._values;
        }
      }
    }
    #endregion

    #region Deferred deserializer
    internal class AFValueDelayed : IEquatable<AFValueDelayed>
    {
      private AFObject _owner;

      private AFTime _queryDate;

      private IdcAFFileData _data;

      private IdcAFValueValue _header;

      public AFValueDelayed(AFObject owner, AFTime queryDate, IdcAFFileData data, IdcAFValueValue header)
      {
        this._owner = owner;
        this._queryDate = queryDate;
        this._header = header;
        // Only file headers keep the file data, because other types never read it. Equality
        // therefore compares the data only for files.
        if (header.ActualType == dcActualType.File)
        {
          this._data = data; // only file actual type uses dcFile property
        }
      }

      public object Value
      {
        get
        {
          try
          {
            // Each read of Value resolves the header again, and failures are returned as the
            // exception object rather than thrown.
            return AFValue.GetValueFromDCValue(this._owner, this._queryDate, this._data, this._header, false);
          }
          // wrap error and return error to caller.
          catch (Exception ex)
          {
            return ex;
          }
        }
      }

      public IdcAFValueValue Header
      {
        get
        {
          return this._header;
        }
      }

      public bool Equals(AFValueDelayed obj)
      {
        if (obj == null)
        {
          return false;
        }
        if (ReferenceEquals(this, obj))
        {
          return true;
        }

        if (this._owner.Equals(obj._owner) == false)
        {
          return false;
        }
        if (this._queryDate.Equals(obj._queryDate) == false)
        {
          return false;
        }
        if ((this._header.ActualType != obj.Header.ActualType) ||
          (this._header.ValueInt != obj._header.ValueInt) ||
          (this._header.ValueGuid != obj.Header.ValueGuid) ||
          (this._header.ValueDouble != obj.Header.ValueDouble) ||
          (String.Equals(this._header.ValueString, obj.Header.ValueString, StringComparison.Ordinal) == false) ||
          (AFSupport.ArrayCompare(this._header.Value, obj.Header.Value) == false))
        {
          return false;
        }

        if (this._data == null)
        {
          return obj._data == null;
        }
        if (obj._data == null)
        {
          return false;
        }

        // Both sides use this header's file ID. This is valid because the headers were already
        // found equal above.
        Guid fileID = this._header.ValueGuid;
        dcFile file1 = this._data.FindFile(fileID);
        dcFile file2 = obj._data.FindFile(fileID);
        if (file1 == null)
        {
          return file2 == null;
        }
        return file1.Equals(file2);
      }

      public override bool Equals(object obj)
      {
        return this.Equals(obj as AFValueDelayed);
      }

      [DebuggerStepThrough]
      public override int GetHashCode()
      {
        // Only the header is hashed, so two equal deferred values must share a header whose hash
        // matches. Headers with equal fields but different hashes break hashing for this type.
        return this._header.GetHashCode();
      }
    }
    #endregion

    #endregion Export
  }
}
