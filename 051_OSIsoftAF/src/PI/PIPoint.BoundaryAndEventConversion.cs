/*
 * Resolves PI points from AF path tokens and wraps them as AFAttribute objects. It converts AF
 * update options and AF values, including system states and annotations, into MDA event batches
 * for writing. It also edits the values returned by interpolated and filtered queries so that the
 * first and last entries sit on the requested boundary times. The boundary handlers change the
 * caller's list in place. The filtered variants call AutoConnect and fetch extra filtered events
 * from Stream before they edit the list. The batch converters put per-value failures into a lazily
 * created AFErrors and return a parallel list of the accepted values, so results can be matched
 * back to the AF values.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Text;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Data;
using OSIsoft.AF.Support;
using OSIsoft.AF.Time;
using OSIsoft.AF.Diagnostics;
using OSIsoft.AF.Search;
using OSIsoft.AF.UnitsOfMeasure;
using OSIsoft.AF.Properties;

using MDA = OSIsoft.PI.Net;

namespace OSIsoft.AF.PI
{
    /// <summary>
    /// The PI Point represents a connection to a PI Data Archive point.  A PIPoint is identified by its point ID, and holds information about
    /// the point on the PI Data Archive (e.g., name, descriptor, point class, etc.). A PIPoint needs to be connected to the PI Data Archive
    /// in order to allow data queries.
    /// <para/>A PIPoint object can also represent a point sought on a PI Data Archive by name.
    /// <para/>Any changes to the point's attributes (for example, point class) affect not only the PIPoint itself but all references to that point.  
    /// These changes take effect immediately.
    /// </summary>
    public sealed partial class PIPoint : IAFNamedObject, IComparable, IComparable<PIPoint>, IEquatable<PIPoint>
    {
        /// <summary>
        /// Find the matching item(s) in the PI Collection, AF Elements or AF Attributes
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Reliability", "CA2000:DisposeObjectsBeforeLosingScope", Justification = "AFAttribute pipoint attribute.")]
        internal static AFObject FindItemsInCollection(ref AFPathToken pathToken, PIServer piServer, bool handlePathInName, bool returnFoundItems, out IList<AFObject> foundItems)
        {
            // Without a server no search can run, so both the return value and foundItems are
            // null.
            if (piServer == null)
            {
                foundItems = null;
                return null;
            }

            // A name-or-ID token is looked up by its Name only. An empty or null name, or a name
            // with no matching point, gives null results rather than an exception.
            if (pathToken.IsNameOrID)
            {
                PIPoint pipoint;

                if (!string.IsNullOrEmpty(pathToken.Name) &&
                    TryFindPIPoint(piServer, pathToken.Name, out pipoint))
                {
                    // PIServer in the search is optional.  In this case, PIServer is needed.
                    Debug.Assert(pipoint.Server == piServer);

                    // The single match is wrapped as an AFAttribute and passed to
                    // AFCollection.AddFoundItem together with returnFoundItems, which produces
                    // both the return value and foundItems.
                    return AFCollection.AddFoundItem(new OSIsoft.AF.Asset.AFAttribute(pipoint), returnFoundItems, out foundItems);
                }
                else
                {
                    foundItems = null;
                    return null;
                }
            }
            else
            {
                // Each path filter becomes one equality PIPointQuery on a point attribute, and all
                // of them go to a single FindPIPoints call. For example, a Template filter
                // "classic" becomes ptclassname = classic, and a UOM filter becomes an engunits
                // condition.
                int nquery = pathToken.Filters.Count;
                List<PIPointQuery> queryList = new List<PIPointQuery>(nquery);
                for (int i = 0; i < nquery; ++i)
                {
                    AFPathFilter filter = pathToken.Filters[i];
                    switch (filter.Type)
                    {
                        case AFPathFilterType.Name:
                            queryList.Add(new PIPointQuery("tag", AFSearchOperator.Equal, filter.Expression));
                            break;
                        case AFPathFilterType.Template:
                            queryList.Add(new PIPointQuery("ptclassname", AFSearchOperator.Equal, filter.Expression));
                            break;
                        case AFPathFilterType.Category:
                            queryList.Add(new PIPointQuery("pointsource", AFSearchOperator.Equal, filter.Expression));
                            break;
                        case AFPathFilterType.Description:
                            queryList.Add(new PIPointQuery("descriptor", AFSearchOperator.Equal, filter.Expression));
                            break;
                        case AFPathFilterType.Type:
                            queryList.Add(new PIPointQuery("pointtype", AFSearchOperator.Equal, filter.Expression));
                            break;
                        case AFPathFilterType.UOM:
                            queryList.Add(new PIPointQuery("engunits", AFSearchOperator.Equal, filter.Expression));
                            break;
                        default:
                            // Filter types without a mapping above throw NotSupportedException
                            // rather than being ignored, so the search never runs with a silently
                            // widened query.
                            throw new NotSupportedException(AFSupport.FormatString(Resources.ERR_UNSUPPORTED_PATH_FILTER, filter.Type, AFIdentity.Attribute));
                    }
                }

                IEnumerable<PIPoint> foundPoints = FindPIPoints(piServer, queryList);

                // The first point found becomes the return value. When returnFoundItems is false,
                // the loop stops right after it and foundItems stays null. When it is true, every
                // point, including the first, is added to foundItems.
                OSIsoft.AF.Asset.AFAttribute foundMatchingPIPoint = null;
                foundItems = null;
                // A null result from FindPIPoints leaves both the return value and foundItems
                // null, even when returnFoundItems is true.
                if (foundPoints != null)
                {
                    if (returnFoundItems)
                    {
                        foundItems = new List<AFObject>();
                    }

                    foreach (PIPoint pt in foundPoints)
                    {
                        OSIsoft.AF.Asset.AFAttribute temp = new OSIsoft.AF.Asset.AFAttribute(pt);

                        if (foundMatchingPIPoint == null)
                        {
                            foundMatchingPIPoint = temp;
                            if (!returnFoundItems)
                                break;
                        }

                        foundItems.Add(temp);
                    }
                }

                return foundMatchingPIPoint;
            }
        }

        /// <summary>
        /// Disposes every StreamQuery in the list, clears the list, and sets the caller's variable
        /// to null through the ref, so a second call on the same variable does nothing.
        /// </summary>
        private static void DisposeQueryList(ref List<MDA.StreamQuery> list)
        {
            if (list != null)
            {
                foreach (MDA.StreamQuery query in list)
                    query.Dispose();
                list.Clear();
                list = null;
            }
        }

        /// <summary>
        /// Maps each listed AFUpdateOption to its MDA write mode one-to-one. Any value not listed
        /// falls back to Insert instead of throwing.
        /// </summary>
        internal static MDA.EventWriteMode ConvertAFUpdateOption(AFUpdateOption option)
        {
            MDA.EventWriteMode mdaOption = MDA.EventWriteMode.Insert;
            switch (option)
            {
                case AFUpdateOption.Insert:
                    mdaOption = MDA.EventWriteMode.Insert;
                    break;
                case AFUpdateOption.InsertNoCompression:
                    mdaOption = MDA.EventWriteMode.InsertWithoutCompression;
                    break;
                case AFUpdateOption.NoReplace:
                    mdaOption = MDA.EventWriteMode.NoReplace;
                    break;
                case AFUpdateOption.Replace:
                    mdaOption = MDA.EventWriteMode.Replace;
                    break;
                case AFUpdateOption.ReplaceOnly:
                    mdaOption = MDA.EventWriteMode.ReplaceOnly;
                    break;
                case AFUpdateOption.Remove:
                    mdaOption = MDA.EventWriteMode.Remove;
                    break;
                default:
                    mdaOption = MDA.EventWriteMode.Insert;
                    break;
            }

            return mdaOption;
        }

        /// <summary>
        /// The lock object used in thread-safe operations on the PIPoint object.
        /// </summary>
        /// <remarks>
        ///   PIPoint object manages two layers of state, the information that individual PIPoint contains and also tracks PI Data Point state information which may differ from the PIPoint
        ///   to represent the PI Data Point in a different poisition and context. Thread-safety guarantees will make sure querying different tags will not cause any conflicts.
        ///   However, modifying attributes of PIPoints objects which represent the same PI Data Point are not guaranteed to be thread-safe.
        /// </remarks>
        private object LockObject
        {
            // Locks on the Stream when one exists and on this PIPoint otherwise, so callers get a
            // usable lock object even before a stream is attached.
            get { return this.Stream == null ? (object)this : (object)this.Stream; }
        }

        /// <param name="piServer">PIServer which Stream is from.</param>
        /// <param name="pistat">Contains the error.</param>
        /// <param name="option">A value that specifies the desired behavior of the call. Options allowed values are AFUpdateOption.NoReplace and AFUpdateOption.ReplaceOnly.</param>
        private static void HandlePIExceptionForUpdateValue(PIServer piServer, MDA.PIStatus pistat, AFUpdateOption option)
        {
            // Only two status code and option pairs are swallowed: -109 with NoReplace and -11073
            // with ReplaceOnly. The same codes with any other option, and every other code, are
            // converted by PIServer and thrown.
            int pistatCode = pistat.Code;
            if ((pistatCode == -109 && option == AFUpdateOption.NoReplace) ||
                (pistatCode == -11073 && option == AFUpdateOption.ReplaceOnly))
            {
                return;
            }

            throw PIServer.ConvertPIStatusToException(piServer, pistat);
        }

        internal static string IdentityString
        {
            get
            {
                // Looks up the localized identity text from resources. If the resource is missing
                // or empty, it falls back to the literal "PI Point".
                string IDplusE = "ENUM_AFIdentity_PIPoint";
                string rtnStr = OSIsoft.AF.Properties.Resources.ResourceManager.GetString(IDplusE);
                if (string.IsNullOrEmpty(rtnStr))
                {
                    rtnStr = "PI Point";  // fall back
                }
                return rtnStr;
            }
        }

        /// <summary>
        /// ID encoding is "?" followed by the ID formatted with the invariant culture. For example,
        /// ID 42 gives "?42", whatever the current culture.
        /// </summary>
        internal string EncodeName(AFEncodeType encodeType)
        {
            if (encodeType == AFEncodeType.ID)
                return "?" + ID.ToString(CultureInfo.InvariantCulture);

            string name = Name;
            switch (encodeType)
            {
                // These three encodings return the plain Name. They fall back to "?"+ID only when
                // Name is null.
                case AFEncodeType.Name:
                case AFEncodeType.ShortName:
                case AFEncodeType.LongName:
                    if (name == null)
                        name = "?" + ID.ToString(CultureInfo.InvariantCulture);
                    break;

                // For example, ID 42 and name "Tag1" give "?42;Tag1". A null name collapses to
                // just "?42" with no separator.
                case AFEncodeType.IDThenName:
                    if (name == null)
                        return "?" + ID.ToString(CultureInfo.InvariantCulture);
                    return "?" + ID.ToString(CultureInfo.InvariantCulture) + ";" + name;

                // For example, ID 42 and name "Tag1" give "Tag1;?42". A null name again gives only
                // "?42".
                case AFEncodeType.NameThenID:
                    if (name == null)
                        return "?" + ID.ToString(CultureInfo.InvariantCulture);
                    return name + ";?" + ID.ToString(CultureInfo.InvariantCulture);

                // The name, or "?"+ID when Name is null, is formatted with IdentityString through
                // FMT_FRIENDLY_NAME in the current culture.
                case AFEncodeType.FriendlyName:
                    if (name == null)
                        name = "?" + ID.ToString(CultureInfo.InvariantCulture);
                    return AFObject.CurrentCultureFormat(OSIsoft.AF.Properties.Resources.FMT_FRIENDLY_NAME, IdentityString, name);

                // Encodings without a case here behave like Name.
                default:
                    if (name == null)
                        name = "?" + ID.ToString(CultureInfo.InvariantCulture);
                    break;
            }

            return name;
        }

        private void AutoConnect()
        {
            // Makes sure the server is connected before Stream is used.
            Server.AutoConnect(true, false);

            // If the server's channel is no longer the one the stream was bound to, the stream is
            // fetched again by the same ID on the server's current channel. Later stream calls
            // then go through that channel.
            if (!Server.Channel.Equals(this.Stream.Channel))
            {
                this.Stream = PIMDAHelper.StreamGetStream(Server.Channel, this.Stream.ID);
            }
        }

        /// <summary>
        /// Used internally to copy the point attributes to another PIPoint object instance in order to update the internal point attributes when modified.
        /// </summary>
        internal void CopyStreamInfoTo(PIPoint destinationPoint)
        {
            // Copying a point onto itself is skipped.
            if (this == destinationPoint)
            {
                return;
            }

            this.Stream.CopyTo(destinationPoint.Stream);
        }

        internal void HandleInterpolatedBoundary(IList<OSIsoft.AF.Asset.AFValue> rtnValues, OSIsoft.AF.Time.AFTimeRange timerange)
        {
            // A null or empty list is rejected with ArgumentNullException, because both boundary
            // helpers index rtnValues[0] without checking.
            int count = rtnValues != null ? rtnValues.Count : 0;
            if (count == 0)
            {
                throw new ArgumentNullException("rtnValues");
            }

            // The special path applies only when start equals end and exactly two values came
            // back. It is decided before HandleInterpolatedAtStart runs, because that call can
            // modify the list.
            bool bstartequalend = ((timerange.StartTime == timerange.EndTime) && (count == 2));

            // The same GetValues function is used to get both the Start and End RecordedValue, so it's good to treat Start and End separately.
            HandleInterpolatedAtStart(rtnValues, timerange.StartTime, false);

            // starttime == endtime -- behaves like this is the start
            if (bstartequalend)
            {
                // After the start is handled, a second value at or after the end time is dropped,
                // leaving only the start value.
                if (rtnValues.Count == 2 && rtnValues[1].Timestamp >= timerange.EndTime)
                {
                    // We only handle the AFValues[0]'s situation here. Deal with [1] in the later on.
                    rtnValues.RemoveAt(1);
                }

                // With one value left, the end handling is skipped here. The caller adds or
                // removes NoData as needed.
                if (rtnValues.Count == 1)
                {
                    // The result value set only contains one value, and that is the interpolated AFValue at the end time, handle it outside to add NoData
                    // if necessary and remove it while it's earlier than the startTime.
                    return;
                }
            }

            // In every other case the last value is aligned to the end time, possibly by
            // interpolating with the value before it.
            HandleInterpolatedAtEnd(rtnValues, timerange.EndTime);
        }

        internal void HandleInterpolatedAtStart(IList<OSIsoft.AF.Asset.AFValue> rtnValues, AFTime requestTime, bool bReverse)
        {
            int count = rtnValues.Count;
            // ticksDiff is requestTime minus the first value's time. Forward, a first value 100
            // ticks after the request gives -100, so it is snapped and kept. A value 200 ticks
            // after gives -200, which is below -155 and throws. A value before the request gives a
            // positive difference, which leads to interpolation.
            long ticksDiff = (requestTime - rtnValues[0].Timestamp).Ticks;
            long maxDiffTicks = 0;

            // In reverse the sign is flipped and the tolerance widens to 155 ticks on either side.
            // For example, a first value 100 ticks before the request is simply restamped.
            if (bReverse)
            {
                ticksDiff = -ticksDiff;
                maxDiffTicks = 155;
            }

            if (ticksDiff < -155)
            {
                throw new InvalidOperationException(Resources.ERR_INSUFFICIENT_EVENTS_FOR_INTERPOLATION);
            }
            else if (ticksDiff <= maxDiffTicks)
            {
                rtnValues[0].Timestamp = requestTime;
                return;
            }

            AFValue intpolatedEvent = null;
            if (bReverse)
            {
                //  If the archive does not have a value at or before the requested time, then Interpolation over [-1, 0] return NoData
                if (count == 1)   //  rtnValues[1]: NoData from the interpolation of [0,1]
                {
                    // Reverse with a single value: that value is replaced by NoData at the request
                    // time.
                    rtnValues[0] = AFValue.CreateSystemStateValue(AFSystemStateCode.NoData, requestTime);
                    return;
                }

                if (count == 2)
                {
                    // Reverse with two values, where [0] is NoData, [1] is not, and Future is set:
                    // [1] is replaced with NoData at the request time and [0] is left as it is.
                    if (rtnValues[0].IsNoDataState && !rtnValues[1].IsNoDataState && this.Future)
                    {
                        rtnValues[1] = AFValue.CreateSystemStateValue(AFSystemStateCode.NoData, requestTime);
                        return;
                    }
                }

                // Reverse with Step set or a non-good [1]: no interpolation. [1] must not be later
                // than the request under PI precision, otherwise this throws. [0] then takes the
                // request time and a copy of [1]'s measurement without status info.
                if (this.Step || !rtnValues[1].IsGood)
                {
                    //  For step mode or non-good state, cannot interpolate over the closest events - return the event at the end of the range, and update its timestamp
                    if (AFTime.CompareWithPIPrecision(rtnValues[1].Timestamp, requestTime) == 1)  //  [1]'s time is in the future
                        throw new InvalidOperationException(Resources.ERR_TOO_MANY_OUTSIDE_EVENTS_FOR_INTERPOLATION);

                    rtnValues[0].Timestamp = requestTime;
                    rtnValues[0].Measurement = rtnValues[1].Measurement.CloneWithoutStatusInfoForInterpolatedValue();
                    return;
                }
                else
                {
                    //  Interpolate
                    intpolatedEvent = AFValues.ComputeInterpolatedValue(rtnValues[1], rtnValues[0], requestTime);
                }
            }
            else   // FORWARD
            {
                //  If the archive does not have a value at or before the requested time, then Interpolation over [-1, 0] return NoData
                if (count == 2)   //  rtnValues[1]: NoData from the interpolation of [1,0]
                {
                    // Forward with two values, where [1] is NoData, [0] is not, and Future is set:
                    // [0] becomes NoData at the request time.
                    if (rtnValues[1].IsNoDataState && !rtnValues[0].IsNoDataState && this.Future)
                    {
                        rtnValues[0] = AFValue.CreateSystemStateValue(AFSystemStateCode.NoData, requestTime);
                        return;
                    }
                }

                // This check comes before the count check below, because the step or non-good case
                // needs only [0]. It keeps [0]'s value, moves it to the request time and clears
                // its status info.
                if (this.Step || !rtnValues[0].IsGood)
                {
                    //  For step mode or non-good state, cannot interpolate over the closest events - return the event at the end of the range, and update its timestamp
                    rtnValues[0].Timestamp = requestTime;
                    rtnValues[0].ClearStatusInfoForInterpolatedValue();
                    return;
                }

                // Forward interpolation needs a second event after the request time, so a single
                // value here throws.
                if (count == 1)  //  [1] missing
                {
                    throw new InvalidOperationException(Resources.ERR_INSUFFICIENT_EVENTS_FOR_INTERPOLATION);
                }

                //  Interpolate
                intpolatedEvent = AFValues.ComputeInterpolatedValue(rtnValues[0], rtnValues[1], requestTime);
            }

            // The interpolated value is coerced to this point's PointType precision before it
            // replaces [0]. Only the first entry of the list changes.
            AFValueConverter.CoerceInterpolatedEventToPointTypePrecision(intpolatedEvent, this.PointType);
            rtnValues[0] = intpolatedEvent;
        }

        private void HandleInterpolatedAtEnd(IList<OSIsoft.AF.Asset.AFValue> rtnValues, AFTime requestTime)
        {
            //Handle EndTime for interpolation: [timerange.EndTime, +1] is the closest range to timerange.EndTime
            int count = rtnValues.Count;
            // The last value is compared with the request time at PI precision. Earlier (-1)
            // leaves it untouched, equal (0) restamps it, and later (1) needs the preceding value.
            OSIsoft.AF.Asset.AFValue afVal = rtnValues[count - 1];
            int result = AFTime.CompareWithPIPrecision(afVal.Timestamp, requestTime);
            if (result == -1)   //  past time
                return;

            if (result < 1)   //  not a future time
            {
                afVal.Timestamp = requestTime;
                return;
            }

            // A later last value with nothing before it cannot be interpolated back, so this
            // throws.
            if (count == 1)  //  Missing [-1]
            {
                throw new InvalidOperationException(Resources.ERR_INSUFFICIENT_EVENTS_FOR_INTERPOLATION);
            }

            OSIsoft.AF.Asset.AFValue afVal2 = rtnValues[count - 2];

            // With Step set or a non-good preceding value, the last entry takes the request time
            // and the preceding value's measurement without status info, instead of an
            // interpolated value.
            if (this.Step || !afVal2.IsGood)
            {
                //  For step mode or unknown state, cannot interpolate over the closest events - return the event at the end of the range, and update its timestamp
                afVal.Timestamp = requestTime;
                afVal.Measurement = afVal2.Measurement.CloneWithoutStatusInfoForInterpolatedValue();
                return;
            }

            //  Interpolate
            var interpFC = AFValues.ComputeInterpolatedValue(afVal2, afVal, requestTime);
            AFValueConverter.CoerceInterpolatedEventToPointTypePrecision(interpFC, this.PointType);
            rtnValues[count - 1] = interpFC;
        }

        /// <summary>
        /// Returns 1 for true and 0 for false as an sbyte.
        /// </summary>
        sbyte BoolToByte(bool flag)
        {
            if (flag)
                return (sbyte)1;
            return (sbyte)0;
        }
        /// <summary>
        /// bFoundR and bFoundR1 mark whether the start and end boundaries need a server-side
        /// filtered event. A nonzero comparison of the boundary time with the nearest returned
        /// timestamp sets them. The sign of that comparison sets bStartExceed and bEndExceed, which
        /// later decide between inserting and replacing.
        /// </summary>
        internal void HandleFilterInterpolatedBoundary(IList<OSIsoft.AF.Asset.AFValue> rtnValues, AFTimeRange timerange, string filterExpression, bool bShowFilter)
        {
            bool bFoundR, bFoundR1, bEndExceed, bStartExceed;
            bFoundR = bFoundR1 = bEndExceed = bStartExceed = false;
            AFTime exactStartTime = timerange.StartTime;
            AFTime exactEndTime = timerange.EndTime;
            int count = rtnValues.Count;
            if (count == 0)
            {
                // An empty list needs both boundaries fetched.
                bFoundR1 = bFoundR = true;
            }
            else if (count == 1)
            {
                // A single value is compared against both the start and the end time, since it is
                // both the first and the last entry.
                int r = CompareRequestTimetoPITime(exactStartTime, rtnValues[0].Timestamp);
                if (r != 0)
                {
                    bFoundR = true;
                    if (r < 0) bStartExceed = true;
                }
                r = CompareRequestTimetoPITime(exactEndTime, rtnValues[0].Timestamp);
                if (r != 0)
                {
                    bFoundR1 = true;
                    if (r > 0) bEndExceed = true;
                }
            }
            else
            {
                int r = CompareRequestTimetoPITime(exactStartTime, rtnValues[0].Timestamp);
                if (r != 0)
                {
                    bFoundR = true;
                    if (r < 0) bStartExceed = true;
                }
                r = CompareRequestTimetoPITime(exactEndTime, rtnValues[count - 1].Timestamp);
                if (r != 0)
                {
                    bFoundR1 = true;
                    if (r > 0) bEndExceed = true;
                }
            }

            // check on whether we need to do something at the start.
            List<DateTime> requestTimes = new List<DateTime>();
            if (bFoundR) requestTimes.Add((DateTime)exactStartTime);
            if (bFoundR1) requestTimes.Add((DateTime)exactEndTime);
            // When both boundaries already line up, no server call is made.
            if (requestTimes.Count == 0)
                return;

            // AutoConnect runs first so that Stream is bound to the server's current channel
            // before the filtered query.
            AutoConnect();
            AFValues filteredEvents = null;
            try
            {
                // One filtered event is requested per boundary time, so either one or two are
                // expected. Zero, or more than two, is an error.
                filteredEvents = AFValueCollectionToAFValues(PIMDAHelper.StreamGetFilteredEvents(this.Stream, requestTimes, filterExpression, true, GetEventFactory()));
                if (filteredEvents.Count == 0 || filteredEvents.Count > 2)
                    throw new InvalidOperationException(Resources.ERR_INVALID_FILTERED_EVENT_COUNT_FOR_INTERPOLATION);
            }
            catch (Exception ex)
            {
                // ConvertAndThrowException normally throws a converted exception. The bare throw
                // rethrows the original if it returns.
                PIException.ConvertAndThrowException(this.Server, ex, null);
                throw;
            }

            // status for the server side calc event.  This is set if the returned event list is missing one entry.
            bool bFilterStatus = false;
            // Fewer events than request times is accepted only when the first returned event is a
            // filter event. bFilterStatus then tells the end handling to build its value from that
            // event.
            if (requestTimes.Count > filteredEvents.Count)
            {
                if (!IsFilterEvent(filteredEvents[0]))
                    throw new InvalidOperationException(Resources.ERR_INVALID_FILTERED_EVENT_COUNT_FOR_INTERPOLATION);
                bFilterStatus = true;
            }

            if (bFoundR)
            {
                // The first filtered event is restamped to the exact start time before it is
                // compared or inserted.
                AFValue current = filteredEvents[0];
                current.Timestamp = exactStartTime;
                bool bcurrentfliter = IsFilterEvent(current);

                if (count == 0)
                {
                    // For an empty list, the start event is added unless it is a filter event and
                    // bShowFilter is false.
                    if (!bcurrentfliter || bShowFilter) rtnValues.Add(current);
                }
                else
                {
                    // When both the new start event and the existing first value are filter
                    // events, they are merged. The new event is inserted only if the existing one
                    // lies at or after the end time; otherwise the existing one is moved to the
                    // start.
                    if (bcurrentfliter && IsFilterEvent(rtnValues[0]))
                    {
                        if (rtnValues[0].Timestamp >= exactEndTime)
                        {
                            rtnValues.Insert(0, current);
                        }
                        else
                            rtnValues[0].Timestamp = exactStartTime;
                    }
                    else
                    {
                        // If bStartExceed is set, the forward start handler decides replacement
                        // against the existing first value. Otherwise the event is prepended when
                        // it is visible.
                        if (bStartExceed)
                            HandleFilterInterpStartEvent(rtnValues, current, timerange, filterExpression, bShowFilter, true, false);
                        else if (!bcurrentfliter || bShowFilter)
                            rtnValues.Insert(0, current);
                    }
                }
            }
            if (bFoundR1)
            {
                AFValue current = null;
                bool bfilter;
                // With a missing end event, the end value is built as a Bad value. It carries the
                // first filtered event's Value at the exact end time with no UOM, and it is
                // treated as filtered.
                if (bFilterStatus)
                {
                    current = new OSIsoft.AF.Asset.AFValue(filteredEvents[0].Value, exactEndTime, (OSIsoft.AF.UnitsOfMeasure.UOM)null, AFValueStatus.Bad);
                    bfilter = true;
                }
                else
                {
                    current = filteredEvents[filteredEvents.Count - 1];
                    current.Timestamp = exactEndTime;
                    bfilter = IsFilterEvent(current);
                }

                // A filtered end value is dropped unless bShowFilter is set. With bEndExceed the
                // last entry is replaced or removed; otherwise the end value is appended only when
                // kept.
                bool btoremove = (bfilter) && (!bShowFilter);
                if (bEndExceed)
                {
                    if (btoremove)
                        rtnValues.RemoveAt(rtnValues.Count - 1);
                    else
                        rtnValues[rtnValues.Count - 1] = current;
                }
                else if (!btoremove)
                {
                    rtnValues.Add(current);
                }
            }
        }

        /// <summary>
        /// Single-boundary overload used for one start time in either direction. When bForward is
        /// false, the comparison is negated so that bExceed keeps the same meaning whichever way
        /// the query ran.
        /// </summary>
        internal void HandleFilterInterpolatedBoundary(IList<OSIsoft.AF.Asset.AFValue> rtnValues, AFTime startTime, string filterExpression, bool bShowFilter, bool bForward)
        {
            bool bFoundR, bExceed;
            bFoundR = bExceed = false;
            int count = rtnValues.Count;
            if (count == 0)
            {
                bFoundR = true;
            }
            else
            {
                int r = CompareRequestTimetoPITime(startTime, rtnValues[0].Timestamp);
                if (r != 0)
                {
                    bFoundR = true;
                    if (!bForward) r = -r;
                    if (r < 0) bExceed = true;
                }
            }

            if (!bFoundR)
                return;

            List<DateTime> requestTimes = new List<DateTime>();
            requestTimes.Add((DateTime)startTime);
            AutoConnect();
            AFValues filteredEvents = null;
            try
            {
                // Exactly one filtered event must come back for the single request time.
                filteredEvents = AFValueCollectionToAFValues(PIMDAHelper.StreamGetFilteredEvents(this.Stream, requestTimes, filterExpression, true, GetEventFactory()));
                if (filteredEvents.Count != 1)
                    throw new InvalidOperationException(Resources.ERR_INVALID_FILTERED_EVENT_COUNT_FOR_INTERPOLATION);
            }
            catch (Exception ex)
            {
                PIException.ConvertAndThrowException(this.Server, ex, null);
                throw;
            }

            AFValue current = filteredEvents[0];
            current.Timestamp = startTime;
            bool bcurrentfliter = IsFilterEvent(current);

            if (count == 0)
            {
                if (!bcurrentfliter || bShowFilter) rtnValues.Add(current);
            }
            else
            {
                // When both values are filter events, a forward or exceeding case restamps the
                // existing first value. Otherwise the new event is inserted in front of it.
                if (bcurrentfliter && IsFilterEvent(rtnValues[0]))
                {
                    if (bForward || bExceed)
                    {
                        rtnValues[0].Timestamp = startTime;
                    }
                    else
                    {
                        rtnValues.Insert(0, current);
                    }
                }
                else
                {
                    // A zero-length range at startTime is built because the start handler reads
                    // its start time. bCalledFromRecordedValueByCount true makes that handler skip
                    // its end-time checks.
                    if (bExceed)
                    {
                        AFTimeRange range = new AFTimeRange(startTime, startTime);
                        HandleFilterInterpStartEvent(rtnValues, current, range, filterExpression, bShowFilter, bForward, true);
                    }
                    else if (!bcurrentfliter || bShowFilter)
                        rtnValues.Insert(0, current);
                }
            }
        }

        private void HandleFilterInterpStartEvent(IList<OSIsoft.AF.Asset.AFValue> rtnValues, AFValue interpEvent, AFTimeRange timerange, string filterExpression, bool bShowFilter, bool bForward, bool bCalledFromRecordedValueByCount)
        {
            // A null or empty list is rejected, since the method always inspects rtnValues[0].
            if (rtnValues == null || rtnValues.Count == 0)
                throw new ArgumentNullException("rtnValues");
            AFTime exactTime = timerange.StartTime;
            AFValue rtnValueZero = rtnValues[0];
            // Forward requires the first value to be strictly after the exact time, and reverse
            // strictly before it. Otherwise there is nothing to replace, and this throws.
            if (bForward)
            {
                if (rtnValueZero.Timestamp >= exactTime)
                    throw new InvalidOperationException(Resources.ERR_INSUFFICIENT_EVENTS_FOR_INTERPOLATION);
            }
            else
            {
                if (rtnValueZero.Timestamp <= exactTime)
                    throw new InvalidOperationException(Resources.ERR_INSUFFICIENT_EVENTS_FOR_INTERPOLATION);
            }

            bool bFilteredCurrent = IsFilterEvent(rtnValueZero);
            bool bFilteredInterp = IsFilterEvent(interpEvent);
            // A filtered first value paired with an unfiltered interpolated event: the
            // interpolated event replaces it. In forward mode the next filtered event from
            // exactTime is then looked up, to restore a filter marker that may have been
            // overwritten.
            if (bFilteredCurrent && !bFilteredInterp) 	// replace
            {
                rtnValues[0] = interpEvent;
                if (bForward)
                {
                    AutoConnect();
                    IReadOnlyCollection<AFValue> tempValues;
                    try
                    {
                        tempValues = PIMDAHelper.StreamGetFilteredEvents(this.Stream, (DateTime)exactTime, 1, false, false, filterExpression, true, GetEventFactory());
                    }
                    catch (Exception ex)
                    {
                        PIException.ConvertAndThrowException(this.Server, ex, null);
                        throw;
                    }

                    var afvals = AFValueCollectionToAFValues(tempValues);
                    if (afvals.Count > 0)
                    {
                        // A returned filter event is kept only in count mode or when it lies
                        // before the range end. It goes in at index 1 if it is earlier than the
                        // current second value, or is appended when the list has one entry.
                        if (IsFilterEvent(afvals[0]))
                        {
                            if (bCalledFromRecordedValueByCount ||
                                        afvals[0].Timestamp < timerange.EndTime)
                            {
                                if (rtnValues.Count > 1)	// we have a point, check if it is less than
                                {
                                    if (afvals[0].Timestamp < rtnValues[1].Timestamp)
                                        rtnValues.Insert(1, afvals[0]);
                                }
                                else
                                {
                                    rtnValues.Add(afvals[0]);
                                }
                            }
                        }
                    }
                    else
                    {
                        // may need to artificially create a no data point
                        AFTime tempTime = this.Server.ServerTime + new TimeSpan(0, 0, 1);  // max server time is 1s in future
                        // When no event comes back, a NoData marker one second past server time is
                        // created, but only if that is after exactTime. Count mode adds it only to
                        // a one-entry list. Range mode inserts it at index 1 only when it is
                        // before EndTime and the list has exactly two entries whose second is a
                        // filter event.
                        if (tempTime > exactTime)
                        {
                            AFValue nowdata = AFValue.CreateSystemStateValue(AFSystemStateCode.NoData, tempTime);
                            if (bCalledFromRecordedValueByCount)
                            {
                                // only need this for values == 1
                                if (rtnValues.Count == 1)
                                {
                                    rtnValues.Add(nowdata);
                                }
                            }
                            else
                            {
                                if (tempTime < timerange.EndTime)
                                {
                                    if (rtnValues.Count == 2)
                                    {
                                        AFValue rtnValueOne = rtnValues[1];
                                        if (IsFilterEvent(rtnValueOne))
                                        {
                                            rtnValues.Insert(1, nowdata);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            else if (!bFilteredCurrent && bFilteredInterp)
            {
                // An unfiltered first value paired with a filtered interpolated event: with
                // bShowFilter set, the event replaces it. In forward mode a following filter value
                // is removed, always in count mode and in range mode only when the EndTime
                // comparison is negative. Without bShowFilter, the first value is removed.
                if (bShowFilter)
                {
                    rtnValues[0] = interpEvent;
                    if (bForward && rtnValues.Count > 1 && IsFilterEvent(rtnValues[1]))
                    {
                        if (bCalledFromRecordedValueByCount)
                        {
                            rtnValues.RemoveAt(1);
                        }
                        else
                        {
                            AFValue rtnValueOne = rtnValues[1];
                            if (CompareRequestTimetoPITime(timerange.EndTime, rtnValueOne.Timestamp) < 0)
                                rtnValues.RemoveAt(1);
                        }
                    }
                }
                else
                {
                    rtnValues.RemoveAt(0);
                }
            }
            else if (!bFilteredCurrent && !bFilteredInterp)
            {
                // Neither value filtered: the interpolated event replaces the first value. When
                // both are filtered, the list is left unchanged.
                rtnValues[0] = interpEvent;
            }
        }

        /// <summary>
        /// Builds a batch whose first entry deletes the whole range and whose remaining entries
        /// insert the values. A reversed range is swapped first, so 10:00 to 09:00 deletes 09:00 to
        /// 10:00.
        /// </summary>
        internal MDA.Events ConvertAFValuesToMDAEventsForRangeReplace(AFTimeRange timeRange, IList<AFValue> afvals,
            out AFErrors<AFValue> errors, out IList<AFValue> eventValues)
        {
            MDA.Events mdaEvents = null;
            errors = null;
            eventValues = new List<AFValue>();

            AFTime tr_start = timeRange.StartTime;
            AFTime tr_end = timeRange.EndTime;
            if (tr_start > tr_end)
            {
                tr_end = timeRange.StartTime;
                tr_start = timeRange.EndTime;
            }

            mdaEvents = new MDA.Events(afvals.Count + 1);
            mdaEvents.AddRangeDelete(Stream.ID, (DateTime)tr_start, (DateTime)tr_end);
            // The placeholder at eventValues[0] stands for the range delete. It keeps eventValues
            // aligned index by index with the entries in mdaEvents.
            AFValue dummyVal = new AFValue();
            dummyVal.PIPoint = this;
            eventValues.Add(dummyVal);	// add a dummy AFValue at the first one for delete

            MDA.EventWriteMode writeMode = PIPoint.ConvertAFUpdateOption(AFUpdateOption.Insert);
            foreach (AFValue val in afvals)
            {
                try
                {
                    // Bounds are inclusive. A value outside them is recorded in errors and left
                    // out of both the batch and eventValues.
                    if ((val.Timestamp < tr_start) || (val.Timestamp > tr_end))
                        throw new ArgumentOutOfRangeException("Timestamp", val.Timestamp, Resources.ERR_Timestamp_OutOfRange);

                    PopulateMDAEventsForUpdates(val, writeMode, mdaEvents);
                }
                catch (Exception ex)
                {
                    // errors is created only on the first failure, so it stays null when every
                    // value converts.
                    LazyCollection.Get<AFErrors<AFValue>>(ref errors).AddError(val, ex);
                    continue;
                }

                eventValues.Add(val);
            }
            return mdaEvents;
        }

        /// <summary>
        /// Same conversion without the range delete, using the caller's write option. errors is
        /// passed by ref so one collection can gather failures across calls.
        /// </summary>
        private MDA.Events ConvertAFValuesToMDAEvents(IList<AFValue> afvals, AFUpdateOption option, ref AFErrors<AFValue> errors, out IList<AFValue> eventValues)
        {
            eventValues = new List<AFValue>(afvals.Count);
            MDA.Events mdaEvents = new MDA.Events(afvals.Count);

            MDA.EventWriteMode writeMode = PIPoint.ConvertAFUpdateOption(option);

            foreach (AFValue val in afvals)
            {
                try
                {
                    PopulateMDAEventsForUpdates(val, writeMode, mdaEvents);
                }
                catch (Exception ex)
                {
                    LazyCollection.Get<AFErrors<AFValue>>(ref errors).AddError(val, ex);
                    continue;
                }

                eventValues.Add(val);
            }
            return mdaEvents;
        }


        /// <summary>
        /// Convert the AFValue to MDA.Event
        /// Used by UpdateValue()
        /// </summary>
        /// <param name="afval">AF value to be converted</param>
        /// <param name="option">AF update option</param>
        /// <returns>The created MDA.Event</returns>
        private MDA.Events ConvertAFValueToMDAEvents(AFValue afval, AFUpdateOption option)
        {
            // The single-value path has no error collection, so any exception from
            // PopulateMDAEventsForUpdates reaches the caller.
            MDA.Events events = new MDA.Events(1);
            MDA.EventWriteMode writeMode = PIPoint.ConvertAFUpdateOption(option);

            PopulateMDAEventsForUpdates(afval, writeMode, events);
            return events;
        }

        /// <summary>
        /// Used internally to convert a AFValue having a state value to a AFValue.
        /// </summary>
        internal MDA.EventState ConvertAFValueToSystemEventState(AFValue val)
        {
            MDA.EventState rtnState = new MDA.EventState(0, 247);// use digital state unknown by default

            Type valueType = val.ValueType;
            // Primitive values other than bool, float and double are cast to int and used as the
            // state code. bool, float and double keep the default state.
            if (valueType.IsPrimitive)
            {
                if ((valueType != typeof(bool)) && (valueType != typeof(float)) && (valueType != typeof(double)))
                {
                    rtnState = new MDA.EventState(0, (int)val.Value);
                }
            }
            else if (valueType == typeof(string))
            {
                //convert from system state enum to values
                AFEnumerationSet sysStateSet = this.Server.StateSets.GetSystemStateSet();

                if (sysStateSet != null)
                {
                    // A string is looked up by name in the server's system state set. An unknown
                    // name, or a missing set, keeps the default state.
                    AFEnumerationValue enVal = sysStateSet[val.Value.ToString()];

                    if (enVal != null)
                        rtnState = new MDA.EventState(0, enVal.Value);
                }
            }
            else if (valueType == typeof(AFEnumerationValue))
            {
                // An enumeration value contributes its integer Value as the state code, whichever
                // set it belongs to.
                AFEnumerationValue enumVal = (AFEnumerationValue)val.Value;
                rtnState = new MDA.EventState(0, enumVal.Value);

                AFEnumerationSet enumSet = enumVal.EnumerationSet;
                if ((enumSet == null) || (enumSet == AFEnumerationSet.SystemStateSet) || (enumSet.Equals(this.Server.StateSets.GetSystemStateSet())))
                {
                    rtnState = new MDA.EventState(0, enumVal.Value);
                }
            }

            return rtnState;
        }

        internal void PopulateMDAEventsForUpdates(AFValue afVal, MDA.EventWriteMode updateMode, MDA.Events events)
        {
            // All update conversions go through this single entry point to the coercion routine.
            CoerceAFValueThenAddToMDAEvents(afVal, updateMode, events);
        }

        private object CoerceAnnotation(AFValue afVal)
        {
            object annotationVal = null;

            // In event frame attributes, annotation values are always handles to annotation records on the PI server, so we don't worry about passing in actual values
            // for event frame attributes. 

            // check for annotation
            try
            {
                // An annotation is sent only when the value is Annotated and AdditionalInfo is
                // present and is not a PIAnnotationHandle. In every other case null is returned.
                if (afVal.Annotated && (afVal.AdditionalInfo != null) && !(afVal.AdditionalInfo is PIAnnotationHandle))
                {
                    // An AFAnnotations collection is turned into a name table with
                    // CreateNameTable. Any other AdditionalInfo must be a primitive, string,
                    // byte[], DateTime or AFTime, or an InvalidOperationException is thrown.
                    if (!(afVal.AdditionalInfo is AFAnnotations))
                    {
                        Type infoType = afVal.AdditionalInfo.GetType();

                        // only primitive values are allowed - this also means we don't need to verify the timestamp/revision
                        if (!infoType.IsPrimitive && infoType != typeof(string) && infoType != typeof(byte[]) && infoType != typeof(DateTime) && infoType != typeof(AFTime))
                            throw new InvalidOperationException(Resources.ERR_Invalid_Annotation_Type);

                        // if the value is not a char, just send it as is
                        // otherwise, convert it to a string, since that's how PI stores it
                        if (infoType == typeof(char))
                        {
                            // A char is sent as a one-character string, and an AFTime is sent as
                            // its DateTime. Other allowed types are passed through unchanged.
                            annotationVal = afVal.AdditionalInfo.ToString();
                        }
                        else if (infoType == typeof(AFTime))
                        {
                            AFTime afInfoVal = (AFTime)afVal.AdditionalInfo;
                            annotationVal = (DateTime)afInfoVal;
                        }
                        else
                        {
                            annotationVal = afVal.AdditionalInfo;
                        }
                    }
                    else
                    {
                        // entire tree will be serialized
                        annotationVal = AFAnnotations.CreateNameTable((AFAnnotations)afVal.AdditionalInfo);
                    }
                }
            }
            catch (Exception e)
            {
                // Failures, including the invalid-type exception above, are converted through the
                // server before they propagate. The bare throw applies only if the conversion
                // returns.
                PIException.ConvertAndThrowException(Server, e, null);
                throw;
            }

            return annotationVal;
        }
    }
}
