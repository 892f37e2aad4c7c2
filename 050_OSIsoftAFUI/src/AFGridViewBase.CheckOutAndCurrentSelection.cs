using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Security.Principal;
using System.Windows.Forms;
using OSIsoft.AF.Analysis;
using OSIsoft.AF.PI;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Modeling;
using OSIsoft.AF.Time;
using OSIsoft.AF.UI.Properties;
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Automation.Provider;
using System.Reflection;
using System.Windows.Automation;
using System.Linq;
using System.DirectoryServices.AccountManagement;
using DrawingCore = System.Drawing;
using DataGridCore = System.Windows.Forms.DataGrid;

namespace OSIsoft.AF.UI
{
	/// <summary>
	/// Serves as the base class for the AFGridView which is derived from the DataGriView control, and for the AFGridViewWPF.NET control which is
	/// derived from the WPF based DataGrid control. As many AF specific common members as possible are contained within this AFGridViewBase
	/// class to aid in the maintenance of the control(s), and as much code sharing as possible between controls.
	/// </summary>
	/// <remarks>It is not intended that this control would be used directly. It serves as the common base class for the AFGridView(s)
	/// and does not contain what a passive developer would consider control methods and properties.</remarks>
	public partial class AFGridViewBase : AFPropertyPage, IAFControlSecurity, IGridViewCellParent, // TFS#384618 - move IGridView to AFBaseUserControl
		// Implement AutomationPeer Interfaces
		IRawElementProviderFragmentRoot,
		IRawElementProviderFragment,
		IRawElementProviderSimple,
		ISelectionProvider,
		ITableProvider,
		IGridProvider
	{


		#region CheckOut/UpdateRows

		/// <summary>Updates the contents of each row in the rows. </summary>
		/// <returns> true if a row was refreshed, otherwise false. If false the UpdateTheRow method (this one) needs to be called again. </returns>
		protected bool UpdateTheRows()
		{
			bool bUpdated = false;
			AFGridViewRows arows = Rows;
			if (arows == null || arows.Count <= 0)
				return false;
			List<AFGridViewRow> groups = new List<AFGridViewRow>();
			foreach (AFGridViewRow row in arows)
			{
				// Rows can be deleted by CheckOut/Initialize, 
				// never reference one without checking it is still valid first
				if (row == null)
					continue;
				if (row.IsGroupRow)
				{
					groups.Add(row);
					continue;
				}
				if (row.CellsCreated)
					bUpdated |= UpdateTheRow(row);
			}

			if (groups != null && groups.Count > 0)
			{
				foreach (AFGridViewRow row in groups)
				{
					if (row != null && row.IsGroupRow)
					{
						ArrayList al = new ArrayList();
						al.Add(row.Index);
						UpdateGroupRows(row.Tag, al);
					}
				}
			}

			return bUpdated;
		}

		// TFS#184452
		/// <summary>
		/// Indicates whether or not a check out is in progress due to selecting the control.
		/// </summary>
		protected bool InitiatingCheckOut
		{
			get { return mInitiatingCheckOut; }
			set { mInitiatingCheckOut = value; }
		}

		/// <summary>
		/// Clones the table, and redraws the grid. This has the effect of reapplying any filtering/sorting on the table,
		/// ensuring that it displays the up to date contents of the table.
		/// </summary>
		/// <returns>True if it was able to redraw the table after forcing an update of the underlying table.</returns>
		protected bool ForceTableRedraw()
		{
			bool updated = false;
			if (AFValid(AFTable) && (DataTable != null))
			{
				try
				{
					updated = true;
					if (AFTable.Table != null)
						DataTable = AFTable.Table.Clone();
					RedrawDefineTable(true);
				}
				catch (Exception ex)
				{
					ex = ex;
				}
			}

			return updated;
		}

		/// <summary>Updates a table by doing a check out on the object and it's parent tables. Derived classes should call this method when a parent object may have been changed
		/// externally and there are cells in the control based on that parent object.  This method should always be called before any properties or collections are accessed
		/// via the Tag of the control.</summary>
		/// <returns> true if the object is dirty (checked out) and we should continue calling the UpdateTheRows() method, otherwise false. </returns>
		protected virtual bool DoATableCheckOut()
		{
			if (!AFValid(AFTable) || (DataTable == null))
				return false;

			bool checkedOut = false;
			bool errorOccurred = false;
			// Both locals start false, so a check-out that never runs leaves checkedOut false and
			// this returns true, the same as when a check-out succeeded. Only a check-out attempt
			// that returned false yields false.
			return OverrideTableCheckOut(ref checkedOut, ref errorOccurred) || !checkedOut;
		}

		/// <summary>Updates a table by doing a check out on the object and it's parent tables. Derived classes should call this method when a parent object may have been changed
		/// externally and there are cells in the control based on that parent object or when you need to return an error occurred notification.  This method should always be called before any properties or collections are accessed
		/// via the Tag of the control.</summary>
		/// <returns> true if the object is dirty (checked out) or an error occurred while checking out the object, otherwise false. </returns>
		protected virtual bool DoATableCheckOutOrError()
		{
			if (!AFValid(AFTable) || (DataTable == null))
				return false;

			bool checkedOut = false;
			bool errorOccurred = false;
			bool checkOutAttempted = OverrideTableCheckOut(ref checkedOut, ref errorOccurred);
			// The errorOccurred flag is not part of this result. A check-out error already makes
			// OverrideTableCheckOut return true, so errors are reported through checkOutAttempted.
			return checkOutAttempted || !checkedOut;
		}

		/// <summary>Updates a table by doing a check out on the object and it's parent tables. Derived classes should call this method when a parent object may have been changed
		/// externally and there are cells in the control based on that parent object or when you need to return an error occurred notification.  This method should always be called before any properties or collections are accessed
		/// via the Tag of the control.
		/// </summary>
		/// <param name="checkedOut">[out] Returns true if a check out was necessary and was done otherwise false. </param>
		/// <param name="errorOccurred">[out] Returns true if an error occurred while updating the object otherwise false. </param>
		/// <returns> true if the object was dirty (checked out) and we may need to redraw the rows otherwise false. </returns>
		protected virtual bool OverrideTableCheckOut(ref bool checkedOut, ref bool errorOccurred)
		{
			if (AFValid(AFTable) && (DataTable != null))
			{
				bool showMessage = false;
				// The previous InitiatingCheckOut value is saved and restored in finally, so
				// nested or re-entrant check-outs do not clear the flag early for an outer caller.
				bool previousInitiatingCheckOut = InitiatingCheckOut;
				try
				{
					InitiatingCheckOut = true;
					showMessage = true;
					bool checkOutSuccessful = AFHelper.CheckOut(AFTable);
					// checkedOut is set only after CheckOut returns without throwing. An exception
					// leaves it false, and errorOccurred is never set here either; the caller sees
					// only the true return.
					checkedOut = true;
					if (checkOutSuccessful)
					{
						// After a successful check-out the object's contents may have been
						// reloaded, so the open edit is cancelled and the table is cloned and
						// redrawn before callers touch row tags again.
						ShowEditCancelDueToCheckOut();
						CancelTheEdit(false);
						ForceTableRedraw();
						return true;
					}
				}
				catch (Exception ex)
				{
					// showMessage is already true by the time CheckOut runs, so any exception from
					// the check-out is always displayed.
					DisplayCheckoutError(ex, showMessage);
					CancelTheEdit(false);
					return true;
				}
				finally
				{
					InitiatingCheckOut = previousInitiatingCheckOut;
				}
			}
			return false;
		}
		#endregion
		#region CheckOut/OverrideCheckOut/DoACheckOut/DoACheckOutOrError

		/// <summary>Updates a object by doing a check out on the object.</summary>
		/// <param name="sender">checking it out due to a delete or add from the context menu, or due to an edit, if it was set to false and the control was deleted as a result of the operation the object will be dirty but not checked out.</param>
		/// <returns> true if the object was dirty (checked out) and we should continue calling the UpdateTheRows() method, otherwise false. </returns>
		/// <remarks>This function needs to no longer use the DataTable since AFList objects can retain their Tag instead of a table row's Tag.</remarks>
		protected virtual bool DoACheckOut(object sender)
		{
			bool checkedOut = false;
			bool errorOccurred = false;
			OverrideCheckOut(sender, ref checkedOut, ref errorOccurred);
			return checkedOut;
		}

		/// <summary>Updates a object by doing a check out on the object.</summary>
		/// <param name="sender">checking it out due to a delete or add from the context menu, or due to an edit, if it was set to false and the control was deleted as a result of the operation the object will be dirty but not checked out.</param>
		/// <returns> true if the object was dirty (checked out) or an error occurred while checking out the object, otherwise false. </returns>
		/// <remarks>This function needs to no longer use the DataTable since AFList objects can retain their Tag instead of a table row's Tag.</remarks>
		protected virtual bool DoACheckOutOrError(object sender)
		{
			bool checkedOut = false;
			bool errorOccurred = false;
			OverrideCheckOut(sender, ref checkedOut, ref errorOccurred);
			return (checkedOut || errorOccurred);
		}

		/// <summary>Updates a object by doing a check out on the object.
		/// </summary>
		/// <param name="sender">checking it out due to a delete or add from the context menu, or due to an edit, if it was set to false and the control was deleted as a result of the operation the object will be dirty but not checked out.</param>
		/// <param name="checkedOut">[out] Returns true if a check out was necessary and was done otherwise false. </param>
		/// <param name="errorOccurred">[out] Returns true if an error occurred while updating the object otherwise false. </param>
		/// <returns> true if the object was dirty (checked out) and we may need to redraw the rows otherwise false. </returns>
		/// <remarks>This function needs to no longer use the DataTable since AFList objects can retain their Tag instead of a table row's Tag.</remarks>
		protected virtual bool OverrideCheckOut(object sender, ref bool checkedOut, ref bool errorOccurred)
		// TFS285813 - added sender ////TFS#62754 - if check out failed should set flag via errorOccurred passed by ref
		{
			bool updated = false;

			// Both the control cursor and the cell editor cursor are restored in the outer
			// finally, including on the early returns inside the try block.
			Cursor previousCursor = this.Cursor;

			// TFS#72769 - moved Selections Not null block to be in the most general position in the function method that covers all tables
			if (CurrentSelection != null)
			{
				// TFS#84655
				Cursor previousCellCursor = Cursors.Default;
				bool checkOutAttempted = false;
				try
				{
					// TFS#288643 - since check out can take a while give some indication the client is busy
					this.Cursor = Cursors.WaitCursor;
					if (CellControl != null)
					{
						previousCellCursor = CellControl.Cursor;
						// The editor cursor is changed only if it was not already the wait cursor,
						// and the finally block uses the same test to decide whether to restore
						// it. A cursor that was already waiting therefore stays untouched.
						if (previousCellCursor != Cursors.WaitCursor)
							CellControl.Cursor = Cursors.WaitCursor;
					}

					SaveInitializingState(true);

					// When the grid is backed by a table, the whole table check-out path is used
					// and the row-level logic below is skipped. The finally block still restores
					// the cursors and the initializing state.
					if ((AFTable != null) && (DataTable != null))
					{
						// TFS#72769 - override check out moved to method that covers all tables
						return OverrideTableCheckOut(ref checkedOut, ref errorOccurred);
					}

					// handle display digits checkout on parent (not part of column names)
					if ((AFListIdentity == AFIdentity.Attributes) ||
						(AFListIdentity == AFIdentity.AttributeList) ||
						DisplayTheAttributeValueColumns)
					{
						if (ValidColumn(CurrentSelection.ColumnIndex))
						{
							AFGridViewColumn agcol = Columns[CurrentSelection.ColumnIndex];
							if (agcol != null)
							{
								if (String.Equals(FindColumnString(GridViewColumnNameIDs.Value), agcol.Name, StringComparison.InvariantCulture) ||     // TFS#329109 use invariant culture
									IsElementAttributeValue(agcol.HeaderText))	// TFS#430063
								{
									// update/checkout attribute if editing the value - or if in Delta Weight template (an APC configuration value handle checkout of it like a config)
									AFAttribute attr = CurrentSelection.Tag as AFAttribute;
									// A value cell whose tag is not a configuration attribute
									// reports true without any check-out. Value edits do not dirty
									// the owning object, and configuration items fall through and
									// are checked out like other configuration data.
									if (attr == null || !attr.IsConfigurationItem)   // TFS#301706
										return true;
								}
							}
						}
					}

					// iterate the selection and check out the correct row
					IGridCellBase previousSelection = CurrentSelection;
					int rowIndex = CurrentSelection.RowIndex;
					if (!(ValidRow(rowIndex)))
						return false;

					AFGridViewRow row = Rows[rowIndex];

					// make sure we have a row and a tag
					if ((row != null) && (row.Tag != null))
					{
						bool bErrorOccurred = false;
						bool bCheckOutSuccessful = false;
						IGridControl existingControl = CellControl as IGridControl;

						// TFS#417962
						bool preSavedEditingState = existingControl != null ? existingControl.Editing : false;
						// checkOutObject can be replaced by the collection parent below. It is
						// also the key used to find the row again after the check-out, because a
						// reload can rebuild rows.
						object checkOutObject = row.Tag;
						try
						{
							SaveInitializingState(true);
							// A row already checked out to this user needs no check-out and no
							// redraw, so false is returned. The finally block still restores the
							// state.
							if (AFHelper.IsCheckedOutToMe(row.Tag))
							{
								return false;
							}
							if (CollectionParent is AFAnalysis)
							{   // TFS#90707 - don't check out the analysis e.g. this is an enum page with tag set to the selected db object
								checkOutObject = CollectionParent;
							}

							// TFS#110198
							// if the tag defines a dirty-able object, mark it dirty which handles the checkout,
							// and do an update the row
							IgnoreClearOfControl = CellControlPresent;
							IAFTransactable transactable = checkOutObject as IAFTransactable;
							if (transactable != null)
							{
								// Dirty or already checked-out objects are skipped, so a second
								// edit on the same object does not check it out again.
								if (!transactable.IsDirty)
								{
									if (!AFHelper.IsCheckedOut(transactable))
									{
										checkOutAttempted = true;
										bCheckOutSuccessful = AFHelper.CheckOut(transactable);
										checkedOut = true;
										if (bCheckOutSuccessful)
										{
											if (existingControl != null && existingControl.Editing)
											{
												if (CellControl != null)
													CellControl.Visible = false;
												// The editor is hidden and taken out of editing
												// before the row is refreshed, because UpdateTheRow
												// can replace the cells the editor points at.
												existingControl.SetEditing(false);
											}
											updated = UpdateTheRow(rowIndex);
										}
									}
								}
							}
							else if (AFValid(AFList))
							{
								// If the tag does not define a dirty-able object, check out the list's transactable parent and redraw everything
								transactable = AFList.Parent as IAFTransactable;
								if (transactable == null)
									transactable = AFHelper.GetOwningObject(checkOutObject) as IAFTransactable;
								if (transactable != null)
								{
									if (!transactable.IsDirty)
									{
										if (!AFHelper.IsCheckedOut(transactable))
										{
											checkOutAttempted = true;
											bCheckOutSuccessful = AFHelper.CheckOut(AFList.Parent);	// TFS#110198
											checkedOut = true;
											if (bCheckOutSuccessful)
											{
												if (existingControl != null && existingControl.Editing)
												{
													existingControl.SetEditing(false);
												}
												if (CellControl != null)
													CellControl.Visible = false;
												updated = true;
												// A list parent check-out can change any row, so the
												// full contents are redrawn rather than a single
												// row.
												HandleRedrawContents(true);	// TFS#110198 - redraws the full table
											}
										}
									}
								}
							}
						}
						catch (Exception ex)
						{
							// checkOutAttempted tells DisplayCheckoutError whether the failure
							// came from an actual check-out call or from the work done before it.
							DisplayCheckoutError(ex, checkOutAttempted);
							errorOccurred = true;
							bErrorOccurred = true;
							updated = true;
						}
						finally
						{
							RestoreInitializingState();
							IgnoreClearOfControl = false;
						}

						// TFS#365962 - don't restore the control if it has become null (checkout deleted a row) and an error occurred - it's null and setting focus on the template table name edit box threw
						// TFS#403342 - don't restore the control if it has become null due to a check out error or deletion
						if (bCheckOutSuccessful && existingControl != null && previousSelection != null && !bErrorOccurred)
						{
							SelectionChanged = false;
							// The flag is set first as a default. It is cleared only when the row
							// and editor are restored, so a row that vanished during the check-out
							// falls into the cancel path below.
							bErrorOccurred = true; // don't restore the cell control
							// Rows may have been rebuilt or filtered away by the check-out, so the
							// row is found again by its tag rather than reusing the old index.
							row = FindTheTagRow(checkOutObject);
							if (row != null && row.Cells != null)
							{
								EnsureRowVisible(row.RowIndex);
								if (existingControl != null)
								{
									// The column index comes from the selection saved before the
									// check-out, which assumes the column layout did not change
									// during the redraw.
									existingControl.Cell = row.Cells[previousSelection.ColumnIndex]; // TFS#278173
									SetCurrentSelectionWithCommittingChanges(existingControl.Cell);
									existingControl.SetEditing(preSavedEditingState);
									CellControl = existingControl as Control;
									if (CellControl != null)
										CellControl.Visible = true;
									bErrorOccurred = false; // restore the cell control
									// The editor is repositioned only after the selection and
									// editing state are set, so its size matches the rebuilt cell.
									UpdateControlPositionAndSize(true, true);	// TFS#403342 - Need to do this to get all of the afvaluecell size/position right which is needed to support editing of cells
								}
							}
						}
						if (bErrorOccurred)	// secretly or explicitly deleted when checked out
						{
							// TFS#55617 - the caller handles the exception by calling CancelTheEdit or Show in dialog's is not considered an error since checkout has deleted a row
							//      and could be considered a desired effect since those rows may no longer pass the filter/sort criteria.
							if (!errorOccurred && row == null)
							{
								DisplayErrorMessage(Caption, Resources.ERR_CheckOutCausedRowDeletion);
							}
							CancelTheEdit(false);
						}
					}
				}
				catch (Exception ex)
				{
					ex = ex;
					// An unexpected failure is reported only through errorOccurred. updated keeps
					// whatever value it had when the exception was thrown.
					errorOccurred = true;
				}
				finally
				{
					RestoreInitializingState();
					if (CellControl != null && previousCellCursor != Cursors.WaitCursor)
						CellControl.Cursor = previousCellCursor;
					this.Cursor = previousCursor;
				}
			}

			return updated;
		}

		/// <summary>Updates a object by doing a check out on the object.</summary>
		/// <param name="sender">checking it out due to a delete or add from the context menu, or due to an edit, if it was set to false and the control was deleted as a result of the operation the object will be dirty but not checked out.</param>
		/// <returns> true if anything basically showed the object was dirty (checked out) and we should continue calling the UpdateTheRows() method, otherwise false. </returns>
		[EditorBrowsable(EditorBrowsableState.Never)]
		protected override bool OverrideCheckOutTheObject(object sender)
		{
			bool updated = false;
			// A check-out happens only while an editor is present and a cell is selected.
			// Otherwise false is returned and nothing is checked out.
			if ((CellControl != null) && (CurrentSelection != null))
			{
				bool checkedOut = false;
				bool errorOccurred = false;
				updated = OverrideCheckOut(sender, ref checkedOut, ref errorOccurred);
			}
			return updated;
		}
		/// <summary>
		/// Returns true if the grid control is in command of event generation, PI Server, AF Server, AF Files, etc.
		/// </summary>
		protected bool BleedingOffEvents
		{
			get { return mBleedingOffEvents; }
			set { mBleedingOffEvents = value; }
		}

		// TFS#186052
		/// <summary>
		/// Returns true if the cell(s), row(s) and/or control can be updated, and false otherwise
		/// </summary>
		private bool ControlUpdated
		{
			get { return mControlUpdated; }
			set
			{
				// Don't do this too often because the
				// logic causes healpers to refresh the grid
				// and basically ping pongs in auto refresh race condition.
					mControlUpdated = value;
				// TFS#186118
					if (value)
						SetPostProcessEvent();
			}
		}
		/// <summary>
		/// Returns true if the tag is not derived from AFAttribute, null, Found in the IAFStatusHolder holder, or the status is Good
		/// </summary>
		/// <param name="tag"></param>
		/// <returns>True the tag is not derived from AFAttribute, null, Found in the IAFStatusHolder holder, or the status is Good, otherwise false</returns>
		protected bool IsGoodQuality(object tag)
		{
			// An AFResult is judged by its attribute. Any tag that is not an attribute, including
			// null, counts as good quality.
			AFResult afResult = tag as AFResult;
			if (afResult != null)
				tag = afResult.Attribute;

			AFAttribute attribute = tag as AFAttribute;
			if (attribute != null)
			{
				AFValue afValue = GetAFValue(attribute);
				// An attribute with no obtainable value is treated as bad quality.
				return (afValue != null && afValue.IsGood);
			}

			return true;
		} 
		#endregion
		internal void AutomationUpdateGridControl(AFGridViewCell cell, bool bSameSelection, bool bForceDisplay, bool bEditingFlag)
		{
			try
			{
				// Invoke needs a window handle, so automation calls made before the handle exists
				// are dropped.
				if (!this.IsHandleCreated)
					return;

				// TFS#337537 - because this is invoked from the PIUIGrid class...
				this.Invoke(new MethodInvoker(() =>
					{
						UpdateGridControl(cell, bSameSelection, bForceDisplay, bEditingFlag);
					}
				));
			}
			catch (Exception ex)
			{
				ex = ex;
			}
		}
		/// <summary>
		/// Handles the ValueChanged event of the mGridControl
		/// </summary>
		protected void UpdateGridControl(
			AFGridViewCell cell,
			bool bSameSelection,
			bool bForceDisplay,
			bool bEditingFlag)
		{
			bool readOnly = ReadOnly;
			bool bFileOrAttrOrElementValue = false;
			bool arrayValue = false;
			bool allowWrite = false;
			AFValue afValue = null;
			int digits = 0;
			string uom = string.Empty;
			if (cell != null && (cell.IsAttributeValue))
			{
				try
				{
					AFAttribute attribute = cell.Tag as AFAttribute;
					if (attribute != null)
					{
						// These values are read before the read-only check below, because a
						// writable, array or element-reference value overrides the grid's ReadOnly
						// setting.
						allowWrite = PropertyPage.AFAttributesPage.CanWriteTheData(attribute); // TFS#116631 - e.g. Notification Contact StatusAttr attribute will be readonly under setting ReadTheDataOnly
						bFileOrAttrOrElementValue = IsFileOrAttributeOrElementValue(cell);
						arrayValue = AFType.IsArrayType(cell.Value); // TFS#68540 - add support for Array types to support event frame attr vals
						afValue = attribute.GetValue();
						digits = attribute.DisplayDigits;
						if (attribute.DefaultUOM != null)
						{
							uom = attribute.DefaultUOM.Abbreviation;
						}
					}
				}
				catch (Exception ex)
				{
					ex = ex;
				}
			}
			else if (cell != null && cell.Tag is AFAttributeTemplate)
			{
				AFAttributeTemplate attributeTemplate = cell.Tag as AFAttributeTemplate;
				// Template values are shown in the template's default unit.
				afValue = new AFValue(attributeTemplate.GetValue(attributeTemplate.DefaultUOM));
				digits = attributeTemplate.DisplayDigits;
				if (attributeTemplate.DefaultUOM != null)
				{
					uom = attributeTemplate.DefaultUOM.Abbreviation;
				}
			}
			if ((readOnly && (allowWrite || bFileOrAttrOrElementValue || arrayValue)))	// TFS#116631
				readOnly = false;	// allow editiing and setting of value e.g. notification contact template 
			// The method returns early while a check-out keeps the control (IgnoreClearOfControl)
			// or while events are draining (BleedingOffEvents). This prevents the re-entry loop
			// between the two.
			if ((readOnly) || (IgnoreClearOfControl) || (BleedingOffEvents))
				return;	// TFS#186118
			// IgnoreClearOfControl - TFS#185222

			try
			{
				SaveInitializingState(true);
				// This is recorded before any clearing. A null control here lets a newly chosen
				// editor be set up even when the same cell is selected again.
				bool bControlNull = (CellControl == null);

				if (CellControlPresent && !bSameSelection)
					ClearControl();
				if (cell == null)
				{
					return;
				}

				if (!IsVisible(cell))
					return;

				bool bForceCellControlRedraw = false;
				if (AFGridViewRow.CellIsOverriden(cell))
				{
					return;
				}

				GridControlType gridControlType = cell.GridControlType;
				switch (gridControlType)
				{
					case GridControlType.Date:
						if (IsDateTime(cell.Value))
						{
							CellControl = afDateTimePicker;
							afDateTimePicker.ReadOnly = false;  // TFS#227359
						}
						break;

					case GridControlType.ValueTyped:
						bool immediateEdit = IsImmediateEdit(cell.Value);		// Avoid valuetyped cell rename gesture problems
						// Value-typed cells get an editor only when one is forced, the value is
						// edited in place, or the cell has a value editor. Otherwise the cell
						// keeps its normal rename gesture.
						if (bForceDisplay || immediateEdit || cell.HasValueEditor)
						{
							CellControl = afValueTypedCell;
							bForceCellControlRedraw = arrayValue;
							if (!bForceCellControlRedraw)
								bForceCellControlRedraw = bFileOrAttrOrElementValue;
							afValueTypedCell.ReadOnly = false;  // TFS#227359
						}
						break;

					case GridControlType.ElementFind:
						CellControl = afElementFindCtrl;
						afElementFindCtrl.Enabled = true;
						afElementFindCtrl.Database = this.AFDatabase; // used to set the navigator if specified
						break;

					case GridControlType.ComboBox:
						// A read-only cell in trait view gets no combo box. In trait view the
						// attribute column uses an editable drop-down whose choices are built from
						// the trait in the Apply column of the same row.
						if (!DisplayingTraits || !cell.ReadOnly)
						{ // allow only text entry if it's readonly and we're displaying traits
							CellControl = afComboBoxCtrl;
							afComboBoxCtrl.Enabled = true;
							if (DisplayingTraits && cell.OwningColumn.ColumnID == GridViewColumnNameIDs.AFAttribute)
							{
								afComboBoxCtrl.Visible = true;
								afComboBoxCtrl.DropDownStyle = ComboBoxStyle.DropDown;
								cell.OwningColumn.Choices = TraitAFAttributeChoices(cell.OwningRow.Cells[FindColumnIndex(GridViewColumnNameIDs.Apply)].Tag as AFAttributeTrait);
							}
							else
							{
								afComboBoxCtrl.DropDownStyle = ComboBoxStyle.DropDownList;
							}
						}
						break;

					case GridControlType.TextWithDialogButton:
						CellControl = afTextButtonCtrl;
						afTextButtonCtrl.ReadOnly = false;  // TFS#227359
						afTextButtonCtrl.TextReadOnly = DialogTextReadOnly; // TFS#237459
						break;

					case GridControlType.CategoriesDialogButton:
						CellControl = afCategories;
						afCategories.ReadOnly = false;  // TFS#227359
						SetCategoriesIdentity();
						break;

					case GridControlType.ElementTypeDialogButton:
						CellControl = afElementTypeCtrl;
						afElementTypeCtrl.ReadOnly = false;  // TFS#227359
						break;

					case GridControlType.Text:
						if (bForceDisplay)
						{
							CellControl = afValueCell;
							afValueCell.UseTodayForDefaultTime = UseTodayForDefaultTime();
							afValueCell.ReadOnly = false;  // TFS#227359
						}
						break;

					case GridControlType.NumericUpDown:
						CellControl = afNumericUpDown;
						afNumericUpDown.ReadOnly = false;  // TFS#227359
						break;

					case GridControlType.UOMDropDown:
						FillUOMCombo();
						CellControl = afUOMDropDown;
						afUOMDropDown.Enabled = true;
						break;

					case GridControlType.TypesDropDown:
						AFTypesDropDown typesDropDown = afTypesDropDown;
						AFAttribute attr = cell.Tag as AFAttribute;
						// Attributes and templates with the Reason trait are limited to the
						// drop-down that offers only enumeration types.
						if (attr != null && attr.Trait == AFAttributeTrait.Reason)
						{
							typesDropDown = afEnumOnlyTypesDropDown;
						}
						else
						{
							AFAttributeTemplate attributeTemplate = cell.Tag as AFAttributeTemplate;
							if (attributeTemplate != null && attributeTemplate.Trait == AFAttributeTrait.Reason)
							{
								typesDropDown = afEnumOnlyTypesDropDown;
							}
						}
						CellControl = typesDropDown;
						typesDropDown.Enabled = true;
						break;

					case GridControlType.AFCheckBox:
						CellControl = afCheckBox;
						afCheckBox.Enabled = true;
						break;
				}

				// TFS#97720 - not removed (with fix for TFS#232357) == this is required to get Schedule's read-only column defect fixed
				if (cell.ReadOnly && !bForceCellControlRedraw && !(cell.Value is DataTable))  // TFS#250140
				{
					CellControl = null;
					return;
				}

				if (CellControlPresent && (!bSameSelection || // TFS#335535 - Number cell wasn't clearing to refresh the tag value when no longer needed, because an edit box was already present fix prevents the check for bSameselection from returning early, uncovers a deadly embrace condition, fixed with BleedOff Event check in UpdateGridControl
					 bControlNull))	// fix for TFS#78833 - this condition occurs if the mouse enters the control during an
				// automation sequence.
				{
					bool bPreviousBleedingOffEvents = BleedingOffEvents;
					try
					{
						BleedingOffEvents = true;
						// TFS#186052 - If the control updated rows it posts an event to revisit the grid control once those updates are
						//   complete, handle them now to make sure the mCell calculated from the index in auto further down 
						//   is the current ITSELF and not an older object that has now been deleted and replaced
						BleedOffPendingEvents();
					}
					finally
					{
						BleedingOffEvents = bPreviousBleedingOffEvents;
					}

					// reset focus to the actual grid/cell not the admask or anything else just before setting
					//   the control focus to it (TFS#84117).
					if (ContainsFocus)
						SetFocusHere();

					IGridControl gridControl = CellControl as IGridControl;
					if (gridControl != null)
					{
						AFIdentity identity = AFListIdentity;
						gridControl.UseAFTime = cell.UseAFTime;
						gridControl.ConvertBetweenLocalAndUniversalTime = cell.ConvertBetweenLocalAndUniversalTime;

						SetValueTypeOnControl(cell, gridControl);

						// set the cell early for the setvaluetypeoncontrol cast in cell manager to work
						gridControl.Cell = cell;
						if (cell.GridControlType == GridControlType.ComboBox)
						{                                                         // TFS#200132
							AFGridViewColumn ncol = Columns[cell.ColumnIndex];
							// The column is read here before the null check on the next lines.
							afComboBoxCtrl.Sorted = ncol.ComboBoxSorted;

							// Choices is now also set on the Column so it gets applied to future created cells
							if (ncol != null)
								gridControl.InitializeObject(ncol.Choices);

							// set to selected object after the items (Choices) are specified so that
							//  object is found and selected and the display is set correctly
							gridControl.InitializeObject(cell.Value);

							// TFS#341318
							if (DisplayingTraits && ncol.ColumnID == GridViewColumnNameIDs.AFAttribute)
							{
								afComboBoxCtrl.Text = cell.Value.ToString();
							}

						}
						else if (cell.GridControlType == GridControlType.CategoriesDialogButton)
						{
							// TFS#83256 - Categories showing in wrong parent identities - was using the attribte's parent's identities because cell parent passed into AFCategoryListDlg constructor
							//  used (AFListIdentity) identity to cast the the parent. We've changed the afcategoriescell to get the identity from its AFCategoryCell base.
							// check to see if the categories are checked out before allowing the Categories to be displayed, especially since this returns cached values
							// Newly created objects do not have a checked out categories list
							if (CategoriesListDlg.GetDatabaseCategories(cell.Tag, AFIdentity.Unknown, false) != null)
							{
								string sCategories = CategoriesListDlg.GetCategoriesString(cell.Tag);
								afCategories.EditedObjectString = sCategories;
								afCategories.CategoryItemsIntersection = sCategories;    // TFS#170432
								afCategories.AFObject = cell.Tag;
							}
						}
						else if (cell.GridControlType == GridControlType.ElementTypeDialogButton)
						{
							afElementTypeCtrl.AFPort = GetRowTag(cell.RowIndex) as AFPort;
							afElementTypeCtrl.AFElementType = (AFElementType)cell.Tag;
						}
						else if (cell.GridControlType == GridControlType.UOMDropDown)
						{
							afUOMDropDown.AFSelection = cell.Value;
						}
						else if (cell.GridControlType == GridControlType.TypesDropDown)
						{
							AFTypesDropDown typesDropDown = CellControl as AFTypesDropDown;
							if (typesDropDown == null)
								typesDropDown = afTypesDropDown;
							if (typesDropDown != null)
							{
								AFType objAFType = cell.Value as AFType;
								bool useCellValue = true;
								if (objAFType != null)
								{
									// If a type is missing from the list and is not an object
									// type, it is added as a temporary entry and selected, so the
									// editor matches the value's actual type.
									if (typesDropDown.FindStringExact(cell.Value.ToString()) < 0 && !objAFType.IsAnObjectType)
									{
										// TFS#324263 - AFValueTypedCell is failing when the items in it's combobox do not reflect
										//             the type of the AFValue that it hold e.g. a variant
										typesDropDown.AddTemporaryType(objAFType);
										typesDropDown.AFSelection = objAFType;
										useCellValue = false;
									}
								}
								if (useCellValue)
									typesDropDown.AFSelection = cell.Value;
							}
						}
						else if (cell.GridControlType == GridControlType.AFCheckBox)
						{
							if (bSameSelection)
							{
								// Clicking an already selected check box cell toggles it. A new
								// selection only shows the stored value, and mChangingCells marks
								// the change as display only.
								afCheckBox.Checked = !((bool)cell.Value);    // toggle it
							}
							else
							{
								mChangingCells = true;
								afCheckBox.Checked = (bool)cell.Value;    // render it correctly
								mChangingCells = false;
							}
						}
							// Keep this with the using value editor controls set last
							// handle the includes the AFGridViewCellManager (e.g. todate(tag) would return an afvaluetypedcell if one of our cells)
						else if (CellControl is AFValueTypedCell)
						{
							afValueTypedCell.ClearControl(false);
							afValueTypedCell.UseTodayForDefaultTime = UseTodayForDefaultTime();       // PE TFS#40086
							afValueTypedCell.AFType = new AFType(null);
							afValueTypedCell.TypeButtonVisible = GetAFType(cell).IsVariant || DisplayingExtendedProperties;
							afValueTypedCell.ReadOnly = cell.ReadOnly;
							// TFS#320108 - allow the schedule template to be cleared using the  value typed cell's value editor
							afValueTypedCell.HasValueEditor = cell.HasValueEditor;
							afValueTypedCell.ValueEditorTag = cell;
							if (cell.Value != null || AFType.IsObjectType(cell.UnderlyingArrayType))
							{
								bool enumIsSelected = cell.Value is AFEnumerationValue;
								AFType afType = GetAFType(cell);
								object objVal = cell.Value;
								// For bad-quality values a non-null default of the attribute's
								// type is shown, so that the right type editor still appears. For
								// cells with a value editor, the error message or the text of the
								// value is shown instead.
								if (!IsGoodQuality(cell.Tag))
								{
									object objInitialValue = null;
									// TFS#240583
									if (!cell.HasValueEditor || objVal == null)
									{
										try
										{  // get a default value that is not null, and don't 
											//   call setvalue (on cell type control) -- (needed to show the appropriate type editor e.g. colorpicker)
											if (afType != null)
												objInitialValue = AFType.GetDefaultObject(afType.VarType);

											if (objInitialValue == null &&
												afType.OriginalObject is AFEnumerationSet)
											{
												objInitialValue = afType.OriginalObject;
												// TFS#324505
											}
										}
										catch
										{
											// a default value was not available continue - we'll initialize with the control's type 
											//   which won't show an editor
										}
									}
									else if (objVal != null)
									{
										if (objVal is Exception)
										{
											objInitialValue = ((Exception)objVal).Message;
										}
										else
										{
											objInitialValue = objVal.ToString();
										}
									}

									// TFS#119547 - writing a value now changes the color of the selection, setting to the string value is doubling up on the assignment to the cell's value
									if (objInitialValue != null)
									{
										gridControl.InitializeObject(objInitialValue);
									}
									else if (!afType.IsEnumerationValue)
									{
										// initialize the control as the afType, so it's not left 
										//   over from the previous selection - TFS#105427
										gridControl.InitializeObject(afType);
									}
								}
								else
								{
									// TFS#157379
									bool bUseDisplayValue =
										UserSettings.UseDisplayDigits &&
										afValue != null &&
										!enumIsSelected &&
										AllowDisplayDigits(afType);
									if (bUseDisplayValue)
									{
										// The unit is added with a leading space only when there
										// is one. For example, 12.5 with unit "m" becomes "12.5
										// m", and an empty unit adds nothing.
										string suom = string.IsNullOrEmpty(uom) ? uom : " " + uom;
										if (!bEditingFlag)
										{
											// When the cell is not being edited it shows the value
											// rounded to the display digits. While editing it
											// shows the raw value, so no precision is lost.
											gridControl.InitializeObject(afValue.DisplayValue(digits, null, true));
										}
										else
										{
											gridControl.InitializeObject(afValue.Value + suom);
										}
									}
									else
									{
										// TFS#235905 - reset DisplayDigits on AFValueTyped cell
										if (gridControl is AFValueTypedCell)
										{
											if (UserSettings.UseDisplayDigits && afType.IsArray)
											{
												(gridControl as AFValueTypedCell).DisplayDigits = digits;
											}
										}

										// TFS#37372
										gridControl.InitializeObject(objVal);
									}
								}
							}
							else
							{
								//TFS#387148
								if (cell.HasValueEditor && cell.UnderlyingArrayType == typeof(DBNull) && GetAFType(cell).IsVariant)
									gridControl.InitializeObject(null);
								else
									gridControl.InitializeObject(cell.UnderlyingArrayType);	// nothing in value or underlyingarraytype - possibly a system attribute or an element's name (set to "")
							}
						}
						else if (cell.Value != null || AFType.IsObjectType(cell.UnderlyingArrayType))
						{                  
							// don't prep the control if nothing is selected
							object objVal = cell.Value;
							gridControl.InitializeObject(objVal);
						}
						else
						{
							gridControl.InitializeObject(cell.UnderlyingArrayType); // TFS#74736
						}
						gridControl.SetEditing(bEditingFlag);	// TFS#74912
					}
					// This triggers a post-process redraw. The table must be refreshed when the
					// editor closes.
					ControlUpdated = true;    // TFS#240750 - Need this to enforce redraw of the table - happens on closing the editor
				}
				// end - TFS#46261 
			}
			catch (Exception ex)
			{
				ex = ex;
			}
			finally
			{
				// This runs in finally, so the visualizer cue matches the current cell even when
				// an early return skipped the editor setup.
				CheckDisplayTextVisualizerCue(cell);	// add a visualizer cue to the editor if the cell's underlying type is a string - TFS#365915, TFS##374014
				RestoreInitializingState();
			}
		}

		/// <summary>Returns a list of acessible AFAttributes based on the specified AFTrait object if the AFObject (AFElement or AFElementTemplate) is valid, otherwise null.</summary>
		/// <param name="trait">Target trait. </param>
		/// <returns>Returns a list of acessible AFAttributes based on the specified AFTrait object if the AFObject (AFElement or AFElementTemplate) is valid, otherwise null.</returns>
		private ArrayList TraitAFAttributeChoices(AFAttributeTrait trait)
		{
			if (!DisplayingTraits)
				return null;

			ArrayList list = new ArrayList();
			IAFAttribute ownerAsAttrIface = this.AFListOwningObject as IAFAttribute;
			// For a Forecast trait, only attributes with no trait are offered. For other traits,
			// attributes that already carry the same trait are offered as well.
			bool isForecastTrait = trait == AFAttributeTrait.Forecast;
			if (ownerAsAttrIface != null)
			{
				foreach (IAFAttribute attr in ownerAsAttrIface.Attributes)
				{
					string errorMessage;
					if (AFAttributeTrait.ValidateTrait(trait, attr, out errorMessage))
					{
						if (attr.Trait == null)
							list.Add(attr);
						else if (!isForecastTrait && attr.Trait == trait)
							list.Add(attr);
					}
				}
			}
			else
			{
				AFBaseElement baseElement = this.AFObject as AFBaseElement;
				AFElementTemplate elementTemplate = this.AFObject as AFElementTemplate;
				if (baseElement != null)
				{
					AFTraitChildAttributeChoices(trait, baseElement, baseElement.Attributes, ref list);
				}
				else if (elementTemplate != null)
				{
					AFTraitChildAttributeChoices(trait, elementTemplate, elementTemplate.AttributeTemplates, ref list);
				}
			}
			// TFS#376251 included non-trait selection to account for the current trait set to none. TFS#376104 
			// issue of not including a selection in the list of attributes
			if (mInitialTraitAttributes != null && mInitialTraitAttributes.Count > 0)
			{
				// TFS#317352 - If an AF object is deeply nested (e.g. the load cell 2 element one level from the PV Index Config)
				//              all the intervening elements to the root element would need to be checked to correct this problem
				//              so it's not done. The class level attribute in this method, mInitialTraitAttributes, will always
				//              be good, and complete. When the List is finished loading and another selection is made this 
				//              complete list is long replaced. The lists are additive only. 
				//              For de/Re-ascending, the mytrait list might be shorter because the Class level mInitialTraitAttributes
				//              was set when the list was first displayed, that could cause problems. We check for that now
				if (mInitialTraitAttributes.Count != mInitialTraitAttributesTraits.Count)
					return list;
				for (int i = 0; i < mInitialTraitAttributes.Count; i++)
				{
					IAFAttribute attr = mInitialTraitAttributes[i];
					// The stored initial attributes are added as paths relative to their element
					// or template, so the trait's current attribute stays selectable even after it
					// is no longer listed.
					if (mInitialTraitAttributesTraits[i] == trait && !list.Contains(attr))
					{
						AFAttribute afattr = attr as AFAttribute;
						AFAttributeTemplate afattrt = attr as AFAttributeTemplate;
						if (afattr != null)
						{
							list.Add(((AFObject)afattr).GetPath(afattr.Element));
						}
						if (afattrt != null)
						{
							list.Add(((AFObject)afattrt).GetPath(afattrt.ElementTemplate));
						}
					}
				}
			}

			return list;
		}
		/// <summary>Build a list of accessible AFAttributes.</summary>
		/// <param name="trait">Target trait. </param>
		/// <param name="owner">Owner of the attr coll. </param>
		/// <param name="attrColl">The attribute collection. </param>
		/// <param name="list">The list. </param>
		private void AFTraitChildAttributeChoices(AFAttributeTrait trait, AFBaseElement owner, IAFNamedCollection<IAFAttribute> attrColl, ref ArrayList list)
		{
			if (attrColl != null)
			{
				foreach (AFAttribute attr in attrColl)
				{
					if (attr == null)
						continue;
					// Parent attributes are offered only if the trait allows child attributes.
					// Otherwise only their descendants are searched.
					if (!trait.AllowChildAttributes && attr.HasChildren)
					{
						AFTraitChildAttributeChoices(trait, owner, attr.Attributes, ref list);
					}
					else if (attr.Trait == null)
					{
						// Paths are relative to the owner element, and the children of an
						// attribute without a trait are also searched for candidates.
						list.Add(((AFObject)attr).GetPath(owner));
						if (attr.HasChildren)
						{
							AFTraitChildAttributeChoices(trait, owner, attr.Attributes, ref list);
						}
					}
				}
			}
		}
		/// <summary>Build a list of accessible AFAttributeTemplates.</summary>
		/// <param name="trait">Target trait. </param>
		/// <param name="owner">Owner of the attr coll. </param>
		/// <param name="attrColl">The attribute collection. </param>
		/// <param name="list">The list. </param>
		private void AFTraitChildAttributeChoices(AFAttributeTrait trait, AFElementTemplate owner, IAFNamedCollection<IAFAttribute> attrColl, ref ArrayList list)
		{
			if (attrColl != null)
			{
				foreach (AFAttributeTemplate attr in attrColl)
				{
					if (attr == null)
						continue;
					if (!trait.AllowChildAttributes && attr.HasChildren)
					{
						AFTraitChildAttributeChoices(trait, owner, attr.AttributeTemplates, ref list);
					}
					else if (attr.Trait == null)
					{
						list.Add(((AFObject)attr).GetPath(owner));
						if (attr.HasChildren)
						{
							AFTraitChildAttributeChoices(trait, owner, attr.AttributeTemplates, ref list);
						}
					}
				}
			}
		}
		/// <summary>
		/// Returns true if the list is either an AFAnalysisItem or an AFElement and the GridViewCell's value is either an AFElement or an AFAttribute, otherwise false. 
		/// </summary>
		/// <param name="cell">GridViewCell whose value will be tested</param>
		/// <returns>Returns true if the list is either an AFAnalysisItem or an AFElement and the value of the cell is either an AFElement or an AFAttribute, otherwise false.</returns>
		private bool IsFileOrAttributeOrElementValue(AFGridViewCell cell)
		{
			bool bValue = false;
			if (AFList != null)
			{
				if ((AFList.ItemIdentity == AFIdentity.Attribute || AFList.ItemIdentity == (AFIdentity)kiImageIndexElement))
				{
					// This is true only for analysis or element lists whose cell holds an element,
					// attribute or file reference. Such values stay editable in read-only grids.
					if (cell.Value is AFElement || cell.Value is AFAttribute || cell.Value is AFFile)  // TFS#434338
						bValue = true;
				}
			}
			return bValue;
		}

		/// <summary>
		/// Extends the cell manager derivatives. Add a visualizer cue to the control if the cell type is a string - but only if the data is not an array
		/// TFS#365915 - display of attribute value specification string values is not clear, Visualize (array context strings)/View Desc (enum context strings) are only available when the editor control has focus
		/// </summary>
		/// <param name="cell">A AFGridViewCell passed from the UpdateGridControl method.</param>
		private void CheckDisplayTextVisualizerCue(AFGridViewCell cell)
		{
			try
			{
				if (cell != null && AFType.IsStringType(cell.UnderlyingArrayType) && !AFType.IsArrayType(cell.Value))
				{
					afValueCell.DisplayTextVisualizerCue = true;
					afValueTypedCell.DisplayTextVisualizerCue = true;
				}
				else
				{
					// TFS#374014
					if (cell != null && DisplayingAnnotations &&
						(Columns[cell.ColumnIndex].ColumnID == GridViewColumnNameIDs.Comment ||
						Columns[cell.ColumnIndex].Name == FindColumnString(GridViewColumnNameIDs.Comment)))
					{
						afValueCell.DisplayTextVisualizerCue = true;
						afValueTypedCell.DisplayTextVisualizerCue = true;
					}
					else
					{
						afValueCell.DisplayTextVisualizerCue = false;
						afValueTypedCell.DisplayTextVisualizerCue = false;
					}
				}
			}
			catch (Exception ex)
			{
				ex = ex;
				// On any failure the cue is turned off on both editors, so a stale cue is never
				// left from the previous cell.
				afValueCell.DisplayTextVisualizerCue = false;
				afValueTypedCell.DisplayTextVisualizerCue = false;
			}
		}
		/// <summary>Returns true if the AFList is valid and the list the cell belongs to has an identity that should use today as a default time value; otherwise false.</summary>
		/// <returns>Returns true if the AFList is valid and the list the cell belongs to has an identity that should use today as a default time value; otherwise false.</returns>
		private bool UseTodayForDefaultTime()
		{
			// PE TFS#40102
			if (!AFValid(AFList))
				return false;

			return AFList.ItemIdentity == AFIdentity.Attribute ||
				AFList.ItemIdentity == (AFIdentity)kiImageIndexElement ||
				AFList.ItemIdentity == (AFIdentity)kiImageIndexEventFrameNoType ||
				AFList.ItemIdentity == (AFIdentity)kiImageIndexEventFrame;
		}

		protected void SelectRow(int index, bool selected)
		{
			if (!ValidRow(index))
				return;
			Rows[index].Selected = selected;
		}

		/// <summary>
		/// Gets or sets the value used to set the ReadOnly flag on a dialog button cell's text cell.	// TFS#237459
		/// </summary>
		protected bool DialogTextReadOnly
		{
			get { return mDialogTextReadOnly; }
			set { mDialogTextReadOnly = value; }
		}

		/// <summary>Returns the index'ed AFGridViewRow Tag if the AFGridViewRow is valid; otherwise returns null.</summary>
		/// <param name="index">Row index.</param>
		/// <returns>The row's Tag if valid; otherwise, null.</returns>
		/// <remarks>Copy of AFGridView.GetRowTag(), needed by the WPF control.</remarks>
		protected object GetRowTag(int index)
		{
			if (ValidRow(index))
			{
				AFGridViewRow row = Rows[index];
				if (row != null)
					return row.Tag;
			}
			return null;
		}
		/// <summary>
		/// Sets the value of the CurrentSelection property and selects the cell if it is selectable.
		/// </summary>
		/// <param name="value">An IGridCellBase containing the new value to assign to the CurrentSelection property.</param>
		protected void SetCurrentSelectionWithCommittingChanges(IGridCellBase value)
		{
			// The outline is removed only when the selection actually changes, so selecting the
			// same cell again keeps it selected.
			if (mCurrentSelection != value)
			{
				// Was the last object the same and not visible (TFS#110221)
				if (mCurrentSelection != null)
				{
					// we're done with mCurrentSelection => selection
					//   need to remove the selection outline
					mCurrentSelection.Selected = false;
				}
			}

			mCurrentSelection = value;
			if (mCurrentSelection != null)
			{
				if (CellBaseSelectable(mCurrentSelection))
					mCurrentSelection.Selected = true;
				// The row is highlighted even when the cell itself is not selectable.
				AddHighlightedRow(mCurrentSelection.RowIndex, true);
			}
			SaveSelectedItem(false);
		}

		internal void AutomationSetCurrentSelection(IGridCellBase cell)
		{
			try
			{
				if (!this.IsHandleCreated)
					return;

				// TFS#306980
				this.Invoke(new MethodInvoker(() =>
				{
					SetTheCurrentSelection(cell);
				}
				));
			}
			catch (Exception ex)
			{
				ex = ex;
			}
		}
		protected void SetTheCurrentSelection(IGridCellBase cell)
		{
			if (cell == null)
				return;
			CurrentSelection = cell;
			EnsureCellVisible(cell);
		}
	}
}
