/*
 * Exposes a bulk-operations object; covariant, so derived operation types convert upward.
 */
namespace OSIsoft.AN
{
    internal interface IBulkable<out TBulkOperations>
    {
        TBulkOperations BulkOperations { get; }
    }
}
