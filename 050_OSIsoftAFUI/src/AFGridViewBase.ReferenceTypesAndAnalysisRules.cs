namespace OSIsoft.AF.UI
{
	using System;
	using System.Collections;
	using System.Collections.Specialized;
	using System.ComponentModel;
	using System.Data;
	using System.Diagnostics.CodeAnalysis;
	using System.Globalization;
	using System.Text;
	using System.Windows.Forms;

	using OSIsoft.AF;
	using OSIsoft.AF.Asset;
	using OSIsoft.AF.Analysis;
	using OSIsoft.AF.Search;
	using OSIsoft.AF.Time;

	using OSIsoft.AF.UI.Properties;

	public partial class AFGridViewBase : AFPropertyPage
	{
		#region Private Functions

		/// <summary>
		/// Adds the analsis rule children.
		/// </summary>
		/// <param name="analysisRule">The analysis rule.</param>
		/// <param name="row">The row.</param>
		/// <param name="bThisRowOnly">if set to <c>true</c> [b this row only].</param>
		/// <returns></returns>
		[SuppressMessage( "Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "1", Justification = "OK to pass null." )]
		private bool AddAnalsisRuleChildren( AFAnalysisRule analysisRule, AFGridViewRow row, bool bThisRowOnly )
		{
			bool lostRows = false;

			// I only want to add rows that are visibly gone if they have children

			if ( analysisRule != null && analysisRule.HasChildren )
			{
				// A matching count is taken to mean nothing is missing, and no row is searched.
				// Only when the counts differ is each child rule looked up.
				if ( analysisRule.AnalysisRules.Count != row.RowCount )
				{
					// In the case with a filter where we get retriggers and find the child rows as we go along, this loop will check to see if they actually exist.
					AFNamedCollectionList<AFAnalysisRule> analysisRulesMissing = new AFNamedCollectionList<AFAnalysisRule>(); // we need to find which rules are missing

					foreach ( AFAnalysisRule externalAR in analysisRule.AnalysisRules )
					{
						if ( AFValid( externalAR ) && row.FindRow( externalAR ) == null )
							analysisRulesMissing.Add( externalAR );
					}

					AFGridViewRow parentRow = null;
					// With bThisRowOnly false, parentRow stays null, and AddRow then finds the
					// parent by searching the row tags.
					if ( bThisRowOnly ) // this is used in the retry mode for torn rows...
						parentRow = row;

					foreach ( AFAnalysisRule analysisRuleMissing in analysisRulesMissing )
					{
						// The result is true as soon as one missing child is re-added, so the
						// caller knows rows were restored.
						lostRows = true;
						AddRow( analysisRuleMissing, parentRow );
					}
				}
			}

			return lostRows;
		}

		#endregion

		#region Protected Functions

		/// <summary>
		/// Finds the tag row index.
		/// </summary>
		/// <param name="analysisTemplates">The analysis templates.</param>
		/// <param name="bFindFirstAndStop">if set to <c>true</c> [b find first and stop].</param>
		/// <returns></returns>
		[SuppressMessage( "Microsoft.Design", "CA1002:DoNotExposeGenericLists" )]
		protected ArrayList FindTagRowIndex( AFNamedCollectionList<AFAnalysisTemplate> analysisTemplates, bool bFindFirstAndStop )
		{
			ArrayList arrayList = new ArrayList();

			if ( analysisTemplates != null )
			{
				int rowCount = RowCount;
				AFGridViewRows rows = Rows;

				// The scan runs from the last row down, so with bFindFirstAndStop the index
				// returned is the highest-numbered matching row.
				for ( int i = rowCount - 1; i >= 0; i-- )
				{
					AFAnalysisTemplate obj = rows[i].Tag as AFAnalysisTemplate; // the tag is our analysis templates
					if ( obj != null && analysisTemplates.Contains( obj ) )
					{
						arrayList.Add( i ); // find all rows using this analysis templates

						if ( bFindFirstAndStop )
						{
							break;
						}
					}
				}

				if ( arrayList.Count > 0 )
				{
					return arrayList;
				}
			}

			// Null, not an empty list, means no match, so callers test for null.
			return null;
		}

		/// <summary>
		/// Clears the analysis templates events.
		/// </summary>
		/// <param name="analysisTemplates">The analysis templates.</param>
		[SuppressMessage( "Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "1", Justification = "OK to pass null." )]
		protected void ClearAnalysisTemplatesEvents( AFAnalysisTemplates analysisTemplates )
		{
			if ( analysisTemplates != null )
			{
				foreach ( AFAnalysisTemplate analysisTemplate in analysisTemplates )
				{
					RemoveObjectEvent( analysisTemplate, true );
				}
			}
		}

		/// <summary>
		/// Updates the analysis template's row(s). This is used to show additional properties by decorating the original text.
		/// </summary>
		/// <param name="analysisTemplate">The analysis template.</param>
		/// <param name="rowIndexes">The row indexes that contain this AF object as part of the Tag.</param>
		[SuppressMessage( "Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "1", Justification = "OK to pass null." )]
		protected void UpdateRow( AFAnalysisTemplate analysisTemplate, ArrayList rowIndexes )
		{
			if ( !AFValid( analysisTemplate ) )
				return;

			if ( rowIndexes == null )
			{
				// When categories are shown, one template can appear in several groups, so every
				// match is collected. Without categories the search stops at the first match.
				rowIndexes = FindTagRowIndex( analysisTemplate, !ShowCategories );
				if ( rowIndexes == null )
					return;
			}

			bool rowLost = false;
			int rowCount = RowCount;
			AFGridViewRows rows = Rows;

			for ( int j = 0; j < rowIndexes.Count; j++ )
			{
				int i = (int)rowIndexes[j];
				// Indexes passed in by the caller may be stale after rows were removed, so any
				// index outside 0..rowCount-1 is skipped.
				if ( ( i >= 0 ) && ( i <= rowCount - 1 ) )
				{
					try
					{
						AFGridViewRow row = rows[i];
						if ( row != null )
						{
							UpdateRow( row, analysisTemplate );
							InvalidateRow( i );
						}
					}
					catch ( Exception )
					{
						if ( !rowLost )
						{
							rowLost = true;
						}
					}
				}
			}
		}

		/// <summary>
		/// Commits the analysis template change.
		/// </summary>
		/// <returns></returns>
		[SuppressMessage( "Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes" )]
		protected bool CommitAnalysisTemplateChange()
		{
			bool bSuccess = true;
			bool movingForward = false;
			try
			{
				SetToWaitCursor();

				if ( ControlEditing( CellControl ) )
				{
					AFGridViewCell cell = CurrentSelection as AFGridViewCell;
					if ( cell != null )
					{
						// When the edit is in the last column, the retry dialog is told that
						// editing is moving forward.
						movingForward = cell.ColumnIndex >= ColumnCount - 1;

						IGridControl gridControl = CellControl as IGridControl;

						AFAnalysisTemplate analysisTemplate = cell.Tag as AFAnalysisTemplate;
						if ( analysisTemplate != null )
						{
							AFGridViewColumn gridViewColumn = Columns[cell.ColumnIndex];
							string columnName = gridViewColumn.Name;
							GridViewColumnNameIDs columnID = gridViewColumn.ColumnID;
							if ( !Empty( columnName ) )
							{
								// The column is matched by its ID or by its name, so a column
								// whose ID is unset is still recognised by its name.
								if ( ( columnID == GridViewColumnNameIDs.Name ) || ( columnName == FindColumnString( GridViewColumnNameIDs.Name ) ) )
								{
									analysisTemplate.Name = gridControl.EditedObjectString;
								}
								else if ( ( columnID == GridViewColumnNameIDs.Description ) || ( columnName == FindColumnString( GridViewColumnNameIDs.Description ) ) )
								{
									analysisTemplate.Description = gridControl.EditedObjectString;
								}
								else if ( ( columnID == GridViewColumnNameIDs.Category ) || ( columnName == FindColumnString( GridViewColumnNameIDs.Category ) ) )
								{
									string editedones = gridControl.EditedObjectString;
									StringList itemsList = CategoriesListDlg.GetItemsList( editedones );
									string allCategoryItems = CategoriesListDlg.GetCategoryItems( ( analysisTemplate.Database as AFDatabase ).AnalysisCategories );
									StringList deletedItems = CategoriesListDlg.DeletedItems( editedones, allCategoryItems );

									// Only the Category edit can report failure through the return
									// value. Other setters report failure by throwing, which goes
									// to the catch below.
									bSuccess = CategoriesListDlg.UpdateCategories( analysisTemplate, itemsList, deletedItems, itemsList, true, true, false );
								}
							}
						}
					}
				}
			}
			catch ( Exception ex ) // If commit fails for any reason.
			{
				bSuccess = false;

				// The retry dialog decides the outcome. Cancel abandons the edit; any other answer
				// leaves editing open and returns false so the value can be saved again.
				if ( DisplayRetryCancel( null, CellControl, null, null, ex, true, movingForward ) == DialogResult.Cancel )
				{
					CancelEditing = true;
				}
			}
			finally
			{
				ResetToDefaultCursor();
			}

			return bSuccess;
		}

		/// <summary>
		/// Gets the AF Categories and the associated AF reference types or None and the associated AF reference types that have no matching category(s).
		/// </summary>
		/// <param name="referenceTypes">The reference types.</param>
		/// <returns></returns>
		[SuppressMessage( "Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0", Justification = "OK to pass null." )]
		[SuppressMessage( "Microsoft.Design", "CA1002:DoNotExposeGenericLists" )]
		[SuppressMessage( "Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "1", Justification = "OK to pass null." )]
		protected HybridDictionary GetCategories( AFReferenceTypes referenceTypes, AFCategories afCategories )
		{
			HybridDictionary allCategories = new HybridDictionary();

			if ( !AFValid( referenceTypes ) )
				return allCategories;

			if ( !AFValid( afCategories ) )
				afCategories = AFHelper.GetDatabaseCategories( referenceTypes );

			// categoryKeys keeps the key order, because HybridDictionary does not keep insertion
			// order once it holds many entries.
			ArrayList categoryKeys = new ArrayList(); // we will need the original list for ordering

			if ( afCategories == null || !AFValid( afCategories ) || afCategories.Count <= 0 )
			{
				// Add all the AF Reference Types to the NoneEntry collection; no need to sort

				foreach ( AFReferenceType referenceType in referenceTypes )
				{
					if ( AFValid( referenceType ) ) // this can happen on retry/discard mode when doing asynch calls
					{
						categoryKeys.Add( referenceType );
					}
				}

				// With no categories, the None entry is the only key and it holds every valid
				// reference type, in collection order.
				allCategories[Resources.LABEL_NoneEntry] = categoryKeys;
				return allCategories;
			}

			// The None key is sorted together with the category names; it is not pinned to the
			// top.
			categoryKeys.Add( Resources.LABEL_NoneEntry );
			allCategories[Resources.LABEL_NoneEntry] = new ArrayList();// All empty because we will add them later

			if ( afCategories != null )
			{
				foreach ( AFCategory category in afCategories )
				{
					if ( AFValid( category ) ) // this can happen on retry/discard mode when doing asynch calls
					{
						categoryKeys.Add( category.Name );
						allCategories[category.Name] = new ArrayList();// All empty because we will add them later
					}
				}

				categoryKeys.Sort( new SimpleSorter( false ) ); // do ascending order
			}

			foreach ( AFReferenceType referenceType in referenceTypes )
			{
				if ( AFValid( referenceType ) ) // this can happen on retry/discard mode when doing asynch calls
				{
					BuildCategoriesList( referenceType, ref allCategories );
				}
			}

			HybridDictionary tempDict = new HybridDictionary();
			// The result is rebuilt in sorted key order. Non-string keys are skipped, though here
			// every key is a string.
			for ( int i = 0; i < categoryKeys.Count; i++ )
			{
				string key = categoryKeys[i] as string;
				if ( key != null ) // will only be <None> or collection of AF Categories
					tempDict[key] = allCategories[key];
			}

			return tempDict;
		}

		/// <summary>
		/// Display the specified hierarchy of AF Reference Types.
		/// </summary>
		/// <param name="referenceTypes">The AF Reference Types to display.</param>
		[SuppressMessage( "Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0", Justification = "OK to pass null -- validated elsewhere." )]
		protected AFGridViewRow DisplayAFReferenceTypes( AFReferenceTypes referenceTypes )
		{
			return DisplayAFReferenceTypes( referenceTypes, false );
		}

		/// <summary>
		/// Display the specified hierarchy of AF Reference Types.
		/// </summary>
		/// <param name="referenceTypes">The AF Reference Types to display.</param>
		/// <param name="bGroupRedisplay">if set to <c>true</c> [b group redisplay].</param>
		[SuppressMessage( "Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0", Justification = "OK to pass null -- validated elsewhere." )]
		protected AFGridViewRow DisplayAFReferenceTypes( AFReferenceTypes referenceTypes, bool bGroupRedisplay )
		{
			AFGridViewRow lastRow = null;

			if ( !AFValid( referenceTypes ) )
				return lastRow;

			AFGridViewColumn savedSortColumn = null;
			SortOrder savedSortOrder = SortOrder.None;

			try
			{
				// We don't want to restore the selected state until the end 
				// of this method because we need to finish building the complete UI first.  

				IgnoreRestoreSelectedState = true;
				// Selection and sort are saved before ClearAllRowsAndColumns wipes them. Both are
				// restored in finally, so they come back even if building the grid throws.
				SaveSelectedState( false );

				if ( ( Columns != null ) && ( Columns.Count > 0 ) )
					SaveSortInformation();
				savedSortColumn = SavedSortColumn;
				savedSortOrder = mSavedSortOrder;

				ClearAllRowsAndColumns();

				CollectionParent = referenceTypes.Database;
				AddObjectEvent( CollectionParent );

				AddReferenceTypeColumns( referenceTypes );

				if ( !ShowCategories ) // add rows without categories
				{
					foreach ( AFReferenceType referenceType in referenceTypes )
					{
						if ( AFValid( referenceType ) ) // this can happen on retry/discard mode when doing asynch calls
						{
							lastRow = AddRow( referenceType );
						}
					}
				}
				else // add rows with categories
				{
					AFCategories afCategories = AFHelper.GetDatabaseCategories( referenceTypes );

					// afCategories could be null if corrupt Database
					if ( afCategories != null )
					{
						// The indent is read once and used for every group row.
						int iShiftWidth = ShiftWidth;
						foreach ( DictionaryEntry entry in GetCategories( referenceTypes, afCategories ) )
						{
							string categoryName = entry.Key as string;
							if ( !Empty( categoryName ) )
							{
								AFCategory afCategory = afCategories[categoryName];
								// The None label is not a real category, so it is let through even
								// though the category lookup finds nothing valid for it.
								if ( AFValid( afCategory ) || ( categoryName == Properties.Resources.LABEL_NoneEntry ) )
								{
									ArrayList tagInCategories = entry.Value as ArrayList;
									// Categories with no reference types get no group row.
									if ( ( tagInCategories != null ) && ( tagInCategories.Count > 0 ) )
									{
										AFGridViewGroupRow groupRow = AddGroupRow( categoryName, afCategory, iShiftWidth );
										if ( groupRow != null )
										{
											for ( int i = 0; i < tagInCategories.Count; i++ )
											{
												AFReferenceType referenceType = tagInCategories[i] as AFReferenceType;
												if ( AFValid( referenceType ) ) // this can happen on retry/discard mode when doing asynch calls
												{
													lastRow = AddRow( referenceType );
													if ( lastRow != null )
														groupRow.Add( lastRow );
												}
											}
										}
									}
								}
							}
						}

						// Group rows are sorted after every group is filled.
						SortGroupRows();
					}
				}
			}
			finally
			{
				IgnoreRestoreSelectedState = false;
				SetRowIndexes();
				RestoreSelectedState();

				// The sort is reapplied only if one was active before the grid was rebuilt.
				if ( ( savedSortColumn != null ) && ( savedSortOrder != SortOrder.None ) )
				{
					SetSortColumn( savedSortColumn.ColumnID, savedSortOrder );
					SaveSortInformation();
				}
			}

			return lastRow;
		}

		// This is only a base function, and does not add the rows.
		/// <summary>
		/// Add columns to the for the AFReferenceType.
		/// </summary>
		/// <param name="referenceTypes">AF ReferenceTypes to add.</param>
		[SuppressMessage( "Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0", Justification = "OK to pass null." )]
		protected void AddReferenceTypeColumns( AFReferenceTypes referenceTypes )
		{
			// Need to know what columns have the bitmap columns so the width of the column is adjusted properly.
			// Call this before adding columns.  NOTE: Bitmaps are not visible columns.

			AFDatabase db = AFHelper.GetDatabase( referenceTypes );

			// Columns.Count - 1 is read before any column is added; on a fresh grid this is -1,
			// meaning no bitmap or fixed-size column.
			Columns.LastBitmapColumnIndex = Columns.Count - 1;

			Columns.FixedSizedColumnIndex = Columns.Count - 1;

			int column = Columns.Add( CreateTextColumn( FindColumnString( GridViewColumnNameIDs.Name ), Resources.MENU_Name, false ) );
			if ( column >= 0 )
			{
				// The Name column cannot be hidden and carries the tree image. InitialSortIndex
				// points at it because it is the last column added at this point.
				VisibilityExemptColumnIndex = column;
				Columns[column].ShowTreeImage = true;
			}
			InitialSortIndex = Columns.Count - 1;

			column = Columns.Add( CreateTextColumn( FindColumnString( GridViewColumnNameIDs.ChildName ), Resources.MENU_ChildName, false ) );
			column = Columns.Add( CreateTextColumn( FindColumnString( GridViewColumnNameIDs.ParentName ), Resources.MENU_ParentName, false ) );
			column = Columns.Add( CreateComboBoxColumn( FindColumnString( GridViewColumnNameIDs.Strength ), Resources.MENU_Strength, false, AFHelper.ReferenceStrengths(), false, false ) );
			column = Columns.Add( CreateCategoriesDialogColumn( FindColumnString( GridViewColumnNameIDs.Category ), Resources.MENU_Category, false ) );
			{
				// Both template combo boxes share one list. Without a database the list is empty,
				// so only the null choice is offered.
				ArrayList elementTemplates;
				if ( db != null )
					elementTemplates = AFHelper.ElementTemplates( db.ElementTemplates, false, false, true, AFSearchField.Name, true );
				else
					elementTemplates = new ArrayList();

				column = Columns.Add( CreateComboBoxColumn( FindColumnString( GridViewColumnNameIDs.AllowedParentElementTemplate ), Resources.MENU_AllowedParentElementTemplate, false, elementTemplates, false, false, true, false ) );
				column = Columns.Add( CreateComboBoxColumn( FindColumnString( GridViewColumnNameIDs.AllowedChildElementTemplate ), Resources.MENU_AllowedChildElementTemplate, false, elementTemplates, false, false, true, false ) );
			}

			column = Columns.Add( CreateDateColumn( FindColumnString( GridViewColumnNameIDs.CreationDate ), Resources.MENU_CreationDate, true ) );
			// The date columns are read-only and start hidden.
			SetColumnVisibility( column, false );

			column = Columns.Add( CreateDateColumn( FindColumnString( GridViewColumnNameIDs.ModifyDate ), Resources.MENU_ModifyDate, true ) );
			SetColumnVisibility( column, false );

			SetColumnWidths();
			// The viewable-column cache is cleared so it is rebuilt from the new columns.
			mViewableColumns.Clear();
		}

		/// <summary>
		/// Adds a row for the ReferenceType that might be in a group of rows.
		/// </summary>
		/// <param name="referenceType">The reference type.</param>
		/// <returns></returns>
		[SuppressMessage( "Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0", Justification = "OK to pass null." )]
		protected AFGridViewRow AddRowToGroup( AFReferenceType referenceType )
		{
			AFGridViewRow lastRow = null;

			// Without categories, or while a filter is on, the row is simply appended. With
			// categories, the whole grid is redrawn so the new type lands in its category group.
			if ( !ShowCategories || ( FilterRows != null ) )
			{
				lastRow = AddRow( referenceType );
				RebuildTopLevelRows();
				EnsureHighlightedRow();
			}
			else
			{
				try
				{
					SetToWaitCursor();

					lastRow = DisplayAFReferenceTypes( AFList as AFReferenceTypes, true ); // true shows we are doing a redisplay

					// After the full redisplay, lastRow is pointed at the row of the added
					// reference type.
					SelectTheRow( referenceType, ref lastRow );

					UpdateScrollbars = true;
				}
				finally
				{
					ResetToDefaultCursor();
				}
			}

			return lastRow;
		}

		/// <summary>
		/// Clears the reference types events.
		/// </summary>
		/// <param name="referenceTypes">The reference types.</param>
		[SuppressMessage( "Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "1", Justification = "OK to pass null." )]
		protected void ClearReferenceTypesEvents( AFReferenceTypes referenceTypes )
		{
			if ( referenceTypes != null )
			{
				foreach ( AFReferenceType referenceType in referenceTypes )
				{
					RemoveObjectEvent( referenceType, true );
				}
			}
		}

		/// <summary>
		/// Updates the AF reference type's row. This is used to show additional properties.
		/// </summary>
		/// <param name="row">The row.</param>
		/// <param name="referenceType">The AF reference type.</param>
		[SuppressMessage( "Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes" )]
		[SuppressMessage( "Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "1", Justification = "OK to pass null." )]
		protected void UpdateRow( AFGridViewRow row, AFReferenceType referenceType )
		{
			if ( ( row == null ) || !AFValid( referenceType ) )
				return;

			row.ClearSafeStrings();

			// The cells below are filled by position and must follow the column order of
			// AddReferenceTypeColumns: Name, ChildName, ParentName, Strength, Category, two
			// element-template columns, CreationDate, ModifyDate.
			int iColumn = 0;
			bool bReadOnly = IsReadOnly( referenceType );
			string stateKey;

			try
			{
				// tree images
				stateKey = AFImageList.GetStateImageKey( AFImageList.ImageListAFObject20, referenceType );
				if ( !String.IsNullOrEmpty( stateKey ) )
					row.TreeImage = AFImageList.ImageListAFObject20.Images[stateKey];

				try
				{
					SetTagCell( row, iColumn, bReadOnly );
				}
				catch ( Exception ex )
				{
					SetErrorCell( row, iColumn, ex );
				}
				finally
				{
					// The increment sits in finally so a failed cell still moves later values on
					// to their own columns.
					iColumn++;
				}

				try
				{
					SetTextCell( row, iColumn, referenceType.ChildName, bReadOnly );
				}
				catch ( Exception ex )
				{
					SetErrorCell( row, iColumn, ex );
				}
				finally
				{
					iColumn++;
				}

				try
				{
					SetTextCell( row, iColumn, referenceType.ParentName, bReadOnly );
				}
				catch ( Exception ex )
				{
					SetErrorCell( row, iColumn, ex );
				}
				finally
				{
					iColumn++;
				}

				try
				{
					SetAFTypeComboBoxCell( row, iColumn, referenceType.Strength, bReadOnly, false ); // false says short description of strength is fine
				}
				catch ( Exception ex )
				{
					SetErrorCell( row, iColumn, ex );
				}
				finally
				{
					iColumn++;
				}

				try
				{
					// A failure here leaves the cell unchanged instead of showing an error cell,
					// as with the two template columns below.
					SetAFCategoriesDialogCell( row, iColumn, referenceType, bReadOnly );
				}
				catch ( Exception )
				{
				}
				finally
				{
					iColumn++;
				}

				try
				{
					// The trailing true lets a null template be shown, meaning no restriction on
					// the allowed parent.
					SetAFTypeComboBoxCell( row, iColumn, referenceType.AllowedParentElementTemplate, bReadOnly, false, true ); // null is okay
				}
				catch ( Exception )
				{
				}
				finally
				{
					iColumn++;
				}

				try
				{
					SetAFTypeComboBoxCell( row, iColumn, referenceType.AllowedChildElementTemplate, bReadOnly, false, true ); // null is okay
				}
				catch ( Exception )
				{
				}
				finally
				{
					iColumn++;
				}

				try
				{
					// The cast throws if the creation date cannot be converted to DateTime; the
					// error then shows in this cell.
					SetDateCell( row, iColumn, (DateTime)FindCreationDate( referenceType ), true );
				}
				catch ( Exception ex )
				{
					SetErrorCell( row, iColumn, ex );
				}
				finally
				{
					iColumn++;
				}

				try
				{
					SetDateCell( row, iColumn, (DateTime)FindModifyDate( referenceType ), true );
				}
				catch ( Exception ex )
				{
					SetErrorCell( row, iColumn, ex );
				}
				finally
				{
					iColumn++;
				}
			}
			catch ( Exception )
			{
			}
		}

		/// <summary>
		/// Add the row for the ReferenceType.
		/// </summary>
		/// <param name="referenceType">ReferenceType to add.</param>
		[SuppressMessage( "Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes" )]
		[SuppressMessage( "Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0", Justification = "OK to pass null." )]
		protected AFGridViewRow AddRow( AFReferenceType referenceType )
		{
			if ( !AFValid( referenceType ) )
				return null;

			AFGridViewRow row = null;
			try
			{
				row = new AFGridViewRow( this );

				IntializeRow( row, referenceType );

				row.ItemsOpened = false;

				UpdateRow( row, referenceType );

				// The row is refreshed before it is added to the grid. The analysis-rule version
				// adds the row first because it has to be linked to its parent.
				AddRow( row );
			}
			catch ( Exception ex )
			{
				// The StringBuilder is created and thrown away; the error is reported by
				// DisplayErrorMessage.
				new StringBuilder();

				DisplayErrorMessage( this, null, null, ex, false );
			}

			return row;
		}

		/// <summary>
		/// Finds the tag row index.
		/// </summary>
		/// <param name="referenceTypes">The reference types.</param>
		/// <param name="bFindFirstAndStop">if set to <c>true</c> [b find first and stop].</param>
		/// <returns></returns>
		[SuppressMessage( "Microsoft.Design", "CA1002:DoNotExposeGenericLists" )]
		protected ArrayList FindTagRowIndex( AFNamedCollectionList<AFReferenceType> referenceTypes, bool bFindFirstAndStop )
		{
			ArrayList arrayList = new ArrayList();

			if ( referenceTypes != null )
			{
				int rowCount = RowCount;
				AFGridViewRows rows = Rows;

				for ( int i = rowCount - 1; i >= 0; i-- )
				{
					AFReferenceType obj = rows[i].Tag as AFReferenceType; // the tag is our reference type
					if ( obj != null && referenceTypes.Contains( obj ) )
					{
						arrayList.Add( i ); // find all rows using this reference type

						if ( bFindFirstAndStop )
						{
							break;
						}
					}
				}

				if ( arrayList.Count > 0 )
				{
					return arrayList;
				}
			}

			return null;
		}

		/// <summary>
		/// Updates the reference type's row. This is used to show additional properties by decorating the original text.
		/// </summary>
		/// <param name="referenceType">The reference type.</param>
		/// <param name="rowIndexes">The row indexes that contain this AF object as part of the Tag.</param>
		[SuppressMessage( "Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "1", Justification = "OK to pass null." )]
		protected void UpdateRow( AFReferenceType referenceType, ArrayList rowIndexes )
		{
			if ( !AFValid( referenceType ) )
				return;

			if ( rowIndexes == null )
			{
				rowIndexes = FindTagRowIndex( referenceType, !ShowCategories );
				if ( rowIndexes == null )
					return;
			}

			bool rowLost = false;

			int rowCount = RowCount;
			AFGridViewRows rows = Rows;

			for ( int j = 0; j < rowIndexes.Count; j++ )
			{
				int i = (int)rowIndexes[j];
				if ( ( i >= 0 ) && ( i <= rowCount - 1 ) )
				{
					try
					{
						AFGridViewRow row = rows[i];
						if ( row != null )
						{
							UpdateRow( row, referenceType );
							InvalidateRow( i );
						}
					}
					catch ( Exception )
					{
						if ( !rowLost )
						{
							rowLost = true;
						}
					}
				}
			}
		}

		/// <summary>
		/// Commits the reference type change.
		/// </summary>
		/// <returns></returns>
		[SuppressMessage( "Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes" )]
		protected bool CommitReferenceTypeChange()
		{
			bool bSuccess = true;
			bool movingForward = false;
			try
			{
				SetToWaitCursor();

				if ( ControlEditing( CellControl ) )
				{
					AFGridViewCell cell = CurrentSelection as AFGridViewCell;
					if ( cell != null )
					{
						movingForward = cell.ColumnIndex >= ColumnCount - 1;

						IGridControl gridControl = CellControl as IGridControl;

						AFReferenceType referenceType = cell.Tag as AFReferenceType;
						if ( referenceType != null )
						{
							AFGridViewColumn gridViewColumn = Columns[cell.ColumnIndex];
							string columnName = gridViewColumn.Name;
							GridViewColumnNameIDs columnID = gridViewColumn.ColumnID;
							if ( !Empty( columnName ) )
							{
								if ( ( columnID == GridViewColumnNameIDs.Name ) || ( columnName == FindColumnString( GridViewColumnNameIDs.Name ) ) )
								{
									referenceType.Name = gridControl.EditedObjectString;
								}
								else if ( ( columnID == GridViewColumnNameIDs.ChildName ) || ( columnName == FindColumnString( GridViewColumnNameIDs.ChildName ) ) )
								{
									referenceType.ChildName = gridControl.EditedObjectString;
								}
								else if ( ( columnID == GridViewColumnNameIDs.ParentName ) || ( columnName == FindColumnString( GridViewColumnNameIDs.ParentName ) ) )
								{
									referenceType.ParentName = gridControl.EditedObjectString;
								}
								else if ( ( columnID == GridViewColumnNameIDs.Strength ) || ( columnName == FindColumnString( GridViewColumnNameIDs.Strength ) ) )
								{
									// The unboxing cast throws unless the edited object is an
									// AFReferenceStrength; the retry dialog then handles it.
									referenceType.Strength = (AFReferenceStrength)gridControl.EditedObject;
								}
								else if ( ( columnID == GridViewColumnNameIDs.Category ) || ( columnName == FindColumnString( GridViewColumnNameIDs.Category ) ) )
								{
									string editedones = gridControl.EditedObjectString;
									StringList itemsList = CategoriesListDlg.GetItemsList( editedones );
									string allCategoryItems = CategoriesListDlg.GetCategoryItems( ( referenceType.Database as AFDatabase ).ReferenceTypeCategories );
									StringList deletedItems = CategoriesListDlg.DeletedItems( editedones, allCategoryItems );

									bSuccess = CategoriesListDlg.UpdateCategories( referenceType, itemsList, deletedItems, itemsList, true, true, false );
								}
								else if ( ( columnID == GridViewColumnNameIDs.AllowedParentElementTemplate ) || ( columnName == FindColumnString( GridViewColumnNameIDs.AllowedParentElementTemplate ) ) )
								{
									// A selection that is not an element template becomes null,
									// which clears the restriction.
									referenceType.AllowedParentElementTemplate = (gridControl.AFSelection as AFElementTemplate);
								}
								else if ( ( columnID == GridViewColumnNameIDs.AllowedChildElementTemplate ) || ( columnName == FindColumnString( GridViewColumnNameIDs.AllowedChildElementTemplate ) ) )
								{
									referenceType.AllowedChildElementTemplate = (gridControl.AFSelection as AFElementTemplate);
								}
							}
						}
					}
				}
			}
			catch ( Exception ex ) // If commit fails for any reason.
			{
				bSuccess = false;

				if ( DisplayRetryCancel( null, CellControl, null, null, ex, true, movingForward ) == DialogResult.Cancel )
				{
					CancelEditing = true;
				}
			}
			finally
			{
				ResetToDefaultCursor();
			}

			return bSuccess;
		}

		/// <summary>
		/// Display the specified analysis rules.
		/// </summary>
		/// <param name="list">The analysis rules list to display.</param>
		/// <returns></returns>
		[SuppressMessage( "Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0", Justification = "OK to pass null -- validated elsewhere." )]
		protected AFGridViewRow DisplayAFAnalysisRules( IAFList list )
		{
			AFGridViewRow lastRow = null;

			if ( !AFValid( list ) )
				return lastRow;

			try
			{
				// Reset the current selection and 
				// don't restore the selected state until the end of this method
				// because the UI is neither complete nor stable...

				IgnoreRestoreSelectedState = true;
				SaveSelectedState( false );

				ClearAllRowsAndColumns();

				if ( list is AFAnalysisRules )
				{
					AFAnalysisRules analysisRules = (AFAnalysisRules)list;

					// An analysis takes precedence over an analysis template as the owner whose
					// events are watched.
					if ( analysisRules.Analysis != null )
						CollectionParent = analysisRules.Analysis;
					else
						CollectionParent = analysisRules.AnalysisTemplate;
				}
				else
				{
					// For any list other than AFAnalysisRules, the owner comes from
					// AnalysisRuleParent; if that is null, CollectionParent keeps its earlier
					// value.
					if ( AnalysisRuleParent != null )
					{
						if ( AnalysisRuleParent.Analysis != null )
							CollectionParent = AnalysisRuleParent.Analysis;
						else
							CollectionParent = AnalysisRuleParent.AnalysisTemplate;
					}
				}
				AddObjectEvent( CollectionParent );

				AddAnalysisRuleColumns();

				foreach ( AFAnalysisRule analysisRule in list )
				{
					if ( AFValid( analysisRule ) ) // this can happen on retry/discard mode when doing asynch calls
					{
						lastRow = AddRow( analysisRule );
					}
				}
			}
			finally
			{
				IgnoreRestoreSelectedState = false;
				SetRowIndexes();
				RestoreSelectedState();
			}

			return lastRow;
		}

		/// <summary>
		/// Adds the analysis rule columns.
		/// </summary>
		protected void AddAnalysisRuleColumns()
		{
			// Need to know what columns have the bitmap columns so the width of the column is adjusted properly.
			// Call this before adding columns.

			Columns.LastBitmapColumnIndex = Columns.Count - 1;

			int column = Columns.Add( CreateTextColumn( FindColumnString( GridViewColumnNameIDs.Name ), Resources.MENU_Name, true ) );
			if ( column >= 0 )
			{
				VisibilityExemptColumnIndex = column;
				Columns[column].ShowTreeImage = true;
			}
			// Unlike AddReferenceTypeColumns, the fixed-size index is set after Name is added, so
			// the Name column itself is the fixed-size one.
			Columns.FixedSizedColumnIndex = Columns.Count - 1;
			InitialSortIndex = Columns.Count - 1;

			column = Columns.Add( CreateTextColumn( FindColumnString( GridViewColumnNameIDs.Order ), Resources.MENU_Order, true ) );
			SetColumnVisibility( column, true );

			column = Columns.Add( CreateTextColumn( FindColumnString( GridViewColumnNameIDs.Description ), Resources.MENU_Description, true ) );
			SetColumnVisibility( column, true );

			column = Columns.Add( CreateTextDialogColumn( FindColumnString( GridViewColumnNameIDs.Settings ), Resources.MENU_Settings, false ) );
			SetColumnVisibility( column, true );

			column = Columns.Add( CreateTextColumn( FindColumnString( GridViewColumnNameIDs.VariableMapping ), Resources.MENU_VariableMapping, true ) );
			SetColumnVisibility( column, true );

			SetColumnWidths();
			mViewableColumns.Clear();

			// The settings text is read-only in the cell and is changed only through its dialog.
			DialogTextReadOnly = true; // don't allow user to edit expression, they should use the dialog to adjust
			afTextButtonCtrl.DialogButtonToolTip = Resources.TITLE_Settings;
		}

		/// <summary>
		/// Gets the order.
		/// </summary>
		/// <param name="analysisRule">The analysis rule.</param>
		/// <returns></returns>
		[SuppressMessage( "Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0", Justification = "OK to pass null." )]
		protected string GetOrder( AFAnalysisRule analysisRule )
		{
			if ( analysisRule == null )
				return string.Empty;

			string parentOrder = string.Empty;

			AFAnalysisRule parentAnalysisRule = analysisRule.Parent;
			if ( parentAnalysisRule != null )
			{
				parentOrder = GetOrder( parentAnalysisRule );
				// IndexOf is zero-based and the shown order is one-based, so the first child gets
				// 1; a rule missing from its parent's list gives -1 + 1 = 0.
				int iIndex = parentAnalysisRule.AnalysisRules.IndexOf( analysisRule ) + 1;

				return string.Format( CultureInfo.CurrentCulture, NonTranslatable.FMT_AnalysisRuleOrder, parentOrder, iIndex );
			}

			// A rule with no parent always shows "1", whatever its place among its siblings. A
			// child's order is built recursively from its parent's, so the second child of the
			// third child of a root is formatted from "1", 3 and then 2.
			return ( 1 ).ToString( CultureInfo.CurrentCulture );
		}

		/// <summary>
		/// Updates the AF analysisRule's row. This is used to show additional properties.
		/// </summary>
		/// <param name="row">The row.</param>
		/// <param name="analysisRule">The AF analysisRule.</param>
		[SuppressMessage( "Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes" )]
		[SuppressMessage( "Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "1", Justification = "OK to pass null." )]
		protected void UpdateRow( AFGridViewRow row, AFAnalysisRule analysisRule )
		{
			if ( ( row == null ) || !AFValid( analysisRule ) )
				return;

			row.ClearSafeStrings();

			// Each try block below fills one cell and then moves iColumn on in its finally, so a
			// failing cell never shifts the later values into the wrong columns. The blocks must
			// follow the order of AddAnalysisRuleColumns: Name, Order, Description, Settings,
			// VariableMapping.
			int iColumn = 0; // !!! should be the same order as how columns are created
			bool bReadOnly = IsReadOnly( analysisRule );

			try
			{
				// tree images
				string stateKey = AFImageList.GetStateImageKey( AFImageList.ImageListAFObject20, analysisRule );
				if ( !String.IsNullOrEmpty( stateKey ) )
					row.TreeImage = AFImageList.ImageListAFObject20.Images[stateKey];

				try
				{
					SetTextCell( row, iColumn, analysisRule.Name, true ); // always readonly
				}
				catch ( Exception ex )
				{
					SetErrorCell( row, iColumn, ex );
				}
				finally
				{
					iColumn++;
				}

				try
				{
					SetTextCell( row, iColumn, GetOrder( analysisRule ), true ); // always readonly
				}
				catch ( Exception ex )
				{
					SetErrorCell( row, iColumn, ex );
				}
				finally
				{
					iColumn++;
				}

				try
				{
					SetTextCell( row, iColumn, analysisRule.Description, true ); // always readonly
				}
				catch ( Exception ex )
				{
					SetErrorCell( row, iColumn, ex );
				}
				finally
				{
					iColumn++;
				}

				try
				{
					// A null ConfigString is shown as an empty cell.
					string config = ( analysisRule.ConfigString != null ) ? analysisRule.ConfigString : string.Empty;
					SetTextCell( row, iColumn, config, bReadOnly ); // settings
				}
				catch ( Exception ex )
				{
					SetErrorCell( row, iColumn, ex );
				}
				finally
				{
					iColumn++;
				}

				try
				{
					SetTextCell( row, iColumn, analysisRule.VariableMapping, true ); // read-only
				}
				catch ( Exception ex )
				{
					SetErrorCell( row, iColumn, ex );
				}
				finally
				{
					iColumn++;
				}

				row.HasChildren = analysisRule.HasChildren;
				// A child rule also marks the grid as containing children, even when the child
				// itself has none.
				if ( row.HasChildren || ( analysisRule.Parent != null ) )
					ContainsChildren = true;
			}
			catch ( Exception )
			{
			}
		}

		/// <summary>
		/// Fix up the parent row when it is absolutely needed.
		/// </summary>
		/// <param name="row">The child row.</param>
		/// <param name="analysisRule">The child AF Analysis Rule.</param>
		/// <param name="parentRow">If not null, this is the correct parent AF Analysis Rule row that needs to be updated.</param>
		[SuppressMessage( "Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes" )]
		[SuppressMessage( "Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "1", Justification = "OK to pass null." )]
		protected void FixUpParent( AFGridViewRow row, AFAnalysisRule analysisRule, AFGridViewRow parentRow )
		{
			if ( ( row == null ) || !AFValid( analysisRule ) )
				return;

			// Only deal with this if we are not filtering...

			if ( FilterRows == null )
			{
				// Tree mode is switched on once and never switched off here, so a flat list
				// becomes a tree as soon as any rule has children.
				if ( !UseLikeATree )
				{
					if ( analysisRule.HasChildren )
						UseLikeATree = true;
				}

				// With no parent row supplied, the parent is found among rows already in the grid.
				// If the parent rule has no row yet, the child stays at the top level.
				if ( ( parentRow == null ) && ( analysisRule.Parent != null ) )
				{
					ArrayList rowindexes = FindTagRowIndex( analysisRule.Parent, true );
					if ( rowindexes != null )
					{
						UseLikeATree = true;

						AFGridViewRows rows = Rows;

						for ( int j = 0; j < rowindexes.Count; j++ )
						{
							// Every pass reads index 0, not j; FindTagRowIndex was called with
							// bFindFirstAndStop = true, so the list holds at most one index and
							// the loop runs at most once.
							parentRow = rows[(int)rowindexes[0]];
							if ( parentRow != null )
								AddToParent( parentRow, row );
						}
					}
				}
				else if ( parentRow != null )
				{
					UseLikeATree = true;
					AddToParent( parentRow, row );
				}

				if ( parentRow != null )
				{
					// The parent is refreshed so its HasChildren flag and its cells match the
					// newly attached child.
					UpdateRow( parentRow, parentRow.Tag as AFAnalysisRule );
				}
			}
		}

		/// <summary>
		/// Add the row for the AnalysisRule.
		/// </summary>
		/// <param name="analysisRule">AnalysisRule to add.</param>
		[SuppressMessage( "Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes" )]
		[SuppressMessage( "Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0", Justification = "OK to pass null." )]
		protected AFGridViewRow AddRow( AFAnalysisRule analysisRule )
		{
			return AddRow( analysisRule, null );
		}

		/// <summary>
		/// Adds the parent AnalysisRule.
		/// </summary>
		/// <param name="analysisRule">AnalysisRule to add.</param>
		/// <param name="parentRow">If not null, this is the correct parent AF Analysis Rule row that needs to be updated.</param>
		[SuppressMessage( "Microsoft.Usage", "CA2201:DoNotRaiseReservedExceptionTypes" )]
		[SuppressMessage( "Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes" )]
		[SuppressMessage( "Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0", Justification = "OK to pass null." )]
		protected AFGridViewRow AddRow( AFAnalysisRule analysisRule, AFGridViewRow parentRow )
		{
			if ( !AFValid( analysisRule ) )
				return null;

			AFGridViewRow row = null;
			try
			{
				row = new AFGridViewRow( this );

				IntializeRow( row, analysisRule );

				row.ItemsOpened = false;

				// The row goes into the grid before FixUpParent, because FixUpParent hands this
				// row to AddToParent. UpdateRow runs last so HasChildren and ContainsChildren
				// reflect the parent link just made.
				AddRow( row );

				// Now we need to consider parent row information.

				FixUpParent( row, analysisRule, parentRow );

				UpdateRow( row, analysisRule );
			}
			catch ( Exception ex )
			{
				new StringBuilder();

				DisplayErrorMessage( this, null, null, ex, false );
			}

			return row;
		}

		#endregion
	}
}
