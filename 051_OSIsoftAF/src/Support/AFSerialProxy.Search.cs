/*
 * Sends paged search requests for AF objects, analyses, templates, notification rules and
 * transfers to the server through ServerProxy, and reports the page of results. Each search method
 * runs the same sequence: a server capability check, a dcObjectIdentity for the scope object, and
 * a dcSearchOptions that carries the search key, cache interval and timeout, start index, page
 * size and a query date from AFVersion.GetQueryDate. It then traces the request when server
 * tracing is on, runs the remote routine inside Call, copies the captured results into the out
 * parameters and traces the reply. SearchObjectIds and SearchObjectFields choose among server
 * routine versions by PISystem.ServerCompatibilityNumber and reshape older flat non-captured id
 * arrays into the jagged form the newer routines return. The last method reduces a multi-id
 * security lookup to a single id.
 */
using System;
using System.Security.Principal;
using OSIsoft.AF.Asset;

using OSIsoft.AF.Search;
using OSIsoft.AF.Diagnostics;
using OSIsoft.AF.Properties;

using OSIsoft.AF.Service;

namespace OSIsoft.AF.Support
{
    partial class AFSerialProxy
    {
        /// <summary>
        /// Returns the ids of objects of kind type that match searchTokens, one page at a time from
        /// startIndex with at most maxCount entries, plus ids whose values were not captured and a
        /// flag telling whether this page ends the results. Unlike the other searches, database may
        /// be null, which changes both the identity and the query date sent.
        /// </summary>
        internal Guid[] SearchObjectIds(int searchKey, AFDatabase database, TimeSpan cachInterval, TimeSpan cachTimeout, AFIdentity type, dcSearchToken[] searchTokens, int startIndex, int maxCount, bool isFullLoad, out Guid[][] nonCapturedValueIds, out bool isLastPage)
        {
            // The capability check runs before anything is built or traced, so a server that lacks
            // the feature is turned away before the request goes out.
            CheckQuerySearchAnalysisSupported(true);

            // The routine name only labels the trace output. It uses the same compatibility
            // thresholds as the branches below, so the logged name matches the routine that is
            // called; for example, a compatibility number of 2900040 is at least 2900000 but below
            // 2900050, so "SearchObjectIds2" is chosen.
            string routineName;
            if (PISystem.ServerCompatibilityNumber >= 2900050)
                routineName = "SearchObjectIds3";
            else if (PISystem.ServerCompatibilityNumber >= 2900000)
                routineName = "SearchObjectIds2";
            else
                routineName = "SearchObjectIds";

            // With no database the identity is null and is passed to the server routine unchanged.
            dcObjectIdentity identity = (database != null) ? new dcObjectIdentity(database) : null;
            // Without a database there is nothing to take a query date from, so the latest
            // possible time, AFTime.MaxValue, is used instead.
            Time.AFTime queryDate = (database != null) ? AFVersion.GetQueryDate(database) : Time.AFTime.MaxValue;

            // The AFTime query date is converted to DateTime because dcSearchOptions takes a
            // DateTime, which the options then carry to the server.
            dcSearchOptions options = new dcSearchOptions(searchKey, cachInterval, cachTimeout, startIndex, maxCount, (DateTime)queryDate);

            // The trace is guarded so that the tokens and options are formatted only when server
            // tracing is enabled.
            if (AFETWTrace.IsServerEnabled)
            {
                AFETWTrace.WriteObjectArray(searchTokens, true, NonTranslatable.ETW_SEARCHOBJECTIDS, routineName, options, isFullLoad, AFETWTrace.Format(identity));
            }

            // These locals exist because C# does not allow out parameters to be used inside a
            // lambda. The delegate passed to Call writes to them, and the out parameters are
            // copied from them after Call returns.
            bool retIsLastPage = false;
            Guid[][] retNonCapturedValueIds = null;
            Guid[] retVal = null;
            if (PISystem.ServerCompatibilityNumber >= 2900050)
            {
                // Call receives the routine name and a delegate. The delegate gets the
                // firstAttempt flag and forwards it to CheckServerError together with the server
                // error.
                Call("SearchObjectIds3", firstAttempt =>
                {
                    dcServerError serverError;
                    // The newest routine returns the non-captured ids already in jagged form and
                    // also receives isFullLoad.
                    retVal = ServerProxy.SearchObjectIds3(out serverError, out retNonCapturedValueIds, out retIsLastPage,
                        210000090, identity, options, (byte)AFSerialize.AFIdentityToDCIdentity(type), searchTokens, isFullLoad);
                    // The server error is checked only after the result and out values have been
                    // assigned to the captured locals.
                    PISystem.CheckServerError(serverError, firstAttempt);
                });
            }
            else if (PISystem.ServerCompatibilityNumber >= 2900000)
            {
                // The two older routines return the non-captured ids as one flat array, which is
                // collected here and reshaped after the call.
                Guid[] nonCapturedIds = null;
                Call("SearchObjectIds2", firstAttempt =>
                {
                    dcServerError serverError;
                    // Version 2 also receives isFullLoad but returns a flat non-captured id array.
                    retVal = ServerProxy.SearchObjectIds2(out serverError, out nonCapturedIds, out retIsLastPage,
                        210000090, identity, options, (byte)AFSerialize.AFIdentityToDCIdentity(type), searchTokens, isFullLoad);
                    PISystem.CheckServerError(serverError, firstAttempt);
                });
                // A flat array is wrapped as the single row of a jagged array, so callers see one
                // shape from every server version; for example, a 4-id array becomes one row of 4
                // ids. A null array leaves the result null.
                if (nonCapturedIds != null)
                    retNonCapturedValueIds = new Guid[][] { nonCapturedIds };
            }
            else
            {
                Guid[] nonCapturedIds = null;
                Call("SearchObjectIds", firstAttempt =>
                {
                    dcServerError serverError;
                    // The oldest routine has no isFullLoad parameter, so the flag has no effect on
                    // servers below compatibility 2900000.
                    retVal = ServerProxy.SearchObjectIds(out serverError, out nonCapturedIds, out retIsLastPage,
                        210000090, identity, options, (byte)AFSerialize.AFIdentityToDCIdentity(type), searchTokens);
                    PISystem.CheckServerError(serverError, firstAttempt);
                });
                if (nonCapturedIds != null)
                    retNonCapturedValueIds = new Guid[][] { nonCapturedIds };
            }
            // The out parameters are assigned from the locals only once Call has completed.
            nonCapturedValueIds = retNonCapturedValueIds;
            isLastPage = retIsLastPage;

            // The reply trace records the returned ids, the routine name and the last-page flag.
            if (AFETWTrace.IsServerEnabled)
            {
                AFETWTraceBuffer etwBuffer = new AFETWTraceBuffer();
                AFETWTrace.AddGuidArray(etwBuffer, retVal, AFETWTrace.FormatArgs(NonTranslatable.ETW_SEARCHOBJECTIDS_RETURN, routineName, retIsLastPage));
                // Non-captured ids are added one indent deeper, and only when present, because the
                // older routines can leave them null.
                if (nonCapturedValueIds != null)
                {
                    etwBuffer.Indent();
                    AFETWTrace.AddArray(etwBuffer, nonCapturedValueIds, NonTranslatable.ETW_SEARCH_NOCAPTUREDVALUE_IDS);
                }
                // Nothing reaches the trace until Flush writes the buffer.
                etwBuffer.Flush();
            }

            return retVal;
        }

        /// <summary>
        /// Returns the requested fields (fieldTokens) for objects that match searchTokens, paged
        /// like the other searches, together with non-captured value ids and a last-page flag. The
        /// scope can be a database or a PISystem and is used without a null check, unlike
        /// SearchObjectIds.
        /// </summary>
        internal dcObjectFieldResults SearchObjectFields(int searchKey, AFObject databaseOrSystem, TimeSpan cachInterval, TimeSpan cachTimeout, AFIdentity type, dcSearchToken[] searchTokens, dcObjectFieldToken[] fieldTokens, int startIndex, int maxCount, out Guid[][] nonCapturedValueIds, out bool isLastPage)
        {
            CheckQuerySearchAnalysisSupported(true);

            // There are only two routine versions here, and the 2900050 threshold matches the call
            // branch below so that the trace names the routine that actually runs.
            string routineName = "SearchObjectFields2";
            if (PISystem.ServerCompatibilityNumber < 2900050)
                routineName = "SearchObjectFields";

            dcObjectIdentity identity = new dcObjectIdentity(databaseOrSystem);
            Time.AFTime queryDate = AFVersion.GetQueryDate(databaseOrSystem);
            dcSearchOptions options = new dcSearchOptions(searchKey, cachInterval, cachTimeout, startIndex, maxCount, (DateTime)queryDate);

            // The request trace is built in a buffer so that the field tokens appear indented
            // beneath the search tokens. Unindent restores the level before Flush.
            if (AFETWTrace.IsServerEnabled)
            {
                AFETWTraceBuffer etwBuffer = new AFETWTraceBuffer();
                AFETWTrace.AddObjectArray(etwBuffer, searchTokens, true, AFETWTrace.FormatArgs(NonTranslatable.ETW_SEARCHOBJECTFIELDS, routineName, options, identity));
                etwBuffer.Indent();
                AFETWTrace.AddObjectArray(etwBuffer, fieldTokens, true, NonTranslatable.ETW_SEARCH_FIELD_TOKENS);
                etwBuffer.Unindent();
                etwBuffer.Flush();
            }

            bool retIsLastPage = false;
            Guid[][] retNonCapturedValueIds = null;
            dcObjectFieldResults retVal = null;
            if (PISystem.ServerCompatibilityNumber >= 2900050)
            {
                // SearchObjectFields2 returns non-captured ids already jagged, so no reshaping
                // follows.
                Call("SearchObjectFields2", firstAttempt =>
                {
                    dcServerError serverError;
                    retVal = ServerProxy.SearchObjectFields2(out serverError, out retNonCapturedValueIds, out retIsLastPage,
                        210000090, identity, options, (byte)AFSerialize.AFIdentityToDCIdentity(type), searchTokens, fieldTokens);
                    PISystem.CheckServerError(serverError, firstAttempt);
                });
            }
            else
            {
                // The older routine returns a flat array, which is wrapped as a single row below,
                // matching SearchObjectIds.
                Guid[] nonCapturedIds = null;
                Call("SearchObjectFields", firstAttempt =>
                {
                    dcServerError serverError;
                    retVal = ServerProxy.SearchObjectFields(out serverError, out nonCapturedIds, out retIsLastPage,
                        210000090, identity, options, (byte)AFSerialize.AFIdentityToDCIdentity(type), searchTokens, fieldTokens);
                    PISystem.CheckServerError(serverError, firstAttempt);
                });
                if (nonCapturedIds != null)
                    retNonCapturedValueIds = new Guid[][] { nonCapturedIds };
            }
            // Out values are copied from the locals that the lambda filled, since out parameters
            // cannot be captured.
            nonCapturedValueIds = retNonCapturedValueIds;
            isLastPage = retIsLastPage;

            // The reply trace logs the whole result object, then the non-captured ids indented
            // when present.
            if (AFETWTrace.IsServerEnabled)
            {
                AFETWTraceBuffer etwBuffer = new AFETWTraceBuffer();
                AFETWTrace.AddObject(etwBuffer, retVal, AFETWTrace.FormatArgs(NonTranslatable.ETW_SEARCHOBJECTFIELDS_RETURN, routineName, retIsLastPage));
                if (nonCapturedValueIds != null)
                {
                    etwBuffer.Indent();
                    AFETWTrace.AddArray(etwBuffer, nonCapturedValueIds, NonTranslatable.ETW_SEARCH_NOCAPTUREDVALUE_IDS);
                }
                etwBuffer.Flush();
            }

            return retVal;
        }

        /// <summary>
        /// Returns one page of analysis template headers from database that match searchTokens,
        /// with a last-page flag. Two capability checks run in order: analyses support first, then
        /// query-search analysis support.
        /// </summary>
        internal dcAnalysisTemplateHeader[] SearchAnalysisTemplates(int searchKey, AFDatabase database, TimeSpan cachInterval, TimeSpan cachTimeout, dcSearchToken[] searchTokens, int startIndex, int maxCount, out bool isLastPage)
        {       
            CheckAnalysesSupported(true);
            CheckQuerySearchAnalysisSupported(true);

            // The database is required here; its identity and query date scope the search.
            dcObjectIdentity identity = new dcObjectIdentity(database);
            Time.AFTime queryDate = AFVersion.GetQueryDate(database);
            dcSearchOptions options = new dcSearchOptions(searchKey, cachInterval, cachTimeout, startIndex, maxCount, (DateTime)queryDate);

            if (AFETWTrace.IsServerEnabled)
            {
                // The request trace records the tokens, the options and the formatted identity.
                AFETWTrace.WriteObjectArray(searchTokens, true, NonTranslatable.ETW_SEARCHANALYSISTEMPLATES, options, AFETWTrace.Format(identity));
            }

            bool retIsLastPage = false;
            dcAnalysisTemplateHeader[] retVal = null;
            // The retIsLastPage and retVal locals are written inside the delegate and read after
            // Call returns, for the same out-parameter reason as above.
            Call("SearchAnalysisTemplates", firstAttempt =>
            {
                dcServerError serverError;
                retVal = ServerProxy.SearchAnalysisTemplates(out serverError, out retIsLastPage, 210000090,
                    identity, options, searchTokens);
                PISystem.CheckServerError(serverError, firstAttempt);
            });

            // isLastPage is set only after the remote call has completed.
            isLastPage = retIsLastPage;

            if (AFETWTrace.IsServerEnabled)
            {
                // The reply trace logs the returned headers and the last-page flag.
                AFETWTrace.WriteObjectArray(retVal, NonTranslatable.ETW_SEARCHANALYSISTEMPLATES_RETURN, retIsLastPage);
            }

            return retVal;
        }

        /// <summary>
        /// Returns one page of analysis headers from database that match searchTokens. The steps
        /// are the same as SearchAnalysisTemplates, including both capability checks, and only the
        /// remote routine and the trace labels differ.
        /// </summary>
        internal dcAnalysisHeader[] SearchAnalyses(int searchKey, AFDatabase database, TimeSpan cachInterval, TimeSpan cachTimeout, dcSearchToken[] searchTokens, int startIndex, int maxCount, out bool isLastPage)
        {
            CheckAnalysesSupported(true);
            CheckQuerySearchAnalysisSupported(true);

            dcObjectIdentity identity = new dcObjectIdentity(database);
            Time.AFTime queryDate = AFVersion.GetQueryDate(database);
            dcSearchOptions options = new dcSearchOptions(searchKey, cachInterval, cachTimeout, startIndex, maxCount, (DateTime)queryDate);

            if (AFETWTrace.IsServerEnabled)
            {
                AFETWTrace.WriteObjectArray(searchTokens, true, NonTranslatable.ETW_SEARCHANALYSES, options, AFETWTrace.Format(identity));
            }

            bool retIsLastPage = false;
            dcAnalysisHeader[] retVal = null;
            // The server error is checked inside the delegate after retVal and retIsLastPage are
            // assigned.
            Call("SearchAnalyses", firstAttempt =>
            {
                dcServerError serverError;
                retVal = ServerProxy.SearchAnalyses(out serverError, out retIsLastPage, 210000090,
                    identity, options, searchTokens);
                PISystem.CheckServerError(serverError, firstAttempt);
            });

            isLastPage = retIsLastPage;

            if (AFETWTrace.IsServerEnabled)
            {
                AFETWTrace.WriteObjectArray(retVal, NonTranslatable.ETW_SEARCHANALYSES_RETURN, retIsLastPage);
            }

            return retVal;
        }

        /// <summary>
        /// Returns one page of attribute ids from database that match searchTokens. This is the
        /// only method here that uses the attribute-specific capability check.
        /// </summary>
        internal dcAttributeID[] SearchAttributes(int searchKey, AFDatabase database, TimeSpan cachInterval, TimeSpan cachTimeout, dcSearchToken[] searchTokens, int startIndex, int maxCount, out bool isLastPage)
        {
            CheckQuerySearchAttributesSupported(true);

            dcObjectIdentity identity = new dcObjectIdentity(database);
            Time.AFTime queryDate = AFVersion.GetQueryDate(database);
            dcSearchOptions options = new dcSearchOptions(searchKey, cachInterval, cachTimeout, startIndex, maxCount, (DateTime)queryDate);

            if (AFETWTrace.IsServerEnabled)
            {
                AFETWTrace.WriteObjectArray(searchTokens, true, NonTranslatable.ETW_SEARCHATTRIBUTES, options, AFETWTrace.Format(identity));
            }

            bool retIsLastPage = false;
            dcAttributeID[] retVal = null;
            // Call wraps the remote SearchAttributes routine. The firstAttempt flag goes to
            // CheckServerError along with the server error.
            Call("SearchAttributes", firstAttempt =>
            {
                dcServerError serverError;
                retVal = ServerProxy.SearchAttributes(out serverError, out retIsLastPage, 210000090,
                    identity, options, searchTokens);
                PISystem.CheckServerError(serverError, firstAttempt);
            });

            isLastPage = retIsLastPage;

            if (AFETWTrace.IsServerEnabled)
            {
                AFETWTrace.WriteObjectArray(retVal, NonTranslatable.ETW_SEARCHATTRIBUTES_RETURN, retIsLastPage);
            }

            return retVal;
        }

        /// <summary>
        /// Returns one page of case headers from database that match searchTokens, gated by the
        /// query-search analysis check.
        /// </summary>
        internal dcCaseHeader[] SearchCases(int searchKey, AFDatabase database, TimeSpan cachInterval, TimeSpan cachTimeout, dcSearchToken[] searchTokens, int startIndex, int maxCount, out bool isLastPage)
        {
            CheckQuerySearchAnalysisSupported(true);

            dcObjectIdentity identity = new dcObjectIdentity(database);
            Time.AFTime queryDate = AFVersion.GetQueryDate(database);
            dcSearchOptions options = new dcSearchOptions(searchKey, cachInterval, cachTimeout, startIndex, maxCount, (DateTime)queryDate);

            if (AFETWTrace.IsServerEnabled)
            {
                AFETWTrace.WriteObjectArray(searchTokens, true, NonTranslatable.ETW_SEARCHCASES, options, AFETWTrace.Format(identity));
            }

            bool retIsLastPage = false;
            dcCaseHeader[] retVal = null;
            // The result and the last-page flag come back through captured locals, which are
            // copied out after Call returns.
            Call("SearchCases", firstAttempt =>
            {
                dcServerError serverError;
                retVal = ServerProxy.SearchCases(out serverError, out retIsLastPage, 210000090,
                    identity, options, searchTokens);
                PISystem.CheckServerError(serverError, firstAttempt);
            });

            isLastPage = retIsLastPage;

            if (AFETWTrace.IsServerEnabled)
            {
                AFETWTrace.WriteObjectArray(retVal, NonTranslatable.ETW_SEARCHCASES_RETURN, retIsLastPage);
            }

            return retVal;
        }

        /// <summary>
        /// Returns one page of element headers from database that match searchTokens. It is gated
        /// by the general query-search check, which event frames and notification rules also use.
        /// </summary>
        internal dcElementHeader[] SearchElements(int searchKey, AFDatabase database, TimeSpan cachInterval, TimeSpan cachTimeout, dcSearchToken[] searchTokens, int startIndex, int maxCount, out bool isLastPage)
        {
            CheckQuerySearchSupported(true);

            dcObjectIdentity identity = new dcObjectIdentity(database);
            Time.AFTime queryDate = AFVersion.GetQueryDate(database);
            dcSearchOptions options = new dcSearchOptions(searchKey, cachInterval, cachTimeout, startIndex, maxCount, (DateTime)queryDate);

            if (AFETWTrace.IsServerEnabled)
            {
                AFETWTrace.WriteObjectArray(searchTokens, true, NonTranslatable.ETW_SEARCHELEMENTS, options, AFETWTrace.Format(identity));
            }

            bool retIsLastPage = false;
            dcElementHeader[] retVal = null;
            // The delegate assigns retVal and retIsLastPage and then checks the server error with
            // the firstAttempt flag.
            Call("SearchElements", firstAttempt =>
            {
                dcServerError serverError;
                retVal = ServerProxy.SearchElements(out serverError, out retIsLastPage, 210000090,
                    identity, options, searchTokens);
                PISystem.CheckServerError(serverError, firstAttempt);
            });

            isLastPage = retIsLastPage;

            if (AFETWTrace.IsServerEnabled)
            {
                AFETWTrace.WriteObjectArray(retVal, NonTranslatable.ETW_SEARCHELEMENTS_RETURN, retIsLastPage);
            }

            return retVal;
        }

        /// <summary>
        /// Returns one page of event frame headers from database that match searchTokens, following
        /// the same sequence as SearchElements.
        /// </summary>
        internal dcEventFrameHeader[] SearchEventFrames(int searchKey, AFDatabase database, TimeSpan cachInterval, TimeSpan cachTimeout, dcSearchToken[] searchTokens, int startIndex, int maxCount, out bool isLastPage)
        {
            CheckQuerySearchSupported(true);

            dcObjectIdentity identity = new dcObjectIdentity(database);
            Time.AFTime queryDate = AFVersion.GetQueryDate(database);
            dcSearchOptions options = new dcSearchOptions(searchKey, cachInterval, cachTimeout, startIndex, maxCount, (DateTime)queryDate);

            if (AFETWTrace.IsServerEnabled)
            {
                AFETWTrace.WriteObjectArray(searchTokens, true, NonTranslatable.ETW_SEARCHEVENTFRAMES, options, AFETWTrace.Format(identity));
            }

            bool retIsLastPage = false;
            dcEventFrameHeader[] retVal = null;
            // The remote routine receives the identity, the options and the tokens; the last-page
            // flag is returned through retIsLastPage.
            Call("SearchEventFrames", firstAttempt =>
            {
                dcServerError serverError;
                retVal = ServerProxy.SearchEventFrames(out serverError, out retIsLastPage, 210000090,
                    identity, options, searchTokens);
                PISystem.CheckServerError(serverError, firstAttempt);
            });

            isLastPage = retIsLastPage;

            if (AFETWTrace.IsServerEnabled)
            {
                AFETWTrace.WriteObjectArray(retVal, NonTranslatable.ETW_SEARCHEVENTFRAMES_RETURN, retIsLastPage);
            }

            return retVal;
        }

        /// <summary>
        /// Returns one page of notification rule template headers from database. It checks
        /// notification rule support before the general query-search check.
        /// </summary>
        internal dcNotificationRuleTemplateHeader[] SearchNotificationRuleTemplates(int searchKey, AFDatabase database, TimeSpan cachInterval, TimeSpan cachTimeout, dcSearchToken[] searchTokens, int startIndex, int maxCount, out bool isLastPage)
        {
            CheckNotificationRulesSupported(true);
            CheckQuerySearchSupported(true);

            dcObjectIdentity identity = new dcObjectIdentity(database);
            Time.AFTime queryDate = AFVersion.GetQueryDate(database);
            dcSearchOptions options = new dcSearchOptions(searchKey, cachInterval, cachTimeout, startIndex, maxCount, (DateTime)queryDate);

            if (AFETWTrace.IsServerEnabled)
            {
                AFETWTrace.WriteObjectArray(searchTokens, true, NonTranslatable.ETW_SEARCHNOTIFICATIONRULETEMPLATES, options, AFETWTrace.Format(identity));
            }

            bool retIsLastPage = false;            
            dcNotificationRuleTemplateHeader[] retVal = null;
            // Same Call pattern: the locals receive the results and the out parameter is set
            // afterwards.
            Call("SearchNotificationRuleTemplates", firstAttempt =>
            {
                dcServerError serverError;
                retVal = ServerProxy.SearchNotificationRuleTemplates(out serverError, out retIsLastPage, 210000090,
                    identity, options, searchTokens);
                PISystem.CheckServerError(serverError, firstAttempt);
            });

            isLastPage = retIsLastPage;

            if (AFETWTrace.IsServerEnabled)
            {
                AFETWTrace.WriteObjectArray(retVal, NonTranslatable.ETW_SEARCHNOTIFICATIONRULETEMPLATES_RETURN, retIsLastPage);
            }

            return retVal;
        }

        /// <summary>
        /// Returns one page of notification rule headers from database, with the same two checks as
        /// the template search.
        /// </summary>
        internal dcNotificationRuleHeader[] SearchNotificationRules(int searchKey, AFDatabase database, TimeSpan cachInterval, TimeSpan cachTimeout, dcSearchToken[] searchTokens, int startIndex, int maxCount, out bool isLastPage)
        {
            CheckNotificationRulesSupported(true);
            CheckQuerySearchSupported(true);

            dcObjectIdentity identity = new dcObjectIdentity(database);
            Time.AFTime queryDate = AFVersion.GetQueryDate(database);
            dcSearchOptions options = new dcSearchOptions(searchKey, cachInterval, cachTimeout, startIndex, maxCount, (DateTime)queryDate);

            if (AFETWTrace.IsServerEnabled)
            {
                AFETWTrace.WriteObjectArray(searchTokens, true, NonTranslatable.ETW_SEARCHNOTIFICATIONRULES, options, AFETWTrace.Format(identity));
            }

            bool retIsLastPage = false;
            dcNotificationRuleHeader[] retVal = null;
            // The server error check follows the assignment of the result inside the delegate.
            Call("SearchNotificationRules", firstAttempt =>
            {
                dcServerError serverError;
                retVal = ServerProxy.SearchNotificationRules(out serverError, out retIsLastPage, 210000090,
                    identity, options, searchTokens);
                PISystem.CheckServerError(serverError, firstAttempt);
            });

            isLastPage = retIsLastPage;

            if (AFETWTrace.IsServerEnabled)
            {
                AFETWTrace.WriteObjectArray(retVal, NonTranslatable.ETW_SEARCHNOTIFICATIONRULES_RETURN, retIsLastPage);
            }

            return retVal;
        }

        /// <summary>
        /// Returns one page of notification contact template headers, scoped to a PISystem rather
        /// than a database. The system provides the query date and the traced identity, but the
        /// remote routine receives only the options and the tokens.
        /// </summary>
        internal dcNotificationContactTemplateHeader[] SearchNotificationContactTemplates(int searchKey, PISystem system, TimeSpan cachInterval, TimeSpan cachTimeout, dcSearchToken[] searchTokens, int startIndex, int maxCount, out bool isLastPage)
        {
            CheckQuerySearchSupported(true);

            dcObjectIdentity identity = new dcObjectIdentity(system);
            Time.AFTime queryDate = AFVersion.GetQueryDate(system);
            dcSearchOptions options = new dcSearchOptions(searchKey, cachInterval, cachTimeout, startIndex, maxCount, (DateTime)queryDate);

            if (AFETWTrace.IsServerEnabled)
            {
                AFETWTrace.WriteObjectArray(searchTokens, true, NonTranslatable.ETW_SEARCHNOTIFICATIONCONTACTTEMPLATES, options, AFETWTrace.Format(identity));
            }

            bool retIsLastPage = false;
            dcNotificationContactTemplateHeader[] retVal = null;
            // Unlike the other routines, this call passes no dcObjectIdentity to the server.
            Call("SearchNotificationContactTemplates", firstAttempt =>
            {
                dcServerError serverError;
                retVal = ServerProxy.SearchNotificationContactTemplates(out serverError, out retIsLastPage, 210000090,
                    options, searchTokens);
                PISystem.CheckServerError(serverError, firstAttempt);
            });

            isLastPage = retIsLastPage;

            if (AFETWTrace.IsServerEnabled)
            {
                AFETWTrace.WriteObjectArray(retVal, NonTranslatable.ETW_SEARCHNOTIFICATIONCONTACTTEMPLATES_RETURN, retIsLastPage);
            }

            return retVal;
        }

        /// <summary>
        /// Returns one page of transfer headers from database that match searchTokens, gated by the
        /// query-search analysis check.
        /// </summary>
        internal dcTransferHeader[] SearchTransfers(int searchKey, AFDatabase database, TimeSpan cachInterval, TimeSpan cachTimeout, dcSearchToken[] searchTokens, int startIndex, int maxCount, out bool isLastPage)
        {
            CheckQuerySearchAnalysisSupported(true);

            dcObjectIdentity identity = new dcObjectIdentity(database);
            Time.AFTime queryDate = AFVersion.GetQueryDate(database);
            dcSearchOptions options = new dcSearchOptions(searchKey, cachInterval, cachTimeout, startIndex, maxCount, (DateTime)queryDate);

            if (AFETWTrace.IsServerEnabled)
            {
                AFETWTrace.WriteObjectArray(searchTokens, true, NonTranslatable.ETW_SEARCHTRANSFERS, options, AFETWTrace.Format(identity));
            }

            bool retIsLastPage = false;
            dcTransferHeader[] retVal = null;
            // The results flow through captured locals as in the other searches, because out
            // parameters cannot be used in the lambda.
            Call("SearchTransfers", firstAttempt =>
            {
                dcServerError serverError;
                retVal = ServerProxy.SearchTransfers(out serverError, out retIsLastPage, 210000090,
                    identity, options, searchTokens);
                PISystem.CheckServerError(serverError, firstAttempt);
            });

            isLastPage = retIsLastPage;

            if (AFETWTrace.IsServerEnabled)
            {
                AFETWTrace.WriteObjectArray(retVal, NonTranslatable.ETW_SEARCHTRANSFERS_RETURN, retIsLastPage);
            }

            return retVal;
        }

        /// <summary>
        /// Gets the rights for a single security id by calling the array overload with a
        /// one-element array and taking the first entry as AFSecurityRights. A null or empty result
        /// yields AFSecurityRights.None, and ids is passed through from the overload.
        /// </summary>
        internal AFSecurityRights GetSecurityRightsAndIdentities(WindowsIdentity userIdentity, long securityId, out Guid[] ids)
        {
            int[] rightsArray = GetSecurityRightsAndIdentities(userIdentity, new long[] { securityId }, out ids);
            if (rightsArray != null && rightsArray.Length >= 1)
                return (AFSecurityRights)rightsArray[0];
            else
                return AFSecurityRights.None;
        }
    }
}
