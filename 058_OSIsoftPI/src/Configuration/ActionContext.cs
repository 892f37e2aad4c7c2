using System.Runtime.Serialization;

namespace OSIsoft.PI.Configuration
{
   /// <summary>
   /// Represents the base information that any operation will send and will return.
   /// </summary>
    [DataContract]
    public abstract class ActionContext
     {
        /// <summary>
        /// Every property is a DataMember, so renaming one changes the serialized contract that the
        /// other side reads.
        /// </summary>
        [DataMember]
        public string Title { get; set; }
        [DataMember]
        public string Method { get; set; }
        [DataMember]
        public ushort MajorVersion { get; set; }
        [DataMember]
        public ushort MinorVersion { get; set; }
        [DataMember]
        public string Key { get; set; }

    }
}
