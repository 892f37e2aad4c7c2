namespace OSIsoft.PIDataServices.DataAccess {
    using System;
    using System.Runtime.Serialization;

    /// <summary>
    /// Provides a description of a data view parameter.
    /// </summary>
    [Serializable]
    [DataContract]
    public class DataViewParameter : IDeepCloneable {

        /// <summary>
        /// New instances start with empty strings rather than null, so Equals and GetHashCode
        /// compare and hash them as text; IsRequired defaults to true to match its
        /// PropertyDefaultValue attribute.
        /// </summary>
        public DataViewParameter()
        {
            this.ParamName = String.Empty;
            this.DisplayName = String.Empty;
            this.Description = String.Empty;
            this.WizardURL = String.Empty;
            // These two defaults mirror the PropertyDefaultValue attributes on ParamType and
            // DataType; change both places together or defaults written and read will disagree.
            this.ParamType = DataViewParameterType.Other;
            this.DataType = DataViewParameterDataType.Default;
            this.DefaultValue = String.Empty;
            this.IsRequired = true;
        }

        /// <summary>
        /// Gets or sets the parameter name.
        /// </summary>
        /// <value>The parameter name.</value>
        [DataMember]
        public string ParamName { get; set; }

        /// <summary>
        /// Gets or sets the display name.
        /// </summary>
        /// <value>The display name.</value>
        [DataMember]
        public string DisplayName { get; set; }

        /// <summary>
        /// Gets or sets the description.
        /// </summary>
        /// <value>The description.</value>
        [DataMember]
        public string Description { get; set; }

        /// <summary>
        /// Gets or sets the wizard URL, if any.
        /// </summary>
        /// <value>URL to  a Wizard that is invoked to set parameter values.</value>

        [DataMember]
        public string WizardURL { get; set; }

        /// <summary>
        /// Gets or sets the type of parameter (Filter, Server Name, etc.).
        /// </summary>
        /// <value>The type of parameter</value>
        [DataMember]
        [PropertyDefaultValue( DataViewParameterType.Other )]
        public DataViewParameterType ParamType { get; set; }

        /// <summary>
        /// Gets or sets the type of the data.
        /// </summary>
        /// <value>The type of the data.</value>
        [DataMember]
        [PropertyDefaultValue( DataViewParameterDataType.Default )]
        public DataViewParameterDataType DataType { get; set; }

        /// <summary>
        /// Gets or sets the default value of this property.
        /// </summary>
        /// <value>The default value of this property.</value>
        [DataMember]
        public string DefaultValue { get; set; }

        /// <summary>
        /// This is a public field without DataMember, so the data contract serializer neither
        /// writes nor reads it; only the Serializable path and DeepClone carry it.
        /// </summary>
        [Obsolete("no longer used, any parameters with this saved as true are removed")]
        public bool IsImplicitTimeParameter;

        /// <summary>
        /// Gets or sets a value indicating whether this instance is a required parameter.
        /// </summary>
        /// <value>
        /// 	<c>true</c> if this instance IsRequired; otherwise, <c>false</c>.
        /// </value>
        [DataMember]
        [PropertyDefaultValue(true)]
        public bool IsRequired { get; set; }

        #region IDeepCloneable Members

        /// <summary>
        /// Returns a copy of this instance.
        /// </summary>
        /// <returns>A new instance with copies of all data in this instance.</returns>
        public object DeepClone()
        {
            // Every copied member is a string, enum or bool, so assigning them gives an
            // independent copy; a new reference-typed member would need its own clone here.
            return new DataViewParameter
            {
                ParamName = this.ParamName,
                DisplayName = this.DisplayName,
                Description = this.Description,
                WizardURL = this.WizardURL,
                ParamType = this.ParamType,
                DataType = this.DataType,
                DefaultValue = this.DefaultValue,
                IsImplicitTimeParameter = this.IsImplicitTimeParameter,
                IsRequired = this.IsRequired
            };
        }

        #endregion

        /// <summary>
        /// Gets a value indicating whether this instance is a PI Data Source Parameter
        /// </summary>
        /// <remarks>
        /// piconfig is an ODBCDSN if not hardcoded in the query
        /// server name for PI DEs may be stored in the DSN (but not for AF)
        /// 	
        /// </remarks>
        /// <value>
        /// 	<c>true</c> if this instance is a data source parameter; otherwise, <c>false</c>.
        /// </value>
        [ModuleDBIgnore]
        public bool IsDataSourceParameter
        {
            // Only ServerName counts as a data source parameter; other parameter types that name a
            // source are not detected here.
            get
            {
                return this.ParamType == DataViewParameterType.ServerName;
            }
        }

        #region Object Overrides

        /// <summary>
        /// Indicates whether this instance and a specified object are equal.
        /// </summary>
        /// <param name="obj">The obj.</param>
        /// <returns>
        /// <c>true</c> if obj and this instance are the same type and represent the same value; otherwise, <c>false</c>.
        /// </returns>
        public override bool Equals( object obj )
        {
            // A subclass instance passes this cast, so a derived parameter can compare equal to a
            // base one with the same fields.
            DataViewParameter secObj = obj as DataViewParameter;
            if( secObj == null ) return false;
            // ParamName compares ignoring case while every other string compares exactly, so "Tag"
            // and "TAG" names match but display text differing only in case does not.
            // IsImplicitTimeParameter takes no part in equality.
            return StringComparer.OrdinalIgnoreCase.Equals( this.ParamName, secObj.ParamName ) &&
                StringComparer.Ordinal.Equals( this.DisplayName, secObj.DisplayName ) &&
                StringComparer.Ordinal.Equals( this.Description, secObj.Description ) &&
                StringComparer.Ordinal.Equals( this.WizardURL, secObj.WizardURL ) &&
                this.ParamType == secObj.ParamType &&
                this.DataType == secObj.DataType &&
                StringComparer.Ordinal.Equals( this.DefaultValue, secObj.DefaultValue ) &&
                this.IsRequired == secObj.IsRequired;
        }

        /// <summary>
        /// Returns a hash code for this instance.
        /// </summary>
        /// <returns>A hash code for this instance, suitable for use in hashing algorithms and data structures like a hash table.</returns>
        public override int GetHashCode()
        {
            // Each hash term must use the same comparer as Equals; ParamName therefore hashes
            // case-insensitively so that names equal in Equals also hash equal.
            return (this.ParamName == null ? 0 : StringComparer.OrdinalIgnoreCase.GetHashCode( this.ParamName )) ^
                (this.DisplayName == null ? 0 : StringComparer.Ordinal.GetHashCode( this.DisplayName )) ^
                (this.Description == null ? 0 : StringComparer.Ordinal.GetHashCode( this.Description )) ^
                (this.WizardURL == null ? 0 : StringComparer.Ordinal.GetHashCode( this.WizardURL )) ^
                ( (short)this.ParamType ) ^
                ( (short)this.DataType ) ^
                (this.DefaultValue == null ? 0 : StringComparer.Ordinal.GetHashCode( this.DefaultValue )) ^
                (this.IsRequired ? 1 : 0);
        }

        #endregion
    }
}
