using System;
using System.Collections.Generic;
using System.Collections;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Text;
using System.Windows.Forms;
using System.Globalization;

using OSIsoft.AF;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Search;
using OSIsoft.AF.UI;

namespace OSIsoft.AF.UI.PropertyPage
{
	/// <summary>
	/// Summary description for AFGeneralEnumerationSetPage.
	/// </summary>
	public class AFGeneralEnumerationSetPage : AFPropertyPage
	{
		#region Fields

		/// <summary>
		/// Column index of the value
		/// </summary>
		protected const int kiValueIndex = 0;
		/// <summary>
		/// Column index of the name
		/// </summary>
		protected const int kiNameIndex = 1;
		/// <summary>
		/// Column index of the description
		/// </summary>
		protected const int kiDescriptionIndex = 2;

		/// <summary>
		/// Identity used when checking whether a paste or drop is accepted
		/// </summary>
		private const AFIdentity kDropTargetIdentity = AFIdentity.EnumerationSet;
		/// <summary>
		/// Identity of the collection built from the selected enumeration values
		/// </summary>
		private const AFIdentity kEnumerationValueIdentity = AFIdentity.EnumerationValue;

		protected int mSortColumnIndex;
		protected bool mbSavedAllowUserToAddRows;
		protected bool mbAddingNewValue;
		protected bool mbRebuildAll;
		protected bool mCellEdited;
		protected bool mSortTheValues;
		protected bool mbDoDragStarted;
		protected ListSortDirection mSortDirection;
		protected Point mCurrentSelection;
		protected bool mSetFillMode;
		private Dictionary<AFEnumerationValue, int> mExistingEnumerationValues;
		private bool mAlreadyAskedToChange;
		private System.ComponentModel.IContainer components;
		private AFTextBoxCtrl txtDescription;
		private AFTextBoxCtrl txtName;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Label label1;
		private AFDataGridView dataGridEnumeratedValues;
		private System.Windows.Forms.CheckBox chkHexadecimal;
		private System.Windows.Forms.DataGridViewTextBoxColumn columnValue;
		private System.Windows.Forms.DataGridViewTextBoxColumn columnName;
		private System.Windows.Forms.DataGridViewTextBoxColumn columnDescription;
		private System.Windows.Forms.LinkLabel linkSecurity;
		protected int mErrorColumnIndex = -1;
		protected int mErrorRowIndex = -1;
		protected Rectangle mDragBoxFromMouseDown = Rectangle.Empty;

		#endregion Fields

		#region Constructor

		/// <summary>
		/// The constructor.
		/// </summary>
		/// <remarks>
		/// Parameters:
		///   N/A
		///   
		/// Exceptions:
		///   N/A
		/// </remarks>
		public AFGeneralEnumerationSetPage()
		{
			// The control handlers below require the controls that InitializeComponent creates.
			InitializeComponent();

			this.HelpFile = @"AF.chm";
			this.HelpTopic = @"GUID-C836D4F5-F6FD-492F-8DCF-AB6154F316AE.html";

			dataGridEnumeratedValues.CellBeginEdit += new DataGridViewCellCancelEventHandler( dataGridEnumeratedValues_CellBeginEdit );
			dataGridEnumeratedValues.CellValidating += new DataGridViewCellValidatingEventHandler(dataGridEnumeratedValues_CellValidating);
			dataGridEnumeratedValues.CellValidated += new DataGridViewCellEventHandler(dataGridEnumeratedValues_CellValidated);
			dataGridEnumeratedValues.CurrentCellDirtyStateChanged += new EventHandler(dataGridEnumeratedValues_CurrentCellDirtyStateChanged);
			dataGridEnumeratedValues.CellEndEdit += new DataGridViewCellEventHandler(dataGridEnumeratedValues_CellEndEdit);
			dataGridEnumeratedValues.SelectionChanged += new EventHandler(dataGridEnumeratedValues_SelectionChanged);
			dataGridEnumeratedValues.DoubleClick += new EventHandler(dataGridEnumeratedValues_DoubleClick);
			dataGridEnumeratedValues.SortCompare += new DataGridViewSortCompareEventHandler(dataGridEnumeratedValues_SortCompare);
			dataGridEnumeratedValues.GotFocus += new EventHandler(dataGridEnumeratedValues_GotFocus);
			dataGridEnumeratedValues.LostFocus += new EventHandler(dataGridEnumeratedValues_LostFocus);
			dataGridEnumeratedValues.MouseMove += new MouseEventHandler(dataGridEnumeratedValues_MouseMove);
			dataGridEnumeratedValues.MouseUp += new MouseEventHandler(dataGridEnumeratedValues_MouseUp);
			//
			// Event handlers for the controls
			//
			txtName.Validating += new System.ComponentModel.CancelEventHandler(txtName_Validating);
			txtName.Commit += new CommitEventHandler(txtName_Commit);
			txtName.CancelEdit += new CancelEditEventHandler(txtName_CancelEdit);
			
			txtDescription.Validating += new System.ComponentModel.CancelEventHandler(txtDescription_Validating);
			txtDescription.Commit += new CommitEventHandler(txtDescription_Commit);
			txtDescription.CancelEdit += new CancelEditEventHandler(txtDescription_CancelEdit);

			AddNoCheckOutControl(chkHexadecimal);
			
			// turn on update immediately feature of Pages.
			SetUpdateImmediately();
		}

		#endregion Constructor

		#region Methods
		/// <summary>
		/// Cancel's the datagridview's edit if the AFEnumeration verison has been checked back in
		/// </summary>
		/// <remarks>
		/// Parameters:
		///   N/A
		///   
		/// Exceptions:
		///   N/A
		/// </remarks>
		protected bool CancelTheDataGridViewEdit()
		{
			// The flag is reset first, so its value afterwards reflects only this attempt.
			CheckoutFailed = false;
			if (CancelDataGridViewEdit())
			{
				// A cancel caused by a failed checkout has already shown its error, so only other
				// cancels get the checked-out message. A failed checkout cancels even when no
				// cancel was reported.
				if (!CheckoutFailed)
					ShowEditCancelDueToCheckOut();
				return true;
			}
			return CheckoutFailed;
		}
		/// <summary>
		/// Cancel's the edit the cell is being edited
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void dataGridEnumeratedValues_CellBeginEdit(object sender, DataGridViewCellCancelEventArgs e)
		{
			// Cancelling here keeps the cell out of edit mode.
			e.Cancel = CancelTheDataGridViewEdit();
		}
		/// <summary>
		/// The user has attempted to change the PropertyPage Name or Description
		/// This will first attempt to checkout the AFEnumeration
		/// </summary>
		/// <returns>Returns true on success, false on failure</returns>
		protected override bool OverrideCheckOutTheObject(object sender)
		{
			// verify we have a valid object and that the hexadecimal checkbox is not
			// the reason for this call
			if (AFEnumerationSet == null)
				return true;

			// Toggling hex is a display preference and never checks the set out. The constructor
			// also registers the checkbox as a control that needs no checkout.
			if (object.Equals(sender, chkHexadecimal))
				return true;

			base.OverrideCheckOutTheObject(sender);

			IGridControl cControl = null;
			bool bIssueCheckOut = false;

			try
			{
				Cursor = Cursors.WaitCursor;

				// default the failed flag to false
				CheckoutFailed = false;

				// valid objects we accept
				if (object.Equals(sender, txtName))
					cControl = txtName;
				else if (object.Equals(sender, txtDescription))
					cControl = txtDescription;

				// prevent changes to the control if it has one
				if (cControl != null)
					cControl.PreventChanges(true);

				// check it out if need be
				if (!AFHelper.IsCheckedOut(AFEnumerationSet))
				{
					// wait until after checkout has succeeded to mark it as changed
					// so that it does not get saved when we shouldn't save it
					bIssueCheckOut = true;

					// check the object out and watch for changed objects
					CheckOutChangedDataGridView = AFHelper.CheckOut(CheckOutObject);
				}

			}
			catch (Exception ex)
			{
				// check to see if we just issued the check out
				if (bIssueCheckOut)
				{
					// On a failed checkout, cControl is released here and nulled, so the finally
					// block does not switch editing back on.
					CheckoutFailed = DisplayCheckoutError(ex, bIssueCheckOut);
					if (cControl != null)
					{
						cControl.SetEditing(false);
						cControl.PreventChanges(false);
						cControl = null;
					}
				}
				else
				{
					// Only exceptions from the checkout itself are reported. Any earlier exception
					// propagates.
					throw;
				}
			}
			finally
			{
				HandlePostProcessEvent();

				if (cControl != null)
				{
					cControl.SetEditing(true);
					cControl.PreventChanges(false);
				}

				// see if we need to update the page again, so set the flag
				// and the postprocess event
				if (CheckoutFailed)
					RefreshAll = true;
				Cursor = Cursors.Default;
			}
			// This always returns true. Callers learn about a failed checkout through
			// CheckoutFailed.
			return true;
		}
		/// <summary>
		/// Turn off our updateimmediately feature after the validate handlers in our base class
		/// are hooked up
		/// </summary>
		protected override void PostUpdateImmediatelyComplete()
		{
			// The base class hooks its validate handlers first. The cancel behaviour then follows
			// UpdateImmediately.
			base.PostUpdateImmediatelyComplete();

			// We will choose to always cancel an edit of a field if the user switches to another 
			// text control or grid, so the user won't be confused by the nuances of the 
			// enumeration set
			txtName.IssueCancelIfEditing = UpdateImmediately;
			txtDescription.IssueCancelIfEditing = UpdateImmediately;
		}
		/// <summary>
		/// Handle the user cancelling their edit of the AFEnumeration description
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void txtDescription_CancelEdit(object sender, EventArgs e)
		{
			if (AFValid(AFEnumerationSet))
				txtDescription.Text = AFEnumerationSet.Description;
		}
		/// <summary>
		/// Handle the user cancelling their edit of the AFEnumeration name
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void txtName_CancelEdit(object sender, EventArgs e)
		{
			if (AFValid(AFEnumerationSet))
				txtName.Text = AFEnumerationSet.Name;
		}
		/// <summary>
		/// Handler for the commit on the name
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void txtName_Commit(object sender, CommitEventArgs e)
		{
			// bail if we are not editing the text box
			if (!txtName.Editing)
				return;

			// Without immediate update, the edit only dirties the page, and Save writes the name.
			if (!UpdateImmediately)
			{
				PageDirtyFlag = true;
				e.CommitSuccessful = true;
				return;
			}

			// Update our data values.
			if (!UpdateName())
				e.CommitSuccessful = false;
		}
		/// <summary>
		/// Handler for the name text box being validated.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void txtName_Validating(object sender, System.ComponentModel.CancelEventArgs e)
		{
			// bail if we are not editing the text box
			if (!txtName.Editing)
				return;

			if (!UpdateImmediately)
			{
				PageDirtyFlag = true;
				e.Cancel = false;
				return;
			}
			
			// Update our data values.
			if (!UpdateName())
				e.Cancel = true;
		}
		/// <summary>
		/// Handler for the commit on the description
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void txtDescription_Commit(object sender, CommitEventArgs e)
		{
			// bail if we are not editing the text box
			if (!txtDescription.Editing)
				return;

			if (!UpdateImmediately)
			{
				PageDirtyFlag = true;
				e.CommitSuccessful = true;
				return;
			}

			// Update our data values.
			if (!UpdateDescription())
				e.CommitSuccessful = false;
		}
		/// <summary>
		/// Handler for the description text box being validated.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void txtDescription_Validating(object sender, System.ComponentModel.CancelEventArgs e)
		{
			// bail if we are not editing the text box
			if (!txtDescription.Editing)
				return;

			if (!UpdateImmediately)
			{
				PageDirtyFlag = true;
				e.Cancel = false;
				return;
			}

			// Update our data values.
			if (!UpdateDescription())
				e.Cancel = true;
		}

		/// <summary>
		/// Drag point for selecting for drag and drop
		/// </summary>
		/// <remarks>
		/// Parameters:
		///   N/A
		///   
		/// Exceptions:
		///   N/A
		/// </remarks>
		protected Rectangle DragBoxFromMouseDown
		{
			get { return mDragBoxFromMouseDown; }
			set { mDragBoxFromMouseDown = value; }
		}
		/// <summary>
		/// Allow the drag and drop support here to not be interferred with
		/// </summary>
		/// <remarks>
		/// Parameters:
		///   N/A
		///   
		/// Exceptions:
		///   N/A
		/// </remarks>
		protected bool DoDragStarted
		{
			get { return mbDoDragStarted; }
			set { mbDoDragStarted = value; }
		}

		/// <summary>
		/// Set the AFEnumerationSet's Name if it's changed
		/// </summary>
		/// <returns>True on success and false on failure</returns>
		protected bool UpdateName()
		{
			bool		bSuccess = false;
			string		strCaption = AFObjectName;

			try
			{
				Cursor = Cursors.WaitCursor;
				// stop all adding of events
				SaveInitializingState(true);

				// retrieve the name
				AFEnumerationSet	enumSet = AFEnumerationSet;

				// The name is compared against AFObjectName, while UpdateDescription compares
				// against the set's Description.
				if ((AFValid(enumSet)) && (Changed(strCaption, txtName)))
				{
					enumSet.Name = txtName.Text;
					AFOperations.SetLastOperationToNow();
				}
				bSuccess = true;
			}
			catch (Exception excep)
			{
				// display the retry dialog
				DisplayRetryCancel(txtName, GetCaption(strCaption), excep);
			}
			finally
			{
				RestoreInitializingState();
				Cursor = Cursors.Default;
			}
			return bSuccess;
		}

		/// <summary>
		/// Set the AFEnumerationSet's description if it's changed
		/// </summary>
		/// <returns>True on success and false on failure</returns>
		protected bool UpdateDescription()
		{
			bool		bSuccess = false;
			string		strCaption = AFObjectName;

			try
			{
				Cursor = Cursors.WaitCursor;
				// stop all adding of events
				SaveInitializingState(true);

				// retrive the description
				AFEnumerationSet	enumSet = AFEnumerationSet;

				if ((AFValid(enumSet)) && (Changed(enumSet.Description, txtDescription)))
					enumSet.Description = txtDescription.Text;
				bSuccess = true;
			}
			catch (Exception excep)
			{
				// display the retry dialog
				DisplayRetryCancel(txtDescription, GetCaption(strCaption), excep);
			}
			finally
			{
				RestoreInitializingState();
				Cursor = Cursors.Default;
			}
			return bSuccess;
		}

		/// <summary>
		/// Handles the double click, allowing the user to double click on an empty
		/// space and rename the database
		/// </summary>
		/// <remarks>
		/// Parameters:
		///   N/A
		///   
		/// Exceptions:
		///   N/A
		/// </remarks>
		private void dataGridEnumeratedValues_DoubleClick(object sender, EventArgs e)
		{
			// DoubleClick carries no coordinates, so the mouse position is read and converted to
			// grid coordinates.
			Point					cMouse = dataGridEnumeratedValues.PointToClient(Control.MousePosition);
			DataGridView.HitTestInfo	cHit = dataGridEnumeratedValues.HitTest(cMouse.X, cMouse.Y);

				// Cancel the edit if it's not valid
			if ((cHit != null) && (cHit.RowIndex < 0))
				return;
				// Cancel the edit if it's not valid
			if (CancelTheDataGridViewEdit())
				return;

			OnItemDoubleClick(new SelectionChangeEventArgs(AFSelection));
		}

		/// <summary>
		/// Handles the lost focus, causing the selected elements to lose the selected
		/// look.
		/// </summary>
		/// <remarks>
		/// Parameters:
		///   N/A
		///   
		/// Exceptions:
		///   N/A
		/// </remarks>
		private void dataGridEnumeratedValues_LostFocus(object sender, EventArgs e)
		{
			FocusChanges();
		}

		/// <summary>
		/// Handles the gainied focus, causing the selected elements to get the selected
		/// look.
		/// </summary>
		/// <remarks>
		/// Parameters:
		///   N/A
		///   
		/// Exceptions:
		///   N/A
		/// </remarks>
		private void dataGridEnumeratedValues_GotFocus(object sender, EventArgs e)
		{
			FocusChanges();
		}

		/// <summary>
		/// Handle the grid focus changing, so that we can draw the selected elements.
		/// </summary>
		/// <remarks>
		/// Parameters:
		///   
		/// Exceptions:
		///   N/A
		/// </remarks>
		protected void FocusChanges()
		{
			// if we have selected cells
			if (dataGridEnumeratedValues.SelectedCells.Count > 1)
			{
				dataGridEnumeratedValues.Invalidate();
				return;
			}

			// retrieve the current cell
			DataGridViewCell	cCell = dataGridEnumeratedValues.CurrentCell;

			// bail if we don't have a cell
			if (cCell == null)
				return;

			// invalidate that cell so we can redraw it
			dataGridEnumeratedValues.InvalidateCell(cCell);
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <remarks>
		/// Parameters:
		///   N/A
		///   
		/// Exceptions:
		///   N/A
		/// </remarks>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		/// <summary>
		/// Compare the two given objects
		/// </summary>
		/// <param name="cell1">The first cell</param>
		/// <param name="cell2">The second cell</param>
		/// <returns>Returns -1, 0 or 1 depending on how cell1 and cell2 compare</returns>
		protected int CompareCells(object cell1, object cell2)
		{
			// A null cell sorts before a non-null one, and two nulls are equal.
			if ((cell1 == null) && (cell2 == null))
				return 0;
			if (cell1 == null)
				return -1;
			if (cell2 == null)
				return 1;

			int iResult = 0;
			Type type = cell1.GetType();
			// if the objects are ints, then use the iComparable routine
			if ((type == typeof(int)) && (type == cell2.GetType()))
				iResult = ((int)cell1).CompareTo((int)cell2);
			// if either are string or neither are iComparable use the GetLower method
			else if ((cell1 is string) || (cell2 is string) ||
				((!(cell1 is IComparable)) && (!(cell2 is IComparable))))
				iResult = ListViewColumnSorter.SpecialSort(cell1.ToString(), cell2.ToString());    
			// otherwise use the IComparable routine
			else
				iResult = (cell1 as IComparable).CompareTo(cell2);

			return iResult;
		}

		/// <summary>
		/// Handle the secondary sort when the value's in the primary sort are equal
		/// </summary>
		/// <param name="columnIndex">The index of the current primary sort column</param>
		/// <param name="rowIndex1">The first row index</param>
		/// <param name="rowIndex2">The second row index</param>
		/// <returns>Returns -1, 0 or 1 depending on how cell1 and cell2 compare</returns>
		protected int AlternateSortResult(int columnIndex, int rowIndex1, int rowIndex2)
		{
			int			iResult = 0;

				// primary sort is not the value column, so sort by value
			if (columnIndex != 0)
			{
				object	cell1 = dataGridEnumeratedValues.Rows[rowIndex1].Cells[0].Value;
				object	cell2 = dataGridEnumeratedValues.Rows[rowIndex2].Cells[0].Value;

				iResult = CompareCells(cell1, cell2);
			}
			return iResult;
		}

		/// <summary>
		/// Handle the sort requried for the Hexadecimal Checkbox.
		/// </summary>
		/// <remarks>
		/// 
		/// </remarks>
		private void dataGridEnumeratedValues_SortCompare(object sender, DataGridViewSortCompareEventArgs e)
		{
			try
			{
				// both values are null then use the alternate sort if required
				if ((e.CellValue1 == null) && (e.CellValue2 == null))
				{
					// With hex unchecked, a null cell sorts before any value. With hex checked,
					// that placement and any value-column tiebreak are reversed.
					e.SortResult = AlternateSortResult(e.Column.Index, e.RowIndex1, e.RowIndex2);
					// negate the sort result if we have a secondary sort and hex is checked
					if ((e.SortResult != 0) && (chkHexadecimal.Checked))
						e.SortResult = -e.SortResult;
					// Handled must be set, or the grid ignores SortResult and uses its own
					// comparison. If an exception is swallowed, the grid falls back to that
					// default for the pair.
					e.Handled = true;
					return;
				}

				// first value is null always sort to top.
				if (e.CellValue1 == null)
				{
					e.SortResult = (chkHexadecimal.Checked) ? 1 : -1;
					e.Handled = true;
					return;
				}
					// second value is null always sort to top.
				if (e.CellValue2 == null)
				{
					e.SortResult = (chkHexadecimal.Checked) ? -1 : 1;
					e.Handled = true;
					return;
				}

				// compare the two cell values we have
				e.SortResult = CompareCells(e.CellValue1, e.CellValue2);

				// if we have a tie, use the alternative sort
				if (e.SortResult == 0)
					e.SortResult = AlternateSortResult(e.Column.Index, e.RowIndex1, e.RowIndex2);

				e.Handled = true;
			}
			catch (Exception) { }
		}
		/// <summary>
		/// Whether we need to rebuild all the AFEnumerationValue strings
		/// </summary>
		protected bool RebuildAll
		{
			get { return mbRebuildAll; }
			set 
			{ 
				mbRebuildAll = value;
				if (value)
					SetPostProcessEvent();
			}
		}

		/// <summary>
		/// Execute Post Process Event and reset the Current if required
		/// </summary>
		protected override void ExecutePostProcessEvent()
		{
			base.ExecutePostProcessEvent();
			try
			{
				// Rebuild all the AFEnumerationValue strings if required.
				if (RebuildAll)
				{
					// clear the event
					RebuildAll = false;
					FillInFields();
				}
				else
				{
					// reset the current selection
					try
					{
						// X holds the column and Y the row. The value is cleared before use so
						// that a failing restore is not retried.
						if (!CurrentSelection.IsEmpty)
						{
							int		iColumnIndex = CurrentSelection.X;
							int		iRowIndex = CurrentSelection.Y;

							CurrentSelection = new Point();
							if ((0 <= iRowIndex) && (iRowIndex < dataGridEnumeratedValues.RowCount))
							{
								// reselect the current cell.
								if ((0 <= iColumnIndex) && (iColumnIndex < dataGridEnumeratedValues.ColumnCount))
									dataGridEnumeratedValues.CurrentCell = dataGridEnumeratedValues.Rows[iRowIndex].Cells[iColumnIndex];
									// reselect the current row
								else
									dataGridEnumeratedValues.Rows[iRowIndex].Selected = true;
							}
						}
					}
					catch(Exception) { }
					finally
					{
						// clear the flag
						AddingNewValue = false;
					}
				}


				// if we need to refresh the FillMode then do so
				if (SetFillMode)
				{
					SetFillMode = false;
					if (dataGridEnumeratedValues.AutoSizeColumnsMode != DataGridViewAutoSizeColumnsMode.Fill)
						dataGridEnumeratedValues.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
				}
			}
			catch (Exception) { }
		}

		/// <summary>
		/// Sets the page dirty flag, whenever a cell value is changed. Also validates the cell value
		/// </summary>
		/// <remarks>
		/// Parameters:
		///   sender		The object the generated the message
		///   e			Additional information about the cell that ended being editeed  
		///   
		/// Exceptions:
		///   N/A
		/// </remarks>
		private void dataGridEnumeratedValues_CellEndEdit(object sender, DataGridViewCellEventArgs e)
		{
			// Nothing is done while the page is clean or while a placeholder value is being
			// created.
			if ((!PageDirtyFlag) || (AddingNewValue))
				return;

			try 
			{
				Cursor = Cursors.WaitCursor;
				// stop all adding of events
				SaveInitializingState(true);

				// prepare to run through all the cells
				DataGridViewRowCollection		rows = dataGridEnumeratedValues.Rows;

					// Validate the value is appropriate if we changed the value
				// this will be done in finalize as well
				if (e.ColumnIndex == 0)
				{
					DataGridViewCell	cell = dataGridEnumeratedValues.Rows[e.RowIndex].Cells[e.ColumnIndex];

					// The grid keeps typed text as a string, and the column's "x"/"d" Format only
					// applies to integers. Converting the string to int here makes the value
					// display in the chosen base.
					if ((cell.Value is string) && (Empty(cell.ErrorText)))
					{
						int		iValue;
						string	strValid = ValidValue(cell.Value, out iValue);

						if ((cell != null) && (Empty(cell.ErrorText)) && (Empty(strValid)))
							cell.Value = iValue;
					}
				}

				int		iRows = rows.Count;

				for (int iRowIndex = 0; iRowIndex < iRows; iRowIndex++)
				{
					DataGridViewRow		cRow = rows[iRowIndex];

					if (cRow != null)
					{
						DataGridViewCellCollection	cells = cRow.Cells;
						DataGridViewCell			cCell;

						// Cells still carrying an error go through their validators again with
						// bCellValidating false, so the value-change confirmation is never shown
						// from here.
						cCell = cells[0];
						if ((cCell != null) && (!Empty(cCell.ErrorText)))
							ValidateValueCell(cRow, cCell.FormattedValue, false);

						cCell = cells[1];
						if ((cCell != null) && (!Empty(cCell.ErrorText)))
							ValidateNameCell(cRow, cCell.FormattedValue, false);

						cCell = cells[2];
						if ((cCell != null) && (!Empty(cCell.ErrorText)))
							ValidateDescriptionCell(cRow, cCell.FormattedValue);
					}
				}
			}
			catch (Exception)
			{
			}
			finally
			{
				RestoreInitializingState();
				Cursor = Cursors.Default;
			}
		}
		/// <summary>
		/// Whether we are currently adding a new place holder AFEnumerationValue
		/// </summary>
		protected bool AddingNewValue
		{
			get { return mbAddingNewValue; }
			set { mbAddingNewValue = value; }
		}
		/// <summary>
		/// Change the Selection point so we reload the point... 
		/// </summary>
		protected Point CurrentSelection
		{
			get { return mCurrentSelection; }
			set 
			{ 
				mCurrentSelection = value; 
			
				if (!(value.IsEmpty))
					SetPostProcessEvent();
			}
		}
		/// <summary>
		/// Set the Current selection post process event
		/// </summary>
		/// <param name="rowIndex">The row to select</param>
		/// <param name="columnIndex">The column to select</param>
		/// <returns>N/A</returns>
		protected void SetCurrentSelection(int rowIndex, int columnIndex)
		{
			CurrentSelection = new Point(columnIndex, rowIndex);
		}
		/// <summary>
		/// Save off the current selection
		/// </summary>
		/// <returns></returns>
		protected void SaveCurrentSelection()
		{
			CurrentSelection = dataGridEnumeratedValues.CurrentCellAddress;
		}

		/// <summary>
		/// Add New Value to the AFEnumerationSet
		/// </summary>
		/// <remarks>
		/// Parameters:
		///   N/A
		///   
		/// Exceptions:
		///   N/A
		/// </remarks>
		protected AFEnumerationValue AddNewValue(bool bAddRowAndUpdateLocation)
		{
			if ((IsSecurityReadOnly) || (ReadOnly) ||
				(AddingNewValue) || (!dataGridEnumeratedValues.AllowUserToAddRows))
				return null;

			AFEnumerationValue lNewEnumerationValue = null;
			DataGridViewRow		cRow = dataGridEnumeratedValues.CurrentRow;

			// bail if the current row does not exist
			if (cRow == null)
				return lNewEnumerationValue;

			try
			{
				Cursor = Cursors.WaitCursor;
				// stop all adding of events
				SaveInitializingState(true);

					// if we are on the placeholder row
				Point	currentPoint = dataGridEnumeratedValues.CurrentCellAddress;
				// Acts only on the placeholder row. GetEnumValue returns null for any index at or
				// past ActualRowCount, and for a row whose value has left the set.
				if (GetEnumValue(currentPoint.Y) == null)
				{
					// create the new enum value
					int			iValue = 0;
					string		strEnumValueName = Properties.Resources.LABEL_DefaultEnumerationValueName;

					// An empty set starts at value 0 with the default name. Otherwise the next
					// free value and a matching name come from GetNextEnumuerationValue.
					if (AFEnumerationSet.Count > 0)
						iValue = AFOperations.GetNextEnumuerationValue(AFEnumerationSet, out strEnumValueName);

					// add the set if it doesn't already have it
					AddingNewValue = true;
					lNewEnumerationValue = AFEnumerationSet.Add(strEnumValueName, iValue);

					if (lNewEnumerationValue != null)
					{
						// tell the page to mark itself as dirty so the value will be saved
						PageDirtyFlag = true;

						// set the column if required
						if (currentPoint.X < 0)
							currentPoint.X = 1;

						if (bAddRowAndUpdateLocation)
						{
							// If we don't have the row, add it
							if (FindRowIndex(lNewEnumerationValue) < 0)
								AddRow(lNewEnumerationValue);

							// Move to the last row
							int		iRowIndex = Math.Max(ActualRowCount - 1, 0);
							SetCurrentSelection(iRowIndex, currentPoint.X);
						}

					}
				}
			}
			catch (Exception excep)
			{
				DisplayErrorMessage(null, excep);
			}
			finally
			{
				// When a selection was scheduled, AddingNewValue stays true until
				// ExecutePostProcessEvent has restored the selection and clears it there.
				if (CurrentSelection.IsEmpty)
					AddingNewValue = false;

				// Turn on the add of events.
				RestoreInitializingState();
				Cursor = Cursors.Default;
			}
			return lNewEnumerationValue;
		}
		/// <summary>
		/// fire the item selected event whenever the data grid selection changes.
		/// </summary>
		/// <remarks>
		/// Parameters:
		///   N/A
		///   
		/// Exceptions:
		///   N/A
		/// </remarks>
		private void dataGridEnumeratedValues_SelectionChanged(object sender, EventArgs e)
		{
			SelectionChangeEventArgs		args = new SelectionChangeEventArgs(AFSelection);

			OnItemSelected(args);
		}
		/// <summary>
		/// Fires the page dirty flag whenever a cell value changes.
		/// </summary>
		/// <remarks>
		/// Parameters:
		///   N/A
		///   
		/// Exceptions:
		///   N/A
		/// </remarks>
		private void dataGridEnumeratedValues_CurrentCellDirtyStateChanged(object sender, System.EventArgs e)
		{
			PageDirtyFlag = true;
		}
		/// <summary>
		/// Handle the read only update
		/// </summary>
		/// <param name="bReadOnly"></param>
		/// <remarks></remarks>
		protected override void ReadOnlyUpdated(bool bReadOnly)
		{
			base.ReadOnlyUpdated(bReadOnly);
			// State is recomputed from base.ReadOnly and IsSecurityReadOnly rather than from
			// bReadOnly. The hex checkbox stays enabled because it only changes display.
			dataGridEnumeratedValues.AllowUserToAddRows = ((!base.ReadOnly) && (!IsSecurityReadOnly));
			dataGridEnumeratedValues.ReadOnly = (base.ReadOnly) || (IsSecurityReadOnly);
			dataGridEnumeratedValues.ShowReadOnlyHatch = (base.ReadOnly) || (IsSecurityReadOnly);
			txtName.ReadOnly = (base.ReadOnly) || (IsSecurityReadOnly);
			txtDescription.ReadOnly = (base.ReadOnly) || (IsSecurityReadOnly);
			chkHexadecimal.Enabled = true;
		}
		/// <summary>
		// Get/Set the flag that determines whether the control can update the data source.
		/// </summary>
		/// <remarks>
		/// Parameters:
		///  N/A
		///  
		/// Exceptions:
		///   N/A
		/// </remarks>
		[
			DefaultValue(false),
			Bindable(true),
			Browsable(true),
			Description("Gets or sets the read-only flag."),
			Category("AF")
		]
		override public bool ReadOnly
		{
			get
			{
				return base.ReadOnly;
			}
			set
			{
				base.ReadOnly = value;
				ReadOnlyUpdated(value || IsSecurityReadOnly);
			}
		}
		/// <summary>
		/// Hide this property from the Designer.
		/// </summary>
		/// <value>The security read only.</value>
		/// <remarks></remarks>
		[
			DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
			Bindable(false),
			Browsable(false)
		]
		override public bool IsSecurityReadOnly
		{
			get { return base.IsSecurityReadOnly; }
			set
			{
				base.IsSecurityReadOnly = value;
				ReadOnlyUpdated(ReadOnly | value);
			}
		}
		/// <summary>
		/// Determine based on AllowUserToAddRows what the actual RowCount should be
		/// </summary>
		/// <remarks>
		/// Parameters:
		///   N/A
		///   
		/// Exceptions:
		///   N/A
		/// </remarks>
		protected int ActualRowCount
		{
			get
			{
				// The placeholder row is excluded from the count. For example, 5 values plus the
				// placeholder give Rows.Count 6 and ActualRowCount 5.
				if (dataGridEnumeratedValues.AllowUserToAddRows)
					return dataGridEnumeratedValues.Rows.Count - 1;
				return dataGridEnumeratedValues.Rows.Count;
			}
		}

		/// <summary>
		/// Determines if the given row is a valid row for data retrieval.
		/// </summary>
		/// <remarks>
		/// Parameters:
		///   rowIndex		The row to check
		///   
		/// Exceptions:
		///   N/A
		/// </remarks>
		protected bool ValidRowIndex(int rowIndex)
		{
			return (rowIndex >= 0) && (rowIndex < ActualRowCount);
		}
		/// <summary>
		/// Determine if the given formattedValue is a valid int and in the correct
		/// base as indicate by the HexadecimalBox
		/// </summary>
		/// <param name="formattedValue">The value to check</param>
		/// <param name="value">The int value found in the formattedValue</param>
		/// <returns>empty string on success or an error message on failure</returns>
		protected string ValidValue(object formattedValue, out int value)
		{
			value = int.MinValue;
			StringBuilder strInvalidText = new StringBuilder();

			int iBase = 10;
			string strCellValue = ((formattedValue != null) ? formattedValue.ToString() : String.Empty);

			// A null or blank input returns the range message built from int.MinValue and
			// int.MaxValue.
			if (string.IsNullOrEmpty(strCellValue))
			{
				strInvalidText.AppendFormat(Properties.Resources.ERR_InvalidInt, int.MinValue, int.MaxValue);
				return strInvalidText.ToString();
			}

			try
			{
				// based on if we are hexadecimal or not try decimal or hexadecimal first
				if (chkHexadecimal.Checked)
				{
					if ((!int.TryParse(strCellValue, System.Globalization.NumberStyles.HexNumber, CultureInfo.CurrentCulture, out value)) &&
						(!int.TryParse(strCellValue, System.Globalization.NumberStyles.Integer, CultureInfo.CurrentCulture, out value)))
						strInvalidText.AppendFormat(Properties.Resources.ERR_InvalidInt, int.MinValue, int.MaxValue);
				}
				else
				{
					if ((!int.TryParse(strCellValue, System.Globalization.NumberStyles.Integer, CultureInfo.CurrentCulture, out value)) &&
						(!int.TryParse(strCellValue, System.Globalization.NumberStyles.HexNumber, CultureInfo.CurrentCulture, out value)))
						strInvalidText.AppendFormat(Properties.Resources.ERR_InvalidInt, int.MinValue, int.MaxValue);
				}
			}
			catch (Exception excep)
			{
				// If it failed, try again using the alternative base
				NumberStyles nsBase;
				if (iBase == 16)
				{
					iBase = 10;
					nsBase = System.Globalization.NumberStyles.Integer;
				}
				else
				{
					iBase = 16;
					nsBase = System.Globalization.NumberStyles.HexNumber;
				}

				if (!int.TryParse(strCellValue, nsBase, CultureInfo.CurrentCulture, out value))
					strInvalidText.Append(excep.Message);
			}

			if (strInvalidText.Length > 0)
				return strInvalidText.ToString();
			return String.Empty;
		}
		/// <summary>
		/// Extract the AFEnumerationValue from the give row
		/// </summary>
		/// <remarks>
		/// Parameters:
		///   N/A
		///   
		/// Exceptions:
		///   N/A
		/// </remarks>
		protected AFEnumerationValue GetEnumValue(int rowIndex)
		{
			if (!ValidRowIndex(rowIndex))
				return null;

			return GetEnumValue(dataGridEnumeratedValues.Rows[rowIndex]);
		}
		/// <summary>
		/// Extract the AFEnumerationValue from the give row
		/// </summary>
		/// <remarks>
		/// Parameters:
		///   N/A
		///   
		/// Exceptions:
		///   N/A
		/// </remarks>
		protected AFEnumerationValue GetEnumValue(DataGridViewRow row)
		{
			if (row == null)
				return null;

				// we have our AFEnumerationValue
			AFEnumerationValue		enumValue = null;
			AFEnumerationValue		lValue = row.Tag as AFEnumerationValue;

			// we do have our AFEnumerationValue
			if (lValue != null)
			{
				// find the correct enum value
				int iIndex = AFEnumerationSet.IndexOf(lValue);
				// found it
				if (iIndex >= 0)
					enumValue = AFEnumerationSet[iIndex];
			}
			return enumValue;
		}
		/// <summary>
		/// Determines if the given formattedValue may be applied to the column 0
		/// </summary>
		/// <param name="row">The row containing the cell</param>
		/// <param name="formattedValue">The value to check</param>
		/// <remarks></remarks>
		protected void ValidateValueCell(DataGridViewRow row, object formattedValue, bool bCellValidating)
		{
			// bail if the row is invalid
			if (row == null)
				return;

			try
			{
				// bail if we were not validating and we already have an error
				if ((!bCellValidating) && (!string.IsNullOrEmpty(row.Cells[0].ErrorText)))
					return;
				
				// check to see if the value is a valid int
				int		iResult = 0;
				string	strError = ValidValue(formattedValue, out iResult);

				// if the cell is vaild, then set the value as well
				row.Cells[0].ErrorText = strError;

				if (Empty(strError))
				{
					AFEnumerationValue	enumValue = GetEnumValue(row);

					// if we have the AFEnumerationValue and we are editing
					if (enumValue != null)
					{
						// check to see if the value is different
						if ((bCellValidating) && (ValueChanged(enumValue, iResult)) && (!AlreadyAskedToChange))
						{
							// warning the user this is not good
							if (DrawingHelper.ShowQuestionMessage(this, Properties.Resources.CAPTION_ChangeEnumerationValue,
								null, Properties.Resources.MSG_ConfirmEnumerationValueChange) != DialogResult.Yes)
							{
								// kill this datagridview edit
								dataGridEnumeratedValues.EndEdit();
								// put the the old value back
								UpdateRow(row, enumValue);
								return;
							}
							else
								AlreadyAskedToChange = true;
						}
						// update the value
						enumValue.Value = iResult;
					}
				}
			}
			catch (Exception excep)
			{
				string		strErrorMsg = DrawingHelper.ErrorMessage(excep, false);
				row.Cells[0].ErrorText = strErrorMsg;
			}
		}
		/// <summary>
		/// Determines if the given formattedValue may be applied to the column 0
		/// </summary>
		/// <param name="rowIndex">The index of the row containing the cell</param>
		/// <param name="formattedValue">The value to check</param>
		/// <remarks>
		/// Parameters:
		///   N/A
		///   
		/// Exceptions:
		///   N/A
		/// </remarks>
		protected void ValidateValueCell(int rowIndex, object formattedValue, bool bCellValidating)
		{
			if (!ValidRowIndex(rowIndex))
				return;

			try
			{
				ValidateValueCell(dataGridEnumeratedValues.Rows[rowIndex], formattedValue, bCellValidating);
			}
			catch (Exception excep)
			{
				string		strError = DrawingHelper.ErrorMessage(excep, false);
				dataGridEnumeratedValues.Rows[rowIndex].Cells[0].ErrorText = strError;
			}
		}

		/// <summary>
		/// Determine if the given formattedValue is a valid AFEnumeration name
		/// </summary>
		/// <param name="formattedValue">The value to check</param>
		/// <param name="name">The string value found in the formattedValue</param>
		/// <returns>empty string on success or an error message on failure</returns>
		protected string ValidText(object formattedValue, out string name)
		{
			StringBuilder strError = new StringBuilder();

			// attempt to cast it to a string
			name = formattedValue as string;
			// The name is stored trimmed, so "  On " becomes "On". A null, empty or blank value
			// yields an error.
			if (name != null)
				name = name.Trim();

			if (AFBaseUserControl.Empty(name))
				strError.Append(Properties.Resources.ERR_EnumerationNameEmpty);
			return strError.ToString();
		}
		/// <summary>
		/// Determines if the given formattedValue may be applied to the column 1
		/// </summary>
		/// <param name="row">The row containing the cell</param>
		/// <param name="formattedValue">The value to check</param>
		/// <remarks>
		/// Parameters:
		///   N/A
		///   
		/// Exceptions:
		///   N/A
		/// </remarks>
		protected void ValidateNameCell(DataGridViewRow row, object formattedValue, bool bCellValidating)
		{
			// bail if the row is invalid
			if (row == null)
				return;

			try
			{
				// bail if we were not validating and we already have an error
				if ((!bCellValidating) && (!string.IsNullOrEmpty(row.Cells[0].ErrorText)))
					return;
				
				// check to see if the value is a valid text
				string strName = string.Empty;
				string		strError = ValidText(formattedValue, out strName);

				// if the cell is vaild, then set the value as well
				row.Cells[1].ErrorText = strError;

				if (Empty(strError))
				{
					AFEnumerationValue	enumValue = GetEnumValue(row);

					// set the name if the given row exists
					if (enumValue != null)
					{
						enumValue.Name = strName;
						AFOperations.SetLastOperationToNow();
					}
				}
			}
			catch (Exception excep)
			{
				string		strErrorMsg = DrawingHelper.ErrorMessage(excep, false);
				row.Cells[1].ErrorText = strErrorMsg;
			}
		}
		/// <summary>
		/// Determines if the given formattedValue may be applied to the column 0
		/// </summary>
		/// <param name="rowIndex">The index of the row containing the cell</param>
		/// <param name="formattedValue">The value to check</param>
		/// <remarks>
		/// Parameters:
		///   N/A
		///   
		/// Exceptions:
		///   N/A
		/// </remarks>
		protected void ValidateNameCell(int rowIndex, object formattedValue, bool bCellValidating)
		{
			if (!ValidRowIndex(rowIndex))
				return;

			try
			{
				// update the error of that cell
				ValidateNameCell(dataGridEnumeratedValues.Rows[rowIndex], formattedValue, bCellValidating);
			}
			catch (Exception excep)
			{
				string		strError = DrawingHelper.ErrorMessage(excep, false);
				dataGridEnumeratedValues.Rows[rowIndex].Cells[1].ErrorText = strError;
			}
		}
		
		/// <summary>
		/// Determines if the given formattedValue may be applied to the column 0
		/// </summary>
		/// <param name="row">The row containing the cell</param>
		/// <param name="formattedValue">The value to check</param>
		/// <remarks>
		/// Parameters:
		///   N/A
		///   
		/// Exceptions:
		///   N/A
		/// </remarks>
		protected void ValidateDescriptionCell(DataGridViewRow row, object formattedValue )
		{
			// bail if the row is invalid
			if (row == null)
				return;

			try
			{
				string strDescription = formattedValue as string;

				// A null description is stored as an empty string, and this column never reports a
				// validation error.
				if (strDescription == null)
					strDescription = string.Empty;

				AFEnumerationValue	enumValue = GetEnumValue(row);

				// set the name if the given row exists
				if (enumValue != null)
					enumValue.Description = strDescription;

			}
			catch (Exception excep)
			{
				string		strError = DrawingHelper.ErrorMessage(excep, false);
				row.Cells[2].ErrorText = strError;
			}
		}
		/// <summary>
		/// Determines if the given formattedValue may be applied to the column 0
		/// </summary>
		/// <param name="rowIndex">The index of the row containing the cell</param>
		/// <param name="formattedValue">The value to check</param>
		/// <remarks>
		/// Parameters:
		///   N/A
		///   
		/// Exceptions:
		///   N/A
		/// </remarks>
		protected void ValidateDescriptionCell(int rowIndex, object formattedValue)
		{
			if (!ValidRowIndex(rowIndex))
				return;

			try
			{
				ValidateDescriptionCell(dataGridEnumeratedValues.Rows[rowIndex], formattedValue);
			}
			catch (Exception excep)
			{
				string		strError = DrawingHelper.ErrorMessage(excep, false);
				dataGridEnumeratedValues.Rows[rowIndex].Cells[2].ErrorText = strError;
			}
		}
		/// <summary>
		/// Whether we need to save the AFEnumerationSet's value
		/// </summary>
		protected bool CellEdited
		{
			get { return mCellEdited; }
			set { mCellEdited = value; }
		}

		/// <summary>
		/// Handles the changing of the cell's value by reformatting the number if requried.
		/// </summary>
		/// <remarks>
		/// Parameters:
		///   N/A
		///   
		/// Exceptions:
		///   N/A
		/// </remarks>
		private void dataGridEnumeratedValues_CellValidated(object sender, DataGridViewCellEventArgs e)
		{
			// only do this if we are SortCompare is valid for the entire row
			if (e.ColumnIndex != 0)
				return;

			// prepare to run through all the cells
			DataGridViewCell	cell = dataGridEnumeratedValues.Rows[e.RowIndex].Cells[e.ColumnIndex];

			// check to see if we have an int, then we know we attempted a reformat
			if ((cell.Value is string) && (Empty(cell.ErrorText)))
			{
				int		iValue;
				string	strValid = ValidValue(cell.Value, out iValue);
				
				// if the row/cell is valid and we were valid in SortCompare, then reset the cells value
				// with the int
				if ((cell != null) && (Empty(cell.ErrorText)) && (Empty(strValid)))
					cell.Value = iValue;
			}

			// Marks the grid so that UpdateEnumerationSet checks the cells for errors on the next
			// Save.
			CellEdited = true;
		}
		/// <summary>
		/// The following notes are from the .Net docs
		/// 
		/// When the cell value is committed, the CellParsing event occurs first. If its value
		/// is successfully converted to a value of the column's value type, the CellValueChanged
		/// event is then raised. Otherwise, the DataError event is raised.
		/// 
		/// Validation occurs when the data is committed, if the System.Windows.Forms.DataGridView.CausesValidation
		/// property is True. To trigger validation upon cell exit and give the user a chance to fix
		/// data right away, set the System.Windows.Forms.DataGridView.EditMode property to the
		/// value System.Windows.Forms.DataGridViewEditMode.EditOnEnter.
		/// 
		/// Cell validation occurs between the newly changed cell's CellEndEdit and
		/// CellLeave events.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void dataGridEnumeratedValues_CellValidating(object sender, DataGridViewCellValidatingEventArgs e)
		{
			// we don't need to validate if we are aren't initialized or we are not
			// editing  /adding a row
			if ((Initializing) || (AddingNewValue))
				return;

			// bail if the row index is not valid; the new row counts once text is typed into
			// it, as a grid may append the next placeholder only after this first commit
			if ((!ValidRowIndex(e.RowIndex)) && (Empty(e.FormattedValue as string)))
				return;
			
			// This handler runs only for live edits. A row typed into has no Tag yet, so
			// UpdateTag must run before the validators so they have a backing value to write to.
			DataGridViewCell cell = dataGridEnumeratedValues.Rows[e.RowIndex].Cells[e.ColumnIndex];

			// bail if the cell is not in edit mode, then the value was already changed
			if ((cell != null) && (!cell.IsInEditMode))
				return;

			try
			{
				Cursor = Cursors.WaitCursor;
				// stop all adding of events
				SaveInitializingState(true);

				UpdateTag(e.RowIndex, e.ColumnIndex);

				// Validate the cell changed
				if (e.ColumnIndex == 0)
					ValidateValueCell(cell.OwningRow, e.FormattedValue, true);
				else if (e.ColumnIndex == 1)
					ValidateNameCell(cell.OwningRow, e.FormattedValue, true);
				else if (e.ColumnIndex == 2)
					ValidateDescriptionCell(cell.OwningRow, e.FormattedValue);
			}
			catch (Exception)
			{
			}
			finally
			{
				RestoreInitializingState();
				Cursor = Cursors.Default;
			}
		}
		/// <summary>
		/// Update/Create the tag value to reflect the edit.
		/// </summary>
		/// <remarks>
		/// Parameters:
		///   N/A
		///   
		/// Exceptions:
		///   N/A
		/// </remarks>
		protected void UpdateTag(int rowIndex, int columnIndex)
		{
			AFEnumerationValue	enumValue = GetEnumValue(rowIndex);

			if (enumValue == null)
			{
				try
				{
					// stop all adding of events
					SaveInitializingState(true);

					// Add the last
					enumValue = AddNewValue(false);
					if (enumValue != null)
					{
						DataGridViewRow		row = dataGridEnumeratedValues.Rows[rowIndex];

						// Skips the column being edited, so the text the user typed is not
						// overwritten by the default name or value of the new enumeration value.
						if (row != null)
							UpdateRow(row, enumValue, columnIndex);
					}
				}
				catch (Exception excep)
				{
					DisplayErrorMessage(null, excep);
				}
				finally
				{
					RestoreInitializingState();
				}
			}
		}

		/// <summary>
		/// Cell value's changed update the enumeration set.
		/// </summary>
		/// <returns></returns>
		protected void UpdateEnumerationSet()
		{
			if (!CellEdited)
				return;

			// The flag is cleared before the scan. After a failed Save, the scan only runs again
			// once another cell is validated.
			CellEdited = false;

			int		iRows = ActualRowCount;
			DataGridViewRowCollection		rows = dataGridEnumeratedValues.Rows;

			for (int iRowIndex = 0; iRowIndex < iRows; iRowIndex++)
			{
				DataGridViewRow		cRow = rows[iRowIndex];

				if (cRow != null)
				{
					DataGridViewCellCollection	cells = cRow.Cells;
					int							iCell;
					int							cCells = cells.Count;

					for (iCell = 0; iCell < cCells; iCell++)
					{
						DataGridViewCell	cCell = cells[iCell];

						if ((cCell != null) && (!string.IsNullOrEmpty(cCell.ErrorText)))
						{
							StringBuilder	strErrorMessage = new StringBuilder();

							strErrorMessage.AppendFormat(Properties.Resources.ERR_CellContainsError,
								dataGridEnumeratedValues.Columns[cCell.ColumnIndex].HeaderText);

							// Records the first cell in error so that ResetControlFocus can select
							// it after Save's exception propagates. The column header text names
							// the cell in the message.
							mErrorColumnIndex = iCell;
							mErrorRowIndex = iRowIndex;

							throw new System.InvalidOperationException(strErrorMessage.ToString());
						}
					}
				}
			}
		}

		#region ContextMenu Handling
		/// <summary>
		/// Add all the custom context menu items.
		/// </summary>
		/// <remarks>
		/// Parameters:
		///   sender			The object raising the message
		///   e				Additional information about the cancel
		///   
		/// Exceptions:
		///   N/A
		/// </remarks>
		public override void OnMenuBeforeOpening(object sender, CancelEventArgs e)
		{
			// focus of the grid
			if (!dataGridEnumeratedValues.ContainsFocus)
				e.Cancel = true;
		}
		/// <summary>
		/// Handle the appending the Copy Path property right after the Copy property.
		/// </summary>
		/// <remarks>
		/// Parameters:
		///   sender			The object raising the message
		///   e				Additional information about shich menu item
		///   
		/// Exceptions:
		///   N/A
		/// </remarks>
		public override void OnMenuOpening(object sender, CancelEventArgs e)
		{
			// With nothing selected, Delete is replaced by DeleteAll. If the set has no values,
			// Delete is removed and nothing takes its place.
			AFMenu		afMenu = sender as AFMenu;

			if (afMenu != null)
			{
				// if multiple items are selected show the delete all version
				if ((dataGridEnumeratedValues.SelectedRows.Count <= 0) && (dataGridEnumeratedValues.SelectedCells.Count <= 0))
				{
					ToolStripMenuItem	menuItemDelete = afMenu.FindMenuItem(AFMenu.MenuCommand.Delete);
					if (menuItemDelete != null)
					{
						int		iIndex = afMenu.Items.IndexOf(menuItemDelete);
						if (iIndex >= 0)
						{
							ToolStripMenuItem	menuDeleteAllItems = afMenu.GetMenuItem(AFMenu.MenuCommand.DeleteAll);
							if (menuDeleteAllItems != null)
							{
								afMenu.Items.RemoveAt(iIndex);

								if (AFEnumerationSet.Count > 0)
									afMenu.Items.Insert(iIndex, menuDeleteAllItems);
							}
						}
					}
				}

				ToolStripMenuItem	menuItem = null;

				// Validate we have something to change.
				menuItem = afMenu.FindMenuItem(AFMenu.MenuCommand.Paste);
				if (menuItem != null)
				{
					bool		bOn = false;

					// Paste is enabled only when the clipboard holds an AF object this page
					// accepts. A null drag event makes ValidDropTarget read the clipboard.
					if ((ClipboardHelper.IsAFObjectOnClipboard) && (AFEnumerationSet != null))
					{
						AFIdentity		gClipboardIdentity;
						AFElementType	elementType;

						bOn = ValidDropTarget(null, out gClipboardIdentity, out elementType);
					}
					menuItem.Enabled = bOn;
				}
				// add in the Copy Path after Copy so the ordering is path name, path id, id
				afMenu.InsertMenuItemAfter(AFMenu.MenuCommand.CopyPath, AFMenu.MenuCommand.Copy);
			}
		}
		/// <summary>
		/// Handle any special menus that we need to handle ourselves
		/// </summary>
		/// <remarks>
		/// Parameters:
		///   sender		Object that raise the event
		///   e				Additional arguments about the message
		///   
		/// Exceptions:
		///   N/A
		/// </remarks>
		public override void OnMenuItemClicked(Object sender, MenuItemClickedEventArgs e)
		{
			// DeleteAll is handled before the sender cast. It deletes every valid value of the set
			// with a prompt.
			if (e.ClickedItem.MergeIndex == (int)OSIsoft.AF.UI.AFMenu.MenuCommand.DeleteAll)
			{
				e.Handled = true;

				ArrayList			list = new ArrayList();

				foreach (AFEnumerationValue enumerationValue in AFEnumerationSet)
				{
					if (AFValid(enumerationValue))
						list.Add(enumerationValue);
				}
				AFOperations.Delete(this, list, AFContext, true);
			}

			AFMenu	AFMenu = sender as AFMenu;

			if (AFMenu != null)
			{
				// Properties
				if (e.ClickedItem.MergeIndex == (int)AFMenu.MenuCommand.Properties)
				{
					// Allow the database manager to display it, so set the object and let
					// the framework know that we have handled the menu click
					AFMenu.AFObject = AFEnumerationSet;
				}
					// Copy selected objects to the OS Clipboard
				else if (e.ClickedItem.MergeIndex == (int)AFMenu.MenuCommand.Copy)
				{
					// Let the framework know we have handled it.
					e.Handled = true;

					// Copy from the grid control.
					Object		obj = GetClipboardObject();
					DataObject	cDataObject = dataGridEnumeratedValues.GetClipboardContent();

					if (cDataObject != null)
					{
						// Use The Ids only
						string	strIds = ClipboardHelper.GetTextFrom(cDataObject);
						ClipboardHelper.SetClipboardFormats(obj, strIds);
					}
				}
					// Copy selected objects to the OS Clipboard
				else if (e.ClickedItem.MergeIndex == (int)AFMenu.MenuCommand.CopyPath)
				{
					// Let the framework know we have handled it.
					e.Handled = true;

					ClipboardHelper.SetClipboardFormats(GetClipboardObject());
				}
				else if (e.ClickedItem.MergeIndex == (int)AFMenu.MenuCommand.RenumberEnumerationValues)
				{
					e.Handled = true;

					// This shares mAlreadyAskedToChange by reference, so a confirmation given here
					// also suppresses later value-change prompts.
					AFOperations.RenumberEnumerationValues(this, AFMenu.AFObject, ref mAlreadyAskedToChange);
				}
			}
		}
		/// <summary>
		/// Determine what to do based on the current selection.
		/// </summary>
		/// <returns>AFSelection or ArrayList.</returns>
		protected object GetClipboardObject()
		{
			// retrieve the object whether it's the clipboard object or selection
			return SelectedObjects(AFEnumerationSet);
		}
		#endregion ContextMenu Handling

		/// <summary>
		/// Override (must not be called but internal ) version of Save, to actually save our data to the underlying source.
		/// </summary>
		/// <remarks>
		/// Parameters:
		///   N/A
		///   
		/// Exceptions:
		///   N/A
		/// </remarks>
		public override bool Save()
		{
			// check to see if the page is dirty
			if (IsDirty)
			{
				try
				{
					// ignore all adding of events
					SaveInitializingState(true);

					// validate the page, change focus if require as well
					if (this.Validate(true) == false)
					{
						return false;
					}

					AFEnumerationSet		enumSet = AFEnumerationSet;

					// see if we have a valid database
					if (AFValid(enumSet))
					{
						// save our values
						mSetFocusControl = txtName;
						if (Changed(enumSet.Name, txtName))
						{
							enumSet.Name = txtName.Text;
							AFOperations.SetLastOperationToNow();
						}

						mSetFocusControl = txtDescription;
						if (Changed(enumSet.Description, txtDescription))
							enumSet.Description = txtDescription.Text;

						mSetFocusControl = dataGridEnumeratedValues;
						UpdateEnumerationSet();

						// The error position is cleared only on success. On an exception it stays
						// set, so the finally block's ResetControlFocus can select the bad cell.
						mErrorColumnIndex = -1;
						mErrorRowIndex = -1;
						mSetFocusControl = null;
					}
				}
				catch (Exception)
				{
					throw;
				}
				finally
				{
					ResetControlFocus();
					RestoreInitializingState();
				}
			}
			return base.Save();
		}

		/// <summary>
		/// Reset the control focus so that the validators error icon is always highlighted after
		/// PageDirtyFlag is set to true.
		/// </summary>
		/// <remarks>
		/// Parameters:
		///   N/A
		///   
		/// Exceptions:
		///   N/A
		/// </remarks>
		public override void ResetControlFocus()
		{
			base.ResetControlFocus();

			if (mErrorRowIndex > 0)
			{
				dataGridEnumeratedValues.ClearSelection();

				DataGridViewRow		cRow = dataGridEnumeratedValues.Rows[mErrorRowIndex];

				if (mErrorColumnIndex > 0)
					dataGridEnumeratedValues.CurrentCell = cRow.Cells[mErrorColumnIndex];
				else
				{
					// Setting the current cell first brings the row into view. Clearing it
					// afterwards leaves the whole row selected instead of a single cell.
					dataGridEnumeratedValues.CurrentCell = cRow.Cells[0];
					dataGridEnumeratedValues.CurrentCell = null;
					cRow.Selected = true;
				}
			}
		}

		#region Properties
		/// <summary>
		/// Hide this property from the Designer
		/// </summary>
		/// <remarks>
		/// Parameters:
		///   N/A
		///   
		/// Exceptions:
		///   N/A
		/// </remarks>
		[
			DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
			Bindable(false),
			Browsable(false)
		]
		public override object AFObject
		{
			get { return AFEnumerationSet; }
			set
			{
				AFEnumerationSet enumerationSet = value as AFEnumerationSet;
				// Values that are not AFEnumerationSet are ignored, and the current set is kept.
				if ((AFObject)enumerationSet != (AFObject)null)
					this.AFEnumerationSet = enumerationSet;
			}
		}

		/// <summary>
		/// Retrieve the selected objects from the grid
		/// </summary>
		/// <param name="parent">The parent of the selection.</param>
		/// <remarks>
		/// Parameters:
		///   
		/// Exceptions:
		///   N/A
		/// </remarks>
		internal Object SelectedObjects(AFObject parent)
		{
			// get the selected rows and cells
			ArrayList							alist = new ArrayList(dataGridEnumeratedValues.SelectedRows);
			System.Collections.Specialized.HybridDictionary		hybridRows = new HybridDictionary();
			System.Collections.Specialized.HybridDictionary		hybridCells = new HybridDictionary();

				// Strip out the selected rows from our list
			int					iRows;
			int					iCount = alist.Count;

			for (iRows = 0; iRows < iCount; iRows++)
			{
				DataGridViewRow		cRow = alist[iRows] as DataGridViewRow;
				if (cRow != null)
				{
					if (cRow.Tag != null)
					{
						// Rows are collected first. Cells are then added only for rows not already
						// fully selected. The HybridDictionary keyed by Tag ensures that each
						// value is listed once.
						hybridRows[cRow.Index] = null;
						hybridCells[cRow.Tag] = null;
					}
				}
			}

			DataGridViewRowCollection	gRows = dataGridEnumeratedValues.Rows;
			DataGridViewSelectedCellCollection	gSelectedCells = dataGridEnumeratedValues.SelectedCells;

				// Strip out the selected cells not in the selected rows from our list
			iCount = gSelectedCells.Count;
			for (iRows = 0; iRows < iCount; iRows++)
			{
				DataGridViewCell	cCell = gSelectedCells[iRows];

				if ((cCell != null) && (!hybridRows.Contains(cCell.RowIndex)))
				{
					DataGridViewRow		cRow = gRows[cCell.RowIndex];

					if ((cRow != null) && (cRow.Tag != null))
					{
						if (!hybridCells.Contains(cRow.Tag))
							hybridCells[cRow.Tag] = null;
					}
				}
			}

			alist = new ArrayList(hybridCells.Keys);
			if ((alist != null) && (alist.Count > 0))
			{
				// One value is returned as is. Several are returned as a named collection ordered
				// through their positions in the set. With nothing selected, the result is null.
				if (alist.Count == 1)
					return alist[0];
					
				// sort the items by the original order in the Enumeration set
				ArrayList		afenablist = new ArrayList();

				for (int iIndex = 0; iIndex < alist.Count; iIndex++)
				{
					AFEnumerationValue	enumValue = alist[iIndex] as AFEnumerationValue;
					if (enumValue != null)
					{
						int		iListIndex = AFEnumerationSet.IndexOf(enumValue);

						if (iListIndex >= 0)
						{
							IndexToAFEnumerationValue		ienumValue = new IndexToAFEnumerationValue(iListIndex, enumValue);
							afenablist.Add(ienumValue);
						}
					}
				}
				// sort by the indexes
				afenablist.Sort(new NumericStringComparer<object>());

				// collect the db's into an appropiate collection
				IList	ilist = AFHelper.GetNamedCollection(kEnumerationValueIdentity, parent);
				// go through the connections and key the original children.
				for (int i = 0; i < afenablist.Count; i++)
				{
					IndexToAFEnumerationValue		indexEnum = afenablist[i] as IndexToAFEnumerationValue;

					if ((indexEnum != null) && (indexEnum.AFEnumerationValue != null))
					{
						ilist.Add(indexEnum.AFEnumerationValue);
					}
				}
				return ilist;
			}
			return null;            
		}
		/// <summary>
		/// Hide this property from the Designer
		/// </summary>
		/// <remarks>
		/// Parameters:
		///   N/A
		///   
		/// Exceptions:
		///   N/A
		/// </remarks>
		[
			DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
			Bindable(false),
			Browsable(false)
		]
		public override object AFSelection
		{
			// Passing null builds the multi-value collection without a parent.
			get { return SelectedObjects(null); }
			set { base.AFSelection = value; }
		}

		#endregion Properties

		#region Update Objects

		/// <summary>
		/// Clear the fields
		/// </summary>
		/// <remarks>
		/// Parameters:
		///   N/A
		///   
		/// Exceptions:
		///   N/A
		/// </remarks>
		protected override void ClearFields()
		{
			txtName.Text = string.Empty;

			txtDescription.Text = string.Empty;
		}
		/// <summary>
		/// Given the row update the row's values
		/// </summary>
		/// <param name="rowIndex"><the row to be updated/param>
		/// <param name="value"><The value to put into the Tag and the row</param>
		protected void UpdateRow(int rowIndex, AFEnumerationValue value)
		{
			if (!ValidRowIndex(rowIndex))
				return;

			UpdateRow(dataGridEnumeratedValues.Rows[rowIndex], value, -1);
		}
		/// <summary>
		/// Given the row update the row's values, ignoring a column
		/// </summary>
		/// <param name="row">The row to be updated</param>
		/// <param name="value">The value to put into the Tag and the row</param>
		/// <param name="ignoreColumnIndex">The column to not to update</param>
		protected void UpdateRow(DataGridViewRow row, AFEnumerationValue value, int ignoreColumnIndex)
		{
			if (row == null)
				return;

			// set the associated cells of the row
			if (0 != ignoreColumnIndex)
			{
				DataGridViewCell	cCell = row.Cells[0];
				if (cCell != null)
					cCell.Value = value.Value;
			}

			if (1 != ignoreColumnIndex)
			{
				DataGridViewCell	cCell = row.Cells[1];
				if (cCell != null)
					cCell.Value = value.Name;
			}

			if (2 != ignoreColumnIndex)
			{
				DataGridViewCell	cCell = row.Cells[2];
				if (cCell != null)
					cCell.Value = value.Description;
			}

			// Attach the AFEnumerationValue to the row.
			row.Tag = value;
		}
		/// <summary>
		/// Given the row update the row's values
		/// </summary>
		/// <param name="row">The row to be updated</param>
		/// <param name="value">The value to put into the Tag and the row</param>
		protected void UpdateRow(DataGridViewRow row, AFEnumerationValue value)
		{
			UpdateRow(row, value, -1);
		}
		/// <summary>
		/// Add a row for the given AFEnumerationValue
		/// </summary>
		/// <param name="value">The value to put into the Tag and the row</param>
		/// <returns>The index of the added row or -1</returns>
		protected int AddRow(AFEnumerationValue value)
		{
			// bail if the value is invalid
			if (value == null)
				return -1;

			// extract the rows
			DataGridViewRowCollection	rows = dataGridEnumeratedValues.Rows;
			int							index = -1;

			if (rows != null)
			{
				// add the row
				index = rows.Add();
				if (index >= 0)
					UpdateRow(rows[index], value);
			}
			return index;
		}
		/// <summary>
		/// Update the properties of the page
		/// </summary>
		/// <remarks>
		/// Parameters:
		///   enumerationSet		The AFEnumerationSet to extract the values from
		///   
		/// Exceptions:
		///   N/A
		/// </remarks>
		protected void UpdateProperties(AFEnumerationSet enumerationSet)
		{
			if (!AFValid(enumerationSet))
				return;

			try
			{
				// ignore all adding of events
				SaveInitializingState(true);

				// Plug the database values into the various fields.
				txtName.Text = enumerationSet.Name;
				txtDescription.Text = enumerationSet.Description;
			}
			finally
			{
				// Turn on the add of events.
				RestoreInitializingState();
			}
		}

		/// <summary>
		/// Rebuild the data in the datagridview
		/// </summary>
		/// <remarks>
		/// Parameters:
		///   N/A
		///   
		/// Exceptions:
		///   N/A
		/// </remarks>
		protected void RebuildEnumerationValues()
		{
			// The sort column and direction are saved before the rows are cleared. Rows.Clear
			// drops the SortedColumn information.
			AFEnumerationSet		enumSet = mAFObject as AFEnumerationSet;

			// bail if we don't have an object
			if (enumSet == null)
				return;

			bool		bContainsFocus = dataGridEnumeratedValues.Focused;

			try
			{
				Cursor = Cursors.WaitCursor;

					// Save the sort information
				SortColumnIndex = ((dataGridEnumeratedValues.SortedColumn != null)
					? dataGridEnumeratedValues.SortedColumn.Index : 0);
				SortDirection = DrawingHelper.ConvertSortOrder(dataGridEnumeratedValues.SortOrder);

				SaveCurrentSelection();
				dataGridEnumeratedValues.SuspendLayout();
				// The grid is hidden while rows are replaced one by one. Focus is restored in the
				// finally block, because hiding a focused control moves focus away.
				dataGridEnumeratedValues.Visible = false;

					// remove all the rows
				dataGridEnumeratedValues.Rows.Clear();

				foreach (AFEnumerationValue enumValue in enumSet)
				{
					if (AFValid(enumValue))
						AddRow(enumValue);
				}

					// Move to the last row then the one from before
				int		iCount = dataGridEnumeratedValues.Rows.Count;

				if (iCount > 0)
				{
					// if we have more than 1 row before append then move 1 back
					if ((dataGridEnumeratedValues.AllowUserToAddRows) && (iCount > 1))
						dataGridEnumeratedValues.Rows[iCount - 2].Selected = true;
					else
						dataGridEnumeratedValues.Rows[iCount - 1].Selected = true;
				}

					// sort when done.
				SortTheValues = true;
			}
			catch (Exception)
			{
			}
			finally
			{
				dataGridEnumeratedValues.Visible = true;
				if (bContainsFocus)
					dataGridEnumeratedValues.Focus();
				dataGridEnumeratedValues.ResumeLayout();
				Cursor = Cursors.Default;
			}
		}
		/// <summary>
		/// Retrieve the collection of selected objects
		/// </summary>
		/// <remarks>
		/// Parameters:
		///   N/A
		///   
		/// Exceptions:
		///   N/A
		/// </remarks>
		internal ArrayList HighlightedObjects
		{
			get
			{
				// get the selected rows and alist them for later use
				HybridDictionary		hybridDict = new HybridDictionary();

					// For rows in the grids
				for (int iIndex = 0; iIndex < dataGridEnumeratedValues.SelectedRows.Count; iIndex++)
				{
					DataGridViewRow		cRow = dataGridEnumeratedValues.SelectedRows[iIndex];

					if ((cRow != null) && (cRow.Selected))
					{
						AFEnumerationValue		enumValue = cRow.Tag as AFEnumerationValue;

						if (enumValue != null)
							hybridDict[enumValue] = null;
					}
				}

				DataGridViewRowCollection		rows = dataGridEnumeratedValues.Rows;
				DataGridViewSelectedCellCollection   cellCollection = dataGridEnumeratedValues.SelectedCells;

					// For cells in the grids
				for (int iIndexCell = 0; iIndexCell < cellCollection.Count; iIndexCell++)
				{
					DataGridViewCell	cCell = cellCollection[iIndexCell];
						
					if ((cCell != null) && (cCell.Selected))
					{
						DataGridViewRow		cRow = rows[cCell.RowIndex];

						if (cRow != null)
						{
							AFEnumerationValue		enumValue = cRow.Tag as AFEnumerationValue;

							if (enumValue != null)
								hybridDict[enumValue] = null;
						}
					}
				}
				ArrayList		alist = new ArrayList();

				foreach (DictionaryEntry eEntry in	hybridDict)
					alist.Insert(0, eEntry.Key);
				return alist;
			}
		}
		
		/// <summary>
		/// Delete the given objects, prepare the list in an Undo type of way
		/// </summary>
		/// <returns>Returns true on success, otherwise false</returns>
		protected bool DeleteObjects(ArrayList list, bool prompt)
		{
			return ((AFHelper.IsSecurityReadOnly(AFEnumerationSet) == false) &&
				(AFOperations.Delete(this, list, AFContext, prompt)));
		}
		/// <summary>
		/// Handle the paste functionality.
		/// </summary>
		protected void PasteClipboard()
		{
			if (AFEnumerationSet == null)
				return;

			try
			{
				if (ClipboardHelper.IsAFObjectOnClipboard)
				{
					ClipboardExportHeader	exportHeader;
					object					obj = ClipboardHelper.GetClipboardObject(out exportHeader);

					if ((obj != null) && (exportHeader != null))
					{
						if ((ClipboardHelper.IsAFObjectOnClipboard) &&
							(ClipboardHelper.ValidDropTarget(kDropTargetIdentity)))
							AFOperations.PasteClipboardContents(this, AFEnumerationSet, obj, exportHeader.AFIdentity, false);
					}
				}
			}
			catch (Exception excep)
			{
				DisplayErrorMessage(null, excep);
			}
		}
		/// <summary>
		/// Process Command Key.
		/// </summary>
		/// <param name="msg">The windows message.</param>
		/// <param name="keyData">The velue that's passed.</param>
		/// <remarks>
		/// Parameters:
		///   N/A
		///   
		/// Exceptions:
		///   N/A
		/// </remarks>
		[System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.LinkDemand, Flags=System.Security.Permissions.SecurityPermissionFlag.UnmanagedCode)]
		[System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.InheritanceDemand, Flags=System.Security.Permissions.SecurityPermissionFlag.UnmanagedCode)]
		protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
		{
			bool		bHandled = false;

			try
			{
				if (dataGridEnumeratedValues.Focused)
				{
					// Read-only state is passed so that KeyToCommand can map keys differently for
					// a read-only page.
					bool			bReadOnly = (ReadOnly || IsSecurityReadOnly);
					AFMenu.MenuCommand	command = AFMenu.KeyToCommand(keyData, bReadOnly);

					if (command == AFMenu.MenuCommand.Delete)
					{
						bHandled = true;
						// The delete prompts the user, while Cut deletes without asking after the
						// values are copied.
						DeleteObjects(HighlightedObjects, true);
					}
					else if (command == AFMenu.MenuCommand.Insert)
					{
						bHandled = true;
						// Result is not used.
						AFOperations.NewEnumerationValue(this, AFEnumerationSet, null, false);
					}
					else if (command == AFMenu.MenuCommand.Copy)
					{
						bHandled = true;
						ClipboardHelper.SetClipboardFormats(HighlightedObjects);
					}
					else if (command == AFMenu.MenuCommand.Cut)
					{
						bHandled = true;
						ArrayList	list = HighlightedObjects;
						ClipboardHelper.SetClipboardFormats(list);
						DeleteObjects(list, false);
					}
					else if (command == AFMenu.MenuCommand.Paste)
					{
						bHandled = true;
						AFIdentity		gClipboardIdentity;
						AFElementType	elementType = 0;

						if (ValidDropTarget(null, out gClipboardIdentity, out elementType))
							PasteClipboard();
					}
				}
			}
			catch (Exception) { }

			// A recognised command returns true even if it threw, so the key never reaches the
			// base handler.
			if (bHandled)
				return true;

			return base.ProcessCmdKey(ref msg, keyData);
		}
		/// <summary>
		/// Whether we need to Set the FillMode update
		/// </summary>
		protected bool SetFillMode
		{
			get { return mSetFillMode; }
			set 
			{ 
				mSetFillMode = value;
				if (value)
					SetPostProcessEvent();
			}
		}
		/// <summary>
		/// Fill in the fields
		/// </summary>
		/// <remarks>
		/// Parameters:
		///   N/A
		///   
		/// Exceptions:
		///   N/A
		/// </remarks>
		protected override void FillInFields()
		{
			if (Initializing)
				return;

			try 
			{
				Cursor = Cursors.WaitCursor;
				// ignore all adding of events
				SaveInitializingState(true);
				//suspend drawing loads of this data.
				dataGridEnumeratedValues.SuspendLayout();

				// cast it to a database object
				AFEnumerationSet enumSet = mAFObject as AFEnumerationSet;
		
				// start out by clearing out the fields
				ClearFields();

				// if we have no object, find out
				if (enumSet == null)
					return;

				// Setting the checkbox raises CheckedChanged, which writes the same setting back
				// and may re-sort the grid.
				chkHexadecimal.Checked = AFHelper.ShowEnumermationValuesInHexadecimal;

				// process all the fields
				UpdateProperties(enumSet);

				RebuildEnumerationValues();
			}
			catch (Exception)
			{
			}
			finally
			{
				// ReadOnlyUpdated runs after every fill, including a failed one, so the grid's
				// editing rights always follow the current flags.
				ReadOnlyUpdated(ReadOnly | IsSecurityReadOnly);

				// Turn on the add of events.
				RestoreInitializingState();
				dataGridEnumeratedValues.ResumeLayout();

				// fill in the fill mode
				SetFillMode = true;
				
				Cursor = Cursors.Default;;
			}
		}
		/// <summary>
		/// Update the AFEnumerationValue's row
		/// </summary>
		/// <param name="inObj">The AFEnumerationValue to find and Update</param>
		protected void UpdateEnumValue(object inObj)
		{
			if (inObj == null)
				return;

			int		iRowIndex = FindRowIndex(inObj);

			if (iRowIndex >= 0)
			{
				AFEnumerationValue		enumValue = dataGridEnumeratedValues.Rows[iRowIndex].Tag as AFEnumerationValue;

				UpdateRow(iRowIndex, enumValue);
			}
		}
		/// <summary>
		/// Update the object with new values. This is a generic method that you must write for each page.
		/// </summary>
		/// <param name="afobject">This object is cast to an AFEnumerationSet and then used to update
		/// the page's user interface</param>
		/// <remarks>
		/// Parameters:
		///   N/A
		///   
		/// Exceptions:
		///   N/A
		/// </remarks>
		protected override void UpdateObject(object afobject)
		{
			AFEnumerationSet enumSet = afobject as AFEnumerationSet;
			if (enumSet != null)
			{
				UpdateProperties(enumSet);
			}
			else if (afobject is AFChangedEventArgs)
			{
				AFChangedEventArgs			args = afobject as AFChangedEventArgs;

				// when a value is changed, update that enumeration value
				if (args.Action == AFChangeAction.SubObjectChange)
					UpdateEnumValue(args.ID);
				else if (args.Action == AFChangeAction.SubObjectAdd)
				{
					// The added value is looked up within this set. AddTheItem skips it when
					// AddNewValue already created its row.
					AFEnumerationValue		enumValue = args.FindObject(this.AFObject) as AFEnumerationValue;

					if (enumValue != null)
						AddTheItem(enumValue);
				}
					// when a value is removed, update that enumeration value
				else if (args.Action == AFChangeAction.SubObjectRemove)
					RemoveTheItem(args.ID);
					// when refreshed update all the values
				else if (args.Action == AFChangeAction.Refresh)
					RefreshItems(args.ID);
				else if (args.Action == AFChangeAction.SubObjectRefresh)
					RefreshItems(args.ID);
			}
		}

		/// <summary>
		/// Override of the object changed so that we handle the additional object changes properly
		/// as well as full refresh and reload
		/// </summary>
		/// <remarks>
		/// Parameters:
		///   N/A
		///   
		/// Exceptions:
		///   N/A
		/// </remarks>
		protected override void object_Changed(object sender, AFChangedEventArgs e)
		{
			try
			{
				if (this.IsDisposed)
					return;

				if (Initializing)
					return;

				base.object_Changed(sender, e);

				// when the enumeration set itself is checked in, rebuild all the values;
				// otherwise react to the change as normal.
				AFEnumerationSet		enumSet = sender as AFEnumerationSet;
				// A check-in of the set itself schedules a full rebuild. For a change to a single
				// value, the event args are passed on so UpdateObject can act on that value alone.
				if ((enumSet != null) && (e.Action == AFChangeAction.CheckIn))
				{
					// set a flag saying we need to do the full rebuild
					RebuildAll = true;
				}
				else
				{
					UpdateObjectInvoke((e.IsSubObjectEvent) ? e : sender);
				}
			}
			catch (Exception) { }
		}

		/// <summary>
		/// Delegate Definition
		/// </summary>
		/// <remarks>
		/// 
		/// </remarks>
		private delegate void AddTheItemDelegate(object obj);

		/// <summary>
		/// Refres the given items
		/// </summary>
		/// <remarks>
		/// Parameters:
		///   
		/// Exceptions:
		///   N/A
		/// </remarks>
		protected void RefreshItems(object afobject)
		{
			// bail if no object
			if (afobject == null)
				return;

			// are we the correct thread type
			if (this.InvokeRequired)
			{
				// Change events may arrive off the UI thread, so this call is marshalled back with
				// Invoke. The delegate type matches because both take a single object.
				AddTheItemDelegate		cDel = new AddTheItemDelegate(RefreshItems);
				this.Invoke(cDel, new object [] {afobject});
				return;
			}

			try
			{
				// just redraw the whole page and rerender the values
				FillInFields();
				this.Invalidate();
			}
			catch (Exception) { }
		}

		#endregion Update Objects

		#region Object Methods
		/// <summary>
		/// Delegate Definition
		/// </summary>
		/// <remarks>
		/// 
		/// </remarks>
		private delegate void RemoveTheItemDelegate(object obj);
		/// <summary>
		/// Remove the AFEnumerationValue
		/// </summary>
		/// <remarks>
		/// Parameters:
		///   
		/// Exceptions:
		///   N/A
		/// </remarks>
		protected void RemoveTheItem(object inObj)
		{
			if (inObj == null)
				return;

			// are we the correct thread type
			if (this.InvokeRequired)
			{
				RemoveTheItemDelegate		cDel = new RemoveTheItemDelegate(RemoveTheItem);
				this.Invoke(cDel, new object [] {inObj});
				return;
			}

			// main thread handle it.
			try
			{
				int		iRowIndex = FindRowIndex(inObj);

				if (iRowIndex >= 0)
				{
					// remove the row
					dataGridEnumeratedValues.Rows.RemoveAt(iRowIndex);
					this.Invalidate();
				}
			}
			catch (Exception) { }
		}
		/// <summary>
		/// Add the AFEnumerationValue
		/// </summary>
		/// <remarks>
		/// Parameters:
		///   
		/// Exceptions:
		///   N/A
		/// </remarks>
		protected void AddTheItem(object inObj)
		{
			if (inObj == null)
				return;

			// are we the correct thread type
			if (this.InvokeRequired)
			{
				AddTheItemDelegate		cDel = new AddTheItemDelegate(AddTheItem);
				this.Invoke(cDel, new object [] {inObj});
				return;
			}

			// main thread handle it.
			try
			{
				AFEnumerationValue	enumValue = inObj as AFEnumerationValue;

				if (enumValue != null)
				{
					int		iRow = FindRowIndex(enumValue);
					// The row is skipped if it already exists. Rows.Add places it before the
					// placeholder row.
					if (iRow < 0)
					{
						Point		cPoint = dataGridEnumeratedValues.CurrentCellAddress;

							// add the row
						iRow = AddRow(enumValue);
						
							// Don't Move the row if we are the one adding it.
						if (!AddingNewValue)
							SetCurrentSelection(iRow, cPoint.X);

						this.Invalidate();
					}
				}
			}
			catch (Exception) { }
		}
		/// <summary>
		/// Find the Row index containing the given AFEnumerationValue
		/// </summary>
		/// <remarks>
		/// Parameters:
		///   
		/// Exceptions:
		///   N/A
		/// </remarks>
		protected int FindRowIndex(object inObj)
		{
			if (inObj == null)
				return -1;

			int		iEnumIndex = -1;
			int		iRows = ActualRowCount;

			DataGridViewRowCollection		cRows = dataGridEnumeratedValues.Rows;

			// Only real rows are searched; the placeholder has no Tag.
			for (int iIndex = 0; iIndex < iRows; iIndex++)
			{
				DataGridViewRow		cRow = cRows[iIndex];

				if ((cRow != null) && (AFHelper.AFObjectsEqual(inObj, cRow.Tag)))
				{
					iEnumIndex = iIndex;
					break;
				}
			}
			return iEnumIndex;
		}

		/// <summary>
		/// Build the collection of enumeration values and their corresponding initial values
		/// </summary>
		/// <remarks>
		/// Parameters:
		///   
		/// Exceptions:
		///   N/A
		/// </remarks>
		private void BuildCurrentValues(AFEnumerationSet enumerationSet)
		{
			if (mExistingEnumerationValues != null)
				mExistingEnumerationValues.Clear();

			// A new set gets no baseline, so its values never trigger the value-change
			// confirmation.
			if ((!AFValid(enumerationSet)) || (enumerationSet.IsNew))
				return;

			if (mExistingEnumerationValues == null)
				mExistingEnumerationValues = new Dictionary<AFEnumerationValue, int>();

			foreach (AFEnumerationValue enumerationValue in enumerationSet)
			{
				if (enumerationValue != null)
					mExistingEnumerationValues.Add(enumerationValue, enumerationValue.Value);
			}
		}
		/// <summary>
		/// Returns true if the value is changed from the initial value
		/// </summary>
		/// <remarks>
		/// Parameters:
		///   
		/// Exceptions:
		///   N/A
		/// </remarks>
		private bool ValueChanged(AFEnumerationValue enumerationValue, int newValue)
		{
			if (enumerationValue == null)
				return false;

			if (mExistingEnumerationValues == null)
				return false;

			if (!mExistingEnumerationValues.ContainsKey(enumerationValue))
				return false;

			// Values added after loading are not in the baseline and count as unchanged.
			return (!object.Equals(mExistingEnumerationValues[enumerationValue], newValue));
		}
		/// <summary>
		/// Check if this enumeration value is in the collection of existing enumeration values
		/// </summary>
		/// <remarks>
		/// Parameters:
		///   
		/// Exceptions:
		///   N/A
		/// </remarks>
		private bool WarnOnDelete(AFEnumerationValue enumerationValue)
		{
			if (enumerationValue == null)
				return false;

			if (mExistingEnumerationValues == null)
				return false;

			return (mExistingEnumerationValues.ContainsKey(enumerationValue));
		}
		/// <summary>
		/// Update the enumeration value to the new value
		/// </summary>
		/// <remarks>
		/// Parameters:
		///   
		/// Exceptions:
		///   N/A
		/// </remarks>
		private void UpdateCurrentValue(AFEnumerationValue enumerationValue)
		{
			if (enumerationValue == null)
				return;

			if (mExistingEnumerationValues == null)
				return;

			if (!mExistingEnumerationValues.ContainsKey(enumerationValue))
				return;

			// update with the new value
			mExistingEnumerationValues[enumerationValue] = enumerationValue.Value;
		}
		#endregion Object Methods

		#region Members
		/// <summary>
		/// Get/Set the AFEnumerationSet, This will fill in the fields.
		/// </summary>
		/// <remarks>
		/// Parameters:
		///   N/A
		///   
		///   
		/// Exceptions:
		///   N/A
		/// </remarks>
		[
			DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
			Bindable(false),
			Browsable(false)
		]
		public AFEnumerationSet AFEnumerationSet
		{
			get { return mAFObject as AFEnumerationSet; }
			set
			{
				// clear out the auto size
				dataGridEnumeratedValues.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.None;

				// Remove all the old events
				RemoveAllAFEvents();

				// set the ignore flag so that we don't do double adds at create new pages so we don't double the
				// event hooks
				IgnoreBaseUpdateLoad = true;

				// set the object
				base.AFObject = value;

					// reset our value
				AlreadyAskedToChange = false;

				// create the list of current values
				BuildCurrentValues(value);

					// Update the Sort Orders
				FillInFields();
				SortDirection = ListSortDirection.Ascending;
				SortColumnIndex = 0;
				SortTheValues = true;

				// Add all the new events
				AddObjectEvent(mAFObject);

				// set the ignore flag back to false so that we do double adds at create new pages
				// so we don't double the event hooks
				IgnoreBaseUpdateLoad = false;
			}
		}
		/// <summary>
		/// Whether we have already prompted the user the AFEnumerationValue would
		/// change and they agreed to it.
		/// </summary>
		protected bool AlreadyAskedToChange
		{
			get { return mAlreadyAskedToChange; }
			set { mAlreadyAskedToChange = value; }
		}

		#region Members
		///
		/// This next section of members are not intended for direct use and
		/// may change in the future.
		///
		/// <summary>
		/// Direction of the sort
		/// </summary>
		protected ListSortDirection SortDirection
		{
			get { return mSortDirection; }
			set { mSortDirection = value; }
		}

		/// <summary>
		/// Column to sort
		/// </summary>
		protected int SortColumnIndex
		{
			get { return mSortColumnIndex; }
			set { mSortColumnIndex = value; }
		}
		/// <summary>
		/// Whether we need to an additional sort
		/// </summary>
		protected bool SortTheValues
		{
			get { return mSortTheValues; }
			set 
			{ 
				mSortTheValues = value;
				if (value)
					SetPostProcessEvent();
			}
		}
		#endregion Members

		#endregion Members

		#region Data Grid Events
		/// <summary>
		/// Handles the drag start
		/// </summary>
		/// <remarks>
		/// Parameters:
		///   N/A
		///   
		/// Exceptions:
		///   N/A
		/// </remarks>
		private void dataGridEnumeratedValues_MouseUp(object sender, MouseEventArgs e)
		{
			DragBoxFromMouseDown = Rectangle.Empty;
		}

		/// <summary>
		/// Handles the drag start
		/// </summary>
		/// <remarks>
		/// Parameters:
		///   N/A
		///   
		/// Exceptions:
		///   N/A
		/// </remarks>
		private void dataGridEnumeratedValues_MouseMove(object sender, MouseEventArgs e)
		{
			DoDragStarted = false;
			if ((e.Button & MouseButtons.Left) == MouseButtons.Left)
			{
				// If the mouse moves outside the rectangle, start the drag.
				if (!DragBoxFromMouseDown.IsEmpty)
				{ 
					if (!DragBoxFromMouseDown.Contains(e.X, e.Y))

					{
						// Proceed with the drag and drop, passing in the list item.
						DragBoxFromMouseDown = Rectangle.Empty;
						// DoDragStarted stays true while DoDragDrop blocks, which makes
						// ValidDropTarget reject a drop onto this same grid. It resets on the next
						// mouse move.
						DoDragStarted = true;
						IDataObject		cClipboardFormats = ClipboardHelper.GetClipboardData(GetClipboardObject(), ClipboardHelper.MoveModifierIsOn());

						if (cClipboardFormats != null)
						{
							AFOperations.DragStarted();
							dataGridEnumeratedValues.DoDragDrop(cClipboardFormats, DragDropEffects.All);
						}
					}
				}
			}
		}
		/// <summary>
		/// Set the drag information
		/// </summary>
		/// <remarks>
		/// Parameters:
		///   N/A
		///   
		/// Exceptions:
		///   N/A
		/// </remarks>
		protected virtual void SetDragInformation(MouseEventArgs e)
		{
			if (e == null)
				return;

			DataGridView.HitTestInfo		hitTest = dataGridEnumeratedValues.HitTest(e.X, e.Y);
			// Presses on the column header (row below zero) never arm a drag.
			if ((hitTest != null) && (hitTest.RowIndex < 0))
				return;

			if ((e.Clicks == 1) && ((e.Button & MouseButtons.Left) == MouseButtons.Left))
			{
				// Remember the point where the mouse down occurred. 
				// The DragSize indicates the size that the mouse can move 
				// before a drag event should be started.             
				Size		dragSize = SystemInformation.DragSize;
			
				// Create a rectangle using the DragSize, with the mouse position being
				// at the center of the rectangle.
				Point		dragPoint = new Point(e.X - (dragSize.Width / 2), e.Y - (dragSize.Height / 2));
				DragBoxFromMouseDown = new Rectangle(dragPoint.X, dragPoint.Y, dragSize.Width, dragSize.Height);
			}
		}
		/// <summary>
		/// Handles the double click, allowing the user to double click on an empty
		/// space and rename the database
		/// </summary>
		/// <remarks>
		/// Parameters:
		///   N/A
		///   
		/// Exceptions:
		///   N/A
		/// </remarks>
		private void dataGridEnumeratedValues_MouseDown(object sender, MouseEventArgs e)
		{
			try
			{
				// Remember the manual look at the row.
				DragBoxFromMouseDown = Rectangle.Empty;
				SetDragInformation(e);

				// Right Button then we want to simulate selecting the cell or row.
				bool			bRightButton = (e.Button == MouseButtons.Right);
				DataGridView.HitTestInfo		cHit = dataGridEnumeratedValues.HitTest(e.X, e.Y);

				if (cHit != null)
				{
					// if we click on the current and we are editing it, just return
					if ((dataGridEnumeratedValues.CurrentCell != null) && 
						(dataGridEnumeratedValues.CurrentCell.RowIndex == cHit.RowIndex) &&
						(dataGridEnumeratedValues.CurrentCell.ColumnIndex == cHit.ColumnIndex) &&
						(dataGridEnumeratedValues.CurrentCell.IsInEditMode))
						return;

					// if we double click and we are not read only, add a new row and start editing it
					if ((e.Clicks == 2) && (!ReadOnly) && (cHit.RowIndex >= 0) && (!CancelTheDataGridViewEdit()))
					{
						AddNewValue(true);
						return;
					}

					// If we selected the top bar or the empty grid and it's a single click just set the current cell to nothing
					// standard windows behavior when you click on the upper left hand corner of the grid.
					dataGridEnumeratedValues.Focus();
					// A click on the top-left corner clears both the current cell and the
					// selection.
					if ((cHit.ColumnIndex < 0) && (cHit.RowIndex < 0))
					{
						// Set it to empty
						dataGridEnumeratedValues.CurrentCell = null;
						dataGridEnumeratedValues.ClearSelection();
					}
						// if only the right mouse button is clicked then change the current selection after the drop
						// I need the left button too so that drag and drop and the menu can occur at the same time
					else if (bRightButton)
					{
						// If we selected a row, but not a cell then only select the row.
						if ((cHit.ColumnIndex >= 0) && (cHit.RowIndex >= 0))
						{
							// Move the current cell 
							dataGridEnumeratedValues.CurrentCell = dataGridEnumeratedValues.Rows[cHit.RowIndex].Cells[cHit.ColumnIndex];
						}
						// If we don't have any rows selected then select the right click row.
						else if ((cHit.RowIndex >= 0) && (dataGridEnumeratedValues.SelectedRows.Count <= 0))
						{
							dataGridEnumeratedValues.Rows[cHit.RowIndex].Selected = true;
						}
					}
				}
			}
			catch (Exception) { }
		}
		#endregion Data Grid Events
		/// <summary>
		/// Handle the CheckChanged of the hexadecimal flag
		/// </summary>
		/// <remarks>Updates graphic and the colunm's default s.</remarks>
		private void chkHexadecimal_CheckedChanged(object sender, EventArgs e)
		{
			// The Format applies only to int cell values, which is why typed strings are converted
			// to int elsewhere.
			if (chkHexadecimal.Checked)
				dataGridEnumeratedValues.Columns[0].DefaultCellStyle.Format = "x";
			else
				dataGridEnumeratedValues.Columns[0].DefaultCellStyle.Format = "d";

			dataGridEnumeratedValues.Invalidate();
			
			// update this application value so it will remain the same.
			AFHelper.ShowEnumermationValuesInHexadecimal = chkHexadecimal.Checked;

			// re-sort the numbers when we are sorting by numbers
			DataGridViewColumn		cColumn = dataGridEnumeratedValues.Columns[0];

			// The value column is re-sorted because SortCompare places null cells differently
			// depending on the hex setting.
			if (cColumn == dataGridEnumeratedValues.SortedColumn)
			{
				SortDirection = DrawingHelper.ConvertSortOrder(dataGridEnumeratedValues.SortOrder);
				dataGridEnumeratedValues.Sort(cColumn, SortDirection);
			}
		}
		/// <summary>
		/// Paint the grid cell in a less invasive way.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void dataGridEnumeratedValues_CellPainting(object sender, DataGridViewCellPaintingEventArgs e)
		{
			// bail if we have the focus the normal drawing properties will work just fine
			if (dataGridEnumeratedValues.ContainsFocus)
				return;

			try
			{
				// check if the cell is selected and not in the column/row header
				if (((e.State & DataGridViewElementStates.Selected) == DataGridViewElementStates.Selected) &&
					(e.ColumnIndex >= 0) && (e.RowIndex >= 0))
				{
					// we are handling it ourself
					e.Handled = true;

					// create the rectangle for that row
					Rectangle backgroundRect = new Rectangle(e.CellBounds.X, e.CellBounds.Y, e.CellBounds.Width - 1, e.CellBounds.Height - 1);

					// draw a background for the row
					e.Graphics.FillRectangle(SystemBrushes.Control, backgroundRect);

					// draw the selected border for the row
					using (System.Drawing.Pen borderPen = new Pen(dataGridEnumeratedValues.GridColor))
					{
						e.Graphics.DrawRectangle(borderPen, e.CellBounds.X - 1, e.CellBounds.Y - 1,
						    e.CellBounds.Width, e.CellBounds.Height);
					}

					// Paint the content
					string strContent = e.FormattedValue.ToString();

					if (strContent != null)
					{
						StringFormat strFormat = null;

						try
						{
							strFormat = DrawingHelper.GetCellFormat(dataGridEnumeratedValues.DefaultCellStyle.Alignment);

							// Check if content has no wrapping, set this information
							// in string format accordingly
							if (e.CellStyle.WrapMode != DataGridViewTriState.True)
							{
								strFormat.FormatFlags = StringFormatFlags.NoWrap;
							}

							// Draw the text
							e.Graphics.DrawString(strContent, e.CellStyle.Font,
							    SystemBrushes.ControlText, backgroundRect, strFormat);
						}
						finally
						{
							// Dispose of the stringformat if we used it.
							if (strFormat != null)
							{
								strFormat.Dispose();
								strFormat = null;
							}
						}
					}
					// paint the border and error icon on top of what we already did
					e.Paint(e.ClipBounds, DataGridViewPaintParts.Border | DataGridViewPaintParts.ErrorIcon);
				}
			}
			catch (Exception) { }
		}

		/// <summary>
		/// Call the sort method
		/// </summary>
		/// <remarks>
		/// Parameters:
		///   N/A
		///   
		/// Exceptions:
		///   N/A
		/// </remarks>
		protected void CallSort()
		{
			// Verify we have a valid object
			if (dataGridEnumeratedValues.Columns == null)
				return;

			// verify we are actually trying to sort by a column
			if (SortColumnIndex < 0)
				return;

			// make sure the sortcolumn index is less than the count
			if (dataGridEnumeratedValues.Columns.Count <= SortColumnIndex)
				return;

			try
			{
				// retrieve the column to sort
				DataGridViewColumn	cColumn = dataGridEnumeratedValues.Columns[SortColumnIndex];

				if (cColumn != null)
					dataGridEnumeratedValues.Sort(cColumn, SortDirection);
			}
			catch (Exception) { }
		}
		/// <summary>
		/// Set the current cell to be point
		/// </summary>
		/// <param name="rowIndex"></param>
		/// <param name="columnIndex"></param>
		/// <remarks>
		/// Parameters:
		///   N/A
		///   
		/// Exceptions:
		///   N/A
		/// </remarks>
		protected void SetCurrentCell(int rowIndex, int columnIndex)
		{
			if ((rowIndex >= 0) && (columnIndex >= 0))
			{
				try
				{
					// set the current cell
					if ((rowIndex < dataGridEnumeratedValues.Rows.Count) &&
						(columnIndex < dataGridEnumeratedValues.Columns.GetColumnCount(DataGridViewElementStates.Visible)))
						dataGridEnumeratedValues.CurrentCell = dataGridEnumeratedValues[columnIndex, rowIndex];
				}
				catch (Exception) { }
			}
		}
		/// <summary>
		/// Redraw the page to reflect any changes in the static settings.
		/// </summary>
		/// <remarks>
		/// Parameters:
		///   N/A
		///   
		/// Exceptions:
		///   N/A
		/// </remarks>
		protected void RedrawPage()
		{
			int			iCol = -1;
			object		enumValue = null;

			try
			{
				DataGridViewCell	cCell = dataGridEnumeratedValues.CurrentCell;
				if (cCell != null)
				{
					// retrieve the cell
					enumValue = dataGridEnumeratedValues.Rows[cCell.RowIndex].Tag;
					iCol = cCell.ColumnIndex;
				}

				// Rebuild the page
				FillInFields();

				// re-sort the data
				SortTheValues = true;
			}
			catch (Exception) { }
			finally
			{
				// set the selection after
				if (enumValue != null)
				{
					int		iRow = FindRowIndex(enumValue);
					if (iRow >= 0)
						SetCurrentCell(iRow, iCol);
				}
			}
		}
		/// <summary>
		/// Handle a post process event.
		/// </summary>
		protected override void HandlePostProcessEvent()
		{
			base.HandlePostProcessEvent();

			// if we need to refresh all
			if (RefreshAll)
			{
				RefreshAll = false;
				RedrawPage();
			}

			// if we need to re sort the values
			if (SortTheValues)
			{
				SortTheValues = false;
				CallSort();
			}
		}

		/// <summary>
		/// Determine if we are valid drop on the datagrid
		/// </summary>
		/// <param name="drgevent">The event information denoting in casing we have a drag context</param>
		/// <param name="clipboardIdentity">The corresponding clipboard identity</param>
		/// <returns>True of OK to drop, other false.</returns>
		protected bool ValidDropTarget(DragEventArgs drgevent, out AFIdentity clipboardIdentity, out AFElementType elementType)
		{
			clipboardIdentity = 0;
			elementType = 0;

			// ignore when we are dragging it on the same page.
			if (DoDragStarted)
				return false;

			
				// false if the database is null, we are readonly or secure or we can't checkout
			if ((AFEnumerationSet == null) || (ReadOnly) || (IsSecurityReadOnly) || (!AFHelper.CanCheckOut(AFEnumerationSet)))
				return false;

			bool		bOK = false;

			// find out if we have a valid identity type
			if (drgevent != null)
				bOK = ClipboardHelper.ValidDropTarget(drgevent.Data, kDropTargetIdentity, out clipboardIdentity, out elementType);
			else
			{
				clipboardIdentity = ClipboardHelper.GetClipboardAFIdentity(out elementType);
				bOK = ClipboardHelper.ValidDropTarget(kDropTargetIdentity, clipboardIdentity, elementType);
			}
			return bOK;
		}
		/// <summary>
		/// Handle dragging DropDown's etc to checkout's datagrid.
		/// </summary>
		/// <remarks>
		/// Parameters:
		///   N/A
		///   
		/// Exceptions:
		///   N/A
		/// </remarks>
		private void dataGridEnumeratedValues_DragDrop(object sender, DragEventArgs e)
		{
			try
			{
				if (AFEnumerationSet != null)
				{
					ClipboardExportHeader	cClipboardHeader;
					object					cDragDropObject = ClipboardHelper.GetClipboardContents(e.Data, out cClipboardHeader);

					if ((cDragDropObject != null) && (cClipboardHeader != null))
					{
						AFIdentity	cClipboardIdentity = cClipboardHeader.AFIdentity;
						
						AFOperations.PasteClipboardContents(this, AFEnumerationSet, cDragDropObject, cClipboardIdentity, false);
					}
				}
			}
			catch (Exception excep)
			{
				DisplayErrorMessage(null, excep);
			}
		}
		/// <summary>
		/// Handle dragging DropDown's etc to checkout's datagrid Enter event.
		/// </summary>
		/// <remarks>
		/// Parameters:
		///   N/A
		///   
		/// Exceptions:
		///   N/A
		/// </remarks>
		private void dataGridEnumeratedValues_DragEnter(object sender, DragEventArgs e)
		{
			AFIdentity	identity;
			AFElementType	elementType = 0;

			if (!ValidDropTarget(e, out identity, out elementType))
			{
				e.Effect = DragDropEffects.None;
				return;
			}

				// is this a link
			if ((ClipboardHelper.LinkModifierIsOn(e)) && (AFHelper.IsLinkIdentity(identity)) &&
				(ClipboardHelper.DatabasesEqual(e.Data, AFEnumerationSet)))
					e.Effect = DragDropEffects.Link;
			else
				e.Effect = DragDropEffects.Copy;
		}

		/// <summary>
		/// Handle launching the security user interface.
		/// </summary>
		/// <remarks>
		/// Parameters:
		///   sender					who sent the message
		///   e							additional arguments
		///   
		/// Exceptions:
		///   N/A
		/// </remarks>
		private void linkSecurity_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			AFOperations.EditSecurity(this, this.AFObject, ReadOnlyState);
		}
		/// <summary>
		/// Make the adjustments we want for the localization.
		/// </summary>
		protected override void AdjustTheControlsForLocalization()
		{
			// we just need to shift it down just their height, so we will align it with them
			linkSecurity.Top = chkHexadecimal.Top;
			// The link is placed right of the checkbox with both margins as the gap. For example,
			// a right edge of 120 and margins of 3 and 3 put it at 126.
			linkSecurity.Left = chkHexadecimal.Right + chkHexadecimal.Margin.Right + linkSecurity.Margin.Left;
		}
		#endregion Methods

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AFGeneralEnumerationSetPage));
			this.txtDescription = new AFTextBoxCtrl();
			this.txtName = new AFTextBoxCtrl();
			this.label2 = new System.Windows.Forms.Label();
			this.label1 = new System.Windows.Forms.Label();
			this.dataGridEnumeratedValues = new AFDataGridView();
			this.columnValue = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.columnName = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.columnDescription = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.chkHexadecimal = new System.Windows.Forms.CheckBox();
			this.linkSecurity = new System.Windows.Forms.LinkLabel();
			((System.ComponentModel.ISupportInitialize)(this.dataGridEnumeratedValues)).BeginInit();
			this.SuspendLayout();
			// 
			// txtDescription
			// 
			resources.ApplyResources(this.txtDescription, "txtDescription");
			this.txtDescription.Name = "txtDescription";
			// 
			// txtName
			// 
			resources.ApplyResources(this.txtName, "txtName");
			this.txtName.Name = "txtName";
			// 
			// label2
			// 
			resources.ApplyResources(this.label2, "label2");
			this.label2.Name = "label2";
			// 
			// label1
			// 
			resources.ApplyResources(this.label1, "label1");
			this.label1.Name = "label1";
			// 
			// dataGridEnumeratedValues
			// 
			this.dataGridEnumeratedValues.AllowDrop = true;
			this.dataGridEnumeratedValues.AllowUserToDeleteRows = false;
			this.dataGridEnumeratedValues.AllowUserToResizeRows = false;
			resources.ApplyResources(this.dataGridEnumeratedValues, "dataGridEnumeratedValues");
			this.dataGridEnumeratedValues.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			this.dataGridEnumeratedValues.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
				this.columnValue,
				this.columnName,
				this.columnDescription});
			this.dataGridEnumeratedValues.Name = "dataGridEnumeratedValues";
			this.dataGridEnumeratedValues.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.CellSelect;
			this.dataGridEnumeratedValues.CellPainting += new System.Windows.Forms.DataGridViewCellPaintingEventHandler(this.dataGridEnumeratedValues_CellPainting);
			this.dataGridEnumeratedValues.DragDrop += new System.Windows.Forms.DragEventHandler(this.dataGridEnumeratedValues_DragDrop);
			this.dataGridEnumeratedValues.DragEnter += new System.Windows.Forms.DragEventHandler(this.dataGridEnumeratedValues_DragEnter);
			this.dataGridEnumeratedValues.MouseDown += new System.Windows.Forms.MouseEventHandler(this.dataGridEnumeratedValues_MouseDown);
			// 
			// columnValue
			// 
			this.columnValue.FillWeight = 25F;
			resources.ApplyResources(this.columnValue, "columnValue");
			this.columnValue.Name = "columnValue";
			// 
			// columnName
			// 
			this.columnName.FillWeight = 40F;
			resources.ApplyResources(this.columnName, "columnName");
			this.columnName.Name = "columnName";
			// 
			// columnDescription
			// 
			this.columnDescription.FillWeight = 55F;
			resources.ApplyResources(this.columnDescription, "columnDescription");
			this.columnDescription.Name = "columnDescription";
			// 
			// chkHexadecimal
			// 
			resources.ApplyResources(this.chkHexadecimal, "chkHexadecimal");
			this.chkHexadecimal.Name = "chkHexadecimal";
			this.chkHexadecimal.UseVisualStyleBackColor = true;
			this.chkHexadecimal.CheckedChanged += new System.EventHandler(this.chkHexadecimal_CheckedChanged);
			// 
			// linkSecurity
			// 
			resources.ApplyResources(this.linkSecurity, "linkSecurity");
			this.linkSecurity.Name = "linkSecurity";
			this.linkSecurity.TabStop = true;
			this.linkSecurity.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkSecurity_LinkClicked);
			// 
			// AFGeneralEnumerationSetPage
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = System.Drawing.Color.Transparent;
			this.Controls.Add(this.linkSecurity);
			this.Controls.Add(this.chkHexadecimal);
			this.Controls.Add(this.dataGridEnumeratedValues);
			this.Controls.Add(this.txtDescription);
			this.Controls.Add(this.txtName);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.label1);
			this.Name = "AFGeneralEnumerationSetPage";
			((System.ComponentModel.ISupportInitialize)(this.dataGridEnumeratedValues)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		#endregion Component Designer generated code
	}
}
