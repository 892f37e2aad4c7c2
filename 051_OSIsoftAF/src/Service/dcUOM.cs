namespace OSIsoft.AF.Service {
    using System.Runtime.Serialization;
    
    
    [System.Diagnostics.DebuggerStepThrough()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="dcUOM", Namespace="http://schemas.datacontract.org/2004/07/OSIsoft.AF.Service")]
    internal class dcUOM : DatabaseTable, IdcObjectData, IdcParentIDHeader, IdcObjectHeader {
        
        private string AbbreviationField;
        
        private double CanonicalFactorField;
        
        private double CanonicalOffsetField;
        
        private string DescriptionField;
        
        private System.Guid IDField;
        
        private string NameField;
        
        private int OriginField;
        
        private double RefFactorField;
        
        private string RefFormulaFromField;
        
        private string RefFormulaToField;
        
        private double RefOffsetField;
        
        private System.Guid RefUOMIDField;
        
        private System.Guid UOMClassIDField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        internal string Abbreviation {
            get {
                return AbbreviationField;
            }
            set {
                AbbreviationField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        internal double CanonicalFactor {
            get {
                return CanonicalFactorField;
            }
            set {
                CanonicalFactorField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        internal double CanonicalOffset {
            get {
                return CanonicalOffsetField;
            }
            set {
                CanonicalOffsetField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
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
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        internal string Name {
            get {
                return NameField;
            }
            set {
                NameField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        internal int Origin {
            get {
                return OriginField;
            }
            set {
                OriginField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        internal double RefFactor {
            get {
                return RefFactorField;
            }
            set {
                RefFactorField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        internal string RefFormulaFrom {
            get {
                return RefFormulaFromField;
            }
            set {
                RefFormulaFromField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        internal string RefFormulaTo {
            get {
                return RefFormulaToField;
            }
            set {
                RefFormulaToField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        internal double RefOffset {
            get {
                return RefOffsetField;
            }
            set {
                RefOffsetField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        internal System.Guid RefUOMID {
            get {
                return RefUOMIDField;
            }
            set {
                RefUOMIDField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        internal System.Guid UOMClassID {
            get {
                return UOMClassIDField;
            }
            set {
                UOMClassIDField = value;
            }
        }
        
        IdcObjectHeader IdcObjectData.Header {
            get {
                return this;
            }
        }
        
        OSIsoft.AF.AFIdentity IdcObjectHeader.AFIdentity {
            get {
                return OSIsoft.AF.AFIdentity.UOM;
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
                return this.Name;
            }
            set {
                this.Name = value;
            }
        }

        System.Guid IdcParentIDHeader.ParentID {
            get {
                return UOMClassID;
            }
            set {
                UOMClassID = value;
            }
        }

        internal OSIsoft.AF.UnitsOfMeasure.UOMOrigin UOMOrigin {
            get { return (OSIsoft.AF.UnitsOfMeasure.UOMOrigin)Origin;}
            set { Origin = (int)value; }
        }
    }
}
