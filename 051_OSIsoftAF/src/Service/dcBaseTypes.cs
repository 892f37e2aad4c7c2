namespace OSIsoft.AF.Service {
    using System.Diagnostics;
    using System.Runtime.Serialization;
    using System;
    using System.Collections.Generic;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="dcElement", Namespace="http://schemas.datacontract.org/2004/07/OSIsoft.AF.Service")]
    internal class dcElement : object, System.Runtime.Serialization.IExtensibleDataObject, IdcElement, IdcBaseElement, IdcObjectData, IdcAFFileData, IdcExtendedProperties {
        
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        private dcAttributeOverride[] AttributeOverridesField;
        
        private dcAttributeValue[] AttributeValuesField;
        
        private dcAttribute[] AttributesField;
        
        private dcCategoryReference[] CategoriesElementField;
        
        private dcDataReference[] DataReferencesField;
        
        private dcTypedElementReference[] ElementsField;
        
        private dcExtendedProperty[] ExtendedPropertiesField;
        
        private dcFile[] FilesField;
        
        private dcElementHeader HeaderField;
        
        private dcPort[] PortsField;
        
        private Dictionary<Guid, dcFile> _fileDict;
        private List<dcExtendedProperty> _extendedPropertyList;
        private List<dcCategoryReference> _categoriesElementList;
        private List<AFCategory> _categoriesStringList;
        private List<dcPort> _portList;
        private List<dcAttribute> _attributeList;
        private Dictionary<Guid, List<IdcParentIDHeader>> _attributeDict;
        private List<dcAttributeValue> _attributeValueList;
        private Dictionary<Guid, dcAttributeValue> _attributeValueDict;
        private List<dcDataReference> _dataReferenceList;
        private Dictionary<Guid, dcDataReference> _dataReferenceDict;
        private List<dcAttributeOverride> _attributeOverrideList;
        private Dictionary<Guid, dcAttributeOverride> _attributeOverrideDict;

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
        internal dcTypedElementReference[] Elements {
            get {
                return this.ElementsField;
            }
            set {
                this.ElementsField = value;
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
        internal dcElementHeader Header {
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

        #region IdcObjectData Members

        IdcObjectHeader IdcObjectData.Header {
            get { return this.Header; }
        }

        #endregion

        #region IdcAFFileData implementation

        dcFile[] IdcAFFileData.Files {
            get {
                return this.Files;
            }
            set {
                this.Files = value;
            }
        }

        dcFile IdcAFFileData.FindFile(Guid id) {
            return dcAFFileData.FindFile(id, ref this._fileDict, this.Files);
        }
        #endregion

        #region IdcExtendedProperties implementation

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
                return this._extendedPropertyList != null;
            }
        }

        internal List<dcExtendedProperty> ExtendedPropertyList {
            get {
                if (_extendedPropertyList == null)
                    _extendedPropertyList = new List<dcExtendedProperty> ();

                return _extendedPropertyList;
            }
        }

        List<dcExtendedProperty> IdcExtendedProperties.ExtendedPropertyList {
            [DebuggerStepThrough]
            get {
                return this.ExtendedPropertyList;
            }
        }
        #endregion

        #region IdcBaseElement Implementation

        IdcBaseElementHeader IdcBaseElement.BaseElementHeader
        {
            get { return this.Header; }
        }

        dcCategoryReference[] IdcBaseElement.CategoriesElement
        {
            get { return this.CategoriesElement; }
            set { this.CategoriesElement = value; }
        }
        dcAttribute[] IdcBaseElement.Attributes
        {
            get { return this.Attributes; }
            set { this.Attributes = value; }
        }
        dcAttributeValue[] IdcBaseElement.AttributeValues
        {
            get { return this.AttributeValues; }
            set { this.AttributeValues = value; }
        }
        dcDataReference[] IdcBaseElement.DataReferences
        {
            get { return this.DataReferences; }
            set { this.DataReferences = value; }
        }
        dcAttributeOverride[] IdcBaseElement.AttributeOverrides
        {
            get { return this.AttributeOverrides; }
            set { this.AttributeOverrides = value; }
        }
        dcPort[] IdcBaseElement.Ports
        {
            get { return this.Ports; }
            set { this.Ports = value; }
        }
        bool IdcBaseElement.HasCategoriesElement
        {
            get { return this._categoriesElementList != null; }
        }
        List<dcCategoryReference> IdcBaseElement.CategoriesElementList
        {
            get
            {
                if (_categoriesElementList == null)
                    _categoriesElementList = new List<dcCategoryReference>();
                return _categoriesElementList;
            }
        }
        bool IdcBaseElement.HasCategoriesString
        {
            get { return this._categoriesStringList != null; }
        }
        List<AFCategory> IdcBaseElement.CategoriesStringList
        {
            get
            {
                if (_categoriesStringList == null)
                    _categoriesStringList = new List<AFCategory>();
                return _categoriesStringList;
            }
        }
        bool IdcBaseElement.HasPorts
        {
            get { return this._portList != null; }
        }

        List<dcPort> IdcBaseElement.PortList
        {
            get
            {
                if (_portList == null)
                    _portList = new List<dcPort>();
                return _portList;
            }
        }
        bool IdcBaseElement.HasAttributes
        {
            get { return this._attributeList != null; }
        }
        List<dcAttribute> IdcBaseElement.AttributeList
        {
            get
            {
                if (_attributeList == null)
                    _attributeList = new List<dcAttribute>();
                return _attributeList;
            }
        }
        IDictionary<Guid, List<IdcParentIDHeader>> IdcBaseElement.AttributeDict
        {
            get
            {
                if (_attributeDict == null)
                    _attributeDict = new Dictionary<Guid, List<IdcParentIDHeader>>();
                return _attributeDict;
            }
        }

        bool IdcBaseElement.HasAttributeValues
        {
            get { return this._attributeValueList != null; }
        }
        List<dcAttributeValue> IdcBaseElement.AttributeValueList
        {
            get
            {
                if (_attributeValueList == null)
                    _attributeValueList = new List<dcAttributeValue>();
                return _attributeValueList;
            }
        }

        dcAttributeValue IdcBaseElement.FindAttributeValue(Guid id)
        {
            dcAttributeValue val;
            if (_attributeValueDict == null)
            {
                _attributeValueDict = new Dictionary<Guid, dcAttributeValue>();
                if (this.AttributeValues != null)
                {
                    foreach (dcAttributeValue a in this.AttributeValues)
                    {
                        _attributeValueDict[a.UniqueID] = a;
                    }
                }                
            }
            _attributeValueDict.TryGetValue(id, out val);
            return val;
        }

        bool IdcBaseElement.HasDataReferences
        {
            get { return this._dataReferenceList != null; }
        }
        List<dcDataReference> IdcBaseElement.DataReferenceList
        {
            get
            {
                if (_dataReferenceList == null)
                    _dataReferenceList = new List<dcDataReference>();
                return _dataReferenceList;
            }
        }
        dcDataReference IdcBaseElement.FindDataReference(Guid id)
        {
            dcDataReference val;
            if (_dataReferenceDict == null)
            {
                _dataReferenceDict = new Dictionary<Guid, dcDataReference>();
                if (this.DataReferences != null)
                {
                    foreach (dcDataReference a in this.DataReferences)
                    {
                        _dataReferenceDict[a.UniqueID] = a;
                    }
                }                
            }
            _dataReferenceDict.TryGetValue(id, out val);
            return val;
        }

        bool IdcBaseElement.HasAttributeOverrides
        {
            get { return this._attributeOverrideList != null; }
        }
        List<dcAttributeOverride> IdcBaseElement.AttributeOverrideList
        {
            get
            {
                if (_attributeOverrideList == null)
                    _attributeOverrideList = new List<dcAttributeOverride>();
                return _attributeOverrideList;
            }
        }
        dcAttributeOverride IdcBaseElement.FindAttributeOverride(Guid id)
        {
            dcAttributeOverride val;
            if (_attributeOverrideDict == null)
            {
                _attributeOverrideDict = new Dictionary<Guid, dcAttributeOverride>();
                if (this.AttributeOverrides != null)
                {
                    foreach (dcAttributeOverride a in this.AttributeOverrides)
                    {
                        _attributeOverrideDict[a.AttributeTemplateID] = a;
                    }
                }
            }
            _attributeOverrideDict.TryGetValue(id, out val);
            return val;
        }
        #endregion


        #region IdcElement implementation

        dcElementHeader IdcElement.ElementHeader {
            get {
                return this.Header;
            }
        }

        dcTypedElementReference[] IdcElement.Elements
        {
            get
            {
                return this.Elements;
            }
            set
            {
                this.Elements = value;
            }
        }
        #endregion
    }
        
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="dcStreamedFault", Namespace="http://schemas.datacontract.org/2004/07/OSIsoft.AF.Service")]
    internal class dcStreamedFault : object, System.Runtime.Serialization.IExtensibleDataObject {
        
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;

        private byte[] DataField;
        
        private int IdField;

        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        internal byte[] Data {
            get {
                return this.DataField;
            }
            set {
                this.DataField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        internal int Id {
            get {
                return this.IdField;
            }
            set {
                this.IdField = value;
            }
        }
    }

    #region Support Classes

    class dcAFFileData: IdcAFFileData
    {
        private Dictionary<Guid, dcFile> _fileDict;

        public dcFile [] Files { get; set; }

        public dcFile FindFile (Guid id) {
            return FindFile (id, ref this._fileDict, this.Files);
        }

        public static dcFile FindFile (Guid id, ref Dictionary<Guid, dcFile> fileDict, dcFile[] files)
        {
            dcFile file;
            if (fileDict == null) {
                Dictionary<Guid, dcFile> d = new Dictionary<Guid, dcFile> ();

                if (files != null) {
                    foreach (dcFile f in files) {
                        if (f != null)
                            d[f.ID] = f;
                    }
                }

                fileDict = d;
            }
            fileDict.TryGetValue (id, out file);
            return file;
        }
    }
    #endregion

}
