/*
 * Holds an ordered list of QuerySpec requests that is serialized as one field. Callers can index,
 * enumerate, filter and change it, and AddPropertyToAll pushes one descriptor value into every
 * request through Properties.Add.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace OSIsoft.PIDataServices.DataAccess
{
    /// <summary>
    /// Collection of QuerySpecs -> Serializable list of requests to get data 
    /// </summary>
    [Serializable()]
    [DataContract(Name = "QuerySpecList")]
    public class QuerySpecList
    {
        [DataMember] private List<QuerySpec> _queryList = new List<QuerySpec>();

        public QuerySpecList() { }

        /// <summary>
        /// Deep copy: each spec gets its own Properties through the QuerySpec copy constructor,
        /// while runtime-only fields stay empty.
        /// </summary>
        public QuerySpecList(QuerySpecList src)
        {
            QuerySpec newSpec;
            foreach (QuerySpec currentSpec in src._queryList)
            {
                newSpec = new QuerySpec(currentSpec);
                this.Add(newSpec);
            }
        }

        // Indexer
        public QuerySpec this[int index]
        {
            get { return _queryList[index]; }
            set { _queryList[index] = value; }
        }

        /// <summary>
        /// Returns the live backing list, as GetList does, so changes made through it show up in
        /// this collection.
        /// </summary>
        [System.Xml.Serialization.XmlArrayItem(typeof(QuerySpec))]
        public List<QuerySpec> QuerySpecs
        {
            get { return this._queryList; }
        }

        public int Count
        {
            get { return _queryList.Count; }
        }

        public IEnumerator<QuerySpec> GetEnumerator()
        {
            return _queryList.GetEnumerator();
        }

        public IList<QuerySpec> GetList()
        {
            return _queryList;
        }

        /// <summary>
        /// Null entries are rejected with ArgumentException rather than ArgumentNullException.
        /// </summary>
        public void Add(QuerySpec newEntry)
        {
            if (newEntry == null) throw new System.ArgumentException(DataAccessLiterals.errEntryNull);
            _queryList.Add(newEntry);
        }

        /// <summary>
        /// Appends the same QuerySpec instances, not copies, so both lists then share them.
        /// </summary>
        public void Add(QuerySpecList newEntries)
        {
            if (newEntries == null) throw new System.ArgumentException(DataAccessLiterals.errEntryNull);

            foreach (QuerySpec entry in newEntries)
            {
                _queryList.Add(entry);
            }
        }

        /// <summary>
        /// QuerySpec does not override Equals, so this removes the first entry that is the same
        /// instance; an item not in the list is ignored.
        /// </summary>
        public void Remove(QuerySpec Item)
        {
            _queryList.Remove(Item);
        }

        public void Clear()
        {
            _queryList.Clear();
        }

        /// <summary>
        /// Properties.Add replaces the value in specs that already hold the descriptor, and the
        /// value is converted for that descriptor in each spec.
        /// </summary>
        public void AddPropertyToAll(int item, Object val)
        {
            foreach (QuerySpec spec in _queryList)
                spec.Properties.Add(item, val);
        }

        public List<QuerySpec> FindAll(Predicate<QuerySpec> match)
        {
            return _queryList.FindAll(match);
        }

        public override string ToString()
        {
            return String.Empty;
        }
    }// End class definition  
}
