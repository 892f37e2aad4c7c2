/*
 * Turns a native variant table of failed-server buffer entries into a typed, read-only collection
 * keyed by FailedServerBufferConfiguration. The static constructor builds a case-insensitive name
 * map once. ParseVariantTable then walks the table, filing each entry under its enum key when the
 * name is recognized and into a separate unknown list otherwise. After ParseVariantTable has
 * filled an instance, the indexer, Get, Contains, Count and enumeration read only the recognized
 * entries.
 */
namespace OSIsoft.PI.Net.BufferHealth
{
    using System;
    using System.Collections.Generic;
    using OSIsoft.PI;
    using OSIsoft.PI.Net;
    

    /// <summary>
    /// A typed object that represents all the Failed Server Status counters.
    /// </summary>
    public class FailedServerStatusCollection : IEnumerable<PIConfiguration<FailedServerBufferConfiguration>>, IPIConfigurationCollection<FailedServerBufferConfiguration>	
    {
        /// <summary>
        /// Shared by all instances and filled once in the static constructor. The comparer makes
        /// lookups ignore case, so "serverid" and "ServerID" both resolve to
        /// FailedServerBufferConfiguration.ServerID.
        /// </summary>
        private static Dictionary<string, FailedServerBufferConfiguration> StringToCounter;

        /// <summary>
        /// Holds only recognized entries, at most one per enum key; Count, Contains, the indexer,
        /// Get and enumeration all read from here.
        /// </summary>
        private Dictionary<FailedServerBufferConfiguration, PIConfiguration<FailedServerBufferConfiguration>> _stats;
        private bool _hasUnknownEntries;
        /// <summary>
        /// Stays null until the first unrecognized name is parsed, so UnknownEntries returns null
        /// rather than an empty sequence while HasUnknownEntries is false.
        /// </summary>
        private List<PIConfiguration<FailedServerBufferConfiguration>> _unknownEntries;

        unsafe static FailedServerStatusCollection()
        {

            StringToCounter = new Dictionary<string, FailedServerBufferConfiguration>(StringComparer.InvariantCultureIgnoreCase);
            
   			StringToCounter.Add("Path", FailedServerBufferConfiguration.Path);
			
   			StringToCounter.Add("ServerID", FailedServerBufferConfiguration.ServerID);
			
   			StringToCounter.Add("LastAttemptTime", FailedServerBufferConfiguration.LastAttemptTime);
			
   			StringToCounter.Add("NumberOfAttempts", FailedServerBufferConfiguration.NumberOfAttempts);
			
   			StringToCounter.Add("Status", FailedServerBufferConfiguration.Status);
			

        }
        internal FailedServerStatusCollection()
        {
            _stats = new Dictionary<FailedServerBufferConfiguration, PIConfiguration<FailedServerBufferConfiguration>>();
        }

        internal unsafe static void ParseVariantTable(FailedServerStatusCollection failedServerStatus, w* piVT)
        {

            // Each index from 0 to count minus one yields a name and a value; a count of zero
            // leaves the collection empty.
            uint count = Module1.ffa((PInt*)piVT);
            FailedServerBufferConfiguration failedServerStatusItem;

            for (uint i = 0; i < count; i++)
            {
                string value = Module1.das(Module1.ffb((PInt*)piVT, i));
                object subValue = Module1.dcc(Module1.fey(piVT, i));

                if (StringToCounter.TryGetValue((value), out failedServerStatusItem))
	            {
		            // Dictionary.Add throws ArgumentException if the table repeats a recognized
		            // name, even one differing only in case, because the map folds both to the
		            // same key; rows parsed before it stay in place.
		            failedServerStatus._stats.Add(failedServerStatusItem, new PIConfiguration<FailedServerBufferConfiguration>(value, subValue, failedServerStatusItem));
	            }
                else
	            {
                    // Unrecognized names are kept with their raw value and tagged Unknown instead
                    // of being dropped, so callers can still inspect them through UnknownEntries.
                    failedServerStatus._hasUnknownEntries = true;
                    if (failedServerStatus._unknownEntries == null)
                    {
                        failedServerStatus._unknownEntries = new List<PIConfiguration<FailedServerBufferConfiguration>>();
                    }
                    failedServerStatusItem = FailedServerBufferConfiguration.Unknown;
                    failedServerStatus._unknownEntries.Add(new PIConfiguration<FailedServerBufferConfiguration>(value, subValue, FailedServerBufferConfiguration.Unknown));
	            }
	        }
        }

        public virtual bool Contains(FailedServerBufferConfiguration item)
        {
            return _stats.ContainsKey(item);
        }

        // Query counters
        #region IEnumerable<PIConfiguration<FailedServerBufferConfiguration>> Members
        public virtual IEnumerator<PIConfiguration<FailedServerBufferConfiguration>> GetEnumerator()
        {
            return _stats.Values.GetEnumerator();
        }

        public virtual System.Collections.IEnumerator GetEnumeratorBase()
        {
            return _stats.Values.GetEnumerator();
        }
        #endregion

        #region IEnumerable Members
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumeratorBase();
        }
        #endregion

        public virtual PIConfiguration<FailedServerBufferConfiguration> this[FailedServerBufferConfiguration index]
        {
            // Throws KeyNotFoundException when the key was not among the parsed names; Contains
            // tests this beforehand, and Get behaves the same way.
            get { return _stats[index]; }
        }

        public virtual int Count
        {
            get { return _stats.Count; }
        }

        public virtual bool HasUnknownEntries
        {
            get { return _hasUnknownEntries; }
        }

        public virtual IEnumerable<PIConfiguration<FailedServerBufferConfiguration>> UnknownEntries
        {
            get { return _unknownEntries; }
        }

        public virtual PIConfiguration<FailedServerBufferConfiguration> Get(FailedServerBufferConfiguration item)
        {
            return _stats[item];
        }
    }
}
