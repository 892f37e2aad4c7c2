using System;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Asset.DataReference.Properties;
using OSIsoft.AF.PI;
using OSIsoft.AF.UnitsOfMeasure;

namespace OSIsoft.AF.Asset.DataReference
{
	/// <summary>
	/// This class can be stored as a context object and maintains not only the configuration but also the context in which the
	/// configuration is resolved and a PIPoint or an AFAttribute.
	/// This class is DANGER prone as it can store AFAttribute and AFAttribute is not thread safe. Care must be taken to make
	/// sure that only thread safe objects are stored in this class.
	/// </summary>
	internal class SinglePIPointResolvedConfiguration : PIPointResolvedConfiguration
	{
		//
		// Static fields
		//
		private static bool gDontTryGetFutureDataSupport;

        //
        // Instance fields
        //
        private SinglePIPointConfiguration _configuration;
        /// <summary>
        /// Holds either a PIPoint or an AFAttribute, never both; the type decides which. It is read
        /// and written only under lock(this), together with _configuration.
        /// </summary>
        private object _resolvedPIPointOrAttribute;
        /// <summary>
        /// Set only by UpdateConfigAndPointOrAttributeAndTryUpdatePersistedConfig and never
        /// cleared, so one bulk initialization keeps it true.
        /// </summary>
        private bool _isBulkInitialized;
        /// <summary>
        /// False until a resolved point has been folded into _configuration;
        /// TryGetCachedOrDisconnectedPIPointInternal uses it to push the point id into the config
        /// once.
        /// </summary>
        private bool _isConfigurationUpdatedWithPIPointInfo;

        private SinglePIPointResolvedConfiguration(IDataReference dataReference) : base(dataReference) { }

        public override PIPointConfiguration Configuration
        {
            get { return SinglePIPointConfiguration; }
        }

        /// <summary>
        /// Retrieves the resolved UOM for the point,
        /// taking into account the unit class specified on the Units tab as well
        /// as possible other unit classes specified in the configuration string.
        /// The underlying point is directly consulted, so the returned object may not be up to date with recent changes.
        /// </summary>
        public override UOM UOM
        {
            get
            {
                // Returns the stored UOM without touching the referenced attribute when this is a
                // direct tag, when the config string names a UOM, or when the range method is
                // NotSupported.
                if (!IsAttributeReference || ResolvedExtendedConfiguration.Uom != null || Configuration.ExtendedConfiguration.TimeRangeMethod == RangeRetrievalType.NotSupported)
                {
                    // don't make user wait to retrieve pipoint
                    //    or user has specifically chosen a UOM in config string for this tag,
                    //    so ResolvePIPointInternal won't decide to use the custom UOM
                    return ResolvedExtendedConfiguration.Uom;
                }

                SinglePIPointResolvedConfiguration referencedResolvedConfig = PIPointHelper.GetResolvedConfigurationReferencingPIPoint(this);
                return GetUOMFromReferencedPIPoint(referencedResolvedConfig);
            }
        }

        /// <summary>
        /// UOM lookup order: the UOM from the config string, then the attribute's DefaultUOM, then
        /// the template's DefaultUOM. A Count range method gives no UOM at all, and
        /// neither does a null argument.
        /// </summary>
        private static UOM GetUOMFromReferencedPIPoint(SinglePIPointResolvedConfiguration referencedResolvedConfig)
        {
            if (referencedResolvedConfig != null)
            {
                // A count carries no unit of the source point, so no UOM is reported for it.
                if (referencedResolvedConfig.Configuration.TimeRangeMethod == RangeRetrievalType.Count)
                {
                    return null;
                }

                // don't make user wait to retrieve pipoint when computing attribute dataReference
                // the Configuration's DataType will be correct, regardless of the PIPoint used

                if (referencedResolvedConfig.ResolvedExtendedConfiguration.Uom != null)
                {
                    return referencedResolvedConfig.ResolvedExtendedConfiguration.Uom;
                }
                if (referencedResolvedConfig.DataReferenceContext.Attribute != null)
                {
                    UOM uom = referencedResolvedConfig.DataReferenceContext.Attribute.DefaultUOM;
                    if (uom != null)
                    {
                        return uom;
                    }
                }
                if (referencedResolvedConfig.DataReferenceContext.Template != null)
                {
                    return referencedResolvedConfig.DataReferenceContext.Template.DefaultUOM;
                }
            }

            return null;
        }

        /// <summary>
        /// Sets DataType of attribute to DataType of pipoint if the range methods are of a supported type.
        /// Range methods that are not supported for non-numeric types (StartTime, Delta, Maximum, Minimum) -
        /// so don't bother setting the type because it would just need to be set back.
        /// Other range methods are OK because their results are coerced to double value by PI - however,
        /// double is the default attribute type and is as good as the attribute's current type.
        /// The attribute's current type might be a date or string, so set it to double.
        /// </summary>
        /// <param name="piPoint"></param>
        protected override void UpdateDataType(PIPoint piPoint)
        {
            // A null argument means the point is looked up here. A lookup that fails leaves the
            // attribute type unchanged.
            if (piPoint == null)
            {
                piPoint = GetPIPoint();
            }
            if (piPoint == null)
            {
                return;
            }

            // Reading an unresolved point can change the configuration, so the point is resolved
            // first and its id saved before its type is read.
            if (!piPoint.IsResolved)    // accessing the point can cause configuration to change as a result of pipoint resolution
            {
                PIPoint resolvedPoint;
                if (ResolvePIPointInternal(_dataReference, PIServer, SinglePIPointConfiguration, ResolvedTagName, out resolvedPoint) && resolvedPoint != null)
                {
                    piPoint = resolvedPoint;
                    SetResolvedPIPoint(piPoint, false);
                }
            }

            Type attributeType = _dataReference.Attribute.Type;

            Type pointType = PIBaseDR.GetTypeFromPointType(piPoint.PointType, attributeType);

            RangeRetrievalType method = SinglePIPointConfiguration.TimeRangeMethod;

            // These range methods need the point's own type. All other methods return values
            // coerced to double, so the attribute only has to be numeric.
            if (method != RangeRetrievalType.NotSupported &&
                method != RangeRetrievalType.Maximum &&
                method != RangeRetrievalType.Minimum &&
                method != RangeRetrievalType.StartTime &&
                method != RangeRetrievalType.Delta)
            {
                // Any primitive numeric attribute type is kept. Anything else, for example a
                // string or a date, is switched to double so results lose no resolution.
                bool typeMatchIsPreserved =
                    attributeType != null &&
                    attributeType.IsPrimitive &&
                    (attributeType == typeof(short) || attributeType == typeof(Int16) ||
                    attributeType == typeof(int) || attributeType == typeof(Int32) ||
                    attributeType == typeof(long) || attributeType == typeof(Int64) ||
                    attributeType == typeof(byte) || attributeType == typeof(Byte) ||
                    attributeType == typeof(ushort) || attributeType == typeof(UInt16) ||
                    attributeType == typeof(uint) || attributeType == typeof(UInt32) ||
                    attributeType == typeof(ulong) || attributeType == typeof(UInt64) ||
                    attributeType == typeof(double) || attributeType == typeof(Double) ||
                    attributeType == typeof(float) || attributeType == typeof(Single));
                if (!typeMatchIsPreserved)
                {
                    // attribute's data type is currently something other than a numeric type.
                    // some of the range methods that are supported lose resolution when returning results
                    // in a type different than double, so use double type.

                    // this call may occur while datareference context session is closed, which would prevent any attribute modification
                    try
                    {
                        // Errors are swallowed on purpose; a closed session must not make the type
                        // update fail.
                        _dataReference.Attribute.Type = typeof(double);
                    }
                    catch { }
                }
            }
            else if (pointType != null && pointType != attributeType)
            {
                // this call may occur while datareference context session is closed, which would prevent any attribute modification
                try
                {
                    _dataReference.Attribute.Type = pointType;
                }
                catch { }
            }
        }

        public IDataReference DataReferenceContext
        {
            get { return _dataReference; }
        }

        /// <summary>
        /// returns resolved configuration: no substitution variables exist in this configuration
        /// </summary>
        public SinglePIPointConfiguration SinglePIPointConfiguration
        {
            get { return _configuration; }
        }

        public bool IsBulkInitialized
        {
            get { return _isBulkInitialized; }
        }

        public bool IsSimple
        {
            get { return SinglePIPointConfiguration.ConfigurationType == ConfigurationType.Simple; }
        }

        public string ResolvedServerName
        {
            get;
            private set;
        }

        /// <summary>
        /// Returns the server id for this configuration
        /// </summary>
        public string ResolvedServerId
        {
            get { return SinglePIPointConfiguration.ServerId; }
        }

        public string ResolvedTagName
        {
            get;
            private set;
        }

        /// <summary>
        /// returns null if ConfigurationType is not ConfigurationType.Advanced or if the TagId was not saved
        /// </summary>
        public string ResolvedTagId
        {
            get { return SinglePIPointConfiguration.TagId; }
        }

        public bool IsAttributeReference
        {
            get;
            private set;
        }

        /// <summary>
        /// Returns the span of the point.
        /// </summary>
        public double Span
        {
            get
            {
                if (_dataReference.Template != null)
                {
                    throw new InvalidOperationException(AFBackwardCompatibility.Format(Resources.Culture, Resources.ERR_SpanNotValidForAttributeTemplates, _dataReference.Path));
                }

                // need to take into account if Time Range Method forced a negative span.
                bool negativeSpan = false;

                // Range settings only apply when the time method is a time range, or when it is
                // NotSupported but a range method is set.
                RetrievalType timeMethod = Configuration.TimeMethod;
                RangeRetrievalType timeRangeMethod = Configuration.TimeRangeMethod;

                if (timeMethod == RetrievalType.TimeRange || timeMethod == RetrievalType.TimeRangeOverride ||
                    (timeMethod == RetrievalType.NotSupported && timeRangeMethod != RangeRetrievalType.NotSupported))
                {
                    switch (timeRangeMethod)
                    {
                        case RangeRetrievalType.StartTime:
                            break;

                        // A delta can be negative, so the reported span doubles to cover
                        // -span..+span. For example, span 100 is reported as 200, and Zero reports
                        // -100.
                        case RangeRetrievalType.Delta:
                            negativeSpan = true;
                            break;

                        // A count or a total has no meaningful span, so the property throws here
                        // instead of reporting the point's span.
                        case RangeRetrievalType.Count:
                        case RangeRetrievalType.Total:
                            throw new NotSupportedException(AFBackwardCompatibility.Format(Resources.Culture, Resources.ERR_SpanNotSupported, _dataReference.Path));
                    }
                }

                // Get attributes, turns span into 2*span if doing Delta
                PIPoint piPoint;
                UOM pointUOM;

                if (!GetPIPointValidated(out piPoint, out pointUOM))
                {
                    throw new ApplicationException(AFBackwardCompatibility.Format(Resources.Culture, Resources.ERR_SpanNotAvailable, _dataReference.Path));
                }

                // Any failure while loading or converting the span attribute comes out as
                // NotSupportedException.
                try
                {
                    LoadZeroAndSpan(piPoint);

                    object spanObject = piPoint.GetAttribute("span");
                    // InvariantCulture keeps the conversion independent of the thread's culture.
                    double span = Convert.ToDouble(spanObject, System.Globalization.CultureInfo.InvariantCulture);

                    if (negativeSpan)
                    {
                        return span * 2;
                    }

                    return span;
                }
                catch
                {
                    throw new NotSupportedException(AFBackwardCompatibility.Format(Resources.Culture, Resources.ERR_SpanNotSupported, _dataReference.Path));
                }
            }
        }

        /// <summary>
        /// Returns the zero of the point.
        /// </summary>
        public double Zero
        {
            get
            {
                if (_dataReference.Template != null)
                {
                    throw new InvalidOperationException(AFBackwardCompatibility.Format(Resources.Culture, Resources.ERR_ZeroNotValidForAttributeTemplates, _dataReference.Path));
                }

                // need to take into account if Time Range Method forced a negative span.
                bool negativeSpan = false;

                RetrievalType timeMethod = Configuration.TimeMethod;
                RangeRetrievalType timeRangeMethod = Configuration.TimeRangeMethod;

                if (timeMethod == RetrievalType.TimeRange || timeMethod == RetrievalType.TimeRangeOverride ||
                    (timeMethod == RetrievalType.NotSupported && timeRangeMethod != RangeRetrievalType.NotSupported))
                {
                    switch (timeRangeMethod)
                    {
                        case RangeRetrievalType.StartTime:
                            break;

                        case RangeRetrievalType.Delta:
                            negativeSpan = true;
                            break;

                        // These aggregates start at zero whatever the point's zero is, so the
                        // point is never read for them.
                        case RangeRetrievalType.StandardDeviation:
                        case RangeRetrievalType.Range:
                        case RangeRetrievalType.PopulationStandardDeviation:
                            return 0;

                        // Count and total return 0, while Span throws for the same methods.
                        case RangeRetrievalType.Count:
                        case RangeRetrievalType.Total:
                            return 0;
                    }
                }

                // Get attributes, sets zero to -span if doing Delta
                PIPoint piPoint;
                UOM pointUOM;

                if (!GetPIPointValidated(out piPoint, out pointUOM))
                {
                    throw new ApplicationException(AFBackwardCompatibility.Format(Resources.Culture, Resources.ERR_ZeroNotAvailable, _dataReference.Path));
                }

                try
                {
                    LoadZeroAndSpan(piPoint);

                    // For a delta the zero is -span, so zero plus Span (2*span) ends at +span.
                    if (negativeSpan)
                    {
                        object spanObject = piPoint.GetAttribute("span");
                        double span = Convert.ToDouble(spanObject, System.Globalization.CultureInfo.InvariantCulture);

                        return -span;
                    }

                    object zeroObject = piPoint.GetAttribute("zero");
                    double zero = Convert.ToDouble(zeroObject, System.Globalization.CultureInfo.InvariantCulture);
                    // A digital point's zero is always reported as 0.
                    if (zero != 0 && piPoint.PointType == PIPointType.Digital)
                    {
                        // a digital point's zero is not meaningful to the user.
                        zero = 0;
                    }

                    return zero;
                }
                catch
                {
                    throw new NotSupportedException(AFBackwardCompatibility.Format(Resources.Culture, Resources.ERR_ZeroNotSupported, _dataReference.Path));
                }
            }
        }

        public bool IsFutureDataSupported
        {
            get
            {
                try
                {
                    // A static flag, so once a MissingMemberException is seen the lookup is
                    // skipped for every instance from then on.
                    if (gDontTryGetFutureDataSupport)
                    {
                        return false;
                    }
                    return GetIsFuturePIPoint();
                }
                catch (MissingMemberException)
                {
                    // can occur with pre v1.1.1.51 PIPoint library version
                    gDontTryGetFutureDataSupport = true;
                    return false;
                }
            }
        }

        internal bool IsReplaceRangeSupported
        {
            get
            {
                return PIPointHelper.IsReplaceRangeSupported(PIServer);
            }
        }

        /// <summary>
        /// Several steps may each produce a new config. Every change is written back with
        /// compare-exchange against the config read earlier, so a concurrent writer wins and no
        /// change is lost or applied twice.
        /// </summary>
        public static SinglePIPointResolvedConfiguration Resolve(IDataReference dataReference, SinglePIPointConfiguration config)
        {
            SinglePIPointConfiguration currConfig = config;
            var resolved = new SinglePIPointResolvedConfiguration(dataReference);

            // For direct tags, and for Count or Total, the UOM is not overridden from the
            // referenced point.
            ExtendedDRConfiguration drConfig = config.ExtendedConfiguration;
            bool isMaxOrMinOrTotalOrCount = !config.IsAttributeReference || (config.TimeRangeMethod == RangeRetrievalType.Count || config.TimeRangeMethod == RangeRetrievalType.Total);
            // if this is intended for a PI Point outside the context to get UOM from, don't bother overriding the UOM here, it will be done later
            Resolve(resolved, dataReference, isMaxOrMinOrTotalOrCount, ref drConfig);

            // if extended configuration changed, then save it
            config = (SinglePIPointConfiguration)config.WithExtendedConfiguration(drConfig);

            // save config change
            if (!ReferenceEquals(currConfig, config))
            {
                dataReference.CompareExchangeConfiguration(currConfig, config);
            }

            // The next compare-exchange must compare against the config that was just written, not
            // the original.
            currConfig = config;

            // must perform validation after potential change to extended configuration
            // because some options don't go well with specified units
            config.Validate(dataReference);

            // resolve PIServer object and also ensure that serverName and serverId are set correctly
            // prefer server id over name
            string resolvedServerName, resolvedServerId;
            bool resolvedServerNameIsEmpty, useSessionContext;
            PIServer piServer = PIPointHelper.ResolvePIServer(dataReference, config.ServerName, config.ServerId, out resolvedServerName, out resolvedServerId, out resolvedServerNameIsEmpty, out useSessionContext);
            // saving the resolved id to the configuration if requested
            if (!resolvedServerNameIsEmpty && !config.IsAttributeReference && config.SaveIds)
            {
                config = (SinglePIPointConfiguration)config.WithServerNameAndId(resolvedServerName, resolvedServerId);
            }
            // if using session context, then ignore any tag id that is in the config
            if (!string.IsNullOrEmpty(config.TagId) && (useSessionContext || resolvedServerNameIsEmpty))
            {
                config = config.WithTagId(string.Empty);
            }

            resolved.ResolvedServerName = resolvedServerName;

            string substitutedTagName = dataReference.GetSubstitutedUnquotedString(config.TagName);
            resolved.ResolvedTagName = substitutedTagName;

            // Whether this is an attribute reference is decided from the tag name after
            // substitution, not from the raw config.
            resolved.IsAttributeReference = PIDRParsing.IsAttributeReference(!string.IsNullOrEmpty(config.ServerName), substitutedTagName);

            // update PIServer property
            resolved.PIServer = piServer;

            // update resolved Configuration
            resolved._configuration = config;

            // save config change
            if (!ReferenceEquals(currConfig, config))
            {
                dataReference.CompareExchangeConfiguration(currConfig, config);
            }

            currConfig = config;

            return resolved;
        }

        /// <summary>
        /// Clears the saved tag id on the underlying PIPointDR and re-resolves. Returns false if
        /// the DR is not a PIPointDR or another thread changed the config first.
        /// </summary>
        public bool TryClearPointId(IDataReference context, out SinglePIPointResolvedConfiguration newResolvedConfig)
        {
            var piPointDR = DataReferenceContext.GetUnderlyingDataReference() as PIPointDR;
            if (piPointDR == null)
            {
                newResolvedConfig = null;
                return false;
            }

            var oldConfig = SinglePIPointConfiguration;
            var newConfig = oldConfig.WithTagId(string.Empty);
            if (piPointDR.CompareExchangeConfiguration(oldConfig, newConfig))
            {
                newResolvedConfig = piPointDR.GetSinglePIPointResolvedConfiguration(context);
                return true;
            }
            else
            {
                newResolvedConfig = null;
                return false;
            }
        }

        /// <summary>
        /// Every exception, including those thrown by a referenced AFAttribute, becomes a null
        /// return.
        /// </summary>
        public PIPoint GetPIPoint()
        {
            try
            {
                PIPoint piPoint;
                UOM pointUOM;
                GetPIPointValidated(out piPoint, out pointUOM);   // AFAttribute can throw
                return piPoint;
            }
            catch { return null; }
        }

        /// <summary>
        /// The point always comes from the configuration at the end of the reference chain. A UOM
        /// set on this configuration still takes priority, through the UOM property.
        /// </summary>
        public bool GetPIPointValidated(out PIPoint piPoint, out UOM pointUOM)
        {
            // if this is not an attribute, then the UOM of the point was retrieved when the data reference resolved the pipoint, so must attempt to get it again from the referenced pipoint
            var resolvedConfigReferencingPIPoint = PIPointHelper.GetResolvedConfigurationReferencingPIPoint(this);
            if (ReferenceEquals(this, resolvedConfigReferencingPIPoint))
            {
                pointUOM = UOM;
            }
            else
            {
                pointUOM = GetUOMFromReferencedPIPoint(resolvedConfigReferencingPIPoint);
            }

            return resolvedConfigReferencingPIPoint.ResolvePIPoint(out piPoint);
        }

        public AFAttribute GetReferencedAttribute()
        {
            if (!IsAttributeReference)
            {
                return null;
            }

            SinglePIPointConfiguration existingConfig;
            object resolvedPointOrAttribute;
            bool isConfigurationUpdatedWithPIPointInfo;
            ReadConfigAndPointOrAttribute(out existingConfig, out resolvedPointOrAttribute, out isConfigurationUpdatedWithPIPointInfo);

            // check for the case that an attribute is already stored
            var cachedAttribute = resolvedPointOrAttribute as AFAttribute;
            if (cachedAttribute != null)
            {
                return cachedAttribute;
            }

            // check for the case that we shouldn't create a new one
            if (resolvedPointOrAttribute != null)
            {
                return null;
            }


            // resolve attribute
            var resolvedAttribute = ResolveAttributeString(_dataReference, ResolvedTagName);
            if (resolvedAttribute != null)
            {
                // The result is cached only if the config has not changed since it was read. On a
                // mismatch the attribute is still returned.
                UpdatePointOrAttribute(existingConfig, resolvedAttribute);
            }

            return resolvedAttribute;
        }

        public bool TryGetCachedOrDisconnectedPIPoint(out PIPoint piPoint)
        {
            var resolvedConfigReferencingPIPoint = PIPointHelper.GetResolvedConfigurationReferencingPIPoint(this);
            return resolvedConfigReferencingPIPoint.TryGetCachedOrDisconnectedPIPointInternal(out piPoint);
        }

        /// <summary>
        /// Does nothing for attribute references, and swallows every failure. The data type is
        /// updated only when both the in-memory and the persisted config accepted the new point.
        /// </summary>
        internal void SetResolvedPIPoint(PIPoint piPoint, bool isBulkInitialized)
        {
            if (IsAttributeReference)
            {
                return;
            }

            SinglePIPointConfiguration existingConfig = this.SinglePIPointConfiguration;
            try
            {
                var newConfig = existingConfig.WithResolvedPIPoint(piPoint, _dataReference.IsDefinedByTemplate);

                if (UpdateConfigAndPointOrAttributeAndTryUpdatePersistedConfig(existingConfig, newConfig, piPoint, isBulkInitialized))
                {
                    UpdateDataTypeIfDirty(piPoint);
                }
            }
            catch { }
        }

        internal string GetTagNotFoundMessage()
        {
            return AFBackwardCompatibility.Format(Resources.Culture, Resources.ERR_PIPointNotFound, ResolvedTagName);
        }

        private bool TryGetCachedOrDisconnectedPIPointInternal(out PIPoint piPoint)
        {
            SinglePIPointConfiguration existingConfig;
            object resolvedPointOrAttribute;
            bool isConfigurationUpdatedWithPIPointInfo;
            ReadConfigAndPointOrAttribute(out existingConfig, out resolvedPointOrAttribute, out isConfigurationUpdatedWithPIPointInfo);

            // check for the case that a PI Point is already stored
            piPoint = resolvedPointOrAttribute as PIPoint;
            if (piPoint != null)
            {
                // A point that was cached before it resolved has not put its id into the config
                // yet, so that is done now.
                if (!isConfigurationUpdatedWithPIPointInfo && piPoint.IsResolved)
                {
                    // this will ensure this config gets modified with the resolved point Id
                    SetResolvedPIPoint(piPoint, false);
                }
                return true;
            }

            // resolve PIPoint
            if (TryGetDisconnectedPIPoint(existingConfig, PIServer, out piPoint))
            {
                UpdatePointOrAttribute(existingConfig, piPoint);
                return true;
            }

            return false;
        }

        private bool ResolvePIPoint(out PIPoint piPoint)
        {
            // resolve PIPoint
            if (TryGetCachedOrDisconnectedPIPointInternal(out piPoint))
            {
                return true;
            }

            // resolve PIPoint
            if (ResolvePIPointInternal(_dataReference, PIServer, SinglePIPointConfiguration, ResolvedTagName, out piPoint))
            {
                SetResolvedPIPoint(piPoint, false);
                return true;
            }
            return false;
        }

        private static void LoadZeroAndSpan(PIPoint piPoint)
        {
            if (!piPoint.IsAttributeLoaded("zero") || !piPoint.IsAttributeLoaded("span"))
            {
                piPoint.LoadAttributes("span", "zero");
            }
        }

        private static bool ResolvePIPointInternal(IDataReference dataReference, PIServer piServer, SinglePIPointConfiguration config, string resolvedTagName, out PIPoint piPoint)
        {
            if (dataReference.Attribute != null)
            {
                if (string.IsNullOrEmpty(config.TagName))
                {
                    throw new ApplicationException(AFBackwardCompatibility.Format(Resources.Culture, Resources.ERR_TagNameNotSpecified, dataReference.Path));
                }

                string serverName = config.ServerName;
                string tagConfig = config.TagName;

                // Direct id or name lookup applies only with an explicit server or a plain tag
                // name. A name containing path delimiters, or equal to "..", skips to a name
                // search.
                if (!string.IsNullOrEmpty(serverName) || tagConfig.IndexOfAny(PIPointHelper.PathDelimiters) < 0 && (tagConfig != ".."))   // "..\\restofpath" not allowed here, but that's the only path specification we accept
                {
                    // Step 1: Try to resolve id or name to PIPoint object
                    if (TryGetDisconnectedPIPoint(config, piServer, out piPoint))
                    {
                        return true;
                    }

                    int alias;
                    // Names containing '\' or '|' look like alias or path syntax. Because the id
                    // lookup has already failed, they are rejected instead of being searched as
                    // tag names.
                    if (TryParsePIAlias(resolvedTagName, out alias))
                    {
                        throw new NotSupportedException(AFBackwardCompatibility.Format(Resources.Culture, Resources.ERR_PIAliasFormatNotSupported, resolvedTagName));
                    }
                }

                if (piServer != null)
                {
                    piPoint = PIPoint.FindPIPoint(piServer, resolvedTagName);
                    return piPoint != null;
                }
            }

            // Unsuccessful in finding point
            piPoint = null;
            return false;
        }

        private static bool TryGetDisconnectedPIPoint(SinglePIPointConfiguration config, PIServer piServer, out PIPoint piPoint)
        {
            int id;
            // Only a positive integer tag id counts. When this returns true, the point may still
            // be null if FindPIPoint found none.
            if (piServer != null && config.UseTagId && int.TryParse(config.TagId, out id) && id > 0)
            {
                piPoint = PIPoint.FindPIPoint(piServer, id);
                return true;
            }

            piPoint = null;
            return false;
        }

        private static bool TryParsePIAlias(string strTagConfig, out int index)
        {
            int backslashIndex = strTagConfig.LastIndexOf('\\');
            int pipeIndex = strTagConfig.LastIndexOf('|');

            // Picks the later of the last '\' and the last '|'. For example, "a\b|c" gives 3 and
            // "ab" gives -1.
            index =
                (backslashIndex >= 0 && backslashIndex > pipeIndex) ? backslashIndex : pipeIndex;
            bool isAlias = (index >= 0); // alias indicated if alias or path contains a directory

            return isAlias;
        }

        private static AFAttribute ResolveAttributeString(IDataReference dataReference, string strTagConfig)
        {
            AFAttribute attribute = null;

            if (dataReference.Attribute != null)
            {
                // A leading ".\" is stripped only for a plain relative name. With a '|' present,
                // the whole path is passed unchanged.
                if (strTagConfig.StartsWith(".\\", StringComparison.Ordinal) && strTagConfig.IndexOf('|') < 0)
                {
                    strTagConfig = strTagConfig.Substring(2);
                }

                attribute = dataReference.GetAttribute(strTagConfig.Trim());
                if (attribute == null)
                {
                    throw new ApplicationException(AFBackwardCompatibility.Format(Resources.Culture, Resources.ERR_CannotRetrieveReferencedAttribute, strTagConfig, dataReference.Path));
                }

                AFPlugIn plugIn = attribute.DataReferencePlugIn;
                // The referenced attribute must itself use the "PI Point" data reference; anything
                // else throws.
                if (plugIn == null || plugIn.Name != "PI Point")
                {
                    throw new ApplicationException(AFBackwardCompatibility.Format(Resources.Culture, Resources.ERR_ReferencedAttributeNotPIPoint, strTagConfig, dataReference.Path));
                }
            }

            return attribute;
        }

        private bool GetIsFuturePIPoint()
        {
            if (_dataReference.Template != null)
            {
                return false;
            }

            try
            {
                PIPoint point;
                UOM pointUOM;
                if (GetPIPointValidated(out point, out pointUOM))
                {
                    return point.Future;
                }

                return false;
            }
            catch { return false; }
        }

        private void ReadConfigAndPointOrAttribute(out SinglePIPointConfiguration config, out object resolvedPointOrAttribute, out bool isConfigurationUpdatedWithPIPointInfo)
        {
            // Reads all three fields as one consistent snapshot.
            lock (this)
            {
                config = _configuration;
                resolvedPointOrAttribute = _resolvedPIPointOrAttribute;
                isConfigurationUpdatedWithPIPointInfo = _isConfigurationUpdatedWithPIPointInfo;
            }
        }

        private bool UpdatePointOrAttribute(SinglePIPointConfiguration existingConfig, object resolvedPointOrAttribute)
        {
            lock (this)
            {
                // Writes the cache only if no other thread has replaced the config since the
                // snapshot, so a point resolved for an old config is never stored against a new
                // one.
                if (ReferenceEquals(existingConfig, _configuration))
                {
                    _resolvedPIPointOrAttribute = resolvedPointOrAttribute;
                    return true;
                }
            }

            return false;
        }

        private bool UpdateConfigAndPointOrAttributeAndTryUpdatePersistedConfig(SinglePIPointConfiguration oldConfig, SinglePIPointConfiguration newConfig, object resolvedPIPointOrAttribute, bool isBulkInitialized)
        {
            bool result = false;
            lock (this)
            {
                if (ReferenceEquals(_configuration, oldConfig))
                {
                    // An existing cached object is never replaced by a different one; only the
                    // same object may be stored again.
                    if (_resolvedPIPointOrAttribute == null || ReferenceEquals(_resolvedPIPointOrAttribute, resolvedPIPointOrAttribute))
                    {
                        _configuration = newConfig;
                        _resolvedPIPointOrAttribute = resolvedPIPointOrAttribute;
                        result = true;
                        _isConfigurationUpdatedWithPIPointInfo = true;
                        if (isBulkInitialized)
                        {
                            _isBulkInitialized = isBulkInitialized;
                        }
                    }
                }
            }

            // The persisted configuration is updated only after the in-memory update succeeds. A
            // false result means either step lost a race.
            return result && _dataReference.CompareExchangeConfiguration(oldConfig, newConfig);
        }
    }
}
