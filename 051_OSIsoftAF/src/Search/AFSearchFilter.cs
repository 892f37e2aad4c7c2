namespace OSIsoft.AF.Search
{
    /// <summary>
    /// The filters that a search query token can use. The names are the query keywords, matched
    /// case-insensitively; the values travel to the server in search tokens.
    /// </summary>
    public enum AFSearchFilter
    {
        /// <summary>
        /// No filter; an empty token.
        /// </summary>
        None = 0,
        /// <summary>
        /// Includes attributes defined by every template in the hierarchy.
        /// </summary>
        AllAttributeTemplates,
        /// <summary>
        /// Searches all descendants of the root instead of its children only.
        /// </summary>
        AllDescendants,
        /// <summary>
        /// Matches an analysis.
        /// </summary>
        Analysis,
        /// <summary>
        /// Matches an analysis name.
        /// </summary>
        AnalysisName,
        /// <summary>
        /// Matches whether the object can be acknowledged.
        /// </summary>
        CanBeAcknowledged,
        /// <summary>
        /// Matches a category of the object.
        /// </summary>
        Category,
        /// <summary>
        /// Matches a category name of the object.
        /// </summary>
        CategoryName,
        /// <summary>
        /// Matches a notification contact.
        /// </summary>
        Contact,
        /// <summary>
        /// Matches a notification contact name.
        /// </summary>
        ContactName,
        /// <summary>
        /// Matches the creation date.
        /// </summary>
        CreationDate,
        /// <summary>
        /// Matches the object's description.
        /// </summary>
        Description,
        /// <summary>
        /// Matches the destination object.
        /// </summary>
        Destination,
        /// <summary>
        /// Matches the duration.
        /// </summary>
        Duration,
        /// <summary>
        /// Matches an element.
        /// </summary>
        Element,
        /// <summary>
        /// Matches an element name.
        /// </summary>
        ElementName,
        /// <summary>
        /// Matches the template of a referenced element.
        /// </summary>
        ElementReferenceTemplate,
        /// <summary>
        /// Matches the element template.
        /// </summary>
        ElementTemplate,
        /// <summary>
        /// Matches the end time.
        /// </summary>
        End,
        /// <summary>
        /// Matches the enumeration set of a value.
        /// </summary>
        EnumeratedSet,
        /// <summary>
        /// Matches an event frame.
        /// </summary>
        EventFrame,
        /// <summary>
        /// Matches the group identifier.
        /// </summary>
        GroupID,
        /// <summary>
        /// Matches the object's unique identifier.
        /// </summary>
        ID,
        /// <summary>
        /// Matches objects that are still in progress.
        /// </summary>
        InProgress,
        /// <summary>
        /// Matches whether the object is acknowledged.
        /// </summary>
        IsAcknowledged,
        /// <summary>
        /// Matches whether the object is annotated.
        /// </summary>
        IsAnnotated,
        /// <summary>
        /// Matches whether the object is internal.
        /// </summary>
        IsInternal,
        /// <summary>
        /// Matches the modify date.
        /// </summary>
        ModifyDate,
        /// <summary>
        /// Matches the object's name.
        /// </summary>
        Name,
        /// <summary>
        /// The field the results are sorted by (the same filter as <see cref="SortField"/>).
        /// </summary>
        NameSorting = SortField,
        /// <summary>
        /// The order of the sorting (the same filter as <see cref="SortOrder"/>).
        /// </summary>
        NameSortingOrder = SortOrder,
        /// <summary>
        /// Sets the fields returned for each match.
        /// </summary>
        ObjectFields = Name + 3,
        /// <summary>
        /// Returns only the objects that need client-side evaluation.
        /// </summary>
        ObjectsNeedingEvaluation,
        /// <summary>
        /// Matches the owner's name.
        /// </summary>
        OwnerName,
        /// <summary>
        /// Matches the parent object.
        /// </summary>
        Parent,
        /// <summary>
        /// Matches a plug-in.
        /// </summary>
        PlugIn,
        /// <summary>
        /// Matches a plug-in name.
        /// </summary>
        PlugInName,
        /// <summary>
        /// Matches a reference type.
        /// </summary>
        ReferenceType,
        /// <summary>
        /// Sets the root object of the search.
        /// </summary>
        Root,
        /// <summary>
        /// Includes objects that exist only in the sandbox.
        /// </summary>
        Sandbox,
        /// <summary>
        /// Matches the severity.
        /// </summary>
        Severity,
        /// <summary>
        /// Sets the field the results are sorted on.
        /// </summary>
        SortField,
        /// <summary>
        /// Sets the order of the sorted results.
        /// </summary>
        SortOrder,
        /// <summary>
        /// Matches the source object.
        /// </summary>
        Source,
        /// <summary>
        /// Matches the start time.
        /// </summary>
        Start,
        /// <summary>
        /// Matches the status.
        /// </summary>
        Status,
        /// <summary>
        /// Matches the target object.
        /// </summary>
        Target,
        /// <summary>
        /// Matches the name of the target object.
        /// </summary>
        TargetName,
        /// <summary>
        /// Matches the object's template.
        /// </summary>
        Template,
        /// <summary>
        /// Matches the name of the object's template.
        /// </summary>
        TemplateName,
        /// <summary>
        /// Sets the start of the time context used to evaluate values.
        /// </summary>
        TimeContext,
        /// <summary>
        /// Sets the end of the time context used to evaluate values.
        /// </summary>
        TimeContextEnd,
        /// <summary>
        /// Matches the object's type.
        /// </summary>
        Type,
        /// <summary>
        /// Matches the unit-of-measure class of a value.
        /// </summary>
        UnitClass,
        /// <summary>
        /// Matches an attribute value.
        /// </summary>
        Value,
        // Names the UI (050) tells apart that this library has no counterpart for (new values, never aliases; the library ignores them).
        ElementCategory = 55,
        ResourceType = 56,
        TemplateIsTransfer = 57,
        // Names the analytics UI (053, 054) uses: new values the library ignores, and synonyms.
        Disabled = 58,
        UserToken = 59,
        Wildcard = 60,
        Invalid = None,
        IsSandbox = Sandbox,
        IsEnabled = Status,
    }
}
