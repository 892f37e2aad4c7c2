/*
 * Reads one value per AF attribute backed by PI points at a single time context, in bulk through
 * PI point list calls where it can. ListGetValue chooses a path from the mode. For mode None it
 * groups the attributes by each PIPointDR's TimeMethod through PartitionByTimeMethod, reads each
 * group with ListGetValueInternal, and merges the values back by their original position.
 * ListGetValueInternal resolves attributes to PI points and makes one snapshot, interpolated or
 * recorded list call. It retries points reported invalid one by one, and after any exception it
 * falls back to per-attribute data reference calls. IsSnapshot, with IsAFSDK27 and its cached
 * flag, decides when a boundary time counts as a snapshot.
 */
using OSIsoft.AF;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Data;
using OSIsoft.AF.PI;
using OSIsoft.AF.Time;
using OSIsoft.AF.UnitsOfMeasure;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace OSIsoft.AF.Asset.DataReference.Data
{
    /// <summary>
    /// All members are static, and the only state is the cached SDK version flag.
    /// </summary>
    internal static class ListData
    {
        // Partition the input AFAttribute list containing PIPoints into sublists
        // based on timestamp behavior and retrieval mode, so that each sublist can be processed with respect to timestamp behavior
        // respective retrieval mode.
        // Since timestamp behavior is a property of PIPointDR, the AFAttribute list can be partitioned into distinct sublist
        // based on TimeMethod value.
        internal static System.Collections.Generic.IDictionary<RetrievalType, Tuple<System.Collections.Generic.IList<AFAttribute>, System.Collections.Generic.IList<int>>>
            PartitionByTimeMethod(System.Collections.Generic.IList<AFAttribute> attributeList)
        {
            // Stays true while every attribute seen so far is Automatic. The map is built only
            // once a non-Automatic attribute appears, so an empty or all-Automatic list returns
            // null. ListGetValue takes that null as the signal to read the whole list in one call.
            bool isFirstElement = true;
            System.Collections.Generic.IDictionary<RetrievalType, Tuple<System.Collections.Generic.IList<AFAttribute>, System.Collections.Generic.IList<int>>> retrieval_attributeList_map = null;
            for (int i = 0; i < attributeList.Count; i++)
            {
                AFAttribute attr = attributeList[i];
                // The cast requires every attribute's data reference to be a PIPointDR; any other
                // data reference type throws InvalidCastException here.
                RetrievalType retrievalType = ((Asset.DataReference.PIPointDR)attr.DataReference).TimeMethod;
                // Leading Automatic attributes fall through both branches untouched and are
                // collected later by the backfill below. Example: for [Automatic, Automatic,
                // Interpolated, Automatic, Before], indices 0 and 1 do nothing. The map is created
                // at index 2 with Automatic [0,1], index 3 joins Automatic and index 4 opens
                // Before, giving Automatic [0,1,3], Interpolated [2], Before [4].
                if (isFirstElement && (retrievalType != RetrievalType.Automatic))
                {
                    isFirstElement = false;
                    retrieval_attributeList_map = new System.Collections.Generic.Dictionary<RetrievalType, Tuple<System.Collections.Generic.IList<AFAttribute>, System.Collections.Generic.IList<int>>>();
                    // Every attribute before i is Automatic by construction, so all of them are
                    // copied into the Automatic bucket with their original positions.
                    if (i > 0)
                    {
                        var automaticAttrList = new System.Collections.Generic.List<AFAttribute>();
                        var automaticAttrIndexList = new System.Collections.Generic.List<int>();
                        for (int allAutomaticIndex = 0; allAutomaticIndex < i; allAutomaticIndex++)
                        {
                            automaticAttrList.Add(attributeList[allAutomaticIndex]);
                            automaticAttrIndexList.Add(allAutomaticIndex);
                        }
                        retrieval_attributeList_map[RetrievalType.Automatic] = new Tuple<System.Collections.Generic.IList<AFAttribute>, System.Collections.Generic.IList<int>>(automaticAttrList, automaticAttrIndexList);
                    }
                    System.Collections.Generic.List<AFAttribute> newRetrievalAttrList = new System.Collections.Generic.List<AFAttribute>();
                    System.Collections.Generic.List<int> newRetrievalAttrIndexList = new System.Collections.Generic.List<int>();
                    newRetrievalAttrList.Add(attr);
                    newRetrievalAttrIndexList.Add(i);
                    // Item2 keeps each attribute's position in the input list so that ListGetValue
                    // can put results back in the original order.
                    retrieval_attributeList_map[retrievalType] = new Tuple<System.Collections.Generic.IList<AFAttribute>, System.Collections.Generic.IList<int>>(newRetrievalAttrList, newRetrievalAttrIndexList);
                }
                else if (!isFirstElement)
                {
                    // Once the map exists, every attribute, Automatic included, is appended to the
                    // bucket of its own TimeMethod.
                    if (retrieval_attributeList_map.ContainsKey(retrievalType))
                    {
                        var entry = retrieval_attributeList_map[retrievalType];
                        entry.Item1.Add(attr);
                        entry.Item2.Add(i);
                    }
                    else
                    {
                        var newRetrievalAttrList = new System.Collections.Generic.List<AFAttribute>();
                        var newRetrievalAttrIndexList = new System.Collections.Generic.List<int>();
                        newRetrievalAttrList.Add(attr);
                        newRetrievalAttrIndexList.Add(i);
                        retrieval_attributeList_map[retrievalType] = new Tuple<System.Collections.Generic.IList<AFAttribute>, System.Collections.Generic.IList<int>>(newRetrievalAttrList, newRetrievalAttrIndexList);
                    }
                }
            }

            return retrieval_attributeList_map;
        }


        private static AFValues ListGetValueInternal(System.Collections.Generic.IList<AFAttribute> attributelist, AFTime timeContext, int mode)
        {
            bool isSnapshot = false;

            // A time at or past AFTime.MaxValue, or Current mode, turns the whole call into a
            // snapshot read whatever the mode value.
            if (timeContext >= AFTime.MaxValue || mode == (int)AFRetrievalMode.Current)
            {
                isSnapshot = true;
            }
            AFValues results = null;
            // Any exception in this block, including the ones thrown below, discards partial
            // results and switches to the per-attribute fallback in the catch.
            try
            {
                System.Collections.Generic.List<int> djIndices;
                System.Collections.Generic.Dictionary<int, Exception> errors;
                // When djIndices is returned, each attribute position maps to an index in
                // piPoints. A negative entry marks an attribute that did not resolve, and its
                // details are kept in errors.
                System.Collections.Generic.List<PIPoint> piPoints = PIPointDR.GetAFPoints(attributelist, out djIndices, out errors);

                // Without the index map, results are copied by position, so the point count must
                // equal the attribute count. Otherwise the exception sends the whole list to the
                // fallback.
                if (djIndices == null && piPoints.Count != attributelist.Count)
                {
                    throw new InvalidOperationException(OSIsoft.AF.Asset.DataReference.Properties.Resources.ERR_Unable_To_Resolve_Attributes_To_PI_Points);
                }

                PIPointList piPtList = new PIPointList(piPoints);

                AFListResults<PIPoint, AFValue> values = null;
                // One list call covers all points: a snapshot through PIBaseDR.TryGetEOSValues, an
                // interpolation at timeContext, or a recorded value in the given mode.
                if (isSnapshot)
                {
                    values = PIBaseDR.TryGetEOSValues(piPtList);
                }
                else if (mode == (int)AFRetrievalMode.Interpolated)
                {
                    values = piPtList.InterpolatedValue(timeContext);
                }
                else
                {
                    values = piPtList.RecordedValue(timeContext, (AFRetrievalMode)mode);
                }

                if (values == null)
                {
                    throw new InvalidOperationException(OSIsoft.AF.Asset.DataReference.Properties.Resources.ERR_No_Results_From_List_Call);
                }

                System.Collections.Generic.IList<AFValue> vals = values.Results;

                if (vals == null)
                {
                    throw new InvalidOperationException(OSIsoft.AF.Asset.DataReference.Properties.Resources.ERR_No_Results_From_List_Call);
                }

                // Rebuilds the output in attribute order. Example: djIndices [1, -1, 0] yields
                // vals[1], then an error value from GetExceptionForListCalls, then vals[0].
                if (djIndices != null)
                {
                    results = new AFValues();

                    for (int i = 0; i < attributelist.Count; i++)
                    {
                        // Negative index could occur in the case of a bad ptid
                        if (djIndices[i] < 0)
                        {
                            object ex = Asset.DataReference.PIPointDR.GetExceptionForListCalls(djIndices[i], i, errors);
                            AFValue error = new AFValue(ex, timeContext);
                            results.Add(error);
                        }
                        else
                        {
                            AFValue value = vals[djIndices[i]];
                            results.Add(value);
                        }
                    }
                }
                else
                {
                    results = new AFValues(vals.Count);
                    results.AddRange(vals);
                }

                //Consider Error as exception
                if (values.HasErrors)
                {
                    // Only PIPointInvalidException errors are handled. For any other per-point
                    // error, the attribute keeps whatever value the list call returned.
                    var dErrors = values.Errors;

                    if (dErrors != null)
                    {
                        foreach (var err in dErrors)
                        {
                            PIPointInvalidException invalid = err.Value as PIPointInvalidException;
                            if (invalid != null)
                            {
                                for (int i = 0; i < piPtList.Count; i++)
                                {
                                    // The error key is a PIPoint, so its position in piPtList is
                                    // found by equality and then mapped back to an attribute
                                    // position.
                                    if (piPtList[i].Equals(err.Key))
                                    {
                                        int index = i;
                                        // IndexOf returns the first attribute whose djIndices
                                        // entry equals i.
                                        if (djIndices != null)
                                        {
                                            index = djIndices.IndexOf(i); // i is the index into the piPointList.  Need index into attribute list
                                        }
                                        Asset.DataReference.PIPointDR dr = attributelist[index].DataReference as Asset.DataReference.PIPointDR;

                                        if (dr != null)
                                        {
                                            AFValue value;
                                            try
                                            {
                                                // HandleInvalidPtID runs before a single-point retry
                                                // in the same mode as the list call. A failure
                                                // becomes an error value in that attribute's slot
                                                // rather than aborting the list.
                                                dr.HandleInvalidPtID();

                                                if (isSnapshot)
                                                {
                                                    value = dr.GetValue(null, null, null, null);
                                                }
                                                else if (mode == (int)AFRetrievalMode.Interpolated)
                                                {
                                                    value = dr.InterpolatedValue(timeContext, null, null);
                                                }
                                                else
                                                {
                                                    value = dr.RecordedValue(timeContext, (AFRetrievalMode)mode, null, null);
                                                }
                                            }
                                            catch (Exception ex)
                                            {
                                                value = new AFValue(ex, timeContext);
                                            }

                                            results[index] = value;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
                // In the fallback, each attribute is read on its own through its DataReference in
                // the same mode. An exception for one attribute becomes an error value at its
                // position, so the output still has one entry per attribute.
                results = new AFValues();
                foreach (AFAttribute attr in attributelist)
                {
                    try
                    {
                        if (isSnapshot)
                        {
                            results.Add(attr.DataReference.GetValue(null, null, null));
                        }
                        else if (mode == (int)AFRetrievalMode.Interpolated)
                        {
                            results.Add(attr.DataReference.InterpolatedValue(timeContext, null, null));
                        }
                        else
                        {
                            results.Add(attr.DataReference.RecordedValue(timeContext, (AFRetrievalMode)mode, null, null));
                        }
                    }
                    catch (Exception ex)
                    {
                        AFValue value = new AFValue(ex, timeContext);
                        results.Add(value);
                    }
                }
            }
            return results;
        }

        /// <summary>
        /// Returns values for attributeList at timeContext, and mode is checked against both
        /// RetrievalType and AFRetrievalMode values. A mode that is neither None nor one of the
        /// listed AFRetrievalMode values gets an error value per attribute instead of an exception.
        /// </summary>
        public static AFValues ListGetValue(System.Collections.Generic.IList<AFAttribute> attributeList, AFTime timeContext, int mode)
        {
            if (attributeList == null)
            {
                throw new ArgumentNullException("attributeList");
            }

            // Mode 0, read as RetrievalType.None, lets each attribute's own TimeMethod decide how
            // it is read.
            if ((RetrievalType)mode == RetrievalType.None)
            {
                System.Collections.Generic.IDictionary<RetrievalType, Tuple<System.Collections.Generic.IList<AFAttribute>, System.Collections.Generic.IList<int>>> retrieval_attributeList_map = null;

                // With isAsync true, IsSnapshot is true only for AFTime.MinValue. AFTime.MaxValue
                // is not a snapshot here and still goes through partitioning.
                bool isSnapshot = IsSnapshot(timeContext, mode, true);

                if (!isSnapshot)
                {
                    // partition original list into small different sub lists based on actually TimeMethods in these attributes
                    retrieval_attributeList_map = PartitionByTimeMethod(attributeList);
                }

                // A null map means a snapshot, an empty list, or a list where every TimeMethod is
                // Automatic. All of these go to PIPointDR.GetValueInternal in one call, with a
                // null time for snapshots.
                if (retrieval_attributeList_map == null)
                {
                    AFTime? timeArg = isSnapshot ? null as AFTime?: timeContext;
                    return Asset.DataReference.PIPointDR.GetValueInternal(attributeList, null, timeArg);
                }

                AFValue[] results = new AFValue[attributeList.Count];
                foreach (KeyValuePair<RetrievalType, Tuple<System.Collections.Generic.IList<AFAttribute>, System.Collections.Generic.IList<int>>> entry in retrieval_attributeList_map)
                {
                    AFValues tempResult;
                    // Interpolated buckets use list interpolation unless timeContext is
                    // AFTime.MaxValue. Other buckets, and Interpolated at MaxValue, use the
                    // AFRetrievalMode mapped from their RetrievalType. At MaxValue,
                    // ListGetValueInternal then reads every bucket as a snapshot whatever that
                    // mode is.
                    if ((entry.Key == RetrievalType.Interpolated) && (timeContext != AFTime.MaxValue))// interpolated
                    {
                        tempResult = ListGetValueInternal(entry.Value.Item1, timeContext, (int)AFRetrievalMode.Interpolated);
                    }
                    else
                    {
                        AFRetrievalMode tempAFRetrievalMode = Asset.DataReference.PIBaseDR.ConvertRetrievalTypeToAFRetrievalMode(entry.Key);
                        tempResult = ListGetValueInternal(entry.Value.Item1, timeContext, (int)tempAFRetrievalMode);
                    }
                    // merge all results according to corresponding indexes  
                    for (int i = 0; i < tempResult.Count; i++)
                    {
                        // tempResult[i] belongs to the bucket's i-th attribute, whose input
                        // position is Item2[i]. Each ListGetValueInternal path returns one value
                        // per input attribute, and each attribute sits in exactly one bucket, so
                        // every slot of results is filled.
                        results[entry.Value.Item2[i]] = tempResult[i];
                    }
                }

                AFValues retValues = new AFValues(results.Length);
                for (int i = 0; i < results.Length; i++)
                {
                    retValues.Add(results[i]);
                }
                return retValues;
            }
            else if (mode == (int)AFRetrievalMode.Interpolated)
            {
                AFValues results = null;
                if (timeContext != AFTime.MaxValue)
                {
                    results = ListGetValueInternal(attributeList, timeContext, (int)AFRetrievalMode.Interpolated);
                }
                else//if the timecontext is MaxValue, change to get special value at this point instead of interpolated
                {
                    results = Asset.DataReference.PIPointDR.GetValueInternal(attributeList, null, timeContext);
                }

                return results;
            }
            else if (mode == (int)AFRetrievalMode.Current
                  || mode == (int)AFRetrievalMode.AtOrBefore
                  || mode == (int)AFRetrievalMode.AtOrAfter
                  || mode == (int)AFRetrievalMode.ByTime
                  || mode == (int)AFRetrievalMode.Before
                  || mode == (int)AFRetrievalMode.After
                )
            {
                // These modes pass through unchanged; Current becomes a snapshot read inside
                // ListGetValueInternal.
                return ListGetValueInternal(attributeList, timeContext, mode);
            }
            else
            {
                AFValues errorValues = new AFValues();
                // One AFValue holding the message text is added once per attribute, so the output
                // length still matches the input.
                AFValue val = new AFValue("Unsupported retrieval mode", timeContext);
                for (int i = 0; i < attributeList.Count; i++)
                {
                    errorValues.Add(val);
                }
                return errorValues;
            }
        }

        /// <summary>
        /// Stays null until IsAFSDK27 first runs, then holds its answer for the life of the
        /// process.
        /// </summary>
        private static bool? gIsAFSDK27 = null;

        private static bool IsAFSDK27()
        {
            if (gIsAFSDK27 != null)
            {
                return gIsAFSDK27.Value;
            }

            PISystems systems = new PISystems();
            string strVer = systems.Version;

            // strver can be "x.y.z.w", where z is a build number
            string[] versionArray = strVer.Split(new char[] { '.' });
            System.Version currentSDKVersion = new System.Version(System.Convert.ToInt32(versionArray[0], System.Globalization.CultureInfo.InvariantCulture), System.Convert.ToInt32(versionArray[1], System.Globalization.CultureInfo.InvariantCulture));
            System.Version version27 = new System.Version(2, 7);
            gIsAFSDK27 = currentSDKVersion >= version27;

            return gIsAFSDK27.Value;
        }

        // time context min time is considered as a snapshot
        internal static bool IsSnapshot(AFTime timeContext, int mode, bool isAsync)
        {
            // Examples: SDK 2.6, not async, AFTime.MaxValue gives true; the same call with isAsync
            // true gives false. Any SDK with isAsync true and AFTime.MinValue gives true, and
            // every other time returns false.
            bool isSnapshot = false;

            // AFTime.MinValue is a special case which is considered as a snapshot
            // It will not be considered for AFSDK version earlier than 2.7
            if ((IsAFSDK27() || isAsync) && (timeContext == AFTime.MinValue))
            {
                isSnapshot = true;
            }

            // AFTime.MaxValue is a snapshot for AFSDK version earlier than 2.7
            else if ((!IsAFSDK27() && !isAsync) && (timeContext == AFTime.MaxValue))
            {
                isSnapshot = true;
            }

            return isSnapshot;
        }
    }
}
