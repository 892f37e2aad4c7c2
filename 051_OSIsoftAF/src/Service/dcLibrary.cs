namespace OSIsoft.AF.Service {
    [System.Diagnostics.DebuggerStepThrough()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="dcLibrary", Namespace="http://schemas.datacontract.org/2004/07/OSIsoft.AF.Service")]
    internal class dcLibrary : DatabaseTable, IdcObjectData, IdcObjectHeader {

        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        internal System.DateTime Created {
            get {
                return CreatedField;
            }
            set {
                CreatedField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        internal string Description {
            get {
                return DescriptionField;
            }
            set {
                DescriptionField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        internal System.Guid ID {
            get {
                return IDField;
            }
            set {
                IDField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        internal string LibraryData {
            get {
                return LibraryDataField;
            }
            set {
                LibraryDataField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        internal System.DateTime ModifiedDate {
            get {
                return ModifiedDateField;
            }
            set {
                ModifiedDateField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        internal string Name {
            get {
                return NameField;
            }
            set {
                NameField = value;
            }
        }

        private System.DateTime CreatedField;

        private string DescriptionField;

        private System.Guid IDField;

        private string LibraryDataField;

        private System.DateTime ModifiedDateField;

        private string NameField;

        IdcObjectHeader IdcObjectData.Header {
            get {
                return this;
            }
        }

        AFIdentity IdcObjectHeader.AFIdentity {
            get {
                return AFIdentity.Library;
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
                return Name;
            }
            set {
                Name = value;
            }
        }
    }
}
