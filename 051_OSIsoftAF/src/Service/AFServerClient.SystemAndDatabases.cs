/*
 * Forwards every server operation to the WCF channel supplied by ClientBase<IAFServer>, adding no
 * logic of its own. Most operations come in three forms: a blocking call, a Begin call that starts
 * the request and returns an IAsyncResult, and an End call that takes that IAsyncResult and yields
 * the result plus any out values. Depending on the operation, errors come back either as a
 * returned dcServerError or through an out dcServerError parameter. Exceptions raised by the
 * channel pass straight to the caller, because nothing here catches them. No fields are read or
 * written; the only shared state is the channel held by the base class, so every operation goes
 * through it.
 */
using System;
using System.ServiceModel;

namespace OSIsoft.AF.Service
{
    internal partial class AFServerClient : ClientBase<IAFServer>, IAFServer
    {
        /// <summary>
        /// The identity array, byte array, descriptor string, operation byte and applyToChildren
        /// flag are passed to the channel unchanged and in order. The Guid array and err are both
        /// taken straight from the channel reply; this wrapper neither checks nor reshapes them, so
        /// a null or empty array reaches the caller as is.
        /// </summary>
        public Guid[] SetSD_Bulk(out dcServerError err, int clientVersion, dcObjectIdentity[] objectIDs, byte[] securityItems, string securityDescriptor, byte operation, bool applyToChildren)
        {
            // Channel is the IAFServer proxy exposed by ClientBase<IAFServer>; if the client is
            // closed or faulted this call throws, and the exception is not caught here.
            return Channel.SetSD_Bulk(out err, clientVersion, objectIDs, securityItems, securityDescriptor, operation, applyToChildren);
        }

        /// <summary>
        /// Returns at once with an IAsyncResult. The callback runs when the request completes, and
        /// asyncState is carried through as that IAsyncResult's AsyncState, so the callback can
        /// recover the caller's context.
        /// </summary>
        public IAsyncResult BeginSetSD_Bulk(int clientVersion, dcObjectIdentity[] objectIDs, byte[] securityItems, string securityDescriptor, byte operation, bool applyToChildren, AsyncCallback callback, object asyncState)
        {
            return Channel.BeginSetSD_Bulk(clientVersion, objectIDs, securityItems, securityDescriptor, operation, applyToChildren, callback, asyncState);
        }

        /// <summary>
        /// Must be given the IAsyncResult returned by BeginSetSD_Bulk on this same client. If
        /// called before the reply arrives, End blocks until it does. err is filled only here, so
        /// an asynchronous caller sees the server error only after calling End.
        /// </summary>
        public Guid[] EndSetSD_Bulk(out dcServerError err, IAsyncResult result)
        {
            return Channel.EndSetSD_Bulk(out err, result);
        }

        /// <summary>
        /// Takes nothing but clientVersion. The dcUser array and err come back exactly as the
        /// channel produced them; an empty or null array is not replaced with a default.
        /// </summary>
        public dcUser[] GetUserTable(out dcServerError err, int clientVersion)
        {
            return Channel.GetUserTable(out err, clientVersion);
        }

        public IAsyncResult BeginGetUserTable(int clientVersion, AsyncCallback callback, object asyncState)
        {
            return Channel.BeginGetUserTable(clientVersion, callback, asyncState);
        }

        /// <summary>
        /// Pairs with BeginGetUserTable; as with every End method here, the out err is assigned by
        /// the channel call, which satisfies C#'s rule that out parameters are set before return.
        /// </summary>
        public dcUser[] EndGetUserTable(out dcServerError err, IAsyncResult result)
        {
            return Channel.EndGetUserTable(out err, result);
        }

        /// <summary>
        /// userName and usersid are both forwarded as given. The wrapper does not require either to
        /// be set, nor check that they refer to the same account; the int result is returned
        /// uninterpreted.
        /// </summary>
        public int SetOwner(out dcServerError err, int clientVersion, byte objectType, Guid objectId, string userName, byte[] usersid)
        {
            return Channel.SetOwner(out err, clientVersion, objectType, objectId, userName, usersid);
        }

        public IAsyncResult BeginSetOwner(int clientVersion, byte objectType, Guid objectId, string userName, byte[] usersid, AsyncCallback callback, object asyncState)
        {
            return Channel.BeginSetOwner(clientVersion, objectType, objectId, userName, usersid, callback, asyncState);
        }

        public int EndSetOwner(out dcServerError err, IAsyncResult result)
        {
            return Channel.EndSetOwner(out err, result);
        }

        /// <summary>
        /// Unlike most operations, this one returns its dcServerError directly instead of through
        /// an out parameter, so EndUndoCheckOut has no out values and just returns that error.
        /// </summary>
        public dcServerError UndoCheckOut(int clientVersion, dcObjectIdentity undoCheckOutObject, bool forceUndoCheckOut)
        {
            return Channel.UndoCheckOut(clientVersion, undoCheckOutObject, forceUndoCheckOut);
        }

        /// <summary>
        /// forceUndoCheckOut is sent with the request as given; the wrapper adds no confirmation or
        /// extra check before a forced undo.
        /// </summary>
        public IAsyncResult BeginUndoCheckOut(int clientVersion, dcObjectIdentity undoCheckOutObject, bool forceUndoCheckOut, AsyncCallback callback, object asyncState)
        {
            return Channel.BeginUndoCheckOut(clientVersion, undoCheckOutObject, forceUndoCheckOut, callback, asyncState);
        }

        public dcServerError EndUndoCheckOut(IAsyncResult result)
        {
            return Channel.EndUndoCheckOut(result);
        }

        /// <summary>
        /// parentKey, the type byte and baseName go to the channel unchanged; the returned string
        /// is whatever the channel yields, and nothing here compares it with baseName.
        /// </summary>
        public string ReserveName(out dcServerError err, int clientVersion, Guid parentKey, byte type, string baseName)
        {
            return Channel.ReserveName(out err, clientVersion, parentKey, type, baseName);
        }

        public IAsyncResult BeginReserveName(int clientVersion, Guid parentKey, byte type, string baseName, AsyncCallback callback, object asyncState)
        {
            return Channel.BeginReserveName(clientVersion, parentKey, type, baseName, callback, asyncState);
        }

        public string EndReserveName(out dcServerError err, IAsyncResult result)
        {
            return Channel.EndReserveName(out err, result);
        }

        /// <summary>
        /// Sends a single dcObjectIdentity and returns the channel's dcVersion array together with
        /// err, without filtering or sorting.
        /// </summary>
        public dcVersion[] GetVersions(out dcServerError err, int clientVersion, dcObjectIdentity objectID)
        {
            return Channel.GetVersions(out err, clientVersion, objectID);
        }

        public IAsyncResult BeginGetVersions(int clientVersion, dcObjectIdentity objectID, AsyncCallback callback, object asyncState)
        {
            return Channel.BeginGetVersions(clientVersion, objectID, callback, asyncState);
        }

        public dcVersion[] EndGetVersions(out dcServerError err, IAsyncResult result)
        {
            return Channel.EndGetVersions(out err, result);
        }

        /// <summary>
        /// The bool result and err are independent outputs of the channel; this wrapper does not
        /// derive one from the other, so callers need to look at both.
        /// </summary>
        public bool DeleteVersion(out dcServerError err, int clientVersion, dcObjectIdentity myObject, Guid VersionID)
        {
            return Channel.DeleteVersion(out err, clientVersion, myObject, VersionID);
        }

        public IAsyncResult BeginDeleteVersion(int clientVersion, dcObjectIdentity myObject, Guid VersionID, AsyncCallback callback, object asyncState)
        {
            return Channel.BeginDeleteVersion(clientVersion, myObject, VersionID, callback, asyncState);
        }

        public bool EndDeleteVersion(out dcServerError err, IAsyncResult result)
        {
            return Channel.EndDeleteVersion(out err, result);
        }

        /// <summary>
        /// The whole checkInObjects array goes in one request together with machineName; the
        /// wrapper does not split it into batches or skip duplicates.
        /// </summary>
        public bool CheckIn(out dcServerError err, int clientVersion, dcObjectIdentity[] checkInObjects, string machineName)
        {
            return Channel.CheckIn(out err, clientVersion, checkInObjects, machineName);
        }

        public IAsyncResult BeginCheckIn(int clientVersion, dcObjectIdentity[] checkInObjects, string machineName, AsyncCallback callback, object asyncState)
        {
            return Channel.BeginCheckIn(clientVersion, checkInObjects, machineName, callback, asyncState);
        }

        public bool EndCheckIn(out dcServerError err, IAsyncResult result)
        {
            return Channel.EndCheckIn(out err, result);
        }

        /// <summary>
        /// Forwards one identity and returns the dcObjectCount array from the channel as it stands.
        /// </summary>
        public dcObjectCount[] GetObjectCounts(out dcServerError err, int clientVersion, dcObjectIdentity objectID)
        {
            return Channel.GetObjectCounts(out err, clientVersion, objectID);
        }

        public IAsyncResult BeginGetObjectCounts(int clientVersion, dcObjectIdentity objectID, AsyncCallback callback, object asyncState)
        {
            return Channel.BeginGetObjectCounts(clientVersion, objectID, callback, asyncState);
        }

        public dcObjectCount[] EndGetObjectCounts(out dcServerError err, IAsyncResult result)
        {
            return Channel.EndGetObjectCounts(out err, result);
        }

        /// <summary>
        /// Like UndoCheckOut, reports only a dcServerError, returned directly, so the End form
        /// takes just the IAsyncResult.
        /// </summary>
        public dcServerError Unlock(int clientVersion, dcObjectIdentity objectID)
        {
            return Channel.Unlock(clientVersion, objectID);
        }

        public IAsyncResult BeginUnlock(int clientVersion, dcObjectIdentity objectID, AsyncCallback callback, object asyncState)
        {
            return Channel.BeginUnlock(clientVersion, objectID, callback, asyncState);
        }

        public dcServerError EndUnlock(IAsyncResult result)
        {
            return Channel.EndUnlock(result);
        }

        /// <summary>
        /// The only operation here that reports failure as an int errNumber rather than a
        /// dcServerError. It also fills two arrays; the wrapper does not check that
        /// compatibilityNumbers and VersionStrings have the same length.
        /// </summary>
        public bool GetSystemVersions(out int[] compatibilityNumbers, out string[] VersionStrings, out int errNumber, int clientVersion)
        {
            return Channel.GetSystemVersions(out compatibilityNumbers, out VersionStrings, out errNumber, clientVersion);
        }

        /// <summary>
        /// Only clientVersion is sent; compatibilityNumbers, VersionStrings and errNumber become
        /// available only when EndGetSystemVersions is called.
        /// </summary>
        public IAsyncResult BeginGetSystemVersions(int clientVersion, AsyncCallback callback, object asyncState)
        {
            return Channel.BeginGetSystemVersions(clientVersion, callback, asyncState);
        }

        /// <summary>
        /// The out parameters keep the same order as the blocking form (compatibilityNumbers,
        /// VersionStrings, errNumber), with the IAsyncResult last.
        /// </summary>
        public bool EndGetSystemVersions(out int[] compatibilityNumbers, out string[] VersionStrings, out int errNumber, IAsyncResult result)
        {
            return Channel.EndGetSystemVersions(out compatibilityNumbers, out VersionStrings, out errNumber, result);
        }

        /// <summary>
        /// The system identity is forwarded unchanged; the dcSystem returned by the channel is
        /// handed back as is.
        /// </summary>
        public dcSystem GetSystem(out dcServerError err, int clientVersion, dcObjectIdentity system)
        {
            return Channel.GetSystem(out err, clientVersion, system);
        }

        public IAsyncResult BeginGetSystem(int clientVersion, dcObjectIdentity system, AsyncCallback callback, object asyncState)
        {
            return Channel.BeginGetSystem(clientVersion, system, callback, asyncState);
        }

        public dcSystem EndGetSystem(out dcServerError err, IAsyncResult result)
        {
            return Channel.EndGetSystem(out err, result);
        }

        /// <summary>
        /// The whole dcSystem object is passed to the channel; the wrapper makes no copy, so what
        /// gets sent is the object's content at the moment of the call.
        /// </summary>
        public dcServerError ApplyChangesSystem(int clientVersion, dcSystem system, string machineName)
        {
            return Channel.ApplyChangesSystem(clientVersion, system, machineName);
        }

        public IAsyncResult BeginApplyChangesSystem(int clientVersion, dcSystem system, string machineName, AsyncCallback callback, object asyncState)
        {
            return Channel.BeginApplyChangesSystem(clientVersion, system, machineName, callback, asyncState);
        }

        public dcServerError EndApplyChangesSystem(IAsyncResult result)
        {
            return Channel.EndApplyChangesSystem(result);
        }

        /// <summary>
        /// The parameter is named checkInSystem1 here but checkInSystem in the Begin form.
        /// Arguments bind by position, so the channel receives the same value either way.
        /// </summary>
        public dcServerError CheckInSystem(int clientVersion, dcObjectIdentity checkInSystem1, string machineName)
        {
            return Channel.CheckInSystem(clientVersion, checkInSystem1, machineName);
        }

        public IAsyncResult BeginCheckInSystem(int clientVersion, dcObjectIdentity checkInSystem, string machineName, AsyncCallback callback, object asyncState)
        {
            return Channel.BeginCheckInSystem(clientVersion, checkInSystem, machineName, callback, asyncState);
        }

        public dcServerError EndCheckInSystem(IAsyncResult result)
        {
            return Channel.EndCheckInSystem(result);
        }

        /// <summary>
        /// password is a byte array handed to the channel untouched; no encoding, hashing or
        /// clearing happens here, so the caller keeps charge of the array's contents before and
        /// after the call.
        /// </summary>
        public dcServerError SetADAccount(int clientVersion, string accountName, byte[] password)
        {
            return Channel.SetADAccount(clientVersion, accountName, password);
        }

        public IAsyncResult BeginSetADAccount(int clientVersion, string accountName, byte[] password, AsyncCallback callback, object asyncState)
        {
            return Channel.BeginSetADAccount(clientVersion, accountName, password, callback, asyncState);
        }

        public dcServerError EndSetADAccount(IAsyncResult result)
        {
            return Channel.EndSetADAccount(result);
        }

        /// <summary>
        /// blocksize and the identity byte are forwarded with no range check, so zero or negative
        /// block sizes reach the channel as given; the long result is returned without
        /// interpretation.
        /// </summary>
        public long GetReservedKeys(out dcServerError err, int clientVersion, int blocksize, byte identity)
        {
            return Channel.GetReservedKeys(out err, clientVersion, blocksize, identity);
        }

        public IAsyncResult BeginGetReservedKeys(int clientVersion, int blocksize, byte identity, AsyncCallback callback, object asyncState)
        {
            return Channel.BeginGetReservedKeys(clientVersion, blocksize, identity, callback, asyncState);
        }

        public long EndGetReservedKeys(out dcServerError err, IAsyncResult result)
        {
            return Channel.EndGetReservedKeys(out err, result);
        }

        /// <summary>
        /// Sends only clientVersion and returns the dcRpcMetric array from the channel; no
        /// aggregation is done on the client side.
        /// </summary>
        public dcRpcMetric[] GetRpcMetrics(out dcServerError err, int clientVersion)
        {
            return Channel.GetRpcMetrics(out err, clientVersion);
        }

        public IAsyncResult BeginGetRpcMetrics(int clientVersion, AsyncCallback callback, object asyncState)
        {
            return Channel.BeginGetRpcMetrics(clientVersion, callback, asyncState);
        }

        public dcRpcMetric[] EndGetRpcMetrics(out dcServerError err, IAsyncResult result)
        {
            return Channel.EndGetRpcMetrics(out err, result);
        }

        /// <summary>
        /// command is a plain int and args a string array, and the wrapper validates neither. Which
        /// command numbers are accepted and how args are read is decided entirely by the receiving
        /// side; the string array result is passed back unchanged.
        /// </summary>
        public string[] ExecuteCommand(out dcServerError err, int clientVersion, int command, string[] args)
        {
            return Channel.ExecuteCommand(out err, clientVersion, command, args);
        }

        public IAsyncResult BeginExecuteCommand(int clientVersion, int command, string[] args, AsyncCallback callback, object asyncState)
        {
            return Channel.BeginExecuteCommand(clientVersion, command, args, callback, asyncState);
        }

        public string[] EndExecuteCommand(out dcServerError err, IAsyncResult result)
        {
            return Channel.EndExecuteCommand(out err, result);
        }

        /// <summary>
        /// Returns the dcSystemDiagnostic array from the channel without change.
        /// </summary>
        public dcSystemDiagnostic[] GetDiagnostics(out dcServerError err, int clientVersion)
        {
            return Channel.GetDiagnostics(out err, clientVersion);
        }

        public IAsyncResult BeginGetDiagnostics(int clientVersion, AsyncCallback callback, object asyncState)
        {
            return Channel.BeginGetDiagnostics(clientVersion, callback, asyncState);
        }

        public dcSystemDiagnostic[] EndGetDiagnostics(out dcServerError err, IAsyncResult result)
        {
            return Channel.EndGetDiagnostics(out err, result);
        }

        /// <summary>
        /// Like the maintenance operations that follow, takes only clientVersion (plus at most one
        /// setting value) and reports its outcome solely through the returned dcServerError.
        /// </summary>
        public dcServerError ClearChangeTables(int clientVersion)
        {
            return Channel.ClearChangeTables(clientVersion);
        }

        public IAsyncResult BeginClearChangeTables(int clientVersion, AsyncCallback callback, object asyncState)
        {
            return Channel.BeginClearChangeTables(clientVersion, callback, asyncState);
        }

        public dcServerError EndClearChangeTables(IAsyncResult result)
        {
            return Channel.EndClearChangeTables(result);
        }

        /// <summary>
        /// delayMinutes is sent unchanged; the wrapper does not reject zero or negative values.
        /// </summary>
        public dcServerError DeleteOrphans(int clientVersion, int delayMinutes)
        {
            return Channel.DeleteOrphans(clientVersion, delayMinutes);
        }

        public IAsyncResult BeginDeleteOrphans(int clientVersion, int delayMinutes, AsyncCallback callback, object asyncState)
        {
            return Channel.BeginDeleteOrphans(clientVersion, delayMinutes, callback, asyncState);
        }

        public dcServerError EndDeleteOrphans(IAsyncResult result)
        {
            return Channel.EndDeleteOrphans(result);
        }

        /// <summary>
        /// A single bool both enables and disables the setting, so the same call serves both
        /// directions. The other Enable operations below follow the same pattern.
        /// </summary>
        public dcServerError EnableExternalDataTables(int clientVersion, bool enable)
        {
            return Channel.EnableExternalDataTables(clientVersion, enable);
        }

        public IAsyncResult BeginEnableExternalDataTables(int clientVersion, bool enable, AsyncCallback callback, object asyncState)
        {
            return Channel.BeginEnableExternalDataTables(clientVersion, enable, callback, asyncState);
        }

        public dcServerError EndEnableExternalDataTables(IAsyncResult result)
        {
            return Channel.EndEnableExternalDataTables(result);
        }

        /// <summary>
        /// Same shape as EnableExternalDataTables: one bool, with the result reported only as a
        /// returned dcServerError.
        /// </summary>
        public dcServerError EnableExternalDataTablesAllowNonImpersonatedUsers(int clientVersion, bool enable)
        {
            return Channel.EnableExternalDataTablesAllowNonImpersonatedUsers(clientVersion, enable);
        }

        public IAsyncResult BeginEnableExternalDataTablesAllowNonImpersonatedUsers(int clientVersion, bool enable, AsyncCallback callback, object asyncState)
        {
            return Channel.BeginEnableExternalDataTablesAllowNonImpersonatedUsers(clientVersion, enable, callback, asyncState);
        }

        public dcServerError EndEnableExternalDataTablesAllowNonImpersonatedUsers(IAsyncResult result)
        {
            return Channel.EndEnableExternalDataTablesAllowNonImpersonatedUsers(result);
        }

        /// <summary>
        /// The bool is forwarded unchanged; there is no local record of the current setting, so the
        /// client cannot tell whether a call actually changes anything.
        /// </summary>
        public dcServerError EnablePropagationOfTargetDeletion(int clientVersion, bool enable)
        {
            return Channel.EnablePropagationOfTargetDeletion(clientVersion, enable);
        }

        public IAsyncResult BeginEnablePropagationOfTargetDeletion(int clientVersion, bool enable, AsyncCallback callback, object asyncState)
        {
            return Channel.BeginEnablePropagationOfTargetDeletion(clientVersion, enable, callback, asyncState);
        }

        public dcServerError EndEnablePropagationOfTargetDeletion(IAsyncResult result)
        {
            return Channel.EndEnablePropagationOfTargetDeletion(result);
        }

        /// <summary>
        /// Forwarded unchanged; any effect of this setting lives outside this client.
        /// </summary>
        public dcServerError EnableUomCaseSensitivity(int clientVersion, bool enable)
        {
            return Channel.EnableUomCaseSensitivity(clientVersion, enable);
        }

        public IAsyncResult BeginEnableUomCaseSensitivity(int clientVersion, bool enable, AsyncCallback callback, object asyncState)
        {
            return Channel.BeginEnableUomCaseSensitivity(clientVersion, enable, callback, asyncState);
        }

        public dcServerError EndEnableUomCaseSensitivity(IAsyncResult result)
        {
            return Channel.EndEnableUomCaseSensitivity(result);
        }

        /// <summary>
        /// Takes only clientVersion; a blocking call waits for the channel reply, so long-running
        /// server work blocks the caller unless the Begin/End pair is used.
        /// </summary>
        public dcServerError RebuildPathCache(int clientVersion)
        {
            return Channel.RebuildPathCache(clientVersion);
        }

        public IAsyncResult BeginRebuildPathCache(int clientVersion, AsyncCallback callback, object asyncState)
        {
            return Channel.BeginRebuildPathCache(clientVersion, callback, asyncState);
        }

        public dcServerError EndRebuildPathCache(IAsyncResult result)
        {
            return Channel.EndRebuildPathCache(result);
        }

        /// <summary>
        /// Same shape as RebuildPathCache: clientVersion in, dcServerError out, with no client-side
        /// state touched.
        /// </summary>
        public dcServerError Reindex(int clientVersion)
        {
            return Channel.Reindex(clientVersion);
        }

        public IAsyncResult BeginReindex(int clientVersion, AsyncCallback callback, object asyncState)
        {
            return Channel.BeginReindex(clientVersion, callback, asyncState);
        }

        public dcServerError EndReindex(IAsyncResult result)
        {
            return Channel.EndReindex(result);
        }

        /// <summary>
        /// allowedFileExtensions is sent as one string that the wrapper does not split or parse,
        /// and maxFileLength is not range-checked here.
        /// </summary>
        public dcServerError SetFileOptions(int clientVersion, string allowedFileExtensions, int maxFileLength)
        {
            return Channel.SetFileOptions(clientVersion, allowedFileExtensions, maxFileLength);
        }

        public IAsyncResult BeginSetFileOptions(int clientVersion, string allowedFileExtensions, int maxFileLength, AsyncCallback callback, object asyncState)
        {
            return Channel.BeginSetFileOptions(clientVersion, allowedFileExtensions, maxFileLength, callback, asyncState);
        }

        public dcServerError EndSetFileOptions(IAsyncResult result)
        {
            return Channel.EndSetFileOptions(result);
        }

        /// <summary>
        /// Returns a Guid taken from the channel; the wrapper does not compare it with newId, so
        /// callers that care whether the two match must check that themselves.
        /// </summary>
        public Guid SetID(out dcServerError err, int clientVersion, Guid newId)
        {
            return Channel.SetID(out err, clientVersion, newId);
        }

        public IAsyncResult BeginSetID(int clientVersion, Guid newId, AsyncCallback callback, object asyncState)
        {
            return Channel.BeginSetID(clientVersion, newId, callback, asyncState);
        }

        public Guid EndSetID(out dcServerError err, IAsyncResult result)
        {
            return Channel.EndSetID(out err, result);
        }

        /// <summary>
        /// level is an int forwarded with no range check; which values are valid is decided by the
        /// receiving side.
        /// </summary>
        public dcServerError SetPlugInVerifyLevel(int clientVersion, int level)
        {
            return Channel.SetPlugInVerifyLevel(clientVersion, level);
        }

        public IAsyncResult BeginSetPlugInVerifyLevel(int clientVersion, int level, AsyncCallback callback, object asyncState)
        {
            return Channel.BeginSetPlugInVerifyLevel(clientVersion, level, callback, asyncState);
        }

        public dcServerError EndSetPlugInVerifyLevel(IAsyncResult result)
        {
            return Channel.EndSetPlugInVerifyLevel(result);
        }

        /// <summary>
        /// Add and Remove each send a single provider string; no list of providers is cached here,
        /// so every GetTrustedProviders call goes to the server.
        /// </summary>
        public dcServerError AddTrustedProvider(int clientVersion, string provider)
        {
            return Channel.AddTrustedProvider(clientVersion, provider);
        }

        public IAsyncResult BeginAddTrustedProvider(int clientVersion, string provider, AsyncCallback callback, object asyncState)
        {
            return Channel.BeginAddTrustedProvider(clientVersion, provider, callback, asyncState);
        }

        public dcServerError EndAddTrustedProvider(IAsyncResult result)
        {
            return Channel.EndAddTrustedProvider(result);
        }

        /// <summary>
        /// Mirrors AddTrustedProvider; the string is not trimmed or normalised, so it must match
        /// exactly what the receiving side expects.
        /// </summary>
        public dcServerError RemoveTrustedProvider(int clientVersion, string provider)
        {
            return Channel.RemoveTrustedProvider(clientVersion, provider);
        }

        public IAsyncResult BeginRemoveTrustedProvider(int clientVersion, string provider, AsyncCallback callback, object asyncState)
        {
            return Channel.BeginRemoveTrustedProvider(clientVersion, provider, callback, asyncState);
        }

        public dcServerError EndRemoveTrustedProvider(IAsyncResult result)
        {
            return Channel.EndRemoveTrustedProvider(result);
        }

        /// <summary>
        /// Returns the channel's string array as is; the wrapper keeps no local copy of it.
        /// </summary>
        public string[] GetTrustedProviders(out dcServerError err, int clientVersion)
        {
            return Channel.GetTrustedProviders(out err, clientVersion);
        }

        public IAsyncResult BeginGetTrustedProviders(int clientVersion, AsyncCallback callback, object asyncState)
        {
            return Channel.BeginGetTrustedProviders(clientVersion, callback, asyncState);
        }

        public string[] EndGetTrustedProviders(out dcServerError err, IAsyncResult result)
        {
            return Channel.EndGetTrustedProviders(out err, result);
        }

        /// <summary>
        /// database and machineName are forwarded; the returned dcDatabase comes straight from the
        /// channel, with no caching.
        /// </summary>
        public dcDatabase GetDatabase(out dcServerError err, int clientVersion, dcObjectIdentity database, string machineName)
        {
            return Channel.GetDatabase(out err, clientVersion, database, machineName);
        }

        public IAsyncResult BeginGetDatabase(int clientVersion, dcObjectIdentity database, string machineName, AsyncCallback callback, object asyncState)
        {
            return Channel.BeginGetDatabase(clientVersion, database, machineName, callback, asyncState);
        }

        public dcDatabase EndGetDatabase(out dcServerError err, IAsyncResult result)
        {
            return Channel.EndGetDatabase(out err, result);
        }

        /// <summary>
        /// Takes both a dcDatabase to apply and a dcObjectIdentity to delete in one request; the
        /// wrapper does not enforce that only one of them is set.
        /// </summary>
        public int ApplyChangesDatabase(out dcServerError err, int clientVersion, dcDatabase database, dcObjectIdentity deleteDatabase, string machineName)
        {
            return Channel.ApplyChangesDatabase(out err, clientVersion, database, deleteDatabase, machineName);
        }

        public IAsyncResult BeginApplyChangesDatabase(int clientVersion, dcDatabase database, dcObjectIdentity deleteDatabase, string machineName, AsyncCallback callback, object asyncState)
        {
            return Channel.BeginApplyChangesDatabase(clientVersion, database, deleteDatabase, machineName, callback, asyncState);
        }

        public int EndApplyChangesDatabase(out dcServerError err, IAsyncResult result)
        {
            return Channel.EndApplyChangesDatabase(out err, result);
        }

        /// <summary>
        /// Scoped by a single database identity and queryDate, with allUsers widening the set of
        /// users; all values go to the channel unchanged.
        /// </summary>
        public dcCheckOutInfo[] GetCheckOutInfo(out dcServerError err, int clientVersion, bool allUsers, dcObjectIdentity database, DateTime queryDate)
        {
            return Channel.GetCheckOutInfo(out err, clientVersion, allUsers, database, queryDate);
        }

        public IAsyncResult BeginGetCheckOutInfo(int clientVersion, bool allUsers, dcObjectIdentity database, DateTime queryDate, AsyncCallback callback, object asyncState)
        {
            return Channel.BeginGetCheckOutInfo(clientVersion, allUsers, database, queryDate, callback, asyncState);
        }

        public dcCheckOutInfo[] EndGetCheckOutInfo(out dcServerError err, IAsyncResult result)
        {
            return Channel.EndGetCheckOutInfo(out err, result);
        }

        /// <summary>
        /// Unlike GetCheckOutInfo, this form has no queryDate, takes a general objectID and adds an
        /// allDatabases flag; both forms return dcCheckOutInfo arrays directly from the channel.
        /// </summary>
        public dcCheckOutInfo[] GetCheckOutInfo2(out dcServerError err, int clientVersion, bool allUsers, bool allDatabases, dcObjectIdentity objectID)
        {
            return Channel.GetCheckOutInfo2(out err, clientVersion, allUsers, allDatabases, objectID);
        }

        public IAsyncResult BeginGetCheckOutInfo2(int clientVersion, bool allUsers, bool allDatabases, dcObjectIdentity objectID, AsyncCallback callback, object asyncState)
        {
            return Channel.BeginGetCheckOutInfo2(clientVersion, allUsers, allDatabases, objectID, callback, asyncState);
        }

        public dcCheckOutInfo[] EndGetCheckOutInfo2(out dcServerError err, IAsyncResult result)
        {
            return Channel.EndGetCheckOutInfo2(out err, result);
        }

        /// <summary>
        /// Returns three out values besides the headers: bFullUpdate, returnTime and err. The
        /// wrapper does not compare returnTime with sinceTime or act on bFullUpdate; that is left
        /// to the caller.
        /// </summary>
        public dcDatabaseHeader[] GetDatabaseList(out bool bFullUpdate, out DateTime returnTime, out dcServerError err, int clientVersion, DateTime sinceTime, dcQueryOptions query)
        {
            return Channel.GetDatabaseList(out bFullUpdate, out returnTime, out err, clientVersion, sinceTime, query);
        }

        public IAsyncResult BeginGetDatabaseList(int clientVersion, DateTime sinceTime, dcQueryOptions query, AsyncCallback callback, object asyncState)
        {
            return Channel.BeginGetDatabaseList(clientVersion, sinceTime, query, callback, asyncState);
        }

        /// <summary>
        /// The out order is bFullUpdate, returnTime, err, then the IAsyncResult, matching the
        /// blocking form.
        /// </summary>
        public dcDatabaseHeader[] EndGetDatabaseList(out bool bFullUpdate, out DateTime returnTime, out dcServerError err, IAsyncResult result)
        {
            return Channel.EndGetDatabaseList(out bFullUpdate, out returnTime, out err, result);
        }

        /// <summary>
        /// queryString, the fields int and the dcQueryOptions are passed unchanged; the wrapper
        /// does not build or escape the query.
        /// </summary>
        public dcDatabaseHeader[] FindDatabase(out dcServerError err, int clientVersion, string queryString, int fields, dcQueryOptions query)
        {
            return Channel.FindDatabase(out err, clientVersion, queryString, fields, query);
        }

        public IAsyncResult BeginFindDatabase(int clientVersion, string queryString, int fields, dcQueryOptions query, AsyncCallback callback, object asyncState)
        {
            return Channel.BeginFindDatabase(clientVersion, queryString, fields, query, callback, asyncState);
        }

        public dcDatabaseHeader[] EndFindDatabase(out dcServerError err, IAsyncResult result)
        {
            return Channel.EndFindDatabase(out err, result);
        }

        /// <summary>
        /// As with CheckInSystem, the parameter name differs from the Begin form (checkInDatabase1
        /// against checkInDatabase), but positional binding sends the same value.
        /// </summary>
        public dcServerError CheckInDatabase(int clientVersion, dcObjectIdentity checkInDatabase1, string machineName)
        {
            return Channel.CheckInDatabase(clientVersion, checkInDatabase1, machineName);
        }

        public IAsyncResult BeginCheckInDatabase(int clientVersion, dcObjectIdentity checkInDatabase, string machineName, AsyncCallback callback, object asyncState)
        {
            return Channel.BeginCheckInDatabase(clientVersion, checkInDatabase, machineName, callback, asyncState);
        }

        public dcServerError EndCheckInDatabase(IAsyncResult result)
        {
            return Channel.EndCheckInDatabase(result);
        }

        /// <summary>
        /// Besides the element and err, fills checkedOutObjects; the checkOut flag and machineName
        /// are sent as given, and the wrapper does not inspect the returned list.
        /// </summary>
        public dcElement GetElement(out dcObjectIdentity[] checkedOutObjects, out dcServerError err, int clientVersion, dcObjectIdentity objectID, DateTime queryDate, bool checkOut, string machineName)
        {
            return Channel.GetElement(out checkedOutObjects, out err, clientVersion, objectID, queryDate, checkOut, machineName);
        }

        public IAsyncResult BeginGetElement(int clientVersion, dcObjectIdentity objectID, DateTime queryDate, bool checkOut, string machineName, AsyncCallback callback, object asyncState)
        {
            return Channel.BeginGetElement(clientVersion, objectID, queryDate, checkOut, machineName, callback, asyncState);
        }

        /// <summary>
        /// The out order is checkedOutObjects, then err, then the IAsyncResult, matching the
        /// blocking GetElement.
        /// </summary>
        public dcElement EndGetElement(out dcObjectIdentity[] checkedOutObjects, out dcServerError err, IAsyncResult result)
        {
            return Channel.EndGetElement(out checkedOutObjects, out err, result);
        }

        /// <summary>
        /// Fetches several elements in one request for one queryDate. The result array is not
        /// matched back to objectIDs here, so any pairing by position is up to the caller.
        /// </summary>
        public dcElement[] GetElements(out dcServerError err, int clientVersion, dcObjectIdentity[] objectIDs, DateTime queryDate, string machineName)
        {
            return Channel.GetElements(out err, clientVersion, objectIDs, queryDate, machineName);
        }

        public IAsyncResult BeginGetElements(int clientVersion, dcObjectIdentity[] objectIDs, DateTime queryDate, string machineName, AsyncCallback callback, object asyncState)
        {
            return Channel.BeginGetElements(clientVersion, objectIDs, queryDate, machineName, callback, asyncState);
        }

        public dcElement[] EndGetElements(out dcServerError err, IAsyncResult result)
        {
            return Channel.EndGetElements(out err, result);
        }

        /// <summary>
        /// Same inputs as GetElements minus machineName, returning dcElementHeader arrays from the
        /// channel unchanged.
        /// </summary>
        public dcElementHeader[] GetElementHeaders(out dcServerError err, int clientVersion, dcObjectIdentity[] objectIDs, DateTime queryDate)
        {
            return Channel.GetElementHeaders(out err, clientVersion, objectIDs, queryDate);
        }

        public IAsyncResult BeginGetElementHeaders(int clientVersion, dcObjectIdentity[] objectIDs, DateTime queryDate, AsyncCallback callback, object asyncState)
        {
            return Channel.BeginGetElementHeaders(clientVersion, objectIDs, queryDate, callback, asyncState);
        }

        public dcElementHeader[] EndGetElementHeaders(out dcServerError err, IAsyncResult result)
        {
            return Channel.EndGetElementHeaders(out err, result);
        }

        /// <summary>
        /// Sends the changed array and the deleteElements array in one request and returns an int
        /// array from the channel; the wrapper does not check how its length relates to either
        /// input.
        /// </summary>
        public int[] ApplyChangesElement(out dcServerError err, int clientVersion, dcElement[] changed, dcObjectIdentity[] deleteElements, string machineName)
        {
            return Channel.ApplyChangesElement(out err, clientVersion, changed, deleteElements, machineName);
        }
    }
}
