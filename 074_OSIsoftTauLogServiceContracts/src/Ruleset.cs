namespace OSIsoft.Tau.LogService.Contracts
{
    using System.Runtime.Serialization;

    /// <summary>
    /// Grouping that represents all validation rules specified for uploaded Type Definitions.
    /// </summary>
    [DataContract]
    public class Ruleset
    {
        /// <summary>
        /// Assembly Qualified name where validation data has been stored 
        /// </summary>
        private string _assemblyName;

        /// <summary>
        /// Class that contains validation Data. Contractually, this class will have a collection of object rules
        /// that need to be validated.
        /// </summary>
        private string _className;

        /// <summary>
        /// The rules to be validated for this ruleset.
        /// </summary>
        private Rule[] _rules;

        /// <summary>
        /// The hash value of this ruleset.
        /// </summary>
        private byte[] _hash;

        /// <summary>
        /// Gets or sets an assembly qualified name, where validation data has been specified. 
        /// </summary>
        [DataMember(Name = "Assembly")]
        public string AssemblyQName
        {
            // The serialized member name is "Assembly", not the property name; renaming the
            // property leaves that name as is.
            get
            {
                return _assemblyName;
            }

            set
            {
                _assemblyName = value;
            }
        }

        /// <summary>
        /// Gets or sets the name of the class that contains rules to validate against.
        /// </summary>
        [DataMember(Name = "Ruleset")]
        public string RulesClass
        {
            // Serialized as "Ruleset", the same as the class name, not as "RulesClass".
            get
            {
                return _className;
            }

            set
            {
                _className = value;
            }
        }

        /// <summary>
        /// Gets or sets the rules.
        /// </summary>
        [DataMember(Name = "Rules")]
        public Rule[] Rules
        {
            get
            {
                return _rules;
            }

            // The array is stored and returned by reference, so later changes by the caller show
            // through this instance.
            set
            {
                _rules = value;
            }
        }

        /// <summary>
        /// Gets or sets the hash value
        /// </summary>
        [DataMember(Name = "Hash")]
        public byte[] Hash
        {
            get
            {
                return _hash;
            }

            // Nothing in this class computes or checks Hash; setting Rules leaves it as it was.
            set
            {
                _hash = value;
            }
        }
    }
}
