/*
 * A query that yields a typed result from AF data, either synchronously or asynchronously with
 * cancellation, and wraps an error value in that same type.
 */
using System.Threading.Tasks;

namespace OSIsoft.AF.Data
{
    internal interface IAFDataQuery<TValue>
    {
        TValue PackageErrorValue(Asset.AFValue value);

        TValue QueryData(AFData data, AFDataProvider inputProvider, UnitsOfMeasure.UOM desiredUOM);

        Task<TValue> QueryDataAsync(AFData data, AFDataProvider inputProvider, UnitsOfMeasure.UOM desiredUOM, System.Threading.CancellationToken cancellationToken);
    }
}
