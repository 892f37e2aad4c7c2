namespace OSIsoft.AF.Asset.DataReference
{
    #region Using directives

    using OSIsoft.AF.Asset;
    using OSIsoft.AF.Data;
    using OSIsoft.AF.Asset.DataReference.Data;
    using OSIsoft.AF.PI;
    using OSIsoft.AF.Time;
    using OSIsoft.AF.UnitsOfMeasure;
    using Properties;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading;
    using System.Threading.Tasks;

    #endregion

    /// <summary>
    /// DataReference plug-in for AF Attributes. 
    /// </summary>
    public partial class PIPointDR : PIBaseDR
    {
        #region GetValue

        private static async Task<AFValues> ListGetValueInternalAsync(
                                                  IList<AFAttribute> attributeList,
                                                  AFTime timeContext,
                                                  int mode,
                                                  CancellationToken cancellationToken)
        {
            bool snapshot = false;
            // Times at or beyond AFTime.MaxValue, or mode 10, read the end-of-stream value instead
            // of a value at a time.
            if (timeContext >= AFTime.MaxValue || mode == 10)
            {
                snapshot = true;
            }

            AFValues rtnValues = null;
            try
            {
                // Resolve pi points in a single call
                var points = GetAFPoints(attributeList, out List<int> indexMap, out Dictionary<int, Exception> errors);
                // A null indexMap means every attribute resolved, so the point count must equal
                // the attribute count. If it does not, the bulk path cannot line values up with
                // attributes, so it throws and the per-attribute fallback below runs instead.
                if (indexMap == null && (points.Count != attributeList.Count))
                {
                    throw new InvalidOperationException(Resources.ERR_Unable_To_Resolve_Attributes_To_PI_Points);
                }

                var ptList = new PIPointList(points);

                AFListResults<PIPoint, AFValue> results;
                if (snapshot)
                {
                    results = await ptList.EndOfStreamAsync(cancellationToken).ConfigureAwait(false);
                }
                else if (mode == 3)
                {
                    results = await ptList.InterpolatedValueAsync(timeContext, cancellationToken).ConfigureAwait(false);
                }
                else
                {
                    results =
                        await
                        ptList.RecordedValueAsync(timeContext, (AFRetrievalMode)mode, cancellationToken).ConfigureAwait(false);
                }

                if (results == null)
                {
                    throw new InvalidOperationException(Resources.ERR_No_Results_From_List_Call);
                }

                var resultSet = results.Results;
                if (resultSet == null)
                {
                    throw new InvalidOperationException(Resources.ERR_No_Results_From_List_Call);
                }

                // If we filtered out some PIPoints, then create an array of values consistent with
                // the attribute array passed in.
                if (indexMap != null)
                {
                    // fill AppAttributes not found in list with exception values
                    var arr = new AFValues();
                    for (int attInd = 0; attInd < attributeList.Count; attInd++)
                    {
                        // A negative entry means the attribute never reached the bulk call. Its
                        // slot is filled with an error value so the output keeps one value per
                        // input attribute, in input order.
                        if (indexMap[attInd] < 0)
                        {
                            object val = GetExceptionForListCalls(indexMap[attInd], attInd, errors);
                            AFValue newValueExcp = new AFValue(val, timeContext, null, 0);
                            arr.Add(newValueExcp);
                            continue;
                        }

                        // A non-negative entry is an index into the bulk results, which are
                        // ordered like the point list and not like the attributes.
                        var val2 = resultSet[indexMap[attInd]];
                        arr.Add(val2);
                    }

                    rtnValues = arr;
                }
                else
                {
                    rtnValues = new AFValues(resultSet.Count);
                    rtnValues.AddRange(resultSet);
                }

                // Attempt to fill in values for the invalid ptIDs.
                if (results.HasErrors)
                {
                    var errorList = results.Errors;
                    if (errorList != null)
                    {
                        foreach (var errorFromPtID in errorList)
                        {
                            // check to see if it is the correct Exception type
                            var currExc =
                                errorFromPtID.Value as PIPointInvalidException;
                            // Only invalid-point errors are retried one by one. Any other bulk
                            // error keeps whatever value the bulk call returned for that slot.
                            if (currExc == null)
                            {
                                continue;
                            }

                            // need to find which PIPoint had error
                            for (int idxToPtlst = 0; idxToPtlst < ptList.Count; idxToPtlst++)
                            {
                                if (!ptList[idxToPtlst].Equals(errorFromPtID.Key))
                                {
                                    continue;
                                }

                                // We have found the corresponding PIPoint with the exception.
                                // We now need to make the call get Attribute.GetValue to actually
                                // get the error instead of the PIPoint.
                                int idxToAttributes = idxToPtlst;

                                // if indexMap is not null, then we had to remove some of the PIPoints from
                                // our bulk call, so we need to
                                // remap indexes of idxToPtlst back to indexes of appAttributes
                                if (indexMap != null)
                                {
                                    // The result list holds only the resolved points, so the point
                                    // index is turned back into an attribute index by finding
                                    // where it appears in indexMap. Example: indexMap [0, -1, 1]
                                    // maps point 1 to attribute 2.
                                    idxToAttributes = indexMap.IndexOf(idxToPtlst);
                                }

                                var dr = attributeList[idxToAttributes].DataReference as PIPointDR;
                                if (dr == null)
                                {
                                    continue;
                                }

                                try
                                {
                                    // From here on, we know ptID and PIPoint were problems for the bulk call.
                                    // just trying to get error from the PIPoint attribute error
                                    dr.HandleInvalidPtID();

                                    Task<AFValue> value;
                                    if (snapshot)
                                    {
                                        value = Task.Factory.StartNew(() => dr.GetValue(null, null, null, null));
                                    }
                                    else if (mode == 3)
                                    {
                                        value = dr.InterpolatedValueAsync(timeContext, null, null, cancellationToken);
                                    }
                                    else
                                    {
                                        value = dr.RecordedValueAsync(timeContext, (AFRetrievalMode)mode, null, null, cancellationToken);
                                    }

                                    // This overwrites the bulk value at the attribute's own
                                    // position. rtnValues already has one entry per attribute, so
                                    // the index is in range.
                                    rtnValues[idxToAttributes] =
                                        await value.ConfigureAwait(false);
                                }
                                catch (Exception ex)
                                {
                                    // Add to error dictionary
                                    AFValue badValue = new AFValue(ex, timeContext, null, 0);
                                    rtnValues[idxToAttributes] = badValue;
                                }
                            }
                        }
                    }
                }
            }
            catch (OperationCanceledException)
            {
                // client cancelled operation, rethow to indicate cancellation
                throw;
            }
            catch (Exception)
            {
                rtnValues = new AFValues();

                // create the attribute list one at a time
                foreach (var attribute in attributeList)
                {
                    try
                    {
                        Task<AFValue> value;
                        if (snapshot)
                        {
                            value = Task.Factory.StartNew(() => attribute.DataReference.GetValue(null, null, null, null));
                        }
                        else if (mode == 3)
                        {
                            value = attribute.DataReference.InterpolatedValueAsync(timeContext, null, null, cancellationToken);
                        }
                        else
                        {
                            value = attribute.DataReference.RecordedValueAsync(timeContext, (AFRetrievalMode)mode, null, null, cancellationToken);
                        }

                        AFValue indivValue = await value.ConfigureAwait(false);
                        rtnValues.Add(indivValue);
                    }
                    catch (OperationCanceledException)
                    {
                        // client cancelled operation, rethow to indicate cancellation
                        throw;
                    }
                    catch (Exception exception2)
                    {
                        // Add to error dictionary
                        AFValue badValue = new AFValue(exception2, timeContext, null, 0);
                        rtnValues.Add(badValue);
                    }
                }
            }

            return rtnValues;
        }

        /// <summary>
        /// Gets the values of a list of attributes at the given time.
        /// </summary>
        /// <param name="attributeList">The related attributes</param>
        /// <param name="timeContext">The time for which to obtain the values</param>
        /// <param name="mode">The retrieval mode</param>
        /// <param name="cancellationToken">Token to cancel the operation</param>
        public static async Task<AFValues> ListGetValueAsync(
                                                                IList<AFAttribute> attributeList,
                                                                AFTime timeContext, int mode,
                                                                CancellationToken cancellationToken)
        {
            if (attributeList == null)
            {
                throw new ArgumentNullException("attributeList");
            }

            // Mode 0 lets each attribute choose its own retrieval type. Attributes are grouped by
            // type and the results are scattered back to their original positions.
            if (mode == 0)
            {
                IDictionary<RetrievalType, Tuple<IList<AFAttribute>, IList<int>>> needPartitioning = null;
                // Snapshot reads need no per-attribute method, so partitioning is skipped. A null
                // partition also sends the whole list through the synchronous GetValueInternal.
                bool snapshot = ListData.IsSnapshot(timeContext, mode, true);
                if (!snapshot)
                {
                    needPartitioning = ListData.PartitionByTimeMethod(attributeList);
                }

                if (needPartitioning == null)
                {
                    // For a snapshot, passing a null time context makes GetValueInternal read with
                    // AFTime.MinValue. Otherwise the AFTime is boxed as the context.
                    AFValues results = await Task.Factory.StartNew(() => GetValueInternal(attributeList, null, snapshot ? null : (object)timeContext));
                    return results;
                }
                else
                {
                    AFValue[] returnValues = new AFValue[attributeList.Count];
                    foreach (var item in needPartitioning)
                    {
                        Task<AFValues> results;
                        // Interpolation cannot apply at MaxValue, so that group falls through to
                        // the mode conversion branch.
                        if (item.Key == RetrievalType.Interpolated && timeContext != AFTime.MaxValue)
                        {
                            results = ListGetValueInternalAsync(item.Value.Item1, timeContext, 3, cancellationToken);
                        }
                        else
                        {
                            AFRetrievalMode retrievalMode = ConvertRetrievalTypeToAFRetrievalMode(item.Key);
                            results = ListGetValueInternalAsync(item.Value.Item1, timeContext, (int)retrievalMode, cancellationToken);
                        }

                        // Item2 holds the original attribute positions for this group, in the same
                        // order as Item1. Each result therefore lands back in its input slot.
                        AFValues groupValues = await results.ConfigureAwait(false);
                        for (int i = 0; i < groupValues.Count; i++)
                        {
                            returnValues[item.Value.Item2[i]] = groupValues[i];
                        }
                    }

                    AFValues rtnValues = new AFValues(returnValues.Length);
                    for (int i = 0; i < returnValues.Length; i++)
                    {
                        rtnValues.Add(returnValues[i]);
                    }

                    return rtnValues;
                }
            }

            // Interpolating GetValue With A Time
            if (mode == 3)
            {
                Task<AFValues> retValues = null;
                // An interpolated read at MaxValue is turned into mode 0, which
                // ListGetValueInternalAsync treats as an end-of-stream read because the time is at
                // MaxValue.
                if (timeContext != AFTime.MaxValue)
                {
                    retValues = ListGetValueInternalAsync(attributeList, timeContext, 3, cancellationToken);
                }
                else
                {
                    retValues = ListGetValueInternalAsync(attributeList, timeContext, 0, cancellationToken);
                }

                return await retValues.ConfigureAwait(false);
            }

            // Other modes return one identical string value per attribute instead of throwing.
            // Callers still get a list the same length as the input.
            if (!(mode == 10 || mode == 0 || mode == 1 || mode == 2 || mode == 6 || mode == 7))
            {
                AFValues arr = new AFValues();
                AFValue val = new AFValue("Unsupported retrieval mode", timeContext, null, 0);
                for (int ind = 0; ind < attributeList.Count; ind++)
                {
                    arr.Add(val);
                }

                return arr;
            }

            var results2 = ListGetValueInternalAsync(attributeList, timeContext, mode, cancellationToken);
            return await results2.ConfigureAwait(false);
        }

        /// <summary>
        /// Returns a list of PIPoints from a list of attributes and 
        /// the result of attempting to load the point configuration.
        /// Used in list methods for RecordedValue and InterpolatedValue.
        /// </summary>
        /// <param name="attributes">
        /// The attributes to convert to PIPoints
        /// </param>
        /// <param name="indexMap">
        /// The list that maps indexes from the returned PIPoint array to attributes.
        /// If not null, the list should be used in place of the original attributes collection
        /// to get the attribute associated with a given index. 
        /// This list will be populated when the return array of PIPoints is shorter than the 
        /// original array. This condition indicates that one or more attributes in the original
        /// list were invalid.
        /// </param>
        /// <param name="errors">
        /// A mapping of indexes from the input attributes array to exceptions that were raised while
        /// attempting to resolve the attribute to a point configuration.
        /// </param>
        /// <param name="initializeStepAndTag">
        /// When true, bulk load both step and tag name already existing attributes. 
        /// </param>
        /// <returns>
        /// A list of PIPoints that can be passed to calls such as RecordedValuesByCount
        /// </returns>
        internal static List<PIPoint> GetAFPoints(
            IList<AFAttribute> attributes,
            out List<int> indexMap,
            out Dictionary<int, Exception> errors,
            bool initializeStepAndTag = false)
        {
            var result = GetAFPoints(attributes, initializeStepAndTag);
            return result.ExtractFields(out indexMap, out errors);
        }

        /// <summary>
        /// Locate PI Point analysis configuration for each attribute.
        /// </summary>
        /// <param name="attributes">
        /// List of attributes for which to load the PI Points.
        /// This list may contain other data reference types and may contain
        /// points that do not exist.
        /// </param>
        /// <param name="initializeStepAndTag">
        /// When true, use bulk methods to initialize the step and tag name of the analysis configuration.
        /// <br/>
        /// When false, initialize on demand (for small lists).
        /// </param>
        /// <returns>
        /// Points, mapping of attributes to points, exceptions if errors loading.
        /// </returns>
        internal static BulkPointResolveResult GetAFPoints(
            IList<AFAttribute> attributes,
            bool initializeStepAndTag = false)
        {
            // An empty list is rejected with the same exception as a null list.
            if (attributes == null || attributes.Count == 0)
            {
                throw new ArgumentNullException("attributes");
            }

            var attributeCount = attributes.Count;
            var result = new BulkPointResolveResult(attributeCount);

            //PI SDK points that should be added to intialization list, once we check that step and 
            // tag name are empty and not initialized. 
            BulkPIPointsForInitialization pointsForInitialization = null;
            // Reference equality groups tag names by server instance, so each distinct instance
            // gets one bulk lookup.
            var pointsToLoadExternally = new Dictionary<PIServer, BulkTagNamesToResolve>(ReferenceEqualityComparer<PIServer>.Instance);
            for (int idx = 0; idx < attributeCount; idx++)
            {
                var attribute = attributes[idx];
                var pointdr = attribute.DataReference as PIPointDR;
                if (pointdr == null)
                {
                    // The code -5 marks an attribute whose data reference is not a point
                    // reference. That attribute is left out of the point list.
                    result.SetError(idx, PointErrorCodes.AttributeNotPIPointDR);
                    continue;
                }

                try
                {
                    var analysisConfiguration = pointdr.GetResolvedConfigurationReferencingPIPoint();

                    // we've already resolved the point before, just use it. 
                    PIPoint point;
                    // Points that are already cached or disconnected skip the server lookup. They
                    // are still queued for step and tag loading when bulk initialization is
                    // requested.
                    if (analysisConfiguration.TryGetCachedOrDisconnectedPIPoint(out point))
                    {
                        result.SetPoint(idx, point);
                        if (initializeStepAndTag && !analysisConfiguration.IsBulkInitialized)
                        {
                            if (pointsForInitialization == null)
                            {
                                pointsForInitialization = new BulkPIPointsForInitialization();
                            }

                            pointsForInitialization.Add(idx, point, analysisConfiguration);
                        }

                        continue;
                    }

                    //make sure that the PI Server is not null when trying to pull the PIPoints from PIServer
                    var server = analysisConfiguration.PIServer;
                    if (server == null)
                    {
                        var exc = new Exception(AFBackwardCompatibility.Format(Resources.Culture, Resources.ERR_DefaultServerIsInvalid));
                        result.SetError(idx, PointErrorCodes.ServerOrTagConfigurationError, exc);
                        continue;
                    }

                    var tagName = analysisConfiguration.ResolvedTagName;
                    BulkTagNamesToResolve list;
                    if (!pointsToLoadExternally.TryGetValue(server, out list))
                    {
                        list = new BulkTagNamesToResolve();
                        pointsToLoadExternally.Add(server, list);
                    }

                    list.Add(idx, tagName, analysisConfiguration);

                    //Use -6 to temporarily indicate the point needs to be resolved, and 
                    //enter the second phase of the algorithm.
                    result.SetError(idx, PointErrorCodes.DeferForNameResolution);
                }
                catch (Exception exc1)
                {
                    result.SetError(idx, PointErrorCodes.ServerOrTagConfigurationError, exc1);
                }
            }

            //bulk load PI Point properties
            if (initializeStepAndTag && pointsForInitialization != null)
            {
                try
                {
                    // Lists under 10000 load in one call. Larger lists are split into chunks of
                    // 10000 and loaded in parallel; for example, 25000 points become 3 chunks.
                    if (pointsForInitialization.AttributeIndex.Count < 10000)
                    {
                        pointsForInitialization.LoadAndUpdateConfiguration();
                    }
                    else
                    {
                        var chunks = pointsForInitialization.Chunkify(10000);
                        Parallel.ForEach(chunks, (chunk) =>
                        {
                            chunk.LoadAndUpdateConfiguration();
                        });
                    }

                    for (int i = 0; i < pointsForInitialization.AttributeIndex.Count; ++i)
                    {
                        var point = pointsForInitialization.InitializePointList[i];
                        // initialization worked, all is well
                        if (point.IsResolved)
                        {
                            continue;
                        }

                        var configuration = pointsForInitialization.ConfigurationsToUpdate[i];

                        SinglePIPointResolvedConfiguration configurationToBulkUpdate;
                        // A point that failed to initialize has its id cleared and is queued for
                        // lookup by name. This lets the next phase try to resolve it again.
                        if (configuration.TryClearPointId(null, out configurationToBulkUpdate))
                        {
                            BulkTagNamesToResolve list;
                            if (!pointsToLoadExternally.TryGetValue(configurationToBulkUpdate.PIServer, out list))
                            {
                                list = new BulkTagNamesToResolve();
                                pointsToLoadExternally.Add(configurationToBulkUpdate.PIServer, list);
                            }

                            list.Add(pointsForInitialization.AttributeIndex[i], configurationToBulkUpdate.ResolvedTagName, configurationToBulkUpdate);
                        }
                    }
                }
                catch (Exception)
                {
                    //deliberately ignore as points will be resolved externally in the next phase
                }
            }

            if (pointsToLoadExternally.Count > 0)
            {
                foreach (var item in pointsToLoadExternally)
                {
                    var server = item.Key;
                    var attributeIndexMap = item.Value.AttributeIndex;
                    Exception exception = null;
                    try
                    {
                        var tagNames = item.Value.TagNames;
                        IList<PIPoint> externalPoints;
                        // Requesting the step attribute during the lookup initializes it together
                        // with the point when bulk initialization is requested.
                        if (!initializeStepAndTag)
                        {
                            externalPoints = PIPoint.FindPIPoints(server, tagNames, null);
                        }
                        else
                        {
                            externalPoints = PIPoint.FindPIPoints(server, tagNames, new[] { "step" });
                        }

                        // Names match without regard to case. If duplicate names come back, the
                        // first one is kept, so Add never throws on a duplicate.
                        var nameDictionary = new Dictionary<string, PIPoint>(externalPoints.Count, StringComparer.OrdinalIgnoreCase);
                        foreach (var point in externalPoints)
                        {
                            var name = point.Name;
                            if (!nameDictionary.ContainsKey(name))
                            {
                                nameDictionary.Add(name, point);
                            }
                        }

                        var configurations = item.Value.ConfigurationsToUpdate;
                        for (int i = 0; i < tagNames.Count; ++i)
                        {
                            PIPoint point = null;
                            int attributeIndex = attributeIndexMap[i];
                            nameDictionary.TryGetValue(tagNames[i], out point);
                            if (point != null)
                            {
                                result.UpdateDeferredPoint(attributeIndex, point);
                                configurations[i].SetResolvedPIPoint(point, initializeStepAndTag);
                            }
                            else
                            {
                                var message = configurations[i].GetTagNotFoundMessage();
                                // A missing tag gets the code -1 and a not-found exception. The
                                // exception carries the point name and server id in its Data for
                                // callers.
                                var exc = CommonDRHelper.SetNotRetryable(new KeyNotFoundException(message), false);
                                exc.Data["PointName"] = configurations[i].ResolvedTagName;
                                exc.Data["ServerId"] = server.ID;
                                result.UpdateDeferredError(attributeIndex, PointErrorCodes.TagNotFoundWhenResolvedByName, exc);
                            }
                        }
                    }
                    catch (Exception exc1)
                    {
                        exception = exc1;
                    }

                    // A failure of the whole server lookup marks every attribute queued for that
                    // server with -2 and the same exception.
                    if (exception != null)
                    {
                        foreach (var attributeIndex in attributeIndexMap)
                        {
                            result.UpdateDeferredError(attributeIndex, PointErrorCodes.ServerOrTagConfigurationError, exception);
                        }
                    }
                }
            }

            //Reset Error in the case where no point failed to resolve to value -6.
            result.Simplify();
            return result;
        }
        #endregion
        #region GetValue
        /// <summary>
        /// Returns the value the data reference data points to.
        /// </summary>
        /// <param name="attributes">
        /// An <see cref="AFAttributeList"/> that refers to the data 
        /// reference that called this method
        /// </param>
        /// <param name="context">
        /// Should always be null
        /// </param>
        /// <param name="timeContext">
        /// The time for which to obtain the value for. Recognizes null to be the Now time.
        /// Also recognizes AFTime and AFTimeRange.
        /// </param>
        /// <returns>
        /// An <see cref="AFValues"/> containing the value(s) for the attribute at the given time.
        /// </returns>
        public static AFValues GetValue(AFAttributeList attributes, object context, object timeContext)
        {
            if (attributes == null)
                throw new ArgumentNullException("attributes");

            var list = attributes.AsReadOnly();
            AFValues rtnValues = null;
            
            bool isTimeEnabled = true;
            //first we need to check to see if any of the attributes need time context
            if (timeContext is AFTimeRange)
            {
                //an attribute can be configured with timeContextEnabled
                foreach(AFAttribute attribute in attributes)
                {
					// If any attribute supports range retrieval, the range must be passed through
					// whole. Otherwise only the range end time is used for a single value read.
					if (((PIBaseDR)attribute.DataReference).TimeRangeMethod != RangeRetrievalType.NotSupported)
					{
						isTimeEnabled = false;
						break;
					}
                }
            }                
            
            //if we do not need recorded data only handle GetValue on the pipoints
            if (isTimeEnabled && timeContext is AFTimeRange)
            {
                // When every attribute lacks range support, the range is reduced to its end time
                // and read in mode 0.
                rtnValues = ListGetValue(list, ((AFTimeRange)timeContext).EndTime, 0);
            }
            else
            {
                //default behavior for non-AFTimeRange and for no time context
                rtnValues = GetValueInternal(list, context, timeContext);
            }
            

            return rtnValues;
        }

        /// <summary>
        /// Returns the value the data reference data points to.
        /// </summary>
        /// <param name="attributelist">
        /// An <see cref="AFAttribute"/> that refers to the data 
        /// reference that called this method.
        /// </param>
        /// <param name="context">
        /// Should always be null.
        /// </param>
        /// <param name="timeContext">
        /// The time for which to obtain the value for. Recognizes null to be the Now time.
        /// Also recognizes AFTime and DateTime.
        /// </param>
        /// <returns>
        /// An <see cref="AFValues"/> containing the value(s) for the attribute at the given time.
        /// </returns>        
        internal static AFValues GetValueInternal(IList<AFAttribute> attributelist, object context, object timeContext)
        {
            AFValues rtnValues = null;
            AFTime? localTimeContext = timeContext as AFTime?;
            // A DateTime is accepted as well as an AFTime. Any other non-null type throws below
            // and falls into the per-attribute path.
            if (timeContext is DateTime)
            {
                localTimeContext = new AFTime((DateTime)timeContext);
            }

            try
            {
                // Resolve pi points in a single call
                var points = GetAFPoints(attributelist, out List<int> indexMap, out Dictionary<int, Exception> errors);
                // A null indexMap means every attribute resolved, so the point count must equal
                // the attribute count. If it does not, values cannot be lined up with attributes,
                // so it throws and the per-attribute fallback runs.
                if (indexMap == null && (points.Count != attributelist.Count))
                {
                    throw new InvalidOperationException(Resources.ERR_Unable_To_Resolve_Attributes_To_PI_Points);
                }

                var ptList = new PIPointList(points);

                AFListResults<PIPoint, AFValue> results = null;

                // Get Historical value
                if (localTimeContext != null)
                {
                    results = GetBaseValueTime(ptList, localTimeContext.Value);
                }
                else
                {                                        
                    if (timeContext == null)
                    {
                        // A null time context reads with AFTime.MinValue, but the error values use
                        // AFTime.Now as their timestamp.
                        results = GetBaseValueTime(ptList, AFTime.MinValue);                        
                    } else
                    {
                        throw new ArgumentException(Resources.ERR_InvalidTimeContextShort, "timeContext");
                    }
                }

                if (results == null)
                {
                    throw new InvalidOperationException(Resources.ERR_No_Results_From_List_Call);
                }

                var resultSet = results.Results;
                if (resultSet == null)
                {
                    throw new InvalidOperationException(Resources.ERR_No_Results_From_List_Call);
                }

                var timeStamp = localTimeContext != null ? localTimeContext.Value : AFTime.Now;

                // If we filtered out some PIPoints, then create an array of values consistent with
                // the attribute array passed in.
                if (indexMap != null)
                {
                   // continue to fill AppAttributes not found in list with exception values
                    var arr = new AFValues();
                    for (int attInd = 0; attInd < attributelist.Count; attInd++)
                    {
                        // A negative entry means the attribute never reached the bulk call. Its
                        // slot is filled with an error value so the output keeps one value per
                        // input attribute, in input order.
                        if (indexMap[attInd] < 0)
                        {
                            object val = GetExceptionForListCalls(indexMap[attInd], attInd, errors);
                            AFValue newValueExcp = new AFValue(val, timeStamp, null, 0);
                            arr.Add(newValueExcp);
                            continue;
                        }

                        // A non-negative entry is an index into the bulk results, which are
                        // ordered like the point list and not like the attributes.
                        var val2 = resultSet[indexMap[attInd]];
                        arr.Add(val2);
                    }

                    rtnValues = arr;
                }
                else
                {
                    rtnValues = new AFValues(resultSet.Count);
                    rtnValues.AddRange(resultSet);
                }

                // Attempt to fill in values for the invalid ptIDs.
                if (results.HasErrors)
                {
                    var errorList = results.Errors;
                    if (errorList != null)
                    {
                        foreach (var errorFromPtID in errorList)
                        {
                            // check to see if it is the correct Exception type
                            var currExc =
                                errorFromPtID.Value as PIPointInvalidException;
                            // Only invalid-point errors are retried one by one. Any other bulk
                            // error keeps whatever value the bulk call returned for that slot.
                            if (currExc == null)
                            {
                                continue;
                            }

                            // need to find which PIPoint had error
                            for (int idxToPtlst = 0; idxToPtlst < ptList.Count; idxToPtlst++)
                            {
                                if (!ptList[idxToPtlst].Equals(errorFromPtID.Key))
                                {
                                    continue;
                                }

                                // We have found the corresponding PIPoint with the exception.
                                // We now need to make the call get Attribute.GetValue to actually
                                // get the error instead of the PIPoint.
                                int idxToAttributes = idxToPtlst;

                                // if indexMap is not null, then we had to remove some of the PIPoints from
                                // our bulk call, so we need to
                                // remap indexes of idxToPtlst back to indexes of appAttributes
                                if (indexMap != null)
                                {
                                    // The result list holds only the resolved points, so the point
                                    // index is turned back into an attribute index by finding
                                    // where it appears in indexMap. Example: indexMap [0, -1, 1]
                                    // maps point 1 to attribute 2.
                                    idxToAttributes = indexMap.IndexOf(idxToPtlst);
                                }

                                var dr = attributelist[idxToAttributes].DataReference as PIPointDR;
                                if (dr == null)
                                {
                                    continue;
                                }

                                try
                                {
                                    // From here on, we know ptID and PIPoint were problems for the bulk call.
                                    // just trying to get error from the PIPoint attribute error
                                    dr.HandleInvalidPtID();

                                    // If no errors thrown, just call regular GetValue for regular PIPoints
                                    rtnValues[idxToAttributes] =
                                        dr.GetValue(context, timeContext, null, null);
                                }
                                catch (Exception ex)
                                {
                                    // Add to error dictionary
                                    AFValue badValue = new AFValue(ex, timeStamp, null, 0);
                                    rtnValues[idxToAttributes] = badValue;
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
                rtnValues = new AFValues();

                // create the attribute list one at a time
                var valueTime = localTimeContext != null ? localTimeContext.Value : AFTime.Now;

                foreach (var attribute in attributelist)
                {
                    try
                    {
                        rtnValues.Add(attribute.DataReference.GetValue(context, timeContext, null, null));
                    }
                    catch (Exception exception2)
                    {
                        // Add to error dictionary
                        AFValue badValue = new AFValue(exception2, valueTime)
                        {
                            IsGood = false
                        };

                        rtnValues.Add(badValue);
                    }
                }
            }

            return rtnValues;
        }
        #endregion

        #region GetValue Helpers
        private static AFValues GenerateBadValues(AFTime time, object value)
        {
            var badValues = new AFValues(1);
            badValues.Add(new AFValue(value, time, null, 0));
            return badValues;
        }

        private static IDictionary<AFSummaryTypes, AFValues> GenerateBadSummaries(
                                                                                    AFSummaryTypes summaryTypes,
                                                                                    AFValue badValue)
        {
            var vals = new AFValues();
            vals.Add(badValue);
            var badValues = GenerateBadSummary(summaryTypes, vals);
            return badValues;
        }

        /// <summary>
        /// Every selected summary type maps to the same badValue instance.
        /// </summary>
        private static IDictionary<AFSummaryTypes, T> GenerateBadSummary<T>(AFSummaryTypes summaryTypes, T badValue)
        {
            var badValues = new Dictionary<AFSummaryTypes, T>();

            foreach (var st in ConvertSummaryTypeToLists(summaryTypes))
            {
                badValues[st] = badValue;
            }

            return badValues;
        }

        private static IEnumerable<AFSummaryTypes> ConvertSummaryTypeToLists(AFSummaryTypes summaryTypes)
        {
            foreach (var eachType in Enum.GetValues(typeof(AFSummaryTypes)).Cast<AFSummaryTypes>())
            {
                // Only single-bit members are kept, so combined enum values are not listed twice.
                // For example, a mask with bits 1 and 4 yields the two types with values 1 and 4,
                // and skips a combined member with value 5.
                if (((int)eachType & (int)summaryTypes) > 0 && IsPowerOfTwo((int)eachType))
                {
                    yield return eachType;
                }
            }
        }

        private static bool IsPowerOfTwo(int x)
        {
            // Zero and negative numbers are excluded. For positive numbers, x & (x-1) clears the
            // lowest set bit, so it is zero only when exactly one bit is set; for example, 8 & 7 =
            // 0.
            return (x > 0) && ((x & (x - 1)) == 0);
        }
        #endregion

        #region More ListGetValue Methods
        public static IEnumerable<IDictionary<AFSummaryTypes, AFValues>> ListGetFilteredSummaries(
                                                    IList<AFAttribute> attributeList,
                                                    AFTimeRange timeRange,
                                                    AFTimeSpan summaryDuration,
                                                    string filterExpression,
                                                    AFSummaryTypes summaryType,
                                                    AFCalculationBasis calculationBasis,
                                                    AFSampleType sampleType,
                                                    AFTimeSpan sampleInterval,
                                                    AFTimestampCalculation timeType,
                                                    PIPagingConfiguration pagingConfig,
                                                    out bool iterativeFallback)
        {
            if (attributeList == null)
            {
                throw new ArgumentNullException("attributeList");
            }

            IEnumerable<IDictionary<AFSummaryTypes, AFValues>> filteredSummaries = null;

            // Filter on the PI Server
            var isFilterableAcrossAttributes = IsConsistentFilter(attributeList, ref filterExpression);
            iterativeFallback = false;
            if (isFilterableAcrossAttributes)
            {
                try
                {
                    List<int> indexMap;
                    Dictionary<int, Exception> errors;
                    var points = GetAFPoints(attributeList, out indexMap, out errors);

                    // A null indexMap with a count mismatch means values cannot be lined up with
                    // attributes. Throwing here makes the catch below switch to the iterative
                    // fallback.
                    if (indexMap == null && (points.Count != attributeList.Count))
                    {
                        throw new InvalidOperationException(Resources.ERR_Unable_To_Resolve_Attributes_To_PI_Points);
                    }

                    // The server-side filtered summary runs only when every attribute resolved to
                    // a point. A partial resolution leaves gaps in the per-attribute output, so it
                    // uses the iterative path instead.
                    if (indexMap == null && points.Count > 0)
                    {
                        var pointList = new PIPointList(points);
                        filteredSummaries = pointList.FilteredSummaries(
                                                        timeRange,
                                                        summaryDuration,
                                                        filterExpression,
                                                        summaryType,
                                                        calculationBasis,
                                                        sampleType,
                                                        sampleInterval,
                                                        timeType,
                                                        pagingConfig);
                    }
                    else
                    {
                        iterativeFallback = true;
                    }
                }
                catch (Exception)
                {
                    iterativeFallback = true;
                }
            }
            else
            {
                iterativeFallback = true;
            }

            //if we had an exception or could not filter across all the points, 
            //fallback to an slower iterative approach
            if (iterativeFallback || !isFilterableAcrossAttributes)
            {
                // Each task writes only its own index, taken from the tuple, so the shared array
                // needs no lock. The order of the output matches the order of attributeList.
                var aggregateAttributeValues = new IDictionary<AFSummaryTypes, AFValues>[attributeList.Count];
                var listOfTasks = new List<Task>(attributeList.Count);
                int c = 0;
                foreach (var attribute in attributeList)
                {
                    listOfTasks.Add(s_taskFactory.StartNew(
                        taskInfo =>
                        {
                            var taskInfoTuple = taskInfo as Tuple<AFAttribute, int>;
                            try
                            {
                                aggregateAttributeValues[taskInfoTuple.Item2] =
                                    taskInfoTuple.Item1.DataReference.FilteredSummaries(
                                                        timeRange,
                                                        summaryDuration,
                                                        filterExpression,
                                                        summaryType,
                                                        calculationBasis,
                                                        sampleType,
                                                        sampleInterval,
                                                        timeType);
                            }
                            catch (Exception ex)
                            {
                                aggregateAttributeValues[taskInfoTuple.Item2] =
                                    GenerateBadSummaries(
                                                        summaryType,
                                                        new AFValue(ex, timeRange.StartTime, null, 0));
                            }
                            finally
                            {
                                // The finally block stamps each summary with its attribute,
                                // including the error summaries made in the catch block.
                                foreach (var aggregateArray in aggregateAttributeValues[taskInfoTuple.Item2])
                                {
                                    aggregateArray.Value.Attribute = taskInfoTuple.Item1;
                                }
                            }
                        }, new Tuple<AFAttribute, int>(attribute, c++)));
                }

                // Blocks until every attribute is done. Failures are already turned into bad
                // summaries, so every array slot is filled.
                Task.WaitAll(listOfTasks.ToArray());
                filteredSummaries = aggregateAttributeValues;
            }

            return filteredSummaries;
        }
        #endregion
    }
}
