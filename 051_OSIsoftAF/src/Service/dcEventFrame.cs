namespace OSIsoft.AF.Service {
    using System.Runtime.Serialization;
    using System.Collections.Generic;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="dcEventFrame", Namespace="http://schemas.datacontract.org/2004/07/OSIsoft.AF.Service")]
    internal class dcEventFrame : object, System.Runtime.Serialization.IExtensibleDataObject, IdcEventFrame, IdcBaseElement, IdcObjectData, IdcAFFileData, IdcExtendedProperties {
        
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        private dcAttributeOverride[] AttributeOverridesField;
        
        private dcAttributeValue[] AttributeValuesField;
        
        private dcAttribute[] AttributesField;
        
        private dcCategoryReference[] CategoriesElementField;
        
        private dcDataReference[] DataReferencesField;
        
        private dcExtendedProperty[] ExtendedPropertiesField;
        
        private dcFile[] FilesField;
        
        private dcEventFrameHeader HeaderField;
        
        private dcElementReference[] ReferencedElementsField;
        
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
        internal dcEventFrameHeader Header {
            get {
                return this.HeaderField;
            }
            set {
                this.HeaderField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        internal dcElementReference[] ReferencedElements {
            get {
                return this.ReferencedElementsField;
            }
            set {
                this.ReferencedElementsField = value;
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

        dcFile IdcAFFileData.FindFile(global::System.Guid id) {
            return dcAFFileData.FindFile(id, ref this._fileDict, this.Files);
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
        
        internal global::System.Collections.Generic.List<dcExtendedProperty> ExtendedPropertyList {
            get {
                if ((this._extendedPropertyList == null)) {
                    this._extendedPropertyList = new global::System.Collections.Generic.List<dcExtendedProperty>();
                }
                return this._extendedPropertyList;
            }
        }
        
        global::System.Collections.Generic.List<dcExtendedProperty> IdcExtendedProperties.ExtendedPropertyList {
            [global::System.Diagnostics.DebuggerStepThrough()]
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
                return null;
            }
            set {
            }
        }
        
        bool IdcBaseElement.HasCategoriesElement {
            get {
                return (this._categoriesElementList != null);
            }
        }
        
        global::System.Collections.Generic.List<dcCategoryReference> IdcBaseElement.CategoriesElementList {
            get {
                if ((this._categoriesElementList == null)) {
                    this._categoriesElementList = new global::System.Collections.Generic.List<dcCategoryReference>();
                }
                return this._categoriesElementList;
            }
        }
        
        bool IdcBaseElement.HasCategoriesString {
            get {
                return (this._categoriesStringList != null);
            }
        }
        
        global::System.Collections.Generic.List<AFCategory> IdcBaseElement.CategoriesStringList {
            get {
                if ((this._categoriesStringList == null)) {
                    this._categoriesStringList = new global::System.Collections.Generic.List<AFCategory>();
                }
                return this._categoriesStringList;
            }
        }
        
        bool IdcBaseElement.HasPorts {
            get {
                return (this._portList != null);
            }
        }
        
        global::System.Collections.Generic.List<dcPort> IdcBaseElement.PortList {
            get {
                if ((this._portList == null)) {
                    this._portList = new global::System.Collections.Generic.List<dcPort>();
                }
                return this._portList;
            }
        }
        
        bool IdcBaseElement.HasAttributes {
            get {
                return (this._attributeList != null);
            }
        }
        
        global::System.Collections.Generic.List<dcAttribute> IdcBaseElement.AttributeList {
            get {
                if ((this._attributeList == null)) {
                    this._attributeList = new global::System.Collections.Generic.List<dcAttribute>();
                }
                return this._attributeList;
            }
        }
        
        global::System.Collections.Generic.IDictionary<global::System.Guid, global::System.Collections.Generic.List<IdcParentIDHeader>> IdcBaseElement.AttributeDict {
            get {
                if ((this._attributeDict == null)) {
                    this._attributeDict = new global::System.Collections.Generic.Dictionary<global::System.Guid, global::System.Collections.Generic.List<IdcParentIDHeader>>();
                }
                return this._attributeDict;
            }
        }
        
        bool IdcBaseElement.HasAttributeValues {
            get {
                return (this._attributeValueList != null);
            }
        }
        
        global::System.Collections.Generic.List<dcAttributeValue> IdcBaseElement.AttributeValueList {
            get {
                if ((this._attributeValueList == null)) {
                    this._attributeValueList = new global::System.Collections.Generic.List<dcAttributeValue>();
                }
                return this._attributeValueList;
            }
        }
        
        dcAttributeValue IdcBaseElement.FindAttributeValue(global::System.Guid id) {
            dcAttributeValue value;
            if ((this._attributeValueDict == null)) {
                this._attributeValueDict = new global::System.Collections.Generic.Dictionary<global::System.Guid, dcAttributeValue>();
                if ((this.AttributeValues != null)) {
                    foreach (dcAttributeValue item in this.AttributeValues) {
                        this._attributeValueDict[item.UniqueID] = item;
                    }
                }
            }
            this._attributeValueDict.TryGetValue(id, out value);
            return value;
        }
        
        bool IdcBaseElement.HasDataReferences {
            get {
                return (this._dataReferenceList != null);
            }
        }
        
        global::System.Collections.Generic.List<dcDataReference> IdcBaseElement.DataReferenceList {
            get {
                if ((this._dataReferenceList == null)) {
                    this._dataReferenceList = new global::System.Collections.Generic.List<dcDataReference>();
                }
                return this._dataReferenceList;
            }
        }
        
        dcDataReference IdcBaseElement.FindDataReference(global::System.Guid id) {
            dcDataReference value;
            if ((this._dataReferenceDict == null)) {
                this._dataReferenceDict = new global::System.Collections.Generic.Dictionary<global::System.Guid, dcDataReference>();
                if ((this.DataReferences != null)) {
                    foreach (dcDataReference item in this.DataReferences) {
                        this._dataReferenceDict[item.UniqueID] = item;
                    }
                }
            }
            this._dataReferenceDict.TryGetValue(id, out value);
            return value;
        }
        
        bool IdcBaseElement.HasAttributeOverrides {
            get {
                return (this._attributeOverrideList != null);
            }
        }
        
        global::System.Collections.Generic.List<dcAttributeOverride> IdcBaseElement.AttributeOverrideList {
            get {
                if ((this._attributeOverrideList == null)) {
                    this._attributeOverrideList = new global::System.Collections.Generic.List<dcAttributeOverride>();
                }
                return this._attributeOverrideList;
            }
        }
        
        dcAttributeOverride IdcBaseElement.FindAttributeOverride(global::System.Guid id) {
            dcAttributeOverride value;
            if ((this._attributeOverrideDict == null)) {
                this._attributeOverrideDict = new global::System.Collections.Generic.Dictionary<global::System.Guid, dcAttributeOverride>();
                if ((this.AttributeOverrides != null)) {
                    foreach (dcAttributeOverride item in this.AttributeOverrides) {
                        this._attributeOverrideDict[item.AttributeTemplateID] = item;
                    }
                }
            }
            this._attributeOverrideDict.TryGetValue(id, out value);
            return value;
        }

        IdcEventFrameHeader IdcEventFrame.EventFrameHeader {
            get {
                return this.Header;
            }
        }
    }
}
