/*
 * Forwards analysis, status, analysis-template and annotation requests to the AF server through
 * ServerProxy, and converts between AF objects and the data-contract types the server takes. Each
 * method builds identities or query options, writes an ETW trace of its inputs when server tracing
 * is on, and runs the server call inside Call. Inside Call, a lambda passes its firstAttempt flag
 * to PISystem.CheckServerError, and after Call returns the method traces the result. Values drawn
 * from the server error object, such as total counts, security ids and modify dates, are read only
 * after Call returns. Several methods branch on ServerCompatibilityNumber, using newer server
 * operations from 2600000 up.
 */
using System;
using System.Collections.Generic;
using OSIsoft.AF.Analysis;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Data;
using OSIsoft.AF.Diagnostics;
using OSIsoft.AF.Properties;
using OSIsoft.AF.Service;
using OSIsoft.AF.Time;

namespace OSIsoft.AF.Support
{
	internal partial class AFSerialProxy : AFProxy, IDisposable
	{
		/// <summary>
		/// Sends a single group ID as a one-element array and returns the matching analysis
		/// headers, with totalCount filled from the server error and the result.
		/// </summary>
		internal dcAnalysisHeader[] FindAnalysesByGroupID(AFObject searchRoot, short groupID, int startIndex, AFSortField sortField, AFSortOrder sortOrder, int maxCount, bool returnTotalCount, out int totalCount)
		{
			// Runs before any tracing or server call, so a rejected request does no other work.
			CheckAnalysesSupported(true);

			var rootIdentity = new dcObjectIdentity(searchRoot);
			var queryOptions = new dcQueryOptions(startIndex, sortField, sortOrder, maxCount, returnTotalCount);
			if (AFETWTrace.IsServerEnabled)
			{
				AFETWTrace.Write(NonTranslatable.ETW_FINDANALYSES_BYGROUPID, groupID, queryOptions, AFETWTrace.Format(rootIdentity));
			}

			var groupIDs = new short[] { groupID };
			// Declared outside the lambda so the total-count step after Call can read the error
			// the server returned.
			dcServerError err = null;
			dcAnalysisHeader[] retVal = null;
			Call(nameof(FindAnalysesByGroupID), firstAttempt => {
				retVal = ServerProxy.FindAnalysesByGroupID (out err, 210000090, rootIdentity, groupIDs, queryOptions);
				PISystem.CheckServerError (err, firstAttempt);
			});

			if (AFETWTrace.IsServerEnabled)
			{
				// Both branches fill totalCount from the same inputs; this one also writes the
				// return trace.
				totalCount = WriteSetTotalCount(err, retVal, 2300000, NonTranslatable.ETW_FINDANALYSES_BYGROUPID_RETURN);
			}
			else
			{
				totalCount = SetTotalCount (err, retVal, 2300000);
			}

			return retVal;
		}

		/// <summary>
		/// Fetches up to maxCount values for one attribute of an analysis, starting at startTime
		/// and going forward or backward as the flag says.
		/// </summary>
		internal dcValue[] GetAnalysisValueRange (Guid analysisID, Guid attributeID, DateTime startTime, bool forward, int maxCount)
		{
			CheckAnalysesSupported(true);

			if (AFETWTrace.IsServerEnabled)
			{
				AFETWTrace.Write(NonTranslatable.ETW_GETANALYSIS_VALUERANGE, analysisID, attributeID, startTime, forward, maxCount);
			}

			dcValue[] retVal = null;
			Call(nameof(GetAnalysisValueRange), firstAttempt => {
				retVal = ServerProxy.GetAnalysisValueRange (out dcServerError err, 210000090, analysisID, attributeID, startTime, forward, maxCount);
				PISystem.CheckServerError (err, firstAttempt);
			});

			if (AFETWTrace.IsServerEnabled)
			{
				AFETWTrace.WriteObjectCollection(retVal, NonTranslatable.ETW_GETANALYSIS_VALUERANGE_RETURN);
			}

			return retVal;
		}

		internal dcValue[] GetAnalysisValueRangeMode(Guid analysisID, Guid attributeID, AFSearchMode searchMode, DateTime startTime, DateTime endTime, int maxCount)
		{
			CheckAnalysesSupported(true);

			if (AFETWTrace.IsServerEnabled)
			{
				AFETWTrace.Write(NonTranslatable.ETW_GETANALYSIS_VALUERANGEMODE, analysisID, attributeID, searchMode, startTime, endTime, maxCount);
			}

			dcValue[] retVal = null;
			Call(nameof(GetAnalysisValueRangeMode), firstAttempt => {
				// The search mode goes over the wire as a byte, so its enum value must fit in one.
				retVal = ServerProxy.GetAnalysisValueRangeMode (out dcServerError err, 210000090, analysisID, attributeID, (byte)searchMode, startTime, endTime, maxCount);
				PISystem.CheckServerError (err, firstAttempt);
			});

			if (AFETWTrace.IsServerEnabled)
			{
				AFETWTrace.WriteObjectCollection(retVal, NonTranslatable.ETW_GETANALYSIS_VALUERANGEMODE_RETURN);
			}

			return retVal;
		}

		/// <summary>
		/// Returns analysis counts for a database, filtered by the object kind in filterType.
		/// Unlike the other analysis calls here, it does not call CheckAnalysesSupported first.
		/// </summary>
		internal dcCount[] GetAnalysesCounts(AFDatabase database, AFIdentity filterType)
		{
			if (AFETWTrace.IsServerEnabled)
			{
				AFETWTrace.Write(NonTranslatable.ETW_GETANALYSESCOUNT, database.ID, filterType);
			}

			dcCount[] retVal = null;
			Call(nameof(GetAnalysesCounts), firstAttempt => {
				// The AFIdentity is mapped to its top-object code and narrowed to a byte before
				// sending.
				retVal = ServerProxy.GetAnalysesCounts (out dcServerError err, 210000090, database.ID, (byte)AFSerialize.AFIdentityToDCTopObjects(filterType));
				PISystem.CheckServerError (err, firstAttempt);
			});

			if (AFETWTrace.IsServerEnabled)
			{
				AFETWTrace.WriteObjectCollection(retVal, NonTranslatable.ETW_GETANALYSESCOUNT_RETURN);
			}

			return retVal;
		}

		/// <summary>
		/// Looks up one object's status through GetStatuses. A null or empty result yields
		/// AFStatus.None. A missing object on the older-server path comes back as 255 and is cast
		/// as is.
		/// </summary>
		internal AFStatus GetStatus (AFObject owner)
		{
			var statuses = GetStatuses (owner.Identity, new Guid[]{ owner.ID });
			return (statuses != null) && (statuses.Length > 0) ? (AFStatus)statuses[0] : AFStatus.None;
		}

		/// <summary>
		/// Returns one status byte per ID, in objIDs order. Null or empty input returns null before
		/// any trace or call. Servers at 2600000 or above answer directly. Older servers are
		/// handled by reading the headers of analyses, notifications or notification rules and
		/// taking each header's Status.
		/// </summary>
		internal byte[] GetStatuses (AFIdentity identity, Guid[] objIDs)
		{
			if ((objIDs == null) || (objIDs.Length <= 0))
			{
				return null;
			}

			if (AFETWTrace.IsServerEnabled)
			{
				AFETWTrace.WriteGuidArray(objIDs, NonTranslatable.ETW_GETSTATUSES, identity);
			}

			byte[] retVal = null;
			if (ServerCompatibilityNumber >= 2600000)
			{
				Call(nameof(GetStatuses), firstAttempt => {
					retVal = ServerProxy.GetStatuses (out dcServerError err, 210000090, (byte)AFSerialize.AFIdentityToDCTopObjects(identity), objIDs);
					PISystem.CheckServerError (err, firstAttempt);
				});
			}
			else
			{
				// Keying by ID lets the output follow objIDs order whatever order the headers
				// arrive in; if a header ID repeats, the last one wins.
				var statusMap = new Dictionary<Guid, byte>(objIDs.Length);
				// Any identity other than these three leaves the map empty, so every entry becomes
				// 255.
				switch (identity)
				{
					case AFIdentity.Analysis:
						var analysisHeaders = GetAnalysisHeaders (objIDs);
						if (analysisHeaders != null)
						{
							foreach (var header in analysisHeaders)
							{
								statusMap[header.ID] = header.Status;
							}
						}
						break;
					case AFIdentity.Notification:
						var notificationHeaders = GetNotificationHeaders (objIDs);
						if (notificationHeaders != null)
						{
							foreach (var header in notificationHeaders)
							{
								statusMap[header.ID] = header.Status;
							}
						}
						break;
					case AFIdentity.NotificationRule:
						var notificationRuleHeaders = GetNotificationRuleHeaders (objIDs);
						if (notificationRuleHeaders != null)
						{
							foreach (var header in notificationRuleHeaders)
							{
								statusMap[header.ID] = header.Status;
							}
						}
						break;
				}

				var statuses = new List<byte>(objIDs.Length);
				// Example: objIDs [A, B] with a header only for A whose status is 2 gives [2,
				// 255].
				for (int i=0; i<objIDs.Length; i++)
				{
					if (!statusMap.TryGetValue(objIDs[i], out var status))
					{
						status = 255;
					}

					statuses.Add(status);
				}

				retVal = statuses.ToArray();
			}

			if (AFETWTrace.IsServerEnabled)
			{
				AFETWTrace.WriteArray<byte>(retVal, NonTranslatable.ETW_GETSTATUSES_RETURN);
			}

			return retVal;
		}

		internal void SetStatus (AFObject owner, AFStatus newStatus, string errorMessage)
		{
			var identity = new dcObjectIdentity(owner);
			SetStatuses (new dcObjectIdentity[] { identity }, newStatus, errorMessage);
		}

		/// <summary>
		/// Sets one status and error message on every identity in one server call; null or empty
		/// input returns without tracing or calling.
		/// </summary>
		internal void SetStatuses (dcObjectIdentity[] objIdentity, AFStatus newStatus, string errorMessage)
		{
			if ((objIdentity == null) || (objIdentity.Length <= 0))
			{
				return;
			}

			if (AFETWTrace.IsServerEnabled)
			{
				AFETWTrace.WriteObjectArray(objIdentity, NonTranslatable.ETW_SETSTATUSES, newStatus, errorMessage);
			}

			dcServerError err = null;
			Call (nameof(SetStatuses), firstAttempt => {
				err = ServerProxy.SetStatuses (210000090, objIdentity, (byte)newStatus, errorMessage);
				PISystem.CheckServerError (err, firstAttempt);
			});

			if (AFETWTrace.IsServerEnabled)
			{
				AFETWTrace.Write(NonTranslatable.ETW_SETSTATUSES_RETURN);
			}
		}

		/// <summary>
		/// Changes the status of objects under filter from oldStatus to newStatus and returns the
		/// server's modify date. When the filter's ID is NoneID, the identity is given the
		/// database's ID instead.
		/// </summary>
		internal void SetStatusOn (AFDatabase database, AFObject filter, AFStatus newStatus, AFStatus oldStatus, out DateTime modifyDate)
		{
			var objIdentity = new dcObjectIdentity (filter);
			if (objIdentity.ID == dcServerCommon.NoneID)
			{
				objIdentity.DatabaseID = database.ID;
			}

			if (AFETWTrace.IsServerEnabled)
			{
				AFETWTrace.Write(NonTranslatable.ETW_SETSTATUSON, newStatus, oldStatus, AFETWTrace.Format(objIdentity));
			}

			dcServerError err = null;
			Call (nameof(SetStatusOn), firstAttempt => {
				// The server takes the old status before the new one, the reverse of this method's
				// parameter order.
				err = ServerProxy.SetStatusOn (210000090, objIdentity, (byte)oldStatus, (byte)newStatus);
				PISystem.CheckServerError (err, firstAttempt);
			});

			// Read after Call so the date comes from the final server error object.
			modifyDate = SetModifyDate (err);

			if (AFETWTrace.IsServerEnabled)
			{
				AFETWTrace.Write(NonTranslatable.ETW_SETSTATUSON_RETURN);
			}
		}

		/// <summary>
		/// Same identity handling as SetStatusOn, but for notification rules and without returning
		/// a modify date.
		/// </summary>
		internal void SetStatusOnNotificationRules (AFDatabase database, AFObject filter, AFStatus newStatus, AFStatus oldStatus)
		{
			var objIdentity = new dcObjectIdentity (filter);
			if (objIdentity.ID == dcServerCommon.NoneID)
			{
				objIdentity.DatabaseID = database.ID;
			}

			if (AFETWTrace.IsServerEnabled)
			{
				AFETWTrace.Write(NonTranslatable.ETW_SETSTATUSONNOTIFICATIONRULES, newStatus, oldStatus, AFETWTrace.Format(objIdentity));
			}

			dcServerError err = null;
			Call (nameof(SetStatusOnNotificationRules), firstAttempt => {
				err = ServerProxy.SetStatusOnNotificationRules (210000090, objIdentity, (byte)oldStatus, (byte)newStatus);
				PISystem.CheckServerError (err, firstAttempt);
			});

			if (AFETWTrace.IsServerEnabled)
			{
				AFETWTrace.Write(NonTranslatable.ETW_SETSTATUSONNOTIFICATIONRULES_RETURN);
			}
		}

		/// <summary>
		/// Loads one analysis template by ID or name, optionally checking it out under this
		/// machine's name. alreadyCheckedOut is taken from the server error. Returns null unless
		/// the result has a header with a non-empty ID.
		/// </summary>
		internal dcAnalysisTemplate GetAnalysisTemplate(Guid id, string name, bool checkOut, out bool alreadyCheckedOut)
		{
			var objIdentity   = new dcObjectIdentity(dcTopObjects.AnalysisTemplate, id, name);
			var machineName   = Environment.MachineName;
			if (AFETWTrace.IsServerEnabled)
			{
				AFETWTrace.Write(NonTranslatable.ETW_GETANALYSISTEMPLATE, checkOut, AFETWTrace.Format(objIdentity));
			}

			dcServerError err = null;
			dcAnalysisTemplate retVal = null;
			Call(nameof(GetAnalysisTemplate), firstAttempt => {
				retVal = ServerProxy.GetAnalysisTemplate (out err, 210000090, objIdentity, checkOut, machineName);
				PISystem.CheckServerError (err, firstAttempt);
			});

			if (AFETWTrace.IsServerEnabled)
			{
				AFETWTrace.WriteObject(retVal, NonTranslatable.ETW_GETANALYSISTEMPLATE_RETURN);
			}

			// Set before the null check, so callers get the check-out state even when no template
			// is returned.
			alreadyCheckedOut = PISystem.CheckAlreadyCheckedOut(err);

			if ((retVal != null) && (retVal.Header != null) && (retVal.Header.ID != Guid.Empty))
			{
				return retVal;
			}

			return null;
		}

		/// <summary>
		/// Builds an AnalysisTemplate identity for each ID and returns their headers; ids is
		/// dereferenced, so null throws after the trace step, and an empty array is still sent.
		/// </summary>
		internal dcAnalysisTemplateHeader[] GetAnalysisTemplateHeaders(Guid[] ids)
		{
			if (AFETWTrace.IsServerEnabled)
			{
				AFETWTrace.WriteGuidArray(ids, NonTranslatable.ETW_GETANALYSISTEMPLATEHEADERS);
			}

			var objIdentity = new dcObjectIdentity[ids.Length];
			for (int i=0; i < ids.Length; i++)
			{
				objIdentity[i] = new dcObjectIdentity(dcTopObjects.AnalysisTemplate, ids[i]);
			}

			dcAnalysisTemplateHeader[] retVal = null;
			Call(nameof(GetAnalysisTemplateHeaders), firstAttempt => {
				retVal = ServerProxy.GetAnalysisTemplateHeaders (out dcServerError err, 210000090, objIdentity);
				PISystem.CheckServerError (err, firstAttempt);
			});

			if (AFETWTrace.IsServerEnabled)
			{
				AFETWTrace.WriteObjectArray(retVal, NonTranslatable.ETW_GETANALYSISTEMPLATEHEADERS_RETURN);
			}

			return retVal;
		}

		/// <summary>
		/// Like GetAnalysisTemplateHeaders but returns full templates, optionally checked out under
		/// this machine's name.
		/// </summary>
		internal dcAnalysisTemplate[] GetAnalysisTemplates(Guid[] ids, bool checkOut)
		{
			var machineName = Environment.MachineName;
			if (AFETWTrace.IsServerEnabled)
			{
				AFETWTrace.WriteGuidArray(ids, NonTranslatable.ETW_GETANALYSISTEMPLATES, checkOut);
			}

			var objIdentity = new dcObjectIdentity[ids.Length];
			for (int i=0; i < ids.Length; i++)
			{
				objIdentity[i] = new dcObjectIdentity(dcTopObjects.AnalysisTemplate, ids[i]);
			}

			dcAnalysisTemplate[] retVal = null;
			Call(nameof(GetAnalysisTemplates), firstAttempt => {
				retVal = ServerProxy.GetAnalysisTemplates (out dcServerError err, 210000090, objIdentity, checkOut, machineName);
				PISystem.CheckServerError (err, firstAttempt);
			});

			if (AFETWTrace.IsServerEnabled)
			{
				AFETWTrace.WriteObjectArray(retVal, true, NonTranslatable.ETW_GETANALYSISTEMPLATES_RETURN);
			}

			return retVal;
		}

		/// <summary>
		/// Saves changed and deleted templates under this machine's name and returns the rights
		/// array from the server; security ids and modify date are read from the server error
		/// afterward.
		/// </summary>
		internal int[] ApplyChangesAnalysisTemplate(dcAnalysisTemplate[] changes, dcObjectIdentity[] deletedIdentities, out long[] securityIds, out DateTime modifyDate)
		{
			if (AFETWTrace.IsServerEnabled)
			{
				AFETWTrace.WriteObjectArrays(changes, deletedIdentities, NonTranslatable.ETW_APPLYCHANGES_ANALYSISTEMPLATE);
			}

			dcServerError err = null;
			var machineName = Environment.MachineName;
			int[] dcRights = null;
			Call(nameof(ApplyChangesAnalysisTemplate), firstAttempt => {
				dcRights = ServerProxy.ApplyChangesAnalysisTemplate (out err, 210000090, changes, deletedIdentities, machineName);
				PISystem.CheckServerError (err, firstAttempt);
			});

			securityIds = SetSecurityIds(err);
			modifyDate = SetModifyDate(err);

			if (AFETWTrace.IsServerEnabled)
			{
				AFETWTrace.WriteSecurityRightsArray(dcRights, securityIds, NonTranslatable.ETW_APPLYCHANGES_ANALYSISTEMPLATE_RETURN);
			}

			return dcRights;
		}

		/// <summary>
		/// Checks in template changes and deletions. elementsWithAutoCreatedAnalyses is sent only
		/// to servers at 2600000 or above; the older call takes no such argument.
		/// </summary>
		internal int[] CheckInAnalysisTemplate(dcAnalysisTemplate[] changes, dcObjectIdentity[] deletedIdentities, Guid[]? elementsWithAutoCreatedAnalyses, out long[] securityIds, out DateTime modifyDate)
		{
			if (AFETWTrace.IsServerEnabled)
			{
				// The element list is added as an indented section only when present; Flush writes
				// the buffered trace.
				var buffer = new AFETWTraceBuffer();
				AFETWTrace.AddObjectArrays(buffer, changes, deletedIdentities, NonTranslatable.ETW_CHECKIN_ANALYSISTEMPLATE);
				if (elementsWithAutoCreatedAnalyses != null)
				{
					buffer.Indent();
					AFETWTrace.AddGuidArray(buffer, elementsWithAutoCreatedAnalyses, "ElementsWithAutoCreatedAnalyses");
					buffer.Unindent();
				}
				buffer.Flush();
			}


			dcServerError err = null;
			var machineName = Environment.MachineName;
			int[] dcRights = null;
			if (ServerCompatibilityNumber >= 2600000)
			{
				Call(nameof(CheckInAnalysisTemplate), firstAttempt => {
					dcRights = ServerProxy.CheckInAnalysisTemplate2(out err, 210000090, changes, deletedIdentities, elementsWithAutoCreatedAnalyses, machineName);
					PISystem.CheckServerError (err, firstAttempt);
				});
			}
			else
			{
				Call(nameof(CheckInAnalysisTemplate), firstAttempt => {
					dcRights = ServerProxy.CheckInAnalysisTemplate (out err, 210000090, changes, deletedIdentities, machineName);
					PISystem.CheckServerError (err, firstAttempt);
				});
			}

			securityIds = SetSecurityIds(err);
			modifyDate = SetModifyDate(err);

			if (AFETWTrace.IsServerEnabled)
			{
				AFETWTrace.WriteSecurityRightsArray(dcRights, securityIds, NonTranslatable.ETW_CHECKIN_ANALYSISTEMPLATE_RETURN);
			}

			return dcRights;
		}

		/// <summary>
		/// Deletes templates by ID through the newer check-in operation, passing null for changes
		/// and for the element list. The server call is made only at compatibility 2600000 or
		/// above, and securityIds is filled from whatever error object results.
		/// </summary>
		internal void DeleteAnalysisTemplates(Guid[] deletedIdentities, out long[] securityIds)
		{
			var objIdentity = new dcObjectIdentity[deletedIdentities.Length];
			for (int i=0; i < deletedIdentities.Length; i++)
			{
				objIdentity[i] = new dcObjectIdentity(dcTopObjects.AnalysisTemplate, deletedIdentities[i]);
			}

			if (AFETWTrace.IsServerEnabled)
			{
				var buffer = new AFETWTraceBuffer();
				AFETWTrace.AddObjectArrays(buffer, null, objIdentity, NonTranslatable.ETW_CHECKIN_ANALYSISTEMPLATE);
				buffer.Flush();
			}


			dcServerError err = null;
			var machineName = Environment.MachineName;
			int[] dcRights = null;
			if (ServerCompatibilityNumber >= 2600000)
			{
				Call(nameof(CheckInAnalysisTemplate), firstAttempt => {
					dcRights = ServerProxy.CheckInAnalysisTemplate2(out err, 210000090, null, objIdentity, null, machineName);
					PISystem.CheckServerError (err, firstAttempt);
				});
			}

			securityIds = SetSecurityIds(err);

			if (AFETWTrace.IsServerEnabled)
			{
				AFETWTrace.WriteSecurityRightsArray(dcRights, securityIds, NonTranslatable.ETW_CHECKIN_ANALYSISTEMPLATE_RETURN);
			}
		}

		/// <summary>
		/// Lists template headers under parent changed since sinceDate, with sort and count limits,
		/// also reporting whether this is a full update and the server's last update time.
		/// </summary>
		internal dcAnalysisTemplateHeader[] GetAnalysisTemplateList(AFObject? parent, DateTime sinceDate, AFSortField sortField, AFSortOrder sortOrder, int maxCount, out bool fullUpdate, out DateTime lastUpdateTime)
		{
			var parentIdentity = new dcObjectIdentity(parent);
			var queryOptions = new dcQueryOptions(sortField, sortOrder, maxCount);
			if (AFETWTrace.IsServerEnabled)
			{
				AFETWTrace.Write(NonTranslatable.ETW_GETANALYSISTEMPLATELIST, sinceDate, queryOptions, AFETWTrace.Format(parentIdentity));
			}

			dcAnalysisTemplateHeader[] retVal = null;
			// Locals carry the server's out values, because C# lambdas cannot assign out
			// parameters; they are copied to the real outs after Call.
			bool retFullUpdate = false;
			DateTime retLastUpdateTime = DateTime.MinValue;
			Call(nameof(GetAnalysisTemplateList), firstAttempt => {
				retVal = ServerProxy.GetAnalysisTemplateList(out retFullUpdate, out retLastUpdateTime, out dcServerError err, 210000090, parentIdentity, sinceDate, queryOptions);
				PISystem.CheckServerError (err, firstAttempt);
			});

			fullUpdate = retFullUpdate;
			lastUpdateTime = retLastUpdateTime;

			if (AFETWTrace.IsServerEnabled)
			{
				AFETWTrace.WriteObjectArray(retVal, NonTranslatable.ETW_GETANALYSISTEMPLATELIST_RETURN, fullUpdate, lastUpdateTime);
			}

			return retVal;
		}

		/// <summary>
		/// Searches a database's templates by query text in the given search field, sorted and
		/// capped by maxCount.
		/// </summary>
		internal dcAnalysisTemplateHeader[] FindAnalysisTemplates(AFDatabase database, string query, AFSearchField field, AFSortField sortField, AFSortOrder sortOrder, int maxCount)
		{

			// The cast selects the AFObject constructor of dcObjectIdentity for the database.
			var rootIdentity = new dcObjectIdentity((AFObject)database);
			var queryOptions = new dcQueryOptions(sortField, sortOrder, maxCount);
			if (AFETWTrace.IsServerEnabled)
			{
				AFETWTrace.Write(NonTranslatable.ETW_FINDANALYSISTEMPLATES, query, field, queryOptions, AFETWTrace.Format(rootIdentity));
			}

			dcAnalysisTemplateHeader[] retVal = null;
			Call(nameof(FindAnalysisTemplates), firstAttempt => {
				retVal = ServerProxy.FindAnalysisTemplates (out dcServerError err, 210000090, rootIdentity, query, (int)field, queryOptions);
				PISystem.CheckServerError (err, firstAttempt);
			});

			if (AFETWTrace.IsServerEnabled)
			{
				AFETWTrace.WriteObjectArray(retVal, NonTranslatable.ETW_FINDANALYSISTEMPLATES_RETURN);
			}

			return retVal;
		}

		/// <summary>
		/// Saves annotations and returns the server's modify date. Null or empty input returns
		/// AFTime.MinValue without converting, tracing or calling the server.
		/// </summary>
		internal AFTime SaveAnnotations(AFAnnotation[] annotations)
		{
			AFTime modifyDate = AFTime.MinValue;
			if (annotations == null || annotations.Length <= 0)
			{
				return modifyDate;
			}
			dcAnnotation[] objAnnotations = AFAnnotation.ConvertToDataContracts(annotations, false);

			if (AFETWTrace.IsServerEnabled)
			{
				AFETWTrace.WriteObjectArray(objAnnotations, NonTranslatable.ETW_SAVEANNOTATIONS);
			}

			dcServerError err = null;
			Call(nameof(SaveAnnotations), firstAttempt => {
				// The server's return value is cast to AFTime and becomes the method's result.
				modifyDate = (AFTime)ServerProxy.SaveAnnotations (out err, 210000090, objAnnotations);
				PISystem.CheckServerError (err, firstAttempt);
			});

			if (AFETWTrace.IsServerEnabled)
			{
				AFETWTrace.Write(NonTranslatable.ETW_SAVEANNOTATIONS_RETURN, modifyDate);
			}

			return modifyDate;
		}
	}
}
