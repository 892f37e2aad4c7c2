/*
 * Flattens a Core.Summaries source into one sequence by expanding each of its summaries through
 * ToSummary with the given factory. The source is disposed when enumeration ends or is abandoned.
 */
using OSIsoft.PI.Net.Core;
using System.Collections;
using System.Collections.Generic;

namespace OSIsoft.PI.Net
{
    internal class Summaries<T> : IEnumerable<T>
    {
        private readonly ISummaryResultFactory<T> _factory;
        private readonly Core.Summaries _source;

        public Summaries(
            Core.Summaries source,
            ISummaryResultFactory<T> factory)
        {
            _source = source;
            _factory = factory;
        }

        public IEnumerator<T> GetEnumerator()
        {
            // The finally disposes the source whether the loop completes, throws, or the caller
            // stops early.
            try
            {
                // The count is read once, before any summary is expanded.
                int count = _source.Count;
                for (int i = 0; i < count; ++i)
                    foreach (T item in _source[i].ToSummary<T>(_factory))
                        yield return item;
            } 
            finally
            {
                _source.Dispose();
            }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
