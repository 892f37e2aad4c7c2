/*
 * Builds and maintains the grid's rows for AF elements and event frames. It expands an owner
 * element's rows, finds or creates group rows for categories, layers, templates or reference
 * types, and links new rows under their parent rows. It also writes in-cell edits back to elements
 * and fills event frame rows, with or without paging. Control usually runs from AddRowToGroup or
 * DisplayAFEventFrames down through AddRow, FixUpParent and AddEventFrameRows, and many
 * row-changing paths end with RebuildTopLevelRows and EnsureHighlightedRow. State such as
 * UseLikeATree, GroupingIsSet, FilterRows and the paging flags is read and set across these
 * methods.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using System.Windows.Automation;
using System.Windows.Automation.Provider;
using System.Windows.Automation.Peers;

using OSIsoft.AF;
using OSIsoft.AF.Analysis;
using OSIsoft.AF.Asset;
using OSIsoft.AF.EventFrame;
using OSIsoft.AF.Modeling;
using OSIsoft.AF.Time;
using OSIsoft.AF.UI.Properties;
using OSIsoft.AF.UI.Search;

namespace OSIsoft.AF.UI
{
	/// <summary>
	/// Base for grid view controls that display AF objects.
	/// </summary>
	public partial class AFGridViewBase : AFPropertyPage,
		IAFControlSecurity, IGridViewCellParent, 
		IRawElementProviderFragmentRoot, 
		IRawElementProviderFragment,
		IRawElementProviderSimple, 
		ISelectionProvider, 
		ITableProvider, 
		IGridProvider
	{
		#region Utility Functions

		/// <summary>
		/// Returns the display text of the first ElementTypes entry whose AFElementType equals the
		/// element's Type, scanning in list order and skipping null entries; an invalid element or
		/// no match gives String.Empty.
		/// </summary>
		protected String FindElementType(AFBaseElement element)
		{
			if (AFValid(element))
			{
				for (int i = 0; i < ElementTypes.Count; ++i)
				{
					InstanceAndElementType iaet = ElementTypes[i];
					if ((iaet != null) && (iaet.AFElementType == element.Type))
					{
						return iaet.ToString();
					}
				}
			}
			return String.Empty;
		}

		/// <summary>
		/// The 'as' cast yields null for an object that does not implement IAFTransactable, so
		/// callers must pass a transactable object for the property read to succeed; the same
		/// precondition holds for FindModifyDate.
		/// </summary>
		protected AFTime FindCreationDate(AFObject obj)
		{
			IAFTransactable transObj = obj as IAFTransactable;
			return transObj.CreationDate;
		}

		protected AFTime FindModifyDate(AFObject obj)
		{
			IAFTransactable transObj = obj as IAFTransactable;
			return transObj.ModifyDate;
		}

		#endregion Utility

		/// <summary>
		/// Adds children under every row tagged with the element and marks those rows opened, then
		/// rebuilds the top level rows and searches again so the out row is taken from the row list
		/// as it stands after expansion. Returns true only when at least one row was tagged with
		/// the element; even then row stays null if the second search finds nothing.
		/// </summary>
		protected bool ExpandElementRow(AFElement element, out AFGridViewRow row)
		{
			row = null;
			if (element == null)
			{
				return false;
			}

			bool ret = false;
			var rowIndexes = FindTagRowIndex(element);
			if (rowIndexes != null && rowIndexes.Count > 0)
			{
				AFGridViewRows rows = Rows;
				for (int i = rowIndexes.Count - 1; i >= 0; --i)
				{
					AFGridViewRow thisRow = rows[(int)rowIndexes[i]];
					if (thisRow != null)
					{
						AddElementChildren(element, thisRow, true);
						ToggleItemsOpened(thisRow, true);
					}
				}

				RebuildTopLevelRows();
				EnsureHighlightedRow();

				rowIndexes = FindTagRowIndex(element, true);
				if (rowIndexes != null && rowIndexes.Count > 0)
				{
					row = GetRow((int)rowIndexes[0]);
				}

				ret = true;
			}

			return ret;
		}

		/// <summary>
		/// Returns the group row whose name matches.
		/// </summary>
		/// <param name="name"></param>
		/// <returns></returns>
		protected AFGridViewGroupRow FindGroupRow(String name)
		{
			// Matching uses the group row's ToString text, case-insensitive under the current
			// culture, and the first non-page group row in Rows order wins; a null or empty name
			// returns null without scanning.
			if (String.IsNullOrEmpty(name))
			{
				return null;
			}

			AFGridViewRows rows = Rows;
			if ((rows == null) || (rows.Count <= 0))
			{
				return null;
			}

			for (int i = 0; i < rows.Count; ++i)
			{
				AFGridViewGroupRow gRow = rows[i] as AFGridViewGroupRow;
				if (gRow != null)
				{
					// Ignore page rows.
					if (gRow.IsPageRow == true)
					{
						continue;
					}
					if (String.Equals(name, gRow.ToString(), StringComparison.CurrentCultureIgnoreCase) == true)
					{
						return gRow;
					}
				}
			}

			return null;
		}

		/// <summary>
		/// Matches by Object.Equals on the row's Tag, so a null tag matches the first non-page
		/// group row whose Tag is also null, such as a group AddRowToGroup creates when no grouping
		/// object was found.
		/// </summary>
		protected AFGridViewGroupRow FindGroupRow(object tag)
		{
			AFGridViewRows rows = Rows;
			if ((rows == null) || (rows.Count <= 0))
			{
				return null;
			}

			for (int i = 0; i < rows.Count; ++i)
			{
				AFGridViewGroupRow gRow = rows[i] as AFGridViewGroupRow;
				if (gRow != null)
				{
					// Ignore page rows.
					if (gRow.IsPageRow == true)
					{
						continue;
					}
					if (Object.Equals(tag, gRow.Tag) == true)
					{
						return gRow;
					}
				}
			}

			return null;
		}

		/// <summary>
		/// Places an element's row under its owner element's expanded row, under a group row chosen
		/// by the active grouping mode, or at top level, and returns the resulting row. The owner
		/// is expanded first; grouping is consulted only when that expansion fails.
		/// </summary>
		protected AFGridViewRow AddRowToGroup(AFElement element, Object owner, Boolean checkParents)
		{
			AFGridViewRow row = null;

			AFElement ownerElement = owner as AFElement;
			bool success = false;
			if (ownerElement != null)
			{
				success = ExpandElementRow(ownerElement, out row);
			}

			// rowChild records whether the expanded owner row already holds a row for this
			// element, which later decides between adding a child row and searching for an
			// existing one.
			AFGridViewRow rowChild = row == null ? null : row.FindRow(element);
			if (!success)
			{
				// Without grouping, or while a filter is active, group rows are bypassed and the
				// element is added directly, with parent fix-up as checkParents asks.
				if (GroupingIsSet == false || FilterRows != null)
				{
					row = AddRow(element, checkParents, ownerElement);
					RebuildTopLevelRows();
					EnsureHighlightedRow();
				}
				else
				{
					try
					{
						SetToWaitCursor();

						// Only the first set grouping flag applies, checked in the order
						// categories, layers, templates, reference types. groupElement stays null
						// when the element has no category, is in no layer of the context model,
						// or the owner reports no reference type to it.
						Object groupElement = null;
						AFIdentity afIdentity = 0;
						if (ShowCategories == true)
						{
							afIdentity = AFIdentity.Category;
							// Only the first parsed category item decides the group, so an element
							// with several categories is placed under one group only.
							StringList items = CategoriesListDlg.GetItemsList(element.CategoriesString);
							if (items != null)
							{
								if (items.Count > 0)
								{
									groupElement = element.Database.ElementCategories[items[0]];
								}
							}
						}
						else if (ShowLayers == true)
						{
							afIdentity = AFIdentity.Layer;
							AFModel model = AFContext as AFModel;
							if (AFValid(model) && model.Layers != null)
							{
								// The first layer, in model.Layers order, whose Elements contains
								// the element's ID becomes the group.
								foreach( AFLayer layer in model.Layers)
								{
									if (layer.Elements[element.ID] != null)
									{
										groupElement = layer;
										break;
									}
								}
							}
						}
						else if (ShowTemplates == true)
						{
							afIdentity = AFIdentity.ElementTemplate;
							groupElement = element.Template;
						}
						else if (ShowReferenceTypes == true)
						{
							afIdentity = AFIdentity.ReferenceType;
							if (ownerElement != null)
							{
								AFNamedCollectionList<AFReferenceType> finds = ownerElement.GetReferenceTypes(element);
								if ((finds != null) && (finds.Count > 0))
								{
									groupElement = finds[0];
								}
							}
						}

						bool bNewGroupRow = false;
						AFGridViewGroupRow groupRow = FindGroupRow(groupElement);
						if (groupRow == null)
						{
							// A missing group row is created with the owner as its owning object,
							// falling back to the element's database when the owner is not an
							// AFObject.
							AFObject owningObject = owner as AFObject;
							if (owningObject == null)
							{
								owningObject = AFHelper.GetDatabase(element);
							}
							
							groupRow = AddGroupRow(afIdentity, groupElement, owningObject, null);
							if (groupRow != null)
							{
								bNewGroupRow = true;
							}
						}
						if (groupRow != null)
						{
							ToggleItemsOpened(groupRow);
							// The element is added under the group only when the group has no row
							// tagged with it; otherwise that existing row is reused, which keeps
							// repeated calls from duplicating the row.
							int groupChildIndex = groupRow.Rows.IndexOfTag(element);
							if (groupChildIndex < 0)
							{
								row = AddRow(element, groupRow, checkParents, ownerElement, true);
							}
							else
							{
								row = groupRow.Rows[groupChildIndex];
							}
						}
						else
						{
							row = AddRow(element, checkParents, ownerElement);
						}
						if (row != null)
						{
							if (Object.Equals(DelayedSelection, element) == true)
							{
								ForceAdditionRowCells(row, true, true);
							}
						}
						// Group rows are re-sorted only when a new group was inserted, and before
						// RebuildTopLevelRows so the rebuilt order follows the sort.
						if (bNewGroupRow == true)
						{
							SortGroupRows();
						}
						RebuildTopLevelRows();

						SelectTheRow(element, ref row);
						EnsureHighlightedRow();
						UpdateScrollbars = true;
					}
					finally
					{
						// The wait cursor set above is restored even when an exception escapes the
						// grouping work.
						ResetToDefaultCursor();
					}
				}
			}
			else if ((row != null) && (rowChild == null))
			{
				row = AddRow(element, row, checkParents, ownerElement);
				RebuildTopLevelRows();
				EnsureHighlightedRow();
			}
			else if ((row == null) || (Object.Equals(element, row.Tag) == false))
			{
				// The search for a saved row tagged with the element starts at the owner row's
				// index, or at 0 without one; if nothing is found, the owner row (or null) is
				// returned unchanged.
				int index = row != null ? row.RowIndex : 0;
				AFGridViewRow foundRow = FindSavedTagRow(element, index);
				if (foundRow != null)
				{
					row = foundRow;
				}
			}
			return row;
		}

		/// <summary>
		/// Adds a row with no given parent row; parent rows are still looked up when checkParents
		/// is true.
		/// </summary>
		protected AFGridViewRow AddRow(AFElement element, Boolean checkParents, AFElement owner)
		{
			return AddRow(element, null, checkParents, owner);
		}

		protected bool FixUpParent(AFGridViewRow row, AFElement element, AFGridViewRow parentRow, bool checkParents)
		{
			return FixUpParent(row, element, parentRow, checkParents, true);
		}

		/// <summary>
		/// Attaches a row to its parent rows unless the row is null, the element is invalid, a flat
		/// list is shown or a filter is active. Returns true only when the checkParents search
		/// attaches a row to at least one parent; the explicit parentRow branch attaches the row
		/// but leaves the result false.
		/// </summary>
		protected bool FixUpParent(AFGridViewRow row, AFElement element, AFGridViewRow parentRow, bool checkParents, bool setItemsOpened)
		{
			if (row == null || !AFValid(element) || ShowFlatList)
			{
				return false;
			}

			bool ret = false;
			if (FilterRows == null)
			{
				// Tree display is switched on for an element with children, unless attribute
				// values are being displayed.
				if (element.HasChildren == true && UseLikeATree == false)
				{
					UseLikeATree = DisplayAttributeValues == false;
				}
				if ((checkParents == true) && (parentRow == null))
				{
					// The first parent that accepts a row gets the original row; each later parent
					// gets a fresh row from AddRow with the same visibility. For example, an
					// element under shown parents P1 and P2 ends up with one row under each. If
					// AddToParent fails, the next parent tries the original row again.
					Boolean bFirstNewRow = false;
					GetParentsState state = null;
					AFNamedCollectionList<AFElement> parents = AFHelper.GetInitialParents(element, out state);
					AFGridViewRows rows = Rows;
					// Parents arrive in batches from GetInitialParents, then GetNextParents with
					// the same state object, until a batch is null or empty.
					while ((parents != null) && (parents.Count > 0))
					{
						ArrayList indexes = FindTagRowIndex(parents, false);
						if ((indexes != null) && (indexes.Count > 0))
						{
							if (DisplayAttributeValues == false)
							{
								UseLikeATree = true;
							}
							for (int i = 0; i < indexes.Count; ++i)
							{
								parentRow = rows[(int)indexes[i]];
								if (parentRow != null)
								{
									// A parent that already contains this row is skipped so the
									// row is not attached twice.
									if ((parentRow.Rows == null) || (parentRow.Rows.Contains(row) == false))
									{
										AFGridViewRow newRow = null;
										if (bFirstNewRow == true)
										{
											newRow = AddRow(element, null, false, null);
											if (newRow != null)
											{
												newRow.Visible = row.Visible;
											}
										}
										else
										{
											newRow = row;
										}

										if (AddToParent(parentRow, newRow, setItemsOpened))
										{
											bFirstNewRow = true;
											ret = true;
										}
									}
								}
							}
						}
						parents = AFHelper.GetNextParents(element, ref state);
					}
				}
				else if (parentRow != null)
				{
					if (DisplayAttributeValues == false)
					{
						UseLikeATree = true;
					}
					AddToParent(parentRow, row);
				}
			}

			return ret;
		}

		protected AFGridViewRow AddRow(AFElement element, AFGridViewRow parentRow, Boolean checkParents, AFElement owner)
		{
			return AddRow(element, parentRow, checkParents, owner, true);
		}

		/// <summary>
		/// Creates and initializes a row for the element, marked closed, with HasChildren copied
		/// from the element and ContainsChildren set when it has children. With addToRows false the
		/// row is returned unattached and FixUpParent is skipped. Exceptions are shown through
		/// DisplayErrorMessage and whatever row was assigned so far is returned.
		/// </summary>
		protected AFGridViewRow AddRow(AFElement element, AFGridViewRow parentRow
			, Boolean checkParents, AFElement owner, Boolean addToRows)
		{
			if (AFValid(element) == false)
			{
				return null;
			}

			AFGridViewRow ret = null;
			try
			{
				bool success = false;
				// With an owner and addToRows false, the owner's expanded row is tried first and,
				// on success, returned in place of a new row.
				if (owner != null && addToRows == false)
				{
					success = ExpandElementRow(owner, out ret);
				}
				if (success == false)
				{
					ret = new AFGridViewRow(this);
					IntializeRow(ret, element, false);
					ret.ItemsOpened = false;
					ret.HasChildren = element.HasChildren;
					if (ret.HasChildren == true)
					{
						ContainsChildren = true;
					}

					if (addToRows == false)
					{
						return ret;
					}

					AddRow(ret);
					// When the parent search attached the row and no owner was given, a second,
					// separately initialized row for the same element is added and returned, while
					// the first stays under its parent rows.
					if (FixUpParent(ret, element, parentRow, checkParents) && owner == null)
					{
						ret = new AFGridViewRow(this);
						IntializeRow(ret, element, false);
						AddRow(ret);
					}
				}
			}
			catch (Exception ex)
			{
				DisplayErrorMessage(this, null, null, ex, false);
			}

			return ret;
		}

		/// <summary>
		/// Scans from the last row to the first, so indexes come out in descending order and, with
		/// bFindFirstAndStop, the single index is the highest matching row. Only rows tagged with
		/// an AFElement are compared, and null is returned rather than an empty list when nothing
		/// matches or elements is null.
		/// </summary>
		protected ArrayList FindTagRowIndex(AFNamedCollectionList<AFElement> elements, Boolean bFindFirstAndStop)
		{
			ArrayList indexes = new ArrayList();
			if (elements != null)
			{
				int rowCount = RowCount;
				AFGridViewRows rows = Rows;
				for (int i = rowCount - 1; i >= 0; --i)
				{
					AFElement elementOld = rows[i].Tag as AFElement;
					if (elementOld == null)
					{
						continue;
					}
					if (elements.Contains(elementOld) == true)
					{
						indexes.Add(i);
						if (bFindFirstAndStop == true)
						{
							break;
						}
					}
				}

				if (indexes.Count > 0)
				{
					return indexes;
				}
			}
			return null;
		}

		/// <summary>
		/// Calls RemoveElementEvent with true for each element in the collection; a null collection
		/// is ignored.
		/// </summary>
		protected void ClearElementsEvents(AFElements elements)
		{
			if (elements != null)
			{
				foreach (AFElement element in elements)
				{
					RemoveElementEvent(element, true);
				}
			}
		}

		protected void UpdateRow(AFElement element, ArrayList rowIndexes)
		{
			if (AFValid(element) == false)
			{
				return;
			}

			// Without given indexes, the element's rows are looked up, passing whether grouping is
			// off; no matching rows means nothing to update.
			if (rowIndexes == null)
			{
				rowIndexes = FindTagRowIndex(element, (GroupingIsSet == false));
				if (rowIndexes == null)
				{
					return;
				}
			}

			Boolean errorOccurred = false;
			int rowCount = RowCount;
			AFGridViewRows rows = Rows;
			for (int i = 0; i < rowIndexes.Count; ++i)
			{
				int rowIndex = (int)rowIndexes[i];
				// Indexes outside 0 to RowCount - 1 are skipped, and an exception on one row is
				// caught so the remaining rows are still updated and invalidated.
				if ((rowIndex < 0) || (rowIndex > (rowCount - 1)))
				{
					continue;
				}

				try
				{
					AFGridViewRow row = rows[rowIndex];
					if (row != null)
					{
						UpdateRow(row, element);
						// Tree display is only ever switched on here, once any updated row has
						// children.
						if ((UseLikeATree == false) && (row.HasChildren))
						{
							UseLikeATree = true;
						}
						InvalidateRow(rowIndex);
					}
				}
				catch (Exception)
				{
					if (errorOccurred == false)
					{
						errorOccurred = true;
					}
				}
			}
		}

		/// <summary>
		/// Writes the open cell editor's value back to the object behind the current cell and
		/// returns whether the change was accepted. On an exception it returns false and shows a
		/// retry/cancel prompt; choosing Cancel sets CancelEditing. The wait cursor is restored in
		/// every case.
		/// </summary>
		protected Boolean CommitElementChange()
		{
			Boolean verified = true;
			Boolean lastColumn = false;

			try
			{
				SetToWaitCursor();
				if (ControlEditing(CellControl) == true)
				{
					// We do not use CommitEdit because it commits array editors so the array changes.
					AFGridViewCell cell = CurrentSelection as AFGridViewCell;
					if (cell != null)
					{
						lastColumn = (cell.ColumnIndex >= (ColumnCount - 1));

						IGridControl gridControl = CellControl as IGridControl;
						AFElement element = cell.Tag as AFElement;
						if (element != null)
						{
							AFGridViewColumn column = Columns[cell.ColumnIndex] as AFGridViewColumn;
							String columnName = column.Name;
							GridViewColumnNameIDs columnID = column.ColumnID;
							// For an element, the column is recognized by its ColumnID or by a
							// name equal to FindColumnString's text for that ID; only Name,
							// Description and Category are written, and other columns leave the
							// element unchanged.
							if (Empty(columnName) == false)
							{
								if ((columnID == GridViewColumnNameIDs.Name) || (columnName == FindColumnString(GridViewColumnNameIDs.Name)))
								{
									element.Name = gridControl.EditedObjectString;
								}
								else if ((columnID == GridViewColumnNameIDs.Description) || (columnName == FindColumnString(GridViewColumnNameIDs.Description)))
								{
									element.Description = gridControl.EditedObjectString;
								}
								else if ((columnID == GridViewColumnNameIDs.Category) || (columnName == FindColumnString(GridViewColumnNameIDs.Category)))
								{
									// The edited text is parsed into category items, the items to
									// delete are found by comparing it with the text of all
									// database categories, and UpdateCategories' result becomes
									// the return value.
									String newString = gridControl.EditedObjectString;
									StringList newCategories = CategoriesListDlg.GetItemsList(newString);
									String afString = CategoriesListDlg.GetCategoryItems(element.Database.ElementCategories);
									StringList toDelete = CategoriesListDlg.DeletedItems(newString, afString);
									verified = CategoriesListDlg.UpdateCategories(element, newCategories, toDelete, newCategories, true, true, false);
								}
							}
						}
						else if (cell.Tag is AFAttribute)
						{
							// Attribute cells are written only while attribute values are being
							// displayed.
							if (DisplayAttributeValues == true || DisplayingElementAttributeValues == true)
							{
								AFAttribute attr = cell.Tag as AFAttribute;
								if (attr != null)
								{
									SetAttributeValue(attr, gridControl);
								}
							}
						}
					}
				}
			}
			catch (Exception ex)
			{
				verified = false;
				if (DisplayRetryCancel(null, CellControl, null, null, ex, true, lastColumn) == DialogResult.Cancel)
				{
					CancelEditing = true;
				}
			}
			finally
			{
				ResetToDefaultCursor();
			}
			return verified;
		}

		/// <summary>
		/// Groups the items of the list by the name of their template.
		/// </summary>
		/// <param name="list"></param>
		/// <param name="afTemplates"></param>
		/// <returns></returns>
		protected HybridDictionary GetTemplates(IAFList list, HybridDictionary afTemplates)
		{
			// With no templates found, the result has one key, LABEL_NoneEntry, holding every
			// valid item. Otherwise there is one key per valid template name plus LABEL_NoneEntry,
			// and each item goes to its template's list or to the none list. Items whose template
			// name has no key, or whose Template read throws, are dropped. Templates sharing a
			// name share one list, and results is filled in the order SimpleSorter(false) gives
			// the names.
			HybridDictionary templates = new HybridDictionary();
			if (AFValid(list) == false)
			{
				return templates;
			}

			if (afTemplates == null)
			{
				afTemplates = AFHelper.GetTemplates(list);
			}

			ArrayList names = new ArrayList();
			if ((afTemplates == null) || (afTemplates.Count <= 0))
			{
				for (int i = 0; i < list.Count; ++i)
				{
					AFBaseElement baseElem = list[i] as AFBaseElement;
					if (AFValid(baseElem))
					{
						names.Add(baseElem);
					}
				}
				templates[Resources.LABEL_NoneEntry] = names;
				return templates;
			}

			names.Add(Resources.LABEL_NoneEntry);
			templates[Resources.LABEL_NoneEntry] = new ArrayList();
			foreach (DictionaryEntry entry in afTemplates)
			{
				AFElementTemplate template = entry.Key as AFElementTemplate;
				if (AFValid(template) == false)
				{
					continue;
				}
				names.Add(template.Name);
				templates[template.Name] = new ArrayList();
			}

			SimpleSorter sorter = new SimpleSorter(false);
			names.Sort(sorter);
			for (int i = 0; i < list.Count; ++i)
			{
				AFBaseElement baseElem = list[i] as AFBaseElement;
				if (AFValid(baseElem))
				{
					try
					{
						AFElementTemplate template = baseElem.Template;
						if (template != null)
						{
							ArrayList elements = templates[template.Name] as ArrayList;
							if (elements != null)
							{
								elements.Add(baseElem);
							}
						}
						else
						{
							ArrayList elements = templates[Resources.LABEL_NoneEntry] as ArrayList;
							if (elements != null)
							{
								elements.Add(baseElem);
							}
						}
					}
					catch (Exception)
					{
					}
				}
			}

			HybridDictionary results = new HybridDictionary();
			for (int i = 0; i < names.Count; ++i)
			{
				String name = names[i] as String;
				if (name != null)
				{
					results[name] = templates[name];
				}
			}

			return results;
		}

		/// <summary>
		/// Refreshes one group row's page from the group's event frame criteria and activeLink,
		/// returning the last row added or null. It returns null early when there is no criteria,
		/// or when UpdateNoItemsToolTip returns true for the group's first child page row. Existing
		/// child rows are cleared only when the new page has items, so an empty page leaves the old
		/// rows in place. The root event frame is passed to AddRow as the owner, and page rows are
		/// added for both true and false when the criteria is paged.
		/// </summary>
		protected AFGridViewRow AddEventFrameRows(AFGridViewGroupRow parentRow, Boolean checkParents, Boolean rebuildTopLevelRows, String activeLink)
		{
			if (parentRow == null)
			{
				return null;
			}

			AFEventFrameCriteria efs = parentRow.BaseSearchCriteria as AFEventFrameCriteria;
			if (efs == null)
			{
				return null;
			}

			AFGridViewRow ret = null;
			int startingIndex = 0;
			IAFList list = efs.UpdatePage(this, activeLink, out startingIndex);
			
			if (parentRow.RowCount > 0 && UpdateNoItemsToolTip(parentRow.Rows[0] as AFGridViewPageRow, list) == true)
			{
				return null;
			}

			if ((list != null) && (list.Count > 0))
			{
				ClearRowsAndEvents(parentRow.Rows);
				foreach (AFEventFrame elem in list)
				{
					if (AFValid(elem) == true)
					{
						ret = AddRow(elem, parentRow, checkParents, efs.GetRootEventFrame(), true);
					}
				}
				if (efs.Paged() == true)
				{
					AddPageRow(parentRow, true, true);
					AddPageRow(parentRow, false, true);
				}
				if (rebuildTopLevelRows == true)
				{
					RebuildTopLevelRows();
				}
			}

			return ret;
		}

		/// <summary>
		/// Adds event frame rows under parentRow, or at top level when it is null, with the parent
		/// row's event frame as owner. Exceptions are swallowed, and AddStartingIndex records the
		/// starting index actually used, after any clamping, even on failure.
		/// </summary>
		protected AFGridViewRow AddEventFrameRows(IAFList eventFrames
			, Int32 startingIndex, AFGridViewRow parentRow, Boolean checkParents, Boolean rebuildTopLevelRows)
		{
			AFGridViewRow ret = null;
			AFGridViewRows rows = (parentRow == null) ? Rows : parentRow.Rows;
			AFEventFrame elementParent = (parentRow == null) ? null : parentRow.Tag as AFEventFrame;
			if (AFValid(eventFrames) == false)
			{
				return ret;
			}

			try
			{
				bool bIsPaged = PagedGridCollection(eventFrames);
				bool bIsActualCollection = IsActualCollection(eventFrames);
				// When the list pages and TreatAsPagedCollection is off, grid paging applies only
				// if DoNotApplyGridPaging is off and there is either no AFSearchBase or the list
				// is an actual collection.
				if (bIsPaged && ! TreatAsPagedCollection)
				{
					// If paged, do not apply paging if the inner search page size is less than the paged search page size
					bIsPaged = DoNotApplyGridPaging == false && (AFSearchBase == null || bIsActualCollection);
				}

				if (bIsPaged == false)
				{
					RemovePageRows(parentRow);
					foreach (AFEventFrame elem in eventFrames)
					{
						if (AFValid(elem))
						{
							ret = AddRow(elem, parentRow, checkParents, elementParent, true);
						}
					}
					if (rebuildTopLevelRows == true)
					{
						RebuildTopLevelRows();
					}
				}
				else
				{
					ClearRowsAndEvents(rows);
					int totalCount = GetTotalCount(eventFrames);
					// Worked example: totalCount 250, page size 100 and startingIndex 300 exceed
					// stopIndex 249, so startingIndex becomes (249 / 100) * 100 = 200 and count
					// min(300, 250) = 250, adding items 200 to 249. A page size of zero or less is
					// treated as 1. When TreatAsPagedCollection is on and the list is not an
					// actual collection, items 0 to Count - 1 are added as the current page.
					int stopIndex = totalCount - 1;
					int maximumPageSize = GetCollectionSortLimit(eventFrames);
					if (maximumPageSize <= 0)
					{
						maximumPageSize = 1;
					}
					int count = eventFrames.Count;
					int iCurIndex = 0;
					if ((TreatAsPagedCollection == false) | bIsActualCollection)
					{
						if (startingIndex > stopIndex)
						{
							startingIndex = ((totalCount - 1) / maximumPageSize) * maximumPageSize;
						}
						startingIndex = Math.Max(0, startingIndex);
						count = Math.Min(maximumPageSize + startingIndex, totalCount);
						iCurIndex = startingIndex;
					}
					for (int i = iCurIndex; i < count; ++i)
					{
						AFEventFrame elem = eventFrames[i] as AFEventFrame;
						if (AFValid(elem))
						{
							ret = AddRow(elem, parentRow, checkParents, elementParent, true);
						}
					}
					AddPageRow(startingIndex, totalCount, eventFrames, parentRow, rows, true);
					AddPageRow(startingIndex, totalCount, eventFrames, parentRow, rows, false);

					// The search's StartingIndex is updated only when this list is the control's
					// own AFList and a search is attached.
					AFBaseSearchCriteria searchCriteria = Object.Equals(eventFrames, AFList) && AFSearchBase != null ? AFSearchBase.BaseSearchCriteria : null;
					if (searchCriteria != null)
					{
						searchCriteria.StartingIndex = startingIndex;
					}

					if (rebuildTopLevelRows == true)
					{
						RebuildTopLevelRows();
					}
				}
			}
			catch (Exception)
			{
			}
			finally
			{
				AddStartingIndex(eventFrames, startingIndex);
			}
			return ret;
		}

		protected int LastPageNumber
		{
			// Read by UpdateGroupByMessage, which stores 1 back here when the value is zero or
			// less.
			get { return mLastPageNumber; }
			set { mLastPageNumber = value; }
		}

		/// <summary>
		/// Grid paging is supported for any non-null list whose items are not attributes.
		/// </summary>
		private bool SupportsGridPaging(IAFList list)
		{
			if (list == null)
			{
				return false;
			}
			if (list.ItemIdentity != AFIdentity.Attribute)
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// GroupByMessage is cleared first and set only when every check passes: the list is paged,
		/// grid paging applies to it, its items are not attributes and reference types are not
		/// shown. An exception leaves the message cleared, since formatting is the last step.
		/// </summary>
		private void UpdateGroupByMessage()
		{
			GroupByMessage = null;
			try
			{
				if (PagedCollection(AFList) == false)
				{
					return;
				}

				// If paged, do not apply paging if the inner search page size is less than the paged search page size
				if (TreatAsPagedCollection == false && AFSearchBase != null && IsActualCollection(AFList) == false)
				{
					return;
				}

				if (SupportsGridPaging(AFList) == false)
				{
					return;
				}

				// Unnecessary if showing reference types.
				if (ShowReferenceTypes == true)
				{
					return;
				}

				if (LastPageNumber <= 0)
				{
					LastPageNumber = 1;
				}
				GroupByMessage = String.Format(Resources.MSG_GroupByPages, LastPageNumber);
			}
			catch (Exception)
			{
			}
		}

		protected AFGridViewRow DisplayAFEventFrames(IAFList eventFrames, Boolean checkParents)
		{
			// The date-time picker flag is set before validation, so it changes even for an
			// invalid or non-event-frame list, which otherwise returns null with the grid
			// untouched.
			this.afDateTimePicker.ConvertBetweenLocalAndUniversalTime = true;

			AFGridViewRow ret = null;
			if (AFValid(eventFrames) == false)
			{
				return ret;
			}

			if (eventFrames.ItemIdentity != AFIdentity.EventFrame)
			{
				return ret;
			}

			AFGridViewColumn sortColumn = null;
			SortOrder sortOrder = SortOrder.None;
			try
			{

				// Selection and sort are saved before the rows and columns are cleared, so the
				// finally block can restore them on every exit, including early returns.
				IgnoreRestoreSelectedState = true;
				SaveSelectedState(false);
				if (Columns != null && Columns.Count > 0)
				{
					SaveSortInformation();
				}
				sortColumn = SavedSortColumn;
				sortOrder = mSavedSortOrder;

				ClearAllRowsAndColumns();
				AFEventFrames collection = eventFrames as AFEventFrames;
				// The collection parent is the collection's Parent, else its Database; a list that
				// is not an AFEventFrames uses its own Database.
				CollectionParent = collection == null ? eventFrames.Database as AFObject :
					(collection.Parent == null ? collection.Database as AFObject : collection.Parent as AFObject);
				AddObjectEvent(CollectionParent);
				AddEventFrameColumns(eventFrames);

				int maximumPageCount = AFHelper.MaximumPageCount(eventFrames);
				Boolean bIsMaximumPaged = (eventFrames.Count < maximumPageCount);

				bool bLocalCollection = false;
				// bUsePaging picks between two category and template layouts: false groups one
				// page of the list locally, while true creates one group row per category or
				// template, each carrying its own search criteria.
				bool bUsePaging = eventFrames.IsPaging && (maximumPageCount >= eventFrames.PageSize);
				int originalShiftWidth = ShiftWidth;
				if (GroupingIsSet == false)
				{
					int startingIndex = GetStartingIndex(eventFrames);
					ret = AddEventFrameRows(eventFrames, startingIndex, null, checkParents, false);
				}
				else if (ShowCategories == true)
				{
					bLocalCollection = bUsePaging;
					if (bLocalCollection == false)
					{
						int startingIndex = GetStartingIndex(eventFrames);
						IAFList pagedActivities = GetPagedList(eventFrames, startingIndex);
						ret = SortByCategories(pagedActivities, checkParents);
					}
					else
					{
						AFObject owner = AFHelper.GetOwningObject(eventFrames) as AFObject;
						HybridDictionary categories = AFHelper.GetElementCategories(owner, AFIdentity.EventFrame);

						// We are mapping all objects as a tree.
						UseLikeATree = true;

						// A group row with no category and no criteria is added first, followed by
						// one group per category that has both a valid category and search
						// criteria.
						AddGroupRow(AFIdentity.Category, null, owner, null, AFIdentity.EventFrame);
						if ((categories != null) && (categories.Count > 0))
						{
							foreach (DictionaryEntry entry in categories)
							{
								AFCategory category = entry.Key as AFCategory;
								if (AFValid(category) == false)
								{
									continue;
								}

								AFBaseSearchCriteria efs = entry.Value as AFBaseSearchCriteria;
								if (efs == null)
									continue;

								AddGroupRow(AFIdentity.Category, category, owner, efs, AFIdentity.EventFrame);
							}
						}

					}

					// Sort the rows now.
					SortGroupRows();

					SetCategoryColumnVisibility(false);

					// We may have to refetch the current page.
					if (bLocalCollection == false)
					{
						RestoreCategoryGroupState(this);
					}
				}
				else if (ShowTemplates == true)
				{
					bLocalCollection = bUsePaging;
					if (bLocalCollection == false)
					{
						int startingIndex = GetStartingIndex(eventFrames);
						IAFList pagedActivities = GetPagedList(eventFrames, startingIndex);
						ret = SortByTemplates(pagedActivities, checkParents);
					}
					else
					{
						AFObject owner = AFHelper.GetOwningObject(eventFrames) as AFObject;
						if (owner == null)
						{
							// Without an owning object the method returns null; the finally block
							// still restores selection and sort.
							return null;
						}
						HybridDictionary templates = AFHelper.GetElementTemplates(owner, AFIdentity.EventFrame);

						// We are mapping all objects as a tree.
						UseLikeATree = true;

						AddGroupRow(AFIdentity.ElementTemplate, null, owner, null, AFIdentity.EventFrame);
						if ((templates != null) && (templates.Count > 0))
						{
							foreach (DictionaryEntry entry in templates)
							{
								AFElementTemplate template = entry.Key as AFElementTemplate;
								if (AFValid(template) == false)
								{
									continue;
								}

								AFBaseSearchCriteria efs = entry.Value as AFBaseSearchCriteria;
								if (efs == null)
									continue;

								AddGroupRow(AFIdentity.ElementTemplate, template, owner, efs);
							}
						}
					}

					SortGroupRows();
					SetTemplateColumnVisibility(false);
				}
				else if (ShowReferenceTypes == true)
				{
					// We are mapping all reference types as a tree.
					UseLikeATree = true;

					List<AFEventFrame> none = null;
					HybridDictionary references = AFHelper.GetReferenceTypes(eventFrames as AFEventFrames, out none);
					// Event frames with no reference type are each added as a row and then placed
					// under a LABEL_NoneEntry group row.
					if ((none != null) && (none.Count > 0))
					{
						String name = Resources.LABEL_NoneEntry;
						AFGridViewGroupRow noneGroupRow = AddGroupRow(name, null, originalShiftWidth);
						if (noneGroupRow != null)
						{
							for (int i = 0; i < none.Count; ++i)
							{
								AFEventFrame elem = none[i] as AFEventFrame;
								if (AFValid(elem))
								{
									ret = AddRow(elem, checkParents, null);
									if (ret != null)
									{
										noneGroupRow.Add(ret);
									}
								}
							}
						}
					}
					foreach (DictionaryEntry entry in references)
					{
						AFReferenceType referenceType = entry.Key as AFReferenceType;
						if (AFValid(referenceType) == false)
						{
							continue;
						}
						AFNamedCollectionList<AFEventFrame> elems = entry.Value as AFNamedCollectionList<AFEventFrame>;
						if ((elems != null) && (elems.Count > 0))
						{
							// The group name comes from the loop's referenceType.
							String subName = AFHelper.GetReferenceTypeChildGroupName(referenceType);
							AFGridViewGroupRow namedGroupRow = AddGroupRow(subName, referenceType, originalShiftWidth);
							if (namedGroupRow != null)
							{
								// Each reference type group is filled from index 0 without
								// rebuilding, leaving the top level rebuild to later code.
								AddEventFrameRows(elems, 0, namedGroupRow, checkParents, false);
							}
						}
					}
					SortGroupRows();
				}

				if (bLocalCollection == true)
				{
					SortGroupRows();

					// Restore the expanded categories and reset the rows if we did not just recreate the page.
					Boolean bRestored = RestoreCategoryGroupState(this);
					if (bRestored == false)
					{
						AFGridViewRows rows = Rows;
						ArrayList removeRows = new ArrayList(Rows);
						foreach (AFGridViewRow row in removeRows)
						{
							AFGridViewGroupRow gRow = row as AFGridViewGroupRow;
							if (gRow != null)
							{
								RebuildThePage(gRow, AFGridViewPageRow.Initialize);
								if (gRow.RowCount <= 0)
								{
									rows.Remove(gRow);
								}
								else
								{
									if (bIsMaximumPaged == true)
									{
										continue;
									}
									else
									{
										break;
									}
								}
							}
						}
					}
					ClearSelectedPageRow();
				}

			}
			finally
			{
				// Row indexes are reassigned before selection is restored, and the saved sort is
				// reapplied only when both a sort column and a sort order were saved.
				SetRowIndexes();
				IgnoreRestoreSelectedState = false;
				RestoreSelectedState();
				if ((sortColumn != null) && (sortOrder != SortOrder.None))
				{
					SetSortColumn(sortColumn.ColumnID, sortOrder);
					SaveSortInformation();
				}
			}
			return ret;
		}
	}
}
