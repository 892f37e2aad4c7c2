/*
 * Forwards requests for element templates, enumeration sets and event frames to ServerProxy and
 * hands the server's data contracts back to the caller. Each method first turns its inputs into
 * dcObjectIdentity or query-option contracts. When AFETWTrace.IsServerEnabled is set, it traces
 * those inputs, then runs the server call inside Call under an operation name, passes the returned
 * dcServerError to PISystem.CheckServerError, and traces the result. Write operations then read
 * security ids and a modify date out of that same error object. Deletions reuse the check-in calls
 * with a null change list and the identities to remove.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Diagnostics;
using OSIsoft.AF.Properties;
using OSIsoft.AF.Time;
using OSIsoft.AF.Support;
using PI = OSIsoft.AF;
using PIModel = OSIsoft.AF.Asset;
using Service = OSIsoft.AF.Service;
using OSIsoft.AF.Analysis;

namespace OSIsoft.AF.Support
{
    internal partial class AFSerialProxy : AFProxy, IDisposable
    {
        #region Proxy Members
        /// <summary>
        /// Builds one element-template identity per Guid and fetches the full templates in a single
        /// server call, checking them out when checkOut is true. A null ids array throws at
        /// ids.Length; an empty one still makes the call with an empty identity array.
        /// </summary>
        internal Service.dcElementTemplate[] GetElementTemplates(Guid[] ids, bool checkOut)
        {
            // The machine name is read once, before Call, so every run of the delegate sends the
            // same value.
            string machineName = Environment.MachineName;
            if (AFETWTrace.IsServerEnabled)
            {
                AFETWTrace.WriteGuidArray(ids, NonTranslatable.ETW_GETELEMENTTEMPLATES, checkOut);
            }

            // Identities keep the order of ids, so the request lists the templates in the caller's
            // order.
            Service.dcObjectIdentity[] objIdentity = new Service.dcObjectIdentity[ids.Length];
            for (int i = 0; i < ids.Length; i++)
            {
                objIdentity[i] = new Service.dcObjectIdentity(Service.dcTopObjects.odoElementTemplate, ids[i]);
            }

            // Declared outside the delegate because the delegate runs inside Call and can only
            // hand its result back through a captured local.
            Service.dcElementTemplate[] retVal = null;

            // Call passes the delegate a firstAttempt flag, which is forwarded unchanged to
            // CheckServerError.
            Call("GetElementTemplates", delegate(bool firstAttempt)
            {
                Service.dcServerError err;
                // The error is declared inside the delegate here because nothing after the call
                // needs it, unlike the write methods below.
                retVal = ServerProxy.GetElementTemplates(out err, 210000090, objIdentity, checkOut, machineName);
                PISystem.CheckServerError(err, firstAttempt);
            });

            if (AFETWTrace.IsServerEnabled)
            {
                AFETWTrace.WriteObjectArray(retVal, true, NonTranslatable.ETW_GETELEMENTTEMPLATES_RETURN);
            }

            return retVal;
        }

        /// <summary>
        /// Sends changed templates and identities to delete in one call and returns the per-object
        /// rights array from the server. securityIds and modifyDate come from the error object the
        /// server fills in, not from the rights array.
        /// </summary>
        internal int[] ApplyChangesElementTemplate(Service.dcElementTemplate[] changes, Service.dcObjectIdentity[] deletedIdentities, out long[] securityIds, out DateTime modifyDate)
        {
            // Runs before any tracing or server call, so its check on the change set happens
            // before anything is sent.
            CheckNotificationsSupported(changes);
            if (AFETWTrace.IsServerEnabled)
            {
                AFETWTrace.WriteObjectArrays(changes, deletedIdentities, NonTranslatable.ETW_APPLYCHANGES_ELEMENTTEMPLATE);
            }
            // Kept outside the delegate because SetSecurityIds and SetModifyDate read it after
            // Call returns; if it were local to the delegate those two steps would have nothing to
            // read.
            Service.dcServerError err = null;
            string machineName = Environment.MachineName;
            int[] dcRights = null;
            Call("ApplyChangesElementTemplate", delegate(bool firstAttempt)
            {
                dcRights = ServerProxy.ApplyChangesElementTemplate(out err, 210000090, changes, deletedIdentities, machineName);
                PISystem.CheckServerError(err, firstAttempt);
            });
            // These two run only after Call has returned, so they see the error object from the
            // last run of the delegate.
            securityIds = SetSecurityIds(err);
            modifyDate = SetModifyDate(err);
            if (AFETWTrace.IsServerEnabled)
            {
                AFETWTrace.WriteSecurityRightsArray(dcRights, securityIds, NonTranslatable.ETW_APPLYCHANGES_ELEMENTTEMPLATE_RETURN);
            }

            return dcRights;
        }

        /// <summary>
        /// Checks in template changes and deletions and reports whether units of measure were
        /// updated. Which server method is called depends on ServerCompatibilityNumber, and only
        /// the newer one receives elementsWithAutoCreatedAnalyses.
        /// </summary>
        internal int[] CheckInElementTemplate(Service.dcElementTemplate[] changes, Service.dcObjectIdentity[] deletedIdentities, Guid[] elementsWithAutoCreatedAnalyses, out bool updatedUOM, out long[] securityIds, out DateTime modifyDate)
        {
            CheckNotificationsSupported(changes);

            // Trace lines are collected in a buffer so the optional Guid list can be indented
            // under the change record and written together by Flush.
            if (AFETWTrace.IsServerEnabled)
            {
                AFETWTraceBuffer buffer = new AFETWTraceBuffer();
                AFETWTrace.AddObjectArrays(buffer, changes, deletedIdentities, NonTranslatable.ETW_CHECKIN_ELEMENTTEMPLATE);
                // The Guid list is added to the trace only when the caller supplied one; a null
                // list leaves just the change record.
                if (elementsWithAutoCreatedAnalyses != null)
                {
                    buffer.Indent();
                    AFETWTrace.AddGuidArray(buffer, elementsWithAutoCreatedAnalyses, "ElementsWithAutoCreatedAnalyses");
                    buffer.Unindent();
                }
                buffer.Flush();
            }
            Service.dcServerError err = null;
            string machineName = Environment.MachineName;
            int[] dcRights = null;
            // An out parameter cannot be captured by an anonymous method, so the flag is collected
            // in this local and copied to updatedUOM after Call.
            bool retUpdatedUOM = false;
            // With ServerCompatibilityNumber at 2600000 or higher, CheckInElementTemplate2 is used
            // and the analyses list is sent; at 2599999 or lower the else branch runs and the list
            // is not passed to the server.
            if (ServerCompatibilityNumber >= 2600000)
            {
                Call("CheckInElementTemplate", delegate(bool firstAttempt)
                {
                    dcRights = ServerProxy.CheckInElementTemplate2(out retUpdatedUOM, out err, 210000090, changes, deletedIdentities, elementsWithAutoCreatedAnalyses, machineName);
                    PISystem.CheckServerError(err, firstAttempt);
                });
            }
            else
            {
                // Same request as above minus elementsWithAutoCreatedAnalyses, so any Guids the
                // caller gave are not sent on this path.
                Call("CheckInElementTemplate", delegate(bool firstAttempt)
                {
                    dcRights = ServerProxy.CheckInElementTemplate(out retUpdatedUOM, out err, 210000090, changes, deletedIdentities, machineName);
                    PISystem.CheckServerError(err, firstAttempt);
                });
            }
            // If Call throws, none of these out values are assigned, because the exception leaves
            // the method before this point.
            updatedUOM = retUpdatedUOM;
            securityIds = SetSecurityIds(err);
            modifyDate = SetModifyDate(err);
            if (AFETWTrace.IsServerEnabled)
            {
                AFETWTrace.WriteSecurityRightsArray(dcRights, securityIds, NonTranslatable.ETW_CHECKIN_ELEMENTTEMPLATE_RETURN, updatedUOM);
            }

            return dcRights;
        }

        /// <summary>
        /// Deletes templates by Guid through the check-in call, passing null for the changes and
        /// one element-template identity per Guid. It calls CheckInElementTemplate whatever the
        /// ServerCompatibilityNumber, and returns nothing.
        /// </summary>
        internal void DeleteElementTemplates(Guid[] deletedIdentities)
        {
            // A null array throws here, before any trace or server call; an empty one still
            // results in a check-in request with no identities.
            Service.dcObjectIdentity[] objIdentity = new Service.dcObjectIdentity[deletedIdentities.Length];
            for (int i = 0; i < deletedIdentities.Length; i++)
            {
                objIdentity[i] = new Service.dcObjectIdentity(Service.dcTopObjects.odoElementTemplate, deletedIdentities[i]);
            }
            if (AFETWTrace.IsServerEnabled)
            {
                AFETWTrace.WriteObjectArrays(null, objIdentity, NonTranslatable.ETW_CHECKIN_ELEMENTTEMPLATE);
            }
            Service.dcServerError err = null;
            string machineName = Environment.MachineName;
            int[] dcRights = null;
            bool retUpdatedUOM = false;
            // The operation name given to Call matches the check-in methods, as does the trace
            // event written just above.
            Call("CheckInElementTemplate", delegate(bool firstAttempt)
            {
                dcRights = ServerProxy.CheckInElementTemplate(out retUpdatedUOM, out err, 210000090, null, objIdentity, machineName);
                PISystem.CheckServerError(err, firstAttempt);
            });
            // Neither the rights array nor these security ids are returned; they are used only in
            // the trace record below.
            var securityIds = SetSecurityIds(err);

            if (AFETWTrace.IsServerEnabled)
            {
                AFETWTrace.WriteSecurityRightsArray(dcRights, securityIds, NonTranslatable.ETW_CHECKIN_ELEMENTTEMPLATE_RETURN);
            }
        }

        /// <summary>
        /// Lists template headers under a parent, filtered by findType and sinceDate and shaped by
        /// sort order and maxCount. fullUpdate and lastUpdateTime are passed straight through from
        /// the server's out values.
        /// </summary>
        internal Service.dcElementTemplateHeader[] GetElementTemplateList(
            Service.dcElementTemplateCollections findType,
            AFObject parent,
            DateTime sinceDate,
            AFSortField sortField,
            AFSortOrder sortOrder,
            int maxCount,
            out bool fullUpdate,
            out DateTime lastUpdateTime)
        {
            // The parent object becomes an identity and the sort settings become a dcQueryOptions;
            // both are built once before Call and reused on each run of the delegate.
            Service.dcObjectIdentity parentIdentity = new Service.dcObjectIdentity(parent);
            Service.dcQueryOptions queryOptions = new Service.dcQueryOptions(sortField, sortOrder, maxCount);

            if (AFETWTrace.IsServerEnabled)
            {
                AFETWTrace.Write(NonTranslatable.ETW_GETELEMENTTEMPLATELIST, findType, sinceDate, queryOptions, AFETWTrace.Format(parentIdentity));
            }
            Service.dcElementTemplateHeader[] retVal = null;
            // Locals stand in for the out parameters, which the delegate cannot capture;
            // lastUpdateTime stays DateTime.MinValue only if the server call never assigns it.
            bool retFullUpdate = false;
            DateTime retLastUpdateTime = DateTime.MinValue;
            Call("GetElementTemplateList", delegate(bool firstAttempt)
            {
                Service.dcServerError err;
                // findType is sent as a byte, so the enum's underlying values must fit in 0 to 255
                // to reach the server unchanged.
                retVal = ServerProxy.GetElementTemplateList(out retFullUpdate, out retLastUpdateTime, out err, 210000090, (byte)findType, parentIdentity, sinceDate, queryOptions);
                PISystem.CheckServerError(err, firstAttempt);
            });
            // Copied only after Call completes, so the caller never sees a partially assigned
            // pair.
            fullUpdate = retFullUpdate;
            lastUpdateTime = retLastUpdateTime;
            if (AFETWTrace.IsServerEnabled)
            {
                AFETWTrace.WriteObjectArray(retVal, NonTranslatable.ETW_GETELEMENTTEMPLATELIST_RETURN, fullUpdate, lastUpdateTime);
            }
            return retVal;
        }

        /// <summary>
        /// Searches template headers by query text in the given field. The search is rooted at
        /// searchRoot when one is supplied, otherwise at the database; for example, a null
        /// searchRoot makes the identity from database, so the whole database is searched.
        /// </summary>
        internal Service.dcElementTemplateHeader[] FindElementTemplates(AFDatabase database, AFElementTemplate searchRoot, string query, AFSearchField field, AFSortField sortField, AFSortOrder sortOrder, int maxCount)
        {
            Service.dcObjectIdentity rootIdentity;
            if (searchRoot != null)
                rootIdentity = new Service.dcObjectIdentity(searchRoot);
            else
                rootIdentity = new Service.dcObjectIdentity(database);

            Service.dcQueryOptions queryOptions = new Service.dcQueryOptions(sortField, sortOrder, maxCount);

            if (AFETWTrace.IsServerEnabled)
            {
                AFETWTrace.Write(NonTranslatable.ETW_FINDELEMENTTEMPLATES, query, field, queryOptions, AFETWTrace.Format(rootIdentity));
            }
            Service.dcElementTemplateHeader[] retVal = null;
            Call("FindElementTemplates", delegate(bool firstAttempt)
            {
                Service.dcServerError err;
                // The search field is sent as its int value, and rootIdentity holds whichever root
                // was chosen above.
                retVal = ServerProxy.FindElementTemplates(out err, 210000090, rootIdentity, query, (int)field, queryOptions);
                PISystem.CheckServerError(err, firstAttempt);
            });
            if (AFETWTrace.IsServerEnabled)
            {
                AFETWTrace.WriteObjectArray(retVal, NonTranslatable.ETW_FINDELEMENTTEMPLATES_RETURN);
            }

            return retVal;
        }

        #region Enums

        /// <summary>
        /// Fetches one enumeration set by Guid and name, optionally checking it out, and reports
        /// through alreadyCheckedOut whether the error object marks it as already checked out.
        /// </summary>
        internal Service.dcEnumerationSet GetEnumerationSet(Guid id, string name, bool checkOut, out bool alreadyCheckedOut)
        {
            // Both the id and the name go into the identity, so the server gets both values to
            // locate the set.
            Service.dcObjectIdentity objIdentity = new Service.dcObjectIdentity(Service.dcTopObjects.odoEnumerationSet, id, name);
            string machineName = Environment.MachineName;

            if (AFETWTrace.IsServerEnabled)
            {
                AFETWTrace.Write(NonTranslatable.ETW_GETENUMERATIONSET, checkOut, AFETWTrace.Format(objIdentity));
            }
            // Declared outside the delegate because CheckAlreadyCheckedOut reads it after the
            // call.
            Service.dcServerError err = null;
            Service.dcEnumerationSet retVal = null;
            Call("GetEnumerationSet", delegate(bool firstAttempt)
            {
                retVal = ServerProxy.GetEnumerationSet(out err, 210000090, objIdentity, checkOut, machineName);
                PISystem.CheckServerError(err, firstAttempt);
            });

            if (AFETWTrace.IsServerEnabled)
            {
                AFETWTrace.WriteObject(retVal, NonTranslatable.ETW_GETENUMERATIONSET_RETURN);
            }

            // Set before the null test below, so the caller gets the checked-out flag even when
            // null is returned.
            alreadyCheckedOut = PISystem.CheckAlreadyCheckedOut(err);
            // A result with no header or with Guid.Empty as its ID is treated as not found: for a
            // header whose ID is Guid.Empty the method returns null rather than the empty set.
            if (retVal != null && retVal.Header != null && retVal.Header.ID != Guid.Empty)
                return retVal;
            return null;
        }

        /// <summary>
        /// Fetches full enumeration sets for a Guid array in one call, following the same
        /// identity-building and tracing path as GetElementTemplates.
        /// </summary>
        internal Service.dcEnumerationSet[] GetEnumerationSets(Guid[] ids, bool checkOut)
        {
            string machineName = Environment.MachineName;
            if (AFETWTrace.IsServerEnabled)
            {
                AFETWTrace.WriteGuidArray(ids, NonTranslatable.ETW_GETENUMERATIONSETS, checkOut);
            }

            // A null ids array throws here; the identities keep the caller's order.
            Service.dcObjectIdentity[] objIdentity = new Service.dcObjectIdentity[ids.Length];
            for (int i = 0; i < ids.Length; i++)
            {
                objIdentity[i] = new Service.dcObjectIdentity(Service.dcTopObjects.odoEnumerationSet, ids[i]);
            }

            Service.dcEnumerationSet[] retVal = null;

            Call("GetEnumerationSets", delegate(bool firstAttempt)
            {
                Service.dcServerError err;
                retVal = ServerProxy.GetEnumerationSets(out err, 210000090, objIdentity, checkOut, machineName);
                PISystem.CheckServerError(err, firstAttempt);
            });

            if (AFETWTrace.IsServerEnabled)
            {
                AFETWTrace.WriteObjectArray(retVal, true, NonTranslatable.ETW_GETENUMERATIONSETS_RETURN);
            }

            return retVal;
        }

        /// <summary>
        /// Fetches only enumeration-set headers, with no check-out and no machine name sent.
        /// </summary>
        internal Service.dcEnumerationSetHeader[] GetEnumerationSetHeaders(Guid[] ids)
        {
            if (AFETWTrace.IsServerEnabled)
            {
                AFETWTrace.WriteGuidArray(ids, NonTranslatable.ETW_GETENUMERATIONSETHEADERS);
            }
            Service.dcObjectIdentity[] objIdentities = new Service.dcObjectIdentity[ids.Length];
            for (int i = 0; i < ids.Length; i++)
            {
                // Uses the header object kind rather than the full-set kind used by
                // GetEnumerationSets, so the request names headers specifically.
                objIdentities[i] = new Service.dcObjectIdentity(Service.dcTopObjects.odoEnumerationSetHeader, ids[i]);
            }
            Service.dcEnumerationSetHeader[] retVal = null;
            Call("GetEnumerationSetHeaders", delegate(bool firstAttempt)
            {
                Service.dcServerError err;
                retVal = ServerProxy.GetEnumerationSetHeaders(out err, 210000090, objIdentities);
                PISystem.CheckServerError(err, firstAttempt);
            });

            if (AFETWTrace.IsServerEnabled)
            {
                AFETWTrace.WriteObjectArray(retVal, NonTranslatable.ETW_GETENUMERATIONSETHEADERS_RETURN);
            }

            return retVal;
        }

        /// <summary>
        /// Applies enumeration-set changes and deletions in one call, in the same way as
        /// ApplyChangesElementTemplate, but without a notifications check first.
        /// </summary>
        internal int[] ApplyChangesEnumerationSet(Service.dcEnumerationSet[] changes, Service.dcObjectIdentity[] deletedIdentities, out long[] securityIds, out DateTime modifyDate)
        {
            if (AFETWTrace.IsServerEnabled)
            {
                AFETWTrace.WriteObjectArrays(changes, deletedIdentities, NonTranslatable.ETW_APPLYCHANGES_ENUMERATIONSET);
            }
            // Must live outside the delegate so SetSecurityIds and SetModifyDate can read it after
            // Call.
            Service.dcServerError err = null;
            string machineName = Environment.MachineName;
            int[] dcRights = null;
            Call("ApplyChangesEnumerationSet", delegate(bool firstAttempt)
            {
                dcRights = ServerProxy.ApplyChangesEnumerationSet(out err, 210000090, changes, deletedIdentities, machineName);
                PISystem.CheckServerError(err, firstAttempt);
            });
            securityIds = SetSecurityIds(err);
            modifyDate = SetModifyDate(err);
            if (AFETWTrace.IsServerEnabled)
            {
                AFETWTrace.WriteSecurityRightsArray(dcRights, securityIds, NonTranslatable.ETW_APPLYCHANGES_ENUMERATIONSET_RETURN);
            }
            return dcRights;
        }

        /// <summary>
        /// Checks in enumeration-set changes and deletions; unlike the template check-in there is a
        /// single server method and no units-of-measure flag.
        /// </summary>
        internal int[] CheckInEnumerationSet(Service.dcEnumerationSet[] changes, Service.dcObjectIdentity[] deletedIdentities, out long[] securityIds, out DateTime modifyDate)
        {
            if (AFETWTrace.IsServerEnabled)
            {
                AFETWTrace.WriteObjectArrays(changes, deletedIdentities, NonTranslatable.ETW_CHECKIN_ENUMERATIONSET);
            }

            Service.dcServerError err = null;
            string machineName = Environment.MachineName;
            int[] dcRights = null;
            Call("CheckInEnumerationSet", delegate(bool firstAttempt)
            {
                dcRights = ServerProxy.CheckInEnumerationSet(out err, 210000090, changes, deletedIdentities, machineName);
                PISystem.CheckServerError(err, firstAttempt);
            });
            securityIds = SetSecurityIds(err);
            modifyDate = SetModifyDate(err);
            if (AFETWTrace.IsServerEnabled)
            {
                AFETWTrace.WriteSecurityRightsArray(dcRights, securityIds, NonTranslatable.ETW_CHECKIN_ENUMERATIONSET_RETURN);
            }
            return dcRights;
        }

        /// <summary>
        /// Deletes enumeration sets by Guid by checking in a null change list with one identity per
        /// Guid, and returns nothing.
        /// </summary>
        internal void DeleteEnumerationSets(Guid[] deletedIdentities)
        {
            Service.dcObjectIdentity[] objIdentity = new Service.dcObjectIdentity[deletedIdentities.Length];
            for (int i = 0; i < deletedIdentities.Length; i++)
            {
                objIdentity[i] = new Service.dcObjectIdentity(Service.dcTopObjects.odoEnumerationSet, deletedIdentities[i]);
            }
            if (AFETWTrace.IsServerEnabled)
            {
                AFETWTrace.WriteObjectArrays(null, objIdentity, NonTranslatable.ETW_CHECKIN_ENUMERATIONSET);
            }
            Service.dcServerError err = null;
            string machineName = Environment.MachineName;
            int[] dcRights = null;
            // Both the operation name and the trace event are those of the check-in, matching the
            // server method actually called.
            Call("CheckInEnumerationSet", delegate(bool firstAttempt)
            {
                dcRights = ServerProxy.CheckInEnumerationSet(out err, 210000090, null, objIdentity, machineName);
                PISystem.CheckServerError(err, firstAttempt);
            });
            // Security ids are computed only for the trace record that follows; the rights array
            // is not returned either.
            var securityIds = SetSecurityIds(err);

            if (AFETWTrace.IsServerEnabled)
            {
                AFETWTrace.WriteSecurityRightsArray(dcRights, securityIds, NonTranslatable.ETW_CHECKIN_ENUMERATIONSET_RETURN);
            }
        }

        /// <summary>
        /// Lists enumeration-set headers under a parent since sinceDate; unlike the template list
        /// there is no collection selector, so only the parent, date and query options are sent.
        /// </summary>
        internal Service.dcEnumerationSetHeader[] GetEnumerationSetList(
            AFObject parent,
            DateTime sinceDate,
            AFSortField sortField,
            AFSortOrder sortOrder,
            int maxCount,
            out bool fullUpdate,
            out DateTime lastUpdateTime)
        {
            // Built before Call so each run of the delegate sends the same identity and options.
            Service.dcObjectIdentity parentIdentity = new Service.dcObjectIdentity(parent);
            Service.dcQueryOptions queryOptions = new Service.dcQueryOptions(sortField, sortOrder, maxCount);

            if (AFETWTrace.IsServerEnabled)
            {
                AFETWTrace.Write(NonTranslatable.ETW_GETENUMERATIONSETLIST, sinceDate, queryOptions, AFETWTrace.Format(parentIdentity));
            }
            Service.dcEnumerationSetHeader[] retVal = null;
            bool retFullUpdate = false;
            DateTime retLastUpdateTime = DateTime.MinValue;
            Call("GetEnumerationSetList", delegate(bool firstAttempt)
            {
                Service.dcServerError err;
                retVal = ServerProxy.GetEnumerationSetList(out retFullUpdate, out retLastUpdateTime, out err, 210000090, parentIdentity, sinceDate, queryOptions);
                PISystem.CheckServerError(err, firstAttempt);
            });
            // Copied from the captured locals, because the out parameters cannot be assigned
            // inside the anonymous method.
            fullUpdate = retFullUpdate;
            lastUpdateTime = retLastUpdateTime;
            if (AFETWTrace.IsServerEnabled)
            {
                AFETWTrace.WriteObjectArray(retVal, NonTranslatable.ETW_GETENUMERATIONSETLIST_RETURN, fullUpdate, lastUpdateTime);
            }
            return retVal;
        }

        /// <summary>
        /// Searches enumeration sets by query text; the search always starts at the database, as
        /// there is no search-root parameter.
        /// </summary>
        internal Service.dcEnumerationSetHeader[] FindEnumerationSets(AFDatabase database, string query, AFSearchField field, AFSortField sortField, AFSortOrder sortOrder, int maxCount)
        {
            // The database identity is the only possible root, unlike FindElementTemplates, which
            // can start at a template.
            Service.dcObjectIdentity rootIdentity = new Service.dcObjectIdentity(database);

            Service.dcQueryOptions queryOptions = new Service.dcQueryOptions(sortField, sortOrder, maxCount);

            if (AFETWTrace.IsServerEnabled)
            {
                AFETWTrace.Write(NonTranslatable.ETW_FINDENUMERATIONSETS, query, field, queryOptions, AFETWTrace.Format(rootIdentity));
            }
            Service.dcEnumerationSetHeader[] retVal = null;
            Call("FindEnumerationSets", delegate(bool firstAttempt)
            {
                Service.dcServerError err;
                retVal = ServerProxy.FindEnumerationSets(out err, 210000090, rootIdentity, query, (int)field, queryOptions);
                PISystem.CheckServerError(err, firstAttempt);
            });
            if (AFETWTrace.IsServerEnabled)
            {
                AFETWTrace.WriteObjectArray(retVal, NonTranslatable.ETW_FINDENUMERATIONSETS_RETURN);
            }

            return retVal;
        }

        #endregion

        #region Analysis

        /// <summary>
        /// Fetches one event frame by Guid and name, optionally checking it out, and returns null
        /// when the result has no header or an empty ID, as GetEnumerationSet does.
        /// </summary>
        internal Service.dcEventFrame GetEventFrame(Guid id, string name, bool checkOut, out bool alreadyCheckedOut)
        {
            // Runs before any identity is built or request is sent, so its check happens first.
            CheckEventFramesSupported();
            Service.dcObjectIdentity objIdentity = new Service.dcObjectIdentity(Service.dcTopObjects.odoEventFrame, id, name);
            string machineName = Environment.MachineName;

            if (AFETWTrace.IsServerEnabled)
            {
                AFETWTrace.Write(NonTranslatable.ETW_GETEVENTFRAME, checkOut, AFETWTrace.Format(objIdentity));
            }
            Service.dcServerError err = null;
            Service.dcEventFrame retVal = null;
            // not used directly by AF SDK so not exposed
            Service.dcObjectIdentity[] checkedOutObjects = null;

            // The server also returns the objects that were checked out; they are captured here
            // only for the trace below.
            Call("GetEventFrame", delegate(bool firstAttempt)
            {
                retVal = ServerProxy.GetEventFrame(out checkedOutObjects, out err, 210000090, objIdentity, checkOut, machineName);
                PISystem.CheckServerError(err, firstAttempt);
            });

            // The checked-out list is indented under the event-frame record in one buffered trace
            // entry.
            if (AFETWTrace.IsServerEnabled)
            {
                AFETWTraceBuffer buffer = new AFETWTraceBuffer();
                AFETWTrace.AddObject(buffer, retVal, NonTranslatable.ETW_GETEVENTFRAME_RETURN);
                buffer.Indent();
                AFETWTrace.AddObjectArray(buffer, checkedOutObjects, NonTranslatable.ETW_CHECKEDOUT_OBJECTS);
                buffer.Flush();
            }

            // Assigned before the not-found test, so it is set even when the method returns null.
            alreadyCheckedOut = PISystem.CheckAlreadyCheckedOut(err);
            if (retVal != null && retVal.Header != null && retVal.Header.ID != Guid.Empty)
                return retVal;
            return null;
        }

        /// <summary>
        /// Loads event-frame headers for the given Guids together with reference information as of
        /// queryDate, returned through references.
        /// </summary>
        internal Service.dcEventFrameHeader[] LoadEventFrameReferences(Guid[] ids, AFTime queryDate, out Service.dcReferenceInformation[] references)
        {
            CheckEventFramesSupported();
            if (AFETWTrace.IsServerEnabled)
            {
                AFETWTrace.WriteGuidArray(ids, NonTranslatable.ETW_LOADEVENTFRAMEREFERENCES, queryDate);
            }

            Service.dcEventFrameHeader[] retVal = null;
            Service.dcReferenceInformation[] retReferences = null;
            Call("LoadEventFrameReferences", delegate(bool firstAttempt)
            {
                Service.dcServerError err;
                // The Guids go to the server as they are, not as identities, and queryDate is
                // converted from AFTime to DateTime for the request.
                retVal = ServerProxy.LoadEventFrameReferences(out retReferences, out err, 210000090, ids, (DateTime)queryDate);
                PISystem.CheckServerError(err, firstAttempt);
            });
            // Copied after Call because the out parameter cannot be captured by the delegate; if
            // Call throws, references is not assigned.
            references = retReferences;

            if (AFETWTrace.IsServerEnabled)
            {
                AFETWTraceBuffer buffer = new AFETWTraceBuffer();
                AFETWTrace.AddObjectArray(buffer, retVal, true, NonTranslatable.ETW_LOADEVENTFRAMEREFERENCES_RETURN);
                buffer.Indent();
                AFETWTrace.AddObjectArray(buffer, references, true, NonTranslatable.ETW_REFERENCE_INFORMATION);
                buffer.Flush();
            }

            return retVal;
        }

        /// <summary>
        /// Fetches full event frames for a Guid array in one call, optionally checking them out,
        /// after checking that event frames are supported.
        /// </summary>
        internal Service.dcEventFrame[] GetEventFrames(Guid[] ids, bool checkOut)
        {
            CheckEventFramesSupported();
            string machineName = Environment.MachineName;
            if (AFETWTrace.IsServerEnabled)
            {
                AFETWTrace.WriteGuidArray(ids, NonTranslatable.ETW_GETEVENTFRAMES, checkOut);
            }

            // A null ids array throws here; the identities keep the order of ids.
            Service.dcObjectIdentity[] objIdentity = new Service.dcObjectIdentity[ids.Length];
            for (int i = 0; i < ids.Length; i++)
            {
                objIdentity[i] = new Service.dcObjectIdentity(Service.dcTopObjects.odoEventFrame, ids[i]);
            }

            Service.dcEventFrame[] retVal = null;

            Call("GetEventFrames", delegate(bool firstAttempt)
            {
                Service.dcServerError err;
                retVal = ServerProxy.GetEventFrames(out err, 210000090, objIdentity, checkOut, machineName);
                PISystem.CheckServerError(err, firstAttempt);
            });

            if (AFETWTrace.IsServerEnabled)
            {
                AFETWTrace.WriteObjectArray(retVal, true, NonTranslatable.ETW_GETEVENTFRAMES_RETURN);
            }

            return retVal;
        }
        #endregion

        #endregion Proxy Members
    }
}
