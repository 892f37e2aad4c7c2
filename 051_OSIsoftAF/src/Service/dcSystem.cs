namespace OSIsoft.AF.Service {
    [System.Diagnostics.DebuggerStepThrough()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="dcSystem", Namespace="http://schemas.datacontract.org/2004/07/OSIsoft.AF.Service")]
    [System.SerializableAttribute()]
    internal partial class dcSystem : object, System.Runtime.Serialization.IExtensibleDataObject, IdcObjectData, IdcAFFileData, IdcExtendedProperties, IdcDeliveryFormatObjectData  {
        
        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private dcPlugIn[] AnalysisRulesField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private dcAnalysisService AnalysisServiceField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private dcAssemblyHeader[] AssembliesField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private dcSecurityRightsListItem[] CollectionSecurityField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Guid[] CurrentSecurityIdentitiesField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private dcPlugIn[] DataReferencesField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private dcPlugIn[] DeliveryChannelsField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private dcDeliveryFormat[] DeliveryFormatsField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private dcExtendedProperty[] ExtendedPropertiesField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private dcSystemFeature[] FeaturesField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private dcFile[] FilesField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private dcSystemHeader HeaderField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private dcLibrary[] LibrariesField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private dcPlugIn[] TimeRulesField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string[] TrustedProvidersField;
        
        private System.Collections.Generic.Dictionary<System.Guid, dcFile> _fileDict;
        
        private System.Collections.Generic.List<dcExtendedProperty> _extendedPropertyList;

        private System.Collections.Generic.List<dcDeliveryFormat> _deliveryFormats;

        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        internal dcPlugIn[] AnalysisRules {
            get {
                return this.AnalysisRulesField;
            }
            set {
                this.AnalysisRulesField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        internal dcAnalysisService AnalysisService {
            get {
                return this.AnalysisServiceField;
            }
            set {
                this.AnalysisServiceField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        internal dcAssemblyHeader[] Assemblies {
            get {
                return this.AssembliesField;
            }
            set {
                this.AssembliesField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        internal dcSecurityRightsListItem[] CollectionSecurity {
            get {
                return this.CollectionSecurityField;
            }
            set {
                this.CollectionSecurityField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        internal System.Guid[] CurrentSecurityIdentities {
            get {
                return this.CurrentSecurityIdentitiesField;
            }
            set {
                this.CurrentSecurityIdentitiesField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        internal dcPlugIn[] DataReferences {
            get {
                return this.DataReferencesField;
            }
            set {
                this.DataReferencesField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        internal dcPlugIn[] DeliveryChannels {
            get {
                return this.DeliveryChannelsField;
            }
            set {
                this.DeliveryChannelsField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        internal dcDeliveryFormat[] DeliveryFormats {
            get {
                return this.DeliveryFormatsField;
            }
            set {
                this.DeliveryFormatsField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        internal dcExtendedProperty[] ExtendedProperties {
            get {
                return this.ExtendedPropertiesField;
            }
            set {
                this.ExtendedPropertiesField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        internal dcSystemFeature[] Features {
            get {
                return this.FeaturesField;
            }
            set {
                this.FeaturesField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        internal dcFile[] Files {
            get {
                return this.FilesField;
            }
            set {
                this.FilesField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        internal dcSystemHeader Header {
            get {
                return this.HeaderField;
            }
            set {
                this.HeaderField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        internal dcLibrary[] Libraries {
            get {
                return this.LibrariesField;
            }
            set {
                this.LibrariesField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        internal dcPlugIn[] TimeRules {
            get {
                return this.TimeRulesField;
            }
            set {
                this.TimeRulesField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        internal string[] TrustedProviders {
            get {
                return this.TrustedProvidersField;
            }
            set {
                this.TrustedProvidersField = value;
            }
        }

        IdcObjectHeader IdcObjectData.Header {
            get {
                return Header;
            }
        }

        dcFile[] IdcAFFileData.Files {
            get => Files;
            set => Files = value;
        }

        dcFile IdcAFFileData.FindFile(System.Guid id) {
            return dcAFFileData.FindFile(id, ref _fileDict, Files);
        }

        dcExtendedProperty[] IdcExtendedProperties.ExtendedProperties {
            get => ExtendedProperties;
            set => ExtendedProperties = value;
        }

        bool IdcExtendedProperties.HasExtendedProperties {
            get => _extendedPropertyList != null;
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
        
        System.Collections.Generic.List<dcDeliveryFormat> IdcDeliveryFormatObjectData.DeliveryFormatsList {
            get {
                return DeliveryFormatsList;
            }
        }
        
        internal System.Collections.Generic.List<dcDeliveryFormat> DeliveryFormatsList {
            get {
                if (this._deliveryFormats == null) {
                    this._deliveryFormats = new System.Collections.Generic.List<dcDeliveryFormat>();
                }
                return this._deliveryFormats;
            }
        }
    }
}
