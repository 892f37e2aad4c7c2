/*
 * Wraps the server's security-mapping, table and table-connection operations for AFSerialProxy,
 * turning client arguments into the identities, query options and machine name each server method
 * expects. Every method follows the same path: an optional feature check, a trace of the inputs
 * when AFETWTrace.IsServerEnabled is set, one server call made inside a delegate handed to Call,
 * PISystem.CheckServerError on the returned dcServerError, and then a trace of the result. Values
 * produced inside the delegate go into captured locals and are copied out after Call returns.
 * Methods that need the dcServerError afterward declare it outside the delegate so SetSecurityIds,
 * SetModifyDate or CheckAlreadyCheckedOut can read it. Deletions reuse the server's check-in
 * calls, sending no changes and only the deleted identities.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;
using System.Security.Cryptography.X509Certificates;
using System.ServiceModel;
using System.ServiceModel.Channels;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Data;
using OSIsoft.AF.Diagnostics;
using OSIsoft.AF.EventFrame;
using OSIsoft.AF.Properties;
using OSIsoft.AF.Service;
using OSIsoft.AF.Support;
using OSIsoft.AF.Time;
using OSIsoft.AF.Search;

// Disable warning about inconsistency in XML documentation.
#pragma warning disable 1570

namespace OSIsoft.AF.Support
{
    /// <summary>
    /// The AFSerial proxy class
    /// </summary>
    internal partial class AFSerialProxy : AFProxy, IDisposable
    {
        #region Security Mapping methods

        /// <summary>
        /// Fetches security mappings by ID, optionally checking them out for this machine. Each
        /// Guid is wrapped as a security-mapping identity in the same order, so three IDs send
        /// three identities and an empty array sends an empty one. A null ids array throws
        /// NullReferenceException when its Length is read.
        /// </summary>
        internal dcSecurityMapping[] GetSecurityMappings(
            Guid[] ids,
            bool checkOut)
        {
            // Check version
            CheckSecurityIdentitySupported(true);

            // The machine name is read once, outside the delegate, so each run of the delegate
            // sends the same value along with checkOut.
            var machine = Environment.MachineName;

            if (AFETWTrace.IsServerEnabled)
            {
                AFETWTrace.WriteGuidArray(
                    ids,
                    NonTranslatable.ETW_GETSECURITYMAPPINGS,
                    checkOut);
            }

            var objIdentity = new dcObjectIdentity[ids.Length];
            for (int i = 0; i < ids.Length; i++)
            {
                objIdentity[i] = new dcObjectIdentity(dcTopObjects.dcAFSecurityMapping, ids[i]);
            }

            // Assigned inside the delegate and read after Call returns. It starts as null because
            // the compiler cannot prove that the delegate ran.
            dcSecurityMapping[] retVal = null;
            Call("GetSecurityMappings", delegate (Boolean firstAttempt)
            {
                // Local to the delegate because nothing after the call reads the error, unlike the
                // write methods below.
                dcServerError serr;
                retVal = ServerProxy.GetSecurityMappings(
                    out serr,
                    210000090,
                    objIdentity,
                    checkOut,
                    machine);
                // The firstAttempt flag that Call supplies is passed straight through to the error
                // check.
                PISystem.CheckServerError(serr, firstAttempt);
            });

            if (AFETWTrace.IsServerEnabled)
                AFETWTrace.WriteObjectArray(retVal, true, NonTranslatable.ETW_GETSECURITYMAPPINGS_RETURN);

            return retVal;
        }

        /// <summary>
        /// Sends added or changed mappings and the identities to delete in a single server call,
        /// and returns the int array the server produces, which is traced as security rights. The
        /// security IDs and modify date come from the dcServerError after the call, not from the
        /// return value.
        /// </summary>
        internal int[] ApplyChangesSecurityMapping(
            dcSecurityMapping[] changes,
            dcObjectIdentity[] deletedIdentities,
            out long[] securityIds,
            out DateTime modifyDate)
        {
            //check version:
            CheckSecurityIdentitySupported(true);

            if (AFETWTrace.IsServerEnabled)
            {
                AFETWTrace.WriteObjectArrays(
                    changes,
                    deletedIdentities,
                    NonTranslatable.ETW_APPLYCHANGES_SECURITYMAPPING);
            }

            // Declared outside the delegate and set to null so it has a definite value and can be
            // read by SetSecurityIds and SetModifyDate once Call returns.
            dcServerError serr = null;
            var machine = Environment.MachineName;

            int[] dcRights = null;
            Call("ApplyChangesSecurityMapping", delegate (Boolean firstAttempt)
            {
                dcRights = ServerProxy.ApplyChangesSecurityMapping(
                    out serr,
                    210000090,
                    changes,
                    deletedIdentities,
                    machine);
                PISystem.CheckServerError(serr, firstAttempt);
            });

            // Both outputs are derived from serr, so they reflect the reply of the last server
            // call the delegate made.
            securityIds = SetSecurityIds(serr);
            modifyDate = SetModifyDate(serr);

            if (AFETWTrace.IsServerEnabled)
            {
                AFETWTrace.WriteSecurityRightsArray(
                    dcRights,
                    securityIds,
                    NonTranslatable.ETW_APPLYCHANGES_SECURITYMAPPING_RETURN);
            }

            return dcRights;
        }

        /// <summary>
        /// Has the same shape and arguments as ApplyChangesSecurityMapping but calls the server's
        /// check-in operation and traces under the check-in event names.
        /// </summary>
        internal int[] CheckInSecurityMapping(
            dcSecurityMapping[] changes,
            dcObjectIdentity[] deletedIdentities,
            out long[] securityIds,
            out DateTime modifyDate)
        {
            //check version:
            CheckSecurityIdentitySupported(true);

            if (AFETWTrace.IsServerEnabled)
            {
                AFETWTrace.WriteObjectArrays(
                    changes,
                    deletedIdentities,
                    NonTranslatable.ETW_CHECKIN_SECURITYMAPPING);
            }

            dcServerError serr = null;
            var machine = Environment.MachineName;

            int[] dcRights = null;
            Call("CheckInSecurityMapping", delegate (Boolean firstAttempt)
            {
                dcRights = ServerProxy.CheckInSecurityMapping(
                    out serr,
                    210000090,
                    changes,
                    deletedIdentities,
                    machine);
                PISystem.CheckServerError(serr, firstAttempt);
            });

            securityIds = SetSecurityIds(serr);
            modifyDate = SetModifyDate(serr);

            if (AFETWTrace.IsServerEnabled)
            {
                AFETWTrace.WriteSecurityRightsArray(
                    dcRights,
                    securityIds,
                    NonTranslatable.ETW_CHECKIN_SECURITYMAPPING_RETURN);
            }

            return dcRights;
        }

        /// <summary>
        /// Deletes mappings by ID through the server's check-in call, passing null for changes and
        /// only the identities. Unlike the other mapping methods, it makes no
        /// CheckSecurityIdentitySupported call. It returns nothing; the rights and security IDs it
        /// obtains are used only for the result trace.
        /// </summary>
        internal void DeleteSecurityMappings(
            Guid[] deletedIdentities)
        {
            // The identities are built before tracing, unlike in GetSecurityMappings, because the
            // trace writes these identities rather than the raw Guids.
            var objIdentity = new dcObjectIdentity[deletedIdentities.Length];
            for (int i = 0; i < deletedIdentities.Length; i++)
            {
                objIdentity[i] = new dcObjectIdentity(dcTopObjects.dcAFSecurityMapping, deletedIdentities[i]);
            }

            if (AFETWTrace.IsServerEnabled)
            {
                AFETWTrace.WriteObjectArrays(
                    null,
                    objIdentity,
                    NonTranslatable.ETW_CHECKIN_SECURITYMAPPING);
            }

            dcServerError serr = null;
            var machine = Environment.MachineName;
            int[] dcRights = null;
            // Both the label and the trace events are the check-in ones, so in traces a deletion
            // looks like a check-in with no changes.
            Call("CheckInSecurityMapping", delegate (Boolean firstAttempt)
            {
                dcRights = ServerProxy.CheckInSecurityMapping(
                    out serr,
                    210000090,
                    null,
                    objIdentity,
                    machine);
                PISystem.CheckServerError(serr, firstAttempt);
            });

            // Computed only to feed the result trace; no modify date is read here.
            var securityIds = SetSecurityIds(serr);

            if (AFETWTrace.IsServerEnabled)
            {
                AFETWTrace.WriteSecurityRightsArray(
                    dcRights,
                    securityIds,
                    NonTranslatable.ETW_CHECKIN_SECURITYMAPPING_RETURN);
            }
        }

        /// <summary>
        /// Searches security mappings with the root identity built from PISystem, so the search
        /// covers the whole system rather than one database. The sort field, sort order and
        /// maxCount are packed into one dcQueryOptions before tracing, so the trace shows exactly
        /// what is sent. The search field is sent as its Int32 value.
        /// </summary>
        internal dcSecurityMapping[] FindSecurityMappings(
            String query,
            AFSearchField field,
            AFSortField sortField,
            AFSortOrder sortOrder,
            Int32 maxCount)
        {
            //check version
            CheckSecurityIdentitySupported(true);

            var rootIdentity = new dcObjectIdentity(PISystem);
            var queryOptions = new dcQueryOptions(sortField, sortOrder, maxCount);

            if (AFETWTrace.IsServerEnabled)
            {
                AFETWTrace.Write(
                    NonTranslatable.ETW_FINDSECURITYMAPPINGS,
                    query,
                    field,
                    queryOptions,
                    AFETWTrace.Format(rootIdentity));
            }

            //call server:
            dcSecurityMapping[] retVal = null;

            Call("FindSecurityMappings", delegate (Boolean firstAttempt)
            {
                dcServerError serr;
                retVal = ServerProxy.FindSecurityMappings(
                    out serr,
                    210000090,
                    rootIdentity,
                    query,
                    (Int32)field,
                    queryOptions);
                PISystem.CheckServerError(serr, firstAttempt);
            });

            if (AFETWTrace.IsServerEnabled)
                AFETWTrace.WriteObjectArray(retVal, NonTranslatable.ETW_FINDSECURITYMAPPINGS_RETURN);
            return retVal;
        }

        /// <summary>
        /// Returns the server's full mapping list. It returns null without contacting the server
        /// when CheckSecurityIdentitySupported(false) returns false, so a caller sees null both
        /// when the feature is missing and when the server reply is null.
        /// </summary>
        internal dcSecurityMapping[] GetSecurityMappingList()
        {
            if (!CheckSecurityIdentitySupported(false))
                return null;

            //write trace
            if (AFETWTrace.IsServerEnabled)
                AFETWTrace.Write(NonTranslatable.ETW_GETSECURITYMAPPINGLIST);

            dcSecurityMapping[] retVal = null;
            Call("GetSecurityMappingList", delegate (Boolean firstAttempt)
            {
                dcServerError serr;
                retVal = ServerProxy.GetSecurityMappingList(out serr, 210000090);

                PISystem.CheckServerError(serr, firstAttempt);
            });

            if (AFETWTrace.IsServerEnabled)
                AFETWTrace.WriteObjectArray(retVal, NonTranslatable.ETW_GETSECURITYMAPPINGLIST_RETURN);
            return retVal;
        }

        #endregion

        #region Tables methods

        /// <summary>
        /// Fetches one table by ID, name and version as of queryDate, optionally checking it out
        /// for this machine. The result is null unless the reply has a header with a non-empty ID.
        /// alreadyCheckedOut is taken from the server error in every case.
        /// </summary>
        internal dcTable GetTable(Guid id, Guid versionID, String name, AFTime queryDate, Boolean checkOut, out Boolean alreadyCheckedOut)
        {
            // This identity carries the name and version ID; GetTableHeaders and GetTables build
            // their identities from the ID alone.
            var objIdentity = new dcObjectIdentity(dcTopObjects.dcAFTable, id, name, versionID);
            var machine = Environment.MachineName;

            if (AFETWTrace.IsServerEnabled)
            {
                AFETWTrace.Write(
                    NonTranslatable.ETW_GETTABLE,
                    queryDate,
                    checkOut,
                    AFETWTrace.Format(objIdentity));
            }

            // Kept outside the delegate so CheckAlreadyCheckedOut can inspect it after Call
            // returns.
            dcServerError serr = null;
            dcTable retVal = null;
            Call("GetTable", delegate (Boolean firstAttempt)
                 {
                     // queryDate is sent as its UtcTime value.
                     retVal = ServerProxy.GetTable(out serr, 210000090, objIdentity, queryDate.UtcTime, checkOut, machine);
                     PISystem.CheckServerError(serr, firstAttempt);
                 });

            if (AFETWTrace.IsServerEnabled)
                AFETWTrace.WriteObject(retVal, NonTranslatable.ETW_GETTABLE_RETURN);

            // Assigned before the result is filtered, so the out value is set even when the method
            // returns null.
            alreadyCheckedOut = PISystem.CheckAlreadyCheckedOut(serr);

            // For example, a reply whose Header.ID is Guid.Empty is treated the same as a missing
            // reply and yields null.
            if (retVal != null && retVal.Header != null && retVal.Header.ID != Guid.Empty)
                return retVal;

            return null;
        }

        /// <summary>
        /// Fetches only table headers for the given IDs as of queryDate; there is no checkout and
        /// no machine name. Each ID becomes one table identity, in order.
        /// </summary>
        internal dcTableHeader[] GetTableHeaders(Guid[] ids, AFTime queryDate)
        {
            if (AFETWTrace.IsServerEnabled)
            {
                AFETWTrace.WriteGuidArray(
                    ids,
                    NonTranslatable.ETW_GETTABLEHEADERS,
                    queryDate);
            }

            var objIdentity = new dcObjectIdentity[ids.Length];
            for (int i = 0; i < ids.Length; i++)
            {
                objIdentity[i] = new dcObjectIdentity(dcTopObjects.dcAFTable, ids[i]);
            }

            dcTableHeader[] retVal = null;
            Call("GetTableHeaders", delegate (Boolean firstAttempt)
                {
                    dcServerError serr;
                    // Here queryDate is passed as the AFTime itself, whereas GetTable and
                    // GetTableList pass queryDate.UtcTime.
                    retVal = ServerProxy.GetTableHeaders(out serr, 210000090, objIdentity, queryDate);
                    PISystem.CheckServerError(serr, firstAttempt);
                });

            if (AFETWTrace.IsServerEnabled)
                AFETWTrace.WriteObjectArray(retVal, NonTranslatable.ETW_GETTABLEHEADERS_RETURN);

            return retVal;
        }

        /// <summary>
        /// Batch counterpart of GetTable that uses IDs only, with optional checkout for this
        /// machine. The server array is returned unfiltered, so entries are not screened for empty
        /// headers as GetTable's single result is.
        /// </summary>
        internal dcTable[] GetTables(
            Guid[] ids,
            AFTime queryDate,
            bool checkOut)
        {
            var machine = Environment.MachineName;

            if (AFETWTrace.IsServerEnabled)
            {
                AFETWTrace.WriteGuidArray(
                    ids,
                    NonTranslatable.ETW_GETTABLES,
                    queryDate,
                    checkOut);
            }

            var objIdentity = new dcObjectIdentity[ids.Length];
            for (int i = 0; i < ids.Length; i++)
            {
                objIdentity[i] = new dcObjectIdentity(dcTopObjects.dcAFTable, ids[i]);
            }

            dcTable[] retVal = null;
            Call("GetTables", delegate (Boolean firstAttempt)
            {
                dcServerError serr;
                retVal = ServerProxy.GetTables(out serr, 210000090, objIdentity, queryDate, checkOut, machine);
                PISystem.CheckServerError(serr, firstAttempt);
            });

            if (AFETWTrace.IsServerEnabled)
                AFETWTrace.WriteObjectArray(retVal, true, NonTranslatable.ETW_GETTABLES_RETURN);

            return retVal;
        }

        /// <summary>
        /// Table counterpart of ApplyChangesSecurityMapping: changes and deletions go in one call,
        /// and the security IDs and modify date are read from the server error afterward. No
        /// feature check runs first.
        /// </summary>
        internal int[] ApplyChangesTable(
            dcTable[] changes,
            dcObjectIdentity[] deletedIdentities,
            out Int64[] securityIds,
            out DateTime modifyDate)
        {
            if (AFETWTrace.IsServerEnabled)
            {
                AFETWTrace.WriteObjectArrays(
                    changes,
                    deletedIdentities,
                    NonTranslatable.ETW_APPLYCHANGES_TABLE);
            }

            dcServerError serr = null;
            var machine = Environment.MachineName;

            int[] dcRights = null;
            Call("ApplyChangesTable", delegate (Boolean firstAttempt)
            {
                dcRights = ServerProxy.ApplyChangesTable(out serr, 210000090, changes, deletedIdentities, machine);
                PISystem.CheckServerError(serr, firstAttempt);
            });

            securityIds = SetSecurityIds(serr);
            modifyDate = SetModifyDate(serr);

            if (AFETWTrace.IsServerEnabled)
            {
                AFETWTrace.WriteSecurityRightsArray(
                    dcRights,
                    securityIds,
                    NonTranslatable.ETW_APPLYCHANGES_TABLE_RETURN);
            }

            return dcRights;
        }

        /// <summary>
        /// Checks in table changes and deletions. Besides the rights array, security IDs and modify
        /// date, it reports through updatedUOM the flag the server returns alongside the result.
        /// </summary>
        internal int[] CheckInTable(
            dcTable[] changes,
            dcObjectIdentity[] deletedIdentities,
            out Boolean updatedUOM,
            out Int64[] securityIds,
            out DateTime modifyDate)
        {
            if (AFETWTrace.IsServerEnabled)
            {
                AFETWTrace.WriteObjectArrays(
                    changes,
                    deletedIdentities,
                    NonTranslatable.ETW_CHECKIN_TABLE);
            }

            dcServerError serr = null;
            var machine = Environment.MachineName;

            int[] dcRights = null;
            // A captured local is needed because a C# anonymous method cannot assign an out
            // parameter of the enclosing method. It starts as false to have a definite value and
            // is copied to updatedUOM after Call returns.
            Boolean retUpdatedUOM = false;
            Call("CheckInTable", delegate (Boolean firstAttempt)
            {
                dcRights = ServerProxy.CheckInTable(out retUpdatedUOM, out serr, 210000090, changes, deletedIdentities, machine);
                PISystem.CheckServerError(serr, firstAttempt);
            });
            updatedUOM = retUpdatedUOM;

            securityIds = SetSecurityIds(serr);
            modifyDate = SetModifyDate(serr);

            if (AFETWTrace.IsServerEnabled)
            {
                // The updatedUOM flag is added to the trace here, but not in DeleteTables.
                AFETWTrace.WriteSecurityRightsArray(
                    dcRights,
                    securityIds,
                    NonTranslatable.ETW_CHECKIN_TABLE_RETURN,
                    updatedUOM);
            }

            return dcRights;
        }

        /// <summary>
        /// Deletes tables by ID through the server's check-in call with null changes. The
        /// updated-UOM flag is received but not returned, and the rights and security IDs are used
        /// only for tracing.
        /// </summary>
        internal void DeleteTables(Guid[] deletedIdentities)
        {
            var objIdentity = new dcObjectIdentity[deletedIdentities.Length];
            for (int i = 0; i < deletedIdentities.Length; i++)
            {
                objIdentity[i] = new dcObjectIdentity(dcTopObjects.dcAFTable, deletedIdentities[i]);
            }

            if (AFETWTrace.IsServerEnabled)
            {
                AFETWTrace.WriteObjectArrays(
                    null,
                    objIdentity,
                    NonTranslatable.ETW_CHECKIN_TABLE);
            }

            dcServerError serr = null;
            var machine = Environment.MachineName;
            int[] dcRights = null;
            Boolean retUpdatedUOM = false;
            Call("CheckInTable", delegate (Boolean firstAttempt)
            {
                // retUpdatedUOM must still be supplied because the server method declares it as an
                // out argument.
                dcRights = ServerProxy.CheckInTable(out retUpdatedUOM, out serr, 210000090, null, objIdentity, machine);
                PISystem.CheckServerError(serr, firstAttempt);
            });

            var securityIds = SetSecurityIds(serr);

            if (AFETWTrace.IsServerEnabled)
            {
                AFETWTrace.WriteSecurityRightsArray(
                    dcRights,
                    securityIds,
                    NonTranslatable.ETW_CHECKIN_TABLE_RETURN);
            }
        }

        /// <summary>
        /// Creates a new version of a table with the given version ID, effective date and comment,
        /// and returns the server's table. CheckVersionSupported runs before any trace or server
        /// call. The effective date is sent as UtcTime, and modifyDate is read from the server
        /// error.
        /// </summary>
        internal dcTable CreateVersionTable(dcTable changes, Guid versionID, AFTime effectiveDate, String comment, out DateTime modifyDate)
        {
            CheckVersionSupported();

            if (AFETWTrace.IsServerEnabled)
            {
                AFETWTrace.WriteObject(
                    changes,
                    NonTranslatable.ETW_CREATEVERSION_TABLE,
                    versionID,
                    effectiveDate,
                    comment);
            }

            dcTable retVal = null;

            // Kept outside the delegate so SetModifyDate can read it once Call returns.
            dcServerError serr = null;
            Call("CreateVersionTable", delegate (Boolean firstAttempt)
            {
                retVal = ServerProxy.CreateVersionTable(out serr, 210000090, changes, versionID, effectiveDate.UtcTime, comment);
                PISystem.CheckServerError(serr, firstAttempt);
            });
            modifyDate = SetModifyDate(serr);

            if (AFETWTrace.IsServerEnabled)
                AFETWTrace.WriteObject(retVal, NonTranslatable.ETW_CREATEVERSION_TABLE_RETURN);
            return retVal;
        }

        /// <summary>
        /// Lists table headers under parent as of queryDate, for changes since sinceDate. The
        /// server also reports whether the reply is a full update and its last update time; these
        /// arrive through captured locals and are copied to the out parameters.
        /// </summary>
        internal dcTableHeader[] GetTableList(
            AFObject parent,
            AFTime queryDate,
            DateTime sinceDate,
            AFSortField sortField,
            AFSortOrder sortOrder,
            Int32 maxCount,
            out Boolean fullUpdate,
            out DateTime lastUpdateTime)
        {
            var parentIdentity = new dcObjectIdentity(parent);
            var queryOptions = new dcQueryOptions(sortField, sortOrder, maxCount);

            if (AFETWTrace.IsServerEnabled)
            {
                AFETWTrace.Write(
                    NonTranslatable.ETW_GETTABLELIST,
                    queryDate,
                    sinceDate,
                    queryOptions,
                    AFETWTrace.Format(parentIdentity));
            }

            dcTableHeader[] retVal = null;
            Boolean retFullUpdate = false;
            // DateTime.MinValue only gives the local a definite value before the delegate; the
            // server's output replaces it.
            DateTime retLastUpdateTime = DateTime.MinValue;
            Call("GetTableList", delegate (Boolean firstAttempt)
            {
                dcServerError serr;
                // sinceDate is sent as given, while queryDate is converted to its UtcTime value.
                retVal = ServerProxy.GetTableList(
                    out retFullUpdate,
                    out retLastUpdateTime,
                    out serr,
                    210000090,
                    parentIdentity,
                    queryDate.UtcTime,
                    sinceDate,
                    queryOptions);
                PISystem.CheckServerError(serr, firstAttempt);
            });

            fullUpdate = retFullUpdate;
            lastUpdateTime = retLastUpdateTime;

            if (AFETWTrace.IsServerEnabled)
                AFETWTrace.WriteObjectArray(
                    retVal,
                    NonTranslatable.ETW_GETTABLELIST_RETURN,
                    fullUpdate,
                    lastUpdateTime);
            return retVal;
        }

        //Search
        internal dcTableHeader[] FindTables(
            AFDatabase database,
            String query,
            AFSearchField field,
            AFSortField sortField,
            AFSortOrder sortOrder,
            Int32 maxCount)
        {
            // The search is rooted at the database and evaluated at database.QueryDate. That
            // single queryDate value is used for both the trace and the server call, so the two
            // agree.
            var rootIdentity = new dcObjectIdentity(database);
            AFTime queryDate = database.QueryDate;
            var queryOptions = new dcQueryOptions(sortField, sortOrder, maxCount);

            if (AFETWTrace.IsServerEnabled)
            {
                AFETWTrace.Write(
                    NonTranslatable.ETW_FINDTABLES,
                    queryDate,
                    query,
                    field,
                    queryOptions,
                    AFETWTrace.Format(rootIdentity));
            }

            //call server:
            dcTableHeader[] retVal = null;

            Call("FindTables", delegate (Boolean firstAttempt)
               {
                   dcServerError serr;
                   retVal = ServerProxy.FindTables(
                       out serr,
                       210000090,
                       rootIdentity,
                       queryDate.UtcTime,
                       query,
                       (Int32)field,
                       queryOptions);
                   PISystem.CheckServerError(serr, firstAttempt);
               });

            if (AFETWTrace.IsServerEnabled)
                AFETWTrace.WriteObjectArray(retVal, NonTranslatable.ETW_FINDTABLES_RETURN);
            return retVal;
        }

        /// <summary>
        /// Asks the server for a string result for the table, built from the given column
        /// definitions and the table's AFVersion.VersionID, and returns that string. No feature
        /// check runs first.
        /// </summary>
        internal String FillDataSetWithColumnDefs(AFTable table, dcTableColumnDef[] columnDefs)
        {
            var objIdentity = new dcObjectIdentity(table);

            if (AFETWTrace.IsServerEnabled)
            {
                AFETWTrace.Write(
                    NonTranslatable.ETW_FILLDATASETWITHCOLUMNDEFS,
                    AFETWTrace.Format(objIdentity));
            }

            var machine = Environment.MachineName;
            String retVal = null;
            Call("FillDataSetWithColumnDefs", delegate (Boolean firstAttempt)
            {
                dcServerError serr;
                retVal = ServerProxy.FillDataSetWithColumnDefs(out serr, 210000090, objIdentity, machine, table.AFVersion.VersionID, columnDefs);
                // false is passed here instead of the firstAttempt flag that the other methods
                // forward.
                PISystem.CheckServerError(serr, false);
            });

            if (AFETWTrace.IsServerEnabled)
                AFETWTrace.WriteObject(retVal, NonTranslatable.ETW_FILLDATASETWITHCOLUMNDEFS_RETURN);
            return retVal;
        }

        /// <summary>
        /// Works like FillDataSetWithColumnDefs but also sends table parameters, after
        /// CheckTableParametersSupported. It traces under the same event names, so the two calls
        /// look alike in traces.
        /// </summary>
        internal String FillDataSetWithColumnDefsParameters(AFTable table, dcTableColumnDef[] columnDefs, dcTableParameter[] parameters)
        {
            CheckTableParametersSupported();

            var objIdentity = new dcObjectIdentity(table);

            if (AFETWTrace.IsServerEnabled)
            {
                AFETWTrace.Write(
                    NonTranslatable.ETW_FILLDATASETWITHCOLUMNDEFS,
                    AFETWTrace.Format(objIdentity));
            }

            var machine = Environment.MachineName;
            String retVal = null;
            Call("FillDataSetWithColumnDefsParameters", delegate (Boolean firstAttempt)
            {
                dcServerError serr;
                retVal = ServerProxy.FillDataSetWithColumnDefsParameters(out serr, 210000090, objIdentity, machine, table.AFVersion.VersionID, columnDefs, parameters);
                // As in FillDataSetWithColumnDefs, false is passed in place of firstAttempt.
                PISystem.CheckServerError(serr, false);
            });

            if (AFETWTrace.IsServerEnabled)
                AFETWTrace.WriteObject(retVal, NonTranslatable.ETW_FILLDATASETWITHCOLUMNDEFS_RETURN);
            return retVal;
        }

        #endregion

        #region Table Connection methods

        /// <summary>
        /// Fetches one table connection by ID and name, optionally checking it out for this
        /// machine. The identity has no version. The result is null unless the reply header has a
        /// non-empty ID, and alreadyCheckedOut is read from the server error in every case.
        /// </summary>
        internal dcTableConnection GetTableConnection(
            Guid id,
            String name,
            Boolean checkOut,
            out Boolean alreadyCheckedOut)
        {
            //check version:
            CheckTableConnectionsSupported(true);
            var objIdentity = new dcObjectIdentity(dcTopObjects.dcAFTableConnection, id, name);
            var machine = Environment.MachineName;

            if (AFETWTrace.IsServerEnabled)
            {
                AFETWTrace.Write(
                    NonTranslatable.ETW_GETTABLECONNECTION,
                    checkOut,
                    AFETWTrace.Format(objIdentity),
                    String.Empty);
            }

            // Kept outside the delegate so CheckAlreadyCheckedOut can read it after Call returns.
            dcServerError serr = null;
            dcTableConnection retVal = null;
            Call("GetTableConnection", delegate (Boolean firstAttempt)
                {
                    retVal = ServerProxy.GetTableConnection(out serr, 210000090, objIdentity, checkOut, machine);
                    PISystem.CheckServerError(serr, firstAttempt);
                });


            if (AFETWTrace.IsServerEnabled)
                AFETWTrace.WriteObject(retVal, NonTranslatable.ETW_GETTABLECONNECTION_RETURN);

            alreadyCheckedOut = PISystem.CheckAlreadyCheckedOut(serr);

            // For example, a reply whose header ID is Guid.Empty returns null, just as a null
            // reply does.
            if (retVal != null && retVal.Header != null && retVal.Header.ID != Guid.Empty)
                return retVal;

            return null;
        }

        /// <summary>
        /// Fetches table connection headers for the given IDs after the table-connection feature
        /// check. Each ID becomes one table-connection identity, in order, and the server array is
        /// returned unfiltered.
        /// </summary>
        internal dcTableConnectionHeader[] GetTableConnectionHeaders(Guid[] ids)
        {
            //check version:
            CheckTableConnectionsSupported(true);

            if (AFETWTrace.IsServerEnabled)
            {
                AFETWTrace.WriteGuidArray(
                    ids,
                    NonTranslatable.ETW_GETTABLECONNECTIONHEADERS);
            }

            var objIdentity = new dcObjectIdentity[ids.Length];
            for (int i = 0; i < ids.Length; i++)
            {
                objIdentity[i] = new dcObjectIdentity(dcTopObjects.dcAFTableConnection, ids[i]);
            }

            dcTableConnectionHeader[] retVal = null;
            Call("GetTableConnectionHeaders", delegate (Boolean firstAttempt)
            {
                dcServerError serr;
                retVal = ServerProxy.GetTableConnectionHeaders(out serr, 210000090, objIdentity);
                PISystem.CheckServerError(serr, firstAttempt);
            });

            if (AFETWTrace.IsServerEnabled)
                AFETWTrace.WriteObjectArray(retVal, NonTranslatable.ETW_GETTABLECONNECTIONHEADERS_RETURN);

            return retVal;
        }
        #endregion
    }
}
