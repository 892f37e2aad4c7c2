using System;
using System.Collections.Generic;
using System.Reflection;

namespace OSIsoft.PI.Net
{
    /// <summary>
    /// Represents collection of identity groups.
    /// </summary>
    [DefaultMember("Item")]
    public class Identities : Dictionary<String, Identity>
    {
        /// <summary>
        /// Constructs the default instance.
        /// </summary>
        internal Identities()
            : base(StringComparer.CurrentCultureIgnoreCase)
        {
        }
    }
}
