namespace OSIsoft.Context.Cog
{
    using System;
    using System.IO;
    using System.Runtime.Serialization;
    using System.Xml;
    using System.Xml.Serialization;
    using OSIsoft.Context.Cog.Resources;

    /// <summary>
    /// Root of COG
    /// </summary>
    [XmlRoot(Namespace = "http://xml.osisoft.com/context/cog", IsNullable = false)]
    [DataContract]
    public class COG
    {
        /// <summary>
        /// Built once and reused by ToXml; creating an XmlSerializer for a type is costly.
        /// </summary>
        private static XmlSerializer COGserializer = new XmlSerializer(typeof(COG));

        /// <summary>
        /// Initializes a new instance of the COG class.
        /// </summary>
        public COG()
        {
            Databases = new Databases();
            Datasources = new Datasources();
            Symbols = new Symbols();
            Groups = new Groups();
            Contexts = new Contexts();
            Manners = new Manners();

            // A new COG is always version 1.0; deserialized documents keep whatever their Version
            // attribute holds.
            Version = "1.0";
        }

        /// <summary>
        /// Gets or sets COG version
        /// </summary>
        [XmlAttribute]
        [DataMember]
        public string Version { get; set; }

        /// <summary>
        /// Gets or sets the id
        /// </summary>
        [DataMember(EmitDefaultValue=false)]
        [XmlAttribute]
        public string Id { get; set; }

        /// <summary>
        /// Gets or sets databases
        /// </summary>
        [DataMember]
        public Databases Databases { get; set; }

        /// <summary>
        /// Gets or sets datasources
        /// </summary>
        [DataMember]
        public Datasources Datasources { get; set; }

        /// <summary>
        /// Gets or sets symbols
        /// </summary>
        [DataMember]
        public Symbols Symbols { get; set; }

        /// <summary>
        /// Gets or sets Groups
        /// </summary>
        [DataMember]
        public Groups Groups { get; set; }

        /// <summary>
        /// Gets or sets contexts
        /// </summary>
        [DataMember]
        public Contexts Contexts { get; set; }

        /// <summary>
        /// Gets or sets manners
        /// </summary>
        [XmlIgnore]
        public Manners Manners { get; set; }

        /// <summary>
        /// Convert the object to a XML string
        /// </summary>
        /// <param name="obj">The object to convert</param>
        /// <typeparam name="T">Template type</typeparam>
        /// <returns>An XML representation of the object</returns>
        public static string ToXml<T>(T obj) where T : class
        {
            XmlSerializerNamespaces namespaces = new XmlSerializerNamespaces();
            // Mapping the empty prefix to the COG namespace writes it as the default namespace
            // instead of with a generated prefix.
            namespaces.Add(string.Empty, "http://xml.osisoft.com/context/cog");
            return XmlUtility.ToXml<T>(obj, namespaces);
        }

        /// <summary>
        /// Convert the object to a XML string
        /// </summary>
        /// <returns>An XML representation of the object</returns>
        public string ToXml()
        {
            XmlSerializerNamespaces namespaces = new XmlSerializerNamespaces();
            namespaces.Add(string.Empty, "http://xml.osisoft.com/context/cog");
            return XmlUtility.ToXml<COG>(this, COGserializer, namespaces);
        }

        /// <summary>
        /// Returns the COG deserialized from the given XML string.
        /// </summary>
        /// <param name="xml">COG XML</param>
        /// <returns>The COG this XML represents.</returns>
        public static COG LoadFromXml(string xml)
        {
            COG cog = null;

            // A null string gives null back instead of an exception; malformed XML still throws
            // from Deserialize.
            if (xml != null)
            {
                using (TextReader reader = new StringReader(xml))
                {
                    XmlSerializer serializer = new XmlSerializer(typeof(COG));
                    cog = (COG)serializer.Deserialize(reader);
                }

                if (cog != null)
                {
                    // Range contexts with start after end are swapped on load, so ranges read back
                    // are always in order.
                    foreach (ContextBase context in cog.Contexts.Items)
                    {
                        Range contextAsRange = context as Range;

                        if (contextAsRange != null)
                        {
                            contextAsRange.SwapIfStartTimeIsLaterThanEndTime();
                        }
                    }
                }
            }

            return cog;
        }

        /// <summary>
        /// Generates a string terresentation of this object which is the COG Xml string.
        /// </summary>
        /// <returns>The COG Xml</returns>
        public override string ToString()
        {
            return ToXml();
        }
    }
}
