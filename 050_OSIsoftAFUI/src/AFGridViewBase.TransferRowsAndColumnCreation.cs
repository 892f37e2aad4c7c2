/*
 * Shows AFTransfer objects as grid rows and writes edits back to them. It also groups transfers by
 * element template, builds the typed columns the grid uses, spreads spare width over default-width
 * columns and prepares the animated wait icon. UpdateRow(row, transfer) fills one row's cells in a
 * fixed sequence and advances a running column index after every cell, even when that cell fails.
 * AddRow and AddRowToGroup create rows for new transfers. FindTagRowIndex finds which rows show a
 * transfer, and UpdateRow(transfer, indexes) uses it to refresh those rows. Every Create…Column
 * method sets ColumnIndex from the current Columns.Count, so each column should be appended before
 * the next one is created.
 */
using OSIsoft.AF;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Time;
using OSIsoft.AF.UI;
using OSIsoft.AF.EventFrame;
using OSIsoft.AF.Search;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.Resources;
using System.Security.Principal;
using System.Windows.Automation;
using System.Windows.Automation.Provider;
using System.Windows.Forms;
using System.Threading;
using ADB = ADODB;

namespace OSIsoft.AF.UI
{
	public partial class AFGridViewBase : AFPropertyPage, IAFControlSecurity, IGridViewCellParent, IRawElementProviderFragmentRoot, 
		IRawElementProviderFragment, IRawElementProviderSimple, ISelectionProvider, ITableProvider, IGridProvider
	{
		#region Override functionality

#region AFResources

		/// <summary>
		/// Refreshes every cell of an existing row from its transfer. The running index i decides
		/// which column each value lands in, so adding, removing or reordering a block here shifts
		/// every later cell. Errors in single cells are contained block by block, and the outer
		/// catch only guards the shared setup and the attribute-value step.
		/// </summary>
		protected void UpdateRow(AFGridViewRow row, AFTransfer transfer)
		{
			// Quietly returns on a null row or an invalid transfer, so the row keeps whatever it
			// showed before.
			if ((row == null) || (!AFValid(transfer)))
				return;

			row.ClearSafeStrings();

			int i = 0;
			// A row is read-only when either the transfer's security says so or the whole control
			// is ReadOnly; the flag is passed to each editable cell below.
			bool bReadOnly = AFHelper.IsSecurityReadOnly(transfer) || ReadOnly;

			try
			{
				// Short-circuits, so TemplateExtensible is only asked when the row can be edited
				// at all; the result controls only the categories cell.
				bool bIsTemplateExtensible = !bReadOnly && TemplateExtensible(transfer);

				row.HasChildren = false;
				if (row.HasChildren)
					this.ContainsChildren = true;

				#region Template
				try
				{
					// Template
					InitializeCellsValue(row, i, String.Empty);
					// With no template, the cell gets image index 0 and a null value and tag.
					object template = null;
					int imageIndex = 0;
					if (transfer.Template != null)
					{
						template = transfer.Template;
						imageIndex = kiImageIndexAttributeTemplate;
					}
					SetBitmapCell(row, i, imageIndex, template, template);
				}
				catch (Exception)
				{
					// ignore exception
					// ignore issues with template images + types
				}				
				finally
				{
					// Incrementing in finally keeps later cells in their own columns even when
					// this block throws.
					++i;
				}
				#endregion

				#region Lock Column
				try
				{
					// Lock capture
					InitializeCellsValue(row, i, String.Empty);
					String sLockState = AF.UI.Properties.Resources.MSG_Unlocked;
					int lockImageIndex = 0;
					// Starts from the unlocked message and image 0, and GetLockedCaptureState may
					// overwrite both through the ref arguments before the cell is set.
					GetLockedCaptureState(transfer, ref sLockState, ref lockImageIndex);
					SetBitmapCell(row, i, lockImageIndex, sLockState, null);
				}
				catch (Exception)
				{
					// ignore exception
				}
				finally
				{
					++i;
				}
				#endregion

				#region Annotation Column
				try
				{
					// Annotation cell
					InitializeCellsValue(row, i, String.Empty);
					String sAnnotation = String.Empty;
					int annotationImageIndex = 0;
					// Annotated transfers get image index 10, and all others 0; the annotation
					// text passed on is always empty here.
					if (transfer.IsAnnotated)
						annotationImageIndex = 10;
					SetAnnotationCell(row, i, annotationImageIndex, transfer.IsAnnotated, null, sAnnotation);
				}
				catch (Exception)
				{
					// ignore exception
					// ignore issues with annotation images + arraylists
				}
				finally
				{
					++i;
				}
				#endregion

				// The parent row's tag, or the collection parent, is needed to find the tree image
				AFGridViewRow parentRow = row.ParentRow;
				// Nested rows take their parent's Tag for the tree-image lookup, and top-level
				// rows use CollectionParent instead.
				object rowTag = null;
				if (parentRow != null)
					rowTag = parentRow.Tag;
				else
					rowTag = this.CollectionParent;

				// An empty key leaves the row's current TreeImage unchanged rather than clearing
				// it.
				String sImageKey = AFImageList.GetStateImageKey(AFImageList.ImageListAFObject20, transfer, rowTag);
				if (!String.IsNullOrEmpty(sImageKey))
					row.TreeImage = AFImageList.ImageListAFObject20.Images[sImageKey];

				// From here on, a failing cell is replaced by an error cell, while the first three
				// columns and the categories cell swallow their failures and leave the cell as
				// initialized.
				try
				{
					SetTagCell(row, i, bReadOnly);
				}
				catch (Exception exc)
				{
					SetErrorCell(row, i, exc);
				}
				finally
				{
					++i;
				}

				try
				{
					// The casts from StartTime and EndTime to DateTime happen inside the try, so a
					// failing conversion becomes an error cell in this column only.
					SetGanttCell(row, i, (DateTime)transfer.StartTime, (DateTime)transfer.EndTime, bReadOnly);
				}
				catch (Exception exc)
				{
					SetErrorCell(row, i, exc);
				}
				finally
				{
					++i;
				}
				

				try
				{
					// Shares the same start and end values as the Gantt cell, so the two columns
					// always reflect one time range.
					SetEventFrameDurationCell( row, i, (DateTime)transfer.StartTime, (DateTime)transfer.EndTime, bReadOnly ); 
				}
				catch ( Exception exc )
				{
					SetErrorCell( row, i, exc );
				}
				finally
				{
					++i;
				}

				try
				{
					SetDateCell(row, i, (DateTime)transfer.StartTime, bReadOnly);
				}
				catch (Exception exc)
				{
					SetErrorCell(row, i, exc);
				}
				finally
				{
					++i;
				}

				try
				{
					SetDateCell(row, i, (DateTime)transfer.EndTime, bReadOnly);
				}
				catch (Exception exc)
				{
					SetErrorCell(row, i, exc);
				}
				finally
				{
					++i;
				}

				try
				{
					// A missing source, and likewise each missing port or destination below, shows
					// as empty text rather than an error.
					SetTextCell(row, i, (transfer.Source == null) ? String.Empty : transfer.Source.Name, bReadOnly);
				}
				catch (Exception exc)
				{
					SetErrorCell(row, i, exc);
				}
				finally
				{
					++i;
				}

				try
				{
					SetTextCell(row, i, (transfer.SourcePort == null) ? String.Empty : transfer.SourcePort.Name, bReadOnly);
				}
				catch (Exception exc)
				{
					SetErrorCell(row, i, exc);
				}
				finally
				{
					++i;
				}

				try
				{
					SetTextCell(row, i, (transfer.Destination == null) ? String.Empty : transfer.Destination.Name, bReadOnly);
				}
				catch (Exception exc)
				{
					SetErrorCell(row, i, exc);
				}
				finally
				{
					++i;
				}

				try
				{
					SetTextCell(row, i, (transfer.DestinationPort == null) ? String.Empty : transfer.DestinationPort.Name, bReadOnly);
				}
				catch (Exception exc)
				{
					SetErrorCell(row, i, exc);
				}
				finally
				{
					++i;
				}

				try
				{
					SetTextCell(row, i, transfer.Description, bReadOnly);
				}
				catch (Exception exc)
				{
					SetErrorCell(row, i, exc);
				}
				finally
				{
					++i;
				}

				try
				{
					// The categories cell is read-only whenever bIsTemplateExtensible is false,
					// which includes every read-only row because of how that flag is computed.
					SetAFCategoriesDialogCell(row, i, transfer, !bIsTemplateExtensible);
				}
				catch (Exception)
				{
					// ignore exception
				}
				finally
				{
					++i;
				}

				String sTemplateName = String.Empty;
				try
				{
					if (transfer.Template != null)
						sTemplateName = transfer.Template.Name;

					// The template name is always shown read-only, whatever bReadOnly says; a null
					// template gives empty text.
					SetTextCell(row, i, sTemplateName, true);
				}
				catch (Exception exc)
				{
					SetErrorCell(row, i, exc);
				}
				finally
				{
					++i;
				}

				try
				{
					// Creation and modification dates are always read-only cells.
					SetDateCell(row, i, (DateTime)FindCreationDate(transfer), true);
				}
				catch (Exception exc)
				{
					SetErrorCell(row, i, exc);
				}
				finally
				{
					++i;
				}

				try
				{
					SetDateCell(row, i, (DateTime)FindModifyDate(transfer), true);
				}
				catch (Exception exc)
				{
					SetErrorCell(row, i, exc);
				}
				finally
				{
					++i;
				}

				// Attribute value cells come after all fixed columns, so they start at whatever
				// index i reached above.
				if (this.DisplayingElementAttributeValues)
					this.UpdateElementAttributeValues(row, transfer, bReadOnly);
			}
			catch (Exception)
			{
				// ignore exceptionS
			}
		}
		
		// ListChanged: One or more child element are updated
		// Collection Changed: user added additional child element
		protected AFGridViewRow AddRowToGroup(AFTransfer transfer,
												  object owner,
												  bool checkParents)
		{
			// Stays null if the grouped redisplay finds nothing; owner becomes null when it is not
			// an AFTransfer.
			AFGridViewRow addedRow = null;

			AFTransfer transferOwner = owner as AFTransfer;
			// Without grouping, or while a row filter is active, the new row is simply appended
			// and the top-level list and highlight are rebuilt. Otherwise the whole transfer list
			// is redisplayed so the row lands in its group.
			if (!this.GroupingIsSet || this.FilterRows != null)
			{
				addedRow = this.AddRow(transfer, checkParents, transferOwner);
				this.RebuildTopLevelRows();
				this.EnsureHighlightedRow();
			}
			else
			{
				try
				{
					// The cursor is restored in finally, so a failing redisplay cannot leave the
					// wait cursor showing.
					SetToWaitCursor();

					// THIS WILL BE RUN ONLY WHEN GROUPING IS SET, AND NO FILTERING IS IN PLACE
					addedRow = this.DisplayAFTransfers(this.AFList as AFNamedCollectionList<AFTransfer>);

					// Finds and selects the row for the new transfer among the rebuilt rows,
					// replacing addedRow through the ref argument.
					this.SelectTheRow(transfer, ref addedRow);
					this.UpdateScrollbars = true;
				}
				finally
				{
					ResetToDefaultCursor();
				}
			}
			return addedRow;
		}
				
		// Populates GridView items
		protected AFGridViewRow AddRow(AFTransfer transfer, AFTransfer owner)
		{
			// Convenience overload that supplies no parent row.
			return this.AddRow(transfer, null, owner);
		}

		/// <summary>
		/// Returns null only for an invalid transfer or when the row cannot be constructed. If a
		/// later step throws, the error is shown to the user and the row built so far is still
		/// returned.
		/// </summary>
		protected AFGridViewRow AddRow(AFTransfer transfer, AFGridViewRow parentRow, AFTransfer owner)
		{
			if (!AFValid(transfer))
				return null;

			AFGridViewRow row = null;

			try
			{
				// The Gantt range is widened to the transfer's times before the row exists, so the
				// new bar fits the column's scale.
				if (this.GanttColumn != null)
					this.UpdateGantt(transfer.StartTime, transfer.EndTime);

				row = new AFGridViewRow(this);

				// Fills the new row's cells before flags are set and the row is added to the grid.
				IntializeRow(row, transfer, false);

				row.ItemsOpened = false;
				row.HasChildren = false;
				// Rows added here are flat: the row has no children, and the control is marked as
				// containing none.
				this.ContainsChildren = false;

				AddRow(row);
			}
			catch (Exception exc)
			{
				this.DisplayErrorMessage(this, null, null, exc, false);
			}
			return row;
		}

		// Handles finding the grid view control rows in the AFCollection when a change event occurs
		// Since the grid control may have a sorted set of rows, the index may not be listed as the index
		// we need to start from the bottom of the grid and search up, return the row index on the grid control
		// NOTE: Hierarchical GridViews will likely need to override this function because an update to a single collection item could result in multiple rows being updated
		protected ArrayList FindTagRowIndex(
			AFNamedCollectionList<AFTransfer> transfers,
			bool bFindFirstAndStop)
		{
			// Scanning from the last row down yields indexes in descending order. For example, a
			// transfer shown in rows 1 and 3 gives [3, 1], or just [3] when bFindFirstAndStop is
			// set.
			ArrayList indexList = new ArrayList();
			if (transfers != null)
			{
				int iCount = RowCount;
				AFGridViewRows rows = this.Rows;
				// Only rows whose Tag is an AFTransfer in the given collection are collected;
				// other tags are skipped.
				for (int i = iCount - 1; i >= 0; i--)
				{
					AFTransfer transfer = rows[i].Tag as AFTransfer;
					if (transfer != null && transfers.Contains(transfer))
					{
						indexList.Add(i);
						if (bFindFirstAndStop)
							break;
					}
				}
				// return the indexes if there is any to return
				if (indexList.Count > 0)
					return indexList;
			}
			// Callers get null, never an empty list, when no row matched or the collection was
			// null.
			return null;
		}

		protected void ClearTransfersEvents(AFNamedCollectionList<AFTransfer> transfers)
		{
			if (transfers != null)
			{
				foreach (AFTransfer transfer in transfers)
				{
					// Detaches the grid's event handling from each transfer in turn; a null
					// collection does nothing.
					RemoveElementEvent(transfer, true);
				}
			}
		}

		// One change event to AF does not necessarily translate into only one change event
		// need to index the rows through this function
		protected void UpdateRow(AFTransfer transfer, ArrayList rowIndexes)
		{
			if (!AFValid(transfer))
				return;

			// if no values are set for the indexes, then search for the indexes
			if (rowIndexes == null)
			{
				// Without grouping the search stops at the first match found from the bottom; with
				// grouping every matching row is collected. Null means no row shows the transfer.
				rowIndexes = FindTagRowIndex(transfer, (GroupingIsSet == false));
				if (rowIndexes == null)
					return;
			}

			bool exception = false;
			int iCount = RowCount;
			AFGridViewRows rows = this.Rows;
			for (int j = 0; j < rowIndexes.Count; j++)
			{
				// Stale indexes outside 0 to RowCount - 1 are skipped rather than failing.
				int i = (int)rowIndexes[j];
				if (i >= 0 && i <= iCount - 1)
				{
					try
					{
						AFGridViewRow row = rows[i];
						if (row != null)
						{
							UpdateRow(row, transfer);
							this.InvalidateRow(i);
						}
					}
					catch (Exception)
					{
						// A failing row is skipped and the loop goes on to the remaining indexes.
						if (exception == false)
						{
							// ignore exception
							exception = true;
						}
					}
				}
			}
		}

		/// <summary>
		/// Writes the active cell editor's value back to the transfer or attribute behind the
		/// selected cell. Returns false when the write throws or the category update reports
		/// failure, and true otherwise, including when nothing was being edited.
		/// </summary>
		protected bool CommitTransferChange()
		{
			bool bResult = true;

			bool lastColumn = false;
			try
			{
				SetToWaitCursor();

				// Nothing is written unless the cell control is currently editing and the
				// selection is a single cell.
				if (ControlEditing(CellControl))
				{
					// enclose in exception handler to stop excessive errors reporting
					if (CurrentSelection is AFGridViewCell)
					{
						AFGridViewCell cell = (AFGridViewCell)CurrentSelection;

						// Records whether the edit was in the final column; this is passed to the
						// retry dialog if the write fails.
						lastColumn = cell.ColumnIndex >= (ColumnCount-1);

						IGridControl edited = CellControl as IGridControl;
						
						AFTransfer transfer = cell.Tag as AFTransfer;
						if (transfer != null)
						{
							AFGridViewColumn column = Columns[cell.ColumnIndex];
							String sName = column.Name;
							GridViewColumnNameIDs colID = column.ColumnID;

							// Each column is matched either by its ColumnID or by its name equal
							// to the standard column string, so a column is recognised even when
							// only one of the two is set. Unnamed columns are ignored.
							if (Empty(sName))
							{
								// do nothing
							}
							else if (colID == GridViewColumnNameIDs.Name || sName == FindColumnString(GridViewColumnNameIDs.Name))
								transfer.Name = edited.EditedObjectString;
							else if (colID == GridViewColumnNameIDs.Description || sName == FindColumnString(GridViewColumnNameIDs.Description))
								transfer.Description = edited.EditedObjectString;
							else if (colID == GridViewColumnNameIDs.StartTime || sName == FindColumnString(GridViewColumnNameIDs.StartTime))
							{
								// A cleared start-time picker sets the earliest AFTime in local
								// time.
								if (String.IsNullOrEmpty(afDateTimePicker.Text))
									transfer.SetStartTime(AFTime.MinValue.LocalTime);
								else
									transfer.SetStartTime(afDateTimePicker.DateTime);
							}
							else if (colID == GridViewColumnNameIDs.EndTime || sName == FindColumnString(GridViewColumnNameIDs.EndTime))
							{
								// A cleared end-time picker sets the latest AFTime in UTC.
								if (String.IsNullOrEmpty(afDateTimePicker.Text))
									transfer.SetEndTime(AFTime.MaxValue.UtcTime);
								else
									transfer.SetEndTime(afDateTimePicker.DateTime);
							}
							else if (colID == GridViewColumnNameIDs.Category || sName == FindColumnString(GridViewColumnNameIDs.Category))
							{
								// Turns the edited text into the chosen categories, works out
								// removals from that text and the database's element categories,
								// and applies both. The update's result becomes the return value.
								String sSelect = edited.EditedObjectString;
								StringList slPlus = CategoriesListDlg.GetItemsList(sSelect);
								String sStart = CategoriesListDlg.GetCategoryItems(transfer.Database.ElementCategories);
								StringList slMinus = CategoriesListDlg.DeletedItems(sSelect, sStart);
								bResult = CategoriesListDlg.UpdateCategories(transfer, slPlus, slMinus, slPlus, true, true, false);
							}
						}
						else if (cell.Tag is AFAttribute)
						{
							// Attribute cells are only written while attribute values are
							// displayed.
							if (DisplayAttributeValues || DisplayingElementAttributeValues)
							{
								AFAttribute objAttrib = cell.Tag as AFAttribute;
								if (objAttrib != null)
									SetAttributeValue(objAttrib, edited);
							}
						}
					}
				}
			}
			catch (Exception exc)
			{
				// On failure the user chooses retry or cancel, and Cancel sets CancelEditing.
				bResult = false;
				if (DisplayRetryCancel(null, CellControl, null, null, exc, true, lastColumn) == System.Windows.Forms.DialogResult.Cancel)
				{
					CancelEditing = true;
				}
			}
			finally
			{
				ResetToDefaultCursor();
			}
			return bResult;
		}

		/// <summary>
		/// Groups transfers by element-template name into a dictionary of name to ArrayList of
		/// transfers. Transfers without a template go under the none label. An invalid collection
		/// gives an empty dictionary.
		/// </summary>
		protected HybridDictionary GetTemplates(AFNamedCollectionList<AFTransfer> transfers,
														HybridDictionary afTemplates)
		{
			HybridDictionary AFTransferTemplate = new HybridDictionary();
			if (!AFValid(transfers))
				return AFTransferTemplate;

			if (afTemplates == null)
			{
				// When the caller passes no template map, one is built from the transfers
				// themselves.
				afTemplates = AFHelper.GetTemplates(transfers);
			}
			ArrayList sortedTemplateNames = new ArrayList();
			// With no templates at all, every valid transfer goes into a single list under the
			// none label.
			if (afTemplates == null || afTemplates.Count <= 0)
			{
				foreach (AFTransfer transfer in transfers)
				{
					if (AFValid(transfer))
						sortedTemplateNames.Add(transfer);
				}
				AFTransferTemplate[AF.UI.Properties.Resources.LABEL_NoneEntry] = sortedTemplateNames;
				return(AFTransferTemplate);
			}
			// Separate the list of transfers to their respective AFElementTemplate grouping
			sortedTemplateNames.Add(AF.UI.Properties.Resources.LABEL_NoneEntry);
			AFTransferTemplate[AF.UI.Properties.Resources.LABEL_NoneEntry] = new ArrayList();
			// Creates one empty list per valid template in the map, plus the none list created
			// above.
			foreach (DictionaryEntry di in afTemplates)
			{
				AFElementTemplate element = di.Key as AFElementTemplate;
				if (AFValid(element))
				{
					sortedTemplateNames.Add(element.Name);
					AFTransferTemplate[element.Name] = new ArrayList();
				}
			}
			// Sorting touches only the key names; the transfer lists are filled afterwards in
			// collection order.
			sortedTemplateNames.Sort(new SimpleSorter(false));
			foreach (AFTransfer transfer in transfers)
			{
				if (AFValid(transfer))
				{
					try
					{
						AFElementTemplate template = transfer.Template;
						if (template != null)
						{
							// A transfer whose template name has no list is left out of the
							// result. For example, with templates A and B in the map, transfers t1
							// (A), t2 (none) and t3 (C) give None to [t2], A to [t1] and B to an
							// empty list, and t3 is dropped.
							ArrayList tmpArrayList = AFTransferTemplate[template.Name] as ArrayList;
							if (tmpArrayList != null)
								tmpArrayList.Add(transfer);
						}
						else
						{
							ArrayList tmpArrayList = AFTransferTemplate[AF.UI.Properties.Resources.LABEL_NoneEntry] as ArrayList;
							if (tmpArrayList != null)
								tmpArrayList.Add(transfer);
						}
					}
					catch (Exception)
					{
						// ingore exception
					}
				}
			}
			// The result is filled in sorted-name order, and templates with no transfers still
			// appear with empty lists.
			HybridDictionary retDict = new HybridDictionary();

			for (int i = 0; i < sortedTemplateNames.Count; ++i)
			{
				string aSortedTemplateName = sortedTemplateNames[i] as String;
				if (aSortedTemplateName != null)
					retDict[aSortedTemplateName] = AFTransferTemplate[aSortedTemplateName] as ArrayList;
			}
			return (retDict);
		}
		/// <summary>
		/// Out-of-range indexes return an empty string instead of throwing.
		/// </summary>
		protected String GetHeaderText(int index)
		{
			if (index < 0 || index >= this.ColumnCount)
				return String.Empty;

			return this.Columns[index].HeaderText;
		}
		/// <summary>
		/// Single-name overload: the name also becomes the header text.
		/// </summary>
		protected AFGridViewColumn CreateImageKeyColumn(
			String name,
			int bitmapIndex,
			object inObj)
		{
			return this.CreateImageKeyColumn(name, name, bitmapIndex, inObj);
		}
		/// <summary>
		/// Builds a read-only bitmap column whose header image is looked up from the given AF
		/// object.
		/// </summary>
		protected AFGridViewColumn CreateImageKeyColumn(
			String name,
			String headerText,
			int bitmapIndex,
			object inObj)
		{
			AFGridViewColumn column = new AFGridViewColumn(this);
			column.ColumnID = GetColumnID(name);
			column.Name = name;
			column.HeaderText = headerText;
			column.GridControlType = GridControlType.Bitmap;
			// The index assumes this column is appended next, as in every factory below.
			column.ColumnIndex = Columns.Count;
			column.ReadOnly = true;

			// Pull image from ImageList based on AF Object
			String key = AFImageList.GetStateImageKey(AFImageList.ImageListAFObject20, inObj);
			// When a key and image are found, the width is the image width plus 4 pixels;
			// otherwise the column keeps its constructed width.
			if (!String.IsNullOrEmpty(key))
			{
				column.Image = AFImageList.ImageListAFObject20.Images[key];
				if (column.Image != null)
					column.Width = column.Image.Width + 4;
			}
			return column;
		}
		protected AFGridViewColumn CreateBitmapColumn(String name, int bitmapIndex)
		{
			return CreateBitmapColumn(name, name, bitmapIndex);
		}
		/// <summary>
		/// Builds a narrow read-only icon column with a fixed width and no cell selection.
		/// </summary>
		protected AFGridViewColumn CreateBitmapColumn(String name, String headerText, int bitmapIndex)
		{
			AFGridViewColumn column = new AFGridViewColumn(this);
			column.ColumnID = GetColumnID(name);
			column.Name = name;
			column.HeaderText = headerText;
			column.GridControlType = GridControlType.Bitmap;
			column.ColumnIndex = Columns.Count;
			column.ReadOnly = true;
			column.Image = GetGridImage(bitmapIndex);
			// 13 pixels scaled by AFOperations.ScaleInt, so the icon column follows the display
			// scaling.
			column.Width = AFOperations.ScaleInt(13);
			column.FixedSizeColumn = true;
			column.Selectable = false;
			return column;
		}
		protected AFGridViewColumn CreateNumericColumn(String name, bool bReadOnly)
		{
			return CreateNumericColumn(name, name, bReadOnly);
		}
		/// <summary>
		/// Numeric, text, date, drop-down and dialog columns below differ only in GridControlType
		/// and start at kiDefaultColumnWidth, which lets SetColumnWidths widen them later.
		/// </summary>
		protected AFGridViewColumn CreateNumericColumn(String name, String headerText, bool bReadOnly)
		{
			AFGridViewColumn column = new AFGridViewColumn(this);
			column.ColumnID = GetColumnID(name);
			column.Name = name;
			column.HeaderText = headerText;
			column.GridControlType = GridControlType.NumericUpDown;
			column.ColumnIndex = Columns.Count;
			column.ReadOnly = bReadOnly;
			column.Width = kiDefaultColumnWidth;
			return column;
		}
		protected AFGridViewColumn CreateTextColumn(String name, bool bReadOnly)
		{
			return CreateTextColumn(name, name, bReadOnly);
		}
		protected AFGridViewColumn CreateTextColumn(String name, String headerText, bool bReadOnly)
		{
			AFGridViewColumn column = new AFGridViewColumn(this);
			column.ColumnID = GetColumnID(name);
			column.Name = name;
			column.HeaderText = headerText;
			column.GridControlType = GridControlType.Text;
			column.ColumnIndex = Columns.Count;
			column.ReadOnly = bReadOnly;
			column.Width = kiDefaultColumnWidth;
			return column;
		}
		protected AFGridViewColumn CreateGanttColumn(String name)
		{
			return CreateGanttColumn(name, name);
		}
		/// <summary>
		/// Gantt columns are always read-only and flagged IsGanttCell.
		/// </summary>
		protected AFGridViewColumn CreateGanttColumn(String name, String headerGantt)
		{
			AFGridViewColumn column = new AFGridViewColumn(this);
			column.ColumnID = GetColumnID(name);
			column.Name = name;
			column.HeaderText = headerGantt;
			column.GridControlType = GridControlType.Gantt;
			column.ColumnIndex = Columns.Count;
			column.ReadOnly = true;
			column.Width = kiDefaultColumnWidth;
			column.IsGanttCell = true;
			return column;
		}
		protected AFGridViewColumn CreateDateColumn(String name, bool bReadOnly)
		{
			return CreateTextColumn(name, name, bReadOnly);
		}
		/// <summary>
		/// Read-only text column flagged IsDurationCell.
		/// </summary>
		protected AFGridViewColumn CreateEventFrameDurationColumn( String name, String headerText )
		{
			AFGridViewColumn column = new AFGridViewColumn( this );
			column.ColumnID = GetColumnID( name );
			column.Name = name;
			column.HeaderText = headerText;
			column.GridControlType = GridControlType.Text;
			column.ColumnIndex = Columns.Count;
			column.ReadOnly = true;
			column.Width = kiDefaultColumnWidth;
			column.IsDurationCell = true;
			return column;
		}
		protected AFGridViewColumn CreateDateColumn(String name, String headerText, bool bReadOnly)
		{
			AFGridViewColumn column = new AFGridViewColumn(this);
			column.ColumnID = GetColumnID(name);
			column.Name = name;
			column.HeaderText = headerText;
			column.GridControlType = GridControlType.Date;
			column.ColumnIndex = Columns.Count;
			column.ReadOnly = bReadOnly;
			column.Width = kiDefaultColumnWidth;
			return column;
		}
		protected AFGridViewColumn CreateElementFindColumn(String name, bool bReadOnly)
		{
			return CreateTextColumn(name, name, bReadOnly);
		}
		protected AFGridViewColumn CreateElementFindColumn(String name, String headerText, bool bReadOnly)
		{
			AFGridViewColumn column = new AFGridViewColumn(this);
			column.ColumnID = GetColumnID(name);
			column.Name = name;
			column.HeaderText = headerText;
			column.GridControlType = GridControlType.ElementFind;
			column.ColumnIndex = Columns.Count;
			column.ReadOnly = bReadOnly;
			column.Width = kiDefaultColumnWidth;
			return column;
		}
		protected AFGridViewColumn CreateValueTypeColumn( String name, bool bReadOnly )
		{
			return CreateValueTypeColumn( name, name, bReadOnly );
		}
		protected AFGridViewColumn CreateValueTypeColumn( String name, String headerText, bool bReadOnly )
		{
			return CreateValueTypeColumn( name, headerText, bReadOnly, true );
		}

	    /// <summary>
	    /// With validColumnID false, the ColumnID lookup is skipped and the column keeps the ID the
	    /// constructor gave it.
	    /// </summary>
	    protected AFGridViewColumn CreateValueTypeColumn(
	        string name, string headerText, bool bReadOnly, bool validColumnID)
	    {
	        AFGridViewColumn column = new AFGridViewColumn(this);
	        if (validColumnID)
	        {
	            column.ColumnID = GetColumnID(name);
	        }
	        column.Name = name;
	        column.HeaderText = headerText;
	        column.GridControlType = GridControlType.ValueTyped;
	        column.ColumnIndex = Columns.Count;
	        column.ReadOnly = bReadOnly;
	        column.Width = kiDefaultColumnWidth;
	        // Value-typed columns are set to show an image for null values.
	        column.ShowNullImage = true;
	        return column;
	    }
	    protected AFGridViewColumn CreateUOMDropDownColumn(String name, bool bReadOnly)
		{
			return CreateUOMDropDownColumn(name, name, bReadOnly);
		}
		protected AFGridViewColumn CreateUOMDropDownColumn(String name, String headerText, bool bReadOnly)
		{
			AFGridViewColumn column = new AFGridViewColumn(this);
			column.ColumnID = GetColumnID(name);
			column.Name = name;
			column.HeaderText = headerText;
			column.GridControlType = GridControlType.UOMDropDown;
			column.ColumnIndex = Columns.Count;
			column.ReadOnly = bReadOnly;
			column.Width = kiDefaultColumnWidth;
			return column;
		}
		protected AFGridViewColumn CreateTypesDropDownColumn(String name, bool bReadOnly)
		{
			return CreateTypesDropDownColumn(name, name, bReadOnly);
		}
		protected AFGridViewColumn CreateTypesDropDownColumn(String name, String headerText, bool bReadOnly)
		{
			AFGridViewColumn column = new AFGridViewColumn(this);
			column.ColumnID = GetColumnID(name);
			column.Name = name;
			column.HeaderText = headerText;
			column.GridControlType = GridControlType.TypesDropDown;
			column.ColumnIndex = Columns.Count;
			column.ReadOnly = bReadOnly;
			column.Width = kiDefaultColumnWidth;
			return column;
		}
		protected AFGridViewColumn CreateTextDialogColumn(String name, bool bReadOnly)
		{
			return CreateTextDialogColumn(name, name, bReadOnly);
		}
		protected AFGridViewColumn CreateTextDialogColumn(String name, String headerText, bool bReadOnly)
		{
			AFGridViewColumn column = new AFGridViewColumn(this);
			column.ColumnID = GetColumnID(name);
			column.Name = name;
			column.HeaderText = headerText;
			column.GridControlType = GridControlType.TextWithDialogButton;
			column.ColumnIndex = Columns.Count;
			column.ReadOnly = bReadOnly;
			column.Width = kiDefaultColumnWidth;
			return column;
		}
		protected AFGridViewColumn CreateCategoriesDialogColumn(String name, bool bReadOnly)
		{
			return CreateCategoriesDialogColumn(name, name, bReadOnly);
		}
		protected AFGridViewColumn CreateCategoriesDialogColumn(String name, String headerText, bool bReadOnly)
		{
			AFGridViewColumn column = new AFGridViewColumn(this);
			column.ColumnID = GetColumnID(name);
			column.Name = name;
			column.HeaderText = headerText;
			column.GridControlType = GridControlType.CategoriesDialogButton;
			column.ColumnIndex = Columns.Count;
			column.ReadOnly = bReadOnly;
			column.Width = kiDefaultColumnWidth;
			return column;
		}
		protected AFGridViewColumn CreateCheckBoxColumn(String name, String headerText, bool bReadOnly)
		{
			AFGridViewColumn column = new AFGridViewColumn(this);
			column.ColumnID = GetColumnID(name);
			column.Name = name;
			column.HeaderText = headerText;
			column.GridControlType = GridControlType.AFCheckBox;
			column.ColumnIndex = Columns.Count;
			column.ReadOnly = bReadOnly;
			// Sized to the measured header text plus 2 pixels and fixed, so SetColumnWidths never
			// widens it.
			column.Width = TextRenderer.MeasureText(headerText, Font).Width + 2;
			column.FixedSizeColumn = true;
			return column;
		}
		protected AFGridViewColumn CreateElementTypesDialogColumn(String name, bool bReadOnly)
		{
			return CreateElementTypesDialogColumn(name, name, bReadOnly);
		}
		protected AFGridViewColumn CreateElementTypesDialogColumn(String name, String headerText, bool bReadOnly)
		{
			AFGridViewColumn column = new AFGridViewColumn(this);
			column.ColumnID = GetColumnID(name);
			column.Name = name;
			column.HeaderText = headerText;
			column.GridControlType = GridControlType.ElementTypeDialogButton;
			column.ColumnIndex = Columns.Count;
			column.ReadOnly = bReadOnly;
			column.Width = kiDefaultColumnWidth;
			return column;
		}
		// adds a combo box column to the grid
		protected AFGridViewColumn CreateComboBoxColumn(String name,
														bool bReadOnly,
														ArrayList choices,
														bool bShowNoneEntry,
														bool bShowAllEntry)
		{
			// The overload chain defaults to a sorted list with no "any" entry.
			return CreateComboBoxColumn(name, name, bReadOnly, choices, bShowNoneEntry, bShowAllEntry, true);
		}
		protected AFGridViewColumn CreateComboBoxColumn(String name,
														String headerText,
														bool bReadOnly,
														ArrayList choices,
														bool bShowNoneEntry,
														bool bShowAllEntry)
		{
			return CreateComboBoxColumn(name, headerText, bReadOnly, choices, bShowNoneEntry, bShowAllEntry, true);
		}
		protected AFGridViewColumn CreateComboBoxColumn(String name,
														String headerText,
														bool bReadOnly,
														ArrayList choices,
														bool bShowNoneEntry,
														bool bShowAllEntry,
														bool sorted)
		{
			return CreateComboBoxColumn(name, headerText, bReadOnly, choices, bShowNoneEntry, bShowAllEntry, false, sorted);
		}
		protected AFGridViewColumn CreateComboBoxColumn(String name,
														String headerText,
														bool bReadOnly,
														ArrayList choices,
														bool bShowNoneEntry,
														bool bShowAllEntry,
														bool bShowAnyEntry,
														bool sorted)
		{
			AFGridViewColumn column = new AFGridViewColumn(this);
			column.ColumnID = GetColumnID(name);
			column.Name = name;
			column.HeaderText = headerText;
			column.GridControlType = GridControlType.ComboBox;
			column.ComboBoxSorted = sorted;
			column.Choices = choices;
			column.ColumnIndex = Columns.Count;
			column.ReadOnly = bReadOnly;
			column.Width = kiDefaultColumnWidth;
			column.ShowNoneEntry = bShowNoneEntry;
			column.ShowAllEntry = bShowAllEntry;
			column.ShowAnyEntry = bShowAnyEntry;
			return column;
		}
		/// <summary>
		/// Splits the client width left over by explicitly sized visible columns evenly among
		/// visible columns still at kiDefaultColumnWidth. Nothing changes when none are at the
		/// default or the share would not exceed it.
		/// </summary>
		protected void SetColumnWidths()
		{
			int iDefaultCnt = 0;
			int iWidthCnt = 0;
			foreach (AFGridViewColumn c in Columns)
			{
				if (c.Visible)
				{
					if (c.Width == kiDefaultColumnWidth)
						iDefaultCnt++;
					else
						iWidthCnt += c.Width;
				}
			}
			if (iDefaultCnt == 0)
				return;

			// Integer division drops the remainder. For example, a client width of 613 with 13
			// pixels of explicit widths and 3 default columns gives (613 - 13) / 3 = 200 each.
			int iColWidthDef = (Math.Max(this.ClientSize.Width, 0) - iWidthCnt) / iDefaultCnt;

			// Widened columns no longer equal kiDefaultColumnWidth, so a later call treats them as
			// explicitly sized and does not rescale them.
			if (iColWidthDef <= kiDefaultColumnWidth)
				return;

			foreach (AFGridViewColumn c in Columns)
			{
				if (c.Visible == true && c.Width == kiDefaultColumnWidth)
					c.Width = iColWidthDef;
			}
		}

		/// <summary>
		/// Loads the wait icon from resources once. If it can animate, it splits the GIF into
		/// frames, creates the frame-change handler once and starts ImageAnimator. Any failure is
		/// swallowed and leaves the plain icon in use.
		/// </summary>
		private void InitializeWaitIcon()
		{
			try
			{
				if (mWaitIcon == null)
				{
					// Initialize the Default (Standard) thread/wait cursor
					mWaitIcon = OSIsoft.AF.UI.Properties.Resources.WaitingIcon;
				}

				// If we cannot animate the cursor, then we simply return out scope
				if (!WaitIconCanAnimate)
					return;

				// Resets the initial delay and sets the active count to 1 with an atomic exchange
				// before the frame work under the lock.
				mInitialDelayWaitIconPeriod = 0;
				Interlocked.Exchange(ref mNumWaitIconsActive, 1);
				// The lock keeps the frame list and the handler from being built twice.
				lock (mWaitIconLockObject)
				{
					try
					{
						// Frames are extracted only the first time; a GIF reporting zero frames
						// leaves mWaitIcons null.
						this.mWaitIconFrameCount = this.mWaitIcon.GetFrameCount(FrameDimension.Time);
						if (this.mWaitIconFrameCount > 0 && this.mWaitIcons == null)
						{
							// Begin by collecting all animation frames from the animated GIF image
							this.mWaitIcons = new List<Image>();

							// Loop through frame by frame and select the next GIF frame
							for (int i = 0; i < this.mWaitIconFrameCount; ++i)
							{
								// select the current frame we are going to add to our collection
								this.mWaitIcon.SelectActiveFrame(FrameDimension.Time, i);

								// Create/Clone/Add the current GIF frame to our animation collection
								Bitmap bitmapFrame = new Bitmap(this.mWaitIcon);
								if (bitmapFrame != null)
								{
									// Magenta pixels in each copied frame become transparent.
									bitmapFrame.MakeTransparent(Color.Magenta);
									this.mWaitIcons.Add(bitmapFrame);
								}
							}
						}
					}
					catch(Exception)
					{
						// ignore exception
					}
					// Prepare our animation event handler that will be executed on every frame change
					if (this.mWaitIcon != null && this.mImageAnimateEvent == null)
					{
						// Create the EventHandler which will select the next frame
						this.mImageAnimateEvent = new EventHandler(OnFrameChanged);
					}
				}
				// Using the .NET GDI+ design pattern, please animate our frames
				if (this.mImageAnimateEvent != null)
				{
					// Start the GIF animation for the first frame
					ImageAnimator.Animate(mWaitIcon, mImageAnimateEvent);

					// Initialized so that we can dispose the image animation later
					mCurrentlyAnimatingWaitIcon = true;
				}
			}
			catch(Exception)
			{
				// ignore exception
			}
		}
		/// <summary>
		/// Falls back to the whole animated image when no frames were extracted or the current
		/// frame index is out of range.
		/// </summary>
		private System.Drawing.Image GetCurrentWaitIcon()
		{
			if (this.mWaitIcons == null || this.mWaitIcons.Count <= this.mCurrentWaitIconFrame || this.mCurrentWaitIconFrame < 0)
				return (this.mWaitIcon);
			return (this.mWaitIcons[this.mCurrentWaitIconFrame]);
		}
		#endregion
		#endregion
	}
}
