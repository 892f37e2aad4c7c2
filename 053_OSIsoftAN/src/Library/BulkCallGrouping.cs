using System.Collections.Generic;
using System.Linq;

namespace OSIsoft.AN
{
    /// <summary>
    /// The items that share one bulk operations object, so they can be handed to it in one call.
    /// </summary>
    internal sealed class BulkCallGrouping<TBulkOperations, TBulkable>
    {
        public BulkCallGrouping(IGrouping<TBulkOperations, TBulkable> grouping)
        {
            BulkOperations = grouping.Key;
            BulkableItems = grouping.ToList();
        }

        public TBulkOperations BulkOperations { get; }

        public IList<TBulkable> BulkableItems { get; }
    }
}
