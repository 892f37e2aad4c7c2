/*
 * Holds one filter condition on a PI point's end-of-stream value and tests an AFValue against it.
 * The constructor parses the text operand once into typed properties, chosen by the query type.
 * Evaluate then dispatches on that type and, for Value queries, on the value's TypeCode, to static
 * comparison helpers that share one operator switch. Static helpers convert between query names
 * and query types, map query types to RPC kinds, and group PIPointQuery lists by RPC kind. A
 * missing operand or a failed conversion mostly makes a comparison succeed only for NotEqual.
 */
using OSIsoft.AF.Asset;
using OSIsoft.AF.Diagnostics;
using OSIsoft.AF.Search;
using OSIsoft.AF.Time;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;

namespace OSIsoft.AF.PI
{
	/// <summary>
	/// Every property is get-only and set in the constructor, so an instance does not change after
	/// it is built.
	/// </summary>
	[Serializable]
	class PIPointQueryByValues
	{
		/// <summary>
		/// Query types outside the six handled cases leave every typed property at its default;
		/// Evaluate then passes every value for them.
		/// </summary>
		internal PIPointQueryByValues(PIPointValueQueryType queryType, AFSearchOperator searchOperator, string value)
		{
			this.ValueQueryType = queryType;
			this.Operator = searchOperator;
			switch (queryType)
			{
				case PIPointValueQueryType.EndOfStreamValue:
					// A Value query does not know the point's type until Evaluate, so the operand
					// is tried as each candidate type. Each failed conversion is logged and leaves
					// that nullable property null. For example, "12.5" fills Single and Double,
					// but Int32 and Int64 throw FormatException, so Integer and Long stay null.
					// Integer points then match only NotEqual.
					try
					{
						this.QueryValueSingle = Convert.ToSingle(value, CultureInfo.InvariantCulture);
					}
					catch (Exception ex)
					{
						if (AFETWTrace.IsErrorEnabled)
						{
							AFETWTrace.WriteError(ex);
						}
					}
					try
					{
						this.QueryValueDouble = Convert.ToDouble(value, CultureInfo.InvariantCulture);
					}
					catch (Exception ex)
					{
						if (AFETWTrace.IsErrorEnabled)
						{
							AFETWTrace.WriteError(ex);
						}
					}
					try
					{
						this.QueryValueInteger = Convert.ToInt32(value, CultureInfo.InvariantCulture);
					}
					catch (Exception ex)
					{
						if (AFETWTrace.IsErrorEnabled)
						{
							AFETWTrace.WriteError(ex);
						}
					}
					try
					{
						this.QueryValueLong = Convert.ToInt64(value, CultureInfo.InvariantCulture);
					}
					catch (Exception ex)
					{
						if (AFETWTrace.IsErrorEnabled)
						{
							AFETWTrace.WriteError(ex);
						}
					}
					try
					{
						this.QueryValueString = Convert.ToString(value, CultureInfo.InvariantCulture);
					}
					catch (Exception ex)
					{
						if (AFETWTrace.IsErrorEnabled)
						{
							AFETWTrace.WriteError(ex);
						}
					}
					try
					{
						this.QueryValueAFTime = AFTime.Parse(value, null);
					}
					catch (Exception ex)
					{
						if (AFETWTrace.IsErrorEnabled)
						{
							AFETWTrace.WriteError(ex);
						}
					}
					break;
				case PIPointValueQueryType.EndOfStreamTimeStamp:
					// These parses are not wrapped in try/catch, so any exception they throw
					// escapes the constructor instead of being logged.
					this.QueryTime = AFTime.Parse(value, null);
					break;
				case PIPointValueQueryType.EndOfStreamSubstituted:
					this.QueryStatusSubstituted = AFSupport.BoolParse(value);
					break;
				case PIPointValueQueryType.EndOfStreamQuestionable:
					this.QueryStatusQuestionable = AFSupport.BoolParse(value);
					break;
				case PIPointValueQueryType.EndOfStreamAnnotated:
					this.QueryStatusAnnotated = AFSupport.BoolParse(value);
					break;
				case PIPointValueQueryType.EndOfStreamIsGood:
					this.QueryStatusIsGood = AFSupport.BoolParse(value);
					break;
			}
		}
		/// <summary>
		/// Keys compare case-insensitively, so "timestamp" and "TimeStamp" both resolve to
		/// EndOfStreamTimeStamp. The reverse lookup returns the spellings stored here.
		/// </summary>
		static readonly Dictionary<string, PIPointValueQueryType> ValueQueryNameTypeMapping = new Dictionary<string, PIPointValueQueryType>(StringComparer.OrdinalIgnoreCase)
		{
			{
				"Value",
				PIPointValueQueryType.EndOfStreamValue
			},
			{
				"TimeStamp",
				PIPointValueQueryType.EndOfStreamTimeStamp
			},
			{
				"Substituted",
				PIPointValueQueryType.EndOfStreamSubstituted
			},
			{
				"Questionable",
				PIPointValueQueryType.EndOfStreamQuestionable
			},
			{
				"Annotated",
				PIPointValueQueryType.EndOfStreamAnnotated
			},
			{
				"IsGood",
				PIPointValueQueryType.EndOfStreamIsGood
			}
		};
		internal float? QueryValueSingle { get; }
		internal double? QueryValueDouble { get; }
		internal int? QueryValueInteger { get; }
		internal long? QueryValueLong { get; }
		internal string QueryValueString { get; }
		internal AFTime? QueryValueAFTime { get; }
		/// <summary>
		/// This is non-nullable, so it holds default(AFTime) for every query type except TimeStamp.
		/// </summary>
		internal AFTime QueryTime { get; }
		/// <summary>
		/// These four flags stay false unless their matching status query type was built.
		/// </summary>
		internal bool QueryStatusSubstituted { get; }
		internal bool QueryStatusQuestionable { get; }
		internal bool QueryStatusAnnotated { get; }
		internal bool QueryStatusIsGood { get; }
		internal PIPointValueQueryType ValueQueryType { get; }
		internal AFSearchOperator Operator { get; }
		/// <summary>
		/// Scans the mapping linearly. When no entry matches, for example None, FirstOrDefault
		/// yields a default pair whose Key is null, and that becomes an empty string.
		/// </summary>
		internal static string GetPIPointValueQueryName(PIPointValueQueryType queryType)
		{
			string queryName = (from m in PIPointQueryByValues.ValueQueryNameTypeMapping
			where m.Value == queryType
			select m).FirstOrDefault().Key;
			string result;
			if (queryName == null)
			{
				result = string.Empty;
			}
			else
			{
				result = queryName;
			}
			return result;
		}
		/// <summary>
		/// A null, empty or unknown name gives None instead of throwing, and Evaluate lets every
		/// value pass for None.
		/// </summary>
		internal static PIPointValueQueryType GetPIPointValueQueryType(string queryName)
		{
			PIPointValueQueryType result;
			if (string.IsNullOrEmpty(queryName))
			{
				result = PIPointValueQueryType.None;
			}
			else
			{
				PIPointValueQueryType piPointValueQueryType;
				if (PIPointQueryByValues.ValueQueryNameTypeMapping.TryGetValue(queryName, out piPointValueQueryType))
				{
					result = piPointValueQueryType;
				}
				else
				{
					result = PIPointValueQueryType.None;
				}
			}
			return result;
		}
		/// <summary>
		/// All six end-of-stream query types share one RPC kind; any other type maps to None.
		/// </summary>
		internal static PIPointValueQueryRPCType GetPIPointValueQueryRPCType(PIPointValueQueryType queryType)
		{
			PIPointValueQueryType piPointValueQueryType = queryType;
			switch (piPointValueQueryType)
			{
				case PIPointValueQueryType.EndOfStreamValue:
				case PIPointValueQueryType.EndOfStreamTimeStamp:
				case PIPointValueQueryType.EndOfStreamSubstituted:
				case PIPointValueQueryType.EndOfStreamQuestionable:
				case PIPointValueQueryType.EndOfStreamAnnotated:
				case PIPointValueQueryType.EndOfStreamIsGood:
					return PIPointValueQueryRPCType.EndOfStream;
				default:
					return PIPointValueQueryRPCType.None;
			}
		}
		/// <summary>
		/// Buckets queries by RPC kind and keeps input order within each bucket; queries of other
		/// types land under None. Empty input returns an empty dictionary, and a null list throws
		/// when enumerated.
		/// </summary>
		internal static Dictionary<PIPointValueQueryRPCType, List<PIPointQuery>> GroupValueQueryTypeByRPC(List<PIPointQuery> queryValue)
		{
			Dictionary<PIPointValueQueryRPCType, List<PIPointQuery>> dictionary = new Dictionary<PIPointValueQueryRPCType, List<PIPointQuery>>();
			foreach (PIPointQuery current in queryValue)
			{
				PIPointValueQueryRPCType pIPointValueQueryRPCType = PIPointQueryByValues.GetPIPointValueQueryRPCType(current.ValueQueryType);
				// The bucket list is created the first time its RPC kind is seen.
				if (!dictionary.ContainsKey(pIPointValueQueryRPCType))
				{
					dictionary[pIPointValueQueryRPCType] = new List<PIPointQuery>();
				}
				dictionary[pIPointValueQueryRPCType].Add(current);
			}
			return dictionary;
		}
		/// <summary>
		/// Status flags are compared as 0/1 longs. For example, a Questionable query built from
		/// "true" becomes filter 1, and EvaluateLong converts the value's Questionable flag to 1 or
		/// 0. The default branch lets any other query type match everything.
		/// </summary>
		internal bool Evaluate(AFValue value)
		{
			switch (this.ValueQueryType)
			{
				case PIPointValueQueryType.EndOfStreamValue:
					return this.EvaluateQueryValue(value);
				case PIPointValueQueryType.EndOfStreamTimeStamp:
					// The timestamp is boxed as AFTime, which EvaluateAFTime recognises and
					// converts to a long tick value.
					return PIPointQueryByValues.EvaluateAFTime(value.Timestamp, new AFTime?(this.QueryTime), this.Operator);
				case PIPointValueQueryType.EndOfStreamAnnotated:
					return PIPointQueryByValues.EvaluateLong(value.Annotated, new long?(Convert.ToInt64(this.QueryStatusAnnotated)), this.Operator);
				case PIPointValueQueryType.EndOfStreamQuestionable:
					return PIPointQueryByValues.EvaluateLong(value.Questionable, new long?(Convert.ToInt64(this.QueryStatusQuestionable)), this.Operator);
				case PIPointValueQueryType.EndOfStreamSubstituted:
					return PIPointQueryByValues.EvaluateLong(value.Substituted, new long?(Convert.ToInt64(this.QueryStatusSubstituted)), this.Operator);
				case PIPointValueQueryType.EndOfStreamIsGood:
					return PIPointQueryByValues.EvaluateLong(value.IsGood, new long?(Convert.ToInt64(this.QueryStatusIsGood)), this.Operator);
				default:
					return true;
			}
		}
		/// <summary>
		/// Picks the parsed operand that matches the stored value's TypeCode. Int16 is widened
		/// through ValueAsInt32. A Boolean value is compared with QueryValueLong, so operand "1"
		/// matches true. Operand "true" leaves QueryValueLong null, because Convert.ToInt64 rejects
		/// it in the constructor, and a non-null Boolean value then matches only NotEqual.
		/// </summary>
		private bool EvaluateQueryValue(AFValue value)
		{
			switch (value.ValueTypeCode)
			{
				case TypeCode.Int16:
				case TypeCode.Int32:
					return PIPointQueryByValues.EvaluateInteger(value.ValueAsInt32(), this.QueryValueInteger, this.Operator);
				case TypeCode.Int64:
					return PIPointQueryByValues.EvaluateLong(value.Value, this.QueryValueLong, this.Operator);
				case TypeCode.Single:
					return PIPointQueryByValues.EvaluateSingle(value.ValueAsSingle(), this.QueryValueSingle, this.Operator);
				case TypeCode.Double:
					return PIPointQueryByValues.EvaluateDouble(value.ValueAsDouble(), this.QueryValueDouble, this.Operator);
				case TypeCode.String:
					return PIPointQueryByValues.EvaluateString(value.Value, this.QueryValueString, this.Operator);
				case TypeCode.DateTime:
					return PIPointQueryByValues.EvaluateAFTime(value.Value, this.QueryValueAFTime, this.Operator);
				case TypeCode.Boolean:
					return PIPointQueryByValues.EvaluateLong(value.Value, this.QueryValueLong, this.Operator);
				// Remaining type codes go to EvaluateObject, which checks the runtime type; blob
				// handling is off on this path.
				default:
					return this.EvaluateObject(value.Value, this.Operator, false);
			}
		}
		/// <summary>
		/// A null filter means the operand did not parse as Int32, so only NotEqual succeeds. In is
		/// treated as equality with a single operand. Any operator not listed passes.
		/// </summary>
		static bool EvaluateInteger(int value, int? filterValue, AFSearchOperator searchOperator)
		{
			bool result;
			if (filterValue == null)
			{
				if (searchOperator == AFSearchOperator.NotEqual)
				{
					result = true;
				}
				else
				{
					result = false;
				}
			}
			else
			{
				AFSearchOperator afSearchOperator = searchOperator;
				switch (afSearchOperator)
				{
					case AFSearchOperator.Equal:
						result = (value == filterValue.Value);
						break;
					case AFSearchOperator.NotEqual:
						result = (value != filterValue.Value);
						break;
					case AFSearchOperator.LessThan:
						result = (value < filterValue.Value);
						break;
					case AFSearchOperator.GreaterThan:
						result = (value > filterValue.Value);
						break;
					case AFSearchOperator.LessThanOrEqual:
						result = (value <= filterValue.Value);
						break;
					case AFSearchOperator.GreaterThanOrEqual:
						result = (value >= filterValue.Value);
						break;
					case AFSearchOperator.In:
						result = (value == filterValue.Value);
						break;
					default:
						result = true;
						break;
				}
			}
			return result;
		}
		/// <summary>
		/// Equal, NotEqual and In go through AFSupport.DoubleCompare, while the ordering operators
		/// use plain double comparisons. A null filter matches only NotEqual.
		/// </summary>
		static bool EvaluateDouble(double value, double? filterValue, AFSearchOperator searchOperator)
		{
			bool result;
			if (filterValue == null)
			{
				if (searchOperator == AFSearchOperator.NotEqual)
				{
					result = true;
				}
				else
				{
					result = false;
				}
			}
			else
			{
				AFSearchOperator afSearchOperator = searchOperator;
				switch (afSearchOperator)
				{
					case AFSearchOperator.Equal:
						result = AFSupport.DoubleCompare(value, filterValue.Value);
						break;
					case AFSearchOperator.NotEqual:
						result = !AFSupport.DoubleCompare(value, filterValue.Value);
						break;
					case AFSearchOperator.LessThan:
						result = (value < filterValue.Value);
						break;
					case AFSearchOperator.GreaterThan:
						result = (value > filterValue.Value);
						break;
					case AFSearchOperator.LessThanOrEqual:
						result = (value <= filterValue.Value);
						break;
					case AFSearchOperator.GreaterThanOrEqual:
						result = (value >= filterValue.Value);
						break;
					case AFSearchOperator.In:
						result = AFSupport.DoubleCompare(value, filterValue.Value);
						break;
					default:
						result = true;
						break;
				}
			}
			return result;
		}
		/// <summary>
		/// Same rules as EvaluateDouble, but at single precision, with AFSupport.SingleCompare for
		/// the equality-type operators.
		/// </summary>
		static bool EvaluateSingle(float value, float? filterValue, AFSearchOperator searchOperator)
		{
			bool result;
			if (filterValue == null)
			{
				if (searchOperator == AFSearchOperator.NotEqual)
				{
					result = true;
				}
				else
				{
					result = false;
				}
			}
			else
			{
				AFSearchOperator afSearchOperator = searchOperator;
				switch (afSearchOperator)
				{
					case AFSearchOperator.Equal:
						result = AFSupport.SingleCompare(value, filterValue.Value);
						break;
					case AFSearchOperator.NotEqual:
						result = !AFSupport.SingleCompare(value, filterValue.Value);
						break;
					case AFSearchOperator.LessThan:
						result = (value < filterValue.Value);
						break;
					case AFSearchOperator.GreaterThan:
						result = (value > filterValue.Value);
						break;
					case AFSearchOperator.LessThanOrEqual:
						result = (value <= filterValue.Value);
						break;
					case AFSearchOperator.GreaterThanOrEqual:
						result = (value >= filterValue.Value);
						break;
					case AFSearchOperator.In:
						result = AFSupport.SingleCompare(value, filterValue.Value);
						break;
					default:
						result = true;
						break;
				}
			}
			return result;
		}
		/// <summary>
		/// The value is first turned into invariant-culture text. In goes to
		/// AFSupport.StringCompare, and every other operator goes to AFSearch.EvaluateString. Any
		/// exception along the way makes only NotEqual succeed.
		/// </summary>
		static bool EvaluateString(object value, string filterValue, AFSearchOperator searchOperator)
		{
			bool result;
			try
			{
				string valueText = Convert.ToString(value, CultureInfo.InvariantCulture);
				if (searchOperator != AFSearchOperator.In)
				{
					result = AFSearch.EvaluateString(false, searchOperator, valueText, filterValue, false);
				}
				else
				{
					result = AFSupport.StringCompare(valueText, filterValue, true);
				}
			}
			catch
			{
				result = (searchOperator == AFSearchOperator.NotEqual);
			}
			return result;
		}
		/// <summary>
		/// With no filter, a null value matches Equal and a non-null value matches NotEqual.
		/// Otherwise both sides become longs through AFSerialize.ConvertToLong and are compared by
		/// EvaluateLong.
		/// </summary>
		static bool EvaluateAFTime(object value, AFTime? filterValue, AFSearchOperator searchOperator)
		{
			bool result;
			if (filterValue == null)
			{
				if (value == null)
				{
					result = (searchOperator == AFSearchOperator.Equal);
				}
				else
				{
					result = (searchOperator == AFSearchOperator.NotEqual);
				}
			}
			else
			{
				try
				{
					// Values that are neither DateTime nor AFTime leave timeValue null. EvaluateLong
					// then converts null to 0, so such values compare as time zero.
					object timeValue = null;
					if (value is DateTime)
					{
						timeValue = AFSerialize.ConvertToLong((DateTime)value);
					}
					if (value is AFTime)
					{
						// The AFTime is cast to DateTime first, so both kinds of time go through
						// the same conversion.
						timeValue = AFSerialize.ConvertToLong((DateTime)(AFTime)value);
					}
					result = PIPointQueryByValues.EvaluateLong(timeValue, new long?(AFSerialize.ConvertToLong((DateTime)filterValue.Value)), searchOperator);
				}
				catch
				{
					result = (searchOperator == AFSearchOperator.NotEqual);
				}
			}
			return result;
		}
		/// <summary>
		/// The value is an object, so bools, ints, enumeration codes and numeric strings are all
		/// converted with Convert.ToInt64. A null value converts to 0, so null with filter 0 and
		/// Equal returns true. Text such as "abc" throws and lands in the catch, where only
		/// NotEqual succeeds.
		/// </summary>
		static bool EvaluateLong(object value, long? filterValue, AFSearchOperator searchOperator)
		{
			bool result;
			if (filterValue == null)
			{
				if (value == null)
				{
					result = (searchOperator == AFSearchOperator.Equal);
				}
				else
				{
					result = (searchOperator == AFSearchOperator.NotEqual);
				}
			}
			else
			{
				try
				{
					long longValue = Convert.ToInt64(value, CultureInfo.InvariantCulture);
					AFSearchOperator afSearchOperator = searchOperator;
					switch (afSearchOperator)
					{
						case AFSearchOperator.Equal:
							result = (longValue == filterValue.Value);
							break;
						case AFSearchOperator.NotEqual:
							result = (longValue != filterValue.Value);
							break;
						case AFSearchOperator.LessThan:
							result = (longValue < filterValue.Value);
							break;
						case AFSearchOperator.GreaterThan:
							result = (longValue > filterValue.Value);
							break;
						case AFSearchOperator.LessThanOrEqual:
							result = (longValue <= filterValue.Value);
							break;
						case AFSearchOperator.GreaterThanOrEqual:
							result = (longValue >= filterValue.Value);
							break;
						case AFSearchOperator.In:
							result = (longValue == filterValue.Value);
							break;
						default:
							result = true;
							break;
					}
				}
				catch
				{
					result = (searchOperator == AFSearchOperator.NotEqual);
				}
			}
			return result;
		}
		/// <summary>
		/// Type checks run in a fixed order: time first, then enumeration value, bool, string, and
		/// finally the blob fallback. Any exception thrown in these branches is caught at the end,
		/// so only NotEqual succeeds.
		/// </summary>
		bool EvaluateObject(object value, AFSearchOperator searchOperator, bool supportBlob)
		{
			bool result;
			try
			{
				if (value is DateTime || value is AFTime)
				{
					result = PIPointQueryByValues.EvaluateAFTime(value, this.QueryValueAFTime, searchOperator);
				}
				else
				{
					// A numeric operand is compared with the state's code. For example, "3" sets
					// QueryValueLong to 3. Otherwise the operand text is looked up as a state name
					// in the value's own enumeration set, and an unknown name matches only
					// NotEqual.
					if (value is AFEnumerationValue)
					{
						AFEnumerationValue aFEnumerationValue = (AFEnumerationValue)value;
						long enumCode = Convert.ToInt64(aFEnumerationValue.Value);
						long? queryValueLong = this.QueryValueLong;
						if (queryValueLong != null)
						{
							result = PIPointQueryByValues.EvaluateLong(enumCode, this.QueryValueLong, searchOperator);
						}
						else
						{
							AFEnumerationValue filterState = aFEnumerationValue.EnumerationSet[this.QueryValueString];
							if (filterState != null)
							{
								long filterCode = Convert.ToInt64(filterState.Value);
								result = PIPointQueryByValues.EvaluateLong(enumCode, new long?(filterCode), searchOperator);
							}
							else
							{
								result = (searchOperator == AFSearchOperator.NotEqual);
							}
						}
					}
					else
					{
						if (value is bool)
						{
							long boolValue = Convert.ToInt64((bool)value);
							result = PIPointQueryByValues.EvaluateLong(boolValue, this.QueryValueLong, searchOperator);
						}
						else
						{
							if (value is string)
							{
								result = PIPointQueryByValues.EvaluateString(value, this.QueryValueString, searchOperator);
							}
							else
							{
								// When blobs are not supported, an unhandled type is logged and
								// returns false for every operator, NotEqual included.
								if (!supportBlob)
								{
									bool isWarningEnabled = AFETWTrace.IsWarningEnabled;
									if (isWarningEnabled)
									{
										AFETWTrace.WriteWarning(AFSupport.FormatString(OSIsoft.AF.Properties.NonTranslatable.ETW_PIPointQuery_EvaluateObject_TypeNotSupported, new object[]
										{
											value.GetType()
										}), new object[0]);
									}
									result = false;
								}
								else
								{
									// With a numeric operand, the first eight bytes are read as an
									// Int64 in platform byte order; an array shorter than eight
									// bytes throws and ends in the catch. Otherwise the bytes are
									// decoded as ASCII text.
									if (value.GetType() == typeof(byte[]))
									{
										byte[] bytes = (byte[])value;
										long? blobQueryValueLong = this.QueryValueLong;
										if (blobQueryValueLong != null)
										{
											value = BitConverter.ToInt64(bytes, 0);
										}
										else
										{
											value = Encoding.ASCII.GetString(bytes);
										}
									}
									// The operand is chosen in this order of precedence: the long
									// value if it parsed, then the time, and finally the string.
									long? queryValueLong = this.QueryValueLong;
									if (queryValueLong != null)
									{
										result = PIPointQueryByValues.EvaluateLong(value, this.QueryValueLong, searchOperator);
									}
									else
									{
										if (this.QueryValueAFTime != null)
										{
											result = PIPointQueryByValues.EvaluateAFTime(value, this.QueryValueAFTime, searchOperator);
										}
										else
										{
											result = PIPointQueryByValues.EvaluateString(value, this.QueryValueString, searchOperator);
										}
									}
								}
							}
						}
					}
				}
			}
			catch
			{
				result = (searchOperator == AFSearchOperator.NotEqual);
			}
			return result;
		}
	}
}
