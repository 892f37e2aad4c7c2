using System.Collections.ObjectModel;
using System.Xml.Serialization;
using System.Windows.Markup;

namespace OSIsoft.Context.Cog
{
    /// <summary>
    /// The Manners defines a collection of manner groups.
    /// <remarks>Support elements for activation and deactivation that contain user defined name value pairs. The API will provide a members with this structure but it won't interpret the values.</remarks>
    /// </summary>
    [System.SerializableAttribute()]
    [ContentProperty("Items")]
    [System.Xml.Serialization.XmlRootAttribute(Namespace = "http://xml.osisoft.com/context/cog", IsNullable = false)]
    public class Manners
    {
        /// <summary>
        /// Gets or sets the version information of the associated 
        /// OSIsoft datafile format.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string Version { get; set; }

        /// <summary>  
        /// Represents a collection of MannerGroup objects.
        /// </summary>
        [System.Xml.Serialization.XmlElement("MannerGroup", typeof(MannerGroup))]
        public Collection<MannerGroup> Items
        {
            // There is no setter; XmlSerializer and XAML (through ContentProperty) add to this
            // existing list.
            get { return this.itemsCollection; }
        }

        /// <summary>
        /// Readonly and created in the constructor, so Items is never null for an object built
        /// through the constructor.
        /// </summary>
        private readonly Collection<MannerGroup> itemsCollection;

        /// <summary>
        /// Constructor.
        /// </summary>
        public Manners()
        {
            // The default version, written out unless it is overwritten.
            this.Version = "1.0";
            this.itemsCollection = new Collection<MannerGroup>();
        }

        /// <summary stype="kscommenttype">
        /// Serializes the current .NET object to an XML string buffer.
        /// </summary>
        /// <returns>a serialized XML string. Could be null if an exception was thrown.</returns>
        public string ToXml()
        {
            return COG.ToXml(this);
        }

        /// <summary stype="kscommenttype">
        /// Returns a string that represents this.
        /// </summary>
        /// <returns>A System.String that represents this.</returns>
        public override string ToString()
        {
            return ToXml();
        }
    }

    /// <summary>
    /// MannerGroup
    /// </summary>
    [System.Runtime.Serialization.DataContractAttribute()]
    public class MannerGroup
    {
        /// <summary>
        /// Lazy because DataContract deserialization does not run constructors.
        /// </summary>
        private Collection<Manner> itemsCollection;

        /// <summary>
        /// MannerGroup
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("Manner", typeof(Manner))]
        [System.Runtime.Serialization.DataMemberAttribute()]
        public Collection<Manner> Items
        {
            get
            {
                // Created on first access, so Items never returns null even after data contract
                // deserialization.
                if (this.itemsCollection == null)
                {
                    this.itemsCollection = new Collection<Manner>();
                }
                return this.itemsCollection;
            }
        }

        /// <summary>
        /// Gets or sets the Id attribute.
        /// </summary>
        /// <value>The Id attribute.</value>
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue = false)]
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string Id { get; set; }

        /// <summary>
        /// Gets or sets the symbol ref attribute.
        /// </summary>
        /// <value>The ref.</value>
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue = false)]
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string SymbolRef { get; set; }

        /// <summary>
        /// Gets or sets the data source Ref.
        /// </summary>
        [System.Xml.Serialization.XmlAttribute]
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue = false)]
        public string DatasourceRef { get; set; }

        /// <summary>
        /// Gets or sets the data source group Ref.
        /// </summary>
        [System.Xml.Serialization.XmlAttribute]
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue = false)]
        public string GroupRef { get; set; }
    }

    /// <summary>
    /// Manner
    /// </summary>
    public class Manner
    {
        /// <summary>
        /// Gets or sets the name attribute.
        /// </summary>
        /// <value>The name attribute.</value>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string Name { get; set; }
        /// <summary>
        /// Gets or sets the value.
        /// </summary>
        /// <value>The value.</value>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string Value { get; set; }
    }
}
