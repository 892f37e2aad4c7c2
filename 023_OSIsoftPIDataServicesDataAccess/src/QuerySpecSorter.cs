using System.Collections.Generic;

namespace OSIsoft.PIDataServices.DataAccess
{
    /// <summary>
    /// This class creates a dictionary, keyed by a given querySpec parameter, 
    /// containing all of the querySpecs that match each value.
    /// 
    /// For instance, another class may have a collection of querySpecs, and a requirement to 
    /// sort them by StartTime so that they can be more efficiently queried or removed on other actions.
    /// 
    ///  The result holds one key for each startTime, and the corresponding
    ///  querySpec collection containing the querySpecs which fit into that startTime.
    /// </summary>
    public static class QuerySpecSorter<TKey>
    {
        /// <summary>
        /// Groups queries by the value of one property and returns a new dictionary.
        /// </summary>
        public static IDictionary<TKey, QuerySpecList> Sort(IList<QuerySpec> queries, int sortProperty, TKey defaultValue)
        {
            IDictionary<TKey, QuerySpecList> result = new Dictionary<TKey, QuerySpecList>();

            Sort(queries, sortProperty, defaultValue, result);

            return result;
        }

        /// <summary>
        /// Appends to a caller-supplied dictionary so several calls can accumulate. A missing
        /// property uses defaultValue; a value not of type TKey throws InvalidCastException, and a
        /// null key throws when the dictionary is used.
        /// </summary>
        public static void Sort(IList<QuerySpec> queries, int sortProperty, TKey defaultValue, IDictionary<TKey, QuerySpecList> result)
        {
            foreach (QuerySpec query in queries)
            {
                Property prop = query.Properties[sortProperty];
                TKey value;
                if (prop == null)
                    value = defaultValue;
                else
                    value = (TKey)prop.Value;

                QuerySpecList querySpecList;
                if (!result.TryGetValue(value, out querySpecList))
                {
                    querySpecList = new QuerySpecList();
                    result.Add(value, querySpecList);
                }

                // Queries keep their input order within each group, and a query is added once per
                // call.
                querySpecList.Add(query);
            }
        }
    }
}
