/*
 * Describes one data request as a name plus a Properties collection of descriptor-keyed settings.
 * Only those two fields are serialized; UserInfo, TraceSet and UpdateInfo carry no DataMember and
 * are marked XmlIgnore, so both serializers skip them.
 */
using System;
using System.Runtime.Serialization;
using System.Diagnostics.CodeAnalysis;

namespace OSIsoft.PIDataServices.DataAccess
{
    /// <summary>
    /// Specification for a request to get data.
    /// </summary>
    [Serializable()]
    [SuppressMessage(
       "Microsoft.Maintainability",
       "CA1506:AvoidExcessiveClassCoupling")]
    [DataContract(Name = "QuerySpec")]
    public class QuerySpec
    {
        [DataMember]
        [System.Xml.Serialization.XmlAttribute]
        public string Name;

        [System.Xml.Serialization.XmlElement(ElementName = "Properties")]
        [DataMember]
        public Properties Properties;

        [System.Xml.Serialization.XmlIgnore]
        public object UserInfo;

        [System.Xml.Serialization.XmlIgnore]
        public TraceSet TraceSet;

        [System.Xml.Serialization.XmlIgnore]
        public IDisposable UpdateInfo;

        public QuerySpec()
        {
            Properties = new Properties();
        }

        /// <summary>
        /// Copies Name and a deep copy of Properties only, leaving the runtime-only fields null; a
        /// null src throws NullReferenceException.
        /// </summary>
        public QuerySpec(QuerySpec src)
        {
            Name = src.Name;
            Properties = new Properties(src.Properties);
        }

        public override string ToString()
        {
            return String.Empty;
        }
    }
}
