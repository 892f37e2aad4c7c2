using System;
using System.Collections.Generic;
using PISDK;
using PITimeServer;
using System.Windows.Forms;

namespace OSIsoft.PISDKControls
{
  /// <summary>
  /// A class that summarizes the saved data of a PI Server tag's PIPoint as a PIValue (PITime/PIValue tuple).
  /// </summary>
  /// <remarks>This class does not maintain active references to the PIPoint or PIValue from which it is initialized
  /// and constructed from. This means that the other information cannot be determined (like the PIPoint's History
  /// recording settings like Compression information, or the PIValue's descriptor/units, or the PITime's string representation)
  /// unless the other object is still in scope.</remarks>
  internal class TagSnapshotSummary
  {
    internal TagSnapshotSummary (PointValue pvPointValue)
    {
      PIPoint pPoint = pvPointValue.PIPoint;
      PIValue pValue = pvPointValue.PIValue;

      Initialize(pPoint, pValue);
    }

    internal TagSnapshotSummary(PIPoint pPoint, PIValue pValue)
    {
      Initialize(pPoint, pValue);
    }

    /// <summary>
    /// This is shared by every instance. Each use sets UTCSeconds just before reading OutputString.
    /// A TimeZoneInfo set while formatting a PITime value stays set for later Timestamp output.
    /// </summary>
    static PITimeFormat _cachedPITimeFormat = new PITimeFormat() as PITimeFormat;

    internal int Order { get; set; }
    internal string ServerName { get; private set; }
    internal string TagName { get; private set; }
    internal double UTCSeconds { get; private set; }
    internal string Timestamp 
    { 
      get
      { 
         // Initialize stores -1 when the timestamp cannot be read.
         if (UTCSeconds < 0) // -ve means the UTCSeconds is not valid
         {
           return "?";
         }          
         _cachedPITimeFormat.UTCSeconds = UTCSeconds;
         return _cachedPITimeFormat.OutputString;
      }
    }
    internal string Value { get; private set; }
    internal string Descriptor { get; private set; }
    internal string ErrorMessage { get; private set; }
    internal bool HasError { get; private set; }
    internal string Tooltip { get; private set; }
    internal string EngUnits { get; private set; }

    /// <summary>
    /// An error message replaces the value. Otherwise units are appended after a space, so "5.23"
    /// with units "m" becomes "5.23 m". EngUnits is only set for values that are not strings,
    /// states, times, arrays or nulls.
    /// </summary>
    internal string GetValueWithEngUnits()
    {
      var returnVal = string.Empty;
      if (string.IsNullOrEmpty(EngUnits))
      {
        returnVal = HasError ? ErrorMessage : Value;
      }
      else
      {
        returnVal = HasError ? ErrorMessage : Value + " " + EngUnits;
      }
      return returnVal;
    }
    internal ListViewItem GetListViewItem(ColumnHeaderCollectionEx visibleColumns)
    {
      // Cells are filled in a fixed order: Server, TagName, TagDescr, SnapValue, SnapTime. The
      // visible columns must follow that order for cells to line up. Slots for any other column
      // keys stay null.
      string[] items = new string[visibleColumns.Count];
      int i = 0;

      if (visibleColumns.ContainsKey(TagSnapshotColumnHeader.Server.ToString()))
      {
        items[i] = ServerName;
        ++i;
      }
      if (visibleColumns.ContainsKey(TagSnapshotColumnHeader.TagName.ToString()))
      {
        items[i] = TagName;
        ++i;
      }

      if (visibleColumns.ContainsKey(TagSnapshotColumnHeader.TagDescr.ToString()))
      {
        items[i] = Descriptor;
        ++i;
      }

      // Store the snap value in the List View item, and setup the
      // tooltip based on whether the snapshot value is displayed,
      // otherwise we include the value information within the 
      // tooltip.
      if (visibleColumns.ContainsKey(TagSnapshotColumnHeader.SnapValue.ToString()))
      {
        items[i] = GetValueWithEngUnits();
        ++i;
      }
      else if (HasError)
      {
        // When the value column is shown, the tooltip is not rebuilt here. With an error, the
        // tooltip omits the value and the time.
        Tooltip = string.Format(
          OSIsoft.PISDKControls.Properties.Resources.TS_ITEM_TOOLTIP,
          TagName,
          string.Empty,
          string.Empty);
      }
      else
      {
        Tooltip = string.Format(
          OSIsoft.PISDKControls.Properties.Resources.TS_ITEM_TOOLTIP,
          TagName,
          Value,
          Timestamp);
      }

      // Track the timestamp last as the ListView is setup for sorting, and the order of
      // column sorting is linked to the columns positions.
      if (visibleColumns.ContainsKey(TagSnapshotColumnHeader.SnapTime.ToString()))
      {
        items[i] = Timestamp.ToString();
        ++i;
      }

      ListViewItem ret = new ListViewItem(items);
      ret.ToolTipText = this.Tooltip;
      return ret;
    }

    /// <summary>
    /// Each attribute is read in its own try block, so one failure leaves the others filled in.
    /// Only a failure while converting the value sets HasError.
    /// </summary>
    private void Initialize(PIPoint pPoint, PIValue pValue)
    {
      // protect from error in later accessing of the PIPoint
      try
      {
        ServerName = pPoint.Server.Name;
      }
      catch
      {
        ServerName = "?"; // can happen for closed servers
      }

      // protect from error in later accessing of the PIPoint
      try
      {
        TagName = pPoint.Name;
      }
      catch
      {
        TagName = "?"; // can happen for deleted points
      }

      // protect from error in later accessing of the PIPoint
      try
      {
        Descriptor = pPoint.PointAttributes["descriptor"].Value.ToString();
      }
      catch
      {
        Descriptor = "?"; // can happen for deleted points
      }

      // the time needs to be converted into a friendly format
      try
      {
        UTCSeconds = pValue.TimeStamp.UTCSeconds;
      }
      catch
      {
        UTCSeconds = -1; // cannot be valid negative value for UTCSeconds, we check for -1 specifically to indicate error
      }

      // covert the value to a string
      try
      {
        object o = pValue.Value;
        //
        // convert the value to a string (without formatting)
        //

        // deal with null first
        if (null == o)
        {
          Value = "null";
        }
          // Deal with DigitalStates
        else if (o is DigitalState)
        {
          Value = ((DigitalState)o).Name;
        }
          // Deal with PITimes
        else if (o is PITime)
        {
          // Get the PointSource's TimeZoneInfo for the PITime formatting, default
          // will be the same as local time
          _cachedPITimeFormat.TimeZoneInfo = pPoint.Server.PITimeZoneInfo;
          _cachedPITimeFormat.UTCSeconds = ((PITime)o).UTCSeconds;
          Value = _cachedPITimeFormat.OutputString;
        }
          // Deal with Arrays and DBNulls
        else if (o is Array || o is DBNull)
        {
          // Arrays and DBNull show their type name instead of their contents.
          Value = o.GetType().ToString();
        }
        else if (o is string)
        {
          // just output whatever is there because it is already a string
          Value = o.ToString();
        }
        else if (null != o)
        {
          // get the engineering units
          EngUnits = pPoint.PointAttributes["EngUnits"].Value.ToString();

          // if the point is a floating point type then convert it to a string
          // using the DisplayDigits setting
          if ( pPoint.PointType == PointTypeConstants.pttypFloat16 ||
               pPoint.PointType == PointTypeConstants.pttypFloat32 ||
               pPoint.PointType == PointTypeConstants.pttypFloat64 )
          {
            // Unboxing to short succeeds only if the attribute value is boxed as a short. Any
            // other type throws and is reported through HasError.
            short displayDigits = (short)pPoint.PointAttributes["DisplayDigits"].Value;

            // If we actually have a value of type numeric use the DisplayDigits
            // attribute to controll the number of digits displayed after the decimal
            if (displayDigits >= 0)
            {
              // positive numbers are in "Fixed" notation mode (like for 5.23409, 2 digits displayDigits "FIXED" will be 5.23)
              Value = System.Convert.ToDouble(o).ToString("F" + displayDigits.ToString());
            }
            else
            {
              // negative numbers are in "% Significant Digits" mode (like for 5897.234, 2 digits displayDigits "TOTAL" will be 5900)
              double numberVal = System.Convert.ToDouble(o);
              // A displayDigits of -3 gives format "G3", so 12.3456 becomes "12.3".
              Value = numberVal.ToString("G" + ((-1) * displayDigits).ToString());
            }
          }
            // otherwise just "TryToString"
          else
          {
            try
            {
              Value = o.ToString();
            }
            catch
            {
              // If ToString throws, the type name is shown and no error is recorded.
              Value = o.GetType().ToString();
            }
          }
        }
      }
      catch (Exception ex)
      {
        HasError = true;
        // GetValueWithEngUnits shows this message in place of the value.
        ErrorMessage = ex.Message;
      }
    } // Initialize()
  } // class TagSnapshotSummary


  /// <summary>
  /// Provides special semantics for sorting <see cref="TagSnapshotSummary" />
  /// supporting TagName, Server, Value, Timestamp and Descriptor
  /// </summary>
  /// <remarks>Assumes that the actual <see cref="ListView" /> control that is based on any
  /// given sorted instance of this class is in VirtualModel</remarks>
  internal class TagSnapshotSummarySorter : IComparer<TagSnapshotSummary>
  {
    TagSnapshotColumnHeader _sortField;
    SortOrder _sortDirection;

    internal TagSnapshotSummarySorter(
      TagSnapshotColumnHeader sortField,
      SortOrder sortDirection
      )
    {
      _sortField = sortField;
      _sortDirection = sortDirection;
    }

    public int Compare(TagSnapshotSummary summary1, TagSnapshotSummary summary2)
    {
      int returnValue = 0; 

      // Without a sort direction, only the original order is used
      if (_sortDirection != SortOrder.None)
      {
        // Deal with summary1 or summary2 being null
        if (null == summary1)
        {
          // Nulls are compared before the descending flip, so they sort first in either direction.
          returnValue = (null == summary2) ? 0 : -1;
        }
        else if (null == summary2)
        {
          returnValue = 1;
        }
        else
        {
          switch(_sortField)
          {
            case TagSnapshotColumnHeader.Server:
              returnValue = summary1.ServerName.CompareTo(summary2.ServerName);
              break;
            
            case TagSnapshotColumnHeader.SnapTime:
              // Unreadable timestamps are stored as -1, so they sort before valid ones in
              // ascending order.
              returnValue = summary1.UTCSeconds.CompareTo(summary2.UTCSeconds);
              break;
            
            case TagSnapshotColumnHeader.SnapValue:
              double val1;
              double val2;
              // We could be sorting on mixed values (numeric and string, or just strings) so
              // compute the proper sort order based on types
              if (double.TryParse(summary1.Value, out val1) &&
                  double.TryParse(summary2.Value, out val2))
              {
                returnValue = val1.CompareTo(val2);
              }
              else
              {
                returnValue = string.Compare(summary1.Value, summary2.Value);
              }
              break;

            case TagSnapshotColumnHeader.TagDescr:
              returnValue = summary1.Descriptor.CompareTo(summary2.Descriptor);
              break;

            case TagSnapshotColumnHeader.TagName:
              returnValue = summary1.TagName.CompareTo(summary2.TagName);
              break;

            default:
              returnValue = 0;
              break;
          }
          
          // Be sure to sort correctly in descending order
          if (_sortDirection == SortOrder.Descending)
          {
            returnValue = -returnValue;
          }
        }
      }

      // If the items haven't been sorted by the requested criteria,
      // then sort by the tag snapshot summary item's original order 
      // within its source list
      if (returnValue == 0)
        returnValue = summary1.Order.CompareTo(summary2.Order);
      
      return returnValue;
    }
  } // TagSnapshotSummarySorter
}
