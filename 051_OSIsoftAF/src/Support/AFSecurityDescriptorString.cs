/*
 * A security descriptor given as a string, in SDDL or another format, with no numeric ID. Create
 * chooses the variant. An SDDL string always gets a new SDDL instance. A non-SDDL empty or null
 * string maps to the shared Default or Null instance, and any other string gets a new non-SDDL
 * instance.
 */
namespace OSIsoft.AF.Support
{
    internal abstract class AFSecurityDescriptorString : IAFSecurityDescriptor
    {
        private sealed class AFSecurityDescriptorStringSDDL : AFSecurityDescriptorString
        {
            public AFSecurityDescriptorStringSDDL(string securityDescriptorString)
                : base(securityDescriptorString)
            { }

            public override bool IsSDDLFormat => true;
        }

        private sealed class AFSecurityDescriptorStringNonSDDL : AFSecurityDescriptorString
        {
            public AFSecurityDescriptorStringNonSDDL(string securityDescriptorString)
                : base(securityDescriptorString)
            { }

            public override bool IsSDDLFormat => false;
        }

        public static AFSecurityDescriptorString Create(string securityDescriptorString, bool isSDDLFormat)
        {
            if (isSDDLFormat)
            {
                return new AFSecurityDescriptorStringSDDL(securityDescriptorString);
            }
            // The SDDL check comes first, so empty and null strings flagged as SDDL are not mapped
            // to the shared instances.
            if (securityDescriptorString == string.Empty) 
            {
                return Default;
            }
            if (securityDescriptorString == null)
            {
                return Null;
            }
            return new AFSecurityDescriptorStringNonSDDL(securityDescriptorString);
        }

        protected AFSecurityDescriptorString(string securityDescriptorString)
        {
            SecurityDesciptorString = securityDescriptorString;
        }

        public bool HasSecurityDescriptorId => false;

        /// <summary>
        /// Always 0, and HasSecurityDescriptorId reports false for every instance.
        /// </summary>
        public long SecurityDescriptorId => 0;
        public string SecurityDesciptorString { get; }

        public abstract bool IsSDDLFormat { get; }

        /// <summary>
        /// The shared instances that Create returns for empty and null non-SDDL strings.
        /// </summary>
        public static AFSecurityDescriptorString Default { get; } = new AFSecurityDescriptorStringNonSDDL(string.Empty);

        public static AFSecurityDescriptorString Null { get; } = new AFSecurityDescriptorStringNonSDDL(null);
    }
}
