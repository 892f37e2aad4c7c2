/*
 * Builds and owns the list of StreamQuery objects that a stream search runs, from one of several
 * input shapes: a tag pattern with a point source, one attribute with many values, attribute/value
 * dictionaries, tag names, or point ids. Some constructors put every condition into a single
 * query, while others make one query per input item, each with an equality condition. Dispose
 * releases every query in the list, and enumeration returns them in the order they were built.
 */
namespace OSIsoft.PI.Net
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;

    using OSIsoft.PI.Resources;

    internal sealed class StreamQueries : IDisposable, IReadOnlyCollection<StreamQuery>
    {
        #region Fields

        /// <summary>
        /// Wildcard characters; the names constructor drops any name that contains one of these.
        /// </summary>
        private static readonly char[] searchChars = { '*', '?' };

        /// <summary>
        /// Filled once by a constructor and never changed afterwards; every query in it is disposed
        /// by Dispose.
        /// </summary>
        private readonly List<StreamQuery> _queries;

        #endregion

        #region Constructors

        public StreamQueries(
            string tagPattern,
            string pointSource)
        {
            StreamQuery query = new StreamQuery();
            query.Add(StreamAttributes.TagNameAttribute, tagPattern, PIRelationalOperator.Equal);
            // A point source equal to the wildcard adds no point source condition, so the query
            // matches on the tag pattern alone.
            if (pointSource != Nonlocalizable.Wildcard)
            {
                query.Add(StreamAttributes.PointSourceAttribute, pointSource, PIRelationalOperator.Equal);
            }

            _queries = new List<StreamQuery>
            {
                query
            };
        }

        public StreamQueries(
            StreamAttributeIdentifier attribute,
            IList<object> conditions)
        {
            // Makes one query per value, each with a single equality on the same attribute; three
            // values give three queries. ToList builds them all now, so Dispose can reach each
            // one.
            _queries = conditions.Select(
                                    condition =>
                                    {
                                        StreamQuery query = new StreamQuery();
                                        query.Add(attribute, condition, PIRelationalOperator.Equal);
                                        return query;
                                    }).ToList();
        }

        public StreamQueries(
            IDictionary<StreamAttributeIdentifier, object> conditions)
        {
            // Puts every pair into one query; an empty dictionary still yields one query, with no
            // conditions.
            StreamQuery query = new StreamQuery();
            foreach (KeyValuePair<StreamAttributeIdentifier, object> condition in conditions)
            {
                query.Add(condition.Key, condition.Value, PIRelationalOperator.Equal);
            }

            _queries = new List<StreamQuery>
            {
                query
            };
        }

        public StreamQueries(
            IEnumerable<IDictionary<StreamAttributeIdentifier, object>> conditions)
        {
            // Makes one query per dictionary, and each query holds all of that dictionary's
            // conditions.
            _queries = conditions.Select(
                                    item =>
                                    {
                                        StreamQuery query = new StreamQuery();
                                        foreach (KeyValuePair<StreamAttributeIdentifier, object> condition in item)
                                        {
                                            query.Add(condition.Key, condition.Value, PIRelationalOperator.Equal);
                                        }

                                        return query;
                                    }).ToList();
        }

        public StreamQueries(IEnumerable<string> names)
        {
            StreamAttributeIdentifier tagAttr = StreamAttributes.TagNameAttribute;
            // Names containing '*' or '?' are skipped: ["A", "B*"] yields one query, for "A", and
            // input made only of wildcard names yields an empty list.
            _queries = names.Where(name => name.IndexOfAny(searchChars) == -1)
                            .Select(
                                name =>
                                {
                                    StreamQuery query = new StreamQuery();
                                    query.Add(tagAttr, name, PIRelationalOperator.Equal);
                                    return query;
                                }).ToList();
        }

        public StreamQueries(
            IEnumerable<int> pointIds)
        {
            StreamAttributeIdentifier tagAttr = StreamAttributes.PointIdAttribute;
            // Makes one query per point id, each matching that id exactly.
            _queries = pointIds.Select(
                                    id =>
                                    {
                                        StreamQuery query = new StreamQuery();
                                        query.Add(tagAttr, id, PIRelationalOperator.Equal);
                                        return query;
                                    }).ToList();
        }

        #endregion

        #region IDisposable implementation

        public void Dispose()
        {
            // Disposes each query in turn; StreamQuery.Dispose itself returns early while a
            // debugger is attached.
            for (int index = 0; index < _queries.Count; index++)
            {
                _queries[index].Dispose();
            }
        }

        #endregion

        #region IReadOnlyCollection implementation

        public IEnumerator<StreamQuery> GetEnumerator()
        {
            return _queries.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        /// <summary>
        /// Gets the number of items in the collection.
        /// </summary>
        /// <value>The number of items in the collection.</value>
        public int Count => _queries.Count;

        #endregion
    }
}
