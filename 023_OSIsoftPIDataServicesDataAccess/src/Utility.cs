namespace OSIsoft.PIDataServices.DataAccess
{
	using System;
	using System.Collections.Generic;
	using System.Runtime.InteropServices;

	/// <summary>
	/// Contains helper functions.
	/// </summary>
	public static class Utility
	{
		/// <summary>
		/// Error code for no data.
		/// </summary>
		public const int NoDataErrorCode = 248;

		/// <summary>
		/// Error code for a calculation error.
		/// </summary>
		public const int CalculationErrorCode = 249;

		/// <summary>
		/// Error code to indicate system error.
		/// </summary>
		public const int ShutdownErrorCode = 254;

		#region Common queries that are used by multiple processing elements.

		#region Constants

		private const string AnnotatedAttr = "Annotated";
		private const string QuestionableAttr = "Questionable";
		private const string SubstitutedAttr = "Substituted";

		/// <summary>
		/// The epoch used for all seconds conversions in this class: midnight UTC on 1 January
		/// 1970.
		/// </summary>
		private static DateTime piTimeOffset =
			new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
		#endregion

		/// <summary>
		/// Groups queries by the string value of a property. Keys are compared
		/// case-insensitively and stored in lower case.
		/// </summary>
		/// <param name="queries">List of queries.</param>
		/// <param name="sortProperty">Sort property.</param>
		/// <param name="defaultValue">Default property value.</param>
		/// <returns>A dictionary of sorted queries.</returns>
		public static IDictionary<string, QuerySpecList> SortQueriesStringLowerCase(
			IList<QuerySpec> queries, int sortProperty, string defaultValue)
		{
			// Grouping keeps input order: each list holds its queries in the order they appear in
			// the input.
			IDictionary<string, QuerySpecList> list =
				new Dictionary<string, QuerySpecList>(StringComparer.OrdinalIgnoreCase);

			foreach (QuerySpec spec in queries)
			{
				Property property = spec.Properties[sortProperty];

				string strKey;
				if (property == null)
				{
					strKey = defaultValue;
				}
				else
				{
					// A null property falls back to defaultValue; a property whose Value is null
					// throws here. A null defaultValue throws on the dictionary lookup below.
					strKey = property.Value.ToString();
				}

				QuerySpecList q;
				if (!list.TryGetValue(strKey, out q))
				{
					q = new QuerySpecList();
					// Keys are stored lower-cased, but lookups ignore case either way, so two
					// values differing only in case share one group. The first value met decides
					// the stored key.
					list.Add(strKey.ToLower(), q);
				}

				q.Add(spec);
			}

			return list;
		}

		/// <summary>
		/// Groups queries by the string value of a property. Keys are compared
		/// case-sensitively and keep their case.
		/// </summary>
		/// <param name="queries">List of queries.</param>
		/// <param name="sortProperty">Sort property.</param>
		/// <param name="defaultValue">Default property value.</param>
		/// <returns>A dictionary of sorted queries.</returns>
		public static IDictionary<string, QuerySpecList> SortQueriesStringPreserveCase(
			IList<QuerySpec> queries, int sortProperty, string defaultValue)
		{
			IDictionary<string, QuerySpecList> list = 
				new Dictionary<string, QuerySpecList>(StringComparer.Ordinal);

			foreach (QuerySpec spec in queries)
			{
				Property property = spec.Properties[sortProperty];

				string strKey;
				if (property == null)
				{
					strKey = defaultValue;
				}
				else
				{
					strKey = property.Value.ToString();
				}

				QuerySpecList q;
				// Keys keep their exact case, so "Tag1" and "tag1" form separate groups.
				if (!list.TryGetValue(strKey, out q))
				{
					q = new QuerySpecList();
					list.Add(strKey, q);
				}

				q.Add(spec);
			}

			return list;
		}

		/// <summary>
		/// Fills in the error information.
		/// </summary>
		/// <param name="traceSet">Trace set.</param>
		/// <param name="e">Exception that was thrown.</param>
		public static void FillInErrorTraceSetData(TraceSet traceSet, Exception e)
		{
			// A COMException contributes its HRESULT as the error code; any other exception falls
			// back to ErrorCodes.General (1000).
			COMException com = e as COMException;
			if (com != null)
			{
				traceSet.Properties.Add(27, com.ErrorCode);
			}
			else
			{
				traceSet.Properties.Add(27, ErrorCodes.General);
			}

			// Property 27 holds the error code and 28 the message; 27 is also the column read by
			// the ErrorCode column in SetupTimeSeriesColumnInformation.
			traceSet.Properties.Add(28, e.Message);
		}

		/// <summary>
		/// Distributes an exception to a list of queries.
		/// </summary>
		/// <param name="queryList">List of queries.</param>
		/// <param name="e">Exception that was thrown.</param>
		public static void FillInErrorTraceSetData(QuerySpecList queryList, Exception e)
		{
			// The error properties are built once and merged into every query's trace set, so all
			// queries in the list report the same code and message.
			TraceSet ts = new TraceSet();
			FillInErrorTraceSetData(ts, e);

			foreach (QuerySpec qs in queryList)
			{
				// Queries without a trace set get a new one; existing trace sets keep their other
				// properties and only receive the merged error fields.
				if (qs.TraceSet == null)
				{
					qs.TraceSet = new TraceSet();
				}

				qs.TraceSet.Properties.Merge(ts.Properties);

				// The trace set name is the query name with ".Tag" appended, e.g. "Q1" becomes
				// "Q1.Tag".
				qs.TraceSet.Name = qs.Name + ".Tag";
				qs.TraceSet.QuerySpecName = qs.Name;
			}
		}

		/// <summary>
		/// Determines the data type based on an object.
		/// </summary>
		/// <param name="type">.NET type.</param>
		/// <returns>Data type.</returns>
		public static DataType GetBaselineDataType(Type type)
		{
			DataType data = DataType.None;

			if (type == typeof(DateTime) || type == typeof(DateTimeOffset))
			{
				data = DataType.Time;
			}
			else if (type == typeof(TimeSpan))
			{
				data = DataType.TimeSpan;
			}
			else if (type == typeof(string) || type == typeof(char))
			{
				data = DataType.String;
			}
			else if (type == typeof(float) || type == typeof(double))
			{
				data = DataType.Float;
			}
			else if (type == typeof(decimal) || type == typeof(Int64) || type == typeof(UInt32) || type == typeof(UInt64))
			{
				data = DataType.Decimal;
			}
			else if (type == typeof(short) || type == typeof(int) || type == typeof(ushort) || type == typeof(byte) || type == typeof(sbyte))
			{
				data = DataType.Integer;
			}
			else if (type == typeof(bool))
			{
				data = DataType.Bool;
			}
			else if (type == typeof(Guid))
			{
				data = DataType.Guid;
			}

			// Types not listed here, including null, return DataType.None.
			return data;
		}

		/// <summary>
		/// Converts to UTC seconds.
		/// </summary>
		/// <param name="time">Time to convert.</param>
		/// <returns>UTC seconds.</returns>
		public static double ToUtcSeconds(DateTime time)
		{
			// A time of 1970-01-02 00:00 UTC gives 86400. The time's Kind is not checked, so a
			// local time is treated as if it were UTC.
			return (time - piTimeOffset).TotalSeconds;
		}

		/// <summary>
		/// Converts to UTC time.
		/// </summary>
		/// <param name="utcTime">UTC seconds.</param>
		/// <returns>Time.</returns>
		public static DateTime ToUtcDateTime(double utcTime)
		{
			// The result is always UTC; for example 3600 gives 1970-01-01 01:00 UTC.
			return piTimeOffset.AddSeconds(utcTime);
		}

		/// <summary>
		/// Sets up the time series information for a result set.
		/// </summary>
		/// <param name="ts">TraceSet.</param>
		public static void SetupTimeSeriesColumnInformation(TraceSet ts)
		{
			// The four time-series columns are always added in this order: time, good flag, error
			// description, error code.
			ts.Columns.Add(
				new Column
				{
					Name = "Time",
					ColumnType = DataType.Time,
					PropertyColumn = PropertyType.TimeColumn,
					Category = ColumnCategory.Time
				});

			ts.Columns.Add(
				new Column
				{
					Name = "IsGood",
					ColumnType = DataType.Bool,
					PropertyColumn = PropertyType.IsGoodColumn,
					Category = ColumnCategory.Error
				});

			ts.Columns.Add(
				new Column
				{
					Name = "ErrorDescription",
					ColumnType = DataType.String,
					PropertyColumn = PropertyType.ErrorDescriptor,
					Category = ColumnCategory.Error
				});

			ts.Columns.Add(
				new Column
				{
					Name = "ErrorCode",
					ColumnType = DataType.Integer,
					PropertyColumn = PropertyType.ErrorCode,
					Category = ColumnCategory.Error
				});
		}

		/// <summary>
		/// Gets the number corresponding to the column data type.
		/// </summary>
		/// <param name="ptDataType">PI Data Type.</param>
		/// <returns>Column number.</returns>
		public static int GetColumnId(DataType ptDataType)
		{
			int propertyId;

			// These ids must match the PropertyColumn values chosen in SetupColumnInformation for
			// the same type; None, String and Blob all map to UserStringColumn.
			switch (ptDataType)
			{
				case DataType.Float:
				case DataType.Time:
				case DataType.TimeSpan:
					propertyId = PropertyType.UserFloatColumn;
					break;

				case DataType.Integer:
				case DataType.Digital:
				case DataType.Bool:
					propertyId = PropertyType.UserIntColumn;
					break;

				case DataType.Decimal:
					propertyId = PropertyType.UserDecimalColumn;
					break;

				case DataType.Guid:
					propertyId = PropertyType.UserGuidColumn;
					break;

				default:
					propertyId = PropertyType.UserStringColumn;
					break;
			}

			return propertyId;
		}

		/// <summary>
		/// Sets up the standard time series columns, including State Digital values.
		/// </summary>
		/// <param name="ptDataType">PI Data Type corresponding to the values</param>
		/// <param name="originalTypeName">The external source's type name corresponding to the .NET type.</param>
		/// <param name="includeAttributes">A value indicating if the value and error attributes should be added.</param>
		/// <param name="ts">TraceSet.</param>
		/// <param name="states">State Digital Digital State collection</param>
		/// <returns>Column number.</returns>
		public static int SetupColumnInformation(DataType ptDataType, string originalTypeName, bool includeAttributes, TraceSet ts, State[] states)
		{
			// The time and error columns are added first, so the value column always follows them.
			SetupTimeSeriesColumnInformation(ts);

			int propertyId;
			Column col = new Column();

			col.Name = "Value";
			col.Category = ColumnCategory.Value;
			col.Scale = ptDataType.Scalable();

			switch (ptDataType)
			{
				case DataType.Float:
				case DataType.Time:
				case DataType.TimeSpan:
					propertyId = PropertyType.UserFloatColumn;
					col.PropertyColumn = propertyId;
					col.ColumnType = ptDataType;
					col.OriginalType = originalTypeName;
					ts.Columns.Add(col);
					break;

				case DataType.Digital:
					propertyId = PropertyType.UserIntColumn;
					col.ColumnType = DataType.Digital;
					col.PropertyColumn = propertyId;
					ts.Columns.Add(col);
					// States are set after the column is added; the column is the same object, so
					// the value still reaches it.
					col.States = states;
					break;

				case DataType.Integer:
				case DataType.Bool:
					propertyId = PropertyType.UserIntColumn;
					col.PropertyColumn = propertyId;
					col.ColumnType = ptDataType;
					col.OriginalType = originalTypeName;
					ts.Columns.Add(col);
					break;

				case DataType.Guid:
					propertyId = PropertyType.UserGuidColumn;
					col.PropertyColumn = propertyId;
					col.ColumnType = DataType.Guid;
					ts.Columns.Add(col);
					break;

				case DataType.Decimal:
					propertyId = PropertyType.UserDecimalColumn;
					col.PropertyColumn = propertyId;
					col.ColumnType = DataType.Decimal;
					col.OriginalType = originalTypeName;
					ts.Columns.Add(col);
					break;

				case DataType.Blob:
					propertyId = PropertyType.UserStringColumn;
					col.PropertyColumn = propertyId;
					col.ColumnType = DataType.Blob;
					ts.Columns.Add(col);
					break;

				// String, None and any other type land here and are named "StringValue" instead of
				// "Value".
				default:
					propertyId = PropertyType.UserStringColumn;
					col.Name = "StringValue";
					col.ColumnType = DataType.String;
					col.PropertyColumn = PropertyType.UserStringColumn;
					ts.Columns.Add(col);
					break;
			}

			// Attribute columns use property ids Annotated, Questionable and Substituted and always
			// come after the value column.
			if (includeAttributes == true)
			{
				Column annotated = new Column();
				annotated.Name = AnnotatedAttr;
				annotated.ColumnType = DataType.Bool;
				annotated.PropertyColumn = PropertyType.Annotated;
				annotated.Category = ColumnCategory.Attribute;
				ts.Columns.Add(annotated);

				Column questionable = new Column();
				questionable.Name = QuestionableAttr;
				questionable.ColumnType = DataType.Bool;
				questionable.PropertyColumn = PropertyType.Questionable;
				questionable.Category = ColumnCategory.Attribute;
				ts.Columns.Add(questionable);

				Column substituted = new Column();
				substituted.Name = SubstitutedAttr;
				substituted.ColumnType = DataType.Bool;
				substituted.PropertyColumn = PropertyType.Substituted;
				substituted.Category = ColumnCategory.Attribute;
				ts.Columns.Add(substituted);
			}

			return propertyId;
		}
		#endregion
	}
}
