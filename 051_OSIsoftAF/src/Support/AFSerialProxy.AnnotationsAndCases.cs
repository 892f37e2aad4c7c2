/*
 * Wraps server calls for annotations, attribute searches over elements, event frames, transfers,
 * cases and notifications, data reference updates, and case reads and saves. Each method turns its
 * AF arguments into data-contract objects and writes an ETW trace of the request when server
 * tracing is on. It then runs the service operation through Call, using a lambda that stores the
 * result in a captured local and passes the returned server error, with the firstAttempt flag from
 * Call, to PISystem.CheckServerError. When ServerCompatibilityNumber is at least 2700000, the
 * attribute searches use the newer operations whose names end in 2; on older servers they reject
 * non-empty description filters. Some methods read extra outputs from the server error after the
 * call, such as total count, security ids, modify date or checkout state.
 */
using OSIsoft.AF.Analysis;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Data;
using OSIsoft.AF.Diagnostics;
using OSIsoft.AF.EventFrame;
using OSIsoft.AF.Modeling;
using OSIsoft.AF.Properties;
using OSIsoft.AF.Search;
using OSIsoft.AF.Service;
using OSIsoft.AF.Time;
using OSIsoft.AF.UnitsOfMeasure;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Security;

namespace OSIsoft.AF.Support
{
    internal partial class AFSerialProxy : AFProxy, IDisposable
    {
        /// <summary>
        /// Sends the given annotations to the server for deletion and returns the Guid array the
        /// server hands back. A null or empty input returns null at once, so no trace is written
        /// and no server call is made.
        /// </summary>
        internal Guid[] DeleteAnnotations(AFAnnotation[] annotations)
        {
            if (annotations == null || annotations.Length == 0)
            {
                return null;
            }
            Guid[] guidArray = null;
            // The data contracts are built once, outside the lambda, so the same array is traced
            // and then sent again if Call runs the lambda more than once.
            dcAnnotation[] dcAnnotationArray = AFAnnotation.ConvertToDataContracts(annotations, true);
            if (AFETWTrace.IsServerEnabled)
            {
                AFETWTrace.WriteObjectArray(dcAnnotationArray, NonTranslatable.ETW_DELETEANNOTATIONS, new object[0]);
            }
            // guidArray is captured by the lambda; it stays null unless the service call assigns
            // it, and the final trace and return read whatever value it holds after Call returns.
            this.Call("DeleteAnnotations", (bool firstAttempt) => {
                dcServerError dcServerError;
                guidArray = this.ServerProxy.DeleteAnnotations(out dcServerError, 210000090, dcAnnotationArray);
                this.PISystem.CheckServerError(dcServerError, firstAttempt);
            }
            );
            if (AFETWTrace.IsServerEnabled)
            {
                AFETWTrace.WriteGuidArray(guidArray, NonTranslatable.ETW_DELETEANNOTATIONS_RETURN, new object[0]);
            }
            return guidArray;
        }

        /// <summary>
        /// Wraps the single owner in a one-element array and uses the array overload, so the server
        /// call and tracing work the same way.
        /// </summary>
        internal dcAnnotation[] GetAnnotations(AFObject owner)
        {
            return this.GetAnnotations(new AFObject[] { owner });
        }

        /// <summary>
        /// Fetches annotations for several owners in one server call and returns the raw data
        /// contracts. It returns null, with no server call, when the owners array is null or empty.
        /// </summary>
        internal dcAnnotation[] GetAnnotations(AFObject[] owners)
        {
            if (owners == null || owners.Length == 0)
            {
                return null;
            }
            // Builds one identity per owner, in the same order as the owners array, so the request
            // lines up index for index with the caller's input.
            dcObjectIdentity[] dcObjectIdentityArray = new dcObjectIdentity[owners.Length];
            for (int i = 0; i < owners.Length; i++)
            {
                dcObjectIdentityArray[i] = new dcObjectIdentity(owners[i]);
            }
            if (AFETWTrace.IsServerEnabled)
            {
                AFETWTrace.WriteObjectArray(dcObjectIdentityArray, NonTranslatable.ETW_GETANNOTATIONS, new object[0]);
            }
            // dcServerError is declared outside the lambda so it stays in scope after Call,
            // although this method only uses it inside the lambda.
            dcServerError dcServerError = null;
            dcAnnotation[] dcAnnotationArray = null;
            this.Call("GetAnnotations", (bool firstAttempt) => {
                dcAnnotationArray = this.ServerProxy.GetAnnotations(out dcServerError, 210000090, dcObjectIdentityArray);
                this.PISystem.CheckServerError(dcServerError, firstAttempt);
            }
            );
            if (AFETWTrace.IsServerEnabled)
            {
                AFETWTrace.WriteObjectArray(dcAnnotationArray, NonTranslatable.ETW_GETANNOTATIONS_RETURN, new object[0]);
            }
            return dcAnnotationArray;
        }

        /// <summary>
        /// Searches attributes of elements under a root element or, when searchRoot is null, under
        /// the whole database, and returns their ids. The caller receives totalCount through the
        /// out parameter, read from the server error after the call.
        /// </summary>
        internal dcAttributeID[] FindElementAttributes(AFDatabase database, AFElement searchRoot, string nameFilter, string descFilter, Guid elemCategoryID, Guid elemTemplateID, AFElementType elemType, string attrNameFilter, string attrDescFilter, Guid attrCategoryID, TypeCode attrType, bool recursive, int startIndex, AFSortField sortField, AFSortOrder sortOrder, int maxCount, bool returnTotalCount, out int totalCount)
        {
            dcObjectIdentity dcObjectIdentity;
            AFTime uTCTime;
            // The search scope and the query time come from the same object. For example, a
            // non-null searchRoot supplies both its identity and its QueryDate, and the database
            // is not used for either.
            if (searchRoot != null)
            {
                dcObjectIdentity = new dcObjectIdentity(searchRoot);
                uTCTime = searchRoot.QueryDate;
            }
            else
            {
                dcObjectIdentity = new dcObjectIdentity(database);
                uTCTime = database.QueryDate;
            }
            // Paging, sort and total-count options travel to the server as one dcQueryOptions,
            // built before tracing so the trace shows exactly what is sent.
            dcQueryOptions dcQueryOption = new dcQueryOptions(startIndex, sortField, sortOrder, maxCount, returnTotalCount);
            if (AFETWTrace.IsServerEnabled)
            {
                AFETWTrace.Write(NonTranslatable.ETW_FINDELEMENTATTRIBUTES, new object[] { uTCTime, nameFilter, descFilter, elemCategoryID, elemTemplateID, elemType, attrNameFilter, attrDescFilter, attrCategoryID, attrType, recursive, dcQueryOption, AFETWTrace.Format(dcObjectIdentity) });
            }
            dcServerError dcServerError = null;
            dcAttributeID[] dcAttributeIDArray = null;
            // Newer servers take the description filters as extra trailing arguments to
            // FindElementAttributes2; the older operation has no such parameters.
            if (this.ServerCompatibilityNumber >= 2700000)
            {
                this.Call("FindElementAttributes", (bool firstAttempt) => {
                    dcAttributeIDArray = this.ServerProxy.FindElementAttributes2(out dcServerError, 210000090, dcObjectIdentity, recursive, (byte)2, (byte)elemType, uTCTime.UtcTime, nameFilter, elemCategoryID, elemTemplateID, dcQueryOption, attrNameFilter, attrCategoryID, attrType, descFilter, attrDescFilter);
                    this.PISystem.CheckServerError(dcServerError, firstAttempt);
                }
                );
            }
            else
            {
                // On older servers a non-empty description filter would otherwise be silently
                // dropped, so the method throws NotSupportedException before any server call;
                // empty patterns pass and the search runs without them.
                if (!AFSearch.IsEmptyStringPattern(descFilter) || !AFSearch.IsEmptyStringPattern(attrDescFilter))
                {
                    throw new NotSupportedException(AFSupport.FormatString(Resources.ERR_FILTER_BY_DESC_NOT_SUPPORTED, new object[] { this.PISystem.ServerVersion, this.PISystem }));
                }
                this.Call("FindElementAttributes", (bool firstAttempt) => {
                    dcAttributeIDArray = this.ServerProxy.FindElementAttributes(out dcServerError, 210000090, dcObjectIdentity, recursive, (byte)2, (byte)elemType, uTCTime.UtcTime, nameFilter, elemCategoryID, elemTemplateID, dcQueryOption, attrNameFilter, attrCategoryID, attrType);
                    this.PISystem.CheckServerError(dcServerError, firstAttempt);
                }
                );
            }
            // Both branches compute totalCount from the server error and the result array; the
            // traced branch also writes the return trace, and the untraced branch passes the
            // compatibility number 2200000 to SetTotalCount.
            if (AFETWTrace.IsServerEnabled)
            {
                totalCount = WriteSetTotalCount(dcServerError, dcAttributeIDArray, NonTranslatable.ETW_FINDELEMENTATTRIBUTES_RETURN, new object[0]);
            }
            else
            {
                totalCount = SetTotalCount(dcServerError, dcAttributeIDArray, 2200000);
            }
            return dcAttributeIDArray;
        }

        /// <summary>
        /// Searches attributes of event frames in a time window, scoped to a root event frame or,
        /// when searchRoot is null, to the database. CheckEventFramesSupported runs first, so an
        /// unsupported server fails before any argument conversion or tracing.
        /// </summary>
        internal dcAttributeID[] FindEventFrameAttributes(AFDatabase database, AFSearchMode searchMode, DateTime startTime, DateTime endTime, AFEventFrame searchRoot, string nameFilter, string descFilter, string referencedElementNameFilter, Guid elemCategoryID, Guid elemTemplateID, AFDurationQuery[] durationQuery, string attrNameFilter, string attrDescFilter, Guid attrCategoryID, TypeCode attrType, bool recursive, int startIndex, AFSortField sortField, AFSortOrder sortOrder, int maxCount)
        {
            dcObjectIdentity dcObjectIdentity;
            this.CheckEventFramesSupported();
            if (searchRoot != null)
            {
                dcObjectIdentity = new dcObjectIdentity(searchRoot);
            }
            else
            {
                dcObjectIdentity = new dcObjectIdentity(database);
            }
            // The duration queries are converted once and shared by the trace and by both service
            // branches, so the server receives the same converted array that was logged.
            dcDurationQuery[] dcDurationQueryArray = ConvertToDCDurationQuery(durationQuery);
            // Unlike FindElementAttributes, this search always asks the server not to return a
            // total count and has no totalCount output.
            dcQueryOptions dcQueryOption = new dcQueryOptions(startIndex, sortField, sortOrder, maxCount, false);
            if (AFETWTrace.IsServerEnabled)
            {
                // Uses a trace buffer so the search parameters, the caller's duration queries and
                // their converted form appear as one indented block, written only on Flush.
                AFETWTraceBuffer aFETWTraceBuffer = new AFETWTraceBuffer();
                aFETWTraceBuffer.AppendLine(NonTranslatable.ETW_FINDEVENTFRAMEATTRIBUTES, new object[] { searchMode, startTime, endTime, nameFilter, descFilter, referencedElementNameFilter, elemCategoryID, elemTemplateID, attrNameFilter, attrDescFilter, attrCategoryID, attrType, recursive, dcQueryOption, AFETWTrace.Format(dcObjectIdentity) });
                aFETWTraceBuffer.Indent();
                AFETWTrace.AddObjectCollection(aFETWTraceBuffer, durationQuery, NonTranslatable.ETW_DURATIONQUERY);
                AFETWTrace.AddObjectArray(aFETWTraceBuffer, dcDurationQueryArray, true, NonTranslatable.ETW_dcDURATIONQUERY);
                aFETWTraceBuffer.Flush();
            }
            dcServerError dcServerError = null;
            dcAttributeID[] dcAttributeIDArray = null;
            if (this.ServerCompatibilityNumber >= 2700000)
            {
                this.Call("FindEventFrameAttributes", (bool firstAttempt) => {
                    dcAttributeIDArray = this.ServerProxy.FindEventFrameAttributes2(out dcServerError, 210000090, dcObjectIdentity, recursive, (byte)searchMode, dcQueryOption, startTime, endTime, nameFilter, referencedElementNameFilter, elemCategoryID, elemTemplateID, dcDurationQueryArray, attrNameFilter, attrCategoryID, attrType, descFilter, attrDescFilter);
                    this.PISystem.CheckServerError(dcServerError, firstAttempt);
                }
                );
            }
            else
            {
                // Same guard as the other searches: description filters need the newer operation,
                // so older servers throw rather than ignore them.
                if (!AFSearch.IsEmptyStringPattern(descFilter) || !AFSearch.IsEmptyStringPattern(attrDescFilter))
                {
                    throw new NotSupportedException(AFSupport.FormatString(Resources.ERR_FILTER_BY_DESC_NOT_SUPPORTED, new object[] { this.PISystem.ServerVersion, this.PISystem }));
                }
                this.Call("FindEventFrameAttributes", (bool firstAttempt) => {
                    dcAttributeIDArray = this.ServerProxy.FindEventFrameAttributes(out dcServerError, 210000090, dcObjectIdentity, recursive, (byte)searchMode, dcQueryOption, startTime, endTime, nameFilter, referencedElementNameFilter, elemCategoryID, elemTemplateID, dcDurationQueryArray, attrNameFilter, attrCategoryID, attrType);
                    this.PISystem.CheckServerError(dcServerError, firstAttempt);
                }
                );
            }
            if (AFETWTrace.IsServerEnabled)
            {
                AFETWTrace.WriteObjectArray(dcAttributeIDArray, NonTranslatable.ETW_FINDEVENTFRAMEATTRIBUTES_RETURN, new object[0]);
            }
            return dcAttributeIDArray;
        }

        /// <summary>
        /// Searches attributes of transfers in a time window across the database, with optional
        /// source and destination filters; CheckTransfersSupported(true) runs before anything else.
        /// </summary>
        internal dcAttributeID[] FindTransferAttributes(AFDatabase database, AFSearchMode searchMode, DateTime startTime, DateTime endTime, string nameFilter, string descFilter, AFBaseElement source, AFBaseElement destination, Guid elemCategoryID, Guid elemTemplateID, string attrNameFilter, string attrDescFilter, Guid attrCategoryID, TypeCode attrType, AFSortField sortField, AFSortOrder sortOrder, int maxCount)
        {
            this.CheckTransfersSupported(true);
            dcObjectIdentity dcObjectIdentity = new dcObjectIdentity(database);
            // Source and destination identities stay null when the matching argument is null, and
            // null is what the service call receives in that case.
            dcObjectIdentity dcObjectIdentity1 = null;
            if (source != null)
            {
                dcObjectIdentity1 = new dcObjectIdentity(source);
            }
            dcObjectIdentity dcObjectIdentity2 = null;
            if (destination != null)
            {
                dcObjectIdentity2 = new dcObjectIdentity(destination);
            }
            // This overload of dcQueryOptions takes only sort field, sort order and max count, so
            // transfer searches pass no start index or total-count request.
            dcQueryOptions dcQueryOption = new dcQueryOptions(sortField, sortOrder, maxCount);
            if (AFETWTrace.IsServerEnabled)
            {
                AFETWTrace.Write(NonTranslatable.ETW_FINDTRANSFERATTRIBUTES, new object[] { searchMode, startTime, endTime, nameFilter, descFilter, dcObjectIdentity1, AFETWTrace.Format(dcObjectIdentity2), elemCategoryID, elemTemplateID, attrNameFilter, attrDescFilter, attrCategoryID, attrType, dcQueryOption, AFETWTrace.Format(dcObjectIdentity) });
            }
            dcAttributeID[] dcAttributeIDArray = null;
            // The two branches differ only in the operation name and the two trailing description
            // filter arguments.
            if (this.ServerCompatibilityNumber >= 2700000)
            {
                this.Call("FindTransferAttributes", (bool firstAttempt) => {
                    dcServerError dcServerError;
                    dcAttributeIDArray = this.ServerProxy.FindTransferAttributes2(out dcServerError, 210000090, dcObjectIdentity, (byte)searchMode, dcQueryOption, startTime, endTime, dcObjectIdentity1, dcObjectIdentity2, nameFilter, elemCategoryID, elemTemplateID, attrNameFilter, attrCategoryID, attrType, descFilter, attrDescFilter);
                    this.PISystem.CheckServerError(dcServerError, firstAttempt);
                }
                );
            }
            else
            {
                // Rejects description filters on older servers before the call, as the other
                // searches do.
                if (!AFSearch.IsEmptyStringPattern(descFilter) || !AFSearch.IsEmptyStringPattern(attrDescFilter))
                {
                    throw new NotSupportedException(AFSupport.FormatString(Resources.ERR_FILTER_BY_DESC_NOT_SUPPORTED, new object[] { this.PISystem.ServerVersion, this.PISystem }));
                }
                this.Call("FindTransferAttributes", (bool firstAttempt) => {
                    dcServerError dcServerError;
                    dcAttributeIDArray = this.ServerProxy.FindTransferAttributes(out dcServerError, 210000090, dcObjectIdentity, (byte)searchMode, dcQueryOption, startTime, endTime, dcObjectIdentity1, dcObjectIdentity2, nameFilter, elemCategoryID, elemTemplateID, attrNameFilter, attrCategoryID, attrType);
                    this.PISystem.CheckServerError(dcServerError, firstAttempt);
                }
                );
            }
            if (AFETWTrace.IsServerEnabled)
            {
                AFETWTrace.WriteObjectArray(dcAttributeIDArray, NonTranslatable.ETW_FINDTRANSFERATTRIBUTES_RETURN, new object[0]);
            }
            return dcAttributeIDArray;
        }

        /// <summary>
        /// Searches attributes of cases that belong to the given analysis, over a time window and
        /// with the usual name, category, template and type filters; the analysis alone sets the
        /// search scope.
        /// </summary>
        internal dcAttributeID[] FindCaseAttributes(AFAnalysis analysis, AFSearchMode searchMode, DateTime startTime, DateTime endTime, string nameFilter, string descFilter, Guid elemCategoryID, Guid elemTemplateID, string attrNameFilter, string attrDescFilter, Guid attrCategoryID, TypeCode attrType, AFSortField sortField, AFSortOrder sortOrder, int maxCount)
        {
            dcObjectIdentity dcObjectIdentity = new dcObjectIdentity(analysis);
            dcQueryOptions dcQueryOption = new dcQueryOptions(sortField, sortOrder, maxCount);
            if (AFETWTrace.IsServerEnabled)
            {
                AFETWTrace.Write(NonTranslatable.ETW_FINDCASEATTRIBUTES, new object[] { searchMode, startTime, endTime, nameFilter, descFilter, elemCategoryID, elemTemplateID, attrNameFilter, attrDescFilter, attrCategoryID, attrType, dcQueryOption, AFETWTrace.Format(dcObjectIdentity) });
            }
            dcAttributeID[] dcAttributeIDArray = null;
            // On newer servers the description filters go to FindCaseAttributes2; otherwise the
            // older operation is used once the filters are checked to be empty.
            if (this.ServerCompatibilityNumber >= 2700000)
            {
                this.Call("FindCaseAttributes", (bool firstAttempt) => {
                    dcServerError dcServerError;
                    dcAttributeIDArray = this.ServerProxy.FindCaseAttributes2(out dcServerError, 210000090, dcObjectIdentity, (byte)searchMode, nameFilter, dcQueryOption, startTime, endTime, elemCategoryID, elemTemplateID, attrNameFilter, attrCategoryID, attrType, descFilter, attrDescFilter);
                    this.PISystem.CheckServerError(dcServerError, firstAttempt);
                }
                );
            }
            else
            {
                // Throws NotSupportedException when an older server would have to ignore a
                // description or attribute description filter.
                if (!AFSearch.IsEmptyStringPattern(descFilter) || !AFSearch.IsEmptyStringPattern(attrDescFilter))
                {
                    throw new NotSupportedException(AFSupport.FormatString(Resources.ERR_FILTER_BY_DESC_NOT_SUPPORTED, new object[] { this.PISystem.ServerVersion, this.PISystem }));
                }
                this.Call("FindCaseAttributes", (bool firstAttempt) => {
                    dcServerError dcServerError;
                    dcAttributeIDArray = this.ServerProxy.FindCaseAttributes(out dcServerError, 210000090, dcObjectIdentity, (byte)searchMode, nameFilter, dcQueryOption, startTime, endTime, elemCategoryID, elemTemplateID, attrNameFilter, attrCategoryID, attrType);
                    this.PISystem.CheckServerError(dcServerError, firstAttempt);
                }
                );
            }
            if (AFETWTrace.IsServerEnabled)
            {
                AFETWTrace.WriteObjectArray(dcAttributeIDArray, NonTranslatable.ETW_FINDCASEATTRIBUTES_RETURN, new object[0]);
            }
            return dcAttributeIDArray;
        }

        /// <summary>
        /// Searches attributes of notifications across the database. There is no time window or
        /// search mode, only name, category, template and attribute filters with sort and max
        /// count.
        /// </summary>
        internal dcAttributeID[] FindNotificationAttributes(AFDatabase database, string nameFilter, string descFilter, Guid elemCategoryID, Guid elemTemplateID, string attrNameFilter, string attrDescFilter, Guid attrCategoryID, TypeCode attrType, AFSortField sortField, AFSortOrder sortOrder, int maxCount)
        {
            dcObjectIdentity dcObjectIdentity = new dcObjectIdentity(database);
            dcQueryOptions dcQueryOption = new dcQueryOptions(sortField, sortOrder, maxCount);
            if (AFETWTrace.IsServerEnabled)
            {
                AFETWTrace.Write(NonTranslatable.ETW_FINDNOTIFICATIONATTRIBUTES, new object[] { nameFilter, descFilter, elemCategoryID, elemTemplateID, attrNameFilter, attrDescFilter, attrCategoryID, attrType, dcQueryOption, AFETWTrace.Format(dcObjectIdentity) });
            }
            dcAttributeID[] dcAttributeIDArray = null;
            if (this.ServerCompatibilityNumber >= 2700000)
            {
                this.Call("FindNotificationAttributes", (bool firstAttempt) => {
                    dcServerError dcServerError;
                    dcAttributeIDArray = this.ServerProxy.FindNotificationAttributes2(out dcServerError, 210000090, dcObjectIdentity, nameFilter, dcQueryOption, elemCategoryID, elemTemplateID, attrNameFilter, attrCategoryID, attrType, descFilter, attrDescFilter);
                    this.PISystem.CheckServerError(dcServerError, firstAttempt);
                }
                );
            }
            else
            {
                // Same description filter guard as the other searches; on servers below 2700000
                // only empty patterns are allowed.
                if (!AFSearch.IsEmptyStringPattern(descFilter) || !AFSearch.IsEmptyStringPattern(attrDescFilter))
                {
                    throw new NotSupportedException(AFSupport.FormatString(Resources.ERR_FILTER_BY_DESC_NOT_SUPPORTED, new object[] { this.PISystem.ServerVersion, this.PISystem }));
                }
                this.Call("FindNotificationAttributes", (bool firstAttempt) => {
                    dcServerError dcServerError;
                    dcAttributeIDArray = this.ServerProxy.FindNotificationAttributes(out dcServerError, 210000090, dcObjectIdentity, nameFilter, dcQueryOption, elemCategoryID, elemTemplateID, attrNameFilter, attrCategoryID, attrType);
                    this.PISystem.CheckServerError(dcServerError, firstAttempt);
                }
                );
            }
            if (AFETWTrace.IsServerEnabled)
            {
                AFETWTrace.WriteObjectArray(dcAttributeIDArray, NonTranslatable.ETW_FINDNOTIFICATIONATTRIBUTES_RETURN, new object[0]);
            }
            return dcAttributeIDArray;
        }

        /// <summary>
        /// Sends data references for a set of object identities to the server in one call; the two
        /// arrays are passed unchanged. A null or empty identity array returns at once without
        /// tracing or a server call.
        /// </summary>
        internal void SetDRs(dcObjectIdentity[] objIdentities, dcDataReference[] dataReferences)
        {
            if (objIdentities == null || objIdentities.Length == 0)
            {
                return;
            }
            // Tracing happens before the version check, so a request that then fails as
            // unsupported still appears in the trace.
            if (AFETWTrace.IsServerEnabled)
            {
                AFETWTraceBuffer aFETWTraceBuffer = new AFETWTraceBuffer();
                aFETWTraceBuffer.AppendLine(NonTranslatable.ETW_SETDRS, new object[0]);
                aFETWTraceBuffer.Indent();
                AFETWTrace.AddObjectArray(aFETWTraceBuffer, objIdentities, (string)null);
                AFETWTrace.AddObjectArray(aFETWTraceBuffer, dataReferences, true, (string)null);
                aFETWTraceBuffer.Flush();
            }
            // Servers whose compatibility number is below 2600000 cannot accept this call, and the
            // method throws NotSupportedException naming the server version and system name.
            if (this.ServerCompatibilityNumber < 2600000)
            {
                throw new NotSupportedException(AFSupport.FormatString(Resources.ERR_SETDRS_NOT_SUPPORTED, new object[] { this.PISystem.ServerVersion, this.PISystem.Name }));
            }
            this.Call("SetDRs", (bool firstAttempt) => {
                // This operation returns its server error directly rather than through an out
                // parameter, and there is no result to capture.
                dcServerError dcServerError = this.ServerProxy.SetDRs(210000090, objIdentities, dataReferences);
                this.PISystem.CheckServerError(dcServerError, firstAttempt);
            }
            );
        }

        /// <summary>
        /// Reads one case by id and name, optionally checking it out for this machine. It returns
        /// null when the server sends no case, no header or a header whose ID is Guid.Empty.
        /// alreadyCheckedOut is set from the server error in every case that returns normally,
        /// including those that return null.
        /// </summary>
        internal dcCase GetCase(Guid id, string name, bool checkOut, out bool alreadyCheckedOut)
        {
            dcObjectIdentity dcObjectIdentity = new dcObjectIdentity(dcTopObjects.CaseDataSetDef, id, name);
            // The local machine name goes with the request so the server can record which machine
            // asked for the checkout.
            string machineName = Environment.MachineName;
            if (AFETWTrace.IsServerEnabled)
            {
                AFETWTrace.Write(NonTranslatable.ETW_GETCASE, new object[] { checkOut, AFETWTrace.Format(dcObjectIdentity) });
            }
            // dcServerError is kept outside the lambda because CheckAlreadyCheckedOut reads it
            // after Call returns.
            dcServerError dcServerError = null;
            dcCase dcCasesVar = null;
            this.Call("GetCase", (bool firstAttempt) => {
                dcCasesVar = this.ServerProxy.GetCase(out dcServerError, 210000090, dcObjectIdentity, checkOut, machineName);
                this.PISystem.CheckServerError(dcServerError, firstAttempt);
            }
            );
            if (AFETWTrace.IsServerEnabled)
            {
                AFETWTrace.WriteObject(dcCasesVar, NonTranslatable.ETW_GETCASE_RETURN, new object[0]);
            }
            alreadyCheckedOut = PISystem.CheckAlreadyCheckedOut(dcServerError);
            // An empty-Guid header counts as not found, so callers only need to test the result
            // for null.
            if (dcCasesVar == null || dcCasesVar.Header == null || dcCasesVar.Header.ID == Guid.Empty)
            {
                return null;
            }
            return dcCasesVar;
        }

        /// <summary>
        /// Fetches case headers for the given ids in one call. ids must be non-null, because its
        /// Length is read directly. Unlike the annotation methods, an empty array still causes a
        /// server call.
        /// </summary>
        internal dcCaseHeader[] GetCaseHeaders(Guid[] ids)
        {
            if (AFETWTrace.IsServerEnabled)
            {
                AFETWTrace.WriteGuidArray(ids, NonTranslatable.ETW_GETCASEHEADERS, new object[0]);
            }
            // Each id is wrapped as a case identity with no name, in the same order as the ids
            // array.
            dcObjectIdentity[] dcObjectIdentityArray = new dcObjectIdentity[ids.Length];
            for (int i = 0; i < ids.Length; i++)
            {
                dcObjectIdentityArray[i] = new dcObjectIdentity(dcTopObjects.CaseDataSetDef, ids[i]);
            }
            dcCaseHeader[] dcCaseHeaderArray = null;
            this.Call("GetCaseHeaders", (bool firstAttempt) => {
                dcServerError dcServerError;
                dcCaseHeaderArray = this.ServerProxy.GetCaseHeaders(out dcServerError, 210000090, dcObjectIdentityArray);
                this.PISystem.CheckServerError(dcServerError, firstAttempt);
            }
            );
            if (AFETWTrace.IsServerEnabled)
            {
                AFETWTrace.WriteObjectArray(dcCaseHeaderArray, NonTranslatable.ETW_GETCASEHEADERS_RETURN, new object[0]);
            }
            return dcCaseHeaderArray;
        }

        /// <summary>
        /// Fetches full cases for the given ids in one call, optionally checking them out for this
        /// machine. As with GetCaseHeaders, ids must be non-null and an empty array is still sent.
        /// </summary>
        internal dcCase[] GetCases(Guid[] ids, bool checkOut)
        {
            string machineName = Environment.MachineName;
            if (AFETWTrace.IsServerEnabled)
            {
                AFETWTrace.WriteGuidArray(ids, NonTranslatable.ETW_GETCASES, new object[] { checkOut });
            }
            dcObjectIdentity[] dcObjectIdentityArray = new dcObjectIdentity[ids.Length];
            for (int i = 0; i < ids.Length; i++)
            {
                dcObjectIdentityArray[i] = new dcObjectIdentity(dcTopObjects.CaseDataSetDef, ids[i]);
            }
            dcCase[] dcCaseArray = null;
            this.Call("GetCases", (bool firstAttempt) => {
                dcServerError dcServerError;
                dcCaseArray = this.ServerProxy.GetCases(out dcServerError, 210000090, dcObjectIdentityArray, checkOut, machineName);
                this.PISystem.CheckServerError(dcServerError, firstAttempt);
            }
            );
            if (AFETWTrace.IsServerEnabled)
            {
                // The extra true argument selects a different WriteObjectArray overload from the
                // header trace; the request trace also carries the checkOut flag.
                AFETWTrace.WriteObjectArray(dcCaseArray, true, NonTranslatable.ETW_GETCASES_RETURN, new object[0]);
            }
            return dcCaseArray;
        }

        /// <summary>
        /// Saves changed cases and deletes the given identities in one server call, sending the
        /// machine name along. It returns the int array from the server, traced as rights, and
        /// outputs security ids and a modify date.
        /// </summary>
        internal int[] ApplyChangesCase(dcCase[] changes, dcObjectIdentity[] deletedIdentities, out long[] securityIds, out DateTime modifyDate)
        {
            if (AFETWTrace.IsServerEnabled)
            {
                AFETWTrace.WriteObjectArrays(changes, deletedIdentities, NonTranslatable.ETW_APPLYCHANGES_CASE, new object[0]);
            }
            // dcServerError must survive past Call, because the security ids and modify date are
            // both read from it.
            dcServerError dcServerError = null;
            string machineName = Environment.MachineName;
            int[] dcRights = null;
            this.Call("ApplyChangesCase", (bool firstAttempt) => {
                dcRights = this.ServerProxy.ApplyChangesCase(out dcServerError, 210000090, changes, deletedIdentities, machineName);
                this.PISystem.CheckServerError(dcServerError, firstAttempt);
            }
            );
            // Both outputs are read only after Call returns, from the error object of the final
            // attempt, and they are set before the return trace so it can include the security
            // ids.
            securityIds = SetSecurityIds(dcServerError);
            modifyDate = SetModifyDate(dcServerError);
            if (AFETWTrace.IsServerEnabled)
            {
                AFETWTrace.WriteSecurityRightsArray(dcRights, securityIds, NonTranslatable.ETW_APPLYCHANGES_CASE_RETURN, new object[0]);
            }
            return dcRights;
        }
    }
}
