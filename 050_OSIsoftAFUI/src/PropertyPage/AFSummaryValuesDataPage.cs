/*
 * Computes summary statistics for one attribute over a chosen start and end time and shows one row
 * per statistic in a read-only grid. The overridden hooks split the work: CreateTable builds the
 * empty table, GetValues runs the summary query and returns statistic-name-to-value pairs, and
 * AddTheRows turns those pairs into sorted rows. The refresh button calls BuildDataGridView to
 * repeat this cycle. The weighting combo supplies the calculation basis for the query and can
 * cause totals to be dropped. The layout code fits the grid between the top controls and the
 * status strip, and arranges the time and weighting rows once load has completed.
 */
using OSIsoft.AF.Asset;
using OSIsoft.AF.Data;
using OSIsoft.AF.Support;
using OSIsoft.AF.Time;
using OSIsoft.AF.UnitsOfMeasure;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.Windows.Forms;

namespace OSIsoft.AF.UI.PropertyPage
{
	/// <summary>
	/// Displays a dialog required by Property Page, for displaying and modifying AFSummaryValues
	/// </summary>
	internal partial class AFSummaryValuesDataPage : AFBaseDataPage
	{
		#region Construction

		public AFSummaryValuesDataPage()
		{
			// InitializeComponent has to run first, because the Set... calls below pass the
			// controls it creates to the base class.
			InitializeComponent();

			SetDataGridView(afDataGridView);

			// The grid's height and width depend on the status strip and the refresh button, so
			// either one resizing or moving triggers AdjustDataGridViewSize.
			statusStrip.SizeChanged += statusStrip_SizeChanged;
			btnRefresh.LocationChanged += btnRefresh_LocationChanged;

			// The combo is filled and set to TimeWeighted here, before any query can read
			// Weighting.
			InitializeCombos();
			SetTimeControls(pickerStartTime, pickerEndTime);
			SetAcceptButton(btnRefresh);
			SetStatusLabel(toolStripStatusLabel);
			SetTimeRangeAdjustCtrl(afAdjustTimeRange);
			SetAttributeTextButtonCtrl(txtAttribute);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				// Exceptions while releasing components are swallowed, so base.Dispose always runs
				// afterwards.
				try
				{
					if (components != null)
					{
						components.Dispose();
					}

					imageList = null;
				}
				catch (Exception)
				{
					//  Don't care if there is an exception
				}
			}
			base.Dispose(disposing);
		}

		#endregion Construction

		#region Data Tables

		/// <summary>
		/// Gets the default Quality Columns for this type of control
		/// </summary>
		protected override AFBaseDataPage.QualityColumns DefaultQualityColumns
		{
			get { return kSummaryQualityColumns; }
		}
		/// <summary>
		/// By default only the single Quality column is added in front of the statistic columns.
		/// </summary>
		private QualityColumns kSummaryQualityColumns = QualityColumns.Quality;

		/// <summary>
		/// Builds the columns Statistic and Value (strings, because values are stored as formatted
		/// text) and Timestamp (DateTime). If any step throws it returns null, and AddSummaryRow
		/// and AddSummaryRows then add nothing.
		/// </summary>
		protected DataTable CreateSummaryTable()
		{
			DataTable dataTable = null;
			try
			{
				dataTable = new DataTable("Summary");

				dataTable.Locale = System.Globalization.CultureInfo.CurrentCulture;
				AddQuality(dataTable, DefaultQualityColumns);

				AddColumn(dataTable, Properties.Resources.TITLE_Statistic, typeof(string), true, false);
				AddColumn(dataTable, Properties.Resources.TITLE_Value, typeof(string), true, false);
				AddColumn(dataTable, Properties.Resources.TITLE_TimeStamp, typeof(DateTime), true, false);
			}
			catch (Exception)
			{
				dataTable = null;
			}
			return dataTable;
		}

		/// <summary>
		/// A pair with a null AFValue adds no row: the new row is created but never added to the
		/// table.
		/// </summary>
		private void AddSummaryRow(DataTable dataTable, KeyValuePair<string, AFValue> summaryValue)
		{
			if (dataTable == null)
			{
				return;
			}

			DataRow dataRow = dataTable.NewRow();

			dataRow[Properties.Resources.TITLE_Statistic] = summaryValue.Key;

			AFValue afValue = summaryValue.Value;
			if (afValue != null)
			{
				UOM valueUOM = afValue.UOM;
				UOM secondaryUOM = null;
				// Example: a value in degC on an attribute whose display UOM is degF, in the same
				// class, is shown in degF. Otherwise it stays in its own UOM.
				if (IsCompatibleUOM(afValue.Attribute, afValue.UOM, out secondaryUOM))
				{
					valueUOM = secondaryUOM;
				}

				object value = GetValueDisplay(afValue, afValue.Attribute, valueUOM, false);
				// When the user setting and the value type allow display digits, the UOM-converted
				// result above is replaced by text formatted with the attribute's DisplayDigits.
				if (UserSettings.UseDisplayDigits && AFGridViewBase.AllowDisplayDigits(afValue.ValueType))
				{
					value = afValue.DisplayValue(afValue.Attribute.DisplayDigits, null, true);
				}

				dataRow[Properties.Resources.TITLE_Value] = AFValueTypedCell.GetString(value, true);

				dataRow[Properties.Resources.TITLE_TimeStamp] = afValue.Timestamp.LocalTime;

				SetQuality(dataRow, DefaultQualityColumns, afValue);

				dataTable.Rows.Add(dataRow);
			}
		}

		/// <summary>
		/// The target UOM is the attribute's display UOM if it has one, otherwise its default UOM.
		/// The method returns true when that target equals inUOM or belongs to inUOM's class.
		/// Callers should read uom only on true, because some false paths leave it holding the
		/// default or display UOM instead of inUOM.
		/// </summary>
		private static bool IsCompatibleUOM(AFAttribute attribute, UOM inUOM, out UOM uom)
		{
			uom = inUOM;
			if (inUOM == null)
			{
				return false;
			}

			if (!AFValid(attribute))
			{
				return false;
			}

			uom = attribute.DefaultUOM;
			if (uom == null)
			{
				return false;
			}

			UOM displayUOM = GetTheDisplayUOM(attribute);
			if (displayUOM != null)
			{
				uom = displayUOM;
			}

			if (object.Equals(inUOM, uom))
			{
				// OK we are displaying the same the datetype
				return true; // the defalt UOM is what we display
			}

			// Now let's see if they are compatible UOMs
			UOMClass uomClass = inUOM.Class;
			if (uomClass == null)
			{
				return false;
			}

			if (uomClass.UOMs.Contains(uom) == false)
			{
				// UOM is not in the collection
				return false;
			}

			return true;
		}

		/// <summary>
		/// Returns null for an invalid attribute, or for one without data or summary support; the
		/// latter case also shows a status message. Otherwise it returns the summaries keyed by
		/// their display string.
		/// </summary>
		private IDictionary<string, AFValue> GetSummaryValues(AFAttribute attribute)
		{
			if (!AFValid(attribute))
			{
				return null;
			}

			AFData data = attribute.Data;
			bool supportsSummary = SupportsSummary(attribute);
			if ((data == null) || (supportsSummary == false))
			{
				DisplayStatusMethod(Properties.Resources.MSG_AttributeDoesNotSupportSummary);
				return null;
			}

			IDictionary<AFSummaryTypes, AFValue> summaryValues = null;
			Dictionary<string, AFValue> stringSummaryValues = null;

			try
			{
				string formatString = Properties.Resources.MSG_ValuesReturned;
				// Numeric attributes request every summary type, and all others request the
				// non-numeric set.
				AFSummaryTypes summaryTypes = AFType.IsNumericType(attribute.Type) ? AFSummaryTypes.All : AFSummaryTypes.AllForNonNumeric;

				// Totals are removed under the three time-weighted bases unless the default UOM
				// has a Time base class with negative power, that is, a rate. Example: a UOM per
				// hour (Time power -1) keeps Total; a UOM with no time dimension, or a null
				// default UOM, drops Total and TotalWithUOM.
				if (attribute.DefaultUOM == null || attribute.DefaultUOM.Class.BaseClasses["Time"] == null || attribute.DefaultUOM.Class.BaseClasses["Time"].Power >= 0)
				{
					if ((summaryTypes & AFSummaryTypes.Total) == AFSummaryTypes.Total)
					{
						if (Weighting == AFCalculationBasis.TimeWeighted || Weighting == AFCalculationBasis.TimeWeightedContinuous ||
						    Weighting == AFCalculationBasis.TimeWeightedDiscrete)
						{
							summaryTypes &= ~AFSummaryTypes.Total;
							summaryTypes &= ~AFSummaryTypes.TotalWithUOM;
						}
					}
				}

				// Only the Summary call is timed; the elapsed seconds go into the status message
				// together with the count.
				Stopwatch s = new Stopwatch();
				s.Start();
				summaryValues = data.Summary(this.TimeRange, summaryTypes, Weighting, Data.AFTimestampCalculation.Auto);
				TimeSpan elapsed = s.Elapsed;

				stringSummaryValues = new Dictionary<string, AFValue>();
				if (summaryValues != null)
				{
					foreach (KeyValuePair<AFSummaryTypes, AFValue> summaryValue in summaryValues)
					{
						// Keys become display strings. Empty strings are skipped, and two types
						// that map to the same string overwrite each other, so count reflects the
						// entries kept.
						string summaryKey = AFValueTypedCell.GetString(summaryValue.Key);

						if (string.IsNullOrEmpty(summaryKey) == false)
						{
							stringSummaryValues[summaryKey] = summaryValue.Value;
						}
					}
				}

				int count = stringSummaryValues != null ? stringSummaryValues.Count : 0;
				string msg = string.Format(formatString, count, elapsed.TotalSeconds);
				DisplayStatusMethod(msg);
			}
			catch (Exception ex)
			{
				// The message is shown in the status bar before the exception propagates to the
				// caller.
				DisplayStatusMethod(ex.Message);
				throw ex;
			}

			return stringSummaryValues;
		}

		private void AddSummaryRows(DataTable dataTable, IDictionary<string, AFValue> summaryValues)
		{
			if ((dataTable == null) || (summaryValues == null) || (summaryValues.Count <= 0))
			{
				return;
			}

			// Sort the data before it is added.
			List<KeyValuePair<string, AFValue>> summaryList = new List<KeyValuePair<string, AFValue>>(summaryValues);
			// Rows are ordered alphabetically by statistic name using culture-aware string
			// comparison, not in summary-type order.
			summaryList.Sort((a, b) => a.Key.CompareTo(b.Key));

			foreach (KeyValuePair<string, AFValue> dataValue in summaryList)
			{
				AddSummaryRow(dataTable, dataValue);
			}

			CallGetDataChange(dataTable, false);
		}

		protected override DataTable CreateTable()
		{
			return CreateSummaryTable();
		}

		protected override object GetValues(AFAttribute attribute)
		{
			return GetSummaryValues(attribute);
		}

		protected override void AddTheRows(DataTable dataTable, object values)
		{
			// Anything that is not a string-keyed dictionary, such as the null from
			// GetSummaryValues, adds no rows.
			IDictionary<string, AFValue> summaryValues = values as IDictionary<string, AFValue>;

			if (summaryValues != null)
			{
				AddSummaryRows(dataTable, summaryValues);
			}
		}

		private AFCalculationBasis Weighting
		{
			get
			{
				// Falls back to TimeWeighted whenever the combo's selection is not an
				// AFCalculationBasis.
				AFCalculationBasis value = AFCalculationBasis.TimeWeighted;
				object theValue = cmbWeighting.AFSelection;
				if (theValue is AFCalculationBasis)
				{
					value = (AFCalculationBasis)theValue;
				}
				return value;
			}
		}

		protected override AFTimeRange TimeRange
		{
			// A new range is built from the current picker times on every access.
			get { return new AFTimeRange(StartTime, EndTime); }
		}

		#endregion Data Tables

		#region Grid Sizing

		/// <summary>
		/// Gets called by interface after the scrolling or refreshing is over, and the data grid is resized to fit data.
		/// </summary>
		protected override void ScrollEnded()
		{
			AutoSizeTheColumn(afDataGridView, Properties.Resources.TITLE_TimeStamp, DataGridViewAutoSizeColumnMode.DisplayedCells);
		}

		/// <summary>
		/// One of the final things called before the dialog is shown that will have
		/// all the data available for sizing the data grid
		/// </summary>
		protected override void TableLoaded()
		{
			base.TableLoaded();

			if (null == afDataGridView)
			{
				return;
			}

			try
			{
				SetQualityWidths(afDataGridView, DefaultQualityColumns);
				ScrollEnded();
				// Setting Fill and then None lets the Value column take the remaining width once
				// and then keep that width fixed.
				SetAutoSizeColumn(afDataGridView, Properties.Resources.TITLE_Value, DataGridViewAutoSizeColumnMode.Fill);
				SetAutoSizeColumn(afDataGridView, Properties.Resources.TITLE_Value, DataGridViewAutoSizeColumnMode.None);
				SetSortMode(afDataGridView, DefaultQualityColumns, DataGridViewColumnSortMode.Programmatic);
			}
			catch (Exception)
			{
				//  Don't care if there is an exception
			}
		}
		#endregion

		#region Controls

		protected void InitializeCombos()
		{
			InitializeCombo(cmbWeighting, typeof(AFCalculationBasis));
			cmbWeighting.AFSelection = AFCalculationBasis.TimeWeighted;
		}

		/// <summary>
		/// The attribute name is filled in every time, but the columns and grid are built only on
		/// the first display. Exceptions are swallowed, and RestoreInitializingState runs on every
		/// path.
		/// </summary>
		protected override void FillInFields()
		{
			try
			{
				SaveInitializingState(true);

				if (AFAttribute == null)
				{
					// Nothing to fill in with
					ClearFields();
					return; //Might still have a DataName on this dialog
				}

				txtAttribute.Text = AFAttribute.Name;

				if (!InitialDisplayCompleted)
				{
					DisplayDataColumns();
					BuildDataGridView();
					InitialDisplayCompleted = true;
				}
				ResetFieldStates();
			}
			catch (Exception)
			{
				// Do nothing
			}
			finally
			{
				RestoreInitializingState();
			}
		}

		private void AdjustDataGridViewSize()
		{
			try
			{
				SaveInitializingState(true);

				// Example: status strip top 400, its top margin 3, grid top 60, grid bottom margin
				// 3 gives a height of 334; a negative result is clamped to 0.
				afDataGridView.Height = System.Math.Max(0, statusStrip.Top - statusStrip.Margin.Top - afDataGridView.Top - afDataGridView.Margin.Bottom);

				DrawingHelper.AdjustWidth(afDataGridView, btnRefresh);
			}
			catch (Exception)
			{
				// Do nothing
			}
			finally
			{
				RestoreInitializingState();
			}
		}

		private void statusStrip_SizeChanged(object sender, EventArgs e)
		{
			AdjustDataGridViewSize();
		}

		private void btnRefresh_LocationChanged(object sender, EventArgs e)
		{
			// Moves that happen before the handle exists, such as during InitializeComponent, do
			// not resize the grid.
			if (!IsHandleCreated)
			{
				return;
			}

			AdjustDataGridViewSize();
		}

		protected override void OnFontChanged(EventArgs e)
		{
			base.OnFontChanged(e);
			try
			{
				statusStrip.Font = Font; // doesn't seem to flow down?
			}
			catch (Exception)
			{
				//  Don't care if there is an exception
			}
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
		}

		protected override void OnSizeChanged(EventArgs e)
		{
			base.OnSizeChanged(e);
			// Layout work is requested only once a handle exists.
			GeneralWorkRequired = IsHandleCreated; // we may need to reformat the layout
		}

		protected override void RefreshButtonTextChanged()
		{
			base.RefreshButtonTextChanged();

			try
			{
				Control[] controls = { btnReset, btnRefresh };
				// After the button text changes, the buttons are re-laid from the right only if
				// they now overlap.
				if (DrawingHelper.OverlappingHorizontalControlsExist(controls))
				{
					DrawingHelper.LayoutFromHorizontalRight(controls);
				}
			}
			catch (Exception)
			{
				//  Don't care if there is an exception
			}
		}

		/// <summary>
		/// This might be called in the OnLoad or the OnSizeChanged after the control in on the dialog
		/// </summary>
		protected override void DoGeneralWork()
		{
			base.DoGeneralWork();

			if (!IsHandleCreated)
			{
				return;
			}

			if (!AutoLayoutChildren)
			{
				return;
			}

			// Before load completes the work is deferred by setting the flag again, not performed.
			if (!mOnLoadCompleted)
			{
				GeneralWorkRequired = true;
				return;
			}

			Control[] hideControls = null;

			try
			{
				SaveInitializingState(true);
				SuspendLayout();

				AdjustDataGridViewSize();

				// The controls are hidden while they are moved and shown again in finally, even if
				// the layout throws.
				hideControls = new Control[] { labelStartTime, pickerStartTime, labelEndTime, pickerEndTime, labelWeighting, cmbWeighting, btnReset, btnRefresh };

				SetVisibility(hideControls, false);

				// the bottom row:
				Control[] startTimeRow = { labelStartTime, pickerStartTime, labelEndTime, pickerEndTime };
				int width = ClientSize.Width;
				// The right limit of the time row is the adjust control's left edge minus its left
				// margin and the end picker's right margin, clamped to the range 0 to width.
				// Example: left 420 with margins 3 and 3 gives 414.
				int rightWidth = afAdjustTimeRange.Left - afAdjustTimeRange.Margin.Left - (pickerEndTime.Margin.Right);
				int theRight = Math.Min(width, Math.Max(0, rightWidth));
				DrawingHelper.LayoutFixedControlsHorizontally(startTimeRow, -1, false, theRight);

				// This runs before the weighting row is laid out, because that row's right limit
				// is based on btnReset.Left.
				RefreshButtonTextChanged();

				// 2nd row
				Control[] runModeRow = { labelWeighting, cmbWeighting };

				rightWidth = btnReset.Left - 20;
				theRight = Math.Min(width, Math.Max(0, rightWidth));
				DrawingHelper.LayoutFixedControlsHorizontally(runModeRow, -1, false, theRight);

				//Now space the data entry controls appropriately together

				// Control 1 row
				AlignLefts(new Control[] {
					txtAttribute
					, pickerStartTime
					, cmbWeighting});

				// The end picker is narrowed to match the start picker, then trimmed further if it
				// would still overlap the adjust control.
				if (pickerEndTime.Width > pickerStartTime.Width)
				{
					pickerEndTime.Width = pickerStartTime.Width;

					if (pickerEndTime.Right > afAdjustTimeRange.Left)
					{
						AdjustWidth(pickerEndTime, afAdjustTimeRange);
					}
				}
			}
			catch (Exception)
			{
				// Do nothing
			}
			finally
			{
				if (hideControls != null)
				{
					SetVisibility(hideControls, true);
				}
				RestoreInitializingState();
				ResumeLayout();
			}
		}

		/// <summary>
		/// This might be called in the OnLoad or the OnSizeChanged after the control in on the dialog
		/// </summary>
		protected override void AdjustTheControlsForLocalizationComplete()
		{
			base.AdjustTheControlsForLocalizationComplete();
			GeneralWorkRequired = true;
		}

		/// <summary>
		/// Sets the read-only state of the fields for the current properties
		/// </summary>
		protected void ResetFieldStates()
		{
			// Attributes without summary support lock the weighting combo and reset it to
			// TimeWeighted; the time pickers follow only the read-only and security state.
			bool isReadOnly = ReadOnly || IsSecurityReadOnly;
			bool supportsSummary = SupportsSummary(AFAttribute);

			cmbWeighting.ReadOnly = isReadOnly || !supportsSummary;
			if (!supportsSummary)
			{
				cmbWeighting.AFSelection = AFCalculationBasis.TimeWeighted;
			}

			pickerStartTime.ReadOnly = isReadOnly;
			pickerEndTime.ReadOnly = isReadOnly;
		}
		/// <summary>
		/// With no attribute, every editor becomes read-only.
		/// </summary>
		protected override void ClearFields()
		{
			txtAttribute.Text = string.Empty;
			cmbWeighting.ReadOnly = true;
			pickerStartTime.ReadOnly = true;
			pickerEndTime.ReadOnly = true;
		}

		protected override void mContextMenuStrip_Opening(object sender, CancelEventArgs e)
		{
			base.mContextMenuStrip_Opening(sender, e);
			// The shared context menu's copy-timestamp item is hidden on this page.
			mToolStripCopyTimeStamp.Visible = false;
		}

		#endregion Controls

		#region Event handlers

		private void cmbQueryType_SelectionChangeCommitted(object sender, EventArgs e)
		{
			// Changes made during loading are ignored; this same guard is repeated in the next two
			// handlers.
			if (mOnLoadCompleted == false)
			{
				return; //Do nothing
			}

			ResetFieldStates();
		}

		private void radioEndTime_CheckedChanged(object sender, EventArgs e)
		{
			if (mOnLoadCompleted == false)
			{
				return; //Do nothing
			}

			ResetFieldStates();
		}

		private void radioEventCount_CheckedChanged(object sender, EventArgs e)
		{
			if (mOnLoadCompleted == false)
			{
				return; //Do nothing
			}

			ResetFieldStates();
		}

		private void btnRefresh_Click(object sender, EventArgs e)
		{
			BuildDataGridView();
		}

		private void toolStripRefresh_Click(object sender, EventArgs e)
		{
			BuildDataGridView();
		}

		private void btnReset_Click(object sender, EventArgs e)
		{
			ResetPressed();
		}

		#endregion Event handlers
	} // Form class
} // Namespace
