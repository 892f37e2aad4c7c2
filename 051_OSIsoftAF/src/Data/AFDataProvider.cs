using System;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Time;

namespace OSIsoft.AF.Data
{
    /// <summary>
    /// Supplies the values of input attributes while a value is evaluated, from a data cache when
    /// one is attached. <see cref="Query"/> holds no data, so every input is read from its source.
    /// </summary>
    [Serializable]
    internal abstract class AFDataProvider
    {
        /// <summary>
        /// The provider without cached data: inputs are always read from their source.
        /// </summary>
        public static readonly AFDataProvider Query = new QueryDataProvider();

        [ThreadStatic]
        private static AFDataProvider t_threadDataProvider;

        /// <summary>
        /// The provider set for this thread by <see cref="SetThreadDataProvider"/>, else
        /// <see cref="Query"/>. Attribute reads made while a data reference computes a value use it.
        /// </summary>
        internal static AFDataProvider Current
        {
            get { return t_threadDataProvider ?? Query; }
        }

        /// <summary>
        /// Makes the provider the current one of this thread until the returned object is disposed;
        /// then the previous one is current again.
        /// </summary>
        internal static IDisposable SetThreadDataProvider(AFDataProvider provider)
        {
            AFDataProvider previous = t_threadDataProvider;
            t_threadDataProvider = provider;
            return new ThreadDataProviderScope(previous);
        }

        private sealed class ThreadDataProviderScope : IDisposable
        {
            private readonly AFDataProvider _previous;
            private bool _disposed;

            public ThreadDataProviderScope(AFDataProvider previous)
            {
                _previous = previous;
            }

            public void Dispose()
            {
                if (_disposed)
                    return;
                _disposed = true;
                t_threadDataProvider = _previous;
            }
        }

        /// <summary>
        /// Whether the provider holds cached data at all.
        /// </summary>
        public virtual bool HasCachedData
        {
            get { return false; }
        }

        /// <summary>
        /// Gets the current value of the attribute from the cached data.
        /// </summary>
        /// <returns>True if the cache held it.</returns>
        public virtual bool TryGetCachedValueForAttribute(AFAttribute attribute, out AFValue value)
        {
            value = null;
            return false;
        }

        /// <summary>
        /// Gets the interpolated value of the attribute at the time from the cached data.
        /// </summary>
        public virtual bool TryGetCachedValueForAttribute(AFAttribute attribute, AFTime time, out AFValue value)
        {
            value = null;
            return false;
        }

        /// <summary>
        /// Gets the value of the attribute for the time range from the cached data.
        /// </summary>
        public virtual bool TryGetCachedValueForAttribute(AFAttribute attribute, AFTimeRange timeRange, out AFValue value)
        {
            value = null;
            return false;
        }

        /// <summary>
        /// Gets the recorded value of the attribute at the time from the cached data.
        /// </summary>
        public virtual bool TryGetCachedValueForAttribute(AFAttribute attribute, AFTime time, AFRetrievalMode retrievalMode, out AFValue value)
        {
            value = null;
            return false;
        }

        /// <summary>
        /// The public data provider this provider wraps, handed to data references; null when
        /// there is none.
        /// </summary>
        public virtual IAFDataProvider GetPublicDataProvider()
        {
            return null;
        }

        /// <summary>
        /// The data object of the attribute, from the cache when it holds one.
        /// </summary>
        public virtual AFData GetDataForAttribute(AFAttribute attribute)
        {
            if (attribute == null)
                throw new ArgumentNullException(nameof(attribute));
            return attribute.Data;
        }

        /// <summary>
        /// Gets the cached data object of the attribute.
        /// </summary>
        public virtual bool TryGetDataForAttribute(AFAttribute attribute, out AFData data)
        {
            data = null;
            return false;
        }

        /// <summary>
        /// Whether the other provider gives the same data as this one.
        /// </summary>
        protected virtual bool IsEquivalent(AFDataProvider obj)
        {
            return ReferenceEquals(this, obj);
        }

        public override bool Equals(object obj)
        {
            AFDataProvider other = obj as AFDataProvider;
            return other != null && (IsEquivalent(other) || other.IsEquivalent(this));
        }

        public override int GetHashCode()
        {
            return GetType().GetHashCode();
        }

        /// <summary>
        /// The provider of <see cref="Query"/>: no cache.
        /// </summary>
        [Serializable]
        private sealed class QueryDataProvider : AFDataProvider
        {
            protected override bool IsEquivalent(AFDataProvider obj)
            {
                return obj is QueryDataProvider;
            }
        }
    }
}
