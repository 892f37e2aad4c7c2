namespace OSIsoft.AF.Search
{
    /// <summary>
    /// The fields that a search can return for each match. The names are the keywords of a field
    /// list, matched case-insensitively; the values travel to the server in field tokens.
    /// </summary>
    public enum AFObjectField
    {
        /// <summary>
        /// No field.
        /// </summary>
        None = 0,
        /// <summary>
        /// The name of the analysis.
        /// </summary>
        Analysis,
        /// <summary>
        /// The unique identifier of the analysis.
        /// </summary>
        AnalysisID,
        /// <summary>
        /// The object's categories.
        /// </summary>
        Categories,
        /// <summary>
        /// The configuration string.
        /// </summary>
        ConfigString,
        /// <summary>
        /// The name of the contact.
        /// </summary>
        Contact,
        /// <summary>
        /// The unique identifier of the contact.
        /// </summary>
        ContactID,
        /// <summary>
        /// The creation date.
        /// </summary>
        CreationDate,
        /// <summary>
        /// The object's description.
        /// </summary>
        Description,
        /// <summary>
        /// The name of the destination object.
        /// </summary>
        Destination,
        /// <summary>
        /// The unique identifier of the destination object.
        /// </summary>
        DestinationID,
        /// <summary>
        /// The number of display digits.
        /// </summary>
        DisplayDigits,
        /// <summary>
        /// The duration.
        /// </summary>
        Duration,
        /// <summary>
        /// The name of the primary referenced element.
        /// </summary>
        Element,
        /// <summary>
        /// The unique identifier of the primary referenced element.
        /// </summary>
        ElementID,
        /// <summary>
        /// The end time.
        /// </summary>
        EndTime,
        /// <summary>
        /// The object's unique identifier.
        /// </summary>
        ID,
        /// <summary>
        /// Whether the object is acknowledged.
        /// </summary>
        IsAcknowledged,
        /// <summary>
        /// Whether the object is annotated.
        /// </summary>
        IsAnnotated,
        /// <summary>
        /// Whether the object is internal.
        /// </summary>
        IsInternal,
        /// <summary>
        /// Whether the value is entered manually.
        /// </summary>
        IsManualDataEntry,
        /// <summary>
        /// The last modify date.
        /// </summary>
        ModifyDate,
        /// <summary>
        /// The object's name.
        /// </summary>
        Name,
        /// <summary>
        /// The owner's name.
        /// </summary>
        OwnerName,
        /// <summary>
        /// The name of the parent object.
        /// </summary>
        Parent,
        /// <summary>
        /// The unique identifier of the parent object.
        /// </summary>
        ParentID,
        /// <summary>
        /// The name of the plug-in.
        /// </summary>
        PlugIn,
        /// <summary>
        /// The unique identifier of the plug-in.
        /// </summary>
        PlugInID,
        /// <summary>
        /// The object's security as a string.
        /// </summary>
        SecurityString,
        /// <summary>
        /// The object's security token.
        /// </summary>
        SecurityToken,
        /// <summary>
        /// The severity.
        /// </summary>
        Severity,
        /// <summary>
        /// The name of the source object.
        /// </summary>
        Source,
        /// <summary>
        /// The unique identifier of the source object.
        /// </summary>
        SourceID,
        /// <summary>
        /// The start time.
        /// </summary>
        StartTime,
        /// <summary>
        /// The status.
        /// </summary>
        Status,
        /// <summary>
        /// The name of the target object.
        /// </summary>
        Target,
        /// <summary>
        /// The unique identifier of the target object.
        /// </summary>
        TargetID,
        /// <summary>
        /// The name of the object's template.
        /// </summary>
        Template,
        /// <summary>
        /// The unique identifier of the object's template.
        /// </summary>
        TemplateID,
        /// <summary>
        /// The attribute trait.
        /// </summary>
        Trait,
        /// <summary>
        /// The object's type.
        /// </summary>
        Type,
        /// <summary>
        /// The name of the unit of measure.
        /// </summary>
        UOM,
        /// <summary>
        /// The abbreviation of the unit of measure.
        /// </summary>
        UOMAbbr,
        /// <summary>
        /// The unique identifier of the unit of measure.
        /// </summary>
        UOMID,
        /// <summary>
        /// An attribute value, given as "Value:path".
        /// </summary>
        Value
    }
}
