namespace OSIsoft.AF.Data
{
    using System;
    using System.Linq;
    using System.Runtime.Serialization;
    using AF.Asset;
    using AF.Time;

    /// <summary>
    /// Provides access to cached data.
    /// </summary>
    [Serializable]
    internal class AFCachedDataProvider : AFDataProvider, ISerializable
    {
        /// <summary>
        /// The wrapped provider is not written to the stream; a deserialized instance holds an
        /// EmptyDataProvider instead, so it never finds cached data.
        /// </summary>
        [NonSerialized]
        private readonly IAFDataProvider _dataProvider;

        /// <summary>Constructs a cached data provider from the associated IAFDataProvider.</summary>
        /// <param name="dataProvider">The specified IAFDataProvider.</param>
        public AFCachedDataProvider(IAFDataProvider dataProvider)
        {
            // Rejecting null here lets every method call _dataProvider without a null check.
            if (dataProvider == null) throw new ArgumentNullException(nameof(dataProvider));

            _dataProvider = dataProvider;
        }

        /// <summary>Cached data provider constructor for serialization</summary>
        /// <param name="info">The serialization information</param>
        /// <param name="context">The stream context for serialization</param>
        protected AFCachedDataProvider(SerializationInfo info, StreamingContext context)
        {
            // Nothing is read from info because GetObjectData writes nothing; the empty provider
            // keeps every lookup returning false rather than failing on a null field.
            _dataProvider = new EmptyDataProvider();
        }

        /// <summary>Gets a value indicating if this instance contains cached data.</summary>
        /// <value>Always returns <b>true</b>.</value>
        public override bool HasCachedData => true;

        /// <summary>Gets an attribute's value from the underlying cached data, if available.</summary>
        /// <param name="attribute">The desired attribute.</param>
        /// <param name="value">When this method returns, if any cached data is available, contains the value from the underlying cache; otherwise, contains <b>null</b>.</param>
        /// <returns><b>true</b> if the attribute has cached data; otherwise, <b>false</b>.</returns> 
        public override bool TryGetCachedValueForAttribute(AFAttribute attribute, out AFValue value)
        {
            AFData data;

            // Without a time argument the cache is asked for the recorded value at the current
            // time, in Auto retrieval mode.
            if (_dataProvider.TryGetItem(attribute, out data)
                && data.TryGetRecordedValueFromCache(AFTime.Now, AFRetrievalMode.Auto, out value))
            {
                return true;
            }

            // The out value is reset to null on a miss, because the failed cache call may already
            // have assigned it.
            value = null;
            return false;

        }

        /// <summary>
        /// Gets the interpolated value for the attribute at the specified time.
        /// </summary>
        /// <param name="attribute">The attribute</param>
        /// <param name="time">The time specification</param>
        /// <param name="value">The attribute value at the requested time</param>
        /// <returns>
        /// true if the value is retrieved from the cache;
        /// false if the value is not currently held in the cache and will need to be retrieved from its data source.
        /// </returns>
        public override bool TryGetCachedValueForAttribute(AFAttribute attribute, AFTime time, out AFValue value)
        {
            AFData data;

            if (_dataProvider.TryGetItem(attribute, out data)
                && data.TryGetInterpolatedValueFromCache(time, out value))
            {
                return true;
            }

            value = null;
            return false;
        }

        /// <summary>
        /// Gets the values for the attribute during the specified time range.
        /// The time range determines an ordered sequence of times, beginning at the first specified time
        /// and including approximately evenly spaced times until reaching the final specified time.
        /// </summary>
        /// <param name="attribute">The desired attribute.</param>
        /// <param name="timeRange">The time range specification.</param>
        /// <param name="value">The attribute values</param>
        /// <returns>
        /// true if the value is retrieved from the cache;
        /// false if the value is not currently held in the cache and will need to be retrieved from its data source.
        /// </returns>
        public override bool TryGetCachedValueForAttribute(AFAttribute attribute, AFTimeRange timeRange, out AFValue value)
        {
            // Range values are never answered from this cache, so callers always fall back to the
            // data source.
            value = null;
            return false;
        }
        
        /// <summary>
        /// Gets the value for the attribute at the specified time.
        /// </summary>
        /// <param name="attribute">The desired attribute.</param>
        /// <param name="time">The time specification.</param>
        /// <param name="retrievalMode">Interpolation mode for times between recorded values, and Before/Auto mode for recorded values at exact times.</param>
        /// <param name="value">The attribute value at the requested time</param>
        /// <returns>
        /// true if the value is retrieved from the cache;
        /// false if the value is not currently held in the cache and will need to be retrieved from its data source.
        /// </returns>
        public override bool TryGetCachedValueForAttribute(AFAttribute attribute, AFTime time, AFRetrievalMode retrievalMode, out AFValue value)
        {
            AFData data;

            if (_dataProvider.TryGetItem(attribute, out data)
                && data.TryGetRecordedValueFromCache(time, retrievalMode, out value))
            {
                return true;
            }

            value = null;
            return false;
        }

        /// <summary>
        /// Returns the underlying <see cref="IAFDataProvider"/> wrapped by this provider.
        /// </summary>
        /// <returns>
        /// The underlying <see cref="IAFDataProvider"/>.
        /// </returns>
        public override IAFDataProvider GetPublicDataProvider()
        {
            return _dataProvider;
        }

        /// <summary>
        /// Gets the <see cref="AFData"/>, which provides access to the cached data.
        /// </summary>
        /// <param name="attribute">The attribute.</param>
        /// <returns>
        /// The <see cref="AFData"/>.
        /// </returns>
        public override AFData GetDataForAttribute(AFAttribute attribute)
        {
            AFData data;
            if (_dataProvider.TryGetItem(attribute, out data))
            {
                return data;
            }
            // On a miss a new, unattached AFData is returned rather than null, so callers always
            // get an object to query.
            return new AFData(attribute);
        }
        

        
        /// <summary>
        /// Gets the cached state data, if any, for the attribute.
        /// </summary>
        /// <param name="attribute">The attribute.</param>
        /// <param name="data">On success contains the <see cref="AFData"/>.</param>
        /// <returns>
        /// <b>true</b> if there is a cached <see cref="AFData"/> object for the attribute; otherwise <b>false</b>.
        /// </returns>
        public override bool TryGetDataForAttribute(AFAttribute attribute, out AFData data)
        {
            return _dataProvider.TryGetItem(attribute, out data);
        }

        /// <summary>
        ///   Determines whether the specified <see cref="T:System.Object" /> is equal to the current <see cref="AF.Data.AFCachedDataProvider" />.
        /// </summary>
        /// <param name="obj">The <see cref="T:System.Object" /> to compare with the current <see cref="AF.Data.AFCachedDataProvider" />.</param>
        /// <returns>
        ///   <b>true</b> if the specified <see cref="T:System.Object" /> is equal to the current
        ///   <see cref="AF.Data.AFCachedDataProvider" />; otherwise, <b>false</b>.
        /// </returns>
        protected override bool IsEquivalent(AFDataProvider obj)
        {
            AFCachedDataProvider cachedProvider = obj as AFCachedDataProvider;
            if (cachedProvider == null)
            {
                return false;
            }
            // Two cached providers count as equivalent when they wrap the same source, or when both
            // are deserialized, empty instances.
            return Equals(_dataProvider, cachedProvider._dataProvider)
                || ((_dataProvider is EmptyDataProvider) && (cachedProvider._dataProvider is EmptyDataProvider));
        }

        private sealed class EmptyDataProvider : IAFDataProvider
        {
            bool IAFDataProvider.TryGetItem(AFAttribute key, out AFData cachedData)
            {
                cachedData = null;
                return false;
            }
        }

        /// <summary>
        /// Writes no fields, which is why the serialization constructor ignores info.
        /// </summary>
        void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
        {
        }
    }
}
