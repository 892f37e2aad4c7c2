using System;
using System.Collections.Generic;
using System.Reflection;
namespace OSIsoft.PI.Net
{
    /// <summary>
    /// List representing collection of identity mapping resources.
    /// </summary>
    [DefaultMember("Item")]
    public class IdentityMappings : Dictionary<String, IdentityMapping>
    {
        /// <summary>
        /// Constructs the default instance.
        /// </summary>
        internal IdentityMappings()
            : base(StringComparer.CurrentCultureIgnoreCase)
        {
        }
    }
}
