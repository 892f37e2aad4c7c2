/*
 * Keeps the advanced search control's criteria objects in step with individual search settings.
 * The Update methods each write one setting into the criteria that match the current
 * ExpandedModeAFIdentity: EventFrameCriteria for event frames and ElementCriteria for elements.
 * They do nothing in other modes or when that criteria object is null. The Get methods read a
 * setting from an AFCommandActionCollection, starting from a default, and convert the command text
 * to an enum, flag, number, name or AF object. Each then passes the result to its matching Update
 * method in a finally block before returning it, so the mode and criteria must be set before these
 * calls for any value to be stored.
 */
using OSIsoft.AF;
using OSIsoft.AF.Asset;
using OSIsoft.AF.EventFrame;
using OSIsoft.AF.PI;
using OSIsoft.AF.Time;
using OSIsoft.AF.UI;
using OSIsoft.AF.UI.Search;
using System;
using System.Collections.Generic;
using System.Text;

namespace OSIsoft.AF.UI
{
    /// <summary>
    /// User control that displays the an advanced search of the AF system
    /// </summary>
    public partial class AFAdvancedSearchCtrl : AFBaseUserControl, ICriteriaPanel
    {
        /// <summary>
        /// Updates the SearchFullHierarchy based on the mode. 
        /// </summary>
        [System.ComponentModel.Browsable(false), System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        protected void UpdateSearchFullHierarchy(bool searchFullHierarchy)
        {
            // Dispatches on the current mode; any identity other than EventFrame or Element
            // matches no case, so the flag is not stored anywhere. The null checks let this run
            // before the criteria object for the mode exists.
            switch (ExpandedModeAFIdentity)
            {
                case OSIsoft.AF.AFIdentity.EventFrame:
                    if (EventFrameCriteria != null)
                        EventFrameCriteria.SearchFullHierarchy = searchFullHierarchy;
                    break;
                case OSIsoft.AF.AFIdentity.Element:
                    if (ElementCriteria != null)
                        ElementCriteria.SearchFullHierarchy = searchFullHierarchy;
                    break;
            }
        }

        /// <summary>
        /// Updates the element search root name based on the mode
        /// </summary>
        [System.ComponentModel.Browsable(false), System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        protected void UpdateElementSearchRootName(string name)
        {
            // Null becomes String.Empty, so a cleared root name is stored as empty text, not null.
            if (name == null)
                name = String.Empty;

            // The same text goes to RootEventFrameString in event frame mode and to
            // RootElementString in element mode. GetElementSearchRoot and GetEventFrameSearchRoot
            // both call this after resolving their root object, whatever the current mode is.
            switch (ExpandedModeAFIdentity)
            {
                case OSIsoft.AF.AFIdentity.EventFrame:
                    if (EventFrameCriteria != null)
                        EventFrameCriteria.RootEventFrameString = name;
                    break;
                case OSIsoft.AF.AFIdentity.Element:
                    if (ElementCriteria != null)
                        ElementCriteria.RootElementString = name;
                    break;
            }
        }

        /// <summary>
        /// Updates the root element based on the mode
        /// </summary>
        [System.ComponentModel.Browsable(false), System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        protected void UpdateElementSearchRoot(AFElement element)
        {
            // Only element mode may set an element root; in event frame mode the call returns
            // without touching either criteria object.
            if (ExpandedModeAFIdentity != OSIsoft.AF.AFIdentity.Element)
                return;

            // Reads ElementCriteria once into a local, so the null check, the transient test and
            // the assignment all use the same instance.
            AFElementCriteria criteria = ElementCriteria;
            if (criteria == null)
                return;

            // When the criteria report a transient root, the existing RootElement is kept and the
            // passed element is ignored, even if it is null.
            if (criteria.IsTransientRoot)
                return;

            // A null element is stored as is; GetElementSearchRoot passes null when the unique ID
            // did not resolve to an element.
            criteria.RootElement = element;
        }

        /// <summary>
        /// Updates the root event frame based on the mode
        /// </summary>
        [System.ComponentModel.Browsable(false), System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        protected void UpdateEventFrameSearchRoot(AFEventFrame eventFrame)
        {
            // Mirrors UpdateElementSearchRoot for event frames: it acts only in event frame mode
            // and leaves element criteria untouched.
            if (ExpandedModeAFIdentity != OSIsoft.AF.AFIdentity.EventFrame)
                return;

            AFEventFrameCriteria criteria = EventFrameCriteria;
            if (criteria == null)
                return;

            // A transient root keeps the current SearchRoot, so the event frame found from the
            // command is discarded.
            if (criteria.IsTransientRoot)
                return;

            // The root goes to SearchRoot, the same property GetEventFrameSearchRoot reads its
            // default from, so a value read there and written back here round-trips unchanged.
            criteria.SearchRoot = eventFrame;
        }

        /// <summary>
        /// Updates the search field based on the mode
        /// </summary>
        [System.ComponentModel.Browsable(false), System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        protected void UpdateAFSearchField(AFSearchField searchField)
        {
            // TextSearchField is set on whichever criteria match the mode. GetAFSearchField calls
            // this with either its default or the value matched from the command.
            switch (ExpandedModeAFIdentity)
            {
                case OSIsoft.AF.AFIdentity.EventFrame:
                    if (EventFrameCriteria != null)
                        EventFrameCriteria.TextSearchField = searchField;
                    break;
                case OSIsoft.AF.AFIdentity.Element:
                    if (ElementCriteria != null)
                        ElementCriteria.TextSearchField = searchField;
                    break;
            }
        }

        /// <summary>
        /// Updates the sort field based on the mode
        /// </summary>
        [System.ComponentModel.Browsable(false), System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        protected void UpdateAFSortField(AFSortField sortField)
        {
            // The sort field is shared by both criteria types, so both modes are handled; any
            // other mode drops the value.
            switch (ExpandedModeAFIdentity)
            {
                case OSIsoft.AF.AFIdentity.EventFrame:
                    if (EventFrameCriteria != null)
                        EventFrameCriteria.SortField = sortField;
                    break;
                case OSIsoft.AF.AFIdentity.Element:
                    if (ElementCriteria != null)
                        ElementCriteria.SortField = sortField;
                    break;
            }
        }

        /// <summary>
        /// Updates the datasource
        /// </summary>
        [System.ComponentModel.Browsable(false), System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        protected void UpdatePIServer(object PIServer)
        {
            //not implemented
        }

        /// <summary>
        /// Updates the sort order based on the mode
        /// </summary>
        [System.ComponentModel.Browsable(false), System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        protected void UpdateAFSortOrder(AFSortOrder sortOrder)
        {
            // Sort order is handled for both modes, like the sort field; GetAFSortOrder always
            // ends here, with at least its default.
            switch (ExpandedModeAFIdentity)
            {
                case OSIsoft.AF.AFIdentity.EventFrame:
                    if (EventFrameCriteria != null)
                        EventFrameCriteria.SortOrder = sortOrder;
                    break;
                case OSIsoft.AF.AFIdentity.Element:
                    if (ElementCriteria != null)
                        ElementCriteria.SortOrder = sortOrder;
                    break;
            }
        }

        /// <summary>
        /// Updates the search mode based on the mode
        /// </summary>
        [System.ComponentModel.Browsable(false), System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        protected void UpdateAFSearchMode(OSIsoft.AF.Asset.AFSearchMode searchMode)
        {
            // Only event frame criteria take a search mode, so in element mode the value from
            // GetAFSearchMode is not stored.
            switch (ExpandedModeAFIdentity)
            {
                case OSIsoft.AF.AFIdentity.EventFrame:
                    if (EventFrameCriteria != null)
                        EventFrameCriteria.SearchMode = searchMode;
                    break;
            }
        }

        /// <summary>
        /// Updates the maximum query count based on the mode
        /// </summary>
        [System.ComponentModel.Browsable(false), System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        protected void UpdateMaximumQueryCount(int maximumQueryCount)
        {
            // The count is stored without a range check. MaximumQueryCount(commands) is where
            // values below 1 raise an error, and even then its finally block calls this with the
            // rejected value first.
            switch (ExpandedModeAFIdentity)
            {
                case OSIsoft.AF.AFIdentity.EventFrame:
                    if (EventFrameCriteria != null)
                        EventFrameCriteria.MaximumQueryCount = maximumQueryCount;
                    break;
                case OSIsoft.AF.AFIdentity.Element:
                    if (ElementCriteria != null)
                        ElementCriteria.MaximumQueryCount = maximumQueryCount;
                    break;
            }
        }

        /// <summary>
        /// Updates the CanBeAcknowledged based on the mode
        /// </summary>
        [System.ComponentModel.Browsable(false), System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        protected void UpdateCanBeAcknowledged(bool? canBeAcknowledged)
        {
            // Event frame only. Null is stored as null, which is what GetCanBeAcknowledged passes
            // when no command holds a value.
            switch (ExpandedModeAFIdentity)
            {
                case OSIsoft.AF.AFIdentity.EventFrame:
                    if (EventFrameCriteria != null)
                        EventFrameCriteria.CanBeAcknowledged = canBeAcknowledged;
                    break;
            }
        }

        /// <summary>
        /// Updates the IsAcknowledged based on the mode
        /// </summary>
        [System.ComponentModel.Browsable(false), System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        protected void UpdateIsAcknowledged(bool? isAcknowledged)
        {
            // Event frame only, with the same null handling as the acknowledgeable flag.
            switch (ExpandedModeAFIdentity)
            {
                case OSIsoft.AF.AFIdentity.EventFrame:
                    if (EventFrameCriteria != null)
                        EventFrameCriteria.IsAcknowledged = isAcknowledged;
                    break;
            }
        }

        /// <summary>
        /// Updates the IsAnnotated based on the mode
        /// </summary>
        [System.ComponentModel.Browsable(false), System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        protected void UpdateIsAnnotated(bool? isAnnotated)
        {
            // Unlike the acknowledgement flags, the annotation flag applies in both modes, and
            // null is passed through in each.
            switch (ExpandedModeAFIdentity)
            {
                case OSIsoft.AF.AFIdentity.EventFrame:
                    if (EventFrameCriteria != null)
                        EventFrameCriteria.IsAnnotated = isAnnotated;
                    break;
                case OSIsoft.AF.AFIdentity.Element:
                    if (ElementCriteria != null)
                        ElementCriteria.IsAnnotated = isAnnotated;
                    break;
            }
        }

        /// <summary>
        /// Updates the severity based on the mode
        /// </summary>
        [System.ComponentModel.Browsable(false), System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        protected void UpdateSeverityQuery(AFSeverityQuery[] severity)
        {
            // Event frame only. The array reference is stored as given; GetSeverityQueries passes
            // an empty array rather than null when nothing was found.
            switch (ExpandedModeAFIdentity)
            {
                case OSIsoft.AF.AFIdentity.EventFrame:
                    if (EventFrameCriteria != null)
                        EventFrameCriteria.Severity = severity;
                    break;
            }
        }

        /// <summary>
        /// Updates the description based on the mode
        /// </summary>
        [System.ComponentModel.Browsable(false), System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        protected void UpdateDesciptor(string description)
        {
            // Unlike the name-based updates, this does not turn null into empty text.
            // GetDescription itself always passes a non-null string.
            switch (ExpandedModeAFIdentity)
            {
                case OSIsoft.AF.AFIdentity.EventFrame:
                    if (EventFrameCriteria != null)
                        EventFrameCriteria.DescriptionFilter = description;
                    break;
                case OSIsoft.AF.AFIdentity.Element:
                    if (ElementCriteria != null)
                        ElementCriteria.DescriptionFilter = description;
                    break;
            }
        }

        /// <summary>
        /// Updates the category based on the mode
        /// </summary>
        [System.ComponentModel.Browsable(false), System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        protected void UpdateElementCategory(AFCategory category)
        {
            // The criteria hold a category name, not the object: AFHelper.GetName supplies the
            // text, and a null category clears the filter to String.Empty.
            switch (ExpandedModeAFIdentity)
            {
                case OSIsoft.AF.AFIdentity.EventFrame:
                    if (EventFrameCriteria != null)
                        if (category != null)
                            EventFrameCriteria.Category = OSIsoft.AF.UI.AFHelper.GetName(category);
                        else
                            EventFrameCriteria.Category = string.Empty;
                    break;
                case OSIsoft.AF.AFIdentity.Element:
                    if (ElementCriteria != null)
                        if (category != null)
                            ElementCriteria.Category = OSIsoft.AF.UI.AFHelper.GetName(category);
                        else
                            ElementCriteria.Category = string.Empty;
                    break;
            }
        }
        /// <summary>
        /// Updates the category based on the mode
        /// </summary>
        [System.ComponentModel.Browsable(false), System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        protected void UpdateElementCategory(string name)
        {
            // This name overload turns null into String.Empty first, then stores the text in the
            // Category property for either mode.
            if (name == null)
                name = String.Empty;

            // GetAFElementCategory uses this overload. It passes the name with its action markers
            // stripped, or empty when no command supplied one.
            switch (ExpandedModeAFIdentity)
            {
                case OSIsoft.AF.AFIdentity.EventFrame:
                    if (EventFrameCriteria != null)
                        EventFrameCriteria.Category = name;
                    break;
                case OSIsoft.AF.AFIdentity.Element:
                    if (ElementCriteria != null)
                        ElementCriteria.Category = name;
                    break;
            }
        }
        /// <summary>
        /// Updates the template based on the mode
        /// </summary>
        [System.ComponentModel.Browsable(false), System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        protected void UpdateElementTemplate(AFElementTemplate template)
        {
            // Element criteria keep the name in Template, while event frame criteria use
            // TemplateName. Both receive String.Empty when the template is null.
            switch (ExpandedModeAFIdentity)
            {
                case OSIsoft.AF.AFIdentity.EventFrame:
                    if (EventFrameCriteria != null)
                        if (template != null)
                            EventFrameCriteria.TemplateName = OSIsoft.AF.UI.AFHelper.GetName(template);
                        else
                            EventFrameCriteria.TemplateName = string.Empty;
                    break;
                case OSIsoft.AF.AFIdentity.Element:
                    if (ElementCriteria != null)
                        if (template != null)
                            ElementCriteria.Template = OSIsoft.AF.UI.AFHelper.GetName(template);
                        else
                            ElementCriteria.Template = string.Empty;
                    break;
            }
        }
        /// <summary>
        /// Updates the template based on the mode
        /// </summary>
        [System.ComponentModel.Browsable(false), System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        protected void UpdateElementTemplate(string name)
        {
            // Null becomes String.Empty, matching what the object overload stores for a null
            // template.
            if (name == null)
                name = String.Empty;

            // GetAFElementTemplate and GetAFEventFrameTemplate both end here, so the property that
            // receives the name depends on the current mode, not on which getter ran.
            switch (ExpandedModeAFIdentity)
            {
                case OSIsoft.AF.AFIdentity.EventFrame:
                    if (EventFrameCriteria != null)
                        EventFrameCriteria.TemplateName = name;
                    break;
                case OSIsoft.AF.AFIdentity.Element:
                    if (ElementCriteria != null)
                        ElementCriteria.Template = name;
                    break;
            }
        }

        /// <summary>
        /// Updates the query
        /// </summary>
        [System.ComponentModel.Browsable(false), System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        protected void UpdateAttributeQueryString(string query)
        {
            // Null becomes String.Empty before the value query text is stored, in either mode.
            if (query == null)
                query = String.Empty;

            switch (ExpandedModeAFIdentity)
            {
                case OSIsoft.AF.AFIdentity.EventFrame:
                    if (EventFrameCriteria != null)
                        EventFrameCriteria.ValueQueryString = query;
                    break;
                case OSIsoft.AF.AFIdentity.Element:
                    if (ElementCriteria != null)
                        ElementCriteria.ValueQueryString = query;
                    break;
            }
        }

        /// <summary>
        /// Updates the queries
        /// </summary>
        [System.ComponentModel.Browsable(false), System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        protected void UpdateAttributeQueries(AFAttributeValueQuery[] queries)
        {
            // The query array reference is stored for both modes; null is not replaced here.
            switch (ExpandedModeAFIdentity)
            {
                case OSIsoft.AF.AFIdentity.EventFrame:
                    if (EventFrameCriteria != null)
                        EventFrameCriteria.AttributeValueQueries = queries;
                    break;
                case OSIsoft.AF.AFIdentity.Element:
                    if (ElementCriteria != null)
                        ElementCriteria.AttributeValueQueries = queries;
                    break;
            }
        }

        /// <summary>
        /// Updates the Duration based on the mode
        /// </summary>
        [System.ComponentModel.Browsable(false), System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        protected void UpdateDurationQueries(AFDurationQuery[] queries)
        {
            // Duration queries exist only for event frames; in element mode they are not stored.
            switch (ExpandedModeAFIdentity)
            {
                case OSIsoft.AF.AFIdentity.EventFrame:
                    if (EventFrameCriteria != null)
                        EventFrameCriteria.DurationQueries = queries;
                    break;
            }
        }

        /// <summary>
        /// Updates the creation date queries based on the mode
        /// </summary>
        [System.ComponentModel.Browsable(false), System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        protected void UpdateCreationDateQueries(AFDateQuery[] queries)
        {
            // Creation date queries apply to both criteria types and are stored by reference.
            switch (ExpandedModeAFIdentity)
            {
                case OSIsoft.AF.AFIdentity.EventFrame:
                    if (EventFrameCriteria != null)
                        EventFrameCriteria.CreationDateQueries = queries;
                    break;
                case OSIsoft.AF.AFIdentity.Element:
                    if (ElementCriteria != null)
                        ElementCriteria.CreationDateQueries = queries;
                    break;
            }
        }

        /// <summary>
        /// Updates the modified date queries based on the mode
        /// </summary>
        [System.ComponentModel.Browsable(false), System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        protected void UpdateModifyDateQueries(AFDateQuery[] queries)
        {
            // Modify date queries follow the same pattern as creation dates, for both modes.
            switch (ExpandedModeAFIdentity)
            {
                case OSIsoft.AF.AFIdentity.EventFrame:
                    if (EventFrameCriteria != null)
                        EventFrameCriteria.ModifyDateQueries = queries;
                    break;
                case OSIsoft.AF.AFIdentity.Element:
                    if (ElementCriteria != null)
                        ElementCriteria.ModifyDateQueries = queries;
                    break;
            }
        }

        /// <summary>
        /// Updates the start time
        /// Callback for the time control
        /// </summary>
        [System.ComponentModel.Browsable(false), System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        protected void UpdateStartTime(string time)
        {
            // Start time applies only in event frame mode. Null and empty both become
            // String.Empty, so the criteria never hold a null start time; any other text is stored
            // without parsing.
            switch (ExpandedModeAFIdentity)
            {
                case OSIsoft.AF.AFIdentity.EventFrame:
                    if (EventFrameCriteria != null)
                        if (!String.IsNullOrEmpty(time))
                            EventFrameCriteria.StartTime = time;
                        else
                            EventFrameCriteria.StartTime = String.Empty;
                    break;
            }
        }

        /// <summary>
        /// Updates the End Time 
        /// Callback for the time conrol
        /// </summary>
        [System.ComponentModel.Browsable(false), System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        protected void UpdateEndTime(string time)
        {
            // End time follows the same rule as start time: null or empty becomes String.Empty,
            // and other text is stored as given.
            switch (ExpandedModeAFIdentity)
            {
                case OSIsoft.AF.AFIdentity.EventFrame:
                    if (EventFrameCriteria != null)
                        if (!String.IsNullOrEmpty(time))
                            EventFrameCriteria.EndTime = time;
                        else
                            EventFrameCriteria.EndTime = String.Empty;
                    break;
            }
        }

        #region Command Actions


        /// <summary>
        /// Gets the element type from a collection
        /// </summary>

        [System.ComponentModel.Browsable(false), System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public AFElementType GetElementType(AFCommandActionCollection commands)
        {
            // Starts from the default found for the ElementType property in the current mode, with
            // AFElementType.Any passed as the fallback. That value stands if the command holds
            // nothing usable.
            AFElementType elementType = (AFElementType)FindDefault(NameOf<AFElementCriteria>.Property(e => e.ElementType), AFElementType.Any, this.ExpandedModeAFIdentity);
            try
            {
                // Unlike most getters here, this one does not check the collection for null or
                // emptiness first; it goes straight to GetActionFromCommand.
                string elementTypeString = GetActionFromCommand(commands, OSIsoft.AF.UI.Properties.Resources.AS_ElementType);
                if (!String.IsNullOrEmpty(elementTypeString))
                {
                    // search for the string name one the combo box
                    ComboResourceCollection eltTypeList = DrawingHelper.GetEnumList(typeof(AFElementType), false);
                    // The display list is built from the AFElementType enum; each item carries its
                    // enum value in Tag.
                    if (eltTypeList != null)
                    {
                        ComboResourceItem eltTypeItem;
                        // Matches the command text against the list, starting at index 0, and
                        // returns the matching item through the out parameter.
                        eltTypeList.FindTagIndexByString(elementTypeString, 0, out eltTypeItem);
                        // The type test keeps the default when no item matched or the Tag holds
                        // something else, so unknown text leaves elementType unchanged.
                        if (eltTypeItem != null && eltTypeItem.Tag is AFElementType)
                        {
                            elementType = (AFElementType)eltTypeItem.Tag;
                        }
                    }
                }
            }
            finally
            {
                // Runs whether the lookup succeeded or threw, so the criteria receive the default
                // even when reading the command fails; any exception still propagates afterwards.
                UpdateElementType(elementType);
            }
            // The returned value is the same one just written through UpdateElementType.
            return elementType;
        }

        /// <summary>
        /// Gets the Analysis Name filter from a collection
        /// </summary>
        [System.ComponentModel.Browsable(false), System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public string GetAnalysisNameFilter(AFCommandActionCollection commands)
        {
            // The default comes from the event frame criteria's AnalysisNameFilter property. The
            // as cast yields null when that default is not a string.
            string analysisNameFilter = FindDefault(NameOf<AFEventFrameCriteria>.Property(e => e.AnalysisNameFilter), null, this.ExpandedModeAFIdentity) as string;
            try
            {
                string analysisName = GetActionFromCommand(commands, OSIsoft.AF.UI.Properties.Resources.AS_AnalysisNameFilter);
                // An empty command value does not clear the filter; the default stays and is
                // written back through UpdateAnalysisNameFilter.
                if (!String.IsNullOrEmpty(analysisName))
                {
                    analysisNameFilter = analysisName;
                }
            }
            finally
            {
                UpdateAnalysisNameFilter(analysisNameFilter);
            }
            return analysisNameFilter;
        }

        /// <summary>
        /// Gets the Element Name filter from a collection
        /// </summary>
        [System.ComponentModel.Browsable(false), System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public string GetReferencedElementNameFilter(AFCommandActionCollection commands)
        {
            // Same pattern as the analysis name filter, using the ReferencedElementNameFilter
            // default and the AS_ReferencedElementNameFilter command.
            string referencedElementNameFilter = FindDefault(NameOf<AFEventFrameCriteria>.Property(e => e.ReferencedElementNameFilter), null, this.ExpandedModeAFIdentity) as string;
            try
            {
                string elementName = GetActionFromCommand(commands, OSIsoft.AF.UI.Properties.Resources.AS_ReferencedElementNameFilter);
                if (!String.IsNullOrEmpty(elementName))
                {
                    referencedElementNameFilter = elementName;
                }
            }
            finally
            {
                // Runs even on an exception, so the referenced element filter always receives
                // either the default or the command text.
                UpdateReferenceElementNameFilter(referencedElementNameFilter);
            }
            return referencedElementNameFilter;
        }

        /// <summary>
        /// Gets the search full hierarchy flag from a collection
        /// </summary>
        [System.ComponentModel.Browsable(false), System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public bool GetSearchFullHierarchy(AFCommandActionCollection commands)
        {
            // Unlike the other getters, the starting value is a fixed true rather than a default
            // looked up for the mode, so no command means searching the full hierarchy.
            bool searchFullHierarchy = true;
            try
            {
                // The early return still runs the finally block, so a null or empty collection
                // resets the criteria flag to true.
                if (commands == null || commands.Count <= 0)
                    return searchFullHierarchy;
                string searchFullHierarchyString = GetActionFromCommand(commands, OSIsoft.AF.UI.Properties.Resources.AS_SearchFullHierarchy);
                // bool.TryParse accepts True or False in any letter case. Any other text sets the
                // flag to false, so a value of yes turns the full hierarchy search off.
                if (!String.IsNullOrEmpty(searchFullHierarchyString))
                    bool.TryParse(searchFullHierarchyString, out searchFullHierarchy);
            }
            finally
            {
                UpdateSearchFullHierarchy(searchFullHierarchy);
            }
            return searchFullHierarchy;
        }
        /// <summary>
        /// Gets the search full hierarchy flag from a collection
        /// </summary>
        [System.ComponentModel.Browsable(false), System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public bool GetAllDescendants(AFCommandActionCollection commands)
        {
            // Reads the AS_AllDescendants command instead of AS_SearchFullHierarchy but writes
            // through the same UpdateSearchFullHierarchy. Whichever of the two getters runs last
            // decides the criteria flag.
            bool searchFullHierarchy = true;
            try
            {
                if (commands == null || commands.Count <= 0)
                    return searchFullHierarchy;
                string searchFullHierarchyString = GetActionFromCommand(commands, OSIsoft.AF.UI.Properties.Resources.AS_AllDescendants);
                // Parsing follows the same rule as GetSearchFullHierarchy: text that is not True
                // or False yields false.
                if (!String.IsNullOrEmpty(searchFullHierarchyString))
                    bool.TryParse(searchFullHierarchyString, out searchFullHierarchy);
            }
            finally
            {
                UpdateSearchFullHierarchy(searchFullHierarchy);
            }
            return searchFullHierarchy;
        }
        /// <summary>
        /// Gets the element search root from a collection
        /// </summary>
        [System.ComponentModel.Browsable(false), System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public AFElement GetElementSearchRoot(AFCommandActionCollection commands)
        {
            // The default root comes from the element criteria's RootElement property and is null
            // when that default is not an AFElement.
            AFElement root = FindDefault(NameOf<AFElementCriteria>.Property(e => e.RootElement), null, this.ExpandedModeAFIdentity) as AFElement;
            // Declared outside the try so the finally block can pass it on. It stays empty when
            // the collection is empty, which clears the stored root name.
            string uniqueID = String.Empty;
            try
            {
                if (commands == null || commands.Count <= 0)
                    return root;

                uniqueID = GetActionFromCommand(commands, OSIsoft.AF.UI.Properties.Resources.AS_ElementSearchRoot);
                if (!String.IsNullOrEmpty(uniqueID))
                {
                    // FindObject resolves the unique ID within the control's Database. The as cast
                    // gives null when the result is missing or is not an element, and that null
                    // replaces the default.
                    root = AFObject.FindObject(uniqueID, this.Database) as AFElement;
                }
            }
            finally
            {
                // The object is set first and then the name text. The object update is skipped
                // outside element mode or with a transient root, while the name update also runs
                // in event frame mode.
                UpdateElementSearchRoot(root);
                UpdateElementSearchRootName(uniqueID);
            }
            return root;
        }

        /// <summary>
        /// Gets the event frame search root from a collection
        /// </summary>
        [System.ComponentModel.Browsable(false), System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public AFEventFrame GetEventFrameSearchRoot(AFCommandActionCollection commands)
        {
            // The default root comes from the event frame criteria's SearchRoot, the property
            // UpdateEventFrameSearchRoot writes.
            AFEventFrame root = FindDefault(NameOf<AFEventFrameCriteria>.Property(e => e.SearchRoot), null, this.ExpandedModeAFIdentity) as AFEventFrame;
            string uniqueID = String.Empty;
            try
            {
                if (commands == null || commands.Count <= 0)
                    return root;

                uniqueID = GetActionFromCommand(commands, OSIsoft.AF.UI.Properties.Resources.AS_EventFrameSearchRoot);
                if (!String.IsNullOrEmpty(uniqueID))
                {
                    // A value that already contains a bracket is taken as a full path and used
                    // unchanged; otherwise it is rewritten into the EventFrames[...] form before
                    // lookup.
                    if (uniqueID.IndexOf("[") < 0)
                    {
                        // With no backslash, a bare name such as Batch1 becomes
                        // EventFrames[Batch1]. With one, the path is rebuilt segment by segment
                        // below.
                        if (uniqueID.IndexOf("\\") >= 0)
                        {
                            // Splits on backslashes and wraps only the first segment, so
                            // Batch1\Phase2 becomes EventFrames[Batch1]\Phase2. Each later segment
                            // is appended after a backslash; an empty segment from a doubled
                            // backslash still adds its backslash but no text.
                            string[] parts = uniqueID.Split("\\".ToCharArray());
                            if (parts != null && parts.Length > 0)
                            {
                                StringBuilder s = new StringBuilder();
                                s.AppendFormat("EventFrames[{0}]", parts[0]);
                                for (int i = 1; i < parts.Length; i++)
                                {
                                    s.Append("\\");
                                    string part = parts[i];
                                    if (!String.IsNullOrEmpty(part))
                                        s.Append(part);
                                }
                                // The rebuilt path replaces the command text. The name passed to
                                // UpdateElementSearchRootName in the finally block is therefore
                                // the converted form, not the text from the command.
                                uniqueID = s.ToString();
                            }
                        }
                        else
                            uniqueID = String.Format("EventFrames[{0}]", uniqueID);
                    }

                    // The as cast gives null when the path resolves to nothing or to an object
                    // that is not an event frame, and that null replaces the default.
                    root = AFObject.FindObject(uniqueID, this.Database) as AFEventFrame;
                }
            }
            finally
            {
                // The root object is stored only in event frame mode and without a transient root.
                // The name, converted or empty, is stored in either mode.
                UpdateEventFrameSearchRoot(root);
                UpdateElementSearchRootName(uniqueID);
            }
            return root;
        }

        /// <summary>
        /// Gets the search field from a collection
        /// </summary>
        [System.ComponentModel.Browsable(false), System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public AFSearchField GetAFSearchField(AFCommandActionCollection commands)
        {
            // The fallback is AFSearchField.Name. The default property is named through
            // AFBaseSearchCriteria, so it applies to either mode.
            AFSearchField searchField = (AFSearchField)FindDefault(NameOf<AFBaseSearchCriteria>.Property(e => e.TextSearchField), AFSearchField.Name, this.ExpandedModeAFIdentity);
            try
            {
                if (commands == null || commands.Count <= 0)
                    return searchField;

                string searchFieldString = GetActionFromCommand(commands, OSIsoft.AF.UI.Properties.Resources.AS_SearchField);
                if (!String.IsNullOrEmpty(searchFieldString))
                {
                    ComboResourceCollection list = DrawingHelper.GetEnumList(typeof(AFSearchField), false);
                    if (list != null)
                    {
                        // FindResourceItem matches the command text against the enum's display
                        // list. The Tag carries the enum value, and a failed match leaves the
                        // default in place.
                        ComboResourceItem item = list.FindResourceItem(searchFieldString);
                        if (item != null && item.Tag is AFSearchField)
                        {
                            searchField = (AFSearchField)item.Tag;
                        }
                    }
                }
            }
            finally
            {
                UpdateAFSearchField(searchField);
            }
            return searchField;
        }
        /// <summary>
        /// Gets the sort field from a collection
        /// </summary>
        [System.ComponentModel.Browsable(false), System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public AFSortField GetAFSortField(AFCommandActionCollection commands)
        {
            // Same lookup as the search field, with AFSortField.Name as the fallback and the
            // AFSortField display list for matching.
            AFSortField sortField = (AFSortField)FindDefault(NameOf<AFBaseSearchCriteria>.Property(e => e.SortField), AFSortField.Name, this.ExpandedModeAFIdentity);
            try
            {
                if (commands == null || commands.Count <= 0)
                    return sortField;

                string sortFieldString = GetActionFromCommand(commands, OSIsoft.AF.UI.Properties.Resources.AS_SortField);
                if (!String.IsNullOrEmpty(sortFieldString))
                {
                    ComboResourceCollection list = DrawingHelper.GetEnumList(typeof(AFSortField), false);
                    if (list != null)
                    {
                        ComboResourceItem item = list.FindResourceItem(sortFieldString);
                        // Text that names no sort field leaves the default, which the finally
                        // block then writes back.
                        if (item != null && item.Tag is AFSortField)
                        {
                            sortField = (AFSortField)item.Tag;
                        }
                    }
                }
            }
            finally
            {
                UpdateAFSortField(sortField);
            }
            return sortField;
        }

        /// <summary>
        /// Gets the can be acknowledged flag from a collection
        /// </summary>
        [System.ComponentModel.Browsable(false), System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public bool? GetCanBeAcknowledged(AFCommandActionCollection commands)
        {
            // Null means no acknowledgement filter. It is returned, and written to the criteria,
            // whenever the collection is empty or holds no such command.
            bool? canBeAcknowledged = null;
            bool parsed = false;
            try
            {
                if (commands == null || commands.Count <= 0)
                    return canBeAcknowledged;
                string stageString = GetActionFromCommand(commands, OSIsoft.AF.UI.Properties.Resources.AS_CanBeAcknowledged);
                if (!String.IsNullOrEmpty(stageString))
                {
                    // Any non-empty text becomes a definite value: True gives true, while
                    // unparsable text such as yes leaves parsed false, so the result is false
                    // rather than null.
                    bool.TryParse(stageString, out parsed);
                    canBeAcknowledged = parsed;
                }
            }
            finally
            {
                UpdateCanBeAcknowledged(canBeAcknowledged);
            }
            return canBeAcknowledged;
        }

        /// <summary>
        /// Gets the is acknowledged flag from a collection
        /// </summary>
        [System.ComponentModel.Browsable(false), System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public bool? GetIsAcknowledged(AFCommandActionCollection commands)
        {
            // Same three-state handling as GetCanBeAcknowledged: null with no command, otherwise
            // true only for text that parses as true.
            bool? isAcknowledged = null;
            bool parsed = false;
            try
            {
                if (commands == null || commands.Count <= 0)
                    return isAcknowledged;
                string sString = GetActionFromCommand(commands, OSIsoft.AF.UI.Properties.Resources.AS_IsAcknowledged);
                if (!String.IsNullOrEmpty(sString))
                {
                    bool.TryParse(sString, out parsed);
                    isAcknowledged = parsed;
                }
            }
            finally
            {
                UpdateIsAcknowledged(isAcknowledged);
            }
            return isAcknowledged;
        }

        /// <summary>
        /// Gets the is annotated flag from a collection
        /// </summary>
        [System.ComponentModel.Browsable(false), System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public bool? GetIsAnnotated(AFCommandActionCollection commands)
        {
            // Same three-state handling for the annotated flag, which UpdateIsAnnotated applies in
            // both modes.
            bool? isAnnotated = null;
            bool parsed = false;
            try
            {
                if (commands == null || commands.Count <= 0)
                    return isAnnotated;
                string sString = GetActionFromCommand(commands, OSIsoft.AF.UI.Properties.Resources.AS_IsAnnotated);
                if (!String.IsNullOrEmpty(sString))
                {
                    bool.TryParse(sString, out parsed);
                    isAnnotated = parsed;
                }
            }
            finally
            {
                UpdateIsAnnotated(isAnnotated);
            }
            return isAnnotated;
        }
        /// <summary>
        /// Gets the severity queries from a collection
        /// </summary>
        [System.ComponentModel.Browsable(false), System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public AFSeverityQuery[] GetSeverityQueries(AFCommandActionCollection commands)
        {
            // Collects every severity entry. An empty list yields an empty array, not null, so
            // with no commands the criteria severity is set to an empty array.
            List<AFSeverityQuery> severity = new List<AFSeverityQuery>();
            try
            {
                if (commands == null || commands.Count <= 0)
                    return severity.ToArray();

                AFSeverityQuery entry;

                // A scratch collection holding one command at a time lets GetActionFromCommand
                // examine each command separately, so each command that holds a severity adds its
                // own entry.
                AFCommandActionCollection tmpCommands = new AFCommandActionCollection();
                // loop through collection and find all resource values (could have multiple)
                for (int i = 0; i < commands.Count; i++)
                {
                    // Cleared before each add, so the scratch collection never holds more than the
                    // current command.
                    tmpCommands.Clear();
                    tmpCommands.Add(commands[i]);
                    string severityString = GetActionFromCommand(tmpCommands, OSIsoft.AF.UI.Properties.Resources.AS_Severity);
                    if (!String.IsNullOrEmpty(severityString))
                    {
                        bool isStandard = false;
                        // GetSeverityQuery turns the text into a query entry; the isStandard
                        // output is not used here.
                        entry = AFSeverityControl.GetSeverityQuery(severityString, out isStandard);
                        severity.Add(entry);
                    }
                }
            }
            finally
            {
                // ToArray makes a new array on each call, so the array stored in the criteria and
                // the one returned are separate copies with the same entries.
                UpdateSeverityQuery(severity.ToArray());
            }

            return severity.ToArray();
        }

        /// <summary>
        /// Gets the sort order from a collection
        /// </summary>
        [System.ComponentModel.Browsable(false), System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public AFSortOrder GetAFSortOrder(AFCommandActionCollection commands)
        {
            // The fallback order is Ascending; text that matches no display item keeps the
            // default.
            AFSortOrder sortOrder = (AFSortOrder)FindDefault(NameOf<AFBaseSearchCriteria>.Property(e => e.SortOrder), AFSortOrder.Ascending, this.ExpandedModeAFIdentity);
            try
            {
                if (commands == null || commands.Count <= 0)
                    return sortOrder;

                string sortOrderString = GetActionFromCommand(commands, OSIsoft.AF.UI.Properties.Resources.AS_SortOrder);
                if (!String.IsNullOrEmpty(sortOrderString))
                {
                    ComboResourceCollection sortOrderList = DrawingHelper.GetEnumList(typeof(AFSortOrder), false);
                    if (sortOrderList != null)
                    {
                        ComboResourceItem sortOrderItem = sortOrderList.FindResourceItem(sortOrderString);
                        if (sortOrderItem != null && sortOrderItem.Tag is AFSortOrder)
                        {
                            sortOrder = (AFSortOrder)sortOrderItem.Tag;
                        }
                    }
                }
            }
            finally
            {
                UpdateAFSortOrder(sortOrder);
            }
            return sortOrder;

        }


        /// <summary>
        /// Gets the search mode from a collection
        /// </summary>
        [System.ComponentModel.Browsable(false), System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public OSIsoft.AF.Asset.AFSearchMode GetAFSearchMode(AFCommandActionCollection commands)
        {
            // The default is read through the AFBaseEventFrameCriteria SearchMode property, with
            // StartInclusive as the fallback. The result is stored only in event frame mode.
            AFSearchMode searchMode = (AFSearchMode)FindDefault(NameOf<AFBaseEventFrameCriteria>.Property(e => e.SearchMode), AFSearchMode.StartInclusive, this.ExpandedModeAFIdentity);
            try
            {
                if (commands == null || commands.Count <= 0)
                    return searchMode;

                string searchModeString = GetActionFromCommand(commands, OSIsoft.AF.UI.Properties.Resources.AS_SearchMode);
                if (!String.IsNullOrEmpty(searchModeString))
                {
                    ComboResourceCollection searchModeList = DrawingHelper.GetEnumList(typeof(AFSearchMode), false);
                    if (searchModeList != null)
                    {
                        ComboResourceItem searchModeItem = searchModeList.FindResourceItem(searchModeString);
                        if (searchModeItem != null && searchModeItem.Tag is AFSearchMode)
                        {
                            searchMode = (AFSearchMode)searchModeItem.Tag;
                        }
                    }
                }
            }
            finally
            {
                UpdateAFSearchMode(searchMode);
            }
            return searchMode;

        }

        /// <summary>
        /// Gets the MaximumQueryCount number from a collection
        /// </summary>
        [System.ComponentModel.Browsable(false), System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public int MaximumQueryCount(AFCommandActionCollection commands)
        {
            // The fallback is the MaximumQueryCount user setting. The collection is not checked
            // here; the text comes straight from GetActionFromCommand.
            int maximumQueryCount = (int)FindDefault(NameOf<AFBaseSearchCriteria>.Property(e => e.MaximumQueryCount), OSIsoft.AF.UI.UserSettings.MaximumQueryCount, this.ExpandedModeAFIdentity);
            try
            {
                string queryCountString = GetActionFromCommand(commands, OSIsoft.AF.UI.Properties.Resources.AS_MaximumQueryCount);
                if (!String.IsNullOrEmpty(queryCountString))
                {
                    // Text that fails to parse, or parses to less than 1, raises
                    // InvalidOperationException with the text in the message. Int32.TryParse
                    // leaves 0 on failure, so for abc the finally block stores 0, and for -5 it
                    // stores -5, before the exception leaves.
                    if (!Int32.TryParse(queryCountString, out maximumQueryCount) || maximumQueryCount < 1)
                        throw new InvalidOperationException(String.Format(System.Globalization.CultureInfo.CurrentCulture, OSIsoft.AF.UI.Properties.Resources.ERR_InvalidPageSize, queryCountString));
                }
                else
                {
                    // With no command value, the count comes from the text box attached to the
                    // MaximumQueryCount drop-down button. This happens only when that button
                    // exists and its criterion is visible; otherwise the default stands.
                    AFDropDownButtonCtrl ddb = FindDropDownButton(OSIsoft.AF.UI.Properties.Resources.AS_MaximumQueryCount);
                    if (ddb != null && VisibleCriteria(OSIsoft.AF.UI.Properties.Resources.AS_MaximumQueryCount))
                    {
                        AFTextBoxCtrl tbctrl = ddb.AttachedControl as AFTextBoxCtrl;
                        // Typed text follows the same rule: 250 is accepted, while empty text or 0
                        // throws, and 0 is then what the criteria receive.
                        if (tbctrl != null)
                            if (!Int32.TryParse(tbctrl.Text, out maximumQueryCount) || maximumQueryCount < 1)
                                throw new InvalidOperationException(String.Format(System.Globalization.CultureInfo.CurrentCulture, OSIsoft.AF.UI.Properties.Resources.ERR_InvalidPageSize, tbctrl.Text));
                    }
                }
            }
            finally
            {
                // Runs before any exception from the checks above propagates, so the criteria
                // always end up with the last value held in maximumQueryCount.
                UpdateMaximumQueryCount(maximumQueryCount);
            }
            return maximumQueryCount;
        }
        /// <summary>
        /// Gets the description from a collection
        /// </summary>
        [System.ComponentModel.Browsable(false), System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public string GetDescription(AFCommandActionCollection commands)
        {
            // Starts from String.Empty rather than a mode default, so an empty collection or a
            // missing descriptor clears the description filter.
            string description = String.Empty;
            try
            {
                if (commands == null || commands.Count <= 0)
                    return description;
                string descriptionName = GetActionFromCommand(commands, OSIsoft.AF.UI.Properties.Resources.AS_Descriptor);
                if (!String.IsNullOrEmpty(descriptionName))
                {
                    description = descriptionName;
                }
            }
            finally
            {
                UpdateDesciptor(description);
            }
            return description;
        }

        /// <summary>
        /// Gets the category from a collection
        /// </summary>
        [System.ComponentModel.Browsable(false), System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public AFCategory GetAFElementCategory(AFCommandActionCollection commands)
        {
            // The default is read via the AFBaseEventFrameCriteria ElementCategory property. It is
            // returned only when commands are present but carry no category; the early returns
            // below give null instead.
            AFCategory category = (AFCategory)FindDefault(NameOf<AFBaseEventFrameCriteria>.Property(e => e.ElementCategory), null, this.ExpandedModeAFIdentity);
            // The name, not the object, reaches the criteria. It stays empty on the early returns,
            // so the finally block then clears the category filter.
            string categoryName = string.Empty;
            try
            {
                // Without a database there is nowhere to look up categories. Null is returned, and
                // the finally block still writes an empty category name.
                if (Database == null) return null;
                if (commands == null || commands.Count <= 0)
                    return null;

                categoryName = GetActionFromCommand(commands, OSIsoft.AF.UI.Properties.Resources.AS_ElementCategory);
                if (!String.IsNullOrEmpty(categoryName))
                {
                    // Action markers are stripped before lookup, and the stripped name is what
                    // UpdateElementCategory receives.
                    categoryName = AFCommandAction.StripActionMarkers(categoryName);
                    // Looks the category up by name in the database's element categories. The
                    // object is only returned to the caller; the criteria receive the name.
                    category = Database.ElementCategories[categoryName];
                }
            }
            finally
            {
                UpdateElementCategory(categoryName);
            }
            return category;
        }

        /// <summary>
        /// Gets the template from a collection
        /// </summary>
        [System.ComponentModel.Browsable(false), System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public AFElementTemplate GetAFElementTemplate(AFCommandActionCollection commands)
        {
            // The default comes from the element criteria's ElementTemplate property. As with
            // categories, the early returns below give null rather than this default.
            AFElementTemplate template = (AFElementTemplate)FindDefault(NameOf<AFElementCriteria>.Property(e => e.ElementTemplate), null, this.ExpandedModeAFIdentity);
            string templateName = string.Empty;
            try
            {
                if (Database == null) return null;
                if (commands == null || commands.Count <= 0)
                    return null;

                templateName = GetActionFromCommand(commands, OSIsoft.AF.UI.Properties.Resources.AS_ElementTemplate);
                if (!String.IsNullOrEmpty(templateName))
                {
                    templateName = AFCommandAction.StripActionMarkers(templateName);
                    // The template object is looked up in the database's ElementTemplates by the
                    // stripped name; only that name reaches the criteria.
                    template = Database.ElementTemplates[templateName];
                }
            }
            finally
            {
                // Uses the string overload, so the name lands in TemplateName in event frame mode
                // and in Template in element mode.
                UpdateElementTemplate(templateName);
            }
            return template;
        }
        /// <summary>
        /// Gets the template from a collection
        /// </summary>
        [System.ComponentModel.Browsable(false), System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public AFElementTemplate GetAFEventFrameTemplate(AFCommandActionCollection commands)
        {
            // Same lookup as GetAFElementTemplate but reading the AS_EventFrameTemplate command
            // and the default from AFBaseEventFrameCriteria. The name still resolves against the
            // database's ElementTemplates collection.
            AFElementTemplate template = (AFElementTemplate)FindDefault(NameOf<AFBaseEventFrameCriteria>.Property(e => e.ElementTemplate), null, this.ExpandedModeAFIdentity);
            string templateName = string.Empty;
            try
            {
                if (Database == null) return null;
                if (commands == null || commands.Count <= 0)
                    return null;

                templateName = GetActionFromCommand(commands, OSIsoft.AF.UI.Properties.Resources.AS_EventFrameTemplate);
                if (!String.IsNullOrEmpty(templateName))
                {
                    templateName = AFCommandAction.StripActionMarkers(templateName);
                    template = Database.ElementTemplates[templateName];
                }
            }
            finally
            {
                // Writes through the same UpdateElementTemplate as the element getter, so the last
                // of the two to run decides the stored template name.
                UpdateElementTemplate(templateName);
            }
            return template;
        }
        #endregion //Command Actions
    }
}
