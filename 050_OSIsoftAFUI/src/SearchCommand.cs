/*
 * Lists the advanced search commands in alphabetical order with implicit values, so AllDescendants
 * is 0 and ValueSearch is 66. Adding a member in its alphabetical place shifts the number of every
 * member after it. That shift matters wherever a value is stored or compared as an int rather than
 * by name.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using OSIsoft.AF;
using OSIsoft.AF.Asset;
using OSIsoft.AF.EventFrame;
using OSIsoft.AF.Time;
using OSIsoft.AF.UI.Search;

namespace OSIsoft.AF.UI
{
    /// <summary>
    /// The commands of the advanced search text; each has a resource "AS_" + name (long form) and "AS_SN_" + name (short form).
    /// </summary>
    public enum SearchCommand
    {
        /// <summary>
        /// As the member with value 0, this is also what an uninitialised SearchCommand field
        /// holds.
        /// </summary>
        AllDescendants,
        AnalysisNameFilter,
        Annotated,
        AttributeTemplate,
        AttributeValueQuery,
        AttributeValueSearch,
        CanBeAcknowledged,
        CreationDate,
        Database,
        Descriptor,
        Destination,
        DisplayDigits,
        DurationQuery,
        ElementCategory,
        ElementSearchRoot,
        ElementTemplate,
        ElementType,
        EndTime,
        EngineeringUnits,
        EventFrameSearchMode,
        EventFrameSearchRoot,
        EventFrameTemplate,
        Forward,
        IncludeDescriptionInSearch,
        InProgress,
        IsAcknowledged,
        IsAnnotated,
        IsGood,
        MaximumQueryCount,
        ModifyDate,
        Name,
        NameFilter,
        PIPointAttributeSearch,
        PIPointSearch,
        PIServer,
        PointClass,
        PointSource,
        PointType,
        Questionable,
        ReferencedElementNameFilter,
        Remove,
        Search,
        SearchByAttributes,
        SearchByCategory,
        SearchByReferenceType,
        SearchByTemplate,
        SearchField,
        SearchFullHierarchy,
        SearchIdentity,
        SearchMode,
        SearchRoot,
        SearchType,
        Severity,
        SortField,
        SortOrder,
        Source,
        StartingIndex,
        StartTime,
        /// <summary>
        /// The member names double as identifiers, so this one spells the same as the String type
        /// but is just another command.
        /// </summary>
        String,
        Substituted,
        TagMask,
        Time,
        TimeStamp,
        TotalCount,
        Value,
        ValueQuery,
        ValueSearch,
    }
}
