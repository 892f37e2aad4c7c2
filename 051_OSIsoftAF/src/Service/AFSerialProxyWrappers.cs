/*
 * Sends the client's event-frame, model, notification, notification-rule, contact-template, file
 * and library requests to ServerProxy and returns the server's data-contract objects. Each method
 * builds its inputs once, outside the retried lambda: identity arrays from ToIdentities,
 * dcQueryOptions, converted duration and value queries, and the machine name. A lambda cannot
 * assign out parameters, so results go into captured locals and are copied out after Call returns.
 * The captured dcServerError is read afterwards for security ids, modify dates, total counts and
 * the already-checked-out flag. Single-object getters return null when the reply has no usable
 * header ID.
 */
using System;
using System.Collections.Generic;
using OSIsoft.AF.Analysis;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Diagnostics;
using OSIsoft.AF.EventFrame;
using OSIsoft.AF.Properties;
using OSIsoft.AF.Search;
using OSIsoft.AF.Service;
using OSIsoft.AF.Time;

namespace OSIsoft.AF.Support
{
    /// <summary>
    /// The server calls for event frames, models, notifications, notification rules, contact
    /// templates, files and libraries. Each one traces its arguments when server tracing is on,
    /// runs the call through Call (one retry after a reconnect), checks the server error and
    /// traces the result, as the other wrappers do.
    /// </summary>
    internal partial class AFSerialProxy
    {
        /// <summary>
        /// Builds one identity per id in the same order, so entry i always matches ids[i]. An empty
        /// array gives an empty array, which the callers still send to the server. A null array
        /// throws at ids.Length before any server call.
        /// </summary>
        private static dcObjectIdentity[] ToIdentities(dcTopObjects type, Guid[] ids)
        {
            var objIdentities = new dcObjectIdentity[ids.Length];
            for (int i = 0; i < ids.Length; i++)
            { objIdentities[i] = new dcObjectIdentity(type, ids[i]); }
            return objIdentities;
        }

        #region Event frames

        /// <summary>
        /// Every id is tagged as an event-frame identity before the call. The array returned is the
        /// server's reply as it stands, with no filtering or reordering.
        /// </summary>
        internal dcEventFrameHeader[] GetEventFrameHeaders(Guid[] ids)
        {
            // The support check comes first, before anything is traced, built or sent.
            CheckEventFramesSupported();
            if (AFETWTrace.IsServerEnabled)
            { AFETWTrace.WriteGuidArray(ids, NonTranslatable.ETW_GETEVENTFRAMEHEADERS); }

            // The identities are built once, outside the lambda, so each run of the lambda sends
            // the same array.
            var objIdentities = ToIdentities(dcTopObjects.odoEventFrame, ids);
            // The lambda returns nothing, so the reply comes out through this captured local.
            // Because the local is assigned inside the lambda, whichever run of the lambda comes
            // last sets the value returned.
            dcEventFrameHeader[] retVal = null;
            Call(nameof(GetEventFrameHeaders), firstAttempt =>
            {
                // The inline out variable is scoped to one run of the lambda, so each run checks
                // only the error it got.
                retVal = ServerProxy.GetEventFrameHeaders(out dcServerError err, 210000090, objIdentities);
                PISystem.CheckServerError(err, firstAttempt);
            });

            if (AFETWTrace.IsServerEnabled)
            { AFETWTrace.WriteObjectArray(retVal, NonTranslatable.ETW_GETEVENTFRAMEHEADERS_RETURN); }
            return retVal;
        }

        /// <summary>
        /// The server fills the reply, fullUpdate and lastUpdateTime together. The out parameters
        /// are set from captured locals once Call has returned, and totalCount is then taken from
        /// the server error and the reply.
        /// </summary>
        internal dcEventFrameHeader[] GetEventFrameList(dcEventFrameCollections findType, AFObject parent, DateTime sinceDate, string startName, int startIndex,
            AFSortField sortField, AFSortOrder sortOrder, int maxCount, bool returnTotalCount, out bool fullUpdate, out DateTime lastUpdateTime, out int totalCount)
        {
            CheckEventFramesSupported();
            var parentIdentity = new dcObjectIdentity(parent);
            // Unlike the Find methods, these options carry startName as well as startIndex, and
            // they pass on the caller's returnTotalCount flag.
            var queryOptions = new dcQueryOptions(startName, startIndex, sortField, sortOrder, maxCount, returnTotalCount);
            if (AFETWTrace.IsServerEnabled)
            { AFETWTrace.Write(NonTranslatable.ETW_GETEVENTFRAMELIST, findType, sinceDate, queryOptions, AFETWTrace.Format(parentIdentity)); }

            // err is declared here, not inline in the lambda, because SetTotalCount and
            // WriteSetTotalCount read it after Call has returned.
            dcServerError err = null;
            dcEventFrameHeader[] retVal = null;
            // Both locals are captured and assigned inside the lambda. C# cannot tell whether the
            // lambda ran, so they need initial values before they are read below.
            bool retFullUpdate = false;
            DateTime retLastUpdateTime = DateTime.MinValue;
            Call(nameof(GetEventFrameList), firstAttempt =>
            {
                retVal = ServerProxy.GetEventFrameList(out retFullUpdate, out retLastUpdateTime, out err, 210000090, (byte)findType, parentIdentity, sinceDate, queryOptions);
                PISystem.CheckServerError(err, firstAttempt);
            });
            // Copied here because C# does not let a lambda assign an out parameter of the method
            // around it.
            fullUpdate = retFullUpdate;
            lastUpdateTime = retLastUpdateTime;

            // Both branches derive totalCount from the same err and reply. The tracing branch also
            // writes the reply, together with fullUpdate and lastUpdateTime.
            if (AFETWTrace.IsServerEnabled)
            { totalCount = WriteSetTotalCount(err, retVal, NonTranslatable.ETW_GETEVENTFRAMELIST_RETURN, fullUpdate, lastUpdateTime); }
            else
            { totalCount = SetTotalCount(err, retVal); }
            return retVal;
        }

        /// <summary>
        /// The database ID, maxLevel and paths go to the server unchanged, and the path headers
        /// come back in the server's order.
        /// </summary>
        internal dcEventFramePathHeader[] GetEventFrameHeadersByPath(Guid databaseID, int maxLevel, string[] paths)
        {
            CheckEventFramesSupported();
            // The paths are joined only for the trace, so {"a", "b"} is traced as "a;b".
            // string.Join throws ArgumentNullException for a null array, so null paths fail here
            // only while tracing is on.
            if (AFETWTrace.IsServerEnabled)
            { AFETWTrace.Write(NonTranslatable.ETW_GETEVENTFRAMEHEADERS_BYPATH, databaseID, maxLevel, string.Join(";", paths)); }

            dcEventFramePathHeader[] retVal = null;
            Call(nameof(GetEventFrameHeadersByPath), firstAttempt =>
            {
                retVal = ServerProxy.GetEventFrameHeadersByPath(out dcServerError err, 210000090, databaseID, maxLevel, paths);
                PISystem.CheckServerError(err, firstAttempt);
            });

            if (AFETWTrace.IsServerEnabled)
            { AFETWTrace.WriteObjectArray(retVal, NonTranslatable.ETW_GETEVENTFRAMEHEADERS_BYPATH_RETURN); }
            return retVal;
        }

        /// <summary>
        /// Sends the property name, the Guid values and maxCount in one request, and returns the
        /// server's Guid-keyed headers.
        /// </summary>
        internal dcEventFrameGuidKeyHeader[] GetEventFrameHeadersByExtendedPropertyGuids(Guid databaseID, string name, Guid[] values, int maxCount)
        {
            CheckEventFramesSupported();
            // The values are traced as a Guid array, with databaseID, name and maxCount added as
            // extra fields.
            if (AFETWTrace.IsServerEnabled)
            { AFETWTrace.WriteGuidArray(values, NonTranslatable.ETW_GETEVENTFRAMEHEADERS_BYEXTPROPGUIDS, databaseID, name, maxCount); }

            dcEventFrameGuidKeyHeader[] retVal = null;
            Call(nameof(GetEventFrameHeadersByExtendedPropertyGuids), firstAttempt =>
            {
                retVal = ServerProxy.GetEventFrameHeadersByExtendedPropertyGuids(out dcServerError err, 210000090, databaseID, name, values, maxCount);
                PISystem.CheckServerError(err, firstAttempt);
            });

            if (AFETWTrace.IsServerEnabled)
            { AFETWTrace.WriteObjectArray(retVal, NonTranslatable.ETW_GETEVENTFRAMEHEADERS_BYEXTPROPGUIDS_RETURN); }
            return retVal;
        }

        /// <summary>
        /// The string form of the extended-property lookup has the same shape as the Guid form, and
        /// its reply comes back as string-keyed headers.
        /// </summary>
        internal dcEventFrameStringKeyHeader[] GetEventFrameHeadersByExtendedPropertyStrings(Guid databaseID, string name, string[] values, int maxCount)
        {
            CheckEventFramesSupported();
            // As with the paths above, the values are joined with ';' for the trace only. A null
            // values array throws here while tracing is on.
            if (AFETWTrace.IsServerEnabled)
            { AFETWTrace.Write(NonTranslatable.ETW_GETEVENTFRAMEHEADERS_BYEXTPROPSTRINGS, databaseID, name, maxCount, string.Join(";", values)); }

            dcEventFrameStringKeyHeader[] retVal = null;
            Call(nameof(GetEventFrameHeadersByExtendedPropertyStrings), firstAttempt =>
            {
                retVal = ServerProxy.GetEventFrameHeadersByExtendedPropertyStrings(out dcServerError err, 210000090, databaseID, name, values, maxCount);
                PISystem.CheckServerError(err, firstAttempt);
            });

            if (AFETWTrace.IsServerEnabled)
            { AFETWTrace.WriteObjectArray(retVal, NonTranslatable.ETW_GETEVENTFRAMEHEADERS_BYEXTPROPSTRINGS_RETURN); }
            return retVal;
        }

        /// <summary>
        /// Matches query against the search field given. searchFullHierarchy goes to the server
        /// unchanged.
        /// </summary>
        internal dcEventFrameHeader[] FindEventFrames(AFDatabase database, AFObject searchRoot, string query, AFSearchField field, bool searchFullHierarchy,
            int startIndex, AFSortField sortField, AFSortOrder sortOrder, int maxCount)
        {
            CheckEventFramesSupported();
            // Without a root the whole database is searched.
            var rootIdentity = new dcObjectIdentity(searchRoot ?? database);
            // The final false means no total count is requested, so this method has no totalCount
            // out value.
            var queryOptions = new dcQueryOptions(startIndex, sortField, sortOrder, maxCount, false);
            if (AFETWTrace.IsServerEnabled)
            { AFETWTrace.Write(NonTranslatable.ETW_FINDEVENTFRAMES, query, field, searchFullHierarchy, queryOptions, AFETWTrace.Format(rootIdentity)); }

            dcEventFrameHeader[] retVal = null;
            Call(nameof(FindEventFrames), firstAttempt =>
            {
                // The search field enum is sent as its integer value.
                retVal = ServerProxy.FindEventFrames(out dcServerError err, 210000090, rootIdentity, searchFullHierarchy, query, (int)field, queryOptions);
                PISystem.CheckServerError(err, firstAttempt);
            });

            if (AFETWTrace.IsServerEnabled)
            { AFETWTrace.WriteObjectArray(retVal, NonTranslatable.ETW_FINDEVENTFRAMES_RETURN); }
            return retVal;
        }

        /// <summary>
        /// The referenced element template is sent only to servers from 2600000 on, which know the
        /// second form of the call.
        /// </summary>
        internal dcEventFrameHeader[] FindEventFramesByTime(AFDatabase database, AFObject searchRoot, bool searchFullHierarchy, AFSearchMode searchMode,
            DateTime startTime, DateTime endTime, string nameFilter, string referencedElementNameFilter, Guid categoryID, Guid templateID,
            Guid referencedElementTemplateID, AFDurationQuery[] durationQuery, int startIndex, AFSortField sortField, AFSortOrder sortOrder, int maxCount)
        {
            // Both forms of the server call need the same identity, options and durations, so
            // these are built before the lambda.
            CheckEventFramesSupported();
            var rootIdentity = new dcObjectIdentity(searchRoot ?? database);
            var queryOptions = new dcQueryOptions(startIndex, sortField, sortOrder, maxCount, false);
            // The duration queries are converted once here, and whichever form of the call runs
            // takes the same dcDuration array.
            dcDurationQuery[] dcDuration = ConvertToDCDurationQuery(durationQuery);
            if (AFETWTrace.IsServerEnabled)
            {
                AFETWTrace.Write(NonTranslatable.ETW_FINDEVENTFRAMES_BYTIME, searchMode, startTime, endTime, nameFilter, referencedElementNameFilter,
                    categoryID, templateID, referencedElementTemplateID, searchFullHierarchy, queryOptions, AFETWTrace.Format(rootIdentity));
            }

            dcEventFrameHeader[] retVal = null;
            Call(nameof(FindEventFramesByTime), firstAttempt =>
            {
                // err has no initial value. Each branch assigns it through its out argument, so it
                // is definitely assigned before CheckServerError reads it.
                dcServerError err;
                // The compatibility number is read inside the lambda, so every run of the lambda
                // checks its current value.
                if (ServerCompatibilityNumber >= 2600000)
                {
                    // Every enum argument is sent as a byte. C# casts unchecked by default, so an
                    // enum value above 255 would wrap instead of failing.
                    retVal = ServerProxy.FindEventFramesByTime2(out err, 210000090, rootIdentity, searchFullHierarchy, (byte)searchMode, queryOptions, startTime, endTime,
                        nameFilter, referencedElementNameFilter, categoryID, templateID, referencedElementTemplateID, dcDuration);
                }
                else
                {
                    retVal = ServerProxy.FindEventFramesByTime(out err, 210000090, rootIdentity, searchFullHierarchy, (byte)searchMode, queryOptions, startTime, endTime,
                        nameFilter, referencedElementNameFilter, categoryID, templateID, dcDuration);
                }
                PISystem.CheckServerError(err, firstAttempt);
            });

            if (AFETWTrace.IsServerEnabled)
            { AFETWTrace.WriteObjectArray(retVal, NonTranslatable.ETW_FINDEVENTFRAMES_BYTIME_RETURN); }
            return retVal;
        }

        /// <summary>
        /// The value queries that the server cannot evaluate (data-reference values) come back in
        /// clientEvaluatedQueries for the caller to apply.
        /// </summary>
        internal dcEventFrameHeader[] FindEventFramesByAttributeValue(AFDatabase database, AFEventFrame searchRoot, AFSearchMode searchMode, DateTime startTime, DateTime endTime,
            string nameFilter, string referencedElementNameFilter, bool searchFullHierarchy, AFDurationQuery[] durationQuery, AFAttributeValueQuery[] valueQuery,
            int startIndex, AFSortField sortField, AFSortOrder sortOrder, int maxCount, out List<AFAttributeValueQuery> clientEvaluatedQueries)
        {
            // The stages run in a fixed order: support check, root identity, value-query
            // conversion, options, durations, trace, then the server call.
            CheckEventFramesSupported();
            // The cast makes the ?? expression an AFObject, so the database can stand in when no
            // event frame is given as the root.
            var rootIdentity = new dcObjectIdentity((AFObject)searchRoot ?? database);
            // One conversion yields three inputs: the searchDefaultValue flag sent as the last
            // server argument, the dcValueQuery array the server evaluates, and the caller's out
            // list. The templateID out value is not passed on to the server call.
            bool searchDefaultValue = AFValue.ConvertToDCAttributeValueQuery(PISystem, valueQuery, (Type)null, out Guid templateID, out clientEvaluatedQueries, out dcAttributeValueQuery[] dcValueQuery);
            var queryOptions = new dcQueryOptions(startIndex, sortField, sortOrder, maxCount, false);
            dcDurationQuery[] dcDuration = ConvertToDCDurationQuery(durationQuery);
            if (AFETWTrace.IsServerEnabled)
            {
                // The trace is built in a buffer. The header line and the indented query arrays
                // are written together when Flush runs.
                var buffer = new AFETWTraceBuffer();
                buffer.AppendLine(NonTranslatable.ETW_FINDEVENTFRAMES_BYATTRIBUTEVALUE, searchMode, startTime, endTime, nameFilter, referencedElementNameFilter,
                    searchFullHierarchy, searchDefaultValue, queryOptions, AFETWTrace.Format(rootIdentity));
                buffer.Indent();
                AFETWTrace.AddArray(buffer, valueQuery, NonTranslatable.ETW_VALUEQUERY);
                // The conversion may leave clientEvaluatedQueries null, so the check is needed.
                // ToArray makes a copy of the list for the trace call.
                if (clientEvaluatedQueries != null)
                { AFETWTrace.AddArray(buffer, clientEvaluatedQueries.ToArray(), NonTranslatable.ETW_DRVALUEQUERY); }
                AFETWTrace.AddObjectArray(buffer, dcValueQuery, true, NonTranslatable.ETW_dcATTRIBUTEVALUEQUERY);
                buffer.Flush();
            }

            dcEventFrameHeader[] retVal = null;
            Call(nameof(FindEventFramesByAttributeValue), firstAttempt =>
            {
                // The duration and value queries come before the options, and searchDefaultValue
                // goes last, in the order the server call takes them.
                retVal = ServerProxy.FindEventFramesByAttributeValue(out dcServerError err, 210000090, rootIdentity, searchFullHierarchy, (byte)searchMode, startTime, endTime,
                    nameFilter, referencedElementNameFilter, dcDuration, dcValueQuery, queryOptions, searchDefaultValue);
                PISystem.CheckServerError(err, firstAttempt);
            });

            if (AFETWTrace.IsServerEnabled)
            { AFETWTrace.WriteObjectArray(retVal, NonTranslatable.ETW_FINDEVENTFRAMES_BYATTRIBUTEVALUE_RETURN); }
            return retVal;
        }

        /// <summary>
        /// Sends changes and deletions in one request. It returns the server's rights array, and
        /// also gives back the identities the server reports as checked in.
        /// </summary>
        internal int[] ApplyChangesEventFrame(dcEventFrame[] changes, dcObjectIdentity[] deletedIdentities, out dcObjectIdentity[] checkedInObjects,
            out long[] securityIds, out DateTime modifyDate)
        {
            CheckEventFramesSupported();
            if (AFETWTrace.IsServerEnabled)
            { AFETWTrace.WriteObjectArrays(changes, deletedIdentities, NonTranslatable.ETW_APPLYCHANGES_EVENTFRAME); }

            // err lives outside the lambda because SetSecurityIds and SetModifyDate read it after
            // Call returns.
            dcServerError err = null;
            // The machine name is read once, before the call, so every run of the lambda sends the
            // same value.
            string machineName = Environment.MachineName;
            int[] dcRights = null;
            dcObjectIdentity[] retCheckedIn = null;
            Call(nameof(ApplyChangesEventFrame), firstAttempt =>
            {
                // The server gives the checked-in identities through an out argument, so they pass
                // through retCheckedIn and reach the caller only after Call returns.
                dcRights = ServerProxy.ApplyChangesEventFrame(out retCheckedIn, out err, 210000090, changes, deletedIdentities, machineName);
                PISystem.CheckServerError(err, firstAttempt);
            });
            checkedInObjects = retCheckedIn;
            // The security ids and modify date come from the last run's error object, not from the
            // rights array. So a call that succeeds still fills these out values from err.
            securityIds = SetSecurityIds(err);
            modifyDate = SetModifyDate(err);

            // The trace pairs the returned rights with the security ids taken from err.
            if (AFETWTrace.IsServerEnabled)
            { AFETWTrace.WriteSecurityRightsArray(dcRights, securityIds, NonTranslatable.ETW_APPLYCHANGES_EVENTFRAME_RETURN); }
            return dcRights;
        }

        /// <summary>
        /// Same request shape as ApplyChangesEventFrame. The check-in form reports an updatedUOM
        /// flag instead of the checked-in identities.
        /// </summary>
        internal int[] CheckInEventFrame(dcEventFrame[] changes, dcObjectIdentity[] deletedIdentities, out bool updatedUOM, out long[] securityIds, out DateTime modifyDate)
        {
            CheckEventFramesSupported();
            if (AFETWTrace.IsServerEnabled)
            { AFETWTrace.WriteObjectArrays(changes, deletedIdentities, NonTranslatable.ETW_CHECKIN_EVENTFRAME); }

            dcServerError err = null;
            string machineName = Environment.MachineName;
            int[] dcRights = null;
            bool retUpdatedUOM = false;
            Call(nameof(CheckInEventFrame), firstAttempt =>
            {
                // retUpdatedUOM is captured and assigned inside the lambda, and reaches the out
                // parameter only after Call returns.
                dcRights = ServerProxy.CheckInEventFrame(out retUpdatedUOM, out err, 210000090, changes, deletedIdentities, machineName);
                PISystem.CheckServerError(err, firstAttempt);
            });
            updatedUOM = retUpdatedUOM;
            securityIds = SetSecurityIds(err);
            modifyDate = SetModifyDate(err);

            if (AFETWTrace.IsServerEnabled)
            { AFETWTrace.WriteSecurityRightsArray(dcRights, securityIds, NonTranslatable.ETW_CHECKIN_EVENTFRAME_RETURN, updatedUOM); }
            return dcRights;
        }

        /// <summary>Deletes event frames through the check-in call with no changes.</summary>
        internal void DeleteEventFrames(Guid[] ids)
        {
            // The UOM flag, security ids and modify date are all discarded. An empty ids array
            // still makes one server call, with an empty deletion list.
            CheckInEventFrame(null, ToIdentities(dcTopObjects.odoEventFrame, ids), out _, out _, out _);
        }

        internal void SetAcknowledgement(AFEventFrame eventFrame, out string acknowledgedBy, out AFTime acknowledgedDate)
        {
            // Wraps the single frame in a one-element array, so both forms share one server
            // request and one trace.
            SetAcknowledgements(new[] { eventFrame }, out acknowledgedBy, out acknowledgedDate);
        }

        /// <summary>The server records the caller and its time as the acknowledgement of every event frame given.</summary>
        internal void SetAcknowledgements(IList<AFEventFrame> eventFrames, out string acknowledgedBy, out AFTime acknowledgedDate)
        {
            CheckEventFramesSupported();
            // The identities come from the event-frame objects themselves, not from ids. An empty
            // list sends an empty array and still gets an acknowledger and time back.
            var objIdentities = new dcObjectIdentity[eventFrames.Count];
            for (int i = 0; i < objIdentities.Length; i++)
            { objIdentities[i] = new dcObjectIdentity(eventFrames[i]); }
            if (AFETWTrace.IsServerEnabled)
            { AFETWTrace.WriteObjectArray(objIdentities, NonTranslatable.ETW_SETACKNOWLEDGEMENT); }

            string retBy = null;
            DateTime retDate = DateTime.MinValue;
            Call(nameof(SetAcknowledgements), firstAttempt =>
            {
                // This call returns the error directly and gives the acknowledger and time through
                // out values. So err stays local to each run.
                dcServerError err = ServerProxy.SetAcknowledgements(out retBy, out retDate, 210000090, objIdentities);
                PISystem.CheckServerError(err, firstAttempt);
            });
            acknowledgedBy = retBy;
            // One name and one time come back for the whole request. The server's DateTime is
            // wrapped in an AFTime for the caller.
            acknowledgedDate = new AFTime(retDate);

            if (AFETWTrace.IsServerEnabled)
            { AFETWTrace.Write(NonTranslatable.ETW_SETACKNOWLEDGEMENT_RETURN, acknowledgedBy, acknowledgedDate); }
        }

        /// <summary>
        /// Only the event frame's identity is sent, and nothing but the server error comes back.
        /// The return trace has no values.
        /// </summary>
        internal void Unlock(AFEventFrame eventFrame)
        {
            CheckEventFramesSupported();
            var objIdentity = new dcObjectIdentity(eventFrame);
            if (AFETWTrace.IsServerEnabled)
            { AFETWTrace.Write(NonTranslatable.ETW_UNLOCK, AFETWTrace.Format(objIdentity)); }

            Call(nameof(Unlock), firstAttempt =>
            {
                // Unlock returns only the error, so there is no result to capture.
                dcServerError err = ServerProxy.Unlock(210000090, objIdentity);
                PISystem.CheckServerError(err, firstAttempt);
            });

            if (AFETWTrace.IsServerEnabled)
            { AFETWTrace.Write(NonTranslatable.ETW_UNLOCK_RETURN); }
        }

        #endregion

        #region Models

        /// <summary>
        /// The identity carries id, name and versionID together. checkOut and the machine name go
        /// with the request, and the server reports which objects are checked out.
        /// </summary>
        internal dcModel GetModel(Guid id, Guid versionID, string name, AFTime queryDate, bool checkOut, out bool alreadyCheckedOut, out dcObjectIdentity[] checkedOutObjects)
        {
            CheckModelsSupported();
            var objIdentity = new dcObjectIdentity(dcTopObjects.Model, id, name, versionID);
            string machineName = Environment.MachineName;
            if (AFETWTrace.IsServerEnabled)
            { AFETWTrace.Write(NonTranslatable.ETW_GETMODEL, queryDate, checkOut, AFETWTrace.Format(objIdentity)); }

            dcServerError err = null;
            dcModel retVal = null;
            dcObjectIdentity[] retCheckedOut = null;
            Call(nameof(GetModel), firstAttempt =>
            {
                // queryDate is sent as its UTC DateTime.
                retVal = ServerProxy.GetModel(out retCheckedOut, out err, 210000090, objIdentity, queryDate.UtcTime, checkOut, machineName);
                PISystem.CheckServerError(err, firstAttempt);
            });
            // Copied from the captured local because the lambda cannot assign the out parameter
            // directly.
            checkedOutObjects = retCheckedOut;

            if (AFETWTrace.IsServerEnabled)
            { AFETWTrace.WriteObject(retVal, NonTranslatable.ETW_GETMODEL_RETURN); }

            // The checked-out state is derived from err after the reply has been traced. It is set
            // even when the method goes on to return null.
            alreadyCheckedOut = PISystem.CheckAlreadyCheckedOut(err);
            // A reply with no header, or with Guid.Empty as its ID, counts as not found. For
            // example, a model whose Header.ID is Guid.Empty gives null, while the out values keep
            // the server's data.
            return (retVal != null && retVal.Header != null && retVal.Header.ID != Guid.Empty) ? retVal : null;
        }

        /// <summary>
        /// All models share one query date and one check-out choice. The identities are tagged as
        /// models by ToIdentities.
        /// </summary>
        internal dcModel[] GetModels(Guid[] ids, AFTime queryDate, bool checkOut)
        {
            CheckModelsSupported();
            string machineName = Environment.MachineName;
            if (AFETWTrace.IsServerEnabled)
            { AFETWTrace.WriteGuidArray(ids, NonTranslatable.ETW_GETMODELS, queryDate, checkOut); }

            var objIdentities = ToIdentities(dcTopObjects.Model, ids);
            dcModel[] retVal = null;
            Call(nameof(GetModels), firstAttempt =>
            {
                // err is assigned by whichever form of the call runs, so CheckServerError always
                // has a value to check.
                dcServerError err;
                // Only the second form of the call can check the models out.
                if (checkOut)
                { retVal = ServerProxy.GetModels2(out err, 210000090, objIdentities, queryDate.UtcTime, true, machineName); }
                else
                { retVal = ServerProxy.GetModels(out err, 210000090, objIdentities, queryDate.UtcTime, machineName); }
                PISystem.CheckServerError(err, firstAttempt);
            });

            if (AFETWTrace.IsServerEnabled)
            { AFETWTrace.WriteObjectArray(retVal, true, NonTranslatable.ETW_GETMODELS_RETURN); }
            return retVal;
        }

        /// <summary>
        /// Sends the changed model together with versionID, the effective date as UTC, and the
        /// comment. It returns the model the server sends back.
        /// </summary>
        internal dcModel CreateVersionModel(dcModel changes, Guid versionID, AFTime effectiveDate, string comment, out DateTime modifyDate)
        {
            CheckModelsSupported();
            // Both the model check and the version check must pass before anything is traced or
            // sent.
            CheckVersionSupported();
            if (AFETWTrace.IsServerEnabled)
            { AFETWTrace.WriteObject(changes, NonTranslatable.ETW_CREATEVERSION_MODEL, versionID, effectiveDate, comment); }

            dcServerError err = null;
            dcModel retVal = null;
            Call(nameof(CreateVersionModel), firstAttempt =>
            {
                retVal = ServerProxy.CreateVersionModel(out err, 210000090, changes, versionID, effectiveDate.UtcTime, comment);
                PISystem.CheckServerError(err, firstAttempt);
            });
            // The modify date is read from err after Call has returned, as in the ApplyChanges
            // methods.
            modifyDate = SetModifyDate(err);

            if (AFETWTrace.IsServerEnabled)
            { AFETWTrace.WriteObject(retVal, NonTranslatable.ETW_CREATEVERSION_MODEL_RETURN); }
            return retVal;
        }

        /// <summary>
        /// Unlike the event-frame form, this returns only rights, security ids and the modify date.
        /// It gives back no checked-in identities.
        /// </summary>
        internal int[] ApplyChangesModel(dcModel[] changes, dcObjectIdentity[] deletedIdentities, out long[] securityIds, out DateTime modifyDate)
        {
            CheckModelsSupported();
            if (AFETWTrace.IsServerEnabled)
            { AFETWTrace.WriteObjectArrays(changes, deletedIdentities, NonTranslatable.ETW_APPLYCHANGES_MODEL); }

            dcServerError err = null;
            string machineName = Environment.MachineName;
            int[] dcRights = null;
            Call(nameof(ApplyChangesModel), firstAttempt =>
            {
                dcRights = ServerProxy.ApplyChangesModel(out err, 210000090, changes, deletedIdentities, machineName);
                PISystem.CheckServerError(err, firstAttempt);
            });
            securityIds = SetSecurityIds(err);
            modifyDate = SetModifyDate(err);

            if (AFETWTrace.IsServerEnabled)
            { AFETWTrace.WriteSecurityRightsArray(dcRights, securityIds, NonTranslatable.ETW_APPLYCHANGES_MODEL_RETURN); }
            return dcRights;
        }

        /// <summary>
        /// Follows the same pattern as CheckInEventFrame. updatedUOM is copied from a captured
        /// local, and the security ids and modify date come from err.
        /// </summary>
        internal int[] CheckInModel(dcModel[] changes, dcObjectIdentity[] deletedIdentities, out bool updatedUOM, out long[] securityIds, out DateTime modifyDate)
        {
            CheckModelsSupported();
            if (AFETWTrace.IsServerEnabled)
            { AFETWTrace.WriteObjectArrays(changes, deletedIdentities, NonTranslatable.ETW_CHECKIN_MODEL); }

            dcServerError err = null;
            string machineName = Environment.MachineName;
            int[] dcRights = null;
            bool retUpdatedUOM = false;
            Call(nameof(CheckInModel), firstAttempt =>
            {
                dcRights = ServerProxy.CheckInModel(out retUpdatedUOM, out err, 210000090, changes, deletedIdentities, machineName);
                PISystem.CheckServerError(err, firstAttempt);
            });
            updatedUOM = retUpdatedUOM;
            securityIds = SetSecurityIds(err);
            modifyDate = SetModifyDate(err);

            if (AFETWTrace.IsServerEnabled)
            { AFETWTrace.WriteSecurityRightsArray(dcRights, securityIds, NonTranslatable.ETW_CHECKIN_MODEL_RETURN, updatedUOM); }
            return dcRights;
        }

        #endregion

        #region Notifications

        internal dcNotification GetNotification(Guid id, string name, bool checkOut, out bool alreadyCheckedOut)
        {
            // Called with true here and its result ignored. GetNotificationList instead passes
            // false and tests the result.
            CheckNotificationsSupported(true);
            var objIdentity = new dcObjectIdentity(dcTopObjects.Notification, id, name);
            string machineName = Environment.MachineName;
            if (AFETWTrace.IsServerEnabled)
            { AFETWTrace.Write(NonTranslatable.ETW_GETNOTIFICATION, checkOut, AFETWTrace.Format(objIdentity)); }

            dcServerError err = null;
            dcNotification retVal = null;
            Call(nameof(GetNotification), firstAttempt =>
            {
                // checkOut and the machine name go with the identity, so the server can report the
                // object's checked-out state through err.
                retVal = ServerProxy.GetNotification(out err, 210000090, objIdentity, checkOut, machineName);
                PISystem.CheckServerError(err, firstAttempt);
            });

            if (AFETWTrace.IsServerEnabled)
            { AFETWTrace.WriteObject(retVal, NonTranslatable.ETW_GETNOTIFICATION_RETURN); }

            alreadyCheckedOut = PISystem.CheckAlreadyCheckedOut(err);
            // The same not-found rule as GetModel applies: a missing header or an empty header ID
            // gives null, and alreadyCheckedOut is still set.
            return (retVal != null && retVal.Header != null && retVal.Header.ID != Guid.Empty) ? retVal : null;
        }

        /// <summary>
        /// checkOut defaults to false. One server call covers both cases, unlike GetModels, which
        /// switches between two forms.
        /// </summary>
        internal dcNotification[] GetNotifications(Guid[] ids, bool checkOut = false)
        {
            CheckNotificationsSupported(true);
            string machineName = Environment.MachineName;
            if (AFETWTrace.IsServerEnabled)
            { AFETWTrace.WriteGuidArray(ids, NonTranslatable.ETW_GETNOTIFICATIONS, checkOut); }

            var objIdentities = ToIdentities(dcTopObjects.Notification, ids);
            dcNotification[] retVal = null;
            Call(nameof(GetNotifications), firstAttempt =>
            {
                retVal = ServerProxy.GetNotifications(out dcServerError err, 210000090, objIdentities, checkOut, machineName);
                PISystem.CheckServerError(err, firstAttempt);
            });

            if (AFETWTrace.IsServerEnabled)
            { AFETWTrace.WriteObjectArray(retVal, true, NonTranslatable.ETW_GETNOTIFICATIONS_RETURN); }
            return retVal;
        }

        /// <summary>
        /// Headers only: no check-out flag and no machine name are sent.
        /// </summary>
        internal dcNotificationHeader[] GetNotificationHeaders(Guid[] ids)
        {
            CheckNotificationsSupported(true);
            if (AFETWTrace.IsServerEnabled)
            { AFETWTrace.WriteGuidArray(ids, NonTranslatable.ETW_GETNOTIFICATIONHEADERS); }

            var objIdentities = ToIdentities(dcTopObjects.Notification, ids);
            dcNotificationHeader[] retVal = null;
            Call(nameof(GetNotificationHeaders), firstAttempt =>
            {
                retVal = ServerProxy.GetNotificationHeaders(out dcServerError err, 210000090, objIdentities);
                PISystem.CheckServerError(err, firstAttempt);
            });

            if (AFETWTrace.IsServerEnabled)
            { AFETWTrace.WriteObjectArray(retVal, NonTranslatable.ETW_GETNOTIFICATIONHEADERS_RETURN); }
            return retVal;
        }

        /// <summary>
        /// The only method here that can return without calling the server, when the support check
        /// passes back false.
        /// </summary>
        internal dcNotificationHeader[] GetNotificationList(dcNotificationCollections findType, AFObject parent, DateTime sinceDate, AFSortField sortField, AFSortOrder sortOrder,
            int maxCount, out bool fullUpdate, out DateTime lastUpdateTime)
        {
            // Without notifications the list is a full, empty one.
            if (!CheckNotificationsSupported(false))
            {
                // On this path nothing is traced and no server call is made. The caller gets null
                // rather than an empty array, with lastUpdateTime at DateTime.MinValue.
                fullUpdate = true;
                lastUpdateTime = DateTime.MinValue;
                return null;
            }

            var parentIdentity = new dcObjectIdentity(parent);
            // This form of the options has only sort order and maxCount: no start index, start
            // name or total-count flag.
            var queryOptions = new dcQueryOptions(sortField, sortOrder, maxCount);
            if (AFETWTrace.IsServerEnabled)
            { AFETWTrace.Write(NonTranslatable.ETW_GETNOTIFICATIONLIST, findType, sinceDate, queryOptions, AFETWTrace.Format(parentIdentity)); }

            dcNotificationHeader[] retVal = null;
            bool retFullUpdate = false;
            DateTime retLastUpdateTime = DateTime.MinValue;
            Call(nameof(GetNotificationList), firstAttempt =>
            {
                // findType is sent as a byte, and the server fills fullUpdate and lastUpdateTime
                // together with the list.
                retVal = ServerProxy.GetNotificationList(out retFullUpdate, out retLastUpdateTime, out dcServerError err, 210000090, (byte)findType, parentIdentity, sinceDate, queryOptions);
                PISystem.CheckServerError(err, firstAttempt);
            });
            fullUpdate = retFullUpdate;
            lastUpdateTime = retLastUpdateTime;

            if (AFETWTrace.IsServerEnabled)
            { AFETWTrace.WriteObjectArray(retVal, NonTranslatable.ETW_GETNOTIFICATIONLIST_RETURN, fullUpdate, lastUpdateTime); }
            return retVal;
        }

        internal dcNotificationHeader[] FindNotifications(AFDatabase database, string query, AFSearchField field, int startIndex, AFSortField sortField, AFSortOrder sortOrder,
            int maxCount, bool returnTotalCount, out int totalCount)
        {
            CheckNotificationsSupported(true);
            // The search is rooted at the database itself. There is no way to give a narrower
            // root.
            var rootIdentity = new dcObjectIdentity(database);
            var queryOptions = new dcQueryOptions(startIndex, sortField, sortOrder, maxCount, returnTotalCount);
            if (AFETWTrace.IsServerEnabled)
            { AFETWTrace.Write(NonTranslatable.ETW_FINDNOTIFICATIONS, query, field, queryOptions, AFETWTrace.Format(rootIdentity)); }

            // err is kept outside the lambda because the total count is derived from it after Call
            // returns.
            dcServerError err = null;
            dcNotificationHeader[] retVal = null;
            Call(nameof(FindNotifications), firstAttempt =>
            {
                retVal = ServerProxy.FindNotifications(out err, 210000090, rootIdentity, query, (int)field, queryOptions);
                PISystem.CheckServerError(err, firstAttempt);
            });

            // Unlike the event-frame list, the trace here has no fullUpdate or lastUpdateTime,
            // because this search has none.
            if (AFETWTrace.IsServerEnabled)
            { totalCount = WriteSetTotalCount(err, retVal, NonTranslatable.ETW_FINDNOTIFICATIONS_RETURN); }
            else
            { totalCount = SetTotalCount(err, retVal); }
            return retVal;
        }

        internal dcNotificationHeader[] AdvancedFindNotifications(AFDatabase database, string nameFilter, Guid categoryID, Guid templateID, AFSortField sortField,
            AFSortOrder sortOrder, int maxCount)
        {
            CheckNotificationsSupported(true);
            // No start index and no total count: only name, category and template filters with
            // sort and maxCount.
            var rootIdentity = new dcObjectIdentity(database);
            var queryOptions = new dcQueryOptions(sortField, sortOrder, maxCount);
            if (AFETWTrace.IsServerEnabled)
            { AFETWTrace.Write(NonTranslatable.ETW_ADVANCEDFINDNOTIFICATIONS, nameFilter, categoryID, templateID, queryOptions, AFETWTrace.Format(rootIdentity)); }

            dcNotificationHeader[] retVal = null;
            Call(nameof(AdvancedFindNotifications), firstAttempt =>
            {
                // The server takes queryOptions before categoryID and templateID, which is not the
                // order used in the trace.
                retVal = ServerProxy.AdvancedFindNotifications(out dcServerError err, 210000090, rootIdentity, nameFilter, queryOptions, categoryID, templateID);
                PISystem.CheckServerError(err, firstAttempt);
            });

            if (AFETWTrace.IsServerEnabled)
            { AFETWTrace.WriteObjectArray(retVal, NonTranslatable.ETW_ADVANCEDFINDNOTIFICATIONS_RETURN); }
            return retVal;
        }

        internal dcNotificationHeader[] AdvancedFindNotifications2(AFDatabase database, string nameFilter, string descriptionFilter, Guid targetID, Guid contactID,
            Guid categoryID, Guid templateID, AFStatus status, int startIndex, AFSortField sortField, AFSortOrder sortOrder, int maxCount)
        {
            CheckNotificationsSupported(true);
            var rootIdentity = new dcObjectIdentity(database);
            // This second form adds description, target, contact and status filters, and a start
            // index. The total count is still never requested.
            var queryOptions = new dcQueryOptions(startIndex, sortField, sortOrder, maxCount, false);
            if (AFETWTrace.IsServerEnabled)
            {
                AFETWTrace.Write(NonTranslatable.ETW_ADVANCEDFINDNOTIFICATIONS2, nameFilter, descriptionFilter, targetID, contactID, categoryID, templateID, status,
                    queryOptions, AFETWTrace.Format(rootIdentity));
            }

            dcNotificationHeader[] retVal = null;
            Call(nameof(AdvancedFindNotifications2), firstAttempt =>
            {
                // status is sent as a byte, and the server takes it just before the options.
                retVal = ServerProxy.AdvancedFindNotifications2(out dcServerError err, 210000090, rootIdentity, nameFilter, descriptionFilter, targetID, contactID,
                    categoryID, templateID, (byte)status, queryOptions);
                PISystem.CheckServerError(err, firstAttempt);
            });

            if (AFETWTrace.IsServerEnabled)
            { AFETWTrace.WriteObjectArray(retVal, NonTranslatable.ETW_ADVANCEDFINDNOTIFICATIONS2_RETURN); }
            return retVal;
        }

        /// <summary>The notifications that send to the contact (or contact template) given.</summary>
        internal dcNotificationHeader[] FindNotificationsByContact(AFObject target, AFSortField sortField, AFSortOrder sortOrder, int maxCount)
        {
            CheckNotificationsSupported(true);
            // Only the target's identity and the options are sent. There is no database root, so
            // the target alone sets the scope.
            var targetIdentity = new dcObjectIdentity(target);
            var queryOptions = new dcQueryOptions(sortField, sortOrder, maxCount);
            if (AFETWTrace.IsServerEnabled)
            { AFETWTrace.Write(NonTranslatable.ETW_FINDNOTIFICATIONS_BYCONTACT, queryOptions, AFETWTrace.Format(targetIdentity)); }

            dcNotificationHeader[] retVal = null;
            Call(nameof(FindNotificationsByContact), firstAttempt =>
            {
                retVal = ServerProxy.FindNotificationsByContact(out dcServerError err, 210000090, targetIdentity, queryOptions);
                PISystem.CheckServerError(err, firstAttempt);
            });

            if (AFETWTrace.IsServerEnabled)
            { AFETWTrace.WriteObjectArray(retVal, NonTranslatable.ETW_FINDNOTIFICATIONS_BYCONTACT_RETURN); }
            return retVal;
        }

        /// <summary>
        /// Same shape as FindNotificationsByContact, but the target identity goes to the element
        /// form of the server call.
        /// </summary>
        internal dcNotificationHeader[] FindNotificationsByElement(AFObject target, AFSortField sortField, AFSortOrder sortOrder, int maxCount)
        {
            CheckNotificationsSupported(true);
            var targetIdentity = new dcObjectIdentity(target);
            var queryOptions = new dcQueryOptions(sortField, sortOrder, maxCount);
            if (AFETWTrace.IsServerEnabled)
            { AFETWTrace.Write(NonTranslatable.ETW_FINDNOTIFICATIONS_BYELEMENT, queryOptions, AFETWTrace.Format(targetIdentity)); }

            dcNotificationHeader[] retVal = null;
            Call(nameof(FindNotificationsByElement), firstAttempt =>
            {
                retVal = ServerProxy.FindNotificationsByElement(out dcServerError err, 210000090, targetIdentity, queryOptions);
                PISystem.CheckServerError(err, firstAttempt);
            });

            if (AFETWTrace.IsServerEnabled)
            { AFETWTrace.WriteObjectArray(retVal, NonTranslatable.ETW_FINDNOTIFICATIONS_BYELEMENT_RETURN); }
            return retVal;
        }

        /// <summary>
        /// Returns the server's rights array. The security ids and modify date are read from err
        /// once the call is done.
        /// </summary>
        internal int[] ApplyChangesNotification(dcNotification[] changes, dcObjectIdentity[] deletedIdentities, out long[] securityIds, out DateTime modifyDate)
        {
            CheckNotificationsSupported(true);
            if (AFETWTrace.IsServerEnabled)
            { AFETWTrace.WriteObjectArrays(changes, deletedIdentities, NonTranslatable.ETW_APPLYCHANGES_NOTIFICATION); }

            dcServerError err = null;
            string machineName = Environment.MachineName;
            int[] dcRights = null;
            Call(nameof(ApplyChangesNotification), firstAttempt =>
            {
                // The machine name goes with the changes, as in every ApplyChanges and CheckIn
                // call in this region.
                dcRights = ServerProxy.ApplyChangesNotification(out err, 210000090, changes, deletedIdentities, machineName);
                PISystem.CheckServerError(err, firstAttempt);
            });
            securityIds = SetSecurityIds(err);
            modifyDate = SetModifyDate(err);

            if (AFETWTrace.IsServerEnabled)
            { AFETWTrace.WriteSecurityRightsArray(dcRights, securityIds, NonTranslatable.ETW_APPLYCHANGES_NOTIFICATION_RETURN); }
            return dcRights;
        }

        /// <summary>
        /// The check-in form adds an updatedUOM out value, which is copied from a captured local
        /// after Call returns.
        /// </summary>
        internal int[] CheckInNotification(dcNotification[] changes, dcObjectIdentity[] deletedIdentities, out bool updatedUOM, out long[] securityIds, out DateTime modifyDate)
        {
            CheckNotificationsSupported(true);
            if (AFETWTrace.IsServerEnabled)
            { AFETWTrace.WriteObjectArrays(changes, deletedIdentities, NonTranslatable.ETW_CHECKIN_NOTIFICATION); }

            dcServerError err = null;
            string machineName = Environment.MachineName;
            int[] dcRights = null;
            bool retUpdatedUOM = false;
            Call(nameof(CheckInNotification), firstAttempt =>
            {
                dcRights = ServerProxy.CheckInNotification(out retUpdatedUOM, out err, 210000090, changes, deletedIdentities, machineName);
                PISystem.CheckServerError(err, firstAttempt);
            });
            updatedUOM = retUpdatedUOM;
            securityIds = SetSecurityIds(err);
            modifyDate = SetModifyDate(err);

            if (AFETWTrace.IsServerEnabled)
            { AFETWTrace.WriteSecurityRightsArray(dcRights, securityIds, NonTranslatable.ETW_CHECKIN_NOTIFICATION_RETURN, updatedUOM); }
            return dcRights;
        }

        #endregion

        #region Notification rules

        internal dcNotificationRule GetNotificationRule(Guid id, string name, bool checkOut, out bool alreadyCheckedOut)
        {
            // Notification rules have their own support check, which takes no argument, unlike the
            // notification check.
            CheckNotificationRulesSupported();
            var objIdentity = new dcObjectIdentity(dcTopObjects.NotificationRule, id, name);
            string machineName = Environment.MachineName;
            if (AFETWTrace.IsServerEnabled)
            { AFETWTrace.Write(NonTranslatable.ETW_GETNOTIFICATIONRULE, checkOut, AFETWTrace.Format(objIdentity)); }

            dcServerError err = null;
            dcNotificationRule retVal = null;
            Call(nameof(GetNotificationRule), firstAttempt =>
            {
                // checkOut and the machine name go with the identity, and the server reports the
                // checked-out state through err.
                retVal = ServerProxy.GetNotificationRule(out err, 210000090, objIdentity, checkOut, machineName);
                PISystem.CheckServerError(err, firstAttempt);
            });

            if (AFETWTrace.IsServerEnabled)
            { AFETWTrace.WriteObject(retVal, NonTranslatable.ETW_GETNOTIFICATIONRULE_RETURN); }

            alreadyCheckedOut = PISystem.CheckAlreadyCheckedOut(err);
            // Returns null for a missing header or an empty header ID. alreadyCheckedOut above is
            // set either way.
            return (retVal != null && retVal.Header != null && retVal.Header.ID != Guid.Empty) ? retVal : null;
        }

        /// <summary>
        /// Unlike GetNotifications, checkOut must be given here. It has no default value.
        /// </summary>
        internal dcNotificationRule[] GetNotificationRules(Guid[] ids, bool checkOut)
        {
            CheckNotificationRulesSupported();
            string machineName = Environment.MachineName;
            if (AFETWTrace.IsServerEnabled)
            { AFETWTrace.WriteGuidArray(ids, NonTranslatable.ETW_GETNOTIFICATIONRULES, checkOut); }

            var objIdentities = ToIdentities(dcTopObjects.NotificationRule, ids);
            dcNotificationRule[] retVal = null;
            Call(nameof(GetNotificationRules), firstAttempt =>
            {
                retVal = ServerProxy.GetNotificationRules(out dcServerError err, 210000090, objIdentities, checkOut, machineName);
                PISystem.CheckServerError(err, firstAttempt);
            });

            if (AFETWTrace.IsServerEnabled)
            { AFETWTrace.WriteObjectArray(retVal, true, NonTranslatable.ETW_GETNOTIFICATIONRULES_RETURN); }
            return retVal;
        }

        /// <summary>
        /// Headers only, with identities tagged as notification rules.
        /// </summary>
        internal dcNotificationRuleHeader[] GetNotificationRuleHeaders(Guid[] ids)
        {
            CheckNotificationRulesSupported();
            if (AFETWTrace.IsServerEnabled)
            { AFETWTrace.WriteGuidArray(ids, NonTranslatable.ETW_GETNOTIFICATIONRULEHEADERS); }

            var objIdentities = ToIdentities(dcTopObjects.NotificationRule, ids);
            dcNotificationRuleHeader[] retVal = null;
            Call(nameof(GetNotificationRuleHeaders), firstAttempt =>
            {
                retVal = ServerProxy.GetNotificationRuleHeaders(out dcServerError err, 210000090, objIdentities);
                PISystem.CheckServerError(err, firstAttempt);
            });

            if (AFETWTrace.IsServerEnabled)
            { AFETWTrace.WriteObjectArray(retVal, NonTranslatable.ETW_GETNOTIFICATIONRULEHEADERS_RETURN); }
            return retVal;
        }

        /// <summary>The rules of the database counted by status, grouped by the kind of object filterType names.</summary>
        internal dcCount[] GetNotificationRulesCounts(AFDatabase database, AFIdentity filterType)
        {
            CheckNotificationRulesSupported();
            if (AFETWTrace.IsServerEnabled)
            { AFETWTrace.Write(NonTranslatable.ETW_GETNOTIFICATIONRULESCOUNT, database.ID, filterType); }

            dcCount[] retVal = null;
            Call(nameof(GetNotificationRulesCounts), firstAttempt =>
            {
                // filterType is mapped to a dcTopObjects value first, and then sent as a byte.
                retVal = ServerProxy.GetNotificationRulesCounts(out dcServerError err, 210000090, database.ID, (byte)AFSerialize.AFIdentityToDCTopObjects(filterType));
                PISystem.CheckServerError(err, firstAttempt);
            });

            if (AFETWTrace.IsServerEnabled)
            { AFETWTrace.WriteObjectCollection(retVal, NonTranslatable.ETW_GETNOTIFICATIONRULESCOUNT_RETURN); }
            return retVal;
        }

        /// <summary>
        /// One server call covers both plain saves and check-ins. checkIn is passed through and is
        /// also recorded in the request trace.
        /// </summary>
        internal int[] SaveNotificationRule(bool checkIn, dcNotificationRule[] changes, dcObjectIdentity[] deletedIdentities, out long[] securityIds, out DateTime modifyDate)
        {
            CheckNotificationRulesSupported();
            if (AFETWTrace.IsServerEnabled)
            { AFETWTrace.WriteObjectArrays(changes, deletedIdentities, NonTranslatable.ETW_SAVE_NOTIFICATIONRULE, checkIn); }

            dcServerError err = null;
            string machineName = Environment.MachineName;
            int[] dcRights = null;
            Call(nameof(SaveNotificationRule), firstAttempt =>
            {
                dcRights = ServerProxy.SaveNotificationRule(out err, 210000090, checkIn, changes, deletedIdentities, machineName);
                PISystem.CheckServerError(err, firstAttempt);
            });
            securityIds = SetSecurityIds(err);
            modifyDate = SetModifyDate(err);

            if (AFETWTrace.IsServerEnabled)
            { AFETWTrace.WriteSecurityRightsArray(dcRights, securityIds, NonTranslatable.ETW_SAVE_NOTIFICATIONRULE_RETURN); }
            return dcRights;
        }

        /// <summary>Deletes notification rules through a checked-in save with no changes.</summary>
        internal void DeleteNotificationRules(Guid[] ids)
        {
            // The security ids and modify date are discarded. An empty ids array still makes one
            // server call.
            SaveNotificationRule(true, null, ToIdentities(dcTopObjects.NotificationRule, ids), out _, out _);
        }

        #endregion

        #region Notification contact templates

        internal dcNotificationContactTemplate GetNotificationContactTemplate(Guid id, string name, bool checkOut, out bool alreadyCheckedOut)
        {
            // Contact templates use the notification support check, called with true and its
            // result ignored.
            CheckNotificationsSupported(true);
            var objIdentity = new dcObjectIdentity(dcTopObjects.NotificationContactTemplate, id, name);
            string machineName = Environment.MachineName;
            if (AFETWTrace.IsServerEnabled)
            { AFETWTrace.Write(NonTranslatable.ETW_GETNOTIFICATIONCONTACTTEMPLATE, checkOut, AFETWTrace.Format(objIdentity)); }

            dcServerError err = null;
            dcNotificationContactTemplate retVal = null;
            Call(nameof(GetNotificationContactTemplate), firstAttempt =>
            {
                retVal = ServerProxy.GetNotificationContactTemplate(out err, 210000090, objIdentity, checkOut, machineName);
                PISystem.CheckServerError(err, firstAttempt);
            });

            if (AFETWTrace.IsServerEnabled)
            { AFETWTrace.WriteObject(retVal, NonTranslatable.ETW_GETNOTIFICATIONCONTACTTEMPLATE_RETURN); }

            alreadyCheckedOut = PISystem.CheckAlreadyCheckedOut(err);
            // Returns null for a missing header or an empty header ID, while alreadyCheckedOut
            // keeps the server's state.
            return (retVal != null && retVal.Header != null && retVal.Header.ID != Guid.Empty) ? retVal : null;
        }

        /// <summary>
        /// checkOut must be given, and it goes to the server with the machine name.
        /// </summary>
        internal dcNotificationContactTemplate[] GetNotificationContactTemplates(Guid[] ids, bool checkOut)
        {
            CheckNotificationsSupported(true);
            string machineName = Environment.MachineName;
            if (AFETWTrace.IsServerEnabled)
            { AFETWTrace.WriteGuidArray(ids, NonTranslatable.ETW_GETNOTIFICATIONCONTACTTEMPLATES, checkOut); }

            var objIdentities = ToIdentities(dcTopObjects.NotificationContactTemplate, ids);
            dcNotificationContactTemplate[] retVal = null;
            Call(nameof(GetNotificationContactTemplates), firstAttempt =>
            {
                retVal = ServerProxy.GetNotificationContactTemplates(out dcServerError err, 210000090, objIdentities, checkOut, machineName);
                PISystem.CheckServerError(err, firstAttempt);
            });

            if (AFETWTrace.IsServerEnabled)
            { AFETWTrace.WriteObjectArray(retVal, true, NonTranslatable.ETW_GETNOTIFICATIONCONTACTTEMPLATES_RETURN); }
            return retVal;
        }

        /// <summary>
        /// Headers only, with identities tagged as contact templates.
        /// </summary>
        internal dcNotificationContactTemplateHeader[] GetNotificationContactTemplateHeaders(Guid[] ids)
        {
            CheckNotificationsSupported(true);
            if (AFETWTrace.IsServerEnabled)
            { AFETWTrace.WriteGuidArray(ids, NonTranslatable.ETW_GETNOTIFICATIONCONTACTTEMPLATEHEADERS); }

            var objIdentities = ToIdentities(dcTopObjects.NotificationContactTemplate, ids);
            dcNotificationContactTemplateHeader[] retVal = null;
            Call(nameof(GetNotificationContactTemplateHeaders), firstAttempt =>
            {
                retVal = ServerProxy.GetNotificationContactTemplateHeaders(out dcServerError err, 210000090, objIdentities);
                PISystem.CheckServerError(err, firstAttempt);
            });

            if (AFETWTrace.IsServerEnabled)
            { AFETWTrace.WriteObjectArray(retVal, NonTranslatable.ETW_GETNOTIFICATIONCONTACTTEMPLATEHEADERS_RETURN); }
            return retVal;
        }

        internal dcNotificationContactTemplateHeader[] GetNotificationContactTemplateList(AFObject parent, DateTime sinceDate, AFSortField sortField, AFSortOrder sortOrder,
            int maxCount, out bool fullUpdate, out DateTime lastUpdateTime)
        {
            // Unlike GetNotificationList, this calls the check with true and ignores the result,
            // so it always goes on to call the server.
            CheckNotificationsSupported(true);
            var parentIdentity = new dcObjectIdentity(parent);
            var queryOptions = new dcQueryOptions(sortField, sortOrder, maxCount);
            if (AFETWTrace.IsServerEnabled)
            { AFETWTrace.Write(NonTranslatable.ETW_GETNOTIFICATIONCONTACTTEMPLATELIST, sinceDate, queryOptions, AFETWTrace.Format(parentIdentity)); }

            dcNotificationContactTemplateHeader[] retVal = null;
            bool retFullUpdate = false;
            DateTime retLastUpdateTime = DateTime.MinValue;
            Call(nameof(GetNotificationContactTemplateList), firstAttempt =>
            {
                // No collection kind is sent. Only parent, sinceDate and the options define the
                // list.
                retVal = ServerProxy.GetNotificationContactTemplateList(out retFullUpdate, out retLastUpdateTime, out dcServerError err, 210000090, parentIdentity, sinceDate, queryOptions);
                PISystem.CheckServerError(err, firstAttempt);
            });
            fullUpdate = retFullUpdate;
            lastUpdateTime = retLastUpdateTime;

            if (AFETWTrace.IsServerEnabled)
            { AFETWTrace.WriteObjectArray(retVal, NonTranslatable.ETW_GETNOTIFICATIONCONTACTTEMPLATELIST_RETURN, fullUpdate, lastUpdateTime); }
            return retVal;
        }

        /// <summary>Searches the contact templates of this PI System.</summary>
        internal dcNotificationContactTemplateHeader[] FindNotificationContactTemplates(string query, AFSearchField field, AFSortField sortField, AFSortOrder sortOrder, int maxCount)
        {
            CheckNotificationsSupported(true);
            // The root identity is built from the PISystem object, so no database argument is
            // needed.
            var rootIdentity = new dcObjectIdentity(PISystem);
            var queryOptions = new dcQueryOptions(sortField, sortOrder, maxCount);
            if (AFETWTrace.IsServerEnabled)
            { AFETWTrace.Write(NonTranslatable.ETW_FINDNOTIFICATIONCONTACTTEMPLATES, query, field, queryOptions, AFETWTrace.Format(rootIdentity)); }

            dcNotificationContactTemplateHeader[] retVal = null;
            Call(nameof(FindNotificationContactTemplates), firstAttempt =>
            {
                retVal = ServerProxy.FindNotificationContactTemplates(out dcServerError err, 210000090, rootIdentity, query, (int)field, queryOptions);
                PISystem.CheckServerError(err, firstAttempt);
            });

            if (AFETWTrace.IsServerEnabled)
            { AFETWTrace.WriteObjectArray(retVal, NonTranslatable.ETW_FINDNOTIFICATIONCONTACTTEMPLATES_RETURN); }
            return retVal;
        }

        internal dcNotificationContactTemplateHeader[] FindNotificationContactTemplatesByContact(AFObject target, AFSortField sortField, AFSortOrder sortOrder, int maxCount)
        {
            CheckNotificationsSupported(true);
            // Only the target identity and the options are sent. The server picks the templates
            // linked to that target.
            var targetIdentity = new dcObjectIdentity(target);
            var queryOptions = new dcQueryOptions(sortField, sortOrder, maxCount);
            if (AFETWTrace.IsServerEnabled)
            { AFETWTrace.Write(NonTranslatable.ETW_FINDNOTIFICATIONCONTACTTEMPLATES_BYCONTACT, queryOptions, AFETWTrace.Format(targetIdentity)); }

            dcNotificationContactTemplateHeader[] retVal = null;
            Call(nameof(FindNotificationContactTemplatesByContact), firstAttempt =>
            {
                retVal = ServerProxy.FindNotificationContactTemplatesByContact(out dcServerError err, 210000090, targetIdentity, queryOptions);
                PISystem.CheckServerError(err, firstAttempt);
            });

            if (AFETWTrace.IsServerEnabled)
            { AFETWTrace.WriteObjectArray(retVal, NonTranslatable.ETW_FINDNOTIFICATIONCONTACTTEMPLATES_BYCONTACT_RETURN); }
            return retVal;
        }

        /// <summary>
        /// Returns rights, with security ids and modify date taken from err after the call.
        /// </summary>
        internal int[] ApplyChangesNotificationContactTemplate(dcNotificationContactTemplate[] changes, dcObjectIdentity[] deletedIdentities, out long[] securityIds, out DateTime modifyDate)
        {
            CheckNotificationsSupported(true);
            if (AFETWTrace.IsServerEnabled)
            { AFETWTrace.WriteObjectArrays(changes, deletedIdentities, NonTranslatable.ETW_APPLYCHANGES_NOTIFICATIONCONTACTTEMPLATE); }

            dcServerError err = null;
            string machineName = Environment.MachineName;
            int[] dcRights = null;
            Call(nameof(ApplyChangesNotificationContactTemplate), firstAttempt =>
            {
                dcRights = ServerProxy.ApplyChangesNotificationContactTemplate(out err, 210000090, changes, deletedIdentities, machineName);
                PISystem.CheckServerError(err, firstAttempt);
            });
            securityIds = SetSecurityIds(err);
            modifyDate = SetModifyDate(err);

            if (AFETWTrace.IsServerEnabled)
            { AFETWTrace.WriteSecurityRightsArray(dcRights, securityIds, NonTranslatable.ETW_APPLYCHANGES_NOTIFICATIONCONTACTTEMPLATE_RETURN); }
            return dcRights;
        }

        /// <summary>
        /// Unlike the other CheckIn methods, this one has no updatedUOM out value. The server call
        /// reports none.
        /// </summary>
        internal int[] CheckInNotificationContactTemplate(dcNotificationContactTemplate[] changes, dcObjectIdentity[] deletedIdentities, out long[] securityIds, out DateTime modifyDate)
        {
            CheckNotificationsSupported(true);
            if (AFETWTrace.IsServerEnabled)
            { AFETWTrace.WriteObjectArrays(changes, deletedIdentities, NonTranslatable.ETW_CHECKIN_NOTIFICATIONCONTACTTEMPLATE); }

            dcServerError err = null;
            string machineName = Environment.MachineName;
            int[] dcRights = null;
            Call(nameof(CheckInNotificationContactTemplate), firstAttempt =>
            {
                dcRights = ServerProxy.CheckInNotificationContactTemplate(out err, 210000090, changes, deletedIdentities, machineName);
                PISystem.CheckServerError(err, firstAttempt);
            });
            securityIds = SetSecurityIds(err);
            modifyDate = SetModifyDate(err);

            if (AFETWTrace.IsServerEnabled)
            { AFETWTrace.WriteSecurityRightsArray(dcRights, securityIds, NonTranslatable.ETW_CHECKIN_NOTIFICATIONCONTACTTEMPLATE_RETURN); }
            return dcRights;
        }

        /// <summary>Deletes contact templates through the check-in call with no changes.</summary>
        internal void DeleteNotificationContactTemplates(Guid[] ids)
        {
            // The security ids and modify date are discarded. An empty ids array still sends an
            // empty deletion list to the server.
            CheckInNotificationContactTemplate(null, ToIdentities(dcTopObjects.NotificationContactTemplate, ids), out _, out _);
        }

        #endregion

        #region Files and libraries

        /// <summary>
        /// Files and libraries make no support check, so the request goes to the server whatever it
        /// supports.
        /// </summary>
        internal dcFile GetFile(Guid id, string name)
        {
            var objIdentity = new dcObjectIdentity(dcTopObjects.tsfile, id, name);
            if (AFETWTrace.IsServerEnabled)
            { AFETWTrace.Write(NonTranslatable.ETW_GETFILE, AFETWTrace.Format(objIdentity)); }

            dcFile retVal = null;
            Call(nameof(GetFile), firstAttempt =>
            {
                // The file comes back exactly as the server sends it. There is no not-found check
                // on its header.
                retVal = ServerProxy.GetFile(out dcServerError err, 210000090, objIdentity);
                PISystem.CheckServerError(err, firstAttempt);
            });

            if (AFETWTrace.IsServerEnabled)
            { AFETWTrace.WriteObject(retVal, NonTranslatable.ETW_GETFILE_RETURN); }
            return retVal;
        }

        /// <summary>The files given; with returnData false only their descriptions, not their contents.</summary>
        internal dcFile[] GetFiles(Guid[] ids, bool returnData)
        {
            if (AFETWTrace.IsServerEnabled)
            { AFETWTrace.WriteGuidArray(ids, NonTranslatable.ETW_GETFILES, returnData); }

            var objIdentities = ToIdentities(dcTopObjects.tsfile, ids);
            dcFile[] retVal = null;
            Call(nameof(GetFiles), firstAttempt =>
            {
                // returnData is passed through unchanged and also recorded in the request trace.
                retVal = ServerProxy.GetFiles(out dcServerError err, 210000090, objIdentities, returnData);
                PISystem.CheckServerError(err, firstAttempt);
            });

            if (AFETWTrace.IsServerEnabled)
            { AFETWTrace.WriteObjectArray(retVal, NonTranslatable.ETW_GETFILES_RETURN); }
            return retVal;
        }

        /// <summary>
        /// Unlike the other ApplyChanges methods, nothing comes back: no rights, security ids or
        /// modify date. No machine name is sent, and no return trace is written.
        /// </summary>
        internal void ApplyChangesFile(dcFile[] changes, dcObjectIdentity[] deletedIdentities)
        {
            if (AFETWTrace.IsServerEnabled)
            { AFETWTrace.WriteObjectArrays(changes, deletedIdentities, NonTranslatable.ETW_APPLYCHANGES_FILE); }

            Call(nameof(ApplyChangesFile), firstAttempt =>
            {
                // This call returns only the error, which is checked like the others.
                dcServerError err = ServerProxy.ApplyChangesFile(210000090, changes, deletedIdentities);
                PISystem.CheckServerError(err, firstAttempt);
            });
        }

        /// <summary>
        /// The machine name is sent even though there is no check-out flag. The library is returned
        /// without a not-found check.
        /// </summary>
        internal dcLibrary GetLibrary(Guid id, string name)
        {
            var objIdentity = new dcObjectIdentity(dcTopObjects.Library, id, name);
            string machineName = Environment.MachineName;
            if (AFETWTrace.IsServerEnabled)
            { AFETWTrace.Write(NonTranslatable.ETW_GETLIBRARY, AFETWTrace.Format(objIdentity)); }

            dcLibrary retVal = null;
            Call(nameof(GetLibrary), firstAttempt =>
            {
                retVal = ServerProxy.GetLibrary(out dcServerError err, 210000090, objIdentity, machineName);
                PISystem.CheckServerError(err, firstAttempt);
            });

            if (AFETWTrace.IsServerEnabled)
            { AFETWTrace.WriteObject(retVal, NonTranslatable.ETW_GETLIBRARY_RETURN); }
            return retVal;
        }

        /// <summary>
        /// Returns full library objects rather than headers. fullUpdate and lastUpdateTime are
        /// filled the same way as in the other list calls.
        /// </summary>
        internal dcLibrary[] GetLibraryList(AFObject parent, DateTime sinceDate, AFSortField sortField, AFSortOrder sortOrder, int maxCount,
            out bool fullUpdate, out DateTime lastUpdateTime)
        {
            var parentIdentity = new dcObjectIdentity(parent);
            var queryOptions = new dcQueryOptions(sortField, sortOrder, maxCount);
            if (AFETWTrace.IsServerEnabled)
            { AFETWTrace.Write(NonTranslatable.ETW_GETLIBRARYLIST, sinceDate, queryOptions, AFETWTrace.Format(parentIdentity)); }

            dcLibrary[] retVal = null;
            bool retFullUpdate = false;
            DateTime retLastUpdateTime = DateTime.MinValue;
            Call(nameof(GetLibraryList), firstAttempt =>
            {
                retVal = ServerProxy.GetLibraryList(out retFullUpdate, out retLastUpdateTime, out dcServerError err, 210000090, parentIdentity, sinceDate, queryOptions);
                PISystem.CheckServerError(err, firstAttempt);
            });
            fullUpdate = retFullUpdate;
            lastUpdateTime = retLastUpdateTime;

            if (AFETWTrace.IsServerEnabled)
            { AFETWTrace.WriteObjectArray(retVal, NonTranslatable.ETW_GETLIBRARYLIST_RETURN, fullUpdate, lastUpdateTime); }
            return retVal;
        }

        /// <summary>Adds, changes or removes libraries; with updateLibraryData the libraries' contents are written too.</summary>
        internal void ApplyChangesLibrary(dcLibrary[] changes, dcObjectIdentity[] deletedIdentities, bool updateLibraryData)
        {
            // The machine name is read once before the call, so every run of the lambda sends the
            // same value.
            string machineName = Environment.MachineName;
            if (AFETWTrace.IsServerEnabled)
            { AFETWTrace.WriteObjectArrays(changes, deletedIdentities, NonTranslatable.ETW_APPLYCHANGES_LIBRARY, updateLibraryData); }

            Call(nameof(ApplyChangesLibrary), firstAttempt =>
            {
                // updateLibraryData goes to the server right after the deletions. Only the error
                // comes back, so there is no return trace.
                dcServerError err = ServerProxy.ApplyChangesLibrary(210000090, changes, deletedIdentities, updateLibraryData, machineName);
                PISystem.CheckServerError(err, firstAttempt);
            });
        }

        #endregion
    }
}
