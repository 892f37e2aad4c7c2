using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using OSIsoft.AF;
using OSIsoft.AF.UnitsOfMeasure;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Data;
using OSIsoft.AF.PI;
using OSIsoft.AF.Diagnostics;
using OSIsoft.AF.EventFrame;
using OSIsoft.AF.Time;
using OSIsoft.AF.Support;
namespace OSIsoft.AF.Analysis
{
/// <summary>
/// Represents an analysis.
/// </summary>
/// <seealso cref="AFValue"/>
/// <seealso cref="AFDatabase"/>
public partial class AFAnalysis : AFObject, IAFTransactable, IAFChangedEvent, IAFSecurable, IAFTargetedObject, IAFNamedObject, IAFObjectDescription, IAFCategories, IComparable<AFAnalysis>, IAFTrace
{
    /// <summary></summary>
    internal override AFObject ImportNodeAdd(AFImportInfo importInfo, AFIdentity identity, string childName, Guid childID, IDictionary nodeValues)
    {
        // An import row without an ID gets a fresh one, so every child created below always has a
        // non-empty ID.
        if (childID == Guid.Empty)
        {
            childID = NewGuid(this, identity);
        }

        switch (identity)
        {
        case AFIdentity.AnalysisRule:
            {
                string analysisRuleName = nodeValues[typeof(AFPlugIn).Name] as string;
                if (!String.IsNullOrEmpty(analysisRuleName))
                {
                    AFPlugIn analysisRulePlugIn = PISystem.AnalysisRulePlugIns[analysisRuleName];
                    if (analysisRulePlugIn == null)
                    {
                        Exception ex = new ArgumentException(
                            AFSupport.FormatString(Properties.Resources.ERR_IMPORT_ANALYSISRULE_NOT_FOUND,
                            analysisRuleName, FriendlyName(true, false)));
                        importInfo.RaiseProgressEvent(this, ex, true);
                        return null;
                    }

                    // Rule plug-ins at compatibility version 2 or lower have pending changes
                    // applied before the rule plug-in is replaced; newer plug-ins skip this step.
                    // The null test repeats the check above and is always true here.
                    if (analysisRulePlugIn != null && analysisRulePlugIn.CompatibilityVersion <= 2)
                    {
                        ApplyChanges();
                    }

                    AnalysisRulePlugIn = analysisRulePlugIn;
                    // Setting the plug-in is what creates the rule object, so the rule's own
                    // settings from the same row are applied only after the assignment. Reversing
                    // the two steps would update the old rule or nothing.
                    AFAnalysisRule vs = this.AnalysisRule;
                    if (vs != null)
                    {
                        vs.ImportNodeUpdate(importInfo, vs.Name, nodeValues); 
                    }
                    return AnalysisRule;
                }

                // A rule row with no plug-in name changes nothing and falls through to return
                // null.
                break;
            }

        case AFIdentity.TimeRule:
            {
                String timeRuleName = nodeValues[typeof(AFPlugIn).Name] as string;
                if (!String.IsNullOrEmpty(timeRuleName))
                {
                    AFPlugIn timeRulePlugIn = PISystem.TimeRulePlugIns[timeRuleName];
                    if (timeRulePlugIn == null)
                    {
                        Exception ex = new ArgumentException(
                            AFSupport.FormatString(Properties.Resources.ERR_IMPORT_TIMERULE_NOT_FOUND,
                            timeRuleName, FriendlyName(true, false)));
                        importInfo.RaiseProgressEvent(this, ex, true);
                        return null;
                    }
                    TimeRulePlugIn = timeRulePlugIn;
                    AFTimeRule vs = this.TimeRule;
                    if (vs != null)
                    { 
                        vs.ImportNodeUpdate(importInfo, vs.Name, nodeValues); 
                    }
                    return TimeRule;
                }
                break;
            }

        case AFIdentity.Case:
            {
                AFCase afcase = null;

                // A missing StartTime or EndTime leaves the case open at that end, from
                // AFTime.MinValue up to AFTime.MaxValue.
                AFTime caseStartTime = AFTime.MinValue;
                AFTime caseEndTime = AFTime.MaxValue;

                String timeString = nodeValues["StartTime"] as string;
                if (timeString != null) 
                { 
                    caseStartTime = importInfo.ReadDateTime(timeString); 
                }
                timeString = nodeValues["EndTime"] as string;
                if (timeString != null) 
                { 
                    caseEndTime = importInfo.ReadDateTime(timeString); 
                }

                AFElementTemplate template = null;
                String templateName = nodeValues[XML_TEMPLATE_COL] as string;
                if (!String.IsNullOrEmpty(templateName))
                {
                    template = Database.ElementTemplates[templateName];
                    // A named template that is not in this database stops the case import with a
                    // reported error. No case is created with a partial definition.
                    if (template == null)
                    {
                        Exception ex = new ArgumentException(
                                            AFSupport.FormatString(Properties.Resources.ERR_IMPORT_CASE_TEMPLATE_NOT_FOUND,
                                            templateName, childName, FriendlyName(true, false)));
                        importInfo.RaiseProgressEvent(this, ex, true);
                        return null;
                    }
                }

                //  AFAnalysis only supports importing AFCases because those are the only
                //  EventFrames that are supported by AFAnalyses. 
                afcase = new AFCase(Database, ID, childID, caseStartTime, caseEndTime, template, this as AFAnalysis, false);
                if (afcase != null)
                {
                    // An empty child name falls back to the name the new case already carries, so
                    // ImportNodeUpdate always receives a name.
                    if (!String.IsNullOrEmpty(childName)) 
                    { 
                        afcase.ImportNodeUpdate(importInfo, childName, nodeValues); 
                    }
                    else 
                    { 
                        afcase.ImportNodeUpdate(importInfo, afcase.Name, nodeValues); 
                    }

                    // PreviousCase links are only restored when unique IDs are preserved, because
                    // otherwise the stored ID would not match the case it named in the source.
                    if (importInfo.PreserveUniqueIDs)
                    {
                        timeString = nodeValues["PreviousCase"] as string;

                        // Assume the same behavior if PreserveUniqueID is set.
                        if (timeString != null)
                        {
                            Guid identifier = Guid.Empty;
                            try 
                            {
                                identifier = System.Xml.XmlConvert.ToGuid(timeString); 
                                if (identifier != Guid.Empty)
                                {
                                    AFCase caseToRelink = AFCase.FindCase(afcase.PISystem, identifier);
                                    // If the earlier case cannot be found yet or lives in another
                                    // database, the link is deferred and recorded with the
                                    // reader's line and position, so it can be resolved once more
                                    // of the import has been read.
                                    if (caseToRelink == null || caseToRelink.Database != afcase.Database)
                                    {
                                        AFDeferredChange deferred = new AFDeferredChange(
                                            new Object[] { afcase, "PreviousCase", identifier },
                                            importInfo.ReaderCurrentLineNumber,
                                            importInfo.ReaderCurrentPosition
                                        );
                                        importInfo.AddDeferredChange(deferred);
                                    }
                                    else
                                    {
                                        afcase.PreviousCase = caseToRelink;
                                    }
                                }
                            }
                            catch (Exception) 
                            {
                                // A PreviousCase value that is present but empty is ignored. A
                                // non-empty value that is not a valid GUID, or that fails to
                                // relink, is rethrown to the caller.
                                if (!String.IsNullOrEmpty(timeString)) { throw; } 
                            }
                        }
                    }

                    // Locking is handed to the deferred mechanism after the case's values and link
                    // have been set.
                    AFEventFrame.ImportDeferLocking(importInfo, afcase, nodeValues); 
                }
                return afcase;
            }

        case AFIdentity.CategoryAnalysis:
            {
                // Category rows carry only a name and an ID, so they are handled as references and
                // not as new children.
                return ImportAddReference(importInfo, identity, childName, childID, null);
            }

        case AFIdentity.AnalysisTemplate:
        case AFIdentity.CategoryAttribute:
        case AFIdentity.CategoryElement:
        case AFIdentity.CategoryReferenceType:
        case AFIdentity.CategoryTable:
        case AFIdentity.ElementTemplate:
        case AFIdentity.EnumerationSet:
        case AFIdentity.ReferenceType:
        case AFIdentity.Table:
        case AFIdentity.NotificationTemplate:
        case AFIdentity.TableConnection:
            {
                // These object kinds belong to the database, so the row is passed up to it.
                // Without a database the row is ignored and null is returned.
                if (Database != null)
                {
                    return Database.ImportNodeAdd(importInfo, identity, 
                        childName, childID, nodeValues);
                }
                break;
            }
        case AFIdentity.UOMDatabase:
        case AFIdentity.UOMClass:
        case AFIdentity.Contact:
        case AFIdentity.NotificationContactTemplate:
        case AFIdentity.SecurityIdentity:
        case AFIdentity.SecurityMapping:
            {
                // These object kinds belong to the server level and are passed up to the PISystem.
                if (this.PISystem != null)
                {
                    return this.PISystem.ImportNodeAdd(importInfo, identity,
                        childName, childID, nodeValues);
                }
                break;
            }
        case AFIdentity.Unknown:
            {
                // Add newly added transient properties to the child element.
                Load();
                if (_extendedProperties == null)
                {
                    _extendedProperties = new AFExtendedProperties(this);
                }
                // Any row whose identity is not recognized is stored as an extended property under
                // its child name and ID.
                AFExtendedProperty newProperty = _extendedProperties.AddInternal(childID, childName, null, true);
                // Don't know how to import a "Property" child element. See if it's one of ours.
                if (newProperty != null)
                {
                    newProperty.ImportNodeUpdate(importInfo, newProperty.Name, nodeValues);
                }
                return newProperty;
            }
        }
        return null;
    }

    /// <summary></summary>
    internal override AFObject ImportAddReference(AFImportInfo importInfo, AFIdentity identity, string refName, Guid refID, AFReferenceType refType)
    {
        try
        {
            switch (identity)
            {
            case AFIdentity.CategoryAnalysis:
                {
                    // Analyses built from a template take their categories from that template, so
                    // category references are ignored for them and null is returned.
                    if (!HasTemplate)
                    {
                        AFCategory category = MyDatabase.AnalysisCategories.FindItemInCollection(refName, refID, false, false);
                        // A missing category is created only when the import allows creation,
                        // allows new categories and supplies a name. Otherwise the reference is
                        // skipped and null is returned.
                        if (category == null && importInfo.AllowCreate && importInfo.CreateCategories && !String.IsNullOrEmpty(refName))
                        {
                            category = MyDatabase.AnalysisCategories.AddInternal(refID, refName);
                        }
                        if (category != null)
                        {
                            Categories.Add(category);
                        }
                        return category; 
                    }
                    return null;
                }
            }
        }
        catch (Exception ex)
        {
            // Recoverable errors are reported through the progress event. If the handler accepts
            // the error, null is returned; otherwise control falls through to the base handling.
            // Other exceptions are rethrown.
            if (AFImportInfo.IsCatchableException(ex))
            {
                if (importInfo.RaiseProgressEvent(this, ex, true)) 
                { 
                    return null; 
                }
            }
            else 
            { 
                throw; 
            }
        }

        return base.ImportAddReference(importInfo, identity, refName, refID, refType);
    }

    /// <summary></summary>
    internal override void ImportRemove(AFImportInfo importInfo, AFObject afobject)
    {
        switch (afobject.Identity)
        {
        case AFIdentity.CategoryAnalysis:
            {
                // Categories on templated analyses come from the template, so only analyses
                // without a template remove them here.
                if (!HasTemplate)
                {
                    Categories.Remove(afobject as AFCategory);
                }
                return;
            }
        case AFIdentity.Case:
            {
                ((AFCase)afobject).Delete();
                return;
            }
        case AFIdentity.AnalysisRule:
            {   // Removing the rule shouldn't cause an exception. 
                // The rule is removed by clearing its plug-in rather than by deleting the object.
                AnalysisRulePlugIn = null;
                return;
            }
        case AFIdentity.TimeRule:
            {   // Removing the rule shouldn't cause an exception. 
                TimeRulePlugIn = null; 
                return;
            }
        }
        base.ImportRemove(importInfo, afobject);
    }

    #region Results

    /// <summary>
    /// Retrieves results from a given analysis.
    /// </summary>
    /// <param name="searchMode">Return only values within the time span using the search mode.</param>
    /// <param name="startTime">A value of type 'System.Object' that represents the start time. Can be 'System.DateTime' or 'OSIsoft.AF.PI.AFTime'.</param>
    /// <param name="endTime">A value of type 'System.Object' that represents the end time. Can be 'System.DateTime' or 'OSIsoft.AF.PI.AFTime'.</param>
    /// <param name="maxCaseDuration">A Double representing the maximum event duration since the starttime. Specify 0.0 indicates unlimited duration.</param>
    /// <param name="attribute">An <see cref="AFAttribute"/> object which specifies to which attribute the results are to be scoped.</param>
    /// <param name="desiredUOM">The desired unit of measure.</param>
    /// <returns>An <see cref="AFValues"/> object.</returns>
    [Obsolete("This Method has been replaced by 'GetResults()' that accepts a 'maxCount' parameter."), Browsable(false)]
    public AFValues GetResults(AFSearchMode searchMode, object startTime, object endTime, double maxCaseDuration, AFAttribute attribute, UOM desiredUOM)
    {
        // maxCaseDuration is not used. The old overload passes Int32.MaxValue as the maximum
        // number of results, so it has no practical limit on count.
        return GetResults(searchMode, startTime, endTime, Int32.MaxValue, attribute, desiredUOM);
    }

    #endregion

    #region Find

    /// <summary>
    ///  Finds analyses that match a search query.
    /// </summary>
    /// <param name="database">The <see cref="AFDatabase">database</see> in which to search.</param>
    /// <param name="query">The search string.</param>
    /// <param name="field">The <see cref="AFSearchField">search field</see> of the query.</param>
    /// <param name="sortField">The <see cref="AFSortField">field</see> by which to sort the results.</param>
    /// <param name="sortOrder">The <see cref="AFSortOrder">order</see> in which to sort the results.</param>
    /// <param name="maxCount">The maximum number of results to retrieve.</param>
    /// <returns>An <see cref="AFNamedCollectionList{AFAnalysis}">AFNamedCollectionList &lt;AFAnalysis&gt;</see> containing the queried analyses.</returns>
    public static AFNamedCollectionList<AFAnalysis> FindAnalyses(
        AFDatabase database,
        string query,
        AFSearchField field,
        AFSortField sortField,
        AFSortOrder sortOrder,
        int maxCount)
    {
        int totalCount;
        // The total count is not requested from the server, and the discarded out value is not
        // meaningful.
        return FindAnalysesImpl(database, query, field, sortField, sortOrder, 0, maxCount, false, out totalCount);
    }

    /// <summary>
    ///  Finds analyses that match a search query.
    /// </summary>
    /// <param name="database">The <see cref="AFDatabase">database</see> in which to search.</param>
    /// <param name="query">The search string.</param>
    /// <param name="field">The <see cref="AFSearchField">search field</see> of the query.</param>
    /// <param name="sortField">The <see cref="AFSortField">field</see> by which to sort the results.</param>
    /// <param name="sortOrder">The <see cref="AFSortOrder">order</see> in which to sort the results.</param>
    /// <param name="startIndex">The first zero-based index to retrieve.</param>
    /// <param name="maxCount">The maximum number of results to retrieve.</param>
    /// <param name="totalCount">[out] The total number of possible results.</param>
    /// <returns>An <see cref="AFNamedCollectionList{AFAnalysis}">AFNamedCollectionList &lt;AFAnalysis&gt;</see> containing the queried analyses.</returns>
    public static AFNamedCollectionList<AFAnalysis> FindAnalyses(
        AFDatabase database,
        string query,
        AFSearchField field,
        AFSortField sortField,
        AFSortOrder sortOrder,
        int startIndex,
        int maxCount,
        out int totalCount)
    {
        return FindAnalysesImpl(database, query, field, sortField, sortOrder, startIndex, maxCount, true, out totalCount);
    }

    private static AFNamedCollectionList<AFAnalysis> FindAnalysesImpl(
        AFDatabase database,
        string query,
        AFSearchField field,
        AFSortField sortField,
        AFSortOrder sortOrder,
        int startIndex,
        int maxCount,
        bool returnTotalCount,
        out int totalCount)
    {
        AFObject.CheckNullOrDeleted("database", database);
        // maxCount must be at least 1. A value of 0 or less fails here before any server call is
        // made.
        if (maxCount <= 0)
        {
            throw new ArgumentOutOfRangeException("maxCount", maxCount, Properties.Resources.ERR_MUST_BE_GREATER_THAN_ZERO);
        }

        Service.dcAnalysisHeader[] headers;
        using (AFSerialProxy proxy = database.GetProxy(false))
        {
            // The proxy is disposed as soon as the headers have arrived. The collection built
            // afterward is based only on the returned headers.
            headers = proxy.FindAnalyses(database, query, field, startIndex, sortField, sortOrder, maxCount, returnTotalCount, out totalCount);
        }
        return new AFNamedCollectionList<AFAnalysis>(AFIdentity.Analysis, AFCollectionType.AnalysisByDatabase, database, headers);
    }

    /// <summary>
    ///  Finds analyses for a given target.
    /// </summary>
    /// <param name="target">The <see cref="IAFTargetedObject">target</see> object.</param>
    /// <param name="sortField">The <see cref="AFSortField">field</see> by which to sort the results.</param>
    /// <param name="sortOrder">The <see cref="AFSortOrder">order</see> in which to sort the results.</param>
    /// <param name="maxCount">The maximum number of results to retrieve.</param>
    /// <returns>An <see cref="AFNamedCollectionList{AFAnalysis}">AFNamedCollectionList &lt;AFAnalysis&gt;</see> containing the queried analyses.</returns>
    [Obsolete("This method has been replaced by the 'AFAnalysisSearch' class using the 'Target' filter."), Browsable(false)]
    public static AFNamedCollectionList<AFAnalysis> FindAnalyses(
        AFObject target,
        AFSortField sortField,
        AFSortOrder sortOrder,
        int maxCount)
    {
        int totalCount;
        return FindAnalysesImpl(target, sortField, sortOrder, 0, maxCount, false, out totalCount);
    }

    /// <summary>
    /// Finds analyses for a given target.
    /// </summary>
    /// <param name="target">The <see cref="IAFTargetedObject">target</see> object.</param>
    /// <param name="sortField">The <see cref="AFSortField">field</see> by which to sort the results.</param>
    /// <param name="sortOrder">The <see cref="AFSortOrder">order</see> in which to sort the results.</param>
    /// <param name="startIndex">The first zero-based index to retrieve.</param>
    /// <param name="maxCount">The maximum number of results to retrieve.</param>
    /// <param name="totalCount">[out] The total number of possible results.</param>
    /// <returns>An <see cref="AFNamedCollectionList{AFAnalysis}">AFNamedCollectionList &lt;AFAnalysis&gt;</see> containing the queried analyses.</returns>
    [Obsolete("This method has been replaced by the 'AFAnalysisSearch' class using the 'Target' filter."), Browsable(false)]
    public static AFNamedCollectionList<AFAnalysis> FindAnalyses(
        AFObject target,
        AFSortField sortField,
        AFSortOrder sortOrder,
        int startIndex,
        int maxCount,
        out int totalCount)
    {
        return FindAnalysesImpl(target, sortField, sortOrder, startIndex, maxCount, true, out totalCount);
    }

    private static AFNamedCollectionList<AFAnalysis> FindAnalysesImpl(
        AFObject target,
        AFSortField sortField,
        AFSortOrder sortOrder,
        int startIndex,
        int maxCount,
        bool returnTotalCount,
        out int totalCount)
    {
        AFObject.CheckNullOrDeleted("target", target);
        if (maxCount <= 0)
        {
            throw new ArgumentOutOfRangeException("maxCount", maxCount, Properties.Resources.ERR_MUST_BE_GREATER_THAN_ZERO);
        }

        //  Fetch the analysis headers from the server
        Service.dcAnalysisHeader[] headers;
        using (AFSerialProxy proxy = target.GetProxy(false))
        {
            headers = proxy.FindAnalysesByTarget(target, startIndex, sortField, sortOrder, maxCount, returnTotalCount, out totalCount);
        }

        // Insert the new analysis headers into the element's cache if the object is an element
        OSIsoft.AF.Asset.AFElement element = target as OSIsoft.AF.Asset.AFElement;
        // For an element target, the fetched headers are also written into that element's analysis
        // cache, so later reads of the element can reuse them without another server call.
        if (element != null)
        {
            element.LoadAnalyses(true, headers);
        }

        return new AFNamedCollectionList<AFAnalysis>(AFIdentity.Analysis, AFCollectionType.AnalysisByDatabase, target, headers);
    }

    /// <summary>
    ///  Finds analyses that match the given filtering parameters.
    /// </summary>
    /// <param name="database">The <see cref="AFDatabase">database</see> in which to search.</param>
    /// <param name="nameFilter">A filter represented by a string and wildcards that describes the "AFAnalysis" part of the analysis name.</param>
    /// <param name="descriptionFilter">A filter represented by a string and wildcards that describes the analysis description.</param>
    /// <param name="groupID">The analysis group ID.</param>
    /// <param name="category">The <see cref="AFCategory">category</see> assigned to the analysis.</param>
    /// <param name="template">The <see cref="AFAnalysisTemplate">template</see> from which the analysis was instantiated.</param>
    /// <param name="target">The <see cref="OSIsoft.AF.Asset.AFElement">element</see> to which this analysis is bound.</param>
    /// <param name="status">The <see cref="AFStatus">status</see> of the analysis.</param>
    /// <param name="sortField">The <see cref="AFSortField">field</see> by which to sort the results.</param>
    /// <param name="sortOrder">The <see cref="AFSortOrder">order</see> in which to sort the results.</param>
    /// <param name="startIndex">The first zero-based index to retrieve.</param>
    /// <param name="maxCount">The maximum number of results to retrieve.</param>
    /// <returns>An <see cref="AFNamedCollectionList{AFAnalysis}">AFNamedCollectionList &lt;AFAnalysis&gt;</see> containing the queried analyses.</returns>
    [Obsolete("This method has been replaced by the 'AFAnalysisSearch' class using the 'Name', 'Description', 'GroupID', 'Category', 'Template', 'Target', and 'Status' filters."), Browsable(false)]
    public static AFNamedCollectionList<AFAnalysis> FindAnalyses(
        AFDatabase database,
        string nameFilter,
        string descriptionFilter,
        short? groupID,
        AFCategory category,
        AFAnalysisTemplate template,
        OSIsoft.AF.Asset.AFElement target,
        AFStatus status,
        AFSortField sortField,
        AFSortOrder sortOrder,
        int startIndex,
        int maxCount)
    {
        AFObject.CheckNullOrDeleted("database", database);
        if (maxCount <= 0)
        {
            throw new ArgumentOutOfRangeException("maxCount", maxCount, Properties.Resources.ERR_MUST_BE_GREATER_THAN_ZERO);
        }

        // category, template and target may be null here. When they are not null, each must belong
        // to the same database being searched.
        AFObject.VerifyDatabaseParameter("category", database, category, false);
        AFObject.VerifyDatabaseParameter("template", database, template, false);
        AFObject.VerifyDatabaseParameter("target", database, target, false);

        // Make sure that the ElementTemplates are loaded
        database.ElementTemplates.LoadIfNeeded();

        Service.dcAnalysisHeader[] headers;
        using (AFSerialProxy proxy = database.GetProxy(false))
        {
            int totalCount;
            // A null filter object is sent to the server as Guid.Empty. The total count is never
            // requested, so this overload has no totalCount output.
            headers = proxy.AdvancedFindAnalyses(database, nameFilter, descriptionFilter,
                groupID, target == null ? Guid.Empty : target.ID,
                category == null ? Guid.Empty : category.ID,
                template == null ? Guid.Empty : template.ID, status,
                startIndex, sortField, sortOrder, maxCount, false, out totalCount);
        }
        return new AFNamedCollectionList<AFAnalysis>(AFIdentity.Analysis, AFCollectionType.AnalysisByDatabase, database, headers);
    }

    /// <summary>
    /// Finds analyses that match the given group ID.
    /// </summary>
    /// <param name="system">The <see cref="PISystem">AF server</see> in which to search.</param>
    /// <param name="groupID">The analysis group ID.</param>
    /// <param name="sortField">The <see cref="AFSortField">field</see> by which to sort the results.</param>
    /// <param name="sortOrder">The <see cref="AFSortOrder">order</see> in which to sort the results.</param>
    /// <param name="maxCount">The maximum number of results to retrieve.</param>
    /// <returns>An <see cref="AFNamedCollectionList{AFAnalysis}">AFNamedCollectionList &lt;AFAnalysis&gt;</see> containing the queried analyses.</returns>
    [Obsolete("This method has been replaced by the 'AFAnalysisSearch' class using the 'GroupID' filter."), Browsable(false)]
    public static AFNamedCollectionList<AFAnalysis> FindAnalysesByGroupID(
        PISystem system,
        short groupID,
        AFSortField sortField,
        AFSortOrder sortOrder,
        int maxCount)
    {
        // The search root is checked in each public overload because the shared method
        // dereferences it without checking.
        AFObject.CheckNullOrDeleted("system", system);
        int totalCount;
        return FindAnalysesByGroupIDImpl(system, groupID, sortField, sortOrder, 0, maxCount, false, out totalCount);
    }

    /// <summary>
    /// Finds analyses that match the given group ID.
    /// </summary>
    /// <param name="database">The <see cref="AFDatabase">database</see> in which to search.</param>
    /// <param name="groupID">The analysis group ID.</param>
    /// <param name="sortField">The <see cref="AFSortField">field</see> by which to sort the results.</param>
    /// <param name="sortOrder">The <see cref="AFSortOrder">order</see> in which to sort the results.</param>
    /// <param name="maxCount">The maximum number of results to retrieve.</param>
    /// <returns>An <see cref="AFNamedCollectionList{AFAnalysis}">AFNamedCollectionList &lt;AFAnalysis&gt;</see> containing the queried analyses.</returns>
    [Obsolete("This method has been replaced by the 'AFAnalysisSearch' class using the 'GroupID' filter."), Browsable(false)]
    public static AFNamedCollectionList<AFAnalysis> FindAnalysesByGroupID(
        AFDatabase database,
        short groupID,
        AFSortField sortField,
        AFSortOrder sortOrder,
        int maxCount)
    {
        AFObject.CheckNullOrDeleted("database", database);
        int totalCount;
        return FindAnalysesByGroupIDImpl(database, groupID, sortField, sortOrder, 0, maxCount, false, out totalCount);
    }

    /// <summary>
    /// Finds analyses that match the given group ID.
    /// </summary>
    /// <param name="system">The <see cref="PISystem">AF server</see> in which to search.</param>
    /// <param name="groupID">The analysis group ID.</param>
    /// <param name="sortField">The <see cref="AFSortField">field</see> by which to sort the results.</param>
    /// <param name="sortOrder">The <see cref="AFSortOrder">order</see> in which to sort the results.</param>
    /// <param name="startIndex">The first zero-based index to retrieve.</param>
    /// <param name="maxCount">The maximum number of results to retrieve.</param>
    /// <param name="totalCount">[out] The total number of possible results.</param>
    /// <returns>An <see cref="AFNamedCollectionList{AFAnalysis}">AFNamedCollectionList &lt;AFAnalysis&gt;</see> containing the queried analyses.</returns>
    [Obsolete("This method has been replaced by the 'AFAnalysisSearch' class using the 'GroupID' filter."), Browsable(false)]
    public static AFNamedCollectionList<AFAnalysis> FindAnalysesByGroupID(
        PISystem system,
        short groupID,
        AFSortField sortField,
        AFSortOrder sortOrder,
        int startIndex,
        int maxCount,
        out int totalCount)
    {
        AFObject.CheckNullOrDeleted("system", system);
        return FindAnalysesByGroupIDImpl(system, groupID, sortField, sortOrder, startIndex, maxCount, true, out totalCount);
    }

    /// <summary>
    /// Finds analyses that match the given group ID.
    /// </summary>
    /// <param name="database">The <see cref="AFDatabase">database</see> in which to search.</param>
    /// <param name="groupID">The analysis group ID.</param>
    /// <param name="sortField">The <see cref="AFSortField">field</see> by which to sort the results.</param>
    /// <param name="sortOrder">The <see cref="AFSortOrder">order</see> in which to sort the results.</param>
    /// <param name="startIndex">The first zero-based index to retrieve.</param>
    /// <param name="maxCount">The maximum number of results to retrieve.</param>
    /// <param name="totalCount">[out] The total number of possible results.</param>
    /// <returns>An <see cref="AFNamedCollectionList{AFAnalysis}">AFNamedCollectionList &lt;AFAnalysis&gt;</see> containing the queried analyses.</returns>
    [Obsolete("This method has been replaced by the 'AFAnalysisSearch' class using the 'GroupID' filter."), Browsable(false)]
    public static AFNamedCollectionList<AFAnalysis> FindAnalysesByGroupID(
        AFDatabase database,
        short groupID,
        AFSortField sortField,
        AFSortOrder sortOrder,
        int startIndex,
        int maxCount,
        out int totalCount)
    {
        AFObject.CheckNullOrDeleted("database", database);
        return FindAnalysesByGroupIDImpl(database, groupID, sortField, sortOrder, startIndex, maxCount, true, out totalCount);
    }

    private static AFNamedCollectionList<AFAnalysis> FindAnalysesByGroupIDImpl(
        AFObject searchRoot,
        short groupID,
        AFSortField sortField,
        AFSortOrder sortOrder,
        int startIndex,
        int maxCount,
        bool returnTotalCount,
        out int totalCount)
    {
        // groupID may be 0 or greater. Negative values are rejected before the server is checked
        // for support.
        if (groupID < 0)
        {
            throw new ArgumentOutOfRangeException("groupID", groupID, Properties.Resources.ERR_MUST_BE_GREATER_THAN_EQUAL_ZERO);
        }
        if (maxCount <= 0)
        {
            throw new ArgumentOutOfRangeException("maxCount", maxCount, Properties.Resources.ERR_MUST_BE_GREATER_THAN_ZERO);
        }
        // The server check is made before any proxy is opened, so a server that cannot search by
        // group ID is rejected early.
        CheckSupportsGroupID(searchRoot.PISystem);

        // Fetch the analysis headers from the server.
        Service.dcAnalysisHeader[] headers;
        using (AFSerialProxy proxy = searchRoot.GetProxy(false))
        {
            headers = proxy.FindAnalysesByGroupID(searchRoot, groupID, startIndex, sortField, sortOrder, maxCount, returnTotalCount, out totalCount);
        }
        return new AFNamedCollectionList<AFAnalysis>(AFIdentity.Analysis, AFCollectionType.AnalysisByDatabase, searchRoot, headers);
    }

    /// <summary>
    /// Finds analyses that match the given template query.
    /// </summary>
    /// <param name="database">The <see cref="AFDatabase">database</see> in which to search.</param>
    /// <param name="template">The template in which to search. If null, returns analyses not associated with a template..</param>
    /// <param name="sortField">The <see cref="AFSortField">field</see> by which to sort the results.</param>
    /// <param name="sortOrder">The <see cref="AFSortOrder">order</see> in which to sort the results.</param>
    /// <param name="startIndex">The first zero-based index to retrieve.</param>
    /// <param name="maxCount">The maximum number of results to retrieve.</param>
    /// <returns>An <see cref="AFNamedCollectionList{AFAnalysis}">AFNamedCollectionList &lt;AFAnalysis&gt;</see> containing the queried analyses.</returns>
    [Obsolete("This method has been replaced by the 'AFAnalysisSearch' class using the 'Template' filter."), Browsable(false)]
    public static AFNamedCollectionList<AFAnalysis> FindAnalysesByTemplate(
        AFDatabase database,
        AFAnalysisTemplate template,
        AFSortField sortField,
        AFSortOrder sortOrder,
        int startIndex,
        int maxCount)
    {
        int totalCount;
        return FindAnalysesByTemplateImpl(database, template, sortField, sortOrder, startIndex, maxCount, false, out totalCount);
    }

    /// <summary>
    /// Finds analyses that match the given template query.
    /// </summary>
    /// <param name="database">The <see cref="AFDatabase">database</see> in which to search.</param>
    /// <param name="template">The template in which to search. If null, returns analyses not associated with a template.</param>
    /// <param name="sortField">The <see cref="AFSortField">field</see> by which to sort the results.</param>
    /// <param name="sortOrder">The <see cref="AFSortOrder">order</see> in which to sort the results.</param>
    /// <param name="startIndex">The first zero-based index to retrieve.</param>
    /// <param name="maxCount">The maximum number of results to retrieve.</param>
    /// <param name="totalCount">[out] The total number of possible results.</param>
    /// <returns>An <see cref="AFNamedCollectionList{AFAnalysis}">AFNamedCollectionList &lt;AFAnalysis&gt;</see> containing the queried analyses.</returns>
    [Obsolete("This method has been replaced by the 'AFAnalysisSearch' class using the 'Template' filter."), Browsable(false)]
    public static AFNamedCollectionList<AFAnalysis> FindAnalysesByTemplate(
        AFDatabase database,
        AFAnalysisTemplate template,
        AFSortField sortField,
        AFSortOrder sortOrder,
        int startIndex,
        int maxCount,
        out int totalCount)
    {
        return FindAnalysesByTemplateImpl(database, template, sortField, sortOrder, startIndex, maxCount, true, out totalCount);
    }

    private static AFNamedCollectionList<AFAnalysis> FindAnalysesByTemplateImpl(
        AFDatabase database,
        AFAnalysisTemplate template,
        AFSortField sortField,
        AFSortOrder sortOrder,
        int startIndex,
        int maxCount,
        bool returnTotalCount,
        out int totalCount)
    {
        AFObject.CheckNullOrDeleted("database", database);
        if (maxCount <= 0)
        {
            throw new ArgumentOutOfRangeException("maxCount", maxCount, Properties.Resources.ERR_MUST_BE_GREATER_THAN_ZERO);
        }

        // A null template is allowed and searches for analyses that have no template.
        AFObject.VerifyDatabaseParameter<AFObject>("template", database, template, false);

        // Fetch the analysis headers from the server.
        Service.dcAnalysisHeader[] headers;
        using (AFSerialProxy proxy = database.GetProxy(false))
        {
            headers = proxy.FindAnalysesByTemplate(database, template, startIndex, sortField, sortOrder, maxCount, returnTotalCount, out totalCount);
        }

        // For the context use the template or if it's null then the database.
        AFObject context = template != null ? (AFObject)template : database;

        // The returned list is tied to the template when one is given, and to the database
        // otherwise.
        return new AFNamedCollectionList<AFAnalysis>(AFIdentity.Analysis, AFCollectionType.AnalysisByDatabase, context, headers);
    }

    #endregion //Find
}
}
