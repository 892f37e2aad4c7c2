namespace OSIsoft.AF.Service {
    using System.Diagnostics;
    using System.Collections.Generic;


    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="dcNotificationContactTemplate", Namespace="http://schemas.datacontract.org/2004/07/OSIsoft.AF.Service")]
    internal class dcNotificationContactTemplate : System.Runtime.Serialization.IExtensibleDataObject, IdcObjectData {
        
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        private dcNotificationContactTemplateHeader HeaderField;
        
        private dcNotificationContactTemplateRef[] NotificationContactTemplatesField;
        
        private List<dcNotificationContactTemplateRef> _notificationContactTemplateList;

        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        

        [System.Runtime.Serialization.DataMemberAttribute()]
        internal  dcNotificationContactTemplateHeader Header {
            get {
                return this.HeaderField;
            }
            set {
                this.HeaderField = value;
            }
        }
        

        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        internal  dcNotificationContactTemplateRef[] NotificationContactTemplates {
            get {
                return this.NotificationContactTemplatesField;
            }
            set {
                this.NotificationContactTemplatesField = value;
            }
        }
        
        /// <summary>
        /// header definition
        /// </summary>
        IdcObjectHeader IdcObjectData.Header
        {
            get
            {
                return this.Header;
            }
        }

        /// <summary>
        /// list of notification contact templates
        /// </summary>
        internal System.Collections.Generic.List<dcNotificationContactTemplateRef> NotificationContactTemplateList
        {
            get
            {
                if (_notificationContactTemplateList == null)
                {
                    _notificationContactTemplateList = new System.Collections.Generic.List<dcNotificationContactTemplateRef>();
                }
                return _notificationContactTemplateList;
            }
        }
    }

}
