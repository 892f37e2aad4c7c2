/*
 * Describes and converts the value types that AF attribute editors offer in the UI. Each AFType
 * instance records a base type, an array flag and a null flag, and for enumeration types it also
 * keeps the enumeration set in OriginalObject. Equality compares the derived VarType and the array
 * flag, which lets ArrayList.Contains test membership in the lazily built, shared type lists. The
 * static half converts values: ChangeType and TryChangeType send each element through
 * ChangeSingletonType or TryParse. Their per-type helpers take the first element of arrays, fall
 * back to a double parse that strips trailing unit text, clamp to the target range and return type
 * defaults on failure. Other statics turn types into localized labels, menu text and PI point type
 * names.
 */
using System;
using System.Data;
using System.Globalization;
using System.ComponentModel;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using OSIsoft.AF;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Time;
using OSIsoft.AF.PI;

namespace OSIsoft.AF.UI
{
    /// <summary>
    /// Holds one type choice: mType is the element type when mbArray is set, so int[] is stored as
    /// int plus the flag, and VarType rebuilds the CLR array type on demand.
    /// </summary>
    public class AFType
    {
        /// <summary>
        /// Sentinel meaning no type has been assigned; IsMissingType, Uninitialized and
        /// GetPIPointTypeString compare against it, and GetTypeString labels it as the null type.
        /// </summary>
        protected static Type mMissingType = typeof(System.Reflection.Missing);
        /// <summary>
        /// Lazily built by AnObjectType from ObjectTypes(true, true, true) and reused for every
        /// later lookup.
        /// </summary>
        protected static ArrayList mObjectTypes = null;
        /// <summary>
        /// Shared cache of the ten scalar types, created on the first call to BasicTypes or
        /// ABasicType; callers receive this same list instance, so changes they make to it persist
        /// for later callers.
        /// </summary>
        protected static ArrayList mBasicTypes = null;

        /// <summary>
        /// The basic list plus object, built from a copy of mBasicTypes so that adding object does
        /// not alter the plain list.
        /// </summary>
        private static ArrayList mIncludeVariantBasicTypes = null;
        /// <summary>
        /// Cache of the ten array variants, each stored as an element type plus the array flag.
        /// </summary>
        private static ArrayList mArrayTypes = null;
        /// <summary>
        /// Holds the SDK's default DateTime once fetched; it stays DateTime.MinValue if the fetch
        /// throws.
        /// </summary>
        private static DateTime mAFSDKDefaultTimeValue = DateTime.MinValue;
        /// <summary>
        /// Set before the fetch is attempted, so a failing fetch is tried only once per process.
        /// </summary>
        private static bool mFoundAFSDKDefaultTimeValue = false;

        /// <summary>
        /// Base type; for arrays this is the element type. It starts as the missing sentinel and is
        /// replaced by Initialize or the Type constructors.
        /// </summary>
        protected Type mType = AFType.mMissingType;
        /// <summary>
        /// True when the described type is an array; together with mType it decides VarType and
        /// therefore equality.
        /// </summary>
        protected bool mbArray = false;
        /// <summary>
        /// Set only when Initialize receives null; IsNull also treats a DBNull base type as null.
        /// </summary>
        protected bool mbIsNull = false;
        /// <summary>
        /// Chooses the Anything label over the Object label for object and null types in ToString
        /// and GetMenuItemString.
        /// </summary>
        protected bool mbUseAnythingForObject = true;
        /// <summary>
        /// For enumeration types this holds the AFEnumerationSet, and two enumeration types are
        /// then equal only when their sets are equal. Whenever it is set, ToString returns its text
        /// instead of a type label.
        /// </summary>
        protected object mOriginalObject = null;
        /// <summary>
        /// Element type reported to GetPIPointTypeString for arrays; the missing sentinel means
        /// unset, in which case mType is used instead.
        /// </summary>
        protected Type mUnderLyingArrayType = AFType.mMissingType;

        /// <summary>
        /// Describes the given value, Type or AFType without keeping the value itself. Passing a
        /// Type such as typeof(int[]) yields base type int with the array flag set.
        /// </summary>
        public AFType(object inObj)
        {
            this.Initialize(inObj, false);
        }

        /// <summary>
        /// Maps a TypeCode to its CLR type and initializes from that type. Empty, Object and any
        /// unlisted code give object, while DBNull gives an instance whose IsNull is true.
        /// </summary>
        public AFType(TypeCode typeCode)
        {
            System.Type type = typeof(object);
            switch(typeCode)
            {
                case System.TypeCode.Empty :
                    type = typeof(object);
                    break;
                case System.TypeCode.Boolean:
                    type = typeof(bool);
                    break;
                case System.TypeCode.Byte:
                    type = typeof(byte);
                    break;
                case System.TypeCode.Char:
                    type = typeof(char);
                    break;
                case System.TypeCode.DBNull:
                    type = typeof(System.DBNull);
                    break;
                case System.TypeCode.DateTime:
                    type = typeof(DateTime);
                    break;
                case System.TypeCode.Decimal:
                    type = typeof(decimal);
                    break;
                case System.TypeCode.Double:
                    type = typeof(double);
                    break;
                case System.TypeCode.Int16:
                    type = typeof(short);
                    break;
                case System.TypeCode.Int32:
                    type = typeof(int);
                    break;
                case System.TypeCode.Int64:
                    type = typeof(long);
                    break;
                case System.TypeCode.SByte:
                    type = typeof(sbyte);
                    break;
                case System.TypeCode.Single:
                    type = typeof(float);
                    break;
                case System.TypeCode.String:
                    type = typeof(string);
                    break;
                case System.TypeCode.UInt16:
                    type = typeof(UInt16);
                    break;
                case System.TypeCode.UInt32:
                    type = typeof(UInt32);
                    break;
                case System.TypeCode.UInt64:
                    type = typeof(UInt64);
                    break;
                default :
                    type = typeof(object);
                    break;
            }
            // The chosen Type goes through the Type branch of Initialize, and since no mapped type
            // is an array, the array flag stays false for every code.
            this.Initialize(type, false);
        }

        /// <summary>
        /// Like the one-argument form, but when bSaveObject is true the input is stored in
        /// OriginalObject, which ToString then prefers over the type label.
        /// </summary>
        public AFType(object originalObject, bool bSaveObject)
        {
            this.Initialize(originalObject, bSaveObject);
        }

        /// <summary>
        /// Sets the type and the underlying array type directly without Initialize; the array flag
        /// keeps its default of false.
        /// </summary>
        public AFType(System.Type type, System.Type underlyingArrayType)
        {
            this.mType = type;
            this.UnderlyingArrayType = underlyingArrayType;
        }

        /// <summary>
        /// Takes the type and the array flag as given, without reducing array types to their
        /// element; ArrayTypes uses this with element types such as int and true.
        /// </summary>
        public AFType(System.Type type, bool bArray)
        {
            this.mType = type;
            this.mbArray = bArray;
        }

        /// <summary>
        /// A non-array object type, which GetTypeString labels Anything while UseAnythingForObject
        /// keeps its default of true.
        /// </summary>
        public static AFType GetObjectType()
        {
            return new AFType(typeof(object), false);
        }

        /// <summary>
        /// Returns the first generic argument of the list's runtime type, e.g. int for a non-empty
        /// List&lt;int&gt;. Null or empty lists and non-generic lists such as ArrayList give
        /// object, and any reflection failure also falls back to object.
        /// </summary>
        public static System.Type GetGenericListType(System.Collections.IList list)
        {
            if (list == null || list.Count <= 0)
            {
                return typeof(object);
            }

            System.Type listType = typeof(object);
            try
            {
                if (!list.GetType().IsGenericType)
                {
                    return listType;
                }

                Type[] tmpListTypes = list.GetType().GetGenericArguments();
                listType = tmpListTypes[0];
            }
            catch (System.Exception)
            {
            }

            return listType;
        }

        /// <summary>
        /// True when the type equals the list's generic argument or the runtime type of its first
        /// item. The match is exact, so a base class of the items does not count; null or empty
        /// lists return false.
        /// </summary>
        public static bool IsListItemType(System.Collections.IList list, System.Type type)
        {
            if (list == null || list.Count <= 0)
            {
                return false;
            }

            try
            {
                System.Type listType = AFType.GetGenericListType(list);

                if (System.Type.Equals(type, listType))
                {
                    return true;
                }

                // A null first item makes GetType throw, and the catch below turns that into
                // false.
                System.Type itemType = list[0].GetType();

                if (System.Type.Equals(type, itemType))
                {
                    return true;
                }
            }
            catch (System.Exception)
            {
            }

            return false;
        }

        /// <summary>
        /// An instance whose base type is the missing sentinel, so IsMissingType is true and the
        /// array flag is false.
        /// </summary>
        public static AFType GetMissingType()
        {
            // A null literal binds to the (Type, bool) constructor, which skips Initialize, so
            // mbIsNull stays false before the initializer sets the sentinel type.
            return new AFType(null, false)
                {
                    mType = AFType.MissingType,
                };                
        }

        /// <summary>
        /// Exact runtime type match: a derived instance does not match its base type, and null for
        /// either argument gives false.
        /// </summary>
        public static bool MatchesType(object inObj, Type inType)
        {
            bool bMatches = false;

            if (inObj == null || inType == null)
            {
                return bMatches;
            }

            System.Type type = inObj.GetType();
            if (System.Type.Equals(inType, type))
            {
                bMatches = true;
            }

            return bMatches;
        }

        /// <summary>
        /// Dispatches on the kind of input. An AFType is copied field by field, and null becomes
        /// DBNull with the null flag. Enumeration sets and values both become AFEnumerationValue
        /// with the set kept. Types and arrays go to InitializeTheObject, and anything else takes
        /// its runtime type.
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
                // Stops the saved-object step below from replacing the copied OriginalObject with
                // the AFType wrapper itself.
                bSaveObject = false;
            }
            else if (inObj == null)
            {
                this.mbIsNull = true;
                this.mType = typeof(System.DBNull);
            }
            else if (inObj is AFEnumerationSet)
            {
                this.OriginalObject = inObj;
                this.mType = typeof(AFEnumerationValue);
            }
            else if (inObj is AFEnumerationValue)
            {
                AFEnumerationValue enumval = inObj as AFEnumerationValue;
                // The value is reduced to its set, so every value from one set yields equal
                // AFTypes; if bSaveObject is true, the value itself overwrites this below.
                this.OriginalObject = enumval.EnumerationSet;
                this.mType = typeof(AFEnumerationValue);
            }
            else if (inObj is Type || inObj is System.Array)
            {
                InitializeTheObject(inObj);
            }
            else
            {
                this.mType = inObj.GetType();
            }

            if (bSaveObject)
            {
                this.OriginalObject = inObj;
            }
        }

        /// <summary>
        /// Null is ignored and leaves the fields unchanged. A Type is inspected directly, and any
        /// other object is inspected through its runtime type.
        /// </summary>
        private void InitializeTheObject(object inObj)
        {
            if (inObj != null)
            {
                if (inObj is Type)
                {
                    System.Type type = (System.Type)inObj;
                    this.mbArray = type.IsArray;

                    if (this.mbArray)
                    {
                        this.mType = this.GetArrayType(type);
                    }
                    else
                    {
                        this.mType = type;
                    }
                }
                else
                {
                    System.Type type = inObj.GetType();
                    this.mbArray = type.IsArray;

                    if (this.mbArray)
                    {
                        this.mType = this.GetArrayType(type);
                    }
                    else
                    {
                        this.mType = type;
                    }
                }
            }
        }

        /// <summary>
        /// Re-targets an existing instance from a Type or a value. Only mType and mbArray change,
        /// and a non-array value sets mType to its own runtime type.
        /// </summary>
        public virtual void InitializeObject(object inObj)
        {
            InitializeTheObject(inObj);
        }

        /// <summary>
        /// True for two nulls or identical references and false when exactly one is null; otherwise
        /// the runtime types must match exactly. Boxed 1 and 1L differ because Int32 is not Int64.
        /// </summary>
        public static bool TypesEqual(object value1, object value2)
        {
            if (value1 == value2)
            {
                return true;
            }

            if (value1 == null && value2 == null)
            {
                return true;
            }

            if (value1 == null || value2 == null)
            {
                return false;
            }

            System.Type type1 = value1.GetType();
            System.Type type2 = value2.GetType();

            return System.Type.Equals(type1, type2);
        }

        public static bool ValuesEqual(object value1, object value2)
        {
            return AFType.ValuesEqual(value1, value2, true);
        }

        /// <summary>
        /// Values must first have the same runtime type. Strings are then compared with the current
        /// culture, ignoring case unless told otherwise; lists are compared element by element, and
        /// everything else uses object.Equals.
        /// </summary>
        public static bool ValuesEqual(object value1, object value2, bool ignoreStringCase)
        {
            // if not the same baseType, then not the same value

            if (!AFType.TypesEqual(value1, value2))
            {
                return false;
            }

            bool bEqual = false;

            StringComparison comparisonType = ignoreStringCase ? StringComparison.CurrentCultureIgnoreCase : StringComparison.CurrentCulture;

            // if the base types are equal, see if the values are equal
            if (value1 is string && value2 is string)
            {
                bEqual = String.Equals((string)value1, (string)value2, comparisonType);
            }
            else  if (value1 is IList)
            {
                // ArraysEqual compares elements through the two-argument ValuesEqual, so strings
                // inside lists are compared ignoring case whatever ignoreStringCase says.
                return ArraysEqual(value1 as IList, value2 as IList);
            }
            else
            {
                bEqual = object.Equals(value1, value2);
            }

            return bEqual;
        }

        /// <summary>
        /// Equal when both are the same reference or both are null, or when the counts match and
        /// each pair of elements passes ValuesEqual. For example {1, 2} and {1, 2L} differ at index
        /// 1 because the element types differ.
        /// </summary>
        public static bool ArraysEqual(IList list1, IList list2)
        {
            if (ReferenceEquals(list1, list2))
            {
                return true;
            }

            if (list1 == null && list2 == null)
            {
                return true;
            }

            if (list1 == null || list2 == null)
            {
                return false;
            }

            if (list1.Count != list2.Count)
            {
                return false;
            }

            // Stops at the first unequal pair; nested lists recurse through ValuesEqual.
            for (int index = 0; index < list1.Count; ++index)
            {
                if (!AFType.ValuesEqual(list1[index], list2[index]))
                {
                    return false;
                }
            }
            
            return true;
        }

        /// <summary>
        /// System.DateTime.Today is midnight of the current local date.
        /// </summary>
        internal static DateTime GetToday(bool convertToLocalTime)
        {
            DateTime today = System.DateTime.Today;
            return convertToLocalTime ? today.ToLocalTime() : today;
        }

        /// <summary>
        /// Fetched lazily from AFValue.DefaultValue for DateTime and cached in the two static
        /// fields.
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
                        mAFSDKDefaultTimeValue = (System.DateTime)AFValue.DefaultValue(typeof(DateTime));
                    }
                    catch (Exception)
                    {
                    }
                }

                return mAFSDKDefaultTimeValue;
            }
        }

        /// <summary>
        /// True only when the time equals the SDK's default DateTime; DateTime.Equals compares
        /// ticks only, so Kind does not affect the result.
        /// </summary>
        internal static bool IsMinimumSDKDateTime(DateTime dateTime)
        {
            return System.DateTime.Equals(dateTime, AFSDKDefaultTimeValue);
        }

        /// <summary>
        /// Converts the AFTime to DateTime explicitly and applies the same test.
        /// </summary>
        internal static bool IsMinimumSDKDateTime(AFTime aftime)
        {
            DateTime dateTime = (DateTime)aftime;
            return IsMinimumSDKDateTime(dateTime);
        }

        /// <summary>
        /// Only affects labels; it takes part in neither equality nor hashing.
        /// </summary>
        public bool UseAnythingForObject
        {
            get
            {
                return this.mbUseAnythingForObject;
            }

            set
            {
                this.mbUseAnythingForObject = value;
            }
        }

        /// <summary>
        /// True when Initialize saw null or when the base type is DBNull, e.g. for an instance
        /// built from the DBNull TypeCode.
        /// </summary>
        public bool IsNull
        {
            get
            {
                return (this.mbIsNull || this.mType == typeof(System.DBNull));
            }
        }

        /// <summary>
        /// Set by Initialize for enumeration types or when a saved object is requested; ToString
        /// returns its text whenever it is not null.
        /// </summary>
        public object OriginalObject
        {
            get
            {
                return this.mOriginalObject;
            }

            set
            {
                this.mOriginalObject = value;
            }
        }

        /// <summary>
        /// Plain accessor; GetPIPointTypeString reads it only when IsArray is true.
        /// </summary>
        public System.Type UnderlyingArrayType
        {
            get
            {
                return this.mUnderLyingArrayType;
            }

            set
            {
                this.mUnderLyingArrayType = value;
            }
        }

        /// <summary>
        /// Labels the given type rather than mType, adding the array suffix when this instance is
        /// an array; an empty label gets no suffix.
        /// </summary>
        public string ToString(Type type)
        {
            string typeString = GetTypeString(type, UseAnythingForObject);

            if (typeString.Length > 0 && IsArray)
            {
                typeString += Properties.Resources.LABEL_ArrayAppend;
            }

            return typeString;
        }

        /// <summary>
        /// Element type for array types, the type itself otherwise, and null for null; e.g.
        /// string[] gives string, and string gives string.
        /// </summary>
        internal static Type GetTheArrayType(Type type)
        {
            if (type == null)
            {
                return null;
            }

            Type arrayType = type; // default

            if (type.IsArray)
            {
                if (type.HasElementType)
                {
                    arrayType = type.GetElementType();
                }
            }

            return arrayType;
        }

        protected Type GetArrayType(Type type)
        {
            return GetTheArrayType(type);
        }

        /// <summary>
        /// Single generic argument of a generic type, e.g. int for List&lt;int&gt;. Non-generic
        /// types and types with several arguments, such as Dictionary&lt;string, int&gt;, give
        /// null.
        /// </summary>
        internal static Type GetTheListType(Type type)
        {
            if (type == null || !type.IsGenericType)
            {
                return null;
            }

            System.Type[] argumentTypes = type.GetGenericArguments();

            if (argumentTypes == null || argumentTypes.Length != 1)
            {
                return null;
            }

            return argumentTypes[0];
        }

        /// <summary>
        /// Prefers the saved object's text, so enumeration types show their set. Otherwise it
        /// returns the label of mType, using Anything for object when UseAnythingForObject is true,
        /// plus the array suffix.
        /// </summary>
        public override string ToString()
        {
            if (this.OriginalObject != null)
            {
                return this.OriginalObject.ToString();
            }

            string typeString = GetTypeString(this.BaseType, UseAnythingForObject);

            if (typeString.Length > 0 && IsArray)
            {
                typeString += Properties.Resources.LABEL_ArrayAppend;
            }

            return typeString.ToString();
        }

        /// <summary>
        /// Two instances are equal when their VarTypes and array flags match, and for enumeration
        /// types their saved sets must also be equal. For arrays, BaseType itself is not compared,
        /// only the VarType derived from it.
        /// </summary>
        public static bool operator ==(AFType afType1, AFType afType2)
        {
            if (ReferenceEquals(afType1, afType2))
            {
                return true;
            }

            // Cast to object so that this null test does not recurse into this operator.
            if ((object)afType1 == null || (object)afType2 == null)
            {
                return false;
            }

            bool bMatch = (afType1.VarType == afType2.VarType && afType1.IsArray == afType2.IsArray);

            // Enumeration types with different sets differ even though their VarType matches.
            if (bMatch && (afType1.VarType == typeof(AFEnumerationValue)))
            {
                bMatch = object.Equals(afType1.OriginalObject, afType2.OriginalObject);
            }

            return bMatch;
        }

        public static bool operator !=(AFType afType1, AFType afType2)
        {
            return !(afType1 == afType2);
        }

        /// <summary>
        /// Non-AFType arguments, including null, are unequal; otherwise the == operator decides,
        /// which is what ArrayList.Contains relies on in IsSupportedDisplayType.
        /// </summary>
        public override bool Equals(object obj)
        {
            // If parameter is not an AFType return false.
            if (!(obj is AFType))
            {
                return false;
            }

            // Return true if the fields match:
            return this == (AFType)obj;
        }
        
        /// <summary>
        /// Equal instances always share a VarType, so hashing VarType keeps GetHashCode consistent
        /// with Equals; different enumeration sets simply share a hash.
        /// </summary>
        public override int GetHashCode()
        {
            // for now VarType will always return a non-null references
            return this.VarType.GetHashCode();
        }

        /// <summary>
        /// True only for instances of System.Array, not for Type objects that describe arrays.
        /// </summary>
        public static bool IsArrayType(object inObj)
        {
            if (inObj is System.Array)
            {
                return true;
            }
            return false;
        }      

        /// <summary>
        /// The stored type, which is the element type for arrays.
        /// </summary>
        public Type BaseType
        {
            get
            {
                return this.mType;
            }
        }

        /// <summary>
        /// CLR type of the described value: mType for non-arrays, or the matching array type for
        /// the ten basic element types. Any other element type gives object[]. For example bool
        /// with the array flag gives bool[], while decimal gives object[].
        /// </summary>
        public Type VarType
        {
            get
            {
                if (!IsArray)
                {
                    return this.mType;
                }
                
                System.Type varType = typeof(object[]);

                if (this.mType == typeof(bool))
                {
                    varType = typeof(bool[]);
                }
                else if (this.mType == typeof(string))
                {
                    varType = typeof(string[]);
                }
                else if (this.mType == typeof(System.DateTime))
                {
                    varType = typeof(System.DateTime[]);
                }
                else if (this.mType == typeof(byte))
                {
                    varType = typeof(byte[]);
                }
                else if (this.mType == typeof(short))
                {
                    varType = typeof(short[]);
                }
                else if (this.mType == typeof(int))
                {
                    varType = typeof(int[]);
                }
                else if (this.mType == typeof(long))
                {
                    varType = typeof(long[]);
                }
                else if (this.mType == typeof(System.Guid))
                {
                    varType = typeof(System.Guid[]);
                }
                else if (this.mType == typeof(float))
                {
                    varType = typeof(float[]);
                }
                else if (this.mType == typeof(double))
                {
                    varType = typeof(double[]);
                }

                return varType;
            }
        }

        /// <summary>
        /// Array of exactly the given element type, e.g. true for an int array when asked about
        /// int.
        /// </summary>
        public bool IsArrayOf(System.Type type)
        {
            return IsArray && (BaseType == type);
        }

        public bool IsArray
        {
            get
            {
                return this.mbArray;
            }
        }

        public bool IsDataTable
        {
            get
            {
                return this.mType == typeof(System.Data.DataTable);
            }
        }
      
        public bool IsVariant
        {
            get
            {
                return this.mType == typeof(System.Object);
            }
        }

        public bool IsAFFile
        {
            get
            {
                return this.mType == typeof(AFFile);
            }
        }

        public bool IsDate
        {
            get
            {
                return this.mType == typeof(System.DateTime);
            }
        }

        /// <summary>
        /// CLR primitive scalar; string, DateTime, Guid and decimal are not CLR primitives, and
        /// arrays never count.
        /// </summary>
        public bool IsPrimitive
        {
            get
            {
                return (!this.IsArray && this.mType != null && this.mType.IsPrimitive);
            }
        }

        public bool IsBoolean
        {
            get
            {
                return this.mType == typeof(bool);
            }
        }

        public bool IsString
        {
            get
            {
                return (this.mType == typeof(string));
            }
        }

        /// <summary>
        /// True when the base type is the System.Reflection.Missing sentinel, as for
        /// GetMissingType.
        /// </summary>
        public bool IsMissingType
        {
            get
            {
                return (BaseType == AFType.MissingType);
            }
        }

        public static bool IsStringType(Type type)
        {
            return (type == typeof(string));
        }

        public static bool IsObjectType(Type type)
        {
            return (type == typeof(object));
        }

        public static bool IsNullType(Type type)
        {
            return (type == typeof(System.DBNull));
        }

        public static bool IsAnAFFile(Type type)
        {
            return (type == typeof(AFFile));
        }

        public static bool IsDateTime(Type type)
        {
            return (type == typeof(System.DateTime));
        }

        /// <summary>
        /// Membership in the ten scalar types by BaseType only, so an int array also counts because
        /// its base type is int.
        /// </summary>
        public bool IsBasicType
        {
            get
            {
                return AFType.ABasicType(this.mType);
            }
        }

        public bool IsFloatingType
        {
            get
            {
                if(this.mType == typeof(float) || this.mType == typeof(double))
                {
                    return true;
                }
                return false;
            }
        }
 
        /// <summary>
        /// All scalar and array types, without object.
        /// </summary>
        public static ArrayList Types()
        {
            return Types(false);
        }

        public static bool IsSupportedDisplayType(Type type)
        {
            return IsSupportedDisplayType(type, false);
        }

        /// <summary>
        /// Accepts DataTable, enumeration sets and values, AFFile, AFAttribute and AFElement
        /// directly, then wraps the type in an AFType and tests list membership through AFType
        /// equality. For example typeof(int[]) becomes int plus the array flag, with VarType int[],
        /// which matches an entry of ArrayTypes. typeof(object) passes only when includeVariant is
        /// true.
        /// </summary>
        public static bool IsSupportedDisplayType(Type type, bool includeVariant)
        {
            if (type == null)
            {
                return false;
            }

            Type elementType = type.GetElementType(); // element type in the case of arrays
            bool bIsArray = (elementType != null);

            if (AFType.IsSupportedSpecialType(type))
            {
                return true;
            }

            if (type == typeof(System.Data.DataTable))
            {
                return true;
            }

            if (type == typeof(AFEnumerationValue))
            {
                return true;
            }

            if (type == typeof(AFEnumerationSet))
            {
                return true;
            }

            if (type == typeof(AFFile))
            {
                return true;
            }

            if (type == typeof(AFAttribute))
            {
                return true;
            }

            if (type == typeof(AFElement))
            {
                return true;
            }
           
            // This is the one-argument constructor, so Initialize reduces array types to element
            // plus flag before the comparison.
            AFType inObject = new AFType(type);

            if (BasicTypes(includeVariant).Contains(inObject))
            {
                return true;
            }

            if (ArrayTypes().Contains(inObject))
            {
                return true;
            }

            return false;
        }

        public static bool IsSupportedSpecialType(System.Type type)
        {
            System.Type elementType = type.GetElementType(); // element type in the case of arrays

            if (elementType == null)
            {
                elementType = type;
            }

            bool bIsArray = (elementType != null);

            return false;
        }

        /// <summary>
        /// Typed arrays of count empty slots for enumeration sets, AFFile, AFAttribute and
        /// AFElement; any other type, a null type or a count of zero or less gives null.
        /// </summary>
        public static Array CreateSupportedSpecialTypeArray(System.Type type, int count)
        {
            if (type == null || count <= 0)
            {
                return null;
            }

            if (type == typeof(AFEnumerationSet))
            {
                return new AFEnumerationSet[count];
            }

            if (type == typeof(AFFile))
            {
                return new AFFile[count];
            }         
            if (type == typeof(AFAttribute))
            {
                return new AFAttribute[count];
            }
            if (type == typeof(AFElement))
            {
                return new AFElement[count];
            }
 
            return null;
        }

        /// <summary>
        /// Both caches are built on first use and sorted with SimpleSorter, and the flag selects
        /// the list that includes object. The same list instances are returned on every call.
        /// </summary>
        public static ArrayList BasicTypes(bool bIncludeVariant)
        {
            if (mBasicTypes == null)
            {
                mBasicTypes = new ArrayList();
                mBasicTypes.Add(new AFType(typeof(bool)));
                mBasicTypes.Add(new AFType(typeof(string)));
                mBasicTypes.Add(new AFType(typeof(DateTime)));
                mBasicTypes.Add(new AFType(typeof(byte)));
                mBasicTypes.Add(new AFType(typeof(short)));
                mBasicTypes.Add(new AFType(typeof(int)));
                mBasicTypes.Add(new AFType(typeof(long)));
                mBasicTypes.Add(new AFType(typeof(System.Guid)));
                mBasicTypes.Add(new AFType(typeof(float)));
                mBasicTypes.Add(new AFType(typeof(double)));
                mBasicTypes.Sort(new SimpleSorter());
            }

            if (mIncludeVariantBasicTypes == null)
            {
                // Copying first keeps mBasicTypes free of object.
                mIncludeVariantBasicTypes = new ArrayList(mBasicTypes);
                mIncludeVariantBasicTypes.Add(new AFType(typeof(object)));
                mIncludeVariantBasicTypes.Sort(new SimpleSorter());
            }

            return bIncludeVariant ? mIncludeVariantBasicTypes : mBasicTypes;
        }

        /// <summary>
        /// Built once from element types with the array flag, so entries compare equal to AFTypes
        /// initialized from array Types or array values.
        /// </summary>
        public static ArrayList ArrayTypes()
        {
            if (mArrayTypes == null)
            {
                mArrayTypes = new ArrayList();
                mArrayTypes.Add(new AFType(typeof(bool), true));
                mArrayTypes.Add(new AFType(typeof(DateTime), true));
                mArrayTypes.Add(new AFType(typeof(string), true));
                mArrayTypes.Add(new AFType(typeof(byte), true));
                mArrayTypes.Add(new AFType(typeof(short), true));
                mArrayTypes.Add(new AFType(typeof(int), true));
                mArrayTypes.Add(new AFType(typeof(long), true));
                mArrayTypes.Add(new AFType(typeof(System.Guid), true));
                mArrayTypes.Add(new AFType(typeof(float), true));
                mArrayTypes.Add(new AFType(typeof(double), true));
                mArrayTypes.Sort(new SimpleSorter());
            }

            return mArrayTypes;
        }

        /// <summary>
        /// Returns a new sorted list on each call, so callers may change it without touching the
        /// caches.
        /// </summary>
        public static ArrayList Types(bool bIncludeVariant)
        {
            ArrayList types;
            types = BasicTypes(bIncludeVariant);
            ArrayList arrayTypes = ArrayTypes();
            ArrayList allTypes = new ArrayList(types);
            allTypes.AddRange(arrayTypes);
            allTypes.Sort(new SimpleSorter());
            return allTypes;
        }

        /// <summary>
        /// One AFType per non-null set in the database plus the system state set, each saved so
        /// that ToString shows the set. A null database returns an empty list without the system
        /// state set.
        /// </summary>
        public static ArrayList EnumerationSets(AFDatabase database)
        {
            ArrayList sets = new ArrayList();

            if (database == null)
            {
                return sets;
            }

            foreach (AFEnumerationSet enumset in database.EnumerationSets)
            {
                if (enumset != null)
                {
                    sets.Add(new AFType(enumset, true));
                }
            }

            if (AFEnumerationSet.SystemStateSet != null)
            {
                sets.Add(new AFType(AFEnumerationSet.SystemStateSet, true));
            }

            sets.Sort(new SimpleSorter());

            return sets;
        }

        public bool IsEnumerationValue
        {
            get
            {
                return this.mType == typeof(AFEnumerationValue);
            }
        }

        public bool IsEnum
        {
            get
            {
                return this.mType.IsEnum;
            }

        }

        public bool IsAnObjectType
        {
            get
            {
                return AFType.AnObjectType(this.mType);
            }
        }

        /// <summary>
        /// Maps the type to a PI point type name, defaulting to String for null and for types not
        /// listed, such as long. Booleans and bytes give Int16 as scalars and Blob as arrays. Guid
        /// gives String and object gives Float64. For example an int AFType gives Int32.
        /// </summary>
        internal static string GetPIPointTypeString(AFType aftype)
        {
            string sPointType = PIPointType.String.ToString();

            if (aftype == null)
            {
                return sPointType;
            }

            System.Type type = aftype.mType;

            // Only arrays with an explicitly set UnderlyingArrayType override mType; the sentinel
            // means unset.
            if (aftype.IsArray && aftype.UnderlyingArrayType != mMissingType)
            {
                type = aftype.UnderlyingArrayType;
            }

            if (type == typeof(bool))
            {
                if (!aftype.IsArray)
                {
                    sPointType = PIPointType.Int16.ToString();
                }
                else
                {
                    sPointType = PIPointType.Blob.ToString();
                }

            }
            else if (type == typeof(string))
            {
                sPointType = PIPointType.String.ToString();
            }
            else if (type == typeof(System.DateTime))
            {
                sPointType = PIPointType.Timestamp.ToString();
            }
            else if (type == typeof(byte))
            {
                if (!aftype.IsArray)
                {
                    sPointType = PIPointType.Int16.ToString();
                }
                else
                {
                    sPointType = PIPointType.Blob.ToString();
                }
            }
            else if (type == typeof(short))
            {
                sPointType = PIPointType.Int16.ToString();
            }
            else if (type == typeof(int))
            {
                sPointType = PIPointType.Int32.ToString();
            }
            else if (type == typeof(float))
            {
                sPointType = PIPointType.Float32.ToString();
            }
            else if (type == typeof(double))
            {
                sPointType = PIPointType.Float64.ToString();
            }
            else if (type == typeof(System.Guid))
            {
                sPointType = PIPointType.String.ToString();
            }
            else if (type == typeof(object))
            {
                sPointType = PIPointType.Float64.ToString();
            }

            return sPointType;
        }

        internal static string RemoveLeadingPointTypeCharacters(string pointType)
        {
            return pointType;
        }

        /// <summary>
        /// True when the type is the base type of an entry in ObjectTypes(true, true, true):
        /// DBNull, object, AFAttribute, AFElement or AFFile.
        /// </summary>
        public static bool AnObjectType(Type inType)
        {
            bool bIsObjectType = false;

            if (mObjectTypes == null)
            {
                mObjectTypes = AFType.ObjectTypes(true, true, true);
            }

            if (mObjectTypes != null)
            {
                for (int i = 0; i < mObjectTypes.Count; ++i)
                {
                    AFType afType = mObjectTypes[i] as AFType;
                    if ( afType != null && afType.BaseType == inType)
                    {
                        bIsObjectType = true;
                        break;
                    }
                }
            }

            return bIsObjectType;
        }

        public static bool IsADataTable(Type type)
        {
            return (type == typeof(System.Data.DataTable));
        }

        /// <summary>
        /// Scans the shared basic list by BaseType; BasicTypes(false) also assigns mBasicTypes
        /// itself when it builds it.
        /// </summary>
        public static bool ABasicType(Type type)
        {
            bool bIsBasicType = false;

            if (mBasicTypes == null)
            {
                mBasicTypes = AFType.BasicTypes(false);
            }

            if (mBasicTypes != null)
            {
                for (int i = 0; i < mBasicTypes.Count; ++i)
                {
                    AFType afType = mBasicTypes[i] as AFType;
                    if (afType != null && afType.BaseType == type)
                    {
                        bIsBasicType = true;
                        break;
                    }
                }
            }

            return bIsBasicType;
        }

        /// <summary>
        /// Builds a new list on each call: optionally a null entry and an object entry with the
        /// given label choice, then AFAttribute, AFElement and AFFile, sorted with SimpleSorter.
        /// </summary>
        public static ArrayList ObjectTypes(bool bIncludeNull, bool bIncludeObject, bool bUseAnythingForObject)
        {
            ArrayList types = new ArrayList(); ;

            if (bIncludeNull)
            {
                // Typed as object so that the (object, bool) constructor is chosen and Initialize
                // gives DBNull with the null flag.
                object nullObject = null;
                types.Add(new AFType(nullObject, false));
            }

            if (bIncludeObject)
            {
                AFType objType = new AFType(typeof(object), false);
                objType.UseAnythingForObject = bUseAnythingForObject;
                types.Add(objType);
            }

            types.Add(new AFType(typeof(AFAttribute), false));
            types.Add(new AFType(typeof(AFElement),   false));
            types.Add(new AFType(typeof(AFFile),      false));

            types.Sort(new SimpleSorter());

            return types;
        }

        public static System.Type MissingType
        {
            get
            {
                return mMissingType;
            }
        }

        /// <summary>
        /// True only for the System.Reflection.Missing sentinel; null is not counted.
        /// </summary>
        public static bool Uninitialized(System.Type type)
        {
            return (type == AFType.MissingType);
        }

        /// <summary>
        /// Null-aware Equals on the first argument with no type check, so boxed 1 and 1L do not
        /// match.
        /// </summary>
        public static bool ValuesMatch(object obj1, object obj2)
        {
            if (obj1 == null && obj2 == null)
            {
                return true;
            }

            if (obj1 == null)
            {
                return false;
            }

            if (obj2 == null)
            {
                return false;
            }

            return (obj1.Equals(obj2));
        }

        /// <summary>
        /// Null input gives null, and a null target returns the input unchanged. DateTime to string
        /// uses ChangeToString for a millisecond timestamp, and everything else goes through
        /// Convert.ChangeType with the current culture. Any exception yields null, e.g. for "abc"
        /// to int.
        /// </summary>
        public static object ChangeType(object inObj, System.Type newType)
        {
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
                if (inObj is System.DateTime && newType == typeof(string))
                {
                    return AFType.ChangeToString(inObj);
                }

                return Convert.ChangeType(inObj, newType, CultureInfo.CurrentCulture);
            }
            catch
            {
            }

            return null;
        }

        /// <summary>
        /// Discards the trailing text.
        /// </summary>
        private static string StripEndText(string str)
        {
            string endText = string.Empty;
            return StripEndText(str, out endText);
        }

        /// <summary>
        /// Splits trimmed text at the first character that cannot belong to a number (digits, '.',
        /// ',', '+', '-', 'e', 'E'), returning the numeric head and putting the trimmed tail in
        /// endText. For example "12.5 kg" gives "12.5" and "kg", and "kg" gives an empty head. Null
        /// or empty input is returned as is, with an empty tail.
        /// </summary>
        private static string StripEndText(string str, out string endText)
        {
            endText = string.Empty;

            if (str == null || str.Length <= 0)
            {
                return str;
            }

            string value = str.Trim();

            for (int i = 0; i < value.Length; ++i)
            {
                char c = value[i];
                if (!System.Char.IsDigit(c) && c != '.' && c != ',' && c != '+' &&
                    c != '-' && c != 'e' && c != 'E')
                {
                   endText = value.Substring(i).Trim();
                   value = value.Substring(0, i).Trim();
                   break;
                }       
            }

            return value;
        }

        /// <summary>
        /// Uses the first element of a non-empty array. Convert handles bool and numeric values;
        /// when that fails, a DateTime is true unless it is DateTime.MinValue. A string is parsed
        /// as a number after stripping trailing text and is true when non-zero, so "5 units" is
        /// true while "abc" is false. Anything else stays false.
        /// </summary>
        private static bool ChangeToBoolean(object inObj)
        {
            bool value = false;

            if (inObj == null)
            {
                return value;
            }

            object valueObj = inObj;
            Array array = inObj as Array;
            if (array != null && array.Length > 0)
            {
                valueObj = array.GetValue(0);
            }

            // Convert.ChangeType throws for DateTime to bool and for text such as "1", so these
            // reach the fallbacks below as null.
            object convertedObj = AFType.ChangeType(valueObj, value.GetType());

            if (convertedObj != null)
            {
                value = (bool)convertedObj;
            }
            else if (valueObj is DateTime)
            {
                DateTime dateTime = (DateTime)valueObj;
                value = dateTime != DateTime.MinValue;   
            }
            else if (valueObj is string)
            {
                string strValue = valueObj as string;

                if (strValue.Length > 0)
                {
                    string endText = string.Empty;
                    strValue = AFType.StripEndText(strValue, out endText);

                    // With no numeric head the tail is tried; NumberStyles.Any can still accept
                    // it, e.g. "$5" in a culture whose currency symbol is $.
                    if (string.IsNullOrEmpty(strValue))
                    {
                        strValue = endText;
                    }

                    double doubleValue = 0;
                    if (System.Double.TryParse(strValue, System.Globalization.NumberStyles.Any, CultureInfo.CurrentCulture, out doubleValue))
                    {
                        value = (doubleValue != 0);
                    }
                }
            }

            return value;
        }

        /// <summary>
        /// Returns defaultValue whenever the conversion reports failure, such as for null or
        /// unparsable text.
        /// </summary>
        internal static double ChangeToDouble(object inObj, double defaultValue)
        {
            double convertedValue = defaultValue;

            if (!ChangeToDouble(inObj, out convertedValue))
            {
                convertedValue = defaultValue;
            }

            return convertedValue;
        }
        
        /// <summary>
        /// Tries in order: Convert.ChangeType for inputs that are not strings or DateTimes, then a
        /// DateTime as AFTime UTC seconds, then strings parsed after stripping trailing units.
        /// Arrays contribute their first element. It returns false with 0 for null, empty text or
        /// text that does not parse.
        /// </summary>
        private static bool ChangeToDouble(object inObj, out double outDouble)
        {
            outDouble = 0.0;

            if (inObj == null)
            {
                return false;
            }

            object valueObj = inObj;
            Array array = inObj as Array;
            if (array != null && array.Length > 0)
            {
                valueObj = array.GetValue(0);
            }

            object convertedObj = null;

            //
            // Do not allow conversion from strings or dates
            // (If ChangeType is used with strings it will end up with default values - it does 
            // not handle numbers containing commas or an end unit.
            //
            if (!(inObj is string) && !(inObj is System.DateTime))
            {
                convertedObj = AFType.ChangeType(valueObj, outDouble.GetType());
            }

            bool bConverted = false;

            if (convertedObj != null)
            {
                outDouble = (double)convertedObj;
                bConverted = true;
            }
            else if (valueObj is DateTime)
            {
                System.DateTime dateTime = (System.DateTime)valueObj;
                AFTime aftime = new AFTime(dateTime);
                // A DateTime maps to AFTime's UtcSeconds, so time values become plain numbers.
                outDouble = aftime.UtcSeconds;
                bConverted = true;
            }
            else if (valueObj is string)
            {
                string str = valueObj as string;

                if (str.Length > 0)
                {
                    string endUnit = string.Empty;
                    str = AFType.StripEndText(str, out endUnit);

                    if (string.IsNullOrEmpty(str))
                    {
                        str = endUnit;
                    }
                    
                    // NumberStyles.Any with the current culture accepts group separators and
                    // currency symbols; in an en-US culture "1,234.5 m" yields 1234.5.
                    if (System.Double.TryParse(str, System.Globalization.NumberStyles.Any, CultureInfo.CurrentCulture, out outDouble))
                    {
                        bConverted = true;
                    }
                }
            }

            return bConverted;
        }

        /// <summary>
        /// Ignores the success flag, so failure gives 0.
        /// </summary>
        private static double ChangeToDouble(object inObj)
        {
            double value = 0.0;
            ChangeToDouble(inObj, out value);
            return value;
        }
        
        /// <summary>
        /// A byte is returned as is; other values go through ChangeToDouble, are clamped to 0..255
        /// and rounded by Convert.ToByte. Unconvertible input stays 0.
        /// </summary>
        private static byte ChangeToByte(object inObj)
        {
            byte value = 0;

            if (inObj == null)
            {
                return value;
            }

            object valueObj = inObj;
            Array array = inObj as Array;
            if (array != null && array.Length > 0)
            {
                valueObj = array.GetValue(0);
            }

            if (valueObj is byte)
            {
                value = (byte)valueObj;
            }
            else
            {
                double doubleValue = 0.0;
                
                if (AFType.ChangeToDouble(valueObj, out doubleValue))
                {
                    // Clamping first keeps Convert.ToByte from throwing OverflowException, e.g.
                    // 300.7 becomes 255 and -4 becomes 0.
                    doubleValue = Math.Max(byte.MinValue, Math.Min(byte.MaxValue, doubleValue));
                    // Convert.ToByte rounds half to even, so 2.5 gives 2 and 3.5 gives 4.
                    value = Convert.ToByte(doubleValue);
                }
            }

            return value;
        }

        /// <summary>
        /// Same pattern as ChangeToByte with the Int16 range, e.g. 40000 clamps to 32767.
        /// </summary>
        private static short ChangeToShort(object inObj)
        {
            short value = 0;

            if (inObj == null)
            {
                return value;
            }

            object valueObj = inObj;
            Array array = inObj as Array;
            if (array != null && array.Length > 0)
            {
                valueObj = array.GetValue(0);
            }

            if (valueObj is short)
            {
                value = (short)valueObj;
            }
            else
            {
                double doubleValue = 0;
         
                if (AFType.ChangeToDouble(valueObj, out doubleValue))
                {
                    doubleValue = Math.Max(short.MinValue, Math.Min(short.MaxValue, doubleValue));
                    value = Convert.ToInt16(doubleValue);
                }
            }

            return value;
        }

        /// <summary>
        /// Same pattern with the Int32 range; unconvertible input gives 0.
        /// </summary>
        private static int ChangeToInt(object inObj)
        {
            int value = 0;

            if (inObj == null)
            {
                return value;
            }

            object valueObj = inObj;
            Array array = inObj as Array;
            if (array != null && array.Length > 0)
            {
                valueObj = array.GetValue(0);
            }

            if (valueObj is int)
            {
                value = (int)valueObj;
            }
            else
            {
                double doubleValue = 0.0;

                if (AFType.ChangeToDouble(valueObj, out doubleValue))
                {
                    doubleValue = Math.Max(int.MinValue, Math.Min(int.MaxValue, doubleValue));
                    value = Convert.ToInt32(doubleValue);
                }
            }

            return value;
        }

        /// <summary>
        /// Longs pass through, and strings are parsed directly as Int64 so that large values keep
        /// full precision. Other values go through ChangeToDouble with explicit saturation.
        /// </summary>
        private static long ChangeToInt64(object inObj)
        {
            long value = 0;

            if (inObj == null)
            {
                return value;
            }

            object valueObj = inObj;
            Array array = inObj as Array;
            if (array != null && array.Length > 0)
            {
                valueObj = array.GetValue(0);
            }

            if (valueObj is long)
            {
                value = (long)valueObj;
            }
            else if (valueObj is string)
            {
                string str = valueObj as string;

                // When the parse fails, TryParse leaves 0 in value before the fallback below runs.
                if (!string.IsNullOrEmpty(str) && !long.TryParse(str, System.Globalization.NumberStyles.Number, CultureInfo.CurrentCulture.NumberFormat, out value))
                {
                    // Text made only of digits and a minus sign that still fails is treated as
                    // overflow and saturates: a leading '-' gives long.MinValue and anything else
                    // gives long.MaxValue, e.g. twenty nines give long.MaxValue.
                    if (str.StartsWith("-", StringComparison.OrdinalIgnoreCase))
                    {
                        value = long.MinValue;
                    }
                    else
                    {
                        value = long.MaxValue;
                    }

                    // Any other character, as in "12abc", turns the failure into 0.
                    foreach (char c in str)
                    {
                        if (!char.IsDigit(c) && c!= '-')
                        {
                            value = 0;
                            break;
                        }
                    }
                }
            }
            else
            {
                double doubleValue = 0.0;
                
                if (AFType.ChangeToDouble(valueObj, out doubleValue))
                {
                    // (double)Int64.MaxValue rounds up to 2^63, one past the range, so these
                    // comparisons saturate before Convert.ToInt64 could throw.
                    if (doubleValue >= Int64.MaxValue)
                    {
                        value = Int64.MaxValue;
                    }
                    else if (doubleValue <= Int64.MinValue)
                    {
                        value = Int64.MinValue;
                    }
                    else
                    {
                        value = Convert.ToInt64(doubleValue);
                    }
                }
            }

            return value;
        }

        /// <summary>
        /// Guids pass through; other input goes to the Guid TypeConverter, and empty strings give
        /// Guid.Empty. ConvertFrom can throw for text that is not a GUID. That exception is not
        /// caught here, so TryChangeType's catch blocks supply the default instead.
        /// </summary>
        private static Guid ChangeToGuid(object inObj)
        {
            Guid value = Guid.Empty;

            if (inObj == null)
            {
                return value;
            }

            object valueObj = inObj;
            Array array = inObj as Array;
            if (array != null && array.Length > 0)
            {
                valueObj = array.GetValue(0);
            }

            if (valueObj is Guid)
            {
                value = (Guid)valueObj;
            }
            else
            {
                TypeConverter converter = System.ComponentModel.TypeDescriptor.GetConverter(typeof(System.Guid));
                if (converter != null)
                {
                    if (inObj is string && string.IsNullOrEmpty(inObj as string))
                    {
                        return Guid.Empty;
                    }

                    Object guidValue = converter.ConvertFrom(inObj);
                    
                    if (guidValue is Guid)
                    {
                        value = (Guid)guidValue;
                    }
                }
            }

            return value;
        }

        /// <summary>
        /// Same pattern with the float range; values beyond it become float.MaxValue or
        /// float.MinValue rather than infinity.
        /// </summary>
        private static float ChangeToSingle(object inObj)
        {
            float value = 0.0f;

            if (inObj == null)
            {
                return value;
            }

            object valueObj = inObj;
            Array array = inObj as Array;
            if (array != null && array.Length > 0)
            {
                valueObj = array.GetValue(0);
            }
            
            if (valueObj is float)
            {
                value = (float)valueObj;
            }
            else
            {
                double doubleValue = 0.0;
                
                if (AFType.ChangeToDouble(valueObj, out doubleValue))
                {
                    doubleValue = Math.Max(float.MinValue, Math.Min(float.MaxValue, doubleValue));
                    value = Convert.ToSingle(doubleValue);
                }
            }

            return value;
        }

        /// <summary>
        /// Null gives the current time, and a DateTime is returned unchanged. Other values are read
        /// by AFTime with AFTime.MinValue as the second argument. The local time is returned when
        /// it is after the UTC time of AFTime.MinValue, otherwise that UTC minimum.
        /// </summary>
        private static DateTime ChangeToDateTime(object inObj)
        {
            if (inObj == null)
            {
                return DateTime.Now;
            }

            object valueObj = inObj;
            Array array = inObj as Array;
            if (array != null && array.Length > 0)
            {
                valueObj = array.GetValue(0);
            }

            if (valueObj is System.DateTime)
            {
                return (System.DateTime)valueObj;
            }

            AFTime aftime = new AFTime(valueObj, OSIsoft.AF.Time.AFTime.MinValue);
            AFTime minimumTime = OSIsoft.AF.Time.AFTime.MinValue;

            if (minimumTime.UtcTime < aftime.LocalTime)
            {
                return aftime.LocalTime;
            }

            minimumTime = OSIsoft.AF.Time.AFTime.MinValue;
            return minimumTime.UtcTime;
        }

        /// <summary>
        /// Arrays are concatenated with no separator, so {1, 2, 3} becomes "123"; DateTimes use
        /// AFHelper's millisecond time string, and other values use Convert.ToString with the
        /// current culture. Null gives null, and any exception, such as a null array element, gives
        /// an empty string.
        /// </summary>
        private static string ChangeToString(object inObj)
        {
            if (inObj == null)
            {
                return null;
            }

            string value = string.Empty;

            try
            {
                Array array = inObj as Array;
                if (array != null)
                {
                    StringBuilder builder = new StringBuilder();

                    for (int i = 0; i < array.Length; ++i)
                    {
                        builder.AppendFormat("{0}", array.GetValue(i).ToString());
                    }
                    
                    value = builder.ToString();
                }
                else if (inObj is DateTime)
                {
                    value = AFHelper.GetTimeStringWithMilliseconds((DateTime)inObj, false);
                }
                else
                {
                    value = Convert.ToString(inObj, CultureInfo.CurrentCulture);
                }
            }
            catch
            {
            }

            return value;
        }

        /// <summary>
        /// Each TryParse helper seeds result with the type default and returns the framework
        /// TryParse outcome, which also leaves the default in result on failure.
        /// </summary>
        private static bool TryParseBoolean(string str, out bool result)
        {
            result = (bool)GetDefaultObject(typeof(bool));
            return System.Boolean.TryParse(str, out result);
        }

        private static bool TryParseByte(string str, out byte result)
        {
            result = (byte)GetDefaultObject(typeof(byte));
            return System.Byte.TryParse(str, out result);
        }

        /// <summary>
        /// Like the others, but a failed parse with useTodayForDefaultTime puts midnight today in
        /// result while still returning false.
        /// </summary>
        private static bool TryParseDateTime(string str, out DateTime result, bool useTodayForDefaultTime)
        {
            result = (DateTime)GetDefaultObject(typeof(System.DateTime));
            bool dateTimeParsed = System.DateTime.TryParse(str, out result);

            if (!dateTimeParsed && useTodayForDefaultTime)
            {
                result = AFType.GetToday(false);
            }

            return dateTimeParsed;
        }

        private static bool TryParseShort(string str, out short result)
        {
            result = (short)GetDefaultObject(typeof(short));
            return System.Int16.TryParse(str, out result);
        }

        private static bool TryParseInt(string str, out int result)
        {
            result = (int)GetDefaultObject(typeof(int));
            return System.Int32.TryParse(str, out result);
        }

        private static bool TryParseInt64(string str, out long result)
        {
            result = (long)GetDefaultObject(typeof(long));
            return System.Int64.TryParse(str, out result);
        }

        /// <summary>
        /// Null or empty text counts as success with Guid.Empty. Malformed text makes the Guid
        /// constructor throw, which is caught and reported as false with Guid.Empty left in result.
        /// </summary>
        private static bool TryParseGuid(string str, out System.Guid result)
        {
            result = (System.Guid)GetDefaultObject(typeof(System.Guid));
            bool success = false;
            try
            {
                if (!string.IsNullOrEmpty(str))
                {
                    result = new Guid(str);
                }
                else
                {
                    result = System.Guid.Empty;
                }

                success = true;
            }
            catch
            {
            }

            return success;
        }

        private static bool TryParseSingle(string str, out float result)
        {
            result = (float)GetDefaultObject(typeof(float));
            return System.Single.TryParse(str, out result);
        }

        private static bool TryParseDouble(string str, out double result)
        {
            result = (double)GetDefaultObject(typeof(double));
            return System.Double.TryParse(str, out result);
        }

        public static bool TryParse(string str, System.Type newType, out object outObject)
        {
            return TryParse(str, newType, out outObject, false);
        }

        /// <summary>
        /// A null target type fails, and string targets return the text unchanged, null included,
        /// as success. Otherwise null text fails with a null result, and supported types are parsed
        /// with the helpers above; unlisted types fail with a null result. On failure outObject
        /// still holds the type default, e.g. 0 for "abc" as int.
        /// </summary>
        internal static bool TryParse(string str, System.Type newType, out object outObject, bool useTodayForDefaultTime)
        {
            bool success = false;

            outObject = null;

            if (newType == null)
            {
                return success;
            }

            if (newType == typeof(string))
            {
                outObject = str;
                return true;
            }

            if (str != null)
            {
                if (newType == typeof(bool))
                {
                    bool value = false;
                    success = TryParseBoolean(str, out value);
                    outObject = value;
                }
                else if (newType == typeof(byte))
                {
                    byte value = 0;
                    success = TryParseByte(str, out value);
                    outObject = value;
                }
                else if (newType == typeof(DateTime))
                {
                    // Empty text with useTodayForDefaultTime yields today, but success stays
                    // false.
                    if (useTodayForDefaultTime && string.IsNullOrEmpty(str))
                    {
                        outObject = AFType.GetToday(false);
                    }
                    else
                    {
                        DateTime value = DateTime.MinValue;

                        if (useTodayForDefaultTime)
                        {
                            value = AFType.GetToday(false);
                        }

                        success = TryParseDateTime(str, out value, useTodayForDefaultTime);
                        outObject = value;
                    }
                }
                else if (newType == typeof(short))
                {
                    short value = 0;
                    success = TryParseShort(str, out value);
                    outObject = value;
                }
                else if (newType == typeof(int))
                {
                    int value = 0;
                    success = TryParseInt(str, out value);
                    outObject = value;
                }
                else if (newType == typeof(long))
                {
                    long value = 0;
                    success = TryParseInt64(str, out value);
                    outObject = value;
                }
                else if (newType == typeof(System.Guid))
                {
                    System.Guid value = System.Guid.Empty;
                    success = TryParseGuid(str, out value);
                    outObject = value;
                }
                else if (newType == typeof(float))
                {
                    float value = 0;
                    success = TryParseSingle(str, out value);
                    outObject = value;
                }
                else if (newType == typeof(double))
                {
                    double value = 0;
                    success = TryParseDouble(str, out value);
                    outObject = value;
                }
            }

            return success;
        }

        /// <summary>
        /// True for non-empty text made of digits with an optional leading '-' and '+' signs in any
        /// position: "-12" and "1+2" pass, while "1-2", "1.5" and " 1" fail.
        /// </summary>
        public static bool HasNumericFormat(string str)
        {
            if (String.IsNullOrEmpty(str))
            {
                return false;
            }

            for (int i = 0; i < str.Length; ++i)
            {
                if (!Char.IsDigit(str[i]) &&
                      (i != 0 || str[i] != '-') &&
                      str[i] != '+')
                {
                    return false;
                }
            }
            
            return true;
        }

        /// <summary>
        /// Converts one value to a supported type through the ChangeTo helpers, which use the first
        /// element of arrays. Types accepted by AFValueTypedCell.StringConvertibleType go through
        /// that class using the value's text. Null input, a null target or any other target type
        /// gives null, and exceptions from the helpers, e.g. for a bad GUID, propagate.
        /// </summary>
        public static object ChangeSingletonType(object inObj, System.Type newType)
        {
            if (newType == null)
            {
                return null;
            }

            object outObj = null;

            if (inObj != null)
            {
                if (newType == typeof(bool))
                {
                    outObj = AFType.ChangeToBoolean(inObj);
                }
                else if (newType == typeof(byte))
                {
                    outObj = AFType.ChangeToByte(inObj);
                }
                else if (newType == typeof(System.DateTime))
                {
                    outObj = AFType.ChangeToDateTime(inObj);
                }
                else if (newType == typeof(short))
                {
                    outObj = AFType.ChangeToShort(inObj);
                }
                else if (newType == typeof(int))
                {
                    outObj = AFType.ChangeToInt(inObj);
                }
                else if (newType == typeof(long))
                {
                    outObj = AFType.ChangeToInt64(inObj);
                }
                else if (newType == typeof(System.Guid))
                {
                    outObj = AFType.ChangeToGuid(inObj);
                }
                else if (newType == typeof(float))
                {
                    outObj = AFType.ChangeToSingle(inObj);
                }
                else if (newType == typeof(double))
                {
                    outObj = AFType.ChangeToDouble(inObj);
                }
                else if (newType == typeof(string))
                {
                    outObj = AFType.ChangeToString(inObj);
                }
                else if (AFValueTypedCell.StringConvertibleType(newType))
                {
                    outObj = AFValueTypedCell.GetConvertibleObject(inObj.ToString(), newType);
                    if (outObj == null)
                    {
                        outObj = AFType.GetDefaultObject(newType);
                        // A default that is an empty string, as GetDefaultObject returns when
                        // Activator fails, is reported as null.
                        if (outObj is string && string.IsNullOrEmpty(outObj as string))
                        {
                            outObj = null;
                        }
                    }
                }
            }

            return outObj;
        }

        /// <summary>
        /// Default value per type: false, zero, DateTime.MinValue, Guid.Empty or the empty string.
        /// Array types with a primitive or string element get a one-element array of that default,
        /// e.g. int[] gives {0}. Other arrays and unlisted types give null.
        /// </summary>
        public static object GetDefaultObject(System.Type newType)
        {
            if (newType == null)
            {
                return null;
            }

            object outObject = null;

            if (newType.IsArray)
            {
                System.Type elementType = newType.GetElementType();

                if (elementType.IsPrimitive || elementType == typeof(string))
                {
                    ArrayList list = new ArrayList();
                    list.Add(AFType.GetDefaultObject(elementType));

                    // ToArray(elementType) produces a typed array such as int[] rather than
                    // object[].
                    outObject = list.ToArray(elementType);
                }
            }
            else if (newType == typeof(bool))
            {
                outObject = false;
            }
            else if (newType == typeof(byte))
            {
                outObject = (byte)0;
            }
            else if (newType == typeof(DateTime))
            {
                // new DateTime() equals DateTime.MinValue.
                outObject = new DateTime();
            }
            else if (newType == typeof(short))
            {
                outObject = (short)0;
            }
            else if (newType == typeof(int))
            {
                outObject = (int)0;
            }
            else if (newType == typeof(long))
            {
                outObject = (long)0;
            }
            else if (newType == typeof(System.Guid))
            {
                outObject = Guid.Empty;
            }
            else if (newType == typeof(float))
            {
                outObject = 0.0f;
            }
            else if (newType == typeof(double))
            {
                outObject = 0.0;
            }
            else if (newType == typeof(string))
            {
                outObject = string.Empty;
            }
            else if (AFValueTypedCell.StringConvertibleType(newType))
            {
                try
                {
                     // A type that cannot be created this way, such as one without a parameterless
                     // constructor, falls back to the empty string.
                     outObject = Activator.CreateInstance(newType);
                }
                catch
                {
                    outObject = string.Empty;
                }
            }
            

            return outObject;
        }

        /// <summary>
        /// Allocates a zeroed typed array for the supported types plus AFEnumerationValue; other
        /// types give null. DateTime arrays are filled with midnight today when requested, and a
        /// negative count makes the allocation throw OverflowException.
        /// </summary>
        internal static Array GetTypeArray(System.Type newType, int count, bool useTodayForDefaultTime)
        {
            Array array = null;

            if (newType == null)
            {
                return array;
            }

            if (newType == typeof(bool))
            {
                array = new System.Boolean[count];
            }
            else if (newType == typeof(byte))
            {
                array = new System.Byte[count];
            }
            else if (newType == typeof(System.DateTime))
            {
                array = new System.DateTime[count];

                if (useTodayForDefaultTime)
                {
                    DateTime today = AFType.GetToday(false);

                    for (int i = 0; i < count; ++i)
                    {
                         array.SetValue(today, i);
                    }
                }
            }
            else if (newType == typeof(short))
            {
                array = new System.Int16[count];
            }
            else if (newType == typeof(int))
            {
                array = new System.Int32[count];
            }
            else if (newType == typeof(long))
            {
                array = new System.Int64[count];
            }
            else if (newType == typeof(System.Guid))
            {
                array = new System.Guid[count];
            }
            else if (newType == typeof(float))
            {
                array = new System.Single[count];
            }
            else if (newType == typeof(double))
            {
                array = new System.Double[count];
            }
            else if (newType == typeof(string))
            {
                array = new System.String[count];
            }
            else if (newType == typeof(AFEnumerationValue))
            {
                array = new AFEnumerationValue[count];
            }

            return array;
        }

        public static Array GetTypeArray(System.Type newType, int count)
        {
            return AFType.GetTypeArray(newType, count, false);
        }

        /// <summary>
        /// Without bToArray this is ChangeSingletonType. With it the result is a typed array from
        /// GetTypeArray: arrays convert element by element, and a scalar becomes a one-element
        /// array. For example an int[] {1, 2} to double gives double[] {1.0, 2.0}, and "5" to int
        /// gives int[] {5}. Unsupported targets give null, and converter exceptions are not caught.
        /// </summary>
        public static object ChangeType(object inObj, System.Type newType, bool bToArray)
        {
            if (newType == null)
            {
                return null;
            }

            object outObj = null;

            if (inObj != null)
            {
                if (!bToArray)
                {
                    outObj = AFType.ChangeSingletonType(inObj, newType);
                }
                else
                {
                    System.Type inType = inObj.GetType();
                    Array outArray = null;
                    
                    if (inType.IsArray)
                    {
                        Array inArray = inObj as Array;
                        outArray = AFType.GetTypeArray(newType, inArray.Length);

                        if (outArray != null)
                        {
                            for (int i = 0; i < inArray.Length; ++i)
                            {
                                object value = inArray.GetValue(i);
                                outArray.SetValue(AFType.ChangeSingletonType(value, newType), i); 
                            }
                        }
                    }
                    else
                    {
                        outArray = AFType.GetTypeArray(newType, 1);

                        if (outArray != null)
                        {
                            outArray.SetValue(AFType.ChangeSingletonType(inObj, newType), 0);
                        }
                    }

                    outObj = outArray;
                }
            }

            return outObj;
        }

        /// <summary>
        /// Exception-tolerant counterpart of ChangeType(object, Type, bool), without today as the
        /// default time.
        /// </summary>
        public static object TryChangeType(object inObj, System.Type newType, bool bToArray)
        {
            return AFType.TryChangeType(inObj, newType, bToArray, false);
        }

        /// <summary>
        /// Like ChangeType, but string inputs go through TryParse, and any exception yields
        /// GetDefaultObject(newType) for that value or element. The parse outcome is ignored, so
        /// "abc" as int gives 0 and an unsupported target gives null. A scalar wrapped into an
        /// array skips TryParse and uses ChangeSingletonType.
        /// </summary>
        internal static object TryChangeType(object inObj, System.Type newType, bool bToArray, bool useTodayForDefaultTime)
        {
            if (newType == null)
            {
                return null;
            }

            object outObj = null;

            if (inObj != null)
            {
                if (!bToArray)
                {
                    try
                    {
                        if (inObj is string)
                        {
                            object tmpObj = null;
                            AFType.TryParse(inObj as string, newType, out tmpObj, useTodayForDefaultTime);
                            outObj = tmpObj;
                        }
                        else
                        {
                            outObj = AFType.ChangeSingletonType(inObj, newType);
                        }
                    }
                    catch
                    {
                        outObj = AFType.GetDefaultObject(newType);
                    }
                }
                else
                {
                    System.Type inType = inObj.GetType();
                    Array outArray = null;

                    if (inType.IsArray)
                    {
                        Array inArray = inObj as Array;
                        outArray = AFType.GetTypeArray(newType, inArray.Length);

                        if (outArray != null)
                        {
                            for (int i = 0; i < inArray.Length; ++i)
                            {
                                try
                                {
                                    object value = inArray.GetValue(i);
                                    // Each element is handled separately, so one bad element
                                    // becomes a default while the rest still convert.
                                    if (value is string)
                                    {
                                        object tmpObj = null;
                                        AFType.TryParse(value as string, newType, out tmpObj, useTodayForDefaultTime);
                                        outArray.SetValue(tmpObj, i); 
                                    }
                                    else
                                    {
                                        outArray.SetValue(AFType.ChangeSingletonType(value, newType), i); 
                                    }
                                }
                                catch
                                {
                                    outArray.SetValue(AFType.GetDefaultObject(newType), i);
                                }
                            }
                        }
                    }
                    else
                    {
                        outArray = AFType.GetTypeArray(newType, 1);

                        if (outArray != null)
                        {
                            try
                            {
                                outArray.SetValue(AFType.ChangeSingletonType(inObj, newType), 0);
                            }
                            catch
                            {
                                outArray.SetValue(AFType.GetDefaultObject(newType), 0);
                            }
                        }
                    }

                    outObj = outArray;
                }
            }

            return outObj;
        }

        /// <summary>
        /// Label for the given element type with the array suffix, e.g. an int[] value with
        /// typeof(int) gives the Int32 label plus the suffix; non-arrays give null.
        /// </summary>
        public static string GetArrayText(object inObj, Type underlyingArrayType)
        {
            string value = null;

            if (inObj is Array)
            {
                AFType afType = new AFType(inObj);
                value = afType.ToString(underlyingArrayType);
            }

            return value;
        }

        /// <summary>
        /// Null falls back to int; otherwise this is the base type, which is the element type for
        /// arrays.
        /// </summary>
        public static System.Type GetNativeType(AFType type)
        {
            if (type == null)
            {
                return typeof(int);
            }

            return type.BaseType;
        }

        /// <summary>
        /// Runtime type of the value, or object for null.
        /// </summary>
        public static System.Type GetVarType(object obj)
        {
            if (obj == null)
            {
                return typeof(object);
            }

            return obj.GetType();
        }

        /// <summary>
        /// Uses the Anything label for null, object and DBNull.
        /// </summary>
        public static string GetTypeString(System.Type type)
        {
            return AFType.GetTypeString(type, true);
        }

        /// <summary>
        /// True for byte, short, int, long, uint, ulong, float, double and decimal; other types,
        /// including sbyte, ushort and null, give false.
        /// </summary>
        public static bool IsNumericType(Type type)
        {
            return (type != null && type.IsValueType && (
                            type == typeof(byte) ||
                            type == typeof(short) ||
                            type == typeof(int) ||
                            type == typeof(long) ||
                            type == typeof(short) ||
                            type == typeof(uint) ||
                            type == typeof(ulong) ||
                            type == typeof(float) ||
                            type == typeof(double) ||
                            type == typeof(decimal))
                        );
        }

        public static bool IsSignedIntegerType(Type type)
        {
            return (type != null && type.IsValueType && (
                            type == typeof(byte) ||
                            type == typeof(short) ||
                            type == typeof(int) ||
                            type == typeof(long)));
        }

        /// <summary>
        /// Localized label for a type. Known scalars, string, AFFile and DataTable have fixed
        /// resource labels, and the Missing sentinel is Null. Null, DBNull and object use Anything
        /// when the flag is set, and otherwise Null, Null and Object. Other types drop a leading
        /// "AF" and look up an IDENTITY_ resource, falling back to the bare name, so AFElement
        /// looks up IDENTITY_Element.
        /// </summary>
        public static string GetTypeString(System.Type type, bool bSubstituteAnythingForType)
        {
            string typeString = string.Empty;

            if (type == null)
            {
                if (bSubstituteAnythingForType)
                {
                    typeString = Properties.Resources.TYPE_Anything;
                }
                else
                {
                    typeString = Properties.Resources.TYPE_Null;
                }
                
                return typeString;
            }

            if (type == typeof(bool))
            {
                typeString = Properties.Resources.LABEL_Boolean;
            }
            else if (type == typeof(byte))
            {
                typeString = Properties.Resources.LABEL_Byte;
            }
            else if (type == typeof(System.DateTime))
            {
                typeString = Properties.Resources.LABEL_DateTime;
            }
            else if (type == typeof(short))
            {
                typeString = Properties.Resources.LABEL_Int16;
            }
            else if (type == typeof(int))
            {
                typeString = Properties.Resources.LABEL_Int32;
            }
            else if (type == typeof(long))
            {
                typeString = Properties.Resources.LABEL_Int64;
            }
            else if (type == typeof(System.Guid))
            {
                typeString = Properties.Resources.LABEL_Guid;
            }
            else if (type == typeof(float))
            {
                typeString = Properties.Resources.LABEL_Single;
            }
            else if (type == typeof(double))
            {
                typeString = Properties.Resources.LABEL_Double;
            }
            else if (type == typeof(string))
            {
                typeString = Properties.Resources.LABEL_String;
            }
            else if (type == System.Type.Missing.GetType())
            {
                typeString = Properties.Resources.TYPE_Null;
            }
            else if (type == typeof(System.DBNull))
            {
                if (bSubstituteAnythingForType)
                {
                    typeString = Properties.Resources.TYPE_Anything;
                }
                else
                {
                    typeString = Properties.Resources.TYPE_Null;
                }
               
            }
            else if (type == typeof(object))
            {
                if (bSubstituteAnythingForType)
                {
                    typeString = Properties.Resources.TYPE_Anything;
                }
                else
                {
                    typeString = Properties.Resources.TYPE_Object;
                }
            }
            else if (type == typeof(AFFile))
            {
                typeString = Properties.Resources.LABEL_AFFile;
            }
            else if (type == typeof(System.Data.DataTable))
            {
                typeString = Properties.Resources.LABEL_DataTable;
            }
            else
            {
                string typeName = type.Name;

                // The length check keeps a name that is exactly "AF" intact instead of emptying
                // it.
                if (typeName.StartsWith("AF", StringComparison.OrdinalIgnoreCase) && typeName.Length > 2)
                {
                    typeName = typeName.Substring(2);
                }


                string resourceKey = "IDENTITY_" + typeName;
                // A resource that does not exist returns null, so the bare type name is used.
                string itemResource = Properties.Resources.ResourceManager.GetString(resourceKey);

                if (!string.IsNullOrEmpty(itemResource))
                {
                    typeString = itemResource;
                }
                else
                {
                    typeString = typeName;
                }
            }

            // Keeps only the text after the last dot, e.g. "a.b" becomes "b"; a dot at position 0
            // is left alone.
            int pos = typeString.LastIndexOf('.');
            if (pos > 0)
            {
                typeString = typeString.Substring(pos + 1, typeString.Length - pos - 1);
            }
            
            return typeString;
        }
        
        /// <summary>
        /// Menu text for a type: resource strings for the scalar, string, AFAttribute, AFElement
        /// and AFFile types, matched on BaseType, so arrays get their element's label without a
        /// suffix. Enumeration values and System.Enum use ToString, which shows the saved set.
        /// DBNull and object choose Anything or Object from UseAnythingForObject. Other types fall
        /// back to ToString, and null gives an empty string.
        /// </summary>
        internal static string GetMenuItemString(AFType aftype)
        {
            if (aftype == null)
            {
                return string.Empty;
            }

            if (aftype.BaseType == typeof(bool))
            {
                return Properties.Resources.MENU_TYPE_Boolean;
            }
            else if (aftype.BaseType == typeof(byte))
            {
                return Properties.Resources.MENU_TYPE_Byte;
            }
            else if (aftype.BaseType == typeof(System.DateTime))
            {
                return Properties.Resources.MENU_TYPE_DateTime;
            }
            else if (aftype.BaseType == typeof(double))
            {
                return Properties.Resources.MENU_TYPE_Double;
            }
            else if (aftype.BaseType == typeof(System.Guid))
            {
                return Properties.Resources.MENU_TYPE_Guid;
            }
            else if (aftype.BaseType == typeof(short))
            {
                return Properties.Resources.MENU_TYPE_Int16;
            }
            else if (aftype.BaseType == typeof(int))
            {
                return Properties.Resources.MENU_TYPE_Int32;
            }
            else if (aftype.BaseType == typeof(long))
            {
                return Properties.Resources.MENU_TYPE_Int64;
            }
            else if (aftype.BaseType == typeof(float))
            {
                return Properties.Resources.MENU_TYPE_Float;
            }
            else if (aftype.BaseType == typeof(string))
            {
                return Properties.Resources.MENU_TYPE_String;
            }
            else if (aftype.BaseType == typeof(AFAttribute))
            {
                return Properties.Resources.MENU_TYPE_AFAttribute;
            }
            else if (aftype.BaseType == typeof(AFElement))
            {
                return Properties.Resources.MENU_TYPE_AFElement;
            }
            else if (aftype.BaseType == typeof(AFFile))
            {
                return Properties.Resources.MENU_TYPE_AFFile;
            }
            else if (aftype.BaseType == typeof(AFEnumerationValue) || aftype.BaseType == typeof(System.Enum))
            {
                return aftype.ToString();
            }
            else if (aftype.BaseType == typeof(System.DBNull))
            {
                if (aftype.UseAnythingForObject)
                {
                    return Properties.Resources.MENU_TYPE_Anything;
                }
                else
                {
                    return Properties.Resources.MENU_TYPE_Object;
                }
            }
            else if (aftype.BaseType == typeof(object))
            {
                if (aftype.UseAnythingForObject)
                {
                    return Properties.Resources.MENU_TYPE_Anything;
                }
                else
                {
                    return Properties.Resources.MENU_TYPE_Object;
                }
            }
            
            return aftype.ToString();
        }
    }
}
