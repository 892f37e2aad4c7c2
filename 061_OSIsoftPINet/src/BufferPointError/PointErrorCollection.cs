/*
 * Builds a typed, read-only collection of point-error buffer counters from a native variant table,
 * keyed by PhysicalServerBufferPointError. A case-insensitive name map, set up once in the static
 * constructor, decides for each table row whether it becomes a recognized statistic or lands in a
 * separate unknown list. Unlike the failed-server collection, the value conversion depends on
 * which counter the name maps to. After ParseVariantTable has filled an instance, the indexer,
 * Get, Contains, Count and enumeration expose the recognized statistics only.
 */
namespace OSIsoft.PI.Net.BufferPointError
{
    using System;
    using System.Collections.Generic;
    using OSIsoft.PI;
    using OSIsoft.PI.Net;
    

    /// <summary>
    /// A typed object that represents all the Point Error counters.
    /// </summary>
    public class PointErrorCollection : IEnumerable<PIStatistic<PhysicalServerBufferPointError>>, IPIStatisticCollection<PhysicalServerBufferPointError>	
    {
        /// <summary>
        /// Only three names are recognized, Status, Time and Count, matched without regard to case;
        /// any other name is treated as unknown.
        /// </summary>
        private static Dictionary<string, PhysicalServerBufferPointError> StringToCounter;

        private Dictionary<PhysicalServerBufferPointError, PIStatistic<PhysicalServerBufferPointError>> _stats;
        private bool _hasUnknownEntries;
        /// <summary>
        /// Created lazily on the first unrecognized row, so it stays null, and UnknownEntries
        /// returns null, when every name matched.
        /// </summary>
        private List<PIStatistic<PhysicalServerBufferPointError>> _unknownEntries;

        unsafe static PointErrorCollection()
        {

            StringToCounter = new Dictionary<string, PhysicalServerBufferPointError>(StringComparer.InvariantCultureIgnoreCase);
            
   			StringToCounter.Add("Status", PhysicalServerBufferPointError.Status);
			
   			StringToCounter.Add("Time", PhysicalServerBufferPointError.Time);
			
   			StringToCounter.Add("Count", PhysicalServerBufferPointError.Count);
			

        }
        internal PointErrorCollection()
        {
            _stats = new Dictionary<PhysicalServerBufferPointError, PIStatistic<PhysicalServerBufferPointError>>();
        }

        internal unsafe static void ParseVariantTable(PointErrorCollection pointError, w* piVT)
        {

            uint count = Module1.ffa((PInt*)piVT);
            PhysicalServerBufferPointError pointErrorItem;

            // Rows are visited in index order; with a count of zero nothing is added, and
            // HasUnknownEntries and UnknownEntries keep their defaults of false and null.
            for (uint i = 0; i < count; i++)
            {
                string value = Module1.das(Module1.ffb((PInt*)piVT, i));

                if (StringToCounter.TryGetValue((value), out pointErrorItem))
                {
                    object subValue;
                    // The converter applied to the row's value is chosen by counter: Status and
                    // Time each have their own call, while Count goes through the default branch.
                    // For example, a row named "time" matches Time and is read with dax.
                    switch (pointErrorItem)
	                {
                        case PhysicalServerBufferPointError.Status:
                            subValue = Module1.dbg(Module1.fey(piVT, i));
		                    break;
                        case PhysicalServerBufferPointError.Time:
                            subValue = Module1.dax(Module1.fey(piVT, i));
		                    break;
                        default:
                            subValue = Module1.dcc(Module1.fey(piVT, i));
		                    break;
	                }
                    // A repeated recognized name makes Dictionary.Add throw ArgumentException,
                    // leaving earlier rows in place and skipping the rest of the table.
                    pointError._stats.Add(pointErrorItem, new PIStatistic<PhysicalServerBufferPointError>(value, subValue, pointErrorItem));
	            }
                else
	            {
                    // Unrecognized rows always use the default-branch converter and are stored
                    // tagged Unknown under their original name.
                    object subValue = Module1.dcc(Module1.fey(piVT, i));
                    pointError._hasUnknownEntries = true;
                    if (pointError._unknownEntries == null)
                    {
                        pointError._unknownEntries = new List<PIStatistic<PhysicalServerBufferPointError>>();
                    }
                    pointErrorItem = PhysicalServerBufferPointError.Unknown;
                    pointError._unknownEntries.Add(new PIStatistic<PhysicalServerBufferPointError>(value, subValue, PhysicalServerBufferPointError.Unknown));
	            }
	        }
        }

        public virtual bool Contains(PhysicalServerBufferPointError item)
        {
            return _stats.ContainsKey(item);
        }

        // Query counters
        #region IEnumerable<PIStatistic<PhysicalServerBufferPointError>> Members
        public virtual IEnumerator<PIStatistic<PhysicalServerBufferPointError>> GetEnumerator()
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

        public virtual PIStatistic<PhysicalServerBufferPointError> this[PhysicalServerBufferPointError index]
        {
            // Throws KeyNotFoundException for a counter absent from the table; Contains tests this
            // first, and Get behaves the same way.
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

        public virtual IEnumerable<PIStatistic<PhysicalServerBufferPointError>> UnknownEntries
        {
            get { return _unknownEntries; }
        }

        public virtual PIStatistic<PhysicalServerBufferPointError> Get(PhysicalServerBufferPointError item)
        {
            return _stats[item];
        }
    }
}
