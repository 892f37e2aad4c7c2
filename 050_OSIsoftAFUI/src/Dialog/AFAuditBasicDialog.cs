/*
 * Shows a dialog that pages through the audit trail records of a PI System in a grid, filters the
 * loaded rows by text, and exports records to a comma-separated file. The constructor restores
 * saved preferences and builds the time range and page size from them. Init then fetches the first
 * page through GetAuditTrailData, and the Previous, Next, Refresh and time-range controls call
 * that method again with other paging flags. Search changes and visibility changes only set flags
 * that queue a post-process event, so filtering runs later in HandlePostProcessEvent and only
 * after OnLoad has finished. Export runs on a worker task with its own AFAuditTrail, and a
 * cancellation token lets the export button or closing the form stop it.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;
using System.Threading;
using System.IO;
using System.Linq;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Data;
using OSIsoft.AF.Diagnostics;
using OSIsoft.AF.Time;
using OSIsoft.AF.UI.Properties;
using OSIsoft.AF.UI.Win32;
using System.Globalization;
using System.Security.Principal;
using System.Threading.Tasks;

namespace OSIsoft.AF.UI.Dialog
{
	/// <summary>
	/// Derives from AFFormBase, whose deferred post-process and general-work hooks drive the
	/// filtering and layout overridden below.
	/// </summary>
	public class AFAuditBasicDialog : AFFormBase
	{
		/// <summary>
		/// Registry section that holds the search preferences and the recent-search list. It is
		/// protected so derived dialogs use the same location.
		/// </summary>
		protected const string kRegistryKey = "AFAuditBasicDialog";

		/// <summary>
		/// Value names under kRegistryKey, read in GetSearchPreferences and written in
		/// SaveSearchPreferences.
		/// </summary>
		private const string kAFTextSearchOption = "AFAuditTextSearchOption";
		private const string kAFAuditStartTime = "AFAuditStartTime";
		private const string kAFAuditEndTime = "AFAuditEndTime";
		private const string kAFAuditFilterOption = "AFAuditFilterOption";
		private const string kAFAuditMaxCount = "AFAuditMaxCount";

		/// <summary>
		/// Paging cursor for the grid: GetNext and GetPrevious are called on this same instance
		/// after GetFirst, so it must be kept between page requests.
		/// </summary>
		private AFAuditTrail _auditTrail;
		/// <summary>
		/// Page currently bound to the grid; disposed and replaced on every fetch.
		/// </summary>
		private DataTable _dtResults = null;
		private AFTimeRange _timeRange;
		/// <summary>
		/// Rows that matched the last filter, or all rows after the filter was cleared.
		/// UpdateStatusBarText compares it with the table's row count to decide whether to show a
		/// filtered count.
		/// </summary>
		private int _filteredRowCount = 0;
		/// <summary>
		/// Page size passed to GetFirst. A page with fewer rows than this disables Next.
		/// </summary>
		private int _maxCount = 100;

		private PISystem _piSystem;

		protected string kDefaultStartTime = string.Format("*-1h", System.Globalization.CultureInfo.CurrentUICulture);
		protected string kDefaultEndTime = string.Format("*", System.Globalization.CultureInfo.CurrentUICulture);
		/// <summary>
		/// Export target, set from the file-name box or the save dialog and opened by
		/// ProcessExport.
		/// </summary>
		private string filePath;
		/// <summary>
		/// The running export. While it is not completed, the export button acts as Cancel and
		/// selection changes leave the button text alone.
		/// </summary>
		private Task _exportTask;
		/// <summary>
		/// Created anew for each export; cancelled by the export button or by closing the form.
		/// </summary>
		private CancellationTokenSource _cts;

		/// <summary>
		/// Deferred-work flags: setting one of the properties below to true queues a post-process
		/// event, and HandlePostProcessEvent clears and acts on them.
		/// </summary>
		private bool mUpdateTheTable;
		/// <summary>
		/// Set once OnLoad has run; CheckSearch, DoGeneralWork and window-state saving do nothing
		/// before then.
		/// </summary>
		private bool mOnLoadCompleted;
		private bool mCallTheItemSelected;
		private object mSourceAFObject;
		private bool mCheckTheSearch;

		/// <summary>
		/// Restored preferences overwrite the control defaults before _timeRange and _maxCount are
		/// built from the control text, so the first fetch uses the saved values.
		/// </summary>
		public AFAuditBasicDialog(PISystem piSystem)
		{
			_auditTrail = new AFAuditTrail(piSystem);
			_piSystem = piSystem;

			InitializeComponent();
			SetDefaultRegistryKey();

			this.btnRefresh.ImageList = AFImageList.ImageListSmallButton;
			this.btnRefresh.ImageIndex = (int)AFImageList.SmallButtonIndex.Refresh;

			pickerStartTime.Text = kDefaultStartTime;
			pickerEndTime.Text = kDefaultEndTime;
			this.txtMaxCount.Text = _maxCount.ToString();

			this.afSimpleSearchInputCtrl1.InternalSearchLabel = Resources.LABEL_Filter;
			this.afSimpleSearchInputCtrl1.AddSetMaximumQuerySizeToMenu = false;
			this.afSimpleSearchInputCtrl1.RecentSearchRegistryLocation = kRegistryKey;

			// May replace the picker, filter and count text set just above with saved values.
			GetSearchPreferences();

			// Pushes the picker text into the range-adjust control so both show the same range.
			UpdateTimeRangeAdjust();

			_timeRange = new AFTimeRange(new AFTime(this.pickerStartTime.Text), new AFTime(this.pickerEndTime.Text));
			// The text holds either the saved count or the default of 100.
			this._maxCount = Convert.ToInt32(txtMaxCount.Text);

			this.RefreshToolTip = new ToolTip();
			this.RefreshToolTip.SetToolTip(this.btnRefresh, string.Format(CultureInfo.CurrentCulture, Resources.TOOLTIP_Refresh));
			this.ExportToolTip = new ToolTip();
			// Disable the PREVIOUS button since first page is what we are going to get
			this.btnAuditPrevious.Enabled = false;
		}

		/// <summary>
		/// Loads the first page for all objects in the current time range; returns false if the
		/// read failed.
		/// </summary>
		public bool Init()
		{
			return GetAuditTrailData();
		}

		/// <summary>
		/// Loads the first page for the given object and remembers it, so Refresh and the range
		/// control query the same object again.
		/// </summary>
		public bool Init(object afobject)
		{
			return GetAuditTrailData(afobject);
		}

		/// <summary>
		/// Releases the result table and the designer components; the audit trail reference is only
		/// dropped.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (_dtResults != null)
				{
					_dtResults.Dispose();
					_dtResults = null;
				}

				if (_auditTrail != null)
				{
					_auditTrail = null;
				}


				if (null != components)
				{
					components.Dispose();
					components = null;
				}
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Shows this dialog's help topic only when the base handler left the request unhandled.
		/// </summary>
		protected override void OnHelpRequested(HelpEventArgs hevent)
		{
			base.OnHelpRequested(hevent);
			if (hevent.Handled)
				{ return; }

			AFHelp.ShowHelpTopic("AF.chm", "GUID-563B4699-389B-4737-B304-AF2E0416D759.html");
			hevent.Handled = true;
		}

		/// <summary>
		/// Setting true queues a post-process event; HandlePostProcessEvent only resets it.
		/// </summary>
		protected bool UpdateTheTable
		{
			get { return mUpdateTheTable; }
			set
			{
				mUpdateTheTable = value;
				if (value)
				{
					this.SetPostProcessEvent();
				}
			}
		}

		/// <summary>
		/// Marks the form loaded and applies any filter text restored from preferences, which
		/// CheckSearch skipped until now.
		/// </summary>
		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			mOnLoadCompleted = true;

			CheckSearch();
		}

		/// <summary>
		/// Set true each time the form becomes visible after loading; setting it queues a
		/// post-process event.
		/// </summary>
		protected bool CallTheItemSelected
		{
			get { return mCallTheItemSelected; }
			set
			{
				mCallTheItemSelected = value;
				if (value)
				{
					SetPostProcessEvent();
				}
			}
		}

		/// <summary>
		/// Object last passed to a first-page fetch, or null for all objects. Refresh and range
		/// changes reuse it.
		/// </summary>
		protected object SourceAFObject
		{
			get { return mSourceAFObject; }
			set { mSourceAFObject = value; }
		}

		protected override void OnVisibleChanged(EventArgs e)
		{
			base.OnVisibleChanged(e);
			if (mOnLoadCompleted && this.Visible)
			{
				CallTheItemSelected = true;
			}
		}

		/// <summary>
		/// Runs the deferred work: clears the table flag and, if the search changed, re-applies the
		/// filter before the base handler runs.
		/// </summary>
		protected override void HandlePostProcessEvent()
		{
			if (this.UpdateTheTable)
			{
				this.UpdateTheTable = false;
			}

			if (this.CheckTheSearch)
			{
				this.CheckTheSearch = false;
				this.CheckSearch();
			}

			base.HandlePostProcessEvent();
		}

		protected override void ExecutePostProcessEvent()
		{
			base.ExecutePostProcessEvent();

		}

		/// <summary>
		/// Only flags the change; the filter is applied later from HandlePostProcessEvent.
		/// </summary>
		private void afSimpleSearchInputCtrl1_SearchChanged(object sender, EventArgs e)
		{
			this.CheckTheSearch = true;
		}

		protected bool CheckTheSearch
		{
			get { return mCheckTheSearch; }
			set
			{
				mCheckTheSearch = value;
				if (value)
				{
					SetPostProcessEvent();
				}
			}
		}

		/// <summary>
		/// Applies the search text to the loaded rows, or resets the search control when the text
		/// is empty, and then refreshes the row count in the status bar. Does nothing while
		/// initializing or before OnLoad.
		/// </summary>
		private void CheckSearch()
		{
			string lSearch;

			if (this.Initializing || (!mOnLoadCompleted))
				return;

			lSearch = this.afSimpleSearchInputCtrl1.Text;
			if (!string.IsNullOrEmpty(lSearch))
			{
				ApplyFilter(lSearch);
			}
			else
				this.afSimpleSearchInputCtrl1.ResetSearch();

			UpdateStatusBarText();
		}

		/// <summary>
		/// Makes every row visible again when the user clears the search.
		/// </summary>
		private void afSimpleSearchInputCtrl1_SearchCleared(object sender, EventArgs e)
		{
			if (this.Initializing)
				return;

			RestoreRowsVisibility(true);
		}

		/// <summary>
		/// Lets the grid suspend and resume methods call themselves through Invoke on the UI
		/// thread.
		/// </summary>
		private delegate void GridLayoutDelegate();

		/// <summary>
		/// Stops sorting, layout and painting of the grid during bulk visibility changes,
		/// marshalling to the UI thread when needed. Must be paired with ResumeGridLayout, which
		/// undoes the steps in reverse order.
		/// </summary>
		private void SuspendGridLayout()
		{
			// Skipped when the grid has no window handle yet.
			if (afDataGridView1 == null || !afDataGridView1.IsHandleCreated)
				return;

			if (this.InvokeRequired)
			{
				GridLayoutDelegate del = new GridLayoutDelegate(this.SuspendGridLayout);
				this.Invoke(del);
			}
			else
			{
				this.afDataGridView1.DisableSort = true;
				this.afDataGridView1.SuspendLayout();
				User32.SuspendDrawing(this.afDataGridView1);
			}
		}

		private void ResumeGridLayout()
		{
			if (afDataGridView1 == null || !afDataGridView1.IsHandleCreated)
				return;

			if (this.InvokeRequired)
			{
				GridLayoutDelegate del = new GridLayoutDelegate(this.ResumeGridLayout);
				this.Invoke(del);
			}
			else
			{
				this.afDataGridView1.DisableSort = false;
				User32.ResumeDrawing(this.afDataGridView1);
				this.afDataGridView1.ResumeLayout();
			}
		}

		/// <summary>
		/// Hides each grid row with no shown text cell that matches the filter and stores the
		/// number of matching rows in _filteredRowCount. An empty filter or empty grid returns
		/// early and leaves the previous count.
		/// </summary>
		private void ApplyFilter(string filter)
		{
			if (string.IsNullOrEmpty(filter))
				return;

			if (this.afDataGridView1.RowCount <= 0)
				return;

			AFUITextSearchOption searchOption = this.afSimpleSearchInputCtrl1.AFUITextSearchOption;
			this.afDataGridView1.CurrentCell = null;    // Remove last selected cell
			// Removing the new-row placeholder keeps it out of the loop and the count.
			this.afDataGridView1.AllowUserToAddRows = false;

			try
			{
				this.SuspendGridLayout();
				this.Cursor = Cursors.WaitCursor;

				// We have to go thru all the rows anyway to check visibility of each row
				// so we just might as well count the filtered rows during this time
				int cntFilteredRows = 0;

				// Otherwise we need to loop thru the rows and check if they have the text 
				foreach (DataGridViewRow row in this.afDataGridView1.Rows)
				{
					if ((row != null) && (row.Cells != null) && (row.Cells.Count > 0))
					{
						bool isMatched = false;

						try
						{
							foreach (DataGridViewCell dgvCell in row.Cells)
							{
								if (dgvCell != null)
								{
									if (dgvCell.Value != null)
									{
										// Hidden SeqVal and Id cells are skipped, so matches come
										// only from shown columns.
										if ((dgvCell.ColumnIndex != afDataGridView1.Columns[AUDITTRAIL_SEQVAL_COLUMN].Index) &&
											(dgvCell.ColumnIndex != afDataGridView1.Columns[AUDITTRAIL_ID_COLUMN].Index))
											{
												string val = dgvCell.Value.ToString();
												if (RowMatched(filter, val, searchOption))
												{
													isMatched = true;
													cntFilteredRows++;
													// One matching cell is enough; the break counts each
													// row once.
													break;
												}
											}
									}
								}
							}
							// Rows are hidden rather than removed, so clearing the search shows
							// them again without a refetch.
							row.Visible = isMatched;
						}
						catch (Exception)
						{
						}
					}
				}
				_filteredRowCount = cntFilteredRows;
			}
			catch (Exception ex)
			{
				// On failure the count is rebuilt from the rows visible at that point, so the
				// status bar matches the grid.
				int cntFilteredRows = 0;
				foreach (var item in afDataGridView1.Rows)
				{
					if (((DataGridViewRow)item).Visible)
						cntFilteredRows++;
				}

				_filteredRowCount = cntFilteredRows;

				DisplayErrorMessage(null, string.Format(Resources.AUDITTRAIL_FILTER_ERROR, ex.Message));
				return;
			}
			finally
			{
				// Runs on success and on failure, so drawing and sorting are resumed and the
				// cursor is reset either way.
				ResumeGridLayout();
				this.Cursor = Cursors.Default;
			}
		}

		/// <summary>
		/// Compares case-insensitively in the current culture using the chosen mode. For example,
		/// filter "adm" matches "Administrator" under StartsWith and Contains but not under
		/// EndsWith or ExactMatch. An empty filter or value, or any other option value, gives
		/// false.
		/// </summary>
		private bool RowMatched(string filter, string value, AFUITextSearchOption option)
		{
			bool rc = false;
			if (string.IsNullOrEmpty(filter))
				return false;

			if (string.IsNullOrEmpty(value))
				return false;

			if (value != null)
			{
				switch (option)
				{
					case AFUITextSearchOption.Contains:
						rc = (value.IndexOf(filter, 0, StringComparison.CurrentCultureIgnoreCase) >= 0);
						break;
					case AFUITextSearchOption.EndsWith:
						rc = value.EndsWith(filter, StringComparison.CurrentCultureIgnoreCase);
						break;
					case AFUITextSearchOption.ExactMatch:
						rc = string.Equals(value, filter, StringComparison.CurrentCultureIgnoreCase);
						break;
					case AFUITextSearchOption.StartsWith:
						rc = value.StartsWith(filter, StringComparison.CurrentCultureIgnoreCase);
						break;
				}
			}

			return rc;
		}

		/// <summary>
		/// Shows every row again and sets the filtered count to the full row count, so the status
		/// bar drops the filtered format.
		/// </summary>
		private void RestoreRowsVisibility(bool searchResetByUser)
		{
			this.afDataGridView1.CurrentCell = null;    // Remove last selected cell
			this.afDataGridView1.AllowUserToAddRows = false;

			if (this.afDataGridView1.RowCount <= 0)
				return;

			try
			{
				this.SuspendGridLayout();
				this.Cursor = Cursors.WaitCursor;

				foreach (DataGridViewRow row in this.afDataGridView1.Rows)
				{
					if (row != null)
					{
						if (!row.Visible)
							row.Visible = true;
					}
				}

				_filteredRowCount = this.afDataGridView1.Rows.Count;
			}
			catch (Exception ex)
			{
				int cntFilteredRows = 0;
				foreach (var item in afDataGridView1.Rows)
				{
					if (((DataGridViewRow)item).Visible)
						cntFilteredRows++;
				}

				_filteredRowCount = cntFilteredRows;

				DisplayErrorMessage(null, string.Format(Resources.AUDITTRAIL_FILTER_ERROR, ex.Message));
				return;
			}
			finally
			{
				ResumeGridLayout();
				this.Cursor = Cursors.Default;
			}
		}

		/// <summary>
		/// A new match mode re-runs the filter through the same deferred path as a text change.
		/// </summary>
		private void afSimpleSearchInputCtrl1_AFTextSearchOptionChanged(object sender, EventArgs e)
		{
			this.CheckTheSearch = true;
		}

		/// <summary>
		/// Restores the match mode, time text, filter text and page size from the registry, using
		/// the current values as defaults. If the restored start and end cannot form a time range,
		/// both pickers go back to the defaults. Any other failure keeps whatever was already set.
		/// </summary>
		protected void GetSearchPreferences()
		{
			try
			{
				AFUITextSearchOption tso = AFUITextSearchOption.StartsWith;
				this.afSimpleSearchInputCtrl1.AFUITextSearchOption = (AFUITextSearchOption)UserSettings.GetInt(kRegistryKey, kAFTextSearchOption, (int)tso);

				this.pickerStartTime.Text = UserSettings.GetRegistryString(kRegistryKey, kAFAuditStartTime, kDefaultStartTime);
				this.pickerEndTime.Text = UserSettings.GetRegistryString(kRegistryKey, kAFAuditEndTime, kDefaultEndTime);
				this.afSimpleSearchInputCtrl1.Text = UserSettings.GetRegistryString(kRegistryKey, kAFAuditFilterOption, "");
				// The default is _maxCount, so a missing value keeps 100.
				this.txtMaxCount.Text = UserSettings.GetInt(kRegistryKey, kAFAuditMaxCount, _maxCount).ToString();

				try
				{
					// Built only to check that the text parses; the object is not kept.
					AFTimeRange tr = new AFTimeRange(pickerStartTime.Text, pickerEndTime.Text, null);
				}
				catch (Exception)
				{
					this.pickerStartTime.Text = kDefaultStartTime;
					this.pickerEndTime.Text = kDefaultEndTime;
					return;
				}
			}
			catch (Exception)
			{
				// might not be there?
			}
		}

		/// <summary>
		/// Writes the current choices back. Invalid time text is first replaced with the defaults,
		/// so the next open starts with a valid range. A failure at any write skips the writes
		/// after it.
		/// </summary>
		protected void SaveSearchPreferences()
		{
			try
			{
				UserSettings.SaveInt(kRegistryKey, kAFTextSearchOption, (int)this.afSimpleSearchInputCtrl1.AFUITextSearchOption);
				try
				{
					AFTimeRange tr = new AFTimeRange(pickerStartTime.Text, pickerEndTime.Text, null);
				}
				catch (Exception)
				{
					this.pickerStartTime.Text = kDefaultStartTime;
					this.pickerEndTime.Text = kDefaultEndTime;
				}

				UserSettings.SaveRegistryString(kRegistryKey, kAFAuditStartTime, this.pickerStartTime.Text);
				UserSettings.SaveRegistryString(kRegistryKey, kAFAuditEndTime, this.pickerEndTime.Text);
				UserSettings.SaveRegistryString(kRegistryKey, kAFAuditFilterOption, this.afSimpleSearchInputCtrl1.Text);
				UserSettings.SaveInt(kRegistryKey, kAFAuditMaxCount, Convert.ToInt32(this.txtMaxCount.Text));
			}
			catch (Exception)
			{
				// probably can't write to registry
			}
		}

		/// <summary>
		/// Every resize requests a layout pass through DoGeneralWork. Window state is saved only
		/// for a non-modal form after loading.
		/// </summary>
		protected override void OnSizeChanged(EventArgs e)
		{
			base.OnSizeChanged(e);
			this.GeneralWorkRequired = this.IsHandleCreated;

			if (mOnLoadCompleted && !this.Modal)
			{
				SaveTheWindowState();
			}
		}

		/// <summary>
		/// Lays out the time row and the search row so they end before the Refresh and Previous
		/// buttons, then centers the first row's controls on the start picker. Before OnLoad it
		/// keeps the request pending by setting GeneralWorkRequired again.
		/// </summary>
		protected override void DoGeneralWork()
		{
			base.DoGeneralWork();
			if (!this.IsHandleCreated)
				return;
			if (!AutoLayoutChildren)
				return;
			if (!mOnLoadCompleted)
			{
				this.GeneralWorkRequired = true;
				return;
			}

			try
			{
				this.Cursor = Cursors.WaitCursor;

				// Marks the form as initializing during layout so handlers that check
				// Initializing, such as CheckSearch, stay idle; RestoreInitializingState in
				// finally undoes it.
				SaveInitializingState(true);
				this.SuspendLayout();

				// To create the blank spaces the labels have to be centered vertically
				Control[] lControls;

				//Layout the first row.
				lControls = new Control[] { lblStartTime, pickerStartTime, labelEndTime, pickerEndTime, lblMaxCount, txtMaxCount };

				int lRightMost = this.ClientSize.Width;
				int lWidth;
				// Right edge for the first row: the left side of Refresh minus its left margin and
				// the count box's right margin. For example, Refresh at 600 with margins of 3 and
				// 3 gives 594. A negative result clamps to 0, and the form width caps it.
				lWidth = this.btnRefresh.Left - this.btnRefresh.Margin.Left - this.txtMaxCount.Margin.Right;
				lRightMost = Math.Min(lRightMost, Math.Max(0, lWidth));
				DrawingHelper.LayoutFixedControlsHorizontally(lControls, -1, false, lRightMost);

				// When controls still overlap, a second DrawingHelper layout pass is applied.
				if (DrawingHelper.OverlappingHorizontalControlsExist(lControls))
				{
					DrawingHelper.LayoutFromHorizontalRight(lControls);
				}

				//Layout the second row.
				lControls = new Control[] { afSimpleSearchInputCtrl1 };
				lRightMost = this.ClientSize.Width;
				// Same bound for the search row, measured against Previous, with 10 more pixels of
				// gap.
				lWidth = this.btnAuditPrevious.Left - this.btnAuditPrevious.Margin.Left - this.afSimpleSearchInputCtrl1.Margin.Right - 10;
				lRightMost = Math.Min(lRightMost, Math.Max(0, lWidth));
				DrawingHelper.LayoutFixedControlsHorizontally(lControls, -1, false, lRightMost);

				if (DrawingHelper.OverlappingHorizontalControlsExist(lControls))
				{
					DrawingHelper.LayoutFromHorizontalRight(lControls);
				}

				// This centers the label in the middle of the text box.
				lControls = new Control[] { lblStartTime
						, pickerStartTime
						, labelEndTime
						, pickerEndTime
						, lblMaxCount
						, txtMaxCount
						, btnRefresh };

				DrawingHelper.CenterInVertical(lControls, this.pickerStartTime);
			}
			catch (Exception)
			{
				return;
			}
			finally
			{
				this.RestoreInitializingState();
				this.ResumeLayout();
				this.Cursor = Cursors.Default;
			}
		}

		/// <summary>
		/// Lays out the export row again if localized text makes its controls overlap, then widens
		/// the label and checkbox columns to fit. A column grows to the control's preferred width
		/// plus its margins plus a few pixels: a label of 80 with margins of 3 and 3 takes its
		/// column to 90 if it was 86 or less.
		/// </summary>
		protected override void AdjustTheControlsForLocalization()
		{
			base.AdjustTheControlsForLocalization();
			if (!AutoLayoutChildren)
				return;

			try
			{
				this.SuspendLayout();

				Control[] lControls = new Control[] { lblFileName, txtFileName, btnFile, checkDetailed, btnExport };

				if (DrawingHelper.OverlappingHorizontalControlsExist(lControls))
				{
					DrawingHelper.LayoutControlsHorizontal(lControls, -1, true);
				}

				if (exportLayoutPanel.ColumnStyles[0].Width <= (lblFileName.PreferredSize.Width + lblFileName.Margin.Right + lblFileName.Margin.Left) )
						exportLayoutPanel.ColumnStyles[0].Width = lblFileName.PreferredSize.Width + lblFileName.Margin.Right + lblFileName.Margin.Left + 4;

				if (exportLayoutPanel.ColumnStyles[3].Width <= (checkDetailed.PreferredSize.Width + checkDetailed.Margin.Left + checkDetailed.Margin.Right) )
						exportLayoutPanel.ColumnStyles[3].Width = checkDetailed.PreferredSize.Width + checkDetailed.Margin.Right + checkDetailed.Margin.Left+2;
			}
			catch (Exception)
			{
				return;
			}
			finally
			{
				this.ResumeLayout();
			}
		}

		/// <summary>
		/// After localization changes, asks for a fresh layout pass.
		/// </summary>
		protected override void AdjustTheControlsForLocalizationComplete()
		{
			base.AdjustTheControlsForLocalizationComplete();
			this.GeneralWorkRequired = true;
		}

		/// <summary>
		/// Column names of the audit tables. GetTranslatedName matches them exactly, and the grid
		/// and export use them to hide, skip or read columns.
		/// </summary>
		private const string AUDITTRAIL_UTC_DATE_COLUMN = "UTC Date";
		private const string AUDITTRAIL_DATE_COLUMN = "Date";
		private const string AUDITTRAIL_SEQVAL_COLUMN = "SeqVal";
		private const string AUDITTRAIL_ACTION_COLUMN = "Action";
		private const string AUDITTRAIL_TYPE_COLUMN = "Type";
		private const string AUDITTRAIL_DATABASE_COLUMN = "Database";
		private const string AUDITTRAIL_PATH_COLUMN = "Path";
		private const string AUDITTRAIL_NAME_COLUMN = "Name";
		private const string AUDITTRAIL_USER_COLUMN = "User";
		private const string AUDITTRAIL_ID_COLUMN = "Id";
		private const string AUDITTRAIL_PROPERTYNAME_COLUMN = "Property Name";
		private const string AUDITTRAIL_OLDVALUE_COLUMN = "Old Value";
		private const string AUDITTRAIL_NEWVALUE_COLUMN = "New Value";


		/// <summary>
		/// Translates column names into a localized format
		/// </summary>
		/// <param name="columnName">Name of the column</param>
		/// <returns>localized column name</returns>
		public static string GetTranslatedName(string columnName)
		{
			string name = null;

			if (columnName == AUDITTRAIL_SEQVAL_COLUMN)
				name = "AUDITTRAIL_SEQVAL_COLUMN";
			else if (columnName == AUDITTRAIL_ID_COLUMN)
				name = "AUDITTRAIL_ID_COLUMN";
			else if (columnName == AUDITTRAIL_UTC_DATE_COLUMN)
				name = "AUDITTRAIL_UTC_DATE_COLUMN";
			else if (columnName == AUDITTRAIL_DATE_COLUMN)
				name = "AUDITTRAIL_DATE_COLUMN";
			else if (columnName == AUDITTRAIL_ACTION_COLUMN)
				name = "AUDITTRAIL_ACTION_COLUMN";
			else if (columnName == AUDITTRAIL_TYPE_COLUMN)
				name = "AUDITTRAIL_TYPE_COLUMN";
			else if (columnName == AUDITTRAIL_DATABASE_COLUMN)
				name = "AUDITTRAIL_DATABASE_COLUMN";
			else if (columnName == AUDITTRAIL_PATH_COLUMN)
				name = "AUDITTRAIL_PATH_COLUMN";
			else if (columnName == AUDITTRAIL_NAME_COLUMN)
				name = "AUDITTRAIL_NAME_COLUMN";
			else if (columnName == AUDITTRAIL_USER_COLUMN)
				name = "AUDITTRAIL_USER_COLUMN";
			else if (columnName == AUDITTRAIL_PROPERTYNAME_COLUMN)
				name = "AUDITTRAIL_PROPERTYNAME_COLUMN";
			else if (columnName == AUDITTRAIL_OLDVALUE_COLUMN)
				name = "AUDITTRAIL_OLDVALUE_COLUMN";
			else if (columnName == AUDITTRAIL_NEWVALUE_COLUMN)
				name = "AUDITTRAIL_NEWVALUE_COLUMN";

			if (string.IsNullOrEmpty(name))
				return string.Empty;

			string rcname = Resources.ResourceManager.GetString(name);

			if (string.IsNullOrEmpty(rcname))
				rcname = columnName;

			return rcname;
		}

		/// <summary>
		/// Opens a modal details dialog for the current row, filling its grid from GetDetails and
		/// its text boxes from the row's Path, Name, Id and Date.
		/// </summary>
		private void afDataGridView1_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
		{
			if (afDataGridView1.CurrentRow == null)
				return;

			DataRowView lDataRowView = (DataRowView)afDataGridView1.CurrentRow.DataBoundItem;

			if (lDataRowView == null)
				return;

			AFAuditDetailsDialog advd = null;
			try
			{
				this.Cursor = Cursors.WaitCursor;

				System.Data.DataRow dr = lDataRowView.Row;
				System.Data.DataTable dt = _auditTrail.GetDetails(dr);

				advd = new AFAuditDetailsDialog(dt);
				advd.dataGridView1.DataSource = dt;

				foreach (DataGridViewColumn c in advd.dataGridView1.Columns)
				{
					c.HeaderText = GetTranslatedName(c.Name);
					c.SortMode = DataGridViewColumnSortMode.NotSortable;
				}

				advd.dataGridView1.CurrentCell = null;
				advd.dataGridView1.AllowUserToAddRows = false;

				// Name is added to Path only when it differs from Id, ignoring case. For example,
				// Path "DB\Elements" and Name "Pump" give "DB\Elements\Pump", while an empty Path
				// gives just "Pump".
				string path = dr[AUDITTRAIL_PATH_COLUMN].ToString();
				if (string.Compare(dr[AUDITTRAIL_NAME_COLUMN].ToString(), dr[AUDITTRAIL_ID_COLUMN].ToString(), StringComparison.InvariantCultureIgnoreCase) != 0)
				{
					if (!string.IsNullOrEmpty(path) && !string.IsNullOrEmpty(dr[AUDITTRAIL_NAME_COLUMN].ToString()))
						path += "\\";
					
					path += dr[AUDITTRAIL_NAME_COLUMN].ToString();
				}
				advd.txtPath.Text = path;
				advd.txtName.Text = dr[AUDITTRAIL_ID_COLUMN].ToString();
				advd.txtDate.Text = dr[AUDITTRAIL_DATE_COLUMN].ToString();

				advd.UpdateTheTable = true;

				// The cursor is reset before the modal dialog blocks, because finally runs only
				// after the dialog closes.
				this.Cursor = Cursors.Default;
				advd.ShowDialog();
			}
			catch (Exception ex)
			{
				this.Cursor = Cursors.Default;

				// An exception whose Source is "AuditNotEnabled" shows its own message in a plain
				// box instead of the read-error format.
				if (string.Compare(ex.Source, "AuditNotEnabled", StringComparison.CurrentCultureIgnoreCase) == 0)
				{
					MessageBox.Show(string.Format(CultureInfo.CurrentCulture, ex.Message), Resources.TITLE_AuditTrail);
				}
				else
					DisplayErrorMessage(null, string.Format(Resources.AUDITTRAIL_READ_ERROR, ex.Message));
				return;
			}
			finally
			{
				this.Cursor = Cursors.Default;
				// The details dialog is disposed whether it was shown or the read failed.
				if (advd != null)
				{
					advd.Dispose();
					advd = null;
				}
			}
		}

		/// <summary>
		/// Fetches a page into _dtResults: the next or previous page of the current query, or a
		/// first page for all objects or for one object. It binds the page with helper columns
		/// hidden and translated, unsortable headers, re-applies the filter, and enables Next only
		/// after a full page. Returns false on any read failure.
		/// </summary>
		private bool GetAuditTrailData(object afobject = null, bool bGetNext = false, bool bGetPrevious = false)
		{
			if (_dtResults != null)
			{
				_dtResults.Dispose();
				_dtResults = null;
			}


			try
			{
				this.Cursor = Cursors.WaitCursor;

				if (bGetNext)
				{
					_dtResults = _auditTrail.GetNext();
				}
				else if (bGetPrevious)
				{
					_dtResults = _auditTrail.GetPrevious();
				}
				else
				{
					if (afobject == null)
					{
						_dtResults = _auditTrail.GetFirst(_timeRange, _maxCount);
					}
					else
					{
						_dtResults = _auditTrail.GetFirst(afobject as AFObject, true, _timeRange, _maxCount);
					}
					// save source AFObject
					SourceAFObject = afobject;
					// A new first page has nothing before it.
					btnAuditPrevious.Enabled = false;
				}


				if (_dtResults != null)
				{
					afDataGridView1.DataSource = _dtResults;

					// UTC Date stays in the table but is not shown; the export drops it as well.
					if (afDataGridView1.Columns.Contains(AUDITTRAIL_UTC_DATE_COLUMN))
						afDataGridView1.Columns[AUDITTRAIL_UTC_DATE_COLUMN].Visible = false;

					// SeqVal and Id are hidden in the grid but stay in the table because
					// GetDetails and the detail dialog read them from the row. (Mono's grid makes no
					// column for the byte[] SeqVal.)
					if (afDataGridView1.Columns.Contains(AUDITTRAIL_SEQVAL_COLUMN))
						afDataGridView1.Columns[AUDITTRAIL_SEQVAL_COLUMN].Visible = false;
					afDataGridView1.Columns[AUDITTRAIL_ID_COLUMN].Visible = false;

					foreach (DataGridViewColumn c in afDataGridView1.Columns)
					{
						c.HeaderText = GetTranslatedName(c.Name);
						c.SortMode = DataGridViewColumnSortMode.NotSortable;
					}

					afDataGridView1.CurrentCell = null;
					afDataGridView1.AllowUserToAddRows = false;

					// Shows the range last stored in _timeRange, which Next and Previous do not
					// change.
					this.txtTimeRangeStart.Text = _timeRange.StartTime.ToString(CultureInfo.CurrentUICulture);
					this.txtTimeRangeEnd.Text = _timeRange.EndTime.ToString(CultureInfo.CurrentUICulture);

					UpdateTheTable = true;
					this.Cursor = Cursors.Default;

					// The filter runs after binding so the new rows are hidden or shown and
					// counted. After that, with _maxCount at 100, a page of 100 rows keeps Next
					// enabled and a page of 99 disables it.
					CheckSearch();

					// Disable NEXT button if the rows we get back is fewer than the request
					if (_dtResults.Rows.Count < _maxCount)
						btnAuditNext.Enabled = false;
					else
						btnAuditNext.Enabled = true;
				}
			}
			catch (Exception ex)
			{
				this.Cursor = Cursors.Default;

				// The exception Source selects the reaction: AuditStartTime only disables Previous
				// and AuditEndTime only disables Next, with no message, so paging past either end
				// is silent.
				if (string.Compare(ex.Source, "AuditNotEnabled", StringComparison.CurrentCultureIgnoreCase) == 0)
				{
					MessageBox.Show(string.Format(CultureInfo.CurrentCulture, ex.Message), Resources.TITLE_AuditTrail);
				}
				else if (string.Compare(ex.Source, "AuditStartTime", StringComparison.CurrentCultureIgnoreCase) == 0)
				{
					btnAuditPrevious.Enabled = false;
				}
				else if (string.Compare(ex.Source, "AuditEndTime", StringComparison.CurrentCultureIgnoreCase) == 0)
				{
					btnAuditNext.Enabled = false;
				}
				else
					DisplayErrorMessage(null, string.Format(Resources.AUDITTRAIL_READ_ERROR, ex.Message));
				return false;
			}
			return true;
		}

		/// <summary>
		/// Picks one of four status formats. The filter counts only when search text exists and the
		/// match count differs from the row count. For example, 100 rows with 40 matches and
		/// _maxCount of 100 use the filtered format with 100 and 40, while 100 rows with 100
		/// matches use the plain count.
		/// </summary>
		private void UpdateStatusBarText()
		{
			string searchStr = this.afSimpleSearchInputCtrl1.Text;
			int nTotalRows = 0;
			if (_dtResults != null)
				nTotalRows = _dtResults.Rows.Count;
			string status = "";
			bool hasFilter = false;
			if (!string.IsNullOrEmpty(searchStr) && nTotalRows != _filteredRowCount)
				hasFilter = true;

			if (nTotalRows <= _maxCount)
			{
				if (hasFilter)
					status = string.Format(OSIsoft.AF.UI.Properties.Resources.UI_AT_RowCnt_Filtered, nTotalRows, _filteredRowCount);
				else
					status = string.Format(OSIsoft.AF.UI.Properties.Resources.UI_AT_RowCnt, nTotalRows);
			}
			else
			{
				if (hasFilter)
				{
					if (_filteredRowCount <= _maxCount)
						status = string.Format(OSIsoft.AF.UI.Properties.Resources.UI_AT_RowCnt_Filtered, nTotalRows, _filteredRowCount);
					else
						status = string.Format(OSIsoft.AF.UI.Properties.Resources.UI_AT_RowCnt_ExcceedMax_Filtered, nTotalRows, _filteredRowCount);
				}
				else
					status = string.Format(OSIsoft.AF.UI.Properties.Resources.UI_AT_RowCnt_ExceedMax, nTotalRows);
			}
			toolStripStatusLabel.Text = status;

		}

		/// <summary>
		/// Validates the pickers and then the page size, showing an error and stopping if either
		/// fails, and then syncs the range control and fetches the first page for the saved source
		/// object. The range is stored before the count is checked, so a bad count still leaves the
		/// new range in _timeRange.
		/// </summary>
		private void btnRefresh_Click_1(object sender, EventArgs e)
		{
			try
			{
				AFTimeRange afTR = new AFTimeRange(new AFTime(this.pickerStartTime.Text), new AFTime(this.pickerEndTime.Text));
				_timeRange = afTR;
			}
			catch (Exception ex)
			{
				DisplayErrorMessage(null, string.Format(Resources.AUDITTRAIL_INVALID_TIMERANGE, ex.Message));
				return;
			}

			try
			{
				int maxCount = Convert.ToInt32(txtMaxCount.Text);
				_maxCount = maxCount;
			}
			catch (Exception ex)
			{
				DisplayErrorMessage(null, string.Format(Resources.AUDITTRAIL_INVALID_MAXCOUNT, ex.Message));
				return;
			}

			// Reset the AFTimeRangeAdjust controls
			UpdateTimeRangeAdjust();

			GetAuditTrailData(this.SourceAFObject);
		}

		/// <summary>
		/// The range control supplies the new range directly. The pickers are not updated, and the
		/// first page is fetched again.
		/// </summary>
		private void afTimeRangeAdjustCtrl1_IntervalChanged(object sender, AFTimeRangeAdjustCtrl.IntervalChangedEventArgs e)
		{
			// Update AF_UI time range
			this._timeRange = new AFTimeRange(e.AFTimeRange.StartTime, e.AFTimeRange.EndTime);
			GetAuditTrailData(this.SourceAFObject);
		}

		/// <summary>
		/// Pushes the picker text into the range control. Invalid text shows the time-range error
		/// and leaves the control's range as it was.
		/// </summary>
		private void UpdateTimeRangeAdjust()
		{
			if (this.pickerStartTime == null || this.pickerEndTime == null)
				return;

			//  Tell AFTimeRangeAdjust about it
			try
			{
				if (this.afTimeRangeAdjustCtrl1 != null)
				{
					AFTimeRange tr = new AFTimeRange(pickerStartTime.Text, pickerEndTime.Text, null);
					this.afTimeRangeAdjustCtrl1.AFTimeRange = tr;
				}
			}
			catch (Exception ex)
			{
				DisplayErrorMessage(null, string.Format(Resources.AUDITTRAIL_INVALID_TIMERANGE, ex.Message));
			}
		}

		/// <summary>
		/// Cancels a running export before saving preferences. The worker checks the token between
		/// pages and between rows and then stops writing.
		/// </summary>
		private void AFAuditBasicDialog_FormClosing(object sender, FormClosingEventArgs e)
		{
			if (_exportTask != null && !_exportTask.IsCompleted)
				_cts.Cancel();

			SaveSearchPreferences();
		}

		

		private void btnPrevious_Click_1(object sender, EventArgs e)
		{
			try
			{
				GetAuditTrailData(null, false, true);
			}
			catch (Exception ex)
			{
				DisplayErrorMessage(null, string.Format(Resources.AUDITTRAIL_READ_ERROR, ex.Message));
				return;
			}
		}

		private void btnNext_Click_1(object sender, EventArgs e)
		{
			try
			{
				GetAuditTrailData(null, true, false);
				// Previous is enabled after every Next attempt, whatever GetAuditTrailData
				// returned.
				btnAuditPrevious.Enabled = true;
			}
			catch (Exception ex)
			{
				DisplayErrorMessage(null, string.Format(Resources.AUDITTRAIL_READ_ERROR, ex.Message));
				return;
			}
		}

		/// <summary>
		/// Starts an export, or cancels the running one when pressed again. Selected rows are
		/// copied into a separate table on the UI thread, so the worker never reads the grid. With
		/// no selection, the worker fetches all records in _timeRange itself.
		/// </summary>
		private async void btnExport_Click(object sender, EventArgs e)
		{
			try
			{
				if (_exportTask != null && !_exportTask.IsCompleted)
				{
					SetControlState(ExportStatuses.Cancelled);
					_cts.Cancel();
					return;
				}

				SetControlState(ExportStatuses.Running);

				_cts = new CancellationTokenSource();

				// Make a copy of the current selected rows so we can hook DataBindings anytime during Export
				DataTable selectedData = null;
				if (afDataGridView1.SelectedRows.Count > 0)
				{
					// Clone copies only the schema; ImportRow then copies the values of each
					// selected row.
					selectedData = (afDataGridView1.DataSource as DataTable).Clone();
					foreach (DataGridViewRow r in afDataGridView1.SelectedRows)
					{
						selectedData.ImportRow(((DataRowView)r.DataBoundItem).Row);
					}
					selectedData.AcceptChanges();
				}

				_exportTask = Task.Run(()=>ProcessExport(_cts.Token,selectedData), _cts.Token);
				// Errors thrown outside the worker's own try, such as a failure to open filePath,
				// surface at this await and set the Failed state.
				await _exportTask;
			}
			catch (Exception ex)
			{
				SetControlState(ExportStatuses.Failed);
				DisplayErrorMessage(null, string.Format(CultureInfo.CurrentCulture, Resources.AUDITTRAIL_EXPORT_ERROR, ex.Message));
			}
		}

		/// <summary>
		/// Runs on a worker thread. Writes a header from the first record's columns, then one
		/// quoted line per record; with detailed export it writes one line per detail row, with the
		/// record's fields repeated in front. UI updates go through Invoke.
		/// </summary>
		private void ProcessExport(CancellationToken token, DataTable selectedData)
		{
			var delimiter = ",";
			AFAuditTrail auditTrailExport = new AFAuditTrail(_piSystem);
			AFTimeRange timeRangeExport = _timeRange;
			bool detailedExport = this.checkDetailed.Checked;
			// Pages hold at least 500 records, and a larger page size is kept: 100 becomes 500 and
			// 2000 stays 2000.
			int maxCount = this._maxCount < 500 ? 500 : this._maxCount;
			// These columns are dropped by the table's column names.
			string[] ignoredColumns = new string[] { AUDITTRAIL_SEQVAL_COLUMN , AUDITTRAIL_UTC_DATE_COLUMN};

			// Creates or overwrites the file, and using closes it even after a cancel or an error.
			using (var writer = new System.IO.StreamWriter(filePath))
			{
				int rsCount = 1;
				bool more = true;
				bool firstrecord = true;
				try
				{
					while (more)
					{
						// Break out of loop once Cancel/Close is requested
						if (token.IsCancellationRequested)
							break;

						DataTable dt = null;

						// Export for Selected Rows
						if (selectedData != null)
						{
							dt = selectedData;
							// Selected rows are written in a single pass.
							more = false;
						}
						// Export for all records
						else
						{
							// The first pass starts a new query on this instance and later passes
							// continue it, stopping after a short page. For example, 1200 records
							// at 500 per page give pages of 500, 500 and 200, and the 200 ends the
							// loop.
							if (rsCount == 1)
							{
								dt = auditTrailExport.GetFirst(timeRangeExport, maxCount);
							}
							else
							{
								dt = auditTrailExport.GetNext();
								if (dt.Rows.Count < maxCount)
								{
									more = false;
								}
							}
						}

						// Break out of loop once Cancel/Close is requested
						if (token.IsCancellationRequested)
							break;

						// An empty page ends the export.
						if (dt.Rows.Count == 0)
							break;

						// The status shows the pass number, the Date of the page's first row and
						// the end of the range.
						string status = string.Format(
							CultureInfo.CurrentCulture,
							Resources.AUDITTRAIL_EXPORT_STATUS_DETAIL,
							rsCount++,
							dt.Rows[0][AUDITTRAIL_DATE_COLUMN],
							timeRangeExport.EndTime.LocalTime
						);
						// Label updates are marshalled to the UI thread with Invoke, which waits
						// until the update is done.
						this.Invoke(new MethodInvoker(() => exportStripStatusLabel.Text = status));

						foreach (DataRow row in dt.Rows)
						{
							// Break out of loop once Cancel/Close is requested
							if (token.IsCancellationRequested)
								break;

							DataTable details = null;
							if (detailedExport)
							{
								details = auditTrailExport.GetDetails(row);
							}

							// Each record is copied into a one-row table, so dropping SeqVal and
							// UTC Date does not change the source table.
							var exportRow = row.Table.Clone();
							exportRow.ImportRow(row);

							// Removing Redundant columns from Export
							foreach (string col in ignoredColumns)
							{
								if (exportRow.Columns.Contains(col))
									exportRow.Columns.Remove(col);
							}

							// Header
							if (firstrecord)
							{
								// The header comes from the first written record only; with
								// detailed export it also gets that record's detail columns, and
								// later records reuse this header.
								var auditTrail = exportRow.Columns.Cast<DataColumn>().Select(column => column.ColumnName);
								if (details != null)
								{
									var detailsCol = auditTrail.Concat(details.Columns.Cast<DataColumn>().Select(column => column.ColumnName));
									writer.WriteLine(string.Join(delimiter, detailsCol));
								}
								else
									writer.WriteLine(string.Join(delimiter, auditTrail));
								firstrecord = false;
							}

							// Data
							var auditRow = exportRow.Rows[0].ItemArray.Select(field => "\"" + field.ToString().Replace("\"", "\"\"") + "\"");
							
							// Detailed
							if ( details != null)
							{
								// Fields are quoted with inner quotes doubled, so a"b becomes
								// "a""b". Each detail row repeats the record's fields before its
								// own, and a record with no detail rows writes nothing.
								foreach (DataRow detailRow in details.Rows)
								{
									var detailsRow = auditRow.Concat(detailRow.ItemArray.Select(field => "\"" + field.ToString().Replace("\"", "\"\"") + "\""));
									writer.WriteLine(string.Join(delimiter, detailsRow));
								}
							}
							// Non-Detailed
							else
							{
								writer.WriteLine(string.Join(delimiter, auditRow));
							}
						}
					}
				}
				catch (Exception ex)
				{
					// These messages are shown from the worker thread. An AuditEndTime source ends
					// the loop with no message.
					if (string.Compare(ex.Source, "AuditNotEnabled", StringComparison.CurrentCultureIgnoreCase) == 0)
					{
						MessageBox.Show(string.Format(CultureInfo.CurrentCulture, ex.Message), Resources.TITLE_AuditTrail);
					}
					else if (string.Compare(ex.Source, "AuditEndTime", StringComparison.CurrentCultureIgnoreCase) != 0)
						DisplayErrorMessage(null, string.Format(Resources.AUDITTRAIL_READ_ERROR, ex.Message));
				}
			}

			// Finished is reported even after a caught read error unless a cancel was requested.
			// After a cancel, the controls stay as the cancel path left them.
			if (token.IsCancellationRequested == false)
				this.Invoke(new MethodInvoker(() => SetControlState(ExportStatuses.Finished)));
		}

		/// <summary>
		/// Lets the user pick the target file. A chosen name updates both filePath and the text
		/// box, whose change handler enables Export.
		/// </summary>
		private void btnFile_Click(object sender, EventArgs e)
		{
			SaveFileDialog FSD = null;
			try
			{
				FSD = new SaveFileDialog()
				{
					Filter = Resources.FMT_CSVAndAllFilesFilter,
					FilterIndex = 1,
					FileName = this.txtFileName.Text
				};

				if (FSD.ShowDialog() == DialogResult.OK)
				{
					filePath = FSD.FileName;
					this.txtFileName.Text = FSD.FileName;
				}
			}
			catch (Exception ex)
			{
				MessageBox.Show(this, ex.Message);
			}
			finally
			{
				if (FSD != null)
					FSD.Dispose();
			}
		}

		/// <summary>
		/// Enables Export only when the text names a file in an existing directory, and any path
		/// error disables it. A non-empty path whose directory is missing leaves the button as it
		/// was.
		/// </summary>
		private void txtFileName_TextChanged(object sender, EventArgs e)
		{
			try
			{
				filePath = this.txtFileName.Text;

				if (!string.IsNullOrEmpty(filePath))
				{
					if (Directory.Exists(Path.GetDirectoryName(filePath)))
					{
						btnExport_SelectionToggle(this.afDataGridView1.SelectedRows.Count);
						btnExport.Enabled = true;
					}
				}
				else
					btnExport.Enabled = false;
			}
			catch
			{
				btnExport.Enabled = false;
			}
		}
		/// <summary>
		/// The button text follows the selection only while no export runs, because during a run
		/// the button reads Cancel.
		/// </summary>
		private void afDataGridView1_SelectionChanged(object sender, EventArgs e)
		{
			if (_exportTask == null || _exportTask.IsCompleted)
				btnExport_SelectionToggle(this.afDataGridView1.SelectedRows.Count);
		}

		/// <summary>
		/// Switches the export button between selected-rows and all-records wording, with a tooltip
		/// showing the row count or the current time range.
		/// </summary>
		public void btnExport_SelectionToggle(int rowCount)
		{
			if (rowCount > 0)
			{
				btnExport.Text = OSIsoft.AF.UI.Properties.Resources.AUDITTRAIL_EXPORT_SELECTED;
				ExportToolTip.SetToolTip(btnExport, String.Format(CultureInfo.CurrentCulture, OSIsoft.AF.UI.Properties.Resources.AUDITTRAIL_EXPORT_SELECTED_DETAIL, rowCount));
			}
			else
			{
				btnExport.Text = OSIsoft.AF.UI.Properties.Resources.AUDITTRAIL_EXPORT_ALL;
				ExportToolTip.SetToolTip(btnExport, String.Format(CultureInfo.CurrentCulture, OSIsoft.AF.UI.Properties.Resources.AUDITTRAIL_EXPORT_ALL_DETAIL,
				_timeRange.StartTime.LocalTime,
				_timeRange.EndTime.LocalTime));
			}
		}

		/// <summary>
		/// Running locks the file and detail inputs and turns the button into Cancel. The three end
		/// states write the time to the export status label, clear the file name, uncheck detailed
		/// export and disable Export.
		/// </summary>
		private void SetControlState(ExportStatuses state)
		{
			switch (state)
			{
				case ExportStatuses.Running:
					txtFileName.Enabled = false;
					btnFile.Enabled = false;
					checkDetailed.Enabled = false;
					ExportToolTip.SetToolTip(btnExport, "");
					btnExport.Text = OSIsoft.AF.UI.Properties.Resources.AUDITTRAIL_EXPORT_CANCEL;
					btnExport.Enabled = true;
					break;
				case ExportStatuses.Cancelled:
					{
						exportStripStatusLabel.Text = string.Format(
							CultureInfo.CurrentCulture,
							Resources.AUDITTRAIL_EXPORT_STATUS_CANCELLED,
							OSIsoft.AF.Time.AFTime.Now);

						// Clearing the box also fires txtFileName_TextChanged, which disables
						// Export.
						txtFileName.Text = "";
						txtFileName.Enabled = true;
						btnFile.Enabled = true;
						checkDetailed.Checked = false;
						checkDetailed.Enabled = true;
						btnExport_SelectionToggle(this.afDataGridView1.SelectedRows.Count);
						// Disabled after the toggle, so a file must be chosen again before the
						// next export.
						btnExport.Enabled = false;
					}
					break;
				case ExportStatuses.Finished:
					{
						exportStripStatusLabel.Text = string.Format(
							CultureInfo.CurrentCulture,
							Resources.AUDITTRAIL_EXPORT_STATUS_COMPLETED,
							OSIsoft.AF.Time.AFTime.Now);

						txtFileName.Text = "";
						txtFileName.Enabled = true;
						btnFile.Enabled = true;
						checkDetailed.Checked = false;
						checkDetailed.Enabled = true;
						btnExport_SelectionToggle(this.afDataGridView1.SelectedRows.Count);
						btnExport.Enabled = false;
					}
					break;
				case ExportStatuses.Failed:
					{
						exportStripStatusLabel.Text = string.Format(
							CultureInfo.CurrentCulture,
							Resources.AUDITTRAIL_EXPORT_STATUS_FAILED,
							OSIsoft.AF.Time.AFTime.Now);

						txtFileName.Text = "";
						txtFileName.Enabled = true;
						btnFile.Enabled = true;
						checkDetailed.Checked = false;
						checkDetailed.Enabled = true;
						btnExport_SelectionToggle(this.afDataGridView1.SelectedRows.Count);
						btnExport.Enabled = false;
					}
					break;
			}
		}

		/// <summary>
		/// States passed to SetControlState by the export button and the worker.
		/// </summary>
		private enum ExportStatuses
		{
			Finished,
			Running,
			Cancelled,
			Failed
		}

		private System.ComponentModel.IContainer components;
		private AFDataGridView afDataGridView1;
		private System.Windows.Forms.Button btnClose;
		private AFDateTimePickerCtrl pickerStartTime;
		private AFLabel labelEndTime;
		private AFDateTimePickerCtrl pickerEndTime;
		private AFButton btnRefresh;
		private AFSimpleSearchInputCtrl afSimpleSearchInputCtrl1;
		private AFTimeRangeAdjustCtrl afTimeRangeAdjustCtrl1;
		private AFLabel lblStartTime;
		private System.Windows.Forms.StatusStrip statusStrip;
		private System.Windows.Forms.ToolStripStatusLabel toolStripStatusLabel;
		private System.Windows.Forms.Label lblMaxCount;
		private AFIntegerTextBoxCtrl txtMaxCount;
		private System.Windows.Forms.TextBox txtTimeRangeEnd;
		private System.Windows.Forms.TextBox txtTimeRangeStart;
		private System.Windows.Forms.ToolTip RefreshToolTip;
		private AFButton btnAuditPrevious;
		private AFButton btnAuditNext;
		private AFButton btnExport;
		private System.Windows.Forms.Button btnFile;
		private System.Windows.Forms.Label lblFileName;
		private System.Windows.Forms.TextBox txtFileName;
		private System.Windows.Forms.ToolTip ExportToolTip;
		private System.Windows.Forms.CheckBox checkDetailed;
		private System.Windows.Forms.ToolStripStatusLabel exportStripStatusLabel;
		private System.Windows.Forms.TableLayoutPanel exportLayoutPanel;

		/// <summary>
		/// Creates the controls, applies the localized resources, and connects the grid, search,
		/// range, paging, export and closing events to the handlers above. Refresh is the accept
		/// button and Close the cancel button.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AFAuditBasicDialog));
			this.afDataGridView1 = new AFDataGridView();
			this.btnClose = new System.Windows.Forms.Button();
			this.btnRefresh = new AFButton();
			this.labelEndTime = new AFLabel();
			this.pickerStartTime = new AFDateTimePickerCtrl();
			this.pickerEndTime = new AFDateTimePickerCtrl();
			this.afSimpleSearchInputCtrl1 = new AFSimpleSearchInputCtrl();
			this.afTimeRangeAdjustCtrl1 = new AFTimeRangeAdjustCtrl();
			this.lblStartTime = new AFLabel();
			this.statusStrip = new System.Windows.Forms.StatusStrip();
			this.toolStripStatusLabel = new System.Windows.Forms.ToolStripStatusLabel();
			this.exportStripStatusLabel = new System.Windows.Forms.ToolStripStatusLabel();
			this.lblMaxCount = new System.Windows.Forms.Label();
			this.txtMaxCount = new AFIntegerTextBoxCtrl();
			this.txtTimeRangeEnd = new System.Windows.Forms.TextBox();
			this.txtTimeRangeStart = new System.Windows.Forms.TextBox();
			this.btnAuditPrevious = new AFButton();
			this.btnAuditNext = new AFButton();
			this.btnExport = new AFButton();
			this.btnFile = new System.Windows.Forms.Button();
			this.lblFileName = new System.Windows.Forms.Label();
			this.txtFileName = new System.Windows.Forms.TextBox();
			this.ExportToolTip = new System.Windows.Forms.ToolTip(this.components);
			this.checkDetailed = new System.Windows.Forms.CheckBox();
			this.exportLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
			((System.ComponentModel.ISupportInitialize)(this.afDataGridView1)).BeginInit();
			this.statusStrip.SuspendLayout();
			this.exportLayoutPanel.SuspendLayout();
			this.SuspendLayout();
			// 
			// afDataGridView1
			// 
			this.afDataGridView1.AllowUserToDeleteRows = false;
			resources.ApplyResources(this.afDataGridView1, "afDataGridView1");
			this.afDataGridView1.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
			this.afDataGridView1.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			this.afDataGridView1.Name = "afDataGridView1";
			this.afDataGridView1.ReadOnly = true;
			this.afDataGridView1.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
			this.afDataGridView1.TabStop = false;
			this.afDataGridView1.CellDoubleClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.afDataGridView1_CellDoubleClick);
			this.afDataGridView1.SelectionChanged += new System.EventHandler(this.afDataGridView1_SelectionChanged);
			// 
			// btnClose
			// 
			resources.ApplyResources(this.btnClose, "btnClose");
			this.btnClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnClose.Name = "btnClose";
			// 
			// btnRefresh
			// 
			resources.ApplyResources(this.btnRefresh, "btnRefresh");
			this.btnRefresh.Name = "btnRefresh";
			this.btnRefresh.UseVisualStyleBackColor = true;
			this.btnRefresh.Click += new System.EventHandler(this.btnRefresh_Click_1);
			// 
			// labelEndTime
			// 
			resources.ApplyResources(this.labelEndTime, "labelEndTime");
			this.labelEndTime.BackColor = System.Drawing.Color.Transparent;
			this.labelEndTime.Name = "labelEndTime";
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
			// afSimpleSearchInputCtrl1
			// 
			resources.ApplyResources(this.afSimpleSearchInputCtrl1, "afSimpleSearchInputCtrl1");
			this.afSimpleSearchInputCtrl1.Name = "afSimpleSearchInputCtrl1";
			this.afSimpleSearchInputCtrl1.Opened = false;
			this.afSimpleSearchInputCtrl1.SearchCleared += new AFSimpleSearchInputCtrl.SearchClearedEventHandler(this.afSimpleSearchInputCtrl1_SearchCleared);
			this.afSimpleSearchInputCtrl1.SearchChanged += new AFSimpleSearchInputCtrl.SearchChangedEventHandler(this.afSimpleSearchInputCtrl1_SearchChanged);
			this.afSimpleSearchInputCtrl1.AFTextSearchOptionChanged += new AFSimpleSearchInputCtrl.AFTextSearchOptionChangedEventHandler(this.afSimpleSearchInputCtrl1_AFTextSearchOptionChanged);
			// 
			// afTimeRangeAdjustCtrl1
			// 
			resources.ApplyResources(this.afTimeRangeAdjustCtrl1, "afTimeRangeAdjustCtrl1");
			this.afTimeRangeAdjustCtrl1.Name = "afTimeRangeAdjustCtrl1";
			this.afTimeRangeAdjustCtrl1.IntervalChanged += new AFTimeRangeAdjustCtrl.IntervalChangedHandler(this.afTimeRangeAdjustCtrl1_IntervalChanged);
			// 
			// lblStartTime
			// 
			resources.ApplyResources(this.lblStartTime, "lblStartTime");
			this.lblStartTime.BackColor = System.Drawing.Color.Transparent;
			this.lblStartTime.Name = "lblStartTime";
			// 
			// statusStrip
			// 
			this.statusStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
			this.toolStripStatusLabel,
			this.exportStripStatusLabel});
			this.statusStrip.LayoutStyle = System.Windows.Forms.ToolStripLayoutStyle.Flow;
			resources.ApplyResources(this.statusStrip, "statusStrip");
			this.statusStrip.Name = "statusStrip";
			// 
			// toolStripStatusLabel
			// 
			this.toolStripStatusLabel.Name = "toolStripStatusLabel";
			resources.ApplyResources(this.toolStripStatusLabel, "toolStripStatusLabel");
			// 
			// exportStripStatusLabel
			// 
			this.exportStripStatusLabel.Name = "exportStripStatusLabel";
			resources.ApplyResources(this.exportStripStatusLabel, "exportStripStatusLabel");
			this.exportStripStatusLabel.Spring = true;
			// 
			// lblMaxCount
			// 
			resources.ApplyResources(this.lblMaxCount, "lblMaxCount");
			this.lblMaxCount.Name = "lblMaxCount";
			// 
			// txtMaxCount
			// 
			this.txtMaxCount.DefaultInteger = 0;
			resources.ApplyResources(this.txtMaxCount, "txtMaxCount");
			this.txtMaxCount.Name = "txtMaxCount";
			this.txtMaxCount.Value = 0;
			// 
			// txtTimeRangeEnd
			// 
			resources.ApplyResources(this.txtTimeRangeEnd, "txtTimeRangeEnd");
			this.txtTimeRangeEnd.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.txtTimeRangeEnd.Name = "txtTimeRangeEnd";
			this.txtTimeRangeEnd.ReadOnly = true;
			this.txtTimeRangeEnd.TabStop = false;
			// 
			// txtTimeRangeStart
			// 
			resources.ApplyResources(this.txtTimeRangeStart, "txtTimeRangeStart");
			this.txtTimeRangeStart.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.txtTimeRangeStart.Name = "txtTimeRangeStart";
			this.txtTimeRangeStart.ReadOnly = true;
			this.txtTimeRangeStart.TabStop = false;
			// 
			// btnAuditPrevious
			// 
			resources.ApplyResources(this.btnAuditPrevious, "btnAuditPrevious");
			this.btnAuditPrevious.Name = "btnAuditPrevious";
			this.btnAuditPrevious.UseVisualStyleBackColor = true;
			this.btnAuditPrevious.Click += new System.EventHandler(this.btnPrevious_Click_1);
			// 
			// btnAuditNext
			// 
			resources.ApplyResources(this.btnAuditNext, "btnAuditNext");
			this.btnAuditNext.Name = "btnAuditNext";
			this.btnAuditNext.UseVisualStyleBackColor = true;
			this.btnAuditNext.Click += new System.EventHandler(this.btnNext_Click_1);
			// 
			// btnExport
			// 
			resources.ApplyResources(this.btnExport, "btnExport");
			this.btnExport.Name = "btnExport";
			this.btnExport.UseVisualStyleBackColor = true;
			this.btnExport.Click += new System.EventHandler(this.btnExport_Click);
			// 
			// btnFile
			// 
			resources.ApplyResources(this.btnFile, "btnFile");
			this.btnFile.Name = "btnFile";
			this.btnFile.UseVisualStyleBackColor = true;
			this.btnFile.Click += new System.EventHandler(this.btnFile_Click);
			// 
			// lblFileName
			// 
			resources.ApplyResources(this.lblFileName, "lblFileName");
			this.lblFileName.Name = "lblFileName";
			// 
			// txtFileName
			// 
			resources.ApplyResources(this.txtFileName, "txtFileName");
			this.txtFileName.Name = "txtFileName";
			this.txtFileName.TextChanged += new System.EventHandler(this.txtFileName_TextChanged);
			// 
			// checkDetailed
			// 
			resources.ApplyResources(this.checkDetailed, "checkDetailed");
			this.checkDetailed.Name = "checkDetailed";
			this.checkDetailed.UseVisualStyleBackColor = true;
			// 
			// exportLayoutPanel
			// 
			resources.ApplyResources(this.exportLayoutPanel, "exportLayoutPanel");
			this.exportLayoutPanel.Controls.Add(this.lblFileName, 0, 0);
			this.exportLayoutPanel.Controls.Add(this.btnExport, 4, 0);
			this.exportLayoutPanel.Controls.Add(this.btnFile, 2, 0);
			this.exportLayoutPanel.Controls.Add(this.checkDetailed, 3, 0);
			this.exportLayoutPanel.Controls.Add(this.txtFileName, 1, 0);
			this.exportLayoutPanel.Name = "exportLayoutPanel";
			// 
			// AFAuditBasicDialog
			// 
			this.AcceptButton = this.btnRefresh;
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.btnClose;
			this.Controls.Add(this.exportLayoutPanel);
			this.Controls.Add(this.btnAuditNext);
			this.Controls.Add(this.btnAuditPrevious);
			this.Controls.Add(this.txtTimeRangeStart);
			this.Controls.Add(this.txtTimeRangeEnd);
			this.Controls.Add(this.txtMaxCount);
			this.Controls.Add(this.lblMaxCount);
			this.Controls.Add(this.statusStrip);
			this.Controls.Add(this.lblStartTime);
			this.Controls.Add(this.afTimeRangeAdjustCtrl1);
			this.Controls.Add(this.afSimpleSearchInputCtrl1);
			this.Controls.Add(this.btnRefresh);
			this.Controls.Add(this.labelEndTime);
			this.Controls.Add(this.pickerStartTime);
			this.Controls.Add(this.pickerEndTime);
			this.Controls.Add(this.btnClose);
			this.Controls.Add(this.afDataGridView1);
			this.DoubleBuffered = true;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "AFAuditBasicDialog";
			this.ShowIcon = false;
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.AFAuditBasicDialog_FormClosing);
			((System.ComponentModel.ISupportInitialize)(this.afDataGridView1)).EndInit();
			this.statusStrip.ResumeLayout(false);
			this.statusStrip.PerformLayout();
			this.exportLayoutPanel.ResumeLayout(false);
			this.exportLayoutPanel.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
