/*
 * Query over EmptyId that selects no data method and has no query date. Deriving a query for an
 * attribute, data reference or calculation inputs returns the default instance, and both
 * executable-query getters return null.
 */
using OSIsoft.AF.Asset;
using OSIsoft.AF.Time;

namespace OSIsoft.AF.Data
{
    internal struct NoQuery : IDataQuery<EmptyId>
    {
        public static NoQuery Default { get; }

        /// <summary>
        /// Any NoQuery equals any other, since the struct has no instance fields to compare.
        /// </summary>
        public bool Equals(IDataQuery<EmptyId> other)
        {
            return other is NoQuery;
        }

        public AFDataMethods QueryDataMethod => AFDataMethods.None;

        public IDataQuery<EmptyId> GetQueryForAttribute(AFAttribute attributeRequestingInput)
        {
            return Default;
        }

        public IDataQuery<EmptyId> GetQueryForDataReference(AFDataReference dataReference)
        {
            return Default;
        }

        public IDataQuery<EmptyId> GetQueryForCalculationInputs(AFDataReference calculationDataReference)
        {
            return Default;
        }

        public bool TryGetQueryDate(out AFTime queryDate)
        {
            queryDate = default(AFTime);
            return false;
        }

        IExecutableDataQuery<EmptyId> IDataQuery<EmptyId>.GetExecutableQuery()
        {
            return null;
        }

        IAsyncExecutableDataQuery<EmptyId> IDataQuery<EmptyId>.GetAsyncExecutableQuery()
        {
            return null;
        }
    }
}
