/*
 * Chooses how cached values are looked up for attribute contexts. A cache backed by the data
 * provider wins when that provider holds cached data. Otherwise, captured event frame values are
 * used only when the query has no time context, and every remaining case gets a provider that
 * never hits.
 */
using OSIsoft.AF.Asset;
using OSIsoft.AF.Data.Query;
using OSIsoft.AF.Time;
using System;
using OSIsoft.AF.EventFrame;

namespace OSIsoft.AF.Data
{
    internal static class ValueProvider
    {
        public static IValueProvider<TContext> WithNoCache<TContext>()
        {
            return NoCache<TContext>.Instance;
        }

        public static IValueProvider<TContext> WithQuery<TContext>(SingleValueQuery query)
            where TContext : IAttributeContext
        {
            // Captured values are consulted only when the query names no time context; any
            // explicit time context gets the no-cache provider.
            if (query.IsTimeContextUnspecified)
            {
                return CapturedValues<TContext>.Instance;
            }

            return NoCache<TContext>.Instance;
        }

        public static IValueProvider<TContext> WithQueryAndDataProvider<TContext>(SingleValueQuery query, AFDataProvider dataProvider)
            where TContext : IAttributeContext
        {
            // The data provider's cache is checked first and takes precedence over captured
            // values, whatever the query's time context is.
            if (dataProvider.HasCachedData)
            {
                return new WithCache<TContext>(query, dataProvider);
            }
            else if (query.IsTimeContextUnspecified)
            {
                return CapturedValues<TContext>.Instance;
            }

            return NoCache<TContext>.Instance;
        }

        sealed class NoCache<TContext> : IValueProvider<TContext>
        {
            public static NoCache<TContext> Instance { get; } = new NoCache<TContext>();

            /// <summary>
            /// Always misses and reports a null value.
            /// </summary>
            public bool TryGetCachedValue(TContext context, out AFValue value)
            {
                value = null;
                return false;
            }
        }

        sealed class CapturedValues<TContext> : IValueProvider<TContext>
            where TContext : IAttributeContext
        {
            public static CapturedValues<TContext> Instance { get; } = new CapturedValues<TContext>();

            public bool TryGetCachedValue(TContext context, out AFValue value)
            {
                var attribute = context.Attribute;
                var eventFrame = attribute.Element as AFEventFrame;

                // Hits only when the attribute's element is an event frame with captured values
                // and the attribute itself holds a cached value; an element that is not a frame
                // always misses.
                if ((eventFrame?.AreValuesCaptured ?? false) && attribute.HasCachedValue)
                {
                    value = attribute.GetInternalAFValue();
                    return true;
                }
                value = null;
                return false;
            }
        }

        sealed class WithCache<TContext> : IValueProvider<TContext>
            where TContext : IAttributeContext
        {
            readonly SingleValueQuery _query;
            readonly AFDataProvider _dataProvider;

            public WithCache(SingleValueQuery query, AFDataProvider dataProvider)
            {
                _query = query;
                _dataProvider = dataProvider;
            }

            public bool TryGetCachedValue(TContext context, out AFValue value)
            {
                // Defers entirely to the query's own lookup against the stored data provider.
                return _query.TryGetCachedValueForAttribute(context.Attribute, _dataProvider, out value);
            }
        }
    }
}
