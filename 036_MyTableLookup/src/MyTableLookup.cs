/*
 * Serves an AF attribute's values from rows of an AF table, with each row's START_DATETIME column
 * as the timestamp and the configured Field column as the value. Both read methods turn the
 * configured filter into a DataTable select expression, replacing an @name token with another
 * attribute's current value, and then add a time clause. A single-time read returns the row at
 * that time or a straight-line estimate from the nearest rows on either side. A range read returns
 * either every row in the range or an evenly spaced series built the same way.
 */
using System;
using System.Data;
using System.Runtime.InteropServices;
using System.ComponentModel;
using OSIsoft.AF;
using OSIsoft.AF.PI;
using OSIsoft.AF.Time;
using OSIsoft.AF.Data;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Diagnostics;

namespace My_Table_Lookup
{
  /// <summary>
  /// Subclass of the built-in table lookup data reference: it uses the inherited Table, Field,
  /// Filter and Database settings and overrides only the two read methods.
  /// </summary>
  [Guid("5B1A5905-0F2E-4b42-9F67-1AFD3B80F7FF")]
  [Description("My_Table_Lookup;Smart Relational DB Data Reference")]
  public class MyTableLookup : OSIsoft.AF.Asset.DataReference.TableLookupDR
  {

    #region GetValue

    /// <summary>
    /// Returns the row value at timeContext, an estimate from neighbouring rows, the last matching
    /// row when timeContext is null, or null when no row can be used.
    /// </summary>
    public override AFValue GetValue(object context, object timeContext, AFAttributeList inputAttributes, OSIsoft.AF.Asset.AFValues inputValues)
    {
      string Filter = string.Empty;
      string high_limit_filter = string.Empty;
      string high_limit = string.Empty;
      string low_limit = string.Empty;

      double time_diff1, slope, new_value = 0;

      AFValue val = null;
      AFTime lower_time = new AFTime();
      AFTime upper_time = new AFTime();
      string variable_string = string.Empty;
      string variable;
      string variable_with_quotes;
      int lastIndex;

      OSIsoft.AF.Asset.AFAttribute variable_attribute;
      OSIsoft.AF.Asset.AFValue variable_value = null;
      // Square brackets are stripped so the configured filter reads as a plain DataTable
      // expression.
      Filter = base.Filter.Replace("[", "");
      Filter = Filter.Replace("]", "");
      high_limit_filter = Filter;

      // Only the first @ is substituted, and an @ at position zero is skipped because the test
      // below needs an index above zero.
      lastIndex = Filter.IndexOf("@");

      if (lastIndex > 0)
      {

        // The name runs from just after the @ to the next space or the end of the filter, so "Unit
        // = @Line AND" yields "Line".
        for (int i = lastIndex + 1; i < Filter.Length; i++)
        {
          if (Filter[i].ToString() != " ")
          {
            variable_string += Filter[i].ToString();
          }
          else
          {
            break;
          }
        }

        // The name is resolved as an attribute relative to this data reference, and its current
        // value is used whatever timeContext is.
        variable_attribute = base.GetAttribute(variable_string);
        variable_value = variable_attribute.GetValue();



        variable = "@" + variable_string;
        // Doubling single quotes keeps the value one string literal, so O'Hara becomes 'O''Hara'.
        variable_with_quotes = @"'" + variable_value.ToString().Replace("'", "''") + @"'";

        Filter = Filter.Replace(variable, variable_with_quotes);
        // high_limit_filter keeps the substituted filter without any time clause for the neighbour
        // search.
        high_limit_filter = Filter.Replace(variable, variable_with_quotes);

      }

      if (!string.IsNullOrWhiteSpace(Filter) && timeContext != null)   //To fetch at the given time
      {
        Filter = Filter.Trim();

        Filter = Filter + " AND START_DATETIME ='" + timeContext.ToString() + "'";
      }
      else
      {
        if (string.IsNullOrWhiteSpace(Filter) && timeContext != null)
        {
          Filter = "START_DATETIME ='" + timeContext.ToString() + "'";
        }
      }

      AFDatabase db = base.Database;
      OSIsoft.AF.Asset.AFTable tableLookup = db.Tables[base.Table];
      // With a null timeContext this is the filter alone, and an empty filter selects every row.
      DataRow[] drow = tableLookup.Table.Select(Filter);

      if (drow.Length == 0 && timeContext != null)
      {
        // The neighbour search needs rows in time order; it uses the filter without the time
        // clause, so every row for the looked-up value is a candidate. With no @ variable this is
        // the configured filter as is.
        drow = tableLookup.Table.Select(high_limit_filter, "START_DATETIME ASC");   // Sorts the Date in ascending order

        // Rows are in ascending time, so lower_time ends as the last row before the request and
        // upper_time as the first row after it; a row at exactly the request time sets neither.
        for (int i = 0; i < drow.Length; i++)
        {
          if ((DateTime)drow[i]["START_DATETIME"] > ((AFTime)timeContext).UtcTime)
          {
            upper_time = (AFTime)(DateTime)drow[i]["START_DATETIME"];
            high_limit = drow[i][base.Field].ToString();
            break;
          }
          else if ((DateTime)drow[i]["START_DATETIME"] < ((AFTime)timeContext).UtcTime)
          {
            lower_time = (AFTime)(DateTime)drow[i]["START_DATETIME"];
            low_limit = drow[i][base.Field].ToString();

          }
        }

        // Interpolates from the upper row: with 10 at 00:00 and 20 at 04:00, a request at 01:00
        // gives slope 2.5 per hour, an offset of -3 hours and 20 - 7.5 = 12.5.
        if (low_limit != "" && high_limit != "")
        {
          double Diff_limits = Convert.ToDouble(high_limit) - Convert.ToDouble(low_limit);
          TimeSpan another_time_diff = upper_time - lower_time;
          slope = Diff_limits / another_time_diff.TotalHours;
          TimeSpan tms = ((AFTime)timeContext - upper_time);
          time_diff1 = tms.TotalHours;

          new_value = Convert.ToDouble(high_limit) + (time_diff1 * slope);


          val = new OSIsoft.AF.Asset.AFValue(new_value, new AFTime(((AFTime)timeContext).UtcTime));

        }
        else if (low_limit == "" && high_limit != "")
        {

          // With only a later row, its value is returned unchanged at the requested time.
          new_value = 0;
          new_value = Convert.ToDouble(high_limit);

          val = new OSIsoft.AF.Asset.AFValue(new_value, new AFTime(((AFTime)timeContext).UtcTime));



        }

        else if (high_limit == "" && low_limit != "")
        {
          // With only an earlier row, its value is held flat at the requested time.
          new_value = 0;
          new_value = Convert.ToDouble(low_limit);

          val = new OSIsoft.AF.Asset.AFValue(new_value, new AFTime(((AFTime)timeContext).UtcTime));



        }
        // val is still null when no row for the filter lies on either side.
        return val;
      }
      else
      {   //if rows matched or timeContext is null

        if (drow.Length == 0)
          return val;
        // When several rows match, the last one in Select order is used, stamped with its own
        // START_DATETIME.
        val = new OSIsoft.AF.Asset.AFValue(drow[drow.Length - 1][base.Field], new AFTime(Convert.ToDateTime(drow[drow.Length - 1]["START_DATETIME"])));    //gets the last attribute value present in the table
        return val;
      }


    }



    #endregion GetValue



    #region GEtValues


    /// <summary>
    /// A negative numberOfValues asks for that many evenly spaced points across the range, each
    /// taken from a row or interpolated; zero or more returns the rows recorded in the range.
    /// </summary>
    public override AFValues GetValues(object context, AFTimeRange timeContext, int numberOfValues, AFAttributeList inputAttributes, AFValues[] inputValues)
    {
      string Filter = string.Empty;
      string high_limit_filter = string.Empty;
      string high_limit = string.Empty;
      string low_limit = string.Empty;
      string sortorder = "START_DATETIME ASC";

      double iTimeDiff, jTimeDiff, iSlope, CurrentValue;
      int j = 0;


      AFValues vals = new OSIsoft.AF.Asset.AFValues();
      AFValue val = null;
      AFTime lower_time = new AFTime();
      AFTime upper_time = new AFTime();


      OSIsoft.AF.Asset.AFAttribute AF_tab_varible;
      OSIsoft.AF.Asset.AFValue AF_tab_value = null;

      AFDatabase AFdb = base.Database;
      OSIsoft.AF.Asset.AFTable AFtablelookup = AFdb.Tables[base.Table];

      Filter = base.Filter.Replace("[", "");
      Filter = Filter.Replace("]", "");
      high_limit_filter = Filter;

      string firstTime = timeContext.StartTime.ToString();
      string endTime = timeContext.EndTime.ToString();
      j = Filter.IndexOf("@");

      string variable_string = string.Empty;
      string variable = string.Empty;
      string variable_with_quotes = string.Empty;


      if (j > 0)
      {

        for (int i = j + 1; i < Filter.Length; i++)
        {
          if (Filter[i].ToString() != " ")
          {
            variable_string += Filter[i].ToString();
          }
          else
          {
            break;
          }
        }

        AF_tab_varible = base.GetAttribute(variable_string);
        AF_tab_value = AF_tab_varible.GetValue();



        variable = "@" + variable_string;
        variable_with_quotes = @"'" + AF_tab_value.ToString().Replace("'", "''") + @"'";

        Filter = Filter.Replace(variable, variable_with_quotes);
        high_limit_filter = Filter.Replace(variable, variable_with_quotes);
      }
      if (!string.IsNullOrWhiteSpace(Filter))   //To fetch between time range
      {
        Filter = Filter.Trim();
        Filter = Filter + " AND START_DATETIME >='" + firstTime + "' AND START_DATETIME <='" + endTime + "'";
      }
      else
      {
        Filter = "START_DATETIME >='" + firstTime + "' AND START_DATETIME <='" + endTime + "'";
      }


      /*  non-recorded values  */

      double iTotalSeconds;
      if (numberOfValues < 0)
      {
        numberOfValues = numberOfValues * -1;
        DateTime[] timeStorage;
        timeStorage = new DateTime[numberOfValues];

        // The ends are fixed first and the inner points stepped from the start: 01:00 to 03:00
        // with 5 points gives 7200/4 = 1800 seconds, so 01:00, 01:30, 02:00, 02:30, 03:00. With a
        // count of 1 the end time overwrites the single slot.
        timeStorage[0] = Convert.ToDateTime(firstTime);
        timeStorage[numberOfValues - 1] = Convert.ToDateTime(endTime);
        iTotalSeconds = (Convert.ToDateTime(firstTime) - Convert.ToDateTime(endTime)).TotalSeconds;

        if (iTotalSeconds < 0)
          iTotalSeconds *= -1;
        iTimeDiff = (iTotalSeconds / (numberOfValues - 1));
        for (int i = 1; i < numberOfValues - 1; i++)
        {
          timeStorage[i] = timeStorage[i - 1].AddSeconds(iTimeDiff);
        }
        // drow1 holds the rows inside the range, used for exact hits; drow2 holds all rows for the
        // substituted filter, so neighbours can lie outside the range.
        DataRow[] drow1 = AFtablelookup.Table.Select(Filter, sortorder);
        DataRow[] drow2 = AFtablelookup.Table.Select(high_limit_filter, sortorder);
        int n = 0; int k = 0;
        {
          for (int f = 0; f < numberOfValues; f++)
          {
            // n walks drow1 in step with the grid, and a row whose time equals the grid point is
            // used as is and consumed.
            if (n < drow1.Length && Convert.ToDateTime(drow1[n]["START_DATETIME"]) == timeStorage[k])
            {
              val = new OSIsoft.AF.Asset.AFValue(drow1[n][base.Field], new AFTime(Convert.ToDateTime(timeStorage[k])));
              vals.Insert(k, val);
              n++;
            }
            else
            {
              // At most one earlier row is skipped per grid point.
              if (n < drow1.Length && Convert.ToDateTime(drow1[n]["START_DATETIME"]) < timeStorage[k])
              {
                n = n + 1;
              }
              // The limits are cleared at each point so neighbours found for an earlier grid point
              // are not reused.
              high_limit = string.Empty;
              low_limit = string.Empty;
              for (int m = 0; m < drow2.Length; m++)
              {
                if ((DateTime)drow2[m]["START_DATETIME"] > Convert.ToDateTime(Convert.ToDateTime(timeStorage[k])))
                {
                  upper_time = (AFTime)(DateTime)drow2[m]["START_DATETIME"];
                  high_limit = drow2[m][base.Field].ToString();
                  break;
                }
                else if ((DateTime)drow2[m]["START_DATETIME"] < Convert.ToDateTime(Convert.ToDateTime(timeStorage[k])))
                {
                  lower_time = (AFTime)(DateTime)drow2[m]["START_DATETIME"];
                  low_limit = drow2[m][base.Field].ToString();
                }
              }

              // A limit stays empty when no neighbour lies on that side of the grid point.
              if (low_limit != "" && high_limit != "")
              {
                double Diff_limits = Convert.ToDouble(high_limit) - Convert.ToDouble(low_limit);
                TimeSpan another_time_diff = upper_time - lower_time;
                iSlope = Diff_limits / another_time_diff.TotalHours;
                TimeSpan tms = new AFTime(timeStorage[k]) - upper_time;
                jTimeDiff = tms.TotalHours;

                CurrentValue = Convert.ToDouble(high_limit) + (jTimeDiff * iSlope);
                val = new OSIsoft.AF.Asset.AFValue(CurrentValue, new AFTime(timeStorage[k]));
              }
              else if (low_limit != "" || high_limit != "")
              {
                // With one side missing, the neighbour that exists is held flat.
                CurrentValue = Convert.ToDouble(high_limit != "" ? high_limit : low_limit);
                val = new OSIsoft.AF.Asset.AFValue(CurrentValue, new AFTime(timeStorage[k]));
              }
              else
              {
                // With no rows at all for the filter, the point is marked NoData.
                val = OSIsoft.AF.Asset.AFValue.CreateSystemStateValue(OSIsoft.AF.Asset.AFSystemStateCode.NoData, new AFTime(timeStorage[k]));
              }
              vals.Insert(k, val);
            }
            k++;
          }

        }
        return vals;
      }

      else   // for  recordedvalues

      {
        // numberOfValues does not cap the count here; every row in the range is returned with its
        // own START_DATETIME, in the order Select returns them.
        DataRow[] drow2 = AFtablelookup.Table.Select(Filter);

        for (int i = 0; i < drow2.Length; i++)
        {
          val = new OSIsoft.AF.Asset.AFValue(drow2[i][base.Field], new AFTime(Convert.ToDateTime(drow2[i]["START_DATETIME"])));
          vals.Insert(i, val);
        }

        return vals;
      }
    }

    #endregion GetValues
  }
}
