/*
 * Returns a cached value for a context, or false when there is none.
 */
using OSIsoft.AF.Asset;

namespace OSIsoft.AF.Data
{
    internal interface IValueProvider<TContext>
    {
        bool TryGetCachedValue(TContext context, out AFValue value);
    }
}
