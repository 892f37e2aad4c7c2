namespace OSIsoft.AF.Service {
    using System.Diagnostics;


    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="dcNotificationContactRef", Namespace="http://schemas.datacontract.org/2004/07/OSIsoft.AF.Service")]
    internal class dcNotificationContactRef : System.Runtime.Serialization.IExtensibleDataObject, IdcObjectHeader {
        
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        private System.Guid IDField;
        
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        

        [System.Runtime.Serialization.DataMemberAttribute()]
        internal  System.Guid ID {
            get {
                return this.IDField;
            }
            set {
                this.IDField = value;
            }
        }

        /// <summary>
        /// AFIdentity type in .Net (API)
        /// </summary>
        AFIdentity IdcObjectHeader.AFIdentity
        {
            get
            {
                return AFIdentity.NotificationContact;
            }
        }

        /// <summary>
        /// database unique ID
        /// </summary>
        System.Guid IdcObjectHeader.UniqueID
        {
            get
            {
                return ID;
            }
            set
            {
                ID = value;
            }
        }

        /// <summary>
        /// object name
        /// </summary>
        string IdcObjectHeader.Name
        {
            get
            {
                return string.Empty;
            }
            set
            {
            }
        }
    }

}
