using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using OSIsoft.PI.Resources;

namespace OSIsoft.PI.Net
{
    /// <summary>
    /// Static entry points that drive the server's AFLink subsystem. Each call opens its own
    /// operation handle, sends one query table through GetSubsystemInfo and throws the handle's
    /// error if one is set.
    /// </summary>
    public class PIAFLink
    {
        /// <summary>
        /// Values sent as "BDBAnalysisFlag" in a "BDBAnalysis" query. The numbers are part of the
        /// server protocol, so changing them changes what the server does.
        /// </summary>
        private enum BdbAnalysisFlags
        {
            GetValidationStatus = 0,
            InitiateValidation = 1,
            GetEventGenStats = 2,
            GetUnmappedPIIdentities = 4
        }

        /// <summary>
        /// Gets the list of PI Mapping Identities in AFLink's Batch Database that 
        /// were not mapped to any AF Analysis
        /// </summary>
        /// <param name="clientChannel">A client channel to an AF Server</param>
        /// <returns>An IEnumerable of the unmapped identity names</returns>
        public static IEnumerable<string> GetBatchDatabaseUnmappedIdentities(ClientChannel clientChannel)
        {
            if (clientChannel == null)
                throw new ArgumentNullException("clientChannel");

            // The module database check gates this call, not the batch database check used by the
            // other BDB methods.
            Version version;
            if (!clientChannel.ServerVersion.SupportAFLinkModuleDatabase(out version))
                throw new PIVersionNotSupportedException(Localizable.AFLink_NotSupported, version);

            // This is an iterator, so nothing here runs until the caller starts enumerating. The
            // handle, query and result stay open until enumeration finishes or the enumerator is
            // disposed.
            using (var operationHandle = new OperationHandle(clientChannel, PIObjectType.User, true))
            using (var query = new VariantTableTable())
            using (var args = new VariantTable())
            {
                // The documentation for AFLink says that if BDBAnalysisFlag is set to GetUnmappedPIIdentities, all other 
                // parameters are ignored. Unfortunately, this is not true (particularly before AFLink 2.5).
                // If you pass any other flags, AFLink will parse "BDBIdentityMappingTable" and "BDBAnalysis.BDBAnalysisFlag.
                // Documentation also says that the function will return the Unmapped PI Identities. But if "BDBIdentityMappingTable" 
                // is there, then it will return "Status"  and will not return "BDBUnmappedPIIdentities".
                args.Add("BDBAnalysisFlag", (int)BdbAnalysisFlags.GetUnmappedPIIdentities);
                // Only the single flag is sent. Adding "BDBIdentityMappingTable" or other flags
                // makes the server answer with "Status" instead of the identity list.
                query.Add("BDBAnalysis", args);

                IVariantTableTable result;
                ServiceOperations.ServiceOperationFactory.Operations.GetSubsystemInfo(operationHandle,
                    Subsystem.AFLink, SubsystemQueryOptions.BDBValidate, query, out result);
                // On error, the result is disposed before throwing because the finally block below
                // has not been entered yet.
                if (operationHandle.Error != null)
                {
                    result.Dispose();
                    throw operationHandle.Error;
                }
                IVariantTable dbMissedTable = null;
                try
                {
                    // A missing key produces an empty sequence, not an exception.
                    if (result.TryGetValue("BDBUnmappedPIIdentities", out dbMissedTable))
                    {
                        foreach (var pair in dbMissedTable)
                            yield return pair.Key;
                    }
                }
                finally
                {
                    // Nested tables are disposed before their parent result. This order is
                    // repeated in every method that reads a sub-table.
                    dbMissedTable?.Dispose();
                    result.Dispose();
                }
            }
        }

        /// <summary>
        /// Start an analysis on AFLink's Batch Database
        /// </summary>
        /// <param name="clientChannel">A client channel to an AF Server</param>
        public static void StartBatchDatabaseAnalysis(ClientChannel clientChannel)
        {
            if (clientChannel == null)
                throw new ArgumentNullException("clientChannel");

            Version version;
            if (!clientChannel.ServerVersion.SupportAFLinkBatchDatabase(out version))
                throw new PIVersionNotSupportedException("AFLink batch database operations are not supported",
                    version);

            using (var operationHandle = new OperationHandle(clientChannel, PIObjectType.User, true))
            using (var query = new VariantTableTable())
            using (var args = new VariantTable())
            {
                // Validation runs on the server side. This call only starts it;
                // GetBatchDatabaseAnalysisStatus reports progress.
                args.Add("BDBAnalysisFlag", (int)BdbAnalysisFlags.InitiateValidation);
                query.Add("BDBAnalysis", args);
                IVariantTableTable result;
                ServiceOperations.ServiceOperationFactory.Operations.GetSubsystemInfo(operationHandle,
                    Subsystem.AFLink, SubsystemQueryOptions.BDBValidate, query, out result);
                // The result carries nothing useful here, so it is disposed before the error
                // check, and it is disposed on both paths.
                result.Dispose();
                if (operationHandle.Error != null)
                    throw operationHandle.Error;
            }
        }

        /// <summary>
        /// Request PI attribute configuration recorded in the AFLink Batch Database be moved to the AF Server for mapping to AF Elements and AF Attributes
        /// </summary>
        /// <param name="clientChannel">A client channel to an AF Server</param>
        public static void StartBatchDatabaseMigration(ClientChannel clientChannel)
        {
            if (clientChannel == null)
                throw new ArgumentNullException("clientChannel");

            Version version;
            if (!clientChannel.ServerVersion.SupportAFLinkBatchDatabase(out version))
                throw new PIVersionNotSupportedException("AFLink batch database operations are not supported",
                    version);

            using (var operationHandle = new OperationHandle(clientChannel, PIObjectType.User, true))
            using (var query = new VariantTableTable())
            {
                // The query is sent empty because the BDBMigrateIdentifier option alone selects
                // the migration.
                IVariantTableTable result;
                ServiceOperations.ServiceOperationFactory.Operations.GetSubsystemInfo(operationHandle,
                    Subsystem.AFLink, SubsystemQueryOptions.BDBMigrateIdentifier, query, out result);
                result.Dispose();
                if (operationHandle.Error != null)
                    throw operationHandle.Error;
            }
        }

        /// <summary>
        /// Gets the status of the migration of PI attribute configuration recorded in the AFLink Batch Database
        /// to the AF Server for mapping to AF Elements and AF Attributes
        /// </summary>
        /// <param name="clientChannel">A client channel to an AF Server</param>
        /// <returns>Returns a OSIsoft.PI.Net.PIAFLinkBatchDatabaseStatistics object</returns>
        public static PIAFLinkBatchDatabaseStatistics GetBatchDatabaseStatistics(ClientChannel clientChannel)
        {
            if (clientChannel == null)
                throw new ArgumentNullException("clientChannel");

            Version version;
            if (!clientChannel.ServerVersion.SupportAFLinkBatchDatabase(out version))
                throw new PIVersionNotSupportedException("AFLink batch database operations are not supported",
                    version);

            using (var operationHandle = new OperationHandle(clientChannel, PIObjectType.User, true))
            using (var query = new VariantTableTable())
            using (var args = new VariantTable())
            {
                // The key named here is also the key read back from the result below.
                args.Add("BDB2EFMigrationStatus", true);
                query.Add("Query", args);

                IVariantTableTable result;
                ServiceOperations.ServiceOperationFactory.Operations.GetSubsystemInfo(operationHandle,
                    Subsystem.AFLink, SubsystemQueryOptions.StatusIdentifier, query, out result);
                if (operationHandle.Error != null)
                {
                    result.Dispose();
                    throw operationHandle.Error;
                }

                IVariantTable stats = null;
                try
                {
                    if (result.TryGetValue("BDB2EFMigrationStatus", out stats))
                        return PIAFLinkBatchDatabaseStatistics.Parse(stats);

                    // Returns null, not an empty statistics object, when the server omits the
                    // migration status.
                    return null;
                }
                finally
                {
                    stats?.Dispose();
                    result.Dispose();
                }
            }
        }

        /// <summary>
        /// Gets the status of the AFLink validation
        /// </summary>
        /// <param name="clientChannel">A client channel to an AF Server</param>
        /// <returns>Returns a OSIsoft.PI.Net.PIAFLinkBatchDatabaseAnalysisStatus object</returns>
        public static PIAFLinkBatchDatabaseAnalysisStatus GetBatchDatabaseAnalysisStatus(ClientChannel clientChannel)
        {
            if (clientChannel == null)
                throw new ArgumentNullException("clientChannel");

            Version version;
            if (!clientChannel.ServerVersion.SupportAFLinkBatchDatabase(out version))
                throw new PIVersionNotSupportedException("AFLink batch database operations are not supported",
                    version);

            using (var operationHandle = new OperationHandle(clientChannel, PIObjectType.User, true))
            using (var query = new VariantTableTable())
            using (var args = new VariantTable())
            {
                // Flag 0 only reads the status and does not start a new validation.
                args.Add("BDBAnalysisFlag", (int)BdbAnalysisFlags.GetValidationStatus);
                query.Add("BDBAnalysis", args);

                IVariantTableTable result;
                ServiceOperations.ServiceOperationFactory.Operations.GetSubsystemInfo(operationHandle,
                    Subsystem.AFLink, SubsystemQueryOptions.BDBValidate, query, out result);
                if (operationHandle.Error != null)
                {
                    result.Dispose();
                    throw operationHandle.Error;
                }

                IVariantTable stats = null;
                try
                {
                    // The request is made under "BDBAnalysis", but the answer comes back under
                    // "BDBAnalysisStatus". Returns null if that key is absent.
                    if (result.TryGetValue("BDBAnalysisStatus", out stats))
                        return PIAFLinkBatchDatabaseAnalysisStatus.Parse(stats);

                    return null;
                }
                finally
                {
                    stats?.Dispose();
                    result.Dispose();
                }
            }
        }

        /// <summary>
        /// Gets statistics for AFLink Security Sync (Module Database and its Elements mapping to PI Identity).
        /// </summary>
        /// <param name="clientChannel">A client channel to an AF Server</param>
        /// <returns>Returns a OSIsoft.PI.Net.PIAFLinkModuleDatabaseStatistics object</returns>
        public static PIAFLinkModuleDatabaseStatistics GetModuleDatabaseStatistics(ClientChannel clientChannel)
        {
            if (clientChannel == null)
                throw new ArgumentNullException("clientChannel");

            Version version;
            if (!clientChannel.ServerVersion.SupportAFLinkModuleDatabase(out version))
                throw new PIVersionNotSupportedException(Localizable.AFLink_NotSupported, version);

            using (var operationHandle = new OperationHandle(clientChannel, PIObjectType.User, true))
            using (var query = new VariantTableTable())
            using (var args = new VariantTable())
            {
                args.Add("GetStatusInfo", true);
                args.Add("IncludeDescription", true);
                query.Add("Query", args);

                IVariantTableTable result;
                ServiceOperations.ServiceOperationFactory.Operations.GetSubsystemInfo(operationHandle,
                    Subsystem.AFLink, SubsystemQueryOptions.StatusIdentifier, query, out result);
                // Unlike the other getters, the error check sits inside the try, so the finally
                // block disposes the result on every path.
                try
                {
                    if (operationHandle.Error != null)
                        throw operationHandle.Error;

                    // The whole result table is parsed, not a sub-table, because status and
                    // description entries sit at the top level.
                    return PIAFLinkModuleDatabaseStatistics.Parse(result);
                }
                finally
                {
                    result.Dispose();
                }
            }
        }

        /// <summary>
        /// This operation will reload the Security Sync cache (Module Database and its Elements mapping to PI Identity). 
        /// </summary>
        /// <param name="clientChannel">A client channel to an AF Server</param>
        public static void ResetModuleDatabaseFromAF(ClientChannel clientChannel)
        {
            if (clientChannel == null)
                throw new ArgumentNullException("clientChannel");

            Version version;
            if (!clientChannel.ServerVersion.SupportAFLinkModuleDatabase(out version))
                throw new PIVersionNotSupportedException(Localizable.AFLink_NotSupported, version);

            using (var operationHandle = new OperationHandle(clientChannel, PIObjectType.User, true))
            using (var query = new VariantTableTable())
            using (var args = new VariantTable())
            {
                // An empty argument table is enough; the "ResetMDB" key name alone requests the
                // reset.
                query.Add("ResetMDB", args);

                IVariantTableTable result;
                ServiceOperations.ServiceOperationFactory.Operations.GetSubsystemInfo(operationHandle,
                    Subsystem.AFLink, SubsystemQueryOptions.StatusIdentifier, query, out result);
                result.Dispose();
                if (operationHandle.Error != null)
                    throw operationHandle.Error;
            }
        }

        /// <summary>
        /// Shared by both GetModuleDatabaseSecurityErrors overloads. The caller owns the handle,
        /// and this method must not dispose it.
        /// </summary>
        private static IEnumerable<PIAFLinkModuleDatabaseSecurityError> GetModuleDatabaseSecurityError(OperationHandle handle)
        {
            IVariantTableTable result = null;
            IVariantTable results = null;
            IVariantTable remediationMessages = null;
            // These are declared outside the try so the finally block can release whatever was
            // obtained before an early yield break or a throw.
            IVariantTableTable errors = null;
            try
            {
                using (var query = new VariantTableTable())
                using (var args = new VariantTable())
                {
                    args.Add("GetSOReport", true);
                    query.Add("Query", args);

                    ServiceOperations.ServiceOperationFactory.Operations.GetSubsystemInfo(handle, Subsystem.AFLink,
                        SubsystemQueryOptions.StatusIdentifier, query, out result);
                    if (handle.Error != null)
                        throw handle.Error;

                    if (!result.TryGetValue("AFLinkQueryResults", out results))
                        yield break;

                    // If either "AFLinkQueryResults" or "SOReport" is missing, the sequence is
                    // empty.
                    if (!results.TryGetValue("SOReport", out errors))
                        yield break;

                    // if the 'SOReportCodes' exists, we use the message/reasons
                    var hasRemediationMessage = results.TryGetValue("SOReportCodes", out remediationMessages);

                    // Each entry under "SOReport" is one identity. Its inner table maps a name to
                    // a numeric mismatch code.
                    foreach (var identity in errors)
                    {
                        // The list is created lazily, so an identity with no inner entries yields
                        // a null list, not an empty one.
                        List<PIAFLinkModuleDatabaseSecurityErrorEntry> moduleDatabaseSecurityErrorEntries = null;
                        foreach (var pair in identity.Value)
                        {
                            if (moduleDatabaseSecurityErrorEntries == null)
                                moduleDatabaseSecurityErrorEntries = new List<PIAFLinkModuleDatabaseSecurityErrorEntry>();

                            // get the message that goes with the 'value'
                            string message = null;
                            if (hasRemediationMessage)
                            {
                                // Codes are looked up by their string form, for example code 3
                                // looks up key "3". An unknown code leaves the message null.
                                if (!remediationMessages.TryGetValue(pair.Value.ToString(), out message))
                                    message = null;
                            }

                            // Convert.ToInt32 throws if the value is not numeric. The cast to the
                            // enum accepts codes that have no named member.
                            moduleDatabaseSecurityErrorEntries.Add(new PIAFLinkModuleDatabaseSecurityErrorEntry(pair.Key,
                                (PIAFLinkModuleDatabaseSecurityErrorEntry.ModuleDatabaseMisMatch)Convert.ToInt32(pair.Value),
                                message));
                        }

                        yield return new PIAFLinkModuleDatabaseSecurityError(identity.Key, moduleDatabaseSecurityErrorEntries);
                    }
                }
            }
            finally
            {
                errors?.Dispose();
                remediationMessages?.Dispose();
                results?.Dispose();
                result?.Dispose();
            }
        }

        /// <summary>
        /// Gets the to/from synchronization errors between the Module Database , its Elements and Parameter Mappings with PI Identity.
        /// </summary>
        /// <param name="clientChannel">A client channel to an AF Server</param>
        /// <returns>Returns a collection of PIAFLinkModuleDatabaseSecurityError</returns>
        public static IEnumerable<PIAFLinkModuleDatabaseSecurityError> GetModuleDatabaseSecurityErrors(
            ClientChannel clientChannel)
        {
            if (clientChannel == null)
                throw new ArgumentNullException("clientChannel");

            Version version;
            if (!clientChannel.ServerVersion.SupportAFLinkModuleDatabase(out version))
                throw new PIVersionNotSupportedException(Localizable.AFLink_NotSupported, version);

            // The handle uses the overload taking object type and flag. The timeout overload below
            // uses a different constructor, and both share the same reader.
            using (var operationHandle = new OperationHandle(clientChannel, PIObjectType.User, true))
            {
                foreach (var error in GetModuleDatabaseSecurityError(operationHandle))
                    yield return error;
            }
        }

        /// <summary>
        /// Gets the to/from synchronization errors between the Module Database , its Elements and Parameter Mappings with PI Identity.
        /// </summary>
        /// <param name="clientChannel">A client channel to an AF Server</param>
        /// <param name="timeout">The timeout on the entire operation.</param>
        /// <returns>Returns a collection of PIAFLinkModuleDatabaseSecurityError</returns>
        [SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors", Justification = "The compiler-generated enumerator can incorrectly detect a dependency on the OperationHandle constructor.")]
        public static IEnumerable<PIAFLinkModuleDatabaseSecurityError> GetModuleDatabaseSecurityErrors(
            ClientChannel clientChannel, TimeSpan timeout)
        {
            if (clientChannel == null)
                throw new ArgumentNullException("clientChannel");

            Version version;
            if (!clientChannel.ServerVersion.SupportAFLinkModuleDatabase(out version))
                throw new PIVersionNotSupportedException(Localizable.AFLink_NotSupported, version);

            // The timeout covers the whole handle, so a slow consumer that enumerates lazily can
            // run out of time partway through.
            using (var operationHandle = new OperationHandle(clientChannel, timeout))
            {
                foreach (var error in GetModuleDatabaseSecurityError(operationHandle))
                    yield return error;
            }
        }

        /// <summary>
        /// Sets the tracing level for Module Database service.
        /// </summary>
        /// <param name="clientChannel">A client channel to an AF Server</param>
        /// <param name="enabled">Specifies to turn tracing on or off</param>
        /// <param name="logFileName">Specifies the filename of the log file that will be used by the Module Database service</param>
        /// <param name="timeout">How long to enable tracing for before turning it off</param>
        [SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors")]
        public static void SetTracingLevel(ClientChannel clientChannel, bool enabled, string logFileName,
            TimeSpan timeout)
        {
            if (clientChannel == null)
                throw new ArgumentNullException("clientChannel");
            
            // The server-side check comes before the argument checks, so a null file name on such
            // a server gives InvalidOperationException rather than ArgumentNullException.
            if (clientChannel.ServerVersion.DisableChangingAFLinkTraceFile())
                throw new InvalidOperationException(Localizable.PIAFLink_DisableTraceLogFile);
            
            if (logFileName == null)
                throw new ArgumentNullException("logFileName");

            if (logFileName == String.Empty)
                throw new ArgumentException(Localizable.PIAFLink_SetTracingLevel_If_logFileName_is_specified__it_must_not_be_empty_, "logFileName");

            Version version;
            if (!clientChannel.ServerVersion.SupportAFLinkModuleDatabase(out version))
                throw new PIVersionNotSupportedException(Localizable.AFLink_NotSupported, version);
            
            // The timeout is sent in seconds as a double, for example 90 seconds for
            // TimeSpan.FromMinutes(1.5). "UseOwnLog" true tells the server to write to TraceFile.
            using (var args = new VariantTable
            {
                { "TraceTimeout", timeout.TotalSeconds },
                { "UseOwnLog", true },
                { "TraceFile", logFileName }
            })
                SetTracingLevelInternal(clientChannel, enabled, args);
        }

        /// <summary>
        /// Sets the tracing level for Module Database service.
        /// </summary>
        /// <param name="clientChannel">A client channel to an AF Server</param>
        /// <param name="enabled">Specifies to turn tracing on or off</param>
        /// <param name="logFileName">Specifies the filename of the log file that will be used by the Module Database service</param>
        [SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors")]
        public static void SetTracingLevel(ClientChannel clientChannel, bool enabled, string logFileName)
        {
            if (clientChannel == null)
                throw new ArgumentNullException("clientChannel");
            
            if (clientChannel.ServerVersion.DisableChangingAFLinkTraceFile())
                throw new InvalidOperationException(Localizable.PIAFLink_DisableTraceLogFile);
            
            if (logFileName == null)
                throw new ArgumentNullException("logFileName");

            if (logFileName == String.Empty)
                throw new ArgumentException(Localizable.PIAFLink_SetTracingLevel_If_logFileName_is_specified__it_must_not_be_empty_, "logFileName");

            Version version;
            if (!clientChannel.ServerVersion.SupportAFLinkModuleDatabase(out version))
                throw new PIVersionNotSupportedException(Localizable.AFLink_NotSupported, version);

            // Without "TraceTimeout", the server receives no expiry for the trace.
            using (var args = new VariantTable
            {
                { "UseOwnLog", true },
                { "TraceFile", logFileName }
            })
                SetTracingLevelInternal(clientChannel, enabled, args);
        }

        /// <summary>
        /// Sets the tracing level for Module Database service.
        /// </summary>
        /// <param name="clientChannel">A client channel to an AF Server</param>
        /// <param name="enabled">Specifies to turn tracing on or off</param>
        /// <param name="timeout">How long to enable tracing for before turning it off</param>
        [SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors")]
        public static void SetTracingLevel(ClientChannel clientChannel, bool enabled, TimeSpan timeout)
        {
            if (clientChannel == null)
                throw new ArgumentNullException("clientChannel");

            Version version;
            if (!clientChannel.ServerVersion.SupportAFLinkModuleDatabase(out version))
                throw new PIVersionNotSupportedException(Localizable.AFLink_NotSupported, version);

            // "UseOwnLog" false is sent with no "TraceFile", so no file name check is needed here
            // and the trace-file block check is skipped.
            using (var args = new VariantTable
            {
                { "TraceTimeout", timeout.TotalSeconds },
                { "UseOwnLog", false }
            })
                SetTracingLevelInternal(clientChannel, enabled, args);
        }
        
        /// <summary>
        /// Sets the tracing level for Module Database service.
        /// </summary>
        /// <param name="clientChannel">A client channel to an AF Server</param>
        /// <param name="enabled">Specifies to turn tracing on or off</param>
        [SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors")]
        public static void SetTracingLevel(ClientChannel clientChannel, bool enabled)
        {
            if (clientChannel == null)
                throw new ArgumentNullException("clientChannel");

            Version version;
            if (!clientChannel.ServerVersion.SupportAFLinkModuleDatabase(out version))
                throw new PIVersionNotSupportedException(Localizable.AFLink_NotSupported, version);

            // This sends only "Level". The block on changing the trace file is not checked because
            // no file settings are sent.
            using (var args = new VariantTable())
                SetTracingLevelInternal(clientChannel, enabled, args);
        }

        /// <summary>
        /// This adds "Level" to the caller's table, so each table must be passed in only once, or
        /// Add may reject a duplicate key.
        /// </summary>
        private static void SetTracingLevelInternal(ClientChannel clientChannel, bool enabled, VariantTable args)
        {
            using (var operationHandle = new OperationHandle(clientChannel, PIObjectType.User, true))
            using (var query = new VariantTableTable())
            {
                // Tracing is on or off only: 1 turns it on, 0 turns it off.
                args.Add("Level", enabled ? 1 : 0);

                query.Add("Trace", args);

                IVariantTableTable result;
                ServiceOperations.ServiceOperationFactory.Operations.GetSubsystemInfo(operationHandle,
                    Subsystem.AFLink, SubsystemQueryOptions.StatusIdentifier, query, out result);
                result.Dispose();
                if (operationHandle.Error != null)
                    throw operationHandle.Error;
            }
        }
    }
}
