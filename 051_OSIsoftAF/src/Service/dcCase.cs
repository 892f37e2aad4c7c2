namespace OSIsoft.AF.Service
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Runtime.Serialization;

    using OSIsoft.AF.Asset;
    using OSIsoft.AF.Data;
    using OSIsoft.AF.Time;
    using OSIsoft.AF.UnitsOfMeasure;    


    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="dcCase", Namespace="http://schemas.datacontract.org/2004/07/OSIsoft.AF.Service")]
    internal class dcCase : object, System.Runtime.Serialization.IExtensibleDataObject, IdcEventFrame
    {
#region private fields
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        private dcConnection[] AddedConnectionsField;
        private dcElementReference[] AddedElementsField;
        private dcAttributeOverride[] AttributeOverridesField;
        private dcAttributeValue[] AttributeValuesField;
        private dcAttribute[] AttributesField;
        private dcCategoryReference[] CategoriesElementField;
        private dcDataReference[] DataReferencesField;
        private dcExtendedProperty[] ExtendedPropertiesField;
        private dcFile[] FilesField;
        private dcCaseHeader HeaderField;
        private dcCaseLayer[] LayersField;
        private dcConnection[] RemovedConnectionsField;
        private dcElementReference[] RemovedElementsField;
        private dcResult[] ResultsField;
        private dcTransferReference[] TransfersField;
  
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
        private List<dcCaseLayer> _layerList;
        private List<dcResult> _resultList;
#endregion

        public System.Runtime.Serialization.ExtensionDataObject ExtensionData
        {
            get { return this.extensionDataField; }
            set { this.extensionDataField = value; }
        }

        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        internal dcConnection[] AddedConnections
        {
            get { return this.AddedConnectionsField; }
            set { this.AddedConnectionsField = value; }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        internal dcElementReference[] AddedElements
        {
            get { return this.AddedElementsField; }
            set { this.AddedElementsField = value; }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        internal dcAttributeOverride[] AttributeOverrides
        {
            get { return this.AttributeOverridesField; }
            set { this.AttributeOverridesField = value; }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        internal dcAttributeValue[] AttributeValues
        {
            get { return this.AttributeValuesField; }
            set { this.AttributeValuesField = value; }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        internal dcAttribute[] Attributes
        {
            get { return this.AttributesField; }
            set { this.AttributesField = value; }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        internal dcCategoryReference[] CategoriesElement
        {
            get { return this.CategoriesElementField; }
            set { this.CategoriesElementField = value; }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        internal dcDataReference[] DataReferences
        {
            get { return this.DataReferencesField; }
            set { this.DataReferencesField = value; }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        internal dcExtendedProperty[] ExtendedProperties
        {
            get { return this.ExtendedPropertiesField; }
            set { this.ExtendedPropertiesField = value; }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        internal dcFile[] Files
        {
            get { return this.FilesField; }
            set { this.FilesField = value; }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        internal dcCaseHeader Header
        {
            get { return this.HeaderField; }
            set { this.HeaderField = value; }
        }

        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue = false)]
        internal dcCaseLayer[] Layers
        {
            get { return this.LayersField; }
            set { this.LayersField = value; }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        internal dcConnection[] RemovedConnections
        {
            get { return this.RemovedConnectionsField; }
            set { this.RemovedConnectionsField = value; }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        internal dcElementReference[] RemovedElements
        {
            get { return this.RemovedElementsField; }
            set { this.RemovedElementsField = value; }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        internal dcResult[] Results
        {
            get { return this.ResultsField; }
            set { this.ResultsField = value; }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        internal dcTransferReference[] Transfers
        {
            get { return this.TransfersField; }
            set { this.TransfersField = value; }
        }

#region IdcObjectData, IdcAFFileData, IdcExtendedProperties, IdcBaseElement Members
        IdcObjectHeader IdcObjectData.Header
        {
            get { return Header; }
        }
        
        dcFile[] IdcAFFileData.Files
        {
            get { return Files; }
            set { Files = value; }
        }
        dcFile IdcAFFileData.FindFile(Guid id)
        {
            return dcAFFileData.FindFile(id, ref _fileDict, Files);
        }
        dcExtendedProperty[] IdcExtendedProperties.ExtendedProperties
        {
            get { return ExtendedProperties; }
            set { ExtendedProperties = value; }
        }

        bool IdcExtendedProperties.HasExtendedProperties
        {
            get { return (_extendedPropertyList != null); }
        }
        
        internal List<dcExtendedProperty> ExtendedPropertyList
        {
            get { return _extendedPropertyList ?? (_extendedPropertyList = new List<dcExtendedProperty>()); }
        }
    
        List<dcExtendedProperty> IdcExtendedProperties.ExtendedPropertyList
        {
            [System.Diagnostics.DebuggerStepThrough]
            get { return ExtendedPropertyList; }
        }
        
        IdcBaseElementHeader IdcBaseElement.BaseElementHeader
        {
            get { return Header; }
        }
        
        dcCategoryReference[] IdcBaseElement.CategoriesElement
        {
            get { return CategoriesElement; }
            set { CategoriesElement = value; }
        }
        
        dcAttribute[] IdcBaseElement.Attributes
        {
            get { return Attributes; }
            set { Attributes = value; }
        }
        
        dcAttributeValue[] IdcBaseElement.AttributeValues
        {
            get { return AttributeValues; }
            set { AttributeValues = value; }
        }
        
        dcDataReference[] IdcBaseElement.DataReferences
        {
            get { return DataReferences; }
            set { DataReferences = value; }
        }
        
        dcAttributeOverride[] IdcBaseElement.AttributeOverrides
        {
            get { return AttributeOverrides; }
            set { AttributeOverrides = value; }
        }
        
        dcPort[] IdcBaseElement.Ports
        {
            get { return null; }
            set { }
        }
        
        bool IdcBaseElement.HasCategoriesElement
        {
            get { return (_categoriesElementList != null); }
        }
        
        List<dcCategoryReference> IdcBaseElement.CategoriesElementList
        {
            get { return _categoriesElementList ?? (_categoriesElementList = new List<dcCategoryReference>()); }
        }
        
        bool IdcBaseElement.HasCategoriesString
        {
            get { return (_categoriesStringList != null); }
        }

        List<AFCategory> IdcBaseElement.CategoriesStringList
        {
            get { return _categoriesStringList ?? (_categoriesStringList = new List<AFCategory>()); }
        }

        bool IdcBaseElement.HasPorts
        {
            get { return (_portList != null); }
        }
        
        List<dcPort> IdcBaseElement.PortList
        {
            get { return _portList ?? (_portList = new List<dcPort>()); }
        }

        bool IdcBaseElement.HasAttributes
        {
            get { return (_attributeList != null); }
        }
        
        List<dcAttribute> IdcBaseElement.AttributeList
        {
            get { return _attributeList ?? (_attributeList = new List<dcAttribute>()); }
        }
        
        IDictionary<Guid, List<IdcParentIDHeader>> IdcBaseElement.AttributeDict
        {
            get { return _attributeDict ?? (_attributeDict = new Dictionary<Guid, List<IdcParentIDHeader>>()); }
        }
        
        bool IdcBaseElement.HasAttributeValues
        {
            get { return (_attributeValueList != null); }
        }
        
        List<dcAttributeValue> IdcBaseElement.AttributeValueList
        {
            get { return _attributeValueList ?? (_attributeValueList = new List<dcAttributeValue>()); }
        }
        
        dcAttributeValue IdcBaseElement.FindAttributeValue(Guid id)
        {
            dcAttributeValue avd;    
            if (_attributeValueDict == null)
            {
                _attributeValueDict = new Dictionary<Guid, dcAttributeValue>();
                if (AttributeValues != null)
                {
                    foreach (dcAttributeValue av in AttributeValues)
                    {
                        _attributeValueDict[av.UniqueID] = av;
                    }
                }
            }
            _attributeValueDict.TryGetValue(id, out avd);
            return avd;
        }
        
        bool IdcBaseElement.HasDataReferences
        {
            get { return _dataReferenceList != null; }
        }
    
        List<dcDataReference> IdcBaseElement.DataReferenceList
        {
            get { return _dataReferenceList ?? (_dataReferenceList = new List<dcDataReference>()); }
        }
        
        dcDataReference IdcBaseElement.FindDataReference(Guid id)
        {
            dcDataReference referenceValue;  
            if (_dataReferenceDict == null)
            {
                _dataReferenceDict = new Dictionary<Guid, dcDataReference>();
                if (DataReferences != null)
                {
                    foreach (dcDataReference ldr in DataReferences)
                    {
                        _dataReferenceDict[ldr.UniqueID] = ldr;
                    }
                }
            }
            _dataReferenceDict.TryGetValue(id, out referenceValue);
            return referenceValue;
        }
        
        bool IdcBaseElement.HasAttributeOverrides
        {
            get { return _attributeOverrideList != null; }
        }
    
        List<dcAttributeOverride> IdcBaseElement.AttributeOverrideList
        {
            get { return _attributeOverrideList ?? (_attributeOverrideList = new List<dcAttributeOverride>()); }
        }
        
        dcAttributeOverride IdcBaseElement.FindAttributeOverride(Guid id)
        {
            dcAttributeOverride lao;
            if (_attributeOverrideDict == null)
            {
                _attributeOverrideDict = new Dictionary<Guid, dcAttributeOverride>();
                if (AttributeOverrides != null)
                {
                    foreach (dcAttributeOverride ao in AttributeOverrides)
                    {
                        _attributeOverrideDict[ao.AttributeTemplateID] = ao;
                    }
                }
            }
            _attributeOverrideDict.TryGetValue(id, out lao);
            return lao;
        }
#endregion
        
        IdcEventFrameHeader IdcEventFrame.EventFrameHeader
        {
            get { return Header; }
        }
        
        internal List<dcCaseLayer> LayerList
        {
            get { return _layerList ?? (_layerList = new List<dcCaseLayer>()); }
        }

        internal List<dcResult> ResultList
        {
            get { return _resultList ?? (_resultList = new List<dcResult>()); }
        }
    }
}
