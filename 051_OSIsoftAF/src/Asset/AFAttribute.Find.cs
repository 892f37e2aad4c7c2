/*
 * Searches the server for attributes by the properties of their owners (elements, event frames or
 * transfers) and of the attributes themselves. Each public method first runs the shared argument
 * checks in CheckFindParameters and maps a null category or template to Guid.Empty. It then sends
 * one request through a proxy taken from the database and disposed right after, and wraps the
 * returned attribute IDs in an AFAttributeList bound to the same database. The event frame and
 * transfer searches also resolve their start and end times together with the database's QueryDate
 * and send them as UTC.
 */
using System;
using OSIsoft.AF.EventFrame;
using OSIsoft.AF.Service;
using OSIsoft.AF.Support;
using OSIsoft.AF.Time;

namespace OSIsoft.AF.Asset
{
    /// <summary>
    /// Finding the attributes of elements, event frames and transfers on the server by the
    /// properties of their owners and of the attributes themselves.
    /// </summary>
    public sealed partial class AFAttribute
    {
        /// <summary>
        /// Finds the attributes of the elements below searchRoot (of the database when null) that
        /// match the element and attribute filters. Null filters and categories match everything.
        /// </summary>
        public static AFAttributeList FindElementAttributes(AFDatabase database, AFElement searchRoot,
            string elementNameFilter, string elementDescriptionFilter, AFCategory elementCategory, AFElementTemplate elementTemplate, AFElementType elementType,
            string attributeNameFilter, string attributeDescriptionFilter, AFCategory attributeCategory, TypeCode attributeType,
            bool searchFullHierarchy, AFSortField sortField, AFSortOrder sortOrder, int maxCount)
        {
            // Runs before database.GetProxy is reached, so a null or deleted database or a
            // maxCount of 0 or less fails without any server call.
            CheckFindParameters(database, maxCount, searchRoot, elementCategory, elementTemplate, attributeCategory);

            dcAttributeID[] headers;
            using (AFSerialProxy proxy = database.GetProxy(false))
            {
                // The start index is fixed at 0 and the out count is discarded, so this search
                // always returns at most maxCount attributes from the start of the server's
                // result.
                headers = proxy.FindElementAttributes(database, searchRoot, elementNameFilter, elementDescriptionFilter,
                    elementCategory?.ID ?? Guid.Empty, elementTemplate?.ID ?? Guid.Empty, elementType,
                    attributeNameFilter, attributeDescriptionFilter, attributeCategory?.ID ?? Guid.Empty, attributeType,
                    searchFullHierarchy, 0, sortField, sortOrder, maxCount, false, out int _);
            }
            // Only attribute IDs come back from the server; the list is built from those headers
            // and the same database the search ran in.
            return new AFAttributeList(database, headers);
        }

        /// <summary>
        /// Finds the attributes of the event frames in the time window (read as the search mode
        /// says) below searchRoot that match the event frame and attribute filters.
        /// </summary>
        public static AFAttributeList FindEventFrameAttributes(AFDatabase database, AFSearchMode searchMode, object startTime, object endTime,
            AFEventFrame searchRoot, string eventFrameNameFilter, string eventFrameDescriptionFilter, string referencedElementNameFilter,
            AFCategory eventFrameCategory, AFElementTemplate eventFrameTemplate, AFDurationQuery[] durationQueries,
            string attributeNameFilter, string attributeDescriptionFilter, AFCategory attributeCategory, TypeCode attributeType,
            bool searchFullHierarchy, AFSortField sortField, AFSortOrder sortOrder, int startIndex, int maxCount)
        {
            // searchRoot here is an event frame, and it goes through the same database check as an
            // element root does in the element search.
            CheckFindParameters(database, maxCount, searchRoot, eventFrameCategory, eventFrameTemplate, attributeCategory);

            dcAttributeID[] headers;
            using (AFSerialProxy proxy = database.GetProxy(false))
            {
                // Unlike the element search, the caller's startIndex is passed on, so results can
                // be paged with startIndex and maxCount.
                headers = proxy.FindEventFrameAttributes(database, searchMode,
                    AFTime.ResolveTime(startTime, database.QueryDate).UtcTime, AFTime.ResolveTime(endTime, database.QueryDate).UtcTime,
                    searchRoot, eventFrameNameFilter, eventFrameDescriptionFilter, referencedElementNameFilter,
                    eventFrameCategory?.ID ?? Guid.Empty, eventFrameTemplate?.ID ?? Guid.Empty, durationQueries,
                    attributeNameFilter, attributeDescriptionFilter, attributeCategory?.ID ?? Guid.Empty, attributeType,
                    searchFullHierarchy, startIndex, sortField, sortOrder, maxCount);
            }
            return new AFAttributeList(database, headers);
        }

        /// <summary>
        /// Finds the attributes of the transfers in the time window between source and destination
        /// (any when null) that match the transfer and attribute filters.
        /// </summary>
        public static AFAttributeList FindTransferAttributes(AFDatabase database, AFSearchMode searchMode, object startTime, object endTime,
            string transferNameFilter, string transferDescriptionFilter, AFBaseElement source, AFBaseElement destination,
            AFCategory transferCategory, AFElementTemplate transferTemplate,
            string attributeNameFilter, string attributeDescriptionFilter, AFCategory attributeCategory, TypeCode attributeType,
            AFSortField sortField, AFSortOrder sortOrder, int maxCount)
        {
            // Transfers have no search root, so null is passed; source and destination are checked
            // separately below because the shared helper does not take them.
            CheckFindParameters(database, maxCount, null, transferCategory, transferTemplate, attributeCategory);
            AFObject.VerifyDatabaseParameter(nameof(source), database, source);
            AFObject.VerifyDatabaseParameter(nameof(destination), database, destination);

            dcAttributeID[] headers;
            using (AFSerialProxy proxy = database.GetProxy(false))
            {
                headers = proxy.FindTransferAttributes(database, searchMode,
                    AFTime.ResolveTime(startTime, database.QueryDate).UtcTime, AFTime.ResolveTime(endTime, database.QueryDate).UtcTime,
                    transferNameFilter, transferDescriptionFilter, source, destination,
                    transferCategory?.ID ?? Guid.Empty, transferTemplate?.ID ?? Guid.Empty,
                    attributeNameFilter, attributeDescriptionFilter, attributeCategory?.ID ?? Guid.Empty, attributeType,
                    sortField, sortOrder, maxCount);
            }
            return new AFAttributeList(database, headers);
        }

        /// <summary>
        /// Shared precondition checks for the three searches. The database is checked first because
        /// every later check takes it. maxCount must be at least 1: for example, 0 or -5 throws
        /// ArgumentOutOfRangeException carrying the value. The optional owner and attribute objects
        /// are each passed to VerifyDatabaseParameter together with the database.
        /// </summary>
        private static void CheckFindParameters(AFDatabase database, int maxCount, AFObject searchRoot,
            AFCategory ownerCategory, AFElementTemplate ownerTemplate, AFCategory attributeCategory)
        {
            AFObject.CheckNullOrDeleted(nameof(database), database);
            if (maxCount <= 0)
                throw new ArgumentOutOfRangeException(nameof(maxCount), maxCount, Properties.Resources.ERR_MUST_BE_GREATER_THAN_ZERO);
            AFObject.VerifyDatabaseParameter("searchRoot", database, searchRoot);
            AFObject.VerifyDatabaseParameter("elementCategory", database, ownerCategory);
            AFObject.VerifyDatabaseParameter("elementTemplate", database, ownerTemplate);
            AFObject.VerifyDatabaseParameter("attributeCategory", database, attributeCategory);
        }
    }
}
