/*
 * Wrappers that forward contact, database and element requests to the AF server through
 * ServerProxy. Each method builds the request identities or query options and writes an ETW trace
 * entry when server tracing is on. It then runs the server call inside a delegate handed to Call,
 * passes the returned dcServerError and the firstAttempt flag to PISystem.CheckServerError, traces
 * the result and returns it. Values produced inside the delegate are held in locals declared
 * outside it and copied to out parameters after Call returns. Several methods read a server
 * compatibility number first, either to choose between an older and a newer server method or to
 * throw NotSupportedException.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using OSIsoft.AF.Service;
using OSIsoft.AF.Diagnostics;
using OSIsoft.AF.Time;
using OSIsoft.AF.Support;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Properties;
using OSIsoft.AF.Data;
using OSIsoft.AF.PI;
using OSIsoft.AF.EventFrame;
using OSIsoft.AF.Analysis;
using OSIsoft.AF.Notification;

namespace OSIsoft.AF.Support
{
    internal partial class AFSerialProxy : AFProxy, IDisposable
    {
        /// <summary>
        /// Searches contacts under a database, or under the whole PISystem when database is null,
        /// with sorting and a count limit. The includeActiveDirectory flag is honored either by the
        /// newer server method or by filtering the reply on the client.
        /// </summary>
        internal dcContact[] FindContacts(AFDatabase database, string query, AFSearchField field, AFSortField sortField, AFSortOrder sortOrder, int maxCount, bool includeActiveDirectory = true)
        {
            dcObjectIdentity rootIdentity;

            // A null database widens the search root to the PISystem itself rather than failing.
            if (database == null)
                rootIdentity = new dcObjectIdentity(PISystem);
            else
                rootIdentity = new dcObjectIdentity(database);

            // sortField, sortOrder and maxCount travel to the server together as one
            // dcQueryOptions, which is also what the trace records.
            dcQueryOptions queryOptions = new dcQueryOptions(sortField, sortOrder, maxCount);

            // This only picks the name written to the trace; the server method actually called is
            // chosen below from ProxyManager.ServerCompatibilityNumber.
            string method = ServerCompatibilityNumber < 2800050 ? "FindContacts" : "FindContacts2";
            // The guard keeps Format and the trace argument packing from running when server
            // tracing is off.
            if (AFETWTrace.IsServerEnabled)
                AFETWTrace.Write(
                    NonTranslatable.ETW_FINDCONTACTS,
                    method,
                    query,
                    field,
                    queryOptions,
                    AFETWTrace.Format(rootIdentity));

            // Declared outside the delegate so the value assigned inside it is still visible after
            // Call returns.
            dcContact[] contacts = null;

            // Below this compatibility number the older FindContacts call is used, whose signature
            // carries no Active Directory flag.
            if (ProxyManager.ServerCompatibilityNumber < 2800050)
            {
                Call(
                    nameof(ServerProxy.FindContacts),
                    (bool firstAttempt) =>
                    {
                        dcServerError err;
                        // err is local to the delegate because nothing after Call reads it;
                        // CheckServerError deals with it inside.
                        contacts = ServerProxy.FindContacts(
                            out err,
                            210000090,
                            rootIdentity,
                            query,
                            (int)field,
                            queryOptions);

                        // Checking the error inside the delegate lets CheckServerError see the
                        // firstAttempt value for the call that produced it.
                        PISystem.CheckServerError(err, firstAttempt);
                    });

                // We need to filter out AD contacts since the method does not take a flag specifying which type of contacts to return.
                if (!includeActiveDirectory)
                {
                    // Capacity is the unfiltered length, the most that can survive. Example: three
                    // contacts with one marked FromAD and includeActiveDirectory false leaves an
                    // array of two.
                    List<dcContact> filteredContacts = new List<dcContact>(contacts.Length);

                    foreach (dcContact contact in contacts)
                    {
                        if (!contact.FromAD)
                            filteredContacts.Add(contact);
                    }

                    contacts = filteredContacts.ToArray();
                }
            }
            else
            {
                // The newer server method takes includeActiveDirectory directly, so no client-side
                // filtering is done on this branch.
                Call(
                    nameof(ServerProxy.FindContacts),
                    (bool firstAttempt) =>
                    {
                        dcServerError err;
                        contacts = ServerProxy.FindContacts2(
                            out err,
                            210000090,
                            rootIdentity,
                            query,
                            (int)field,
                            queryOptions,
                            includeActiveDirectory);

                        PISystem.CheckServerError(err, firstAttempt);
                    });
            }

            // The traced method name matches the one written in the request entry above, so the
            // two entries can be paired.
            if (AFETWTrace.IsServerEnabled)
                AFETWTrace.WriteObjectArray(
                    contacts,
                    NonTranslatable.ETW_FINDCONTACTS_RETURN, 
                    method);

            return contacts;
        }

        /// <summary>
        /// Asks the server for contacts related to the given contact, sending this machine's name
        /// along with the contact's identity.
        /// </summary>
        internal dcContact[] FindRelatedContacts(AFContact contact)
        {
            dcObjectIdentity rootIdentity = new dcObjectIdentity(contact);

            if (AFETWTrace.IsServerEnabled)
                AFETWTrace.Write(
                    NonTranslatable.ETW_FINDRELATEDCONTACTS,
                    AFETWTrace.Format(rootIdentity));

            // Read before Call so the delegate sends a value fixed at the start of the request.
            string machineName = System.Environment.MachineName;

            dcContact[] contacts = null;

            Call(
                nameof(ServerProxy.FindRelatedContacts),
                (bool firstAttempt) =>
                {
                    dcServerError err;
                    contacts = ServerProxy.FindRelatedContacts(
                        out err,
                        210000090,
                        rootIdentity,
                        machineName);

                    PISystem.CheckServerError(err, firstAttempt);
                });

            if (AFETWTrace.IsServerEnabled)
                AFETWTrace.WriteObjectArray(
                    contacts,
                    NonTranslatable.ETW_FINDRELATEDCONTACTS_RETURN);

            return contacts;
        }

        /// <summary>
        /// These overloads build the identity from an AFDatabase or from an id and name, then share
        /// the private overload below.
        /// </summary>
        internal dcDatabase GetDatabase(AFDatabase database)
        {
            return GetDatabase(new dcObjectIdentity(database));
        }

        internal dcDatabase GetDatabase(Guid id, string name)
        {
            return GetDatabase(new dcObjectIdentity(dcTopObjects.Database, id, name));
        }

        /// <summary>
        /// Fetches one database and turns a missing or incomplete reply into null, so callers only
        /// need to test for null.
        /// </summary>
        private dcDatabase GetDatabase(dcObjectIdentity objIdentity)
        {
            string machineName = System.Environment.MachineName;

            if (AFETWTrace.IsServerEnabled)
                AFETWTrace.Write(
                    NonTranslatable.ETW_GETDATABASE,
                    AFETWTrace.Format(objIdentity));

            dcDatabase database = null;

            Call(
                nameof(ServerProxy.GetDatabase),
                (bool firstAttempt) =>
                {
                    dcServerError err;
                    database = ServerProxy.GetDatabase(
                        out err,
                        210000090,
                        objIdentity,
                        machineName);

                    PISystem.CheckServerError(err, firstAttempt);
                });

            // The return trace logs the raw reply before the check below, so a reply that is
            // turned into null still shows up in the trace.
            if (AFETWTrace.IsServerEnabled)
                AFETWTrace.WriteObject(
                    database,
                    NonTranslatable.ETW_GETDATABASE_RETURN);

            // Returns null when the server sends nothing, a database without a header, or a header
            // whose ID is Guid.Empty; only a reply with a real ID is passed on.
            if ((database != null) && (database.Header != null) && (database.Header.ID != Guid.Empty))
                return database;

            return null;
        }

        /// <summary>
        /// Sends a set of database changes and an identity to delete in one request, returning the
        /// security rights the server reports and a modify date derived from the server's error
        /// object.
        /// </summary>
        internal dcSecurityRights ApplyChangesDatabase(dcDatabase changes, dcObjectIdentity delIdentity, out DateTime modifyDate)
        {
            if (AFETWTrace.IsServerEnabled)
                AFETWTrace.WriteObject(
                    changes,
                    NonTranslatable.ETW_APPLYCHANGES_DATABASE,
                    AFETWTrace.Format(delIdentity));

            string machineName = System.Environment.MachineName;
            // Starts at None so the variable has a value before the delegate assigns it.
            dcSecurityRights dcRights = dcSecurityRights.None;
            // Initialized to null because err is captured by the delegate and read after Call; C#
            // requires a captured local to be definitely assigned before such a later read.
            dcServerError err = null;

            Call(
                nameof(ServerProxy.ApplyChangesDatabase),
                (bool firstAttempt) =>
                {
                    dcRights = (dcSecurityRights)ServerProxy.ApplyChangesDatabase(
                        out err,
                        210000090,
                        changes,
                        delIdentity,
                        machineName);

                    PISystem.CheckServerError(err, firstAttempt);
                });

            // The modify date is derived from the dcServerError object, which is why err lives
            // outside the delegate here.
            modifyDate = SetModifyDate(err);

            if (AFETWTrace.IsServerEnabled)
                AFETWTrace.Write(
                    NonTranslatable.ETW_APPLYCHANGES_DATABASE_RETURN,
                    dcRights);

            return dcRights;
        }

        /// <summary>
        /// Checks in the database for this machine and returns the modify date derived from the
        /// server's error object; unlike its neighbours it writes no return trace.
        /// </summary>
        internal DateTime CheckInDatabase(AFDatabase database)
        {
            dcObjectIdentity identity = new dcObjectIdentity(database);
            string machineName = System.Environment.MachineName;

            if (AFETWTrace.IsServerEnabled)
                AFETWTrace.Write(
                    NonTranslatable.ETW_CHECKIN_DATABASE,
                    AFETWTrace.Format(identity));

            dcServerError err = null;

            Call(
                nameof(ServerProxy.CheckInDatabase),
                (bool firstAttempt) =>
                {
                    // This server method returns the error object directly instead of through an
                    // out parameter.
                    err = ServerProxy.CheckInDatabase(
                        210000090,
                        identity,
                        machineName);

                    PISystem.CheckServerError(err, firstAttempt);
                });
            return SetModifyDate(err);
        }

        /// <summary>
        /// Gets database headers changed since sinceTime, with sorting and a count limit, and
        /// reports whether the server sent a full update and the server's last update time.
        /// </summary>
        internal dcDatabaseHeader[] GetDatabaseList(DateTime sinceTime, AFSortField sortField, AFSortOrder sortOrder, int maxCount, out bool fullUpdate, out DateTime lastUpdateTime)
        {
            dcQueryOptions queryOptions = new dcQueryOptions(sortField, sortOrder, maxCount);

            if (AFETWTrace.IsServerEnabled)
                AFETWTrace.Write(
                    NonTranslatable.ETW_GETDATABASELIST,
                    sinceTime,
                    queryOptions);

            dcDatabaseHeader[] databases = null;
            // Out parameters can't be assigned inside a lambda, so the server's outputs land in
            // these locals first.
            bool retFullUpdate = false;
            DateTime retLastUpdateTime = DateTime.MinValue;

            Call(
                nameof(ServerProxy.GetDatabaseList),
                (bool firstAttempt) =>
                {
                    dcServerError err;
                    databases = ServerProxy.GetDatabaseList(
                        out retFullUpdate,
                        out retLastUpdateTime,
                        out err,
                        210000090,
                        sinceTime,
                        queryOptions);

                    PISystem.CheckServerError(err, firstAttempt);
                });

            // Copied only after Call returns, so the out parameters carry the values the delegate
            // assigned.
            fullUpdate = retFullUpdate;
            lastUpdateTime = retLastUpdateTime;

            if (AFETWTrace.IsServerEnabled)
                AFETWTrace.WriteObjectArray(
                    databases,
                    NonTranslatable.ETW_GETDATABASELIST_RETURN,
                    fullUpdate,
                    lastUpdateTime);

            return databases;
        }

        /// <summary>
        /// Fetches one element by id and name as of queryDate, optionally checking it out for this
        /// machine. It also reports the objects the server lists as checked out and whether the
        /// element was already checked out.
        /// </summary>
        internal dcElement GetElement(Guid id, string name, AFTime queryDate, bool checkOut, out bool alreadyCheckedOut, out dcObjectIdentity[] checkedOutObjects)
        {
            dcObjectIdentity objIdentity = new dcObjectIdentity(dcTopObjects.Element, id, name);
            string machineName = System.Environment.MachineName;

            if (AFETWTrace.IsServerEnabled)
                AFETWTrace.Write(
                    NonTranslatable.ETW_GETELEMENT,
                    queryDate,
                    checkOut,
                    AFETWTrace.Format(objIdentity));

            dcServerError err = null;
            dcElement element = null;
            // Holds the server's checked-out list, because the out parameter can't be written from
            // inside the delegate.
            dcObjectIdentity[] retCheckedOutObjects = null;

            Call(
                nameof(ServerProxy.GetElement),
                (bool firstAttempt) =>
                {
                    // queryDate is sent as its UtcTime here, whereas the batch element methods
                    // below pass the explicit DateTime conversion of AFTime.
                    element = ServerProxy.GetElement(
                        out retCheckedOutObjects,
                        out err,
                        210000090,
                        objIdentity,
                        queryDate.UtcTime,
                        checkOut,
                        machineName);

                    PISystem.CheckServerError(err, firstAttempt);
                });

            checkedOutObjects = retCheckedOutObjects;

            // As in GetDatabase, the raw reply is traced before the emptiness check below.
            if (AFETWTrace.IsServerEnabled)
                AFETWTrace.WriteObject(
                    element,
                    NonTranslatable.ETW_GETELEMENT_RETURN);

            // Reads the already-checked-out state from the same error object that went through
            // CheckServerError, so this must come after Call.
            alreadyCheckedOut = PISystem.CheckAlreadyCheckedOut(err);

            // Same emptiness rule as GetDatabase: a null element, missing header or empty ID
            // yields null, while both out parameters have already been set.
            if ((element != null) && (element.Header != null) && (element.Header.ID != Guid.Empty))
                return element;

            return null;
        }

        /// <summary>
        /// Asks which reference types link the element, identified by id, name and versionID, to
        /// relatedElementID, returning the type IDs.
        /// </summary>
        internal Guid[] GetElementReferenceTypeIDs(Guid id, Guid versionID, string name, Guid relatedElementID)
        {
            dcObjectIdentity objIdentity = new dcObjectIdentity(dcTopObjects.Element, id, name, versionID);

            if (AFETWTrace.IsServerEnabled)
                AFETWTrace.Write(
                    NonTranslatable.ETW_GETELEMENTREFERENCETYPEIDS,
                    relatedElementID,
                    AFETWTrace.Format(objIdentity));

            Guid[] typeIDs = null;

            Call(
                nameof(ServerProxy.GetElementReferenceTypeIDs),
                (bool firstAttempt) =>
                {
                    dcServerError err;
                    typeIDs = ServerProxy.GetElementReferenceTypeIDs(
                        out err,
                        210000090,
                        objIdentity,
                        relatedElementID);

                    PISystem.CheckServerError(err, firstAttempt);
                });

            // The reply is a plain Guid array, so it is traced with the Guid array writer rather
            // than the object array one.
            if (AFETWTrace.IsServerEnabled)
                AFETWTrace.WriteGuidArray(
                    typeIDs,
                    NonTranslatable.ETW_GETELEMENTREFERENCETYPEIDS_RETURN);

            return typeIDs;
        }

        /// <summary>
        /// Hierarchy form of the reference type lookup, run over several root elements at queryDate
        /// with flags for searching the hierarchy and the sandbox.
        /// </summary>
        internal dcTypedElementReference[] GetElementReferenceTypeIdsHierarchy(DateTime queryDate, Guid[] rootIds, Guid relatedElementID, bool searchHierarchy, bool searchSandbox)
        {
            // Below this compatibility number the call fails fast with NotSupportedException,
            // before any trace entry or server request.
            if (ProxyManager.ServerCompatibilityNumber < 210000060)
                throw new NotSupportedException(
                    AFSupport.FormatString(
                        Resources.ERR_METHOD_NOT_SUPPORTED,
                        nameof(GetElementReferenceTypeIdsHierarchy)));

            if (AFETWTrace.IsServerEnabled)
                AFETWTrace.WriteGuidArray(
                    rootIds,
                    NonTranslatable.ETW_GETELEMENTREFERENCETYPEIDSHIERARCHY,
                    queryDate,
                    relatedElementID,
                    searchHierarchy,
                    searchSandbox);

            dcTypedElementReference[] typedReferences = null;

            Call(
                nameof(ServerProxy.GetElementReferenceTypeIdsHierarchy),
                (bool firstAttempt) =>
                {
                    dcServerError err;
                    typedReferences = ServerProxy.GetElementReferenceTypeIdsHierarchy(
                        out err,
                        210000090,
                        queryDate,
                        rootIds,
                        relatedElementID,
                        searchHierarchy,
                        searchSandbox);

                    PISystem.CheckServerError(err, firstAttempt);
                });

            if (AFETWTrace.IsServerEnabled)
                AFETWTrace.WriteObjectArray(
                    typedReferences,
                    NonTranslatable.ETW_GETELEMENTREFERENCETYPEIDSHIERARCHY_RETURN);

            return typedReferences;
        }

        /// <summary>
        /// Reads one page of an element's typed references, starting at startIndex and limited to
        /// maxCount.
        /// </summary>
        internal dcTypedElementReference[] GetElementReferences(Guid id, Guid versionID, string name, int startIndex, int maxCount)
        {
            // For now we won't support this bool flag.
            bool returnTotalCount = false;

            // versionID is part of the identity, so references are read for that version of the
            // element.
            dcObjectIdentity objIdentity = new dcObjectIdentity(dcTopObjects.Element, id, name, versionID);

            if (AFETWTrace.IsServerEnabled)
                AFETWTrace.Write(
                    NonTranslatable.ETW_GETELEMENTREFERENCES,
                    startIndex,
                    maxCount,
                    returnTotalCount,
                    AFETWTrace.Format(objIdentity));

            dcTypedElementReference[] typedReferences = null;

            Call(
                nameof(ServerProxy.GetElementReferences),
                (bool firstAttempt) =>
                {
                    dcServerError err;
                    typedReferences = ServerProxy.GetElementReferences(
                        out err,
                        210000090,
                        objIdentity,
                        startIndex,
                        maxCount,
                        returnTotalCount);

                    PISystem.CheckServerError(err, firstAttempt);
                });

            if (AFETWTrace.IsServerEnabled)
                AFETWTrace.WriteObjectArray(
                    typedReferences,
                    true,
                    NonTranslatable.ETW_GETELEMENTREFERENCES_RETURN);

            return typedReferences;
        }

        /// <summary>
        /// Gets element headers for a batch of IDs as of queryDate. ids must be non-null, since its
        /// Length sizes the identity array.
        /// </summary>
        internal dcElementHeader[] GetElementHeaders(Guid[] ids, AFTime queryDate)
        {
            if (AFETWTrace.IsServerEnabled)
                AFETWTrace.WriteGuidArray(
                    ids,
                    NonTranslatable.ETW_GETELEMENTHEADERS,
                    queryDate);

            // Each Guid becomes an element identity without a name, in the same order as ids; an
            // empty ids array sends an empty request.
            dcObjectIdentity[] objIdentity = new dcObjectIdentity[ids.Length];
            for (int i = 0; i < ids.Length; i++)
            {
                objIdentity[i] = new dcObjectIdentity(dcTopObjects.Element, ids[i]);
            }

            dcElementHeader[] elementsInfo = null;

            Call(
                nameof(ServerProxy.GetElementHeaders),
                (bool firstAttempt) =>
                {
                    dcServerError err;
                    elementsInfo = ServerProxy.GetElementHeaders(
                        out err,
                        210000090,
                        objIdentity,
                        (DateTime)queryDate);

                    PISystem.CheckServerError(err, firstAttempt);
                });

            if (AFETWTrace.IsServerEnabled)
                AFETWTrace.WriteObjectArray(
                    elementsInfo,
                    NonTranslatable.ETW_GETELEMENTHEADERS_RETURN);

            return elementsInfo;
        }

        /// <summary>
        /// Resolves element headers from path strings within one database, passing maxLevel to the
        /// server unchanged.
        /// </summary>
        internal dcElementPathHeader[] GetElementHeadersByPath(Guid databaseID, int maxLevel, string[] paths, AFTime queryDate)
        {
            if (AFETWTrace.IsServerEnabled)
                AFETWTrace.WriteArray(
                    paths,
                    NonTranslatable.ETW_GETELEMENTHEADERS_BYPATH,
                    databaseID,
                    maxLevel,
                    queryDate);

            dcElementPathHeader[] elementsInfo = null;

            Call(
                nameof(ServerProxy.GetElementHeadersByPath),
                (bool firstAttempt) =>
                {
                    dcServerError err;
                    elementsInfo = ServerProxy.GetElementHeadersByPath(
                        out err,
                        210000090,
                        databaseID,
                        maxLevel,
                        paths,
                        (DateTime)queryDate);

                    PISystem.CheckServerError(err, firstAttempt);
                });

            if (AFETWTrace.IsServerEnabled)
                AFETWTrace.WriteObjectArray(
                    elementsInfo,
                    NonTranslatable.ETW_GETELEMENTHEADERS_BYPATH_RETURN);

            return elementsInfo;
        }

        /// <summary>
        /// Looks up element headers whose extended property called name matches one of the string
        /// values, limited to maxCount.
        /// </summary>
        internal dcElementStringKeyHeader[] GetElementHeadersByExtendedPropertyStrings(Guid databaseID, string name, string[] values, AFTime queryDate, int maxCount)
        {
            // Same compatibility gate as the Guid variant below; an older server gets
            // NotSupportedException before any request is made.
            if (ProxyManager.ServerCompatibilityNumber < 2600000)
                throw new NotSupportedException(
                    AFSupport.FormatString(
                        Resources.ERR_METHOD_NOT_SUPPORTED,
                        nameof(GetElementHeadersByExtendedPropertyStrings)));

            if (AFETWTrace.IsServerEnabled)
                AFETWTrace.WriteArray(
                    values,
                    NonTranslatable.ETW_GETELEMENTHEADERS_BYEXTPROPSTRINGS,
                    databaseID,
                    name,
                    queryDate,
                    maxCount);


            dcElementStringKeyHeader[] retVal = null;

            Call(
                nameof(ServerProxy.GetElementHeadersByExtendedPropertyStrings),
                (bool firstAttempt) =>
                {
                    dcServerError err;
                    retVal = ServerProxy.GetElementHeadersByExtendedPropertyStrings(
                        out err,
                        210000090,
                        databaseID,
                        name,
                        values,
                        (DateTime)queryDate,
                        maxCount);

                    PISystem.CheckServerError(err, firstAttempt);
                });

            if (AFETWTrace.IsServerEnabled)
                AFETWTrace.WriteObjectArray(
                    retVal,
                    NonTranslatable.ETW_GETELEMENTHEADERS_BYEXTPROPSTRINGS_RETURN);

            return retVal;
        }

        /// <summary>
        /// Guid-valued counterpart of the string lookup above, with the same server requirement and
        /// argument order.
        /// </summary>
        internal dcElementGuidKeyHeader[] GetElementHeadersByExtendedPropertyGuids(Guid databaseID, string name, Guid[] values, AFTime queryDate, int maxCount)
        {
            if (ProxyManager.ServerCompatibilityNumber < 2600000)
                throw new NotSupportedException(
                    AFSupport.FormatString(
                        Resources.ERR_METHOD_NOT_SUPPORTED,
                        nameof(GetElementHeadersByExtendedPropertyGuids)));

            if (AFETWTrace.IsServerEnabled)
                AFETWTrace.WriteArray(
                    values,
                    NonTranslatable.ETW_GETELEMENTHEADERS_BYEXTPROPGUIDS,
                    databaseID,
                    name,
                    queryDate,
                    maxCount);


            dcElementGuidKeyHeader[] retVal = null;

            Call(
                nameof(ServerProxy.GetElementHeadersByExtendedPropertyGuids),
                (bool firstAttempt) =>
                {
                    dcServerError err;
                    retVal = ServerProxy.GetElementHeadersByExtendedPropertyGuids(
                        out err,
                        210000090,
                        databaseID,
                        name,
                        values,
                        (DateTime)queryDate,
                        maxCount);

                    PISystem.CheckServerError(err, firstAttempt);
                });

            if (AFETWTrace.IsServerEnabled)
                AFETWTrace.WriteObjectArray(
                    retVal,
                    NonTranslatable.ETW_GETELEMENTHEADERS_BYEXTPROPGUIDS_RETURN);

            return retVal;
        }

        /// <summary>
        /// Gets path headers for the child elements relative to relativePath as of queryDate.
        /// </summary>
        internal dcElementPathHeader[] GetElementPaths(string relativePath, Guid[] childElementIDs, AFTime queryDate)
        {
            if (AFETWTrace.IsServerEnabled)
                AFETWTrace.WriteGuidArray(
                    childElementIDs,
                    NonTranslatable.ETW_GETELEMENTPATHS,
                    relativePath,
                    queryDate);

            dcElementPathHeader[] elementsInfo = null;

            Call(
                nameof(ServerProxy.GetElementPaths),
                (bool firstAttempt) =>
                {
                    dcServerError err;
                    // The server call takes queryDate before relativePath, the reverse of this
                    // method's own parameter order.
                    elementsInfo = ServerProxy.GetElementPaths(
                        out err,
                        210000090,
                        (DateTime)queryDate,
                        relativePath,
                        childElementIDs);

                    PISystem.CheckServerError(err, firstAttempt);
                });

            if (AFETWTrace.IsServerEnabled)
                AFETWTrace.WriteObjectArray(
                    elementsInfo,
                    NonTranslatable.ETW_GETELEMENTPATHS_RETURN);

            return elementsInfo;
        }

        /// <summary>
        /// Loads attribute information for the given elements, narrowed by the attribute template
        /// IDs.
        /// </summary>
        internal dcAttributeInformation[] LoadElementAttributes(Guid[] elementIds, Guid[] attributeTemplateIds)
        {
            if (AFETWTrace.IsServerEnabled)
            {
                // A buffer lets both ID arrays go into one trace entry, indented under the request
                // heading; Flush writes the entry out.
                AFETWTraceBuffer buffer = new AFETWTraceBuffer();

                buffer.AppendLine(
                    NonTranslatable.ETW_LOADELEMENTATTRIBUTES);
                buffer.Indent();
                AFETWTrace.AddGuidArray(
                    buffer,
                    elementIds,
                    NonTranslatable.ETW_ELEMENTIDS);
                AFETWTrace.AddGuidArray(
                    buffer,
                    attributeTemplateIds,
                    NonTranslatable.ETW_ATTRIBUTETEMPLATEIDS);
                buffer.Flush();
            }

            dcAttributeInformation[] retVal = null;

            Call(
                nameof(ServerProxy.LoadElementAttributes),
                (bool firstAttempt) =>
                {
                    dcServerError err;
                    retVal = ServerProxy.LoadElementAttributes(
                        out err,
                        210000090,
                        elementIds,
                        attributeTemplateIds);

                    PISystem.CheckServerError(err, firstAttempt);
                });

            if (AFETWTrace.IsServerEnabled)
                AFETWTrace.WriteObjectArray(
                    retVal,
                    true,
                    NonTranslatable.ETW_LOADELEMENTATTRIBUTES_RETURN);

            return retVal;
        }

        /// <summary>
        /// Loads headers for the given elements and, through references, their reference
        /// information as of queryDate.
        /// </summary>
        internal dcElementHeader[] LoadElementReferences(Guid[] ids, AFTime queryDate, out dcReferenceInformation[] references)
        {
            if (AFETWTrace.IsServerEnabled)
                AFETWTrace.WriteGuidArray(
                    ids,
                    NonTranslatable.ETW_LOADELEMENTREFERENCES,
                    queryDate);

            dcElementHeader[] elementHeaders = null;
            // Captures the server's reference output, since the out parameter can't be assigned
            // inside the lambda.
            dcReferenceInformation[] retReferences = null;

            Call(
                nameof(ServerProxy.LoadElementReferences),
                (bool firstAttempt) =>
                {
                    dcServerError err;
                    elementHeaders = ServerProxy.LoadElementReferences(
                        out retReferences,
                        out err,
                        210000090,
                        ids,
                        (DateTime)queryDate);

                    PISystem.CheckServerError(err, firstAttempt);
                });

            // Set before the return trace so the trace logs the same array the caller receives.
            references = retReferences;

            if (AFETWTrace.IsServerEnabled)
            {
                // The return trace lists the headers first, then the reference information
                // indented beneath them, in one flushed entry.
                AFETWTraceBuffer buffer = new AFETWTraceBuffer();

                AFETWTrace.AddObjectArray(
                    buffer,
                    elementHeaders,
                    true,
                    NonTranslatable.ETW_LOADELEMENTREFERENCES_RETURN);
                buffer.Indent();
                AFETWTrace.AddObjectArray(
                    buffer,
                    references,
                    true,
                    NonTranslatable.ETW_REFERENCE_INFORMATION);
                buffer.Flush();
            }

            return elementHeaders;
        }

        /// <summary>
        /// Fetches full elements for a batch of IDs as of queryDate, sending this machine's name;
        /// identities are built from the IDs alone, as in GetElementHeaders.
        /// </summary>
        internal dcElement[] GetElements(Guid[] ids, AFTime queryDate)
        {
            string machineName = System.Environment.MachineName;
            if (AFETWTrace.IsServerEnabled)
                AFETWTrace.WriteGuidArray(
                    ids,
                    NonTranslatable.ETW_GETELEMENTS,
                    queryDate);

            // ids must be non-null here too, since its Length sizes the identity array; order
            // follows ids.
            dcObjectIdentity[] objIdentity = new dcObjectIdentity[ids.Length];
            for (int i = 0; i < ids.Length; i++)
            {
                objIdentity[i] = new dcObjectIdentity(dcTopObjects.Element, ids[i]);
            }

            dcElement[] retElements = null;

            Call(
                nameof(ServerProxy.GetElements),
                (bool firstAttempt) =>
                {
                    dcServerError err;
                    retElements = ServerProxy.GetElements(
                        out err,
                        210000090,
                        objIdentity,
                        (DateTime)queryDate,
                        machineName);

                    PISystem.CheckServerError(err, firstAttempt);
                });

            if (AFETWTrace.IsServerEnabled)
                AFETWTrace.WriteObjectArray(
                    retElements,
                    true,
                    NonTranslatable.ETW_GETELEMENTS_RETURN);

            return retElements;
        }
    }
}
