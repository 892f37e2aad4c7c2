namespace OSIsoft.AF.Service {
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="dcAttributeInformation", Namespace="http://schemas.datacontract.org/2004/07/OSIsoft.AF.Service")]
    internal class dcAttributeInformation : object, System.Runtime.Serialization.IExtensibleDataObject, IdcBaseElement, IdcObjectData, IdcAFFileData, IdcExtendedProperties {
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;

        private dcAttributeOverride[] AttributeOverridesField;

        private dcAttributeValue[] AttributeValuesField;

        private dcDataReference[] DataReferencesField;

        private System.Guid VersionIDField;

        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        internal dcAttributeOverride[] AttributeOverrides {
            get {
                return this.AttributeOverridesField;
            }
            set {
                this.AttributeOverridesField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        internal dcAttributeValue[] AttributeValues {
            get {
                return this.AttributeValuesField;
            }
            set {
                this.AttributeValuesField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        internal dcDataReference[] DataReferences {
            get {
                return this.DataReferencesField;
            }
            set {
                this.DataReferencesField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        internal System.Guid VersionID {
            get {
                return this.VersionIDField;
            }
            set {
                this.VersionIDField = value;
            }
        }

        IdcBaseElementHeader IdcBaseElement.BaseElementHeader {
            get {
                return null;
            }
        }

        dcCategoryReference[] IdcBaseElement.CategoriesElement {
            get {
                return null;
            }
            set {

            }
        }

        dcAttribute[] IdcBaseElement.Attributes {
            get {
                return null;
            }
            set {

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
                return false;
            }
        }

        System.Collections.Generic.List<dcCategoryReference> IdcBaseElement.CategoriesElementList {
            get {
                return null;
            }
        }

        bool IdcBaseElement.HasCategoriesString {
            get {
                return false;
            }
        }

        System.Collections.Generic.List<AFCategory> IdcBaseElement.CategoriesStringList {
            get {
                return null;
            }
        }

        bool IdcBaseElement.HasPorts {
            get {
                return false;
            }
        }

        System.Collections.Generic.List<dcPort> IdcBaseElement.PortList {
            get {
                return null;
            }
        }

        bool IdcBaseElement.HasAttributes {
            get {
                return false;
            }
        }

        System.Collections.Generic.List<dcAttribute> IdcBaseElement.AttributeList {
            get {
                throw new System.NotImplementedException();
            }
        }

        System.Collections.Generic.IDictionary<System.Guid, System.Collections.Generic.List<IdcParentIDHeader>> IdcBaseElement.AttributeDict {
            get {
                throw new System.NotImplementedException();
            }
        }

        bool IdcBaseElement.HasAttributeValues {
            get {
                return false;
            }
        }

        System.Collections.Generic.List<dcAttributeValue> IdcBaseElement.AttributeValueList {
            get {
                return null;
            }
        }

        System.Collections.Generic.Dictionary<System.Guid, dcAttributeValue> _attributeValueDict;

        dcAttributeValue IdcBaseElement.FindAttributeValue(System.Guid id) {
            dcAttributeValue attrValue;
            // cached dictionary for quick lookup of dcAttributeValues
            if (this._attributeValueDict == null) {
                this._attributeValueDict = new System.Collections.Generic.Dictionary<System.Guid, dcAttributeValue>();
                if (this.AttributeValues != null) {
                    foreach (dcAttributeValue v in this.AttributeValues) {
                        this._attributeValueDict[v.UniqueID] = v;
                    }
                }
            }
            this._attributeValueDict.TryGetValue(id, out attrValue);
            return attrValue;
        }

        bool IdcBaseElement.HasDataReferences {
            get {
                return false;
            }
        }

        System.Collections.Generic.List<dcDataReference> IdcBaseElement.DataReferenceList {
            get {
                return null;
            }
        }

        System.Collections.Generic.Dictionary<System.Guid, dcDataReference> _dataReferenceDict;

        dcDataReference IdcBaseElement.FindDataReference(System.Guid id) {
            dcDataReference dr;

            if (this._dataReferenceDict == null) {
                this._dataReferenceDict = new System.Collections.Generic.Dictionary<System.Guid, dcDataReference>();
                if (this.DataReferences != null) {
                    foreach (dcDataReference v in this.DataReferences) {
                        this._dataReferenceDict[v.UniqueID] = v;
                    }
                }
            }
            this._dataReferenceDict.TryGetValue(id, out dr);

            return dr;
        }

        System.Collections.Generic.List<dcAttributeOverride> _attributeOverrideList; // delay init

        bool IdcBaseElement.HasAttributeOverrides {
            get {
                return (this._attributeOverrideList != null);
            }
        }

        System.Collections.Generic.List<dcAttributeOverride> IdcBaseElement.AttributeOverrideList {
            get {
                if (this._attributeOverrideList == null) {
                    this._attributeOverrideList = new System.Collections.Generic.List<dcAttributeOverride>();
                }

                return this._attributeOverrideList;
            }
        }

        System.Collections.Generic.Dictionary<System.Guid, dcAttributeOverride> _attributeOverrideDict;

        dcAttributeOverride IdcBaseElement.FindAttributeOverride(System.Guid id) {
            // attribute override are keyed on the attribute templateID

            dcAttributeOverride attrOverride;
            // cached dictionary for quick lookup of dcAttributeOverrides
            if (this._attributeOverrideDict == null) {
                this._attributeOverrideDict = new System.Collections.Generic.Dictionary<System.Guid, dcAttributeOverride>();
                if (this.AttributeOverrides != null) {
                    foreach (dcAttributeOverride v in this.AttributeOverrides) {
                        this._attributeOverrideDict[v.AttributeTemplateID] = v;
                    }
                }
            }
            this._attributeOverrideDict.TryGetValue(id, out attrOverride);
            return attrOverride;
        }

        IdcObjectHeader IdcObjectData.Header {
            get {
                return null;
            }
        }

        dcFile[] IdcAFFileData.Files {
            get {
                return null;
            }
            set {
            }
        }

        dcFile IdcAFFileData.FindFile(System.Guid id) {
            return null;
        }

        dcExtendedProperty[] IdcExtendedProperties.ExtendedProperties {
            get {
                return null;
            }
            set {
            }
        }

        bool IdcExtendedProperties.HasExtendedProperties {
            get {
                return false;
            }
        }

        System.Collections.Generic.List<dcExtendedProperty> IdcExtendedProperties.ExtendedPropertyList {
            get {
                return null;
            }
        }
    }
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="dcAnalysis", Namespace="http://schemas.datacontract.org/2004/07/OSIsoft.AF.Service")]
    internal class dcAnalysis : object, System.Runtime.Serialization.IExtensibleDataObject, IdcObjectData, IdcExtendedProperties, IdcAFFileData {
        
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        private dcAnalysisRule[] AnalysisRulesField;
        
        private dcCategoryReference[] CategoriesAnalysisField;
        
        private dcExtendedProperty[] ExtendedPropertiesField;
        
        private dcFile[] FilesField;
        
        private dcAnalysisHeader HeaderField;
        
        private dcAnalysisTarget[] TargetsField;
        
        private dcTimeRule[] TimeRulesField;
        
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        internal dcAnalysisRule[] AnalysisRules {
            get {
                return this.AnalysisRulesField;
            }
            set {
                this.AnalysisRulesField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        internal dcCategoryReference[] CategoriesAnalysis {
            get {
                return this.CategoriesAnalysisField;
            }
            set {
                this.CategoriesAnalysisField = value;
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
        internal dcAnalysisHeader Header {
            get {
                return this.HeaderField;
            }
            set {
                this.HeaderField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        internal dcAnalysisTarget[] Targets {
            get {
                return this.TargetsField;
            }
            set {
                this.TargetsField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        internal dcTimeRule[] TimeRules {
            get {
                return this.TimeRulesField;
            }
            set {
                this.TimeRulesField = value;
            }
        }
        #region IdcObjectData Members
        IdcObjectHeader IdcObjectData.Header {
            get {
                return Header;
            }
        }
        #endregion
        #region IdcExtendedProperties Members
        dcExtendedProperty[] IdcExtendedProperties.ExtendedProperties {
            get {
                return ExtendedProperties;
            }
            set {
                ExtendedProperties = value;
            }
        }

        private System.Collections.Generic.List<dcExtendedProperty> _extendedPropertyList;

        bool IdcExtendedProperties.HasExtendedProperties {
            get {
                return (this._extendedPropertyList != null);
            }
        }
        internal System.Collections.Generic.List<dcExtendedProperty> ExtendedPropertyList {
            get {
                if (this._extendedPropertyList == null) {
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
        #endregion
        #region IdcAFFileData Members
        dcFile[] IdcAFFileData.Files {
            get {
                return Files;
            }
            set {
                Files = value;
            }
        }

        private System.Collections.Generic.Dictionary<System.Guid, dcFile> _fileDict;

        dcFile IdcAFFileData.FindFile(System.Guid id) {
            return dcAFFileData.FindFile(id, ref this._fileDict, Files);
        }
        #endregion

        private System.Collections.Generic.List<dcCategoryReference> _categoriesAnalysisList;
        internal System.Collections.Generic.List<dcCategoryReference> CategoriesAnalysisList {
            get {
                if (this._categoriesAnalysisList == null) {
                    this._categoriesAnalysisList = new System.Collections.Generic.List<dcCategoryReference>();
                }
                return this._categoriesAnalysisList;
            }
        }

        private System.Collections.Generic.List<AFCategory> _categoriesStringList;
        internal System.Collections.Generic.List<AFCategory> CategoriesStringList {
            get {
                if (this._categoriesStringList == null) {
                    this._categoriesStringList = new System.Collections.Generic.List<AFCategory>();
                }
                return this._categoriesStringList;
            }
        }

        private System.Collections.Generic.List<dcAnalysisRule> _analysisRuleList;
        internal bool HasAnalysisRules {
            get {
                return (this._analysisRuleList != null);
            }
        }
        internal System.Collections.Generic.List<dcAnalysisRule> AnalysisRuleList {
            get {
                if (this.HasAnalysisRules == false) {
                    this._analysisRuleList = new System.Collections.Generic.List<dcAnalysisRule>();
                }
                return this._analysisRuleList;
            }
        }
        private System.Collections.Generic.Dictionary<System.Guid, System.Collections.Generic.List<IdcParentIDHeader>> _analysisRuleDict;
        internal System.Collections.Generic.IDictionary<System.Guid, System.Collections.Generic.List<IdcParentIDHeader>> AnalysisRuleDict {
            get {
                if (this._analysisRuleDict == null) {
                    this._analysisRuleDict = new System.Collections.Generic.Dictionary<System.Guid, System.Collections.Generic.List<IdcParentIDHeader>>();
                }
                return this._analysisRuleDict;
            }
        }

        private System.Collections.Generic.Dictionary<System.Guid, dcAnalysisRule> _analsisRuleLookupDict;
        internal dcAnalysisRule FindAnalysisRule(System.Guid id) {
            dcAnalysisRule analsisRule;
            if (this._analsisRuleLookupDict == null) {
                this._analsisRuleLookupDict = new System.Collections.Generic.Dictionary<System.Guid, dcAnalysisRule>();
                if (this.AnalysisRules != null) {
                    foreach (dcAnalysisRule c in this.AnalysisRules) {
                        this._analsisRuleLookupDict.Add(c.ID, c);
                    }
                }
            }
            this._analsisRuleLookupDict.TryGetValue(id, out analsisRule);
            return analsisRule;
        }
    }
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="dcAnalysisRule", Namespace="http://schemas.datacontract.org/2004/07/OSIsoft.AF.Service")]
    internal class dcAnalysisRule : object, System.Runtime.Serialization.IExtensibleDataObject, IdcObjectData, IdcParentIDHeader, IdcObjectHeader, IdcOrderHeader {
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        private string AdditionalInfoField;
        
        private string ConfigStringField;
        
        private System.Guid IDField;
        
        private int OrderField;
        
        private System.Guid ParentIDField;
        
        private System.Guid PlugInIDField;
        
        private string VariableMappingField;

        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        internal string AdditionalInfo {
            get {
                return this.AdditionalInfoField;
            }
            set {
                this.AdditionalInfoField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        internal string ConfigString {
            get {
                return this.ConfigStringField;
            }
            set {
                this.ConfigStringField = value;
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
        internal int Order {
            get {
                return this.OrderField;
            }
            set {
                this.OrderField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        internal System.Guid ParentID {
            get {
                return this.ParentIDField;
            }
            set {
                this.ParentIDField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        internal System.Guid PlugInID {
            get {
                return this.PlugInIDField;
            }
            set {
                this.PlugInIDField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        internal string VariableMapping {
            get {
                return this.VariableMappingField;
            }
            set {
                this.VariableMappingField = value;
            }
        }

        #region IdcObjectData Members
        IdcObjectHeader IdcObjectData.Header {
            get {
                return this;
            }
        }
        #endregion
        
        
        #region IdcObjectHeader Members
        AFIdentity IdcObjectHeader.AFIdentity {
            get {
                return AFIdentity.AnalysisRule;
            }
        }

        System.Guid IdcObjectHeader.UniqueID {
            get {
                return ID;
            }
            set {
                ID = value;
            }
        }

        string IdcObjectHeader.Name {
            get {
                return string.Empty;
            }
            set {

            }
        }
        #endregion

        #region IdcParentIDHeader Members
        System.Guid IdcParentIDHeader.ParentID {
            get {
                return ParentID;
            }
            set {
                this.ParentID = value;
            }
        }
        
        #endregion

        int IdcOrderHeader.Order {
            get {
                return Order;
            }
            set {
                Order = value;
            }
        }
    }
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="dcTimeRule", Namespace="http://schemas.datacontract.org/2004/07/OSIsoft.AF.Service")]
    internal class dcTimeRule : object, System.Runtime.Serialization.IExtensibleDataObject {
        
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        private byte[] AdditionalInfoField;
        
        private string ConfigStringField;
        
        private System.Guid IDField;
        
        private bool MergeDuplicateItemsField;
        
        private int OrderField;
        
        private System.Guid ParentIDField;
        
        private System.Guid PlugInIDField;
        
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        internal byte[] AdditionalInfo {
            get {
                return this.AdditionalInfoField;
            }
            set {
                this.AdditionalInfoField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        internal string ConfigString {
            get {
                return this.ConfigStringField;
            }
            set {
                this.ConfigStringField = value;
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
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        internal bool MergeDuplicateItems {
            get {
                return this.MergeDuplicateItemsField;
            }
            set {
                this.MergeDuplicateItemsField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        internal int Order {
            get {
                return this.OrderField;
            }
            set {
                this.OrderField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        internal System.Guid ParentID {
            get {
                return this.ParentIDField;
            }
            set {
                this.ParentIDField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        internal System.Guid PlugInID {
            get {
                return this.PlugInIDField;
            }
            set {
                this.PlugInIDField = value;
            }
        }
    }
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="dcAnalysisTemplate", Namespace="http://schemas.datacontract.org/2004/07/OSIsoft.AF.Service")]
    internal class dcAnalysisTemplate : object, System.Runtime.Serialization.IExtensibleDataObject, IdcObjectData, IdcExtendedProperties, IdcAFFileData {
        
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        private dcAnalysisRule[] AnalysisRulesField;
        
        private dcCategoryReference[] CategoriesAnalysisField;
        
        private dcExtendedProperty[] ExtendedPropertiesField;
        
        private dcFile[] FilesField;
        
        private dcAnalysisTemplateHeader HeaderField;
        
        private dcTimeRule[] TimeRulesField;
        
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        internal dcAnalysisRule[] AnalysisRules {
            get {
                return this.AnalysisRulesField;
            }
            set {
                this.AnalysisRulesField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        internal dcCategoryReference[] CategoriesAnalysis {
            get {
                return this.CategoriesAnalysisField;
            }
            set {
                this.CategoriesAnalysisField = value;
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
        internal dcAnalysisTemplateHeader Header {
            get {
                return this.HeaderField;
            }
            set {
                this.HeaderField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        internal dcTimeRule[] TimeRules {
            get {
                return this.TimeRulesField;
            }
            set {
                this.TimeRulesField = value;
            }
        }
        #region IdcObjectData Members
        IdcObjectHeader IdcObjectData.Header {
            get {
                return Header;
            }
        }
        #endregion
        #region IdcExtendedProperties Members
        dcExtendedProperty[] IdcExtendedProperties.ExtendedProperties {
            get {
                return ExtendedProperties;
            }
            set {
                ExtendedProperties = value;
            }
        }

        private System.Collections.Generic.List<dcExtendedProperty> _extendedPropertyList;

        bool IdcExtendedProperties.HasExtendedProperties {
            get {
                return (this._extendedPropertyList != null);
            }
        }
        internal System.Collections.Generic.List<dcExtendedProperty> ExtendedPropertyList {
            get {
                if (this._extendedPropertyList == null) {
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
        #endregion
        #region IdcAFFileData Members
        dcFile[] IdcAFFileData.Files {
            get {
                return Files;
            }
            set {
                Files = value;
            }
        }

        private System.Collections.Generic.Dictionary<System.Guid, dcFile> _fileDict;

        dcFile IdcAFFileData.FindFile(System.Guid id) {
            return dcAFFileData.FindFile(id, ref this._fileDict, Files);
        }
        #endregion

        private System.Collections.Generic.List<dcCategoryReference> _categoriesAnalysisList;
        internal System.Collections.Generic.List<dcCategoryReference> CategoriesAnalysisList {
            get {
                if (this._categoriesAnalysisList == null) {
                    this._categoriesAnalysisList = new System.Collections.Generic.List<dcCategoryReference>();
                }
                return this._categoriesAnalysisList;
            }
        }

        private System.Collections.Generic.List<AFCategory> _categoriesStringList;
        internal System.Collections.Generic.List<AFCategory> CategoriesStringList {
            get {
                if (this._categoriesStringList == null) {
                    this._categoriesStringList = new System.Collections.Generic.List<AFCategory>();
                }
                return this._categoriesStringList;
            }
        }

        private System.Collections.Generic.List<dcAnalysisRule> _analysisRuleList;
        internal bool HasAnalysisRules {
            get {
                return (this._analysisRuleList != null);
            }
        }
        internal System.Collections.Generic.List<dcAnalysisRule> AnalysisRuleList {
            get {
                if (this.HasAnalysisRules == false) {
                    this._analysisRuleList = new System.Collections.Generic.List<dcAnalysisRule>();
                }
                return this._analysisRuleList;
            }
        }
        private System.Collections.Generic.Dictionary<System.Guid, System.Collections.Generic.List<IdcParentIDHeader>> _analysisRuleDict;
        internal System.Collections.Generic.IDictionary<System.Guid, System.Collections.Generic.List<IdcParentIDHeader>> AnalysisRuleDict {
            get {
                if (this._analysisRuleDict == null) {
                    this._analysisRuleDict = new System.Collections.Generic.Dictionary<System.Guid, System.Collections.Generic.List<IdcParentIDHeader>>();
                }
                return this._analysisRuleDict;
            }
        }
    }
}
