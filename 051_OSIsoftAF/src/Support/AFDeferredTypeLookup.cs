using OSIsoft.AF;
using System;
using System.Collections.Generic;

namespace OSIsoft.AF.Support
{
    /// <summary>
    /// An internal class for looking up deferred types.
    /// </summary>
    internal sealed class AFDeferredTypeLookup
    {
        private AFDeferredTypeLookup(object deserializationContext, bool supportsInvariantTypeSerialize)
        {
            this._deserializationContext = deserializationContext;
            _supportsInvariantTypeSerialize = supportsInvariantTypeSerialize;
            // The default entry stands for a null or object type with no qualifier;
            // GetDeferredType returns it directly, and it is never added to the cache.
            this._default = new AFDeferredType(this, typeof(object), _supportsInvariantTypeSerialize);

            // Eagerly create the builtin types to avoid locking when they're created.
            var deferredTypes = new Dictionary<AFDeferredType, AFDeferredType>(StandardTypes.Length);
            foreach (var type in StandardTypes)
            {
                var deferredType = new AFDeferredType(this, type, _supportsInvariantTypeSerialize);
                deferredTypes[deferredType] = deferredType;
            }
            // The dictionary is filled completely before it is published to the field, so readers
            // never see a partly built map.
            _deferredTypes = deferredTypes;
        }

        /// <summary>
        /// Creates an instance for the given database.
        /// </summary>
        /// <param name="database">The database for context.</param>
        public AFDeferredTypeLookup(AFDatabase database)
            : this(database, SupportsInvariantTypeSerialize(database))
        {}

        /// <summary>
        /// Gets a singleton instance of AFDeferredTypeLookup that is not persisted across many DeferredTypeLookup objects.
        /// </summary>
        public static AFDeferredTypeLookup NonPersisted
        {
            get { return _nonPersistedInstance; }
        }

        /// <summary>
        /// Gets an instance of the default type.
        /// </summary>
        public AFDeferredType Default
        {
            get { return _default; }
        }

        /// <summary>
        /// Gets the database associated with the deferred type.
        /// </summary>
        public object DeserializationContext
        {
            get { return _deserializationContext; }
        }

        public AFDeferredType GetDeferredType(byte[] serializedType, byte[] serializedTypeQualifier)
        {
            // With both parts null there is nothing to resolve, so the shared default is returned
            // and nothing is cached.
            if( serializedType == null && serializedTypeQualifier == null )
                 return _default;
            var tempType = new AFDeferredType(this, serializedType, serializedTypeQualifier);
            return GetOrCacheInstance(tempType);
        }

        public AFDeferredType GetDeferredType(Type type, Object typeQualifier)
        {
            // A null type with no qualifier is treated the same as object, so both map to the one
            // default instance.
            if (typeQualifier == null && (type == null || type == typeof(Object)))
            {
                return _default;
            }
            var tempType = new AFDeferredType(this, type, typeQualifier, _supportsInvariantTypeSerialize);
            return GetOrCacheInstance(tempType);
        }

        /// <summary>
        /// Gets a value indicating whether the PI System of the database supports invariant type serialization.
        /// </summary>
        /// <param name="database">The database whose PI System is checked.</param>
        /// <returns>True if invariant type serialization is supported.</returns>
        private static bool SupportsInvariantTypeSerialize(AFDatabase database)
        {
            if (database == null)
                throw new ArgumentNullException("database");
            return PISystem.SupportsInvariantTypeSerialize(database.PISystem);
        }

        private static readonly Type[] StandardTypes = new[] { typeof(object), typeof(int), typeof(float), typeof(double), typeof(String) };
        /// <summary>
        /// This instance has no deserialization context and always assumes invariant type
        /// serialization, since no database is available to check.
        /// </summary>
        private static readonly AFDeferredTypeLookup _nonPersistedInstance = new AFDeferredTypeLookup(null, true);

        private readonly AFDeferredType _default;
        private readonly object _deserializationContext;
        private readonly bool _supportsInvariantTypeSerialize;
        private Dictionary<AFDeferredType, AFDeferredType> _deferredTypes;

        /// <summary>
        /// Reads take no lock, because the dictionary held in the field is never changed after it
        /// is published. Writers copy it, add the new entry to the copy and swap the field. For
        /// example, with 5 cached types a miss builds a new map of 6 entries.
        /// </summary>
        private AFDeferredType GetOrCacheInstance(AFDeferredType deferredType)
        {
            AFDeferredType sharedInstance;
            if (_deferredTypes.TryGetValue(deferredType, out sharedInstance))
                return sharedInstance;

            lock (this)
            {
                // The check is repeated under the lock because another thread may have added the
                // same type between the unlocked read and taking the lock; without it, Add would
                // throw on the duplicate key.
                if (_deferredTypes.TryGetValue(deferredType, out sharedInstance))
                    return sharedInstance;
                var tempCollection = new Dictionary<AFDeferredType, AFDeferredType>(_deferredTypes.Count + 1);
                foreach (var member in _deferredTypes.Values)
                {
                    tempCollection.Add(member, member);
                }
                tempCollection.Add(deferredType, deferredType);
                _deferredTypes = tempCollection;
                // The new instance becomes the shared one, so callers that ask later receive this
                // same object.
                return deferredType;
            }
        }
    }
}
