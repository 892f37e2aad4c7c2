/*
 * Lists element templates and analysis templates in the grid and writes cell edits back to element
 * templates. Each Display method clears the grid, makes the templates' database the
 * CollectionParent with object events attached, adds a fixed column set and then one row per
 * template. When ShowCategories is on, the rows are placed under group rows built from
 * GetCategories. Selected state is saved before a rebuild and restored in a finally block, and the
 * element-template path also keeps the sort column. For element templates, mAFFilter can hold a
 * Type that limits rows to templates of that InstanceType and swaps the Type column for a Severity
 * column.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Windows.Automation;
using System.Windows.Automation.Provider;
using System.Collections.Specialized;
using System.Windows.Forms;

using OSIsoft.AF;
using OSIsoft.AF.Analysis;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Data;
using OSIsoft.AF.EventFrame;
using OSIsoft.AF.Search;
using OSIsoft.AF.Time;
using OSIsoft.AF.UI.Properties;

namespace OSIsoft.AF.UI
{
	public partial class AFGridViewBase : AFPropertyPage, 
		IAFControlSecurity, IGridViewCellParent, IRawElementProviderFragmentRoot, IRawElementProviderFragment,
		IRawElementProviderSimple, ISelectionProvider, ITableProvider, IGridProvider
	{ 
		/// <summary>
		/// Gets or sets a value indicating whether the <see cref="OSIsoft.AF.UI.AFGridView">AFGridView</see> contains children <see cref="OSIsoft.AF.UI.AFBaseUserControl">custom controls</see>
		/// </summary>
		/// <value>
		/// <b>True</b> if the <see cref="OSIsoft.AF.UI.AFGridView">AFGridView</see> contains children <see cref="OSIsoft.AF.UI.AFBaseUserControl">custom controls</see>; <b>False</b>, otherwise.
		/// </value>
		[Bindable(false)]	
		[Browsable(false)]	
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]		
		public bool ContainsChildren
		{
			// Only reads the backing field; nothing in this file changes the grid when the flag
			// changes.
			get
			{
				return this.mContainsChildren;
			}
			set
			{
				this.mContainsChildren = value;
			}
		}

        /// <summary>
        /// Builds a map from category name to an ArrayList of templates for grouped display. If the
        /// database has categories, it makes an empty list for the None label and for each valid
        /// category name, then passes each valid template to BuildCategoriesList to fill the lists.
        /// If there are no categories, every valid template goes into one list under the None
        /// label. An invalid template collection gives an empty map.
        /// </summary>
        protected HybridDictionary GetCategories(AFElementTemplates elementTemplates, AFCategories afCategories)
        {
            HybridDictionary categories = new HybridDictionary();

            // Make sure that the passed paramater is valid.
            if (!AFValid(elementTemplates))
                return categories;

            // Get a reference to the categories if we need to.
            if (!AFValid(afCategories))
                afCategories = AFHelper.GetDatabaseCategories(elementTemplates);

            // Create the list here for sorting.
            ArrayList list = new ArrayList();

            // Check for valid categories - if we don't have any
            // then we should only show the None category.
            if ((afCategories != null) && AFValid(afCategories) && (afCategories.Count > 0))
            {
                // Add the none item first.
                list.Add(Resources.LABEL_NoneEntry);

                // Add a 'None' container first.
                categories[Resources.LABEL_NoneEntry] = new ArrayList();

                // Add all of the other categories here.
                if (afCategories != null)
                {
                    // A category name that appears twice gets a fresh empty list each time, and
                    // its name is added to the ordering list each time.
                    foreach (AFCategory afCategory in afCategories)
                    {
                        if (AFValid(afCategory))
                        {
                            // Add each category found.
                            list.Add(afCategory.Name);

                            // Add a new list for each category.
                            categories[afCategory.Name] = new ArrayList();
                        }
                    }

                    // Sort the list - position 0 is always 'None'.
                    list.Sort(new SimpleSorter(false));
                }

                // Loop through all of the element templates.
                foreach (AFElementTemplate elementTemplate in elementTemplates)
                {
                    // The dictionary is passed by ref so BuildCategoriesList can fill the lists
                    // that belong to the keys created above.
                    if (AFValid(elementTemplate))
                        this.BuildCategoriesList(elementTemplate, ref categories);
                }

                // Sort the items the way we want them.
                HybridDictionary sortedItems = new HybridDictionary();

                // Copies the entries into a new dictionary by walking the sorted name list, so
                // only names in that list are carried over.
                for (int i = 0; i < list.Count; i++)
                {
                    string key = list[i] as string;
                    if (key != null)
                        sortedItems[key] = categories[key];
                }

                // Done here.
                return sortedItems;
            }
            else
            {
                // Loop through all of the element templates.
                foreach (AFElementTemplate elementTemplate in elementTemplates)
                {
                    // Without categories the lists hold the templates themselves, so callers read
                    // the None entry's value as a list of templates.
                    if (AFValid(elementTemplate))
                        list.Add(elementTemplate);
                }

                // Add the items to the none category.
                categories[Resources.LABEL_NoneEntry] = list;
            }

            return categories;
        }

        /// <summary>
        /// Returns the element templates of the rows the user can currently see, but only when a
        /// filter is set and AFList holds element templates; in every other case it returns null.
        /// </summary>
        internal IAFList GetFilteredList()
        {
            AFNamedCollectionList<AFElementTemplate> filteredList = null;

            // Make sure we have valid rows.
            if ((Rows != null) && (Rows.Count > 0))
            {
                // Check for a valid filter.
                if (AFFilter != null)
                {
                    // Make sure we have a valid list.
                    if (AFList != null)
                    {
                        // AFList.ItemIdentity is AFIdentity.ElementTemplates
                        if (AFList.ItemIdentity == AFIdentity.ElementTemplates)
                        {
                            // From here on the result is non-null, even if no row qualifies and
                            // the list stays empty.
                            filteredList = new AFNamedCollectionList<AFElementTemplate>();
                            foreach (AFGridViewRow row in Rows)
                            {
                                // Group headers and paging rows carry no template, and hidden rows
                                // are excluded by the filter, so only visible data rows are
                                // gathered.
                                if ((row != null) && !row.IsGroupRow && !row.IsPageRow && (row.Visible))
                                {
                                    OSIsoft.AF.Asset.AFElementTemplate elementTemplate = row.Tag as OSIsoft.AF.Asset.AFElementTemplate;
                                    if (AFValid(elementTemplate))
                                        filteredList.Add(elementTemplate);
                                }
                            }
                            
                            return filteredList;
                        }
                    }
                }
            }

            return filteredList;
        }
        #region Display Element Templates

        #region Element Templates

		/// <summary>
		/// Shorthand overload that performs a full, ungrouped redisplay of a template list.
		/// </summary>
		protected AFGridViewRow DisplayAFElementTemplates(AFNamedCollectionList<AFElementTemplate> elementTemplates)
		{
		    return DisplayAFElementTemplates(elementTemplates, false);
		}

		/// <summary>
		/// Shorthand overload for a database template collection; it is grouped by category if
		/// ShowCategories is set.
		/// </summary>
		protected AFGridViewRow DisplayAFElementTemplates(AFElementTemplates elementTemplates)
		{
			return DisplayAFElementTemplates(elementTemplates, false);
		}

		/// <summary>
		/// Rebuilds the grid from a plain list of element templates, always without grouping and
		/// without keeping the sort column. It returns the last row added, or null if the list is
		/// empty or every template was filtered out.
		/// </summary>
		protected AFGridViewRow DisplayAFElementTemplates(AFNamedCollectionList<AFElementTemplate> elementTemplates, bool bGroupRedisplay)
		{ 
			AFGridViewRow row = null;
            if (!AFValid(elementTemplates))
                return row;
            
		    try
			{
			    // Set before clearing, so that row removal during the rebuild does not trigger a
			    // selection restore; the finally block restores selection once.
			    IgnoreRestoreSelectedState = true;
				SaveSelectedState(false);
			    
				// The database is taken from the first template, and an empty list leaves
				// CollectionParent null.
				ClearAllRowsAndColumns();
				if (elementTemplates.Count > 0)
				    CollectionParent = elementTemplates[0].Database;
		        else
					CollectionParent = null;

                // Subscribes to the parent database so that changes to it reach this grid.
                AddObjectEvent(CollectionParent);

				AddElementTemplateColumns();
				
				// Filter rule: if mAFFilter is null or not a Type, every valid template is shown;
				// otherwise only templates whose InstanceType equals that Type. For example, with
				// typeof(AFEventFrame) a template whose InstanceType is AFElement gets no row.
				foreach (AFElementTemplate elementTemplate in elementTemplates)
				{
                    if (AFValid(elementTemplate))
                    {
						Type afFilter = mAFFilter as Type;
                        if ((mAFFilter == null) || (afFilter == null) ||
                            (Equals(afFilter, elementTemplate.InstanceType)))
                        {
                            row = AddRow(elementTemplate);
                        }
                    }
				}
			}
			finally
			{
				// Runs even if the rebuild threw, so the grid always gets fresh row indexes and
				// its selection back.
				IgnoreRestoreSelectedState = false;

				SetRowIndexes();
				RestoreSelectedState();
			}
		    return row;
		}

		/// <summary>
		/// Full redisplay of a database's element template collection. With ShowCategories off it
		/// behaves like the list overload. With it on, it makes one group row per category that has
		/// templates and puts the filtered template rows under it. The current sort column and
		/// order are carried across the rebuild.
		/// </summary>
		protected AFGridViewRow DisplayAFElementTemplates(AFElementTemplates elementTemplates, bool bGroupRedisplay)
		{ 
			AFGridViewRow row = null;
            if (!AFValid(elementTemplates))
                return row;

			// These locals hold the sort state through the rebuild; None means no sort is
			// reapplied in the finally block.
			AFGridViewColumn savedSortColumn = null;
			System.Windows.Forms.SortOrder savedOrder = System.Windows.Forms.SortOrder.None;

			try
			{
			    IgnoreRestoreSelectedState = true;
				SaveSelectedState(false);
			    
                // Need to save the sort order so we can restore it later.
                if ((Columns != null) && (Columns.Count > 0))
				{
					// Sort information is only saved when there are columns, because there is no
					// sort to keep otherwise.
					SaveSortInformation();
				}
				// Save it here because ClearAllRowsAndColumns and AddElementTemplateColumns clears this.
				savedSortColumn = this.SavedSortColumn;
				savedOrder		= this.mSavedSortOrder;
				
				ClearAllRowsAndColumns();
				// Unlike the list overload, the parent comes from the collection itself, so an
				// empty collection still gets a database.
				CollectionParent = elementTemplates.Database;

                AddObjectEvent(CollectionParent);

				AddElementTemplateColumns();
                
                if (!this.ShowCategories)
                {
                    foreach (AFElementTemplate elementTemplate in elementTemplates)
					{
                        if (AFValid(elementTemplate))
                        {
							Type afFilter = mAFFilter as Type;
                            if ((mAFFilter == null) || (afFilter == null) ||
                                (Equals(afFilter, elementTemplate.InstanceType)))
                            {
                                row = AddRow(elementTemplate);
                            }
                        }
					}
                }
                else 
                {
                    // If no category collection is returned, the loop below is skipped, and the
                    // grid ends with columns but no rows.
                    AFCategories afCategories = AFHelper.GetDatabaseCategories(elementTemplates);               
            
                    if (afCategories != null)
                    {
                        // Read once and passed to every group row as its indent.
                        int iShiftWidth = this.ShiftWidth;

                        foreach (DictionaryEntry myEntry in GetCategories(elementTemplates, afCategories))
                        {   
                            string key = myEntry.Key as string;
                        
                            // An entry is processed when its key names a valid database category
                            // or is the None label, which has no category object behind it.
                            if (!Empty(key))
                            {
                                AFCategory category = afCategories[key];
                        
                                if (AFValid(category) || (key == Resources.LABEL_NoneEntry))
                                {									
							        ArrayList list = myEntry.Value as ArrayList;							
                                    // Empty category lists get no group row, so groups that have
                                    // no templates are not shown.
                                    if ((list != null) && (list.Count > 0))
                                    {
                                        AFGridViewGroupRow groupRow = AddGroupRow(key, category, iShiftWidth);
									    if (groupRow != null)
									    {
										    for (int i = 0; i < list.Count; i++)
										    {
											    // The lists hold templates here because the
											    // categories path of GetCategories was taken.
											    AFElementTemplate elementTemplate = list[i] as AFElementTemplate;
											    if (AFValid(elementTemplate))
											    {
													Type afFilter = mAFFilter as Type;
                                                    if ((mAFFilter == null) || (afFilter == null) ||
                                                        (Equals(afFilter, elementTemplate.InstanceType)))
                                                    {
                                                        row = AddRow(elementTemplate);
                                                    }

                                                    // row is reset to null after it is grouped. Without
                                                    // this, a template that the filter rejects would add
                                                    // the previous template's row to the group again.
                                                    // For the same reason this branch returns null.
                                                    if (row != null)
                                                    {
                                                        groupRow.Add(row);
                                                        row = null;
                                                    }
											    }
										    }
									    }
									}
                                }
                            }
                        }                       
                        // Orders the group rows once, after all groups have been filled.
                        SortGroupRows();
                    }
                }
			}
			finally
			{
				IgnoreRestoreSelectedState = false;

				SetRowIndexes();
				RestoreSelectedState();

				// The sort is reapplied by column ID because the column objects were rebuilt.
				// Saving it again records the restored state as current.
				if (savedSortColumn != null && savedOrder != System.Windows.Forms.SortOrder.None)
				{
					SetSortColumn(savedSortColumn.ColumnID, savedOrder);
					SaveSortInformation();
				}
			}
		    return row;
		}

		/// <summary>
		/// Adds the element-template columns in a fixed order: Name, Description, Category, then
		/// Severity or Type, then Creation and Modify dates. UpdateRow fills cells by counting
		/// through this same order, so the two must change together. Exactly one of Severity and
		/// Type is added, which makes six columns in all. With an AFEventFrame filter and no
		/// earlier columns, Severity is at index 3 and the dates are at 4 and 5.
		/// </summary>
		protected void AddElementTemplateColumns()
		{
			// Both markers are set to the last column present before any template column is added.
			Columns.LastBitmapColumnIndex	= Columns.Count-1;
			Columns.FixedSizedColumnIndex	= Columns.Count-1;

			int index = Columns.Add(CreateTextColumn(FindColumnString(GridViewColumnNameIDs.Name), Resources.MENU_Name, false));			
			if (index >= 0)
			{
				// The Name column cannot be hidden and shows the row's tree image.
				VisibilityExemptColumnIndex = index;
				this.Columns[index].ShowTreeImage = true;
			}
			// Taken right after Name is added, so the first sort is on Name.
			InitialSortIndex = Columns.Count-1;

			Columns.Add(CreateTextColumn(FindColumnString(GridViewColumnNameIDs.Description), Resources.MENU_Description, false));

			Columns.Add(CreateCategoriesDialogColumn(FindColumnString(GridViewColumnNameIDs.Category), Resources.MENU_Category, false));
				
			// A Severity column only makes sense when event frame templates are listed, so it
			// appears only under that filter.
			if (this.mAFFilter as Type == typeof(OSIsoft.AF.EventFrame.AFEventFrame))
				Columns.Add(CreateComboBoxColumn(FindColumnString(GridViewColumnNameIDs.Severity), Resources.MENU_Severity, false, AFOperations.GetSeverityOptionsString(), false, false, false, false));

            if (this.mAFFilter as Type != typeof(OSIsoft.AF.EventFrame.AFEventFrame))
				Columns.Add(CreateTextColumn(FindColumnString(GridViewColumnNameIDs.Type), Resources.MENU_Type, true));

			// Both date columns are created hidden and can be shown by the user.
			index = Columns.Add(CreateDateColumn(FindColumnString(GridViewColumnNameIDs.CreationDate), Resources.MENU_CreationDate, true));
			SetColumnVisibility(index, false);

			index = Columns.Add(CreateDateColumn(FindColumnString(GridViewColumnNameIDs.ModifyDate), Resources.MENU_ModifyDate, true));
			SetColumnVisibility(index, false);

			SetColumnWidths();

			//// Empty this out.
			mViewableColumns.Clear();
		}

		/// <summary>
		/// Fills one row's cells for an element template in column order. Each cell has its own
		/// try/finally so that index still advances when a cell fails, which keeps later cells
		/// lined up with their columns. A failed cell shows an error, except Category and Type,
		/// which are left as they are. The outer catch also swallows errors from the image lookup.
		/// </summary>
		protected void UpdateRow(AFGridViewRow row, AFElementTemplate elementTemplate)
		{
            if ((row == null) || !AFValid(elementTemplate))
                return;

			// Cleared first so that no text from an earlier fill is left when the row is
			// refreshed.
			row.ClearSafeStrings();

			int index = 0;
			bool bReadOnly = this.IsReadOnly(elementTemplate);
			try
			{
                // The tree image is changed only when a state key is found; otherwise the previous
                // image stays.
                string key = AFImageList.GetStateImageKey(AFImageList.ImageListAFObject20, elementTemplate);
                if (!String.IsNullOrEmpty(key))
					row.TreeImage = AFImageList.ImageListAFObject20.Images[key];

				//// AFElementTemplate.Name
				try
				{
					SetTagCell(row, index, bReadOnly);
					
				}
				catch (Exception ex)
				{
					SetErrorCell(row, index, ex);
				}
				finally
				{
					index++;
				}
				
				//// AFElementTemplate.Description
				try
				{
					SetTextCell(row, index, elementTemplate.Description, bReadOnly);
					
				}
				catch (Exception ex)
				{
					SetErrorCell(row, index, ex);
				}
				finally
				{
					index++;
				}
				
				//// AFElementTemplate.Categories
				try
				{
		            SetAFCategoriesDialogCell(row, index, elementTemplate, bReadOnly);
				}
				catch
				{
					// just skip it here
				}
				finally
				{
					index++;
				}
				
                if (this.mAFFilter as Type == typeof(OSIsoft.AF.EventFrame.AFEventFrame))
				{
					//// AFElementTemplate.Severity
					try
					{
						// Severity is read-only when the template is, or when its PI System does
						// not support notification contact severity.
						SetComboBoxCell(row, index, elementTemplate.Severity, (bReadOnly || !elementTemplate.PISystem.Supports(PISystemFeatures.NotificationContactSeverity)), false, false);
						
					}
					catch (Exception ex)
					{
						SetErrorCell(row, index, ex);					
					}
					finally
					{
						index++;
					}
				}

				if (this.mAFFilter as Type != typeof(OSIsoft.AF.EventFrame.AFEventFrame))
				{
					//// AFElementTemplate.InstanceType
					try
					{
						// Type is always read-only, and it is empty when no known pairing matches.
						SetTextCell(row, index, FindInstanceAndElementType(elementTemplate), true);
					}
					catch
					{
						// skip it
					}
					finally
					{
						index++;
					}
				}
	
				//// AFElementTemplate.DateCreated
				try
				{
					SetDateCell(row, index, FindCreationDate(elementTemplate), true);
					
				}
				catch (Exception ex)
				{
					SetErrorCell(row, index, ex);					
				}
				finally
				{
					index++;
				}
				
				//// AFElementTemplate.DateModified
				try
				{
					SetDateCell(row, index, FindModifyDate(elementTemplate), true);				
				}
				catch (Exception ex)
				{
					SetErrorCell(row, index, ex);
				}
				finally
				{
					index++;
				}
			}
			catch
			{
			}
		}

        /// <summary>
        /// Finds the display text for a template's pairing of element type and instance type. It
        /// does a linear search of InstanceAndElementTypes, skips null entries, and returns the
        /// first entry that matches both values. An invalid template or no match gives
        /// String.Empty.
        /// </summary>
        private string FindInstanceAndElementType(AFElementTemplate template)
        {
            if (AFValid(template))
            {
                for (int instanceAndElementIndex = 0; instanceAndElementIndex < this.InstanceAndElementTypes.Count; instanceAndElementIndex++)
                {
                    InstanceAndElementType instanceAndElementType = InstanceAndElementTypes[instanceAndElementIndex];
                    if (instanceAndElementType != null)
                    {
                        if (instanceAndElementType.AFElementType == template.Type && instanceAndElementType.InstanceType == template.InstanceType)
                            return instanceAndElementType.ToString();
                    }
                }
            }

            return String.Empty;
        }

		/// <summary>
		/// Shows a newly added template. Ungrouped, or while row filtering is active, it appends
		/// one row and refreshes the top-level rows. Grouped, a row can belong in several groups,
		/// so the whole AFList is redisplayed under a wait cursor and SelectTheRow finds the new
		/// template's row.
		/// </summary>
		protected AFGridViewRow AddRowToGroup(AFElementTemplate elementTemplate)
		{
		    AFGridViewRow row = null;
            if (!ShowCategories || this.FilterRows != null)
            {
                row = AddRow(elementTemplate);
				RebuildTopLevelRows();
				EnsureHighlightedRow();
			}
			else 
			{
				try
				{
					this.SetToWaitCursor();
	                // AFList is cast to a database collection, and the grouped overload returns
	                // null, so SelectTheRow is what supplies the row.
	                row = DisplayAFElementTemplates(AFList as AFElementTemplates, true);
	                SelectTheRow(elementTemplate, ref row);
					UpdateScrollbars = true;
				}
				finally
				{
					this.ResetToDefaultCursor();
				}
			}
		    return row;
		}

		/// <summary>
		/// Creates a row for one template, fills its cells before it enters the grid, and then adds
		/// it. An exception is reported through DisplayErrorMessage and is not passed to the
		/// caller.
		/// </summary>
		protected AFGridViewRow AddRow(AFElementTemplate elementTemplate)
		{
			if (!AFValid(elementTemplate))
				return null;

			AFGridViewRow row = null;
			try
			{
                row = new AFGridViewRow(this);
				IntializeRow(row, elementTemplate);
				row.ItemsOpened = false;
				this.UpdateRow(row, elementTemplate);

				AddRow(row);
			}
			catch (Exception ex)
			{
				//// No real error handling can occur here.
				DisplayErrorMessage(this, null, null, ex, false);
			}
			return row;
		}

		/// <summary>
		/// Collects the indexes of rows whose tag is one of the given templates. It scans from the
		/// last row to the first, so the indexes come back in descending order. For example, with
		/// five rows and matches at 1 and 3 it returns [3, 1], or [3] when it stops at the first
		/// find. It returns null rather than an empty list when nothing matches or the input is
		/// null.
		/// </summary>
		protected ArrayList FindTagRowIndex(AFNamedCollectionList<AFElementTemplate> elementTemplates, bool bFindFirstAndStop)
		{ 
			ArrayList rowIndex = new ArrayList();
			if (elementTemplates != null)
			{				
				int count = RowCount;
				for (int i = count-1; i >=0; i--)
				{
                    AFElementTemplate elementTemplate = Rows[i].Tag as AFElementTemplate;
					if ((elementTemplate != null) && elementTemplates.Contains(elementTemplate))
					{
						rowIndex.Add(i);
						if (bFindFirstAndStop)
                            break;
					}
				}

				if (rowIndex.Count > 0)
					return rowIndex;
			}
			return null;	
		}

		/// <summary>
		/// Unsubscribes from every template in the collection; a null collection does nothing.
		/// </summary>
		protected void ClearElementTemplatesEvents(AFElementTemplates elementTemplates)
		{
		    if (elementTemplates != null)
			{
				foreach(OSIsoft.AF.Asset.AFElementTemplate elementTemplate in elementTemplates)
                    RemoveObjectEvent(elementTemplate, true);
			}
		}

		/// <summary>
		/// Refreshes every grid row that shows the given template. If no indexes are passed, they
		/// are looked up. The search stops at the first match only when categories are hidden; with
		/// categories shown, every matching row is refreshed. Indexes outside the current row range
		/// are skipped, and a failure on one row does not stop the others.
		/// </summary>
		protected void UpdateRow(AFElementTemplate elementTemplate, ArrayList rowIndexes)
		{   
            if (!AFValid(elementTemplate))
                return;
		   
			if (rowIndexes == null)
			{
                rowIndexes = FindTagRowIndex(elementTemplate, !ShowCategories);
				if (rowIndexes == null)
					return;
			}

			int count = RowCount;
			AFGridViewRows rows = Rows;
			for (int i = 0; i < rowIndexes.Count; i++)
			{
				int index = (int)rowIndexes[i];
				if (index >= 0 && index <= count - 1)
				{
					try
					{
						AFGridViewRow row = rows[index];
						if (row != null)
						{
							UpdateRow(row, elementTemplate);
							// Repaints the row so that the new cell values appear on screen.
							this.InvalidateRow(index);
						}
					}
					catch (Exception)
					{
					}
				}
			}
		}
        #endregion

        #region Grid Control Methods

        /// <summary>
        /// Writes the value being edited in the current cell back to its element template. The
        /// column is found by column ID or by matching its name. The result is true if nothing was
        /// committed or the commit worked. For Category it is the result of UpdateCategories, and
        /// it is false after an exception.
        /// </summary>
        protected bool CommitElementTemplateChange()
        {
            bool bRetry = true;
            bool bRightMostCell = false;

			try
			{
				this.SetToWaitCursor();
				
				if (ControlEditing(CellControl))
				{
					AFGridViewCell cell = this.CurrentSelection as AFGridViewCell;
					if (cell != null)
					{
						// Whether the cell is in the last column is passed to the retry/cancel
						// prompt when a commit fails.
						bRightMostCell = ((cell.ColumnIndex >= ColumnCount - 1));		

						IGridControl gridControl = CellControl as IGridControl;
						OSIsoft.AF.Asset.AFElementTemplate elementTemplate = cell.Tag as OSIsoft.AF.Asset.AFElementTemplate;

						if (elementTemplate != null)
						{
                            AFGridViewColumn gridColumn = Columns[cell.ColumnIndex];
                            string columnName = gridColumn.Name;
							GridViewColumnNameIDs columnId = gridColumn.ColumnID;

							if (!Empty(columnName))
							{
								if (columnId == GridViewColumnNameIDs.Name || (columnName == FindColumnString(GridViewColumnNameIDs.Name)))
									elementTemplate.Name = gridControl.EditedObjectString;
								else if (columnId == GridViewColumnNameIDs.Description || (columnName == FindColumnString(GridViewColumnNameIDs.Description)))
									elementTemplate.Description = gridControl.EditedObjectString;
								else if (columnId == GridViewColumnNameIDs.Category || (columnName == FindColumnString(GridViewColumnNameIDs.Category)))
								{
									// The edited text becomes the new category list. Categories in
									// the database's element-category set that are missing from it
									// are worked out as deletions.
									string commitItems = gridControl.EditedObjectString;
									StringList currentItemsList = CategoriesListDlg.GetItemsList(commitItems);

									string categoryItems = CategoriesListDlg.GetCategoryItems(elementTemplate.Database.ElementCategories);
									StringList deletedItemsList = CategoriesListDlg.DeletedItems(commitItems, categoryItems);

									//// always commit is true
									bRetry = CategoriesListDlg.UpdateCategories(elementTemplate, currentItemsList, deletedItemsList, currentItemsList,	true, //// always commit items
										true, 
										false);
								}
								else if (columnId == GridViewColumnNameIDs.Severity || (columnName == FindColumnString(GridViewColumnNameIDs.Severity)))
								{
									// The combo box index is used directly as the AFSeverity
									// value, so the option list must be in enum order; for
									// example, index 2 becomes (AFSeverity)2.
									elementTemplate.Severity = ((OSIsoft.AF.EventFrame.AFSeverity)((AFComboBox)CellControl).SelectedIndex);
								}
							}
						}
					}
				}
			}
			catch(Exception ex)
			{
				// A failed commit returns false. If the user picks Cancel at the prompt, the edit
				// is also cancelled.
				bRetry = false;
				if (DisplayRetryCancel(null, this.CellControl, null, null, ex, true, bRightMostCell) == System.Windows.Forms.DialogResult.Cancel)
					this.CancelEditing = true;
			}
			finally
			{
				this.ResetToDefaultCursor();
			}
		    return bRetry;
		}

        #endregion

        #endregion

        #region Display Analysis Templates

        #region Methods that display the Analysis Templates

        /// <summary>
        /// Same grouping as the element-template overload, applied to analysis templates. Names go
        /// to the None label plus each valid category when categories exist; otherwise all valid
        /// templates are placed under None.
        /// </summary>
        protected HybridDictionary GetCategories(AFAnalysisTemplates analysisTemplates, AFCategories afCategories)
        {
            HybridDictionary categories = new HybridDictionary();

            // Make sure that the passed paramater is valid.
            if (!AFValid(analysisTemplates))
                return categories;

            // Get a reference to the categories if we need to.
            if (!AFValid(afCategories))
                afCategories = AFHelper.GetDatabaseCategories(analysisTemplates);

            // Create the list here for sorting.
            ArrayList list = new ArrayList();

            // Check for valid categories - if we don't have any
            // then we should only show the None category.
            if ((afCategories != null) && AFValid(afCategories) && (afCategories.Count > 0))
            {
                // Add the none item first.
                list.Add(Resources.LABEL_NoneEntry);

                // Add a 'None' container first.
                categories[Resources.LABEL_NoneEntry] = new ArrayList();

                // Add all of the other categories here.
                if (afCategories != null)
                {
                    foreach (AFCategory afCategory in afCategories)
                    {
                        if (AFValid(afCategory))
                        {
                            // Add each category found.
                            list.Add(afCategory.Name);

                            // Add a new list for each category.
                            categories[afCategory.Name] = new ArrayList();
                        }
                    }

                    // Sort the list - position 0 is always 'None'.
                    list.Sort(new SimpleSorter(false));
                }

                // Loop through all of the analysis templates.
                foreach (AFAnalysisTemplate analysisTemplate in analysisTemplates)
                {
                    // Fills the per-category lists created above; the dictionary is passed by ref.
                    if (AFValid(analysisTemplate))
                        this.BuildCategoriesList(analysisTemplate, ref categories);
                }

                // Sort the items the way we want them.
                HybridDictionary sortedItems = new HybridDictionary();

                // Rebuilds the result in the order of the sorted name list.
                for (int i = 0; i < list.Count; i++)
                {
                    string key = list[i] as string;
                    if (key != null)
                        sortedItems[key] = categories[key];
                }

                // Done here.
                return sortedItems;
            }
            else
            {
                // Loop through all of the analysis templates.
                foreach (AFAnalysisTemplate analysisTemplate in analysisTemplates)
                {
                    if (AFValid(analysisTemplate))
                        list.Add(analysisTemplate);
                }

                // Add the items to the none category.
                categories[Resources.LABEL_NoneEntry] = list;
            }

            return categories;
        }

        #endregion

        #region AFAnalysisTemplates

        /// <summary>
        /// Shorthand overload for a database analysis template collection.
        /// </summary>
        protected AFGridViewRow DisplayAFAnalysisTemplates(AFAnalysisTemplates analysisTemplates)
        {
            return DisplayAFAnalysisTemplates(analysisTemplates, false);
        }

        /// <summary>
        /// Shorthand overload for a plain list; it never groups.
        /// </summary>
        protected AFGridViewRow DisplayAFAnalysisTemplates(AFNamedCollectionList<AFAnalysisTemplate> analysisTemplates)
        {
            return DisplayAFAnalysisTemplates(analysisTemplates, false);
        }

        /// <summary>
        /// Rebuilds the grid from a list of analysis templates without grouping. Analysis templates
        /// have no type filter, so every valid template gets a row, and the last row added is
        /// returned.
        /// </summary>
        protected AFGridViewRow DisplayAFAnalysisTemplates(AFNamedCollectionList<AFAnalysisTemplate> analysisTemplates, bool bGroupRedisplay)
        {
            AFGridViewRow row = null;
            if (!AFValid(analysisTemplates))
                return row;

            try
            {
                IgnoreRestoreSelectedState = true;

                SaveSelectedState(false);

                ClearAllRowsAndColumns();
                // An empty list leaves CollectionParent null.
                if (analysisTemplates.Count > 0)
                    CollectionParent = analysisTemplates[0].Database;
                else
                    CollectionParent = null;

                AddObjectEvent(CollectionParent);

                AddAnalysisTemplateColumns();

                foreach (AFAnalysisTemplate analysisTemplate in analysisTemplates)
                {
                    if (AFValid(analysisTemplate))
                    {
                        row = AddRow(analysisTemplate);
                    }
                }
            }
            finally
            {
                IgnoreRestoreSelectedState = false;

                SetRowIndexes();
                RestoreSelectedState();
            }
            return row;
        }

        /// <summary>
        /// Full redisplay of a database's analysis templates, grouped by category when
        /// ShowCategories is set. Unlike the element-template version it does not keep the sort
        /// column, and in grouped mode it returns the last row added.
        /// </summary>
        protected AFGridViewRow DisplayAFAnalysisTemplates(AFAnalysisTemplates analysisTemplates, bool bGroupRedisplay)
        {
            AFGridViewRow row = null;
            if (!AFValid(analysisTemplates))
                return row;

            try
            {
                IgnoreRestoreSelectedState = true;

                SaveSelectedState(false);

                ClearAllRowsAndColumns();
                // The collection supplies the database even when it is empty.
                CollectionParent = analysisTemplates.Database;

                AddObjectEvent(CollectionParent);

                AddAnalysisTemplateColumns();

                if (!this.ShowCategories)
                {
                    foreach (AFAnalysisTemplate analysisTemplate in analysisTemplates)
                    {
                        if (AFValid(analysisTemplate))
                        {
                            row = AddRow(analysisTemplate);
                        }
                    }
                }
                else
                {
                    // A null category collection leaves the grid with columns but no rows.
                    AFCategories afCategories = AFHelper.GetDatabaseCategories(analysisTemplates);

                    if (afCategories != null)
                    {
                        int iShiftWidth = this.ShiftWidth;

                        foreach (DictionaryEntry myEntry in GetCategories(analysisTemplates, afCategories))
                        {
                            string key = myEntry.Key as string;

                            if (!Empty(key))
                            {                        
                                AFCategory category = afCategories[key];

                                // The None label has no matching category object, so it is let
                                // through by name.
                                if (AFValid(category) || (key == Resources.LABEL_NoneEntry))
                                {
                                    ArrayList list = myEntry.Value as ArrayList;
                                    if ((list != null) && (list.Count > 0))
                                    {
                                        AFGridViewGroupRow groupRow = AddGroupRow(key, category, iShiftWidth);
                                        if (groupRow != null)
                                        {
                                            for (int i = 0; i < list.Count; i++)
                                            {   
                                                AFAnalysisTemplate analysisTemplate = list[i] as AFAnalysisTemplate;
                                                if (AFValid(analysisTemplate))
                                                {
                                                    row = AddRow(analysisTemplate);
                                                    // No filter applies here, so row is always freshly
                                                    // assigned and needs no reset between templates.
                                                    if (row != null)
                                                    {
                                                        groupRow.Add(row);
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }                       
                        SortGroupRows();
                    }
                }
            }
            finally
            {
                IgnoreRestoreSelectedState = false;

                SetRowIndexes();
                RestoreSelectedState();
            }
            return row;
        }

        /// <summary>
        /// Adds five analysis-template columns: Name, Description, Category, Creation date and
        /// Modify date. The analysis UpdateRow fills them in this exact order.
        /// </summary>
        protected void AddAnalysisTemplateColumns()
        {
            Columns.LastBitmapColumnIndex = Columns.Count - 1;
            Columns.FixedSizedColumnIndex = Columns.Count - 1;

            int index = Columns.Add(CreateTextColumn(FindColumnString(GridViewColumnNameIDs.Name), Resources.MENU_Name, false));
            if (index >= 0)
            {
                VisibilityExemptColumnIndex = index;
                this.Columns[index].ShowTreeImage = true;
            }

            // Read after Name is added, so the first sort is on Name.
            InitialSortIndex = Columns.Count - 1;

            Columns.Add(CreateTextColumn(FindColumnString(GridViewColumnNameIDs.Description), Resources.MENU_Description, false));
            Columns.Add(CreateCategoriesDialogColumn(FindColumnString(GridViewColumnNameIDs.Category), Resources.MENU_Category, false));

            index = Columns.Add(CreateDateColumn(FindColumnString(GridViewColumnNameIDs.CreationDate), Resources.MENU_CreationDate, true));
            SetColumnVisibility(index, false);

            index = Columns.Add(CreateDateColumn(FindColumnString(GridViewColumnNameIDs.ModifyDate), Resources.MENU_ModifyDate, true));
            SetColumnVisibility(index, false);

            SetColumnWidths();

            //// Empty this out.
            mViewableColumns.Clear();
        }

        /// <summary>
        /// Fills an analysis template's cells by the same counting scheme as the element version,
        /// covering Name, Description, Category and the two dates. Each cell's finally block
        /// advances the index even when that cell fails. A failed Category cell is left silently,
        /// and other failures show an error.
        /// </summary>
        protected void UpdateRow(AFGridViewRow row, AFAnalysisTemplate analysisTemplate)
        {
            if ((row == null) || !AFValid(analysisTemplate))
                return;

            row.ClearSafeStrings();

            int index = 0;
            bool bReadOnly = this.IsReadOnly(analysisTemplate);
            try
            {
                string key = AFImageList.GetStateImageKey(AFImageList.ImageListAFObject20, analysisTemplate);
                if (!String.IsNullOrEmpty(key))
                    row.TreeImage = AFImageList.ImageListAFObject20.Images[key];

                //// AFAnalysisTemplate.Name
                try
                {
                    SetTagCell(row, index, bReadOnly);

                }
                catch (Exception ex)
                {
                    SetErrorCell(row, index, ex);
                }
                finally
                {
                    index++;
                }

                //// AFAnalysisTemplate.Description
                try
                {
                    SetTextCell(row, index, analysisTemplate.Description, bReadOnly);

                }
                catch (Exception ex)
                {
                    SetErrorCell(row, index, ex);
                }
                finally
                {
                    index++;
                }

                //// AFAnalysisTemplate.Categories
                try
                {
                    SetAFCategoriesDialogCell(row, index, analysisTemplate, bReadOnly);
                }
                catch
                {
                    // just skip it here
                }
                finally
                {
                    index++;
                }

                //// AFAnalysisTemplate.DateCreated
                try
                {
                    SetDateCell(row, index, FindCreationDate(analysisTemplate), true);

                }
                catch (Exception ex)
                {
                    SetErrorCell(row, index, ex);
                }
                finally
                {
                    index++;
                }

                //// AFAnalysisTemplate.DateModified
                try
                {
                    SetDateCell(row, index, FindModifyDate(analysisTemplate), true);
                }
                catch (Exception ex)
                {
                    SetErrorCell(row, index, ex);
                }
                finally
                {
                    index++;
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Shows a newly added analysis template. It appends one row when ungrouped or while row
        /// filtering is active; otherwise it redisplays the whole AFList and finds the new row with
        /// SelectTheRow.
        /// </summary>
        protected AFGridViewRow AddRowToGroup(AFAnalysisTemplate analysisTemplate)
        {
            AFGridViewRow row = null;
            if (!ShowCategories || this.FilterRows != null)
            {
                row = AddRow(analysisTemplate);
                RebuildTopLevelRows();
                EnsureHighlightedRow();
            }
            else
            {
                try
                {
                    this.SetToWaitCursor();
                    row = DisplayAFAnalysisTemplates(AFList as AFAnalysisTemplates, true);
                    SelectTheRow(analysisTemplate, ref row);
                    UpdateScrollbars = true;
                }
                finally
                {
                    this.ResetToDefaultCursor();
                }
            }
            return row;
        }

        /// <summary>
        /// Creates, fills and adds one analysis template row, reporting any exception through
        /// DisplayErrorMessage instead of throwing it.
        /// </summary>
        protected AFGridViewRow AddRow(AFAnalysisTemplate analysisTemplate)
        {
            if (!AFValid(analysisTemplate))
                return null;

            AFGridViewRow row = null;
            try
            {
                row = new AFGridViewRow(this);
                IntializeRow(row, analysisTemplate);
                row.ItemsOpened = false;
                this.UpdateRow(row, analysisTemplate);

                AddRow(row);
            }
            catch (Exception ex)
            {
                //// No real error handling can occur here.
                DisplayErrorMessage(this, null, null, ex, false);
            }
            return row;
        }

        #endregion
            
        #endregion
    }
}
