namespace OSIsoft.AF.Service {
    using System.Runtime.Serialization;

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [DataContractAttribute(Name="dcTransfer", Namespace="http://schemas.datacontract.org/2004/07/OSIsoft.AF.Service")]
    internal class dcTransfer : object, System.Runtime.Serialization.IExtensibleDataObject, IdcEventFrame, IdcBaseElement, IdcObjectData, IdcAFFileData, IdcExtendedProperties {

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
        
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        private dcAttributeOverride[] AttributeOverridesField;
        
        private dcAttributeValue[] AttributeValuesField;
        
        private dcAttribute[] AttributesField;
        
        private dcCategoryReference[] CategoriesElementField;
        
        private dcDataReference[] DataReferencesField;
        
        private dcExtendedProperty[] ExtendedPropertiesField;
        
        private dcFile[] FilesField;
        
        private dcTransferHeader HeaderField;

        private dcPort[] PortsField;
        
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        internal dcAttributeOverride[] AttributeOverrides {
            get {
                return this.AttributeOverridesField;
            }
            set {
                this.AttributeOverridesField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        internal dcAttributeValue[] AttributeValues {
            get {
                return this.AttributeValuesField;
            }
            set {
                this.AttributeValuesField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        internal dcAttribute[] Attributes {
            get {
                return this.AttributesField;
            }
            set {
                this.AttributesField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        internal dcCategoryReference[] CategoriesElement {
            get {
                return this.CategoriesElementField;
            }
            set {
                this.CategoriesElementField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        internal dcDataReference[] DataReferences {
            get {
                return this.DataReferencesField;
            }
            set {
                this.DataReferencesField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        internal dcExtendedProperty[] ExtendedProperties {
            get {
                return this.ExtendedPropertiesField;
            }
            set {
                this.ExtendedPropertiesField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        internal dcFile[] Files {
            get {
                return this.FilesField;
            }
            set {
                this.FilesField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        internal dcTransferHeader Header {
            get {
                return this.HeaderField;
            }
            set {
                this.HeaderField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        internal dcPort[] Ports {
            get {
                return this.PortsField;
            }
            set {
                this.PortsField = value;
            }
        }
        
        IdcObjectHeader IdcObjectData.Header {
            get {
                return this.Header;
            }
        }

        dcFile[] IdcAFFileData.Files {
            get {
                return this.Files;
            }
            set {
                this.Files = value;
            }
        }
        
        dcFile IdcAFFileData.FindFile(System.Guid id) {
            return dcAFFileData.FindFile(id, ref _fileDict, this.Files);
        }
        
        dcExtendedProperty[] IdcExtendedProperties.ExtendedProperties {
            get {
                return this.ExtendedProperties;
            }
            set {
                this.ExtendedProperties = value;
            }
        }
        
        bool IdcExtendedProperties.HasExtendedProperties {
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

        IdcBaseElementHeader IdcBaseElement.BaseElementHeader {
            get {
                return this.Header;
            }
        }
        
        dcCategoryReference[] IdcBaseElement.CategoriesElement {
            get {
                return this.CategoriesElement;
            }
            set {
                this.CategoriesElement = value;
            }
        }
        
        dcAttribute[] IdcBaseElement.Attributes {
            get {
                return this.Attributes;
            }
            set {
                this.Attributes = value;
            }
        }
        
        dcAttributeValue[] IdcBaseElement.AttributeValues {
            get {
                return this.AttributeValues;
            }
            set {
                this.AttributeValues = value;
            }
        }
        
        dcDataReference[] IdcBaseElement.DataReferences {
            get {
                return this.DataReferences;
            }
            set {
                this.DataReferences = value;
            }
        }
        
        dcAttributeOverride[] IdcBaseElement.AttributeOverrides {
            get {
                return this.AttributeOverrides;
            }
            set {
                this.AttributeOverrides = value;
            }
        }
        
        dcPort[] IdcBaseElement.Ports {
            get {
                return this.Ports;
            }
            set {
                this.Ports = value;
            }
        }
        
        bool IdcBaseElement.HasCategoriesElement {
            get {
                return (this._categoriesElementList != null);
            }
        }
        
        System.Collections.Generic.List<dcCategoryReference> IdcBaseElement.CategoriesElementList {
            get {
                if ((this._categoriesElementList == null)) {
                    this._categoriesElementList = new System.Collections.Generic.List<dcCategoryReference>();
                }
                return this._categoriesElementList;
            }
        }
        
        bool IdcBaseElement.HasCategoriesString {
            get {
                return (this._categoriesStringList != null);
            }
        }
        
        System.Collections.Generic.List<AFCategory> IdcBaseElement.CategoriesStringList {
            get {
                if ((this._categoriesStringList == null)) {
                    this._categoriesStringList = new System.Collections.Generic.List<AFCategory>();
                }
                return this._categoriesStringList;
            }
        }
        
        bool IdcBaseElement.HasPorts {
            get {
                return (this._portList != null);
            }
        }
        
        System.Collections.Generic.List<dcPort> IdcBaseElement.PortList {
            get {
                if ((this._portList == null)) {
                    this._portList = new System.Collections.Generic.List<dcPort>();
                }
                return this._portList;
            }
        }
        
        bool IdcBaseElement.HasAttributes {
            get {
                return (this._attributeList != null);
            }
        }
        
        System.Collections.Generic.List<dcAttribute> IdcBaseElement.AttributeList {
            get {
                if ((this._attributeList == null)) {
                    this._attributeList = new System.Collections.Generic.List<dcAttribute>();
                }
                return this._attributeList;
            }
        }

        System.Collections.Generic.IDictionary<System.Guid, System.Collections.Generic.List<IdcParentIDHeader>> IdcBaseElement.AttributeDict {
            get {
                if ((this._attributeDict == null)) {
                    this._attributeDict = new System.Collections.Generic.Dictionary<System.Guid, System.Collections.Generic.List<IdcParentIDHeader>>();
                }
                return this._attributeDict;
            }
        }
        
        bool IdcBaseElement.HasAttributeValues {
            get {
                return (this._attributeValueList != null);
            }
        }
        
        System.Collections.Generic.List<dcAttributeValue> IdcBaseElement.AttributeValueList {
            get {
                if ((this._attributeValueList == null)) {
                    this._attributeValueList = new System.Collections.Generic.List<dcAttributeValue>();
                }
                return this._attributeValueList;
            }
        }
        
        dcAttributeValue IdcBaseElement.FindAttributeValue(System.Guid id) {
            dcAttributeValue cursor;
            if ((this._attributeValueDict == null)) {
                this._attributeValueDict = new System.Collections.Generic.Dictionary<System.Guid, dcAttributeValue>();
                if ((this.AttributeValues != null)) {
                    dcAttributeValue[] values = this.AttributeValues;
                    int index = 0;
                    while ((index < values.Length)) {
                        dcAttributeValue value = values[index];
                        this._attributeValueDict[value.UniqueID] = value;
                        index = (index + 1);
                    }
                }
            }
            this._attributeValueDict.TryGetValue(id, out cursor);
            return cursor;
        }
        
        bool IdcBaseElement.HasDataReferences {
            get {
                return (this._dataReferenceList != null);
            }
        }
        
        System.Collections.Generic.List<dcDataReference> IdcBaseElement.DataReferenceList {
            get {
                if ((this._dataReferenceList == null)) {
                    this._dataReferenceList = new System.Collections.Generic.List<dcDataReference>();
                }
                return this._dataReferenceList;
            }
        }
        
        dcDataReference IdcBaseElement.FindDataReference(System.Guid id) {
            dcDataReference cursor;
            if ((this._dataReferenceDict == null)) {
                this._dataReferenceDict = new System.Collections.Generic.Dictionary<System.Guid, dcDataReference>();
                if ((this.DataReferences != null)) {
                    dcDataReference[] references = this.DataReferences;
                    int index = 0;
                    while ((index < references.Length)) {
                        dcDataReference reference = references[index];
                        this._dataReferenceDict[reference.UniqueID] = reference;
                        index = (index + 1);
                    }
                }
            }
            this._dataReferenceDict.TryGetValue(id, out cursor);
            return cursor;
        }
        
        bool IdcBaseElement.HasAttributeOverrides {
            get {
                return (this._attributeOverrideList != null);
            }
        }
        
        System.Collections.Generic.List<dcAttributeOverride> IdcBaseElement.AttributeOverrideList {
            get {
                if ((this._attributeOverrideList == null)) {
                    this._attributeOverrideList = new System.Collections.Generic.List<dcAttributeOverride>();
                }
                return this._attributeOverrideList;
            }
        }
        
        dcAttributeOverride IdcBaseElement.FindAttributeOverride(System.Guid id) {
            dcAttributeOverride cursor;
            if ((this._attributeOverrideDict == null)) {
                this._attributeOverrideDict = new System.Collections.Generic.Dictionary<System.Guid, dcAttributeOverride>();
                if ((this.AttributeOverrides != null)) {
                    dcAttributeOverride[] overrides = this.AttributeOverrides;
                    int index = 0;
                    while ((index < overrides.Length)) {
                        dcAttributeOverride attributeOverride = overrides[index];
                        this._attributeOverrideDict[attributeOverride.AttributeTemplateID] = attributeOverride;
                        index = (index + 1);
                    }
                }
            }
            this._attributeOverrideDict.TryGetValue(id, out cursor);
            return cursor;
        }

        IdcEventFrameHeader IdcEventFrame.EventFrameHeader {
            get {
                return this.Header;
            }
        }
    }
}
