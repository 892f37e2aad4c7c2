namespace OSIsoft.AF.Service {
    using System.Collections.Generic;


    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="dcNotificationContent", Namespace="http://schemas.datacontract.org/2004/07/OSIsoft.AF.Service")]
    internal class dcNotificationContent : System.Runtime.Serialization.IExtensibleDataObject,IdcObjectData,IdcObjectHeader {
        
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        private System.Guid AttributeIDField;
        
        private dcNotificationContactRef[] ContactsField;
        
        private int ContentTypeField;
        
        private string DisplayNameField;

        private System.Guid IDField;
        
        private List<dcNotificationContactRef> _contactList;

        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        

        [System.Runtime.Serialization.DataMemberAttribute()]
        internal  System.Guid AttributeID {
            get {
                return this.AttributeIDField;
            }
            set {
                this.AttributeIDField = value;
            }
        }
        

        [System.Runtime.Serialization.DataMemberAttribute()]
        internal  dcNotificationContactRef[] Contacts {
            get {
                return this.ContactsField;
            }
            set {
                this.ContactsField = value;
            }
        }
        

        [System.Runtime.Serialization.DataMemberAttribute()]
        internal  int ContentType {
            get {
                return this.ContentTypeField;
            }
            set {
                this.ContentTypeField = value;
            }
        }
        

        [System.Runtime.Serialization.DataMemberAttribute()]
        internal  string DisplayName {
            get {
                return this.DisplayNameField;
            }
            set {
                this.DisplayNameField = value;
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
        /// content type
        /// </summary>
        internal OSIsoft.AF.Notification.AFNotificationContentType NotificationContentType
        {
            get
            {
                return (OSIsoft.AF.Notification.AFNotificationContentType)this.ContentType;
            }
            set
            {
                this.ContentType = (int)value;
            }
        }

        /// <summary>
        /// header definition
        /// </summary>
        IdcObjectHeader IdcObjectData.Header
        {
            get
            {
                return this;
            }
        }

        /// <summary>
        /// AFIdentity type in .Net (API)
        /// </summary>
        AFIdentity IdcObjectHeader.AFIdentity
        {
            get
            {
                return AFIdentity.NotificationContent;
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

        /// <summary>
        /// the list of contacts
        /// </summary>
        internal System.Collections.Generic.List<dcNotificationContactRef> ContactList
        {
            get
            {
                if (_contactList == null)
                {
                    _contactList = new System.Collections.Generic.List<dcNotificationContactRef>();
                }
                return _contactList;
            }
        }
    }

}
