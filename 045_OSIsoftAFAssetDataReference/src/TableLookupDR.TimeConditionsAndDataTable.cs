/*
 * Turns a time context into filter text for a table lookup, substitutes %TIME%-style placeholders,
 * and fetches the table's DataTable, with parameters if it has any. Every time value that goes
 * into a filter passes through ConvertToLocal, which picks the table's time zone, then the current
 * AF time zone, then the AFTime's own local time. The value is formatted with timeFormatTemplate
 * in invariant culture and inserted into one of the condition templates. Conditions are joined to
 * any existing filter with AND. Several helpers call newer AF SDK members from a separate method
 * inside a catch of MissingMethodException, so that an older SDK falls back to an older call.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Data;
using System.Globalization;
using System.Resources;
using OSIsoft.AF;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Asset.DataReference.Properties;
using OSIsoft.AF.Data;
using OSIsoft.AF.Diagnostics;
using OSIsoft.AF.PI;
using OSIsoft.AF.Time;
using OSIsoft.AF.UI;

namespace OSIsoft.AF.Asset.DataReference
{
	/// <summary>
	/// AF Data Reference for retrieving values from a table
	/// </summary>
	public partial class TableLookupDR : AFDataReference, ITableLookupContext
	{
		/// <summary>
		/// Standard bilinear interpolation. q11 is the value at (x1,y1), q21 at (x2,y1), q12 at
		/// (x1,y2) and q22 at (x2,y2). Example: corners 0..2 on both axes with q11=0, q21=4, q12=2,
		/// q22=6, at (1,1). Every weight is 1*1, so the result is (0+4+2+6)/(2*2)=3. Callers need
		/// x1!=x2 and y1!=y2, or the double division yields infinity or NaN instead of throwing.
		/// </summary>
		private static double BilinearInterpolate(
			double q11, double q12, double q21, double q22, double x1, double x2, double y1, double y2, double x, double y)
		{
			double deltaX = x2 - x1;
			double deltaY = y2 - y1;
			double deltaXPrime = x2 - x;
			double deltaYPrime = y2 - y;
			double yMinusY1 = y - y1;
			double xMinusX1 = x - x1;

			double fP = (1 / (deltaX * deltaY)) * ((q11 * deltaXPrime * deltaYPrime) + (q21 * xMinusX1 * deltaYPrime) + (q12 * deltaXPrime * yMinusY1) + (q22 * xMinusX1 * yMinusY1));
			return fP;
		}

		/// <summary>
		/// Offset between the instant and the table-local wall-clock value from ConvertToLocal,
		/// once that value is read back as an AFTime.
		/// </summary>
		private static TimeSpan CalculateConvertToLocalOffset(AFTable qdtable, AFTime time)
		{
			return time - (AFTime)ConvertToLocal(qdtable, time);
		}

		/// <summary>
		/// With a zone, an Unspecified value is read as wall time in that zone and converted to
		/// UTC. A Utc value passes through. A Local value is converted with the current AF time
		/// zone, not the given one. Without a zone, an Unspecified value is only relabeled Local,
		/// with no shift.
		/// </summary>
		private static DateTime ApplyTZToDateTime(AFTimeZone timeZone, DateTime dt)
		{
			if (timeZone != null)
			{
				if (dt.Kind == DateTimeKind.Unspecified)
				{
					return timeZone.ToUniversalTime(dt);
				}
				else if (dt.Kind == DateTimeKind.Utc)
				{
					return dt;
				}

				return AFTimeZone.CurrentAFTimeZone.ToUniversalTime(dt);
			}

			if (dt.Kind == DateTimeKind.Unspecified)
			{
				return DateTime.SpecifyKind(dt, DateTimeKind.Local);
			}

			return dt;
		}

		/// <summary>
		/// A null context means "now" and an AFTime is used as is; any other object is parsed by
		/// GetTimeFromObject.
		/// </summary>
		private static AFTime GetTimeFromTimeContext(object timeContext)
		{
			if (timeContext is AFTime)
			{
				return (AFTime)timeContext;
			}
			else if (timeContext == null)
			{
				return AFTime.Now;
			}

			return GetTimeFromObject(timeContext);
		}

		/// <summary>
		/// Convert an object into an AFTime.
		/// </summary>
		/// <param name="timeContext">Time to convert</param>
		internal static AFTime GetTimeFromObject(object timeContext)
		{
			// The static flag remembers that the culture-taking AFTime constructor is missing, so
			// later calls go straight to the fallback without paying for the exception again.
			if (!_cannotSpecifyCultureAFTimeConstructor)
			{
				try
				{
					// The constructor call sits in its own method because the runtime throws
					// MissingMethodException when it compiles the method that names the missing
					// member. Keeping it separate lets this method catch the exception.
					return GetTimeFromObjectUnsafe(timeContext);
				}
				catch (System.MissingMethodException)
				{
					_cannotSpecifyCultureAFTimeConstructor = true;
				}
			}
			// Fallback constructor, with no explicit culture.
			return new AFTime(timeContext);
		}

		private static AFTime GetTimeFromObjectUnsafe(object timeContext)
		{
			return new AFTime(timeContext, CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// With no time column, the input comes back unchanged, even if null. Otherwise the
		/// existing filter is parenthesized and followed by AND, then the interpolation template is
		/// appended with the table-local time. Example: "Unit = 'A'" becomes "(Unit = 'A') AND"
		/// followed by the formatted template.
		/// </summary>
		private static string AddTimeColumnInterpolation(AFTable qdtable, string timeColumn, string inputString, object timeContext)
		{
			string outputString = inputString;
			if (!String.IsNullOrEmpty(timeColumn))
			{
				if (outputString == null)
				{
					outputString = String.Empty;
				}
				// A null context means the current time here, unlike AddTimeExactMatch and
				// AddTimeCondition.
				AFTime time = GetTimeFromTimeContext(timeContext);
				if (outputString.Trim().Length > 0)
				{
					outputString = "(" + outputString + ") AND";
				}
				string timeFormatted = ConvertToLocal(qdtable, time).ToString(timeFormatTemplate, CultureInfo.InvariantCulture);
				outputString += AFBackwardCompatibility.Format(CultureInfo.InvariantCulture, timeInterpolateTemplate, SafeBracketColumn(timeColumn), timeFormatted);
			}
			return outputString;
		}

		/// <summary>
		/// Reads a DateTime taken from the table back into an absolute AFTime. It is read in the
		/// current AF time zone when the table has no zone or asks for conversion to local, and in
		/// the table's zone otherwise.
		/// </summary>
		private static AFTime GetTimestamp(AFTable qdtable, DateTime dt)
		{
			if (TableTimeZone(qdtable, false) == null || TableConvertToLocal(qdtable))
			{
				dt = AFTimeZone.CurrentAFTimeZone.ToUniversalTime(dt);
			}
			else
			{
				AFTimeZone timeZone = TableTimeZone(qdtable, false);
				dt = AFTimeZone.ToUniversalTime(timeZone, dt);
			}

			return new AFTime(dt);
		}

		/// <summary>
		/// Only an AFTime context adds a condition; any other type leaves the filter as it was. The
		/// existing filter is not parenthesized here; it is joined with " AND ".
		/// </summary>
		private static string AddTimeExactMatch(AFTable qdtable, string timeColumn, string inputString, object timeContext)
		{
			string outputString = inputString;
			if (!String.IsNullOrEmpty(timeColumn) && timeContext != null && (timeContext is AFTime))
			{
				if (outputString == null)
				{
					outputString = String.Empty;
				}
				AFTime time = (AFTime)timeContext;

				string timeFormatted = ConvertToLocal(qdtable, time).ToString(timeFormatTemplate, CultureInfo.InvariantCulture);

				if (outputString.Trim().Length > 0)
				{
					outputString += " AND ";
				}
				outputString += AFBackwardCompatibility.Format(CultureInfo.InvariantCulture, timeMatchTemplate, SafeBracketColumn(timeColumn), timeFormatted);
			}

			return outputString;
		}

		/// <summary>
		/// For an AFTime, forward and includeAt pick one of four inequality templates. For an
		/// AFTimeRange, both flags are ignored and the work goes to AddTimeRange. Any other context
		/// type returns the input unchanged.
		/// </summary>
		private static string AddTimeCondition(AFTable qdtable, string timeColumn, string inputString, object timeContext, bool forward, bool includeAt)
		{
			string output = inputString;
			if (!String.IsNullOrEmpty(timeColumn) && timeContext != null)
			{
				if (timeContext is AFTime)
				{
					if (output == null)
					{
						output = String.Empty;
					}
					// ConvertToLocal returns a DateTime. It is wrapped back into an AFTime, and
					// that AFTime's LocalTime is what gets formatted.
					AFTime time = (AFTime)ConvertToLocal(qdtable, (AFTime)timeContext);

					if (output.Trim().Length > 0)
					{
						output += " AND ";
					}
					string inequality = null;
					if (forward)
					{
						if (includeAt)
						{
							inequality = timeForwardAtTemplate;
						}
						else
						{
							inequality = timeForwardTemplate;
						}
					}
					else
					{
						if (includeAt)
						{
							inequality = timeBackwardAtTemplate;
						}
						else
						{
							inequality = timeBackwardTemplate;
						}
					}

					output += AFBackwardCompatibility.Format(CultureInfo.InvariantCulture, inequality, SafeBracketColumn(timeColumn), time.LocalTime.ToString(timeFormatTemplate, CultureInfo.InvariantCulture));
				}

				// This branch starts again from inputString, not output, so an AFTime text is
				// never combined with a range.
				if (timeContext is AFTimeRange)
				{
					AFTimeRange timeRange = (AFTimeRange)timeContext;

					// A reversed range is swapped so the start comes first. Example: start 10:00
					// and end 08:00 become 08:00 to 10:00.
					if (timeRange.StartTime <= timeRange.EndTime)
					{
						return TableLookupDR.AddTimeRange(qdtable, timeColumn, inputString, timeRange);
					}
					else
					{
						return TableLookupDR.AddTimeRange(qdtable, timeColumn, inputString, new AFTimeRange(timeRange.EndTime, timeRange.StartTime));
					}
				}
			}

			return output;
		}

		/// <summary>
		/// Both ends are converted to table-local time and put into timeRangeTemplate as column,
		/// start, end. Anything other than an AFTimeRange leaves the input unchanged.
		/// </summary>
		private static string AddTimeRange(AFTable qdtable, string timeColumn, string inputString, object timeContext)
		{
			string outputString = inputString;
			if (!String.IsNullOrEmpty(timeColumn) && timeContext != null && (timeContext is AFTimeRange))
			{
				if (outputString == null)
				{
					outputString = String.Empty;
				}
				AFTimeRange timeRange = (AFTimeRange)timeContext;

				if (outputString.Trim().Length > 0)
				{
					outputString += " AND ";
				}
				string safeTimeColumn = SafeBracketColumn(timeColumn);

				string timeFormatted = ConvertToLocal(qdtable, timeRange.StartTime).ToString(timeFormatTemplate, CultureInfo.InvariantCulture);
				string timeFormatted2 = ConvertToLocal(qdtable, timeRange.EndTime).ToString(timeFormatTemplate, CultureInfo.InvariantCulture);
				outputString += AFBackwardCompatibility.Format(CultureInfo.InvariantCulture, timeRangeTemplate, safeTimeColumn, timeFormatted, timeFormatted2);
			}
			return outputString;
		}

		/// <summary>
		/// The table's time zone wins over the convert-to-local flag. Only when there is no zone
		/// and the flag is set is the current AF time zone used. Otherwise the AFTime's own
		/// LocalTime is returned.
		/// </summary>
		private static DateTime ConvertToLocal(AFTable qdtable, AFTime time)
		{
			if (TableTimeZone(qdtable, false) != null)
			{
				return TableTimeZone(qdtable, false).ToLocalTime((DateTime)time);
			}
			else if (TableConvertToLocal(qdtable))
			{
				return AFTimeZone.CurrentAFTimeZone.ToLocalTime((DateTime)time);
			}
			return time.LocalTime;
		}

		/// <summary>
		/// Replaces %STARTTIME%, %UTCSTARTTIME%, %ENDTIME%, %TIME%, %UTCENDTIME% and %UTCTIME% in
		/// any letter case. Each may be followed by ";TZ=" to choose a zone. All other placeholders
		/// go to AFDataReference.SubstituteParameters at the end. A string with no '%' is returned
		/// without that call.
		/// </summary>
		private string SubstituteTimeParameters(string inputString, object context, object timeContext, AFTimeZone defaultTimeZone)
		{
			if (inputString != null && inputString.IndexOf('%') >= 0)
			{
				int firstpc = 0;
				string output = inputString;
				// Scanning restarts one character after the last opening '%', so a closing '%' can
				// serve as the next opening one. Example: in "%ABC% %TIME%", "%ABC%" is unknown,
				// then "% %" is tried, then the scan reaches "%TIME%" and replaces it.
				while (firstpc < output.Length && (firstpc = output.IndexOf('%', firstpc)) >= 0)
				{
					// Check if we have a pair of %
					int secondpc = output.IndexOf('%', firstpc + 1);
					// A lone '%' with no partner gives -1 here and is left as text.
					if (secondpc > firstpc)
					{
						string parameterName = output.Substring(firstpc, 1 + secondpc - firstpc).ToUpperInvariant();

						string replacementValue = null;
						AFTimeZone timeZone = defaultTimeZone;

						// Text after the closing '%'. It is checked for a ";TZ=" suffix that
						// overrides defaultTimeZone for this placeholder only.
						string remaining = (secondpc < output.Length - 1) ? output.Substring(secondpc + 1) : String.Empty;
						if (remaining.StartsWith(";TZ=", StringComparison.OrdinalIgnoreCase))
						{
							// The search starts at index 1 so the leading ';' of ";TZ=" does not
							// end the zone text. Example: after "%TIME%", ";TZ=UTC]" gives 7, so
							// ";TZ=UTC" is removed from output and "]" stays.
							int endOfTZ = remaining.IndexOfAny(new char[] { ';', ']', '\'', '#' }, 1);
							if (endOfTZ > 0)
							{
								remaining = remaining.Substring(0, endOfTZ);
								output = output.Substring(0, secondpc + 1) + output.Substring(secondpc + 1 + endOfTZ);
							}
							else
							{
								// With no terminator, everything after the placeholder is taken as
								// the zone text and cut off.
								output = output.Substring(0, secondpc + 1);
							}
							string timeZoneName;
							ParseStringForTimeZone(remaining, out timeZoneName);
							if (timeZoneName != null)
							{
								timeZone = AFTimeZone.FromName(timeZoneName);
							}
						}

						// With no zone, the non-UTC names give local time and the UTC names give
						// UTC. A time period in context comes before timeContext. With no usable
						// time, the clock is read.
						if (timeZone == null)
						{
							switch (parameterName)
							{
								case "%STARTTIME%":
									if (context is IAFTimePeriod)
										replacementValue = ((IAFTimePeriod)context).StartTime.LocalTime.ToString(timeFormatTemplate, CultureInfo.InvariantCulture);
									else if (timeContext is IAFTimePeriod)
										replacementValue = ((IAFTimePeriod)timeContext).StartTime.LocalTime.ToString(timeFormatTemplate, CultureInfo.InvariantCulture);
									else if (timeContext is AFTimeRange)
										replacementValue = ((AFTimeRange)timeContext).StartTime.LocalTime.ToString(timeFormatTemplate, CultureInfo.InvariantCulture);
									else if (timeContext is AFTime)
										replacementValue = ((AFTime)timeContext).LocalTime.ToString(timeFormatTemplate, CultureInfo.InvariantCulture);
									else if (timeContext is DateTime)
									{
										// A DateTime already of Local kind is formatted as is. Utc
										// or Unspecified values go through AFTime to get local
										// time.
										DateTime timeContextDateTime = (DateTime)timeContext;
										if (timeContextDateTime.Kind != DateTimeKind.Local)
										{
											var timeContextDateTimeAsAFTime = new AFTime(timeContextDateTime);
											replacementValue = timeContextDateTimeAsAFTime.LocalTime.ToString(timeFormatTemplate, CultureInfo.InvariantCulture);
										}
										else
										{
											replacementValue = timeContextDateTime.ToString(timeFormatTemplate, CultureInfo.InvariantCulture);
										}
									}
									else
										replacementValue = DateTime.Now.ToString(timeFormatTemplate, CultureInfo.InvariantCulture);

									break;

								case "%UTCSTARTTIME%":
									if (context is IAFTimePeriod)
										replacementValue = ((IAFTimePeriod)context).StartTime.UtcTime.ToString(timeFormatTemplate, CultureInfo.InvariantCulture);
									else if (timeContext is IAFTimePeriod)
										replacementValue = ((IAFTimePeriod)timeContext).StartTime.UtcTime.ToString(timeFormatTemplate, CultureInfo.InvariantCulture);
									else if (timeContext is AFTimeRange)
										replacementValue = ((AFTimeRange)timeContext).StartTime.UtcTime.ToString(timeFormatTemplate, CultureInfo.InvariantCulture);
									else if (timeContext is AFTime)
										replacementValue = ((AFTime)timeContext).UtcTime.ToString(timeFormatTemplate, CultureInfo.InvariantCulture);
									else if (timeContext is DateTime)
									{
										DateTime timeContextDateTime = (DateTime)timeContext;
										if (timeContextDateTime.Kind != DateTimeKind.Utc)
										{
											var timeContextDateTimeAsAFTime = new AFTime(timeContextDateTime);
											replacementValue = timeContextDateTimeAsAFTime.UtcTime.ToString(timeFormatTemplate, CultureInfo.InvariantCulture);
										}
										else
										{
											replacementValue = timeContextDateTime.ToString(timeFormatTemplate, CultureInfo.InvariantCulture);
										}
									}
									else
										replacementValue = System.DateTime.UtcNow.ToString(timeFormatTemplate, CultureInfo.InvariantCulture);

									break;

								case "%ENDTIME%":
								case "%TIME%":
									if (context is IAFTimePeriod)
										replacementValue = ((IAFTimePeriod)context).EndTime.LocalTime.ToString(timeFormatTemplate, CultureInfo.InvariantCulture);
									else if (timeContext is IAFTimePeriod)
										replacementValue = ((IAFTimePeriod)timeContext).EndTime.LocalTime.ToString(timeFormatTemplate, CultureInfo.InvariantCulture);
									else if (timeContext is AFTimeRange)
										replacementValue = ((AFTimeRange)timeContext).EndTime.LocalTime.ToString(timeFormatTemplate, CultureInfo.InvariantCulture);
									else if (timeContext is AFTime)
										replacementValue = ((AFTime)timeContext).LocalTime.ToString(timeFormatTemplate, CultureInfo.InvariantCulture);
									else if (timeContext is DateTime)
									{
										DateTime timeContextDateTime = (DateTime)timeContext;
										if (timeContextDateTime.Kind != DateTimeKind.Local)
										{
											var timeContextDateTimeAsAFTime = new AFTime(timeContextDateTime);
											replacementValue = timeContextDateTimeAsAFTime.LocalTime.ToString(timeFormatTemplate, CultureInfo.InvariantCulture);
										}
										else
										{
											replacementValue = timeContextDateTime.ToString(timeFormatTemplate, CultureInfo.InvariantCulture);
										}
									}
									else
										replacementValue = DateTime.Now.ToString(timeFormatTemplate, CultureInfo.InvariantCulture);

									break;

								case "%UTCENDTIME%":
								case "%UTCTIME%":
									if (context is IAFTimePeriod)
										replacementValue = ((IAFTimePeriod)context).EndTime.UtcTime.ToString(timeFormatTemplate, CultureInfo.InvariantCulture);
									else if (timeContext is IAFTimePeriod)
										replacementValue = ((IAFTimePeriod)timeContext).EndTime.UtcTime.ToString(timeFormatTemplate, CultureInfo.InvariantCulture);
									else if (timeContext is AFTimeRange)
										replacementValue = ((AFTimeRange)timeContext).EndTime.UtcTime.ToString(timeFormatTemplate, CultureInfo.InvariantCulture);
									else if (timeContext is AFTime)
										replacementValue = ((AFTime)timeContext).UtcTime.ToString(timeFormatTemplate, CultureInfo.InvariantCulture);
									else if (timeContext is DateTime)
									{
										DateTime timeContextDateTime = (DateTime)timeContext;
										if (timeContextDateTime.Kind != DateTimeKind.Utc)
										{
											var timeContextDateTimeAsAFTime = new AFTime(timeContextDateTime);
											replacementValue = timeContextDateTimeAsAFTime.UtcTime.ToString(timeFormatTemplate, CultureInfo.InvariantCulture);
										}
										else
										{
											replacementValue = timeContextDateTime.ToString(timeFormatTemplate, CultureInfo.InvariantCulture);
										}
									}
									else
										replacementValue = System.DateTime.UtcNow.ToString(timeFormatTemplate, CultureInfo.InvariantCulture);
									break;
							}
						}
						else
						{
							// With a zone, UTC and non-UTC names produce the same thing: the
							// instant's wall time in that zone, worked out from its UTC value.
							switch (parameterName)
							{
								case "%STARTTIME%":
								case "%UTCSTARTTIME%":
									if (context is IAFTimePeriod)
										replacementValue = timeZone.ToLocalTime(((IAFTimePeriod)context).StartTime.UtcTime).ToString(timeFormatTemplate, CultureInfo.InvariantCulture);
									else if (timeContext is IAFTimePeriod)
										replacementValue = timeZone.ToLocalTime(((IAFTimePeriod)timeContext).StartTime.UtcTime).ToString(timeFormatTemplate, CultureInfo.InvariantCulture);
									else if (timeContext is AFTimeRange)
										replacementValue = timeZone.ToLocalTime(((AFTimeRange)timeContext).StartTime.UtcTime).ToString(timeFormatTemplate, CultureInfo.InvariantCulture);
									else if (timeContext is AFTime)
										replacementValue = timeZone.ToLocalTime(((AFTime)timeContext).UtcTime).ToString(timeFormatTemplate, CultureInfo.InvariantCulture);
									else if (timeContext is DateTime)
										replacementValue = timeZone.ToLocalTime((DateTime)timeContext).ToString(timeFormatTemplate, CultureInfo.InvariantCulture);
									else
										replacementValue = timeZone.ToLocalTime(DateTime.UtcNow).ToString(timeFormatTemplate, CultureInfo.InvariantCulture);

									break;

								case "%ENDTIME%":
								case "%UTCENDTIME%":
								case "%TIME%":
								case "%UTCTIME%":
									if (context is IAFTimePeriod)
										replacementValue = timeZone.ToLocalTime(((IAFTimePeriod)context).EndTime.UtcTime).ToString(timeFormatTemplate, CultureInfo.InvariantCulture);
									else if (timeContext is IAFTimePeriod)
										replacementValue = timeZone.ToLocalTime(((IAFTimePeriod)timeContext).EndTime.UtcTime).ToString(timeFormatTemplate, CultureInfo.InvariantCulture);
									else if (timeContext is AFTimeRange)
										replacementValue = timeZone.ToLocalTime(((AFTimeRange)timeContext).EndTime.UtcTime).ToString(timeFormatTemplate, CultureInfo.InvariantCulture);
									else if (timeContext is AFTime)
										replacementValue = timeZone.ToLocalTime(((AFTime)timeContext).UtcTime).ToString(timeFormatTemplate, CultureInfo.InvariantCulture);
									else if (timeContext is DateTime)
										replacementValue = timeZone.ToLocalTime((DateTime)timeContext).ToString(timeFormatTemplate, CultureInfo.InvariantCulture);
									else
										replacementValue = timeZone.ToLocalTime(System.DateTime.UtcNow).ToString(timeFormatTemplate, CultureInfo.InvariantCulture);
									break;
							}
						}
						// Unrecognized names leave replacementValue null, so their text stays for
						// the base substitution.
						if (replacementValue != null)
						{
							string first = output.Substring(0, firstpc);
							string last = output.Substring(secondpc + 1);
							// A placeholder written in brackets, such as "[%TIME%]", loses the
							// brackets along with the placeholder, so only the formatted time is
							// left.
							if (first.EndsWith("[", StringComparison.OrdinalIgnoreCase) && last.StartsWith("]", StringComparison.OrdinalIgnoreCase))
							{
								output = first.Substring(0, first.Length - 1) + replacementValue + last.Substring(1);
							}
							else
							{
								output = first + replacementValue + last;
							}
						}
					}
					++firstpc;
				}
				// The remaining parameters are substituted against this data reference and the
				// original contexts.
				return AFDataReference.SubstituteParameters(output, this, context, timeContext);
			}
			return inputString;
		}

		/// <summary>
		/// Delegates to the resolved configuration's lookup context, so that context decides how
		/// the table and its parameters are loaded.
		/// </summary>
		internal static DataTable GetDataTable(TableLookupResolvedConfiguration resolvedConfig, object timeContext)
		{
			return resolvedConfig.TableLookupContext.GetDataTable(resolvedConfig.Table, timeContext, resolvedConfig.Config.TableParameters);
		}

		#region ITableLookupContext members
#pragma warning disable 1591
		/// <summary>
		/// A null table gives null. Parameters are applied only when both the PI system and the SDK
		/// support them and at least one is configured. Otherwise the table's plain Table is
		/// returned.
		/// </summary>
		DataTable ITableLookupContext.GetDataTable(AFTable table, object timeContext, Dictionary<string, object> tableParameters)
#pragma warning restore 1591
		{
			if ( (object)table == null)
				return null;

			if (PISystemSupportsTableParameters() && SDKSupportsTableParameters() && tableParameters != null && tableParameters.Count > 0)
			{
				Dictionary<string, object> actualParameters = new Dictionary<string, object>();
				foreach(System.Collections.Generic.KeyValuePair<String, Object> kvp in tableParameters)
				{
					// Each configured value is stringified, trimmed and then resolved through
					// SubstituteTableParameters with no default zone, before the table is
					// requested.
					string parameterString = kvp.Value.ToString().Trim();
					object actualParameter = SubstituteTableParameters(table, parameterString, timeContext, null);
					actualParameters.Add(kvp.Key, actualParameter);
				}
				return GetTableWithParameters(table, actualParameters);
			}
			return table.Table;
		}

		#endregion ITableLookupContext members

		/// <summary>
		/// A null table or any exception counts as having no parameters, so callers can use the
		/// result without handling errors.
		/// </summary>
		internal static bool TableHasParameters(AFTable table)
		{
			if ((object)table == (object)null)
				return false;

			try
			{
				return SafeTableHasParameters(table);
			}
			catch (Exception)
			{
			}

			return false;
		}

		/// <summary>
		/// A missing member on an older SDK, or any other failure, reads as false.
		/// </summary>
		private static bool SafeTableHasParameters(AFTable table)
		{
			try
			{
				if (table.HasParameters)
					return true;
			}
			catch (System.MissingMethodException)
			{
			}
			catch (System.MissingFieldException)
			{
			}
			catch (System.Exception)
			{
			}

			return false;
		}

		/// <summary>
		/// Tries conversion with the given culture. On any failure it falls back to
		/// Convert.ToString(object), which uses the current culture.
		/// </summary>
		internal static string SafeConvert(object objValue, System.Globalization.CultureInfo culture)
		{
			try
			{
				return UnsafeInternalConvert(objValue, culture);
			}
			catch (System.MissingMethodException)
			{
			}
			catch (System.MissingFieldException)
			{
			}
			catch (System.Exception)
			{
			}

			return System.Convert.ToString(objValue);
		}

		private static string UnsafeInternalConvert(object objValue, System.Globalization.CultureInfo culture)
		{
			return System.Convert.ToString(objValue, culture);
		}

		/// <summary>
		/// The newer GetTableWithParameters call is tried first. A missing method falls through to
		/// LoadWithParameters. Any other error is rethrown as InvalidOperationException with a
		/// resource message and the original as inner exception. If the fallback also fails, the
		/// result is null.
		/// </summary>
		internal static DataTable GetTableWithParameters(AFTable newTable, Dictionary<string, object> parameters)
		{
			using (AFETWTraceWrapper.TraceRegion(ETWTraceLevel.Informational, ETWTraceKeywords.Data, "TableLookupDR.GetTableWithParameters: {0}", newTable.Name))
			{
				try
				{
					// Isolated in its own method so a missing SDK member surfaces as a catchable
					// MissingMethodException.
					return UnsafeGetTableWithParameters(newTable, parameters);
				}
				catch (System.MissingMethodException)
				{
				}
				catch (System.Exception ex)
				{
					throw new InvalidOperationException(AFBackwardCompatibility.Format(CultureInfo.CurrentCulture, Properties.Resources.ERR_UnableGetTable, ex.Message), ex);
				}

				try
				{
					// Any exception from the fallback is swallowed and the method returns null.
					return SafeLoadWithParameters(newTable, parameters);
				}
				catch (Exception)
				{
				}
			}

			return null;
		}

		private static DataTable UnsafeGetTableWithParameters(AFTable newTable, Dictionary<string, object> parameters)
		{
			IDictionary<string, object> p = parameters;
			return newTable.GetTableWithParameters(p);
		}

		private static DataTable SafeLoadWithParameters(AFTable newTable, Dictionary<string, object> parameters)
		{
			try
			{
				// Loads the parameterized data into the AFTable itself, then hands back that
				// table's Table. Null means the method is missing too.
				newTable.LoadWithParameters(parameters);
				return newTable.Table;
			}
			catch (System.MissingMethodException)
			{
			}
			return null;
		}

		/// <summary>
		/// Cleanup after ourselves.
		/// </summary>
		private void UnloadParameters()
		{
			// Drops the cached context-free resolved configuration held by this instance.
			this._contextFreeResolvedConfig = null;
		}
	}
}
