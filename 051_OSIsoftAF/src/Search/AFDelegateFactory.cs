/*
 * Builds, once per search, a compiled delegate that turns an array of raw field values into a new
 * T. CreateFactory reflects over T's public fields and then its public properties. It keeps each
 * member whose name, or ObjectFieldAttribute value, parses to exactly one valid object field for
 * the search, and appends to one shared ExpressionParameters an assignment that reads the next
 * array slot. Compile wraps those assignments in a try/catch expression, records the accepted
 * names in Fields and compiles the lambda. The array passed to CreateObject must follow the order
 * of Fields, because the slot index and the name are appended together.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Reflection;
using System.Linq.Expressions;
using System.Globalization;

using OSIsoft.AF.Diagnostics;
using OSIsoft.AF.Time;
using Res = OSIsoft.AF.Properties.Resources;

namespace OSIsoft.AF.Search
{
    class AFDelegateFactory<T>
    {
        /// <summary>
        /// Search field names in slot order, each followed by a space, for example "Name Value ".
        /// </summary>
        public string Fields { get; private set; }

        /// <summary>
        /// Holds the member names rather than the search field names, indexed by slot; it is used
        /// only to name the failing member in the conversion error.
        /// </summary>
        private List<string> _fieldList = new List<string>();

        /// <summary>
        /// Null until Compile runs, so CreateObject works only on instances returned by
        /// CreateFactory.
        /// </summary>
        private Func<object[], T> _factoryFunction;

        public static AFDelegateFactory<T> CreateFactory(AFSearch search)
        {
            ExpressionParameters exprParams = new ExpressionParameters();

            AFDelegateFactory<T> instance = new AFDelegateFactory<T>();
            // The constructor assignment must be the first expression in the block, so that every
            // later setter acts on a fresh instance.
            AddDefaultContructorExpression(exprParams);

            var fields = exprParams.NewItemType.GetFields();
            var properties = exprParams.NewItemType.GetProperties();

            bool supportsQueryFields = search.SupportsSearchObjectFields();

            // Fields are walked before properties, so they take the lower slot indexes.
            foreach (FieldInfo fldInfo in fields)
            {
                string fieldName;
                if(GetFieldName(search, supportsQueryFields, fldInfo.Name, fldInfo.GetCustomAttribute<AFSearch.ObjectFieldAttribute>(), out fieldName))
                    instance.AddFieldSetExpression(exprParams, fldInfo, fieldName);
            }

            foreach (PropertyInfo propInfo in properties)
            {
                string fieldName;
                if (GetFieldName(search, supportsQueryFields, propInfo.Name, propInfo.GetCustomAttribute<AFSearch.ObjectFieldAttribute>(), out fieldName))
                    instance.AddPropertySetExpression(exprParams, propInfo, fieldName);
            }

            instance.Compile(exprParams);

            return instance;
        }

        private static bool GetFieldName(AFSearch search, bool supportsQueryField, string defaultName, AFSearch.ObjectFieldAttribute objFieldAttr, out string fieldName)
        {
            // An attribute value overrides the member name.
            fieldName = objFieldAttr?.Value ?? defaultName;

            var parsedField = AFObjectFieldInfo.Parse(fieldName);
            // Rejects a name that fails to parse (null) or parses to more than one field, and a
            // name the search does not accept; rejected members take no slot.
            return parsedField?.Count == 1 && search.IsValidObjectField(parsedField[0], !supportsQueryField);
        }

        public T CreateObject(IList<object> fields)
        {
            // Extra entries beyond the slot count are ignored. A shorter list makes the array
            // access throw IndexOutOfRangeException, which the generated catch does not handle.
            object[] arr = new object[fields.Count];
            fields.CopyTo(arr, 0);

            return _factoryFunction(arr);
        }

        void Compile(ExpressionParameters exprParams)
        {
            // The item goes last, so the block's value is the built object.
            exprParams.FieldExpressions.Add(exprParams.NewItemParam);

            Fields = exprParams.FieldBuilder.ToString();

            // A constant array read at run time with the current FieldIdx, so the catch can report
            // which member's value failed.
            var fldArray = Expression.Constant(_fieldList.ToArray());
            var fldNameExpr = Expression.ArrayAccess(fldArray, exprParams.FieldIdxParam);
            var fldValueExpr = Expression.ArrayAccess(exprParams.ValuesParam, exprParams.FieldIdxParam);

            var normalBody = Expression.Block(exprParams.NewItemType, exprParams.FieldExpressions);
            // Rethrows as an InvalidCastException whose text is built from the offending value and
            // the member name. The trailing NewItemParam only gives this block type T, which must
            // match the try body.
            var exceptionBody = Expression.Block(
                exprParams.NewItemType,
                Expression.Throw(Expression.New(typeof(InvalidCastException).GetConstructor(new[] {typeof(string)}),
                    Expression.Call(typeof(string).GetMethod("Format", new[] {typeof(string), typeof(object), typeof(object)}),
                    Expression.Constant(Res.ERR_CANNOT_CONVERT_FIELD_VALUE, typeof(string)), fldValueExpr,
                    fldNameExpr))), exprParams.NewItemParam);

            // try..catch block for exception handling
            BlockExpression exprBody = Expression.Block(
                exprParams.NewItemType,
                new[] { exprParams.NewItemParam, exprParams.FieldIdxParam },
                Expression.TryCatch(normalBody, Expression.Catch(typeof(InvalidCastException), exceptionBody)));

            // The expression text is written out only when tracing is enabled, and the delegate is
            // compiled either way.
            if (AFETWTrace.IsCacheEnabled)
            {
                AFETWTraceBuffer buffer = new AFETWTraceBuffer();
                buffer.AppendLine("********** COMPILED SEARCH FIELDS: '{0}'", Fields);
                buffer.AppendLine("try {");
                WriteTraceBlockExpression(buffer, normalBody.Expressions);
                buffer.AppendLine("} catch (InvalidCastException) {");
                WriteTraceBlockExpression(buffer, exceptionBody.Expressions);
                buffer.AppendLine("}");
                buffer.AppendLine("**************************************");
                buffer.Flush();
            }

            _factoryFunction = Expression.Lambda<Func<object[], T>>(exprBody, exprParams.ValuesParam).Compile();
        }

        static void WriteTraceBlockExpression(AFETWTraceBuffer buffer, IList<Expression> exprList)
        {
            // Writes nothing for a null or empty list, so no indent is left unbalanced.
            if (exprList?.Count > 0)
            {
                buffer.Indent();
                foreach (Expression expr in exprList)
                    buffer.AppendLine(expr.ToString());
                buffer.Unindent();
            }
        }

        static void AddDefaultContructorExpression(ExpressionParameters exprParams)
        {
            // verify that the type has a default constructor
            ConstructorInfo ctorInfo = exprParams.NewItemType.GetConstructor(Type.EmptyTypes);
            // A type without a parameterless constructor fails at factory creation rather than on
            // the first row.
            if (ctorInfo == null)
                throw new InvalidCastException(AFSupport.FormatString(Res.ERR_DEFAULT_CTOR_NOT_FOUND, exprParams.NewItemType));

            exprParams.FieldExpressions.Add(Expression.Assign(exprParams.NewItemParam, Expression.New(ctorInfo)));
        }

        void AddFieldSetExpression(ExpressionParameters exprParams, FieldInfo info, string fieldName)
        {
            // Read-only fields, or a null info, are skipped and take no slot index.
            if (info?.IsInitOnly ?? true)
                return;

            AddSetExpression(exprParams, info.Name, fieldName, info.FieldType, e => Expression.Assign(Expression.Field(exprParams.NewItemParam, info), e));
        }

        void AddPropertySetExpression(ExpressionParameters exprParams, PropertyInfo info, string fieldName)
        {
            // Properties without a setter are skipped and take no slot index.
            if (info?.SetMethod == null)
                return;

            AddSetExpression(exprParams, info.Name, fieldName, info.PropertyType, e => Expression.Call(exprParams.NewItemParam, info.SetMethod, e));
        }

        void AddSetExpression(ExpressionParameters exprParams, string origFieldName, string fieldName, Type fieldType, Func<Expression, Expression> setterFactory)
        {
            // The index is post-incremented, so the first accepted member gets slot 0 and the next
            // gets 1. FieldIdxParam is set before the conversion so that the catch reports this
            // member if the conversion throws.
            var fldIndex = Expression.Constant(exprParams.FieldIdx++);
            exprParams.FieldExpressions.Add(Expression.Assign(exprParams.FieldIdxParam, fldIndex));

            // The slot index is baked in as a constant, and FieldIdxParam serves only for error
            // reporting.
            var valueExpr = GetValueExpression(fieldType, Expression.ArrayAccess(exprParams.ValuesParam, fldIndex));
            exprParams.FieldExpressions.Add(setterFactory(valueExpr));

            _fieldList.Add(origFieldName);
            exprParams.FieldBuilder.Append(fieldName);
            exprParams.FieldBuilder.Append(" ");
        }

        private class ExpressionParameters
        {
            public int FieldIdx { get; set; }
            public Type NewItemType { get; } = typeof(T); 
            public StringBuilder FieldBuilder { get; } = new StringBuilder();
            public List<Expression> FieldExpressions { get; } = new List<Expression>();

            public ParameterExpression NewItemParam { get; } = Expression.Parameter(typeof(T), "NewItem");
            public ParameterExpression ValuesParam { get; } = Expression.Parameter(typeof(object[]), "Values");
            public ParameterExpression FieldIdxParam { get; } = Expression.Parameter(typeof(int), "FieldIdx");
        }

        private static class Converters
        {
            // Converts a PI server timestamp to AFTime.
            public static AFTime ConvertToAFTime(object value)
            {
                // Any non-AFTime value goes to the AFTime constructor with the current culture.
                return (value is AFTime) ? (AFTime)value : new AFTime(value, CultureInfo.CurrentCulture);
            }

            // Converts to .NET DateTime. It either can be a .NET time or AF time, in which case, we return its UtcTime.
            public static DateTime ConvertToDateTime(object value)
            {
                // An AFTime yields its UtcTime and a DateTime passes through unchanged. Anything
                // else is first converted through AFTime and then yields UtcTime.
                return (value is AFTime) ? ((AFTime)value).UtcTime : (value is DateTime) ? (DateTime)value : new AFTime(value, CultureInfo.CurrentCulture).UtcTime;
            }

            // Converts to TimeSpan. Either .NET time, long or AFTimeSpan.
            public static TimeSpan ConvertToTimeSpan(object value)
            {
                // A long is taken as ticks, so 10,000,000 gives one second. Any other type yields
                // TimeSpan.MinValue instead of throwing.
                return (value is AFTimeSpan) ? ((AFTimeSpan)value).ToTimeSpan() : (value is TimeSpan) ? (TimeSpan)value : (value is long) ? new TimeSpan((long)value) : TimeSpan.MinValue;
            }

            /// <summary>
            /// Looked up by name, so renaming a converter method leaves this null.
            /// </summary>
            public static MethodInfo ConvertToAFTimeMethodInfo = typeof(Converters).GetMethod("ConvertToAFTime");
            public static MethodInfo ConvertToDateTimeMethodInfo = typeof(Converters).GetMethod("ConvertToDateTime");
            public static MethodInfo ConvertToTimeSpanMethodInfo = typeof(Converters).GetMethod("ConvertToTimeSpan");
        }


        static Expression GetValueExpression(Type destType, Expression valueParam)
        {
            // Object members get the raw value. The three time types go through Converters, and
            // every other type uses a plain cast or unbox. For example, a boxed int assigned to a
            // long property throws InvalidCastException, which the generated catch rewraps with
            // the member name.
            return (destType == typeof(Object)) ? valueParam
                 : (destType == typeof(AFTime)) ? Expression.Convert(valueParam, destType, Converters.ConvertToAFTimeMethodInfo)
                 : (destType == typeof(DateTime)) ? Expression.Convert(valueParam, destType, Converters.ConvertToDateTimeMethodInfo)
                 : (destType == typeof(TimeSpan)) ? Expression.Convert(valueParam, destType, Converters.ConvertToTimeSpanMethodInfo)
                 : Expression.Convert(valueParam, destType);
        }
    }
}
