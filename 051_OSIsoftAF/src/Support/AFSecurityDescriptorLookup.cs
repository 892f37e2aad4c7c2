/*
 * A process-wide cache that returns one AFSecurityDescriptorAcl per descriptor ID, so equal IDs
 * share one instance. Reads go to the current dictionary without a lock. On a miss the code takes
 * the lock, checks again, and builds a copy with the new entry before swapping the copy into the
 * field.
 */
using System.Collections.Generic;

namespace OSIsoft.AF.Support
{
    internal class AFSecurityDescriptorLookup
    {
        /// <summary>
        /// The single shared instance; the constructor is private.
        /// </summary>
        public static AFSecurityDescriptorLookup Instance { get; } = new AFSecurityDescriptorLookup();

        /// <summary>
        /// Replaced wholesale on each addition rather than changed in place. No entry is ever
        /// removed.
        /// </summary>
        private Dictionary<long, AFSecurityDescriptorAcl> _deferredSecurityDescriptor;

        private AFSecurityDescriptorLookup()
        {
            _deferredSecurityDescriptor = new Dictionary<long, AFSecurityDescriptorAcl>();
        }

        public AFSecurityDescriptorAcl this[long securityDescriptorId] => GetOrCacheInstance(securityDescriptorId);

        private AFSecurityDescriptorAcl GetOrCacheInstance(long securityDescriptorId)
        {
            if (_deferredSecurityDescriptor.TryGetValue(securityDescriptorId, out AFSecurityDescriptorAcl value))
            {
                return value;
            }

            lock (this)
            {
                // Checked again under the lock, so two threads that miss on the same ID get the
                // same instance.
                if (_deferredSecurityDescriptor.TryGetValue(securityDescriptorId, out value)) // someone else may have created the object between out last check under while not under the lock
                {
                    return value;
                }

                // Each miss copies every existing entry into a new dictionary, and the dictionary
                // already published is left unchanged for readers.
                var newDictionary = new Dictionary<long, AFSecurityDescriptorAcl>();
                foreach (AFSecurityDescriptorAcl obj in _deferredSecurityDescriptor.Values)
                    newDictionary.Add(obj.SecurityDescriptorId, obj);

                AFSecurityDescriptorAcl newReference = new AFSecurityDescriptorAcl(securityDescriptorId);
                newDictionary.Add(newReference.SecurityDescriptorId, newReference);
                _deferredSecurityDescriptor = newDictionary; // Atomically replace the array
                return newReference;
            }
        }
    }
}
