/*
 * Forwards case, category, collective and contact requests from the client to ServerProxy, with
 * one typed method per server operation. Each method follows one pattern: build identity and
 * query-option objects from its arguments, trace the inputs when server tracing is on, run the
 * server call inside Call and pass the server's error object to PISystem.CheckServerError, then
 * trace and return the result. Write methods (apply changes, check in, delete, publish) also turn
 * that error object into security ids and a modify date through SetSecurityIds and SetModifyDate.
 * The Delete methods reuse the check-in operations with no changes, so deletion and check-in go
 * through the same server call.
 */
using System;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Analysis;
using OSIsoft.AF.Search;
using OSIsoft.AF.Diagnostics;
using OSIsoft.AF.Properties;

using dcObjectIdentity = OSIsoft.AF.Service.dcObjectIdentity;
using dcServerError = OSIsoft.AF.Service.dcServerError;
using dcQueryOptions = OSIsoft.AF.Service.dcQueryOptions;
using dcTopObjects = OSIsoft.AF.Service.dcTopObjects;
using dcCategoryType = OSIsoft.AF.Service.dcCategoryType;

namespace OSIsoft.AF.Support
{
#pragma warning disable 612

    /// <summary>
    /// Class that wraps the suite server interfaces.
    /// </summary>
    internal partial class AFSerialProxy : AFProxy, IDisposable
    {
        /// <summary>
        /// Passed unchanged to every ServerProxy call in this file, right after the out parameters;
        /// its value is not interpreted here.
        /// </summary>
        private const int ServerSecurityInfo = 210000090;

        #region Data Server Methods

        #region Elements & Attributes

        //---------------------------------------------------------------------
        // CheckInCase
        //---------------------------------------------------------------------
        #region CheckInCase
        internal int[] CheckInCase(
            Service.dcCase[] changes,
            dcObjectIdentity[] deletedIdentities,
            out bool updatedUOM,
            out long[] securityIds,
            out DateTime modifyDate
        )
        {
            // Sends case changes and deletions to the server in one CheckInCase call and returns
            // the rights array the server gives back. updatedUOM, the security ids and the modify
            // date come back alongside it. The inputs are traced before the call is made.
            if (AFETWTrace.IsServerEnabled)
            {
                // Copying into an object[] local lets the typed array go to the tracing call
                // through array covariance. No elements are copied.
                object[] p1 = changes;
                AFETWTrace.WriteObjectArrays(p1, deletedIdentities, NonTranslatable.ETW_CHECKIN_CASE);
            }

            // err starts as null because the compiler cannot see the assignment made inside the
            // lambda. It is read after Call returns, by SetSecurityIds and SetModifyDate.
            dcServerError err = null;
            // Read once, outside the delegate, so every run of the delegate sends the same machine
            // name.
            string machineName = System.Environment.MachineName;
            int[] dcRights = null;
            // C# lambdas cannot assign out parameters, so the flag lands in this local and is
            // copied to updatedUOM once Call returns.
            bool retUpdatedUOM = false;
            // Call receives the operation name and a delegate; the flag it passes in is handed on
            // to CheckServerError together with the server's error object.
            Call("CheckInCase", firstAttempt =>
            {
                // The rights array is the return value; the UOM flag and the error object come
                // back through out parameters.
                dcRights = ServerProxy.CheckInCase(out retUpdatedUOM, out err, ServerSecurityInfo,
                    changes, deletedIdentities, machineName);
                PISystem.CheckServerError(err, firstAttempt);
            });
            updatedUOM = retUpdatedUOM;

            // Both values are derived from the error object, which is used here on the success
            // path too; if the delegate never assigned err, both helpers receive null.
            securityIds = SetSecurityIds(err);
            modifyDate = SetModifyDate(err);

            if (AFETWTrace.IsServerEnabled)
            {
                // This return trace includes updatedUOM, which the deletion-only trace in
                // DeleteCases leaves out.
                AFETWTrace.WriteSecurityRightsArray(dcRights, securityIds,
                    NonTranslatable.ETW_CHECKIN_CASE_RETURN, updatedUOM);
            }

            return dcRights;
        }

        /// <summary>
        /// Deletes cases by id through the same CheckInCase server operation, passing null for the
        /// changes so that only deletions are sent. Nothing is returned; the rights and security
        /// ids are used only for tracing.
        /// </summary>
        internal void DeleteCases(Guid[] deletedIdentities)
        {
            // Builds one case identity per id, in the same order; for example, two Guids give a
            // two-element identity array. A null array throws at .Length before any server call,
            // and an empty array sends an empty deletion list.
            dcObjectIdentity[] objIdentity = new dcObjectIdentity[deletedIdentities.Length];
            for (int i = 0; i < deletedIdentities.Length; i++)
            {
                objIdentity[i] = new dcObjectIdentity(dcTopObjects.Case, deletedIdentities[i]);
            }

            if (AFETWTrace.IsServerEnabled)
            {
                // Traced under the check-in event name because the server operation is
                // CheckInCase; null is passed for the changes array, matching the server call
                // below.
                AFETWTrace.WriteObjectArrays(null, objIdentity, NonTranslatable.ETW_CHECKIN_CASE);
            }

            dcServerError err = null;
            string machineName = System.Environment.MachineName;
            int[] dcRights = null;
            bool retUpdatedUOM = false;
            Call("CheckInCase", firstAttempt =>
            {
                dcRights = ServerProxy.CheckInCase(out retUpdatedUOM, out err, ServerSecurityInfo,
                    null, objIdentity, machineName);
                PISystem.CheckServerError(err, firstAttempt);
            });

            // Computed only for the return trace below.
            long[] securityIds = SetSecurityIds(err);

            if (AFETWTrace.IsServerEnabled)
            {
                AFETWTrace.WriteSecurityRightsArray(dcRights, securityIds, NonTranslatable.ETW_CHECKIN_CASE_RETURN);
            }
        }
        #endregion


        //---------------------------------------------------------------------
        # region GetCaseList

        internal Service.dcCaseHeader[] GetCaseList(
            Service.dcCaseCollections findType,
            AFObject parent,
            DateTime sinceDate,
            AFSortField sortField,
            AFSortOrder sortOrder,
            int maxCount,
            out bool fullUpdate,
            out DateTime lastUpdateTime
        )
        {
            // Fetches case headers under a parent, limited by findType, change date, sort order
            // and count. It also reports whether the server sent a full set and the server's last
            // update time. The parent is wrapped into an identity and the sort settings into query
            // options before tracing, so the trace shows the values that are sent.
            dcObjectIdentity parentIdentity = new dcObjectIdentity(parent);
            dcQueryOptions queryOptions = new dcQueryOptions(sortField, sortOrder, maxCount);

            if (AFETWTrace.IsServerEnabled)
            {
                AFETWTrace.Write(
                    NonTranslatable.ETW_GETCASELIST,
                    findType, sinceDate, queryOptions, AFETWTrace.Format(parentIdentity)
                );
            }

            Service.dcCaseHeader[] retVal = null;
            bool retFullUpdate = false;
            // These defaults reach the out parameters if the delegate never assigns the locals.
            DateTime retLastUpdateTime = DateTime.MinValue;
            Call("GetCaseList", firstAttempt =>
            {
                dcServerError err;
                // findType is narrowed to a byte for the server call.
                retVal = ServerProxy.GetCaseList(out retFullUpdate, out retLastUpdateTime, out err, ServerSecurityInfo,
                    (byte)findType, parentIdentity, sinceDate, queryOptions);
                PISystem.CheckServerError(err, firstAttempt);
            });
            // Copied out only after Call returns, because the lambda could only write to the
            // locals.
            fullUpdate = retFullUpdate;
            lastUpdateTime = retLastUpdateTime;

            if (AFETWTrace.IsServerEnabled)
            {
                // Assigning to object[] uses array covariance, so the typed header array can go to
                // the generic tracing call without copying.
                object[] p = retVal;
                AFETWTrace.WriteObjectArray(p, NonTranslatable.ETW_GETCASELIST_RETURN, fullUpdate, lastUpdateTime);
            }

            return retVal;
        }
        #endregion

        #region FindCases
        /// <summary>
        /// Searches cases under an analysis for a query string matched against the chosen field,
        /// with sorting and a count cap as in GetCaseList. No since-date or full-update information
        /// is involved.
        /// </summary>
        internal Service.dcCaseHeader[] FindCases(AFAnalysis analysis,
                                                  string query,
                                                  AFSearchField field,
                                                  AFSortField sortField,
                                                  AFSortOrder sortOrder,
                                                  int maxCount)
        {
            dcObjectIdentity rootIdentity = new dcObjectIdentity(analysis);
            dcQueryOptions queryOptions = new dcQueryOptions(sortField, sortOrder, maxCount);

            if (AFETWTrace.IsServerEnabled)
            {
                AFETWTrace.Write(NonTranslatable.ETW_FINDCASES,
                                 query, field, queryOptions, AFETWTrace.Format(rootIdentity));
            }

            Service.dcCaseHeader[] retVal = null;
            Call("FindCases", firstAttempt =>
            {
                dcServerError err;
                // The search field is sent as an int, while the other enum arguments in this file
                // are sent as bytes.
                retVal = ServerProxy.FindCases(out err, ServerSecurityInfo, rootIdentity, query, (int) field, queryOptions);
                PISystem.CheckServerError(err, firstAttempt);
            });

            if (AFETWTrace.IsServerEnabled)
            {
                AFETWTrace.WriteObjectArray(retVal, NonTranslatable.ETW_FINDCASES_RETURN);
            }

            return retVal;
        }

        /// <summary>
        /// Time-window variant of FindCases: searchMode goes as a byte, together with startTime and
        /// endTime, and the name filter, category id and template id are passed along. The server
        /// call takes its arguments in a different order from this method's parameters, so keep
        /// them matched when editing.
        /// </summary>
        internal Service.dcCaseHeader[] FindCasesByTime(AFAnalysis analysis,
                                                        AFSearchMode searchMode,
                                                        DateTime startTime,
                                                        DateTime endTime,
                                                        string nameFilter,
                                                        Guid categoryID,
                                                        Guid templateID,
                                                        AFSortField sortField,
                                                        AFSortOrder sortOrder,
                                                        int maxCount)
        {
            dcObjectIdentity rootIdentity = new dcObjectIdentity(analysis);
            dcQueryOptions queryOptions = new dcQueryOptions(sortField, sortOrder, maxCount);

            if (AFETWTrace.IsServerEnabled)
            {
                AFETWTrace.Write(NonTranslatable.ETW_FINDCASES_BYTIME,
                                 searchMode, startTime, endTime, nameFilter, categoryID, templateID,
                                 queryOptions, AFETWTrace.Format(rootIdentity));
            }

            Service.dcCaseHeader[] retVal = null;
            Call("FindCasesByTime", firstAttempt =>
            {
                dcServerError err;
                retVal = ServerProxy.FindCasesByTime(out err, ServerSecurityInfo, rootIdentity, (byte) searchMode,
                    nameFilter, queryOptions, startTime, endTime, categoryID, templateID);
                PISystem.CheckServerError(err, firstAttempt);
            });

            if (AFETWTrace.IsServerEnabled)
            {
                AFETWTrace.WriteObjectArray(retVal, NonTranslatable.ETW_FINDCASES_BYTIME_RETURN);
            }

            return retVal;
        }

            #endregion

        #region PublishCase
        /// <summary>
        /// Sets a case's publish flag and publish time on the server. Here the server call returns
        /// the error object directly instead of through an out parameter. err is still declared
        /// outside the delegate so SetModifyDate can read it afterwards.
        /// </summary>
        internal void PublishCase(AFCase caseObj, DateTime publishTime, bool isPublished, out DateTime modifyDate)
        {
            dcObjectIdentity objIdentity = new dcObjectIdentity(caseObj);

            if (AFETWTrace.IsServerEnabled)
            {
                AFETWTrace.Write(NonTranslatable.ETW_PUBLISHCASE,
                                 publishTime, isPublished, AFETWTrace.Format(objIdentity));
            }

            dcServerError err = null;
            Call("PublishCase", firstAttempt =>
            {
                err = ServerProxy.PublishCase(ServerSecurityInfo, objIdentity, publishTime, isPublished);
                PISystem.CheckServerError(err, firstAttempt);
            });
            modifyDate = SetModifyDate(err);
        }

        #endregion
        #endregion
        #region Categories

        //---------------------------------------------------------------------
        #region GetCategory
        internal Service.dcCategory GetCategory(Guid id, string name, bool checkOut, out bool alreadyCheckedOut)
        {
            // Looks up one category by id and name, and optionally checks it out for this machine.
            // alreadyCheckedOut is read from the error object, and the category is returned only
            // when it came back with a non-empty ID.
            dcObjectIdentity objIdentity = new dcObjectIdentity(dcTopObjects.Category, id, name);
            string machineName = System.Environment.MachineName;

            if (AFETWTrace.IsServerEnabled)
            {
                AFETWTrace.Write(NonTranslatable.ETW_GETCATEGORY,
                                 checkOut, AFETWTrace.Format(objIdentity));
            }

            dcServerError err = null;
            Service.dcCategory retVal = null;
            Call("GetCategory", firstAttempt =>
            {
                retVal = ServerProxy.GetCategory(out err, ServerSecurityInfo, objIdentity, checkOut, machineName);
                PISystem.CheckServerError(err, firstAttempt);
            });

            if (AFETWTrace.IsServerEnabled)
            {
                AFETWTrace.WriteObject(retVal, NonTranslatable.ETW_GETCATEGORY_RETURN);
            }

            // Derived from err whether or not a category came back.
            alreadyCheckedOut = PISystem.CheckAlreadyCheckedOut(err);
            // A result whose ID is Guid.Empty counts as not found: a returned category with ID
            // Guid.Empty yields null, the same as no result at all.
            if (retVal != null && retVal.ID != Guid.Empty)
            {
                return retVal;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Fetches several categories by id in one request, with the same check-out flag for all of
        /// them. Unlike GetCategory, the array is returned as the server sent it, with no empty-ID
        /// filtering and no check-out status.
        /// </summary>
        internal Service.dcCategory[] GetCategories(Guid[] ids, bool checkOut)
        {
            string machineName = System.Environment.MachineName;

            if (AFETWTrace.IsServerEnabled)
            {
                AFETWTrace.WriteGuidArray(ids,
                    NonTranslatable.ETW_GETCATEGORIES, checkOut);
            }

            // Identities are built in id order after the input trace; a null ids array throws at
            // ids.Length.
            dcObjectIdentity[] objIdentity = new dcObjectIdentity[ids.Length];
            for (int i = 0; i < ids.Length; i++)
            {
                objIdentity[i] = new dcObjectIdentity(dcTopObjects.Category, ids[i]);
            }

            Service.dcCategory[] retVal = null;
            Call("GetCategories", firstAttempt =>
            {
                dcServerError err;
                retVal = ServerProxy.GetCategories(out err, ServerSecurityInfo, objIdentity, checkOut, machineName);
                PISystem.CheckServerError(err, firstAttempt);
            });

            if (AFETWTrace.IsServerEnabled)
            {
                AFETWTrace.WriteObjectArray(retVal, true,
                    NonTranslatable.ETW_GETCATEGORIES_RETURN);
            }

            return retVal;
        }
        #endregion

        //---------------------------------------------------------------------
        #region ApplyChangesCategory
        internal int[] ApplyChangesCategory(
            Service.dcCategory[] changes, 
            dcObjectIdentity[] deletedIdentities,
            out long[] securityIds, 
            out DateTime modifyDate)
        {
            // Sends category edits and deletions through ApplyChangesCategory and returns the
            // rights, with the security ids and modify date taken from the error object.
            // CheckNotificationRulesSupported runs on the changes first, before any tracing or
            // server traffic.
            CheckNotificationRulesSupported(changes);

            if (AFETWTrace.IsServerEnabled)
            {
                AFETWTrace.WriteObjectArrays(
                    changes, deletedIdentities,
                    NonTranslatable.ETW_APPLYCHANGES_CATEGORY
                );
            }

            dcServerError err = null;
            string machineName = System.Environment.MachineName;
            int[] dcRights = null;
            Call("ApplyChangesCategory", firstAttempt =>
            {
                dcRights = ServerProxy.ApplyChangesCategory(out err, ServerSecurityInfo,
                    changes, deletedIdentities, machineName);
                PISystem.CheckServerError(err, firstAttempt);
            });

            securityIds = SetSecurityIds(err);
            modifyDate = SetModifyDate(err);

            if (AFETWTrace.IsServerEnabled)
            {
                AFETWTrace.WriteSecurityRightsArray(dcRights, securityIds,
                    NonTranslatable.ETW_APPLYCHANGES_CATEGORY_RETURN
                );
            }

            return dcRights;
        }
        #endregion

        //---------------------------------------------------------------------
        #region CheckInCategory
        internal int[] CheckInCategory(
            Service.dcCategory[] changes,
            dcObjectIdentity[] deletedIdentities,
            out long[] securityIds,
            out DateTime modifyDate
        )
        {
            // Same flow as ApplyChangesCategory, including the pre-check, but through the
            // CheckInCategory server operation, which DeleteCategories also uses; the contact
            // methods have no such pre-check.
            CheckNotificationRulesSupported(changes);

            if (AFETWTrace.IsServerEnabled)
            {
                AFETWTrace.WriteObjectArrays(changes,
                    deletedIdentities,
                    NonTranslatable.ETW_CHECKIN_CATEGORY);
            }

            dcServerError err = null;
            string machineName = System.Environment.MachineName;
            int[] dcRights = null;
            Call("CheckInCategory", firstAttempt =>
            {
                dcRights = ServerProxy.CheckInCategory(out err, ServerSecurityInfo,
                    changes, deletedIdentities, machineName);
                PISystem.CheckServerError(err, firstAttempt);
            });

            securityIds = SetSecurityIds(err);
            modifyDate = SetModifyDate(err);

            if (AFETWTrace.IsServerEnabled)
            {
                AFETWTrace.WriteSecurityRightsArray(dcRights, securityIds,
                    NonTranslatable.ETW_CHECKIN_CATEGORY_RETURN);
            }

            return dcRights;
        }

        /// <summary>
        /// Deletion-only check-in for categories. Each id becomes an identity with the ModelRoot
        /// top-object type, changes are null, and the result is only traced. With no changes to
        /// pass, CheckNotificationRulesSupported is not called.
        /// </summary>
        internal void DeleteCategories(Guid[] deletedIdentities)
        {
            dcObjectIdentity[] objIdentity = new dcObjectIdentity[deletedIdentities.Length];
            for (int i = 0; i < deletedIdentities.Length; i++)
            {
                objIdentity[i] = new dcObjectIdentity(dcTopObjects.ModelRoot, deletedIdentities[i]);
            }

            if (AFETWTrace.IsServerEnabled)
            {
                AFETWTrace.WriteObjectArrays(null, objIdentity, NonTranslatable.ETW_CHECKIN_CATEGORY);
            }

            dcServerError err = null;
            string machineName = System.Environment.MachineName;
            int[] dcRights = null;
            Call("CheckInCategory", firstAttempt =>
            {
                dcRights = ServerProxy.CheckInCategory(out err, ServerSecurityInfo,
                    null, objIdentity, machineName);
                PISystem.CheckServerError(err, firstAttempt);
            });

            long[] securityIds = SetSecurityIds(err);

            if (AFETWTrace.IsServerEnabled)
            {
                AFETWTrace.WriteSecurityRightsArray(dcRights, securityIds, NonTranslatable.ETW_CHECKIN_CATEGORY_RETURN);
            }
        }
        #endregion

        //-------------------------------------------------------------------------
        #region GetCategoryList
        internal Service.dcCategory[] GetCategoryList(
            AFIdentity identity,
            AFObject parent,
            DateTime sinceDate,
            AFSortField sortField,
            AFSortOrder sortOrder,
            int maxCount,
            out bool fullUpdate,
            out DateTime lastUpdateTime)
        {
            // Lists categories of one kind under a parent that changed since a date. When
            // notification-rule categories are requested and the feature check fails, it returns
            // null with fullUpdate false and lastUpdateTime DateTime.MinValue, without tracing or
            // calling the server.
            Service.dcCategory[] retVal = null;
            bool retFullUpdate = false;
            DateTime retLastUpdateTime = DateTime.MinValue;

            // CheckFeatureSupported gets false as its second argument and its result decides this
            // branch; the out parameters must still be assigned before the early return.
            if (identity == AFIdentity.CategoriesNotificationRule && !PISystem.CheckFeatureSupported(PISystemFeatures.NotificationRule, false))
            {
                fullUpdate = retFullUpdate;
                lastUpdateTime = retLastUpdateTime;
                return retVal;
            }

            dcObjectIdentity parentIdentity = new dcObjectIdentity(parent);
            dcQueryOptions queryOptions = new dcQueryOptions(sortField, sortOrder, maxCount);

            if (AFETWTrace.IsServerEnabled)
            {
                AFETWTrace.Write(NonTranslatable.ETW_GETCATEGORYLIST,
                    identity, sinceDate, queryOptions, AFETWTrace.Format(parentIdentity));
            }

            // AFCategory.Identity2Type maps the requested identity to the server's category type,
            // which is then sent as a byte.
            dcCategoryType typeOfCategory = AFCategory.Identity2Type(identity);
            Call("GetCategoryList", firstAttempt =>
            {
                dcServerError err;
                retVal = ServerProxy.GetCategoryList(out retFullUpdate, out retLastUpdateTime, out err,
                    ServerSecurityInfo, sinceDate, (byte)typeOfCategory,
                    parentIdentity, queryOptions);
                PISystem.CheckServerError(err, firstAttempt);
            });

            if (AFETWTrace.IsServerEnabled)
            {
                // Traces the locals directly; they hold the same values that are copied to the out
                // parameters right after.
                AFETWTrace.WriteObjectArray(retVal, NonTranslatable.ETW_GETCATEGORYLIST_RETURN, retFullUpdate, retLastUpdateTime);
            }

            fullUpdate = retFullUpdate;
            lastUpdateTime = retLastUpdateTime;
            return retVal;
        }
        #endregion
        #endregion Categories
        #region Collectives

        //-------------------------------------------------------------------------
        #region ReportServerStatus
        internal Service.dcCollective ReportServerStatus(
            bool attemptReconnect,
            bool errorIfNotSupported
        )
        {
            // Asks the server for its collective status. If
            // CheckCollectivesSupported(errorIfNotSupported) returns false, the method returns
            // null at once with no trace. Unlike the other methods here, attemptReconnect is
            // passed on to Call, and the result is returned only when it has a header with a
            // non-empty ID.
            Service.dcCollective retVal = null;

            if (!CheckCollectivesSupported(errorIfNotSupported))
            {
                return null;
            }

            if (AFETWTrace.IsServerEnabled)
            {
                AFETWTrace.Write(NonTranslatable.ETW_REPORTSERVERSTATUS,
                    AFETWTrace.PISystemName(PISystem));
            }

            // The machine name is sent with null as the last server argument.
            string machineName = System.Environment.MachineName;
            retVal = null;
            Call("ReportServerStatus", attemptReconnect, firstAttempt =>
            {
                dcServerError err;
                retVal = ServerProxy.ReportServerStatus(out err, ServerSecurityInfo,
                    machineName, null);

                PISystem.CheckServerError(err, true);
            });

            if (AFETWTrace.IsServerEnabled)
            {
                AFETWTrace.WriteObject(retVal, NonTranslatable.ETW_REPORTSERVERSTATUS_RETURN);
            }

            // A missing result, a missing header or a Guid.Empty header ID all give null; for
            // example, a collective whose Header.ID is Guid.Empty is treated as no status.
            if (retVal != null && retVal.Header != null
                && retVal.Header.ID != Guid.Empty)
            {
                return retVal;
            }
            else
            {
                return null;
            }
        }

        #endregion

        //-------------------------------------------------------------------------
        #region ReportCollectiveStatusDetails
        internal Service.dcCollectiveStatus ReportCollectiveStatusDetails(
            bool errorsOnly, 
            int maxSecondaryEntries
        )
        {
            // Requests detailed collective status and sends errorsOnly and maxSecondaryEntries
            // unchanged. CheckCollectivesSupported gets true here, where ReportServerStatus passes
            // its own flag, and its boolean result is not used. The server's result is returned as
            // is, with no empty-ID check.
            CheckCollectivesSupported(true);

            if (AFETWTrace.IsServerEnabled)
            {
                AFETWTrace.Write(NonTranslatable.ETW_REPORTCOLLECTIVESTATUSDETAILS,
                    errorsOnly, maxSecondaryEntries, AFETWTrace.PISystemName(PISystem));
            }

            string machineName = System.Environment.MachineName;
            Service.dcCollectiveStatus retVal = null;
            Call("ReportCollectiveStatusDetails", firstAttempt =>
            {
                dcServerError err;
                retVal = ServerProxy.ReportCollectiveStatusDetails(out err, ServerSecurityInfo, machineName,
                    errorsOnly, maxSecondaryEntries);
                PISystem.CheckServerError(err, firstAttempt);
            });

            if (AFETWTrace.IsServerEnabled)
            {
                AFETWTrace.WriteObject(retVal, NonTranslatable.ETW_REPORTCOLLECTIVESTATUSDETAILS_RETURN);
            }

            return retVal;
        }

        #endregion

        #endregion
        #region Contacts

        //---------------------------------------------------------------------
        #region GetContact
        internal Service.dcContact GetContact(Guid id, string name, bool checkOut, out bool alreadyCheckedOut)
        {
            // Contact version of GetCategory: same identity building, check-out flag and machine
            // name. alreadyCheckedOut comes from the error object, and a missing result or a
            // Guid.Empty ID gives null.
            dcObjectIdentity objIdentity = new dcObjectIdentity(dcTopObjects.Contact, id, name);
            string machineName = System.Environment.MachineName;

            if (AFETWTrace.IsServerEnabled)
            {
                AFETWTrace.Write(NonTranslatable.ETW_GETCONTACT,
                                 checkOut, AFETWTrace.Format(objIdentity));
            }

            dcServerError err = null;
            Service.dcContact retVal = null;
            Call("GetContact", firstAttempt =>
            {
                retVal = ServerProxy.GetContact(out err, ServerSecurityInfo, objIdentity, checkOut, machineName);
                PISystem.CheckServerError(err, firstAttempt);
            });

            if (AFETWTrace.IsServerEnabled)
            {
                AFETWTrace.WriteObject(retVal, NonTranslatable.ETW_GETCONTACT_RETURN);
            }

            alreadyCheckedOut = PISystem.CheckAlreadyCheckedOut(err);
            if (retVal != null && retVal.ID != Guid.Empty)
            {
                return retVal;
            }
            else
            {
                return null;
            }
        }


        /// <summary>
        /// Contact version of GetCategories: one request for all ids, and the server's array is
        /// returned unfiltered.
        /// </summary>
        internal Service.dcContact[] GetContacts(Guid[] ids, bool checkOut)
        {
            string machineName = System.Environment.MachineName;

            if (AFETWTrace.IsServerEnabled)
            {
                AFETWTrace.WriteGuidArray(ids,
                    NonTranslatable.ETW_GETCONTACTS, checkOut);
            }

            dcObjectIdentity[] objIdentity = new dcObjectIdentity[ids.Length];
            for (int i = 0; i < ids.Length; i++)
            {
                objIdentity[i] = new dcObjectIdentity(dcTopObjects.Contact, ids[i]);
            }

            Service.dcContact[] retVal = null;
            Call("GetContacts", firstAttempt =>
            {
                dcServerError err;
                retVal = ServerProxy.GetContacts(out err, ServerSecurityInfo, objIdentity, checkOut, machineName);
                PISystem.CheckServerError(err, firstAttempt);
            });

            if (AFETWTrace.IsServerEnabled)
            {
                AFETWTrace.WriteObjectArray(retVal, true,
                    NonTranslatable.ETW_GETCONTACTS_RETURN);
            }

            return retVal;
        }
        #endregion

        //---------------------------------------------------------------------
        #region ApplyChangesContact
        internal int[] ApplyChangesContact(
            Service.dcContact[] changes,
            dcObjectIdentity[] deletedIdentities,
            out long[] securityIds,
            out DateTime modifyDate
        )
        {
            // Sends contact edits and deletions through ApplyChangesContact and returns the
            // rights, with the security ids and modify date taken from the error object. Unlike
            // the category version, the changes get no pre-check.
            if (AFETWTrace.IsServerEnabled)
            {
                AFETWTrace.WriteObjectArrays(changes, deletedIdentities,
                    NonTranslatable.ETW_APPLYCHANGES_CONTACT);
            }

            dcServerError err = null;
            string machineName = System.Environment.MachineName;
            int[] dcRights = null;
            Call("ApplyChangesContact", firstAttempt =>
            {
                dcRights = ServerProxy.ApplyChangesContact(out err, ServerSecurityInfo,
                    changes, deletedIdentities, machineName);
                PISystem.CheckServerError(err, firstAttempt);
            });

            securityIds = SetSecurityIds(err);
            modifyDate = SetModifyDate(err);

            if (AFETWTrace.IsServerEnabled)
            {
                AFETWTrace.WriteSecurityRightsArray(dcRights, securityIds,
                    NonTranslatable.ETW_APPLYCHANGES_CONTACT_RETURN);
            }

            return dcRights;
        }
        #endregion

        //---------------------------------------------------------------------
        #region CheckInContact
        internal int[] CheckInContact(
            Service.dcContact[] changes,
            dcObjectIdentity[] deletedIdentities,
            out long[] securityIds,
            out DateTime modifyDate
        )
        {
            // Same flow as ApplyChangesContact but through the CheckInContact server operation,
            // which DeleteContacts also uses.
            if (AFETWTrace.IsServerEnabled)
            {
                AFETWTrace.WriteObjectArrays(changes, deletedIdentities,
                    NonTranslatable.ETW_CHECKIN_CONTACT);
            }

            dcServerError err = null;
            string machineName = System.Environment.MachineName;
            int[] dcRights = null;
            Call("CheckInContact", firstAttempt =>
            {
                dcRights = ServerProxy.CheckInContact(out err, ServerSecurityInfo,
                    changes, deletedIdentities, machineName);
                PISystem.CheckServerError(err, firstAttempt);
            });

            securityIds = SetSecurityIds(err);
            modifyDate = SetModifyDate(err);

            if (AFETWTrace.IsServerEnabled)
            {
                AFETWTrace.WriteSecurityRightsArray(dcRights, securityIds,
                    NonTranslatable.ETW_CHECKIN_CONTACT_RETURN);
            }

            return dcRights;
        }

        internal void DeleteContacts(
            Guid[] deletedIdentities
        )
        {
            // Deletion-only check-in for contacts, built like DeleteCategories: ModelRoot-typed
            // identities in id order and null changes. The rights and security ids are used only
            // for the return trace.
            dcObjectIdentity[] objIdentity = new dcObjectIdentity[deletedIdentities.Length];
            for (int i = 0; i < deletedIdentities.Length; i++)
            {
                objIdentity[i] = new dcObjectIdentity(dcTopObjects.ModelRoot, deletedIdentities[i]);
            }
            if (AFETWTrace.IsServerEnabled)
            {
                AFETWTrace.WriteObjectArrays(null, objIdentity,
                    NonTranslatable.ETW_CHECKIN_CONTACT);
            }

            dcServerError err = null;
            string machineName = System.Environment.MachineName;
            int[] dcRights = null;
            // Named CheckInContact for Call because that is the server operation this delegate
            // runs.
            Call("CheckInContact", firstAttempt =>
            {
                dcRights = ServerProxy.CheckInContact(out err, ServerSecurityInfo,
                    null, objIdentity, machineName);
                PISystem.CheckServerError(err, firstAttempt);
            });

            long[] securityIds = SetSecurityIds(err);

            if (AFETWTrace.IsServerEnabled)
            {
                AFETWTrace.WriteSecurityRightsArray(dcRights, securityIds,
                    NonTranslatable.ETW_CHECKIN_CONTACT_RETURN);
            }
        }

        #endregion
        #endregion

        #endregion
    }

#pragma warning restore 612
}
