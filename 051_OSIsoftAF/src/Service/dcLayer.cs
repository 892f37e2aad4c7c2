namespace OSIsoft.AF.Service {
    [System.Diagnostics.DebuggerStepThrough()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="dcLayer", Namespace="http://schemas.datacontract.org/2004/07/OSIsoft.AF.Service")]
    internal class dcLayer : DatabaseTable, IdcObjectData, IdcObjectHeader {

        private string DescriptionField;

        private System.Guid IDField;

        private dcLayerElement[] LayerElementsField;

        private string NameField;

        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        internal string Description {
            get {
                return this.DescriptionField;
            }
            set {
                this.DescriptionField = value;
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
        internal dcLayerElement[] LayerElements {
            get {
                return this.LayerElementsField;
            }
            set {
                this.LayerElementsField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        internal string Name {
            get {
                return this.NameField;
            }
            set {
                this.NameField = value;
            }
        }

        IdcObjectHeader IdcObjectData.Header {
            get {
                return this;
            }
        }

        AFIdentity IdcObjectHeader.AFIdentity {
            get {
                return AFIdentity.Layer;
            }
        }

        System.Guid IdcObjectHeader.UniqueID {
            get {
                return this.ID;
            }
            set {
                this.ID = value;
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
        
        private System.Collections.Generic.List<dcLayerElement> _layerElementList;
        internal System.Collections.Generic.List<dcLayerElement> LayerElementList {
            get {
                // Lazy intiilization.
                if (_layerElementList== null) {
                    _layerElementList = new System.Collections.Generic.List<dcLayerElement>();
                }
                return _layerElementList;
            }
        }
    }
}
