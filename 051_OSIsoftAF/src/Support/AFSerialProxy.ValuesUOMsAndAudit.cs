/*
 * Wraps server calls for attribute values, unit-of-measure databases, the display UOM group, the
 * audit trail and session lists. Most methods follow the same sequence: write an ETW trace of the
 * inputs when server tracing is on, run the server request inside Call through a lambda that
 * passes its firstAttempt flag and the returned error to PISystem.CheckServerError, then trace the
 * result. Results and errors are written from inside the lambda into locals declared outside it,
 * so they can be read once Call returns. ServerCompatibilityNumber chooses the path: batched or
 * per-item value reads and writes, GetAuditTrail2 or GetAuditTrail, and whether GetSessions can
 * run at all.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Diagnostics;
using OSIsoft.AF.Properties;
using OSIsoft.AF.Time;

namespace OSIsoft.AF.Support
{
    // This module contains support for serialized proxies
    internal partial class AFSerialProxy : AFProxy, IDisposable
    {
        #region SerialProxy specific internals

        /// <summary>
        /// A one-element backslash array, in the form String.Split takes as its separator argument.
        /// </summary>
        private static char[] UserIdentityNameSeparator = new char[] { '\\' };

        /// <summary>
        /// Has the same shape as the lambdas given to Call in this file: one bool that tells the
        /// body whether this is the first attempt.
        /// </summary>
        private delegate void ProxyDelegate(bool firstAttempt);

        #endregion

        #region "Query optimization" support

        /// <summary>
        /// Reads the queued attribute values in one request when the server is new enough,
        /// otherwise one object at a time through GetValueOldServer.
        /// </summary>
        internal Service.dcValue[] GetValues(AFValue.AFQueuedGetValues queuedValues)
        {
            // An empty queue returns null rather than an empty array, and no trace or server call
            // happens.
            if (queuedValues.Count == 0)
            {
                return null;
            }

            if (AFETWTrace.IsServerEnabled)
            {
                var buffer = new AFETWTraceBuffer();
                buffer.AppendLine(NonTranslatable.ETW_GETVALUES, queuedValues.Count);
                buffer.Indent();
                // One trace line per queued item, with its index, the formatted identity and the
                // attribute ID at that same index.
                for (int index = 0; index < queuedValues.Count; ++index)
                {
                    buffer.AppendFormat(NonTranslatable.ETW_GETVALUES_ITEM,
                        index,
                        AFETWTrace.Format(queuedValues.Identities[index]),
                        queuedValues.AttributeIDs[index]);
                    buffer.NewLine();
                }

                buffer.Unindent();
                buffer.Flush();
            }

            Service.dcValue[] retVal = null;

            // Identities and AttributeIDs are parallel lists; index i of one pairs with index i of
            // the other, so both are copied to arrays in the same order.
            Service.dcObjectIdentity[] objectIDs = queuedValues.Identities.ToArray();
            Guid[] attributeIDs = queuedValues.AttributeIDs.ToArray();

            if (ServerCompatibilityNumber >= 2600000)
            {
                // The lambda assigns retVal, which the trace below and the return statement read
                // after Call completes.
                Call("GetValues", (firstAttempt) =>
                {
                    Service.dcServerError err;
                    retVal = ServerProxy.GetValues(out err, 210000090, objectIDs, attributeIDs);
                    PISystem.CheckServerError(err, firstAttempt);
                });
            }
            else
            {
                // Older version of the server do not have GetValues
                var retVals = new List<Service.dcValue>(queuedValues.Count);
                // Items with no value found are skipped, so the result can be shorter than the
                // queue. A value's position then need not match its request index; each value
                // carries its own VersionID and AttributeID instead.
                for (int index = 0; index < queuedValues.Count; ++index)
                {
                    Service.dcValue currentValue = GetValueOldServer(objectIDs[index], attributeIDs[index]);
                    if (currentValue != null)
                    {
                        retVals.Add(currentValue);
                    }
                }
                retVal = retVals.ToArray();
            }

            if (AFETWTrace.IsServerEnabled)
            {
                AFETWTrace.WriteObjectArray(retVal, NonTranslatable.ETW_GETVALUES_RETURN);
            }

            return retVal;
        }

        /// <summary>
        /// Rebuilds a single dcValue by loading the whole owning object and looking up the
        /// attribute inside it. Returns null when the attribute ID is empty, the object is not
        /// found, or the object has no value for that attribute.
        /// </summary>
        private Service.dcValue GetValueOldServer(
            Service.dcObjectIdentity objIdentity,
            Guid attributeID
            )
        {
            // An empty attribute ID cannot match anything, so no object is loaded.
            if (attributeID == Guid.Empty)
            {
                return null;
            }

            Service.IdcBaseElement baseElem = null;
            DateTime modifyDate = DateTime.MinValue;

            // The type byte picks which loader runs and which header date serves as the value's
            // timestamp. Any type not listed below falls into the default branch and is loaded as
            // a model.
            switch ((Service.dcTopObjects)(objIdentity.Type))
            {
                case Service.dcTopObjects.Element:
                case Service.dcTopObjects.Model:
                default:
                    bool foundModel;
                    Service.dcObjectIdentity[] childIDs;
                    // The model is requested as of AFTime.MaxValue, and its EffectiveDate becomes
                    // the timestamp.
                    Service.dcModel model = GetModel(objIdentity.ID, objIdentity.VersionID, objIdentity.Name, AFTime.MaxValue, false, out foundModel, out childIDs);
                    modifyDate = (model != null) ? model.Header.EffectiveDate : DateTime.MinValue;
                    baseElem = model;
                    break;

                case Service.dcTopObjects.Case:
                    bool foundCase;
                    Service.dcCase theCase = GetCase(objIdentity.ID, objIdentity.Name, false, out foundCase);
                    // Cases, event frames and transfers all use their StartTime header field as
                    // the timestamp.
                    modifyDate = (theCase != null) ? theCase.Header.StartTime : DateTime.MinValue;
                    baseElem = theCase;
                    break;

                case Service.dcTopObjects.EventFrame:
                    bool foundEF;
                    Service.dcEventFrame ef = GetEventFrame(objIdentity.ID, objIdentity.Name, false, out foundEF);
                    modifyDate = (ef != null) ? ef.Header.StartTime : DateTime.MinValue;
                    baseElem = ef;
                    break;

                case Service.dcTopObjects.Notification:
                    bool foundNotification;
                    // Notifications set no date, so modifyDate stays at DateTime.MinValue and the
                    // timestamp later comes from the stored attribute value.
                    baseElem = GetNotification(objIdentity.ID, objIdentity.Name, false, out foundNotification);
                    break;

                case Service.dcTopObjects.Transfer:
                    bool foundTransfer;
                    Service.dcTransfer transfer = GetTransfer(objIdentity.ID, objIdentity.Name, false, out foundTransfer);
                    modifyDate = (transfer != null) ? transfer.Header.StartTime : DateTime.MinValue;
                    baseElem = transfer;
                    break;
            }

            Service.dcValue val = null;
            if (baseElem != null)
            {
                Service.dcAttributeValue baseVal = baseElem.FindAttributeValue(attributeID);
                if (baseVal != null)
                {
                    val = new Service.dcValue();
                    // Example: with VersionID empty and ID = X, the value's VersionID becomes X.
                    // With VersionID = V set, it becomes V.
                    val.VersionID = (objIdentity.VersionID != Guid.Empty) ? objIdentity.VersionID : objIdentity.ID;
                    val.AttributeID = attributeID;
                    val.Status = baseVal.Status;
                    // DateTime.MinValue serves as the "no date" marker. It stays in place when the
                    // object was not found or is a notification.
                    if (modifyDate != DateTime.MinValue)
                    {
                        // Use the modify date of the base element. We don't store the false time of values.
                        val.TimeStamp = modifyDate;
                    }
                    else
                    {
                        // If we don't have the modify date. Use the invalid time as the time stamp.
                        // The attribute uses it as a flag to set the time stamp to Time.Now.
                        val.TimeStamp = baseVal.TimeStamp;
                    }
                    val.UOMID = baseVal.UOMID;
                    val.ActualType = baseVal.ActualType;
                    val.Value = baseVal.Value;     // array (shallow copy)
                    val.ValueDouble = baseVal.ValueDouble;
                    val.ValueGuid = baseVal.ValueGuid;
                    val.ValueInt = baseVal.ValueInt;
                    val.ValueString = baseVal.ValueString;
                }
            }

            return val;
        }

        /// <summary>
        /// Converts the owning AF object into a wire identity, then uses the same path as the
        /// per-item fallback in SetValues.
        /// </summary>
        internal void SetValue(AFObject owner, bool deleteValue, Service.dcValue newValue)
        {
            Service.dcObjectIdentity objIdentity = new Service.dcObjectIdentity(owner);
            SetValue(objIdentity, deleteValue, newValue);
        }

        /// <summary>
        /// Writes or deletes one value. deleteValue is sent together with the value, so one request
        /// covers both cases.
        /// </summary>
        private void SetValue(Service.dcObjectIdentity objIdentity, bool deleteValue, Service.dcValue newValue)
        {
            if (AFETWTrace.IsServerEnabled)
            {
                AFETWTrace.WriteObject(newValue, false, true, false, NonTranslatable.ETW_SETVALUE,
                    AFETWTrace.Format(objIdentity), deleteValue);
            }


            // No result is returned. A server error is reported only through CheckServerError
            // inside the lambda.
            Call("SetValue", (firstAttempt) =>
            {
                Service.dcServerError err;
                err = ServerProxy.SetValue(210000090, objIdentity, newValue, deleteValue);
                PISystem.CheckServerError(err, firstAttempt);
            });
        }

        /// <summary>
        /// Writes queued values and deletions. It sends one batch on newer servers. On older
        /// servers, event-frame items go one at a time and the rest go in a single batch.
        /// </summary>
        internal void SetValues(AFValue.AFQueuedSetValues queuedValues)
        {
            // An empty queue sends nothing and writes no trace.
            if (queuedValues.Count == 0)
            {
                return;
            }

            if (AFETWTrace.IsServerEnabled)
            {
                var buffer = new AFETWTraceBuffer();
                buffer.AppendLine(NonTranslatable.ETW_SETVALUES, queuedValues.Count);
                buffer.Indent();
                for (int index = 0; index < queuedValues.Count; ++index)
                {
                    Service.dcValue value = queuedValues.Values[index];
                    buffer.AppendFormat(NonTranslatable.ETW_SETVALUES_ITEM,
                        index,
                        AFETWTrace.Format(queuedValues.Identities[index]),
                        value.VersionID,
                        value.AttributeID,
                        (Service.dcActualType)value.ActualType);
                    // A deleted item is traced only by the deletion marker; its value fields are
                    // not listed.
                    if (queuedValues.IsDeletedValues[index])
                    {
                        buffer.Append(NonTranslatable.ETW_SETVALUES_DELETEDVALUE);
                    }
                    else
                    {
                        // Only fields that differ from their defaults are traced. A double or int
                        // of exactly 0 is left out, and for a byte array only its length is
                        // written, not its contents.
                        if (value.ValueDouble != 0)
                        {
                            buffer.AppendFormat(NonTranslatable.ETW_SETVALUES_DOUBLE, value.ValueDouble);
                        }
                        if (value.ValueInt != 0)
                        {
                            buffer.AppendFormat(NonTranslatable.ETW_SETVALUES_INT, value.ValueInt);
                        }
                        if (value.ValueGuid != Guid.Empty)
                        {
                            buffer.AppendFormat(NonTranslatable.ETW_SETVALUES_GUID, value.ValueGuid);
                        }
                        if (!String.IsNullOrEmpty(value.ValueString))
                        {
                            buffer.AppendFormat(NonTranslatable.ETW_SETVALUES_STRING, value.ValueString);
                        }
                        if (value.Value != null && value.Value.Length > 0)
                        {
                            buffer.AppendFormat(NonTranslatable.ETW_SETVALUES_VALUE, value.Value.Length);
                        }
                    }
                    buffer.NewLine();
                }
                buffer.Unindent();
                buffer.Flush();
            }

            if (ServerCompatibilityNumber >= 2600000)
            {
                // The three parallel lists are copied to arrays here, so the lambda sends arrays
                // that are fixed before the call, aligned by index.
                Service.dcObjectIdentity[] objectIDs = queuedValues.Identities.ToArray();
                var values = queuedValues.Values.ToArray();
                var isDeletedValues = queuedValues.IsDeletedValues.ToArray();

                Call("SetValues", (firstAttempt) =>
                {
                    Service.dcServerError err;
                    err = ServerProxy.SetValues(210000090, objectIDs, values, isDeletedValues);
                    PISystem.CheckServerError(err, firstAttempt);
                });
            }
            else
            {
                var identities = new List<Service.dcObjectIdentity>(queuedValues.Count);
                var values = new List<Service.dcValue>(queuedValues.Count);
                var isDeletedValues = new List<bool>(queuedValues.Count);

                for (int index = 0; index < queuedValues.Count; ++index)
                {
                    Service.dcObjectIdentity objIdentity = queuedValues.Identities[index];
                    Service.dcValue value = queuedValues.Values[index];
                    bool isDeletedValue = queuedValues.IsDeletedValues[index];
                    // The per-item SetValue calls run during this loop, so every event-frame write
                    // reaches the server before the batch of other items. This holds no matter
                    // where those items sat in the queue.
                    if (objIdentity.Type == (byte)Service.dcTopObjects.EventFrame)
                    {
                        // The format of dcObjectIdentity for an EF are different for earlier versions of the server.
                        // Let SetValue do the pre-processing
                        SetValue(objIdentity, isDeletedValue, value);
                    }
                    else
                    {
                        identities.Add(objIdentity);
                        values.Add(value);
                        isDeletedValues.Add(isDeletedValue);
                    }
                }

                // If every queued item was an event frame, nothing is left to batch and no
                // SetValues request is sent.
                if (identities.Count > 0)
                {
                    Service.dcObjectIdentity[] objectIDs = identities.ToArray();
                    var streamValues = values.ToArray();
                    var streamIsDeletedValues = isDeletedValues.ToArray();

                    Call("SetValues", (firstAttempt) =>
                    {
                        Service.dcServerError err;
                        err = ServerProxy.SetValues(210000090, objectIDs, streamValues, streamIsDeletedValues);
                        PISystem.CheckServerError(err, firstAttempt);
                    });
                }
            }
        }

        #endregion

        /// <summary>
        /// Fetches a UOM database by ID and can check it out at the same time. The local machine
        /// name is sent with the request.
        /// </summary>
        internal Service.dcUOMDatabase GetUOMDatabase(Guid id, bool checkOut, out bool alreadyCheckedOut)
        {
            var objIdentity = new Service.dcObjectIdentity(Service.dcTopObjects.UOM, id);
            string machineName = System.Environment.MachineName;

            if (AFETWTrace.IsServerEnabled)
            {
                AFETWTrace.Write(NonTranslatable.ETW_GETUOMDATABASE, checkOut, AFETWTrace.Format(objIdentity));
            }

            // err is declared outside the lambda so the error from the last attempt can still be
            // inspected after Call returns.
            Service.dcServerError err = null;
            Service.dcUOMDatabase retVal = null;

            Call("GetUOMDatabase", (firstAttempt) =>
            {
                retVal = ServerProxy.GetUOMDatabase(
                    out err,
                    210000090,
                    objIdentity, checkOut,
                    machineName);
                PISystem.CheckServerError(err, firstAttempt);
            });

            if (AFETWTrace.IsServerEnabled)
            {
                AFETWTrace.WriteObject(retVal, NonTranslatable.ETW_GETUOMDATABASE_RETURN);
            }

            // Whether someone else already holds the checkout is read from the server error, not
            // from retVal.
            alreadyCheckedOut = PISystem.CheckAlreadyCheckedOut(err);

            return retVal;
        }
        /// <summary>
        /// Sends UOM database changes and returns the caller's security rights. The modify time is
        /// taken from the server's error object.
        /// </summary>
        internal Service.dcSecurityRights ApplyChangesUOMDatabase(Service.dcUOMDatabase changes, out DateTime modifyDate)
        {
            // Null changes return rights of None and a modify date of DateTime.MinValue, with no
            // trace and no server request.
            if (changes == null)
            {
                modifyDate = DateTime.MinValue;
                return Service.dcSecurityRights.None;
            }

            if (AFETWTrace.IsServerEnabled)
            {
                AFETWTrace.WriteObject(changes, NonTranslatable.ETW_APPLYCHANGES_UOMDATABASE);
            }

            string machineName = System.Environment.MachineName;

            Service.dcSecurityRights dcRights = Service.dcSecurityRights.None;
            Service.dcServerError err = null;
            Call("ApplyChangesUOMDatabase",
                (firstAttempt) =>
                {
                    // The server's return value is cast to dcSecurityRights. It keeps the initial
                    // None only if this assignment never runs.
                    dcRights = (Service.dcSecurityRights)
                        ServerProxy.ApplyChangesUOMDatabase(
                            out err,
                            210000090,
                            changes,
                            machineName);
                    PISystem.CheckServerError(err, firstAttempt);
                });

            
            // SetModifyDate reads the err captured from the last attempt, so it must run after
            // Call.
            modifyDate = SetModifyDate(err);

            if (AFETWTrace.IsServerEnabled)
            {
                AFETWTrace.Write(NonTranslatable.ETW_APPLYCHANGES_UOMDATABASE_RETURN, dcRights);
            }

            return dcRights;
        }

        /// <summary>
        /// Checks UOM database changes back in. It matches ApplyChangesUOMDatabase except that it
        /// has no null guard: changes is traced and sent as given.
        /// </summary>
        internal Service.dcSecurityRights CheckInUOMDatabase(Service.dcUOMDatabase changes, out System.DateTime modifyDate)
        {
            if (AFETWTrace.IsServerEnabled)
            {
                AFETWTrace.WriteObject(changes, NonTranslatable.ETW_CHECKIN_UOMDATABASE);
            }

            string machineName = System.Environment.MachineName;

            Service.dcSecurityRights dcRights = Service.dcSecurityRights.None;
            Service.dcServerError err = null;
            Call("CheckInUOMDatabase",
                (firstAttempt) =>
                {
                    dcRights = (Service.dcSecurityRights)ServerProxy.CheckInUOMDatabase(
                        out err,
                        210000090,
                        changes,
                        machineName);
                    PISystem.CheckServerError(err, firstAttempt);
                });
            

            // As with apply, the modify date comes from the server error object after Call
            // completes.
            modifyDate = SetModifyDate(err);

            if (AFETWTrace.IsServerEnabled)
            {
                AFETWTrace.Write(NonTranslatable.ETW_CHECKIN_UOMDATABASE_RETURN, dcRights);
            }

            return dcRights;
        }

        /// <summary>
        /// Sets the display UOM group on the server. Nothing is returned, and err is only checked
        /// inside the lambda.
        /// </summary>
        internal void SetDisplayUOMGroup(Guid displayUOMGroupID)
        {
            if (AFETWTrace.IsServerEnabled)
            {
                AFETWTrace.Write(NonTranslatable.ETW_SETDISPLAYUOMGROUP, displayUOMGroupID);
            }

            Service.dcServerError err = null;
            Call("SetDisplayUOMGroup",
                (firstAttempt) =>
                {
                    err = ServerProxy.SetDisplayUOMGroup(210000090, displayUOMGroupID);
                    PISystem.CheckServerError(err, firstAttempt);
                });

            if (AFETWTrace.IsServerEnabled)
            {
                AFETWTrace.Write(NonTranslatable.ETW_SETDISPLAYUOMGROUP_RETURN);
            }
        }

        /// <summary>
        /// Searches UOMs. Sort field, sort order and maxCount are packed into a dcQueryOptions
        /// before the request, and the search field enum travels as its int value.
        /// </summary>
        internal Service.dcUOM[] FindUOMs(
            string query,
            AFSearchField field,
            AFSortField sortField,
            AFSortOrder sortOrder,
            int maxCount)
        {
            var queryOptions = new Service.dcQueryOptions(sortField, sortOrder, maxCount);

            if (AFETWTrace.IsServerEnabled)
            {
                AFETWTrace.Write(NonTranslatable.ETW_FINDUOMS, query, field, queryOptions);
            }

            Service.dcUOM[] retVal = null;
            Call("FindUOMs",
                (firstAttempt) =>
                {
                    Service.dcServerError err;
                    retVal = ServerProxy.FindUOMs(
                        out err,
                        210000090,
                        query,
                        (int)field,
                        queryOptions);
                    PISystem.CheckServerError(err, firstAttempt);
                });

            if (AFETWTrace.IsServerEnabled)
            {
                AFETWTrace.WriteObjectArray(retVal, NonTranslatable.ETW_FINDUOMS_RETURN);
            }

            return retVal;
        }

        /// <summary>
        /// Asks the server whether auditing is on. The answer is an int, which starts at 0 and is
        /// replaced by the server's reply inside the lambda.
        /// </summary>
        internal int IsAuditEnabled()
        {
            if (AFETWTrace.IsServerEnabled)
            {
                AFETWTrace.Write(NonTranslatable.ETW_ISAUDITTRAILENABLED);
            }

            Service.dcServerError err = null;
            int retVal = 0;

            Call("AuditTrailIsEnabled",
                (bool firstAttempt) =>
                {
                    retVal = ServerProxy.IsAuditEnabled(out err, 210000090);
                    PISystem.CheckServerError(err, firstAttempt);
                });

            if (AFETWTrace.IsServerEnabled)
            {
                AFETWTrace.WriteObject(retVal, NonTranslatable.ETW_ISAUDITTRAILENABLED_RETURN);
            }

            return retVal;
        }

        /// <summary>
        /// Reads one page of the audit trail for a time range. seqVal and getNext are passed
        /// through to the server as given, and isEnabled reports the server's audit state.
        /// </summary>
        internal Service.dcAuditTrail GetAuditTrail(DateTime startTime, DateTime endTime, byte[] seqVal, int maxCount, bool getNext, out int isEnabled)
        {
            if (AFETWTrace.IsServerEnabled)
            {
                AFETWTrace.Write(NonTranslatable.ETW_GETAUDITTRAIL, startTime, endTime, maxCount, getNext);
            }

            Service.dcServerError err = null;
            int retIsEnabled = 1;
            Service.dcAuditTrail retVal = null;

            // Only servers at or above this compatibility number take seqVal. Older servers get
            // GetAuditTrail, which receives no seqVal at all.
            if (ServerCompatibilityNumber >= 2900050)
            {
                Call("GetAuditTrail2",
                    (firstAttempt) =>
                    {
                        retVal = ServerProxy.GetAuditTrail2(out retIsEnabled, out err, 210000090,
                            startTime, endTime, seqVal, maxCount, getNext);
                        PISystem.CheckServerError(err, firstAttempt);
                    });
            }
            else
            {
                Call("GetAuditTrail",
                    (firstAttempt) =>
                    {
                        retVal = ServerProxy.GetAuditTrail(out retIsEnabled, out err, 210000090,
                            startTime, endTime, maxCount, getNext);
                        PISystem.CheckServerError(err, firstAttempt);
                    });
            }

            // The out value is copied from a local because an out parameter cannot be captured by
            // the lambda.
            isEnabled = retIsEnabled;

            if (AFETWTrace.IsServerEnabled)
            {
                AFETWTrace.WriteObject(retVal, NonTranslatable.ETW_GETAUDITTRAIL_RETURN);
            }

            return retVal;
        }

        /// <summary>
        /// Fetches detail records for one audit event, identified by child type, event time and
        /// object ID string. It is sent to the server without a compatibility check.
        /// </summary>
        internal Service.dcAuditTrailDetail[] GetAuditTrailDetail(string childType, DateTime eventTime, string objectId, out int isEnabled)
        {
            if (AFETWTrace.IsServerEnabled)
            {
                AFETWTrace.Write(NonTranslatable.ETW_GETAUDITTRAILDETAIL, childType, eventTime, objectId);
            }

            int retIsEnabled = 1;
            Service.dcServerError err = null;
            Service.dcAuditTrailDetail[] retVal = null;

            Call("GetAuditTrailDetail",
                (firstAttempt) =>
                {
                    retVal = ServerProxy.GetAuditTrailDetail(out retIsEnabled, out err, 210000090,
                        childType, eventTime, objectId);
                    PISystem.CheckServerError(err, firstAttempt);
                });

            // Same pattern as GetAuditTrail: the lambda fills a local, and the out parameter is
            // assigned from it after Call.
            isEnabled = retIsEnabled;

            if (AFETWTrace.IsServerEnabled)
            {
                AFETWTrace.WriteObjectArray(retVal, NonTranslatable.ETW_GETAUDITTRAILDETAIL_RETURN);
            }

            return retVal;
        }

        /// <summary>
        /// Reads audit entries for one object, and for its hierarchy when includeHierarchy is set.
        /// No compatibility check guards this call. The trace records the ID, time range, count and
        /// getNext, but not objectType, includeHierarchy or seqVal.
        /// </summary>
        internal Service.dcAuditTrail GetAuditTrailHierarchy(Guid objectId, byte objectType, bool includeHierarchy,
            DateTime startTime, DateTime endTime, byte[] seqVal, int maxCount, bool getNext, out int isEnabled)
        {
            if (AFETWTrace.IsServerEnabled)
            {
                AFETWTrace.Write(NonTranslatable.ETW_GETAUDITTRAILHIERARCHY, objectId, startTime, endTime, maxCount,
                    getNext);
            }

            Service.dcServerError err = null;
            int retIsEnabled = 1;
            Service.dcAuditTrail retVal = null;
            Call("GetAuditTrailHierarchy",
                (firstAttempt) =>
                {
                    retVal = ServerProxy.GetAuditTrailHierarchy(out retIsEnabled, out err, 210000090,
                        objectId, objectType, includeHierarchy, startTime, endTime, seqVal, maxCount, getNext);
                    PISystem.CheckServerError(err, firstAttempt);
                });

            isEnabled = retIsEnabled;

            if (AFETWTrace.IsServerEnabled)
            {
                AFETWTrace.WriteObject(retVal, NonTranslatable.ETW_GETAUDITTRAILHIERARCHY_RETURN);
            }

            return retVal;
        }
        /// <summary>
        /// Lists server sessions one page at a time. The nullable start and end times pass to the
        /// server unchanged, and paging uses startIndex and maxCount.
        /// </summary>
        internal Service.dcAFSessionInfo[] GetSessions(DateTime? startTime, DateTime? endTime, AFSessionSortField sortField, AFSortOrder sortOrder, int startIndex, int maxCount)
        {
            // Below this compatibility number the method throws before tracing anything or
            // contacting the server.
            if (ServerCompatibilityNumber < 210000000)
            {
                throw new NotSupportedException(AFSupport.FormatString(Properties.Resources.ERR_METHOD_NOT_SUPPORTED, "GetSessions"));
            }

            // Servers between the two thresholds only accept StartTime sorting. Example: at
            // 210000020, any requested sortField is replaced with StartTime, and the trace shows
            // the replaced value.
            if (ServerCompatibilityNumber < 210000050)
            {
                sortField = AFSessionSortField.StartTime;
            }

            if (AFETWTrace.IsServerEnabled)
            {
                AFETWTrace.Write(NonTranslatable.ETW_GETSESSIONS, startTime, endTime, sortField, sortOrder, startIndex, maxCount);
            }

            // Unlike FindUOMs, the options are set field by field so that StartIndex can be
            // included, and both enums are narrowed to bytes.
            var queryOptions = new Service.dcQueryOptions()
            {
                SortField = (byte)sortField,
                SortOrder = (byte)sortOrder,
                StartIndex = startIndex,
                NumRequested = maxCount
            };

            Service.dcServerError err = null;
            Service.dcAFSessionInfo[] retVal = null;

            Call("GetSessions",
                (firstAttempt) =>
                {
                    retVal = ServerProxy.GetSessions(out err, 210000090,
                        startTime, endTime, queryOptions);
                    PISystem.CheckServerError(err, firstAttempt);
                });

            if (AFETWTrace.IsServerEnabled)
            {
                AFETWTrace.WriteObjectArray(retVal, NonTranslatable.ETW_GETSESSIONS_RETURN);
            }

            return retVal;
        }
    }
}
