namespace OSIsoft.AF.Service {
    using System.Runtime.Serialization;
    using System;
    
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="dcAnnotation", Namespace="http://schemas.datacontract.org/2004/07/OSIsoft.AF.Service")]
    internal class dcAnnotation : object, System.Runtime.Serialization.IExtensibleDataObject {
        
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        private System.DateTime CreationDateField;
        
        private string CreatorField;
        
        private string DescriptionField;
        
        private OSIsoft.AF.Service.dcFile FileField;
        
        private System.Guid IDField;
        
        private string ModifierField;
        
        private System.DateTime ModifyDateField;
        
        private string NameField;
        
        private OSIsoft.AF.Service.dcObjectIdentity OwnerIdentityField;
        
        private string ValueField;
        
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        internal System.DateTime CreationDate {
            get {
                return this.CreationDateField;
            }
            set {
                this.CreationDateField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        internal string Creator {
            get {
                return this.CreatorField;
            }
            set {
                this.CreatorField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        internal string Description {
            get {
                return this.DescriptionField;
            }
            set {
                this.DescriptionField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        internal OSIsoft.AF.Service.dcFile File {
            get {
                return this.FileField;
            }
            set {
                this.FileField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        internal System.Guid ID {
            get {
                return this.IDField;
            }
            set {
                this.IDField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        internal string Modifier {
            get {
                return this.ModifierField;
            }
            set {
                this.ModifierField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        internal System.DateTime ModifyDate {
            get {
                return this.ModifyDateField;
            }
            set {
                this.ModifyDateField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        internal string Name {
            get {
                return this.NameField;
            }
            set {
                this.NameField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        internal OSIsoft.AF.Service.dcObjectIdentity OwnerIdentity {
            get {
                return this.OwnerIdentityField;
            }
            set {
                this.OwnerIdentityField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        internal string Value {
            get {
                return this.ValueField;
            }
            set {
                this.ValueField = value;
            }
        }
    }
}

namespace OSIsoft.AF.Service {
    using System.Runtime.Serialization;
    using System;
    
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="dcModel", Namespace="http://schemas.datacontract.org/2004/07/OSIsoft.AF.Service")]
    internal class dcModel : object, System.Runtime.Serialization.IExtensibleDataObject, OSIsoft.AF.Service.IdcElement, OSIsoft.AF.Service.IdcBaseElement, OSIsoft.AF.Service.IdcObjectData, OSIsoft.AF.Service.IdcAFFileData, OSIsoft.AF.Service.IdcExtendedProperties {
        
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        private OSIsoft.AF.Service.dcAttributeOverride[] AttributeOverridesField;
        
        private OSIsoft.AF.Service.dcAttributeValue[] AttributeValuesField;
        
        private OSIsoft.AF.Service.dcAttribute[] AttributesField;
        
        private OSIsoft.AF.Service.dcCategoryReference[] CategoriesElementField;
        
        private OSIsoft.AF.Service.dcConnection[] ConnectionsField;
        
        private OSIsoft.AF.Service.dcDataReference[] DataReferencesField;
        
        private OSIsoft.AF.Service.dcTypedElementReference[] ElementsField;
        
        private OSIsoft.AF.Service.dcExtendedProperty[] ExtendedPropertiesField;
        
        private OSIsoft.AF.Service.dcFile[] FilesField;
        
        private OSIsoft.AF.Service.dcElementHeader HeaderField;
        
        private OSIsoft.AF.Service.dcLayer[] LayersField;
        
        private OSIsoft.AF.Service.dcPort[] PortsField;
        
        private System.Collections.Generic.Dictionary<System.Guid, dcFile> _fileDict;
        
        private System.Collections.Generic.List<dcExtendedProperty> _extendedPropertyList;
        
        private System.Collections.Generic.List<dcCategoryReference> _categoriesElementList;
        
        private System.Collections.Generic.List<AFCategory> _categoriesStringList;
        
        private System.Collections.Generic.List<dcPort> _portList;
        
        private System.Collections.Generic.List<dcAttribute> _attributeList;
        
        private System.Collections.Generic.Dictionary<System.Guid, System.Collections.Generic.List<IdcParentIDHeader>> _attributeDict;
        
        private System.Collections.Generic.List<dcAttributeValue> _attributeValueList;
        
        private System.Collections.Generic.Dictionary<System.Guid, dcAttributeValue> _attributeValueDict;
        
        private System.Collections.Generic.List<dcDataReference> _dataReferenceList;
        
        private System.Collections.Generic.Dictionary<System.Guid, dcDataReference> _dataReferenceDict;
        
        private System.Collections.Generic.List<dcAttributeOverride> _attributeOverrideList;
        
        private System.Collections.Generic.Dictionary<System.Guid, dcAttributeOverride> _attributeOverrideDict;
        
        private System.Collections.Generic.List<dcConnection> _connectionList;
        
        private System.Collections.Generic.List<dcLayer> _layerList;
        
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        internal OSIsoft.AF.Service.dcAttributeOverride[] AttributeOverrides {
            get {
                return this.AttributeOverridesField;
            }
            set {
                this.AttributeOverridesField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        internal OSIsoft.AF.Service.dcAttributeValue[] AttributeValues {
            get {
                return this.AttributeValuesField;
            }
            set {
                this.AttributeValuesField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        internal OSIsoft.AF.Service.dcAttribute[] Attributes {
            get {
                return this.AttributesField;
            }
            set {
                this.AttributesField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        internal OSIsoft.AF.Service.dcCategoryReference[] CategoriesElement {
            get {
                return this.CategoriesElementField;
            }
            set {
                this.CategoriesElementField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        internal OSIsoft.AF.Service.dcConnection[] Connections {
            get {
                return this.ConnectionsField;
            }
            set {
                this.ConnectionsField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        internal OSIsoft.AF.Service.dcDataReference[] DataReferences {
            get {
                return this.DataReferencesField;
            }
            set {
                this.DataReferencesField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        internal OSIsoft.AF.Service.dcTypedElementReference[] Elements {
            get {
                return this.ElementsField;
            }
            set {
                this.ElementsField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        internal OSIsoft.AF.Service.dcExtendedProperty[] ExtendedProperties {
            get {
                return this.ExtendedPropertiesField;
            }
            set {
                this.ExtendedPropertiesField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        internal OSIsoft.AF.Service.dcFile[] Files {
            get {
                return this.FilesField;
            }
            set {
                this.FilesField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        internal OSIsoft.AF.Service.dcElementHeader Header {
            get {
                return this.HeaderField;
            }
            set {
                this.HeaderField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        internal OSIsoft.AF.Service.dcLayer[] Layers {
            get {
                return this.LayersField;
            }
            set {
                this.LayersField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        internal OSIsoft.AF.Service.dcPort[] Ports {
            get {
                return this.PortsField;
            }
            set {
                this.PortsField = value;
            }
        }
        
        IdcObjectHeader OSIsoft.AF.Service.IdcObjectData.Header {
            get {
                return this.Header;
            }
        }
        
        OSIsoft.AF.Service.dcFile[] OSIsoft.AF.Service.IdcAFFileData.Files {
            get {
                return this.Files;
            }
            set {
                this.Files = value;
            }
        }

        dcFile IdcAFFileData.FindFile(Guid id)
        {
            return dcAFFileData.FindFile(id, ref _fileDict, Files);
        }

        dcExtendedProperty[] OSIsoft.AF.Service.IdcExtendedProperties.ExtendedProperties {
            get {
                return this.ExtendedProperties;
            }
            set {
                this.ExtendedProperties = value;
            }
        }
        
        bool OSIsoft.AF.Service.IdcExtendedProperties.HasExtendedProperties {
            get {
                return (this._extendedPropertyList != null);
            }
        }
        
        internal System.Collections.Generic.List<dcExtendedProperty> ExtendedPropertyList {
            get {
                if ((this._extendedPropertyList == null)) {
                    this._extendedPropertyList = new System.Collections.Generic.List<dcExtendedProperty>();
                }
                return this._extendedPropertyList;
            }
        }

        System.Collections.Generic.List<dcExtendedProperty> IdcExtendedProperties.ExtendedPropertyList {
            [System.Diagnostics.DebuggerStepThrough()]
            get {
                return this.ExtendedPropertyList;
            }
        }
        
        IdcBaseElementHeader OSIsoft.AF.Service.IdcBaseElement.BaseElementHeader {
            get {
                return this.Header;
            }
        }
        
        OSIsoft.AF.Service.dcCategoryReference[] OSIsoft.AF.Service.IdcBaseElement.CategoriesElement {
            get {
                return this.CategoriesElement;
            }
            set {
                this.CategoriesElement = value;
            }
        }
        
        OSIsoft.AF.Service.dcAttribute[] OSIsoft.AF.Service.IdcBaseElement.Attributes {
            get {
                return this.Attributes;
            }
            set {
                this.Attributes = value;
            }
        }
        
        OSIsoft.AF.Service.dcAttributeValue[] OSIsoft.AF.Service.IdcBaseElement.AttributeValues {
            get {
                return this.AttributeValues;
            }
            set {
                this.AttributeValues = value;
            }
        }
        
        OSIsoft.AF.Service.dcDataReference[] OSIsoft.AF.Service.IdcBaseElement.DataReferences {
            get {
                return this.DataReferences;
            }
            set {
                this.DataReferences = value;
            }
        }
        
        OSIsoft.AF.Service.dcAttributeOverride[] OSIsoft.AF.Service.IdcBaseElement.AttributeOverrides {
            get {
                return this.AttributeOverrides;
            }
            set {
                this.AttributeOverrides = value;
            }
        }
        
        OSIsoft.AF.Service.dcPort[] OSIsoft.AF.Service.IdcBaseElement.Ports {
            get {
                return this.Ports;
            }
            set {
                this.Ports = value;
            }
        }
        
        bool OSIsoft.AF.Service.IdcBaseElement.HasCategoriesElement {
            get {
                return (this._categoriesElementList != null);
            }
        }
        
        System.Collections.Generic.List<dcCategoryReference> OSIsoft.AF.Service.IdcBaseElement.CategoriesElementList {
            get {
                if ((this._categoriesElementList == null)) {
                    this._categoriesElementList = new System.Collections.Generic.List<dcCategoryReference>();
                }
                return this._categoriesElementList;
            }
        }
        
        bool OSIsoft.AF.Service.IdcBaseElement.HasCategoriesString {
            get {
                return (this._categoriesStringList != null);
            }
        }
        
        System.Collections.Generic.List<AFCategory> OSIsoft.AF.Service.IdcBaseElement.CategoriesStringList {
            get {
                if ((this._categoriesStringList == null)) {
                    this._categoriesStringList = new System.Collections.Generic.List<AFCategory>();
                }
                return this._categoriesStringList;
            }
        }
        
        bool OSIsoft.AF.Service.IdcBaseElement.HasPorts {
            get {
                return (this._portList != null);
            }
        }
        
        System.Collections.Generic.List<dcPort> OSIsoft.AF.Service.IdcBaseElement.PortList {
            get {
                if ((this._portList == null)) {
                    this._portList = new System.Collections.Generic.List<dcPort>();
                }
                return this._portList;
            }
        }
        
        bool OSIsoft.AF.Service.IdcBaseElement.HasAttributes {
            get {
                return (this._attributeList != null);
            }
        }
        
        System.Collections.Generic.List<dcAttribute> OSIsoft.AF.Service.IdcBaseElement.AttributeList {
            get {
                if ((this._attributeList == null)) {
                    this._attributeList = new System.Collections.Generic.List<dcAttribute>();
                }
                return this._attributeList;
            }
        }
        
        System.Collections.Generic.IDictionary<System.Guid, System.Collections.Generic.List<IdcParentIDHeader>> OSIsoft.AF.Service.IdcBaseElement.AttributeDict {
            get {
                if ((this._attributeDict == null)) {
                    this._attributeDict = new System.Collections.Generic.Dictionary<System.Guid, System.Collections.Generic.List<IdcParentIDHeader>>();
                }
                return this._attributeDict;
            }
        }
        
        bool OSIsoft.AF.Service.IdcBaseElement.HasAttributeValues {
            get {
                return (this._attributeValueList != null);
            }
        }
        
        System.Collections.Generic.List<dcAttributeValue> OSIsoft.AF.Service.IdcBaseElement.AttributeValueList {
            get {
                if ((this._attributeValueList == null)) {
                    this._attributeValueList = new System.Collections.Generic.List<dcAttributeValue>();
                }
                return this._attributeValueList;
            }
        }
        
        dcAttributeValue OSIsoft.AF.Service.IdcBaseElement.FindAttributeValue(Guid id) {
            dcAttributeValue retVal;
            if ((this._attributeValueDict == null)) {
                this._attributeValueDict = new System.Collections.Generic.Dictionary<System.Guid, dcAttributeValue>();
                if ((this.AttributeValues != null)) {
                    foreach (dcAttributeValue attributeValue in this.AttributeValues) {
                        this._attributeValueDict[attributeValue.UniqueID] = attributeValue;
                    }
                }
            }
            this._attributeValueDict.TryGetValue(id, out retVal);
            return retVal;
        }
        
        bool OSIsoft.AF.Service.IdcBaseElement.HasDataReferences {
            get {
                return (this._dataReferenceList != null);
            }
        }
        
        System.Collections.Generic.List<dcDataReference> OSIsoft.AF.Service.IdcBaseElement.DataReferenceList {
            get {
                if ((this._dataReferenceList == null)) {
                    this._dataReferenceList = new System.Collections.Generic.List<dcDataReference>();
                }
                return this._dataReferenceList;
            }
        }
        
        dcDataReference OSIsoft.AF.Service.IdcBaseElement.FindDataReference(Guid id) {
            dcDataReference retVal;
            if ((this._dataReferenceDict == null)) {
                this._dataReferenceDict = new System.Collections.Generic.Dictionary<System.Guid, dcDataReference>();
                if ((this.DataReferences != null)) {
                    foreach (dcDataReference dataReference in this.DataReferences) {
                        this._dataReferenceDict[dataReference.UniqueID] = dataReference;
                    }
                }
            }
            this._dataReferenceDict.TryGetValue(id, out retVal);
            return retVal;
        }
        
        bool OSIsoft.AF.Service.IdcBaseElement.HasAttributeOverrides {
            get {
                return (this._attributeOverrideList != null);
            }
        }
        
        System.Collections.Generic.List<dcAttributeOverride> OSIsoft.AF.Service.IdcBaseElement.AttributeOverrideList {
            get {
                if ((this._attributeOverrideList == null)) {
                    this._attributeOverrideList = new System.Collections.Generic.List<dcAttributeOverride>();
                }
                return this._attributeOverrideList;
            }
        }
        
        dcAttributeOverride OSIsoft.AF.Service.IdcBaseElement.FindAttributeOverride(Guid id) {
            dcAttributeOverride retVal;
            if ((this._attributeOverrideDict == null)) {
                this._attributeOverrideDict = new System.Collections.Generic.Dictionary<System.Guid, dcAttributeOverride>();
                if ((this.AttributeOverrides != null)) {
                    foreach (dcAttributeOverride attributeOverride in this.AttributeOverrides) {
                        this._attributeOverrideDict[attributeOverride.AttributeTemplateID] = attributeOverride;
                    }
                }
            }
            this._attributeOverrideDict.TryGetValue(id, out retVal);
            return retVal;
        }
        
        dcElementHeader OSIsoft.AF.Service.IdcElement.ElementHeader {
            get {
                return this.Header;
            }
        }
        
        OSIsoft.AF.Service.dcTypedElementReference[] OSIsoft.AF.Service.IdcElement.Elements {
            get {
                return this.Elements;
            }
            set {
                this.Elements = value;
            }
        }
        
        internal System.Collections.Generic.List<dcConnection> ConnectionList {
            get {
                if ((this._connectionList == null)) {
                    this._connectionList = new System.Collections.Generic.List<dcConnection>();
                }
                return this._connectionList;
            }
        }
        
        internal System.Collections.Generic.List<dcLayer> LayerList {
            get {
                if ((this._layerList == null)) {
                    this._layerList = new System.Collections.Generic.List<dcLayer>();
                }
                return this._layerList;
            }
        }
    }
}

namespace OSIsoft.AF.Service {
    using System.Runtime.Serialization;
    using System;
    
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="dcNotification", Namespace="http://schemas.datacontract.org/2004/07/OSIsoft.AF.Service")]
    internal class dcNotification : object, System.Runtime.Serialization.IExtensibleDataObject, OSIsoft.AF.Service.IdcNotificationObjectData, OSIsoft.AF.Service.IdcObjectData, OSIsoft.AF.Service.IdcBaseElement, OSIsoft.AF.Service.IdcAFFileData, OSIsoft.AF.Service.IdcExtendedProperties {
        
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        private OSIsoft.AF.Service.dcAttributeOverride[] AttributeOverridesField;
        
        private OSIsoft.AF.Service.dcAttributeValue[] AttributeValuesField;
        
        private OSIsoft.AF.Service.dcAttribute[] AttributesField;
        
        private OSIsoft.AF.Service.dcCategoryReference[] CategoriesElementField;
        
        private OSIsoft.AF.Service.dcDataReference[] DataReferencesField;
        
        private OSIsoft.AF.Service.dcExtendedProperty[] ExtendedPropertiesField;
        
        private OSIsoft.AF.Service.dcFile[] FilesField;
        
        private OSIsoft.AF.Service.dcNotificationHeader HeaderField;
        
        private OSIsoft.AF.Service.dcNotificationContact[] NotificationContactsField;
        
        private OSIsoft.AF.Service.dcNotificationContent[] NotificationContentsField;
        
        private System.Collections.Generic.Dictionary<System.Guid, dcNotificationContact> _notificationContactLookupDict;
        
        private System.Collections.Generic.Dictionary<System.Guid, dcFile> _fileDict;
        
        private System.Collections.Generic.List<dcExtendedProperty> _extendedPropertyList;
        
        private System.Collections.Generic.List<dcCategoryReference> _categoriesElementList;
        
        private System.Collections.Generic.List<AFCategory> _categoriesStringList;
        
        private System.Collections.Generic.List<dcPort> _portList;
        
        private System.Collections.Generic.List<dcAttribute> _attributeList;
        
        private System.Collections.Generic.Dictionary<System.Guid, System.Collections.Generic.List<IdcParentIDHeader>> _attributeDict;
        
        private System.Collections.Generic.List<dcAttributeValue> _attributeValueList;
        
        private System.Collections.Generic.Dictionary<System.Guid, dcAttributeValue> _attributeValueDict;
        
        private System.Collections.Generic.List<dcDataReference> _dataReferenceList;
        
        private System.Collections.Generic.Dictionary<System.Guid, dcDataReference> _dataReferenceDict;
        
        private System.Collections.Generic.List<dcAttributeOverride> _attributeOverrideList;
        
        private System.Collections.Generic.Dictionary<System.Guid, dcAttributeOverride> _attributeOverrideDict;

        private System.Collections.Generic.List<dcNotificationContact> _notificationContactList;

        private System.Collections.Generic.Dictionary<System.Guid, System.Collections.Generic.List<IdcParentIDHeader>> _notificationContactDict;

        private System.Collections.Generic.List<dcNotificationContent> _notificationContentList;
        
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        internal OSIsoft.AF.Service.dcAttributeOverride[] AttributeOverrides {
            get {
                return this.AttributeOverridesField;
            }
            set {
                this.AttributeOverridesField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        internal OSIsoft.AF.Service.dcAttributeValue[] AttributeValues {
            get {
                return this.AttributeValuesField;
            }
            set {
                this.AttributeValuesField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        internal OSIsoft.AF.Service.dcAttribute[] Attributes {
            get {
                return this.AttributesField;
            }
            set {
                this.AttributesField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        internal OSIsoft.AF.Service.dcCategoryReference[] CategoriesElement {
            get {
                return this.CategoriesElementField;
            }
            set {
                this.CategoriesElementField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        internal OSIsoft.AF.Service.dcDataReference[] DataReferences {
            get {
                return this.DataReferencesField;
            }
            set {
                this.DataReferencesField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        internal OSIsoft.AF.Service.dcExtendedProperty[] ExtendedProperties {
            get {
                return this.ExtendedPropertiesField;
            }
            set {
                this.ExtendedPropertiesField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        internal OSIsoft.AF.Service.dcFile[] Files {
            get {
                return this.FilesField;
            }
            set {
                this.FilesField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        internal OSIsoft.AF.Service.dcNotificationHeader Header {
            get {
                return this.HeaderField;
            }
            set {
                this.HeaderField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        internal OSIsoft.AF.Service.dcNotificationContact[] NotificationContacts {
            get {
                return this.NotificationContactsField;
            }
            set {
                this.NotificationContactsField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        internal OSIsoft.AF.Service.dcNotificationContent[] NotificationContents {
            get {
                return this.NotificationContentsField;
            }
            set {
                this.NotificationContentsField = value;
            }
        }
        
        IdcObjectHeader OSIsoft.AF.Service.IdcObjectData.Header {
            get {
                return this.Header;
            }
        }
        
        OSIsoft.AF.Service.dcNotificationContact[] OSIsoft.AF.Service.IdcNotificationObjectData.NotificationContacts {
            get {
                return this.NotificationContacts;
            }
        }
        
        System.Collections.Generic.List<dcNotificationContact> OSIsoft.AF.Service.IdcNotificationObjectData.NotificationContactList {
            get {
                return this.NotificationContactList;
            }
        }
        
        System.Collections.Generic.IDictionary<System.Guid, System.Collections.Generic.List<IdcParentIDHeader>> OSIsoft.AF.Service.IdcNotificationObjectData.NotificationContactDict {
            get {
                return this.NotificationContactDict;
            }
        }
        
        dcNotificationContact OSIsoft.AF.Service.IdcNotificationObjectData.FindNotificationContact(Guid id) {
            dcNotificationContact retVal;
            if ((this._notificationContactLookupDict == null)) {
                this._notificationContactLookupDict = new System.Collections.Generic.Dictionary<System.Guid, dcNotificationContact>();
                if ((this.NotificationContacts != null)) {
                    foreach (dcNotificationContact notificationContact in this.NotificationContacts) {
                        this._notificationContactLookupDict[notificationContact.ID] = notificationContact;
                    }
                }
            }
            this._notificationContactLookupDict.TryGetValue(id, out retVal);
            return retVal;
        }
        
        OSIsoft.AF.Service.dcNotificationContent[] OSIsoft.AF.Service.IdcNotificationObjectData.NotificationContents {
            get {
                return this.NotificationContents;
            }
        }
        
        System.Collections.Generic.List<dcNotificationContent> OSIsoft.AF.Service.IdcNotificationObjectData.NotificationContentList {
            get {
                return this.NotificationContentList;
            }
        }
        
        OSIsoft.AF.Service.dcFile[] OSIsoft.AF.Service.IdcAFFileData.Files {
            get {
                return this.Files;
            }
            set {
                this.Files = value;
            }
        }

        dcFile IdcAFFileData.FindFile(Guid id)
        {
            return dcAFFileData.FindFile(id, ref _fileDict, Files);
        }

        dcExtendedProperty[] OSIsoft.AF.Service.IdcExtendedProperties.ExtendedProperties {
            get {
                return this.ExtendedProperties;
            }
            set {
                this.ExtendedProperties = value;
            }
        }
        
        bool OSIsoft.AF.Service.IdcExtendedProperties.HasExtendedProperties {
            get {
                return (this._extendedPropertyList != null);
            }
        }
        
        internal System.Collections.Generic.List<dcExtendedProperty> ExtendedPropertyList {
            get {
                if ((this._extendedPropertyList == null)) {
                    this._extendedPropertyList = new System.Collections.Generic.List<dcExtendedProperty>();
                }
                return this._extendedPropertyList;
            }
        }

        System.Collections.Generic.List<dcExtendedProperty> IdcExtendedProperties.ExtendedPropertyList {
            [System.Diagnostics.DebuggerStepThrough()]
            get {
                return this.ExtendedPropertyList;
            }
        }
        
        IdcBaseElementHeader OSIsoft.AF.Service.IdcBaseElement.BaseElementHeader {
            get {
                return this.Header;
            }
        }
        
        OSIsoft.AF.Service.dcCategoryReference[] OSIsoft.AF.Service.IdcBaseElement.CategoriesElement {
            get {
                return this.CategoriesElement;
            }
            set {
                this.CategoriesElement = value;
            }
        }
        
        OSIsoft.AF.Service.dcAttribute[] OSIsoft.AF.Service.IdcBaseElement.Attributes {
            get {
                return this.Attributes;
            }
            set {
                this.Attributes = value;
            }
        }
        
        OSIsoft.AF.Service.dcAttributeValue[] OSIsoft.AF.Service.IdcBaseElement.AttributeValues {
            get {
                return this.AttributeValues;
            }
            set {
                this.AttributeValues = value;
            }
        }
        
        OSIsoft.AF.Service.dcDataReference[] OSIsoft.AF.Service.IdcBaseElement.DataReferences {
            get {
                return this.DataReferences;
            }
            set {
                this.DataReferences = value;
            }
        }
        
        OSIsoft.AF.Service.dcAttributeOverride[] OSIsoft.AF.Service.IdcBaseElement.AttributeOverrides {
            get {
                return this.AttributeOverrides;
            }
            set {
                this.AttributeOverrides = value;
            }
        }
        
        OSIsoft.AF.Service.dcPort[] OSIsoft.AF.Service.IdcBaseElement.Ports {
            get {
                return null;
            }
            set {
            }
        }
        
        bool OSIsoft.AF.Service.IdcBaseElement.HasCategoriesElement {
            get {
                return (this._categoriesElementList != null);
            }
        }
        
        System.Collections.Generic.List<dcCategoryReference> OSIsoft.AF.Service.IdcBaseElement.CategoriesElementList {
            get {
                if ((this._categoriesElementList == null)) {
                    this._categoriesElementList = new System.Collections.Generic.List<dcCategoryReference>();
                }
                return this._categoriesElementList;
            }
        }
        
        bool OSIsoft.AF.Service.IdcBaseElement.HasCategoriesString {
            get {
                return (this._categoriesStringList != null);
            }
        }
        
        System.Collections.Generic.List<AFCategory> OSIsoft.AF.Service.IdcBaseElement.CategoriesStringList {
            get {
                if ((this._categoriesStringList == null)) {
                    this._categoriesStringList = new System.Collections.Generic.List<AFCategory>();
                }
                return this._categoriesStringList;
            }
        }
        
        bool OSIsoft.AF.Service.IdcBaseElement.HasPorts {
            get {
                return (this._portList != null);
            }
        }
        
        System.Collections.Generic.List<dcPort> OSIsoft.AF.Service.IdcBaseElement.PortList {
            get {
                if ((this._portList == null)) {
                    this._portList = new System.Collections.Generic.List<dcPort>();
                }
                return this._portList;
            }
        }
        
        bool OSIsoft.AF.Service.IdcBaseElement.HasAttributes {
            get {
                return (this._attributeList != null);
            }
        }
        
        System.Collections.Generic.List<dcAttribute> OSIsoft.AF.Service.IdcBaseElement.AttributeList {
            get {
                if ((this._attributeList == null)) {
                    this._attributeList = new System.Collections.Generic.List<dcAttribute>();
                }
                return this._attributeList;
            }
        }
        
        System.Collections.Generic.IDictionary<System.Guid, System.Collections.Generic.List<IdcParentIDHeader>> OSIsoft.AF.Service.IdcBaseElement.AttributeDict {
            get {
                if ((this._attributeDict == null)) {
                    this._attributeDict = new System.Collections.Generic.Dictionary<System.Guid, System.Collections.Generic.List<IdcParentIDHeader>>();
                }
                return this._attributeDict;
            }
        }
        
        bool OSIsoft.AF.Service.IdcBaseElement.HasAttributeValues {
            get {
                return (this._attributeValueList != null);
            }
        }
        
        System.Collections.Generic.List<dcAttributeValue> OSIsoft.AF.Service.IdcBaseElement.AttributeValueList {
            get {
                if ((this._attributeValueList == null)) {
                    this._attributeValueList = new System.Collections.Generic.List<dcAttributeValue>();
                }
                return this._attributeValueList;
            }
        }
        
        dcAttributeValue OSIsoft.AF.Service.IdcBaseElement.FindAttributeValue(Guid id) {
            dcAttributeValue retVal;
            if ((this._attributeValueDict == null)) {
                this._attributeValueDict = new System.Collections.Generic.Dictionary<System.Guid, dcAttributeValue>();
                if ((this.AttributeValues != null)) {
                    foreach (dcAttributeValue attributeValue in this.AttributeValues) {
                        this._attributeValueDict[attributeValue.UniqueID] = attributeValue;
                    }
                }
            }
            this._attributeValueDict.TryGetValue(id, out retVal);
            return retVal;
        }
        
        bool OSIsoft.AF.Service.IdcBaseElement.HasDataReferences {
            get {
                return (this._dataReferenceList != null);
            }
        }
        
        System.Collections.Generic.List<dcDataReference> OSIsoft.AF.Service.IdcBaseElement.DataReferenceList {
            get {
                if ((this._dataReferenceList == null)) {
                    this._dataReferenceList = new System.Collections.Generic.List<dcDataReference>();
                }
                return this._dataReferenceList;
            }
        }
        
        dcDataReference OSIsoft.AF.Service.IdcBaseElement.FindDataReference(Guid id) {
            dcDataReference retVal;
            if ((this._dataReferenceDict == null)) {
                this._dataReferenceDict = new System.Collections.Generic.Dictionary<System.Guid, dcDataReference>();
                if ((this.DataReferences != null)) {
                    foreach (dcDataReference dataReference in this.DataReferences) {
                        this._dataReferenceDict[dataReference.UniqueID] = dataReference;
                    }
                }
            }
            this._dataReferenceDict.TryGetValue(id, out retVal);
            return retVal;
        }
        
        bool OSIsoft.AF.Service.IdcBaseElement.HasAttributeOverrides {
            get {
                return (this._attributeOverrideList != null);
            }
        }
        
        System.Collections.Generic.List<dcAttributeOverride> OSIsoft.AF.Service.IdcBaseElement.AttributeOverrideList {
            get {
                if ((this._attributeOverrideList == null)) {
                    this._attributeOverrideList = new System.Collections.Generic.List<dcAttributeOverride>();
                }
                return this._attributeOverrideList;
            }
        }
        
        dcAttributeOverride OSIsoft.AF.Service.IdcBaseElement.FindAttributeOverride(Guid id) {
            dcAttributeOverride retVal;
            if ((this._attributeOverrideDict == null)) {
                this._attributeOverrideDict = new System.Collections.Generic.Dictionary<System.Guid, dcAttributeOverride>();
                if ((this.AttributeOverrides != null)) {
                    foreach (dcAttributeOverride attributeOverride in this.AttributeOverrides) {
                        this._attributeOverrideDict[attributeOverride.AttributeTemplateID] = attributeOverride;
                    }
                }
            }
            this._attributeOverrideDict.TryGetValue(id, out retVal);
            return retVal;
        }
        
        internal System.Collections.Generic.List<dcNotificationContact> NotificationContactList {
            get {
                if ((this._notificationContactList == null)) {
                    this._notificationContactList = new System.Collections.Generic.List<dcNotificationContact>();
                }
                return this._notificationContactList;
            }
        }
        
        internal System.Collections.Generic.IDictionary<System.Guid, System.Collections.Generic.List<IdcParentIDHeader>> NotificationContactDict {
            get {
                if ((this._notificationContactDict == null)) {
                    this._notificationContactDict = new System.Collections.Generic.Dictionary<System.Guid, System.Collections.Generic.List<IdcParentIDHeader>>();
                }
                return this._notificationContactDict;
            }
        }
        
        internal System.Collections.Generic.List<dcNotificationContent> NotificationContentList {
            get {
                if ((this._notificationContentList == null)) {
                    this._notificationContentList = new System.Collections.Generic.List<dcNotificationContent>();
                }
                return this._notificationContentList;
            }
        }
    }
}
