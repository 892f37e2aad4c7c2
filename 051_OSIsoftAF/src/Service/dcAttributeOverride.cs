namespace OSIsoft.AF.Service
{
    [System.Diagnostics.DebuggerStepThrough()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="dcAttributeOverride", Namespace="http://schemas.datacontract.org/2004/07/OSIsoft.AF.Service")]
    internal class dcAttributeOverride : DatabaseTable
    {
        private System.Guid AttributeTemplateIDField;
        private string DescriptionField;
        private bool IsExcludedField;

        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        internal System.Guid AttributeTemplateID
        {
            get
            {
                return this.AttributeTemplateIDField;
            }
            set
            {
                this.AttributeTemplateIDField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        internal string Description
        {
            get
            {
                return this.DescriptionField;
            }
            set
            {
                this.DescriptionField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        internal bool IsExcluded
        {
            get
            {
                return this.IsExcludedField;
            }
            set
            {
                this.IsExcludedField = value;
            }
        }
    }
}
