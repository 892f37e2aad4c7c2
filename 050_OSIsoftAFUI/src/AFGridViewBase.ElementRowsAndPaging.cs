/*
 * Builds grid rows for lists of AF elements, with paging and optional grouping by category,
 * template, layer or reference type. DisplayAFElements is the entry point. It saves the selection
 * and sort, clears the grid, and then either adds rows flat through AddElementRows or buckets them
 * under group rows. Its finally block restores the selection and sort. A paged set of rows is
 * bracketed by a leading and a trailing AFGridViewPageRow. Each page row is tagged with the
 * collection's parent or database, so FindPageRow can locate it later. ClearRowsAndEvents removes
 * each row's object event before clearing, so rows are never discarded while still subscribed.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Specialized;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using System.Windows.Automation;
using OSIsoft.AF;
using OSIsoft.AF.Search;
using OSIsoft.AF.Asset;
using OSIsoft.AF.EventFrame;
using OSIsoft.AF.Time;
using OSIsoft.AF.Data;
using OSIsoft.AF.UnitsOfMeasure;
using OSIsoft.AF.Modeling;
using OSIsoft.AF.UI.Properties;
using OSIsoft.AF.UI.Search;


namespace OSIsoft.AF.UI
{
  /// <summary>	
  /// Abstract base user control for displaying PI AF objects, providing easy navigation to 
  /// manage AF object properties.
  /// <para/>Supports Accessibility
  /// </summary>
  /// <remarks>
  /// <para/><b>Accessibility</b>
  /// <para/>This control supports accessibility, improving usability for users who have 
  /// difficulty using mice or reading small screen fonts or for power users who want to quickly 
  /// automate the user interface.
  /// <para/>To take advantage of accessibility, fully qualified class names (NameSpace.Class) are 
  /// required for iteratively recursive derivations of this base class and the controls contained 
  /// in them since each UI element is not uniquely identified by the automation framework by its 
  /// partial class name.
  /// </remarks>
  public partial class AFGridViewBase : AFPropertyPage, IAFControlSecurity, IGridViewCellParent,
    System.Windows.Automation.Provider.IRawElementProviderFragmentRoot,
    System.Windows.Automation.Provider.IRawElementProviderFragment,
    System.Windows.Automation.Provider.IRawElementProviderSimple,
    System.Windows.Automation.Provider.ISelectionProvider,
    System.Windows.Automation.Provider.ITableProvider,
    System.Windows.Automation.Provider.IGridProvider
  {
    /// <summary>
    /// Refills a group row from its element search criteria. The criteria return the page around
    /// activeLink, and those elements replace the row's children. Returns the last row added, or
    /// null when parentRow is null, the criteria are not AFElementCriteria, or the page comes back
    /// empty.
    /// </summary>
    protected AFGridViewRow AddElementRows(AFGridViewGroupRow parentRow, bool checkParents, bool rebuildTopLevelRows, string activeLink)
		{
			if (parentRow==null)
				return null;

			AFElementCriteria aflistCriteria = parentRow.BaseSearchCriteria as AFElementCriteria;
			if (aflistCriteria == null)
				return null;

			AFGridViewRow newRow = null;
			int startingIndex = 0;
			// startingIndex is filled by UpdatePage but not used further in this method.
			IAFList updatedChildren = aflistCriteria.UpdatePage(this, activeLink, out startingIndex);

			// Old children are cleared only once a non-empty page has arrived, so a null or empty
			// page leaves the previous rows on screen.
			if (updatedChildren != null && updatedChildren.Count > 0)
			{
				ClearRowsAndEvents(parentRow.Rows);
				foreach (AFElement element in updatedChildren)
				{
				  // Each child is parented to the criteria's root element. newRow ends up holding
				  // the last row added.
				  newRow = AddRow(element, parentRow, checkParents, 
					   aflistCriteria.GetRootElement(), true);
				}

				// The true call adds the leading page row and the false call adds the trailing
				// one. Both are also pushed to the top-level rows.
				if (aflistCriteria.Paged())
				{
					AddPageRow(parentRow, true, true);
					AddPageRow(parentRow, false, true);
				}

				if (rebuildTopLevelRows)
				{
				  // Rebuilding is optional, so a caller that refills several groups can rebuild
				  // the top level once at the end.
				  RebuildTopLevelRows();
				}
			}

			return newRow;
		}

		/// <summary>
		/// Is the listed object an actual collection or is it something like a 
		/// PagedAFElementTable which doesn't act exactly like a collection
		/// </summary>
		/// <param name="list"></param>
		/// <returns></returns>
		private bool IsActualCollection(IAFList list)
		{
		  if (list == null)
			return false;
		  // Only these three identities count as real collections. Any other identity, and a null
		  // list, return false. This result decides how paging is applied in AddElementRows and in
		  // InitializePageRow.
		  switch (list.Identity)
		  {
			case AFIdentity.AnalysisItem:
			case AFIdentity.CategoryElement:
			case AFIdentity.AttributeTemplate:
				return true;
		  }

		  return false;
		}

    /// <summary>
    /// Adds rows for a list under parentRow, or at the top level when parentRow is null. A child's
    /// parent element comes from parentRow's Tag. The list is either added in full or as one page
    /// with page rows around it. Any exception is swallowed, and the finally block still records
    /// startingIndex for the list. Returns the last row added, or null.
    /// </summary>
    protected AFGridViewRow AddElementRows(IAFList elements, int startingIndex, AFGridViewRow parentRow,
      bool checkParents, bool rebuildTopLevelRows)
    {
      AFGridViewRow row = null;
      AFGridViewRows inRows = parentRow==null ? Rows : parentRow.Rows;
      AFElement inElement = parentRow==null ? null : parentRow.Tag as AFElement;
      if (!AFValid(elements))
        return row;

      try
      { 
        bool isActualCollection = IsActualCollection(elements);

        // NOTE: Even though we have a paged collection, if we are dealing 
        // with type like AFAttributes or AFAttributeTemplates, which aren't
        // always subdivided into chunks the way an AFElement or AFTransfer
        // can be, we pretend we are not paged to ensure we fully enumerate
        // all of the items in the collection.
        bool pagedCollection = PagedGridCollection(elements);
        // The list reports itself as paged, but the control is not set to treat it that way.
        // Paging then stays on only when grid paging is not disabled and there is either no search
        // base or the list is a real collection.
        if (pagedCollection && !TreatAsPagedCollection)
        {
          pagedCollection = !DoNotApplyGridPaging && (this.AFSearchBase == null ||
            isActualCollection);
        }

        // Time to add the control again with the selection.
        if (!pagedCollection)
        {
          // Remove any page rows in this location first
          //
          RemovePageRows(parentRow);
          // Unpaged path: stale page rows are removed first, then every item is added.
          foreach (AFElement element in elements)
          {
            row = AddRow(element, parentRow, checkParents, inElement, true);
          }
          if (rebuildTopLevelRows)
          {
            RebuildTopLevelRows();
          }
        }
        else
        {
          // Because we are adding a range of items from a paged collection, 
          // we probably want to remove the existing ones.
          ClearRowsAndEvents(inRows);

          int total = GetTotalCount(elements);
          int maxIndex = total - 1;
          int pageSize = GetCollectionSortLimit(elements);
          // A page size of at least 1 keeps the division in the clamp below from dividing by zero.
          if (pageSize <= 0)
            pageSize = 1;
          int dataCount = elements.Count;

          // NOTE: Because we are treating a collection as paged 
          // we'll add every item in the collection rather than 
          // just adding a chunk starting at startingIndex 
          int actualIndex = 0;
          // The list is sliced to one page here when the control does not treat collections as
          // paged, or when the list is a real collection. Otherwise the loop runs from 0 to
          // elements.Count, because the list itself already holds just the current page.
          if (!TreatAsPagedCollection || isActualCollection)
          {
            // NOTE: We want the respect the non-paged nature of collections
            // like AFAttributes and AFAttributeTemplates. Also, we need
            // to ignore any count settings, startingIndex settings when their
            // value is based on the Page.Count and Page.CurrentPage properties.
            if (startingIndex > maxIndex)
              startingIndex = (maxIndex/pageSize) * pageSize;
            startingIndex = Math.Max(0, startingIndex);

            dataCount = Math.Min(pageSize + startingIndex, total);
            actualIndex = startingIndex;
          }

          for (int dataIndex = actualIndex ; dataIndex < dataCount ; dataIndex++)
          {
            // Items that are not valid AFElements are skipped, so a page can have fewer rows than
            // its slice.
            AFElement element = elements[dataIndex] as AFElement;
            if (AFValid(element))
            {
              row = AddRow(element, parentRow, checkParents, inElement, true);
            }
          }

          // Add page rows for the new set.
          AddPageRow(startingIndex, total, elements, parentRow, inRows, true);
          AddPageRow(startingIndex, total, elements, parentRow, inRows, false);

          if (rebuildTopLevelRows)
          {
            RebuildTopLevelRows();
          }
        }
      }
      catch(Exception)
      {
      }
      finally 
      {
        // This runs even after an exception, and it stores startingIndex as clamped in the paged
        // branch.
        AddStartingIndex(elements, startingIndex);
      }

      return row;
    }

    protected AFGridViewGroupRow AddGroupRow(AFIdentity identity, object afobject, AFObject parent,
                                             AFBaseSearchCriteria searchCriteria)
    {
      // This overload always builds element-type search criteria for the group.
      return AddGroupRow(identity, afobject, parent, searchCriteria, AFIdentity.Element);
    }

    /// <summary>
    /// Builds default search criteria for a group. An AF object is passed when there is one;
    /// otherwise the group's type identity is passed, so a null object such as the "None" group
    /// still gets a search. Element and Model both produce an element search and EventFrame
    /// produces an event frame search. Any other identity returns null.
    /// </summary>
    private AFBaseSearchCriteria GetBaseSearchCriteria(AFIdentity searchTypeIdentity, object inObj, AFObject parent, AFIdentity searchCriteriaIdentity)
    {
      AFObject obj = inObj as AFObject;
      AFBaseSearchCriteria searchCriteria = null;
      object paramObj = (obj != null) ? (object)obj : (object)searchTypeIdentity;
      switch (searchCriteriaIdentity)
      {
        case AFIdentity.Element:
        case AFIdentity.Model:
          searchCriteria = AFHelper.CreateElementSearch(paramObj, parent, false);
          break;
        case AFIdentity.EventFrame:
          searchCriteria = AFHelper.CreateEventFrameSearch(paramObj, parent, false);
          break;
      }
      return searchCriteria;
    }

    /// <summary>
    /// Creates one expandable group row. The label is the object's name, or a resource label when
    /// the object is null (for categories, templates and layers). Search criteria are built only
    /// when the caller passed none. Other identities produce no row and return null.
    /// </summary>
    private AFGridViewGroupRow AddGroupRow(AFIdentity searchTypeIdentity, object afobject, AFObject parent,
      AFBaseSearchCriteria searchCriteria, AFIdentity searchCriteriaIdentity)
    {
      string grouping = null;
      AFGridViewGroupRow groupRow = null;

      switch (searchTypeIdentity)
      {
        case AFIdentity.CategoryAttribute:
        AFCategory categoryObject = afobject as AFCategory;
        if (categoryObject != null)
        {
          grouping = AFHelper.GetName(categoryObject);
        }
        else
        {
          grouping = Resources.LABEL_NoneEntry;
        }
        {
          if (searchCriteria == null)
          {
           searchCriteria = GetBaseSearchCriteria(searchTypeIdentity, afobject, parent, searchCriteriaIdentity);
          } 
        }
        break;

        case AFIdentity.Layer:
        AFLayer layerObject = afobject as AFLayer;
        if (layerObject != null)
        {
         grouping = AFHelper.GetName(layerObject);
        }
        else
        {
         grouping = Resources.LABEL_BelongsToAllLayers;
        }
        {
          if (searchCriteria == null)
          {
            searchCriteria = GetBaseSearchCriteria(searchTypeIdentity, afobject, parent, searchCriteriaIdentity);
          } 
        }
        break;

        case AFIdentity.ElementTemplate:
        AFElementTemplate templObject = afobject as AFElementTemplate;
        if (templObject != null)
        {
          grouping = AFHelper.GetName(templObject);
        }
        else
        {
          grouping = Resources.LABEL_NoneEntry;
        }
        {
          if (searchCriteria == null)
          {
            searchCriteria = GetBaseSearchCriteria(searchTypeIdentity, afobject, parent, searchCriteriaIdentity);
          }
        }
        break;
        
        case AFIdentity.ReferenceType:
        AFReferenceType refTypeObject = afobject as AFReferenceType;
        // Reference types have no fallback label, so a null reference type leaves grouping null
        // and no group row is created.
        if (refTypeObject != null)
        {
          grouping = AFHelper.GetReferenceTypeChildGroupName(refTypeObject);
        }
        {
          if (searchCriteria == null)
          {
            searchCriteria = GetBaseSearchCriteria(searchTypeIdentity, afobject, parent, searchCriteriaIdentity);
          }
        }
        break;
      }

      // A group row needs both a label and search criteria, otherwise null is returned.
      if (groupRow == null && searchCriteria != null && !String.IsNullOrEmpty(grouping))
      {
        groupRow = AddGroupRow(grouping, afobject, ShiftWidth, searchCriteria);
      }

      if (groupRow != null)
      {
        // The row is marked as having children even though none are added here, so it shows an
        // expander and its children can be loaded on demand.
        groupRow.ShowTreeImage = true;
        groupRow.HasChildren = true;
      }

      return groupRow;
    }

		/// <summary>
		/// Groups a list of elements or event frames under one group row per category.
		/// GetCategories maps category-name keys to ArrayLists of items. Keys that are empty, that
		/// name no valid category (except the None label) or that have no items are skipped. Each
		/// valid element or event frame is added as a row and attached to its group. Returns the
		/// last row added.
		/// </summary>
		protected AFGridViewRow SortByCategories(IAFList elements, bool checkParents)
		{
			AFGridViewRow row = null;

			if (!AFValid(elements))
        return row;

      AFIdentity identity = elements.ItemIdentity;
      if (identity != AFIdentity.Element &&
        identity != AFIdentity.Model &&
        identity != AFIdentity.Case &&
        identity != AFIdentity.EventFrame)
      {
        return row;
      }

			AFCategories categories = AFHelper.GetDatabaseCategories(elements);
			if (categories != null)
			{
				int shift = ShiftWidth;		
				foreach(DictionaryEntry entry in GetCategories(elements, categories))
				{
					string key = entry.Key as string;
					if (String.IsNullOrEmpty(key))
						continue;

					AFCategory category = categories[key] as AFCategory;
					// The None group passes this check with a null category, so uncategorized
					// items still get a group.
					if (!AFValid(category) && key != Resources.LABEL_NoneEntry)
						continue;
					ArrayList grouped = entry.Value as ArrayList;
					if (grouped == null ||grouped.Count < 1)
						continue;

          AFGridViewGroupRow groupRow = AddGroupRow(key, category, shift);
          if (groupRow !=null)
          {
            for (int i = 0; i < grouped.Count; i++)
            {
              AFElement element = grouped[i] as AFElement;
              if (AFValid(element))
              {
                row = AddRow(element, checkParents, null);
                if (row != null)
                {
                  groupRow.Add(row);
                }
              }
              AFEventFrame eventFrame = grouped[i] as AFEventFrame;
              if (AFValid(eventFrame))
              {
                row = AddRow(eventFrame, checkParents, null);
                if (row != null)
                {
                  groupRow.Add(row);
                }
              }
            }
          }
				}
			}
			return row;
		}

    /// <summary>
    /// Same bucketing as SortByCategories, but keyed by template. The key strings come from
    /// GetTemplates.
    /// </summary>
    protected AFGridViewRow SortByTemplates(IAFList elements, bool checkParents)
    {
      AFGridViewRow row = null;

      if (!AFValid(elements))
        return row;

	    AFIdentity identity = elements.ItemIdentity;
	    if (identity != AFIdentity.Element &&
		    identity != AFIdentity.Model &&
		    identity != AFIdentity.Case &&
		    identity != AFIdentity.EventFrame)
	    {
		    return row;
	    }

	    HybridDictionary templates = AFHelper.GetTemplates(elements);
      int shift = ShiftWidth;
      foreach(DictionaryEntry entry in GetTemplates(elements, templates))
      {
        string key = entry.Key as string;
        if (String.IsNullOrEmpty(key))
          continue;
        ArrayList grouped = entry.Value as ArrayList;
        if (grouped == null || grouped.Count < 1)
          continue;

        // The group's template is read from its first member, which relies on every member of an
        // entry sharing that template.
        AFElementTemplate template =
          (grouped[0] as AFBaseElement).Template;
        if (!AFValid(template) &&
          !string.Equals(key, Resources.LABEL_NoneEntry))
          continue;

        AFGridViewGroupRow groupRow = AddGroupRow(key, template, shift);
		    if (groupRow != null)
		    {
			    for (int i = 0; i < grouped.Count; i++)
			    {
				    AFElement element = grouped[i] as AFElement;
				    if (AFValid(element))
				    {
					    row = AddRow(element, checkParents, null);
					    if (row != null)
					    {
						    groupRow.Add(row);
					    }
				    }
               AFEventFrame eventFrame = grouped[i] as AFEventFrame;
               if (AFValid(eventFrame))
               {
                  row = AddRow(eventFrame, checkParents, null);
                  if (row != null)
                  {
                     groupRow.Add(row);
                  }
               }
			    }
		    }
      }
      return row;
    }
    
    /// <summary>
    /// Sort the elements passed in by layer alot to the groups AFGridViewGroupRows 
    /// that are created.  Even if it doesn't fit into any existing layer.
    /// </summary>
    /// <param name="elements"></param>
    /// <param name="checkParents"></param>
    /// <returns></returns>
    protected AFGridViewRow SortByLayers(IAFList elements, AFModel model, bool checkParents)
    {
	    AFGridViewRow row = null;

	    if (!AFValid(elements) || !AFValid(model))
		    return row;

	    AFIdentity identity = elements.ItemIdentity;
	    if (identity != AFIdentity.Element &&
		    identity != AFIdentity.Model &&
		    identity != AFIdentity.Case)
	    {
		    return row;
	    }

	    int shift = ShiftWidth;
	    foreach(DictionaryEntry entry in GetLayers(elements, model.Layers))
	    {
		    string key = entry.Key as string;
		    if (String.IsNullOrEmpty(key))
			    continue;
		    ArrayList grouped = entry.Value as ArrayList;
		    if (grouped == null ||grouped.Count < 1)
			    continue;
		    if (!AFValid(grouped[0] as AFElement))
			    continue;
		    AFLayer layer = model.Layers[key] as AFLayer;
		    if (!AFValid(layer) && !String.Equals(key, Resources.LABEL_BelongsToAllLayers))
			    continue;

		    AFGridViewGroupRow groupRow = AddGroupRow(key, layer, shift);
		    if (groupRow != null)
		    {
			    for (int i = 0; i < grouped.Count; i++)
			    {
				    AFElement element = grouped[i] as AFElement;
				    if (AFValid(element))
				    {
					    row = AddRow(element, checkParents, null);
					    if (row != null)
					    {
						    groupRow.Add(row);
					    }
				    }
			    }
		    }
	    }

	    return row;
    }

    /// <summary>
    /// Set just before the first parent load, so later LoadParents calls return at once while it
    /// stays true.
    /// </summary>
    private bool LoadParentsCalled {get; set;}

    /// <summary>
    /// Load the parents for the given elements
    /// </summary>
    private void LoadParents(IAFList list)
    {
		    if (LoadParentsCalled)
			    return;

	    if (list == null || list.Count <= 0)
		    return;

	    if (list is AFElements)
		    return;

	    if (!ShowFullPathInNameColumn && !ShowPath)
		    return;

	    if (list.ItemIdentity == AFIdentity.Element)
	    {
		    try
		    {
			    IList<AFElement> elements = list as IList<AFElement>;

			    if (elements != null && elements.Count > 0 )
			    {
				    LoadParentsCalled = true;
				    AFElement.LoadParents(elements, 10, false);
			    }
		    }
		    catch(Exception)
		    {
		    }
          }   
	    else if (list.ItemIdentity == AFIdentity.Attribute)
	    {
		    // Pre-process the list of attribute trees
		    try
		    {
			    // The set holds each owning element once, even when many attributes share it.
			    HashSet<AFElement> set = new HashSet<AFElement>();

			    // Add all of the Element references to the list - in the form of HashSet (elements must be unique)
			    foreach(AFAttribute attribute in list)
			    {
				    if (attribute == null)
					    continue;
				    AFElement element = attribute.Element as AFElement;
				    if (AFValid(element) && !set.Contains(element))
				    {
					    set.Add(element);
				    }
			    }

			    if (set != null && set.Count > 0 )
			    {
				    AFElement.LoadParents(set.ToList<AFElement>(), 10, false);
			    }
		    }
		    catch(Exception)
		    {
		    }
		    }
    }

    /// <summary>
    /// Returns one page of the list as a new AFNamedCollectionList for element, transfer or event
    /// frame items. The original list is returned unchanged in these cases: it is null or empty,
    /// the control treats collections as paged, it is the search result list, its item type is
    /// something else, or an exception occurs.
    /// </summary>
    private IAFList GetPagedList(IAFList originalList, int startingIndex)
    {
      if (originalList == null || originalList.Count <= 0)
        return originalList;
      if (TreatAsPagedCollection)
        return originalList;
      if (AFSearchBase != null && originalList == AFList)
        return originalList;

      IAFList newCollection = null;

      try
      {
        int total = originalList.Count;
        int maxIndex = total - 1;
        int pageSize = GetCollectionSortLimit(originalList);
        if (pageSize <= 0)
          pageSize = 1;
        int dataCount = originalList.Count;

        // Worked example: 45 items, pageSize 20 and startingIndex 60 give maxIndex 44 and a start
        // of 44/20*20 = 40. The slice is items 40 to 44, five items. Null items are left out.
        if (startingIndex > maxIndex)
          startingIndex = (maxIndex/pageSize) * pageSize;
        startingIndex = Math.Max(0, startingIndex);

        if (originalList.ItemIdentity == AFIdentity.Element)
        {
          newCollection = new AFNamedCollectionList<AFElement>(originalList.Parent);
        }
        else if (originalList.ItemIdentity == AFIdentity.Transfer)
        {
          newCollection = new AFNamedCollectionList<AFTransfer>(originalList.Parent);
        }
        else if (originalList.ItemIdentity == AFIdentity.EventFrame)
        {
          newCollection = new AFNamedCollectionList<AFEventFrame>(originalList.Parent);
        }
        if (newCollection == null)
          return originalList;

        int actualIndex = startingIndex;
        dataCount = Math.Min(total, startingIndex + pageSize);
        for (int dataIndex = actualIndex ; dataIndex < dataCount ; dataIndex++)
        {
          object element = originalList[dataIndex];
          if (element != null)
            newCollection.Add(element);
        }
      }
      catch (Exception)
      {
        return originalList;
      }
      return newCollection;
    }

	/// <summary>
	/// Display the AFElements from the given list, calling the registered delegate 
	/// for each item (typically adding it to the grid control) 
	/// </summary>
	/// <param name="elements"></param>
	/// <param name="checkParents"></param>
	protected AFGridViewRow DisplayAFElements(IAFList elements, bool checkParents)
	{
	  AFGridViewRow selectedRow = null;

	  if (!AFValid(elements))
		return selectedRow;

	  AFGridViewColumn uiSortColumn = null;
	  SortOrder uiSortOrder = SortOrder.None;
	  try
	  {
		LoadParents(elements);

		AFIdentity identity = elements.ItemIdentity;
		if (identity != AFIdentity.Element &&
		  identity != AFIdentity.Model &&
		  identity != AFIdentity.Case)
		{
		  return selectedRow;
		}

		// Held true while rows are rebuilt. The finally block clears it before calling
		// RestoreSelectedState.
		IgnoreRestoreSelectedState = true;

		// Selection and sort are captured before ClearAllRowsAndColumns wipes them. The sort is
		// kept in locals so it can be reapplied after the new rows exist.
		SaveSelectedState(false);
		bool columnsExist = Columns != null && Columns.Count > 0;
		if (columnsExist)
		{
		  SaveSortInformation();
		}
		// Even with no columns, a sort saved earlier is still reused if it has both a column and
		// an order.
		if (columnsExist || 
			(SavedSortColumn != null && mSavedSortOrder != SortOrder.None))
		{
		  uiSortColumn = SavedSortColumn;
		  uiSortOrder = mSavedSortOrder;
		}
		ClearAllRowsAndColumns();

		if (elements is AFElements)
		{
		  AFElements elements1 = elements as AFElements;
		  // CollectionParent is the list's parent, or its database when there is no parent.
		  // Non-AFElements lists always use the database. An object event is hooked on it.
		  CollectionParent = elements1.Parent != null ? elements1.Parent : elements1.Database;
		}
		else
		{
		  CollectionParent = elements.Database;
		}
		AddObjectEvent(CollectionParent);

		if (DisplayAttributeValues)
		{
		  // Attribute-value mode skips columns, grouping and paging altogether. The finally block
		  // still runs.
		  DisplayAttributeValueRows(elements);
		  return selectedRow;
		}

		// Add the element's columns
		AddElementColumns(elements);

		// Determine if we need to page.
		int maximumPages = AFHelper.MaximumPageCount(elements);
		// doNotPage is used later: when true, every group row is populated; when false, only the
		// first non-empty group is.
		bool doNotPage = elements.Count < maximumPages;

		bool addPaging = false;
		// The group paging path is used only when the list pages itself and the maximum page count
		// is not below its page size.
		bool groupPaging = elements.IsPaging && ! (maximumPages < elements.PageSize);
		int shift = ShiftWidth;

		if (!GroupingIsSet)
		{
            // Ungrouped lists go straight to AddElementRows, resuming at the starting index
            // remembered for this list.
            int index = GetStartingIndex(elements);
		  selectedRow = AddElementRows(elements, index, null, checkParents, false);
		}
		else if (ShowCategories)  
		{
		  addPaging = groupPaging;
		  // When the list is not server-paged, one local page is sliced and bucketed. Otherwise a
		  // "None" group plus one group per category with criteria is added, and each group fills
		  // itself through its criteria later.
		  if (!addPaging)
		  {
            int index = GetStartingIndex(elements);
		    IAFList list =  GetPagedList(elements, index);
		    selectedRow = SortByCategories(list, checkParents);
		  }
		  else
		  {
			AFObject thisElement = AFHelper.GetOwningObject(elements) as AFObject;
			if (thisElement == null)
				return null;

			HybridDictionary categories = AFHelper.GetElementCategories(thisElement);

			UseLikeATree = true;

			AddGroupRow(AFIdentity.CategoryAttribute, null, thisElement, null);
			if (categories != null && categories.Count > 0)
			{
			  foreach (System.Collections.DictionaryEntry entry in categories)
			  {
				AFCategory category = entry.Key as AFCategory;
				if (!AFValid(category))
				  continue;

				AFBaseSearchCriteria searchCriteria = entry.Value as AFBaseSearchCriteria;
				if (searchCriteria == null)
				  continue;

				AddGroupRow(AFIdentity.CategoryAttribute, category, thisElement, searchCriteria);
			  }
			}
		  }

		  SortGroupRows();
		  // Saved expansion state is restored here only on the unpaged path. The paged path
		  // handles it below.
		  if (!addPaging)
		  {
			  RestoreCategoryGroupState(this);
		  }
		}
		else if (ShowTemplates)
		{
		  addPaging = groupPaging;
		  if (!addPaging)
		  {
            int index = GetStartingIndex(elements);
            IAFList list = GetPagedList(elements, index);
            selectedRow = SortByTemplates(list, checkParents);
		  }
		  else
		  {
			AFObject thisElement = AFHelper.GetOwningObject(elements) as AFObject;
			if (thisElement == null)
				return null;

			HybridDictionary templates = AFHelper.GetElementTemplates(thisElement, AFIdentity.Element);
			UseLikeATree = true;
			AddGroupRow(AFIdentity.ElementTemplate, null, thisElement, null);
			if (templates != null && templates.Count > 0)
			{
				foreach (System.Collections.DictionaryEntry entry in templates)
				{
					AFElementTemplate template = entry.Key as AFElementTemplate;
					if (!AFValid(template))
						continue;

					AFBaseSearchCriteria searchCriteria = entry.Value as AFBaseSearchCriteria;
					if (searchCriteria == null)
						continue;

					AddGroupRow(AFIdentity.ElementTemplate, template, thisElement, searchCriteria);
				}
			}
		  }

		  SortGroupRows();
		  // The template column is hidden because the grouping already shows each element's
		  // template.
		  SetTemplateColumnVisibility(false);
		}
        else if (ShowLayers && CollectionParent is AFModel)
        {
			AFModel parentModel = CollectionParent as AFModel;

            addPaging = groupPaging;
            if (!addPaging)
            {
              int index = GetStartingIndex(elements);
              IAFList list = GetPagedList(elements, index);
              selectedRow = SortByLayers(list, parentModel, checkParents);
            }
            else
            {
                AFObject thisModel = AFHelper.GetOwningObject(elements) as AFObject;
                if (thisModel == null)
                    return null;
               
                // Layers whose element search comes back null are skipped. The remaining groups
                // pass null criteria, so AddGroupRow builds an element search from the layer and
                // the model.
                HybridDictionary layers = GetLayers(elements, parentModel.Layers);
                UseLikeATree = true;
                AddGroupRow(AFIdentity.Layer, null, thisModel, null);
                if (layers != null && layers.Count > 0)
                {
                    foreach (System.Collections.DictionaryEntry entry in layers)
                    {
                        string key = entry.Key as string;
                        if (String.IsNullOrEmpty(key))
                            continue;
                        AFLayer layer = (parentModel.Layers[key] as AFLayer);
                        if (!AFValid(layer) || AFHelper.CreateElementLayerSearch(layer, parentModel) == null)
                            continue;
                        AddGroupRow(AFIdentity.Layer, layer, thisModel, null);
                    }
                }

            }
			SortGroupRows();
        }
        else if (ShowReferenceTypes)
        {
          // Reference-type grouping always takes the group-paging path with doNotPage false, so
          // only the first non-empty group is populated. With no owning element or no reference
          // types, it returns null with an empty grid.
          addPaging = true;
          doNotPage = false;
          AFElement thisElement = AFHelper.GetOwningObject(elements) as AFElement;
          if (thisElement == null)
            return null;
          HybridDictionary layers = AFHelper.GetReferenceTypes(elements, thisElement);
          if (layers == null || layers.Count < 1)
            return null;
          UseLikeATree = true;
          foreach (System.Collections.DictionaryEntry entry in layers)
          {
            AFReferenceType refType = entry.Key as AFReferenceType;
            if (!AFValid(refType))
              continue;

            AFBaseSearchCriteria searchCriteria = entry.Value as AFBaseSearchCriteria;
            if (searchCriteria == null)
              continue;
            
            AddGroupRow(AFIdentity.ReferenceType, refType, thisElement, searchCriteria);

          }
          ClearSelectedPageRow();
          SortGroupRows();
        }

		// Paged groups are sorted again. If category state cannot be restored, each group row in
		// turn is filled through RebuildThePage and empty groups are removed. The scan stops at
		// the first non-empty group unless doNotPage is set, so later groups stay unfilled, and
		// any empty ones among them stay too.
		if (addPaging)
		{
		  SortGroupRows();
		  // Restore Category/Template and expanded state if needed.
		  if (!ShowCategories || !RestoreCategoryGroupState(this))
		  {
			// Select the first group row that has content
			//
			AFGridViewRows tempRows = this.Rows;
			// The copy lets rows be removed from tempRows while the loop runs.
			ArrayList viewRows = new ArrayList(tempRows);
			foreach (AFGridViewRow viewRow in viewRows)
			{
			  AFGridViewGroupRow groupRow = viewRow as AFGridViewGroupRow;
			  if (groupRow != null)
			  {
				RebuildThePage(groupRow, AFGridViewPageRow.Initialize);
				if (groupRow.RowCount > 0)
				{
				  if (doNotPage)
					continue;
				  else
					break;
				}
				else
				{
				  tempRows.Remove(viewRow);
				}
			  }
			}
		  }
		  ClearSelectedPageRow();
		}
	  }
	  finally
	  {
		IgnoreRestoreSelectedState = false;
		// Row indexes are reset before the selection is restored, and the saved sort is applied
		// last so it sees the final rows.
		SetRowIndexes();
		// Restore Selection
		RestoreSelectedState();
		if (uiSortColumn != null && uiSortOrder != SortOrder.None)
		{
		  SetSortColumn(uiSortColumn.ColumnID, uiSortOrder);
		  SaveSortInformation();
		}
	  }
	  return selectedRow;
	}

	/// <summary>
	/// Walks back from startingIndex through the top-level rows to the nearest page row. Returns
	/// null when there are no rows, the index fails ValidRow, or no page row lies at or above it.
	/// </summary>
	protected AFGridViewPageRow FindPageRow(int startingIndex)
	{
		if (Rows == null || Rows.Count <= 0 || !ValidRow(startingIndex))
			return null;

		// Walk back to the nearest page row
		//
		AFGridViewRows rows = Rows;
		for (int index = startingIndex; index >= 0; index--)
		{
			AFGridViewPageRow pageRow = rows[index] as AFGridViewPageRow;
			if (pageRow != null)
			{
				return pageRow;
			}
		}

		return null;
	}

	/// <summary>
	/// Returns the first top-level page row whose Tag equals tag by object.Equals. Nested rows are
	/// not searched.
	/// </summary>
	protected AFGridViewPageRow FindPageRow(object tag)
	{
		if (tag == null)
			return null;
		if (Rows == null || Rows.Count <= 0)
			return null;

		// Find the requested row
		//
		foreach(AFGridViewRow viewRow in Rows)
		{
			AFGridViewPageRow pageRow = viewRow as AFGridViewPageRow;
			if (pageRow == null)
				continue;
			if (object.Equals(pageRow.Tag, tag))
			{
				return pageRow;
			}
		}

		return null;
	}

	/// <summary>
	/// Only the first row (leading) or the last row (trailing) is checked. Null comes back when
	/// that row is not a page row.
	/// </summary>
	protected AFGridViewPageRow FindPageRow(AFGridViewRows rows, bool initialPageRow)
	{
		if (rows == null || rows.Count <= 0)
			return null;

		AFGridViewPageRow pageRow = null;
		if (initialPageRow)
		{
			pageRow = rows[0] as AFGridViewPageRow;
		}
		else
		{
			pageRow = rows[rows.Count - 1] as AFGridViewPageRow;
		}
		return pageRow;
	}

	/// <summary>
	/// Sets up a page row that works from search criteria. Event frame searches show an
	/// approximate-total label and always offer Next. The Tag becomes the criteria's parent.
	/// Failing that, it is the parent row's Tag, and then the None label. With no criteria parent
	/// and no parent row, the Tag stays null.
	/// </summary>
	protected void InitializePageRow(AFGridViewPageRow pageRow, AFGridViewRow parentRow, bool initialPageRow)
	{
		if (pageRow == null || pageRow.BaseSearchCriteria == null)
			return;

		// NOTE: we need special behavior for total count when we
		// have an approximate count instead of a real count. Namely,
		// we want to use ">" instead of "of" and we want to assume a
		// count of 1 past the highest number so we can still show
		// the next button.
		if ( pageRow.BaseSearchCriteria.SearchAFIdentity == AFIdentity.EventFrame )
		{
			pageRow.ForceShowOfNext = true;
			pageRow.UseApproximateTotalCountLabel = true;
		}
		pageRow.InitialPageRow = initialPageRow;
		pageRow.Tag = pageRow.BaseSearchCriteria.Parent;
		if (pageRow.Tag == null && parentRow != null)
		{
			pageRow.Tag = parentRow.Tag;
			if (pageRow.Tag == null)
			{
				pageRow.Tag = Resources.LABEL_NoneEntry;
			}
		}
	}

	/// <summary>
	/// Creates a criteria-based page row under parentRow, sharing its Tag and criteria. The row is
	/// added to the parent without a uniqueness check and optionally also to the top-level rows.
	/// Returns null when parentRow is null or the add fails.
	/// </summary>
	protected AFGridViewPageRow AddPageRow(AFGridViewRow parentRow, bool initialPageRow, bool addToTopLevelRows)
	{
		if (parentRow == null)
			return null;

		AFGridViewPageRow pageRow = new AFGridViewPageRow(this);
		pageRow.Tag = parentRow.Tag;
		pageRow.BaseSearchCriteria = parentRow.BaseSearchCriteria;

		InitializePageRow(pageRow, parentRow, initialPageRow);

		if (AddToParentNonUnique(parentRow, pageRow, true))
		{
			if (addToTopLevelRows)
                AddRow(pageRow);
			return pageRow;
		}

		return null;
	}

	/// <summary>
	/// Sets up a list-based page row with its start, total, page size and list. The approximate
	/// count applies only with a search base and a list that is not a real collection.
	/// ForceShowOfNext further requires TreatAsPagedCollection. The Tag falls back from the list's
	/// parent, to its database, to the parent row's Tag.
	/// </summary>
	protected void InitializePageRow(AFGridViewPageRow pageRow, int startingIndex, int totalItemCount, IAFList aflist, AFGridViewRow parentRow, bool initialPageRow)
	{
		if (!AFValid(aflist) || pageRow == null)
			return;

		// NOTE: we need special behavior for total count when we
		// have an approximate count instead of a real count.
		if (AFSearchBase != null && !IsActualCollection(aflist))
		{
		bool approximateCount = (AFSearchBase.SearchContentsIdentity == AFIdentity.EventFrame);
		pageRow.ForceShowOfNext = approximateCount && TreatAsPagedCollection;
		pageRow.UseApproximateTotalCountLabel = approximateCount;
		}

		// NOTE: AFSearchBase only applies for the topmost iAFList so we don't
		// copy it to nested collections or mixed knowledge may occur.
		if (Object.Equals(AFList, aflist))
		{
			// Only the top-level list gets the search base, so nested page rows never page against
			// the wrong search.
			pageRow.AFSearchBase = AFSearchBase;
		}

		pageRow.InitialPageRow = initialPageRow;
		pageRow.StartingIndex = startingIndex;
		pageRow.TotalItemCount = totalItemCount;
		pageRow.PageSize = GetCollectionSortLimit(aflist);
		pageRow.RowHeaderVisible = RowHeaderVisible;
		pageRow.Tag = (aflist.Parent != null) ? aflist.Parent : aflist.Database;
		pageRow.AFList = aflist;
		if (pageRow.Tag == null && parentRow != null)
		{
			pageRow.Tag = parentRow.Tag;
		}
	}

	/// <summary>
	/// Adds a list-based page row under parentRow when one is given. Otherwise the row goes into
	/// rows: the leading row at index 0 and the trailing row at the end. UseLikeATree is set only
	/// when the row was actually added.
	/// </summary>
	protected AFGridViewPageRow AddPageRow(int startingIndex, int totalItemCount, IAFList aflist, AFGridViewRow parentRow, AFGridViewRows rows, bool initialPageRow)
	{
		if (!AFValid(aflist))
			return null;

		AFGridViewPageRow pageRow = new AFGridViewPageRow(this);

		InitializePageRow(pageRow, startingIndex, totalItemCount, aflist, parentRow, initialPageRow);

		bool added = false;
		if (parentRow != null)
		{
			added = AddToParentNonUnique(parentRow, pageRow, true);
		}
		else if (rows != null)
		{
			if (initialPageRow)
			{
				rows.Insert(0, pageRow);
				added = true;
			}
			else
			{
				added = (rows.Add(pageRow) >= 0);
			}
		}

		if (added)
		{
			UseLikeATree = true;
			return pageRow;
		}

		return null;
	}

	/// <summary>
	/// Removes the trailing page row and then the leading one from parentRow's rows, or from the
	/// top-level rows. The leading row is looked for only after a trailing one was found, so the
	/// pair is removed together.
	/// </summary>
	protected void RemovePageRows(AFGridViewRow parentRow)
	{
		AFGridViewRows pageRows = (parentRow != null) ? parentRow.Rows : this.Rows;
		if (pageRows != null)
		{
			AFGridViewPageRow pageRow = FindPageRow(pageRows, false);
			if (pageRow != null)
			{
				pageRows.Remove(pageRow);
				pageRow = FindPageRow(pageRows, true);
				if (pageRow != null)
				{
					pageRows.Remove(pageRow);
				}
			}
		}
	}

	/// <summary>
	/// Each tagged row's object event is removed before the collection is cleared, so no
	/// subscription outlives its row. Null or empty collections are left alone.
	/// </summary>
	protected void ClearRowsAndEvents(AFGridViewRows rows)
	{
		if (rows == null || rows.Count <= 0)
		{
			return;
		}

		foreach (AFGridViewRow row in rows)
		{
			if (row != null && row.Tag != null)
			{
				// Remove our event notification.
				RemoveObjectEvent(row.Tag, true);
			}
		}

		rows.Clear();
	}
  }
}
