/*
 * Client-side wrappers that send server administration settings and analysis lookups, searches and
 * edits to the remote server through ServerProxy. Most methods run the same sequence: a capability
 * check, an optional trace entry, a Call that wraps the remote operation and passes its error to
 * PISystem.CheckServerError, an optional trace of the result, and then any local follow-up.
 * Results and the server error object are assigned to locals declared outside the delegate, so
 * they stay readable after Call returns. From there they feed out parameters such as security ids,
 * modify dates, total counts and the already-checked-out flag. Settings methods copy an accepted
 * change into client state held by ProxyManager or PISystem, and the template search picks a
 * server operation by ServerCompatibilityNumber.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using OSIsoft.AF.EventFrame;
using OSIsoft.AF.Analysis;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Data;
using OSIsoft.AF.Time;
using OSIsoft.AF.Support;
using OSIsoft.AF.Notification;
using OSIsoft.AF.Search;
using OSIsoft.AF.Diagnostics;
using OSIsoft.AF.UnitsOfMeasure;
using OSIsoft.AF.Service;
using OSIsoft.AF.Properties;
using System.ServiceModel;
using System.Security.Principal;
using System.Runtime.InteropServices;

// disable "not all code paths return a value" warning since the proxy code Call("methodName", delegate) exits exceptionally if it doesn't return
#pragma warning disable 0161

// disable missing XML comment warning
#pragma warning disable 1591

namespace OSIsoft.AF.Support
{
    #region AFSerialProxy

    /// <summary>Serializable proxy for IAFServer.</summary>
    /// <seealso cref="AFProxy" />
    /// <seealso cref="IAFServer" />
    internal partial class AFSerialProxy : AFProxy
    {
        /// <summary>
        /// Turns case-sensitive unit-of-measure handling on or off on the server, then records the
        /// same choice as an enabled or disabled client feature so later feature checks agree with
        /// the server.
        /// </summary>
        internal void EnableUomCaseSensitivity(bool enable)
        {
            // With throwOnError true the feature check throws instead of returning, so an
            // unsupported server is rejected before anything is traced or sent.
            ProxyManager.CheckFeatureSupported(this, PISystemFeatures.AdminFunctionality, throwOnError: true);

            if (AFETWTrace.IsServerEnabled)
            { AFETWTrace.Write(NonTranslatable.ETW_ENABLE_UOMCASESENSITIVITY, enable); }

            // err is declared outside the delegate, and the firstAttempt flag that Call supplies
            // is forwarded unchanged to CheckServerError.
            dcServerError err = null;
            Call(nameof(EnableUomCaseSensitivity), firstAttempt =>
            {
                err = ServerProxy.EnableUomCaseSensitivity(210000090, enable);
                PISystem.CheckServerError(err, firstAttempt);
            });

            // This runs only once Call has returned, so if the call throws, the client feature
            // flag keeps its previous state.
            if (enable)
            { ProxyManager.EnableFeature(PISystemFeatures.UomCaseSensitive); }
            else
            { ProxyManager.DisableFeature(PISystemFeatures.UomCaseSensitive); }

            if (AFETWTrace.IsServerEnabled)
            { AFETWTrace.Write(NonTranslatable.ETW_ENABLE_UOMCASESENSITIVITY_RETURN); }
        }

        /// <summary>
        /// Asks the server to rebuild its path cache; no client state changes, so the two trace
        /// writes simply bracket the remote call.
        /// </summary>
        internal void RebuildPathCache()
        {
            ProxyManager.CheckFeatureSupported(this, PISystemFeatures.AdminFunctionality, throwOnError: true);

            if (AFETWTrace.IsServerEnabled)
            { AFETWTrace.Write(NonTranslatable.ETW_REBUILDPATHCACHE); }

            dcServerError err = null;
            Call("RebuildPathCache", firstAttempt =>
            {
                err = ServerProxy.RebuildPathCache(210000090);
                PISystem.CheckServerError(err, firstAttempt);
            });

            if (AFETWTrace.IsServerEnabled)
            { AFETWTrace.Write(NonTranslatable.ETW_REBUILDPATHCACHE_RETURN); }
        }

        /// <summary>
        /// Asks the server to reindex; like RebuildPathCache, it affects only the server and
        /// returns nothing.
        /// </summary>
        internal void Reindex()
        {
            ProxyManager.CheckFeatureSupported(this, PISystemFeatures.AdminFunctionality, throwOnError: true);

            if (AFETWTrace.IsServerEnabled)
            { AFETWTrace.Write(NonTranslatable.ETW_REINDEX); }

            dcServerError err = null;
                Call("Reindex", firstAttempt =>
                {
                    err = ServerProxy.Reindex(210000090);
                    PISystem.CheckServerError(err, firstAttempt);
                });

            if (AFETWTrace.IsServerEnabled)
            { AFETWTrace.Write(NonTranslatable.ETW_REINDEX_RETURN); }
        }

        /// <summary>
        /// Validates the allowed extensions and packs them into one colon-delimited string, then
        /// sends it with the maximum file length. Once the server accepts them, both values are
        /// copied into PISystem so the client applies the same limits.
        /// </summary>
        internal void SetFileOptions(IList<string> allowedFileExtensionList, int maxFileLength)
        {
            ProxyManager.CheckFeatureSupported(this, PISystemFeatures.AdminFunctionality, throwOnError: true);

            string allowedFileExtensions = null;
            // The null-conditional Count makes a null list compare as false, so a null list and an
            // empty list both leave allowedFileExtensions null rather than an empty string.
            if (allowedFileExtensionList?.Count > 0)
            {
                // Seeding with ":" and appending ":" after each entry puts a delimiter on both
                // sides of every extension; for example [" pdf", "txt"] becomes ":pdf:txt:".
                StringBuilder sb = new StringBuilder(":");
                foreach (string ext in allowedFileExtensionList)
                {
                    // Validation sees each extension as given, before trimming. The first one that
                    // fails throws InvalidOperationException, so nothing is sent to the server and
                    // no client state changes.
                    if (!dcServerCommon.ValidateFileExt(ext))
                    { throw new InvalidOperationException(AFSupport.FormatString(Properties.Resources.ERR_FILEALLOWEDEXT_CHECKFAILED, ext)); }

                    sb.Append(ext.Trim());
                    sb.Append(":");
                }
                allowedFileExtensions = sb.ToString();
            }

            if (AFETWTrace.IsServerEnabled)
            { AFETWTrace.Write(NonTranslatable.ETW_SET_FILEOPTIONS, allowedFileExtensions, maxFileLength); }

            dcServerError err = null;
            Call("SetFileOptions", firstAttempt =>
            {
                err = ServerProxy.SetFileOptions(210000090, allowedFileExtensions, maxFileLength);
                PISystem.CheckServerError(err, firstAttempt);
            });

            // The client copy is updated with exactly the string that was sent, and only after
            // Call returns.
            PISystem.SetFileAllowedExtensions(allowedFileExtensions);
            PISystem.FileMaxLength = maxFileLength;

            if (AFETWTrace.IsServerEnabled)
            { AFETWTrace.Write(NonTranslatable.ETW_SET_FILEOPTIONS_RETURN); }
        }

        /// <summary>
        /// Sends a new identifier and returns the one the server reports back. The delegate
        /// overwrites newId with that value, so the return trace and the result show the server's
        /// value, not necessarily the argument.
        /// </summary>
        internal Guid SetID(Guid newId)
        {
            ProxyManager.CheckFeatureSupported(this, PISystemFeatures.AdminFunctionality, throwOnError: true);

            if (AFETWTrace.IsServerEnabled)
            { AFETWTrace.Write(NonTranslatable.ETW_SETID, newId); }

            dcServerError err = null;
            Call("SetID", firstAttempt =>
            {
                newId = ServerProxy.SetID(out err, 210000090, newId);
                PISystem.CheckServerError(err, firstAttempt);
            });

            if (AFETWTrace.IsServerEnabled)
            { AFETWTrace.Write(NonTranslatable.ETW_SETID_RETURN, newId); }

            return newId;
        }

        internal void SetPlugInVerifyLevel(AFVerifySignatureLevel level)
        {
            ProxyManager.CheckFeatureSupported(this, PISystemFeatures.AdminFunctionality, throwOnError: true);

            if (AFETWTrace.IsServerEnabled)
            { AFETWTrace.Write(NonTranslatable.ETW_SETPLUGINVERIFYLEVEL, level); }

            dcServerError err = null;
            Call("SetPlugInVerifyLevel", firstAttempt =>
            {
                // The verify level travels as its int value; ProxyManager.PlugInVerifyLevel is
                // updated only after Call returns.
                err = ServerProxy.SetPlugInVerifyLevel(210000090, (int)level);
                PISystem.CheckServerError(err, firstAttempt);
            });

            ProxyManager.PlugInVerifyLevel = level;

            if (AFETWTrace.IsServerEnabled)
            { AFETWTrace.Write(NonTranslatable.ETW_SETPLUGINVERIFYLEVEL_RETURN); }
        }

        /// <summary>
        /// Sends the provider string to the server exactly as given; there is no client-side
        /// validation and no local list to update.
        /// </summary>
        internal void AddTrustedProvider(string provider)
        {
            ProxyManager.CheckFeatureSupported(this, PISystemFeatures.AdminFunctionality, throwOnError: true);

            if (AFETWTrace.IsServerEnabled)
            { AFETWTrace.Write(NonTranslatable.ETW_ADD_TRUSTEDPROVIDER, provider); }

            dcServerError err = null;
            Call("AddTrustedProvider", firstAttempt =>
            {
                err = ServerProxy.AddTrustedProvider(210000090, provider);
                PISystem.CheckServerError(err, firstAttempt);
            });

            if (AFETWTrace.IsServerEnabled)
            { AFETWTrace.Write(NonTranslatable.ETW_ADD_TRUSTEDPROVIDER_RETURN); }
        }

        /// <summary>
        /// Mirrors AddTrustedProvider: the string is passed exactly as given, and only server state
        /// changes.
        /// </summary>
        internal void RemoveTrustedProvider(string provider)
        {
            ProxyManager.CheckFeatureSupported(this, PISystemFeatures.AdminFunctionality, throwOnError: true);

            if (AFETWTrace.IsServerEnabled)
            { AFETWTrace.Write(NonTranslatable.ETW_REMOVE_TRUSTEDPROVIDER, provider); }

            dcServerError err = null;
            Call("RemoveTrustedProvider", firstAttempt =>
            {
                err = ServerProxy.RemoveTrustedProvider(210000090, provider);
                PISystem.CheckServerError(err, firstAttempt);
            });

            if (AFETWTrace.IsServerEnabled)
            { AFETWTrace.Write(NonTranslatable.ETW_REMOVE_TRUSTEDPROVIDER_RETURN); }
        }

        /// <summary>
        /// The server's string array is returned directly as the IList, and the return trace writes
        /// its elements.
        /// </summary>
        internal IList<string> GetTrustedProviders()
        {
            ProxyManager.CheckFeatureSupported(this, PISystemFeatures.AdminFunctionality, throwOnError: true);

            if (AFETWTrace.IsServerEnabled)
            { AFETWTrace.Write(NonTranslatable.ETW_GETTRUSTEDPROVIDERS); }

            string[] retVal = null;

            dcServerError err = null;
            Call("GetTrustedProviders", firstAttempt =>
            {
                retVal = ServerProxy.GetTrustedProviders(out err, 210000090);
                PISystem.CheckServerError(err, firstAttempt);
            });

            if (AFETWTrace.IsServerEnabled)
            { AFETWTrace.WriteArray(retVal, NonTranslatable.ETW_GETTRUSTEDPROVIDERS_RETURN); }

            return retVal;
        }
    }
    #endregion

    #region Analyses

    /// <summary>Serializable proxy for IAFServer.</summary>
    /// <seealso cref="AFProxy" />
    /// <seealso cref="IAFServer" />
    internal partial class AFSerialProxy : AFProxy
    {
        #region Analysis CRUD

        /// <summary>
        /// Reads one analysis by id and name, optionally checking it out, and sends this machine's
        /// name as the origin. A missing analysis comes back as null rather than as an empty
        /// object.
        /// </summary>
        internal dcAnalysis GetAnalysis(Guid id, string name, bool checkOut, out bool alreadyCheckedOut)
        {
            CheckAnalysesSupported(true);

            var objIdentity = new dcObjectIdentity(dcTopObjects.Analysis, id, name);
            string origin = Environment.MachineName;

            if (AFETWTrace.IsServerEnabled)
            { AFETWTrace.Write(NonTranslatable.ETW_GETANALYSIS, checkOut, AFETWTrace.Format(objIdentity)); }

            dcServerError err = null;
            dcAnalysis retVal = null;
            Call("GetAnalysis", firstAttempt =>
            {
                retVal = ServerProxy.GetAnalysis(out err, 210000090, objIdentity, checkOut, origin);
                PISystem.CheckServerError(err, firstAttempt);
            });

            if (AFETWTrace.IsServerEnabled)
            { AFETWTrace.WriteObject(retVal, NonTranslatable.ETW_GETANALYSIS_RETURN); }

            // The error object left in err after Call is also examined for the already-checked-out
            // condition, which reaches the caller through this out flag.
            alreadyCheckedOut = PISystem.CheckAlreadyCheckedOut(err);
            // The result is kept only if it has a header with a non-empty ID; for example, a
            // returned analysis whose Header.ID is Guid.Empty yields null.
            return retVal != null && retVal.Header != null && retVal.Header.ID != Guid.Empty ? retVal : null;
        }

        /// <summary>
        /// Builds one identity per id, with the analysis type and no name. ids.Length is read right
        /// away, so ids must not be null; an empty array sends an empty identity list.
        /// </summary>
        internal dcAnalysisHeader[] GetAnalysisHeaders(Guid[] ids)
        {
            CheckAnalysesSupported(true);

            if (AFETWTrace.IsServerEnabled)
            { AFETWTrace.WriteGuidArray(ids, NonTranslatable.ETW_GETANALYSISHEADERS); }

            var objIdentity = new dcObjectIdentity[ids.Length];
            for (int i = 0; i < ids.Length; ++i)
            { objIdentity[i] = new dcObjectIdentity(dcTopObjects.Analysis, ids[i]); }

            dcAnalysisHeader[] retVal = null;
            Call("GetAnalysisHeaders", firstAttempt =>
            {
                // err is local to the delegate here because nothing after Call needs it.
                dcServerError err;
                retVal = ServerProxy.GetAnalysisHeaders(out err, 210000090, objIdentity);
                PISystem.CheckServerError(err, firstAttempt);
            });

            if (AFETWTrace.IsServerEnabled)
            { AFETWTrace.WriteObjectArray(retVal, NonTranslatable.ETW_GETANALYSISHEADERS_RETURN); }

            return retVal;
        }

        /// <summary>
        /// Same identity building as GetAnalysisHeaders, plus the checkout flag and the
        /// machine-name origin, and it returns full analyses instead of headers.
        /// </summary>
        internal dcAnalysis[] GetAnalyses(Guid[] ids, bool checkOut)
        {
            CheckAnalysesSupported(true);

            string origin = Environment.MachineName;

            if (AFETWTrace.IsServerEnabled)
            { AFETWTrace.WriteGuidArray(ids, NonTranslatable.ETW_GETANALYSES, checkOut); }

            var objIdentity = new dcObjectIdentity[ids.Length];
            for (int i = 0; i < ids.Length; ++i)
            { objIdentity[i] = new dcObjectIdentity(dcTopObjects.Analysis, ids[i]); }

            dcAnalysis[] retVal = null;
            Call("GetAnalyses", firstAttempt =>
            {
                dcServerError err;
                retVal = ServerProxy.GetAnalyses(out err, 210000090, objIdentity, checkOut, origin);
                PISystem.CheckServerError(err, firstAttempt);
            });

            if (AFETWTrace.IsServerEnabled)
            { AFETWTrace.WriteObjectArray(retVal, true, NonTranslatable.ETW_GETANALYSES_RETURN); }

            return retVal;
        }

        /// <summary>
        /// Sends changed analyses and deletion identities in one request and returns the int rights
        /// values the server reports.
        /// </summary>
        internal int[] ApplyChangesAnalysis(dcAnalysis[] changes, dcObjectIdentity[] deletedIdentities, out long[] securityIds, out DateTime modifyDate)
        {
            CheckAnalysesSupported(true);

            if (AFETWTrace.IsServerEnabled)
            { AFETWTrace.WriteObjectArrays(changes, deletedIdentities, NonTranslatable.ETW_APPLYCHANGES_ANALYSIS); }

            dcServerError err = null;
            string origin = Environment.MachineName;

            int[] dcRights = null;
            Call("ApplyChangesAnalysis", firstAttempt =>
            {
                dcRights = ServerProxy.ApplyChangesAnalysis(out err, 210000090, changes, deletedIdentities, origin);
                PISystem.CheckServerError(err, firstAttempt);
            });

            // These must follow Call because err is assigned only inside the delegate; the
            // security ids and modify date are both read from it.
            securityIds = SetSecurityIds(err);
            modifyDate = SetModifyDate(err);

            if (AFETWTrace.IsServerEnabled)
            { AFETWTrace.WriteSecurityRightsArray(dcRights, securityIds, NonTranslatable.ETW_APPLYCHANGES_ANALYSIS_RETURN); }

            return dcRights;
        }

        /// <summary>
        /// Same request shape and outputs as ApplyChangesAnalysis, but it goes to the server's
        /// CheckInAnalysis operation.
        /// </summary>
        internal int[] CheckInAnalysis(dcAnalysis[] changes, dcObjectIdentity[] deletedIdentities, out long[] securityIds, out DateTime modifyDate)
        {
            CheckAnalysesSupported(true);

            if (AFETWTrace.IsServerEnabled)
            { AFETWTrace.WriteObjectArrays(changes, deletedIdentities, NonTranslatable.ETW_CHECKIN_ANALYSIS); }

            dcServerError err = null;
            string origin = Environment.MachineName;

            int[] dcRights = null;
            Call("CheckInAnalysis", firstAttempt =>
            {
                dcRights = ServerProxy.CheckInAnalysis(out err, 210000090, changes, deletedIdentities, origin);
                PISystem.CheckServerError(err, firstAttempt);
            });

            securityIds = SetSecurityIds(err);
            modifyDate = SetModifyDate(err);

            if (AFETWTrace.IsServerEnabled)
            { AFETWTrace.WriteSecurityRightsArray(dcRights, securityIds, NonTranslatable.ETW_CHECKIN_ANALYSIS_RETURN); }

            return dcRights;
        }

        /// <summary>
        /// Deletes by sending a check-in with null changes and only deletion identities built from
        /// the given ids. The returned rights and the error details are discarded, and no return
        /// trace is written.
        /// </summary>
        internal void DeleteAnalyses(Guid[] deletedIdentities)
        {
            CheckAnalysesSupported(true);

            if (AFETWTrace.IsServerEnabled)
            { AFETWTrace.WriteGuidArray(deletedIdentities, NonTranslatable.ETW_APPLYCHANGES_ANALYSIS); }

            dcServerError err = null;
            string origin = Environment.MachineName;

            var objIdentity = new dcObjectIdentity[deletedIdentities.Length];
            for (int i = 0; i < deletedIdentities.Length; ++i)
            { objIdentity[i] = new dcObjectIdentity(dcTopObjects.Analysis, deletedIdentities[i]); }

            Call("CheckInAnalysis", firstAttempt =>
            {
                ServerProxy.CheckInAnalysis(out err, 210000090, null, objIdentity, origin);
                PISystem.CheckServerError(err, firstAttempt);
            });
        }
        #endregion



        #region Analysis FindObject

        /// <summary>
        /// Returns headers under parent, with sinceDate passed to the server. Unlike its
        /// neighbours, it checks support with throwOnError false.
        /// </summary>
        internal dcAnalysisHeader[] GetAnalysisList(AFObject parent, DateTime sinceDate, AFSortField sortField, AFSortOrder sortOrder, int maxCount, out bool fullUpdate, out DateTime lastUpdateTime)
        {
            if (!CheckAnalysesSupported(throwOnError: false))
            {
                // When analyses are unsupported, callers get null with fullUpdate true and
                // lastUpdateTime at DateTime.MinValue instead of an exception.
                fullUpdate = true;
                lastUpdateTime = DateTime.MinValue;
                return null;
            }

            var parentIdentity = new dcObjectIdentity(parent);
            // This query options overload takes no start index or total-count flag.
            var queryOptions = new dcQueryOptions(sortField, sortOrder, maxCount);

            if (AFETWTrace.IsServerEnabled)
            { AFETWTrace.Write(NonTranslatable.ETW_GETANALYSISLIST, sinceDate, queryOptions, AFETWTrace.Format(parentIdentity)); }

            // C# lambdas cannot capture out parameters, so the server's outputs land in these
            // locals and are copied to fullUpdate and lastUpdateTime after Call.
            dcAnalysisHeader[] retVal = null;
            bool retFullUpdate = false;
            DateTime retLastUpdateTime = DateTime.MinValue;
            Call("GetAnalysisList", firstAttempt =>
            {
                dcServerError err;
                retVal = ServerProxy.GetAnalysisList(out retFullUpdate, out retLastUpdateTime, out err, 210000090, parentIdentity, sinceDate, queryOptions);
                PISystem.CheckServerError(err, firstAttempt);
            });

            fullUpdate = retFullUpdate;
            lastUpdateTime = retLastUpdateTime;

            if (AFETWTrace.IsServerEnabled)
            { AFETWTrace.WriteObjectArray(retVal, NonTranslatable.ETW_GETANALYSISLIST_RETURN, fullUpdate, lastUpdateTime); }

            return retVal;
        }

        /// <summary>
        /// Finds analyses built from a template, either by template ID through the advanced search
        /// or by template name through FindAnalyses.
        /// </summary>
        internal dcAnalysisHeader[] FindAnalysesByTemplate(AFDatabase database, AFAnalysisTemplate template, int startIndex, AFSortField sortField, AFSortOrder sortOrder, int maxCount, bool returnTotalCount, out int totalCount)
        {
            dcAnalysisHeader[] retVal = null;
            // The advanced path needs a non-null template and a compatibility number of at least
            // 2700000; anything else falls back to the name search.
            if (template != null && ServerCompatibilityNumber >= 2700000)
            {
                retVal = AdvancedFindAnalyses(database, nameFilter: null, descriptionFilter: null, groupID: null, targetID: Guid.Empty, categoryID: Guid.Empty, templateID: template.ID, status: AFStatus.None, startIndex: startIndex, sortField: sortField, sortOrder: sortOrder, maxCount: maxCount, returnTotalCount: returnTotalCount, totalCount: out totalCount);

                // For example, at 2700020 with returnTotalCount true, per-template counts are
                // fetched and a matching ID replaces totalCount. If counts is null or no ID
                // matches, the advanced search's count stays. At 2700050 or above this step is
                // skipped.
                if (returnTotalCount && ServerCompatibilityNumber < 2700050)
                {
                    var counts = GetAnalysesCounts(database, AFIdentity.AnalysisTemplate);
                    if (counts != null)
                    {
                        foreach (var count in counts)
                        {
                            if (count.ID == template.ID)
                            {
                                totalCount = count.Count;
                                break;
                            }
                        }
                    }
                }
            }
            else
            {
                // A null template passes a null query to FindAnalyses.
                string templateName = template?.Name;
                retVal = FindAnalyses(database, templateName, AFSearchField.Template, startIndex, sortField, sortOrder, maxCount, returnTotalCount, out totalCount);
            }
            return retVal;
        }

        /// <summary>
        /// Searches under the database for query in the given field, which is sent as its int
        /// value, with paging and sorting options.
        /// </summary>
        internal dcAnalysisHeader[] FindAnalyses(AFDatabase database, string query, AFSearchField field, int startIndex, AFSortField sortField, AFSortOrder sortOrder, int maxCount, bool returnTotalCount, out int totalCount)
        {
            CheckAnalysesSupported(true);

            var rootIdentity = new dcObjectIdentity(database);
            var queryOptions = new dcQueryOptions(startIndex, sortField, sortOrder, maxCount, returnTotalCount);

            if (AFETWTrace.IsServerEnabled)
            { AFETWTrace.Write(NonTranslatable.ETW_FINDANALYSES, query, field, queryOptions, AFETWTrace.Format(rootIdentity)); }

            dcServerError err = null;
            dcAnalysisHeader[] retVal = null;
            Call("FindAnalyses", firstAttempt =>
            {
                retVal = ServerProxy.FindAnalyses(out err, 210000090, rootIdentity, query, (int)field, queryOptions);
                PISystem.CheckServerError(err, firstAttempt);
            });

            // Both branches assign totalCount from err and the results, so the out parameter is
            // always set; WriteSetTotalCount also writes the trace.
            if (AFETWTrace.IsServerEnabled)
            { totalCount = WriteSetTotalCount(err, retVal, 2300000, NonTranslatable.ETW_FINDANALYSES_RETURN); }
            else
            { totalCount = SetTotalCount(err, retVal, 2300000); }

            return retVal;
        }

        /// <summary>
        /// Filtered search by database ID that gates on the compatibility number instead of calling
        /// CheckAnalysesSupported. database must not be null, because database.ID is read for both
        /// the trace and the call.
        /// </summary>
        internal dcAnalysisHeader[] AdvancedFindAnalyses(AFDatabase database, string nameFilter, string descriptionFilter, short? groupID, Guid targetID, Guid categoryID, Guid templateID, AFStatus status, int startIndex, AFSortField sortField, AFSortOrder sortOrder, int maxCount, bool returnTotalCount, out int totalCount)
        {
            // The NotSupportedException message names FindAnalyses rather than this method.
            if (ServerCompatibilityNumber < 2700000)
            { throw new NotSupportedException(AFSupport.FormatString(Properties.Resources.ERR_METHOD_NOT_SUPPORTED, nameof(FindAnalyses))); }

            var queryOptions = new dcQueryOptions(startIndex, sortField, sortOrder, maxCount, returnTotalCount);

            if (AFETWTrace.IsServerEnabled)
            { AFETWTrace.Write(NonTranslatable.ETW_ADVANCEDFINDANALYSES, database.ID, nameFilter, descriptionFilter, groupID, targetID, categoryID, templateID, status, queryOptions); }

            dcServerError err = null;
            dcAnalysisHeader[] retVal = null;
            Call(nameof(AdvancedFindAnalyses), firstAttempt =>
            {
                // The server takes category, template, then target, which differs from this
                // method's parameter order; status is sent as a byte.
                retVal = ServerProxy.AdvancedFindAnalyses(out err, 210000090, database.ID, nameFilter, descriptionFilter, groupID, categoryID, templateID, targetID, (byte)status, queryOptions);
                PISystem.CheckServerError(err, firstAttempt);
            });

            if (AFETWTrace.IsServerEnabled)
            { totalCount = WriteSetTotalCount(err, retVal, 2300000, NonTranslatable.ETW_ADVANCEDFINDANALYSES); }
            else
            { totalCount = SetTotalCount(err, retVal, 2300000); }

            return retVal;
        }

        /// <summary>
        /// Finds analyses attached to one target object, using an identity built from that object,
        /// with paging and total-count handling like FindAnalyses.
        /// </summary>
        internal dcAnalysisHeader[] FindAnalysesByTarget(AFObject target, int startIndex, AFSortField sortField, AFSortOrder sortOrder, int maxCount, bool returnTotalCount, out int totalCount)
        {
            CheckAnalysesSupported(true);

            var targetIdentity = new dcObjectIdentity(target);
            var queryOptions = new dcQueryOptions(startIndex, sortField, sortOrder, maxCount, returnTotalCount);

            if (AFETWTrace.IsServerEnabled)
            { AFETWTrace.Write(NonTranslatable.ETW_FINDANALYSES_BYTARGET, target, queryOptions, AFETWTrace.Format(targetIdentity)); }

            dcServerError err = null;
            dcAnalysisHeader[] retVal = null;
            Call("FindAnalysesByTarget", firstAttempt =>
            {
                retVal = ServerProxy.FindAnalysesByTarget(out err, 210000090, targetIdentity, queryOptions);
                PISystem.CheckServerError(err, firstAttempt);
            });

            if (AFETWTrace.IsServerEnabled)
            { totalCount = WriteSetTotalCount(err, retVal, 2300000, NonTranslatable.ETW_FINDANALYSES_BYTARGET_RETURN); }
            else
            { totalCount = SetTotalCount(err, retVal, 2300000); }

            return retVal;
        }

        /// <summary>
        /// Returns the analysis group ids found under searchRoot; the server's short array is
        /// returned directly as the IList.
        /// </summary>
        internal IList<short> FindAnalysisGroupIDs(AFObject searchRoot)
        {
            CheckAnalysesSupported(true);

            var rootIdentity = new dcObjectIdentity(searchRoot);

            if (AFETWTrace.IsServerEnabled)
            { AFETWTrace.Write(NonTranslatable.ETW_FINDANALYSIS_GROUPIDS, AFETWTrace.Format(rootIdentity)); }

            short[] retVal = null;
            Call("FindAnalysisGroupIDs", firstAttempt =>
            {
                dcServerError err;
                retVal = ServerProxy.FindAnalysisGroupIDs(out err, 210000090, rootIdentity);
                PISystem.CheckServerError(err, firstAttempt);
            });

            if (AFETWTrace.IsServerEnabled)
            { AFETWTrace.WriteArray(retVal, NonTranslatable.ETW_FINDANALYSIS_GROUPIDS_RETURN); }

            return retVal;
        }
        #endregion
    }
    #endregion
}
