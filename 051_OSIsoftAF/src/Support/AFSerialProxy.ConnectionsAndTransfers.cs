using System;
using System.Security;
using System.Security.Principal;
using OSIsoft.AF.Data;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Time;
using OSIsoft.AF.Diagnostics;
using OSIsoft.AF.Search;
using OSIsoft.AF.EventFrame;
using Service = OSIsoft.AF.Service;

namespace OSIsoft.AF.Support
{
    /// <summary>
    /// Provides a client proxy that maps to a server.
    /// </summary>
    internal partial class AFSerialProxy : AFProxy, IDisposable
    {
        #region "TablesCloudOnly API"

        /// <summary>
        /// Return the specified tables, and also checkout them out if <paramref name="checkOut" /> 
        /// is true.  If a table is already checked out, GetTableConnection 
        /// will return the last version of the table along with check-out information.
        /// </summary>
        /// <param name="ids">The ids of the tables or notifications to return.</param>
        /// <param name="queryDate">The time context to use for obtaining the specified tables.</param>
        /// <param name="checkOut">True to check-out the table, false otherwise.</param>
        /// <returns>The specified tables.</returns>
        internal Service.dcTableConnection[] GetTableConnections(Guid[] ids, AFTime queryDate, bool checkOut)
        {
            this.CheckTableConnectionsSupported(true);
            // The client machine name is sent with check-outs so the server can record where a
            // table is checked out.
            string clientMachine = Environment.MachineName;

            // Optimization: Don't bother generating the event/string if event tracing is not enabled
            if (AFETWTrace.IsServerEnabled)
            {
                AFETWTrace.WriteGuidArray(ids, Properties.NonTranslatable.ETW_GETTABLECONNECTIONS, queryDate, checkOut);
            }

            // Each GUID is wrapped as a table-connection identity; an empty ids array yields an
            // empty request, and a null array throws here.
            Service.dcObjectIdentity[] objIdentity = new Service.dcObjectIdentity[ids.Length];

            for (int i = 0; i < ids.Length; i++)
            {
                objIdentity[i] = new Service.dcObjectIdentity(Service.dcTopObjects.MapObjIdentity, ids[i]);
            }

            Service.dcTableConnection[] retVal = null;

            // Call runs the delegate and may run it again on retry, so the delegate only assigns
            // captured locals and does not add to any state.
            Call(nameof(GetTableConnections), delegate (bool firstAttempt)
            {
                Service.dcServerError err;
                // Every call to the server passes this same fixed number as its second argument;
                // keep it consistent with the other calls in this file.
                retVal = ServerProxy.GetTableConnections(out err, 210000090, objIdentity, checkOut, clientMachine);
                // firstAttempt lets the error check treat a failure on a retried attempt
                // differently from one on the first attempt.
                PISystem.CheckServerError(err, firstAttempt);
            }
            );


            if (AFETWTrace.IsServerEnabled)
            {
                AFETWTrace.WriteObjectArray(retVal, true, Properties.NonTranslatable.ETW_GETTABLECONNECTIONS_RETURN);
            }

            return retVal;
        }


        /// <summary>
        /// Apply the changes to the given tables.  Can also resolve any conflict reported when
        /// a table is checked in.
        /// </summary>
        /// <param name="changes">
        /// The tables to update.  Only those tables checked out will be updated.
        /// </param>
        /// <param name="deletedIdentities">
        /// The deleted maps to process.  Only those tables checked out will be deleted.
        /// </param>
        /// <param name="securityIds">Returns the security ids for the changes.</param>
        /// <param name="modifyDate">Returns the modification date for the changes.</param>
        /// <returns>Array of dcRights flags for the given maps and deletions</returns>
        internal int[] ApplyChangesTableConnection(Service.dcTableConnection[] changes, Service.dcObjectIdentity[] deletedIdentities, out long[] securityIds, out DateTime modifyDate)
        {
            this.CheckTableConnectionsSupported(true);

            // Optimization: Don't bother generating the event/string if event tracing is not enabled
            if (AFETWTrace.IsServerEnabled)
            {
                AFETWTrace.WriteObjectArrays(changes, deletedIdentities, Properties.NonTranslatable.ETW_APPLYCHANGES_TABLECONNECTION);
            }

            // Declared outside the delegate so the error from the last attempt is still visible
            // after Call returns.
            Service.dcServerError err = null;
            string clientMachine = Environment.MachineName;
            int[] dcRights = null;

            Call(nameof(ApplyChangesTableConnection), delegate (bool firstAttempt)
            {
                dcRights = ServerProxy.ApplyChangesTableConnection(out err, 210000090, changes, deletedIdentities, clientMachine);
                PISystem.CheckServerError(err, firstAttempt);
            }
            );


            // Security ids and the modification date come back inside the server error object, not
            // the return value, so err must be kept outside the delegate to read them after Call
            // returns.
            securityIds = SetSecurityIds(err);
            modifyDate = SetModifyDate(err);
            if (AFETWTrace.IsServerEnabled)
            {
                AFETWTrace.WriteSecurityRightsArray(dcRights, securityIds, Properties.NonTranslatable.ETW_APPLYCHANGES_TABLECONNECTION_RETURN);
            }

            return dcRights;
        }


        /// <summary>
        /// Check in the given tables, if any.  Also, delete any tables given.
        /// </summary>
        /// <param name="changes">
        /// The tables to updated and checked in.  Can be null for none.
        /// </param>
        /// <param name="deletedIdentities">
        /// The identities of the tables to delete and checked in.  Can be null for none.
        /// </param>
        /// <param name="updatedUOM">Updated UOM result</param>
        /// <param name="securityIds">Security Ids</param>
        /// <param name="modifyDate">Modification date</param>
        /// <returns>Array of dcRights flags for the maps that match the modification</returns>
        internal int[] CheckInTableConnection(Service.dcTableConnection[] changes, Service.dcObjectIdentity[] deletedIdentities, out bool updatedUOM, out long[] securityIds, out DateTime modifyDate)
        {
            this.CheckTableConnectionsSupported(true);

            // Optimization: Don't bother generating the event/string if event tracing is not enabled
            if (AFETWTrace.IsServerEnabled)
            {
                AFETWTrace.WriteObjectArrays(changes, deletedIdentities, Properties.NonTranslatable.ETW_CHECKIN_TABLECONNECTIONS);
            }

            Service.dcServerError err = null;
            string clientMachine = Environment.MachineName;
            int[] dcRights = null;
            // The out value is captured in a local because a delegate cannot assign the method's
            // own out parameter; it is copied out after Call.
            bool retUpdatedUOM = false;

            Call(nameof(CheckInTableConnection), delegate (bool firstAttempt)
            {
                dcRights = ServerProxy.CheckInTableConnection(out retUpdatedUOM, out err, 210000090, changes, deletedIdentities, clientMachine);
                PISystem.CheckServerError(err, firstAttempt);
            }
            );

            updatedUOM = retUpdatedUOM;
            // As with apply changes, these values ride on the error object of the final attempt
            // made by Call.
            securityIds = SetSecurityIds(err);
            modifyDate = SetModifyDate(err);
            if (AFETWTrace.IsServerEnabled)
            {
                AFETWTrace.WriteSecurityRightsArray(dcRights, securityIds, Properties.NonTranslatable.ETW_CHECKIN_TABLECONNECTIONS_RETURN, updatedUOM);
            }

            return dcRights;
        }


        /// <summary>
        /// Delete the tables specified.  Tables are checked out during delete so it is ok for the
        /// passed in changes to not include the basic information of the table.
        /// </summary>
        /// <param name="deletedIdentities">The table identities to delete.</param>
        internal void DeleteTableConnections(Guid[] deletedIdentities)
        {
            // Unlike the other table calls, this one runs no table capability check before calling
            // the server.
            Service.dcObjectIdentity[] objIdentity = new Service.dcObjectIdentity[deletedIdentities.Length];

            for (int i = 0; i < deletedIdentities.Length; i++)
            {
                objIdentity[i] = new Service.dcObjectIdentity(Service.dcTopObjects.MapObjIdentity, deletedIdentities[i]);
            }

            // Optimization: Don't bother generating the event/string if event tracing is not enabled
            if (AFETWTrace.IsServerEnabled)
            {
                AFETWTrace.WriteObjectArrays(null, objIdentity, Properties.NonTranslatable.ETW_CHECKIN_TABLECONNECTIONS);
            }

            Service.dcServerError err = null;
            string clientMachine = Environment.MachineName;
            int[] dcRights = null;
            bool retUpdatedUOM = false;

            // Deletion reuses the check-in service call with no changes and only identities; the
            // trace name is the check-in one as well, so diagnostics show deletes as check-ins.
            Call(nameof(CheckInTableConnection), delegate (bool firstAttempt)
            {
                dcRights = ServerProxy.CheckInTableConnection(out retUpdatedUOM, out err, 210000090, null, objIdentity, clientMachine);
                PISystem.CheckServerError(err, firstAttempt);
            }
            );

            // The security ids are only traced; the modification date and updated UOM flag from
            // the check-in are dropped.
            long[] securityIds = SetSecurityIds(err);
            if (AFETWTrace.IsServerEnabled)
            {
                AFETWTrace.WriteSecurityRightsArray(dcRights, securityIds, Properties.NonTranslatable.ETW_CHECKIN_TABLECONNECTIONS_RETURN);
            }
        }


        /// <summary>
        /// Returns the table connections under a given parent.
        /// </summary>
        /// <param name="parent">
        /// The direct parent of the table connections to return.  
        /// Can be null for core objects (databases or tables).
        /// </param>
        /// <param name="sinceDate">
        /// The time to consider when picking out which tables to return.  All tables
        /// changed at or after the given sinceDate will be returned.
        /// </param>
        /// <param name="sortField">The field to sort items on. Can be left as None.</param>
        /// <param name="sortOrder">The order to sort items in. Can be left as Ascending.</param>
        /// <param name="maxCount">
        /// The maximum number of headers to return.  Service can decide to use a lower number based on
        /// its internal threshholds.
        /// </param>
        /// <param name="fullUpdate">
        /// Returns true if the return the tables is a full list (i.e. the parent was set to
        /// null and the sinceDate was set to DateTime.MinValue).
        /// </param>
        /// <param name="lastUpdateTime">
        /// The last time the list of tables has been updated.  This might 
        /// be significantly in the past due to performance considerations.
        /// The given time can be passed back in to get a list of tables that
        /// have been changed since the last fetching of headers.  Use this number
        /// instead of an estimate or a locally synchronized date-time to
        /// avoid problems with different servers being in different timezones.
        /// </param>
        /// <returns>
        /// An array of headers to use for the tables.
        /// </returns>
        /// <remarks>
        /// This call will not return notifications; it is designed specifcially
        /// for returning TABLEs.
        /// </remarks>
        internal Service.dcTableConnectionHeader[] GetTableConnectionList(AFObject parent, DateTime sinceDate, AFSortField sortField, AFSortOrder sortOrder, int maxCount, out bool fullUpdate, out DateTime lastUpdateTime)
        {
            // Passing false makes the capability check report rather than throw, so callers that
            // only refresh lists get a null result flagged as a full update with no last update
            // time instead of an exception.
            if (!this.CheckTableConnectionsSupported(false))
            {
                fullUpdate = true;
                lastUpdateTime = DateTime.MinValue;
                return null;
            }

            // A null parent gives an identity for core objects such as databases or tables.
            Service.dcObjectIdentity parentIdentity = new Service.dcObjectIdentity(parent);
            Service.dcQueryOptions queryOptions = new Service.dcQueryOptions(sortField, sortOrder, maxCount);

            // Optimization: Don't bother generating the event/string if event tracing is not enabled
            if (AFETWTrace.IsServerEnabled)
            {
                AFETWTrace.Write(Properties.NonTranslatable.ETW_GETTABLECONNECTIONLIST, sinceDate, queryOptions, AFETWTrace.Format(parentIdentity), String.Empty);
            }

            Service.dcTableConnectionHeader[] retVal = null;
            // Locals stand in for the out parameters, which the anonymous delegate cannot capture,
            // and are copied out after Call.
            bool retFullUpdate = false;
            DateTime retLastUpdateTime = DateTime.MinValue;

            Call(nameof(GetTableConnectionList), delegate (bool firstAttempt)
            {
                Service.dcServerError err;
                retVal = ServerProxy.GetTableConnectionList(out retFullUpdate, out retLastUpdateTime, out err, 210000090, parentIdentity, sinceDate, queryOptions);
                PISystem.CheckServerError(err, firstAttempt);
            }
            );

            fullUpdate = retFullUpdate;
            lastUpdateTime = retLastUpdateTime;
            if (AFETWTrace.IsServerEnabled)
            {
                AFETWTrace.WriteObjectArray(retVal, Properties.NonTranslatable.ETW_GETTABLECONNECTIONLIST_RETURN, fullUpdate, lastUpdateTime);
            }

            return retVal;
        }


        /// <summary>
        /// Find the specified tables based on a query string.
        /// </summary>
        /// <param name="database">The database to search.  Not optional.</param>
        /// <param name="query">
        /// The query string to use.  The format is
        /// name:=table* or desc:=table*
        /// 
        /// Grouping operators can be used, such as (), and, or, xor, not (or !), etc.
        /// Wildcards (*, ?, [ ]) are supported if enabled on the server.
        /// </param>
        /// <param name="field">
        /// Which field to apply the query against (name, description, category, username).
        /// </param>
        /// <param name="sortField">The field to sort items on. Can be left as None.</param>
        /// <param name="sortOrder">The order to sort items in. Can be left as Ascending.</param>
        /// <param name="maxCount">The max number to return.</param>
        /// <returns>Resulting list of table headers.</returns>
        /// <remarks>
        /// This call will not return notifications; it is designed specifcially
        /// for returning TABLEs.
        /// </remarks>
        internal Service.dcTableConnectionHeader[] FindTableConnections(AFDatabase database, string query, AFSearchField field, AFSortField sortField, AFSortOrder sortOrder, int maxCount)
        {
            this.CheckTableConnectionsSupported(true);

            Service.dcObjectIdentity rootIdentity = new Service.dcObjectIdentity(database);
            // The search runs at the database's own query date, so results match the time context
            // the database is viewed at.
            AFTime queryDate = database.QueryDate;
            Service.dcQueryOptions queryOptions = new Service.dcQueryOptions(sortField, sortOrder, maxCount);

            // Optimization: Don't bother generating the event/string if event tracing is not enabled
            if (AFETWTrace.IsServerEnabled)
            {
                AFETWTrace.Write(Properties.NonTranslatable.ETW_FINDTABLECONNECTIONS, queryDate, query, field, queryOptions, AFETWTrace.Format(rootIdentity));
            }

            Service.dcTableConnectionHeader[] retVal = null;

            Call(nameof(FindTableConnections), delegate (bool firstAttempt)
            {
                Service.dcServerError err;
                // The search field is sent as its integer enum value, so the enum numbering must
                // match what the server expects.
                retVal = ServerProxy.FindTableConnections(out err, 210000090, rootIdentity, query, (int)field, queryOptions);
                PISystem.CheckServerError(err, firstAttempt);
            }
            );

            if (AFETWTrace.IsServerEnabled)
            {
                AFETWTrace.WriteObjectArray(retVal, Properties.NonTranslatable.ETW_FINDTABLECONNECTIONS_RETURN);
            }

            return retVal;
        }

        #endregion


        #region "DbEncryption"

        internal Service.dcPasswordEncryptionPublicKey GetPasswordEncryptionPublicKey()
        {
            // Password key support is checked with the table capability because the server added
            // both together; a server without tables throws here.
            this.CheckTableConnectionsSupported(true); // We tie this support to the Tables support, as from an AF Server standpoint, this support came in together.

            // Optimization: Don't bother generating the event/string if event tracing is not enabled
            if (AFETWTrace.IsServerEnabled)
            {
                AFETWTrace.Write(Properties.NonTranslatable.ETW_GETPASSWORDENCRYPTIONKEY);
            }

            Service.dcPasswordEncryptionPublicKey retVal = null;

            Call(nameof(GetPasswordEncryptionPublicKey), delegate (bool firstAttempt)
            {
                Service.dcServerError err;
                // Unlike the other calls this one sends no fixed number or client machine name.
                retVal = ServerProxy.GetPasswordEncryptionPublicKey(out err);
                PISystem.CheckServerError(err, firstAttempt);
            }
            );

            if (AFETWTrace.IsServerEnabled)
            {
                // Only the event name is traced on return, so the key itself never reaches the
                // trace.
                AFETWTrace.Write(Properties.NonTranslatable.ETW_GETPASSWORDENCRYPTIONKEY_RETURN);
            }

            return retVal;
        }

        #endregion


        #region "TransferObject"

        /// <summary>
        /// Return the specified transfer, and also checkout the transfer if <paramref name="checkOut" /> 
        /// is true.  If the transfer is already checked out, GetTransfer 
        /// will return the last version of the transfer along with checkout information.
        /// </summary>
        /// <param name="id">The id of the transfer to return.</param>
        /// <param name="name">
        /// The possible name of the transfer to return.  Can be set to
        /// String.Empty or null to not be used.
        /// </param>
        /// <param name="checkOut">True to check-out the transfer, false otherwise.</param>
        /// <param name="alreadyCheckedOut">
        /// True if the transfer is already checked out; note that even if the checked-out flag
        /// is set to true, the transfer might be returned (to see who has it or what was checked in)
        /// but it will still be marked as checkout.
        /// </param>
        /// <returns>The requested transfer.</returns>
        internal Service.dcTransfer GetTransfer(Guid id, string name, bool checkOut, out bool alreadyCheckedOut)
        {
            this.CheckTransfersSupported(true);

            // The name is sent along with the id as a possible match; an empty or null name is not
            // used by the server.
            Service.dcObjectIdentity objIdentity = new Service.dcObjectIdentity(Service.dcTopObjects.TransferObjIdentity, id, name);
            string clientMachine = Environment.MachineName;

            // Optimization: Don't bother generating the event/string if event tracing is not enabled
            if (AFETWTrace.IsServerEnabled)
            {
                AFETWTrace.Write(Properties.NonTranslatable.ETW_GETTRANSFER, checkOut, AFETWTrace.Format(objIdentity));
            }

            Service.dcServerError err = null;
            Service.dcTransfer retVal = null;

            Call(nameof(GetTransfer), delegate (bool firstAttempt)
            {
                retVal = ServerProxy.GetTransfer(out err, 210000090, objIdentity, checkOut, clientMachine);
                PISystem.CheckServerError(err, firstAttempt);
            }
            );


            if (AFETWTrace.IsServerEnabled)
            {
                AFETWTrace.WriteObject(retVal, Properties.NonTranslatable.ETW_GETTRANSFER_RETURN);
            }
            // Read from the error object the server filled in, so it reflects the last attempt
            // made inside Call; it is computed before the null test so the flag is set even when
            // no transfer comes back.
            alreadyCheckedOut = PISystem.CheckAlreadyCheckedOut(err);
            // An empty header ID counts as not found, so a null return can come with
            // alreadyCheckedOut still reporting the server's check-out state.
            if (retVal != null && retVal.Header != null && !retVal.Header.ID.Equals(Guid.Empty))
            {
                return retVal;
            }

            return null;
        }


        /// <summary>
        /// Returns only the headers of the specified transfer objects.
        /// </summary>
        /// <param name="ids">
        /// An array of transfer object ids.
        /// The array can be zero length and you'll get a zero length return value.
        /// </param>
        /// <returns>The headers of the specified transfer objects.</returns>
        internal Service.dcTransferHeader[] GetTransferHeaders(Guid[] ids)
        {
            this.CheckTransfersSupported(true);

            // Optimization: Don't bother generating the event/string if event tracing is not enabled
            if (AFETWTrace.IsServerEnabled)
            {
                AFETWTrace.WriteGuidArray(ids, Properties.NonTranslatable.ETW_GETTRANSFERHEADERS);
            }

            // A zero length ids array gives a zero length request and, per the contract, a zero
            // length result.
            Service.dcObjectIdentity[] objIdentity = new Service.dcObjectIdentity[ids.Length];

            for (int i = 0; i < ids.Length; i++)
            {
                objIdentity[i] = new Service.dcObjectIdentity(Service.dcTopObjects.TransferObjIdentity, ids[i]);
            }

            Service.dcTransferHeader[] retVal = null;

            Call(nameof(GetTransferHeaders), delegate (bool firstAttempt)
            {
                Service.dcServerError err;
                retVal = ServerProxy.GetTransferHeaders(out err, 210000090, objIdentity);
                PISystem.CheckServerError(err, firstAttempt);
            }
            );

            if (AFETWTrace.IsServerEnabled)
            {
                AFETWTrace.WriteObjectArray(retVal, Properties.NonTranslatable.ETW_GETTRANSFERHEADERS_RETURN);
            }

            return retVal;
        }


        /// <summary>
        /// Return the specified transfers, and also checkout the transfers if <paramref name="checkOut" /> 
        /// is true.  If a transfer is already checked out, GetTransfer 
        /// will return the last version of the transfer along with check-out information.
        /// </summary>
        /// <param name="ids">The ids of the transfers or notifications to return.</param>
        /// <param name="checkOut">True to check-out the transfer, false otherwise.</param>
        /// <returns>The requested transfers.</returns>
        internal Service.dcTransfer[] GetTransfers(Guid[] ids, bool checkOut)
        {
            this.CheckTransfersSupported(true);
            string clientMachine = Environment.MachineName;

            // Optimization: Don't bother generating the event/string if event tracing is not enabled
            if (AFETWTrace.IsServerEnabled)
            {
                AFETWTrace.WriteGuidArray(ids, Properties.NonTranslatable.ETW_GETTRANSFERS, checkOut);
            }

            // Each GUID is wrapped as a transfer identity; a null ids array throws here.
            Service.dcObjectIdentity[] objIdentity = new Service.dcObjectIdentity[ids.Length];

            for (int i = 0; i < ids.Length; i++)
            {
                objIdentity[i] = new Service.dcObjectIdentity(Service.dcTopObjects.TransferObjIdentity, ids[i]);
            }

            Service.dcTransfer[] retVal = null;

            Call(nameof(GetTransfers), delegate (bool firstAttempt)
            {
                Service.dcServerError err;
                retVal = ServerProxy.GetTransfers(out err, 210000090, objIdentity, checkOut, clientMachine);
                PISystem.CheckServerError(err, firstAttempt);
            }
            );


            if (AFETWTrace.IsServerEnabled)
            {
                AFETWTrace.WriteObjectArray(retVal, true, Properties.NonTranslatable.ETW_GETTRANSFERS_RETURN);
            }

            return retVal;
        }


        /// <summary>
        /// Apply the changes to the given transfers.  Can also resolve any conflict reported when
        /// a transfer is checked in.
        /// </summary>
        /// <param name="changes">
        /// The transfers to update.  Only those transfers checked out will be updated.
        /// </param>
        /// <param name="deletedIdentities">
        /// The deleted transfers to process.  Only those transfers checked out will be deleted.
        /// </param>
        /// <param name="securityIds">Returns the security ids for the transfer's changes.</param>
        /// <param name="modifyDate">Returns the modification date for the transfer's changes.</param>
        /// <returns>Array of dcRights flags for the given transfer and deletions</returns>
        internal int[] ApplyChangesTransfer(Service.dcTransfer[] changes, Service.dcObjectIdentity[] deletedIdentities, out long[] securityIds, out DateTime modifyDate)
        {
            this.CheckTransfersSupported(true);

            // Optimization: Don't bother generating the event/string if event tracing is not enabled
            if (AFETWTrace.IsServerEnabled)
            {
                AFETWTrace.WriteObjectArrays(changes, deletedIdentities, Properties.NonTranslatable.ETW_APPLYCHANGES_TRANSFER);
            }

            Service.dcServerError err = null;
            string clientMachine = Environment.MachineName;
            int[] dcRights = null;

            Call(nameof(ApplyChangesTransfer), delegate (bool firstAttempt)
            {
                dcRights = ServerProxy.ApplyChangesTransfer(out err, 210000090, changes, deletedIdentities, clientMachine);
                PISystem.CheckServerError(err, firstAttempt);
            }
            );

            // Security ids and the modification date are carried on the server error object, so
            // err is declared outside the delegate to survive the retries.
            securityIds = SetSecurityIds(err);
            modifyDate = SetModifyDate(err);
            if (AFETWTrace.IsServerEnabled)
            {
                AFETWTrace.WriteSecurityRightsArray(dcRights, securityIds, Properties.NonTranslatable.ETW_APPLYCHANGES_TRANSFER_RETURN);
            }

            return dcRights;
        }


        /// <summary>
        /// Check in the given transfers, if any.  Also delete any transfers given.
        /// </summary>
        /// <param name="changes">
        /// The transfers to updated and checked in.  Can be null for none.
        /// </param>
        /// <param name="deletedIdentities">
        /// The identities of the transfers to delete and checked in.  Can be null for none.
        /// </param>
        /// <param name="updatedUOM">True if the UOM was updated as well, false otherwise</param>
        /// <param name="securityIds">Returns the security ids for the changes.</param>
        /// <param name="modifyDate">Returns the modification date for the changes.</param>
        /// <returns>Array of dcRights flags for the transfers that match the modification</returns>
        internal int[] CheckInTransfer(Service.dcTransfer[] changes, Service.dcObjectIdentity[] deletedIdentities, out bool updatedUOM, out long[] securityIds, out DateTime modifyDate)
        {
            this.CheckTransfersSupported(true);

            // Optimization: Don't bother generating the event/string if event tracing is not enabled
            if (AFETWTrace.IsServerEnabled)
            {
                AFETWTrace.WriteObjectArrays(changes, deletedIdentities, Properties.NonTranslatable.ETW_CHECKIN_TRANSFER);
            }

            Service.dcServerError err = null;
            string clientMachine = Environment.MachineName;
            int[] dcRights = null;
            bool retUpdatedUOM = false;

            Call(nameof(CheckInTransfer), delegate (bool firstAttempt)
            {
                dcRights = ServerProxy.CheckInTransfer(out retUpdatedUOM, out err, 210000090, changes, deletedIdentities, clientMachine);
                PISystem.CheckServerError(err, firstAttempt);
            }
            );

            updatedUOM = retUpdatedUOM;
            securityIds = SetSecurityIds(err);
            modifyDate = SetModifyDate(err);
            if (AFETWTrace.IsServerEnabled)
            {
                AFETWTrace.WriteSecurityRightsArray(dcRights, securityIds, Properties.NonTranslatable.ETW_CHECKIN_TRANSFER_RETURN, updatedUOM);
            }

            return dcRights;
        }


        /// <summary>
        /// Delete the transfer specified.  The transfer is checked out during
        /// delete so it is ok for the passed in changes to not include the
        /// basic information of the transfer.
        /// </summary>
        /// <param name="deletedIdentities">The transfer ids to delete.</param>
        internal void DeleteTransfers(Guid[] deletedIdentities)
        {
            // Unlike the other transfer calls, this one runs no transfers capability check before
            // calling the server.
            Service.dcObjectIdentity[] objIdentity = new Service.dcObjectIdentity[deletedIdentities.Length];

            for (int i = 0; i < deletedIdentities.Length; i++)
            {
                objIdentity[i] = new Service.dcObjectIdentity(Service.dcTopObjects.TransferObjIdentity, deletedIdentities[i]);
            }

            // Optimization: Don't bother generating the event/string if event tracing is not enabled
            if (AFETWTrace.IsServerEnabled)
            {
                AFETWTrace.WriteObjectArrays(null, objIdentity, Properties.NonTranslatable.ETW_CHECKIN_TRANSFER);
            }

            Service.dcServerError err = null;
            string clientMachine = Environment.MachineName;
            int[] dcRights = null;
            bool retUpdatedUOM = false;

            // Deletion reuses the check-in service call with a null change list, so the server
            // deletes and checks in the given transfers in one step.
            Call(nameof(CheckInTransfer), delegate (bool firstAttempt)
            {
                dcRights = ServerProxy.CheckInTransfer(out retUpdatedUOM, out err, 210000090, null, objIdentity, clientMachine);
                PISystem.CheckServerError(err, firstAttempt);
            }
            );

            // The security ids are only traced; the modification date and updated UOM flag from
            // the check-in are dropped.
            long[] securityIds = SetSecurityIds(err);
            if (AFETWTrace.IsServerEnabled)
            {
                AFETWTrace.WriteSecurityRightsArray(dcRights, securityIds, Properties.NonTranslatable.ETW_CHECKIN_TRANSFER_RETURN);
            }
        }


        /// <summary>
        /// Returns the transfers under a given parent.
        /// </summary>
        /// <param name="findType">Specifies whether Transfers/Templates are returned (or both)</param>
        /// <param name="parent">
        /// The direct parent of the transfers to return.  
        /// Can be null for core objects (databases or transfers).
        /// </param>
        /// <param name="sinceDate">
        /// The time to consider when picking out which transfers to return.  All transfers
        /// changed at or after the given sinceDate will be returned.
        /// </param>
        /// <param name="sortField">The field to sort items on. Can be left as None.</param>
        /// <param name="sortOrder">The order to sort items in. Can be left as Ascending.</param>
        /// <param name="maxCount">
        /// The maximum number of headers to return.  Service can decide to use a lower number based on
        /// its internal threshholds.
        /// </param>
        /// <param name="fullUpdate">
        /// Returns true if the return the transfers is a full list (i.e. the parent was setas null and the sinceDate was set to DateTime.MinValue).
        /// </param>
        /// <param name="lastUpdateTime">
        /// The last time the list of transfers has been updated.  This might 
        /// be significantly in the past due to performance considerations.
        /// The given time can be passed back in to get a list of transfers that
        /// have been changed since the last fetching of headers.  Use this number
        /// instead of an estimate or a locally synchronized date-time to
        /// avoid problems with different servers being in different timezones.
        /// </param>
        /// <returns>An array of headers to use for the transfers.</returns>
        /// <remarks>
        /// This call will not return notifications; it is designed specifcially
        /// for returning TRANSFERs.
        /// </remarks>
        internal Service.dcTransferHeader[] GetTransferList(Service.dcTransferCollections findType, AFObject parent, DateTime sinceDate, AFSortField sortField, AFSortOrder sortOrder, int maxCount, out bool fullUpdate, out DateTime lastUpdateTime)
        {
            // This list is gated on the transfers capability like every other transfer call here;
            // when unsupported it reports a full, empty update instead of throwing.
            if (!this.CheckTransfersSupported(false))
            {
                fullUpdate = true;
                lastUpdateTime = DateTime.MinValue;
                return null;
            }

            Service.dcObjectIdentity parentIdentity = new Service.dcObjectIdentity(parent);
            Service.dcQueryOptions queryOptions = new Service.dcQueryOptions(sortField, sortOrder, maxCount);

            // Optimization: Don't bother generating the event/string if event tracing is not enabled
            if (AFETWTrace.IsServerEnabled)
            {
                AFETWTrace.Write(Properties.NonTranslatable.ETW_GETTRANSFERLIST, findType, sinceDate, queryOptions, AFETWTrace.Format(parentIdentity));
            }

            Service.dcTransferHeader[] retVal = null;
            // Locals stand in for the out parameters, which the anonymous delegate cannot capture.
            bool retFullUpdate = false;
            DateTime retLastUpdateTime = DateTime.MinValue;

            Call(nameof(GetTransferList), delegate (bool firstAttempt)
            {
                Service.dcServerError err;
                // findType goes to the server as a byte, so its enum values must fit in a byte.
                retVal = ServerProxy.GetTransferList(out retFullUpdate, out retLastUpdateTime, out err, 210000090, (byte)findType, parentIdentity, sinceDate, queryOptions);
                PISystem.CheckServerError(err, firstAttempt);
            }
            );

            fullUpdate = retFullUpdate;
            lastUpdateTime = retLastUpdateTime;
            if (AFETWTrace.IsServerEnabled)
            {
                AFETWTrace.WriteObjectArray(retVal, Properties.NonTranslatable.ETW_GETTRANSFERLIST_RETURN, fullUpdate, lastUpdateTime);
            }

            return retVal;
        }


        /// <summary>
        /// Find the specified transfers based on a query string.
        /// </summary>
        /// <param name="database">The database to search.  Not optional.</param>
        /// <param name="query">
        /// The query string to use.  The format is
        /// name:=transfer* or desc:=transfer*
        /// 
        /// Grouping operators can be used, such as (), and, xor, not, etc.
        /// Wildcards (*, ?, [ ]) are supported if the server allows.
        /// </param>
        /// <param name="field">
        /// Which field to apply the query against (name, description, category, username).
        /// </param>
        /// <param name="sortField">The field to sort items on. Can be left as None.</param>
        /// <param name="sortOrder">The order to sort items in. Can be left as Ascending.</param>
        /// <param name="maxCount">The max number to return.</param>
        /// <returns>An array of resulting transfer headers.</returns>
        /// <remarks>
        /// This call will not return notifications; it is designed specifcially
        /// for returning TRANSFERs.
        /// </remarks>
        internal Service.dcTransferHeader[] FindTransfers(AFDatabase database, string query, AFSearchField field, AFSortField sortField, AFSortOrder sortOrder, int maxCount)
        {
            this.CheckTransfersSupported(true);

            Service.dcObjectIdentity rootIdentity = new Service.dcObjectIdentity(database);
            Service.dcQueryOptions queryOptions = new Service.dcQueryOptions(sortField, sortOrder, maxCount);

            // Optimization: Don't bother generating the event/string if event tracing is not enabled
            if (AFETWTrace.IsServerEnabled)
            {
                AFETWTrace.Write(Properties.NonTranslatable.ETW_FINDTRANSFERS, query, field, queryOptions, AFETWTrace.Format(rootIdentity));
            }

            Service.dcTransferHeader[] retVal = null;

            Call(nameof(FindTransfers), delegate (bool firstAttempt)
            {
                Service.dcServerError err;
                retVal = ServerProxy.FindTransfers(out err, 210000090, rootIdentity, query, (int)field, queryOptions);
                PISystem.CheckServerError(err, firstAttempt);
            }
            );

            if (AFETWTrace.IsServerEnabled)
            {
                AFETWTrace.WriteObjectArray(retVal, Properties.NonTranslatable.ETW_FINDTRANSFERS_RETURN);
            }

            return retVal;
        }

        /// <summary>
        /// Finds transfers using the provided query options
        /// </summary>
        /// <param name="database">The database to search.</param>
        /// <param name="searchMode">The time matching option to apply for the provided duration.</param>
        /// <param name="startTime">The fixed start time to evaluate the query.</param>
        /// <param name="endTime">The fixed end time for evaluating the query.</param>
        /// <param name="nameFilter">Apply wild card filtering against the names of transfers in the database.</param>
        /// <param name="source">The source element to filter the search with. Passing null will search all.</param>
        /// <param name="destination">Optional destination element to filter with. Pass null to filter for all.</param>
        /// <param name="categoryID">Guid of the category to filter the search with.</param>
        /// <param name="templateID">Guid of the template to filter the search with.</param>
        /// <param name="sortField">The field to sort items on.</param>
        /// <param name="sortOrder">The order to sort items in.</param>
        /// <param name="maxCount">The maximum amount of transfers returned.</param>
        /// <returns>An array of resulting transfer headers.</returns>
        internal Service.dcTransferHeader[] FindTransfersByTime(AFDatabase database, AFSearchMode searchMode, DateTime startTime, DateTime endTime,
            string nameFilter, AFBaseElement source, AFBaseElement destination, Guid categoryID, Guid templateID, AFSortField sortField, AFSortOrder sortOrder, int maxCount)
        {
            this.CheckTransfersSupported(true);

            Service.dcObjectIdentity rootIdentity = new Service.dcObjectIdentity(database);
            // A null source or destination leaves its identity null, which the server takes as no
            // filter on that side.
            Service.dcObjectIdentity sourceIdentity = null;
            if (source != null)
                sourceIdentity = new Service.dcObjectIdentity(source);
            Service.dcObjectIdentity destinationIdentity = null;
            if (destination != null)
                destinationIdentity = new Service.dcObjectIdentity(destination);

            Service.dcQueryOptions queryOptions = new Service.dcQueryOptions(sortField, sortOrder, maxCount);

            // Optimization: Don't bother generating the event/string if event tracing is not enabled
            if (AFETWTrace.IsServerEnabled)
            {
                AFETWTrace.Write(Properties.NonTranslatable.ETW_FINDTRANSFERS_BYTIME, searchMode, startTime, endTime, nameFilter, AFETWTrace.Format(sourceIdentity), AFETWTrace.Format(destinationIdentity), categoryID, templateID, queryOptions, AFETWTrace.Format(rootIdentity));
            }

            Service.dcTransferHeader[] retVal = null;

            Call(nameof(FindTransfersByTime), delegate (bool firstAttempt)
            {
                Service.dcServerError err;
                // The search mode goes to the server as a byte, so its enum values must fit in a
                // byte.
                retVal = ServerProxy.FindTransfersByTime(out err, 210000090, rootIdentity, (byte)searchMode, queryOptions, startTime, endTime,
                                                                sourceIdentity, destinationIdentity, nameFilter, categoryID, templateID);
                PISystem.CheckServerError(err, firstAttempt);
            }
            );

            if (AFETWTrace.IsServerEnabled)
            {
                AFETWTrace.WriteObjectArray(retVal, Properties.NonTranslatable.ETW_FINDTRANSFERS_BYTIME_RETURN);
            }

            return retVal;
        }

        /// <summary>
        /// Reads one stored value by owner, version id and value id.
        /// </summary>
        internal Service.dcValue GetValue(AFObject owner, Guid versionID, Guid id)
        {
            Service.dcObjectIdentity ownerIdentity = new Service.dcObjectIdentity(owner);
            return GetValue(ownerIdentity, versionID, id);
        }

        /// <summary>
        /// The public overload turns the owner into an identity; this one does the traced, retried
        /// server call.
        /// </summary>
        private Service.dcValue GetValue(Service.dcObjectIdentity objIdentity, Guid versionID, Guid id)
        {
            // Optimization: Don't bother generating the event/string if event tracing is not enabled
            if (AFETWTrace.IsServerEnabled)
            {
                AFETWTrace.Write(Properties.NonTranslatable.ETW_GETVALUE, versionID, id, AFETWTrace.Format(objIdentity));
            }

            Service.dcValue retVal = null;

            Call(nameof(GetValue), delegate (bool firstAttempt)
            {
                Service.dcServerError err;
                retVal = ServerProxy.GetValue(out err, 210000090, objIdentity, versionID, id);
                PISystem.CheckServerError(err, firstAttempt);
            }
            );


            if (AFETWTrace.IsServerEnabled)
            {
                AFETWTrace.WriteObject(retVal, Properties.NonTranslatable.ETW_GETVALUE_RETURN);
            }

            return retVal;
        }

        #endregion

    }
}
