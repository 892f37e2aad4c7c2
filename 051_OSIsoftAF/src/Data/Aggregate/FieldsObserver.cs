/*
 * Groups the observers of every field at one level, either the root or a single partition. It
 * counts items and passes each one to every field observer in order. As an IAggregateResult, it
 * lets a request look up a field's results by name. The factory builds a complete new set of field
 * observers on each Create.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using OSIsoft.AF.Support;
using OSIsoft.AF.Properties;
using OSIsoft.AF.UnitsOfMeasure;

namespace OSIsoft.AF.Data.Aggregate
{
    internal sealed class FieldsObserver<TItem> : IAggregateResult
    {
        private readonly FieldObserver<TItem>[] _fieldObservers;
        /// <summary>
        /// Items seen at this level, including ones that were invalid for some field; at the root
        /// it becomes the count of the result collection.
        /// </summary>
        private long _count;

        public FieldsObserver(FieldObserver<TItem>[] fieldObservers)
        {
            _fieldObservers = fieldObservers;
        }

        public long Count
        {
            get
            {
                return _count;
            }
        }

        public void OnNext(TItem item)
        {
            _count++;
            foreach (FieldObserver<TItem> fieldObserver in _fieldObservers)
            {
                fieldObserver.OnNext(item);
            }
        }

        /// <summary>
        /// Linear search that ignores case under the invariant culture; throws KeyNotFoundException
        /// when the field was not registered at this level.
        /// </summary>
        IFieldAggregateResult IAggregateResult.GetField(string fieldName)
        {
            foreach (FieldObserver<TItem> fieldObserver in _fieldObservers)
            {
                if (StringComparer.InvariantCultureIgnoreCase.Equals(fieldObserver.Field.Name, fieldName))
                {
                    return fieldObserver;
                }
            }

            throw new KeyNotFoundException();
        }
    }

    internal sealed class FieldsObserverFactory<TItem> : IFactory<FieldsObserver<TItem>>
    {
        private readonly IFactory<FieldObserver<TItem>>[] _fieldObserverFactories;

        public FieldsObserverFactory(IEnumerable<IFactory<FieldObserver<TItem>>> fieldObserverFactories)
        {
            // Copied into an array once, so Create never re-enumerates the source sequence.
            _fieldObserverFactories = fieldObserverFactories.ToArray();
        }

        public FieldsObserver<TItem> Create()
        {
            var fieldObservers = new FieldObserver<TItem>[_fieldObserverFactories.Length];
            for (int i = 0; i < _fieldObserverFactories.Length; i++)
            {
                fieldObservers[i] = _fieldObserverFactories[i].Create();
            }

            return new FieldsObserver<TItem>(fieldObservers);
        }
    }
}
