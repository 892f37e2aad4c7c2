/*
 * Shows live values for one AF attribute, read from an AFDataPipe, in a grid with quality,
 * update-time, timestamp and value columns. The page's overrides cooperate as follows: CreateTable
 * builds the table, GetValues fetches values, AddTheRows appends them, and TableLoaded sizes the
 * columns. The first fetch for an attribute creates the pipe and signs it up with initial events.
 * Later fetches for the same attribute only read update events. The pipe in afDP is shared state:
 * a signup mismatch or an event horizon mode change replaces it, and Dispose releases it. The
 * layout code lines controls up to the right of the widest label and stretches the grid down to
 * the status strip.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Diagnostics;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Data;
using OSIsoft.AF.Time;

namespace OSIsoft.AF.UI.PropertyPage
{
	/// <summary>
	/// AFDataPipe
	/// </summary>
	internal class AFDataPipeDataPage : AFBaseDataPage
	{
		private System.ComponentModel.IContainer components;
		AFDataGridView afDataGridView;
		AFLabel labelAttribute;
		AFTextButtonCtrl txtAttribute;
		AFButton btnUpdate;
		private StatusStrip statusStrip;
		private ToolStripStatusLabel toolStripStatusLabel;
		private AFComboBox cmbEventHorizon;
		private AFLabel lblEventHorizon;
		private AFLabel lblTimeOffset;
		private AFDurationQueryCtrl afDurationQueryInterval;

		/// <summary>
		/// The page's single data pipe. It is null until the first fetch, is replaced when the
		/// attribute or mode changes, and is disposed with the page.
		/// </summary>
		internal AFDataPipe afDP;
		/// <summary>
		/// Kept in UTC and written only after update events are read. Each row stores it converted
		/// to local time, so the rows from an initial signup carry the previous update time, or
		/// construction time if there was none.
		/// </summary>
		internal DateTime lastUpdateTime = DateTime.UtcNow;
		/// <summary>
		/// Set when the event horizon mode changes, and consumed by the next Update click, which
		/// empties the table before rebuilding.
		/// </summary>
		internal bool clearRows;
		/// <summary>
		/// Upper bound on rows held in the table. AddDataPipeRows drops the oldest rows to stay
		/// within it.
		/// </summary>
		protected int maxValue = 10000;

		/// <summary>
		/// AFDataPipe
		/// </summary>
		public AFDataPipeDataPage() : base()
		{
			this.InitializeComponent();

			// Setup Time Offset list.
			var commonOffsetList = new List<string>();
			commonOffsetList.Add(mDefaultInterval);
			commonOffsetList.Add("30m");
			commonOffsetList.Add("1h");
			commonOffsetList.Add(UserSettings.FormatTimeSpan(new TimeSpan(1, 0, 0, 0), false));
			commonOffsetList.Add(UserSettings.FormatTimeSpan(new TimeSpan(0, 8, 0, 0), false));
			commonOffsetList.Add(UserSettings.FormatTimeSpan(new TimeSpan(0, 0, 30, 0), false));
			commonOffsetList.Add(UserSettings.FormatTimeSpan(new TimeSpan(0, 0, 0, 10), false));

			afDurationQueryInterval.ContextMenuItems = commonOffsetList;
			afDurationQueryInterval.ShowFindButton = true;
			afDurationQueryInterval.UseAsAFTimeSpan = true;
			// The offset starts at zero, so a newly created pipe gets a zero event horizon offset
			// unless the user changes it.
			afDurationQueryInterval.Text = "0h";

			this.SetDataGridView(this.afDataGridView);
			this.statusStrip.SizeChanged += new System.EventHandler(this.statusStrip_SizeChanged);
			this.btnUpdate.LocationChanged += new System.EventHandler(this.btnRefresh_LocationChanged);
			this.SetAcceptButton(this.btnUpdate);
			this.SetStatusLabel(this.toolStripStatusLabel);

			this.SetAttributeTextButtonCtrl(this.txtAttribute);

			// Runs while afDP is still null, so OnChange is selected. The SelectedIndexChanged
			// handler returns early at that point because no pipe exists yet.
			this.SetEventHorizonModes();

			// Have to adjust where size at the lowest point in this call chain vs putting it in FillInFields
			// since FillInFields may not be called for which Tooltip localizations cannot be applied.
			SizeDropDown();

			this.btnUpdate.Text = Properties.Resources.LABEL_Update;
		}

		// Configure the EventHorizonMode options available to the user
		private void SetEventHorizonModes()
		{
			this.cmbEventHorizon.Items.Add(AFEventHorizonMode.NNR);
			this.cmbEventHorizon.Items.Add(AFEventHorizonMode.OnChange);
			this.cmbEventHorizon.Items.Add(AFEventHorizonMode.Heartbeat);

			if (this.afDP == null)
				this.cmbEventHorizon.SelectedItem = AFEventHorizonMode.OnChange;
			else
				this.cmbEventHorizon.SelectedItem = afDP.EventHorizonMode;
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				try
				{
					if (this.components != null)
						this.components.Dispose();
					if (this.afDP != null)
					{
						// The pipe is released here and the field cleared, so no later fetch
						// reuses a disposed pipe.
						this.afDP.Dispose();
						this.afDP = null;
					}
					AFBaseDataPage.imageList = null;
				}
				catch (System.Exception) { }
			}
			base.Dispose(disposing);
		}

		protected override AFBaseDataPage.QualityColumns DefaultQualityColumns
		{
			get { return kSummaryQualityColumns; }
		}

		AFBaseDataPage.QualityColumns kSummaryQualityColumns = AFBaseDataPage.QualityColumns.All;		

		// Create DataTable
		protected DataTable CreateDataPipeTable()
		{
			// Any failure while building returns null. AddDataPipeRow and AddDataPipeRows both
			// return without work on a null table.
			DataTable dataTable = null;
			try
			{
				dataTable = new DataTable("DataPipe");
				dataTable.Locale = System.Globalization.CultureInfo.CurrentCulture;
				AddQuality(dataTable, this.DefaultQualityColumns);
				AddColumn(dataTable, Properties.Resources.TITLE_UpdateTime, typeof(DateTime), true, false);
				AddColumn(dataTable, Properties.Resources.TITLE_TimeStamp, typeof(DateTime), true, false);
				AddColumn(dataTable, Properties.Resources.TITLE_Value, typeof(string), true, false);
			}
			catch (Exception)
			{
				dataTable = null;
			}
			return dataTable;
		}

		// Add Row to DataTable
		private void AddDataPipeRow(DataTable dataTable, AFValue afvalue)
		{
			if (dataTable == null)
				return;
			DataRow newRow = dataTable.NewRow();
			// Every row added in one batch shares this update time, because lastUpdateTime changes
			// only in GetNewValuesFromExistingPipe.
			newRow[this.UpdateTimeIndex(dataTable)] = this.lastUpdateTime.ToLocalTime().ToString();
			newRow[this.TimeStampIndex(dataTable)] = afvalue.Timestamp.LocalTime;
			string stringValue = Properties.Resources.NODE_Empty;
			var val = afvalue.Value;
			// Strings are shown as they are, and a null value shows NODE_Empty. Error rows built
			// in GetNewValuesFromExistingPipe hold strings, so they take the string branch.
			string s = val as string;
			if (val != null && s == null)
			{
                object displayValue = AFPropertyPage.GetValueDisplay(afvalue, afvalue.Attribute, this.UOM, false);
				// When the user setting is on and the value type allows it, the attribute's
				// display digits override the default display formatting.
				if (UserSettings.UseDisplayDigits && AFGridViewBase.AllowDisplayDigits(afvalue.ValueType))
				{
					displayValue = afvalue.DisplayValue(afvalue.Attribute.DisplayDigits, null, true);
				}
				stringValue = AFValueTypedCell.GetString(displayValue, true);
			}
			else if (s != null)
			{
				stringValue = s;
			}
			newRow[this.ValueIndex(dataTable)] = stringValue;
			this.SetQuality(newRow, this.DefaultQualityColumns, afvalue);
			dataTable.Rows.Add(newRow);
		}

		// Adds Rows to DataTable
		protected override void AddTheRows(DataTable dataTable, object values)
		{
			// Anything other than AFValues is ignored. This includes the null that GetValues
			// returns for an invalid attribute.
			AFValues afvalues = values as AFValues;
			if (afvalues != null)
				this.AddDataPipeRows(dataTable, afvalues);
		}

		// Check if DataPipe needs to be re-initialized
		// Returns the initial values
		private AFValues SetupAndGetDataPipeInitialValues(AFAttribute attribute)
		{
			// An invalid attribute yields null, which adds no rows.
			if (!AFValid(attribute))
				return null;

			if (this.afDP != null) //If DataPipe exists
			{
				IList<AFAttribute> signups = afDP.GetSignups();
				// A pipe with no signups, such as one recreated after a mode change, is kept and
				// signed up below. It keeps the mode it was created with.
				if (signups.Count != 0) // Check if DataPipe is signed up
				{
					// The pipe is reused only when its sole signup equals the requested attribute.
					// For example, a pipe signed up for A is disposed when B is requested, and a
					// new pipe is created for B.
					if ((signups.Count > 1) || (!signups[0].Equals(attribute))) // Check if DataPipe is signed up but not signed up for Attribute 
					{
						afDP.Dispose();
						afDP = null;
					}
					else // DataPipe is already signed up for the Attribute
						return GetNewValuesFromExistingPipe(attribute);
				}
			}

			if (this.afDP == null) // Construct pipe if signups got dumped above
			{
				this.afDP = new AFDataPipe();
				this.afDP.EventHorizonMode = (AFEventHorizonMode)this.cmbEventHorizon.SelectedItem;
				// Applies the current offset to the new pipe. If the offset is negative, only a
				// status message is shown, and the pipe keeps its default offset.
				SetEventHorizonTimeOffset();
			}

			// Create values to pass to UI
			AFValues afValues = new AFValues();
			try
			{
				Stopwatch stopWatch = new Stopwatch();
				stopWatch.Start();
				string sMsgValuesReturned = Properties.Resources.MSG_ValuesReturned;
				List<AFAttribute> attributeList = new List<AFAttribute> { attribute };
				AFListResults<AFAttribute, AFDataPipeEvent> resultsFromAddSignupsWithInitEvents = this.afDP.AddSignupsWithInitEvents(attributeList);
				// All signup errors are joined into one status message and thrown. The catch below
				// shows the message again and rethrows it to the caller.
				if (resultsFromAddSignupsWithInitEvents.HasErrors)
				{
					StringBuilder errorStr = new StringBuilder();
					foreach (KeyValuePair<AFAttribute, Exception> keyValue in resultsFromAddSignupsWithInitEvents.Errors)
					{
						errorStr.AppendLine(keyValue.Value.Message);
					}
					this.DisplayStatusMethod(errorStr.ToString());
					throw new System.Exception(errorStr.ToString());
				}
				foreach (AFDataPipeEvent dPEvent in resultsFromAddSignupsWithInitEvents.Results)
				{
					afValues.Add(dPEvent.Value);
				}
				TimeSpan elapsed = stopWatch.Elapsed;
				this.DisplayStatusMethod(string.Format(sMsgValuesReturned, resultsFromAddSignupsWithInitEvents.Results.Count, elapsed.TotalSeconds));
			}
			catch (System.Exception ex)
			{
				this.DisplayStatusMethod(ex.Message);
				throw ex;
			}
			return afValues;
		}

		// Add new values to Table
		private void AddDataPipeRows(DataTable dataTable, AFValues afvalues)
		{
			if (dataTable == null)
				return;
			if (afvalues == null)
				return;

			// Counts rows since the last partial grid refresh, not the total number of rows added.
			int countOfAddedRows = 0; // Updated in the loop

			try
			{
				// BeginLoadData turns off notifications, index maintenance and constraints until
				// EndLoadData. The finally block guarantees EndLoadData even on an early return.
				dataTable.BeginLoadData();

				if (afvalues.Count == 0)
					DisplayStatusMethod(Properties.Resources.MSG_NoValueForUpdate);

				// Remove rows from DataPipe Table until DataTable size is less than or equal to maxValue
                if (afvalues.Count > this.maxValue)
                {
                    dataTable.Rows.Clear();
                    while (afvalues.Count > this.maxValue)
                        afvalues.RemoveAt(0);
                }
                else
                {
                    while (dataTable.Rows.Count + afvalues.Count > this.maxValue)
                    {
                        // Guards the loop when the table is already empty.
                        if (dataTable.Rows.Count == 0)
                            break;
                        dataTable.Rows.RemoveAt(0);
                    }
                }

				foreach (AFValue afvalue in afvalues)
				{
					// Cancellation is checked before and after each row. Returning here still runs
					// the finally block but skips the final CallGetDataChange.
					if (CancellationPending)
						return;
					else if (afvalue == null)
						continue;

					AddDataPipeRow(dataTable, afvalue);

					if (CancellationPending)
						return;

					countOfAddedRows++;
					// Pushes a partial refresh every PagingCount rows. For example, with
					// PagingCount 100 and 250 values there are refreshes at rows 100 and 200, then
					// a final one with false after the loop.
					if (countOfAddedRows >= this.PagingCount)
					{
						dataTable.EndLoadData();
						this.CallGetDataChange(dataTable, true);
						dataTable.BeginLoadData();
						countOfAddedRows = 0;
					}
				}
			}
			finally
			{
				dataTable.EndLoadData();
			}

			if (CancellationPending)
				return;

			this.CallGetDataChange(dataTable, false);
		}

		// Get DataTable
		protected override DataTable CreateTable()
		{
			return this.CreateDataPipeTable();
		}

		// Get Values
		protected override object GetValues(AFAttribute attribute)
		{
			return SetupAndGetDataPipeInitialValues(attribute);
		}

		// Adjust the controls when the last scroll ended
		protected override void ScrollEnded()
		{
			// Only the time columns are resized, and only to the rows currently displayed, which
			// keeps the work proportional to the visible rows.
			this.AutoSizeTheColumn(this.afDataGridView, Properties.Resources.TITLE_TimeStamp, DataGridViewAutoSizeColumnMode.DisplayedCells);
			this.AutoSizeTheColumn(this.afDataGridView, Properties.Resources.TITLE_UpdateTime, DataGridViewAutoSizeColumnMode.DisplayedCells);
		}

		// Adjust the controls after the table is loaded
		protected override void TableLoaded()
		{
			base.TableLoaded();

			if (this.afDataGridView == null)
				return;
			try
			{
				this.SetQualityWidths(this.afDataGridView, this.DefaultQualityColumns);
				this.ScrollEnded();
				// Fill sizes the Value column to the leftover width once. Switching to None then
				// keeps that width fixed as rows arrive.
				this.SetAutoSizeColumn(this.afDataGridView, Properties.Resources.TITLE_Value, System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill);
				this.SetAutoSizeColumn(this.afDataGridView, Properties.Resources.TITLE_Value, System.Windows.Forms.DataGridViewAutoSizeColumnMode.None);
				this.SetSortMode(this.afDataGridView, this.DefaultQualityColumns, System.Windows.Forms.DataGridViewColumnSortMode.Programmatic);
			}
			catch (Exception) { }
		}

        protected void ResetFieldStates()
        {
            bool readOnly = this.ReadOnly || this.IsSecurityReadOnly;

            AFBaseDataPage.SupportsSummary(AFAttribute);
        }

		// Fill in content like Name, Description
		protected override void FillInFields()
		{
			try
			{
				// Suppresses change handling while fields are written. The finally block restores
				// it even after the early return for a null attribute.
				this.SaveInitializingState(true);
				if (AFAttribute == null)
				{
					this.ClearFields();
					return;
				}
				this.txtAttribute.Text = AFAttribute.Name;
				// The grid is built only on the first display. Later calls only refresh the
				// attribute name.
				if (!this.InitialDisplayCompleted)
				{
					this.DisplayDataColumns();
					this.BuildDataGridView();
					this.InitialDisplayCompleted = true;
				}
                ResetFieldStates();
			}
			catch (System.Exception) { }
			finally
			{
				this.RestoreInitializingState();
			}
		}
	    // Sets the size of the afDataGridView
	    private void AdjustDataGridViewSize()
		{
			try
			{
				SaveInitializingState(true);
				// Fills the space down to the status strip, with a floor of 0. Example: strip top
				// 400, strip top margin 3, grid top 100 and grid bottom margin 3 give a height of
				// 294.
				afDataGridView.Height = Math.Max(0, (statusStrip.Top - statusStrip.Margin.Top) - afDataGridView.Top - afDataGridView.Margin.Bottom);
				DrawingHelper.AdjustWidth(afDataGridView, btnUpdate);
			}
			catch (System.Exception) { }
			finally
			{
				this.RestoreInitializingState();
			}
		}

		// Used to adjust point that status message displays over refresh button
		private void statusStrip_SizeChanged(object sender, EventArgs e)
		{
			this.AdjustDataGridViewSize();
		}

        protected override void OnFontChanged(EventArgs e)
        {
            base.OnFontChanged(e);
            try
            {
                statusStrip.Font = Font;
            }
            catch (System.Exception)
            {
                // Do not care
            }
        }

        private void btnRefresh_LocationChanged(object sender, EventArgs e)
		{
			// Location changes during construction arrive before a handle exists and are ignored.
			if (!this.IsHandleCreated)
				return;
			this.AdjustDataGridViewSize();
		}

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
        }

		protected override void OnSizeChanged(EventArgs e)
		{
			base.OnSizeChanged(e);
			// Requests a layout pass only once a handle exists. DoGeneralWork also returns early
			// without one.
			this.GeneralWorkRequired = this.IsHandleCreated;
		}

		protected override void RefreshButtonTextChanged()
		{
			base.RefreshButtonTextChanged();
			try
			{
				Control[] buttons = new Control[] { this.btnUpdate };
				if (DrawingHelper.OverlappingHorizontalControlsExist(buttons))
					DrawingHelper.LayoutFromHorizontalRight(buttons);
			}
			catch (Exception) { }
		}

		// Adjust the layout of controls
		// Logic is designed to be robust enough to handle both design time and runtime layout adjustments
		protected override void DoGeneralWork()
		{
			base.DoGeneralWork();

			if (!this.IsHandleCreated)
				return;

			// When VSDesigner needs a new AFPropertyPage font size, it generally sets the AutoScaleDimensions first.
			// Therefore, don't change the control sizes yet.  Wait until the new AFPropertyPage font size is set.
			// The desired bounds will be properly computed when the button font is set. (Yeah, that's a little hokey.)
			if (!this.AutoLayoutChildren) // This is where this property is used.
				return;

			// See if the OnLoad work has completed.
			if (!this.mOnLoadCompleted)
			{
				// Defers the layout by keeping the request pending until OnLoad has completed.
				this.GeneralWorkRequired = true;
				return;
			}

			Control[] unlocalizedButtons = null;
			try
			{
				SaveInitializingState(true);
				this.SuspendLayout();

				AdjustDataGridViewSize();

				unlocalizedButtons = new Control[] { this.btnUpdate };
				// The button is hidden while it is moved, and the finally block always shows it
				// again.
				SetVisibility(unlocalizedButtons, false);

				// Note that the left of the controls below are align with respect to the left of this page before the scrollbar position
				Int32 origPos = this.labelAttribute.Left;
				// Read before txtAttribute is moved, so it is the right edge that every row of
				// controls ends at.
				Int32 rightMost = this.txtAttribute.Right;

				this.lblEventHorizon.Left = origPos;
				this.lblTimeOffset.Left = origPos;

				// The input controls start after the widest of the three labels plus that label's
				// right margin, so the labels and inputs line up in two columns.
				Int32 controlsLeftPos = Math.Max(Math.Max((this.labelAttribute.Right + this.labelAttribute.Margin.Right), (this.lblEventHorizon.Right + this.lblEventHorizon.Margin.Right)), (this.lblTimeOffset.Right + this.lblTimeOffset.Margin.Right));

				this.txtAttribute.Left = controlsLeftPos;
				this.txtAttribute.Width = rightMost - controlsLeftPos;

				this.cmbEventHorizon.Left = controlsLeftPos;
				this.cmbEventHorizon.Width = rightMost - controlsLeftPos;

				// Right-aligns the Update button on the offset row, one pixel above the duration
				// control.
				this.btnUpdate.Left = rightMost - this.btnUpdate.Width;
				this.btnUpdate.Top = afDurationQueryInterval.Top - 1;

				// Start Time column requires a button
				this.afDurationQueryInterval.Left = controlsLeftPos;
				// The duration control stretches up to the Update button's left margin.
				this.afDurationQueryInterval.Width = (this.btnUpdate.Left - this.btnUpdate.Margin.Left) - controlsLeftPos;

				// Have to adjust here since this may be called after localization has already occurred.
				SizeDropDown();
				this.RefreshButtonTextChanged();
			}
			catch (System.Exception) { }
			finally
			{
				if (unlocalizedButtons != null)
					SetVisibility(unlocalizedButtons, true);

				RestoreInitializingState();
				this.ResumeLayout();
			}
		}

		// Adjusts width of dropdown based on width of column.
		// Important because the dropdown appears cut off in localization
		private void SizeDropDown()
		{
			// The dropdown is at least as wide as the combo box and grows to the widest item plus
			// 10 pixels. For example, a 120-pixel combo with a 140.3-pixel item gets a dropdown of
			// 151 pixels.
			this.cmbEventHorizon.DropDownWidth = this.cmbEventHorizon.Width;
			using (Graphics g = this.CreateGraphics())
			{
				for (int i = 0; i < this.cmbEventHorizon.Items.Count; i++)
				{
					SizeF strSize = g.MeasureString(this.cmbEventHorizon.Items[i].ToString(), this.cmbEventHorizon.Font);
					if (strSize.Width + 10 > this.cmbEventHorizon.DropDownWidth)
					{
						this.cmbEventHorizon.DropDownWidth = (Int32)Math.Ceiling(strSize.Width) + 10;
					}
				}
			}
		}

		protected override void AdjustTheControlsForLocalization()
		{
			base.AdjustTheControlsForLocalization();
		}

		protected override void AdjustTheControlsForLocalizationComplete()
		{
			base.AdjustTheControlsForLocalizationComplete();
			// Queues a layout pass because localized text can change label and button widths.
			this.GeneralWorkRequired = true;
		}

		protected override void ClearFields()
		{
			this.txtAttribute.Text = string.Empty;
		}

		protected override void mContextMenuStrip_Opening(object sender, System.ComponentModel.CancelEventArgs e)
		{
			base.mContextMenuStrip_Opening(sender, e);
			mToolStripCopyTimeStamp.Visible = false;
		}

		// Rebuilds the table when the refresh button is clicked
        private void btnUpdate_Click(object sender, System.EventArgs e)
        {
			// A negative offset aborts the update. Otherwise any pending clear from a mode change
			// runs before the grid is rebuilt, and the rebuild fetches through GetValues.
			if (SetEventHorizonTimeOffset())
            {
				if (clearRows)
				{
					this.BuildDataTable.Rows.Clear();
					clearRows = false;
				}
				this.BuildDataGridView();
			}
        }

		// Gets new values from an existing DataPipe
		internal AFValues GetNewValuesFromExistingPipe(AFAttribute attribute)
		{
			// Reads only the events queued since the previous read. Errors become string values
			// stamped with the current UTC time minus its millisecond component, so they appear as
			// rows in the grid.
			AFValues afValues = new AFValues();
			try
			{
				Stopwatch stopWatch = new Stopwatch();
				stopWatch.Start();
				AFListResults<AFAttribute, AFDataPipeEvent> resultFromGetUpdatesEvents = afDP.GetUpdateEvents();
				foreach (AFDataPipeEvent eventsFromGetUpdates in resultFromGetUpdatesEvents.Results)
				{
					afValues.Add(eventsFromGetUpdates.Value);
				}
				if(resultFromGetUpdatesEvents.HasErrors)
				{
					DateTime dateTime = DateTime.UtcNow;
					dateTime = dateTime.AddMilliseconds(-dateTime.Millisecond);
					foreach (KeyValuePair<AFAttribute, Exception> keyValue in resultFromGetUpdatesEvents.Errors)
					{
						afValues.Add(new AFValue(String.Format(Properties.Resources.ERR_DataPipeError, String.Format("{0} - {1}", keyValue.Key.Name, keyValue.Value.Message)), new AFTime(dateTime)));
					}
					foreach(KeyValuePair<PI.PIServer, Exception>keyValue in resultFromGetUpdatesEvents.PIServerErrors)
					{
						afValues.Add(new AFValue(String.Format(Properties.Resources.ERR_DataPipeError, String.Format("{0} - {1}", keyValue.Key.Name, keyValue.Value.Message)), new AFTime(dateTime)));
					}
					foreach (KeyValuePair<PISystem, Exception> keyValue in resultFromGetUpdatesEvents.PISystemErrors)
					{
						afValues.Add(new AFValue(String.Format(Properties.Resources.ERR_DataPipeError, String.Format("{0} - {1}", keyValue.Key.Name, keyValue.Value.Message)), new AFTime(dateTime)));
					}
				}
				TimeSpan elapsed = stopWatch.Elapsed;
				// The reported count covers the pipe's events only, not the error rows added
				// above.
				this.DisplayStatusMethod(string.Format(Properties.Resources.MSG_ValuesReturned, resultFromGetUpdatesEvents.Results.Count, elapsed.TotalSeconds));
				this.lastUpdateTime = DateTime.UtcNow;
			}
			catch(System.Exception ex)
			{
				this.DisplayStatusMethod(ex.Message);
				throw ex;
			}
			return afValues;
		}

		// Recreates the data pipe when the event horizon mode changes
		private void cmbEventHorizon_SelectedIndexChanged(object sender, EventArgs e)
		{
			// With no pipe yet, the selection only stays in the combo box and is read when
			// SetupAndGetDataPipeInitialValues creates the pipe.
			var newMode = (AFEventHorizonMode)this.cmbEventHorizon.SelectedItem;

			if (afDP == null)
				return;

			// Re init data pipe with new mode
			if (newMode != afDP.EventHorizonMode)
			{
				afDP.Dispose();
				// The new pipe has no signups, so the next fetch signs it up again with initial
				// events. Its offset is set by SetEventHorizonTimeOffset when Update is clicked.
				afDP = new AFDataPipe();
				afDP.EventHorizonMode = newMode;

				// NNR disables the offset field, and the other modes enable it.
				if (newMode == AFEventHorizonMode.NNR)
					this.afDurationQueryInterval.Enabled = false;
				else
					this.afDurationQueryInterval.Enabled = true;

				clearRows = true;
			}
		}

		// Sets EventHorizon offset unless queryInterval is less than 0
		private bool SetEventHorizonTimeOffset()
		{
			// Only the sign is checked. A zero offset is accepted.
			if (this.afDurationQueryInterval.TimeSpan.TotalMilliseconds < 0)
			{
				this.DisplayStatusMethod(Properties.Resources.MSG_OffsetNegative);
				return false;
			}

			// With no pipe yet, the offset is applied when the pipe is constructed.
			if (this.afDP != null)
				this.afDP.EventHorizonOffset = this.afDurationQueryInterval.TimeSpan;
			return true;
		}

		#region Windows Form Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AFDataPipeDataPage));
            this.afDataGridView = new OSIsoft.AF.UI.AFDataGridView();
            this.labelAttribute = new OSIsoft.AF.UI.AFLabel();
            this.txtAttribute = new OSIsoft.AF.UI.AFTextButtonCtrl();
            this.btnUpdate = new OSIsoft.AF.UI.AFButton();
            this.statusStrip = new System.Windows.Forms.StatusStrip();
            this.toolStripStatusLabel = new System.Windows.Forms.ToolStripStatusLabel();
            this.cmbEventHorizon = new OSIsoft.AF.UI.AFComboBox();
            this.lblEventHorizon = new OSIsoft.AF.UI.AFLabel();
            this.lblTimeOffset = new OSIsoft.AF.UI.AFLabel();
            this.afDurationQueryInterval = new OSIsoft.AF.UI.AFDurationQueryCtrl();
            ((System.ComponentModel.ISupportInitialize)(this.afDataGridView)).BeginInit();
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
            // btnUpdate
            //
            resources.ApplyResources(this.btnUpdate, "btnUpdate");
            this.btnUpdate.Name = "btnUpdate";
            this.btnUpdate.UseVisualStyleBackColor = true;
            this.btnUpdate.Click += new System.EventHandler(this.btnUpdate_Click);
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
            // cmbEventHorizon
            //
            resources.ApplyResources(this.cmbEventHorizon, "cmbEventHorizon");
            this.cmbEventHorizon.FormattingEnabled = true;
            this.cmbEventHorizon.Name = "cmbEventHorizon";
            this.cmbEventHorizon.SelectedIndexChanged += new System.EventHandler(this.cmbEventHorizon_SelectedIndexChanged);
            //
            // lblEventHorizon
            //
            resources.ApplyResources(this.lblEventHorizon, "lblEventHorizon");
            this.lblEventHorizon.BackColor = System.Drawing.Color.Transparent;
            this.lblEventHorizon.Name = "lblEventHorizon";
            //
            // lblTimeOffset
            //
            resources.ApplyResources(this.lblTimeOffset, "lblTimeOffset");
            this.lblTimeOffset.BackColor = System.Drawing.Color.Transparent;
            this.lblTimeOffset.Name = "lblTimeOffset";
            //
            // afDurationQueryInterval
            //
            resources.ApplyResources(this.afDurationQueryInterval, "afDurationQueryInterval");
            this.afDurationQueryInterval.AutoValidate = System.Windows.Forms.AutoValidate.EnablePreventFocusChange;
            this.afDurationQueryInterval.Name = "afDurationQueryInterval";
            this.afDurationQueryInterval.ShowFindButton = true;
            //
            // AFDataPipeDataPage
            //
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add(this.afDurationQueryInterval);
            this.Controls.Add(this.lblTimeOffset);
            this.Controls.Add(this.lblEventHorizon);
            this.Controls.Add(this.cmbEventHorizon);
            this.Controls.Add(this.statusStrip);
            this.Controls.Add(this.btnUpdate);
            this.Controls.Add(this.txtAttribute);
            this.Controls.Add(this.labelAttribute);
            this.Controls.Add(this.afDataGridView);
            this.Name = "AFDataPipeDataPage";
            ((System.ComponentModel.ISupportInitialize)(this.afDataGridView)).EndInit();
            this.statusStrip.ResumeLayout(false);
            this.statusStrip.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
		}
		#endregion // Windows Form Designer generated code
    }
}
