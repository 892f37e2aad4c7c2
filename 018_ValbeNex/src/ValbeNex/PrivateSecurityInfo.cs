/*
 * Adapts an ACLUIAccessProperties object to the ISecurityInfo calls the ACL editor makes. The
 * title, server, flags, generic mapping and current SDDL are read from the properties on every
 * call, while the access list is the array given to the constructor. SetSecurity stores the
 * editor's descriptor before it signals the properties, and TakeSecurity hands that descriptor out
 * once.
 */
using System.Collections.Generic;
using ACLEditor;

namespace ValbeNex
{
    /// <summary>
    /// What the editor asks of the object (the native CPrivateSecurityInfo): the properties' title,
    /// server, flags, access list and generic mapping. A descriptor the editor sets is kept until
    /// the properties take it, and they are told through IACLUISecuritySet.
    /// </summary>
    internal class PrivateSecurityInfo : ISecurityInfo
    {
        /// <summary>
        /// These are the four generic bits at the top of a 32-bit access mask, which MapGeneric
        /// replaces with the object's specific rights.
        /// </summary>
        const uint GENERIC_READ = 0x80000000;
        const uint GENERIC_WRITE = 0x40000000;
        const uint GENERIC_EXECUTE = 0x20000000;
        const uint GENERIC_ALL = 0x10000000;

        private readonly ACLUIAccessProperties mProperties;

        private readonly SecurityAccess[] mAccess;

        private string mSetSDDL;

        private bool mApplyToChildren;

        public PrivateSecurityInfo(ACLUIAccessProperties properties, SecurityAccess[] access)
        {
            mProperties = properties;
            mAccess = access;
        }

        public string ObjectName => mProperties.GetFormTitle();

        public string ServerName => mProperties.GetServerName();

        public uint Flags => mProperties.GetSIObjectInfoFlags();

        public IList<SecurityAccess> GetAccessRights() => mAccess;

        /// <summary>
        /// Example: mask 0x80000001 with a mapping whose GenericRead is 0x3 first clears the
        /// generic bit, leaving 0x1, then ORs in 0x3, giving 0x3. Without a mapping the mask is
        /// returned unchanged, generic bits included.
        /// </summary>
        public uint MapGeneric(uint mask)
        {
            GenericMapping mapping = mProperties.GetGenericMapping();
            if (mapping == null)
            {
                return mask;
            }
            uint mapped = mask & ~(GENERIC_READ | GENERIC_WRITE | GENERIC_EXECUTE | GENERIC_ALL);
            if ((mask & GENERIC_READ) != 0) mapped |= mapping.GenericRead;
            if ((mask & GENERIC_WRITE) != 0) mapped |= mapping.GenericWrite;
            if ((mask & GENERIC_EXECUTE) != 0) mapped |= mapping.GenericExecute;
            if ((mask & GENERIC_ALL) != 0) mapped |= mapping.GenericAll;
            return mapped;
        }

        public string GetSecurity() => mProperties.GetSDDLForm();

        public void SetSecurity(string sddl, bool applyToChildren)
        {
            // The fields are set before SecuritySet is called, so a TakeSecurity made during that
            // call already sees the new descriptor.
            mSetSDDL = sddl;
            mApplyToChildren = applyToChildren;
            ((IACLUISecuritySet)mProperties).SecuritySet();
        }

        public bool TakeSecurity(out string sddl, out bool applyToChildren)
        {
            sddl = mSetSDDL;
            applyToChildren = mApplyToChildren;
            // Only the SDDL is cleared, so a second call returns false until SetSecurity runs
            // again; mApplyToChildren keeps its last value.
            mSetSDDL = null;
            return sddl != null;
        }
    }
}
