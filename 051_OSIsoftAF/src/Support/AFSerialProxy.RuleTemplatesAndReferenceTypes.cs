/*
 * Wraps server-proxy calls for notification rule templates, assemblies, reference types, reference
 * type listing and search refresh and counting, all in one pattern. Any feature or version check
 * comes first, then GUIDs or names are turned into dcObjectIdentity values and the request is
 * written to an ETW trace when server tracing is enabled. The server call runs inside a delegate
 * passed to Call, and a trace of the result follows. Inside each delegate the server's
 * dcServerError goes to PISystem.CheckServerError together with the firstAttempt flag from Call.
 * Where check-out state, security IDs or modify dates are needed afterwards, err is captured from
 * outside the delegate and read once Call returns, and deletions reuse the save or check-in server
 * methods with only deleted identities.
 */
using System;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Diagnostics;
using OSIsoft.AF.Time;
using OSIsoft.AF.Analysis;
using OSIsoft.AF.Support;
using OSIsoft.AF.Notification;
using OSIsoft.AF.PI;
using OSIsoft.AF.EventFrame;
using OSIsoft.AF.Properties;
using SR = OSIsoft.AF.Properties.Resources;
using SC = OSIsoft.AF.Service;
using OSIsoft.AF.UnitsOfMeasure;

namespace OSIsoft.AF.Support
{
	internal partial class AFSerialProxy : AFProxy, IDisposable
	{
        #region NotificationRule / NotificationRuleTemplate

        /// <summary>
        /// Fetches one template by GUID or name, optionally checking it out. alreadyCheckedOut is
        /// read from the server error after the call, and the result is null unless the returned
        /// template has a header with a non-empty ID.
        /// </summary>
        internal SC.dcNotificationRuleTemplate GetNotificationRuleTemplate(Guid id, string name, bool checkOut, out bool alreadyCheckedOut)
        {
            CheckNotificationRulesSupported();
            var objIdentity = new SC.dcObjectIdentity(SC.dcTopObjects.NotificationRuleTemplates, id, name);
            // machineName is read once, outside the delegate, and sent to the server together with
            // the checkOut flag.
            string machineName = Environment.MachineName;

            if (AFETWTrace.IsServerEnabled)
            {
                AFETWTrace.Write(
                    NonTranslatable.ETW_GETNOTIFICATIONRULETEMPLATE, 
                    checkOut, 
                    AFETWTrace.Format(objIdentity));
            }


            // err is declared outside the delegate so the check-out state can be read from it
            // after Call returns; retVal is captured by the closure the same way.
            SC.dcServerError err = null;
            SC.dcNotificationRuleTemplate retVal = null;

            Call(nameof(GetNotificationRuleTemplate), delegate (bool firstAttempt)
            {
                retVal = this.ServerProxy.GetNotificationRuleTemplate(
                    out err, AFProxy.ProxyCompatibilityLevel,
                    objIdentity, checkOut, machineName);
                base.PISystem.CheckServerError(err, firstAttempt);
            });

            if (AFETWTrace.IsServerEnabled)
            {
                AFETWTrace.WriteObject(retVal, NonTranslatable.ETW_GETNOTIFICATIONRULETEMPLATE_RETURN);
            }

            // Derived from the error the call left in err, not from retVal, so it is set even when
            // the method goes on to return null.
            alreadyCheckedOut = PISystem.CheckAlreadyCheckedOut(err);

            // A template with no header, or with Guid.Empty as its ID, is treated as not found.
            // For example, a returned object whose Header.ID is Guid.Empty yields null to the
            // caller.
            if (retVal != null && retVal.Header != null && retVal.Header.ID != Guid.Empty)
            {
                return retVal;
            }
            return null;
        }

        /// <summary>
        /// Batch fetch by GUID, where each id becomes a NotificationRuleTemplates identity in the
        /// same order as ids. An empty ids array sends an empty identity array, and unlike the
        /// single fetch, the returned array is passed back without any empty-ID filtering.
        /// </summary>
        internal SC.dcNotificationRuleTemplate[] GetNotificationRuleTemplates(Guid[] ids, bool checkOut)
        {
            CheckNotificationRulesSupported();

            string machineName = Environment.MachineName;

            if (AFETWTrace.IsServerEnabled)
            {
                AFETWTrace.WriteGuidArray(
                    ids, 
                    NonTranslatable.ETW_GETNOTIFICATIONRULETEMPLATES, 
                    checkOut);
            }

            var objIdentities = new SC.dcObjectIdentity[ids.Length];
            for (int i = 0; i < ids.Length; ++i)
            {
                objIdentities[i] = new SC.dcObjectIdentity(SC.dcTopObjects.NotificationRuleTemplates, ids[i]);
            }

            SC.dcNotificationRuleTemplate[] retVal = null;

            Call(nameof(GetNotificationRuleTemplates), delegate (bool firstAttempt)
            {
                // err is local to the delegate here because nothing after Call needs it.
                SC.dcServerError err;
                retVal = this.ServerProxy.GetNotificationRuleTemplates(out err,
                    AFProxy.ProxyCompatibilityLevel,
                    objIdentities, checkOut, machineName);
                base.PISystem.CheckServerError(err, firstAttempt);
            });

            if (AFETWTrace.IsServerEnabled)
            {
                // Array covariance lets the typed result be viewed as object[] for the trace
                // writer without copying it.
                object[] objs = retVal;
                AFETWTrace.WriteObjectArray(objs, true, NonTranslatable.ETW_GETNOTIFICATIONRULETEMPLATES_RETURN);
            }
            return retVal;
        }

        /// <summary>
        /// Header-only batch lookup with no check-out. A server whose
        /// ProxyManager.ServerCompatibilityNumber is below 2900000 gets NotSupportedException
        /// naming this method, before the notification feature check runs.
        /// </summary>
        internal SC.dcNotificationRuleTemplateHeader[] GetNotificationRuleTemplateHeaders(Guid[] ids)
        {
            if (ProxyManager.ServerCompatibilityNumber < 2900000)
            {
                throw new NotSupportedException(AFSupport.FormatString(SR.ERR_METHOD_NOT_SUPPORTED, nameof(GetNotificationRuleTemplateHeaders)));
            }

            CheckNotificationRulesSupported();

            if (AFETWTrace.IsServerEnabled)
            {
                AFETWTrace.WriteGuidArray(
                    ids, 
                    NonTranslatable.ETW_GETNOTIFICATIONRULETEMPLATEHEADERS);
            }

            var objIdentities = new SC.dcObjectIdentity[ids.Length];
            for (int i = 0; i < ids.Length; ++i)
            {
                objIdentities[i] = new SC.dcObjectIdentity(SC.dcTopObjects.NotificationRuleTemplates, ids[i]);
            }

            SC.dcNotificationRuleTemplateHeader[] retVal = null;

            Call(nameof(GetNotificationRuleTemplateHeaders), delegate (bool firstAttempt)
            {
                SC.dcServerError err = null;
                retVal = this.ServerProxy.GetNotificationRuleTemplateHeaders(out err, AFProxy.ProxyCompatibilityLevel, objIdentities);
                base.PISystem.CheckServerError(err, firstAttempt);

            });

            if (AFETWTrace.IsServerEnabled)
            {
                object[] objs = retVal;
                AFETWTrace.WriteObjectArray(objs, NonTranslatable.ETW_GETNOTIFICATIONRULETEMPLATEHEADERS_RETURN);
            }
            return retVal;
        }


        /// <summary>
        /// Saves changed templates and deletes the given identities in one server call, optionally
        /// checking them in. It returns the server's rights array and fills securityIds and
        /// modifyDate from the error object after the call, while
        /// elementsWithAutoCreatedNotifications is forwarded unchanged.
        /// </summary>
        internal int[] SaveNotificationRuleTemplate(bool checkIn,
            SC.dcNotificationRuleTemplate[] changes, SC.dcObjectIdentity[] deletedIdentities, Guid[] elementsWithAutoCreatedNotifications,
            out long[] securityIds, out DateTime modifyDate)
        {
            CheckNotificationRulesSupported();

            if (AFETWTrace.IsServerEnabled)
            {
                // The request trace is built in a buffer and written by Flush, instead of through
                // the single WriteObjectArrays call that the other save-like methods use.
                var buf = new AFETWTraceBuffer();
                AFETWTrace.AddObjectArrays(buf, changes, deletedIdentities, NonTranslatable.ETW_SAVE_NOTIFICATIONRULETEMPLATE);
                buf.Flush();
            }

            SC.dcServerError err = null;
            string machineName = Environment.MachineName;
            int[] dcRights = null;

            Call(nameof(SaveNotificationRuleTemplate), delegate (bool firstAttempt)
            {
                dcRights = this.ServerProxy.SaveNotificationRuleTemplate(out err,
                    AFProxy.ProxyCompatibilityLevel,
                    checkIn, changes, deletedIdentities, elementsWithAutoCreatedNotifications, machineName);
                base.PISystem.CheckServerError(err, firstAttempt);
            });

            // Both outputs come from err once Call has returned, which is why err lives outside
            // the delegate. They are set before the return trace so that trace can log the
            // security IDs.
            securityIds = SetSecurityIds(err);
            modifyDate = SetModifyDate(err);

            if (AFETWTrace.IsServerEnabled)
            {
                AFETWTrace.WriteSecurityRightsArray(dcRights, securityIds, NonTranslatable.ETW_SAVE_NOTIFICATIONRULETEMPLATE_RETURN);
            }

            return dcRights;
        }

        /// <summary>
        /// Deletes templates by GUID through the save server method with check-in on, no changes,
        /// no auto-created notification elements and only the deleted identities. The returned
        /// rights and the derived security IDs are used only for tracing, and nothing is returned.
        /// </summary>
        internal void DeleteNotificationRuleTemplates(Guid[] deletedIdentities)
        {
            var objIdentity = new SC.dcObjectIdentity[deletedIdentities.Length];
            for (int i = 0; i < deletedIdentities.Length; i++)
            {
                objIdentity[i] = new SC.dcObjectIdentity(SC.dcTopObjects.NotificationRuleTemplates, deletedIdentities[i]);
            }

            if (AFETWTrace.IsServerEnabled)
            {
                AFETWTrace.WriteObjectArrays(null, objIdentity, NonTranslatable.ETW_SAVE_NOTIFICATIONRULETEMPLATE);
            }

            SC.dcServerError err = null;
            string machineName = Environment.MachineName;
            int[] dcRights = null;
            // Labelled with the save method's name because the request goes through the save
            // endpoint.
            Call(nameof(SaveNotificationRuleTemplate), delegate (bool firstAttempt)
            {
                dcRights = this.ServerProxy.SaveNotificationRuleTemplate(
                    out err,
                    ProxyCompatibilityLevel,
                    checkIn: true,
                    changes: null,
                    deletedIdentities: objIdentity,
                    elementsWithAutoCreatedNotifications:null,
                    callingPasserName: machineName);
                base.PISystem.CheckServerError(err, firstAttempt);
            });

            // Computed only to be logged; the modify date is not read on this path.
            long[] securityIds = SetSecurityIds(err);

            if (AFETWTrace.IsServerEnabled)
            {
                AFETWTrace.WriteSecurityRightsArray(dcRights, securityIds, NonTranslatable.ETW_SAVE_NOTIFICATIONRULETEMPLATE_RETURN);
            }
        }

        #endregion NotificationRuleTemplates

        #region Assemblies

        /// <summary>
        /// Downloads the assemblies matching an identity built from both assemblyID and
        /// assemblyName, and returns the server's array as it came back.
        /// </summary>
        internal SC.dcAssembly[] DownloadAssemblies(Guid assemblyID, string assemblyName)
        {
            var objIdentity = new SC.dcObjectIdentity(SC.dcTopObjects.Assemblys, assemblyID, assemblyName);
            if (AFETWTrace.IsServerEnabled)
            {
                AFETWTrace.Write(NonTranslatable.ETW_DOWNLOADASSEMBLIES, 
                    assemblyID, 
                    assemblyName, 
                    AFETWTrace.Format(objIdentity));
            }

            SC.dcAssembly[] retVal = null;
            Call(nameof(DownloadAssemblies), delegate (bool firstAttempt)
            {
                SC.dcServerError err;
                retVal = this.ServerProxy.DownloadAssemblies(out err, AFProxy.ProxyCompatibilityLevel, objIdentity);
                base.PISystem.CheckServerError(err, firstAttempt);
            });

            if (AFETWTrace.IsServerEnabled)
            {
                object[] objs = retVal;
                AFETWTrace.WriteObjectArray(objs, NonTranslatable.ETW_DOWNLOADASSEMBLIES_RETURN);
            }
            return retVal;
        }

        /// <summary>
        /// Uploads one assembly. The identity the server returns is kept only for the return trace
        /// and is not passed back to the caller.
        /// </summary>
        internal void UploadAssembly(SC.dcAssembly obj)
        {
            if (AFETWTrace.IsServerEnabled)
            {
                AFETWTrace.WriteObject(obj, NonTranslatable.ETW_UPLOADASSEMBLIES);
            }

            SC.dcObjectIdentity retVal = null;
            Call(nameof(UploadAssembly), delegate (bool firstAttempt)
            {
                SC.dcServerError err;
                retVal = ServerProxy.UploadAssembly(out err, AFProxy.ProxyCompatibilityLevel, obj);
                base.PISystem.CheckServerError(err, firstAttempt);
            });

            if (AFETWTrace.IsServerEnabled)
            {
                AFETWTrace.WriteObject(retVal, NonTranslatable.ETW_UPLOADASSEMBLIES_RETURN);
            }
        }

        /// <summary>
        /// Removes an assembly by GUID. This server method returns its dcServerError directly
        /// rather than through an out parameter, and no return trace is written.
        /// </summary>
        internal void RemoveAssembly(Guid assemblyID)
        {
            var objIdentity = new SC.dcObjectIdentity(SC.dcTopObjects.Assemblys, assemblyID);
            if (AFETWTrace.IsServerEnabled)
            {
                AFETWTrace.Write(NonTranslatable.ETW_REMOVEASSEMBLY, assemblyID, AFETWTrace.Format(objIdentity));
            }

            Call(nameof(RemoveAssembly), delegate (bool firstAttempt)
            {
                SC.dcServerError err = ServerProxy.RemoveAssembly(AFProxy.ProxyCompatibilityLevel, objIdentity);
                base.PISystem.CheckServerError(err, firstAttempt);
            });
        }

        #endregion Assemblies

        #region Reference Type

        /// <summary>
        /// Same shape as the single template fetch, but for reference types: optional check-out,
        /// alreadyCheckedOut read from err after the call, and null for a missing header or an
        /// empty header ID. No feature check runs before it.
        /// </summary>
        internal SC.dcReferenceType GetReferenceType(Guid id, string name, bool checkOut, out bool alreadyCheckedOut)
        {
            var objIdentity = new SC.dcObjectIdentity(SC.dcTopObjects.ReferenceTypes, id, name);
            string machineName = Environment.MachineName;

            if (AFETWTrace.IsServerEnabled)
            {
                AFETWTrace.Write(
                    NonTranslatable.ETW_GETREFERENCETYPE, 
                    checkOut, 
                    AFETWTrace.Format(objIdentity));
            }

            SC.dcServerError err = null;
            SC.dcReferenceType retVal = null;
            Call(nameof(GetReferenceType), delegate (bool firstAttempt)
            {
                retVal = this.ServerProxy.GetReferenceType(out err, AFProxy.ProxyCompatibilityLevel,
                    objIdentity, checkOut, machineName);
                base.PISystem.CheckServerError(err, firstAttempt);
            });

            if (AFETWTrace.IsServerEnabled)
            {
                AFETWTrace.WriteObject(retVal, NonTranslatable.ETW_GETREFERENCETYPE_RETURN);
            }

            alreadyCheckedOut = PISystem.CheckAlreadyCheckedOut(err);

            // For example, a reference type returned with Header set to null produces null here,
            // while alreadyCheckedOut has still been set above.
            if (retVal != null && retVal.Header != null && retVal.Header.ID != System.Guid.Empty)
            {
                return retVal;
            }
            return null;
        }

        /// <summary>
        /// Header-only batch fetch for reference types. Each id maps one-to-one to a ReferenceTypes
        /// identity, and there is no compatibility check or check-out handling.
        /// </summary>
        internal SC.dcReferenceTypeHeader[] GetReferenceTypeHeaders(Guid[] ids)
        {
            if (AFETWTrace.IsServerEnabled)
            {
                AFETWTrace.WriteGuidArray(
                    ids, 
                    NonTranslatable.ETW_GETREFERENCETYPEHEADERS);
            }

            var objIdentity = new SC.dcObjectIdentity[ids.Length];
            for (int i = 0; i < ids.Length; ++i)
            {
                objIdentity[i] = new SC.dcObjectIdentity(SC.dcTopObjects.ReferenceTypes, ids[i]);
            }

            SC.dcReferenceTypeHeader[] retVal = null;
            Call(nameof(GetReferenceTypeHeaders), delegate (bool firstAttempt)
            {
                SC.dcServerError err;
                retVal = this.ServerProxy.GetReferenceTypeHeaders(out err, AFProxy.ProxyCompatibilityLevel, objIdentity);
                base.PISystem.CheckServerError(err, firstAttempt);
            });

            if (AFETWTrace.IsServerEnabled)
            {
                object[] objs = retVal;
                AFETWTrace.WriteObjectArray(objs, NonTranslatable.ETW_GETREFERENCETYPEHEADERS_RETURN);
            }
            return retVal;
        }

        /// <summary>
        /// Full reference-type batch fetch with optional check-out. The server array is returned
        /// without the empty-ID filtering that the single fetch applies.
        /// </summary>
        internal SC.dcReferenceType[] GetReferenceTypes(Guid[] ids, bool checkOut)
        {
            string machineName = Environment.MachineName;

            if (AFETWTrace.IsServerEnabled)
            {
                AFETWTrace.WriteGuidArray(
                    ids, 
                    NonTranslatable.ETW_GETREFERENCETYPES, 
                    checkOut);
            }

            var objIdentity = new SC.dcObjectIdentity[ids.Length];
            for (int i = 0; i < ids.Length; ++i)
            {
                objIdentity[i] = new SC.dcObjectIdentity(SC.dcTopObjects.ReferenceTypes, ids[i]);
            }

            SC.dcReferenceType[] retVal = null;
            Call(nameof(GetReferenceTypes), delegate (bool firstAttempt)
            {
                SC.dcServerError err;
                retVal = this.ServerProxy.GetReferenceTypes(out err, AFProxy.ProxyCompatibilityLevel, 
                    objIdentity, checkOut, machineName);
                base.PISystem.CheckServerError(err, firstAttempt);
            });

            if (AFETWTrace.IsServerEnabled)
            {
                object[] objs = retVal;
                AFETWTrace.WriteObjectArray(objs, true, NonTranslatable.ETW_GETREFERENCETYPES_RETURN);
            }
            return retVal;
        }

        /// <summary>
        /// Sends changes and deletions in one call without check-in, then reads securityIds and
        /// modifyDate from the server error. CheckInReferenceType below differs only in the server
        /// method and trace events it uses.
        /// </summary>
        internal int[] ApplyChangesReferenceType(
            SC.dcReferenceType[] changes,
            SC.dcObjectIdentity[] deletedIdentities,
            out long[] securityIds,
            out DateTime modifyDate)
        {
            if (AFETWTrace.IsServerEnabled)
            {
                AFETWTrace.WriteObjectArrays(
                    changes, 
                    deletedIdentities, 
                    NonTranslatable.ETW_APPLYCHANGES_REFERENCETYPE);
            }

            SC.dcServerError err = null;
            string machineName = Environment.MachineName;
            int[] dcRights = null;

            Call(nameof(ApplyChangesReferenceType), delegate (bool firstAttempt)
            {
                dcRights = this.ServerProxy.ApplyChangesReferenceType(out err,
                    AFProxy.ProxyCompatibilityLevel, changes, deletedIdentities, machineName);
                base.PISystem.CheckServerError(err, firstAttempt);
            });

            securityIds = SetSecurityIds(err);
            modifyDate = SetModifyDate(err);

            if (AFETWTrace.IsServerEnabled)
            {
                AFETWTrace.WriteSecurityRightsArray(
                    dcRights, 
                    securityIds, 
                    NonTranslatable.ETW_APPLYCHANGES_REFERENCETYPE_RETURN);
            }
            return dcRights;
        }

        /// <summary>
        /// Check-in counterpart of ApplyChangesReferenceType, with the same inputs, outputs and
        /// post-call reading of err.
        /// </summary>
        internal int[] CheckInReferenceType(
           SC.dcReferenceType[] changes,
           SC.dcObjectIdentity[] deletedIdentities,
           out long[] securityIds,
           out DateTime modifyDate)
        {
            if (AFETWTrace.IsServerEnabled)
            {
                AFETWTrace.WriteObjectArrays(
                    changes, 
                    deletedIdentities, 
                    NonTranslatable.ETW_CHECKIN_REFERENCETYPE);
            }

            SC.dcServerError err = null;
            string machineName = Environment.MachineName;
            int[] dcRights = null;

            Call(nameof(CheckInReferenceType), delegate (bool firstAttempt)
            {
                dcRights = this.ServerProxy.CheckInReferenceType(out err, AFProxy.ProxyCompatibilityLevel,
                    changes, deletedIdentities, machineName);
                base.PISystem.CheckServerError(err, firstAttempt);
            });

            securityIds = SetSecurityIds(err);
            modifyDate = SetModifyDate(err);

            if (AFETWTrace.IsServerEnabled)
            {
                AFETWTrace.WriteSecurityRightsArray(dcRights, securityIds, 
                    NonTranslatable.ETW_CHECKIN_REFERENCETYPE_RETURN);
            }
            return dcRights;
        }

        /// <summary>
        /// Deletes reference types by GUID through the check-in server method with null changes. As
        /// with template deletion, the rights and security IDs only feed the trace.
        /// </summary>
        internal void DeleteReferenceTypes(Guid[] deletedIdentities)
        {
            var objIdentity = new SC.dcObjectIdentity[deletedIdentities.Length];
            for (int i = 0; i < deletedIdentities.Length; i++)
            {
                objIdentity[i] = new SC.dcObjectIdentity(SC.dcTopObjects.ReferenceTypes, deletedIdentities[i]);
            }

            if (AFETWTrace.IsServerEnabled)
            {
                AFETWTrace.WriteObjectArrays(null, objIdentity, NonTranslatable.ETW_CHECKIN_REFERENCETYPE);
            }

            SC.dcServerError err = null; 
            string machineName = Environment.MachineName;
            int[] dcRights = null;

            // Labelled with the check-in name because that is the server call being made.
            Call(nameof(CheckInReferenceType), delegate (bool firstAttempt)
            {
                dcRights = ServerProxy.CheckInReferenceType(out err,
                    ProxyCompatibilityLevel, null, objIdentity, machineName);
                base.PISystem.CheckServerError(err, firstAttempt);
            });

            long[] securityIds = SetSecurityIds(err);

            if (AFETWTrace.IsServerEnabled)
            {
                AFETWTrace.WriteSecurityRightsArray(dcRights, securityIds, NonTranslatable.ETW_CHECKIN_REFERENCETYPE_RETURN);
            }
        }

        #endregion Reference Type

        #region Search

        /// <summary>
        /// Lists reference type headers under parent that changed since sinceDate, sorted and
        /// capped by query options built from sortField, sortOrder and maxCount. It also reports
        /// whether the server sent a full update and the server's last update time.
        /// </summary>
        internal SC.dcReferenceTypeHeader[] GetReferenceTypeList(
            AFObject parent,
            DateTime sinceDate,
            AFSortField sortField,
            AFSortOrder sortOrder,
            int maxCount,
            out bool fullUpdate,
            out DateTime lastUpdateTime)
        {
            // Both the parent identity and the query options are built once, before tracing, and
            // reused by the delegate.
            SC.dcObjectIdentity parentIdentity = new SC.dcObjectIdentity(parent);
            var queryOptions = new SC.dcQueryOptions(sortField, sortOrder, maxCount);

            if (AFETWTrace.IsServerEnabled)
            {
                AFETWTrace.Write(NonTranslatable.ETW_GETREFERENCETYPELIST, 
                    sinceDate, 
                    queryOptions, 
                    AFETWTrace.Format(parentIdentity));
            }

            SC.dcReferenceTypeHeader[] retVal = null;
            // C# does not let an anonymous method assign the enclosing method's out parameters.
            // The delegate therefore writes these locals, which are copied to fullUpdate and
            // lastUpdateTime after Call.
            bool retFullUpdate = false;
            // These keep false and DateTime.MinValue only if the delegate never assigns them.
            DateTime retLastUpdateTime = DateTime.MinValue;
            Call(nameof(GetReferenceTypeList), delegate (bool firstAttempt)
            {
                SC.dcServerError err;
                retVal = this.ServerProxy.GetReferenceTypeList(
                    out retFullUpdate, out retLastUpdateTime, out err,
                    AFProxy.ProxyCompatibilityLevel,
                    parentIdentity, sinceDate, queryOptions);
                base.PISystem.CheckServerError(err, firstAttempt);
            });

            fullUpdate = retFullUpdate;
            lastUpdateTime = retLastUpdateTime;

            if (AFETWTrace.IsServerEnabled)
            {
                object[] objs = retVal;
                AFETWTrace.WriteObjectArray(objs, NonTranslatable.ETW_GETREFERENCETYPELIST_RETURN, 
                    fullUpdate, 
                    lastUpdateTime);
            }
            return retVal;
        }

        /// <summary>
        /// Asks the server to refresh the search identified by searchKey, after the query-search
        /// feature check; only the key goes into the options.
        /// </summary>
        internal void SearchRefresh(int searchKey)
        {
            CheckQuerySearchSupported();
            var options = new SC.dcSearchOptions(searchKey);

            if (AFETWTrace.IsServerEnabled)
            {
                AFETWTrace.Write(NonTranslatable.ETW_SEARCHREFRESH, options);
            }

            Call(nameof(SearchRefresh), delegate (bool firstAttempt)
            {
                SC.dcServerError err = ServerProxy.SearchRefresh(ProxyCompatibilityLevel, options);
                base.PISystem.CheckServerError(err, firstAttempt);
            });

            if (AFETWTrace.IsServerEnabled)
            {
                AFETWTrace.Write(NonTranslatable.ETW_SEARCHREFRESH_RETURN);
            }
        }


        /// <summary>
        /// Returns the server's total match count for searchTokens. searchKey and the two cache
        /// intervals travel in dcSearchOptions together with a query date.
        /// </summary>
        internal int SearchTotalCount(int searchKey, AFDatabase database, TimeSpan cachInterval, TimeSpan cachTimeout, AFIdentity type, OSIsoft.AF.Service.dcSearchToken[] searchTokens)
        {
            CheckQuerySearchSupported();
            // With no database, identity is null and the query date is AFTime.MaxValue. Otherwise
            // both come from the database, with the date taken from AFVersion.GetQueryDate.
            SC.dcObjectIdentity identity = database != null ? new SC.dcObjectIdentity(database) : null;
            var queryDate = database != null ? AFVersion.GetQueryDate(database) : AFTime.MaxValue;
            var options = new SC.dcSearchOptions(searchKey, cachInterval, cachTimeout, queryDate);

            if (AFETWTrace.IsServerEnabled)
            {
                AFETWTrace.WriteObjectArray(searchTokens, true, 
                    NonTranslatable.ETW_SEARCHTOTALCOUNT,
                    options, 
                    AFETWTrace.Format(identity));
            }

            // Stays 0 if the delegate never assigns it, and is traced and returned as is.
            int retVal = 0;
            Call(nameof(SearchTotalCount), delegate (bool firstAttempt)
            {
                SC.dcServerError err;
                // The AFIdentity type is converted to the service identity value and cast to a
                // byte for the server call.
                retVal = this.ServerProxy.SearchTotalCount(out err,
                    AFProxy.ProxyCompatibilityLevel,
                    identity, options,
                    (byte)AFSerialize.AFIdentityToDCIdentity(type), searchTokens);
                base.PISystem.CheckServerError(err, firstAttempt);
            });

            if (AFETWTrace.IsServerEnabled)
            {
                AFETWTrace.Write(NonTranslatable.ETW_SEARCHTOTALCOUNT_RETURN, retVal);
            }

            return retVal;
        }

        #endregion Search
	}
}
