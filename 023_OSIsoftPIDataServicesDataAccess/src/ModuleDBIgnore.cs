/*
 * Declares four empty marker attributes, each allowed once on a property or field. They hold no
 * data, so whatever effect they have depends on code that looks for them through reflection.
 */
using System;

namespace OSIsoft.PIDataServices.DataAccess
{
    #region ModuleDB Attribute classes
        
        [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = false)]
        public sealed class ModuleDBIgnore : Attribute
        {
        }

        [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = false)]
        public sealed class ModuleNameAttribute : Attribute
        {
        }

        [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = false)]
        public sealed class ModuleDescriptionAttribute : Attribute
        {
        }

        [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = false)]
        public sealed class ModuleDBEncryptedStringAttribute : Attribute
        {
        }
        #endregion
}
