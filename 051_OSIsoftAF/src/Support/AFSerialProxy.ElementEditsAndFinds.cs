using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.ServiceModel;
using System.Security.Principal;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Diagnostics;
using OSIsoft.AF.Properties;
using OSIsoft.AF.Search;
using OSIsoft.AF.Service;
using OSIsoft.AF.Time;
using OSIsoft.AF.UnitsOfMeasure;

namespace OSIsoft.AF.Support
{
    /// <summary>
    /// Sends change-data to the AFServer.
    /// </summary>
    internal partial class AFSerialProxy : AFProxy, IDisposable
    {
        #region Element Calls

        /// <summary>
        /// Creates a start-of-changes version.
        /// </summary>
        /// <param name="changes">Copy of element to create (version).</param>
        /// <param name="versionID">A unique identifier that identifies the version.</param>
        /// <param name="effectiveDate">The Effective date for the version.</param>
        /// <param name="comment">A user-supplied description of the version.</param>
        /// <param name="modifyDate">The element's last change date on the server.</param>
        /// <returns>OSIDC element-copy object.</returns>
        internal dcElement CreateVersionElement(
            dcElement changes, Guid versionID, AFTime effectiveDate, string comment, out DateTime modifyDate)
        {
            // This call stops early on servers without versioning, before anything is traced or
            // sent.
            CheckVersionSupported();

            if (AFETWTrace.IsServerEnabled)
                AFETWTrace.WriteObject(changes, NonTranslatable.ETW_CREATEVERSION_ELEMENT, versionID, effectiveDate, comment);

            dcElement retVal = null;
            dcServerError err = null;

            // Call may run the lambda more than once. CheckServerError receives firstAttempt, so
            // the handling of a server error can depend on whether this is a retry.
            Call("CreateVersionElement", (firstAttempt) =>
            {
                retVal = ServerProxy.CreateVersionElement(out err, 210000090, changes, versionID, effectiveDate.UtcTime, comment);

                PISystem.CheckServerError(err, firstAttempt);
            });

            // The modify date is read from the server error object after the call. On a retry, err
            // holds whatever the last attempt returned.
            modifyDate = SetModifyDate(err);

            if (AFETWTrace.IsServerEnabled)
                AFETWTrace.WriteObject(retVal, NonTranslatable.ETW_CREATEVERSION_ELEMENT_RETURN);

            return retVal;
        }

        /// <summary>
        /// Applies element changes to the server.
        /// </summary>
        /// <param name="changes">Array of changes.</param>
        /// <param name="deletedIdentities">Array of identities of changes to be deleted.</param>
        /// <param name="securityIds">Array of security IDs (SID) of the AFServer objects.</param>
        /// <param name="modifyDate">The element's last change date on the server.</param>
        /// <returns>Array of access rights.</returns>
        [SuppressMessage("Microsoft.Performance", "CA1819:PropertiesShouldNotReturnArrays", Justification = "The AF SDK is very perf sensitive")]
        internal int[] ApplyChangesElement(dcElement[] changes, dcObjectIdentity[] deletedIdentities, out long[] securityIds, out DateTime modifyDate)
        {
            if (AFETWTrace.IsServerEnabled)
                AFETWTrace.WriteObjectArrays(changes, deletedIdentities, NonTranslatable.ETW_APPLYCHANGES_ELEMENT);

            dcServerError err = null;
            // The machine name is captured once before Call, so every retry sends the same value.
            string machineName = Environment.MachineName;
            int[] dcRights = null;

            Call("ApplyChangesElement", (firstAttempt) =>
            {
                dcRights = ServerProxy.ApplyChangesElement(out err, 210000090, changes, deletedIdentities, machineName);

                PISystem.CheckServerError(err, firstAttempt);
            });
            // Security IDs and the modify date both come from the err of the final attempt. These
            // lines must stay after Call so they read the outcome that was kept.
            securityIds = SetSecurityIds(err);
            modifyDate = SetModifyDate(err);

            if (AFETWTrace.IsServerEnabled)
                AFETWTrace.WriteSecurityRightsArray(dcRights, securityIds, NonTranslatable.ETW_APPLYCHANGES_ELEMENT_RETURN);

            return dcRights;
        }

        /// <summary>
        /// Checks-in element changes to the server.
        /// </summary>
        /// <param name="changes">Array of changes.</param>
        /// <param name="deletedIdentities">Array of identities of changes to be deleted.</param>
        /// <param name="updatedUOM">A flag signifying if the UOM table was updated.</param>
        /// <param name="securityIds">Array of security IDs (SID) of the AFServer objects</param>
        /// <param name="modifyDate">The element's last change date on the server.</param>
        /// <returns>Array of access rights.</returns>
        [SuppressMessage("Microsoft.Performance", "CA1819:PropertiesShouldNotReturnArrays", Justification = "The AF SDK is very perf sensitive")]
        internal int[] CheckInElement(dcElement[] changes, dcObjectIdentity[] deletedIdentities, out bool updatedUOM, out long[] securityIds, out DateTime modifyDate)
        {
            if (AFETWTrace.IsServerEnabled)
                AFETWTrace.WriteObjectArrays(changes, deletedIdentities, NonTranslatable.ETW_CHECKIN_ELEMENT);

            dcServerError err = null;
            string machineName = Environment.MachineName;
            int[] dcRights = null;
            bool retUpdatedUOM = false;

            Call("CheckInElement", (firstAttempt) =>
            {
                dcRights = ServerProxy.CheckInElement(out retUpdatedUOM, out err, 210000090, changes, deletedIdentities, machineName);

                PISystem.CheckServerError(err, firstAttempt);
            });
            // The out parameter cannot be assigned inside the lambda, so the value goes through a
            // local and is copied after Call returns.
            updatedUOM = retUpdatedUOM;
            securityIds = SetSecurityIds(err);
            modifyDate = SetModifyDate(err);

            if (AFETWTrace.IsServerEnabled)
                AFETWTrace.WriteSecurityRightsArray(dcRights, securityIds, NonTranslatable.ETW_CHECKIN_ELEMENT_RETURN, updatedUOM);

            return dcRights;
        }

        /// <summary>
        /// Deletes element from the server.
        /// </summary>
        /// <param name="deletedIdentities">Identity of element to be deleted.</param>
        internal void DeleteElements(Guid[] deletedIdentities)
        {
            // Only element GUIDs are sent, with no names, to keep the identity lookup on the
            // server cheap. An empty array produces a check-in with no deletions.
            dcObjectIdentity[] objIdentity = new dcObjectIdentity[deletedIdentities.Length];

            //For highest perf we use GUID identities
            for (int i = 0; i < deletedIdentities.Length; i++)
            {
                objIdentity[i] = new dcObjectIdentity(dcTopObjects.Element, deletedIdentities[i]);
            }

            if (AFETWTrace.IsServerEnabled)
                AFETWTrace.WriteObjectArrays(null, objIdentity, NonTranslatable.ETW_CHECKIN_ELEMENT);

            dcServerError err = null;
            string machineName = Environment.MachineName;
            int[] dcRights = null;
            bool retUpdatedUOM = false;

            // Deletion reuses the check-in call with no changes and only deleted identities. The
            // returned rights, the UOM flag and the security IDs are used only for tracing.
            Call("CheckInElement", (firstAttempt) =>
            {
                dcRights = ServerProxy.CheckInElement(out retUpdatedUOM, out err, 210000090, null, objIdentity, machineName);

                PISystem.CheckServerError(err, firstAttempt);
            });
            long[] securityIds = SetSecurityIds(err);

            if (AFETWTrace.IsServerEnabled)
            {
                AFETWTrace.WriteSecurityRightsArray(dcRights, securityIds, NonTranslatable.ETW_CHECKIN_ELEMENT_RETURN);
            }
        }

        /// <summary>
        /// Gets an element header list from the server.
        /// </summary>
        /// <param name="findType">Collection type argument.</param>
        /// <param name="parent">Owner of the collection to return.</param>
        /// <param name="filter">Filtering object.</param>
        /// <param name="queryDate">The query date to query with.</param>
        /// <param name="sinceDate">EARLIEST since date to check for collection modifications.  Only
        /// used with collections that support change checking.</param>
        /// <param name="startName">Starting name to query from (for alphabetical paging).</param>
        /// <param name="startIndex">Starting index to query from.</param>
        /// <param name="sortField">Field to sort by.</param>
        /// <param name="sortOrder">Order to sort by.</param>
        /// <param name="maxCount">Maximum number of elements returned.</param>
        /// <param name="returnTotalCount">Indicates whether the server should find the number of elements matching the query filters.</param>
        /// <param name="fullUpdate">Is it full collection.</param>
        /// <param name="lastUpdateTime">When did the server's collection last change.</param>
        /// <param name="totalCount">Total number of matching elements irrespective of the <paramref name="maxCount" />.</param>
        /// <returns>Element headers array that statisfies the request.</returns>
        [SuppressMessage("Microsoft.Design", "CA1021:AvoidOutParameters", Justification = "This is necessary to reduce perf impact")]
        [SuppressMessage("Microsoft.Performance", "CA1819:PropertiesShouldNotReturnArrays", Justification = "The AF SDK is very perf sensitive")]
        internal dcElementHeader[] GetElementList(dcElementCollections findType, AFObject parent, AFObject filter, AFTime queryDate, DateTime sinceDate, string startName, int startIndex, AFSortField sortField, AFSortOrder sortOrder, int maxCount, bool returnTotalCount, out bool fullUpdate, out DateTime lastUpdateTime, out int totalCount)
        {
            dcObjectIdentity parentIdentity = new dcObjectIdentity(parent);
            dcObjectIdentity filterIdentity = null;
            // A null filter is passed as a null identity. The parent identity is always built, so
            // the parent must not be null.
            if (filter != null)
                filterIdentity = new dcObjectIdentity(filter);

            return GetElementList(findType, parentIdentity, filterIdentity, queryDate, sinceDate, startName, startIndex, sortField, sortOrder, maxCount, returnTotalCount, out fullUpdate, out lastUpdateTime, out totalCount);
        }

        /// <summary>
        /// Gets an element header list from the server.
        /// </summary>
        /// <param name="findType">Collection type argument.</param>
        /// <param name="parentIdentity">Owner of the collection to return.</param>
        /// <param name="filterIdentity">Filtering object.</param>
        /// <param name="queryDate">The query date to query with.</param>
        /// <param name="sinceDate">EARLIEST since date to check for collection modifications.  Only
        /// used with collections that support change checking.</param>
        /// <param name="startName">Starting name to query from (for alphabetical paging).</param>
        /// <param name="startIndex">Starting index to query from.</param>
        /// <param name="sortField">Field to sort by.</param>
        /// <param name="sortOrder">Order to sort by.</param>
        /// <param name="maxCount">Maximum number of elements returned for one query.</param>
        /// <param name="returnTotalCount">Indicates whether the server should find the number of elements matching the query filters.</param>
        /// <param name="fullUpdate">Is it full collection.</param>
        /// <param name="lastUpdateTime">When did the server's collection last change.</param>
        /// <param name="totalCount">Total number of matching elements irrespective of the <paramref name="maxCount" />.</param>
        /// <returns>Element headers array that statisfies the request.</returns>
        [SuppressMessage("Microsoft.Design", "CA1021:AvoidOutParameters", Justification = "This is necessary to reduce perf impact")]
        [SuppressMessage("Microsoft.Performance", "CA1819:PropertiesShouldNotReturnArrays", Justification = "The AF SDK is very perf sensitive")]
        internal dcElementHeader[] GetElementList(dcElementCollections findType, dcObjectIdentity parentIdentity, dcObjectIdentity filterIdentity, AFTime queryDate, DateTime sinceDate, string startName, int startIndex, AFSortField sortField, AFSortOrder sortOrder, int maxCount, bool returnTotalCount, out bool fullUpdate, out DateTime lastUpdateTime, out int totalCount)
        {
            dcQueryOptions queryOptions = new dcQueryOptions(startName, startIndex, sortField, sortOrder, maxCount, returnTotalCount);

            if (AFETWTrace.IsServerEnabled)
                AFETWTrace.Write(NonTranslatable.ETW_GETELEMENTLIST, findType, queryDate, sinceDate, queryOptions, AFETWTrace.Format(parentIdentity), AFETWTrace.Format(filterIdentity));

            dcServerError err = null;
            dcElementHeader[] retVal = null;
            bool retFullUpdate = false;
            DateTime retLastUpdateTime = DateTime.MinValue;

            Call("GetElementList", (firstAttempt) =>
            {
                // The collection type enum is narrowed to a byte for the wire. Filter and parent
                // are passed in that order, which is the reverse of this method's parameter order.
                retVal = ServerProxy.GetElementList(out retFullUpdate, out retLastUpdateTime, out err, 210000090, (byte)findType, filterIdentity, parentIdentity, 2, queryDate.UtcTime, sinceDate, queryOptions);

                PISystem.CheckServerError(err, firstAttempt);
            });

            fullUpdate = retFullUpdate;
            lastUpdateTime = retLastUpdateTime;

            // When tracing is on, the traced variant both computes the total count and logs the
            // result. Otherwise only the count is computed. Either way totalCount is set from the
            // same err and retVal.
            if (AFETWTrace.IsServerEnabled)
                totalCount = WriteSetTotalCount(err, retVal, NonTranslatable.ETW_GETELEMENTLIST_RETURN, fullUpdate, lastUpdateTime);
            else
                totalCount = SetTotalCount(err, retVal, 2200000);

            return retVal;
        }

        /// <summary>
        /// Gets an AFElement page from server
        /// </summary>
        /// <param name="pageSize">Page size</param>
        /// <param name="parent">Parent element</param>
        /// <param name="queryDate">Query date</param>
        /// <param name="id">ID for starting point</param>
        /// <param name="name">Name for starting point</param>
        /// <param name="page">Page containing the element</param>
        /// <returns>Headers of elements</returns>
        [SuppressMessage("Microsoft.Performance", "CA1819:PropertiesShouldNotReturnArrays", Justification = "The AF SDK is very perf sensitive")]
        internal dcElementHeader[] GetElementPage(int pageSize, AFObject parent, AFTime queryDate, Guid id, string name, out int page)
        {
            // Paging never asks the server for a total count, and no total is returned to the
            // caller.
            const bool returnTotalCount = false;
            dcObjectIdentity parentIdentity = new dcObjectIdentity(parent);

            if (AFETWTrace.IsServerEnabled)
                AFETWTrace.Write(NonTranslatable.ETW_GETELEMENTPAGE, pageSize, queryDate, id, name, returnTotalCount, AFETWTrace.Format(parentIdentity));

            dcElementHeader[] retVal = null;
            int retPage = 0;

            Call("GetElementPage", (firstAttempt) =>
            {
                // err is local to the lambda because nothing after the call reads it. Only the
                // returned page number is copied out.
                dcServerError err;
                retVal = ServerProxy.GetElementPage(out retPage, out err, 210000090, pageSize, parentIdentity, queryDate.UtcTime, id, name, returnTotalCount);
                PISystem.CheckServerError(err, firstAttempt);
            });

            page = retPage;

            if (AFETWTrace.IsServerEnabled)
                AFETWTrace.WriteObjectArray(retVal, NonTranslatable.ETW_GETELEMENTPAGE_RETURN, page);

            return retVal;
        }

        /// <summary>
        /// Finds AFElement objects using string-pattern matching against a search field
        /// </summary>
        /// <param name="database">An AFDatabase containing the elements to find</param>
        /// <param name="searchRoot">An AFElement where the searching occurs recursively from 
        /// (if null, searching begins from the database)</param>
        /// <param name="modelsOnly">Indicates whether the search is only from element templates, rather than all elements or elements, or all elements</param>
        /// <param name="query">Query string with pattern matching support</param>
        /// <param name="field">The indicator for the field to be searched with the string pattern</param>
        /// <param name="recursive">Indicates whether the search is recursive</param>
        /// <param name="startIndex">The zero-based index position to start the query</param>
        /// <param name="sortField">The field by which it should be sorted</param>
        /// <param name="sortOrder">The order in which the results should be sorted, one of the AFSortOrder values</param>
        /// <param name="maxCount">Specify the maximum number of elements returned</param>
        /// <param name="returnTotalCount">Indicates whether the server should find the number of attributes matching the query filters</param>
        /// <param name="totalCount">Total number of matching elements irrespective of the <paramref name="maxCount" /></param>
        /// <returns>Headers of elements found</returns>
        [SuppressMessage("Microsoft.Performance", "CA1819:PropertiesShouldNotReturnArrays", Justification = "The AF SDK is very perf sensitive")]
        internal dcElementHeader[] FindElements(AFDatabase database, AFObject searchRoot, bool modelsOnly, string query, AFSearchField field, bool recursive, int startIndex, AFSortField sortField, AFSortOrder sortOrder, int maxCount, bool returnTotalCount, out int totalCount)
        {
            dcObjectIdentity rootIdentity;
            AFTime queryDate;
            // With no search root, the search starts at the database and uses the database's query
            // date. With a root, the version-aware query date of that root is used.
            if (searchRoot != null)
            {
                rootIdentity = new dcObjectIdentity(searchRoot);
                queryDate = AFVersion.GetQueryDate(searchRoot);
            }
            else
            {
                rootIdentity = new dcObjectIdentity(database);
                queryDate = database.QueryDate;
            }
            int searchField = (int)field;
            // modelsOnly limits the search to the model element class. Otherwise every element
            // class is searched.
            dcElementClass elementClass = (modelsOnly) ? dcElementClass.Model : dcElementClass.All;
            dcQueryOptions queryOptions = new dcQueryOptions(startIndex, sortField, sortOrder, maxCount, returnTotalCount);

            if (AFETWTrace.IsServerEnabled)
                AFETWTrace.Write(NonTranslatable.ETW_FINDELEMENTS, elementClass, queryDate, query, field, recursive, queryOptions, AFETWTrace.Format(rootIdentity));

            dcServerError err = null;
            dcElementHeader[] retVal = null;

            Call("FindElements", (firstAttempt) =>
            {
                retVal = ServerProxy.FindElements(out err, 210000090, rootIdentity, recursive, (byte)elementClass, queryDate.UtcTime, query, searchField, queryOptions);

                PISystem.CheckServerError(err, firstAttempt);
            });

            if (AFETWTrace.IsServerEnabled)
                totalCount = WriteSetTotalCount(err, retVal, NonTranslatable.ETW_FINDELEMENTS_RETURN);
            else
                totalCount = SetTotalCount(err, retVal, 2200000);

            return retVal;
        }

        /// <summary>
        /// Finds elements matching search criteria.
        /// </summary>
        /// <param name="database">An AFDatabase containing the element to obtain a count</param>
        /// <param name="searchRoot">An AFElement whose child elements will be counted</param>
        /// <param name="nameFilter">The string for the name of elements to be found (accepts wildcards)</param>
        /// <param name="descFilter">The description of the elements to be found (accepts wildcards)</param>
        /// <param name="categoryID">The ID of the category that the elements to be found shoud be assigned to</param>
        /// <param name="templateID">The element template that the elements to be found should derive from</param>
        /// <param name="elemType">The element type of the elements to be found</param>
        /// <param name="recursive">Indicates whether the search should be recursive</param>
        /// <param name="startIndex">The zero-based index position to start the query</param>
        /// <param name="sortField">The field by which it should be sorted</param>
        /// <param name="sortOrder">The order in which the results should be sorted, one of the AFSortOrder values</param>
        /// <param name="maxCount">Specify the maximum number of elements returned</param>
        /// <param name="returnTotalCount">Indicates whether the server should find the number of attributes matching the query filters</param>
        /// <param name="totalCount">Total number of matching elements irrespective of the <paramref name="maxCount" /></param>
        /// <returns>Headers of elements found</returns>
        [SuppressMessage("Microsoft.Performance", "CA1819:PropertiesShouldNotReturnArrays", Justification = "The AF SDK is very perf sensitive")]
        internal dcElementHeader[] AdvancedFindElements(AFDatabase database, AFElement searchRoot, string nameFilter, string descFilter, Guid categoryID, Guid templateID, AFElementType elemType, bool recursive, int startIndex, AFSortField sortField, AFSortOrder sortOrder, int maxCount, bool returnTotalCount, out int totalCount)
        {
            // On servers below this compatibility number, a search that sets only the description
            // filter is sent as a plain text search on the Description field, since that is the
            // one description-only case the older call can answer. Any other mix of filters falls
            // through to the checks below.
            if (ServerCompatibilityNumber < 2700000)
            {
                //The old API can only effectively by descFilter.
                if (AFSearch.IsEmptyStringPattern(descFilter) == false && AFSearch.IsEmptyStringPattern(nameFilter) && categoryID == Guid.Empty && templateID == Guid.Empty && elemType == AFElementType.Any)
                {
                    return FindElements(database, searchRoot, false, descFilter, AFSearchField.Description, recursive, startIndex, sortField, sortOrder, maxCount, returnTotalCount, out totalCount);
                }
            }

            dcObjectIdentity rootIdentity;
            AFTime queryDate;
            if (searchRoot != null)
            {
                rootIdentity = new dcObjectIdentity(searchRoot);
                // This path takes the query date straight from the root element. FindElements
                // instead goes through AFVersion for its root.
                queryDate = searchRoot.QueryDate;
            }
            else
            {
                rootIdentity = new dcObjectIdentity(database);
                queryDate = database.QueryDate;
            }
            dcQueryOptions queryOptions = new dcQueryOptions(startIndex, sortField, sortOrder, maxCount, returnTotalCount);

            if (AFETWTrace.IsServerEnabled)
                AFETWTrace.Write(NonTranslatable.ETW_ADVANCEDFINDELEMENTS, queryDate, nameFilter, descFilter, categoryID, templateID, elemType, recursive, queryOptions, AFETWTrace.Format(rootIdentity));

            dcServerError err = null;
            dcElementHeader[] retVal = null;

            // Older servers have no description parameter on this call, so a non-empty description
            // filter is rejected here rather than silently ignored. This applies when the
            // description is combined with other filters, because the description-only case
            // already returned above.
            if (ServerCompatibilityNumber < 2700000)
            {
                //Check the clear cases where the server would do something meaningless
                if (!AFSearch.IsEmptyStringPattern(descFilter))
                {
                    throw new NotSupportedException(AFSupport.FormatString(Resources.ERR_FILTER_BY_DESC_NOT_SUPPORTED, PISystem.ServerVersion, PISystem));
                }

                Call("AdvancedFindElements", (firstAttempt) =>
                {
                       retVal = ServerProxy.AdvancedFindElements(out err, 210000090, rootIdentity, recursive, (int)elemType, 2, queryDate.UtcTime, nameFilter, categoryID, templateID, queryOptions);

                       PISystem.CheckServerError(err, firstAttempt);
                });
            }
            else
            {
                // The newer call carries the description filter as an extra trailing argument;
                // otherwise its arguments match the older call.
                Call("AdvancedFindElements", (firstAttempt) =>
                {
                      retVal = ServerProxy.AdvancedFindElements2(out err, 210000090, rootIdentity, recursive, (int)elemType, 2, queryDate.UtcTime, nameFilter, categoryID, templateID, queryOptions, descFilter);

                      PISystem.CheckServerError(err, firstAttempt);
                });
            }

            if (AFETWTrace.IsServerEnabled)
                totalCount = WriteSetTotalCount(err, retVal, NonTranslatable.ETW_ADVANCEDFINDELEMENTS_RETURN);
            else
                totalCount = SetTotalCount(err, retVal, 2200000);

            return retVal;
        }

        /// <summary>
        /// Finds elements matching search criteria.
        /// </summary>
        /// <param name="database">An AFDatabase containing the element to obtain a count</param>
        /// <param name="searchRoot">An AFElement whose child elements will be counted</param>
        /// <param name="nameFilter">The string for the name of elements to be found (accepts wildcards)</param>
        /// <param name="descFilter">The description of the elements to be found (accepts wildcards)</param>
        /// <param name="elemCategoryID">The ID of the category that the elements to be found shoud be assigned to</param>
        /// <param name="recursive">Indicates whether the search should be recursive</param>
        /// <param name="valueQuery">The attribute criteria for the returned elements</param>
        /// <param name="startIndex">The zero-based index position to start the query</param>
        /// <param name="sortField">The field by which it should be sorted</param>
        /// <param name="sortOrder">The order in which the results should be sorted, one of the AFSortOrder values</param>
        /// <param name="maxCount">Specify the maximum number of elements returned</param>
        /// <param name="returnTotalCount">Indicates whether the server should find the number of attributes matching the query filters</param>
        /// <param name="totalCount">Total number of matching elements irrespective of the <paramref name="maxCount" /></param>
        /// <param name="drValueQuery">Optional parameter to receive the converted array of value queries representing baseAttribute to value map if search root element was a data reference.</param>
        /// <returns>Headers of elements found</returns>
        [SuppressMessage("Microsoft.Performance", "CA1819:PropertiesShouldNotReturnArrays", Justification = "The AF SDK is very perf sensitive")]
        internal dcElementHeader[] FindElementsByAttributeValue(AFDatabase database, AFElement searchRoot, string nameFilter, string descFilter, Guid elemCategoryID, bool recursive, AFAttributeValueQuery[] valueQuery, int startIndex, AFSortField sortField, AFSortOrder sortOrder, int maxCount, bool returnTotalCount, out int totalCount, out List<AFAttributeValueQuery> drValueQuery)
        {
            // Passing true makes an unsupported server fail here, before any identity or query
            // conversion is done.
            ProxyManager.CheckFeatureSupported(PISystemFeatures.FindElementsByAttribute, true);

            dcObjectIdentity rootIdentity;
            AFTime queryDate;
            if (searchRoot != null)
            {
                rootIdentity = new dcObjectIdentity(searchRoot);
                queryDate = searchRoot.QueryDate;
            }
            else
            {
                rootIdentity = new dcObjectIdentity(database);
                queryDate = database.QueryDate;
            }

            Guid templateID;
            dcAttributeValueQuery[] dcValueQuery;
            // The conversion fills templateID, drValueQuery and dcValueQuery, and reports whether
            // default values should be searched. When dcValueQuery is empty, the search becomes an
            // advanced find using the template ID, on both old and new servers.
            bool searchDefaultValue = AFValue.ConvertToDCAttributeValueQuery(PISystem, valueQuery, (Type)null, out templateID, out drValueQuery, out dcValueQuery);
            dcQueryOptions queryOptions = new dcQueryOptions(startIndex, sortField, sortOrder, maxCount, returnTotalCount);

            if (AFETWTrace.IsServerEnabled)
            {
                AFETWTraceBuffer buffer = new AFETWTraceBuffer();

                // The trace matches the request sent below. Value-query searches log the caller's
                // queries, the data-reference queries and the converted queries. Plain searches
                // log in the advanced-find format.
                if (dcValueQuery.Length > 0)
                {
                    buffer.AppendLine(NonTranslatable.ETW_FINDELEMENTS_BYATTRIBUTEVALUE, queryDate, nameFilter, descFilter, elemCategoryID, recursive, searchDefaultValue, queryOptions, AFETWTrace.Format(rootIdentity));
                    buffer.Indent();
                    AFETWTrace.AddArray(buffer, valueQuery, NonTranslatable.ETW_VALUEQUERY);
                    if (drValueQuery != null)
                    {
                        AFETWTrace.AddArray(buffer, drValueQuery.ToArray(), NonTranslatable.ETW_DRVALUEQUERY);
                    }
                    AFETWTrace.AddObjectArray(buffer, dcValueQuery, true, NonTranslatable.ETW_dcATTRIBUTEVALUEQUERY);
                }
                else
                {
                    AFETWTrace.Write(NonTranslatable.ETW_ADVANCEDFINDELEMENTS,
                    queryDate, nameFilter, descFilter, elemCategoryID, templateID, AFElementType.Any, recursive, queryOptions, AFETWTrace.Format(rootIdentity));
                }

                // The buffer is flushed on both branches. On the advanced-find branch it holds
                // nothing, because that branch writes its trace directly.
                buffer.Flush();
            }

            dcServerError err = null;
            dcElementHeader[] retVal = null;
            if (ServerCompatibilityNumber < 2700000)
            {

                // Older servers take neither a description nor a category filter on the
                // attribute-value call. Both are rejected rather than dropped, so the caller never
                // receives unfiltered results.
                if (dcValueQuery.Length > 0)
                {
                    if (AFSearch.IsEmptyStringPattern(descFilter) == false)
                    {
                        throw new NotSupportedException(AFSupport.FormatString(Resources.ERR_FILTER_BY_DESC_NOT_SUPPORTED, PISystem.ServerVersion, PISystem));
                    }

                    if (elemCategoryID != Guid.Empty)
                    {
                        throw new NotSupportedException(AFSupport.FormatString(Resources.ERR_FILTER_BY_CATEGORY_NOT_SUPPORTED, PISystem.ServerVersion, PISystem));
                    }

                    Call("FindElementsByAttributeValue", (firstAttempt) =>
                    {
                          retVal = ServerProxy.FindElementsByAttributeValue(out err, 210000090, rootIdentity, recursive, queryDate.UtcTime, nameFilter, dcValueQuery, queryOptions, searchDefaultValue);

                          PISystem.CheckServerError(err, firstAttempt);
                    });
                }
                else
                {
                    // Without value queries, this goes through the advanced element search. It
                    // passes the category and the template ID taken from the value-query
                    // conversion, and uses -1 in place of a specific element type.
                    if (AFSearch.IsEmptyStringPattern(descFilter) == false)
                    {
                        throw new NotSupportedException(AFSupport.FormatString(Resources.ERR_FILTER_BY_DESC_NOT_SUPPORTED, PISystem.ServerVersion, PISystem));
                    }

                    Call("AdvancedFindElements", (firstAttempt) =>
                    {
                          retVal = ServerProxy.AdvancedFindElements(out err, 210000090, rootIdentity, recursive, -1, 2, queryDate.UtcTime, nameFilter, elemCategoryID, templateID, queryOptions);

                          PISystem.CheckServerError(err, firstAttempt);
                    });
                }
            }
            else
            {
                if (dcValueQuery.Length > 0)
                {
                    Call("FindElementsByAttributeValue", (firstAttempt) =>
                    {
                          retVal = ServerProxy.FindElementsByAttributeValue2(out err, 210000090, rootIdentity, recursive, queryDate.UtcTime, nameFilter, dcValueQuery, queryOptions, searchDefaultValue, descFilter, elemCategoryID);

                          PISystem.CheckServerError(err, firstAttempt);
                    });
                }
                else
                {
                    Call("AdvancedFindElements", (firstAttempt) =>
                    {
                          retVal = ServerProxy.AdvancedFindElements2(out err, 210000090, rootIdentity, recursive, -1, 2, queryDate.UtcTime, nameFilter, elemCategoryID, templateID, queryOptions, descFilter);

                          PISystem.CheckServerError(err, firstAttempt);
                    });
                }
            }

            if (AFETWTrace.IsServerEnabled)
                totalCount = WriteSetTotalCount(err, retVal, NonTranslatable.ETW_FINDELEMENTS_BYATTRIBUTEVALUE_RETURN);
            else
                totalCount = SetTotalCount(err, retVal, 2200000);

            return retVal;
        }
        #endregion
        #region Values & Collection

        /// <summary>
        /// Gets an element attribute objects's value.
        /// </summary>
        /// <param name="objectIds">Object ids of the attribute to get the value.</param>
        /// <param name="identity">Identity of the parent object of the attribute.</param>
        /// <param name="queryDate">The query date to query with.</param>
        /// <param name="useSandbox">Whether to use the sandbox.</param>
        /// <param name="userIdentity">The user's identity to query as.</param>
        /// <returns>Value object for specified attribute.</returns>
        [SuppressMessage("Microsoft.Performance", "CA1819:PropertiesShouldNotReturnArrays", Justification = "The AF SDK is very perf sensitive")]
        internal dcValue[] GetAttributeValues(
            AFIdentity identity, IList<AFAttributeValueQueryID> objectIds, AFTime queryDate, bool useSandbox, WindowsIdentity userIdentity)
        {
            // The caller's IDs are converted once, before Call, so every retry sends the same
            // array.
            dcAttributeValueQueryID[] queryIds = AFValue.ConvertToDCAttributeValueQueryIds(objectIds);

            string upn;
            string userSid;
            string[] groups;
            // The user's UPN, SID and groups are sent with the request so the server can evaluate
            // access as that user and not as the connection's identity.
            GetSecurityIdentityInfo(userIdentity, out upn, out userSid, out groups);

            if (AFETWTrace.IsServerEnabled)
                AFETWTrace.WriteObjectArray(queryIds, NonTranslatable.ETW_GETATTRIBUTEVALUES, queryDate, identity, useSandbox);

            dcServerError err = null;
            dcValue[] retVal = null;

            Call("GetAttributeValues", (firstAttempt) =>
            {
                // Here the query date goes through its DateTime conversion, while the other calls
                // in this class pass UtcTime.
                retVal = ServerProxy.GetAttributeValues(out err, 210000090, (byte)AFSerialize.AFIdentityToDCIdentity(identity), queryIds, (DateTime)queryDate, useSandbox, upn, userSid, groups);

                PISystem.CheckServerError(err, firstAttempt);
            });

            if (AFETWTrace.IsServerEnabled)
                AFETWTrace.WriteObjectArray(retVal, NonTranslatable.ETW_GETATTRIBUTEVALUES_RETURN);

            return retVal;
        }

        #endregion

        #region Element and Attribute Template Methods

        /// <summary>
        /// Gets an element template from the server.
        /// </summary>
        /// <param name="id">ID of template to get.</param>
        /// <param name="name">Name of template to get.</param>
        /// <param name="checkOut">Whether to check it out.</param>
        /// <param name="alreadyCheckedOut">Whether to mark already checked out.</param>
        /// <returns>Element template object.</returns>
        /// <remarks>Returns null if template does not exist.</remarks>
        internal dcElementTemplate GetElementTemplate(Guid id, string name, bool checkOut, out bool alreadyCheckedOut)
        {
            dcObjectIdentity objIdentity = new dcObjectIdentity(dcTopObjects.ElementTemplate, id, name);
            string machineName = Environment.MachineName;

            if (AFETWTrace.IsServerEnabled)
                AFETWTrace.Write(NonTranslatable.ETW_GETELEMENTTEMPLATE, checkOut, AFETWTrace.Format(objIdentity));

            dcServerError err = null;
            dcElementTemplate retVal = null;

            Call("GetElementTemplate", (firstAttempt) =>
            {
                retVal = ServerProxy.GetElementTemplate(out err, 210000090, objIdentity, checkOut, machineName);

                PISystem.CheckServerError(err, firstAttempt);
            });

            if (AFETWTrace.IsServerEnabled)
                AFETWTrace.WriteObject(retVal, NonTranslatable.ETW_GETELEMENTTEMPLATE_RETURN);

            // The checked-out flag is read from the server error object, so it is set even when
            // the template itself came back empty.
            alreadyCheckedOut = PISystem.CheckAlreadyCheckedOut(err);

            // A template is returned only when it has a non-empty ID. A null result, a missing
            // header or an empty ID all mean the template does not exist, so the caller gets null
            // instead of an empty shell.
            return (retVal != null && retVal.Header != null && retVal.Header.ID != Guid.Empty) ? retVal : null;
        }

        /// <summary>
        /// Gets two or more element template header information from the server.
        /// </summary>
        /// <param name="ids">Array of IDs to get headers of.</param>
        /// <returns>Array of element template headers.</returns>
        [SuppressMessage("Microsoft.Performance", "CA1819:PropertiesShouldNotReturnArrays", Justification = "The AF SDK is very perf sensitive")]
        internal dcElementTemplateHeader[] GetElementTemplateHeaders(Guid[] ids)
        {
            if (AFETWTrace.IsServerEnabled)
                AFETWTrace.WriteGuidArray(ids, NonTranslatable.ETW_GETELEMENTTEMPLATEHEADERS);

            // Each ID becomes an identity of the element-template type with no name. The result
            // array is filled in the same order as the IDs.
            dcObjectIdentity[] objIdentity = new dcObjectIdentity[ids.Length];
            for (int i = 0; i < ids.Length; i++)
            {
                objIdentity[i] = new dcObjectIdentity(dcTopObjects.ElementTemplate, ids[i]);
            }

            dcElementTemplateHeader[] retVal = null;

            Call("GetElementTemplateHeaders", (firstAttempt) =>
            {
                dcServerError err;
                retVal = ServerProxy.GetElementTemplateHeaders(out err, 210000090, objIdentity);

                PISystem.CheckServerError(err, firstAttempt);
            });

            if (AFETWTrace.IsServerEnabled)
                AFETWTrace.WriteObjectArray(retVal, NonTranslatable.ETW_GETELEMENTTEMPLATEHEADERS_RETURN);

            return retVal;
        }

        #endregion
    }
}
