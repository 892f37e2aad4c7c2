using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Globalization;
using OSIsoft.AF.Asset.DataReference.Properties;
using OSIsoft.AF.Data;
using OSIsoft.AF.PI;
using OSIsoft.AF.Time;
using OSIsoft.AF.UnitsOfMeasure;

namespace OSIsoft.AF.Asset.DataReference
{
    /// <summary>
    /// .NET class that implements a data reference (Pi Point)
    /// </summary>
    public partial class PIPointDR : PIBaseDR
    {
        #region Internal Methods

        internal override AFValue GetValueSummaryFromAttributeData(PIPointResolvedConfiguration resolvedConfigBase, AFData attributeData, UOM piPointUom, AFTimeRange timeRange, bool positiveRelativeTime)
        {
            SinglePIPointResolvedConfiguration resolvedConfig = (SinglePIPointResolvedConfiguration)resolvedConfigBase;
            PIPointConfiguration config = resolvedConfig.Configuration;
            RangeRetrievalType timeRangeMethod = config.TimeRangeMethod;
            UOM dataUom = resolvedConfig.UOM;
            UOM rateUnits = resolvedConfig.RateUOM;

            AFSummaryTypes type = ConvertToSummaryType(timeRangeMethod);
            AFCalculationBasis calcBasis = (AFCalculationBasis)config.TimeRangeBasis;

            bool rateConversionIsRequested = resolvedConfig.UseRateConversion && resolvedConfig.RateUOM != null;
            // Time-weighted totals are computed as an average times the range length in days: the
            // average is treated as a rate per day. Example: an average of 24 over a 12 hour range
            // gives 24 * 0.5 = 12.
            if (!rateConversionIsRequested && (type == AFSummaryTypes.Total) && ((calcBasis == AFCalculationBasis.TimeWeighted) || (calcBasis == AFCalculationBasis.TimeWeightedContinuous) || (calcBasis == AFCalculationBasis.TimeWeightedDiscrete)))
            {
                // Bug WI #27092, 6/5/07
                // Total calculation w/ time weighting.
                // Set the rate uom to /d (per day), and the rateConversionIsRequested bool to true
                // Retrieve the average in the same fashion as a normal rate conversion.
                rateConversionIsRequested = true;
                // The "d" unit comes from the UOM database of the attribute's PI System; without
                // it no per-day factor can be built, so the call fails instead of returning an
                // unscaled total.
                rateUnits = resolvedConfig.DataReferenceContext.PISystem.UOMDatabase.UOMs["d"];
                if (rateUnits == null)
                    throw new InvalidOperationException(AFBackwardCompatibility.Format(Resources.Culture, Resources.ERR_RateUOMNotFound, Path));
            }

            if (rateConversionIsRequested)
            {
                // Rate conversion always swaps the summary to Average, so the configured summary
                // type must be one that ValidRateConversion accepts.
                ValidRateConversion(timeRangeMethod, config.TimeRangeBasis);
                type = AFSummaryTypes.Average;
            }

            // Summary
            AFSummaryTypes samplingMode = type;
            double minPercentGood = config.TimeRangeMinPercentGood;
            // PercentGood is added to the same summary call only when a minimum is configured, to
            // avoid a second data request.
            if (minPercentGood > 0)
            {
                samplingMode = type | AFSummaryTypes.PercentGood;
            }
            // Only Maximum and Minimum keep the timestamp of the event that produced them; every
            // other summary is stamped with the most recent time of the range.
            AFTimestampCalculation timestampCalculation = (type == AFSummaryTypes.Maximum || type == AFSummaryTypes.Minimum) ? AFTimestampCalculation.Auto : AFTimestampCalculation.MostRecentTime;
            IDictionary<AFSummaryTypes, AFValue> summary = attributeData.Summary(timeRange, samplingMode, calcBasis, timestampCalculation);

            if (minPercentGood > 0)
            {
                AFValue bad;
                if (summary.TryGetValue(AFSummaryTypes.PercentGood, out bad))
                {
                    if (bad.IsGood)
                    {
                        double percentGood = Convert.ToDouble(bad.Value, CultureInfo.CurrentCulture);
                        // A percent good of exactly 0 is let through rather than rejected, so a
                        // range with no good data returns whatever the summary gives instead of
                        // throwing.
                        if ((percentGood > 0) && (percentGood < minPercentGood))
                            throw new ArgumentOutOfRangeException("minPercentGood", percentGood, AFBackwardCompatibility.Format(Resources.Culture, Resources.ERR_PercentGoodInsufficient, minPercentGood, Path));
                    }
                }
                else
                    throw new InvalidOperationException(Properties.Resources.ERR_Unable_To_Retrieve_PercentGood);
            }

            AFValue result = null;
            summary.TryGetValue(type, out result);
            // Summary may lack an entry for the requested type; this dereference assumes one was
            // returned. When IsGood is false, the value is returned unconverted, still in data
            // units and unscaled.
            if (result.IsGood)
            {
                // Count is a number of events and carries no unit, so it is never converted to the
                // point's unit.
                if ((type != AFSummaryTypes.Count) && (piPointUom != null))
                    result = result.Convert(piPointUom);

                if (rateConversionIsRequested)
                {
                    // Seconds are looked up in the same database as the rate unit so the two units
                    // can be converted into each other.
                    UOM s = rateUnits.Database.UOMs["s"];
                    if (s == null)
                        throw new InvalidOperationException(AFBackwardCompatibility.Format(Resources.Culture, Resources.ERR_UOMSecondNotFound, Path));

                    double seconds = timeRange.Span.TotalSeconds;
                    // Converts the range length from seconds into the rate unit, giving how many
                    // rate periods the range covers. Example: a 7200 s range with a per-hour rate
                    // gives factor 2, so an average of 50 per hour becomes 100.
                    double factor = rateUnits.Convert(seconds, s); // total conversion factor             

                    Type valType = result.Value.GetType();
                    if (!valType.IsArray)
                    {
                        result.Value = factor * Convert.ToDouble(result.Value, CultureInfo.CurrentCulture);
                    }
                    else
                    {
                        // In the event of summary of an array.
                        Array valArray = result.Value as Array;
                        for (int i = 0; i < valArray.Length; i++)
                        {
                            object val = valArray.GetValue(i);
                            // Each element is cast back to its own type, so integer arrays stay
                            // integer arrays and the product is rounded by ChangeType.
                            valArray.SetValue(Convert.ChangeType(factor * Convert.ToDouble(val, CultureInfo.CurrentCulture), val.GetType(), CultureInfo.CurrentCulture), i);
                        }
                    }

                    // After scaling, the value is a total in data units, so the rate unit set by
                    // Convert is replaced.
                    result.UOM = dataUom;
                }
            }

            // For positive relative times the result describes the interval after the start, so it
            // is stamped with the start; StartTime, Maximum and Minimum keep the timestamps they
            // already have.
            if (positiveRelativeTime && (timeRangeMethod != RangeRetrievalType.StartTime && timeRangeMethod != RangeRetrievalType.Maximum && timeRangeMethod != RangeRetrievalType.Minimum))
            {
                result.Timestamp = timeRange.StartTime;
            }
            return result;
        }
        #endregion

        #region protected override methods

        /// <summary>
        /// Determine the value of associated attribute using underlying data reference.
        /// </summary>
        /// <param name="context">Context object used to determine current value.  Typically an AFElement, AFEventFrame, or an AFDataReferenceContext</param>
        /// <param name="timeContextArg">Time context</param>
        /// <param name="dataProvider">Data provider for batch operations</param>
        /// <param name="value">(returns) The current value of the attribute as specified by the underlying data reference.</param>       
        protected override bool TryGetValue(object context, object timeContextArg, IAFDataProvider dataProvider, out AFValue value)
        {
            SinglePIPointResolvedConfiguration resolvedConfig = GetSinglePIPointResolvedConfiguration();

            UOM attributeUom;
            var attributeData = PIPointHelper.FindCachedData(resolvedConfig, dataProvider, out attributeUom);

            // No cached data for the point; a provider item for the attribute is accepted only for
            // time-range requests, otherwise the caller must fetch the value some other way.
            if (attributeData is null)
            {
                if (timeContextArg is AFTimeRange && !(Attribute is null) && dataProvider.TryGetItem(Attribute, out attributeData))
                {
                    attributeUom = resolvedConfig.UOM;
                }
                else
                {
                    value = null;
                    return false;
                }
            }

            try
            {
                var query = DetermineQuery(context, timeContextArg, resolvedConfig.Configuration);
                value = query.GetValueFromAttributeData(this, resolvedConfig, attributeData, attributeUom);

                return true;
            }
            catch (System.Exception)
            {
                value = null;
                return false;
            }
        }


        internal override void SetValueTime(PIPointResolvedConfiguration resolvedConfigBase, AFValue newValue)
        {
            SinglePIPointResolvedConfiguration resolvedConfig = (SinglePIPointResolvedConfiguration)resolvedConfigBase;
            PIPoint pipoint;
            UOM unitsOfMeasure;
            // Writes are silently dropped when the point cannot be resolved.
            if (!resolvedConfig.GetPIPointValidated(out pipoint, out unitsOfMeasure))
                return;

            try
            {
                pipoint.UpdateValue(newValue, AFUpdateOption.Replace);
            }
            catch (PIPointInvalidException)
            {
                // A stale point ID is re-resolved once and the write retried; a second failure
                // propagates.
                if (!HandleInvalidPtID(out resolvedConfig, out pipoint, out unitsOfMeasure))
                    return;

                pipoint.UpdateValue(newValue, AFUpdateOption.Replace);
            }
        }
        #endregion

        #region Disconnected methods

        /// <summary>
        ///  Gets a string representing the future availability property for an element attribute with this data reference.
        /// </summary>
        /// <remarks>Used by PI ProcessBook extrapolation feature.</remarks>
        public string ExtrapolationBehavior
        {
            get
            {
                // Points that support future data must not be extrapolated to the present.
                if (GetSinglePIPointResolvedConfiguration().IsFutureDataSupported) return "DoNotExtrapolate";
                return "ExtrapolateToNow";
            }
        }

        /// <summary>
        /// Gets the <see cref="T:System.Type"/> attribute editors should use to configure this data reference.
        /// </summary>
        [Browsable(false)]
        public override Type EditorType
        {
            get
            {
                if (Attribute != null)
                    return typeof(PIPointDRConfig);
                else
                    return typeof(PIPointDRConfigTemplate);
            }
        }

        /// <summary>
        /// Gets the numbers of digits to display on the right side of the decimal point when displaying values. Returns null if no value was configured.
        /// </summary>
        [Browsable(false)]
        public override Nullable<Int32> DisplayDigits
        {
            get
            {
                SinglePIPointResolvedConfiguration resolvedConfig = GetSinglePIPointResolvedConfiguration();
                PIPoint pipoint;
                UOM unitsOfMeasure;
                if (resolvedConfig.GetPIPointValidated(out pipoint, out unitsOfMeasure))
                {
                    pipoint.LoadAttributes("displaydigits");
                    object attVal = pipoint.GetAttribute("displaydigits");
                    // Read from the point's server attribute, so the value reflects the server,
                    // not the AF configuration.
                    return Convert.ToInt32(attVal, CultureInfo.InvariantCulture);
                }
                else
                    return base.DisplayDigits;
            }
        }

        /// <summary>
        /// Configure the data reference based on underlying server.
        /// </summary>
        /// <remarks>Called from the data reference editor.</remarks>
        public override void CreateConfig()
        {
            if (Attribute == null)
            {
                throw new InvalidOperationException(AFBackwardCompatibility.Format(Resources.Culture, Resources.ERR_AttributeTemplatesDoNotSupportCreateConfig));
            }

            IDataReference context = GetContext();
            SinglePIPointResolvedConfiguration resolvedConfig = GetSinglePIPointResolvedConfiguration(context);

            SinglePIPointConfiguration dataReferenceConfig = resolvedConfig.SinglePIPointConfiguration;
            bool isTemplatedDataReference = Attribute.IsDataReferenceDefinedByTemplate;

            bool configSupportsCreateConfig = dataReferenceConfig.SupportsCreateConfig(context);

            // Nothing to settle when the configuration supports no create step and was not edited.
            if (!configSupportsCreateConfig && !ConfigurationChanged)
                return;
            if (Attribute == null)
                return;

            // This can get pretty complicated because I'm dealing with several sources of configuration: inside [], template, DR, etc.
            SinglePIPointConfiguration template = null;
            if (Attribute != null && Attribute.Template != null && Attribute.Template.DataReference is PIPointDR)
                template = (Attribute.Template.DataReference as PIPointDR).SinglePIPointConfiguration;

            PIPoint piPoint = resolvedConfig.GetPIPoint();
            // Without an existing point and without auto-create settings on this reference or its
            // template, no point can be created.
            if (piPoint == null && string.IsNullOrEmpty(AutoCreate))
            {
                if (Attribute.Template == null)
                    throw new InvalidOperationException(AFBackwardCompatibility.Format(Resources.Culture, Resources.ERR_PIPointDRNotConfiguredForCreatingTag));
                else if (template != null && string.IsNullOrEmpty(template.AutoCreate))
                    throw new InvalidOperationException(AFBackwardCompatibility.Format(Resources.Culture, Resources.ERR_TemplateNotConfiguredForCreatingTag));
            }

            dataReferenceConfig = resolvedConfig.SinglePIPointConfiguration;

            // If dealing with PI/AF 2.X, Parse the tagname for a full path or in an embedded pointsource
            if (!resolvedConfig.IsAttributeReference)
            {
                string tagname = resolvedConfig.ResolvedTagName;

                // A tag written as \\server\tag carries its own server name; the server id is
                // cleared because it is no longer known.
                if (tagname.StartsWith(@"\\", StringComparison.Ordinal) && (tagname.IndexOf('\\', 2) > 0))
                {
                    int index = tagname.IndexOf('\\', 2);
                    dataReferenceConfig = (SinglePIPointConfiguration)dataReferenceConfig.WithServerNameAndId(tagname.Substring(2, index - 2), string.Empty);
                }
                else
                {
                    PIServer srv = resolvedConfig.PIServer;
                    try
                    {
                        if (srv != null && dataReferenceConfig.IsServerNameSubstituted(TryGetIsDefinedByTemplate))
                        {
                            // Only replace the server name if it's currently using the default and we're saving IDs (DR/Template configuration).
                            if (dataReferenceConfig.SaveIds && string.IsNullOrEmpty(dataReferenceConfig.ServerId))
                                dataReferenceConfig = (SinglePIPointConfiguration)dataReferenceConfig.WithServerNameAndId(srv.Name, srv.UniqueID);
                            else
                                dataReferenceConfig = (SinglePIPointConfiguration)dataReferenceConfig.WithServerName(srv.Name);
                        }
                    }
                    catch { }
                }

                if (piPoint != null)
                {
                    dataReferenceConfig = dataReferenceConfig.WithTagName(piPoint.Name);
                    // Storing the id lets the point be found after a rename.
                    if (SaveIDs)
                        dataReferenceConfig = dataReferenceConfig.WithTagId(piPoint.ID.ToString(CultureInfo.InvariantCulture));
                }
            }

            // Check for parameters in the configuration that need to be replaced by DR/Template values
            string config = dataReferenceConfig.GetConfigString(context, false);
            string substituted = SubstituteParameters(null, config);
            bool isParam = false;
            // A difference means the configuration held parameters; it is rebuilt from the
            // substituted text so those values become fixed.
            if (config != substituted)
            {
                dataReferenceConfig = SinglePIPointConfiguration.Create(substituted, Attribute != null);
                isParam = true;
            }

            if (ConfigurationChanged || isParam || !string.IsNullOrEmpty(dataReferenceConfig.TagId) || dataReferenceConfig.SupportsCreateConfig(context))
            {
                this.Config = dataReferenceConfig;
            }

            // Get on out of here, nothing more to do...
            if (dataReferenceConfig.IsAttributeReference)
                return;

            // Continue configuration operation by using either AutoCreate if the PI Point doesn't yet exist
            if (!string.IsNullOrEmpty(dataReferenceConfig.AutoCreate) || ((template != null) && !string.IsNullOrEmpty(template.AutoCreate)))
            {
                // A point can only be created when a tag name is known; an existing point only
                // gets its attributes updated.
                if (piPoint != null || !string.IsNullOrEmpty(dataReferenceConfig.TagName))
                {
                    string autoCreateConfig;
                    if (string.IsNullOrEmpty(dataReferenceConfig.AutoCreate))
                        autoCreateConfig = SubstituteParameters(null, template.AutoCreate);
                    else
                        autoCreateConfig = SubstituteParameters(null, this.AutoCreate);
                    bool createPIPointConfig;
                    IDictionary<string, object> autoCreateProperties;
                    PIBaseDR.ParseAutoCreate(context, autoCreateConfig, resolvedConfig.PIServer.Name, out createPIPointConfig, out autoCreateProperties);
                    if (piPoint != null)
                    {
                        // Create or save point attributes if they were defined.
                        AFErrors<string> errors = piPoint.SaveAttributes(autoCreateProperties);
                        // Several failed attributes are thrown together; a single failure is
                        // rethrown as it is.
                        if (errors != null && errors.HasErrors)
                        {
                            if (errors.Errors.Count > 1)
                                throw new AggregateException(errors.Errors.Values);
                            else
                                throw errors.Errors.First().Value;
                        }
                    }
                    else
                    {
                        // PIPoint still did not exist.
                        resolvedConfig = SinglePIPointResolvedConfiguration.Resolve(context, dataReferenceConfig);
                        if (resolvedConfig.PIServer != null)
                        {
                            // Auto-create point class to 'classic' if not specified.
                            if (!autoCreateProperties.ContainsKey("ptclassname"))
                                autoCreateProperties["ptclassname"] = PIBase;
                            // Quotes around the tag name are part of the configuration syntax, not
                            // the point name, so they are trimmed.
                            piPoint = resolvedConfig.PIServer.CreatePIPoint(dataReferenceConfig.TagName.Trim(new[] { '"' }), autoCreateProperties);

                            dataReferenceConfig = dataReferenceConfig.WithPIPoint(piPoint);
                        }
                    }
                }

                // Don't create the point every time you select...
                Config = dataReferenceConfig.WithAutoCreateOptions(context, string.Empty);
            }
        }
        #endregion

        #region General Value Retrieval

        public override AFValues GetValues(object context, AFTimeRange timeRange, int numberOfValues, AFAttributeList inputAttributes, AFValues[] inputValues)
        {
            if (Attribute == null)
                throw new InvalidOperationException(AFBackwardCompatibility.Format(Resources.Culture, Resources.ERR_AttributeNotSet, Name));
            SinglePIPointResolvedConfiguration resolvedConfig = GetSinglePIPointResolvedConfiguration();

            SinglePIPointConfiguration config = resolvedConfig.SinglePIPointConfiguration;
            RetrievalType timeMethod = config.TimeMethod;
            RangeRetrievalType timeRangeMethod = config.TimeRangeMethod;
            if (timeMethod == RetrievalType.NotSupported)
                throw new NotSupportedException(AFBackwardCompatibility.Format(Resources.Culture, Resources.ERR_GetValuesNotSupported, timeMethod.ToString(), Path));

            try
            {
                return ExecuteGetValues(context, timeRange, numberOfValues, inputAttributes, resolvedConfig, timeMethod, timeRangeMethod);
            }
            catch (PIPointInvalidException)
            {
                PIPoint pt;
                UOM unitsOfMeasure;
                // A stale point ID is re-resolved once; if that fails an empty collection is
                // returned instead of an error.
                if (!HandleInvalidPtID(out resolvedConfig, out pt, out unitsOfMeasure))
                    return new AFValues();

                return ExecuteGetValues(context, timeRange, numberOfValues, inputAttributes, resolvedConfig, timeMethod, timeRangeMethod);
            }
        }

        private AFValues ExecuteGetValues(object context, AFTimeRange timeRange, int numberOfValues, AFAttributeList inputAttributes,
           SinglePIPointResolvedConfiguration resolvedConfig, RetrievalType timeMethod, RangeRetrievalType timeRangeMethod)
        {
            // Delta and StartTime summaries use interpolated samples here; every other time-range
            // method goes through the general summary path.
            if ((timeMethod == RetrievalType.TimeRange || timeMethod == RetrievalType.TimeRangeOverride) && timeRangeMethod == RangeRetrievalType.Delta)
                return GetValuesDeltaSummary(resolvedConfig, context, timeRange, numberOfValues);
            if ((timeMethod == RetrievalType.TimeRange || timeMethod == RetrievalType.TimeRangeOverride) && timeRangeMethod == RangeRetrievalType.StartTime)
                return GetValuesStartTimeSummary(resolvedConfig, context, timeRange, numberOfValues);
            if (timeMethod == RetrievalType.TimeRange || timeMethod == RetrievalType.TimeRangeOverride)
                return GetValuesSummary(resolvedConfig, context, timeRange, numberOfValues, inputAttributes);
            else
                return GetValuesNoSummary(resolvedConfig, context, timeRange, numberOfValues, inputAttributes);
        }

        /// <summary>
        /// Get the specified number of raw interpolated values using the paging retrieval method.
        /// </summary>
        private AFValues GetRawInterpolatedValues(PIPointConfiguration config, PIPoint afpipoint, object context, 
            AFTimeRange timeContext, int numberOfValues, out bool positiveRelativeTime)
        {
            string relStartTime = config.GetWorkingRelativeTime(this, context as Analysis.AFCase, null);
            positiveRelativeTime = IsPositiveDuration(relStartTime);            

            // Not doing anything special to interpolate any beyond the
            // retrieval range because we are not caching any of this data.
            AFValues values = null;

            if (numberOfValues < 0)
            {
                // A count of -1 asks for one value: the start value for forward ranges, the end
                // value otherwise, always stamped at the start time.
                if (numberOfValues == -1)
                {
                    // Bug 6995: Interpolation with -1 returns additional value when it shouldn't.
                    AFValue value;
                    if (positiveRelativeTime)
                        value = GetValueHandleException(context, timeContext.StartTime);
                    else
                        value = GetValueHandleException(context, timeContext.EndTime);
                    value.Timestamp = timeContext.StartTime;
                    AFValues values2 = new AFValues();
                    values2.Add(value);
                    return values2;
                }

                // Negative counts mean evenly spaced values; the range is extended by one step on
                // the far side so an extra value is available to drop. Example: 0 to 100 s with -5
                // gives span 25 and a count of 6.
                double span = (timeContext.EndTime.UtcSeconds - timeContext.StartTime.UtcSeconds)/(System.Math.Abs(numberOfValues)-1);

                AFTime start;
                AFTime end;

                if (positiveRelativeTime)
                {
                    start = timeContext.StartTime;
                    end = new AFTime(timeContext.EndTime.UtcSeconds + span);
                }
                else
                {
                    start = new AFTime(timeContext.StartTime.UtcSeconds - span);
                    end = timeContext.EndTime;
                }

                int count = -numberOfValues+1;
                var queryTimeRange = new AFTimeRange(start, end);

                // Interpolated Values is not exclusive, so we need to get an extra value and then throw one away.
                values = afpipoint.InterpolatedValuesByCount(queryTimeRange, count, null, false);
            }
            else
            {
                AFTimeRange queryRange;
                AFTimeSpan interval;
                if (AdjustSummaryTimeRange(timeContext, relStartTime, positiveRelativeTime, out queryRange, out interval))
                {
                    // Not exclusive, so we're gonna throw away the last one in Range. PI isn't stupid...it will give us the same
                    // value as as the end of a range.
                    values = afpipoint.InterpolatedValues(queryRange, interval, null, false);
                }
                else
                {
                    // No usable summary range gives a single value at the end time.
                    AFValue value = GetValueHandleException(context, timeContext.EndTime);
                    AFValues values2 = new AFValues();
                    values2.Add(value);
                    return values2;
                }
            }
            return values;

        }

        /// <summary>
        /// Gets interpolated delta summary or recorded archive values with different n-consecutive end times from start times. Works in both forward or backward order.
        /// </summary>
        private AFValues GetValuesDeltaSummary(SinglePIPointResolvedConfiguration resolvedConfig, object context, AFTimeRange timeContext, int numberOfValues)
        {
            PIPoint pipoint;
            UOM unitsOfMeasure;
            bool positiveRelativeTime;
            AFValues rawValues;
            if (resolvedConfig.GetPIPointValidated(out pipoint, out unitsOfMeasure))
                rawValues = this.GetRawInterpolatedValues(resolvedConfig.SinglePIPointConfiguration, pipoint, context, timeContext, numberOfValues, out positiveRelativeTime);
            else
                return null;

            // A delta needs two samples, so zero or one sample is returned as it is; null means
            // the point could not be resolved.
            if ((rawValues == null) || (rawValues.Count <= 1))
                return rawValues;

            // You need at least two pts to delta. We throw away the start time of the first and we just use the right side of the
            // deltas for the timestamps.
            AFValues result = new AFValues();
            AFValue previousVal = rawValues[0];
            for (int i = 1; i < rawValues.Count; i++)
            {
                AFValue lastVal = rawValues[i];

                AFValueStatus status;
                object delta = GetBaseValDeltaInternal(previousVal, lastVal, positiveRelativeTime, out status); // LI 132004

                AFTime localtime;

                // Forward ranges stamp each delta at its left edge, backward ranges at its right
                // edge.
                if (positiveRelativeTime)
                    localtime = previousVal.Timestamp;
                else
                    localtime = lastVal.Timestamp;

                // PI server caches the most recent minute's worth of data, so if we don't specify some constraints to 
                // query only up to a specific time, we can get some extraneous values, BUG ID 18333.
                if (!(!positiveRelativeTime && localtime < timeContext.StartTime) && !(positiveRelativeTime && localtime > timeContext.EndTime))
                {
                    result.Add(new AFValue(delta, localtime, unitsOfMeasure, status));
                }

                previousVal = lastVal;
            }

            return result;
        }

        /// <summary>
        /// The timestamps are based on the startbound of the query range instead of the end.
        /// </summary>
        private AFValues GetValuesStartTimeSummary(SinglePIPointResolvedConfiguration resolvedConfig, object context, AFTimeRange timeContext, int numberOfValues)
        {
            PIPoint pipoint;
            UOM unitsOfMeasure;
            bool positiveRelativeTime;
            AFValues rawValues;
            if (resolvedConfig.GetPIPointValidated(out pipoint, out unitsOfMeasure))
                rawValues = this.GetRawInterpolatedValues(resolvedConfig.SinglePIPointConfiguration, pipoint, context, timeContext, numberOfValues, out positiveRelativeTime);
            else
                return null;

            // This dereference assumes at least one value was returned.
            if (rawValues.Count <= 1)
            {
                // The timestamp of the first value gets reset to the end time when there's only one pt.
                if ((numberOfValues >= 0) && (!positiveRelativeTime))
                    rawValues[0].Timestamp = timeContext.EndTime;
                return rawValues;
            }

            AFValues result = new AFValues();
            AFValue previousVal = null;
            foreach (AFValue lastVal in rawValues)
            {
                if (positiveRelativeTime)
                {
                    AFTime localtime = lastVal.Timestamp;

                    // PI server caches the most recent minute's worth of data, so if we don't specify some constraints to 
                    // query only up to a specific time, we can get some extraneous values, BUG ID 18333.
                    if (localtime <= timeContext.EndTime)
                    {
                        result.Add(new AFValue(lastVal.Value, localtime, unitsOfMeasure, lastVal.IsGood ? AFValueStatus.Good : AFValueStatus.Bad));
                    }
                }
                else
                {
                    // Backward ranges pair each timestamp with the previous sample's value, so the
                    // first sample only seeds the loop.
                    if (previousVal != null)
                    {
                        AFTime localtime = lastVal.Timestamp;

                        // PI server caches the most recent minute's worth of data, so if we don't specify some constraints to 
                        // query only up to a specific time, we can get some extraneous values, BUG ID 18333.
                        if (localtime >= timeContext.StartTime)
                        {
                            result.Add(new AFValue(previousVal.Value, localtime, unitsOfMeasure, previousVal.IsGood ? AFValueStatus.Good : AFValueStatus.Bad));
                        }
                    }
                }
                previousVal = lastVal;
            }

            return result;
        }
        #endregion
    }
}
