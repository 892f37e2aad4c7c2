/*
 * Refreshes attribute value cells in existing grid rows, adds attribute, element and
 * analysis-result rows, commits an edited cell back to its attribute, and lays out result grids
 * grouped by category. Refresh paths turn an attribute's path name into a value column through
 * FindAttributeValueColumn and then write that column with UpdateAttributeValue. Element refresh
 * walks the attribute tree, records every column it touched and disables the rest. Result display
 * clears the grid, builds columns with AddResultColumns and adds rows flat or under category group
 * rows from GetCategories. mCaseContext, set in DisplayAFResults, steers column layout, row
 * filling and value commits alike.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.Windows.Forms;
using OSIsoft.AF.Analysis;
using OSIsoft.AF.Asset;
using OSIsoft.AF.UI.PropertyPage;


namespace OSIsoft.AF.UI
{
	#region AFGridViewBase
    /// <exclude/>
	public partial class AFGridViewBase: AFPropertyPage, IAFControlSecurity
	{
		#region Row/Column Operations

		#region UpdateRowValueRow
		//--------------------------------------------------------------------
		// UpdateRowValueRow (multiple indexes): 
		//--------------------------------------------------------------------
		internal void UpdateRowValueRow(ArrayList indexes, AFAttribute attribute)
		{
			// A null or empty index list or a null attribute is a no-op; no row is touched.
			if (indexes == null  ||
				indexes.Count <= 0 ||
				attribute == null)
			{
				return;
			}

			// Get the index of the column we want...
			int iIndex = -1;
			string sPath = GetAttributePathName(attribute);
			// The attribute's path name selects a single value column; if the grid has none for
			// it, the method returns before any row is visited.
			AFGridViewColumn col = FindAttributeValueColumn(sPath);
			if (col != null)
			{
				iIndex = col.Index;
			}
			else
			{
				return;
			}

			AFGridViewRows rows = this.Rows;
			// Entries are unboxed to int as they are enumerated, so the list must hold ints; a
			// null row at an index is skipped.
			foreach (int iItem in indexes)
			{
				AFGridViewRow row = rows[iItem];
				if (row != null)
				{
					// Check to see if we should deal with bitmaps or not...
					if (row != null && row.GetSortValueFromRow == true)
					{
						// Rows flagged GetSortValueFromRow have their cells rebuilt by AddRowCells
						// before the value is written.
						AddRowCells(row, true, false);
					}
					
					// iIndex is declared outside the loop and passed by ref, so any change
					// UpdateAttributeValue makes to it carries over as the column used for the
					// next row.
					UpdateAttributeValue(row, attribute, ref iIndex, null, null, ReadOnly, ReadOnly, false);	// Update Value
				}
			}
		}

		//--------------------------------------------------------------------
		// UpdateRowValueRow (multiple indexes; AFElement): 
		//--------------------------------------------------------------------
		internal void UpdateRowValueRow(ArrayList indexes, AFBaseElement element)
		{
			// A null or empty index list or a null element is a no-op.
			if (indexes == null  ||
				indexes.Count <= 0 ||
				element == null)
			{
				return;
			}

			AFGridViewRows rows = this.Rows;
			foreach (int iItem in indexes)
			{
				AFGridViewRow row = rows[iItem];
				if (row != null)
				{
					// Each row found is refreshed through the single-row element overload below.
					UpdateRowValueRow(row, element);
				}
			}
		}  

		//--------------------------------------------------------------------
		// UpdateRowValueRow (recursive, for all paths) 
		//--------------------------------------------------------------------
		internal void UpdateRowValueRow(
			AFGridViewRow row, 
			AFAttributes attributes, 
			ref List<int> indexes)
		{
			// A null list, a null row or an empty attribute collection returns at once; the empty
			// check also ends each branch of the recursion.
			if (indexes == null)
			{
				return;
			}
			if (row == null || attributes == null || attributes.Count <= 0)
			{
				return;
			}

			// Attributes are visited depth-first: a parent's column is written before its
			// children's, and children are reached only when HasChildren is true.
			foreach (AFAttribute attr in attributes)
			{
				string path = GetAttributePathName(attr);

				AFGridViewColumn col = FindAttributeValueColumn(path);
				if (col != null)
				{
					int iIndex = col.Index;
					// The list records col.Index before the call, so it keeps the matched column
					// even if UpdateAttributeValue changes its local copy; duplicates are allowed.
					indexes.Add(iIndex);
					UpdateAttributeValue(row, attr, 
						ref iIndex, null, null, ReadOnly, ReadOnly, false);	// Update Value
				}

				if (attr.HasChildren == true)
				{
					// The same list goes down every level, so column indexes from nested
					// attributes gather in one place for the caller.
					UpdateRowValueRow(row, attr.Attributes, ref indexes);
				}
			}
		}

		//--------------------------------------------------------------------
		// UpdateRowValueRow (AFElement): 
		//--------------------------------------------------------------------
		internal void UpdateRowValueRow(AFGridViewRow row, AFBaseElement element)
		{
			// A null row or element is a no-op.
			if (row == null  ||
				 element == null)
			{
				return;
			}

			// Update Element...
			this.SetImageKey(row, element);
			// Column 0 gets the element's tag cell as read-only; 0 is seeded into the index list
			// next so that column is never disabled below.
			this.SetTagCell(row, 0, true);		

			List<int> indexes = new List<int>();
			indexes.Add(0);
			
			// Go through all the attribute paths...
			UpdateRowValueRow(row, element.Attributes, ref indexes);
			
			// Disable all other value columns still left...
			for (int iCol = 0; iCol < this.Columns.Count; iCol++)
			{
				// Disables every column no attribute path matched; e.g. with 5 columns and matches
				// at 2 and 4, columns 1 and 3 go to DisableElementAttributeCell, and 0 is kept
				// because it was seeded.
				if (indexes.Contains(iCol) == false)
				{
					DisableElementAttributeCell(row, iCol);
				}
			}
		}

		//--------------------------------------------------------------------
		// UpdateRowValueRow (attribute)
		//--------------------------------------------------------------------
		internal void UpdateRowValueRow(AFGridViewRow row, AFAttribute attribute)
		{
			// A null row or attribute is a no-op.
			if (row == null  ||
				attribute == null)
			{
				return;
			}

			string sPath = GetAttributePathName(attribute);
			// An attribute with no path name cannot match a column, so nothing is looked up.
			if (string.IsNullOrEmpty(sPath))
			{
				return;
			}

			AFGridViewColumn col = FindAttributeValueColumn(sPath);
			if (col == null)
			{
				return;
			}

			int iIndex = col.Index;
			// ReadOnly is passed for both read-only arguments, so the grid's own read-only state
			// governs the cell.
			UpdateAttributeValue(row, attribute, ref iIndex, null, null, ReadOnly, ReadOnly, false);	// Update Value
		}
		#endregion UpdateRowValueRow

		#region AddRowValueRow
		//--------------------------------------------------------------------
		// Add Row Value Row (forced, local function to call base)
		//--------------------------------------------------------------------
		internal AFGridViewRow AddRowValueRow(AFBaseElement element)
		{
			// A null element returns null without creating a row.
			if (element == null)
			{
				return null;
			}

			AFGridViewRow row = null;

			try
			{
				row = new AFGridViewRow(this);
				// Subscribes to the element's events only when it is not already registered, so
				// several rows for one element do not register twice.
				if (AlreadyContainsEvent(element) == false)
				{
					AddObjectEvent(element);
				}
				
				// Sub-rows are not ignored for element rows (fIgnoreSubRows is false).
				IntializeRow(row, element, false/*fIgnoreSubRows*/);
				row.ItemsOpened = false;
				this.AddRow(row);
			}
			catch (Exception ex)
			{
				// Errors are shown rather than thrown; the row built so far is still returned,
				// even if the failure came before it was added to the grid.
				this.DisplayErrorMessage(this, null, null, ex, false);
			}
			return row;
		}

		//--------------------------------------------------------------------
		// AddRow
		//--------------------------------------------------------------------
		protected AFGridViewRow AddRow(AFAttribute attribute, AFGridViewRow parentRow)
		{
			// The two-argument form always asks for the parent fix-up.
			return AddRow(attribute, parentRow, true);
		}
		protected AFGridViewRow AddRow(AFAttribute attribute, AFGridViewRow parentRow, bool fixUpParent)
		{
			// An invalid attribute returns null and no row is created.
			if (AFValid(attribute) == false)
			{
				return null;
			}

			// if does not show excluded attributes != null
			// and attribute.IsExcluded == true
			if (AFOperations.ShowExcludedAttributes == false && attribute.IsExcluded == true)
			{
				// Excluded attributes get no row at all while the global ShowExcludedAttributes
				// setting is off.
				return null;
			}

			AFGridViewRow row = null;

			try
			{
				row = new AFGridViewRow(this);
				// Events are attached to the attribute's owning element, only once per element.
				if (AlreadyContainsEvent(attribute.Element) == false)
				{
					AddObjectEvent(attribute.Element);
				}
				
				// With DelayUpdateRows off, IntializeRow gets true as its third argument and
				// UpdateRow below fills the cells now; with it on, both are skipped.
				IntializeRow(row, attribute, !DelayUpdateRows);
				row.ItemsOpened = false;
				AddRow(row);
				// The fix-up runs when requested or whenever a parent row is given, whichever
				// holds.
				if (fixUpParent || parentRow != null)
				{
					FixUpParent(row, attribute, parentRow);
				}

				if (attribute.HasChildren)
				{
					// An attribute with children switches the row and the whole grid into tree
					// mode unless a flat list is shown; these grid-wide flags are not reset here.
					row.HasChildren = !ShowFlatList;
					this.UseLikeATree = !ShowFlatList;
					this.ContainsChildren = !ShowFlatList;
				}				

				if (DelayUpdateRows == false)
				{
					UpdateRow(row, attribute);
				}

				// During initialization the digital-point steps run only when the last drag-drop
				// in this application has a non-empty id and its time equals the last operation
				// time.
				if ((!Initializing) || //once out of loading mode, we want to always execute the rest of this code
					(Initializing && AFOperations.DropOccuredInThisApplication 
					&& AFOperations.LastDragDrop != Guid.Empty 
					&& AFOperations.LastDragDropTime == AFOperations.LastOperation))
				{//if something from drag and drop added this attribute, we want to allow the rest of the code
					bool isPointType = false;
					try
					{
						// Any exception while reading PIPoint or its point type leaves isPointType
						// false, so the digital-point steps are skipped.
						isPointType = (attribute.PIPoint != null) && (attribute.PIPoint.PointType == PI.PIPointType.Digital);
					}
					catch { }

					// For a digital point, a lone visible new-attribute link is hidden, the help
					// label is hidden, and the attribute is then checked against digital states.
					if (isPointType &&
						mAddedLinks != null && mAddedLinks.Count == 1 &&
						mAddedLinks[0].Text == Properties.Resources.LABEL_NewAttribute &&
						mAddedLinks[0].Visible == true)
					{
						mAddedLinks[0].Visible = false;
					}
					if (isPointType && labelHelp.Visible == true)
					{
						labelHelp.Visible = false;
					}
					if (isPointType)
					{
						AFOperations.CheckAttributeDigitalState(attribute, null);
					}
				}
			}
			catch (Exception ex)
			{
				// Errors are shown rather than thrown; the row, possibly only partly set up, is
				// still returned.
				this.DisplayErrorMessage(this, null, null, ex, false);
			}
			return row;
		}
		#endregion AddRowValueRow

		#region Update Columns after Check-out
		/// <summary>
		/// Updating the Value field is a UI thing.  If the user isn't showing it, we
		/// don't want to update it.
		/// </summary>
		protected bool UpdatingTheValueField
		{
			get
			{
				return mUpdatingTheValueField;
			}
			set
			{
				mUpdatingTheValueField = value;
			}
		}

		protected void UpdateTheValueField()
		{
			// Without a parent grid nothing happens and the flag is never raised.
			if (GridViewParent != null)
			{
				try
				{
					// The flag is up only while the parent runs; finally lowers it even on
					// failure, and any exception from the parent is swallowed.
					this.UpdatingTheValueField = true;
					GridViewParent.UpdateTheValueField();
				}
				catch(Exception)
				{
				}
				finally
				{
					this.UpdatingTheValueField = false;
				}
			}
		}

		protected override void afBaseControl_combo_SelectedIndexChanged(object sender, EventArgs e)
		{
			// On a define-table page a combo change checks the object out at once, unless the
			// control is exempt from check-out or the grid is refreshing or initializing; the base
			// handler runs only on other pages.
			if (this.IsDefineTablePage)
			{
				if (this.IsNoCheckOutControl(sender as Control)) return;
				if (this.RefreshingControl || this.Initializing) return;

				this.ImmediateCheckOut(sender);
				return;
			}
			base.afBaseControl_combo_SelectedIndexChanged(sender, e);
		}
		#endregion

		#region Update Data Reference Values
		//--------------------------------------------------------------------
		// UpdateDataReferenceAttributeValues: For PI Point values...
		//--------------------------------------------------------------------
		protected override void UpdateDataReferenceAttributeValues(AFAttributeList attributes)
		{
			// A null or empty list is a no-op.
			if (attributes == null || attributes.Count <= 0)
			{
				return;
			}

			// When values are neither displayed nor requested, each attribute's rows are found by
			// tag lookup and refreshed, then the parent's value field is updated; the element
			// handling below is skipped.
			if (this.DisplayAttributeValues == false && ShowAttributeValuesChecked == false)
			{
				foreach (AFAttribute attribute in attributes)
				{
					this.UpdateRow(attribute, null);
				}
				this.UpdateTheValueField();
				return;
			}

			// Only grids listing base elements are refreshed here; for any other list with values
			// shown the method does nothing.
			if (IsBaseElementList(AFList))
			{
				// One row per distinct owning element is kept, so an element with ten changed
				// attributes is refreshed once; elements without a row in the grid are left out.
				Dictionary<AFBaseElement, AFGridViewRow> elementRows = new Dictionary<AFBaseElement, AFGridViewRow>();

				foreach (AFAttribute attribute in attributes)
				{
					if (attribute != null)
					{
						AFBaseElement element = attribute.Element;
						if (element != null && !elementRows.ContainsKey(element))
						{
							AFGridViewRow row = FindTheTagRow(element);
							if (row != null)
							{
								elementRows[element] = row;
							}
						}
					}
				}

				foreach(KeyValuePair<AFBaseElement, AFGridViewRow> pair in elementRows)
				{
					if (AFValid(pair.Key) && pair.Value != null)
					{
						// Every attribute of the element is refreshed, not only the changed ones,
						// and the row is then repainted.
						UpdateAttributeColumns(pair.Value, pair.Key.Attributes);
						this.InvalidateRow(pair.Value.Index);
					}
				}
			}
		}

		private void UpdateAttributeColumns(
			AFGridViewRow row,
			AFAttributes attributes)
		{
			// Rows whose CellsCreated is false are skipped, as are null or empty attribute sets.
			if (row == null || row.CellsCreated == false || attributes == null || attributes.Count <= 0)
			{
				return;
			}

			foreach (AFAttribute attr in attributes)
			{
				if (attr != null)
				{
					// The single-attribute overload matches the attribute to a column by path and
					// ignores it when no column exists; children are handled the same way by
					// recursion.
					UpdateRowValueRow(row, attr);

					// Recursively...
					if (attr.HasChildren == true)
					{
						UpdateAttributeColumns(row, attr.Attributes);
					}
				}
			}
		}
		#endregion

		#region Update Rows
		//--------------------------------------------------------------------
		// UpdateRow: 
		//--------------------------------------------------------------------
		protected void UpdateRow(AFAttribute attribute, ArrayList rowIndexes)
		{
			// An invalid attribute is a no-op.
			if (AFValid(attribute) == false)
			{
				return;
			}

			if (rowIndexes == null)
			{
				// With no indexes given, rows are found from the attribute; the second argument is
				// true only for a reporting-configuration list shown without categories.
				rowIndexes = FindTagRowIndex(attribute, 
					(this.ShowCategories == false && AFList != null && AFList.Identity == AFIdentity.ReportingConfiguration));
				if (rowIndexes == null)
				{
					return;
				}
			}

			bool bError = false;
			int count = this.RowCount;
			AFGridViewRows rows = this.Rows;
			for (int iItem = 0; iItem < rowIndexes.Count; iItem++)
			{
				int index = (int)rowIndexes[iItem];
				// Indexes outside 0..RowCount-1 are skipped; e.g. with 3 rows, -1 and 3 are
				// ignored.
				if (index >= 0 && index <= count - 1)
				{
					try
					{
						AFGridViewRow row = rows[index];
						if (row != null)
						{
							// A row is refreshed only when it is invalidated or its cells already
							// exist.
							if (IsInvalidatedRow(index) || row.CellsCreated)
							{
								UpdateRow(row, attribute);
							}

							// Any row with children turns on tree mode, unless a flat list is
							// shown.
							if (this.UseLikeATree == false && row.HasChildren && this.ShowFlatList == false)
							{
								this.UseLikeATree = true;
							}
						}
					}
					catch (Exception)
					{
						// Exceptions are swallowed per row so one failing row does not stop the
						// rest.
						if (bError == false)
						{
							bError = true;
						}
					}
				}
			}
		}

		//--------------------------------------------------------------------
		// SetAttributeValue: 
		//--------------------------------------------------------------------
		private object SetAttributeValue(AFAttribute attribute, IGridControl gridControl)
		{
			// A null attribute or control returns null and writes nothing.
			if (attribute == null || gridControl == null)
			{
				return null;
			}

			// The control's edited content is converted to the attribute's value type first.
			object editedObject = ChangeToAFValueType(attribute, gridControl);

			// If editing the case's attribute, we need to call set attribute value on the case
			if (mCaseContext != null)
			{
				// With a case context the value goes through SetAdjustedValue and that call's
				// result is returned; otherwise SetValue writes it and the converted object is
				// returned.
				return SetAdjustedValue(mCaseContext, editedObject, attribute, null);
			}
			SetValue(attribute, editedObject);
			return editedObject;
		}

		//--------------------------------------------------------------------
		// Commit Change:
		//--------------------------------------------------------------------
		protected bool CommitAttributeChange()
		{
			// Stays true unless an exception is caught or the category update fails; it tells the
			// caller whether the edit was committed.
			bool bResult = true;
			bool lastColumn = false;
			try
			{
				// Nothing is committed unless the cell control is currently editing.
				if (this.ControlEditing(this.CellControl))
				{
					AFGridViewCell cell = this.CurrentSelection as AFGridViewCell;
					if (cell != null)
					{
						// Records whether the edit is in the rightmost column; the retry/cancel
						// dialog receives it on failure.
						lastColumn = cell.ColumnIndex >= this.ColumnCount - 1;

						IGridControl gridControl = this.CellControl as IGridControl;
						AFAttribute attribute = cell.Tag as AFAttribute;

						if (attribute != null && gridControl != null)
						{
							AFGridViewColumn selectedColumn = this.Columns[cell.ColumnIndex];
							string columnName = selectedColumn.Name;
							GridViewColumnNameIDs colID = selectedColumn.ColumnID;		

							if ((columnName != string.Empty && columnName != null)) 
							{	
								// Each branch matches by column ID or by the display name from
								// FindColumnString; either test alone selects the branch.
								if (colID == GridViewColumnNameIDs.Name || columnName == FindColumnString(GridViewColumnNameIDs.Name))
								{
                                    // Attributes with a valid template keep their name; only
                                    // attributes without one are renamed.
                                    if (!AFBaseUserControl.AFValid(attribute.Template))
                                    {
                                        attribute.Name = gridControl.EditedObjectString;
                                    }
								}
								else if (colID == GridViewColumnNameIDs.Value || columnName == FindColumnString(GridViewColumnNameIDs.Value))
								{
									SetAttributeValue(attribute, gridControl);
								}
								else if (colID == GridViewColumnNameIDs.Description || columnName == FindColumnString(GridViewColumnNameIDs.Description))
								{
									attribute.Description = gridControl.EditedObjectString;
								}
								else if (colID == GridViewColumnNameIDs.Category || columnName == FindColumnString(GridViewColumnNameIDs.Category))
								{
									string categoryNames	= gridControl.EditedObjectString;
									// The edited text yields the chosen categories, names in the
									// database list but missing from the text become the deleted
									// set, and UpdateCategories's result becomes the method's
									// result.
									StringList categories	= CategoriesListDlg.GetItemsList(categoryNames);

									string allCategories	= CategoriesListDlg.GetCategoryItems(attribute.Database.AttributeCategories);
									StringList deleted		= CategoriesListDlg.DeletedItems(categoryNames, allCategories);

									bResult = CategoriesListDlg.UpdateCategories(attribute, categories, deleted, categories, true, true, false);
								}
								else if (colID == GridViewColumnNameIDs.ConfigurationItem || columnName == FindColumnString(GridViewColumnNameIDs.ConfigurationItem))
								{
									// Convert.ToBoolean accepts true/false text in any letter
									// case; other text throws FormatException, which the outer
									// catch turns into a retry/cancel prompt.
									bool configItem = System.Convert.ToBoolean(gridControl.EditedObjectString, System.Globalization.CultureInfo.CurrentCulture);
									attribute.IsConfigurationItem = configItem;

								}
								else if (colID == GridViewColumnNameIDs.ManualDataEntry || columnName == FindColumnString(GridViewColumnNameIDs.ManualDataEntry))
								{
									bool manDataEntry = System.Convert.ToBoolean(gridControl.EditedObjectString, System.Globalization.CultureInfo.CurrentCulture);
									attribute.IsManualDataEntry = manDataEntry;
								}
								else if (colID == GridViewColumnNameIDs.UnitOfMeasure || columnName == FindColumnString(GridViewColumnNameIDs.UnitOfMeasure))
								{
									// The unit of measure comes from CheckUOM.
									attribute.DefaultUOM = this.CheckUOM();
								}
								else if (colID == GridViewColumnNameIDs.ValueType || columnName == FindColumnString(GridViewColumnNameIDs.ValueType))
								{
									AFType currentAFType = GetCurrentType();
									// ConvertToDefaultTime runs before the type change and reports
									// whether a default time was used; SetDefaultTime must then
									// follow ChangeAttributeType.
									bool bUsedDefaultTime = AFAttributesPage.ConvertToDefaultTime(attribute, currentAFType, AFContext);
									this.ChangeAttributeType(attribute, currentAFType, AFContext, true);
									
									if (bUsedDefaultTime)
									{
										AFAttributesPage.SetDefaultTime(attribute, AFContext);
									}
								}
								else if (colID == GridViewColumnNameIDs.DataReference || columnName == FindColumnString(GridViewColumnNameIDs.DataReference))
								{
									// re-get because unsaved objects add
									AFPlugIn currentPlugIn = GetCurrentDataReference(this.CellControl as ComboBox);
									// The plug-in is assigned only when it differs from the
									// current one.
									if (attribute.DataReferencePlugIn != currentPlugIn)
									{
										attribute.DataReferencePlugIn = currentPlugIn;
									}
								}
								else if (colID == GridViewColumnNameIDs.Settings || columnName == FindColumnString(GridViewColumnNameIDs.Settings))
								{
									// The settings text is written only when the attribute has a
									// data reference plug-in; otherwise the edit is dropped.
									if (attribute.DataReferencePlugIn != null)
									{
										attribute.ConfigString = gridControl.EditedObjectString;
									}
								}
								else if (colID == GridViewColumnNameIDs.DisplayDigits || columnName == FindColumnString(GridViewColumnNameIDs.DisplayDigits))
								{
									int digits = 0;
									// Non-numeric text leaves DisplayDigits unchanged without
									// error; e.g. "abc" is ignored while "3" sets 3.
									if (Int32.TryParse(gridControl.EditedObjectString, out digits))
									{
										attribute.DisplayDigits = digits;
									}
								}
							}
						}
					}
				}
			}
			catch (System.InvalidOperationException)
			{
				// An InvalidOperationException on a non-template attribute, while excluded
				// attributes are hidden, is swapped for a message naming the edited name if an
				// excluded attribute already holds it; every path then throws into the inner
				// catch, which shows the retry/cancel dialog.
				bResult = false;
				try
				{
					AFGridViewCell cell = this.CurrentSelection as AFGridViewCell;
				
					if (cell != null & AFOperations.ShowExcludedAttributes == false)
					{
						IGridControl gridControl = this.CellControl as IGridControl;
						AFAttribute attribute = cell.Tag as AFAttribute;
						
						if (attribute != null && attribute.Template == null)
						{
							string name = gridControl.EditedObjectString;
							// The clash is looked up by the edited name among the owning element's
							// attributes.
							AFAttribute sameNameAttribute = attribute.Element.Attributes[name];
							if (sameNameAttribute != null && sameNameAttribute.IsExcluded == true)
							{
								throw new Exception(string.Format(CultureInfo.CurrentCulture,
									Properties.Resources.ERR_ExcludedAttributeWithSameName, name));
							}

							throw;
						}
						throw;
					}
					throw;
				}
				catch(Exception ex)
				{
					// Choosing Cancel sets CancelEditing; the result is false either way.
					if (this.DisplayRetryCancel(null, this.CellControl, null, null, ex, true, lastColumn) == DialogResult.Cancel)
	                {
		                this.CancelEditing = true;
                    }
                }
			}
			catch(Exception ex)
			{
				bResult = false;
				if (this.DisplayRetryCancel(null, this.CellControl, null, null, ex, true, lastColumn) == DialogResult.Cancel)
                {
	                this.CancelEditing = true;
                }
			}
			return bResult;
		}
		#endregion

		#region Categories
		/// <summary>
		/// Returns category name mapped to a list of results, with the none entry always present.
		/// </summary>
		protected HybridDictionary GetCategories(AFResults results, AFCategories afCategories)
		{
			// Go through all the registered columns and update associated columns...
			HybridDictionary categoryList = new HybridDictionary();
			if (AFValid(results) == false)
			{
				return categoryList;
			}
			if (AFValid(afCategories) == false)
			{
				// With no valid categories passed, the database's categories are used.
				afCategories = AFHelper.GetDatabaseCategories(results);
			}

			ArrayList orderedCategories = new ArrayList();

			// If no categories, return all the results 
			if (afCategories == null || AFValid(afCategories) == false || afCategories.Count <= 0)
			{
				// With no categories, every valid result goes under the none entry and no sorting
				// is done.
				foreach (AFResult c in results)
				{
					if (AFValid(c))
					{
						orderedCategories.Add(c);
					}
				}				
				categoryList[Properties.Resources.LABEL_NoneEntry] = orderedCategories;
				return categoryList;
			}

			// The none entry joins the category names before sorting, so SimpleSorter(false)
			// orders it along with them.
			orderedCategories.Add(Properties.Resources.LABEL_NoneEntry);
			categoryList[Properties.Resources.LABEL_NoneEntry] = new ArrayList();
			if (afCategories != null)
			{
				foreach(AFCategory c in afCategories)
				{
					if (AFValid(c))
					{
						orderedCategories.Add(c.Name);
						categoryList[c.Name] = new ArrayList();
					}
				}
				
				orderedCategories.Sort(new SimpleSorter(false));
			}

			foreach (AFResult c in results)
			{
				if (AFValid(c))
				{
					// BuildCategoriesList files each valid result into the prebuilt lists through
					// the shared dictionary.
					BuildCategoriesList(c, ref categoryList);
				}
			}				

			// reconstruct in proper order...
			HybridDictionary final = new HybridDictionary();
			// Entries are copied into a new dictionary by walking the sorted names; a name missing
			// from categoryList maps to null.
			for (int iItem = 0; iItem < orderedCategories.Count; iItem++)
			{
				string name = orderedCategories[iItem] as string;
				if (name != null)
				{
					final[name] = categoryList[name];
				}
			}
			return final;
		}
	
		protected void DisplayAFResults(AFResults results)
		{
			// Displays without group redisplay.
			this.DisplayAFResults(results, false);
		}

		protected AFGridViewRow DisplayAFResults(AFResults results, bool bGroupRedisplay)
		{
			// The case context comes from AFContext when it is a case, else from the results'
			// case, which also fills an unset AFContext; this runs before the validity check.
			mCaseContext	= AFContext as AFCase; 
			if (mCaseContext == null)
			{
				mCaseContext		= (results != null) ? results.Case : null;
				if (AFContext == null)
				{
					AFContext		= mCaseContext;
				}
			}
			AFGridViewRow rowLastAdded = null;

			if (AFValid(results) == false)
			{
				// Invalid results return null and leave the grid unchanged.
				return rowLastAdded;
			}

			try
			{
				// Selection is saved and restore suppressed while the grid is cleared and rebuilt;
				// finally re-enables restore, renumbers rows and restores selection even if
				// building throws.
				IgnoreRestoreSelectedState = true;
				SaveSelectedState(false);
				ClearAllRowsAndColumns();

				CollectionParent = results.Case;
				AddObjectEvent(CollectionParent);

				// Add Columns (all will be updated later)
				this.AddResultColumns(results);

				// Add database events here so we don't listen to all additions & deletions...
				ListeningForDatabaseEvents = true;		
				// Database events are subscribed only after the columns exist, with
				// ListeningForDatabaseEvents set first.
				AddObjectEvent(results.Database);

				if (this.ShowCategories == false)
				{
					foreach (AFResult result in results)
					{
						if (AFValid(result))
						{
							// Without categories each valid result becomes a top-level row, and
							// the last one added is returned.
							rowLastAdded = AddRow(result);
						}
					}
				}
				else
				{
					AFCategories afCategories = AFHelper.GetDatabaseCategories(results);
					if (afCategories != null)
					{
						int indent = this.ShiftWidth;

						HybridDictionary catsList = this.GetCategories(results, afCategories);

						foreach (DictionaryEntry de in catsList)
						{
							string category = de.Key as string;
							if (Empty(category) == false)
							{
								// A group row is made only for a real category or the none entry,
								// and only when its list holds at least one result.
								AFCategory afCategory = afCategories[category];
								if (AFValid(afCategory) || category == Properties.Resources.LABEL_NoneEntry)
								{
									ArrayList categoryList = de.Value as ArrayList;

									if (categoryList != null && categoryList.Count > 0)
									{
										AFGridViewGroupRow groupRow = AddGroupRow(category, afCategory, indent);
										if (groupRow != null)
										{
											for (int categoryCount = 0; categoryCount < categoryList.Count; categoryCount++)
											{
												AFResult result = categoryList[categoryCount] as AFResult; 
												if (AFValid(result))
												{
													rowLastAdded = AddRow(result);
													if (rowLastAdded != null)
													{
														// A result whose row came back null is not put into
														// the group.
														groupRow.Add(rowLastAdded);
													}
												}
											}
										}
									}
								}
							}
						}
						// Group rows are sorted once all are added.
						this.SortGroupRows();
					}
				}
			}
			finally
			{
				IgnoreRestoreSelectedState = false;
				SetRowIndexes();
				RestoreSelectedState();
			}
			return rowLastAdded;
		}

		protected void AddResultColumns(AFResults results)
		{
			// Add the columns...
			AFDatabase database = AFHelper.GetDatabase(results);

			// The types drop-down is set up for the results' database, with objects and all types,
			// before columns are built.
			afTypesDropDown.IncludeObject = true;
			afTypesDropDown.ShowBasicAndArrayTypesOnly = false;
			afTypesDropDown.InitializeObject(database);
			afTypesDropDown.RebuildDropDown(false);

			// Column order here must match the order UpdateRow(row, result) fills cells: quality,
			// then for a case the direction and adjusted bitmaps, then name and value.
			Columns.Add(
				CreateBitmapColumn(
				FindColumnString(GridViewColumnNameIDs.Quality), 
				Properties.Resources.MENU_QualityIndicator, 6));

			if (mCaseContext != null)
			{
				Columns.Add(CreateBitmapColumn(
					FindColumnString(GridViewColumnNameIDs.DataDirection), 
					Properties.Resources.MENU_DataDirectionIndicator, kiImageIndexResult));

				Columns.Add(CreateBitmapColumn(
					FindColumnString(GridViewColumnNameIDs.AdjustedValue),
					Properties.Resources.MENU_AdjustedValueIndicator, 1));
			}
			// Marks the last bitmap column; e.g. starting from no columns it is 0 without a case
			// and 2 with one.
			Columns.LastBitmapColumnIndex = Columns.Count - 1;

			int valueIndex = Columns.Add(
				CreateTextColumn(
				FindColumnString(GridViewColumnNameIDs.Name), Properties.Resources.MENU_Name, true));
			
			if (valueIndex >= 0)
			{
				// The name column is exempt from visibility toggling and draws the tree image.
				this.VisibilityExemptColumnIndex = valueIndex;
				this.Columns[valueIndex].ShowTreeImage = true;
			}

			// The Name is always this fixed size...
			Columns.FixedSizedColumnIndex = Columns.Count - 1;
			// The name column is both the fixed-size column and the first sort column.
			this.InitialSortIndex = Columns.Count - 1;

			valueIndex = Columns.Add(CreateValueTypeColumn(
				FindColumnString(GridViewColumnNameIDs.Value), Properties.Resources.MENU_Value, false));
			if (valueIndex >= 0)
			{
				// Value times are converted between local and universal time rather than shown as
				// AF time.
				this.Columns[valueIndex].UseAFTime = false;
				this.Columns[valueIndex].ConvertBetweenLocalAndUniversalTime = true;
			}

			this.SetColumnWidths();
			mViewableColumns.Clear();
		}
		#endregion

		#region Add/Update Rows
		protected void UpdateRow(AFGridViewRow row, AFResult result)
		{
			if (row == null || AFValid(result) == false)
			{
				return;
			}
			// Safe strings from an earlier fill are cleared first.
			row.ClearSafeStrings();
			int iCol = 0;

			bool isReadOnly = IsReadOnly(result);
			int index = -1; // Gets set below in the quality catch clause
			AFValue value = result.Value;
			bool isWaiting  = IsWaitingException(value);
			AFValueStatus status = 0;

			// Quality...
			try
			{
				// Quality bits pick the icon: no qualityMask bits gives good (the system-state
				// icon for enumeration values), questionableQuality gives user-defined bad, all
				// mask bits with both substatus bits gives shutdown, then the off-scan bit, else
				// bad; e.g. 216 gives 9, 128|32768 gives 10, 192 gives 0.
				const int qualityMask = 192;
				const int questionableQuality = 64;
				const int substatusFlags = 24;
				const int offscanFlag = 32768;

				this.InitializeCellsValue(row, iCol, string.Empty);
				row.HasChildren = false;			// Cannot have children...
				this.ContainsChildren = false;

				if (isWaiting == false)
				{
					if (value != null)
					{
						status = value.Status;
					}

					int statusBits = (int)status;
					if ((statusBits & qualityMask) == 0)
					{
						if (value != null && value.Value is AFEnumerationValue)
						{
							index = kiImageIndexQualitySystemState;
						}
						else
						{
							index = 7;		// Good
						}
					}
					else if ((statusBits & qualityMask) == questionableQuality)
					{
						index = 8;		// User-defined bad
					}
					else if ((statusBits & qualityMask) == qualityMask &&
						(statusBits & substatusFlags) == substatusFlags)
					{
						index = 9;		// Shutdown
					}
					else if ((statusBits & offscanFlag) == offscanFlag)
					{
						index = 10;		// Point is off scan (down)
					}
					else
					{
						index = 0;		// Bad
					}						

					this.SetBitmapCell(row, 
						iCol, 
						index, 
						new QualityString(value), 
						null);
				}
				else
				{
					// While the value is still pending the quality cell shows a waiting icon
					// instead.
					this.SetWaitingIconCell(row, iCol);
				}			
			}
			catch(Exception)
			{
			}
			finally
			{
				// Each column advances iCol in finally, so a failing cell still leaves later cells
				// in their matching columns.
				iCol++;
			}

			// Data Direction / Adjusted Value
			if (mCaseContext != null)
			{
				try
				{
 					// Output and input results get different direction images.
 					index = result.IsOutput ? 13 : kiImageIndexResultInput;
					this.SetBitmapCell(row, iCol, index, this.GetResultType(index), null); 
				}
				catch(Exception)
				{
				}
				finally
				{
					iCol++;
				}

				try
				{
					// Adjusted Value...
					index = 0;
					if (result.IsAdjusted)
					{
						// The adjusted image is 0 when not adjusted, 3 for an adjusted output and
						// 2 for an adjusted input.
						index = result.IsOutput ? 3 : 2;
					}
					this.SetBitmapCell(row, iCol, index, this.GetAdjustedResultType(index), null);
				}
				catch(Exception)
				{
				}
				finally
				{
					iCol++;
				}
			}		

			// Set the tree image
			string stateImageKey = AFImageList.GetStateImageKey(AFImageList.ImageListAFObject20, result);
			// The tree image is set only when a state image key exists; otherwise the row keeps
			// its earlier one.
			if (string.IsNullOrEmpty(stateImageKey) == false)
			{
				row.TreeImage = AFImageList.ImageListAFObject20.Images[stateImageKey];
			}

			// Name Column...
			try
			{
				this.SetTagCell(row, iCol, isReadOnly, true);
			}
			catch(Exception ex)
			{
				// A failing name cell shows the exception instead.
				this.SetErrorCell(row, iCol, ex);				
			}
			finally
			{	
				iCol++;
			}

			// Value Column...
			try
			{
				// Value...
				object displayObject	= null;
				AFType displayType		= null;
				AFType varType			= null;

				// With an attribute, the value is formatted in its display UOM, types come from it
				// and enumeration sets are checked; without one the cell is forced read-only and
				// typed from the raw value.
				if (result.Attribute != null)
				{
					displayObject		= AFPropertyPage.GetValueDisplay(value, result.Attribute, GetDisplayUOM(result.Attribute));
					displayType			= this.GetAttributeType(value, result.Attribute, AFContext, false);
					varType				= AFPropertyPage.GetAttributeType(result.Attribute);

					displayObject		= CheckEnumerationSet(displayObject, result.Attribute);
				}
				else
				{
					isReadOnly			= true;
					if (value != null)
					{
						displayObject	= value.Value;
					}

					displayType			= new AFType(displayObject);
					varType				= new AFType(displayObject);
				}

				if (AFValid(displayObject) == false)
				{
					displayObject		= null;
				}
					
				// Variant types or read-only cells show a default object; the base type comes from
				// the display type when the attribute type is variant.
				bool showObjectDefault	= displayType.IsVariant || isReadOnly;
				Type showObjectVarType  = varType.IsVariant ? displayType.BaseType : varType.BaseType;
				
				// A deleted type qualifier makes the cell act as a variant.
				if (IsDeletedTypeQualifier(varType))
				{
					// qualifier deleted, so let it look like a variant...
					AFType type			= new AFType(null);
					showObjectVarType	= type.VarType;
				}
				else if (varType.IsMissingType)
				{
					showObjectDefault	= true;
				}
				
				// For a bad value, error text (a string or an exception's message) goes to the
				// quality column, or array and object types get a default table object; read-only
				// no longer forces default display.
				if (displayObject != null && value.IsGood == false)
				{
					string errString	= null;
					if (displayObject is string)
					{
						errString		= displayObject as string;
					}
					else if (displayObject is Exception)
					{
						errString		= (displayObject as Exception).Message;
					}

					if (string.IsNullOrEmpty(errString) == false)
					{
						SetErrorString(this.QualityColumnIndex, row, errString);
						
					}
					else if ((varType.IsArray || varType.IsAnObjectType))
					{
						displayObject	= AFTableGridPage.GetDefaultTableObject(varType);
					}
					showObjectDefault	= displayType.IsVariant;
				}
				
				// Actual Value...
				AFGridViewCell valueCell = this.SetValueCell(row, iCol, displayObject, showObjectDefault, showObjectVarType);

				// Can now check for null value and not crash...
				if (valueCell != null)
				{
					string strValue = null; // check display digits
					// With display digits on and allowed for the cell's attribute, the text uses
					// its DisplayDigits; the tooltip adds the timestamp with milliseconds and the
					// quality status.
					if (UserSettings.UseDisplayDigits && AllowDisplayDigits(valueCell.Tag as AFAttribute))
					{
						AFAttribute attr = valueCell.Tag as AFAttribute;
						strValue = AFValue.DisplayValue(displayObject, attr.DisplayDigits, null);
					}
					else
					{
						strValue		= valueCell.ToString();
					}
					string timestamp	= AFHelper.GetTimeStringWithMilliseconds(value.Timestamp, true);
					valueCell.ToolTip	= string.Format(CultureInfo.CurrentCulture, Properties.Resources.FMT_GridToolTip, strValue, timestamp, AFHelper.QualityStatusString(value));
				}
			}
			catch(Exception ex)
			{
				// A failing value cell shows the exception instead.
				this.SetErrorCell(row, iCol, ex); 
			}
			finally
			{
				iCol++;
			}							
		}

		protected AFGridViewRow AddRowToGroup(AFResult result)
		{
			AFGridViewRow row = null;
			// since we can't ever really simply add a row... it may be the difference between our population or not
			// we force a repopulate, since that is the only way we will never miss something, but adding the ability to find a row we want...
			if (ShowCategories == false || FilterRows != null)
			{
				// Without categories or with a row filter the result is added directly and
				// top-level rows are rebuilt around it.
				row = AddRow(result);
				RebuildTopLevelRows();
				EnsureHighlightedRow();
			}
			else
			{
				try
				{
					this.SetToWaitCursor();

					// With categories the whole result list is redisplayed and the new result's
					// row is then selected.
					row = DisplayAFResults(AFList as AFResults, true);

					SelectTheRow(result, ref row);
					UpdateScrollbars = true;
				}
				finally
				{
					// The cursor is reset even if the redisplay throws.
					this.ResetToDefaultCursor();
				}
			}
			return row;
		}

        protected AFGridViewRow AddRow(AFResult result)
        {
            // Adds the row with no parent row.
            return AddRow(result, null);
        }

		protected AFGridViewRow AddRow(AFResult result, AFGridViewRow parentRow)
		{
			// An invalid result returns null.
			if (AFValid(result) == false)
			{
				return null;
			}

			AFGridViewRow row = null;

			try
			{
				row = new AFGridViewRow(this);
				IntializeRow(row, result);
				row.ItemsOpened = false;
				AddRow(row);

				// The row is in the grid before UpdateRow fills its cells in column order.
				this.UpdateRow(row, result);
			}
			catch(Exception ex)
			{
				// Errors are shown rather than thrown, and the row built so far is still returned.
				this.DisplayErrorMessage(this, null, null, ex, false);
			}
			return row;
		}
		#endregion
		#endregion
    }
	#endregion 
}
