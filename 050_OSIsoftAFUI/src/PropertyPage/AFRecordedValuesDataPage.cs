using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using OSIsoft.AF;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Data;
using OSIsoft.AF.Time;
using OSIsoft.AF.UnitsOfMeasure;

namespace OSIsoft.AF.UI.PropertyPage
{
	/// <summary>
	/// Summary description for AFRecordedValuesDataPage.
	/// </summary>
	internal class AFRecordedValuesDataPage : AFBaseDataPage
	{
		#region Nested Types

		/// <summary>
		/// Snapshot of one retrieval's inputs. It is attached to trend traces so they can re-query
		/// later with the same settings.
		/// </summary>
		internal class ArchiveParameters
		{
			public AFAttribute mAttribute;
			public AFBaseDataPage.RecordedRetrievalType mRetrievalType;
			public AFBoundaryType mBoundaryType;
			public string mFilterText;
			public bool mIncludeFilteredValues;
			public int mEventCount;
			public UOM mUOM;
			public bool mShiftOn;

			public ArchiveParameters()
			{
			}
		}

		/// <summary>
		/// Persists boundary type, event count and retrieval type per page name through
		/// UserSettings. Failures in save and restore are swallowed so a bad stored setting never
		/// blocks the page.
		/// </summary>
		internal class AFDataPagePersist
		{
			[NonSerialized]
			private AFRecordedValuesDataPage mPage;

			private AFBaseDataPage.RecordedRetrievalType mRecordedRetrievalType;
			private AFBoundaryType mBoundaryType;
			private int mEventCount;

			public AFDataPagePersist(AFRecordedValuesDataPage page)
			{
				mPage = page;
			}

			public void Save()
			{
				if (mPage == null)
					return;

				try
				{
					GatherPageValues();
					UserSettings.SaveClass(mPage.Name, this);
				}
				catch (System.Exception)
				{
				}
			}

			public void Restore()
			{
				if (mPage == null)
					return;

				try
				{
					// Defaults are set first so any field missing from the stored settings keeps a
					// valid value.
					InitializeDefaultValues();
					UserSettings.RestoreClass(mPage.Name, this.GetType(), this, true);
					InitializePage();
				}
				catch (System.Exception)
				{
				}
			}

			public void ResetPage()
			{
				InitializeDefaultValues();
				InitializePage();
			}

			private void InitializeDefaultValues()
			{
				if (mPage == null)
					return;

				// The event count default of 100 matches the designer value and lies within the
				// control's 1 to 150000 range.
				mBoundaryType = mPage.mDefaultBoundaryType;
				mEventCount = 100;
				mRecordedRetrievalType = mPage.mDefaultRecordedRetrievalType;
			}

			private void GatherPageValues()
			{
				if (mPage == null)
					return;

				mBoundaryType = mPage.BoundaryType;
				mEventCount = mPage.numEventCount.IntValue;
				mRecordedRetrievalType = mPage.RetrievalType;
			}

			private void InitializePage()
			{
				if (mPage == null)
					return;

				try
				{
					// Controls are set under the initializing state so their change handlers treat
					// this as a programmatic update.
					mPage.SaveInitializingState(true);
					mPage.cmbBoundaryType.AFSelection = mBoundaryType;
					mPage.numEventCount.SetValue(mEventCount);
					mPage.cmbRetrievalType.AFSelection = mRecordedRetrievalType;
				}
				catch (System.Exception)
				{
				}
				finally
				{
					mPage.RestoreInitializingState();
				}
			}
		}

		#endregion // Nested Types

		private AFDataPagePersist mPersistObject;

		private const QualityColumns kArchiveQualityColumns = QualityColumns.All;

		// This is a snapshot of the most recent retrieval of values from the server
		// It allows us to recreate these values on demand if the time range has changed
		private ArchiveParameters mLastArchiveParamters;

		/// <summary>
		/// Default constructor
		/// </summary>
		public AFRecordedValuesDataPage()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
			SetDataGridView(afDataGridView);

			// Manage size chanages in the panel to compensate for the dockable state.
			this.statusStrip.SizeChanged += new EventHandler(statusStrip_SizeChanged);
			this.btnRefresh.LocationChanged += new EventHandler(btnRefresh_LocationChanged);

			// The persist object must exist and restore after the combos are filled, or the
			// restored selections have no items to match.
			mPersistObject = new AFDataPagePersist(this);
			// Combos get their items and defaults before Restore overwrites the selections.
			InitializeCombos();
			if (mPersistObject != null)
				mPersistObject.Restore();
			SetTimeControls(this.pickerStartTime, this.pickerEndTime);
			SetAcceptButton(this.btnRefresh);
			SetStatusLabel(this.toolStripStatusLabel);
			SetTimeRangeAdjustCtrl(this.afAdjustTimeRange);
			SetFilterControls(txtFilter, chkShowFiltered);
			SetAttributeTextButtonCtrl(txtAttribute);

			AddTrendDisplay(afDataGridView);
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				try
				{
					if ( components != null )
					{
						components.Dispose();
					}
					imageList = null;
				}
				catch (System.Exception)
				{
				}
			}

			// Now pass along to base
			base.Dispose(disposing);
		}

		protected override AFBaseDataPage.QualityColumns DefaultQualityColumns  { get { return QualityColumns.All; } }

		#region DataTable

		protected DataTable CreateRetrievalModeTable()
		{
			DataTable dataTable = null;
			try
			{
				dataTable = new DataTable("Archive");
				dataTable.Locale = CultureInfo.CurrentCulture;
				AddQuality(dataTable, DefaultQualityColumns);
				AddColumn(dataTable, Properties.Resources.TITLE_RetrievalMode,						typeof(System.String),	true,	false);
				AddColumn(dataTable, Properties.Resources.TITLE_TimeStamp,									typeof(DateTime),				true,	false);
				AddColumn(dataTable, Properties.Resources.TITLE_Value,												typeof(System.String),	true,	false);
			}
			catch (System.Exception)
			{
				dataTable = null;
			}

			return dataTable;
		}

		protected DataTable CreateArchiveTable()
		{
			DataTable dataTable = null;
			try
			{
				dataTable = new DataTable("Archive");
				dataTable.Locale = CultureInfo.CurrentCulture;
				AddQuality(dataTable, DefaultQualityColumns);
				AddColumn(dataTable, Properties.Resources.TITLE_TimeStamp,							typeof(DateTime),				true,	false);
				AddColumn(dataTable, Properties.Resources.TITLE_Value,										typeof(System.String),	true,	false);
			}
			catch (System.Exception)
			{
				dataTable = null;
			}

			return dataTable;
		}
		#endregion  // DataTable

		#region Trend Handling
		/// <summary>
		/// Save the parameters for the most recent archive retrieval.
		/// </summary>
		/// <param name="attribute"></param>
		/// <param name="retrievalType"></param>
		/// <param name="boundaryType"></param>
		/// <param name="filterText"></param>
		/// <param name="includeFilteredValues"></param>
		/// <param name="eventCount"></param>
		/// <param name="uom"></param>
		/// <param name="shiftOn"></param>
		private void SetLastArchiveParamters(AFAttribute attribute, AFBaseDataPage.RecordedRetrievalType retrievalType, AFBoundaryType boundaryType, String filterText, bool includeFilteredValues, int eventCount, UOM uom, bool shiftOn)
		{
			// A fresh object is created on every retrieval instead of mutating the old one,
			// because traces keep a reference through GetTrendUpdateTag. Mutating would change
			// parameters for traces already plotted.
			mLastArchiveParamters = new ArchiveParameters();
			mLastArchiveParamters.mAttribute = attribute;
			mLastArchiveParamters.mRetrievalType = retrievalType;
			mLastArchiveParamters.mBoundaryType = boundaryType;
			mLastArchiveParamters.mFilterText = filterText;
			mLastArchiveParamters.mIncludeFilteredValues = includeFilteredValues;
			mLastArchiveParamters.mEventCount = eventCount;
			mLastArchiveParamters.mUOM = uom;
			mLastArchiveParamters.mShiftOn = shiftOn;
		}

		protected override object GetTrendUpdateTag()
		{
			return mLastArchiveParamters;
		}

		/// <summary>
		/// Update the values in the watch independent of the update from the mainform based on the timerange change.
		/// </summary>
		/// <param name="e"></param>
		protected override void HandleTrendUpdate(AFTrendPage.AFTrendTrace.TimeRangeUpdatedArgs e)
		{
			// Always call the base on the subclasses.
			base.HandleTrendUpdate(e);

			if (e == null)
				return;
			if (e.Trace == null)
				return;

			// Manage the conversation between the trace and the page.
			ArchiveParameters taggedParameters = e.Trace.TrendUpdateTag as ArchiveParameters;
			if (taggedParameters == null)
				return;
			if (!AFValid(taggedParameters.mAttribute))
				return;

			// Now get the changed values and update the trace.
			try
			{
				string status = String.Empty;
				e.Trace.UpdateStatusMessage = status;
				// The trace's own retrieval uses the parameters captured at plot time, not the
				// current control values, with only the time range taken from the trace. By-count
				// and single-time modes use the trace start as their start time.
				AFValues values = GetTheArchiveValues(taggedParameters.mAttribute
					, e.TimeRange
					, e.TimeRange.StartTime
					, taggedParameters.mRetrievalType
					, taggedParameters.mBoundaryType
					, taggedParameters.mFilterText
					, taggedParameters.mIncludeFilteredValues
					, taggedParameters.mEventCount
					, taggedParameters.mUOM
					, taggedParameters.mShiftOn
					, out status);
				e.Trace.UpdateStatusMessage = status;

				// Make sure there is a valid set of values.
				if (values != null  &&  values.Count > 0)
				{
					// An empty or null result leaves the trace data unchanged and e.Update false;
					// only the status message is updated.
					e.Trace.SetAFValues(values);
					e.Trace.SetTimeRange(e.TimeRange);
					e.Update = true;
				}
			}
			catch (Exception ex)
			{
				e.Trace.UpdateStatusMessage = ex.Message;
			}
		}

		#endregion

		/// <summary>
		/// Return true if the data is being determined from the returned values.
		/// When true the controls reflect the timerange of the returned values.
		/// When false the controls reflect the timerange used in the retrieval process.
		/// </summary>
		protected override bool DetermineRangeFromValues
		{
			get
			{
				// Only time-range retrieval has a known end time. Count and single-time modes take
				// their range from the returned values.
				return (RetrievalType != RecordedRetrievalType.TimeRange) ? true : false;
			}
		}

		/// <summary>
		/// Return true to force the trends to the new values to possibly be drawn in step.
		/// When false the page will determine the step value.
		/// </summary>
		protected override bool ForceStep
		{
			get
			{
				// Single-time results are a few values at related instants, so they are drawn
				// stepped instead of interpolated.
				return (RetrievalType == RecordedRetrievalType.SingleTime) ? true : false;
			}
		}

		#region Archive Interface
		private AFValues GetArchiveValues(AFAttribute attribute)
		{
			if (!AFValid(attribute))
				return null;	// nothing to do

			string statusMessage = String.Empty;
			try
			{
				// Parameters are recorded before retrieval, so the snapshot reflects this request
				// even if retrieval throws.
				SetLastArchiveParamters(attribute, RetrievalType, BoundaryType, FilterText, IncludeFilteredValues, EventCount, UOM, ShiftOn);

				RawAFValues = GetTheArchiveValues(attribute
						, TimeRange
						, StartTime
						, RetrievalType
						, BoundaryType
						, FilterText
						, IncludeFilteredValues
						, EventCount
						, UOM
						, ShiftOn
						, out statusMessage);

				DisplayStatusMethod(statusMessage);
			}
			catch (System.Exception e)
			{
				DisplayStatusMethod(e.Message);
				// The status is shown first so the message survives the rethrow. throw e resets
				// the stack trace.
				throw e;
			}
			return RawAFValues;
		}


		/// <summary>
		/// Get the archive values
		/// </summary>
		/// <param name="attribute">The attribute in question.</param>
		/// <param name="timeRange">The timerange to use in a the query.</param>
		///		Use when retrieval type is TimeRange
		/// <param name="startTime">The start time to use when the retrieval type is not the default</param>
		/// <param name="retrievalType">The type of retrieval used for the time/count paramters.</param>
		/// <param name="boundaryType">How to handle the start and stop times of the returned data.</param>
		/// <param name="filterText">The filter to be applied during the archive retrieval.</param>
		/// <param name="includeFilteredValues">Whether or not to include the filtered values in the returned collection.</param>
		/// <param name="eventCount">The number of events to retrieve.</param>
		///		Use when retrieval type is ForeardFromStartTime or BackwardFromStartTime
		/// <param name="uom">The UOM of the returned values.</param>
		/// <param name="shiftOn">Apply the pi time shift if the value is chosen.</param>
		/// <param name="statusMessage">Return string to be displayed in the parent's status string.</param>
		/// <returns></returns>
		internal static AFValues GetTheArchiveValues(AFAttribute attribute
			, AFTimeRange timeRange
			, AFTime startTime
			, AFBaseDataPage.RecordedRetrievalType retrievalType
			, AFBoundaryType boundaryType
			, String filterText
			, bool includeFilteredValues
			, int eventCount
			, UOM uom
			, bool shiftOn
			, out string statusMessage)
		{
			statusMessage = String.Empty;
			if (!AFValid(attribute))
				return null;	// nothing to do

			// Since databrowse is using a control that can display multiple units, we need to make sure that we are using a unit that is
			// compatible with the current item being selected.
			uom = GetCompatibleUOM(attribute, uom);

			// data may be null; then no branch runs and the result is null with a zero-count
			// headline.
			AFData data = attribute.Data;
			bool supportsGetValues = AFBaseDataPage.SupportsGetValues(attribute);
			bool supportsArchive = AFBaseDataPage.SupportsRecordedValues(attribute);
			// supportsArchive is computed but the decision below uses SupportsRecordedValues
			// directly.
			if (!supportsGetValues)
			{
				statusMessage = Properties.Resources.MSG_AttributeDoesNotSupportArchive;
				return null;
			}

			AFValues values = null;
			try
			{
				// Start the timer so we can report a total time requried for the process.
				System.Diagnostics.Stopwatch timer = new Stopwatch();
				timer.Start();
				string headline = Properties.Resources.MSG_ValuesReturned;

				// Queries for these attributes should use the GetValueMethod because the archive
				// value method shows up a single value for the whole time range specified.
				if (supportsGetValues  &&  data != null)
				{
					switch (retrievalType)
					{
						case AFBaseDataPage.RecordedRetrievalType.TimeRange:
							// Time shift forces the GetValues path even when recorded values are
							// supported, so RecordedValues is only used unshifted.
							if (AFBaseDataPage.SupportsRecordedValues(attribute)  &&  !shiftOn)
							{
								values = data.RecordedValues(timeRange, boundaryType, uom, filterText, includeFilteredValues);
							}
							else
							{
								// This path ignores boundary type, filter text and the
								// include-filtered flag, and reports a different headline so the
								// status shows which method ran.
								values = attribute.GetValues(timeRange, 0, uom);
								headline = Properties.Resources.MSG_ValuesReturnedUsingGetValues;
							}
							break;
						case AFBaseDataPage.RecordedRetrievalType.BackwardFromStartTime:
						case AFBaseDataPage.RecordedRetrievalType.ForwardFromStartTime:
							{
								bool forward = (retrievalType == AFBaseDataPage.RecordedRetrievalType.ForwardFromStartTime);
								// When by-count retrieval is not supported, values stays null. The
								// status message set here is then overwritten by the headline
								// below with a count of 0.
								if (AFBaseDataPage.SupportsRecordedValuesByCount(attribute))
								{
									values = data.RecordedValuesByCount(startTime, eventCount, forward, boundaryType, uom, filterText, includeFilteredValues);
								}
								else
								{
									statusMessage = Properties.Resources.MSG_AttributeDoesNotRecordedValuesByCount;
								}
							}
							break;
						case AFBaseDataPage.RecordedRetrievalType.SingleTime:
							if (AFBaseDataPage.SupportsRecordedValue(attribute)  &&  !shiftOn)
							{
								// The order of these nine adds is a contract with
								// AddRetrievalRows, which labels rows by index. Reordering,
								// inserting or removing one mislabels every row after it.
								values = new AFValues();
								values.Add(data.RecordedValue(startTime, AFRetrievalMode.AtOrAfter, uom));
								values.Add(data.RecordedValue(startTime, AFRetrievalMode.AtOrBefore, uom));
								values.Add(data.RecordedValue(startTime, AFRetrievalMode.Auto, uom));
								values.Add(data.RecordedValue(startTime, AFRetrievalMode.After, uom));
								values.Add(data.RecordedValue(startTime, AFRetrievalMode.Before, uom));
								values.Add(data.RecordedValue(startTime, AFRetrievalMode.Exact, uom));
								values.Add(data.InterpolatedValue(startTime, uom));
								values.Add(attribute.GetValue(uom));
								values.Add(data.EndOfStream(uom));
							}
							else
							{
								// The fallback yields exactly two values, value at the start time
								// then current value, which AddRetrievalRows recognises by Count
								// == 2.
								values = new AFValues();
								values.Add(attribute.GetValue(startTime, uom));
								values.Add(attribute.GetValue(uom));
							}
							break;
					}
				}

				// The headline format takes the value count as {0} and elapsed seconds as {1}. For
				// example, 250 values in 1.5 s gives count 250, 1.5.
				TimeSpan span = timer.Elapsed;
				int count = (values != null) ? values.Count : 0;
				statusMessage = String.Format(headline, count, span.TotalSeconds);
			}
			catch (System.Exception ex)
			{
				throw ex;
			}
			return values;
		}
  
		// Given a list of values (rows of data ) add the appropriate 
		// rows to the table 
		void AddArchiveRows(DataTable dataTable, AFValues afvalues)
		{
			if ((dataTable == null)  ||  (afvalues == null)  ||  (afvalues.Count <= 0))
				return;

			DataTable buildTable = dataTable;
			int rows = 0;

			//Assume that the values are in the order we want to add them.
			try
			{
				// Rows are loaded in batches of PagingCount. After each batch, loading is ended
				// and a partial change is raised (true), so the grid can show progress before the
				// final change (false).
				buildTable.BeginLoadData();
				for (int i = 0; i < afvalues.Count; i++)
				{
					// Cancellation is checked before and after each row. Returning skips the final
					// data change, but the finally still ends load data so the table is not left
					// in load mode.
					if (this.CancellationPending)
						return;

					AFValue afvalue = afvalues[i];
					// Null entries are skipped and do not count toward the paging batch.
					if (afvalue == null)
						continue;

					AddArchiveRow(buildTable, afvalue);
					if (this.CancellationPending)
						return;

					++rows;
					if (rows >= PagingCount)
					{
						buildTable.EndLoadData();
						CallGetDataChange(buildTable, true);
						buildTable.BeginLoadData();
						rows = 0;
					}
				}
			}
			finally
			{
				buildTable.EndLoadData();
			}

			if (this.CancellationPending)
				return;

			CallGetDataChange(buildTable, false);
		}

		void AddArchiveRow(DataTable dataTable, AFValue afvalue)
		{
			if (dataTable == null)
				return;
		
			DataRow aRow = dataTable.NewRow();

			aRow[TimeStampIndex(dataTable)] = afvalue.Timestamp.LocalTime;

			string v = Properties.Resources.NODE_Empty;
			object rawValue = afvalue.Value;
			string strValue = rawValue as string;
			// Strings are shown as-is. Other non-null values are formatted with the page UOM. A
			// null value keeps the NODE_Empty text.
			if ((rawValue != null)  &&  (strValue == null))
			{
				object valueobj = AFPropertyPage.GetValueDisplay(afvalue, afvalue.Attribute, UOM, false);

				// We could be gathering the values using the custom context, in which case we will need to use the current context to show the data.
				if (UserSettings.UseDisplayDigits  &&  AFGridViewBase.AllowDisplayDigits(afvalue.ValueType))
				{
					valueobj = afvalue.DisplayValue(afvalue.Attribute.DisplayDigits, null, true);
				}

				v = AFValueTypedCell.GetString(valueobj, true);
			}
			else if (strValue != null)
			{
				v = strValue;
			}
			aRow[ValueIndex(dataTable)] = v;

			SetQuality(aRow, DefaultQualityColumns, afvalue);

			dataTable.Rows.Add(aRow); // finished this row
		}

		// Given a row that already exists in the database table with the schema describe in this dialog.
		void AddArchiveRow(AFValue afvalue, DataRow dataRow)
		{
			if (dataRow == null)
				return;

			dataRow[Properties.Resources.TITLE_TimeStamp] = afvalue.Timestamp.LocalTime;

			string v = Properties.Resources.NODE_Empty;
			object rawValue = afvalue.Value;
			string strValue = rawValue as string;
			if ((rawValue != null)  &&  (strValue == null))
			{
				object valueobj = AFPropertyPage.GetValueDisplay(afvalue, afvalue.Attribute, UOM, false);

				// We could be gathering the values using the custom context, in which case we will need to use the current context to show the data.
				if (UserSettings.UseDisplayDigits  &&  AFGridViewBase.AllowDisplayDigits(afvalue.ValueType))
				{
					valueobj = afvalue.DisplayValue(afvalue.Attribute.DisplayDigits, null, true);
				}

				v = AFValueTypedCell.GetString(valueobj, true);
			}
			else if (strValue != null)
			{
				v = strValue;
			}
			dataRow[Properties.Resources.TITLE_Value] = v;

			SetQuality(dataRow, DefaultQualityColumns, afvalue);
		}

		// Given a list of values (rows of data ) add the appropriate 
		// rows to the table 
		void AddRetrievalRows(DataTable dataTable, AFValues afvalues)
		{
			if ((dataTable == null)  ||  (afvalues == null))
				return;

			// Single-time retrieval returns either 9 values (full mode set) or 2 values (fallback
			// through GetValue). The count picks the row labels, so index i must match position i
			// in the list built in GetTheArchiveValues. Any other count adds no rows but still
			// raises the data-change call.
			if (afvalues.Count == 9)
			{
				// We know the expected order of these values.
				if (afvalues[0] != null)
					AddRetrievalRow(dataTable, AFValueTypedCell.GetString(AFRetrievalMode.AtOrAfter), afvalues[0]);
				if (afvalues[1] != null)
					AddRetrievalRow(dataTable, AFValueTypedCell.GetString(AFRetrievalMode.AtOrBefore), afvalues[1]);
				if (afvalues[2] != null)
					AddRetrievalRow(dataTable, AFValueTypedCell.GetString(AFRetrievalMode.Auto), afvalues[2]);
				if (afvalues[3] != null)
					AddRetrievalRow(dataTable, AFValueTypedCell.GetString(AFRetrievalMode.After), afvalues[3]);
				if (afvalues[4] != null)
					AddRetrievalRow(dataTable, AFValueTypedCell.GetString(AFRetrievalMode.Before), afvalues[4]);
				if (afvalues[5] != null)
					AddRetrievalRow(dataTable, AFValueTypedCell.GetString(AFRetrievalMode.Exact), afvalues[5]);
				if (afvalues[6] != null)
					AddRetrievalRow(dataTable, Properties.Resources.CRI_Interpolated, afvalues[6]);
				if (afvalues[7] != null)
					AddRetrievalRow(dataTable, Properties.Resources.TITLE_CurrentValue, afvalues[7]);
				if (afvalues[8] != null)
					AddRetrievalRow(dataTable, AFValueTypedCell.GetString(AFEventHorizonMode.Now), afvalues[8]);
			}
			else if (afvalues.Count == 2)
			{
				if (afvalues[0] != null)
					AddRetrievalRow(dataTable, Properties.Resources.TITLE_GetValue, afvalues[0]);
				if (afvalues[1] != null)
					AddRetrievalRow(dataTable, Properties.Resources.TITLE_CurrentValue, afvalues[1]);
			}
			CallGetDataChange(dataTable, false);
		}

		/// <summary>
		/// Add information about a retrieval event in the dataTable.
		/// </summary>
		/// <param name="dataTable"></param>
		/// <param name="mode"></param>
		/// <param name="afvalue"></param>
		void AddRetrievalRow(DataTable dataTable, string mode, AFValue afvalue)
		{
			if (dataTable == null)
				return;
		
			DataRow aRow = dataTable.NewRow();

			aRow[Properties.Resources.TITLE_RetrievalMode] = mode;
			// afvalue is dereferenced here before the null check below. Callers only pass non-null
			// values.
			aRow[Properties.Resources.TITLE_TimeStamp] = afvalue.Timestamp.LocalTime;

			string v = Properties.Resources.NODE_Empty;
			object rawValue = (afvalue != null)?afvalue.Value:null;
			string strValue = rawValue as string;
			if ((rawValue != null)  &&  (strValue == null))
			{
				object valueobj = AFPropertyPage.GetValueDisplay(afvalue, afvalue.Attribute, UOM, false);

				// We could be gathering the values using the custom context, in which case we will need to use the current context to show the data.
				if (UserSettings.UseDisplayDigits  &&  AFGridViewBase.AllowDisplayDigits(afvalue.ValueType))
				{
					valueobj = afvalue.DisplayValue(afvalue.Attribute.DisplayDigits, null, true);
				}

				v = AFValueTypedCell.GetString(valueobj, true);
			}
			else if (strValue != null)
			{
				v = strValue;
			}
			aRow[Properties.Resources.TITLE_Value] = v;

			SetQuality(aRow, DefaultQualityColumns, afvalue);

			dataTable.Rows.Add(aRow); // finished this row
		}
		#endregion  // Archive Interface.

		#region AFBaseDataPage Overrides
		protected override string TraceIdentity { get { return Properties.Resources.TRACE_RecordedValues; } }

		protected override DataTable CreateTable()
		{
			DataTable table;
			// The schema depends on retrieval type: single time adds a retrieval-mode column. The
			// table must be rebuilt when the type changes, because AddTheRows picks its row
			// builder by the same test.
			if (RetrievalType == AFBaseDataPage.RecordedRetrievalType.SingleTime)
			{
				table = CreateRetrievalModeTable();
			}
			else
			{
				table = CreateArchiveTable();
			}
			return table;
		}

		protected override object GetValues(AFAttribute attribute)
		{
			return GetArchiveValues(attribute);
		}

		protected override void AddTheRows(DataTable dataTable, object values)
		{
			AFValues retrievedValues = values as AFValues;
			if (retrievedValues != null)
			{
				if (RetrievalType == RecordedRetrievalType.SingleTime)
				{
					AddRetrievalRows(dataTable, retrievedValues);
				}
				else
				{
					AddArchiveRows(dataTable, retrievedValues);
				}
			}
		}

		#endregion // AFBaseDataPage Overrides

		// Following are the values that describe the state of the page.

		#region Property Accessors
		/// <summary>
		/// Return the count of attribute values that might be returned.
		/// </summary>
		protected int EventCount
		{
			get
			{
				int eventCount = this.numEventCount.IntValue;
				return eventCount;
			}
		}

		/// <summary>
		/// Return the text in the filter text control.
		/// </summary>
		protected override string FilterText
		{
			get
			{
				return this.txtFilter.Text;
			}
		}

		protected override AFBoundaryType BoundaryType
		{
			get
			{
				// Falls back to Inside when the combo holds no boundary-type selection, for
				// example while items are being rebuilt.
				AFBoundaryType boundaryType = AFBoundaryType.Inside;
				object o = this.cmbBoundaryType.AFSelection;
				if (o is AFBoundaryType)
					boundaryType = (AFBoundaryType)o;
				return boundaryType;
			}
		}

		/// <summary>
		/// Return how the retrieval will be performed.
		/// </summary>
		protected override AFBaseDataPage.RecordedRetrievalType RetrievalType
		{
			get
			{
				AFBaseDataPage.RecordedRetrievalType retrievalType = this.mDefaultRecordedRetrievalType;
				object o = this.cmbRetrievalType.AFSelection;
				if (o is AFBaseDataPage.RecordedRetrievalType)
					retrievalType = (AFBaseDataPage.RecordedRetrievalType)o;
				return retrievalType;
			}
		}

		/// <summary>
		/// Compute the current timerange.
		/// </summary>
		protected override AFTimeRange TimeRange
		{
			get
			{
				return (new AFTimeRange(StartTime, EndTime));
			}
		}

		/// <summary>
		/// Return true when the Include Filter'd Out Values checkbox is checked.
		/// </summary>
		protected override bool IncludeFilteredValues
		{
			get
			{
				return chkShowFiltered.Checked;
			}
		}
		#endregion

		/// <summary>
		/// Called after scrolling has completed.
		/// </summary>
		protected override void ScrollEnded()
		{
			AutoSizeTheColumn(afDataGridView, Properties.Resources.TITLE_TimeStamp, DataGridViewAutoSizeColumnMode.DisplayedCells);
		}

		/// <summary>
		/// Called after the table has been loaded and the Show method has been called.
		/// </summary>
		protected override void TableLoaded()
		{
			// Always call the base first.
			base.TableLoaded();

			if (this.afDataGridView == null)
				return;

			try
			{
				// Make the quality columns as small as possible.
				SetQualityWidths(afDataGridView, DefaultQualityColumns);
				ScrollEnded(); // Attempt to set the width of the timestamp column after the table is loaded.
				SetAutoSizeColumn(afDataGridView, Properties.Resources.TITLE_Value, DataGridViewAutoSizeColumnMode.Fill);
				SetAutoSizeColumn(afDataGridView, Properties.Resources.TITLE_Value, DataGridViewAutoSizeColumnMode.None);
				SetSortMode(afDataGridView, DefaultQualityColumns, DataGridViewColumnSortMode.Programmatic);
			}
			catch (System.Exception)
			{
			}
		}

		/// <summary>
		/// Initialize all the control with their custom data
		/// </summary>
		protected void InitializeCombos()
		{
			InitializeCombo(this.cmbBoundaryType, typeof(AFBoundaryType));
			this.cmbBoundaryType.AFSelection = AFBoundaryType.Inside;

			InitializeCombo(this.cmbRetrievalType, typeof(AFBaseDataPage.RecordedRetrievalType));
			this.cmbRetrievalType.AFSelection = RecordedRetrievalType.TimeRange;
		}

		/// <summary>
		/// Fill In Fields.
		/// </summary>
		protected override void FillInFields()
		{
			try
			{
				SaveInitializingState(true);
				if (this.AFAttribute == null)
				{
					ClearFields();
					return;
				}
				txtAttribute.Text = this.AFAttribute.Name;
  
				// If we have gotten this far and we don't have an initial display, create it.
				if (!this.InitialDisplayCompleted)
				{
					DisplayDataColumns();
					BuildDataGridView();
					InitialDisplayCompleted = true;
				}

				ResetFieldStates();
			}
			catch (Exception)
			{
				return; // Nothing to do, object not accessible....
			}
			finally
			{
				RestoreInitializingState();
			}
		}

		/// <summary>
		/// Compute the height for the DataGridView and set it.
		/// </summary>
		private void AdjustDataGridViewSize()
		{
			try
			{
				SaveInitializingState(true);
				// The height equals the distance between the bottom of the list and the top of the status box.
				afDataGridView.Height = Math.Max(0, (statusStrip.Top - statusStrip.Margin.Top) - afDataGridView.Top - afDataGridView.Margin.Bottom);

				// Adjust the width of this container.
				DrawingHelper.AdjustWidth(afDataGridView, btnRefresh);
			}
			catch (System.Exception)
			{
			}
			finally
			{
				RestoreInitializingState();
			}
		}

		/// <summary>
		/// Called when the statusbar is resized.
		/// This changes the size of the panel so we need adjust our controls.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void statusStrip_SizeChanged(object sender, System.EventArgs e)
		{
			AdjustDataGridViewSize();
		}

		/// <summary>
		/// Called when the refresh button changes its location
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void btnRefresh_LocationChanged(object sender, System.EventArgs e)
		{
			// Ignore when we haven't even created ourselves yet.
			if (!this.IsHandleCreated)
				return;

			AdjustDataGridViewSize();
		}

		protected override void OnFontChanged(EventArgs e)
		{
			base.OnFontChanged (e);

			try
			{
				this.statusStrip.Font = this.Font;
			}
			catch (System.Exception)
			{
			}
		}

		protected override void OnHandleDestroyed(EventArgs e)
		{
			// Settings are saved when the handle goes away, so the last choices persist even if
			// Dispose is never reached.
			if (this.mPersistObject != null)
				this.mPersistObject.Save();

			base.OnHandleDestroyed(e);
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			SetPlotButton(this.btnPlot);
		}

		protected override void OnSizeChanged(EventArgs e)
		{
			base.OnSizeChanged(e);
			// Resizing before the handle exists schedules no layout.
			this.GeneralWorkRequired = this.IsHandleCreated;
		}

		protected override void RefreshButtonTextChanged()
		{
			base.RefreshButtonTextChanged();
			try
			{
				// Check the horizontal placement of these two buttons and make sure they don't overlap.
				Control[] controls = new Control[] { btnReset, btnRefresh };

				if (DrawingHelper.OverlappingHorizontalControlsExist(controls))
				{
					DrawingHelper.LayoutFromHorizontalRight(controls);
				}
			}
			catch (System.Exception)
			{
			}
		}

		protected override void DoGeneralWork()
		{
			base.DoGeneralWork();

			// Get out if nothing to do.
			if (!this.IsHandleCreated)
				return;

			if (!AutoLayoutChildren)
				return;

			// Layout needs loaded controls. Until load completes, the work is re-requested instead
			// of dropped.
			if (!this.mOnLoadCompleted)
			{
				this.GeneralWorkRequired = true;
				return;
			}

			Control[] visibilityControls = null;
			try
			{
				SaveInitializingState(true);
				SuspendLayout();
				// The logic here is fairly complex since we have control over which controls are hidden for
				// different retrieval modes.
				// Each retrieval mode has a fixed "start" so we will fix the start at the same place for all modes.
				// Generally, this is the only control that is fixed, everything else must go on the right of this control or below it.

				// First adjust the bounds of the DataGridView.
				AdjustDataGridViewSize();

				// Take the active retrieval control out of the layout equation.
				// This control can have one of several positions based on the retrieval type.
				Control retrievalTypeControl = RetrievalTypeControl();

				// Determine which controls are not needed based on the current retrieval mode.
				if (retrievalTypeControl != null)
				{
					visibilityControls = new Control[] { this.labelStartTime
																					, this.pickerStartTime
																					, this.labelEndTimeOrEvent
																					, retrievalTypeControl

																					, this.labelRetrievalType
																					, this.cmbRetrievalType
																					, this.labelBoundaryType
																					, this.cmbBoundaryType
																					, this.afAdjustTimeRange
																					, btnReset
																					, btnRefresh
																					};
				}
				else
				{
					visibilityControls = new Control[] { this.labelStartTime
																					, this.pickerStartTime
																					, this.labelRetrievalType
																					, this.cmbRetrievalType
																					, this.btnPlot
																					, btnReset
																					, btnRefresh
																					};

				}

				// These controls are hidden during layout to avoid flicker. The finally restores
				// them even when layout throws. SetVisibility(true) shows every listed control, so
				// which controls are listed matters.
				SetVisibility(visibilityControls, false);

				// First try to put the two leftmost controls in their correct place.
				Control[] fixedControls = new Control[] { this.labelStartTime
																			, this.pickerStartTime
																			, this.labelEndTimeOrEvent
																			, retrievalTypeControl
																			};
				int startpos =labelStartTime.Left;
				int clientright = this.ClientSize.Width;
				int rightEdge = this.afAdjustTimeRange.Left - afAdjustTimeRange.Margin.Left - this.pickerEndTime.Margin.Right;
				// The end position is clamped to 0 to the client width. Example:
				// afAdjustTimeRange.Left 400 minus margins 3 and 3 gives 394, capped at
				// ClientSize.Width.
				int endpos = Math.Min(clientright, Math.Max(0, rightEdge));
				DrawingHelper.LayoutFixedControlsHorizontally(fixedControls, -1, false, endpos);

				// We want to keep the refresh and reset buttons in the same horizontal as the two controls on the left
				// Make that definition and refresh the control if the position has changed.
				RefreshButtonTextChanged();

				// Make sure the Filter text box is left of the show filtered out checkbox.
				startpos = this.chkShowFiltered.Left - this.chkShowFiltered.Margin.Left - this.txtFilter.Margin.Right;
				if (this.txtFilter.Right > startpos)
				{
					// shorten the text box to fit the space.
					txtFilter.Width = Math.Max(startpos - this.txtFilter.Left, DrawingHelper.MinimumControlWidth);
				}

				// Now we can use the space between the two controls we just placed, but we have
				// to stop before the time range button.
				fixedControls = new Control[] { this.labelRetrievalType
																		, this.cmbRetrievalType
																		, this.labelBoundaryType
																		, this.cmbBoundaryType
																		};
				startpos = labelStartTime.Left;
				rightEdge = this.afAdjustTimeRange.Right;
				endpos = Math.Min(clientright, Math.Max(0, rightEdge));
				// The boundary-type row is offset by the label width difference so its combo lines
				// up under the end-time control. Example: widths 80 and 60 give an offset of 20.
				// It is used only if it is at least the label's right margin.
				int leftOffset = labelEndTimeOrEvent.Width - labelBoundaryType.Width;
				if (leftOffset < labelBoundaryType.Margin.Right)
				{
					DrawingHelper.LayoutFixedControlsHorizontally(fixedControls, -1, false, endpos);
				}
				else
				{
					DrawingHelper.LayoutFixedControlsHorizontally(fixedControls, leftOffset, false, endpos);
				}

				// Now make sure all the elements are aligned properly
				Control[] controls = new Control[] { this.txtAttribute
																			, this.pickerStartTime
																			, this.cmbRetrievalType
																			, this.txtFilter
																			};
				AlignLefts(controls);
				controls = new Control[] { this.labelEndTimeOrEvent
																			, this.labelBoundaryType
																			};
				AlignLefts(controls);
				controls = new Control[] { retrievalTypeControl
																			, this.cmbBoundaryType
																			};
				AlignLefts(controls);

				// Then make sure that the control widths are the correct width.
				AdjustWidth(this.pickerStartTime, this.labelEndTimeOrEvent);
				AdjustWidth(this.cmbRetrievalType, this.labelBoundaryType);
				AdjustWidth(retrievalTypeControl, this.afAdjustTimeRange);
				AdjustWidth(this.txtFilter, chkShowFiltered);

				// The combox for the boundary type controls needs also match the end time control width
				// if its too wide.
				if (retrievalTypeControl != null  &&  retrievalTypeControl.Width > pickerStartTime.Width)
				{
					retrievalTypeControl.Width = pickerStartTime.Width;
					if (retrievalTypeControl.Right > this.afAdjustTimeRange.Left)
					{
						AdjustWidth(retrievalTypeControl, this.afAdjustTimeRange);
					}
				}
			}
			catch (Exception)
			{
				return; // We are being disposed, there is nothing to do.
			}
			finally
			{
				RestoreInitializingState();
				// Restore visibility of some buttons that might have been hidden during this layout.
				if (visibilityControls != null)
					SetVisibility(visibilityControls, true);
				ResumeLayout();
			}
		}

		protected override void AdjustTheControlsForLocalizationComplete()
		{
			base.AdjustTheControlsForLocalizationComplete();
			// Something we we need to make sure all the  controls are show and they make the correct size.
			this.GeneralWorkRequired = true;
		}

		#region Control Accessories
		protected void ResetFieldStates()
		{
			bool isReadOnly = this.ReadOnly;
			bool canRecord = AFBaseDataPage.SupportsRecordedValues(this.AFAttribute);
			bool canRecordByCount = canRecord  &&  AFBaseDataPage.SupportsRecordedValuesByCount(this.AFAttribute);
			this.cmbBoundaryType.ReadOnly = isReadOnly  ||  !canRecord;
			// Without recorded-value support, boundary type is locked and shown as Interpolated.
			if (!canRecord)
			{
				this.cmbBoundaryType.AFSelection = AFBoundaryType.Interpolated;
			}

			// We remove BackwardFromStartTime, ForwardFromStartTime from the choices.
			// if the attribute does not implement Data.RecordedValuesByCount
			if (!canRecordByCount)
			{
				// If a removed count mode is selected, switch to TimeRange first so the selection
				// never points at a missing item.
				AFRecordedValuesDataPage.RecordedRetrievalType retrievalType = this.RetrievalType;
				if (retrievalType == RecordedRetrievalType.BackwardFromStartTime  ||  retrievalType == RecordedRetrievalType.ForwardFromStartTime)
					cmbRetrievalType.AFSelection = RecordedRetrievalType.TimeRange;
				cmbRetrievalType.Items.Remove(RecordedRetrievalType.BackwardFromStartTime);
				cmbRetrievalType.Items.Remove(RecordedRetrievalType.ForwardFromStartTime);
			}
			else
			{
				// reset combobox because they may have been removed from a previous refresh
				object selected = null;
				try
				{
					// The selection is captured before Clear and restored in finally. If it no
					// longer exists, TimeRange is used, so the combo never ends with no selection.
					selected = this.cmbRetrievalType.AFSelection;
					cmbRetrievalType.Items.Clear();
					InitializeCombo(cmbRetrievalType, typeof(RecordedRetrievalType));
				}
				finally
				{
					if (selected != null)
						this.cmbRetrievalType.AFSelection = selected;
					if (cmbRetrievalType.SelectedIndex < 0)
						this.cmbRetrievalType.AFSelection = RecordedRetrievalType.TimeRange;
				}
			}

			bool canFilter = canRecord  &&  AFBaseDataPage.SupportsFilter(this.AFAttribute);
			this.chkShowFiltered.ReadOnly = this.txtFilter.ReadOnly = isReadOnly  ||  !canFilter;
			pickerStartTime.ReadOnly = isReadOnly;
		  this.pickerEndTime.ReadOnly = isReadOnly;
			this.numEventCount.ReadOnly = isReadOnly;
		}

		protected override void ClearFields()
		{
			txtAttribute.Text = string.Empty;
			this.cmbBoundaryType.ReadOnly = true;
			chkShowFiltered.ReadOnly = true;
			txtFilter.ReadOnly = true;
			pickerStartTime.ReadOnly = true;
		  this.pickerEndTime.ReadOnly = true;
			this.numEventCount.ReadOnly = true;
		}

		private void cmbQueryType_SelectionChangeCommitted(object sender, EventArgs e)
		{
			// Handlers ignore events raised while the page is still loading, because
			// ResetFieldStates changes combo items and selections.
			if (!this.mOnLoadCompleted)
				return;

			ResetFieldStates();
		}

		private void radioEndTime_CheckedChanged(object sender, EventArgs e)
		{
			if (!this.mOnLoadCompleted)
				return;

			ResetFieldStates();
		}

		private void radioEventCount_CheckedChanged(object sender, EventArgs e)
		{
			if (!this.mOnLoadCompleted)
				return;

			ResetFieldStates();
		}

		/* Clicked on the Refresh button */
		private void btnRefresh_Click(object sender, System.EventArgs e)
		{
			BuildDataGridView();
		}

		/* Clicked on the refresh on the toolstrip */
		private void toolStripRefresh_Click(object sender, System.EventArgs e)
		{
			BuildDataGridView();
		}

		private void btnReset_Click(object sender, System.EventArgs e)
		{
			if (mPersistObject != null)
				mPersistObject.ResetPage();
			this.ResetPressed();
		}

		/// <summary>
		/// Return the control that refers to the retrieval type.
		/// </summary>
		/// <returns></returns>
		Control RetrievalTypeControl()
		{
			// A null return means single-time mode, which has no end or count control.
			// DoGeneralWork relies on this to choose its control set.
			Control retrievalTypeControl = this.pickerEndTime;
			switch (RetrievalType)
			{
				case AFBaseDataPage.RecordedRetrievalType.BackwardFromStartTime:
				case AFBaseDataPage.RecordedRetrievalType.ForwardFromStartTime:
					retrievalTypeControl = this.numEventCount;
					break;
				case AFBaseDataPage.RecordedRetrievalType.SingleTime:
					retrievalTypeControl = null;
					break;
				case AFBaseDataPage.RecordedRetrievalType.TimeRange:
				default:
					retrievalTypeControl = this.pickerEndTime;
					break;
			}
			return retrievalTypeControl;
		}

		private void cmbRetrievalType_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			AFBaseDataPage.RecordedRetrievalType retrievalType = this.RetrievalType;
			switch (retrievalType)
			{
				case AFBaseDataPage.RecordedRetrievalType.TimeRange:
					this.labelEndTimeOrEvent.Text = Properties.Resources.LABEL_EndTime;
					this.numEventCount.Visible = false;
					this.pickerEndTime.Visible = true;
					this.labelEndTimeOrEvent.Visible = true;
					this.afAdjustTimeRange.Visible = true;
					this.labelBoundaryType.Visible = true;
					this.cmbBoundaryType.Visible = true;
					bool canFilter = AFBaseDataPage.SupportsRecordedValues(AFAttribute) && AFBaseDataPage.SupportsFilter(AFAttribute);
					chkShowFiltered.ReadOnly = this.txtFilter.ReadOnly = !canFilter;
					break;
				case AFBaseDataPage.RecordedRetrievalType.BackwardFromStartTime:
				case AFBaseDataPage.RecordedRetrievalType.ForwardFromStartTime:
					this.numEventCount.Visible = true;
					this.pickerEndTime.Visible = false;
					this.labelEndTimeOrEvent.Text = Properties.Resources.LABEL_EventCount;
					this.labelEndTimeOrEvent.Visible = true;
					this.afAdjustTimeRange.Visible = true;
					this.labelBoundaryType.Visible = true;
					this.cmbBoundaryType.Visible = true;
					bool canFilterRecordedValuesByCount = AFBaseDataPage.SupportsRecordedValuesByCount(AFAttribute) && AFBaseDataPage.SupportsFilter(AFAttribute) ;
					// By-count mode also honors the page's ReadOnly, while the time-range branch
					// above does not.
					chkShowFiltered.ReadOnly = txtFilter.ReadOnly = !canFilterRecordedValuesByCount || ReadOnly;
					break;
				case AFBaseDataPage.RecordedRetrievalType.SingleTime:
					this.labelEndTimeOrEvent.Visible = false;
					this.numEventCount.Visible = false;
					this.pickerEndTime.Visible = false;
					this.afAdjustTimeRange.Visible = false;
					this.labelBoundaryType.Visible = false;
					this.cmbBoundaryType.Visible = false;
					txtFilter.ReadOnly = true;
					chkShowFiltered.ReadOnly = true;
					break;
			}
			// Visibility changed above, so a layout pass is requested to reposition the remaining
			// controls.
			this.GeneralWorkRequired = true;
		}
		#endregion Control Accessories

		#region Windows Form Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
      this.components = new System.ComponentModel.Container();
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AFRecordedValuesDataPage));
    this.afDataGridView = new OSIsoft.AF.UI.AFDataGridView();
      this.labelAttribute = new OSIsoft.AF.UI.AFLabel();
      this.txtAttribute = new OSIsoft.AF.UI.AFTextButtonCtrl();
      this.labelStartTime = new OSIsoft.AF.UI.AFLabel();
      this.pickerStartTime = new OSIsoft.AF.UI.AFDateTimePickerCtrl();
      this.pickerEndTime = new OSIsoft.AF.UI.AFDateTimePickerCtrl();
      this.labelFilter = new OSIsoft.AF.UI.AFLabel();
      this.txtFilter = new OSIsoft.AF.UI.AFTextBoxCtrl();
      this.cmbBoundaryType = new OSIsoft.AF.UI.AFComboBox();
      this.labelBoundaryType = new OSIsoft.AF.UI.AFLabel();
      this.numEventCount = new OSIsoft.AF.UI.AFNumericUpDown();
      this.btnRefresh = new OSIsoft.AF.UI.AFButton();
      this.chkShowFiltered = new OSIsoft.AF.UI.AFCheckBox();
      this.statusStrip = new System.Windows.Forms.StatusStrip();
      this.toolStripStatusLabel = new System.Windows.Forms.ToolStripStatusLabel();
      this.btnReset = new OSIsoft.AF.UI.AFButton();
      this.btnPlot = new OSIsoft.AF.UI.AFButton();
      this.afAdjustTimeRange = new OSIsoft.AF.UI.AFTimeRangeAdjustCtrl();
      this.labelRetrievalType = new OSIsoft.AF.UI.AFLabel();
      this.cmbRetrievalType = new OSIsoft.AF.UI.AFComboBox();
      this.labelEndTimeOrEvent = new OSIsoft.AF.UI.AFLabel();
      ((System.ComponentModel.ISupportInitialize)(this.afDataGridView)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.numEventCount)).BeginInit();
      this.statusStrip.SuspendLayout();
      this.SuspendLayout();
      // 
      // afDataGridView
      // 
      this.afDataGridView.AllowUserToAddRows = false;
      this.afDataGridView.AllowUserToDeleteRows = false;
      this.afDataGridView.AllowUserToResizeRows = false;
      resources.ApplyResources(this.afDataGridView, "afDataGridView");
      this.afDataGridView.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
      this.afDataGridView.Name = "afDataGridView";
      this.afDataGridView.ReadOnly = true;
      this.afDataGridView.RowHeadersWidthSizeMode = System.Windows.Forms.DataGridViewRowHeadersWidthSizeMode.DisableResizing;
      this.afDataGridView.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
      // 
      // labelAttribute
      // 
      resources.ApplyResources(this.labelAttribute, "labelAttribute");
      this.labelAttribute.BackColor = System.Drawing.Color.Transparent;
      this.labelAttribute.Name = "labelAttribute";
      // 
      // txtAttribute
      // 
      resources.ApplyResources(this.txtAttribute, "txtAttribute");
      this.txtAttribute.AutoValidate = System.Windows.Forms.AutoValidate.EnablePreventFocusChange;
      this.txtAttribute.Name = "txtAttribute";
      // 
      // labelStartTime
      // 
      resources.ApplyResources(this.labelStartTime, "labelStartTime");
      this.labelStartTime.BackColor = System.Drawing.Color.Transparent;
      this.labelStartTime.Name = "labelStartTime";
      // 
      // pickerStartTime
      // 
      this.pickerStartTime.AutoValidate = System.Windows.Forms.AutoValidate.EnablePreventFocusChange;
    this.pickerStartTime.ImageIndex = 1;
      resources.ApplyResources(this.pickerStartTime, "pickerStartTime");
      this.pickerStartTime.Name = "pickerStartTime";
      this.pickerStartTime.ShowTimesHelpContext = true;
      // 
      // pickerEndTime
      // 
      this.pickerEndTime.AutoValidate = System.Windows.Forms.AutoValidate.EnablePreventFocusChange;
      this.pickerEndTime.ImageIndex = 1;
      resources.ApplyResources(this.pickerEndTime, "pickerEndTime");
      this.pickerEndTime.Name = "pickerEndTime";
      this.pickerEndTime.ShowTimesHelpContext = true;
      // 
      // labelFilter
      // 
      resources.ApplyResources(this.labelFilter, "labelFilter");
      this.labelFilter.BackColor = System.Drawing.Color.Transparent;
      this.labelFilter.Name = "labelFilter";
      // 
      // txtFilter
      // 
      resources.ApplyResources(this.txtFilter, "txtFilter");
      this.txtFilter.Name = "txtFilter";
      // 
      // cmbBoundaryType
      // 
      this.cmbBoundaryType.DropDownHeight = 1200;
      this.cmbBoundaryType.FormattingEnabled = true;
      resources.ApplyResources(this.cmbBoundaryType, "cmbBoundaryType");
      this.cmbBoundaryType.Name = "cmbBoundaryType";
      this.cmbBoundaryType.Sorted = false;
      // 
      // labelBoundaryType
      // 
      resources.ApplyResources(this.labelBoundaryType, "labelBoundaryType");
      this.labelBoundaryType.BackColor = System.Drawing.Color.Transparent;
      this.labelBoundaryType.Name = "labelBoundaryType";
      // 
      // numEventCount
      // 
      this.numEventCount.AutoValidate = System.Windows.Forms.AutoValidate.EnablePreventFocusChange;
      resources.ApplyResources(this.numEventCount, "numEventCount");
      this.numEventCount.Maximum = new decimal(new int[] {
            150000,
            0,
            0,
            0});
      this.numEventCount.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
      this.numEventCount.Name = "numEventCount";
      this.numEventCount.Value = new decimal(new int[] {
            100,
            0,
            0,
            0});
      // 
      // btnRefresh
      // 
      resources.ApplyResources(this.btnRefresh, "btnRefresh");
      this.btnRefresh.Name = "btnRefresh";
      this.btnRefresh.UseVisualStyleBackColor = true;
      this.btnRefresh.Click += new System.EventHandler(this.btnRefresh_Click);
      // 
      // chkShowFiltered
      // 
      resources.ApplyResources(this.chkShowFiltered, "chkShowFiltered");
      this.chkShowFiltered.Name = "chkShowFiltered";
      this.chkShowFiltered.UseVisualStyleBackColor = true;
      // 
      // statusStrip
      // 
      this.statusStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripStatusLabel});
      this.statusStrip.LayoutStyle = System.Windows.Forms.ToolStripLayoutStyle.Flow;
      resources.ApplyResources(this.statusStrip, "statusStrip");
      this.statusStrip.Name = "statusStrip";
      this.statusStrip.SizingGrip = false;
      // 
      // toolStripStatusLabel
      // 
      this.toolStripStatusLabel.Name = "toolStripStatusLabel";
      resources.ApplyResources(this.toolStripStatusLabel, "toolStripStatusLabel");
      this.toolStripStatusLabel.Spring = true;
      // 
      // btnReset
      // 
      resources.ApplyResources(this.btnReset, "btnReset");
      this.btnReset.Name = "btnReset";
      this.btnReset.UseVisualStyleBackColor = true;
      this.btnReset.Click += new System.EventHandler(this.btnReset_Click);
      // 
      // btnPlot
      // 
      resources.ApplyResources(this.btnPlot, "btnPlot");
      this.btnPlot.Name = "btnPlot";
      this.btnPlot.UseVisualStyleBackColor = true;
      // 
      // afAdjustTimeRange
      // 
      resources.ApplyResources(this.afAdjustTimeRange, "afAdjustTimeRange");
      this.afAdjustTimeRange.Name = "afAdjustTimeRange";
      // 
      // labelRetrievalType
      // 
      resources.ApplyResources(this.labelRetrievalType, "labelRetrievalType");
      this.labelRetrievalType.BackColor = System.Drawing.Color.Transparent;
      this.labelRetrievalType.Name = "labelRetrievalType";
      // 
      // cmbRetrievalType
      // 
      this.cmbRetrievalType.DropDownHeight = 1200;
      this.cmbRetrievalType.FormattingEnabled = true;
      resources.ApplyResources(this.cmbRetrievalType, "cmbRetrievalType");
      this.cmbRetrievalType.Name = "cmbRetrievalType";
      this.cmbRetrievalType.Sorted = false;
      this.cmbRetrievalType.SelectedIndexChanged += new System.EventHandler(this.cmbRetrievalType_SelectedIndexChanged);
      // 
      // labelEndTimeOrEvent
      // 
      resources.ApplyResources(this.labelEndTimeOrEvent, "labelEndTimeOrEvent");
      this.labelEndTimeOrEvent.BackColor = System.Drawing.Color.Transparent;
      this.labelEndTimeOrEvent.Name = "labelEndTimeOrEvent";
      // 
      // AFRecordedValuesDataPage
      // 
      resources.ApplyResources(this, "$this");
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.BackColor = System.Drawing.Color.Transparent;
      this.Controls.Add(this.labelEndTimeOrEvent);
      this.Controls.Add(this.cmbRetrievalType);
      this.Controls.Add(this.btnPlot);
      this.Controls.Add(this.labelRetrievalType);
      this.Controls.Add(this.afAdjustTimeRange);
      this.Controls.Add(this.btnReset);
      this.Controls.Add(this.statusStrip);
      this.Controls.Add(this.chkShowFiltered);
      this.Controls.Add(this.btnRefresh);
      this.Controls.Add(this.txtFilter);
      this.Controls.Add(this.labelFilter);
      this.Controls.Add(this.labelStartTime);
      this.Controls.Add(this.labelBoundaryType);
      this.Controls.Add(this.cmbBoundaryType);
      this.Controls.Add(this.pickerStartTime);
      this.Controls.Add(this.pickerEndTime);
      this.Controls.Add(this.txtAttribute);
      this.Controls.Add(this.labelAttribute);
      this.Controls.Add(this.afDataGridView);
      this.Controls.Add(this.numEventCount);
      this.Name = "AFRecordedValuesDataPage";
      ((System.ComponentModel.ISupportInitialize)(this.afDataGridView)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.numEventCount)).EndInit();
      this.statusStrip.ResumeLayout(false);
      this.statusStrip.PerformLayout();
      this.ResumeLayout(false);
      this.PerformLayout();

		}

		private System.ComponentModel.IContainer components;
		private AFDataGridView afDataGridView;
		private AFLabel labelAttribute;
		private AFTextButtonCtrl txtAttribute;
		private AFLabel labelStartTime;
		private AFDateTimePickerCtrl pickerStartTime;
		private AFDateTimePickerCtrl pickerEndTime;
		private AFLabel labelFilter;
		private AFTextBoxCtrl txtFilter;
		private AFComboBox cmbBoundaryType;
		private AFLabel labelBoundaryType;
		private AFNumericUpDown numEventCount;
		private AFButton btnRefresh;
		private AFCheckBox chkShowFiltered;
		private System.Windows.Forms.StatusStrip statusStrip;
		private System.Windows.Forms.ToolStripStatusLabel toolStripStatusLabel;
		private AFButton btnReset;
		private AFButton btnPlot;
		private AFTimeRangeAdjustCtrl afAdjustTimeRange;
		private AFLabel labelRetrievalType;
		private AFComboBox cmbRetrievalType;
		private AFLabel labelEndTimeOrEvent;
		#endregion Windows Form Designer generated code

	}
}
