/*
 * Abstract source of items of one type and of the selectors that read values from them. The
 * aggregation code asks it for property, attribute and identifier bindings, and uses it to count
 * items and enumerate them, either synchronously or with cancellation.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Support;

namespace OSIsoft.AF.Data.Aggregate
{
    internal abstract class FieldBindingFactory<TItem>
    {
        public abstract PISystem PISystem { get; }

        public abstract long GetTotalCount();

        public abstract IFieldSelector<TItem, TValue> CreatePropertyBinding<TValue>(ObjectField<TValue> field);

        public abstract IFieldSelector<TItem, AFValue> CreateAttributeBinding(AttributeValueField field);

        public abstract IFieldSelector<TItem, object> CreateIdentifierBinding();

        public abstract IEnumerable<TItem> FindItems();

        public abstract Task<IEnumerable<TItem>> FindItemsAsync(CancellationToken cancellationToken);
    }
}
