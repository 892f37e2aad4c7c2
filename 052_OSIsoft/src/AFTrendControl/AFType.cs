/*
 * Describes the value types shown by the displays: a .NET type plus an array flag, a null flag and
 * an optional original object, such as the AF enumeration set behind an enumeration type.
 * Instances compare by their array-aware VarType, and AF enumeration types also compare by their
 * set. Static catalogs of basic, array and object types are built on first use and then shared
 * through static fields. Type labels come from localized resources. ChangeType, TryChangeType and
 * ChangeSingletonType send values to per-type ChangeTo helpers, most of which read a leading
 * number out of text with units through ChangeToDouble and StripEndText, while TryChangeType sends
 * text to the strict TryParse instead.
 */
using OSIsoft.AF;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Time;
using OSIsoft.AF.UI.Trend.Properties;
using System;
using System.Collections;
using System.ComponentModel;
using System.Data;
using System.Globalization;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;

namespace AFTrendControl
{
    /// <summary>
    /// Holds the native .NET data type plus other attributes used by
    /// the Displays, such as the name of an object or the original
    /// bytes of an AFFile object.
    /// </summary>
    public class AFType
    {
        #region Constructors

        /// <summary>
        /// Holds the native .NET data type plus other attributes used by the Displays
        /// </summary>
        /// <param name="inObj"></param>
        public AFType(Object inObj)
        {
            // Goes through Initialize without saving the object. Passing a Type such as
            // typeof(int[]) gives base type int with the array flag set, while passing a plain
            // value records only its runtime type. An argument of static type Type binds here,
            // because the only other one-argument constructor takes a TypeCode.
            Initialize(inObj, false);
        }

        /// <summary>
        /// Holds the native .NET data type plus other attributes used by the Displays
        /// </summary>
        /// <param name="typeCode"></param>
        public AFType(System.TypeCode typeCode)
        {
            System.Type type = typeof(Object);
            // Maps the code to its runtime type; for example TypeCode.Int32 becomes int. Empty and
            // the default case, which covers TypeCode.Object, both give object.
            switch (typeCode)
            {
                case TypeCode.Boolean:
                    type = typeof(System.Boolean);
                    break;

                case TypeCode.Byte:
                    type = typeof(System.Byte);
                    break;

                case TypeCode.Char:
                    type = typeof(System.Char);
                    break;

                // DBNull maps to typeof(DBNull), which IsNull reports as null even though mbIsNull
                // stays false on this path.
                case TypeCode.DBNull:
                    type = typeof(System.DBNull);
                    break;

                case TypeCode.DateTime:
                    type = typeof(System.DateTime);
                    break;

                case TypeCode.Decimal:
                    type = typeof(decimal);
                    break;

                case TypeCode.Double:
                    type = typeof(double);
                    break;

                case TypeCode.Int16:
                    type = typeof(System.Int16);
                    break;

                case TypeCode.Int32:
                    type = typeof(System.Int32);
                    break;

                case TypeCode.Int64:
                    type = typeof(System.Int64);
                    break;

                case TypeCode.SByte:
                    type = typeof(System.SByte);
                    break;

                case TypeCode.Single:
                    type = typeof(System.Single);
                    break;

                case TypeCode.String:
                    type = typeof(System.String);
                    break;

                case TypeCode.UInt16:
                    type = typeof(System.UInt16);
                    break;

                case TypeCode.UInt32:
                    type = typeof(System.UInt32);
                    break;

                case TypeCode.UInt64:
                    type = typeof(System.UInt64);
                    break;

                case TypeCode.Empty:
                    type = typeof(Object);
                    break;

                default:
                    type = typeof(Object);
                    break;

            }
            // Passing the resolved Type, not a value, sends Initialize into InitializeTheObject,
            // which stores it as the base type with the array flag false because none of these
            // types is an array.
            Initialize(type, false);
        }


        /// <summary>
        /// AFType
        /// </summary>
        /// <param name="originalObject"></param>
        /// <param name="bSaveObject"></param>
        public AFType(object originalObject, bool bSaveObject)
        {
            Initialize(originalObject, bSaveObject);
        }

        /// <summary>
        /// AFType
        /// </summary>
        /// <param name="type"></param>
        /// <param name="underlyingArrayType"></param>
        public AFType(Type type, Type underlyingArrayType)
        {
            // Stores the type as given, with no array unwrapping and mbArray left false, so
            // UnderlyingArrayType is the only array information this constructor records.
            mType = type;
            UnderlyingArrayType = underlyingArrayType;
        }

        /// <summary>
        /// AFType
        /// </summary>
        /// <param name="type"></param>
        /// <param name="bArray"></param>
        public AFType(Type type, bool bArray)
        {
            // The type is stored unchanged. Callers describing an array pass the element type with
            // bArray true, as ArrayTypes does with typeof(int) rather than typeof(int[]). A null
            // literal as the first argument binds to this overload, because Type is more specific
            // than object.
            mType = type;
            mbArray = bArray;
        }

        #endregion

        #region Base Object Fields

        /// <summary>
        /// The base 'object'
        /// </summary>
        public bool UseAnythingForObject
        {
            // Read by ToString: when true, object, DBNull and null types show the Anything label
            // instead of the Object or Null label.
            get { return mbUseAnythingForObject; }
            set { mbUseAnythingForObject = value; }
        }

        /// <summary>
        /// Is this a 'null' data type?
        /// </summary>
        public Boolean IsNull
        {
            get
            {
                // True either when Initialize received null or when the base type is DBNull by
                // another route, such as the TypeCode.DBNull constructor.
                return mbIsNull || (mType == typeof(DBNull));
            }
        }

        /// <summary>
        /// Keeps the original object
        /// </summary>
        public Object OriginalObject
        {
            // Besides any object saved by the constructors, this holds the AFEnumerationSet behind
            // an enumeration type; equality and ToString both read it.
            get { return mOriginalObject; }
            set { mOriginalObject = value; }
        }

        /// <summary>
        /// Underlying array type if OriginalObject is an array
        /// </summary>
        public Type UnderlyingArrayType
        {
            // Defaults to MissingType; only the (Type, Type) constructor, this setter and the copy
            // path in Initialize change it.
            get { return mUnderLyingArrayType; }
            set { mUnderLyingArrayType = value; }
        }

        #endregion

        #region Static Convenience methods

        /// <summary>
        /// Creates an AFType from any object
        /// </summary>
        /// <returns></returns>
        public static AFType GetObjectType()
        {
            // Binds to the (Type, bool) constructor, so the result has base type object, no array
            // flag and IsVariant true.
            return new AFType(typeof(object), false);
        }

        /// <summary>
        /// Gets the generic list type, null if not found
        /// </summary>
        /// <param name="list"></param>
        /// <returns></returns>
        public static Type GetGenericListType(IList list)
        {
            // A null or empty list gives object even when the list is generic, so an empty
            // List<double> reports object.
            if ((null == list) || (list.Count <= 0))
            {
                return typeof(object);
            }
            Type t = typeof(object);
            try
            {
                // Only the first generic argument is read: List<double> gives double, while a
                // non-generic ArrayList keeps object whatever it holds.
                if (list.GetType().IsGenericType)
                {
                    t = list.GetType().GetGenericArguments()[0];
                }
            }
            catch (Exception)
            {
            }
            return t;
        }

        /// <summary>
        /// Does the list conatin an element of the passed type?
        /// </summary>
        /// <param name="list"></param>
        /// <param name="type"></param>
        /// <returns></returns>
        public static bool IsListItemType(IList list, Type type)
        {
            if ((null == list) || (list.Count <= 0))
            {
                return false;
            }
            try
            {
                // Matches either the declared generic argument or the runtime type of the first
                // element. For a List<object> whose first item is a string, asking for string
                // fails the first test but passes the second. A null first element throws inside
                // the try and ends in false.
                Type t = AFType.GetGenericListType(list);
                if (object.Equals(type, t))
                {
                    return true;
                }
                Type tItem = list[0].GetType();
                if (object.Equals(type, tItem))
                {
                    return true;
                }
            }
            catch (Exception)
            {

            }
            return false;
        }

        /// <summary>
        /// Creates a missing type
        /// </summary>
        /// <returns></returns>
        public static AFType GetMissingType()
        {
            // The null literal binds to the (Type, bool) overload, so Initialize is skipped and
            // mbIsNull stays false. The initializer then replaces the null base type with
            // MissingType, making IsMissingType true and IsNull false.
            return new AFType(null, false) { mType = AFType.MissingType };
        }

        /// <summary>
        /// Is comparing two types
        /// </summary>
        /// <param name="inObj"></param>
        /// <param name="inType"></param>
        /// <returns></returns>

        public static bool MatchesType(Object inObj, Type inType)
        {
            // Compares exact runtime types, so a derived instance does not match its base class
            // and a boxed int does not match typeof(long).
            if ((null == inObj) || (null == inType))
            {
                return false;
            }
            Type t = inObj.GetType();
            return object.Equals(inType, t);
        }
        #endregion

        #region Initialization

        /// <summary>
        /// Sets up the instance according to the kind of argument. Another AFType is copied field
        /// by field. Null becomes the DBNull type with mbIsNull set. AF enumeration sets and values
        /// both become the AFEnumerationValue type, with their set kept in OriginalObject. Type and
        /// array arguments go through InitializeTheObject for array unwrapping, and anything else
        /// records its runtime type. When bSaveObject is true the argument itself is then stored as
        /// OriginalObject, replacing any set kept by the enumeration branches.
        /// </summary>
        private void Initialize(object inObj, bool bSaveObject)
        {
            if (inObj is AFType)
            {
                AFType afType = inObj as AFType;
                this.mType = afType.mType;
                this.mbArray = afType.mbArray;
                this.mUnderLyingArrayType = afType.mUnderLyingArrayType;
                this.mbIsNull = afType.mbIsNull;
                this.OriginalObject = afType.OriginalObject;
                // The copy already took the source's OriginalObject; saving here would overwrite
                // it with the AFType wrapper itself.
                bSaveObject = false; //already done above.
            }
            else if (null == inObj)
            {
                mbIsNull = true;
                mType = typeof(DBNull);
            }
            else if (inObj is AFEnumerationSet)
            {
                // need to save this off so we can later populate with the proper ValueObject
                this.OriginalObject = inObj;
                this.mType = typeof(AFEnumerationValue);
            }
            else if (inObj is AFEnumerationValue)
            {
                AFEnumerationValue enumVal = inObj as AFEnumerationValue;
                // Keeping the value's set rather than the value makes types built from different
                // values of the same set compare equal in operator ==.
                this.OriginalObject = enumVal.EnumerationSet;
                this.mType = typeof(AFEnumerationValue);
            }
            else if ((inObj is Type) || (inObj is System.Array))
            {
                // Array instances are described by element type: new double[3] becomes base type
                // double with the array flag set.
                this.InitializeTheObject(inObj);
            }
            else
            {
                mType = inObj.GetType();
            }

            if (bSaveObject)
            {
                this.OriginalObject = inObj;
            }
        }

        /// <summary>
        /// Treats a Type and an array instance alike: int[] and new int[5] both give base type int
        /// with mbArray true, and a non-array type or value is stored as its own type with mbArray
        /// false. Multi-dimensional arrays unwrap to their element type too, while a jagged int[][]
        /// unwraps one level to int[]. Null leaves both fields as they were.
        /// </summary>
        private void InitializeTheObject(object inObj)
        {
            if (null != inObj)
            {
                if (inObj is Type)
                {
                    Type t = (Type)inObj;
                    mbArray = t.IsArray;
                    if (!mbArray)
                    {
                        mType = t;
                    }
                    else
                    {
                        mType = GetArrayType(t);
                    }
                }
                else
                {
                    Type t = inObj.GetType();
                    mbArray = t.IsArray;
                    if (mbArray)
                    {
                        mType = GetArrayType(t);
                    }
                    else
                    {
                        mType = t;
                    }
                }
            }
        }

        /// <summary>
        /// Initializes the type from an object, a type or an array
        /// </summary>
        /// <param name="inObj"></param>
        public virtual void InitializeObject(Object inObj)
        {
            // Re-describes an existing instance. Only the base type and the array flag change, so
            // OriginalObject, mbIsNull and UnderlyingArrayType keep their earlier values.
            this.InitializeTheObject(inObj);
        }

        /// <summary>
        /// Simply checks if the two objects are of the same type.
        /// If either/both of the objects are null, this function returns False
        /// unless they both are null, in which case return True
        /// </summary>
        /// <param name="value1"></param>
        /// <param name="value2"></param>
        /// <returns>True, if they are of the same type</returns>
        public static bool TypesEqual(object value1, object value2)
        {
            // Reference equality covers two nulls and the same instance before any type lookup.
            if (value1 == value2)
            {
                return true;
            }

            if ((value1 == null) && (value2 == null))
            {
                return true;
            }

            if ((value1 == null) || (value2 == null))
            {
                return false;
            }

            // Exact runtime types: boxed 1 and 1L differ, so ValuesEqual treats them as unequal.
            Type type1 = value1.GetType();
            Type type2 = value2.GetType();
            return object.Equals(type1, type2);
        }

        /// <summary>
        /// ValuesEqual will perform a case-insensitive comparison for string values
        /// </summary>
        /// <param name="value1"></param>
        /// <param name="value2"></param>
        /// <returns></returns>
        public static bool ValuesEqual(object value1, object value2)
        {
            return AFType.ValuesEqual(value1, value2, true);
        }

        /// <summary>
        /// ValuesEqual has a parameter for whether to perform case-sensitive comparisons for strings
        /// </summary>
        /// <param name="value1"></param>
        /// <param name="value2"></param>
        /// <param name="ignoreStringCase"></param>
        /// <returns></returns>
        public static bool ValuesEqual(object value1, object value2, bool ignoreStringCase)
        {
            // The type gate runs first, so int 1 and double 1.0 are unequal here even though they
            // hold the same number.
            if (!TypesEqual(value1, value2))
            {
                return false;
            }
            bool bEqual = false;
            // Both modes use the current culture's comparison rules, so which letters count as
            // equal follows the user's locale.
            StringComparison sc = ignoreStringCase ? StringComparison.CurrentCultureIgnoreCase : StringComparison.CurrentCulture;
            if ((value1 is string) && (value2 is string))
            {
                bEqual = string.Equals(value1 as string, value2 as string, sc);
            }
            else if (value1 is IList)
            {
                // Lists are compared element by element through ArraysEqual, whose nested elements
                // use the two-argument overload and so ignore string case whatever
                // ignoreStringCase was.
                return AFType.ArraysEqual(value1 as IList, value2 as IList);
            }
            else
            {
                // Other values use their own Equals, so boxed numbers of one type compare by value
                // and reference types by whatever Equals they define.
                bEqual = object.Equals(value1, value2);
            }

            return bEqual;
        }

        /// <summary>
        /// Determines if two lists are equal
        /// </summary>
        /// <param name="list1"></param>
        /// <param name="list2"></param>
        /// <returns></returns>
        public static bool ArraysEqual(IList list1, IList list2)
        {
            // The same instance or two nulls compare equal; one null or a length mismatch ends
            // early without touching any element.
            if (list1 == list2)
            {
                return true;
            }
            if ((list1 == null) && (list2 == null))
            {
                return true;
            }
            else if ((list1 == null) || (list2 == null))
            {
                return false;
            }
            else if (list1.Count != list2.Count)
            {
                return false; //not the same list
            }

            // Called on {"A", 1} and {"a", 1} the result is true, because strings compare
            // case-insensitively; called on {1, 2} and {1L, 2L} it is false, because element types
            // must match exactly.
            for (int i = 0; i < list1.Count; i++)
            {
                if (!AFType.ValuesEqual(list1[i], list2[i]))
                {
                    return false;
                }
            }

            return true;
        }
        internal static DateTime GetToday(bool convertToLocalTime)
        {
            // DateTime.Today is midnight of the current local day, so the time of day is always
            // zero.
            DateTime curTime = DateTime.Today;
            return convertToLocalTime ? curTime.ToLocalTime() : curTime;
        }
        /// <summary>
        /// Caches the AF SDK's default DateTime once. The found flag is set before the call, so a
        /// failing call is not retried and the value stays DateTime.MinValue.
        /// </summary>
        private static DateTime AFSDKDefaultTimeValue
        {
            get
            {
                if (!mFoundAFSDKDefaultTimeValue)
                {
                    mFoundAFSDKDefaultTimeValue = true;
                    try
                    {

                        mAFSDKDefaultTimeValue = (DateTime)AFValue.DefaultValue(typeof(DateTime));
                    }
                    catch (Exception)
                    {
                    }
                }
                return mAFSDKDefaultTimeValue;
            }
        }

        /// <summary>
        /// Exact match against the cached default; any difference of a single tick gives false.
        /// </summary>
        internal static bool IsMinimumSDKDateTime(DateTime dateTime)
        {
            return DateTime.Equals(dateTime, AFSDKDefaultTimeValue);
        }
        internal static bool IsMinimumSDKDateTime(AFTime aftime)
        {
            // The explicit AFTime-to-DateTime conversion lets AF timestamps share the same test.
            return IsMinimumSDKDateTime((DateTime)aftime);
        }

        #endregion

        #region General Methods

        /// <summary>
        /// Convert to a string
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public String ToString(Type type)
        {
            // Labels the passed type rather than this instance's base type, but takes the array
            // suffix from this instance's flag; an empty label gets no suffix.
            string s = AFType.GetTypeString(type, UseAnythingForObject);
            if ((s.Length > 0) && IsArray)
            {
                s += Resources.LABEL_ArrayAppend;
            }
            return s;
        }


        /// <summary>
        /// int[] gives int, string is returned unchanged and null stays null. GetArrayType uses
        /// this during initialization to store element types.
        /// </summary>
        internal static Type GetTheArrayType(Type type)
        {
            if (type == null)
            {
                return null;
            }

            Type arrayType = type;
            if ((type.IsArray) && type.HasElementType)
            {
                arrayType = type.GetElementType();
            }
            return arrayType;
        }

        /// <summary>
        /// Get the Array type
        /// </summary>
        protected Type GetArrayType(Type type)
        {
            return GetTheArrayType(type);
        }

        /// <summary>
        /// Opposite or GetArrayType, returns the list item type
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        internal static Type GetTheListType(Type type)
        {
            // Requires exactly one generic argument: List<int> gives int, while Dictionary<string,
            // int> and non-generic types give null.
            if ((null == type) || !type.IsGenericType)
            {
                return null;
            }
            Type[] generics = type.GetGenericArguments();
            if ((null == generics) || generics.Length != 1)
            {
                return null;
            }
            return generics[0];
        }

        /// <summary>
        /// Converts to a string
        /// </summary>
        /// <returns></returns>
        public override String ToString()
        {
            // A saved object, such as the enumeration set kept for enumeration types, wins over
            // the type label, so such instances display as that object's text.
            if (null != OriginalObject)
            {
                return OriginalObject.ToString();
            }
            // Otherwise the base type's label is used, honouring UseAnythingForObject; a double
            // array, for example, shows the Double label followed by the array suffix resource.
            string s = AFType.GetTypeString(this.BaseType, UseAnythingForObject);
            if ((s.Length > 0) && IsArray)
            {
                s += Resources.LABEL_ArrayAppend;
            }

            return s.ToString();
        }

        #region equality

        /// <summary>
        /// Equality (==)
        /// </summary>
        /// <param name="afType1"></param>
        /// <param name="afType2"></param>
        /// <returns></returns>
        public static bool operator ==(AFType afType1, AFType afType2)
        {
            // Identical references, including two nulls, are equal; the object casts below keep
            // the null tests from calling this operator again.
            if (object.ReferenceEquals(afType1, afType2))
            {
                return true;
            }

            if ((object)afType1 == null || (object)afType2 == null)
            {
                return false;
            }

            // Arrays of unlisted element types all share VarType object[], so decimal and
            // DateTimeOffset arrays compare equal. The IsArray test keeps them apart from a
            // non-array whose base type is object[].
            bool bEqual = ((afType1.VarType == afType2.VarType) && (afType1.IsArray == afType2.IsArray));

            if (bEqual)
            {
                // Enumeration types also need the same set in OriginalObject, so types from two
                // different enumeration sets are unequal.
                if (afType1.VarType == typeof(AFEnumerationValue))
                {
                    bEqual = Object.Equals(afType1.OriginalObject, afType2.OriginalObject);
                }

            }

            return bEqual;
        }

        /// <summary>
        /// Inequality, (!=)
        /// </summary>
        /// <param name="afType1"></param>
        /// <param name="afType2"></param>
        /// <returns></returns>
        public static bool operator !=(AFType afType1, AFType afType2)
        {
            return !(afType1 == afType2);
        }

        /// <summary>
        /// Allows comparing any object with an AFType
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public override bool Equals(object obj)
        {
            if (!(obj is AFType))
            {
                return false;
            }
            // Non-AFType arguments, null included, give false before the operator is reached.
            return (this == (AFType)obj);
        }

        /// <summary>
        /// Gets the hash code for a type object
        /// </summary>
        /// <returns></returns>
        public override int GetHashCode()
        {
            // Hashing VarType alone stays consistent with operator ==, because equal instances
            // always share VarType; instances that differ only by enumeration set share a hash.
            return this.VarType.GetHashCode();
        }

        /// <summary>
        /// Determines if the underlying argument is an array type
        /// </summary>
        /// <param name="inObj"></param>
        /// <returns></returns>
        public static bool IsArrayType(Object inObj)
        {
            // Only real System.Array instances count, so a List<T> gives false.
            if (inObj is System.Array)
            {
                return true;
            }
            return false;
        }

        #endregion


        #endregion


        #region Type information methods

        /// <summary>
        /// BaseType - gets the base type
        /// </summary>
        public Type BaseType
        {
            // For arrays this is the element type, for example double for a double array.
            get { return mType; }
        }

        /// <summary>
        /// VarType - combines the base type with whether this is an array
        /// </summary>
        public Type VarType
        {
            get
            {
                if (!IsArray)
                {
                    return mType;
                }

                // Listed element types map to their typed array, so Int32 gives int[]. Every other
                // element type, such as decimal or AFEnumerationValue, falls back to object[].
                Type arrayType = typeof(object[]);
                if (mType == typeof(bool))
                {
                    arrayType = typeof(bool[]);
                }
                else if (mType == typeof(System.String))
                {
                    arrayType = typeof(System.String[]);
                }
                else if (mType == typeof(System.DateTime))
                {
                    arrayType = typeof(System.DateTime[]);
                }
                else if (mType == typeof(System.Byte))
                {
                    arrayType = typeof(System.Byte[]);
                }
                else if (mType == typeof(System.Int16))
                {
                    arrayType = typeof(System.Int16[]);
                }
                else if (mType == typeof(System.Int32))
                {
                    arrayType = typeof(System.Int32[]);
                }
                else if (mType == typeof(System.Int64))
                {
                    arrayType = typeof(System.Int64[]);
                }
                else if (mType == typeof(System.Guid))
                {
                    arrayType = typeof(System.Guid[]);
                }
                else if (mType == typeof(float))
                {
                    arrayType = typeof(float[]);
                }
                else if (mType == typeof(double))
                {
                    arrayType = typeof(double[]);
                }

                return arrayType;
            }
        }

        /// <summary>
        /// Is an array of this type?
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public bool IsArrayOf(Type type)
        {
            // True only when the array flag is set and the element type matches exactly; a plain
            // double instance is not an array of double.
            return ((IsArray) && (BaseType == type));
        }

        /// <summary>
        /// Is this an array type?
        /// </summary>
        public bool IsArray
        {
            get { return mbArray; }
        }

        /// <summary>
        /// Is this a System.Data.DataTable type?
        /// </summary>
        public bool IsDataTable
        {
            get { return (mType == typeof(System.Data.DataTable)); }
        }

        /// <summary>
        /// Defines this as a variant or object type
        /// </summary>
        public bool IsVariant
        {
            get { return (mType == typeof(System.Object)); }
        }

        /// <summary>
        /// Defines this as a file type
        /// </summary>
        public bool IsAFFile
        {
            get { return (mType == typeof(OSIsoft.AF.Asset.AFFile)); }
        }

        /// <summary>
        /// Is this type a Date Type
        /// </summary>
        public bool IsDate
        {
            get { return (mType == typeof(System.DateTime)); }
        }

        /// <summary>
        /// Is this type a primitive type?
        /// </summary>
        public bool IsPrimitive
        {
            // Arrays are never primitive here even when their element type is, and a missing base
            // type gives false rather than throwing.
            get { return (!IsArray && (mType != null) && (mType.IsPrimitive)); }
        }

        /// <summary>
        /// Is this type a Boolean type?
        /// </summary>
        public bool IsBoolean
        {
            get { return (mType == typeof(System.Boolean)); }
        }

        /// <summary>
        /// Is this type a string type?
        /// </summary>
        public bool IsString
        {
            get { return (mType == typeof(System.String)); }
        }

        /// <summary>
        /// Is this type a missing type
        /// </summary>
        public bool IsMissingType
        {
            // True for instances whose base type was never set, because mType starts at
            // MissingType.
            get { return (this.BaseType == MissingType); }
        }

        /// <summary>
        /// Is this type a string type
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public static bool IsStringType(System.Type type)
        {
            return (type == typeof(System.String));
        }

        /// <summary>
        /// Is an an object Type
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public static bool IsObjectType(Type type)
        {
            return (type == typeof(System.Object));
        }

        /// <summary>
        /// DBNull
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public static bool IsNullType(System.Type type)
        {
            return (type == typeof(System.DBNull));
        }

        /// <summary>
        /// Is this an AFFile
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public static bool IsAnAFFile(System.Type type)
        {
            return (type == typeof(OSIsoft.AF.Asset.AFFile));
        }

        /// <summary>
        /// Is this a DateTime
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public static bool IsDateTime(System.Type type)
        {
            return (type == typeof(System.DateTime));
        }

        /// <summary>
        /// Is this a basic type
        /// </summary>
        public bool IsBasicType
        {
            get
            {
                // Membership in the cached non-variant basic list is decided by base type alone,
                // so an array of int also counts as basic.
                return ABasicType(mType);
            }
        }

        /// <summary>
        /// Is this a floating point type
        /// </summary>
        public bool IsFloatingType
        {
            // Only float and double count; decimal does not.
            get { return ((mType == typeof(Single)) || (mType == typeof(Double))); }
        }


        #endregion

        #region Static Methods

        /// <summary>
        /// Returns list of all supported Types not including variants
        /// </summary>
        /// <returns></returns>
        public static ArrayList Types()
        {
            return AFType.Types(false);
        }

        /// <summary>
        /// Is this a supported displayable type?
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public static bool IsSupportedDisplayType(System.Type type)
        {
            // Object is left out of the basic types that are checked.
            return IsSupportedDisplayType(type, false);
        }

        /// <summary>
        /// Is this a supported displayable type?
        /// </summary>
        /// <param name="type"></param>
        /// <param name="includeVariant"></param>
        /// <returns></returns>
        public static bool IsSupportedDisplayType(System.Type type, bool includeVariant)
        {
            if (type == null)
            {
                return false;
            }
            if (AFType.IsSupportedSpecialType(type))
            {
                return true;
            }

            // DataTable and the listed AF classes are accepted by identity before any AFType is
            // built.
            if (type == typeof(System.Data.DataTable))
            {
                return true;
            }
            if (type == typeof(OSIsoft.AF.Asset.AFEnumerationValue))
            {
                return true;
            }
            if (type == typeof(OSIsoft.AF.Asset.AFEnumerationSet))
            {
                return true;
            }
            if (type == typeof(OSIsoft.AF.Asset.AFFile))
            {
                return true;
            }
            if (type == typeof(OSIsoft.AF.Asset.AFAttribute))
            {
                return true;
            }
            if (type == typeof(OSIsoft.AF.Asset.AFElement))
            {
                return true;
            }

            // The one-argument constructor unwraps arrays, so typeof(double[]) becomes an array
            // AFType of double and matches the ArrayTypes entry through Equals and operator ==.
            // typeof(decimal) matches neither list and ends in false.
            AFType afType = new AFType(type);

            if (AFType.BasicTypes(includeVariant).Contains(afType))
            {
                return true;
            }
            if (AFType.ArrayTypes().Contains(afType))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// For now, just shortcut these
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public static bool IsSupportedSpecialType(System.Type type)
        {
            Type t = type.GetElementType();
            if (t == null)
            {
                t = type;
            }

            if (t == null)
            {
                return false;
            }

            return false;
        }

        /// <summary>
        /// Special types need the original type to create the correct array
        /// </summary>
        /// <param name="type"></param>
        /// <param name="count"></param>
        /// <returns></returns>
        public static Array CreateSupportedSpecialTypeArray(System.Type type, int count)
        {
            // Non-positive counts and null types give null, as do types other than the four AF
            // classes listed, so callers must check the result.
            if ((null == type) || (count <= 0))
            {
                return null;
            }
            if (type == typeof(OSIsoft.AF.Asset.AFEnumerationSet))
            {
                return new AFEnumerationSet[count];
            }
            if (type == typeof(OSIsoft.AF.Asset.AFFile))
            {
                return new AFFile[count];
            }
            if (type == typeof(OSIsoft.AF.Asset.AFAttribute))
            {
                return new AFAttribute[count];
            }
            if (type == typeof(OSIsoft.AF.Asset.AFElement))
            {
                return new AFElement[count];
            }

            return null;
        }


        /// <summary>
        /// Returns a list of all supported Types not including variants
        /// </summary>
        /// <param name="bIncludeVariant"></param>
        /// <returns></returns>
        public static ArrayList BasicTypes(bool bIncludeVariant)
        {
            // Both lists are built on first use and then shared. The ArrayList returned is the
            // cached instance itself, so adding to it changes every later result, ABasicType
            // included.
            if (null == mBasicTypes)
            {
                mBasicTypes = new ArrayList {
                    new AFType(typeof(System.Boolean)),
                    new AFType(typeof(System.String)),
                    new AFType(typeof(System.DateTime)),
                    new AFType(typeof(System.Byte)),
                    new AFType(typeof(System.Int16)),
                    new AFType(typeof(System.Int32)),
                    new AFType(typeof(System.Int64)),
                    new AFType(typeof(System.Guid)),
                    new AFType(typeof(float)),
                    new AFType(typeof(double))
                };
            }

            if (null == mIncludeVariantBasicTypes)
            {
                // The variant list copies the basic entries and appends the object type, making it
                // one entry longer.
                mIncludeVariantBasicTypes = new ArrayList(mBasicTypes);
                mIncludeVariantBasicTypes.Add(new AFType(typeof(Object)));
            }

            if (bIncludeVariant)
            {
                return mIncludeVariantBasicTypes;
            }
            return mBasicTypes;
        }

        /// <summary>
        /// Returns a list of all supported Array Types
        /// </summary>
        /// <returns></returns>
        public static ArrayList ArrayTypes()
        {
            // Entries hold the element type with bArray true, so their VarType is the typed array,
            // such as int[]. The list is cached and shared in the same way as BasicTypes.
            if (null == mArrayTypes)
            {
                mArrayTypes = new ArrayList
                {
                    new AFType(typeof(System.Boolean), true),
                    new AFType(typeof(System.DateTime), true),
                    new AFType(typeof(System.String), true),
                    new AFType(typeof(System.Byte), true),
                    new AFType(typeof(System.Int16), true),
                    new AFType(typeof(System.Int32), true),
                    new AFType(typeof(System.Int64), true),
                    new AFType(typeof(System.Guid), true),
                    new AFType(typeof(float), true),
                    new AFType(typeof(double), true)
                };
            }

            return mArrayTypes;
        }

        /// <summary>
        /// Returns list of all supported Types
        /// </summary>
        /// <param name="bIncludeVariant"></param>
        /// <returns></returns>
        public static ArrayList Types(bool bIncludeVariant)
        {
            ArrayList basicTypes = AFType.BasicTypes(bIncludeVariant);
            ArrayList arrayTypes = AFType.ArrayTypes();
            // Copies into a new list, so callers can change the result without touching the cached
            // lists; it holds 21 entries with variants and 20 without.
            ArrayList a = new ArrayList(basicTypes);
            a.AddRange(arrayTypes);
            return a;
        }

        /// <summary>
        /// Get the enum sets
        /// </summary>
        /// <param name="database"></param>
        /// <returns></returns>
        public static ArrayList EnumerationSets(AFDatabase database)
        {
            ArrayList a = new ArrayList();
            // Compared as AFObject, so any equality operator that class defines is used for the
            // null tests.
            if ((AFObject)database == (AFObject)null)
            {
                return a;
            }
            foreach (AFEnumerationSet enumSet in database.EnumerationSets)
            {
                if ((AFObject)enumSet != (AFObject)null)
                {
                    // The object overload stores the set as OriginalObject under type
                    // AFEnumerationValue, so each entry displays as the set's text and compares
                    // unequal to entries for other sets.
                    a.Add(new AFType(enumSet, true));
                }
            }
            return a;
        }

        /// <summary>
        /// Is this an enumeration value?
        /// </summary>
        public bool IsEnumerationValue
        {
            // Initialize sets this type for AF enumeration sets and for AF enumeration values
            // alike.
            get { return (mType == typeof(AFEnumerationValue)); }
        }

        /// <summary>
        /// Is this an enumeration set?
        /// </summary>
        public bool IsEnum
        {
            // Reads the CLR enum flag of the base type, which is separate from IsEnumerationValue
            // for AF enumerations.
            get { return mType.IsEnum; }
        }

        /// <summary>
        /// Is this type an object?
        /// </summary>
        /// <returns></returns>
        public bool IsAnObjectType
        {
            get { return AnObjectType(mType); }
        }

        /// <summary>
        /// Is this object a basic type?
        /// </summary>
        /// <param name="inType"></param>
        /// <returns></returns>
        public static bool AnObjectType(Type inType)
        {
            // Looks the base type up in a cached list of null, object, AFAttribute, AFElement and
            // AFFile entries. The null entry has base type DBNull, so typeof(DBNull) also counts.
            bool bIsOne = false;
            if (null == mObjectTypes)
            {
                mObjectTypes = AFType.ObjectTypes(true, true, true);
            }
            if (null != mObjectTypes)
            {
                for (int i = 0; i < mObjectTypes.Count; i++)
                {
                    AFType afType = mObjectTypes[i] as AFType;
                    if ((null != afType) && (afType.BaseType == inType))
                    {
                        bIsOne = true;
                        break;
                    }
                }
            }
            return bIsOne;
        }

        /// <summary>
        /// Is this a data table?
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public static bool IsADataTable(System.Type type)
        {
            return (type == typeof(System.Data.DataTable));
        }

        /// <summary>
        /// Is this a basic type?
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public static bool ABasicType(Type type)
        {
            // Matches the base type against the ten cached basic types without variants, so object
            // gives false.
            bool bIsOne = false;
            if (null == mBasicTypes)
            {
                mBasicTypes = AFType.BasicTypes(false);
            }
            if (null != mBasicTypes)
            {
                for (int i = 0; i < mBasicTypes.Count; i++)
                {
                    AFType afType = mBasicTypes[i] as AFType;
                    if ((null != afType) && (afType.BaseType == type))
                    {
                        bIsOne = true;
                        break;
                    }
                }
            }
            return bIsOne;
        }

        /// <summary>
        /// Only supporting variant objecs
        /// </summary>
        /// <param name="bIncludeNull"></param>
        /// <param name="bIncludeObject"></param>
        /// <param name="bUseAnythingForObject"></param>
        /// <returns></returns>
        public static ArrayList ObjectTypes(bool bIncludeNull, bool bIncludeObject, bool bUseAnythingForObject)
        {
            System.Collections.ArrayList a = new System.Collections.ArrayList();
            if (bIncludeNull)
            {
                // The cast to object selects the (object, bool) constructor, so Initialize runs
                // and marks the entry as the null type; the bare null literal would bind to the
                // (Type, bool) overload instead.
                a.Add(new AFType((object)null, false));
            }
            if (bIncludeObject)
            {
                AFType afType = new AFType(typeof(System.Object), false);
                // Only this entry carries the caller's choice for the Anything label.
                afType.UseAnythingForObject = bUseAnythingForObject;
                a.Add(afType);
            }

            // AFAttribute, AFElement and AFFile are always appended, so the list has three to five
            // entries.
            a.Add(new AFType(typeof(AFAttribute), false));
            a.Add(new AFType(typeof(AFElement), false));

            //more object types
            a.Add(new AFType(typeof(AFFile), false));

            return a;
        }


        /// <summary>
        /// Type class' Missing type
        /// </summary>
        public static System.Type MissingType
        {
            // typeof(System.Reflection.Missing), used as the marker for an unset base type and an
            // unset underlying array type.
            get { return mMissingType; }
        }

        /// <summary>
        /// Whether this type is uninitialized
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public static bool Uninitialized(System.Type type)
        {
            // The same test as IsMissingType, applied to a bare Type.
            return type == AFType.MissingType;
        }


        /// <summary>
        /// Simplify comparing null values
        /// </summary>
        /// <param name="obj1"></param>
        /// <param name="obj2"></param>
        /// <returns></returns>
        public static bool ValuesMatch(Object obj1, Object obj2)
        {
            // Unlike ValuesEqual there is no type gate, and strings compare case-sensitively;
            // boxed 1 and 1L are unequal because Int32.Equals rejects a long.
            if ((null == obj1) && (null == obj2))
            {
                return true;
            }
            if (null == obj1)
            {
                return false;
            }
            if (null == obj2)
            {
                return false;
            }
            bool ret = obj1.Equals(obj2);
            return ret;
        }

        /// <summary>
        /// Changes the object to the requested type
        /// </summary>
        /// <param name="inObj">Object to change</param>
        /// <param name="newType">type requested</param>
        /// <returns>new object</returns>
        public static Object ChangeType(Object inObj, Type newType)
        {
            // Null input gives null, a null target returns the input unchanged, and any failed
            // conversion is swallowed and gives null, so a null result means either no input or no
            // conversion.
            if (inObj == null)
            {
                return null;
            }
            if (newType == null)
            {
                return inObj;
            }

            try
            {
                // Convert time to appropriate string.
                if (inObj is System.DateTime && newType == typeof(System.String))
                {
                    // DateTime text goes through the millisecond pattern rather than Convert's
                    // default formatting.
                    return AFType.ChangeToString(inObj);
                }
                // Text is parsed with the current culture. Input such as "abc", or a target type
                // Convert does not support, throws and ends as null.
                return Convert.ChangeType(inObj, newType, System.Globalization.CultureInfo.CurrentCulture);
            }
            catch
            {
            }
            return null;

        }
        /// <summary>
        /// Keeps only the number part when the caller has no use for the trailing text.
        /// </summary>
        private static string StripEndText(string str)
        {
            string endText = string.Empty;
            return StripEndText(str, out endText);
        }
        /// <summary>
        /// Splits a value with a trailing unit into its number part and the rest. After trimming,
        /// the scan stops at the first character that is not a digit, '.', ',', '+', '-', 'e' or
        /// 'E'. "12.5 kg" returns "12.5" with endText "kg", and "kg" returns an empty string with
        /// endText "kg". Fully numeric text comes back trimmed with endText empty, and null or
        /// empty input is returned as it is.
        /// </summary>
        private static string StripEndText(string str, out string endText)
        {
            endText = string.Empty;
            if ((null == str) || (str.Length <= 0))
            {
                return str;
            }
            string tmpStr = str.Trim();
            for (int i = 0; i < tmpStr.Length; i++)
            {
                char c = tmpStr[i];
                if ((char.IsDigit(c) || (c == '.') || (c == ',') || (c == '+') || (c == '-') || (c == 'e') || (c == 'E')))
                {
                    continue;
                }
                endText = tmpStr.Substring(i).Trim();
                tmpStr = tmpStr.Substring(0, i).Trim();
                break;
            }
            return tmpStr;
        }

        /// <summary>
        /// Converts to bool using only the first element of a non-empty array. Convert is tried
        /// first, so true/false text and numbers work. A DateTime is true unless it equals
        /// DateTime.MinValue. Other text is read as a number after a trailing unit is stripped, so
        /// "0 V" gives false and "2.5 A" gives true. Anything else, including an empty array or
        /// text that won't parse, gives false.
        /// </summary>
        private static Boolean ChangeToBoolean(Object inObj)
        {
            Boolean ret = false;
            if (inObj == null)
            {
                return ret;
            }
            Object o = inObj;
            System.Array inArray = inObj as Array;
            if ((null != inArray) && (inArray.Length > 0))
            {
                o = inArray.GetValue(0);
            }

            // ChangeType returns null on failure instead of throwing, which lets the DateTime and
            // string fallbacks below run.
            Object tObj = AFType.ChangeType(o, ret.GetType());
            if (null != tObj)
            {
                ret = (bool)tObj;
            }
            else if (o is DateTime)
            {
                ret = ((DateTime)o != DateTime.MinValue);
            }
            else if (o is string)
            {
                string str = o as string;
                if (str.Length > 0)
                {
                    string endStr = string.Empty;
                    str = StripEndText(str, out endStr);
                    // When nothing numeric leads the text, the trailing part is parsed instead,
                    // which normally fails and leaves false.
                    if (string.IsNullOrEmpty(str))
                    {
                        str = endStr;
                    }
                    double dVal = 0;

                    if (double.TryParse(str, NumberStyles.Any, CultureInfo.CurrentCulture, out dVal))
                    {
                        ret = (dVal != 0);
                    }
                }

            }

            return ret;
        }

        /// <summary>
        /// Returns defaultValue whenever conversion fails, so ChangeToDouble("n/a", -1) gives -1.
        /// </summary>
        internal static double ChangeToDouble(Object inObj, double defaultValue)
        {
            double d = defaultValue;
            if (!AFType.ChangeToDouble(inObj, out d))
            {
                d = defaultValue;
            }
            return d;
        }

        /// <summary>
        /// Core numeric conversion shared by the integer, byte and single helpers. Arrays
        /// contribute their first element. Values other than text and dates go through Convert, and
        /// a DateTime becomes the UtcSeconds of an AFTime built from it. Text is parsed with
        /// NumberStyles.Any in the current culture after a trailing unit is stripped, so "1,234.5
        /// psi" gives 1234.5 where comma groups digits and period marks decimals. Returns false
        /// with 0 when nothing applies, empty text included.
        /// </summary>
        internal static bool ChangeToDouble(Object inObj, out double outDouble)
        {
            outDouble = 0;
            if (inObj == null)
            {
                return false;
            }
            Object o = inObj;
            System.Array inArray = inObj as Array;
            if ((null != inArray) && (inArray.Length > 0))
            {
                o = inArray.GetValue(0);
            }
            Object tObj = null;
            // Text and dates skip Convert so that unit stripping and the AFTime conversion handle
            // them.
            if (!(inObj is string) && !(inObj is DateTime))
            {
                tObj = AFType.ChangeType(o, outDouble.GetType());
            }
            bool bConvert = false;
            if (null != tObj)
            {
                outDouble = (double)tObj;
                bConvert = true;
            }
            else if (o is DateTime)
            {
                DateTime dt = (DateTime)o;
                AFTime afTime = new AFTime(dt);
                outDouble = afTime.UtcSeconds;
                bConvert = true;
            }
            else if (o is string)
            {
                string str = o as string;
                if (str.Length > 0)
                {
                    string endStr = string.Empty;
                    str = StripEndText(str, out endStr);
                    if (string.IsNullOrEmpty(str))
                    {
                        str = endStr;
                    }
                    bConvert = double.TryParse(str, NumberStyles.Any, CultureInfo.CurrentCulture, out outDouble);
                }
            }

            return bConvert;

        }

        /// <summary>
        /// Gives 0 when conversion fails, so a failure looks the same as a real zero.
        /// </summary>
        private static double ChangeToDouble(Object inObj)
        {
            Double ret = 0;
            AFType.ChangeToDouble(inObj, out ret);
            return ret;
        }

        /// <summary>
        /// A Byte passes through. Anything else goes through the double conversion, is clamped to
        /// 0..255 and is rounded by Convert.ToByte to the nearest value, with halves going to the
        /// even neighbour: 300 gives 255, -4 gives 0, 2.5 gives 2 and "3.5 mA" gives 4. Failed
        /// conversions and null give 0.
        /// </summary>
        private static Byte ChangeToByte(Object inObj)
        {
            Byte ret = 0;
            if (inObj == null)
            {
                return ret;
            }
            Object o = inObj;
            System.Array inArray = inObj as Array;
            if ((null != inArray) && (inArray.Length > 0))
            {
                o = inArray.GetValue(0);
            }

            if (o is Byte)
            {
                ret = (Byte)o;
            }
            else
            {
                Double d = 0;
                bool ok = AFType.ChangeToDouble(o, out d);
                if (ok)
                {
                    d = Math.Max(0, Math.Min(255, d));
                    ret = Convert.ToByte(d);
                }
            }

            return ret;
        }

        /// <summary>
        /// Same scheme for Int16: 40000 clamps to 32767 and -1e6 to -32768 before Convert.ToInt16
        /// rounds.
        /// </summary>
        private static short ChangeToShort(Object inObj)
        {
            short ret = 0;
            if (inObj == null)
            {
                return ret;
            }
            Object o = inObj;
            System.Array inArray = inObj as Array;
            if ((null != inArray) && (inArray.Length > 0))
            {
                o = inArray.GetValue(0);
            }

            if (o is short)
            {
                ret = (short)o;
            }
            else
            {
                Double d = 0;
                bool ok = AFType.ChangeToDouble(o, out d);
                if (ok)
                {
                    d = Math.Max(Int16.MinValue, Math.Min(Int16.MaxValue, d));
                    ret = Convert.ToInt16(d);
                }
            }
            return ret;
        }

        /// <summary>
        /// Same scheme for Int32: "7.6 bar" gives 8, and values beyond the range clamp to
        /// Int32.MinValue or Int32.MaxValue.
        /// </summary>
        private static int ChangeToInt(Object inObj)
        {
            int ret = 0;
            if (inObj == null)
            {
                return ret;
            }
            Object o = inObj;
            System.Array inArray = inObj as Array;
            if ((null != inArray) && (inArray.Length > 0))
            {
                o = inArray.GetValue(0);
            }

            if (o is int)
            {
                ret = (int)o;
            }
            else
            {
                Double d = 0;
                bool ok = AFType.ChangeToDouble(o, out d);
                if (ok)
                {
                    d = Math.Max(Int32.MinValue, Math.Min(Int32.MaxValue, d));
                    ret = Convert.ToInt32(d);
                }
            }

            return ret;
        }

        /// <summary>
        /// Unlike the narrower integer helpers, text is first parsed as a whole integer before the
        /// unit-stripping fallback, and NaN leaves 0.
        /// </summary>
        private static Int64 ChangeToInt64(Object inObj)
        {
            Int64 ret = 0;
            if (inObj == null)
            {
                return ret;
            }
            Object o = inObj;
            System.Array inArray = inObj as Array;
            if ((null != inArray) && (inArray.Length > 0))
            {
                o = inArray.GetValue(0);
            }

            if (o is Int64)
            {
                ret = (Int64)o;
            }
            else if (o is string)
            {
                // Empty text leaves 0. Otherwise the whole string is parsed as an integer with
                // group separators allowed, so "1,000" gives 1000. When that fails, the unit
                // stripping used by the other integer conversions is applied, and text that still
                // does not parse leaves 0.
                if (!string.IsNullOrEmpty(o as string))
                {
                    if (!Int64.TryParse(o as string, NumberStyles.Number, CultureInfo.CurrentCulture.NumberFormat, out ret))
                    {
                        ret = ChangeToInt64(ChangeToDouble(o));
                    }
                }

            }
            else
            {
                Double d = 0;
                bool ok = AFType.ChangeToDouble(o, out d);
                // NaN is skipped and leaves 0; negative infinity clamps to Int64.MinValue, which
                // converts exactly.
                if (ok && !Double.IsNaN(d))
                {
                    // (double)Int64.MaxValue is 2^63, which Convert.ToInt64 rejects, so it is tested
                    // rather than clamped to.
                    d = Math.Max(Int64.MinValue, d);
                    ret = (d >= Int64.MaxValue) ? Int64.MaxValue : Convert.ToInt64(d);
                }
            }

            return ret;
        }

        /// <summary>
        /// A Guid passes through. Other values go to the Guid TypeConverter, and empty text gives
        /// Guid.Empty. Text the converter rejects throws out of this method; TryChangeType catches
        /// that and substitutes Guid.Empty through GetDefaultObject.
        /// </summary>
        private static System.Guid ChangeToGuid(Object inObj)
        {
            System.Guid ret = System.Guid.Empty;
            if (inObj == null)
            {
                return ret;
            }
            Object o = inObj;
            System.Array inArray = inObj as Array;
            if ((null != inArray) && (inArray.Length > 0))
            {
                o = inArray.GetValue(0);
            }

            if (o is System.Guid)
            {
                ret = (System.Guid)o;
            }
            else
            {
                TypeConverter convert = TypeDescriptor.GetConverter(typeof(System.Guid));

                if (null != convert)
                {
                    if ((inObj is string) && string.IsNullOrEmpty(inObj as string))
                    {
                        return System.Guid.Empty;
                    }
                    Object tmp = convert.ConvertFrom(inObj);
                    if (tmp is System.Guid)
                    {
                        ret = (System.Guid)tmp;
                    }
                }
            }

            return ret;
        }

        /// <summary>
        /// Same scheme for float. Clamping to the float range makes 1e40 give float.MaxValue rather
        /// than infinity.
        /// </summary>
        private static Single ChangeToSingle(Object inObj)
        {
            Single ret = 0;
            if (inObj == null)
            {
                return ret;
            }
            Object o = inObj;
            System.Array inArray = inObj as Array;
            if ((null != inArray) && (inArray.Length > 0))
            {
                o = inArray.GetValue(0);
            }

            if (o is Single)
            {
                ret = (Single)o;
            }
            else
            {
                Double d = 0;
                bool ok = AFType.ChangeToDouble(o, out d);
                if (ok)
                {
                    d = Math.Max(Single.MinValue, Math.Min(Single.MaxValue, d));
                    ret = Convert.ToSingle(d);
                }
            }
            return ret;
        }

        /// <summary>
        /// Null gives the current local time. A DateTime, or a DateTime first element of an array,
        /// passes through unchanged. Any other value is wrapped in an AFTime with AFTime.MinValue
        /// as the second argument. Its local time is returned when it is later than
        /// AFTime.MinValue's UTC time, and that minimum UTC time is returned otherwise.
        /// </summary>
        private static DateTime ChangeToDateTime(Object inObj)
        {
            if (inObj == null)
            {
                return DateTime.Now;
            }
            object o = inObj;
            System.Array inArray = inObj as Array;
            if ((null != inArray) && (inArray.Length > 0))
            {
                o = inArray.GetValue(0);
            }

            if (o is DateTime)
            {
                return (DateTime)o;
            }

            OSIsoft.AF.Time.AFTime afTime = new OSIsoft.AF.Time.AFTime(o, OSIsoft.AF.Time.AFTime.MinValue);
            OSIsoft.AF.Time.AFTime af = OSIsoft.AF.Time.AFTime.MinValue;
            if (af.UtcTime < afTime.LocalTime)
            {
                return afTime.LocalTime;
            }
            af = OSIsoft.AF.Time.AFTime.MinValue;
            return af.UtcTime;
        }


        /// <summary>
        /// Builds and caches a copy of the current culture whose long time pattern shows fractional
        /// seconds. The regex inserts .FFF after the seconds field, so "h:mm:ss tt" becomes
        /// "h:mm:ss.FFF tt". FFF drops trailing zeros, so 5.120 seconds shows as 05.12 and whole
        /// seconds show no fraction. The cached copy is reused until a caller passes reset as true,
        /// and a pattern that already holds :ss.FFF is left alone.
        /// </summary>
        private static CultureInfo GetMillisecondFormat(bool reset)
        {
            if ((null != mMillisecondFormat) && !reset)
            {
                return mMillisecondFormat;
            }
            // Cloning gives a writable DateTimeFormat, which the pattern change below needs.
            mMillisecondFormat = (CultureInfo.CurrentCulture.Clone() as CultureInfo);
            string s = mMillisecondFormat.DateTimeFormat.LongTimePattern;
            if (!string.IsNullOrEmpty(s))
            {
                if (s.IndexOf(":ss.FFF") < 0)
                {
                    //set the pattern
                    mMillisecondFormat.DateTimeFormat.LongTimePattern = Regex.Replace(s, "(:ss|:s)", "$1.FFF");
                }
            }

            return mMillisecondFormat;
        }
        /// <summary>
        /// Creates a time string with milliseconds
        /// </summary>
        /// <param name="date"></param>
        /// <param name="convertToLocal"></param>
        /// <returns></returns>
        internal static string GetTimeStringWithMilliseconds(DateTime date, bool convertToLocal)
        {
            // Only UTC-kind values are converted; local and unspecified values are formatted as
            // they are.
            if (convertToLocal && (date.Kind == DateTimeKind.Utc))
            {
                date = date.ToLocalTime();
            }

            CultureInfo c = AFType.GetMillisecondFormat(false);

            // "G" joins the short date pattern to the long time pattern, which carries the
            // inserted milliseconds.
            return date.ToString("G", c.DateTimeFormat);
        }
        /// <summary>
        /// Creates a time string with milliseconds
        /// </summary>
        /// <param name="date"></param>
        /// <param name="convertToLocal"></param>
        /// <returns></returns>
        internal static string GetTimeStringWithMilliseconds(OSIsoft.AF.Time.AFTime date, bool convertToLocal)
        {
            // The AFTime's local time is wrapped back into an AFTime before it is formatted with
            // the same millisecond culture.
            if (convertToLocal)
            {
                date = (AFTime)date.LocalTime;
            }
            CultureInfo c = AFType.GetMillisecondFormat(false);

            return date.ToString("G", c.DateTimeFormat);
        }
        /// <summary>
        /// Null gives null rather than empty text. Arrays are joined with no separator, so {1, 2,
        /// 3} gives "123". A DateTime uses the millisecond pattern with no time-zone conversion.
        /// Values whose type has a two-way string converter use it, and bool uses the resource
        /// labels. Anything else goes through Convert.ToString with the current culture. Any
        /// exception, such as one from a null array element, leaves empty text.
        /// </summary>
        internal static string ChangeToString(Object inObj)
        {
            string str = string.Empty;
            if (null == inObj)
            {
                return null;
            }
            try
            {
                System.Array inArray = inObj as Array;
                if (null != inArray)
                {
                    StringBuilder sb = new StringBuilder();
                    for (int i = 0; i < inArray.Length; i++)
                    {
                        sb.AppendFormat("{0}", inArray.GetValue(i).ToString());
                    }
                    str = sb.ToString();
                }
                else
                {
                    string convertedString = string.Empty;
                    if (inObj is DateTime)
                    {
                        str = GetTimeStringWithMilliseconds((System.DateTime)inObj, false);
                    }
                    else if (AFType.StringConvertibleType(inObj, out convertedString))
                    {
                        str = convertedString;
                    }
                    else
                    {
                        str = Convert.ToString(inObj, CultureInfo.CurrentCulture);
                    }
                }
            }
            catch
            {
            }
            return str;
        }


        /// <summary>
        /// Each TryParse helper uses the type's own TryParse with the current culture and default
        /// number styles, so "1,000" fails for the integer types here even though ChangeToInt64
        /// accepts it; a failed parse leaves the type's default.
        /// </summary>
        private static bool TryParseBoolean(string str, out bool result)
        {
            result = (bool)AFType.GetDefaultObject(typeof(bool));
            return bool.TryParse(str, out result);
        }

        private static bool TryParseByte(string str, out byte result)
        {
            result = (byte)AFType.GetDefaultObject(typeof(byte));
            return byte.TryParse(str, out result);
        }

        /// <summary>
        /// On failure the result is today's local midnight when useTodayForDefaultTime is set and
        /// DateTime.MinValue otherwise, while the return value still reports failure.
        /// </summary>
        private static bool TryParseDateTime(string str, out DateTime result, bool useTodayForDefaultTime)
        {
            result = (DateTime)AFType.GetDefaultObject(typeof(DateTime));
            bool gotDateTime = DateTime.TryParse(str, out result);
            if (!gotDateTime)
            {
                if (useTodayForDefaultTime) result = AFType.GetToday(false);
            }
            return gotDateTime;
        }
        private static bool TryParseShort(string str, out short result)
        {
            result = (short)AFType.GetDefaultObject(typeof(short));
            return short.TryParse(str, out result);
        }

        private static bool TryParseInt(string str, out int result)
        {
            result = (int)AFType.GetDefaultObject(typeof(int));
            return int.TryParse(str, out result);
        }

        private static bool TryParseInt64(string str, out long result)
        {
            result = (long)AFType.GetDefaultObject(typeof(long));
            return long.TryParse(str, out result);
        }

        /// <summary>
        /// Null or empty text counts as success with Guid.Empty. Invalid text makes the constructor
        /// throw, which is caught; the result keeps the Guid.Empty assigned first, and false is
        /// returned.
        /// </summary>
        private static bool TryParseGuid(string str, out System.Guid result)
        {
            result = (System.Guid)AFType.GetDefaultObject(typeof(System.Guid));
            bool succeeded = false;
            try
            {
                if (!string.IsNullOrEmpty(str))
                {
                    result = new System.Guid(str);
                }
                else
                {
                    result = System.Guid.Empty;
                }
                succeeded = true;
            }
            catch
            {
            }
            return succeeded;
        }

        private static bool TryParseSingle(string str, out float result)
        {
            result = (float)AFType.GetDefaultObject(typeof(float));
            return float.TryParse(str, out result);
        }

        private static bool TryParseDouble(string str, out double result)
        {
            result = (double)AFType.GetDefaultObject(typeof(double));
            return double.TryParse(str, out result);
        }


        /// <summary>
        /// Change the object using a string type value and parsing
        /// </summary>
        /// <param name="str"></param>
        /// <param name="newType"></param>
        /// <param name="outObject"></param>
        /// <returns></returns>
        public static bool TryParse(string str, Type newType, out Object outObject)
        {
            return AFType.TryParse(str, newType, out outObject, false);
        }

        /// <summary>
        /// Strict parsing with no unit stripping. A null type gives false, and a string target
        /// passes the text through, null included, and succeeds. Null text and types other than the
        /// nine listed give false with null output. For listed types a failed parse still leaves
        /// the type's default in outObject, so "abc" to int gives false with 0.
        /// </summary>
        internal static bool TryParse(string str, Type newType, out Object outObject, bool useTodayForDefaultTime)
        {
            bool ok = false;
            outObject = null;
            if (null == newType)
            {
                return ok;
            }
            if (typeof(string) == newType)
            {
                outObject = str;
                return true;
            }

            if (null != str)
            {
                if (typeof(bool) == newType)
                {
                    Boolean result;
                    ok = TryParseBoolean(str, out result);
                    outObject = result;
                }
                else if (typeof(Byte) == newType)
                {
                    Byte result;
                    ok = TryParseByte(str, out result);
                    outObject = result;
                }
                else if (typeof(System.DateTime) == newType)
                {
                    // With useTodayForDefaultTime, empty text gives today's midnight while ok
                    // stays false, so the caller receives a value together with a false result.
                    if (useTodayForDefaultTime && string.IsNullOrEmpty(str))
                    {
                        outObject = AFType.GetToday(false);
                    }
                    else
                    {
                        System.DateTime result = System.DateTime.MinValue;
                        if (useTodayForDefaultTime)
                        {
                            result = AFType.GetToday(false);
                        }
                        // The out parameter overwrites the starting value set just above, and
                        // TryParseDateTime applies the same today default on failure.
                        ok = TryParseDateTime(str, out result, useTodayForDefaultTime);
                        outObject = result;
                    }
                }
                else if (typeof(Int16) == newType)
                {
                    Int16 result;
                    ok = TryParseShort(str, out result);
                    outObject = result;
                }
                else if (typeof(Int32) == newType)
                {
                    Int32 result;
                    ok = TryParseInt(str, out result);
                    outObject = result;
                }
                else if (typeof(Int64) == newType)
                {
                    Int64 result;
                    ok = TryParseInt64(str, out result);
                    outObject = result;
                }
                else if (typeof(System.Guid) == newType)
                {
                    System.Guid result = System.Guid.Empty;
                    ok = TryParseGuid(str, out result);
                    outObject = result;
                }
                else if (typeof(Single) == newType)
                {
                    Single result;
                    ok = TryParseSingle(str, out result);
                    outObject = result;
                }
                else if (typeof(Double) == newType)
                {
                    Double result;
                    ok = TryParseDouble(str, out result);
                    outObject = result;
                }
            }
            return ok;
        }

        /// <summary>
        /// Whether the string holds only digits, a leading minus sign or plus signs
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public static bool HasNumericFormat(string str)
        {
            // "-12" and "1+2" pass; "1.5", "1-2" and " 5" fail, because '.', a '-' after the first
            // position and spaces are all rejected.
            if (string.IsNullOrEmpty(str))
            {
                return false;
            }
            for (int i = 0; i < str.Length; i++)
            {
                char c = str[i];
                if (char.IsDigit(c))
                {
                    continue;
                }
                if ((i == 0) && (c == '-'))
                {
                    continue;
                }
                if (c != '+')
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Changes a single object to the requested type
        /// </summary>
        /// <param name="inObj"></param>
        /// <param name="newType"></param>
        /// <returns></returns>
        public static Object ChangeSingletonType(Object inObj, Type newType)
        {
            // Lenient conversion of one value. Each listed type has a ChangeTo helper that reads a
            // leading number out of text with units and clamps it to range, so "12 kg" to int
            // gives 12. Other targets with a two-way string TypeConverter, such as enums, are
            // converted from the value's text. Null input, a null type or any other target gives
            // null.
            if (null == newType)
            {
                return null;
            }
            object returnObj = null;
            if (null != inObj)
            {
                if (typeof(bool) == newType)
                {
                    returnObj = ChangeToBoolean(inObj);
                }
                else if (typeof(Byte) == newType)
                {
                    returnObj = ChangeToByte(inObj);
                }
                else if (typeof(System.DateTime) == newType)
                {
                    returnObj = ChangeToDateTime(inObj);
                }
                else if (typeof(Int16) == newType)
                {
                    returnObj = ChangeToShort(inObj);
                }
                else if (typeof(Int32) == newType)
                {
                    returnObj = ChangeToInt(inObj);
                }
                else if (typeof(Int64) == newType)
                {
                    returnObj = ChangeToInt64(inObj);
                }
                else if (typeof(System.Guid) == newType)
                {
                    returnObj = ChangeToGuid(inObj);
                }
                else if (typeof(Single) == newType)
                {
                    returnObj = ChangeToSingle(inObj);
                }
                else if (typeof(Double) == newType)
                {
                    returnObj = ChangeToDouble(inObj);
                }
                else if (typeof(string) == newType)
                {
                    returnObj = ChangeToString(inObj);
                }
                else if (AFType.StringConvertibleType(newType))
                {
                    // Converter targets work on the ToString text. If conversion fails the type's
                    // default is used, and an empty-string default, which GetDefaultObject gives
                    // when Activator throws, becomes null.
                    returnObj = GetConvertibleObject(inObj.ToString(), newType);
                    if (null == returnObj)
                    {
                        returnObj = GetDefaultObject(newType);
                        if ((returnObj is string) && string.IsNullOrEmpty(returnObj as string))
                        {
                            returnObj = null;
                        }
                    }
                }
            }
            return returnObj;
        }

        /// <summary>
        /// Converts a string to the type using the type's converter
        /// </summary>
        /// <param name="conversionString"></param>
        /// <param name="type"></param>
        /// <returns></returns>
        internal static Object GetConvertibleObject(string conversionString, Type type)
        {
            // Null text gives null, as does a type without a two-way string converter or text the
            // converter rejects, because exceptions are swallowed.
            if (null == conversionString)
            {
                return null;
            }
            try
            {
                if (null != type)
                {
                    TypeConverter convert = null;
                    if (AFType.StringConvertibleType(type, out convert) && (null != convert))
                    {
                        return convert.ConvertFrom(conversionString);
                    }
                }
            }
            catch
            {
            }
            return null;
        }

        /// <summary>
        /// Use this whenever possible - it avoids using reflection.
        /// </summary>
        /// <param name="inObj"></param>
        /// <returns></returns>
        internal static bool StringConvertibleType(Object inObj)
        {
            string convertedString = null;
            return AFType.StringConvertibleType(inObj, out convertedString);
        }

        /// <summary>
        /// Use this whenever possible - it avoids using reflection.
        /// </summary>
        /// <param name="inObj"></param>
        /// <returns></returns>
        internal static bool StringConvertibleType(Object inObj, out string convertedString)
        {
            // Bool values get the localized true and false labels. Other values are converted with
            // their type's converter when it can both parse and produce strings, so a string value
            // comes back unchanged through the string converter.
            convertedString = string.Empty;
            bool isConvertibleType = false;
            TypeConverter convert = null;

            if (null != inObj)
            {
                //don't rely on type converter to convert these values..
                if (inObj is Boolean)
                {
                    convertedString = ((bool)inObj) ? Resources.CRI_True : Resources.CRI_False;
                    return true;
                }
                isConvertibleType = AFType.StringConvertibleType(inObj.GetType(), out convert);
                if (isConvertibleType && (null != convert))
                {
                    convertedString = convert.ConvertToString(inObj);
                }
            }
            return isConvertibleType;
        }

        /// <summary>
        /// Use this whenever possible - it avoids using reflection.
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        internal static bool StringConvertibleType(Type type)
        {
            TypeConverter convert = null;
            return AFType.StringConvertibleType(type, out convert);
        }


        /// <summary>
        /// Use this whenever possible - it avoids using reflection.
        /// </summary>
        /// <param name="type"></param>
        /// <param name="converter"></param>
        /// <returns></returns>
        internal static bool StringConvertibleType(Type type, out TypeConverter converter)
        {
            // Arrays are judged by element type, so int[] gives true with Int32Converter. A
            // converter is returned only when it converts both from and to string; otherwise the
            // out value is null and the result is false. A null type gives false.
            converter = null;
            bool isConvertibleType = false;

            if (null != type)
            {
                if (type.IsArray && type.HasElementType)
                {
                    type = type.GetElementType();
                }

                converter = TypeDescriptor.GetConverter(type);

                if ((converter != null) &&
                     converter.CanConvertFrom(typeof(string)) &&
                     converter.CanConvertTo(typeof(string)))
                {
                    isConvertibleType = true;
                }
                else
                {
                    converter = null;
                }

            }

            return isConvertibleType;
        }

        /// <summary>
        /// Gets a default object for the type
        /// </summary>
        /// <param name="newType"></param>
        /// <returns></returns>
        public static Object GetDefaultObject(Type newType)
        {
            // Gives a default value for the target type. Arrays whose element type is primitive or
            // string give a one-element array of that element's default, so int[] gives {0} and
            // string[] gives {""}; other arrays, DateTime[] included, give null. Other types with
            // a two-way string converter get a new instance from Activator, or empty text if
            // construction throws, and anything else gives null.
            if (null == newType)
            {
                return null;
            }
            object returnObject = null;
            if (newType.IsArray)
            {
                Type t = newType.GetElementType();
                if (t.IsPrimitive || (typeof(String) == t))
                {
                    object o = GetDefaultObject(t);
                    System.Collections.ArrayList arrayObj = new System.Collections.ArrayList { o };
                    // ToArray(t) produces a typed array, such as int[] rather than object[].
                    returnObject = arrayObj.ToArray(t);
                }
            }
            else if (typeof(bool) == newType)
            {
                returnObject = (bool)false;
            }
            else if (typeof(Byte) == newType)
            {
                returnObject = (Byte)0;
            }
            else if (typeof(System.DateTime) == newType)
            {
                returnObject = new DateTime();
            }
            else if (typeof(Int16) == newType)
            {
                returnObject = (Int16)0;
            }
            else if (typeof(Int32) == newType)
            {
                returnObject = (Int32)0;
            }
            else if (typeof(Int64) == newType)
            {
                returnObject = (Int64)0;
            }
            else if (typeof(System.Guid) == newType)
            {
                returnObject = (System.Guid)System.Guid.Empty;
            }
            else if (typeof(Single) == newType)
            {
                returnObject = (Single)0.0F;
            }
            else if (typeof(Double) == newType)
            {
                returnObject = (Double)0.0;
            }
            else if (typeof(string) == newType)
            {
                returnObject = string.Empty;
            }
            else if (AFType.StringConvertibleType(newType))
            {
                try
                {
                    returnObject = Activator.CreateInstance(newType);
                }
                catch
                {
                    returnObject = string.Empty;
                }
            }
            return returnObject;
        }


        /// <summary>
        /// Creates a typed array of default values for bool, byte, DateTime, the three integer
        /// types, Guid, float, double, string and AFEnumerationValue; other types give null. With
        /// useTodayForDefaultTime, DateTime slots start at today's midnight instead of
        /// DateTime.MinValue. A negative count makes the array creation throw.
        /// </summary>
        internal static System.Array GetTypeArray(Type newType, int count, bool useTodayForDefaultTime)
        {
            System.Array array = null;
            if (null == newType)
            {
                return array;
            }

            if (typeof(bool) == newType)
            {
                array = new bool[count];
            }
            else if (typeof(Byte) == newType)
            {
                array = new Byte[count];
            }
            else if (typeof(System.DateTime) == newType)
            {
                array = new DateTime[count];
                if (useTodayForDefaultTime)
                {
                    System.DateTime v = AFType.GetToday(false);
                    for (int i = 0; i < count; i++)
                    {
                        array.SetValue(v, i);
                    }
                }

            }
            else if (typeof(Int16) == newType)
            {
                array = new Int16[count];
            }
            else if (typeof(Int32) == newType)
            {
                array = new Int32[count];
            }
            else if (typeof(Int64) == newType)
            {
                array = new Int64[count];
            }
            else if (typeof(System.Guid) == newType)
            {
                array = new System.Guid[count];
            }
            else if (typeof(Single) == newType)
            {
                array = new Single[count];
            }
            else if (typeof(Double) == newType)
            {
                array = new Double[count];
            }
            else if (typeof(string) == newType)
            {
                array = new string[count];
            }
            else if (typeof(AFEnumerationValue) == newType)
            {
                array = new AFEnumerationValue[count];
            }

            return array;
        }
        /// <summary>
        /// Forces an array of the requested type
        /// </summary>
        /// <param name="newType"></param>
        /// <param name="count"></param>
        /// <returns></returns>
        public static Array GetTypeArray(Type newType, int count)
        {
            // Always passes false, so DateTime arrays made here start at DateTime.MinValue.
            return GetTypeArray(newType, count, false);
        }


        /// <summary>
        /// Force a type change to single for most cases, but could be an array and vice versa
        /// </summary>
        /// <param name="inObj"></param>
        /// <param name="newType"></param>
        /// <param name="bToArray"></param>
        /// <returns></returns>
        public static Object ChangeType(Object inObj, Type newType, bool bToArray)
        {
            // A null type or null input gives null. Without bToArray the value goes through
            // ChangeSingletonType. With it, an array is converted element by element into a typed
            // array of the same length and a single value becomes a one-element array, so object[]
            // {"1", "2 kg"} to int gives int[] {1, 2}. When GetTypeArray has no array for the type
            // the result is null, and exceptions from element conversions are not caught here.
            if (null == newType)
            {
                return null;
            }

            object returnObj = null;
            if (null != inObj)
            {
                if (!bToArray)
                {
                    returnObj = ChangeSingletonType(inObj, newType);
                }
                else
                {
                    Type inType = inObj.GetType();
                    System.Array array = null;
                    if (inType.IsArray)
                    {
                        System.Array v = inObj as Array;
                        array = GetTypeArray(newType, v.Length);
                        if (null != array)
                        {
                            for (int i = 0; i < v.Length; i++)
                            {
                                object newObj = v.GetValue(i);
                                object newTypedObject = newObj;
                                // A null element, for which ChangeSingletonType returns null,
                                // leaves its slot at the type's default, because Array.SetValue
                                // stores the default when given null for a value-type element.
                                array.SetValue(ChangeSingletonType(newTypedObject, newType), i);
                            }
                        }
                    }
                    else
                    {
                        array = GetTypeArray(newType, 1);
                        if (null != array)
                        {
                            array.SetValue(ChangeSingletonType(inObj, newType), 0);
                        }
                    }
                    returnObj = array;
                }
            }
            return returnObj;
        }

        /// <summary>
        /// Try to change the type, if it fails, just get the default value
        /// </summary>
        /// <param name="inObj"></param>
        /// <param name="newType"></param>
        /// <param name="bToArray"></param>
        /// <returns></returns>
        public static Object TryChangeType(Object inObj, Type newType, bool bToArray)
        {
            return AFType.TryChangeType(inObj, newType, bToArray, false);
        }

        /// <summary>
        /// Works like ChangeType, but text goes through the strict TryParse and any exception is
        /// replaced by the target's default. The two paths differ on text with units: "12 kg" to
        /// int gives 0 here but 12 through ChangeType.
        /// </summary>
        internal static Object TryChangeType(Object inObj, Type newType, bool bToArray, bool useTodayForDefaultTime)
        {
            if (null == newType)
            {
                return null;
            }

            object returnObj = null;
            if (null != inObj)
            {
                if (!bToArray)
                {
                    try
                    {
                        if (inObj is string)
                        {
                            object ret = null;
                            // The success flag is ignored; the parsed value, or the default that
                            // TryParse leaves, is used either way.
                            AFType.TryParse(inObj as string, newType, out ret, useTodayForDefaultTime);
                            returnObj = ret;
                        }
                        else
                        {
                            returnObj = ChangeSingletonType(inObj, newType);
                        }
                    }
                    catch
                    {
                        returnObj = GetDefaultObject(newType);
                    }
                }
                else
                {
                    Type inType = inObj.GetType();
                    System.Array array = null;
                    if (inType.IsArray)
                    {
                        System.Array v = inObj as Array;
                        // The two-argument GetTypeArray is used, so useTodayForDefaultTime affects
                        // only string elements parsed as DateTime, not the array's initial fill.
                        array = GetTypeArray(newType, v.Length);
                        if (null != array)
                        {
                            for (int i = 0; i < v.Length; i++)
                            {
                                try
                                {
                                    object newObj = v.GetValue(i);
                                    if (newObj is string)
                                    {
                                        object ret = null;
                                        AFType.TryParse(newObj as string, newType, out ret, useTodayForDefaultTime);
                                        array.SetValue(ret, i);

                                    }
                                    else
                                    {
                                        array.SetValue(ChangeSingletonType(newObj, newType), i);
                                    }


                                }
                                catch
                                {
                                    // A failed element gets the default while the others keep
                                    // their converted values.
                                    array.SetValue(GetDefaultObject(newType), i);
                                }
                            }
                        }
                    }
                    else
                    {
                        array = GetTypeArray(newType, 1);
                        if (null != array)
                        {
                            try
                            {
                                array.SetValue(ChangeSingletonType(inObj, newType), 0);
                            }
                            catch
                            {
                                array.SetValue(GetDefaultObject(newType), 0);
                            }
                        }
                    }
                    returnObj = array;
                }

            }


            return returnObj;
        }

        /// <summary>
        /// Lists will be turned into strings
        /// </summary>
        /// <param name="inObj"></param>
        /// <param name="underlyingArrayType"></param>
        /// <returns></returns>
        public static string GetArrayText(Object inObj, Type underlyingArrayType)
        {
            // Only arrays produce text. The label comes from underlyingArrayType, and the array
            // suffix is added because an AFType built from an array always has its array flag set;
            // other input gives null.
            string strOut = null;
            if (inObj is Array)
            {
                AFType vt = new AFType(inObj);
                strOut = vt.ToString(underlyingArrayType);
            }
            return strOut;
        }

        /// <summary>
        /// Returns the base type, or int if no type is passed
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public static Type GetNativeType(AFType type)
        {
            // Null falls back to int.
            if (null == type)
            {
                return typeof(int);
            }
            return type.BaseType;
        }

        /// <summary>
        /// Gets the object type or an object placeholder if null
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public static Type GetVarType(Object obj)
        {
            // Null gives typeof(object), so a missing value is described as a variant.
            if (null == obj)
            {
                return typeof(Object);
            }

            return obj.GetType();
        }

        /// <summary>
        /// To String
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public static string GetTypeString(Type type)
        {
            // Uses the Anything label for null, DBNull and object types.
            return AFType.GetTypeString(type, true);
        }


        public static bool IsNumericType(System.Type type) {
            // Exact type match against the listed types, so nullable forms such as int? give
            // false.
            return (null != type)
                && (type.IsValueType)
                && (type == typeof(byte)
                    || type == typeof(short)
                    || type == typeof(int)
                    || type == typeof(long)
                    || type == typeof(short)
                    || type == typeof(uint)
                    || type == typeof(ulong)
                    || type == typeof(float)
                    || type == typeof(double)
                    || type == typeof(decimal)
                    );
        }
        public static bool IsSignedIntegerType(System.Type type) {
            return (null != type)
                && (type.IsValueType)
                && (type == typeof(byte)
                    || type == typeof(short)
                    || type == typeof(int)
                    || type == typeof(long)
                    );
        }


        /// <summary>
        /// Gets the display name of a type
        /// </summary>
        /// <param name="type"></param>
        /// <param name="bSubstituteAnythingForType"></param>
        /// <returns></returns>
        public static string GetTypeString(Type type, bool bSubstituteAnythingForType)
        {
            // Null and DBNull show Anything or Null depending on the flag, and object shows
            // Anything or Object. Missing shows Null. Other unlisted types use a resource named
            // IDENTITY_ plus the type name without a leading AF, so AFAttribute looks up
            // IDENTITY_Attribute and falls back to "Attribute" when no such resource exists.
            string strOut = string.Empty;
            if (null == type)
            {
                if (bSubstituteAnythingForType)
                {
                    strOut = Resources.TYPE_Anything;
                }
                else
                {
                    strOut = Resources.TYPE_Null;
                }
                return strOut;
            }

            if (typeof(bool) == type)
            {
                strOut = Resources.LABEL_Boolean;
            }
            else if (typeof(Byte) == type)
            {
                strOut = Resources.LABEL_Byte;
            }
            else if (typeof(System.DateTime) == type)
            {
                strOut = Resources.LABEL_DateTime;
            }
            else if (typeof(Int16) == type)
            {
                strOut = Resources.LABEL_Int16;
            }
            else if (typeof(Int32) == type)
            {
                strOut = Resources.LABEL_Int32;
            }
            else if (typeof(Int64) == type)
            {
                strOut = Resources.LABEL_Int64;
            }
            else if (typeof(System.Guid) == type)
            {
                strOut = Resources.LABEL_Guid;
            }
            else if (typeof(Single) == type)
            {
                strOut = Resources.LABEL_Single;
            }
            else if (typeof(Double) == type)
            {
                strOut = Resources.LABEL_Double;
            }
            else if (typeof(string) == type)
            {
                strOut = Resources.LABEL_String;
            }
            else if (System.Type.Missing.GetType() == type)
            {
                strOut = Resources.TYPE_Null;
            }
            else if (typeof(DBNull) == type)
            {
                if (bSubstituteAnythingForType)
                {
                    strOut = Resources.TYPE_Anything;
                }
                else
                {
                    strOut = Resources.TYPE_Null;
                }
            }
            else if (typeof(Object) == type)
            {
                if (bSubstituteAnythingForType)
                {
                    strOut = Resources.TYPE_Anything;
                }
                else
                {
                    strOut = Resources.TYPE_Object;
                }
            }
            else if (typeof(OSIsoft.AF.Asset.AFFile) == type)
            {
                strOut = Resources.LABEL_AFFile;
            }
            else if (typeof(System.Data.DataTable) == type)
            {
                strOut = Resources.LABEL_DataTable;
            }
            else
            {
                // look for translation first.
                string typeName = type.Name;
                // The length test keeps a type named exactly AF from becoming empty. The prefix
                // match ignores case, so a name such as Afternoon also loses its first two
                // letters.
                if (typeName.StartsWith("AF", StringComparison.OrdinalIgnoreCase) && (typeName.Length > 2))
                {
                    typeName = typeName.Substring(2); // we'll check for this in resources too.
                }
                string resourceName = "IDENTITY_" + typeName;
                string customTypeName = Resources.ResourceManager.GetString(resourceName);
                if (!string.IsNullOrEmpty(customTypeName))
                {
                    strOut = customTypeName;
                }
                else
                {
                    strOut = typeName;
                }
            }

            // Keeps only the text after the last period, so a label "Asset.Element" becomes
            // "Element"; a period at index 0 is left in place.
            int index = strOut.LastIndexOf('.');
            if (index > 0)
            {
                strOut = strOut.Substring(index + 1, strOut.Length - index - 1);
            }

            return strOut;

        }

        #endregion

        #region Member variables

        /// <summary>
        /// This will support basic .NET Types as well as OSIsoft specific objects
        /// </summary>
        protected Type mType = AFType.MissingType;
        /// <summary>
        /// When true, mType holds the element type and VarType rebuilds the matching array type;
        /// Initialize, InitializeObject and the (Type, bool) constructor set it.
        /// </summary>
        protected bool mbArray = false;

        /// <summary>
        /// The 'NULL' Type does not have any data.
        /// </summary>
        protected bool mbIsNull = false;


        /// <summary>
        /// Without Mapping this defines the value that Anything() will use
        /// </summary>
        protected bool mbUseAnythingForObject = true;

        /// <summary>
        /// Keeps New Objects if the value will have units, holds the original object type
        /// </summary>
        protected object mOriginalObject = null;

        /// <summary>
        /// Keeps he type of data that originally created this type
        /// </summary>
        protected Type mUnderLyingArrayType = AFType.MissingType;
        /// <summary>
        /// Static fields are initialized before any instance exists, so the instance field
        /// initializers that read MissingType see typeof(Missing).
        /// </summary>
        protected static System.Type mMissingType = typeof(System.Reflection.Missing);
        /// <summary>
        /// Caches built on first use: AnObjectType fills mObjectTypes, and BasicTypes or ABasicType
        /// fill mBasicTypes; once built they are shared by all callers.
        /// </summary>
        protected static ArrayList mObjectTypes = null;
        protected static ArrayList mBasicTypes = null;

        /// <summary>
        /// BasicTypes builds these alongside mBasicTypes and returns the first one when variants
        /// are requested.
        /// </summary>
        private static ArrayList mIncludeVariantBasicTypes;
        private static ArrayList mArrayTypes;

        /// <summary>
        /// Hold the cached AF SDK default DateTime and whether its lookup was already attempted, as
        /// read by AFSDKDefaultTimeValue.
        /// </summary>
        private static DateTime mAFSDKDefaultTimeValue = DateTime.MinValue;
        private static bool mFoundAFSDKDefaultTimeValue = false;
        /// <summary>
        /// The culture copy with the millisecond long time pattern, built by GetMillisecondFormat.
        /// </summary>
        private static CultureInfo mMillisecondFormat;

        #endregion
    }
}
