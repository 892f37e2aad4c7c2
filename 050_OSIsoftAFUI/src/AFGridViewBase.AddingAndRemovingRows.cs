using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing.Design;
using System.Linq;
using System.Windows.Markup;
using System.Windows.Forms.DataVisualization.Charting;
using System.Windows.Automation.Provider;
using System.Windows.Automation;
using OSIsoft.AF.Asset;
using OSIsoft.AF.EventFrame;
using OSIsoft.AF.Analysis;
using OSIsoft.AF.Modeling;
using OSIsoft.AF.Time;

namespace OSIsoft.AF.UI
{
	public partial class AFGridViewBase : AFPropertyPage, IAFControlSecurity, IGridViewCellParent,
		IRawElementProviderFragmentRoot, IRawElementProviderFragment, IRawElementProviderSimple, ISelectionProvider, ITableProvider, IGridProvider
	{
		/// <summary>
		/// Marks every row named in rowIndexes, then removes all marked rows from rows in one
		/// backward pass, disposes them, re-pages their parent collections, reindexes and restores
		/// a selection. Indexes must be valid for rows; empty or null indexes do nothing.
		/// </summary>
		private void RemoveRows(ArrayList rowIndexes, AFGridViewRows rows)
		{
			if (rows == null || rows.Count <= 0) { return; }

			if (rowIndexes != null && rowIndexes.Count > 0)
			{
				// Go through the indexes and mark the rows for deletion
				//
				for (int i = 0; i < rowIndexes.Count; i++)
				{
					// Indexes come from the caller and are not range-checked here, so a stale
					// index throws out of this method.
					AFGridViewRow row = rows[(int)rowIndexes[i]];
					if (row != null)
					{
						row.MarkForDeletion();
					}
				}

				AFGridViewRow newSelectedRow = null;
				int lastColumnIndex = CurrentSelection != null ? CurrentSelection.ColumnIndex : -1;
				bool alreadyDeletedSelectedRawCell = false;
				AFGridViewRows removedAFGridViewRows = new AFGridViewRows();
				int rowCount = rows.Count;
				//save the deepest/last row in case we're later asked to select a row.
				//deepest because we remove rows from the bottom up.
				Dictionary<AFGridViewRows, AFGridViewRow> parentRows = new Dictionary<AFGridViewRows, AFGridViewRow>();
				// The Gantt span is reset to an inverted range (start at MaxValue, end at
				// MinValue) so that UpdateGantt on each surviving row can widen it back to just
				// the rows that remain.
				if (this.ItemIdentity == AFIdentity.EventFrame || this.ItemIdentity == AFIdentity.Transfer)
				{
					this.GanttColumn.StartTime = DateTime.MaxValue;
					this.GanttColumn.EndTime = DateTime.MinValue;
				}

				// Walk bottom-up so that RemoveAt(i) never shifts an index still to be visited;
				// the last surviving row seen is therefore the one nearest the top.
				for (int i = rowCount - 1; i >= 0; i--)
				{
					AFGridViewRow row = rows[i];

					// A null slot is kept as a candidate only while no marked row has been reached
					// or no candidate exists yet, so the candidate stays the first surviving row
					// below the deleted block.
					if (row == null) { if (!alreadyDeletedSelectedRawCell || newSelectedRow == null) newSelectedRow = (AFGridViewRow)row; continue; }

					if (!row.MarkedForDeletion)
					{
						if(row.BaseTag is AFEventFrame)
						{
							AFEventFrame eventFrame = (AFEventFrame)row.BaseTag;
							UpdateGantt(eventFrame.StartTime, eventFrame.EndTime);
						}
						else if (row.BaseTag is AFTransfer)
						{
							AFTransfer evtframeTransfer = (AFTransfer)row.BaseTag;
							if (evtframeTransfer is AFEventFrame)
							{
								UpdateGantt(evtframeTransfer.StartTime, evtframeTransfer.EndTime);
							}
						}
						// Once a deletion has happened, the candidate is frozen at the nearest
						// survivor below it; later survivors above only fill it if it is still
						// null.
						if (!alreadyDeletedSelectedRawCell || newSelectedRow == null) newSelectedRow = (AFGridViewRow)row;
						continue;
					}

					if (mFilteredGridRows != null)
					{
						// The filtered set may hold either the tagged object or the row itself, so
						// the row is tried when removing the tag fails.
						if (!mFilteredGridRows.Remove(row.Tag))
						{
							mFilteredGridRows.Remove(row);
						}
					}

					// Remove the row from the 'parent' list
					//
					AFGridViewRow rowParent = row.ParentRow;
					try
					{
						// Set before the removal work so the selection candidate freezes even if a
						// later step throws.
						alreadyDeletedSelectedRawCell = true;
						// Clearing the selection here makes the block at the end pick a new cell
						// instead of pointing at a removed row.
						if (CurrentSelection != null && CurrentSelection.RowIndex == row.RowIndex)
							CurrentSelection = null;

						// Rows are collected here and disposed only after the loop, because
						// dispose and highlight cleanup must not run while the collection is still
						// being walked.
						removedAFGridViewRows.Add(row);

						//we add the row to the newly deleted rows collection so we can use it later to cleanup their resources.

						if (this.CollectionParent != row.Tag)
							this.RemoveObjectEvent(row.Tag, false);
						if (rowParent != null)
						{
							// Remove the row from the parent list
							if (rowParent.RemoveRow(row.Tag))
								row.ParentRow = null;

							// If it's not in use any more, then mark the group row for deletion.
							// It'll get removed on the next iteration.
							//
							if (rowParent.IsGroupRow && rowParent.RowCount <= 0)
							{
								// An emptied group row is marked now and, being above its
								// children, is removed later in this same backward pass.
								rowParent.MarkForDeletion();
							}

							// Only one parent is kept per child collection; FixupPageRows needs
							// the collection and its owner once, not once per removed row.
							if (!parentRows.ContainsKey(rowParent.Rows))
								parentRows[rowParent.Rows] = rowParent;
						}
						else
						{
							// A top-level row has no parent, so the grid's own collection is
							// recorded with a null owner.
							if (!parentRows.ContainsKey(rows))
								parentRows[rows] = null;
						}
					}
					catch (Exception) { }
					finally
					{
						// Removal from rows happens in finally so a failure in event or parent
						// cleanup never leaves a marked row in the grid.
						rows.RemoveAt(i);
					}
				}

				// If we are using a scrollbar and so much is removed
				// that the remaing rows fit on one 'page', then recompute the
				// scrollbar.
				//
				// The display is slightly off (partially hidden),
				// so just recompute. We have to recalculate anyway (if using
				// scrollbars.)
				//
				bool recalc = (!RowCountGreaterThanScrollableArea(removedAFGridViewRows.Count));
				foreach (AFGridViewRow deletedRow in removedAFGridViewRows)
				{
					// recalc is the same for every removed row; it is true when the remaining rows
					// fit without scrolling.
					RemoveHighlightedRow(deletedRow, recalc);

					try
					{
						deletedRow.Dispose();
					}
					catch(Exception)
					{ }
				}
				foreach(KeyValuePair<AFGridViewRows, AFGridViewRow> item in parentRows)
				{
					if (item.Key == null) continue;
					// Page rows carry counts and starting indexes that go stale once rows are
					// removed beneath them.
					this.FixupPageRows(item.Key, item.Value);
				}

				// Row indexes must be renumbered before any selection below uses
				// newSelectedRow.RowIndex.
				SetRowIndexes();

				// After an add, the add path owns the selection, so the nearest-survivor choice is
				// skipped.
				if (!RowWasAdded)
				{
					if (newSelectedRow != null && CurrentSelection == null)
					{
						// Keeps the user in the same column when possible; with no earlier column,
						// the first valid cell from the left is chosen.
						if (lastColumnIndex >= 0)
						{
							this.SelectCellBase(lastColumnIndex, newSelectedRow.RowIndex, true);
						}
						else
						{
							IGridCellBase cell = FindFirstValidCellRight(-1, newSelectedRow.RowIndex, true);
							if (cell != null) CurrentSelection = cell;
						}
					}
				}
				if (CurrentSelection == null)
				{
					this.SelectFirstValidCell();
				}

				// Saved so the selection can be restored after a later redraw.
				if (CurrentSelection != null)
					this.mSavedCurrentSelection = new RestoreCell(CurrentSelection as AFGridViewCell);

				// Removing rows may drop the last expandable row, so the expand boxes and tree
				// indent are recomputed.
				RecalculateContainsChildren();
			}
		}

		/// <summary>
		/// Used to make sure the existing page rows get a chance to recalculate their counts if necessary.
		/// If there are existing page rows in this collection, I'll reinitialize it.
		/// </summary>
		/// <param name="rows"></param>
		/// <param name="parentRow"></param>
		protected void FixupPageRows(AFGridViewRows rows, AFGridViewRow parentRow)
		{
			// Only an ascending page row leads to a search for a descending one; with no ascending
			// page row nothing is reinitialized.
			if (rows == null) return;

			try
			{
				//first check asc pagerow ..
				AFGridViewPageRow pr = FindPageRow(rows, true);
				if (pr != null)
				{
					// Reinitializes with the page row's own start, total and list so only its
					// derived counts change.
					this.InitializePageRow(pr, pr.StartingIndex, pr.TotalItemCount, pr.AFList, parentRow, true);
					pr.PageCountsUpdated = true;
					pr = FindPageRow(rows, false);
					if (pr != null)
					{
						this.InitializePageRow(pr, pr.StartingIndex, pr.TotalItemCount, pr.AFList, parentRow, false);
						pr.PageCountsUpdated = true;
					}
				}
			}
			catch (Exception)
			{
			}
		}
		
		/// <summary>
		/// if the rows we are showing doesn't contain anything expandable (childlist, element children, EFs)
		/// then likewise do not show an expand box.
		/// </summary>
		protected void RecalculateContainsChildren()
		{
			// Sets HasChildren on each valid top-level row and the grid-wide ContainsChildren;
			// tree indent is turned off only when neither children nor group rows exist.
			AFGridViewRows rows = this.Rows;
			if (rows == null || rows.Count <= 0)
			{
				this.ContainsChildren = false;
				this.UseLikeATree = false;
				return;
			}

			//check if the grouping ability is being used, we will never use child lists in that case.
			bool groupRowPresent = false;

			bool containsChildren = false;
			foreach (AFGridViewRow row in rows)
			{
				//if the row is null, or it is group row, don't try to recalculate.
				//group rows are added in-between. leave it to the non-group rows to come up with a correct conclusion
				//on whether or not we should show child lists.
				if (row == null) continue;

				if (row.IsGroupRow)
				{
					groupRowPresent = true;
				}

				if (AFValid(row.Tag))
				{
					bool thereAreChildren = false;
					// Types the SDK can answer directly ask the object; any other tag counts as
					// expandable when a group row has search criteria or a plain row already holds
					// child rows.
					switch (AFHelper.GetIdentity(row.Tag))
					{
						case AFIdentity.Attribute:
							thereAreChildren = ((AFAttribute)row.Tag).HasChildren;
							break;
						case AFIdentity.AttributeTemplate:
							thereAreChildren = ((AFAttributeTemplate)row.Tag).HasChildren;
							break;
						case AFIdentity.BaseElement:
						case AFIdentity.Element:
							thereAreChildren = ((AFElement)row.Tag).HasChildren;
							break;
						case AFIdentity.EventFrame:
							thereAreChildren = ((AFEventFrame)row.Tag).HasChildEventFrames;
							break;
						default:
							thereAreChildren = row.IsGroupRow && row.BaseSearchCriteria != null || !row.IsGroupRow && row.RowCount > 0;
							break;
					}
					row.HasChildren = thereAreChildren;
					// containsChildren only ever goes from false to true, so one expandable row is
					// enough.
					if (row.HasChildren)
						containsChildren = row.HasChildren;

					//we don't need to recalculate anymore since we determined group rows are present and child rows are present.
					if (containsChildren && groupRowPresent)
						break;
				}
			}

			//if we won't have tree like behavior, we might as well not indent the rows by putting in a padding on the left.
			if (!containsChildren && !groupRowPresent)
			{
				UseLikeATree = false;
			}

			this.ContainsChildren = containsChildren;
		}

		/// <summary>
		/// Returns the row indexes, as keys with null values, of inObj found under each listed root
		/// row; the dictionary drops duplicate indexes.
		/// </summary>
		protected HybridDictionary FindChildRows(object inObj, ArrayList rowIndexes)
		{
			HybridDictionary reindexedRows = new HybridDictionary();

			if (inObj == null || rowIndexes == null || rowIndexes.Count <= 0) return reindexedRows;

			AFGridViewRows rows = this.Rows;
			for (int idx = 0; idx < rowIndexes.Count; idx++)
			{
				AFGridViewRow foundRow = rows[(int)rowIndexes[idx]];
				if (foundRow != null)
				{
					AFGridViewRow foundInThisRoot = foundRow.FindRow(inObj);
					if (foundInThisRoot != null)
					{
						reindexedRows[foundInThisRoot.RowIndex] = null;
					}
				}
			}

			return reindexedRows;
		}

		/// <summary>
		/// Appends the indexes of every descendant of row, depth first. rowIndexes is created when
		/// null so the caller receives the list.
		/// </summary>
		protected void AddAllChildren(AFGridViewRow row, ref ArrayList rowIndexes)
		{
			if (row == null || row.RowCount <= 0) return;
			if (rowIndexes == null) rowIndexes = new ArrayList();

			for (int idx = 0; idx < row.RowCount; idx++)
			{
				AFGridViewRow childRow = row[idx];
				if (childRow != null)
				{
					rowIndexes.Add(childRow.RowIndex);
					AddAllChildren(childRow, ref rowIndexes);
				}
			}
		}

		/// <summary>
		/// Descendants are gathered into a separate list and appended after the loop, so the loop
		/// bound does not grow while iterating.
		/// </summary>
		protected void AddAllChildren(ref ArrayList rowIndexes)
		{
			if (rowIndexes == null || rowIndexes.Count <= 0) return;

			ArrayList extraIdxes = new ArrayList();

			AFGridViewRows rows = this.Rows;
			for (int idx = 0; idx < rowIndexes.Count; idx++)
			{
				AFGridViewRow row = rows[(int)rowIndexes[idx]];
				if (row != null)
				{
					AddAllChildren(row, ref extraIdxes);
				}
			}

			for (int idx = 0; idx < extraIdxes.Count; idx++)
			{
				rowIndexes.Add(extraIdxes[idx]);
			}
		}

		/// <summary>
		/// The matching rows are gathered into referenceIds and removed together in one RemoveRows
		/// call, so no index is used after the collection has shrunk.
		/// </summary>
		private void RemoveRowFrom(object inTag, AFGridViewRows rows)
		{
			if (inTag == null || rows == null || rows.Count <= 0) return;
			ArrayList rowIds = FindTagRowIndex(inTag, false, rows, DisplayAttributeValues, DisplayTheAttributeValueColumns);
			if (rowIds != null && rowIds.Count > 0)
			{
				ArrayList referenceIds = new ArrayList();
				for (int idx = 0; idx < rowIds.Count; idx++)
				{
					int rowId = (int)rowIds[idx];
					AFGridViewRow row = rows[rowId];
					if (row != null)
					{
						// Rows whose parent row is an element are left in place.
						if (row.ParentRow == null || !(row.ParentRow.Tag is AFElement))
						{
							referenceIds.Add(rowId);
						}
					}
				}
				this.RemoveRows(referenceIds, rows);
			}
		}

		/// <summary>
		/// When the owner is the grid's own collection, or null, the element is removed from both
		/// filter and non-filter rows; any other owner is handled through RemoveRow.
		/// </summary>
		protected void RemoveElementSubObject(AFElement element, object collectionOwner)
		{
			if (element == null) return;

			if (collectionOwner == null || collectionOwner.Equals(this.CollectionParent))
			{
				if (FilterRows != null && FilterRows.Count > 0)
					RemoveRowFrom(element, FilterRows);
				if (NonFilterRows != null && NonFilterRows.Count > 0)
					RemoveRowFrom(element, NonFilterRows);
				return;
			}
			//if we get here, we did not find the item.
			RemoveRow(element, collectionOwner);
		}

		/// <summary>
		/// Removes inObj from under each row of owner when owner is shown; otherwise removes every
		/// row of inObj together with all its descendants. The object is then removed from a plain
		/// list collection as well.
		/// </summary>
		protected void RemoveRow(object inObj, object owner)
		{
			if (inObj == null) return;

			bool foundInOwner = false;
			if (owner != null)
			{
				ArrayList rowIndexes = this.FindTagRowIndex(owner); // false to search all that match
				if (rowIndexes != null && rowIndexes.Count > 0)
				{
					foundInOwner = true;
					HybridDictionary reindexedRows = FindChildRows(inObj, rowIndexes);
					if (reindexedRows != null && reindexedRows.Count > 0)
					{
						ArrayList indexesToBeDeleted = new ArrayList(reindexedRows.Keys);
						RemoveRows(indexesToBeDeleted);
					}
				}
			}

			if (!foundInOwner)
			{
				ArrayList rowIndexes = this.FindTagRowIndex(inObj); // false to search all that match
				if (rowIndexes != null && rowIndexes.Count > 0)
				{
					// Descendants must go with the row, or child rows would be left with a removed
					// parent.
					AddAllChildren(ref rowIndexes);
					RemoveRows(rowIndexes);
				}
			}

			//remove the row/object from the list we had associated with our grid view.
			if (AFValid(this.AFList) && this.AFListIdentity == AFIdentity.NamedCollectionList)
			{
				bool wasEventFrame = this.AFList.ItemIdentity == AFIdentity.EventFrame;
				if (this.AFList.Contains(inObj))
				{
					this.AFList.Remove(inObj);
					// Counted before removal so the event frame total drops by exactly one per
					// removed item.
					if (wasEventFrame)
						ReduceEventFrameTotalCounts(1);
				}
			}
		}

		#region public Properties

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Bindable(false)]
		[Browsable(false)]
		public AFIdentity CollectionIdentity
		{
			get
			{
				if (AFValid(this.AFList)) return this.AFList.Identity;

				return AFIdentity.Unknown;
			}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Bindable(false)]
		[Browsable(false)]
		public AFIdentity ItemIdentity
		{
			get
			{
				if (AFValid(this.AFList)) return this.AFList.ItemIdentity;

				return AFIdentity.Unknown;
			}
		}
		protected bool RowWasAdded
		{
			get { return mRowWasAdded; }
			set { mRowWasAdded = value; }
		}

		#endregion

		#region Quick Add/Remove/Refresh/Update rows functions

		/// <summary>
		/// True only for a sub-object add on a database whose parent ID is not empty, meaning the
		/// item went to a branch and another notification covers it.
		/// </summary>
		private bool DuplicateDatabaseNotification(ObjectChanges objectChanges)
		{
			if (objectChanges == null) return false;

			// Make sure it's a change to a database
			if (objectChanges.Sender is AFDatabase && objectChanges.IsSubObjectAdd)
				// If the EventArgs's parent ID is not empty, then we know
				// that this is a valid ObjectChanges-could be a valid duplicate,
				// since if it's an empty guid, then the item must have been added
				// to the database rather than to a branch.
				if (!objectChanges.ChangedEventArgs.ParentID.Equals(Guid.Empty))
					return true;

			return false;
		}

		/// <summary>
		/// For an element under an element, true only when every shown row of parent contains
		/// inObj; any other pair is a plain search for a row of inObj.
		/// </summary>
		protected bool ChildExistsInGrid(object parent, object inObj)
		{
			if (inObj == null) return false;
			if (parent == null || !(parent is AFElement) || !(inObj is AFElement))
			{
				return FindTheTagRow(inObj) != null;
			}

			ArrayList rowIndexes = this.FindTagRowIndex(parent); // false to search all that match
			if (rowIndexes != null && rowIndexes.Count > 0)
			{
				AFGridViewRow row = null;
				AFGridViewRows rows = this.Rows;
				for (int idx = 0; idx < rowIndexes.Count; idx++)
				{
					AFGridViewRow foundRow = rows[(int)rowIndexes[idx]];
					if (foundRow != null)
					{
						row = foundRow.FindRow(inObj);
						if (row == null)
						{
							// A single shown copy of parent without the child is enough to report
							// it missing.
							return false;
						}
					}
				}

				if (row != null) return true;
			}
			return false;
		}

		protected void AddTheRow(object inObj, bool select)
		{
			AddTheRow(inObj, select, out mNewlyAddedRow);
		}

		/// <summary>
		/// Adds a row for inObj, which may be the object or an ObjectChanges wrapper, and
		/// optionally selects it. Any failure is swallowed and newlyAddeRow stays null.
		/// </summary>
		private void AddTheRow(object inObj, bool select, out AFGridViewRow newlyAddeRow)
		{
			newlyAddeRow = null;
			try
			{
				// Do any necessary calls across threads
				//
				if (this.InvokeRequired)
				{
					// Marshals to the UI thread; the result is written to mNewlyAddedRow by the
					// overload that runs there.
					AddTheRowDelegate d = new AddTheRowDelegate(AddTheRow);
					this.Invoke(d, new object[] { inObj, select });
				}
				else
				{
					// Grouped rows need tree layout, so adding into a grouped grid turns it on.
					if (!UseLikeATree && GroupingIsSet)
						UseLikeATree = true;

					#region variable setup
					object foundObject = inObj;
					object owner = null;
					ObjectChanges objChanges = inObj as ObjectChanges;
					if (objChanges != null)
					{
						owner = objChanges.Sender;
						foundObject = objChanges.FoundObject;
					}

					if (this.mFilteredGridRows != null)
					{
						// Added before the type check, so the object enters the filtered set even
						// if no row is built for it.
						this.mFilteredGridRows.Add(foundObject);
					}

					int lastColumnIndex = -1;
					if (CurrentSelection != null)
					{
						lastColumnIndex = CurrentSelection.ColumnIndex;
					}
					#endregion

					try
					{
						SetToWaitCursor();

						#region Add the new row to the proper place, etc.
						if (foundObject is AFAnalysisRule)
						{
							this.mbUpdateScrollbars = true;
							newlyAddeRow = this.AddRow((AFAnalysisRule)foundObject);
							RebuildTopLevelRows();
							EnsureHighlightedRow();
							MyInvalidate();
						}
						else if (foundObject is AFAnalysisTemplate)
						{
							this.mbUpdateScrollbars = true;
							newlyAddeRow = this.AddRowToGroup((AFAnalysisTemplate)foundObject);
							MyInvalidate();
						}
						else if (foundObject is AFAttribute)
						{
							this.mbUpdateScrollbars = true;
							newlyAddeRow = this.AddRowToGroup((AFAttribute)foundObject);
							MyInvalidate();
						}
						else if (foundObject is AFAttributeTemplate)
						{
							this.mbUpdateScrollbars = true;
							AFAttributeTemplate element = (AFAttributeTemplate)foundObject;
							newlyAddeRow = this.AddRowToGroup(element);
							MyInvalidate();
						}
						else if (foundObject is AFPort)
						{
							this.mbUpdateScrollbars = true;
							newlyAddeRow = this.AddRowToGroup((AFPort)foundObject);
							RebuildTopLevelRows();
							EnsureHighlightedRow();
							MyInvalidate();
						}
						else if (foundObject is AFElement)
						{
							//I am faking a transaction when updating the catalog tool. I am adding, removing and updating tons of elements at once. I don't
							//need to distinguish the owner in this case since it is either the whole catalog or the localized search list.
							if (DuplicateDatabaseNotification(objChanges)) return;   
							if (owner != null)
							{
								// Notifications arrive from a child collection; its parent element
								// is the real owner, and anything that is not a base element is
								// treated as no owner.
								AFElements connection = owner as AFElements;
								if (connection != null) owner = connection.Parent;
								if (!(owner is AFBaseElement)) owner = null;
							}

							this.mbUpdateScrollbars = true;
							newlyAddeRow = this.AddRowToGroup((AFElement)foundObject, owner, (FilterRows == null));
							MyInvalidate();
						}
						else if (foundObject is AFTransfer)
						{
							this.mbUpdateScrollbars = true;
							newlyAddeRow = this.AddRowToGroup((AFTransfer)foundObject, owner as AFTransfer, false);
							MyInvalidate();
						}
						else if (AFHelper.IsActualEventFrame(foundObject))
						{
							//I am faking a transaction when updating the catalog tool. I am adding, removing and updating tons of elements at once. I don't
							//need to distinguish the owner in this case since it is either the whole catalog or the localized search list.
							if (DuplicateDatabaseNotification(objChanges)) return;
							if (owner != null)
							{
								AFEventFrames frames = owner as AFEventFrames;
								if (frames != null) owner = frames.Parent;
								if (!AFHelper.IsActualEventFrame(owner)) owner = null;
							}

							this.mbUpdateScrollbars = true;
							newlyAddeRow = this.AddRowToGroup((AFEventFrame)foundObject, owner, (FilterRows == null));
							MyInvalidate();
						}
						else if (foundObject is AFReferenceType)
						{
							this.mbUpdateScrollbars = true;
							newlyAddeRow = this.AddRowToGroup((AFReferenceType)foundObject);
							MyInvalidate();
						}
						else if (foundObject is AFElementTemplate)
						{
							this.mbUpdateScrollbars = true;
							newlyAddeRow = this.AddRowToGroup((AFElementTemplate)foundObject);
							MyInvalidate();
						}
						else if (foundObject is AFTable)
						{
							this.mbUpdateScrollbars = true;
							newlyAddeRow = this.AddRowToGroup((AFTable)foundObject);
							MyInvalidate();
						}
						else if (foundObject is AFTableConnection)
						{
							this.mbUpdateScrollbars = true;
							newlyAddeRow = this.AddRowToGroup((AFTableConnection)foundObject);
							MyInvalidate();
						}
						else if (foundObject is AFTimeRule)
						{
							this.mbUpdateScrollbars = true;
							newlyAddeRow = this.AddRow((AFTimeRule)foundObject);
							RebuildTopLevelRows();
							EnsureHighlightedRow();
							MyInvalidate();
						}
						else if (foundObject is AFResult)
						{
							this.mbUpdateScrollbars = true;
							newlyAddeRow = this.AddRowToGroup((AFResult)foundObject);
							MyInvalidate();
						}
						else if (foundObject is AFCategory)
						{
							this.mbUpdateScrollbars = true;
							newlyAddeRow = this.AddRow((AFCategory)foundObject);
							MyInvalidate();
						}
						// Else punt..
						#endregion

						#region misc.
						if (newlyAddeRow != null)
						{
							// Cells and change events are set up only for visible rows; others get
							// them when scrolled into view.
							if (IsRowInVisibleArea(newlyAddeRow))
							{
								//Used to be inside the if((row.HighliteBounds.Top...) condition, but since the row is not visible, is there
								//a reason to do those operations?
								this.AddRowCells(newlyAddeRow);
								this.AddObjectEvent(newlyAddeRow.Tag);
							}
							
							// Just in case it's changed it, resize the fixed column
							//	
							ResizeFixedColumn();

							// Make sure the last column gets sized properly
							//
							AdjustLastColumn();

							if (select)
							{
								// No selection change while an in-cell editor is shown, so the
								// edit in progress is not lost.
								if (this.CellControl == null || !this.CellControlVisible)
								{
									// Tells a following RemoveRows not to move the selection away
									// from the new row.
									RowWasAdded = true;
									ClearSavedSelectedItem();
									ClearSavedSelectedState();
									//Since, new row was added, any previously highlighted rows should de-highlite
									this.ClearHighlightedRows();
									if (lastColumnIndex >= 0)
									{
										this.SelectCellBase(lastColumnIndex, newlyAddeRow.RowIndex, true);
									}
									else
									{
										IGridCellBase cell = FindFirstValidCellRight(-1, newlyAddeRow.RowIndex, true);
										if (cell != null) this.SelectCellBase(cell, true);
									}
								}
							}

							AutomationStructureAddChange = true;
						}
						#endregion
					}
					catch (Exception) { }
					finally
					{
						// Runs even after an early return for a duplicate notification.
						if (ThePreservedLastSelectedItem != null)
						{
							this.RestorePreservedValue(foundObject as AFObject);
						}
						ResetToDefaultCursor();
					}
				}
			}
			catch (Exception) { }
		}

		private void RestorePreservedValue(AFObject afobject)
		{
 			try
 			{
				if (this.ThePreservedLastSelectedItem != null)
				{
					if (AFValid(afobject))
					{
						string itemName = AFHelper.GetName(afobject);
						if (!string.IsNullOrEmpty(itemName))
						{
							// The new item's name is appended to the preserved path so restoring
							// selects the added item.
							this.ThePreservedLastSelectedItem.LastSelectedItem = AppendToPath(this.ThePreservedLastSelectedItem.LastSelectedItem, itemName);
						}
					}
					this.RestoreLastPreservedSelection(this.ThePreservedLastSelectedItem);
				}
			}
 			catch (Exception) { }
			finally 
			{
				// Preserved selection is kept across a redraw and dropped otherwise.
				if (!RedrawTheContents) this.ThePreservedLastSelectedItem = null;
			}
		}

		protected void RefreshTheCollection(object inCollection)
		{
			try
			{
				// Do any necessary calls across threads
				//
				if (this.InvokeRequired)
				{
					RefreshTheCollectionDelegate d = new RefreshTheCollectionDelegate(RefreshTheCollection);
					this.Invoke(d, new object[] { inCollection });
				}
				else
				{
					try
					{
						SetToWaitCursor();

						SaveSortInformation();

						//if we aren't in filter mode, we just need to set the collection again.
						if (FilterRows == null)
						{
							IAFList list = inCollection as IAFList;
							if (list != null)
							{
								//this is the only situation when we want to reset the collection identity, when we refresh a category in clear form.
								if (inCollection is AFCategories) 
								{
									this.SetAFCollection(this.AFList);
								}
								else
								{
									this.SetAFCollection(list);	
								}
							}
						}
						else 
						{
							//when local search is executed, we end up in this situation, since that is the refresh path, we try to refresh rows we where displaying.
							//since now our collection can hold different items types, in some occasions we won't be able to find the item based in page rows,
							//so we remove the rows since they are no longer part of the search
							List<AFGridViewRow> rowsToBeRemoved = new List<AFGridViewRow>();
							// Invalid rows are only gathered here and removed after the loop,
							// because removing from FilterRows while enumerating it would break
							// the enumeration.
							foreach (AFGridViewRow row in FilterRows)
							{
								if (row == null) continue;
								//if we couldn't find the item based in the page row we try to remove the row since it is no longer part of the local search.
								if (!AFValid(row.Tag)) rowsToBeRemoved.Add(row);
								else
								//otherwise, we can happily refresh the row.
								UpdateTheRow(row.RowIndex);
							}
							//remove in invalid rows after.
							foreach (AFGridViewRow rowToBeRemoved in rowsToBeRemoved)
							{
								FilterRows.Remove(rowToBeRemoved);
							}
						}
					}
					catch (Exception) { }
					finally
					{
						ResetToDefaultCursor();
						// The rows were built anew, so an emptied list offers its links again.
						CheckTheLinksButtons = true;
					}
				}
			}
			catch (Exception) { }
		}	

		protected void RemoveTheRow(object inObj)
		{
			try
			{
				// Do any necessary calls across threads
				//
				if (this.InvokeRequired)
				{
					RemoveTheRowDelegate d = new RemoveTheRowDelegate(RemoveTheRow);
					this.Invoke(d, new object[] { inObj });
				}
				else
				{
					object foundObject = inObj;
					object owner = null;

					//when this is a transaction notification, we'll get its change type in here.
					bool removed = false;

					ObjectChanges objChanges = inObj as ObjectChanges;
                    if (objChanges != null)
					{
						owner = objChanges.Sender;

						//if a transaction object is present, then the owner is a collection of sender objects a
						//and the found object a removed object.
						foundObject = objChanges.FoundObject;
						removed = (objChanges.ChangedEventArgs.Action == AFChangeAction.Removed);
					}

					try
					{
						SetToWaitCursor();

						#region Remove the row from the proper place, etc.
						if (foundObject is AFElement)
						{
							//if the action has not been removed, we have been notified from child collections of the element.
							//we want to use their parent element in those cases and check to see if such element is presently in our grid.
							if (!removed && owner != null)
							{
								AFElements connection = owner as AFElements;
								if (connection != null) owner = connection.Parent;
								if (!(owner is AFElement)) owner = null;
							}

							// Remove from our child rows (if we have any)
							// inCollectionOwner becomes important when addition of a remove is in list of children in an element and not the element itself.
							//	also fails if we are showing all algorithm types associated with an Element's Attributes ..
							//	in thise case the identity of the collection displayed by the grid is not of concern
							if (!removed)
							{
								this.RemoveRow(foundObject, owner);
							}
							else 
							{
								this.RemoveElementSubObject((AFElement)foundObject, owner);
							}

							
							this.mbUpdateScrollbars = true;

							this.MyInvalidate();
						}
						//But, may be in search results/references mode, so punt if not ..
						else
						{
							this.RemoveRow(foundObject, null);
							this.mbUpdateScrollbars = true;

							this.MyInvalidate();
						}
						#endregion
					}
					catch (Exception) { }
					finally
					{
						ResetToDefaultCursor();
						AutomationStructureRemoveChange = true;
					}

				}
			}
			catch (Exception) { }
		}

		/// <summary>
		/// Always returns false, whatever the update does.
		/// </summary>
		protected bool UpdateTheRow(AFGridViewRow row)
		{
			if (row == null || row.Tag == null) return false;

			bool foundRow = false;
			ArrayList rowIndexes = new ArrayList();
			rowIndexes.Add(row.Index);

			UpdateTheRow(row.Tag, rowIndexes);

			return foundRow;
		}

		protected bool UpdateTheRow(int index)
		{
			if (!ValidRow(index)) return false;

			AFGridViewRow row = this.Rows[index];
			return UpdateTheRow(row);
		}

		protected void UpdateTheRow(object inObj, ArrayList rowIndexes)
		{
			try
			{
				// Do any necessary calls across threads
				//
				if (this.InvokeRequired)
				{
					UpdateTheRowDelegate d = new UpdateTheRowDelegate(UpdateTheRow);
					this.Invoke(d, new object[] { inObj, rowIndexes });
				}
				else
				{
					AFGridViewCell cell = CurrentSelection as AFGridViewCell;
					bool updating = CellControlPresent && CellControlVisible;
					// A visible editor is closed before refreshing unless it is committing, and
					// reopened at the end for immediate-edit or value-editor cells.
					if (updating && !CommittingChanges)
						ClearControl();

                    #region handle element search
					bool updateViaRowUpdate = true;
					// Instantiated element searches always update through the base element path.
					if (this.AFSearchBase != null && this.AFSearchBase.BaseSearchCriteria != null)
					{
						AFElementCriteria eSearch = this.AFSearchBase.BaseSearchCriteria as AFElementCriteria;
						if (eSearch != null && eSearch.SearchForInstantiatedElements)
						{
							AFIdentity listIdentity = AFHelper.GetListIdentity(AFList);
							if (listIdentity == AFIdentity.InstantiatedElement)
							{
								UpdateRow(inObj as AFBaseElement, rowIndexes);
								updateViaRowUpdate = false;
							}
						}
					}
					#endregion

					if (updateViaRowUpdate)
					{
						AFIdentity identity = AFHelper.GetIdentity(inObj);
						switch (identity)
						{
							case AFIdentity.AnalysisRule:
								UpdateRow(inObj as AFAnalysisRule, rowIndexes);
								break;

							case AFIdentity.AnalysisTemplate:
								UpdateRow(inObj as AFAnalysisTemplate, rowIndexes);
								break;

							case AFIdentity.Attribute:
								AFAttribute attr = inObj as AFAttribute;
								if (attr == null)
								{
									//no-op
								}
								else if (!DisplayAttributeValues && !DisplayTheAttributeValueColumns)
								{
									UpdateRow(attr, rowIndexes);
								}
								else if (DisplayAttributeValues)
								{
									UpdateRowValueRow(rowIndexes, attr.Element);
								}
								else if (DisplayTheAttributeValueColumns)
								{
									UpdateRowValueRow(rowIndexes, attr);
								}
								break;

							case AFIdentity.AttributeTemplate:
								UpdateRow(inObj as AFAttributeTemplate, rowIndexes);
								break;

							case AFIdentity.AFActualElement:
								if (DisplayAttributeValues)
								{
									UpdateRowValueRow(rowIndexes, inObj as AFBaseElement);
								}
								break;

							case AFIdentity.EventFrame:
								if (DisplayAttributeValues)
								{
									UpdateRowValueRow(rowIndexes, inObj as AFBaseElement);
								}
								else
								{
									UpdateRow(inObj as AFEventFrame, rowIndexes);
								}
								break;

							case AFIdentity.Model:
							case AFIdentity.Element:
								
								if (DisplayAttributeValues)
								{
									UpdateRowValueRow(rowIndexes, inObj as AFBaseElement);
								}
								else if (AFHelper.GetListIdentity(AFList) != AFIdentity.InstantiatedElement)
								{
									UpdateRow(inObj as AFElement, rowIndexes);
								}
								else
								{
									// For element searches we always have to update the root/1st level rows
									UpdateRow(inObj as AFBaseElement, rowIndexes);
								}
								break;

							case AFIdentity.EnumerationValue:
								if (DisplayAttributeValues)
								{
									UpdateRowValueRow(rowIndexes, inObj as AFBaseElement);
								}
								break;

							case AFIdentity.Category:
							case AFIdentity.CategoryAnalysis:
							case AFIdentity.CategoryAttribute:
							case AFIdentity.CategoryElement:
							case AFIdentity.CategoryNotificationRule:
							case AFIdentity.CategoryReferenceType:
							case AFIdentity.CategoryTable:
							case AFIdentity.EnumerationSet:
							case AFIdentity.AnalysisTemplateNotificationContact:
							case AFIdentity.NotificationContactTemplate:
							case AFIdentity.ExtendedProperty:
							case AFIdentity.Version:
								UpdateGroupRows(inObj, rowIndexes);
								break;

							case AFIdentity.ReferenceType:
								if (!ShowReferenceTypes)
									UpdateRow(inObj as AFReferenceType, rowIndexes);
								else
									UpdateGroupRows(inObj, rowIndexes);

								break;

							case AFIdentity.ElementTemplate:
							case AFIdentity.AFElementBaseTemplate:
								if (!ShowTemplates)
									UpdateRow(inObj as AFElementTemplate, rowIndexes);
								else
									UpdateGroupRows(inObj, rowIndexes);

								break;

							case AFIdentity.Port:
								UpdateRow(inObj as AFPort, rowIndexes);
								break;

							case AFIdentity.Result:
								UpdateRow(inObj as AFResult, rowIndexes);
								break;

							case AFIdentity.Table:
								UpdateRow(inObj as AFTable, rowIndexes);
								break;

							case AFIdentity.TableConnection:
								UpdateRow(inObj as AFTableConnection, rowIndexes);
								break;

							case AFIdentity.TimeRule:
								UpdateRow(inObj as AFTimeRule, rowIndexes);
								break;

							case AFIdentity.Transfer:
								// In a transfer event frame collection, transfers update as base
								// elements.
								if (this.CollectionIdentity != AFIdentity.TransferEventFrame)
									UpdateRow(inObj as AFTransfer, rowIndexes);
								else
									UpdateRow(inObj as AFBaseElement, rowIndexes);
								break;

						}
					}

					if (updating && !CommittingChanges)
					{
						if (cell != null)
						{
							if (IsImmediateEdit(cell.Value) || cell.HasValueEditor)
								UpdateGridControl(cell, false, false, false);
						}
					}
				}
			}
			catch (Exception) { }
		}

		protected AFAttributeTemplate FindAttributeTemplate(object parent, Guid id)
		{
			AFElementTemplate template = parent as AFElementTemplate;
			AFElement element = parent as AFElement;
			// An element without a given template falls back to its own template; no valid
			// template gives null.
			if (!AFValid(template) && element != null)
			{
				template = element.Template;
			}
			if (!AFValid(template)) return null;
			return AFHelper.FindAttributeTemplate(template, id);			
		}

		#endregion

	}
}
