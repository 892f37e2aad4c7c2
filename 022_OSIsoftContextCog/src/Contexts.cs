namespace OSIsoft.Context.Cog
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Xml;
    using System.Xml.Serialization;
    using System.Runtime.Serialization;
    using System.Windows.Markup;

    //
    // Defines contexts
    //
    [Serializable]
    [XmlRoot(Namespace = "http://xml.osisoft.com/context/cog", IsNullable = false)]
    [DataContract]
    [ContentProperty("Items")]
    public class Contexts
    {
        /// <summary>
        /// Created lazily on first read of Items, so Items never returns null.
        /// </summary>
        private Collection<ContextBase> itemsCollection = null;

        /// <summary>
        /// Gets the context items
        /// </summary>
        [XmlElement("Range", typeof(Range))]
        [XmlElement("AFAttributeParameter", typeof(AFAttributeParameter))]
        [DataMember]
        [XmlElement("Time", typeof(Time))]
        [XmlElement("Element", typeof(Element))]
        [XmlElement("Uom", typeof(Uom))]
        [XmlElement("Parameters", typeof(Parameters))]
        public Collection<ContextBase> Items
        {
            get
            {
                if (itemsCollection == null)
                {
                    itemsCollection = new Collection<ContextBase>();
                }

                return itemsCollection;
            }
        }

        /// <summary>
        /// Initializes a new instance of the Contexts class.
        /// </summary>
        public Contexts()
        {
            Version = "1.0";
        }

        /// <summary>
        /// Gets or sets version
        /// </summary>
        [DataMember]
        [XmlAttribute]
        public string Version { get; set; }

        /// <summary>
        /// Returns a copy of this instance of Contexts
        /// </summary>
        /// <returns>A copy of the instance</returns>
        public Contexts Copy()
        {
            Contexts copy = new Contexts();

            copy.Version = Version;
            // Null entries are copied as nulls so positions stay the same, which Equals relies on.
            foreach (ContextBase context in Items)
            {
                ContextBase c = null;
                if (context != null)
                {
                    c = context.Copy();
                }
                copy.Items.Add(c);
            }

            return copy;
        }

        /// <summary>
        /// Returns a list containing the contexts for the specified datasource with the specified type
        /// </summary>
        /// <param name="sourceId">Datasource id</param>
        /// <param name="contextType">Context type</param>
        /// <returns>The requested contexts</returns>
        public IList<ContextBase> GetContextsByDatasource(string sourceId, Type contextType)
        {
            var returnList = new List<ContextBase>();

            foreach (ContextBase o in Items)
            {
                // The exact type must match, so subclasses are left out; contexts tied to an
                // element or symbol are also skipped.
                if (o != null
                    && o.Datasource != null
                    && o.Datasource == sourceId
                    && o.GetType() == contextType
                    && o.HasElementRef == false
                    && o.HasSymbolRef == false)
                {
                    returnList.Add(o);
                }
            }

            return returnList;
        }

        /// <summary>
        /// Returns a list containing the contexts for the specified datasource
        /// </summary>
        /// <param name="sourceId">Datasource id</param>
        /// <returns>The requested contexts</returns>
        public IList<ContextBase> GetContextsByDatasource(string sourceId)
        {
            var returnList = new List<ContextBase>();

            foreach (ContextBase o in Items)
            {
                if (o != null
                    && o.Datasource != null
                    && o.Datasource == sourceId
                    && o.HasElementRef == false
                    && o.HasSymbolRef == false)
                {
                    returnList.Add(o);
                }
            }

            return returnList;
        }

        /// <summary>
        /// Returns a list of the contexts by datasource, symbol, and element name
        /// </summary>
        /// <param name="sourceId">Datasource id</param>
        /// <param name="contextType">Type of context</param>
        /// <param name="symbolId">Symbol id</param>
        /// <param name="elementId">Element id</param>
        /// <returns>The requested contexts</returns>
        public IList<ContextBase> GetContextsByDatasourceSymbolNameElementName(string sourceId, Type contextType, string symbolId, string elementId)
        {
            var returnList = new List<ContextBase>();

            foreach (ContextBase o in Items)
            {
                if (o != null
                    && o.GetType() == contextType
                    && o.Datasource != null
                    && o.Datasource == sourceId
                    && o.Symbol != null
                    && o.Symbol == symbolId
                    && o.Element != null
                    && o.Element == elementId)
                {
                    returnList.Add(o);
                }
            }

            return returnList;
        }

        /// <summary>
        /// Returns a list of the contexts by datasource and symbol name
        /// </summary>
        /// <param name="sourceId">Datasource id</param>
        /// <param name="contextType">Type of context</param>
        /// <param name="symbolId">Symbol id</param>
        /// <returns>The requested contexts</returns>
        public IList<ContextBase> GetContextsByDatasourceSymbolName(string sourceId, Type contextType, string symbolId)
        {
            var returnList = new List<ContextBase>();

            foreach (ContextBase o in Items)
            {
                if (o != null
                    && o.GetType() == contextType
                    && o.Datasource != null
                    && o.Datasource == sourceId
                    && o.Symbol != null
                    && o.Symbol == symbolId)
                {
                    returnList.Add(o);
                }
            }

            return returnList;
        }

        /// <summary>
        /// Returns a list of the global contexts (no datasource) by symbol name
        /// </summary>
        /// <param name="contextType">Type of context</param>
        /// <param name="symbolId">Symbol id</param>
        /// <returns>The requested contexts</returns>
        public IList<ContextBase> GetContextsBySymbolName(Type contextType, string symbolId)
        {
            var returnList = new List<ContextBase>();

            foreach (ContextBase o in Items)
            {
                // Global means no datasource reference; contexts tied to a datasource are never
                // returned here.
                if (o != null
                    && o.GetType() == contextType
                    && o.Symbol != null
                    && o.Symbol == symbolId
                    && o.HasDatasourceRef == false)
                {
                    returnList.Add(o);
                }
            }

            return returnList;
        }

        /// <summary>
        /// Returns the attribute parameter context for the specified database
        /// </summary>
        /// <param name="sourceId">Database id</param>
        /// <returns>The requested context</returns>
        public ContextBase GetContextsByDatabaseForAttributeParameter(string sourceId)
        {
            var dbParameters = GetContextsByDatabaseAndDBForAFAttributeParameter(sourceId, true);
            var nodeParameters = GetContextsByDatabaseAndDBForAFAttributeParameter(sourceId, false);

            AFAttributeParameter holderParameterDb = GetHighestPriorityContext(dbParameters) as AFAttributeParameter;
            AFAttributeParameter holderParameterNode = GetHighestPriorityContext(nodeParameters) as AFAttributeParameter;
    
            // The node result is merged into the database result only when they differ and the
            // node one carries a non-empty DbRef.
            if (holderParameterNode != null && holderParameterDb != holderParameterNode)
            {
                if (holderParameterDb == null)
                {
                    holderParameterDb = holderParameterNode;
                }
                else
                {
                    if (holderParameterNode.DbRef != null && holderParameterNode.DbRef.Trim().Length > 0)
                    {
                        if (holderParameterNode.Node != null && holderParameterNode.Node.Trim().Length > 0)
                        {
                            // Writes into the selected context in Items, so the merge is kept in
                            // the collection, not just in the return value.
                            holderParameterDb.Node = holderParameterNode.Node.Trim();
                        }

                        if (holderParameterNode.Db != null && holderParameterNode.Db.Trim().Length > 0)
                        {
                            holderParameterDb.Db = holderParameterNode.Db.Trim();
                        }
                    }
                }
            }

            return holderParameterDb;
        }

        /// <summary>
        /// Gets the list of context by database and database types only for AFAttributeParameters
        /// </summary>
        /// <param name="sourceId">Database id</param>
        /// <param name="db">True for include db, false to include only node</param>
        /// <returns>the selected contexts by database</returns>
        private IList<ContextBase> GetContextsByDatabaseAndDBForAFAttributeParameter(string sourceId, bool db)
        {
            var returnList = new List<ContextBase>();

            foreach (ContextBase o in Items)
            {
                AFAttributeParameter afAttributeParameter = o as AFAttributeParameter;
                if (afAttributeParameter != null
                    && afAttributeParameter.DbRef != null
                    && afAttributeParameter.DbRef == sourceId)
                {
                    // The database list needs a Db value and the node list needs a Node value; a
                    // context with both is in both lists.
                    if (db ? (afAttributeParameter.Db != null):(afAttributeParameter.Node != null))
                    {
                        returnList.Add(o);
                    }
                }
            }

            return returnList;
        }

        /// <summary>
        /// Returns a list containing the contexts for the specified element
        /// </summary>
        /// <param name="elementId">Element id</param>
        /// <returns>The requested contexts</returns>
        public IList<ContextBase> GetContextsByElement(string elementId)
        {
            var returnList = new List<ContextBase>();

            foreach (ContextBase o in Items)
            {
                // Unlike the other lookups this does not skip null items and throws on one.
                if (o.Element != null && o.Element == elementId)
                {
                    returnList.Add(o);
                }
            }

            return returnList;
        }

        /// <summary>
        /// Returns the highest priority searchContext within the list of searchContexts
        /// </summary>
        /// <param name="searchContexts">A list of searchContexts</param>
        /// <returns>The highest priority ContextBase or null if there are no searchContexts</returns>
        public static ContextBase GetHighestPriorityContext(IList<ContextBase> searchContexts)
        {
            ContextBase highestPriorityContext = null;

            if (!object.ReferenceEquals(searchContexts, null))
            {
                foreach (ContextBase context in searchContexts)
                {
                    // The first item is the starting candidate; with equal priority the earlier
                    // item wins, since a later one replaces it only when strictly higher.
                    if (highestPriorityContext == null)
                    {
                        highestPriorityContext = context;
                    }
                    else
                    {
                        // Throws if the list has a null after the first item.
                        if (context.HasHigherPriority(highestPriorityContext))
                        {
                            highestPriorityContext = context;
                        }
                    }
                }
            }

            return highestPriorityContext;
        }

        /// <summary>
        /// Compares this instance and a specified object for value equality.
        /// </summary>
        /// <param name="obj">The object to compare to this instance.</param>
        /// <returns>True if obj equals this instance.</returns>
        public override bool Equals(Object obj)
        {
            if (object.ReferenceEquals(obj, null))
            {
                return false;
            }

            Contexts that = obj as Contexts;
            if (object.ReferenceEquals(that, null) || Version != that.Version || Items.Count != that.Items.Count)
            {
                return false;
            }

            for (int i = 0; i < Items.Count; i++)
            {
                // Order matters: the same contexts in a different order are not equal.
                if (Items[i] != that.Items[i])
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Value equality comparison
        /// </summary>
        /// <param name="contexts1">Value to compare</param>
        /// <param name="contexts2">Value2 to compare</param>
        /// <returns>Value indicating whether the contexts objects are equal</returns>
        public static bool operator ==(Contexts contexts1, Contexts contexts2)
        {
            if (object.ReferenceEquals(contexts1, null))
            {
                return object.ReferenceEquals(contexts2, null);
            }
            return contexts1.Equals(contexts2);
        }

        /// <summary>
        /// Value inequality comparison
        /// </summary>
        /// <param name="contexts1">Value to compare</param>
        /// <param name="contexts2">Value2 to compare</param>
        /// <returns>Value indicating whether the objects are not equal</returns>
        public static bool operator !=(Contexts contexts1, Contexts contexts2)
        {
            return !(contexts1 == contexts2);
        }

        /// <summary>
        /// Gets a hash code based on the object data
        /// </summary>
        /// <returns>A hashcode based on the object data</returns>
        public override int GetHashCode()
        {
            // The count is mixed in so lists differing only in null entries hash differently; XOR
            // ignores order, as equal collections must hash alike.
            int code = HashCodeUtility.GetHashCodeOrZero(Version) ^ HashCodeUtility.GetHashCodeOrZero(Items.Count);
            foreach (ContextBase context in Items)
            {
                if (context != null)
                {
                    code = code ^ context.GetHashCode();
                }
            }

            return code;
        }

        /// <summary>
        /// Convert the object to a XML string
        /// </summary>
        /// <returns>An XML representation of the object</returns>
        public string ToXml()
        {
            return COG.ToXml<Contexts>(this);
        }

        /// <summary>
        /// Returns the contexts as a string.
        /// </summary>
        /// <returns>A non-null string representation of the object</returns>
        public override string ToString()
        {
            return ToXml();
        }

        /// <summary>
        /// Get the highest priority context based on datasource and symbol returning a type of contexts.
        /// </summary>
        /// <param name="datasourceId">Datasource id</param>
        /// <param name="symbolId">Symbol id</param>
        /// <param name="findType">Find type</param>
        /// <returns>A {@link ContextBase} with the highest priority or <code>null</code>
        /// if there are no contexts.</returns>
        public ContextBase GetHighestPriorityContext(string datasourceId, string symbolId, Type findType)
        {
            ContextBase highestPriorityContext = null;

            IList<ContextBase> applicableList = null;

            // Search order is datasource plus symbol, then global symbol, then datasource only,
            // then any context of the type; each step runs only if the one before found nothing.
            if (symbolId != null)
            {
                if (datasourceId != null)
                {
                    // Check for findType context for the given datasource and symbol name
                    applicableList = GetContextsByDatasourceSymbolName(datasourceId, findType, symbolId);
                }

                if (applicableList == null || applicableList.Count == 0)
                {
                    // Check for matching symbols that are global
                    applicableList = GetContextsBySymbolName(findType, symbolId);
                }
            }

            if (datasourceId != null)
            {
                if (applicableList == null || applicableList.Count == 0)
                {
                    // Check for matching contexts for the same datasource
                    applicableList = GetContextsByDatasource(datasourceId, findType);
                }
            }

            if (applicableList != null && applicableList.Count > 0)
            {
                highestPriorityContext = GetHighestPriorityContext(applicableList);
            }
            else
            {
                // Without a datasource or symbol match, the best context of the type that has no
                // context reference is used, or null if there is none.
                highestPriorityContext = GetDisplayContext(findType);
            }

            return highestPriorityContext;
        }

        /// <summary>
        /// Get the highest priority context regardless of datasource and element
        /// </summary>
        /// <param name="findType">Find type</param>
        /// <returns>
        /// A {@link ContextBase} with the highest priority or <code>null</code>
        /// if there are no contexts.
        /// </returns>
        public ContextBase GetDisplayContext(Type findType)
        {
            ContextBase highestPriorityContext = null;

            foreach (ContextBase context in Items)
            {
                if (!object.ReferenceEquals(context, null)
                    && context.GetType() == findType
                    && context.HasContextRef == false)
                {
                    if (highestPriorityContext == null)
                    {
                        highestPriorityContext = context;
                    }
                    else
                    {
                        if (context.HasHigherPriority(highestPriorityContext))
                        {
                            highestPriorityContext = context;
                        }
                    }
                }
            }

            return highestPriorityContext;
        }

        /// <summary>
        /// Updates all contexts removing updating times for AF Attributes and updating Time Contexts
        /// that reference a datasource.
        /// </summary>
        /// <remarks>
        /// This method is called after the datasource is selected.  Afterward, all symLinks to
        /// Attribs and ElementTimes should be relative to Now.
        /// </remarks>
        public void PinNonUpdatingDatasourceTimeContexts()
        {
            // Throws on a null item, as GetType is called without a check.
            foreach (ContextBase context in Items)
            {
                Type contextType = context.GetType();

                if (context.HasContextRef
                    && (contextType == typeof(Range) || contextType == typeof(Time)))
                {
                     if (contextType == typeof(Range))
                     {
                        Range rangeContext = (Range)context;
                        // A range stays live only when both ends are relative; a single absolute
                        // end pins it.
                        if (rangeContext.IsEndRelative() && rangeContext.IsStartRelative())
                        {
                            rangeContext.Pinned = false;
                        }
                        else
                        {
                            rangeContext.Pinned = true;
                        }
                     }
                     else if (contextType == typeof(Time))
                     {
                        Time timeContext = (Time)context;
                        // A time context stays live only when it is relative; absolute times are
                        // pinned.
                        if (timeContext.IsRelative())
                        {
                            timeContext.Pinned = false;
                        }
                        else
                        {
                            timeContext.Pinned = true;
                        }
                     }
                }
            }
        }
    }
}
