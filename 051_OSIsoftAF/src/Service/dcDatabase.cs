using OSIsoft.AF;
using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.Serialization;

namespace OSIsoft.AF.Service {
    [DebuggerStepThrough()]
    [GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [DataContractAttribute(Name="dcDatabase", Namespace="http://schemas.datacontract.org/2004/07/OSIsoft.AF.Service")]
    [SerializableAttribute()]
    internal partial class dcDatabase : object, System.Runtime.Serialization.IExtensibleDataObject, IdcObjectData, IdcAFFileData, IdcExtendedProperties {
        
        [NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        [OptionalFieldAttribute()]
        private dcSecurityRightsListItem[] CollectionSecurityField;
        
        [OptionalFieldAttribute()]
        private dcExtendedProperty[] ExtendedPropertiesField;
        
        [OptionalFieldAttribute()]
        private dcFile[] FilesField;
        
        [OptionalFieldAttribute()]
        private dcDatabaseHeader HeaderField;
        
        private Dictionary<Guid, dcFile> _fileDict;
        private List<dcExtendedProperty> _extendedPropertyList;
        
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        [DataMemberAttribute()]
        internal dcSecurityRightsListItem[] CollectionSecurity {
            get {
                return this.CollectionSecurityField;
            }
            set {
                this.CollectionSecurityField = value;
            }
        }
        
        [DataMemberAttribute(EmitDefaultValue=false)]
        internal dcExtendedProperty[] ExtendedProperties {
            get {
                return this.ExtendedPropertiesField;
            }
            set {
                this.ExtendedPropertiesField = value;
            }
        }
        
        [DataMemberAttribute(EmitDefaultValue=false)]
        internal dcFile[] Files {
            get {
                return this.FilesField;
            }
            set {
                this.FilesField = value;
            }
        }
        
        [DataMemberAttribute()]
        internal dcDatabaseHeader Header {
            get {
                return this.HeaderField;
            }
            set {
                this.HeaderField = value;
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

        dcFile IdcAFFileData.FindFile(Guid id) {
            return dcAFFileData.FindFile(id, ref _fileDict, Files);
        }

        dcExtendedProperty[] IdcExtendedProperties.ExtendedProperties {
            get => ExtendedProperties;
            set => ExtendedProperties = value;
        }

        bool IdcExtendedProperties.HasExtendedProperties {
            get => _extendedPropertyList != null;
        }
        
        internal List<dcExtendedProperty> ExtendedPropertyList {
            get {
                if (this._extendedPropertyList == null) {
                    this._extendedPropertyList = new System.Collections.Generic.List<dcExtendedProperty>();
                }
                return this._extendedPropertyList;
            }
        }
        
        List<dcExtendedProperty> IdcExtendedProperties.ExtendedPropertyList {
            [DebuggerStepThrough()]
            get {
                return this.ExtendedPropertyList;
            }
        }
    }
}
