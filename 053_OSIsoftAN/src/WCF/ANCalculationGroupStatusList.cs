using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace OSIsoft.AN.WCF
{
    /// <summary>
    /// Encapsulation of a list of ANCalculationGroupStatusDataContract that allow for a list to be returned rather than single item.
    /// </summary>
    [DataContract]
    class ANCalculationGroupStatusList : IExtensibleDataObject
    {
        /// <summary>
        /// Copies the input into a new list, so later changes to the source do not affect Items;
        /// null is rejected.
        /// </summary>
        public ANCalculationGroupStatusList(IEnumerable<ANCalculationGroupStatusDataContract> statusList)
        {
            if(statusList == null) { throw new ArgumentNullException("statusList"); }

            Items = new List<ANCalculationGroupStatusDataContract>(statusList);
        }

        /// <summary>
        /// The setter is private, but the serializer can still assign it during deserialization.
        /// </summary>
        [DataMember]
        public IList<ANCalculationGroupStatusDataContract> Items { get; private set; }

        public ExtensionDataObject ExtensionData { get; set; }
    }
}
