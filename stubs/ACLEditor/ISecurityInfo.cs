// Stand-in for the Windows access-control editor (aclui.dll): what the editor asks of the object whose
// security it edits, in the shape of the native ISecurityInformation interface (object information,
// access rights, generic mapping, get/set of the security descriptor, here as SDDL text).
using System;
using System.Collections.Generic;

namespace ACLEditor
{
    /// <summary>One access right the editor offers (SI_ACCESS).</summary>
    public class SecurityAccess
    {
        /// <summary>SI_ACCESS_SPECIFIC: shown on the advanced entry only.</summary>
        public const uint Specific = 0x10000;
        /// <summary>SI_ACCESS_GENERAL: shown on the basic permissions list.</summary>
        public const uint General = 0x20000;

        public SecurityAccess(Guid guid, uint mask, string name, uint flags)
        {
            Guid = guid;
            Mask = mask;
            Name = name;
            Flags = flags;
        }

        public Guid Guid { get; }
        public uint Mask { get; }
        public string Name { get; }
        public uint Flags { get; }

        public override string ToString() => Name;
    }

    public interface ISecurityInfo
    {
        string ObjectName { get; }
        string ServerName { get; }
        /// <summary>SI_OBJECT_INFO flags (SI_READONLY, SI_RESET_DACL_TREE, ...).</summary>
        uint Flags { get; }
        IList<SecurityAccess> GetAccessRights();
        /// <summary>Maps the generic bits of an access mask to the object's specific rights.</summary>
        uint MapGeneric(uint mask);
        string GetSecurity();
        /// <summary>Called on OK and Apply with the edited descriptor.</summary>
        void SetSecurity(string sddl, bool applyToChildren);
    }
}
